using System;

namespace AddinService.Interface.TeachCenter
{
    /// <summary>
    /// 浮动工具的单例服务，该服务用于对浮动工具进行整体的刷新和状态管理
    /// </summary>
    public interface IFloatWindowService : IDisposable
    {
        /// <summary>
        /// 注册该浮动工具，该工具会进行刷新和析构
        /// </summary>
        void Register(object floatWindow);

        /// <summary>
        /// 注销浮动工具
        /// </summary>
        void UnRegister(object floatWindow);

        /// <summary>
        /// 刷新tool, 若传入空，则只切换工具所在窗口
        /// </summary>
        void Refresh(AddinService.Enum.TeachCondition curCondition);

        /// <summary>
        /// 将浮动工具合入层管理
        /// </summary>
        void UpdateZIndex(object floatWindow);
    }
}
