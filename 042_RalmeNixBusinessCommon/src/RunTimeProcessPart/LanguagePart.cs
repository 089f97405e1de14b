/*
 * Loads language resources through the LanguageService singleton and offers this load both as an
 * initialization step and as a loading step. Each path calls LoadingLanguageResource and always
 * reports success, so when both paths run, the resources are loaded twice.
 */
using AddinService.Enum;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class LanguagePart : LauchPartBase, IInitializationPart
    {
        /// <summary>
        /// 语言初始化
        /// </summary>
        public JobsPriority InitializationPriority
        {
            get
            {
                // Both priorities on this part are fixed at Higher, and assigned values are
                // discarded.
                return JobsPriority.Higher;
            }
            set
            {
                
            }
        }

        public bool PartInit(out string errorMessage)
        {
            LanguageService.GetInstance().LoadingLanguageResource();

            errorMessage = string.Empty;
            return true;
        }

        public void Dispose()
        {
        }

        public string LoadingTip { get; set; }

        public JobsPriority LoadingPriority
        {
            get
            {
                return JobsPriority.Higher;
            }
            set
            {

            }
        }

        public bool PartLoading(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            // The tip is a fixed literal here, not a LanguageFactory key like the tips set by the
            // other loading parts.
            LoadingTip = "正在加载语言设置";
            LanguageService.GetInstance().LoadingLanguageResource();
            errorMessage = string.Empty;
            return true;
        }
    }
}
