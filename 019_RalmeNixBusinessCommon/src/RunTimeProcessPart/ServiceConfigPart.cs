/*
 * Placeholder part with Lowest priority for both start and finish. Each method only sets an empty
 * error and returns true, so it never blocks or changes a class.
 */
using System.Windows;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Context;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.Language;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.LoginServices;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.JsonModel.Enum;
using RalmeNix.BusinessCommon.CommonService;
using static AddinService.Interface.CoreService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class ServiceConfigPart : PartBase, IStartTeachingPart, IFinishClassPart
    {
        #region "StartTeaching"
        public AddinService.Enum.JobsPriority StartTeachingPriority
        {
            get { return AddinService.Enum.JobsPriority.Lowest; }
            // The setter ignores values; the start priority stays Lowest.
            set { }
        }

        public bool PartStartTeaching(StartTeachingEventArgs args, out AddinService.Model.Runtime.RuntimeErrorInfo error)
        {
            error = new AddinService.Model.Runtime.RuntimeErrorInfo();
            return true;
        }      
        #endregion
        public AddinService.Enum.JobsPriority FinishClassPriority
        {
            get { return AddinService.Enum.JobsPriority.Lowest; }
            // Likewise fixed at Lowest for finishing; assignments are discarded.
            set { }
        }

        public bool PartFinishClass(IContext context, out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }
    }
}
