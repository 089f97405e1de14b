/*
 * Teaching-process part that starts the answer-device service when a class begins and stops it
 * when the class ends. Starting happens only for the Normal teach model in answer mode, while
 * finishing always calls FinishClass. Both steps always report success.
 */
using AddinService.Model.Runtime;
using RalmeNix.BusinessCommon.AnswerDeviceService;
using AddinService.Enum;
using static AddinService.Interface.CoreService;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Runtime;
using AddinService.Interface.Context;
namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class AnswerDevicePart: PartBase,IStartTeachingPart,IFinishClassPart
    {
        #region "StartTeaching"
        public JobsPriority StartTeachingPriority
        {
            get { return JobsPriority.Higher; }
            // The setter discards any value, so the priority stays Higher.
            set { }
        }

        public bool PartStartTeaching(StartTeachingEventArgs args, out RuntimeErrorInfo error)
        {
            // Both conditions must hold; in any other model or outside answer mode the part does
            // nothing but still returns true.
            if (args.Context.TeachModel == TeachModel.Normal && args.IsAnswerModel)
            {
                AnswerDeviceBusinessService.GetInstance().StartClass(args.Context);
            }
            error = new RuntimeErrorInfo();
            return true;
        }
        #endregion

        public JobsPriority FinishClassPriority
        {
            get { return JobsPriority.Normal; }
            set { }
        }

        /// <summary>
        /// FinishClass is called whatever the teach model, even when StartClass was never reached.
        /// </summary>
        public bool PartFinishClass(IContext context, out string errorMessage)
        {
            //关闭
            AnswerDeviceBusinessService.GetInstance().FinishClass();
            errorMessage = string.Empty;
            return true;
        }
    }
}
