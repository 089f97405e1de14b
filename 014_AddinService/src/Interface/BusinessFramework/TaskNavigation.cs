using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;

namespace AddinService.Interface.BusinessFramework
{
    /// <summary>
    /// 任务导航对象(白板未上课)
    /// </summary>
    public class TaskNavigation 
    {
        /// <summary>
        /// 任务类型
        /// </summary>
        public TaskNavigationEnum key { get; set; }

        /// <summary>
        /// 任务类型名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 是否可用
        /// </summary>
        public string isEnable { get; set; }

        /// <summary>
        /// 是否可用标志                  
        /// </summary>
        public bool IsEnable
        {
            get
            {
                // True only when isEnable is exactly "0". The text "1", null or any other value
                // means not enabled.
                return this.isEnable == "0";
            }
        }

    }
}
