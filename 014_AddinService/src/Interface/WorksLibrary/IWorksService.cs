/*
 * A contract that returns the works library as a control the caller can host.
 */
using System.Windows.Controls;

namespace AddinService.Interface.WorksLibrary
{
    public interface IWorksService
    {
        /// <summary>
        /// 展示作品库
        /// </summary>
        /// <returns>作品库内容</returns>
        UserControl ShowWorksLibrary();
    }
}
