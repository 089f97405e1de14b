/*
 * Registers the business-framework components through BusinessCore.RegisterAll during loading, at
 * the fixed Highest priority, and always reports success.
 */
using AddinService.Enum;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.BusinessFramework.Core;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    /// <summary>
    /// 依赖于Dll 加载进行初始化的相关类
    /// </summary>
    public class BusinessPart : LauchPartBase, ILoadingPart
    {

        #region ILoadingPart 成员

        public string LoadingTip { get; set; }

        public JobsPriority LoadingPriority
        {
            get
            {
                return JobsPriority.Highest;
            }
            set
            {
               
            }
        }

        public bool PartLoading(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            // Exceptions from registration are not caught here, so they propagate to whatever runs
            // the loading parts.
            BusinessCore.RegisterAll();
            errorMessage = string.Empty;
            return true;
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
