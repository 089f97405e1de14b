/*
 * Runs the per-question answer-statistics window for a published paper. Its commands step to the
 * previous or next question, refresh the current one, send results back to students and close the
 * resource. The base class holds the shared state: QestionResultNumInfo (the current question),
 * QuestionInfoList (the ordered question list), QuestionAnswerStatsResp and StaticParam.
 * Navigation and refresh fetch statistics into QuestionAnswerStatsResp, then run the base-class
 * InitGroupInfo and QuestionAnswerStatsRespConvert and notify other views through the messenger.
 * QuestionAnswerStatasDetials loads the same statistics from parameters carried in a ResourceInfo.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Message;
using AddinService.Model.Paper;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Paper.QuestionAnswerStats;
using RalmeNix.JsonModel.Paper.RebackPublish;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.JsonModel.TaskRecord.getQuestionAnswer;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace RalmeNix.TaskRecord.ViewModel.PaperAnswerStatics
{
    /// <summary>
    /// Registers this view model for student statistics of a paper in both the PrepareCenter and
    /// Prepare environments, shown as a window.
    /// </summary>
    [ResourceContract(TypeHot = HotType.Paper_StudentStatistics, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.Paper_StudentStatistics, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Window)]
    public class PaperAnswerStaticsViewModel : PaperStaticViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// Assigned in SetResourceInfo, so the font-size command depends on that call having run
        /// first.
        /// </summary>
        private IFontSizeChangeService _fontSizeChangeService;
        public IFontSizeChangeService FontSizeChangeService
        {
            get { return _fontSizeChangeService; }
            set
            {
                _fontSizeChangeService = value;
                RaisePropertyChanged("FontSizeChangeService");
            }
        }
        public ICommand UpQuestionCommand { get; set; }
        public ICommand DownQuestionCommand { get; set; }
        public ICommand RefreshStudentAnswerCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        /// <summary>
        /// 字体大小更改命令
        /// </summary>
        private ICommand _fontSizeChangeCommand;
        public ICommand FontSizeChangeCommand
        {
            get
            {
                // Created lazily on first read and then reused, so the view always binds to the
                // same command instance.
                return _fontSizeChangeCommand ?? (_fontSizeChangeCommand = new RelayCommand(FontSizeChangeCommand_Execute));
            }
        }
        /// <summary>
        /// 字体大小更改执行
        /// </summary>
        private void FontSizeChangeCommand_Execute()
        {
            FontSizeChangeService.Excute();
        }
        /// <summary>
        /// Only the command wiring happens here; data arrives later through SetResourceInfo.
        /// </summary>
        public PaperAnswerStaticsViewModel()
        {
            UpQuestionCommand = new RelayCommand(UpQuestion);
            DownQuestionCommand = new RelayCommand(DownQuestion);
            RefreshStudentAnswerCommand = new RelayCommand(RefreshStudentAnswerDetail);
            CloseCommand = new RelayCommand(CloseCommand_Execute);
        }

        /// <summary>
        /// 上一题
        /// </summary>
        public void UpQuestion()
        {
            // Without a current question or a list there is no position to step from.
            if (QestionResultNumInfo == null || QuestionInfoList == null)
            {
                return;
            }
            List<GetQuestionAnswerStatsResp.QuestionAnswerInfo> lstQuestionAnswer;
            // A top-level question is matched by questionId alone; a child question must also
            // match its parentQuestionId, because the same child id could appear under different
            // parents.
            if (string.IsNullOrEmpty(QestionResultNumInfo.parentQuestionId))
            {
                lstQuestionAnswer = QuestionInfoList.Where(o => o.questionId == QestionResultNumInfo.questionId)
                        .ToList();
            }
            else
            {
                lstQuestionAnswer = QuestionInfoList.Where(o => o.questionId == QestionResultNumInfo.questionId
                        && o.parentQuestionId == QestionResultNumInfo.parentQuestionId).ToList();
            }
            if (!lstQuestionAnswer.Any())
            {
                return;
            }
            // The first match is taken, and its position in QuestionInfoList decides the step; for
            // example, at index 2 in a list of five, the previous question is at index 1.
            var index = QuestionInfoList.IndexOf(lstQuestionAnswer[0]);
            if (index <= -1)
            {
                return;
            }
            // At the first question nothing is loaded; a toast tells the user, or a normal message
            // box when the resource runs in the Student environment.
            if (index == 0)
            {
                ShowModes showMode = ShowModes.Toast;
                if (ResourceDetail != null
                    && ResourceDetail.UsageEnvironment == ResourceEnvironment.Student)
                {
                    showMode = ShowModes.Normal;
                }
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_FirstQuestion, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showMode);
                return;
            }
            if (index - 1 >= 0)
            {
                var selectedQuestionAnswerInfo = QuestionInfoList[index - 1];
                // The neighbour's statistics are fetched into QuestionAnswerStatsResp before the
                // base-class group and conversion steps run. Convert is passed true here but false
                // in RefreshStudentAnswerDetail.
                GetQuestionAnswerStatsDetails(selectedQuestionAnswerInfo.parentQuestionId, selectedQuestionAnswerInfo.questionId);
                InitGroupInfo();
                QuestionAnswerStatsRespConvert(true);
                // Both refresh messages are queued through DispatcherUtils.BeginInvoke, not sent
                // inline as in RefreshStudentAnswerDetail, so listeners are notified after these
                // updates.
                DispatcherUtils.BeginInvoke(()=>
                {
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().
                    NotifyColleagues(PaperMsg.MSG_REFRESHQUESTIONANSWERDETAIL);


                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().
                            NotifyColleagues(PaperMsg.MSG_REFRESHSTUDENTANSWERSTATS);

                });
               
                
            }
        }

        /// <summary>
        /// 下一题
        /// </summary>
        public void DownQuestion()
        {
            // Mirrors UpQuestion but steps forward; for example, at index 2 in a list of five it
            // loads index 3.
            if (QestionResultNumInfo == null || QuestionInfoList == null)
            {
                return;
            }
            List<GetQuestionAnswerStatsResp.QuestionAnswerInfo> lstQuestionAnswer;
            if (string.IsNullOrEmpty(QestionResultNumInfo.parentQuestionId))
            {
                lstQuestionAnswer = QuestionInfoList.Where(o => o.questionId == QestionResultNumInfo.questionId)
                        .ToList();
            }
            else
            {
                lstQuestionAnswer = QuestionInfoList.Where(o => o.questionId == QestionResultNumInfo.questionId
                        && o.parentQuestionId == QestionResultNumInfo.parentQuestionId).ToList();
            }
            if (!lstQuestionAnswer.Any())
            {
                return;
            }
            var index = QuestionInfoList.IndexOf(lstQuestionAnswer[0]);
            if (index <= -1)
            {
                return;
            }
            // The last index is Count - 1; there the user is told it is the last question and
            // nothing is fetched.
            if (index == QuestionInfoList.Count - 1)
            {
                ShowModes showMode = ShowModes.Toast;
                if (ResourceDetail != null
                    && ResourceDetail.UsageEnvironment == ResourceEnvironment.Student)
                {
                    showMode = ShowModes.Normal;
                }
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_LastQuestion, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showMode);
                return;
            }
            if (index + 1 <= QuestionInfoList.Count - 1)
            {
                var selectedQuestionAnswerInfo = QuestionInfoList[index + 1];
                // The fetch, group initialisation and conversion run in the same order as in
                // UpQuestion.
                GetQuestionAnswerStatsDetails(selectedQuestionAnswerInfo.parentQuestionId, selectedQuestionAnswerInfo.questionId);
                InitGroupInfo();
                QuestionAnswerStatsRespConvert(true);
                DispatcherUtils.BeginInvoke(() =>
                {
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().
                    NotifyColleagues(PaperMsg.MSG_REFRESHQUESTIONANSWERDETAIL);


                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().
                            NotifyColleagues(PaperMsg.MSG_REFRESHSTUDENTANSWERSTATS);

                });
               
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public void RefreshStudentAnswerDetail()
        {
            // Reloads the question already shown, so only a current question is needed, not the
            // list.
            if (QestionResultNumInfo == null)
            {
                return;
            }
            GetQuestionAnswerStatsDetails(QestionResultNumInfo.parentQuestionId, QestionResultNumInfo.questionId);
            // This differs from navigation: the conversion runs with false and before
            // InitGroupInfo, and only the student-stats message is sent, directly on this call.
            QuestionAnswerStatsRespConvert(false);
            InitGroupInfo();
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().
                NotifyColleagues(PaperMsg.MSG_REFRESHSTUDENTANSWERSTATS);
        }


        /// <summary>
        /// 关闭资源
        /// </summary>
        private void CloseCommand_Execute()
        {
            // Before SetResourceInfo has supplied a resource there is nothing to close.
            if (ResourceDetail == null)
            {
                return;
            }
            ResourceDetail.Close();
        }



        /// <summary>
        /// 查询单个题详情
        /// </summary>
        /// <param name="questionId">试题id</param>
        public static GetQuestionDetailResp GetQuestionDetail(string questionId)
        {
            // Static helper that fetches one question's detail; it returns null after logging the
            // server code and message when the request fails.
            var service =
                BusinessLaunchCommonFactory.GetInstance()
                        .GetJsonDataService<GetQuestionDetailReq, GetQuestionDetailResp>();
            var req = new GetQuestionDetailReq()
            {
                questionid = questionId
            };
            GetQuestionDetailResp result;
            if (!service.GetJsonData(req, out result))
            {
                Log.Write(Log.LogType.Error,
                                  string.Format("试题详情查询失败"),
                                  string.Format("平台返回信息：code={0} message={1}",
                                                result.serverResult.resultCode,
                                                result.serverResult.resultMessage)
                        );
                return null;
            }

            return result;
        }



        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // The base class stores the resource first; the font-size service is then created for
            // the same resource.
            InitResourceInfo(resourceInfo);
            FontSizeChangeService = PlayerFactory.GetFontSizeChangeService(resourceInfo);
            // The font-size control is shown only when the resource runs in the Student
            // environment and is collapsed elsewhere.
            FontSizeChangeService.Visibility = resourceInfo.UsageEnvironment == ResourceEnvironment.Student ? Visibility.Visible : Visibility.Collapsed;
        }


        public bool IsNeedDownload()
        {
            // All statistics come from service requests, so no download is needed before the
            // resource opens.
            return false;
        }



        public void GetQuestionAnswerStatsDetails(string parentQuestionId, string questionId)
        {
            //获取统计信息
            var dataService = BusinessLaunchCommonFactory.GetInstance()
                                                  .GetJsonDataService<GetQuestionAnswerStatsReq,
                                                          GetQuestionAnswerStatsResp>();

            // The record source type decides the request type: Outdated gives "1" and HOMEWROK
            // gives "3". Any other or empty source type sends "".
            var type = StaticParam.SourceType;
            var sourceType = "";
            if (!string.IsNullOrEmpty(type))
            {
                if (Equals(type, RecordTypeEnum.Outdated.EnumToString()))
                {
                    //旧版
                    sourceType = "1";
                }
                else if (Equals(type, RecordTypeEnum.HOMEWROK.EnumToString()))
                {
                    //作业
                    sourceType = "3";
                }
            }
            var req = new GetQuestionAnswerStatsReq()
            {
                classId = StaticParam.ClassId,   //班级Id
                publishId = StaticParam.PublishId,          //记录Id
                parentQuestionId = parentQuestionId,
                questionId = questionId,
                type = sourceType,
                contenttype = StaticParam.ContentType ?? ""
            };
            GetQuestionAnswerStatsResp result;
            string errMsg;
            // On failure the service's error text is shown in a normal message box, not a toast.
            if (!dataService.GetJsonData(req, out result, out errMsg))
            {
                MsgBoxService.ShowMsg(errMsg, MsgButton.OK,LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,ShowModes.Normal);
                QuestionAnswerStatsResp = null;
            }
            QuestionAnswerStatsResp = result;
        }

        /// <summary>
        /// 返批试卷
        /// </summary>
        /// <param name="bSendStandard">是否发送参考答案</param>
        /// <param name="bSendMark">是否发送得分</param>
        /// <param name="bSendAnalyse">是否发送解析</param>
        /// <returns>是否成功</returns>
        public bool RebackPublishPapper(bool bSendStandard, bool bSendMark, bool bSendAnalyse, out string errMsg)
        {
            // errMsg starts empty, so callers get "" when the method returns false before any
            // request is made.
            errMsg = "";
            // Each flag becomes "1" or "0"; for example (true, false, true) sends sendBackAnswer
            // "1", sendBackResult "0" and sendBackNote "1". The parameter order is not the field
            // order.
            RebackPublishReq reg = new RebackPublishReq()
            {
                classId = StaticParam.ClassId,
                publishId = StaticParam.PublishId,
                sendBackNote = bSendAnalyse ? "1" : "0",//返批解析  bool型,1是,0否
                sendBackAnswer = bSendStandard ? "1" : "0",//返批标准答案 bool型,1是,0否
                sendBackResult = bSendMark ? "1" : "0"//返批得分 bool型,1是,0否
            };
            // Only the current question is sent back, so without a current question or list the
            // method returns false.
            if (QestionResultNumInfo == null || QuestionInfoList == null)
            {
                return false;
            }
            List<GetQuestionAnswerStatsResp.QuestionAnswerInfo> lstQuestionAnswer;
            if (string.IsNullOrEmpty(QestionResultNumInfo.parentQuestionId))
            {
                lstQuestionAnswer = QuestionInfoList.Where(o => o.questionId == QestionResultNumInfo.questionId)
                        .ToList();
            }
            else
            {
                lstQuestionAnswer = QuestionInfoList.Where(o => o.questionId == QestionResultNumInfo.questionId
                        && o.parentQuestionId == QestionResultNumInfo.parentQuestionId).ToList();
            }
            if (!lstQuestionAnswer.Any())
            {
                return false;
            }
            var index = QuestionInfoList.IndexOf(lstQuestionAnswer[0]);
            if (index >= 0)
            {
                var questionInfo = QuestionInfoList[index];
                // A child question sends its parent's id in questionIdList and its own id in
                // childQuestionIdList. A top-level question fills only questionIdList.
                if (!string.IsNullOrEmpty(questionInfo.parentQuestionId))//子问题
                {
                    reg.questionIdList = new List<string>();
                    reg.questionIdList.Add(questionInfo.parentQuestionId);
                    reg.childQuestionIdList = new List<string>();
                    reg.childQuestionIdList.Add(questionInfo.questionId);
                }
                else
                {
                    reg.questionIdList = new List<string>();
                    reg.questionIdList.Add(questionInfo.questionId);
                }

                RebackPublishResp response;
                // The result is the service call's success flag, and errMsg carries its error
                // text.
                return
                        BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RebackPublishReq, RebackPublishResp>()
                                .
                                GetJsonData(reg, out response, out errMsg);
            }
            return false;
        }
    }
    /// <summary>
    /// Registers a second resource type that loads question answer statistics for the student paper
    /// result detail view.
    /// </summary>
    [ResourceContract(TypeHot = HotType.paperlookbackanalyze, ShowType = ResourceShowType.StudentPaperResultDetail)]
    public class QuestionAnswerStatasDetials:IResourceDetails
    {
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            var service =
                BusinessLaunchCommonFactory.GetInstance()
                        .GetJsonDataService
                        <GetQuestionAnswerStatsReq, GetQuestionAnswerStatsResp>();

            // The request parameters travel in AddInfo.Reserve as a PaperStaticParam; any other
            // object there fails the check below.
            var staticParam = resourceInfo.AddInfo.Reserve as PaperStaticParam;
            // Class id, publish id, a non-empty level list and the question result info must all
            // be present, or false is returned with a fixed error message and a null response.
            if (staticParam == null || string.IsNullOrEmpty(staticParam.ClassId) ||
                string.IsNullOrEmpty(staticParam.PublishId)||
                CollectionUtils.IsEmpty(staticParam.PaperLevelList) || staticParam.QuestionResultInfo == null)
            {
               resp = null;
                errorMessage = "传入参数错误！";
                return false;
            }
            var req = new GetQuestionAnswerStatsReq()
            {
                classId = staticParam.ClassId,   //班级Id
                publishId = staticParam.PublishId,          //记录Id
                parentQuestionId = staticParam.QuestionResultInfo.parentQuestionId,
                questionId = staticParam.QuestionResultInfo.questionId,
                contenttype = staticParam.ContentType
            };
            // Outdated gives "1" and HOMEWROK gives "3"; any other source type leaves req.type
            // unset here rather than "".
            if (Equals(RecordTypeEnum.Outdated.EnumToString(), staticParam.SourceType))
            {
                req.type = "1";//旧版
            }
            else if (Equals(RecordTypeEnum.HOMEWROK.EnumToString(), staticParam.SourceType))
            {
                req.type = "3"; //作业
            }
            GetQuestionAnswerStatsResp response;
            var result = service.GetJsonData(req, out response, out errorMessage);
            // The response is handed back even when the call fails, together with the service's
            // error message.
            resp = response;
            return result;
        }
    }
}
