/*
 * Shows one student's answer to one question from answer statistics, and lets the viewer step to
 * the previous or next student in the list. Data arrives either through the parameterised
 * constructor or through SetResourceInfo, which reads a StudentAnswerParam from AddInfo.Reserve.
 * Both paths build a Question into QuestionDetail and then call UserAnswerConvert. That method
 * picks a builder by typelevel (objective, blank, short answer, audio) and fills MyAnswer, Score
 * and markResult on the question or on its first child. ChangeQuestionDetail rebuilds the
 * question, moves userAnswerInfo along UserAnswerInfoList and sends a refresh message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Paper;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using AddinService.Interface.ResourcePlayer.Service;
using RalmeNix.BusinessLaunchCommon;
using System.Collections.ObjectModel;
using RalmeNix.BusinessCommon.ConstValue;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
using Answerlist = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Answerlist;
using UserAnswerInfo = RalmeNix.JsonModel.Paper.QuestionAnswerStats.GetQuestionAnswerStatsResp.UserAnswerInfo;
using Answer = RalmeNix.JsonModel.Paper.GetPaperInfo.Answer;
namespace RalmeNix.TaskRecord.ViewModel.PaperAnswerStatics
{
    /// <summary>
    /// 学生作答
    /// </summary>
    [ResourceContract(TypeHot = HotType.FormativeTest, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.InnerOpen)]
    [ResourceContract(TypeHot = HotType.FormativeTest, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Dialog)]
    [ResourceContract(TypeHot = HotType.FormativeTest, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.InnerOpen)]
    [ResourceContract(TypeHot = HotType.FormativeTest, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Dialog)]
    public class QuestionStudentAnswerDetailViewModel : ViewModelBase, IResourceViewModel, IResourcePart, IDisposable
    {
        /// <summary>
        /// 资源对象
        /// </summary>
        private ResourceInfo _resourceInfo;

        /// <summary>
        /// 试题详细
        /// </summary>
        private Question _questionDetail;

        /// <summary>
        /// 试题详细
        /// </summary>
        public Question QuestionDetail
        {
            get { return _questionDetail; }
            set
            {
                _questionDetail = value;
                // The change is raised on every assignment, including the null assignment made
                // while switching students, so bound views drop the old question before the
                // rebuilt one arrives.
                RaisePropertyChanged("QuestionDetail");
            }
        }

        /// <summary>
        /// 单个学生作答信息
        /// </summary>
        public UserAnswerInfo userAnswerInfo { get; set; }

        /// <summary>
        /// 学生作答信息
        /// </summary>
        public StudentAnswerParam StudentAnswerParam { get; set; }

        /// <summary>
        /// 是否是教学场景
        /// </summary>
        public bool IsTeachMode { get; set; }

        /// <summary>
        /// 字体改变的服务
        /// </summary>
        private IFontSizeChangeService _fontSizeChangeService;

        /// <summary>
        /// 字体改变的服务
        /// </summary>
        public IFontSizeChangeService FontSizeChangeService
        {
            get { return _fontSizeChangeService; }
            set
            {
                _fontSizeChangeService = value;
                RaisePropertyChanged("FontSizeChangeService");
            }
        }

        /// <summary>
        /// 上一个学生
        /// </summary>
        public ICommand UpStudentCommand { get; set; }

        /// <summary>
        /// 下一个学生
        /// </summary>
        public ICommand DownStudentCommand { get; set; }

        /// <summary>
        /// 字体大小命令
        /// </summary>
        private ICommand _fontSizeChangeCommand;

        /// <summary>
        /// 字体大小命令(会调用到点击)
        /// </summary>
        public ICommand FontSizeChangeCommand
        {
            get
            {
                // The command is created on first access and reused afterwards, so every binding
                // gets the same instance.
                return _fontSizeChangeCommand ?? (_fontSizeChangeCommand = new RelayCommand(FontSizeChangeCommand_Execute));
            }
        }

        /// <summary>
        /// 字体大小命令(会调用到点击)
        /// </summary>
        private void FontSizeChangeCommand_Execute()
        {
            // FontSizeChangeService is assigned only in SetResourceInfo, and only once AddInfo and
            // its Reserve are present, so this command relies on that call having run.
            FontSizeChangeService.Excute();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private ICommand _closeCommand;


        /// <summary>
        /// 关闭
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommand_OnExecute));
            }
        }

        /// <summary>
        /// 关闭按钮的事件
        /// </summary>
        private void CloseCommand_OnExecute()
        {
            // _resourceInfo is stored only by SetResourceInfo, after its AddInfo checks pass;
            // closing is handed to the resource itself.
            _resourceInfo.Close();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public QuestionStudentAnswerDetailViewModel()
        {
            // The parameterless constructor only wires the two navigation commands; the question
            // and answer arrive later through SetResourceInfo.
            UpStudentCommand = new RelayCommand(UpStudentAnswer);
            DownStudentCommand = new RelayCommand(DownStudentAnswer);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="paramerter"></param>
        public QuestionStudentAnswerDetailViewModel(StudentAnswerParam paramerter)
        {
            UpStudentCommand = new RelayCommand(UpStudentAnswer);
            DownStudentCommand = new RelayCommand(DownStudentAnswer);
            // StudentAnswerParam is stored before the null checks, so it is kept even when the
            // checks below stop the question from being built.
            StudentAnswerParam = paramerter;
            if (paramerter == null || paramerter.UserAnswerInfo == null || paramerter.AnswerStatsResp == null ||
                paramerter.AnswerStatsResp.question == null)
            {
                return;
            }
            //学生回答的试题
            QuestionDetail = StudentAnswerStatsConvert.StudentAnswerStatsQuestionConvertDetailQuestion(paramerter.AnswerStatsResp.question);
            userAnswerInfo = paramerter.UserAnswerInfo;
            UserAnswerConvert(userAnswerInfo);
        }

        /// <summary>
        /// 上一个学生的作答
        /// </summary>
        public void UpStudentAnswer()
        {
            // Only "Up" and "Down" move the position; any other string rebuilds the question and
            // reapplies the same student's answer.
            ChangeQuestionDetail("Up");
        }

        /// <summary>
        /// 下一个学生的作答
        /// </summary>
        public void DownStudentAnswer()
        {
            ChangeQuestionDetail("Down");
        }

        /// <summary>
        /// 切换作答试题详细
        /// </summary>
        /// <param name="paramerter">切换方向</param>
        public void ChangeQuestionDetail(string paramerter)
        {
            // If any part that the move needs is missing, the method leaves without touching
            // anything, not even QuestionDetail.
            if (StudentAnswerParam == null || StudentAnswerParam.UserAnswerInfo == null||
                StudentAnswerParam.AnswerStatsResp == null || StudentAnswerParam.UserAnswerInfoList.IsEmpty()||
                StudentAnswerParam.AnswerStatsResp.question == null)
            {
                return;
            }
            // The question is cleared and rebuilt from the stats response, so no answer from the
            // previous student stays on it. Each path below must therefore reapply an answer.
            QuestionDetail = null;
            QuestionDetail = StudentAnswerStatsConvert.StudentAnswerStatsQuestionConvertDetailQuestion(StudentAnswerParam.AnswerStatsResp.question);
            ObservableCollection<UserAnswerInfo> tempListUserAnswerInfo = StudentAnswerParam.UserAnswerInfoList;
            // The current student is found by userId rather than by reference. If ids repeat, the
            // first match in list order is used.
            var list = tempListUserAnswerInfo.Where(o => o.userId == userAnswerInfo.userId).ToList();
            if (!list.Any())
            {
                return;
            }
            // This is the position in the observable list. For example, with three students and
            // the current one second, index is 1.
            int index = tempListUserAnswerInfo.IndexOf(list[0]);
            //播放器的显示场景
            var model = ShowModes.TeacherPlayer;
            if (!IsTeachMode)
            {
                model = ShowModes.StudentClient;
            }
            // At the first student Up cannot move. The current answer is reapplied to the rebuilt
            // question, a prompt is shown, and no refresh message is sent.
            if (paramerter == "Up" && index == 0)
            {
                UserAnswerConvert(userAnswerInfo);
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_CurStudentIsFirst"),
                    MsgButton.OK,
                    LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, model);
                return;
            }
            // The same happens for Down at the last position. For example, with three students,
            // index 2 stops here.
            if (paramerter == "Down" && index == (tempListUserAnswerInfo.Count - 1))
            {
                UserAnswerConvert(userAnswerInfo);
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("TaskRecord_CurStudentIsLast"),
                    MsgButton.OK,
                    LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, model);
                return;
            }
            if (paramerter == "Up")
            {
                index = index - 1;
            }
            if (paramerter == "Down")
            {
                index = index + 1;
            }
            // Worked example: with three students and the current one at index 1, Down makes index
            // 2, so the third student's answer is stored and applied.
            userAnswerInfo = tempListUserAnswerInfo[index];
            UserAnswerConvert(userAnswerInfo);
            // The refresh message is sent through DispatcherUtils.BeginInvoke, and only after an
            // actual move, never at either end of the list.
            DispatcherUtils.BeginInvoke(() => CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHQUESTIONANSWERDETAIL)
           );
        }

        /// <summary>
        /// 将学生的作答转换成特殊样式用来展示自己想要的和批改样式，将作答信息解析到试题的我的答案里面
        /// </summary>
        /// <param name="userAnswerInfo"></param>
        public void UserAnswerConvert(UserAnswerInfo userAnswerInfo)
        {
            // The builders below read both the answer and QuestionDetail (its defaultscore and
            // answer keys), so both must be present.
            if (QuestionDetail == null || userAnswerInfo == null)
            {
                return;
            }
            //客观题，单选，多选，判断
            if (QuestionDetail.typelevel == "1" || QuestionDetail.typelevel == "2" || QuestionDetail.typelevel == "3" || QuestionDetail.typelevel == "8")
            {
                // GetObjectivityAnswer returns a single entry, so Score becomes that entry's
                // score: defaultscore when result is "2", otherwise 0.
                QuestionDetail.MyAnswer = GetObjectivityAnswer(userAnswerInfo);
                QuestionDetail.markResult = userAnswerInfo.result;
                if (QuestionDetail.MyAnswer != null&&QuestionDetail.MyAnswer.Any())
                {
                    QuestionDetail.Score = QuestionDetail.MyAnswer[0].score.ToString(CultureInfo.InvariantCulture);
                }
            }
            //客观题，带子题(一个子题)单选，多选，判断
            if (QuestionDetail.typelevel == "6" || QuestionDetail.typelevel == "7")
            {
                // Only the first child is filled. Its score still comes from the parent's
                // defaultscore, because GetObjectivityAnswer reads QuestionDetail.
                if (QuestionDetail.childquestionlist != null && QuestionDetail.childquestionlist.Count > 0)
                {
                    if (QuestionDetail.childquestionlist[0].typelevel == "1" ||
                        QuestionDetail.childquestionlist[0].typelevel == "2" ||
                        QuestionDetail.childquestionlist[0].typelevel == "3" ||
                        QuestionDetail.childquestionlist[0].typelevel == "8")
                    {
                        QuestionDetail.childquestionlist[0].markResult = userAnswerInfo.result;
                        QuestionDetail.childquestionlist[0].MyAnswer = GetObjectivityAnswer(userAnswerInfo);
                        if (QuestionDetail.childquestionlist[0].MyAnswer != null && QuestionDetail.childquestionlist[0].MyAnswer.Any())
                        {
                            QuestionDetail.childquestionlist[0].Score = QuestionDetail.childquestionlist[0].MyAnswer[0].score.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                }
            }
            //填空题
            if (QuestionDetail.typelevel == "4")
            {
                // Each blank carries its own score and result, so no single Score or markResult is
                // set on the question here.
                QuestionDetail.MyAnswer = GetBlankAnswer(userAnswerInfo, QuestionDetail.typelevel, QuestionDetail.isautomark);
            }
            //客观题，带子题(一个子题)填空题
            if (QuestionDetail.typelevel == "6" || QuestionDetail.typelevel == "7")
            {
                if (QuestionDetail.childquestionlist != null && QuestionDetail.childquestionlist.Count > 0)
                {
                    if (QuestionDetail.childquestionlist[0].typelevel == "4")
                    {
                        // GetBlankCount prefers the first child's answerlist when there is one, so
                        // the number of slots matches this child.
                        QuestionDetail.childquestionlist[0].MyAnswer = GetBlankAnswer(userAnswerInfo,
                            QuestionDetail.childquestionlist[0].typelevel, QuestionDetail.childquestionlist[0].isAutoMark);
                    }
                }
            }
            //简答题
            if (QuestionDetail.typelevel == "5")
            {
                // The answer text is run through the unzip service for display. Score follows the
                // same "2"-means-full-marks rule as objective questions.
                QuestionDetail.MyAnswer = GetShortAnswer(userAnswerInfo, QuestionDetail.typelevel, QuestionDetail.isautomark);
                if (QuestionDetail.MyAnswer != null && QuestionDetail.MyAnswer.Any())
                {
                    QuestionDetail.Score = QuestionDetail.MyAnswer[0].score.ToString(CultureInfo.InvariantCulture);
                }
                QuestionDetail.markResult = userAnswerInfo.result;
            }
            //客观题，带子题(一个子题)简答题
            if (QuestionDetail.typelevel == "6" || QuestionDetail.typelevel == "7")
            {
                if (QuestionDetail.childquestionlist != null && QuestionDetail.childquestionlist.Count > 0)
                {
                    if (QuestionDetail.childquestionlist[0].typelevel == "5")
                    {
                        // The child's answer is scored against the parent's defaultscore, since
                        // GetShortAnswer reads QuestionDetail and not the child.
                        QuestionDetail.childquestionlist[0].MyAnswer = GetShortAnswer(userAnswerInfo, QuestionDetail.childquestionlist[0].typelevel, QuestionDetail.childquestionlist[0].isAutoMark);
                        if (QuestionDetail.childquestionlist[0].MyAnswer != null && QuestionDetail.childquestionlist[0].MyAnswer.Any())
                        {
                            QuestionDetail.childquestionlist[0].Score = QuestionDetail.childquestionlist[0].MyAnswer[0].score.ToString(CultureInfo.InvariantCulture);
                        }
                        QuestionDetail.childquestionlist[0].markResult = userAnswerInfo.result;
                    }
                }
            }
            //语音解析
            if (QuestionDetail.typelevel == "9")
            {
                // An audio answer becomes one entry at sequence 0 whose content is an img tag. The
                // tag uses the local hotAudio.png icon as src, is typed Audio, and holds the
                // recording's server address in its code attribute. If snapShotUrl is empty or not
                // audio, content is left unset.
                Answerlist temp = new Answerlist();
                temp.sequenceno = "0";
                if (!string.IsNullOrEmpty(userAnswerInfo.snapShotUrl) && FileUtils.IsAudio(userAnswerInfo.snapShotUrl))
                {
                    var tempImgUrl = ServerUriService.GetServerUriByRelativePathOrFileId(userAnswerInfo.snapShotUrl, null);
                    var testimgurl = SystemConstValue.CURRENT_PATH_RIGHT + "Themes/Images/Button/hotAudio.png";
                    temp.content += "<img src=\"" + testimgurl + "\" type=\"Audio\"  code=\"" + tempImgUrl + "\" />";
                }
                QuestionDetail.MyAnswer = new List<Answerlist>();
                QuestionDetail.MyAnswer.Add(temp);
                // Score is written only for result "2", set to the full defaultscore. For any
                // other result the rebuilt question keeps the Score it was built with.
                if (userAnswerInfo.result == "2")
                {
                    QuestionDetail.Score = QuestionDetail.defaultscore.ToString(CultureInfo.InvariantCulture);
                }
                QuestionDetail.markResult = userAnswerInfo.result;
            }
        }

        /// <summary>
        /// 获得客观题答案
        /// </summary>
        /// <param name="userAnswerInfo">学生作答</param>
        /// <returns></returns>
        public List<Answerlist> GetObjectivityAnswer(UserAnswerInfo userAnswerInfo)
        {
            // Returns one entry at sequence 0 that holds the raw answer text and result. Result
            // "2" earns the full defaultscore and anything else earns 0; for example, defaultscore
            // 5 with result "2" gives score 5.
            List<Answerlist> myAnswer = new List<Answerlist>();
            Answerlist Answer = new Answerlist();
            Answer.content = userAnswerInfo.answer;
            Answer.result = userAnswerInfo.result;
            Answer.score = 0;
            if (userAnswerInfo.result == "2")
            {
                Answer.score = QuestionDetail.defaultscore;
            }
            Answer.sequenceno = "0";
            myAnswer.Add(Answer);
            return myAnswer;
        }

        /// <summary>
        /// 获得简答题的答案
        /// </summary>
        /// <param name="userAnswerInfo">学生作答</param>
        /// <param name="questionType">试题结构类型</param>
        /// <param name="isAutoMark">该试题是否平台批改</param>
        /// <returns></returns>
        public List<Answerlist> GetShortAnswer(UserAnswerInfo userAnswerInfo, string questionType, string isAutoMark)
        {
            List<Answerlist> myAnswer = new List<Answerlist>();
            Answerlist Answer = new Answerlist();
            // An empty or null answer leaves the content as an empty string and skips the analysis
            // service.
            Answer.content = "";
            if (!string.IsNullOrEmpty(userAnswerInfo.answer))
            {
                // The raw text is wrapped as a one-item Answer list so
                // AnalysisStudentResultContent can turn it into display content. Only the first
                // item it returns is used.
                List<Answer> answers = new List<RalmeNix.JsonModel.Paper.GetPaperInfo.Answer>();
                Answer answer = new Answer();
                answer.content = userAnswerInfo.answer;
                answer.sequenceno = "0";
                answers.Add(answer);
                answers = BusinessFactory.GetInstance().GetStudentPaperResultUnZipService().AnalysisStudentResultContent(answers, questionType, isAutoMark);
                Answer.content = answers[0].content;
            }
            Answer.result = userAnswerInfo.result;
            Answer.score = 0;
            if (userAnswerInfo.result == "2")
            {
                Answer.score = QuestionDetail.defaultscore;
            }
            Answer.sequenceno = "0";
            myAnswer.Add(Answer);
            return myAnswer;
        }

        /// <summary>
        /// 获得填空题答案
        /// </summary>
        /// <param name="userAnswerInfo">学生作答</param>
        /// <param name="questionType">试题结构类型</param>
        /// <param name="isAutoMark">该试题是否平台批改</param>
        /// <returns></returns>
        public List<Answerlist> GetBlankAnswer(UserAnswerInfo userAnswerInfo, string questionType, string isAutoMark)
        {
            List<Answerlist> myAnswer = new List<Answerlist>();
            // One entry is built for each distinct sequenceno in the question's answer key,
            // however many entries the student sent.
            var blankCount = GetBlankCount();
            // With no per-blank answers, each blank gets empty content, score 0 and the student's
            // overall result. Sequence numbers run 0 to blankCount minus 1.
            if (userAnswerInfo.answerList == null || userAnswerInfo.answerList.Count <= 0)
            {
                for (int i = 0; i < blankCount; i++)
                {
                    Answerlist Answer = new Answerlist();
                    Answer.content = "";
                    Answer.result = userAnswerInfo.result;
                    Answer.score = 0;
                    Answer.sequenceno = i.ToString();
                    myAnswer.Add(Answer);
                }
            }
            else
            {
                for (int i = 0; i < blankCount; i++)
                {
                    Answerlist Answer = new Answerlist();
                    // Blanks are matched by sequenceNo written as the zero-based index in decimal,
                    // so blank 2 matches "2". Student entries outside that range are ignored, and
                    // if sequenceNo repeats, the first entry is used.
                    var answerlist = userAnswerInfo.answerList.Where(o => o.sequenceNo == i.ToString()).ToList();
                    if (answerlist.Any())
                    {
                        Answer.content = "";
                        if (!string.IsNullOrEmpty(answerlist[0].content))
                        {
                            List<Answer> answers = new List<RalmeNix.JsonModel.Paper.GetPaperInfo.Answer>();
                            Answer answer = new Answer();
                            answer.content = answerlist[0].content;
                            answer.sequenceno = i.ToString();
                            answers.Add(answer);
                            var tempStudentResultUnZipService = BusinessFactory.GetInstance().GetStudentPaperResultUnZipService();
                            answers = tempStudentResultUnZipService.AnalysisStudentResultContent(answers, questionType, isAutoMark);
                            // For auto-marked questions (isAutoMark "1"), non-empty analysed
                            // content also passes through ReplaceScienceWord. Empty analysed
                            // content leaves the blank as an empty string.
                            if (isAutoMark == "1")
                            {
                                if (!string.IsNullOrEmpty(answers[0].content))
                                {
                                    Answer.content = tempStudentResultUnZipService.ReplaceScienceWord(answers[0].content);
                                }
                            }
                            else
                            {
                                Answer.content = answers[0].content;
                            }
                        }
                        // Result and score come from the student's own blank entry, not from
                        // defaultscore.
                        Answer.result = answerlist[0].result;
                        Answer.score = answerlist[0].score;
                        Answer.sequenceno = i.ToString();
                        myAnswer.Add(Answer);
                    }
                    else
                    {
                        // A blank the student did not send is filled like the no-answer case:
                        // empty content, score 0 and the overall result.
                        Answer.content = "";
                        Answer.result = userAnswerInfo.result;
                        Answer.score = 0;
                        Answer.sequenceno = i.ToString();
                        myAnswer.Add(Answer);
                    }
                }
            }
            return myAnswer;
        }

        /// <summary>
        /// 获得填空题个数
        /// </summary>
        /// <returns></returns>
        public int GetBlankCount()
        {
            int blankCount = 0;
            if (QuestionDetail.childquestionlist != null && QuestionDetail.childquestionlist.Any()&&QuestionDetail.childquestionlist[0].answerlist!=null)
            {
                // Counts distinct sequenceno values: for example, answer keys with sequenceno 0, 0
                // and 1 give two blanks. A first child with an answerlist takes priority over the
                // question's own list. With neither, the count is 0 and no entries are built.
                blankCount = QuestionDetail.childquestionlist[0].answerlist.Select(a => a).GroupBy(a => a.sequenceno).ToArray().Length;
            }
            else if (QuestionDetail.answerlist != null)
            {
                blankCount = QuestionDetail.answerlist.Select(a => a).GroupBy(a => a.sequenceno).ToArray().Length;
            }
            return blankCount;
        }

        /// <summary>
        /// 设置资源对象
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Without AddInfo.Reserve nothing is stored, not even _resourceInfo or the font
            // service, and both the close and font commands use those.
            if (resourceInfo.AddInfo == null || resourceInfo.AddInfo.Reserve == null)
            {
                return;
            }
            _resourceInfo = resourceInfo;
            FontSizeChangeService = PlayerFactory.GetFontSizeChangeService(resourceInfo);
            // The font control is visible only in the Client environment; every other environment
            // collapses it.
            FontSizeChangeService.Visibility = resourceInfo.UsageEnvironment == ResourceEnvironment.Client ? Visibility.Visible : Visibility.Collapsed;
            // Any Reserve that is not a StudentAnswerParam becomes null and stops here, after the
            // font service has already been set.
            StudentAnswerParam = resourceInfo.AddInfo.Reserve as StudentAnswerParam;
            if (StudentAnswerParam == null || StudentAnswerParam.UserAnswerInfo == null|| StudentAnswerParam.AnswerStatsResp ==null)
            {
                return;
            }
            // Every environment except StudentClient counts as teaching, which makes navigation
            // prompts use the teacher player. The flag is only ever set to true here.
            if (resourceInfo.UsageEnvironment!=ResourceEnvironment.StudentClient)
            {
                IsTeachMode = true;
            }
            if (StudentAnswerParam.AnswerStatsResp.question==null)
            {
                return;
            }
            //学生回答的试题
            QuestionDetail = StudentAnswerStatsConvert.StudentAnswerStatsQuestionConvertDetailQuestion(StudentAnswerParam.AnswerStatsResp.question);
            userAnswerInfo = StudentAnswerParam.UserAnswerInfo;
            UserAnswerConvert(userAnswerInfo);
        }

        /// <summary>
        /// 是否需要下载资源
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            // Always reports that no download is needed.
            return false;
        }
    }
}
