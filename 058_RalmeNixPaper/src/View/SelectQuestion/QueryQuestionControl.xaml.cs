/*
 * Lets the user search a question bank and pick questions into paper levels, and it also hosts an
 * in-place editor for a single question. The filter handlers (share range, question type,
 * difficulty, order) change condition collections on QueryQuestionViewModel, rebuild the summary
 * text with SetText, send the show-loading message and call SearchQuestion. Select, delete and
 * save keep the statistics view model's PaperLevelList in step with what the user did. Editing
 * swaps a QuestionDetailControl for an editor from the question service, floats the OK/cancel
 * canvas beside it, and finishes in PaperQuestionEditSave or SetQuestionEditStatus. Messenger
 * registrations are made in the constructors and removed on Unloaded. In exam-center or
 * intelligence-learn-test mode, preview and close set Uid and Tag on this control and close the
 * hosting AiPopWin.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using AddinService.EventArgs.CommonUIControl;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Question.Service;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Pagination;
using NorteTra.AiPlayer.AvCore;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.OrderRadio;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.CommonUIControl.QuestionControl.QuestionInfo;
using RalmeNix.Core.Interface.Message;
using RalmeNix.CustomControls.Paper;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.ResourceOperate.deleteMyQuestion;
using RalmeNix.JsonModel.ResourceOperate.getRedirectStreamMedia;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.Function;
using RalmeNix.Paper.Model;
using RalmeNix.Paper.Service;
using RalmeNix.Paper.ViewModel.SelectQuestionViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using Log = MelroRex.LaunchUtils.Log;
using UserControl = System.Windows.Controls.UserControl;

namespace RalmeNix.Paper.View.SelectQuestion
{
    /// <summary>
    /// QueryQuestionControl.xaml 的交互逻辑
    /// </summary>
    public partial class QueryQuestionControl : UserControl, IResourceView
    {
        /// <summary>
        /// Overwritten from the sender by both the edit and the delete handler; it holds whichever
        /// button was clicked last.
        /// </summary>
        private Button _btnEdit;
        /// <summary>
        /// The detail control, grid and editor that belong to the last save started in
        /// BtnOk_OnClick; PaperQuestionEditSave uses them to remove the editor and show the detail
        /// again. Locals in the edit and delete handlers share the detail control's name and hide
        /// this field.
        /// </summary>
        private QuestionDetailControl qsDetailCtrl;
        private Grid gdQuestion;
        private UserControl qsEditCtrl;
        /// <summary>
        /// Set to true only when the user agrees to a save that drops the question from the
        /// selected levels; every other save path resets it to false first.
        /// </summary>
        private bool _isDeleteAfterSave = false;
        /// <summary>
        /// Created by the parameterised constructor or by SetViewModel, replaced in Loaded when
        /// DataContext holds a QueryQuestionViewModel, and set to null on Unloaded, which is why
        /// most handlers test it for null.
        /// </summary>
        public QueryQuestionViewModel QueryQuestionVm { get; set; }
        /// <summary>
        /// Id of the question being edited, recorded after it downloads; PaperQuestionEditSave
        /// looks it up in the selected levels, and SetQuestionEditStatus clears it.
        /// </summary>
        private string _oldQuestionId = "";

        /// <summary>
        /// 构造函数
        /// </summary>
        public QueryQuestionControl()
        {
            // This constructor creates no view model, so QueryQuestionVm stays null until
            // SetViewModel runs or Loaded finds a QueryQuestionViewModel in DataContext.
            InitializeComponent();
            this.Loaded += QueryQuestionControl_Loaded;
            this.Unloaded += QueryQuestionControl_Unloaded;
            // Each registration passes this control as the last argument, which matches the
            // UnRegister calls in QueryQuestionControl_Unloaded.
            IMessangerService messangerService = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();
            //隐藏绘图区按钮控件
            messangerService.GetMessanger().Register(PaperMsg.MSG_HIDEOKANDCANCELCTRL, CanvalCtrlVisiibility, this);
            // SetText writes to text blocks, so the refresh message runs it through
            // DispatcherUtils.Invoke rather than calling it directly.
            messangerService.GetMessanger().Register(PaperMsg.MSG_REFLUSHTEXTDATA, () => DispatcherUtils.Invoke(SetText), this);
            // The media-URL callback is static and set only when none is installed, so the first
            // instance that runs this constructor sets it and later instances leave it alone.
            if (AvImpl.OnResetMediaUrlHandle == null)
            {
                AvImpl.OnResetMediaUrlHandle = OnResetMediaUrlHandle;
            }
        }

        /// <summary>
        /// 回调方式获取流媒体播放URL
        /// </summary>
        /// <returns></returns>
        private static String OnResetMediaUrlHandle(String mediaUrl)
        {
            // Turns a stream-media URL into a redirected playback URL through the redirect JSON
            // service; on any failure it logs and returns an empty string.
            IService<GetRedirectStreamMediaReq, GetRedirectStreamMediaResp> getQuestionDetailService = RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetRedirectStreamMediaReq, GetRedirectStreamMediaResp>();
            // Strips the RTMP base so that the request carries only the remainder; for example, a
            // URL made of the base followed by "a/b.mp4" is sent as "a/b.mp4". Replace removes
            // every occurrence of the base, not only the leading one.
            if (mediaUrl.StartsWith(ServerUriService.RTMP_URL))
            {
                mediaUrl = mediaUrl.Replace(ServerUriService.RTMP_URL, "");
            }
            GetRedirectStreamMediaReq getRedirectStreamMediaReq = new GetRedirectStreamMediaReq
            {
                fileUrl = mediaUrl
            };
            // A dot anywhere in what is left marks the request as a file, otherwise as a file
            // path: "a/b.mp4" is sent as File and "a/b" as FILEPATH. A dot in a folder name also
            // counts.
            if (mediaUrl.Contains("."))
            {
                getRedirectStreamMediaReq.fileType =
                    EnumUtils.EnumToString(GetRedirectStreamMediaReq.RedirectFileTypeEnum.File);
            }
            else
            {
                getRedirectStreamMediaReq.fileType =
                    EnumUtils.EnumToString(GetRedirectStreamMediaReq.RedirectFileTypeEnum.FILEPATH);
            }

            GetRedirectStreamMediaResp getRedirectStreamMediaResp;
            string errMsg;
            // The redirected URL is returned only when the call succeeds and fileUrl is non-empty;
            // a successful call with an empty fileUrl falls through to the error log as well.
            if (getQuestionDetailService.GetJsonData(getRedirectStreamMediaReq, out getRedirectStreamMediaResp, out errMsg))
            {
                if (!string.IsNullOrEmpty(getRedirectStreamMediaResp.fileUrl))
                {
                    return getRedirectStreamMediaResp.fileUrl;
                }
            }
            Log.Write(Log.LogType.Error, @"获取流媒体地址错误", errMsg, @"");
            return string.Empty;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="isExamCenter">考试中心查询标记</param>
        /// <param name="paperLevelList">已经选择的试卷结构</param>
        /// <param name="isIntelligenceLearnTest">智能学测查询标记</param>
        /// <param name="bookInfo">智能学测选择教材id</param>
        /// <param name="knowledgeInfo">智能学测选择知识点Id</param>
        public QueryQuestionControl(bool isExamCenter, ObservableCollection<RalmeNix.JsonModel.Paper.GetPaperInfo.PaperLevel> paperLevelList, ObservableCollection<GetQuestionDetailResp.Question> levelQuestions,
            bool isIntelligenceLearnTest, BookInfo bookInfo, KnowledgeInfo knowledgeInfo)
        {
            InitializeComponent();
            this.Loaded += QueryQuestionControl_Loaded;
            this.Unloaded += QueryQuestionControl_Unloaded;
            // This constructor also subscribes to the import-complete message, which the
            // parameterless one does not; Unloaded removes both registrations.
            IMessangerService messagerService = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();
            //隐藏绘图区按钮控件
            messagerService.GetMessanger().Register(PaperMsg.MSG_HIDEOKANDCANCELCTRL, CanvalCtrlVisiibility, this);
            //接收试题导入完成消息
            messagerService.GetMessanger().Register<PaperModel>(PaperMsg.MSG_QUESTIONIMPORTCOMPLETE, ImportQuestionComplete, this);
            //初始化试题查询ViewModel
            QueryQuestionVm = new QueryQuestionViewModel();
            // This runs before DataContext is set. RefreshQueryQuestionVm returns early unless the
            // new view model's statistics list already holds levels, so the already-selected
            // levels are only rebuilt when that list starts out non-empty.
            RefreshQueryQuestionVm(paperLevelList, levelQuestions);//刷新已选试题数据
            DataContext = QueryQuestionVm;
            // Gives the view model a way to reach the window that owns this control.
            QueryQuestionVm.OwnWindowService = new GetOwnWindowService(this);
            QueryQuestionVm.IsExamCenter = isExamCenter;
            QueryQuestionVm.IsIntelligenceLearnTest = isIntelligenceLearnTest;
            //智能学测赋值
            if (isIntelligenceLearnTest)
            {
                // Only the intelligence-learn-test mode seeds the left condition panel with the
                // chosen book and knowledge point.
                QueryQuestionVm.LeftQuesryConditionVm.LastUsedBookInfo = bookInfo;
                QueryQuestionVm.LeftQuesryConditionVm.Knowledge = knowledgeInfo;
            }
            // Both branches set the import button to Visible, so it shows in every mode.
            if (QueryQuestionVm.IsExamCenter)
            {
                QueryQuestionVm.ImportQuestionButtonVisibility = Visibility.Visible;
            }
            else
            {
                //库里面的导入按钮暂时显示
                QueryQuestionVm.ImportQuestionButtonVisibility = Visibility.Visible;
            }

            //暂时隐藏新增知识点按钮
            SelectQuestionNumberStatisticsCtrl.AiBtnAddLayer.Visibility = Visibility.Hidden;

        }


        /// <summary>
        /// 试题导入完成
        /// </summary>
        /// <param name="paper"></param>
        public void ImportQuestionComplete(PaperModel paper)
        {
            // Runs on the UI thread. In exam-center mode it leaves "Save" in Uid and the imported
            // paper in Tag, then closes the hosting popup one second later; in other modes it does
            // nothing.
            DispatcherUtils.Invoke(() =>
            {
                try
                {
                    if (this.QueryQuestionVm.IsExamCenter)
                    {
                        this.Uid = "Save";
                        this.Tag = paper;
                        // AutoReset false makes the timer fire once. Elapsed runs on a thread-pool
                        // thread, so the close is sent back through DispatcherUtils.Invoke.
                        System.Timers.Timer timer = new System.Timers.Timer(1000) { AutoReset = false };
                        timer.Elapsed += (sender, e) =>
                        {
                            DispatcherUtils.Invoke(() =>
                            {
                                // The parent is read when the timer fires; if by then the control
                                // is not inside an AiPopWin, nothing is closed.
                                AiPopWin popWindow = this.Parent as AiPopWin;
                                if (popWindow != null)
                                {
                                    popWindow.Close();
                                }
                            });
                        };
                        timer.Start();
                    }
                }

                catch (Exception ex)
                {
                    // Exceptions are logged and swallowed so that a failed import notice cannot
                    // break the dispatcher call.
                    Log.Write(Log.LogType.Error, ex.ToString(), @"试卷完成导入时发生异常");
                }
            });
        }


        /// <summary>
        /// 加载后执行事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QueryQuestionControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Paging is wired only in exam-center mode. Removing the handler before adding it
            // keeps a single subscription when Loaded fires more than once.
            if (QueryQuestionVm != null && QueryQuestionVm.IsExamCenter)
            {
                if (PagerCtrl != null)
                {
                    PagerCtrl.EventPaging -= Pager_OnEventPaging;
                    PagerCtrl.EventPaging += Pager_OnEventPaging;
                }
            }


            // A view model placed in DataContext from outside takes the place of the field,
            // including after Unloaded set the field to null, since DataContext still holds it.
            // ChangePagerComplete is set again here because Unloaded clears it.
            if (DataContext is QueryQuestionViewModel)
            {
                QueryQuestionVm = DataContext as QueryQuestionViewModel;
                QueryQuestionVm.ChangePagerComplete = ChangePageEvent;
            }
            //禁止显示课程
            SelectControl.SetFactorVisibility(FactorModel.BookVersion, Visibility.Hidden);
            // Keeps the subject list's vertical scroll bar shown.
            SelectControl.SetSubjectVerticalScrollBarVisibility(ScrollBarVisibility.Visible);
            //载入时兼容课件和原始的作业类 初始化
            if (ContextService.AddInDataCtx != null)
            {
                // Study factors start empty; a factor that no source fills reaches InitData as an
                // empty string and leaves that factor unset.
                string subjectI = "";
                string gradeId = "";
                string chapterPeriodId = "";
                string termId = "";
                // hasStudyFactor records whether the current courseware gave any study factor at all.
                // Only when it gave none does the first teaching info fill the values in.
                bool hasStudyFactor = false;
                // Each non-empty courseware field fills its factor and sets hasStudyFactor.
                if (ContextService.AddInDataCtx.CurrentCourseware != null)
                {

                    if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.schoolSection))
                    {
                        hasStudyFactor = true;
                        chapterPeriodId = ContextService.AddInDataCtx.CurrentCourseware.schoolSection;
                    }
                    if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.gradeId))
                    {
                        hasStudyFactor = true;
                        gradeId = ContextService.AddInDataCtx.CurrentCourseware.gradeId;
                    }
                    if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.subjectId))
                    {
                        hasStudyFactor = true;
                        subjectI = ContextService.AddInDataCtx.CurrentCourseware.subjectId;
                    }
                    if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.termId))
                    {
                        hasStudyFactor = true;
                        termId = ContextService.AddInDataCtx.CurrentCourseware.termId;
                    }
                }
                // The first teaching info is a fallback used only when the courseware gave no
                // factor at all. For example, a courseware with only gradeId "g" sends grade "g"
                // and three empty values, and the teaching info is never read.
                if (!hasStudyFactor && ContextService.AddInDataCtx.UserTeachingInfos != null && ContextService.AddInDataCtx.UserTeachingInfos.Count > 0)
                {
                    if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.UserTeachingInfos[0].paragraphId))
                    {
                        chapterPeriodId = ContextService.AddInDataCtx.UserTeachingInfos[0].paragraphId;
                    }
                    if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.UserTeachingInfos[0].grade))
                    {
                        gradeId = ContextService.AddInDataCtx.UserTeachingInfos[0].grade;
                    }
                    if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.UserTeachingInfos[0].subjectId))
                    {
                        subjectI = ContextService.AddInDataCtx.UserTeachingInfos[0].subjectId;
                    }
                    if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.UserTeachingInfos[0].term))
                    {
                        termId = ContextService.AddInDataCtx.UserTeachingInfos[0].term;
                    }
                }
                // InitData runs even when every value is empty, which leaves all factor lists
                // unset before the select control is filled.
                InitData(chapterPeriodId, subjectI, gradeId, termId);
            }
            // Summary text is refreshed whether or not an add-in context exists.
            SetText();
        }

        /// <summary>
        /// 赋值显示文本
        /// </summary>
        private void SetText()
        {
            // Before a view model is set, or after Unloaded has cleared it, the labels are left as
            // they are.
            if (QueryQuestionVm == null)
            {
                return;
            }
            //赋值共享范围
            object resource = TryFindResource("GlobalLanguage_Range");
            // Each label is a localized prefix looked up with TryFindResource plus the current
            // value. A missing resource gives a null prefix, and concatenation then shows only the
            // value.
            string rangStr = resource as string;
            string rangStr1 = QueryQuestionVm.Range != null ? QueryQuestionVm.Range.TypeName : string.Empty;
            txtArea.Text = rangStr + rangStr1;
            txtArea.ToolTip = rangStr1;

            //赋值试题类型
            resource = TryFindResource("GlobalLanguage_QuestionType");
            rangStr = resource as string;
            rangStr1 = string.Empty;
            // Question type names are joined with a comma after each one and the last character is
            // cut off; for example "Choice," + "Blank," becomes "Choice,Blank".
            foreach (ResourceTypeCustom questionType in QueryQuestionVm.QuestionTypeLevel)
            {
                rangStr1 = rangStr1 + questionType.DisplayTypeName + ",";
            }
            rangStr1 = rangStr1.Substring(0, rangStr1.Length - 1);
            txtQuestionType.Text = rangStr + rangStr1;
            txtQuestionType.ToolTip = rangStr1;
            //赋值难度
            resource = TryFindResource("GlobalLanguage_Difficult");
            rangStr = resource as string;
            rangStr1 = string.Empty;
            // Difficulty names are joined the same way, but the trailing comma is removed with
            // TrimEnd only when the text is non-empty, so an empty list gives an empty value.
            foreach (ResourceTypeCustom questionDifficult in QueryQuestionVm.DifficultChecks)
            {
                rangStr1 = rangStr1 + questionDifficult.DisplayTypeName + ",";
            }
            if (!string.IsNullOrEmpty(rangStr1))
            {
                rangStr1 = rangStr1.TrimEnd(',');
            }

            txtDifficult.Text = rangStr + rangStr1;
            txtDifficult.ToolTip = rangStr1;
            //赋值排序
            resource = TryFindResource("Paper_Order");
            rangStr = resource as string;
            // A null Order shows only the prefix.
            rangStr1 = QueryQuestionVm.Order != null ? QueryQuestionVm.Order.TypeName : string.Empty;
            txtOrder.Text = rangStr + rangStr1;
            txtOrder.ToolTip = rangStr1;
            //赋值关键字
            resource = TryFindResource("GlobalLanguage_KeyWord");
            rangStr = resource as string;
            rangStr1 = QueryQuestionVm.SearchKey != null ? QueryQuestionVm.SearchKey : string.Empty;
            txtKeyWord.Text = rangStr + rangStr1;
            // The keyword tooltip changes only when there is a keyword, so clearing the keyword
            // keeps the previous tooltip.
            if (rangStr1 != string.Empty)
            {
                txtKeyWord.ToolTip = rangStr1;
            }
        }

        /// <summary>
        /// 兼容作业类
        /// </summary>
        public void InitData(string sectionId, string subjectId, string gradeId, string termId)
        {
            // Pushes up to four study factors into the select control, then copies what the
            // control reports back into both view models and rebuilds the grade-and-subject
            // caption.
            List<string> sectionIdList = new List<string>();
            List<string> gradeList = new List<string>();
            List<string> subjectIdList = new List<string>();
            List<string> termList = new List<string>();
            List<string> subjectName = new List<string>();
            List<string> gradeName = new List<string>();
            // Each non-empty id becomes a one-element list on the factor; empty ids leave the
            // factor's list unset.
            StudyFactorChangedArgs factor = new StudyFactorChangedArgs();
            //SectionId
            if (!string.IsNullOrEmpty(sectionId))
            {
                sectionIdList.Add(sectionId);
                factor.SectionsList = sectionIdList;
            }
            //SubjectId
            if (!string.IsNullOrEmpty(subjectId))
            {
                subjectIdList.Add(subjectId);
                factor.SubjectList = subjectIdList;
            }
            //GradeId
            if (!string.IsNullOrEmpty(gradeId))
            {
                gradeList.Add(gradeId);
                factor.GradeList = gradeList;
            }
            //TermId
            if (!string.IsNullOrEmpty(termId))
            {
                termList.Add(termId);
                factor.TermList = termList;
            }
            // Section, grade and subject on both view models come from GetOptions after SetData
            // has run, not directly from the parameters.
            SelectControl.SetData(factor);
            var selectItems = SelectControl.GetOptions();
            if (selectItems != null && QueryQuestionVm != null)
            {
                QueryQuestionVm.Section = ObjectUtils.Copy(selectItems.SectionsList);
                QueryQuestionVm.Grade = ObjectUtils.Copy(selectItems.GradeList);
                QueryQuestionVm.Subject = ObjectUtils.Copy(selectItems.SubjectList);
                if (QueryQuestionVm.LeftQuesryConditionVm != null)
                {
                    QueryQuestionVm.LeftQuesryConditionVm.Section = ObjectUtils.Copy(selectItems.SectionsList);
                    QueryQuestionVm.LeftQuesryConditionVm.Grade = ObjectUtils.Copy(selectItems.GradeList);
                    QueryQuestionVm.LeftQuesryConditionVm.Subject = ObjectUtils.Copy(selectItems.SubjectList);
                    // The caption is cleared here and rebuilt below from display names.
                    QueryQuestionVm.LeftQuesryConditionVm.SelectSubjectAndGradeInfo = "";
                }
            }

            // Only the first selected subject is turned into a display name, by matching DictValue
            // in the control's subject list; an id with no match adds no name.
            if (selectItems != null && selectItems.SubjectList.Count > 0)
            {
                if (!string.IsNullOrEmpty(selectItems.SubjectList[0]))
                {
                    var subject = SelectControl.StudyFactorVm.SubjectList.FirstOrDefault(o => o.DictValue == selectItems.SubjectList[0]);
                    if (subject != null)
                    {
                        subjectName.Add(subject.DictName);
                    }
                }
                factor.SubjectNameList = subjectName;
            }
            // The grade display name is found the same way from the first selected grade.
            if (selectItems != null && selectItems.GradeList.Count > 0)
            {
                if (!string.IsNullOrEmpty(selectItems.GradeList[0]))
                {
                    var grade = SelectControl.StudyFactorVm.GradeList.FirstOrDefault(o => o.DictValue == selectItems.GradeList[0]);
                    if (grade != null)
                    {
                        gradeName.Add(grade.DictName);
                    }
                }
                factor.GradeNameList = gradeName;
            }
            // The caption is the grade name followed directly by the subject name, with nothing
            // between them; grade "Grade 7" and subject "Math" give "Grade 7Math". Either part may
            // be missing.
            if (factor.GradeNameList.Any() && QueryQuestionVm != null && QueryQuestionVm.LeftQuesryConditionVm != null)
            {
                QueryQuestionVm.LeftQuesryConditionVm.SelectSubjectAndGradeInfo = factor.GradeNameList[0];
            }
            if (factor.SubjectNameList.Any() && QueryQuestionVm != null && QueryQuestionVm.LeftQuesryConditionVm != null)
            {
                QueryQuestionVm.LeftQuesryConditionVm.SelectSubjectAndGradeInfo += factor.SubjectNameList[0];
            }
        }

        /// <summary>
        /// 设置binding数据源
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            // Always installs a new QueryQuestionViewModel and makes it the DataContext; Loaded
            // later adopts it through the DataContext check. The paging handler is detached here
            // and is attached again only by Loaded in exam-center mode.
            QueryQuestionVm = new QueryQuestionViewModel();
            QueryQuestionVm.OwnWindowService = new GetOwnWindowService(this);
            PagerCtrl.EventPaging -= Pager_OnEventPaging;
            DataContext = QueryQuestionVm;
        }

        /// <summary>
        /// 获取当前UI对象
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            // The control itself serves as the resource view's UI object.
            return this;
        }

        /// <summary>
        /// 是否使用了WindowsFormsHost
        /// </summary>
        /// <returns></returns>
        public bool IsWinFormHostable()
        {
            // Always reports false.
            return false;
        }
        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {

        }

        /// <summary>
        /// 刷新试卷
        /// </summary>
        /// <param name="paperLevelList"></param>
        /// <param name="levelQuestions"></param>
        public void RefreshQueryQuestionVm(ObservableCollection<RalmeNix.JsonModel.Paper.GetPaperInfo.PaperLevel> paperLevelList, ObservableCollection<GetQuestionDetailResp.Question> levelQuestions)
        {
            // Rebuilds the statistics view model's level list from a paper's levels and the
            // questions already placed in them. It does nothing if the view model or its
            // statistics view model is missing, if the input is empty, or if the current list is
            // null or empty.
            if (QueryQuestionVm == null || QueryQuestionVm.SelectQuestionNumberStatisticsVm == null)
            {
                return;
            }
            if (paperLevelList == null || paperLevelList.Count <= 0)
            {
                return;
            }
            if (QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList == null || QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList.Count <= 0)
            {
                return;
            }
            // The old list is replaced by a new collection rather than cleared, so bindings see a
            // new list instance.
            QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList = new ObservableCollection<PaperLevel>();
            foreach (RalmeNix.JsonModel.Paper.GetPaperInfo.PaperLevel item in paperLevelList)
            {
                if (item != null)
                {
                    // Each non-null level is copied field by field. IsSelectLeveled is copied and
                    // then set to true a few lines below, so every rebuilt level is marked
                    // selected and opened for loading.
                    PaperLevel vm = new PaperLevel();
                    vm.levelOrder = item.levelOrder;
                    vm.levelName = item.levelName;
                    vm.IsSelectLeveled = item.IsSelectLeveled;
                    vm.responseRate = item.responseRate;
                    vm.accuracy = item.accuracy;
                    vm.AccuracyInfo = item.AccuracyInfo;
                    vm.LevelQuestionInfoVisibility = Visibility.Visible;
                    vm.IsEdit = false;
                    vm.IsFirstAdd = false;
                    vm.IsLoadAdd = true;
                    vm.IsSelectLeveled = true;
                    vm.paperChapterList = new List<PaperChapter>();
                    // Each rebuilt level gets exactly one chapter with partNo "0". The chapter is
                    // added to the level before the level joins the list, and it is filled
                    // afterwards through the same reference.
                    PaperChapter paperChapter = new PaperChapter();
                    paperChapter.partNo = "0";
                    paperChapter.DisplayQuestions = new ObservableCollection<GetQuestionDetailResp.Question>();
                    vm.paperChapterList.Add(paperChapter);
                    QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList.Add(vm);
                    if (item.paperChapterList != null && item.paperChapterList.Count > 0)
                    {
                        // The chapter name comes from the source level's first chapter only; a
                        // source level with no chapters gives an empty chapter and takes no
                        // questions.
                        paperChapter.partName = item.paperChapterList[0].chapterName;
                        if (levelQuestions != null && levelQuestions.Count > 0)
                        {
                            // Questions go to the level whose levelOrder equals their LevelId.
                            // With LevelIds 1, 1, 2 and levels 1 and 2, level 1 gets two questions
                            // and level 2 gets one; a question whose LevelId matches no level is
                            // dropped.
                            foreach (GetQuestionDetailResp.Question question in levelQuestions.Where(o => o.LevelId == item.levelOrder).ToList())
                            {
                                question.LevelId = item.levelOrder;
                                paperChapter.DisplayQuestions.Add(question);
                            }
                        }
                    }
                }
            }
            // The rebuild runs first so that UnSelectQuestion and the two statistics refreshes
            // work on the new lists.
            QueryQuestionVm.UnSelectQuestion();
            QueryQuestionVm.SelectQuestionNumberStatisticsVm.SetTopQuestionInfo();
            QueryQuestionVm.SelectQuestionNumberStatisticsVm.SetSelectLevelInfo();
        }

        /// <summary>
        /// 试题查询确认按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiBtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // Runs the left-panel query, collapses the chapter condition panel, then refreshes
            // each mode whose radio button is checked. The three checks are separate ifs, not
            // alternatives.
            if (QueryQuestionVm != null)
            {
                QueryQuestionVm.LeftQuesryConditionVm.QueryResource();
                QueryQuestionVm.ChapterConditionVisibility = Visibility.Collapsed;
                if (QueryQuestionVm.LeftQuesryConditionVm != null)
                {
                    if (QueryQuestionVm.LeftQuesryConditionVm.IsCheckedThemePaper)
                    {
                        // The theme-paper tree is reset with true, and the catalog mode searches
                        // again by catalog and knowledge point.
                        LeftQueryConditionCtrl.ResetThemePaperTree(true);
                    }
                    if (QueryQuestionVm.LeftQuesryConditionVm.IsCheckedRadCatalog)
                    {
                        //试卷备选试题检索目录知识点
                        QueryQuestionVm.RefreshCatalogIdSearchQuestion();
                    }
                    if (QueryQuestionVm.LeftQuesryConditionVm.IsCheckedRadApp)
                    {
                        // In app mode, an empty search key refreshes the theme list without the
                        // key and resets ThemeId to "0"; a non-empty key refreshes the list with
                        // it. Both cases then search.
                        if (string.IsNullOrEmpty(QueryQuestionVm.LeftQuesryConditionVm.SearchKey))
                        {
                            LeftQueryConditionCtrl.RefreshAppThemesList(false);
                            //查询试题时 将主题ID清除 应为固定0 代表全部
                            QueryQuestionVm.LeftQuesryConditionVm.ThemeId = "0";
                        }
                        else
                        {
                            LeftQueryConditionCtrl.RefreshAppThemesList(true);
                        }
                        QueryQuestionVm.SearchQuestion();

                    }
                    // Zeroes the left margin, the same as ChapterConditionVisibility does.
                    QueryQuestionVm.LeftQuesryConditionVm.LeftThickness = new Thickness(0);
                }
            }
        }

        /// <summary>
        /// Closes the condition panel and puts the select control back to the factors last used by
        /// the active query mode.
        /// </summary>
        private void AiBtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            ChapterConditionVisibility();
            if (QueryQuestionVm.LeftQuesryConditionVm == null)
            {
                return;
            }

            // Catalog is the default. A checked theme paper overrides it, and a checked app
            // overrides both, because it is tested last.
            QueryTypeEnum queryType = QueryTypeEnum.CatalogEnum;
            if (QueryQuestionVm.LeftQuesryConditionVm.IsCheckedThemePaper)
            {
                queryType = QueryTypeEnum.ThemePaperEnum;
            }

            if (QueryQuestionVm.LeftQuesryConditionVm.IsCheckedRadApp)
            {
                queryType = QueryTypeEnum.AppEnum;
            }

            string sectionId = "";
            string subjectId = "";
            string gradeId = "";
            switch (queryType)
            {
                case QueryTypeEnum.CatalogEnum:
                    // Each parameter list must hold at least four entries; entries 0, 1 and 2 are
                    // taken as section, subject and grade. For example, ["s","sub","g","x"] leads
                    // to InitData("s","sub","g",""); a shorter list leads to four empty values.
                    if (QueryQuestionVm.LeftQuesryConditionVm.QueryBookParameter != null && QueryQuestionVm.LeftQuesryConditionVm.QueryBookParameter.Count >= 4)
                    {
                        sectionId = QueryQuestionVm.LeftQuesryConditionVm.QueryBookParameter[0];
                        subjectId = QueryQuestionVm.LeftQuesryConditionVm.QueryBookParameter[1];
                        gradeId = QueryQuestionVm.LeftQuesryConditionVm.QueryBookParameter[2];
                    }
                    break;
                case QueryTypeEnum.AppEnum:
                    if (QueryQuestionVm.LeftQuesryConditionVm.QueryAppParameter != null && QueryQuestionVm.LeftQuesryConditionVm.QueryAppParameter.Count >= 4)
                    {
                        sectionId = QueryQuestionVm.LeftQuesryConditionVm.QueryAppParameter[0];
                        subjectId = QueryQuestionVm.LeftQuesryConditionVm.QueryAppParameter[1];
                        gradeId = QueryQuestionVm.LeftQuesryConditionVm.QueryAppParameter[2];
                    }
                    break;
                case QueryTypeEnum.ThemePaperEnum:
                    if (QueryQuestionVm.LeftQuesryConditionVm.QueryThemePaperParameter != null && QueryQuestionVm.LeftQuesryConditionVm.QueryThemePaperParameter.Count >= 4)
                    {
                        sectionId = QueryQuestionVm.LeftQuesryConditionVm.QueryThemePaperParameter[0];
                        subjectId = QueryQuestionVm.LeftQuesryConditionVm.QueryThemePaperParameter[1];
                        gradeId = QueryQuestionVm.LeftQuesryConditionVm.QueryThemePaperParameter[2];
                    }
                    break;
                default:
                    break;
            }
            // The term is always passed empty here.
            InitData(sectionId, subjectId, gradeId, "");
        }

        /// <summary>
        /// 隐藏章节过滤条件
        /// </summary>
        public void ChapterConditionVisibility()
        {
            // Collapses the chapter condition panel and zeroes its left margin. The cancel,
            // lost-focus and mouse-down handlers all call it to close the panel.
            if (QueryQuestionVm != null)
            {
                QueryQuestionVm.ChapterConditionVisibility = Visibility.Collapsed;
                if (QueryQuestionVm.LeftQuesryConditionVm != null)
                {
                    QueryQuestionVm.LeftQuesryConditionVm.LeftThickness = new Thickness(0);
                }
            }

        }

        /// <summary>
        /// 选择试题按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiBtnSelect_OnClick(object sender, RoutedEventArgs e)
        {
            // Toggles whether the clicked question is in the paper. The question is the sender
            // button's DataContext.
            AiButton btn = sender as AiButton;
            if (btn == null)
            {
                return;
            }

            GetQuestionDetailResp.Question questionDetail = btn.DataContext as GetQuestionDetailResp.Question;
            if (questionDetail == null)
            {
                return;
            }
            // The question must download before its selection can change; if DownLoadQuestion
            // returns false, the click does nothing more.
            if (!QueryQuestionVm.DownLoadQuestion(questionDetail))
            {
                return;
            }
            if (QueryQuestionVm == null || QueryQuestionVm.SelectQuestionNumberStatisticsVm == null || QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList == null)
            {
                return;
            }
            // Adding: the question is first checked against every chapter of every level for the
            // same questioncode, so the same question cannot be placed twice, even in another
            // level.
            if (!questionDetail.IsSelect)
            {
                bool isHaveExists = false;
                foreach (PaperLevel paperLevel in QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList)
                {
                    if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                    {
                        foreach (PaperChapter paperChapter in paperLevel.paperChapterList)
                        {
                            if (paperChapter.DisplayQuestions != null && paperChapter.DisplayQuestions.Count > 0)
                            {
                                foreach (GetQuestionDetailResp.Question vm in paperChapter.DisplayQuestions)
                                {
                                    if (vm.questioncode == questionDetail.questioncode)
                                    {
                                        isHaveExists = true;
                                    }
                                }
                            }
                        }

                    }
                }
                // A duplicate shows the already-selected message and changes nothing.
                if (isHaveExists)
                {
                    MsgBoxService.ShowMsg(RalmeNix.Paper.Language.LanguageFactory.LanguageKeys.Paper_SelectedSameQuestion, MsgButton.OK,
                        RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }

                // If no level is selected, the first level becomes selected so that the question
                // has a place to go.
                if (!
                    QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList.Where(o => o.IsSelectLeveled).ToList()
                        .Any())
                {
                    QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList[0].IsSelectLeveled = true;
                }
                // The question goes into the first chapter of the first selected level only,
                // because of the break. A level without chapters gets a new chapter first.
                // IsSelect and LevelId are set so that a later click can find it again.
                foreach (PaperLevel paperLevel in QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList)
                {
                    if (paperLevel.IsSelectLeveled)
                    {
                        if (paperLevel.paperChapterList == null || paperLevel.paperChapterList.Count <= 0)
                        {
                            paperLevel.paperChapterList = new List<PaperChapter>();
                            PaperChapter paperChapter = new PaperChapter
                            {
                                DisplayQuestions = new ObservableCollection<GetQuestionDetailResp.Question>()
                            };
                            paperLevel.paperChapterList.Add(paperChapter);
                        }
                        questionDetail.IsSelect = true;
                        questionDetail.LevelId = paperLevel.levelOrder;
                        paperLevel.paperChapterList[0].DisplayQuestions.Add(questionDetail);
                        break;
                    }
                }
            }
            else
            {
                // Removing: only the level whose levelOrder equals the question's LevelId is
                // searched, and matching is by questionid, whereas the duplicate check above uses
                // questioncode.
                List<PaperLevel> paperLevel = QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList.Where(o => o.levelOrder == questionDetail.LevelId).ToList();
                if (paperLevel.Count > 0 && paperLevel[0].paperChapterList != null && paperLevel[0].paperChapterList.Count > 0)
                {
                    // Matches are gathered first and removed in a second pass, because removing
                    // items from DisplayQuestions while enumerating it would throw.
                    List<GetQuestionDetailResp.Question> questionTemp = new List<GetQuestionDetailResp.Question>();
                    foreach (PaperChapter chapter in paperLevel[0].paperChapterList)
                    {
                        if (chapter.DisplayQuestions != null && chapter.DisplayQuestions.Count > 0)
                        {
                            List<GetQuestionDetailResp.Question> tempQuestionS = chapter.DisplayQuestions.Where(o => o.questionid == questionDetail.questionid).ToList();
                            questionTemp.AddRange(tempQuestionS);

                        }
                    }

                    foreach (GetQuestionDetailResp.Question question in questionTemp)
                    {
                        foreach (PaperChapter chapter in paperLevel[0].paperChapterList)
                        {
                            if (chapter.DisplayQuestions != null && chapter.DisplayQuestions.Count > 0)
                            {
                                chapter.DisplayQuestions.Remove(question);
                            }
                        }
                    }
                    // IsSelect is cleared only when the level was found with chapters; otherwise
                    // the question stays marked as selected.
                    questionDetail.IsSelect = false;
                }
            }

            // Question counts, per-level info and checkbox state are refreshed after every add or
            // remove.
            QueryQuestionVm.SelectQuestionNumberStatisticsVm.SetTopQuestionInfo();
            QueryQuestionVm.SelectQuestionNumberStatisticsVm.SetSelectLevelInfo();
            QueryQuestionVm.SetAiChkBoxChecked();
        }

        /// <summary>
        /// 编辑题库试题按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiBtnEdit_OnClick(object sender, RoutedEventArgs e)
        {
            // An open editor is recognised by the type name "PublishQuestionControl" anywhere
            // under QueryQuestionCtrl; only one question can be edited at a time, so a second edit
            // shows the save-first message.
            List<UserControl> questionList = VisualTreeUtils.GetChildObjects<UserControl>(QueryQuestionCtrl);
            if (questionList != null)
            {
                foreach (UserControl item in questionList)
                {
                    if (item.GetType().Name == "PublishQuestionControl")
                    {
                        MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"),
                            MsgButton.Cancel,
                            RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return;
                    }
                }
            }

            _btnEdit = sender as AiButton;
            if (_btnEdit == null)
            {
                return;
            }

            // The button's own row is found by walking up to the grid named GdQuestionCtrl, and
            // that row's QuestionDetailControl supplies the question.
            Grid gdQuestionDetail = VisualTreeUtils.GetParentObject<Grid>(_btnEdit, "GdQuestionCtrl");
            if (gdQuestionDetail == null)
            {
                return;
            }

            QuestionDetailControl qsDetailCtrl = VisualTreeUtils.GetChildObject<QuestionDetailControl>(gdQuestionDetail);
            if (qsDetailCtrl == null)
            {
                return;
            }

            GetQuestionDetailResp.Question question = qsDetailCtrl.DataContext as GetQuestionDetailResp.Question;
            if (question == null)
            {
                return;
            }
            if (!QueryQuestionVm.DownLoadQuestion(question))
            {
                return;
            }
            //记录下试题ID，保存至数据库失败后，刷新试题列表，该试题仍为该状态
            _oldQuestionId = question.questionid;
            //试题不可编辑
            if (question.isAllowEdit == "0")
            {
                return;
            }

            // The detail view is hidden and the question is flagged as being edited. The editor
            // receives the result of JsonConvertUtils.CopyObject, not the bound question.
            qsDetailCtrl.Visibility = Visibility.Hidden;
            question.IsQuestionEdit = true;
            GetQuestionDetailResp.Question newQuestion = JsonConvertUtils.CopyObject(question);

            IQuestionService questionService = QuestionFactory.GetQuestionService();
            UserControl temp = null;
            // With no game template selected, the editor opens without template rules and with an
            // empty rule list; otherwise it gets the selected template's ruleList.
            if (QueryQuestionVm.SelectGameTemplateInfo == null)
            {
                temp = questionService.ShowQuestionControl(RalmeNix.JsonModel.Question.QuestionManager.QuestionType.Courseware, newQuestion, false,
                    new List<RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule>());
            }
            else
            {
                temp = questionService.ShowQuestionControl(RalmeNix.JsonModel.Question.QuestionManager.QuestionType.Courseware, newQuestion, true,
                    QueryQuestionVm.SelectGameTemplateInfo.ruleList);
            }
            // The editor is placed in row 1, column 2 of the same grid that holds the detail view.
            Grid.SetRow(temp, 1);
            Grid.SetColumn(temp, 2);
            gdQuestionDetail.Children.Add(temp);
            // The OK/cancel canvas is shown and moved to the editor's top edge in scroll-viewer
            // coordinates, less 10; an editor whose top is at 250 gives a top margin of 240.
            this.CanvasCtrl.Visibility = Visibility.Visible;
            Point temp1 = temp.TransformToAncestor(ScrollviewerQuestionDetail).Transform(new Point(0, 0));
            this.CanvasCtrl.Margin = new Thickness(0, temp1.Y - 10, 0, 0);
        }

        /// <summary>
        /// 删除试题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QuestionDetailControl_OnOnAiBtnDelete(object sender, RoutedEventArgs e)
        {
            // Finds the question the same way as the edit handler, asks for confirmation, then
            // deletes it on the server as a user question.
            _btnEdit = sender as AiButton;
            if (_btnEdit == null)
            {
                return;
            }

            Grid gdQuestionDetail = VisualTreeUtils.GetParentObject<Grid>(_btnEdit, "GdQuestionCtrl");
            if (gdQuestionDetail == null)
            {
                return;
            }

            QuestionDetailControl qsDetailCtrl = VisualTreeUtils.GetChildObject<QuestionDetailControl>(gdQuestionDetail);
            if (qsDetailCtrl == null)
            {
                return;
            }

            GetQuestionDetailResp.Question question = qsDetailCtrl.DataContext as GetQuestionDetailResp.Question;
            if (question == null)
            {
                return;
            }
            if (!QueryQuestionVm.DownLoadQuestion(question))
            {
                return;
            }
            if (MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("Paper_DeleteQuestionRecovered"), MsgButton.OkCancel, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.Cancel)
            {
                return;
            }
            // The request names the question twice: by id in questionIdList, and as a key carrying
            // the id, the title and the user-question sub-content type.
            DeleteMyQuestionReq deleteMyQuestionReq = new DeleteMyQuestionReq
            {
                questionIdList = new List<string>() { question.questionid },
                QuesitoinKeys = new List<QuesitoinKey>
                {
                    new QuesitoinKey
                    {
                        resourcesId = question.questionid,
                        resourcesName = question.title,
                        subContentType = EnumUtils.EnumToString(SubContentTypeEnum.UserQuestion)
                    }
                }
            };
            DeleteMyQuestionResp deleteMyQuestionResp;
            if (RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<DeleteMyQuestionReq, DeleteMyQuestionResp>()
                .GetJsonData(deleteMyQuestionReq, out deleteMyQuestionResp))
            {
                // Only a response with result code 0 counts as success. The popup, the new search
                // and the removal from the selected levels then run on the UI thread.
                if (deleteMyQuestionResp != null && deleteMyQuestionResp.serverResult.resultCode == 0)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowPopupMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("Paper_DeleteQuestionSuccess"), true);
                        if (QueryQuestionVm != null)
                        {
                            QueryQuestionVm.SearchQuestion();
                            if (QueryQuestionVm.SelectQuestionNumberStatisticsVm != null)
                            {
                                //从已选中列表中删除详细试题
                                List<PaperLevel> paperLevel = QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList.Where(o => o.levelOrder == question.LevelId).ToList();
                                if (paperLevel.Count > 0 && paperLevel[0].paperChapterList != null && paperLevel[0].paperChapterList.Count > 0)
                                {
                                    List<GetQuestionDetailResp.Question> questionTemp = new List<GetQuestionDetailResp.Question>();
                                    foreach (PaperChapter chapter in paperLevel[0].paperChapterList)
                                    {
                                        if (chapter.DisplayQuestions != null && chapter.DisplayQuestions.Count > 0)
                                        {
                                            List<GetQuestionDetailResp.Question> tempQuestionS = chapter.DisplayQuestions.Where(o => o.questionid == question.questionid).ToList();
                                            questionTemp.AddRange(tempQuestionS);

                                        }
                                    }

                                    foreach (GetQuestionDetailResp.Question needDeleteQuestion in questionTemp)
                                    {
                                        foreach (PaperChapter chapter in paperLevel[0].paperChapterList)
                                        {
                                            if (chapter.DisplayQuestions != null && chapter.DisplayQuestions.Count > 0)
                                            {
                                                chapter.DisplayQuestions.Remove(needDeleteQuestion);
                                            }
                                        }
                                    }
                                }
                                QueryQuestionVm.SelectQuestionNumberStatisticsVm.SetTopQuestionInfo();
                                QueryQuestionVm.SelectQuestionNumberStatisticsVm.SetSelectLevelInfo();
                            }
                        }
                    });
                    return;
                }
            }
            else if (deleteMyQuestionResp != null && deleteMyQuestionResp.serverResult != null)
            {
                MsgBoxService.ShowMsg(deleteMyQuestionResp.serverResult.resultMessage, MsgButton.OK,
                    RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
        }

        /// <summary>
        /// Raised by AiBtnPreviewPaper_OnClick after any mode-specific close, in every mode.
        /// </summary>
        public event RoutedEventHandler OnAiBtnPreviewPaper;

        /// <summary>
        /// 预览试卷按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiBtnPreviewPaper_OnClick(object sender, RoutedEventArgs e)
        {
            //编辑状态不跳转至查看试卷页面
            List<UserControl> questionList = VisualTreeUtils.GetChildObjects<UserControl>(QueryQuestionCtrl);
            // While an editor is open the preview is refused and the event is marked handled, so
            // the user must save or cancel first.
            if (questionList != null)
            {
                foreach (UserControl item in questionList)
                {
                    if (item.GetType().Name == "PublishQuestionControl")
                    {
                        MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"),
                            MsgButton.Cancel,
                            RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        e.Handled = true;
                        return;
                    }

                }
            }

            // Exam-center and intelligence-learn-test modes each leave "Save" in Uid and the
            // current level list in Tag, then close the hosting popup. If both flags are set, both
            // blocks run.
            if (QueryQuestionVm.IsExamCenter)
            {
                this.Uid = "Save";
                this.Tag = QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList;
                AiPopWin popWindow = this.Parent as AiPopWin;
                if (popWindow != null)
                {
                    popWindow.Close();
                }
            }

            if (QueryQuestionVm.IsIntelligenceLearnTest)
            {
                this.Uid = "Save";
                this.Tag = QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList;
                AiPopWin popWindow = this.Parent as AiPopWin;
                if (popWindow != null)
                {
                    popWindow.Close();
                }
            }
            if (OnAiBtnPreviewPaper != null)
            {
                OnAiBtnPreviewPaper(sender, e);
            }
        }

        /// <summary>
        /// Raised by AiBtnClose_OnClick after any mode-specific close, in every mode.
        /// </summary>
        public event RoutedEventHandler OnClosePaperPanel;
        /// <summary>
        /// 关闭按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiBtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Close sets Uid to "Close" and leaves Tag untouched, unlike preview, which sets
            // "Save" together with the level list.
            if (QueryQuestionVm.IsExamCenter)
            {
                this.Uid = "Close";
                AiPopWin popWindow = this.Parent as AiPopWin;
                if (popWindow != null)
                {
                    popWindow.Close();
                }
            }

            if (QueryQuestionVm.IsIntelligenceLearnTest)
            {
                this.Uid = "Close";
                AiPopWin popWindow = this.Parent as AiPopWin;
                if (popWindow != null)
                {
                    popWindow.Close();
                }
            }
            if (OnClosePaperPanel != null)
            {
                OnClosePaperPanel(sender, e);
            }
        }
        /// <summary>
        /// 公共控件选项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectControl_OnStudyFactorChanged(object sender, RoutedPropertyChangedEventArgs<StudyFactorChangedArgs> e)
        {
            // The event arguments are not used; the options are read back from the control, then
            // copied to both view models as in InitData.
            StudyFactorChangedArgs selectItems = SelectControl.GetOptions();
            if (selectItems != null && QueryQuestionVm != null)
            {
                QueryQuestionVm.Section = ObjectUtils.Copy(selectItems.SectionsList);
                QueryQuestionVm.Grade = ObjectUtils.Copy(selectItems.GradeList);
                QueryQuestionVm.Subject = ObjectUtils.Copy(selectItems.SubjectList);
                if (QueryQuestionVm.LeftQuesryConditionVm != null)
                {
                    QueryQuestionVm.LeftQuesryConditionVm.Section = ObjectUtils.Copy(selectItems.SectionsList);
                    QueryQuestionVm.LeftQuesryConditionVm.Grade = ObjectUtils.Copy(selectItems.GradeList);
                    QueryQuestionVm.LeftQuesryConditionVm.Subject = ObjectUtils.Copy(selectItems.SubjectList);
                    QueryQuestionVm.LeftQuesryConditionVm.SelectSubjectAndGradeInfo = "";
                    // Unlike InitData, the caption here is built from the name lists that the
                    // control itself reports, grade name first and subject name appended.
                    if (selectItems.GradeNameList.Any())
                    {
                        QueryQuestionVm.LeftQuesryConditionVm.SelectSubjectAndGradeInfo = selectItems.GradeNameList[0];
                    }
                    if (selectItems.SubjectNameList.Any())
                    {
                        QueryQuestionVm.LeftQuesryConditionVm.SelectSubjectAndGradeInfo += selectItems.SubjectNameList[0];
                    }
                }
            }
        }

        /// <summary>
        /// 共享范围
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiRadRage_OnClick(object sender, RoutedEventArgs e)
        {
            // The messenger is fetched outside the try so that the catch can still send the
            // hide-loading message if the search throws.
            IMessangerService messanger = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();
            try
            {
                if (QueryQuestionVm == null)
                {
                    return;
                }

                AiRadioButton btnQsType = sender as AiRadioButton;
                if (btnQsType == null)
                {
                    return;
                }
                ResourceTypeCustom rangItem = btnQsType.DataContext as ResourceTypeCustom;
                if (rangItem == null)
                {
                    return;
                }
                // Clicking the range that is already active does nothing, so no search runs.
                if (rangItem == QueryQuestionVm.Range)
                {
                    return;
                }
                QueryQuestionVm.Range = rangItem;
                // Every filter change follows the same order: show loading, refresh the labels,
                // then search.
                messanger.GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONSHOWLOADING);
                SetText();
                QueryQuestionVm.SearchQuestion();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.ToString(), "点击共享范围试题查询");
                messanger.GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            }
        }

        /// <summary>
        /// 试题类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiChkBox_OnClick(object sender, RoutedEventArgs e)
        {
            // Keeps the question-type checkboxes and QuestionTypeLevel consistent, with an "all"
            // entry that excludes the specific types, then searches again.
            if (QueryQuestionVm == null)
            {
                return;
            }
            IMessangerService messanger = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();
            try
            {
                AiCheckBox btnQsType = sender as AiCheckBox;
                if (btnQsType == null)
                {
                    return;
                }
                ResourceTypeCustom rangItem = btnQsType.DataContext as ResourceTypeCustom;
                if (rangItem == null)
                {
                    return;
                }
                // The full checkbox list is read from ItemQuestionType's DataContext; the "all"
                // entry is recognised by TypeId "all".
                ObservableCollection<ResourceTypeCustom> qsTypeList = ItemQuestionType.DataContext as ObservableCollection<ResourceTypeCustom>;
                if (qsTypeList == null)
                {
                    return;
                }

                //如果选中
                if (rangItem.IsChecked)
                {
                    //从从所有的题型中 过滤出所选的题型
                    if (rangItem.TypeId == "all")
                    {
                        foreach (var qsType in qsTypeList)
                        {
                            if (qsType.TypeId != "all")
                            {
                                qsType.IsChecked = false;
                            }
                        }
                        QueryQuestionVm.QuestionTypeLevel.Clear();
                        QueryQuestionVm.QuestionTypeLevel.Add(QueryQuestionVm.QuestionTypeList[0]);
                    }
                    else
                    {
                        // Checking a specific type removes "all" from the selection, unchecks it,
                        // and adds the clicked type.
                        List<ResourceTypeCustom> resourceTypeCustom = qsTypeList.Where(o => o.TypeId == "all").ToList();
                        if (resourceTypeCustom.Any())
                        {
                            QueryQuestionVm.QuestionTypeLevel.Remove(resourceTypeCustom[0]);
                            resourceTypeCustom[0].IsChecked = false;
                        }
                        QueryQuestionVm.QuestionTypeLevel.Add(rangItem);
                    }
                }
                else
                {
                    // "All" cannot be unchecked on its own: the click is reversed, the selection
                    // is reset to the first entry, and the handler returns without searching.
                    if (rangItem.TypeId == "all")
                    {
                        QueryQuestionVm.QuestionTypeLevel.Clear();
                        QueryQuestionVm.QuestionTypeLevel.Add(QueryQuestionVm.QuestionTypeList[0]);
                        rangItem.IsChecked = true;
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        // Unchecking the last specific type turns "all" back on; if others remain,
                        // "all" is kept off. With types A and B checked, unchecking A leaves [B],
                        // and then unchecking B gives [all].
                        QueryQuestionVm.QuestionTypeLevel.Remove(rangItem);
                        List<ResourceTypeCustom> currentQuestionTypes = qsTypeList.Where(o => o.TypeId != "all" && o.IsChecked).ToList();
                        List<ResourceTypeCustom> allTypes = qsTypeList.Where(o => o.TypeId == "all").ToList();
                        if (allTypes.Any())
                        {
                            if (currentQuestionTypes.Any())
                            {
                                QueryQuestionVm.QuestionTypeLevel.Remove(allTypes[0]);
                                allTypes[0].IsChecked = false;
                            }
                            else
                            {
                                QueryQuestionVm.QuestionTypeLevel.Add(allTypes[0]);
                                allTypes[0].IsChecked = true;
                            }
                        }
                    }
                }

                messanger.GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONSHOWLOADING);
                SetText();
                QueryQuestionVm.SearchQuestion();

            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.ToString(), "点击题型试题查询");
                // A failed search hides the loading indicator again so that it does not stay on
                // screen.
                messanger.GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            }

        }

        /// <summary>
        /// 难易程度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiDifficultRage_OnClick(object sender, RoutedEventArgs e)
        {
            // Applies the same "all"-versus-specific rules as the question-type handler, to
            // DifficultChecks and DifficultList.
            IMessangerService messanger = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();
            try
            {
                if (QueryQuestionVm == null)
                {
                    return;
                }
                AiCheckBox btnQsType = sender as AiCheckBox;
                if (btnQsType == null)
                {
                    return;
                }
                ResourceTypeCustom difficultItem = btnQsType.DataContext as ResourceTypeCustom;
                if (difficultItem == null)
                {
                    return;
                }
                ObservableCollection<ResourceTypeCustom> qsDifficultList = ItemQuestionDifficult.DataContext as ObservableCollection<ResourceTypeCustom>;
                if (qsDifficultList == null)
                {
                    return;
                }

                if (difficultItem.IsChecked)//如果选中
                {
                    // Checking "all" clears the specific difficulties and leaves only the first
                    // entry of DifficultList.
                    if (difficultItem.TypeId == "all")
                    {
                        foreach (var qsType in qsDifficultList)
                        {
                            if (qsType.TypeId != "all")
                            {
                                qsType.IsChecked = false;
                            }
                        }
                        QueryQuestionVm.DifficultChecks.Clear();
                        QueryQuestionVm.DifficultChecks.Add(QueryQuestionVm.DifficultList[0]);
                    }
                    else
                    {
                        List<ResourceTypeCustom> resourceTypeCustom = qsDifficultList.Where(o => o.TypeId == "all").ToList();
                        if (resourceTypeCustom.Any())
                        {
                            QueryQuestionVm.DifficultChecks.Remove(resourceTypeCustom[0]);
                            resourceTypeCustom[0].IsChecked = false;
                        }
                        QueryQuestionVm.DifficultChecks.Add(difficultItem);
                    }
                }
                else
                {
                    // Unchecking "all" is reversed and returns before the search, as for question
                    // types.
                    if (difficultItem.TypeId == "all")
                    {
                        QueryQuestionVm.DifficultChecks.Clear();
                        QueryQuestionVm.DifficultChecks.Add(QueryQuestionVm.DifficultList[0]);
                        difficultItem.IsChecked = true;
                        e.Handled = true;
                        return;
                    }
                    else
                    {
                        QueryQuestionVm.DifficultChecks.Remove(difficultItem);
                        // When no specific difficulty is left checked, "all" is added back and
                        // checked.
                        List<ResourceTypeCustom> currentQuestionTypes = qsDifficultList.Where(o => o.TypeId != "all" && o.IsChecked).ToList();
                        List<ResourceTypeCustom> allTypes = qsDifficultList.Where(o => o.TypeId == "all").ToList();
                        if (allTypes.Any())
                        {
                            if (currentQuestionTypes.Any())
                            {
                                QueryQuestionVm.DifficultChecks.Remove(allTypes[0]);
                                allTypes[0].IsChecked = false;
                            }
                            else
                            {
                                QueryQuestionVm.DifficultChecks.Add(allTypes[0]);
                                allTypes[0].IsChecked = true;
                            }
                        }
                    }
                }

                messanger.GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONSHOWLOADING);
                SetText();
                QueryQuestionVm.SearchQuestion();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.ToString(), @"点击难度试题查询");
                messanger.GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            }
        }

        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiOrderRage_OnClick(object sender, RoutedEventArgs e)
        {
            // Sets the sort order and flips the direction arrow for every order except the first
            // one in OrderList.
            IMessangerService messanger = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();
            try
            {
                if (QueryQuestionVm == null)
                {
                    return;
                }

                OrderRadioButton btnOrder = sender as OrderRadioButton;
                if (btnOrder == null)
                {
                    return;
                }
                ResourceTypeCustom orderItem = btnOrder.DataContext as ResourceTypeCustom;
                if (orderItem == null)
                {
                    return;
                }
                // Of the paths named "checkPath" under ItemQuestionOrder, the one bound to the
                // clicked item flips its arrow and OrderType; the others are cleared. The first
                // order item never gets an arrow or a direction change.
                foreach (Path tb in VisualTreeUtils.GetChildObjects<Path>(ItemQuestionOrder, "checkPath"))
                {
                    if (tb.DataContext == orderItem)
                    {
                        if (orderItem != QueryQuestionVm.OrderList[0])
                        {
                            if (orderItem.OrderType)
                            {
                                tb.Data = TryFindResource("IconMoveDown") as System.Windows.Media.Geometry;
                                orderItem.OrderType = false;
                            }
                            else
                            {
                                tb.Data = TryFindResource("IconMoveUp") as System.Windows.Media.Geometry;
                                orderItem.OrderType = true;
                            }
                        }
                    }
                    else
                    {
                        tb.Data = null;
                    }
                }
                // Only a repeat click on the first order item, while it is already current, skips
                // the search. Clicking another order again still searches, because its direction
                // has just flipped.
                if (orderItem == QueryQuestionVm.Order && orderItem == QueryQuestionVm.OrderList[0])
                {
                    return;
                }
                QueryQuestionVm.Order = orderItem;
                messanger.GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONSHOWLOADING);
                SetText();
                QueryQuestionVm.SearchQuestion();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.ToString(), "点击共享范围试题查询");
                messanger.GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            }
        }

        /// <summary>
        /// 分页事件
        /// </summary>
        /// <param name="e"></param>
        private void Pager_OnEventPaging(EventPagingArg e)
        {
            // Copies the pager's page index and page size into the view model's page info and
            // theme-paper index, then reloads. The page size is stored as a string.
            if (QueryQuestionVm != null)
            {
                QueryQuestionVm.QuestionPaperInfo.PageIndex = PagerCtrl.PageIndex;
                QueryQuestionVm.QuestionPaperInfo.PageSize = PagerCtrl.PageSize.ToString();
                QueryQuestionVm.ThemePaperPageIndex = PagerCtrl.PageIndex;
                QueryQuestionVm.GetQuestionList();
            }
        }

        /// <summary>
        /// 分页改变后初始化控件
        /// </summary>
        /// <param name="paginationInfo"></param>
        public void ChangePageEvent(PaginationInfo paginationInfo)
        {
            // Called by the view model through ChangePagerComplete and run on the UI thread. The
            // page size is parsed only when present, and Convert.ToInt32 throws if it is not
            // numeric.
            DispatcherUtils.Invoke(() =>
            {
                if (!string.IsNullOrEmpty(paginationInfo.PageSize))
                {
                    PagerCtrl.PageSize = Convert.ToInt32(paginationInfo.PageSize);
                }
                PagerCtrl.PageIndex = paginationInfo.PageIndex;
                // TotalNum is given both as PageCount and to PagingProcess, and the list scrolls
                // back to the top for the new page.
                PagerCtrl.PageCount = paginationInfo.TotalNum;
                PagerCtrl.PagingProcess(paginationInfo.TotalNum);
                ScrollviewerQuestionDetail.ScrollToHome();
            });
        }

        /// <summary>
        /// 控件卸载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void QueryQuestionControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Undoes what the constructor and Loaded set up: both messenger registrations, the
            // pager callback and the paging handler, then the named buttons' styles and those
            // inside the item templates.
            IMessangerService messanger = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();
            messanger.GetMessanger().UnRegister(PaperMsg.MSG_HIDEOKANDCANCELCTRL, this);
            //收到导入试题完成消息
            messanger.GetMessanger().UnRegister(PaperMsg.MSG_QUESTIONIMPORTCOMPLETE, this);
            AiBtnPreviewPaper.Style = null;
            AiBtnClose.Style = null;
            AiBtnOk.Style = null;
            AiBtnCancel.Style = null;
            AiBtnSearchQuestion.Style = null;
            AiBtnCreateQuestionQuestion.Style = null;
            AiBtnImportQuestionQuestion.Style = null;
            if (QueryQuestionVm != null)
            {
                QueryQuestionVm.ChangePagerComplete = null;
            }
            if (PagerCtrl != null)
            {
                PagerCtrl.EventPaging -= Pager_OnEventPaging;
            }
            // The view model's own message registrations are released before the field is cleared.
            // DataContext still holds the view model, so a later Loaded can pick it up again.
            QueryQuestionVm.UnRegisterMsg();
            QueryQuestionVm = null;
            DisposeAiRadioButtonStyle();
            DisposeAiCheckBoxStyle();
            DisposeAiButtonStyle();
            // A collection is forced after the references and styles have been dropped.
            GC.Collect();
        }

        /// <summary>
        /// 选择共享范围ItemsControl的Datatemplate中的单选框引用
        /// 禁用共享范围DataTemplate中单选框的Stye
        /// </summary>
        public void DisposeAiRadioButtonStyle()
        {
            // Walks ItemRange's generated containers and sets the radio button style in each
            // template to null. Containers that are not generated come back null and are skipped;
            // a template lookup that yields no AiRadioButton ends the whole walk.
            for (int index = 0; index < ItemRange.Items.Count; index++)
            {
                DependencyObject obj = ItemRange.ItemContainerGenerator.ContainerFromIndex(index);
                if (obj != null)
                {
                    ContentPresenter myContentPresenter = obj as ContentPresenter;
                    if (myContentPresenter != null)
                    {
                        DataTemplate myDataTemplate = myContentPresenter.ContentTemplate;
                        if (myDataTemplate != null)
                        {
                            AiRadioButton rdoRange = myDataTemplate.FindName("", myContentPresenter) as AiRadioButton;
                            if (rdoRange == null)
                            {
                                return;
                            }
                            //共享范围单选框Style置空
                            rdoRange.Style = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 禁用选择题型ItemsControl的Datatemplate中的复选框引用
        /// 禁用题型DataTemplate中复选框的Stye
        /// </summary>
        public void DisposeAiCheckBoxStyle()
        {
            // Same walk over ItemQuestionType for the type checkboxes; the first container without
            // an AiCheckBox ends it.
            for (int index = 0; index < ItemQuestionType.Items.Count; index++)
            {
                DependencyObject obj = ItemQuestionType.ItemContainerGenerator.ContainerFromIndex(index);
                if (obj != null)
                {
                    ContentPresenter myContentPresenter = obj as ContentPresenter;
                    if (myContentPresenter != null)
                    {
                        DataTemplate myDataTemplate = myContentPresenter.ContentTemplate;

                        if (myDataTemplate != null)
                        {
                            AiCheckBox chkQsType = myDataTemplate.FindName("", myContentPresenter) as AiCheckBox;
                            if (chkQsType == null)
                            {
                                return;
                            }
                            //题型Style置空
                            chkQsType.Style = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 试题详细子控件uc初始化时清除创建的样式
        /// 禁用UC中按钮控件的Stye
        /// </summary>
        public void DisposeAiButtonStyle()
        {
            // For each generated question row, finds the GdQuestionCtrl grid and sets to null the
            // style of its OK, cancel, select, edit and delete buttons. A lookup that throws is
            // logged, and a row without the grid ends the walk.
            for (int index = 0; index < itemsPaper.Items.Count; index++)
            {
                DependencyObject obj = itemsPaper.ItemContainerGenerator.ContainerFromIndex(index);
                if (obj == null)
                    continue;
                ContentPresenter myContentPresenter = obj as ContentPresenter;
                if (myContentPresenter == null)
                    continue;
                DataTemplate myDataTemplate = myContentPresenter.ContentTemplate;
                if (myDataTemplate == null)
                    continue;
                Grid gdQuestionDetail = null;
                try
                {
                    gdQuestionDetail = myDataTemplate.FindName("GdQuestionCtrl", myContentPresenter) as Grid;
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex.StackTrace, @"获取试题模板出错");
                }
                if (gdQuestionDetail == null)
                {
                    return;
                }

                // The row's OK and cancel buttons are found by the names of this control's own
                // BtnOk and BtnCancel.
                AiButton btnOk = VisualTreeUtils.GetChildObject<AiButton>(gdQuestionDetail, BtnOk.Name);
                if (btnOk != null)
                {
                    btnOk.Style = null;
                }
                AiButton btnCancel = VisualTreeUtils.GetChildObject<AiButton>(gdQuestionDetail, BtnCancel.Name);
                if (btnCancel != null)
                {
                    btnCancel.Style = null;
                }
                AiButton btnQsSelect = VisualTreeUtils.GetChildObject<AiButton>(gdQuestionDetail, "AiBtnSelect");
                if (btnQsSelect != null)
                {
                    btnQsSelect.Style = null;
                }
                AiButton btnQsEdit = VisualTreeUtils.GetChildObject<AiButton>(gdQuestionDetail, "AiBtnEdit");
                if (btnQsEdit != null)
                {
                    btnQsEdit.Style = null;
                }
                AiButton btnQsDelete = VisualTreeUtils.GetChildObject<AiButton>(gdQuestionDetail, "AiBtnDelete");
                if (btnQsDelete != null)
                {
                    btnQsDelete.Style = null;
                }

            }
        }


        /// <summary>
        /// 处理事件 课本、主题试卷智能导图条件过滤框失去焦点时 
        /// 隐藏该条件过滤图
        /// </summary>
        private void BdLeftConditionCtrl_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Keeps the condition panel open when focus leaves it for something inside it. The
            // element under the mouse is hit-tested; if it is the border named BdLeftConditionCtrl
            // or lies within it, nothing happens. Otherwise the panel closes, including when
            // nothing is hit.
            Point tempPoint;

            tempPoint = Mouse.GetPosition(this);
            // Translating from this control to itself leaves the point unchanged.
            tempPoint = this.TranslatePoint(tempPoint, this);

            FrameworkElement currentElement;
            currentElement = this.InputHitTest(tempPoint) as FrameworkElement;

            if (currentElement != null)
            {
                if (currentElement is Border)
                {
                    Border borderTemp = currentElement as Border;
                    if (borderTemp.Name == "BdLeftConditionCtrl")
                    {
                        return;
                    }
                    else if (VisualTreeUtils.GetParentObject<Border>(borderTemp, "BdLeftConditionCtrl") != null)
                    {
                        return;
                    }
                }
                else
                {
                    if (VisualTreeUtils.GetParentObject<Border>(currentElement, "BdLeftConditionCtrl") != null)
                    {
                        return;
                    }
                }
            }
            ChapterConditionVisibility();
        }

        /// <summary>
        /// 处理事件 点击页面其他区域时 
        /// 将已选主题试卷智能导图自动关闭
        /// </summary>
        private void QueryQuestionControl_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Closes the condition panel on a click anywhere except in the condition border or the
            // subject-and-grade border, or inside either. Unlike the lost-focus handler, a click
            // that hits no element leaves the panel open.
            Point tempPoint;
            tempPoint = Mouse.GetPosition(this);
            tempPoint = this.TranslatePoint(tempPoint, this);

            FrameworkElement currentElement;
            currentElement = this.InputHitTest(tempPoint) as FrameworkElement;

            if (currentElement != null)
            {
                if (currentElement is Border)
                {
                    Border borderTemp = currentElement as Border;
                    if (borderTemp.Name == "BdLeftConditionCtrl" || borderTemp.Name == "BdSubjectAndGrade")
                    {
                        return;
                    }
                    else if (VisualTreeUtils.GetParentObject<Border>(borderTemp, "BdLeftConditionCtrl") != null
                        || VisualTreeUtils.GetParentObject<Border>(borderTemp, "BdSubjectAndGrade") != null)
                    {
                        return;
                    }
                }
                else
                {
                    if (VisualTreeUtils.GetParentObject<Border>(currentElement, "BdLeftConditionCtrl") != null
                        || VisualTreeUtils.GetParentObject<Border>(currentElement, "BdSubjectAndGrade") != null)
                    {
                        return;
                    }
                }
                ChapterConditionVisibility();
            }
        }

        /// <summary>
        ///  滚动题库列表时，将下面位置始终为定位在编辑状态的题目下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScrollviewerQuestionDetail_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Keeps the OK/cancel canvas next to the open editor as the list scrolls. The editor's
            // top is measured in scroll-viewer coordinates.
            List<UserControl> questionList = VisualTreeUtils.GetChildObjects<UserControl>(QueryQuestionCtrl);
            if (questionList != null)
            {
                foreach (UserControl item in questionList)
                {
                    if (item.GetType().Name == "PublishQuestionControl")
                    {
                        Point temp = item.TransformToAncestor(ScrollviewerQuestionDetail).Transform(new Point(0, 0));

                        // The canvas hides once the editor is fully above the viewer (its top plus
                        // height at or below 0) or its top lies below itemsPaper's height. For
                        // example, top -400 and height 300 give -100, so the canvas hides.
                        if (temp.Y + item.ActualHeight <= 0 || temp.Y > itemsPaper.ActualHeight)
                        {

                            CanvasCtrl.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            // A partly visible editor pins the canvas 10 from the top; top -50
                            // with height 300 gives a margin of 10, while top 120 gives a margin
                            // of 120.
                            if (temp.Y <= 0)
                            {
                                CanvasCtrl.Margin = new Thickness(0, 10, 0, 0);
                            }
                            else
                            {
                                CanvasCtrl.Margin = new Thickness(0, temp.Y, 0, 0);
                            }
                            CanvasCtrl.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 组织鼠标滚轮事件，由于控件StudyFactorUserCtr覆盖了整个左侧导图区域，
        /// 鼠标滚轮事件会首先传递给该控件，该方法重写了事件，使滚轮操作服从目录树去操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StudyFactorUserCtr_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // The study-factor control covers the left area and would take the wheel first. The
            // preview event is marked handled and a new bubbling MouseWheel event is raised on its
            // parent, so scrolling reaches the tree. The handled check stops the same event being
            // forwarded twice.
            if (!e.Handled)
            {
                e.Handled = true;
                MouseWheelEventArgs arg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta);
                arg.RoutedEvent = MouseWheelEvent;
                arg.Source = sender;
                ((sender as Control).Parent as UIElement).RaiseEvent(arg);
            }
        }

        /// <summary>
        /// 试题保存事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // Saves every open editor found in the question rows; the type name
            // "PublishQuestionControl" marks an editor. Each row's detail view and correct button
            // are hidden before validation.
            for (int index = 0; index < itemsPaper.Items.Count; index++)
            {
                DependencyObject obj = itemsPaper.ItemContainerGenerator.ContainerFromIndex(index);
                if (obj == null)
                {
                    continue;
                }
                ContentPresenter myContentPresenter = obj as ContentPresenter;
                if (myContentPresenter == null)
                {
                    continue;
                }
                DataTemplate myDataTemplate = myContentPresenter.ContentTemplate;
                if (myDataTemplate == null)
                {
                    continue;
                }
                Grid gdQsDetail = myDataTemplate.FindName("GdQuestionCtrl", myContentPresenter) as Grid;
                if (gdQsDetail == null)
                {
                    continue;
                }
                List<UserControl> questionList = VisualTreeUtils.GetChildObjects<UserControl>(gdQsDetail);
                if (questionList == null)
                {
                    continue;
                }
                UserControl qsEdit1 = null;
                foreach (UserControl item in questionList)
                {
                    if (item.GetType().Name == "PublishQuestionControl")
                    {
                        qsEdit1 = item;
                        break;
                    }
                }
                if (qsEdit1 == null)
                {
                    continue;
                }

                QuestionDetailControl qsDetailCtrl1 = VisualTreeUtils.GetChildObject<QuestionDetailControl>(gdQsDetail);
                if (qsDetailCtrl1 == null)
                {
                    continue;
                }

                qsDetailCtrl1.Visibility = Visibility.Hidden;
                qsDetailCtrl1.CorrectButtonVisibility = Visibility.Hidden;

                IQuestionService questionService = QuestionFactory.GetQuestionService();
                if (questionService == null)
                {
                    continue;
                }
                IQuestionService questionView = questionService;

                //知识点需要必填的情况下
                if (questionView.IsQuestionLackOfKnowledge(qsEdit1))
                {
                    MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SetQuestionKnowledge"),
                        MsgButton.OK, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                GetQuestionDetailResp.Question curQuestion = qsDetailCtrl1.DataContext as GetQuestionDetailResp.Question;
                // In intelligence-learn-test mode, a selected question whose edited form the
                // service rejects for that mode needs consent. Yes saves it and has
                // PaperQuestionEditSave drop it from the selected levels; No closes all editors
                // without saving.
                if (QueryQuestionVm.IsIntelligenceLearnTest && curQuestion != null && curQuestion.IsSelect &&
                !questionView.CheckIsSupportIntelligenceLearnTest(qsEdit1))
                {
                    if (MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_EditLearnTestQuestionTips"), MsgButton.YesNo,
                        RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.Yes)
                    {
                        _isDeleteAfterSave = true;
                        // The callback is installed before the save starts, so that the service
                        // can report the new question id to PaperQuestionEditSave.
                        questionView.OnPaperQuestionEdit = PaperQuestionEditSave;
                        questionView.PaperQuetsionEditSave(qsEdit1);
                        this.qsDetailCtrl = qsDetailCtrl1;
                        this.gdQuestion = gdQsDetail;
                        this.qsEditCtrl = qsEdit1;
                        return;
                    }
                    else
                    {
                        SetQuestionEditStatus();
                        return;
                    }
                }
                else
                {
                    // A normal save keeps the question in its levels. This branch does not return,
                    // so further open editors are also saved, and the fields end up holding the
                    // last one.
                    _isDeleteAfterSave = false;
                    questionView.OnPaperQuestionEdit = PaperQuestionEditSave;
                    questionView.PaperQuetsionEditSave(qsEdit1);
                    this.qsDetailCtrl = qsDetailCtrl1;
                    this.gdQuestion = gdQsDetail;
                    this.qsEditCtrl = qsEdit1;
                }

            }

        }

        /// <summary>
        /// 试题取消编辑状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Cancelling closes every open editor without saving.
            SetQuestionEditStatus();
        }

        /// <summary>
        /// 保存类似试题操作
        /// </summary>
        /// <param name="parameter"></param>
        public void PaperQuestionEditSave(object parameter)
        {
            // Completes a save: replaces the old question in the selected levels with the saved
            // version, refreshes the statistics, searches again, and takes down the editor.
            if (parameter is QuestionParam)
            {
                QuestionParam questionParam = parameter as QuestionParam;
                if (!string.IsNullOrEmpty(questionParam.QuestionId) && QueryQuestionVm != null)
                {
                    if (!string.IsNullOrEmpty(_oldQuestionId)
                        && QueryQuestionVm.SelectQuestionNumberStatisticsVm != null &&
                        QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList != null
                        && QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList.Count > 0)
                    {
                        // The saved question is fetched by its new id, and it inherits IsSelect
                        // and LevelId from the first entry in each chapter that has the old id.
                        GetQuestionDetailResp.Question detail = PaperHelp.GetQuestionDetail(questionParam.QuestionId).question;
                        foreach (PaperLevel level in QueryQuestionVm.SelectQuestionNumberStatisticsVm.PaperLevelList)
                        {
                            if (level.paperChapterList != null && level.paperChapterList.Count > 0)
                            {
                                foreach (var paperChapter in level.paperChapterList)
                                {
                                    if (paperChapter.DisplayQuestions != null && paperChapter.DisplayQuestions.Count > 0)
                                    {
                                        List<GetQuestionDetailResp.Question> qsDetails = paperChapter.DisplayQuestions.Where(o => o.questionid == _oldQuestionId).ToList();
                                        if (qsDetails.Any())
                                        {
                                            detail.IsSelect = qsDetails[0].IsSelect;
                                            detail.LevelId = qsDetails[0].LevelId;
                                            // The old entry is removed and the new one is put back
                                            // at the same index, so the order does not change; an
                                            // old entry at index 2 is replaced at index 2.
                                            int index = paperChapter.DisplayQuestions.IndexOf(qsDetails[0]);
                                            paperChapter.DisplayQuestions.Remove(qsDetails[0]);
                                            // _isDeleteAfterSave is cleared before every other
                                            // save, so it applies to the agreed save only.
                                            if (!this._isDeleteAfterSave)
                                            {
                                                paperChapter.DisplayQuestions.Insert(index, detail);
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                    if (QueryQuestionVm.SelectQuestionNumberStatisticsVm != null)
                    {
                        QueryQuestionVm.SelectQuestionNumberStatisticsVm.SetTopQuestionInfo();
                        QueryQuestionVm.SelectQuestionNumberStatisticsVm.SetSelectLevelInfo();
                    }
                    QueryQuestionVm.SearchQuestion();
                }
            }
            // The editor is removed and the detail view shown again only if BtnOk_OnClick captured
            // all three references; the canvas is hidden in every case.
            if (this.qsDetailCtrl != null && this.gdQuestion != null && this.qsEditCtrl != null)
            {
                this.gdQuestion.Children.Remove(qsEditCtrl);
                qsDetailCtrl.Visibility = Visibility.Visible;
            }
            CanvasCtrl.Visibility = Visibility.Hidden;
        }


        /// <summary>
        /// Closes every open editor without saving: for each loaded row with an editor, it removes
        /// the editor, shows the detail view again, hides the correct button and clears the
        /// question's edit flag.
        /// </summary>
        public void SetQuestionEditStatus()
        {
            for (int index = 0; index < itemsPaper.Items.Count; index++)
            {
                DependencyObject obj = itemsPaper.ItemContainerGenerator.ContainerFromIndex(index);
                if (obj != null)
                {
                    try
                    {
                        ContentPresenter myContentPresenter = obj as ContentPresenter;
                        if (myContentPresenter == null)
                        {
                            continue;
                        }
                        // Rows whose presenter is not loaded are skipped.
                        if (myContentPresenter.IsLoaded == false)
                        {
                            continue;
                        }
                        DataTemplate myDataTemplate = myContentPresenter.ContentTemplate;
                        if (myDataTemplate == null)
                        {
                            continue;
                        }
                        Grid gdQsDetail = myDataTemplate.FindName("GdQuestionCtrl", myContentPresenter) as Grid;
                        if (gdQsDetail == null)
                        {
                            continue;
                        }

                        List<UserControl> questionList = VisualTreeUtils.GetChildObjects<UserControl>(gdQsDetail);
                        if (questionList == null)
                        {
                            continue;
                        }
                        UserControl qsEdit1 = null;
                        foreach (UserControl item in questionList)
                        {
                            if (item.GetType().Name == "PublishQuestionControl")
                            {
                                qsEdit1 = item;
                                break;
                            }
                        }

                        if (qsEdit1 == null)
                        {
                            continue;
                        }

                        //删除掉子控件信息
                        QuestionDetailControl qsDetailCtrl1 = VisualTreeUtils.GetChildObject<QuestionDetailControl>(gdQsDetail);
                        if (qsDetailCtrl1 == null)
                        {
                            continue;
                        }

                        qsDetailCtrl1.CorrectButtonVisibility = Visibility.Hidden;

                        gdQsDetail.Children.Remove(qsEdit1);

                        qsDetailCtrl1.Visibility = Visibility.Visible;

                        GetQuestionDetailResp.Question curQuestion = qsDetailCtrl1.DataContext as GetQuestionDetailResp.Question;
                        if (curQuestion == null)
                        {
                            continue;
                        }
                        curQuestion.IsQuestionEdit = false;
                        // The canvas is hidden and _oldQuestionId cleared only when an editor with
                        // a bound question was actually found.
                        this.CanvasCtrl.Visibility = Visibility.Hidden;
                        this._oldQuestionId = "";

                    }
                    catch (Exception ex)
                    {
                        // A failure in one row is logged and the walk goes on to the next row.
                        Log.Write(Log.LogType.Error, ex.StackTrace.ToString(CultureInfo.InvariantCulture), @"设置试题编辑状态失败", @"");
                    }
                }
            }

        }



        /// <summary>
        /// 编辑按钮控件显示
        /// </summary>
        public void CanvalCtrlVisiibility()
        {
            // Handler for the hide-OK-and-cancel message: closes all editors and hides the canvas
            // even if no editor was open.
            SetQuestionEditStatus();
            this.CanvasCtrl.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 试题查询关键字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KeyWordText_OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // Every keyword change refreshes the labels; the search itself waits for Enter.
            SetText();
        }

        /// <summary>
        /// 回车键执行查询操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiInfoTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the search with the current conditions.
            if (e.Key == Key.Enter)
            {
                if (QueryQuestionVm != null)
                    QueryQuestionVm.SearchQuestion();
            }
        }

        /// <summary>
        /// 精品试题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiChkBoutiqueQuestion_OnClick(object sender, RoutedEventArgs e)
        {
            // The boutique, favorite and error-question filters exclude each other: checking one
            // sets its flag and clears the other two. Unchecking changes no flag, and none of
            // these handlers starts a search.
            if (QueryQuestionVm == null)
            {
                return;
            }
            AiCheckBox chkBoutique = sender as AiCheckBox;
            if (chkBoutique == null)
            {
                return;
            }
            if (chkBoutique.IsChecked == true)
            {
                QueryQuestionVm.IsSearchBoutique = true;
                QueryQuestionVm.IsSearchFavorite = false;
                QueryQuestionVm.IsErrorQuestion = false;
            }
        }

        /// <summary>
        /// 收藏试题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiChkFavoriteQuestion_OnClick(object sender, RoutedEventArgs e)
        {
            if (QueryQuestionVm == null)
            {
                return;
            }
            AiCheckBox chkFavorite = sender as AiCheckBox;
            if (chkFavorite == null)
            {
                return;
            }
            // Checking favorites clears the boutique and error flags.
            if (chkFavorite.IsChecked == true)
            {
                QueryQuestionVm.IsSearchBoutique = false;
                QueryQuestionVm.IsSearchFavorite = true;
                QueryQuestionVm.IsErrorQuestion = false;
            }
        }

        /// <summary>
        /// 错题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiChkErrorQuestion_OnClick(object sender, RoutedEventArgs e)
        {
            if (QueryQuestionVm == null)
            {
                return;
            }
            AiCheckBox chkError = sender as AiCheckBox;
            if (chkError == null)
            {
                return;
            }
            // Checking error questions clears the boutique and favorite flags.
            if (chkError.IsChecked == true)
            {
                QueryQuestionVm.IsSearchBoutique = false;
                QueryQuestionVm.IsSearchFavorite = false;
                QueryQuestionVm.IsErrorQuestion = true;
            }
        }
    }
}
