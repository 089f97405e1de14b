using AddinService.EventHandler.Resource;
using AddinService.Model.Resource;
using System.Windows;
using System.Windows.Controls;

namespace AddinService.Interface.Resource.Other
{
    /// <summary>
    ///     激活控制接口
    /// </summary>
    public interface IActive
    {
        /// <summary>
        ///     激活控制接口
        /// </summary>
        void Active(object reserve);
    }
}
