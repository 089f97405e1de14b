/*
 * Handles the ITeachPlanService entry points for showing the plan list and opening a lesson's
 * teaching plan. A caller with only a TeachingPlan first gets the lesson package from the server
 * asynchronously, then continues on the dispatcher into OpenTeachPlan. OpenTeachPlan asks the
 * server for the plan synchronously and picks one of three paths: a creation view when no plan
 * exists, WordHelper for word-type plans, or the built-in editor for all other plans.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using AddinService.Interface.TeachPlan;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.TeachPlan.getMyTeachingPlanList;
using RalmeNix.JsonModel.TeachPlan.getTeachingPlanByPrepareLogId;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using RalmeNix.TeachPlanIn.Utils;
using RalmeNix.TeachPlanIn.View;
using RalmeNix.UIResources.Enums;
using RalmeNix.JsonModel.Enum;
using MelroRex.LaunchUtils;
using static AddinService.Interface.CoreService;
using AddinService.Enum.ResourceCenter;

namespace RalmeNix.TeachPlanIn.Service
{
    public class TeachPlanService : ITeachPlanService
    {
        public UserControl GetMyPlanListView()
        {
            // A new view is created on every call; nothing is cached.
            return new MyTechPlanView();
        }

        /// <summary>
        /// 打开教案
        /// </summary>
        public void OpenTeachPlanView(Window owner, LessonPackageInfo lessonPackageInfo, bool bIsEditModel)
        {
            // The caller already has the lesson package, so this goes straight to OpenTeachPlan
            // without a server request.
            OpenTeachPlan(owner, lessonPackageInfo, bIsEditModel);
        }

        /// <summary>
        /// 打开教案
        /// </summary>
        public void OpenTeachPlanView(Window owner, TeachingPlan teachingPlan, bool bIsEditModel)
        {
            // The plan's courseHourId asks the server for that specific lesson package within the
            // plan's book and catalog.
            var request = new GetLessonPackageListReq()
            {
                bookId = teachingPlan.bookId,
                catalogId = teachingPlan.catalogId,
                appointLessonPackageId = teachingPlan.courseHourId,
                isHistory = teachingPlan.courseHoureIsHistory
            };

            // The result comes back in a callback, so this method returns before any view or
            // message appears.
            RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetLessonPackageListReq, GetLessonPackageListResp>()
                .GetJsonData(request, (b, resp, exception) =>
                {
                    // errStr collects the message to show, and each later check overwrites the one
                    // before. For example, if b is false with an exception and resp is null, the
                    // courseware error text is set first and then replaced by the no-data text.
                    string errStr = string.Empty;
                    if (b == false)
                    {
                        if (exception != null)
                        {
                            errStr = @"获取课件数据出错了！";
                            Log.Write(Log.LogType.Error, "异常了！", exception.ToString());
                        }
                        if (resp != null && resp.serverResult.resultCode != 0)
                        {
                            errStr = "获取课件错误," + resp.serverResult.resultMessage;
                            Log.Write(Log.LogType.Error, "获取课件列表错误", resp.serverResult.resultMessage);
                        }
                    }
                    // This check runs whatever b is, so a reported success with an empty list also
                    // ends here with the no-data message.
                    if (resp == null || resp.lessonPackageList == null || resp.lessonPackageList.Count <= 0)
                    {
                        errStr = LanguageFactory.GetStringByKey("TeachPlanIn_NoCoursewareData");
                        Log.Write(Log.LogType.Error, "没有课件数据！");
                    }

                    if (!string.IsNullOrEmpty(errStr))
                    {
                        // The message box and the view are both shown through
                        // DispatcherUtils.Invoke rather than directly inside the callback.
                        DispatcherUtils.Invoke(() =>
                        {
                            MsgBoxService.ShowMsg(errStr, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OKOnly);
                        });
                        return;
                    }

                    DispatcherUtils.Invoke(() =>
                    {
                        // Only the first returned package is opened. By this point resp and its
                        // list are known to be non-empty.
                        OpenTeachPlan(owner, resp.lessonPackageList[0], bIsEditModel);
                    });

                }, true);
        }

        /// <summary>
        /// 打开教案
        /// </summary>
        public void OpenTeachPlan(Window owner, LessonPackageInfo lessonPackage, bool bIsEditModel)
        {
            // The configured teachPlanEditMode value is sent to the server with the request as
            // teachingPlanSet.
            string teachingPlanSet = RalmeNix.BusinessCommon.BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.teachPlanEditMode);

            // lessonPackage.prepareLog has to be set, because its preparelogId is read with no
            // null check.
            var req = new GetTeachingPlanByPrepareLogIdReq() { preparelogId = lessonPackage.prepareLog.preparelogId, teachingPlanSet = teachingPlanSet };

            // This overload waits for the reply in resp. Its result chooses between the view paths
            // and the error dialog below.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachingPlanByPrepareLogIdReq, GetTeachingPlanByPrepareLogIdResp>().GetJsonData(req, out GetTeachingPlanByPrepareLogIdResp resp, true))
            {
                if (resp != null && resp.serverResult != null && resp.serverResult.resultCode == 0)
                {
                    // The server succeeded but found no plan, so the control view is opened to
                    // create one. Its title joins the global teaching-plan text and the lesson
                    // name with a hyphen, e.g. a lesson named Unit 1 gives that text followed by
                    // -Unit 1.
                    if (resp.teachingPlan == null)
                    {
                        Log.Write(Log.LogType.Error, "教案信息为空");

                        //如果不存在，则新建一个空的教案出来
                        var teachingPlanResp = resp;
                        teachingPlanResp.teachingPlan = null;

                        var view = new TeachPlanControlView(lessonPackage, bIsEditModel);
                        // The view receives the response with teachingPlan null, which is how it
                        // is told that no plan exists yet.
                        view.SetTeachPlanInfo(teachingPlanResp);
                        string planTitle = $"{LanguageFactory.LanguageKeys.GlobalLanguage_TeachingPlan}-{lessonPackage.prepareLog.name}";
                        // The dialog opens over owner, and the return stops the word and editor
                        // branches below from running as well.
                        PlayerFactory.GetResourceLoader(view, AddinService.Enum.ResourcePlayer.ResourceEnvironment.Course, planTitle).ShowAsDialog(owner, AddinService.Enum.ResourcePlayer.ResourceJoint.ReturnCourse);
                        return;
                    }

                    //如果是word类型的教案
                    if (string.IsNullOrEmpty(resp.teachingPlan.teachingtype) ||
                        resp.teachingPlan.teachingtype == EnumUtils.EnumToString(TeachPlanTypeEnum.word))
                    {
                        //word文档类型
                        var wordHelper = new WordHelper();
                        // An empty teachingtype is handled the same as the word type, so such
                        // plans also open through WordHelper.
                        wordHelper.OpenWord(resp.teachingPlan, lessonPackage, null, null, false);
                    }
                    else   //如果是新建模式的教案
                    {
                        // Any other teachingtype opens the built-in editor with the full response.
                        // Unlike the creation path, this loader gets a localized editor title and
                        // ResourceCenterJoint.PrepareCourse.
                        var view = new TeachPlanEditView(lessonPackage, bIsEditModel);
                        view.SetTeachPlanInfo(resp);
                        string titleName = LanguageFactory.GetStringByKey("TeachPlanIn_TeachPlanEditor");
                        PlayerFactory.GetResourceLoader(view, AddinService.Enum.ResourcePlayer.ResourceEnvironment.Course, titleName, "", false, ResourceCenterJoint.PrepareCourse).ShowAsDialog(owner, AddinService.Enum.ResourcePlayer.ResourceJoint.ReturnCourse);
                    }
                }
            }
            else
            {
                // This branch runs when the request itself failed; the service then still hands
                // back a reply whose serverResult carries the error message.
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(resp.serverResult.resultMessage, "", ShowModes.OKOnly);
            }
        }
    }
}
