/*
 * Start-teaching check that blocks a Normal, Multimedia class unless the class has a lesson. The
 * class comes from the context's VncInfo, and the lesson is confirmed by a curriculum week-info
 * request. On either failure it raises the same localized tip through the teaching process, copies
 * the text into the error and returns false. Other models pass without any check.
 */
using System;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Runtime;
using RalmeNix.BusinessCommon.Language;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.JsonModel.Other.GetCurriculumWeekInfo;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class ClassShellPart : PartBase, IStartTeachingPart
    {

        #region 属性
        #region "StartTeaching"
        public AddinService.Enum.JobsPriority StartTeachingPriority
        {
            get { return AddinService.Enum.JobsPriority.Highest; }
            // The setter ignores assignments; the priority is always Highest.
            set { }
        }

        public bool PartStartTeaching(StartTeachingEventArgs args, out AddinService.Model.Runtime.RuntimeErrorInfo error)
        {
            error = new AddinService.Model.Runtime.RuntimeErrorInfo();
            if (args.Context.TeachModel == AddinService.Enum.TeachModel.Normal && args.Context.SystemModel == AddinService.Enum.SystemModels.Multimedia)
            {
                // Without VncInfo there is no classId to ask about, so the part fails before any
                // request is made.
                if (args.Context.VncInfo == null)
                {
                    var arg = new AddinService.EventArgs.BusinessCommon.RunTimeProcessPart.StartTeachingTipChangedArgs();
                    string errorMessage = string.Empty;
                    // The tip text is read inside DispatcherUtils.Invoke and copied out after it
                    // returns. error.ErrorMessage is filled only if the delegate has already run
                    // by then.
                    DispatcherUtils.Invoke(new Action(() =>
                    {
                        errorMessage = LanguageFactory.LanguageKeys.BusinessCommon_NotHaveClassShell;
                        arg.Tip = errorMessage;
                    }));
                    error.ErrorMessage = errorMessage;
                    SystemProcessControl.TeachingProcess.OnStartTeachingTipChanged(arg);
                    return false;
                }
                var request = new GetCurriculumWeekInfoReq();
                request.classId = args.Context.VncInfo.classId;
                GetCurriculumWeekInfoResp result;
                // Success needs all three conditions: GetJsonData returns true, the response is
                // non-null, and isExistsLesson is set. A failed call, a null result or a class
                // with no lesson all fall through to the failure tip.
                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetCurriculumWeekInfoReq, GetCurriculumWeekInfoResp>().GetJsonData(request, out result, true) && result != null && result.isExistsLesson)
                {
                    return true;
                }
                var argEn = new AddinService.EventArgs.BusinessCommon.RunTimeProcessPart.StartTeachingTipChangedArgs();
                string errMessage = string.Empty;
                DispatcherUtils.Invoke(new Action(() =>
                {
                    errMessage = LanguageFactory.LanguageKeys.BusinessCommon_NotHaveClassShell;
                    argEn.Tip = errMessage;
                }));
                error.ErrorMessage = errMessage;
                SystemProcessControl.TeachingProcess.OnStartTeachingTipChanged(argEn);
                return false;
            }
            return true;
        }      
        #endregion
        #endregion
    }
}
