/*
 * Supplies the three lesson navigation tabs, named and enabled from app configuration, and keeps
 * the last built list in an instance field that the other getters build on first use.
 */
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.JsonModel.Enum;
using System.Collections.Generic;

namespace RalmeNix.BusinessFramework.Services
{
    class TaskNavigationService : ITaskNavigationService
    {
        /// <summary>
        /// Per-instance cache, empty until filled; GetBaseTaskNavigation and GetShowTaskNavigation
        /// rebuild it only when it has no entries, so configuration changes are read again only
        /// through GetAllTaskNavigation.
        /// </summary>
        List<TaskNavigation> list = new List<TaskNavigation>();

        /// <summary>
        /// Every call rebuilds the cached list with the three entries.
        /// </summary>
        public List<TaskNavigation> GetAllTaskNavigation()
        {
            list = new List<TaskNavigation>();
            list.Add(new TaskNavigation() { key = TaskNavigationEnum.AfterClass, name = AppConfigBiz.GetEmptyOrConfig(ConfigKeyEnum.CCELessonPrepareionNavigation_AfterClassName, false), isEnable = AppConfigBiz.GetEmptyOrConfig(ConfigKeyEnum.CCELessonPrepareionNavigation_AfterClassEnable, false) });
            list.Add(new TaskNavigation() { key = TaskNavigationEnum.InClass, name = AppConfigBiz.GetEmptyOrConfig(ConfigKeyEnum.CCELessonPrepareionNavigation_InClassName, false), isEnable = "1" });//课中不可配置
            list.Add(new TaskNavigation() { key = TaskNavigationEnum.BeforeClass, name = AppConfigBiz.GetEmptyOrConfig(ConfigKeyEnum.CCELessonPrepareionNavigation_BeforeClassName, false), isEnable = AppConfigBiz.GetEmptyOrConfig(ConfigKeyEnum.CCELessonPrepareionNavigation_BeforeClassEnable, false) });
           return list;
        }


        public TaskNavigation GetBaseTaskNavigation()
        {
            if (list.Count == 0)
            {
                list = GetAllTaskNavigation();
            }
            // Returns the InClass entry, which every rebuild includes.
            return list.Find(navigation => navigation.key == TaskNavigationEnum.InClass);

        }

        public List<TaskNavigation> GetShowTaskNavigation()
        {
             if (list.Count == 0)
            {
                list = GetAllTaskNavigation();
            }
             // ls is a copy, so removing disabled tabs leaves the cache intact.
             List<TaskNavigation> ls = new List<TaskNavigation>(list);
             for (int i = ls.Count - 1; i >= 0; i--)
             {
                 // Only the exact text "1" counts as enabled; any other configured value, such as
                 // "0" or "true", hides the tab, while InClass is always kept.
                 if (ls[i].isEnable != "1")
                 {
                     ls.RemoveAt(i);
                 }
             }
             return ls;
            

        }
    }
}
