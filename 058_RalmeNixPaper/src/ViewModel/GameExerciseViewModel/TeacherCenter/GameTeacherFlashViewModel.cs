/*
 * Lets a teacher publish a game exercise to a class from the teach center, where it is registered
 * for the Flash and Code show types. Push refuses in offline teaching and preview mode, then
 * either publishes at once or starts a class and group selection through PublicService, whose
 * submit event leads to the same path. PushIntert calls PushGameExercise, which builds a
 * PublishGameReq with one Gameclass entry and sends it through the JSON data service. If the
 * server reports the game as already released, the teacher is asked to confirm and the request is
 * resent as a republish.
 */
namespace RalmeNix.Paper.ViewModel.GameExerciseViewModel.TeacherCenter
{
    using AddinService.Attributes.Resource;
    using AddinService.Enum.Resource;
    using AddinService.Enum.ResourcePlayer;
    using AddinService.Interface.Context;
    using AddinService.Interface.Resource.Other;
    using AddinService.Interface.Resource.Panel;
    using AddinService.Interface.ResourcePlayer.Component.Editor;
    using AddinService.Model.Resource;
    using RalmeNix.BusinessCommon;
    using RalmeNix.BusinessCommon.MsgBoxService;
    using RalmeNix.CommonUIControl.ReleaseControl;
    using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Game.PublishGame;
    using RalmeNix.JsonModel.Paper.GetPaperInfo;
    using RalmeNix.JsonModel.PublicBaseClass;
    using RalmeNix.LaunchMVVM.ViewModel;
    using RalmeNix.Paper.Service;
    using RalmeNix.UIResources.Enums;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using static RalmeNix.Paper.Language.LanguageFactory;
    using TeachModel = AddinService.Enum.TeachModel;

    [ResourceContract(UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Flash, TypeHot = HotType.GameExercise)]
    [ResourceContract(UsageEnvironment = ResourceEnvironment.TeachCenter, ShowType = ResourceShowType.Code, TypeHot = HotType.GameExercise)]
    public class GameTeacherFlashViewModel : ViewModelBase, IResourceViewModel, IResourcePart, IDisposable, IResourcePush
    {
        public string paperID;
        public string TemplateSwfPath;
        public string GameId;

        /// <summary>
        /// 游戏参数
        /// </summary>
        public ResourceInfo _ResourceInfo;

        /// <summary>
        /// 游戏参数
        /// </summary>
        private ResourceInfo _resourceInfo;

        /// <summary>
        /// 设置资源信息
        /// </summary>
        /// <param name="resourceInfo">游戏资源信息</param>
        public void SetResourceInfo(AddinService.Model.Resource.ResourceInfo resourceInfo)
        {
            // The whole resource is kept in _ResourceInfo; the push path works from the separate
            // _resourceInfo, which Push sets.
            this._ResourceInfo = resourceInfo;
            // Identifiers come from the first paper only, and they are left unchanged when the
            // details hold no papers.
            var paperInfo = resourceInfo.ResourceDetails as GetPaperInfoResp;
            if (paperInfo != null && paperInfo.paperList != null && paperInfo.paperList.Count > 0)
            {
                this.paperID = paperInfo.paperList[0].paperId;
                this.TemplateSwfPath = paperInfo.paperList[0].gamePath;
                this.GameId = paperInfo.paperList[0].gameId;
            }
        }

        public bool IsNeedDownload()
        {
            return false;
        }

