/*
 * Implements the works-library service by building a fresh WorkTabLibraryView on every call.
 */
using AddinService.Interface.WorksLibrary;
using RalmeNix.WorksLibrary.View;
using System.Windows.Controls;

namespace RalmeNix.WorksLibrary.Service
{
    class WorksService:IWorksService
    {
        /// <summary>
        /// 显示作业库
        /// </summary>
        /// <returns></returns>
        public UserControl ShowWorksLibrary()
        {
            return new WorkTabLibraryView();
        }
    }
}