        /// <summary>
        /// 推送
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <param name="needGroup"></param>
        public void Push(ResourceInfo resourceInfo,bool needGroup)
        {
            // Mode checks come first so offline or preview sessions only see a prompt;
            // PushGameExercise repeats them for direct callers.
            if (ContextService.AddInDataCtx.TeachModel == TeachModel.OfflineTeach)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Layer);
            }
            else if (ContextService.AddInDataCtx.TeachModel == TeachModel.Preview)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_CantPushPreview, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Layer);
            }
            else
            {
                // Resources of any other hot type are ignored without a message.
                if (resourceInfo.TypeInfo.TypeHot == HotType.GameExercise)
                {
                    // Stored before branching because the group selection reports back later
                    // through group_SubmitEvent, which carries no resource.
                    this._resourceInfo = resourceInfo;

                    // Without grouping there is no selection step: the request falls back to the
                    // class id in VncInfo and sends no student list.
                    if (!needGroup)
                    {
                        this.PushIntert(null, false);
                        return;
                    }

                    // The selection starts from the current class taken from VncInfo.
                    var classInfo = new ClassInfoBase()
                                    {
                                        classId = ContextService.AddInDataCtx.VncInfo.classId,
                                        className = ContextService.AddInDataCtx.VncInfo.className,
                                    };
                    // The submit handler is attached at construction, so a submit raised during
                    // TeachCenterNomalPush reaches group_SubmitEvent and performs the actual push.
                    PublicService service = new PublicService(ContextService.AddInDataCtx, HotType.GameExercise, LanguageKeys.Paper_PushGameExercise) {
                        SubmitHandle = new EventHandler<SubmitArgs>(this.group_SubmitEvent)
                    };
                    service.TeachCenterNomalPush(classInfo);
                }
            }
        }

        /// <summary>
        /// 选择班级分组提交后推送
        /// </summary>
        /// <param name="args"></param>
        private void group_SubmitEvent(object sender, SubmitArgs args)
        {
            // The chosen class and groups travel in args and become the target of the push.
            this.PushIntert(args, true);
        }

        private void PushIntert(SubmitArgs args, bool needGroup)
        {
            string msg;
            int code;
            // The chosen class is used only when args exist and grouping was requested; otherwise
            // null makes PushGameExercise fall back to VncInfo.
            var currentClassGroup = args != null && needGroup ? args.CurrentClass : null;

            // The first attempt leaves isRePublish empty; only the confirmed retry passes "1".
            PushGameExercise(ContextService.AddInDataCtx, out msg, out code, currentClassGroup, needGroup, this._resourceInfo, "");

            // An already-released game gets one confirmed retry as a republish. The retry's
            // outcome, success or failure, is shown as a tip, and cancelling ends the push without
            // a further message.
            if (code == RalmeNix.JsonModel.Public.ResultCodeEnum.GameAlreadReleased)
            {
                if (MsgBoxService.ShowMsg(LanguageKeys.Paper_GamePushAgain, MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Layer) == MsgResult.OK)
                {
                    PushGameExercise(ContextService.AddInDataCtx, out msg, out code, currentClassGroup, needGroup, this._resourceInfo, "1");
                    MsgBoxService.ShowMsg(msg, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Tip);
                }
            }
            else if (code == RalmeNix.JsonModel.Public.ResultCodeEnum.StudentHasNoSeat)
            {
                MsgBoxService.ShowMsg(msg, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Layer);
            }
            else if (code != 0)
            {
                // Any other nonzero code, including -1 when no server result came back, shows msg
                // as a layer prompt; code 0 ends without any message.
                MsgBoxService.ShowMsg(msg, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Layer);
            }
        }

        /// <summary>
        /// 发布游戏练习
        /// </summary>
        /// <param name="context"></param>
        /// <param name="resultMsg"></param>
        /// <param name="resultCode"></param>
        public bool PushGameExercise(IContext context, out string resultMsg, out int resultCode, ReleaseClass currentClassGroup, bool needGroup, ResourceInfo resourceInfo = null, string isRePublish = "")
        {
            // A missing resource, offline mode and preview mode each return false with code -1 and
            // a message, before anything is logged or sent.
            if (resourceInfo == null)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "获取推送参数失败！", "", "PushResource");
                resultMsg = LanguageKeys.Paper_FailedPush;
                resultCode = -1;
                return false;
            }

            TeachModel teachModel = context.TeachModel;
            if (teachModel == TeachModel.OfflineTeach)
            {
                resultMsg = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse;
                resultCode = -1;
                return false;
            }
            if (teachModel == TeachModel.Preview)
            {
                resultMsg = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_CantPushPreview;
                resultCode = -1;
                return false;
            }

            // The submit operation is logged with the teach service before the request is built,
            // so it is recorded even if publishing then fails.
            BusinessFactory.GetInstance().GeTeachService().SysTeachLogRecord(OperateEnum.OpSubmitGame, context);

            // The game id sent is the resource's Id, not the GameId read in SetResourceInfo; the
            // schedule comes from the logged-in user.
            PublishGameReq req = new PublishGameReq
            {
                gameId = resourceInfo.Id,
                scheduleId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.scheduleId,
                isRePublish = isRePublish
            };

            req.gameClassList = new List<Gameclass>();
            var gameclass = new Gameclass();

            // Target class: the picked class if there is one, else the class in VncInfo; with
            // neither, classId stays unset.
            if (currentClassGroup != null)
            {
                gameclass.classId = currentClassGroup.classId;
            }
            else if (ContextService.AddInDataCtx.VncInfo != null)
            {
                gameclass.classId = ContextService.AddInDataCtx.VncInfo.classId;
            }

            // Immediate release is the default; a picked class with ReleaseTimeEnable switches to
            // timed release at its ReleaseTime.
            gameclass.isTimeRelease = "0";
            gameclass.timeReleaseTime = "";
            if (currentClassGroup != null && currentClassGroup.ReleaseTimeEnable)
            {
                gameclass.isTimeRelease = "1";
                gameclass.timeReleaseTime = currentClassGroup.ReleaseTime;

            }

            // Student lists are filled only for a picked class with grouping requested; otherwise
            // studentIdList stays unset.
            if (currentClassGroup != null && needGroup)
            {
                if (currentClassGroup.AllowGroup)
                {
                    // In group mode the list is created only when Groups is non-null.
                    if (currentClassGroup.Groups != null)
                    {
                        gameclass.studentIdList = new List<string>();
                        #region 分组推送
                        // Only checked groups that have students count. From each, only checked
                        // students are added, and its groupId is appended to a comma list.
                        var groups = currentClassGroup.Groups.Where(o => o.IsChecked && o.Students != null && o.Students.Count > 0).ToList();
                        if (groups.Count > 0)
                        {
                            foreach (var g in groups)
                            {
                                foreach (var s in g.Students.Where(o => o.IsChecked).ToList())
                                {
                                    gameclass.studentIdList.Add(s.studentId);
                                }
                                gameclass.groupIds += g.groupId + ",";
                            }
                            // The trailing comma is trimmed: groups g1 and g2 build "g1,g2,",
                            // which becomes "g1,g2".
                            if (!string.IsNullOrEmpty(gameclass.groupIds))
                            {
                                gameclass.groupIds=gameclass.groupIds.Substring(0, gameclass.groupIds.Length - 1);
                            }
                        }
                        #endregion
                    }
                }
                else
                {
                    // Outside group mode the list is always created, and checked students from
                    // every group are added whether or not the group itself is checked; groupIds
                    // is left unset.
                    gameclass.studentIdList = new List<string>();
                    if (currentClassGroup.Groups != null)
                    {
                        #region 班级列表推送
                        foreach (var g in currentClassGroup.Groups)
                        {//分组
                            if (g.Students != null && g.Students.Count > 0)
                            {
                                foreach (var s in g.Students)
                                {//学生
                                    if (s.IsChecked)
                                    {
                                        gameclass.studentIdList.Add(s.studentId);
                                    }
                                }
                            }
                        }
                        #endregion
                    }
                }
            }
            req.gameClassList.Add(gameclass);

            PublishGameResp rsp;
            // The data service also fills resultMsg, but it is replaced below by the localized
            // success or failure text.
            bool isSuccess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PublishGameReq, PublishGameResp>().GetJsonData(req, out rsp, out resultMsg, true);
            if (isSuccess)
            {
                resultMsg = LanguageKeys.Paper_GameExercisePushedSuccessfully;
            }
            else
            {
                resultMsg = LanguageKeys.Paper_FailedPush;
                // For an already-released game, the server's own message replaces the generic
                // failure text.
                if (rsp != null && rsp.serverResult != null && rsp.serverResult.resultCode == RalmeNix.JsonModel.Public.ResultCodeEnum.GameAlreadReleased)
                {
                    resultMsg = rsp.serverResult.resultMessage;
                }
            }
            // resultCode is -1 when no response or server result came back; otherwise it is the
            // server's code, even on success, and PushIntert compares it with 0.
            resultCode = -1;
            if (rsp != null && rsp.serverResult != null)
                resultCode = rsp.serverResult.resultCode;
            return isSuccess;
        }
    }
}
