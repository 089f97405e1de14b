/*
 * Shows one student's answers to a published paper or homework, lets the teacher move between
 * students who have finished, and sends per-question marks back to the service. Setup goes through
 * SetResourceInfo, which stores the resource, takes the current student and the parameters from
 * the resource's reserve object, and at once renders a result response that came embedded in the
 * resource. When the student changes, LoadData(bool) requests that student's result from a JSON
 * data service and passes it to LoadData(response). LoadData(response) picks a question display
 * style, converts the paper into PaperInfo, totals the scores, and may fetch an upgrade-exercise
 * level and append it. Clicking a level recolors the level bar, swaps the shown questions and
 * refreshes the right-hand summary, while MarkHomeworkByQuesion checks the entered scores before
 * posting a single mark record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Question;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.Paper;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Paper.MarkHomeWorkByQuestion;
using RalmeNix.JsonModel.Paper.StudentPaperResult;
using RalmeNix.JsonModel.Question.QuestionManager;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.JsonModel.TaskRecord.getPaperAnswerResult;
using GetRecordOfTeachingActivity = RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.Function;
using PaperLanguageFactory = RalmeNix.Paper.Language.LanguageFactory;
using PaperLevel = RalmeNix.JsonModel.Paper.GetPaperInfo.PaperLevel;
using PaperChapterList = RalmeNix.JsonModel.Paper.GetPaperInfo.PaperChapterList;
using RalmeNix.Paper.Service;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System.Windows;
using System.Collections.ObjectModel;
using System.Windows.Media;
using RalmeNix.LaunchMVVM.Model;
using System.Windows.Input;
using RalmeNix.CommonUIControl.StudentSelector;
using System.Windows.Controls;
using System.Globalization;

namespace RalmeNix.Paper.ViewModel.StudentPaperResult
{
    /// <summary>
    /// 学生练习回顾视图模型
    /// </summary>

    [ResourceContract(TypeHot = HotType.HomeWork, UsageEnvironment = ResourceEnvironment.Classroom, ShowType = ResourceShowType.Modal)]
    [ResourceContract(TypeHot = HotType.DoHomework, UsageEnvironment = ResourceEnvironment.Classroom, ShowType = ResourceShowType.Modal)]
    [ResourceContract(TypeHot = HotType.DoHomework, UsageEnvironment = ResourceEnvironment.Classroom, ShowType = ResourceShowType.Embed)]
    [ResourceContract(TypeHot = HotType.ExamPaper, UsageEnvironment = ResourceEnvironment.Classroom, ShowType = ResourceShowType.Modal)]
    [ResourceContract(TypeHot = HotType.ExamReport, UsageEnvironment = ResourceEnvironment.Classroom, ShowType = ResourceShowType.Modal)]
    [ResourceContract(TypeHot = HotType.ExcerciseReview, UsageEnvironment = ResourceEnvironment.Classroom, ShowType = ResourceShowType.Modal)]
    [ResourceContract(TypeHot = HotType.ExamReport, UsageEnvironment = ResourceEnvironment.Mobile, ShowType = ResourceShowType.Modal)]
    [ResourceContract(TypeHot = HotType.Paper_AnswerDetail, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.Paper_AnswerDetail, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.Exercise_AnswerStatistics, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.Exercise_AnswerStatistics, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.Seam_AnswerStatistics, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.Seam_AnswerStatistics, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.ExerciseGame_AnswerStatistics, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.ExerciseGame_AnswerStatistics, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.ExaminationClassResult, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Dialog)]
    [ResourceContract(TypeHot = HotType.ExaminationClassResult, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Dialog)]
    [ResourceContract(TypeHot = HotType.Answer, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Single)]
    [ResourceContract(TypeHot = HotType.GameStudentAnswerView, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Single)]
    [ResourceContract(TypeHot = HotType.LiveCourseExeciseAnswer, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Single)]
    [ResourceContract(TypeHot = HotType.Subjective, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Single)]
    public class StudentPaperReslutViewModel : ViewModelBase, IResourceViewModel
    {
        // Backing field for the font-size service, which is created per resource in
        // SetResourceInfo. FontSizeChangeCommand calls its Excute directly, so the command must
        // not run before SetResourceInfo has assigned it.
        IFontSizeChangeService _fontSizeChangeService;
        /// <summary>
        /// 字体大小控制服务
        /// </summary> 
        public IFontSizeChangeService FontSizeChangeService
        {
            get
            {
                return _fontSizeChangeService;
            }
            set
            {
                _fontSizeChangeService = value;
                this.RaisePropertyChanged("FontSizeChangeService");
            }
        }

        #region 属性

        private List<GroupStudent> _allStudentList;

        /// <summary>
        /// 教师已分组的所有在线学生列表
        /// </summary>
        public List<GroupStudent> AllStudentList
        {
            // Never returns null: a missing list is replaced by an empty one on first read. The
            // LINQ filters in the student commands therefore run on an empty list instead of
            // throwing. SetResourceInfo replaces the whole list with the one carried by
            // StudentResultParam.
            get { return _allStudentList ?? (_allStudentList = new List<GroupStudent>()); }
            set { _allStudentList = value; }
        }

        private string _classId;

        /// <summary>
        /// 班级编号
        /// </summary>
        public string ClassId
        {
            // Read only when the student selector is built; it is filled from StudentResultParam
            // in SetResourceInfo and is otherwise null.
            get { return _classId; }
            set { _classId = value; }
        }

        private PaperList _paperInfo;

        /// <summary>
        /// 练习试卷详情
        /// </summary>
        public PaperList PaperInfo
        {
            // Each successful LoadData(response) replaces this object. Afterwards it is changed in
            // place: upgrade levels are appended, and DisplayQuestions, BackHierarchyName and
            // Percent are rewritten. Those in-place changes do not raise PropertyChanged for
            // PaperInfo itself.
            get { return _paperInfo; }
            set
            {
                _paperInfo = value;
                this.RaisePropertyChanged("PaperInfo");
            }
        }

        private Visibility _correctButtonVisibility = Visibility.Collapsed;

        /// <summary>
        /// 批改是否可见
        /// </summary>
        public Visibility CorrectButtonVisibility
        {
            // Starts collapsed. LoadData(response) makes it visible only for the environment and
            // type pairs it recognises, and nothing in this class collapses it again.
            get { return _correctButtonVisibility; }
            set
            {
                _correctButtonVisibility = value;
                this.RaisePropertyChanged("CorrectButtonVisibility");
            }
        }

        private ICommand _nextStudentCommand;

        /// <summary>
        /// 下一个学生命令(批改窗口)
        /// </summary>
        public ICommand NextStudentCommand
        {
            get
            {
                // The RelayCommand is created lazily on first read and cached, so the view always
                // binds to the same instance. Its CanExec is evaluated against the current
                // CurrStuResult and AllStudentList.
                return _nextStudentCommand ?? (_nextStudentCommand = new RelayCommand(NextStudentCommandExec, NextStudentCommandCanExec));
            }
        }

        private ICommand _prevStudentCommand;

        /// <summary>
        /// 上一个学生命令(批改窗口)
        /// </summary>
        public ICommand PrevStudentCommand
        {
            get
            {
                return _prevStudentCommand ?? (_prevStudentCommand = new RelayCommand(PrevStudentCommandExec, PrevStudentCommandCanExec));
            }
        }
        ICommand _selectStudentCommand;
        /// <summary>
        /// 选择学生命令（批改窗口）
        /// </summary>
        public ICommand SelectStudentCommand
        {
            get
            {
                return _selectStudentCommand ?? (_selectStudentCommand = new RelayCommand(SelectStudentCommandExec, SelectStudentCommandCanExec));
            }
        }
        /// <summary>
        /// 是否可以选择学生
        /// </summary>
        /// <returns></returns>
        bool SelectStudentCommandCanExec()
        {
            // Counts only students whose status equals ParticipateStatus.End. Selection is enabled
            // only when there are at least two such students, because with one finished student
            // there is nobody else to pick. The same filter, kept in AllStudentList order, defines
            // the order used by the previous and next commands and the selector's range.
            return this.AllStudentList.Where(studentInfo => studentInfo.status == EnumUtils.EnumToString(ParticipateStatus.End)).Select(studentInfo => studentInfo.studentId).ToList().Count > 1;
        }

        /// <summary>
        /// 字体放大或者缩小事件
        /// </summary>
        ICommand _fontSizeChangeCommand;

        /// <summary>
        /// 字体放大或者缩小命令
        /// </summary>
        public ICommand FontSizeChangeCommand
        {
            get
            {
                return _fontSizeChangeCommand ?? (_fontSizeChangeCommand = new RelayCommand(FontSizeChangeCommand_Execute));
            }
        }

        private void FontSizeChangeCommand_Execute()
        {
            // Depends on FontSizeChangeService having been set by SetResourceInfo; the service
            // performs the size change itself.
            FontSizeChangeService.Excute();
        }
        bool SingleStudentSelectorCloseEvent(object sender)
        {
            // Close handler for the student selector, and it returns true on every path. An empty
            // selection or a sender that is not a SingleStudentSelector closes without any change.
            SingleStudentSelector selector = sender as SingleStudentSelector;
            if (selector != null && !string.IsNullOrEmpty(selector.SelectedStudentId))
            {
                // First throws when no GroupStudent has the returned id, so the selector's range
                // must be drawn from AllStudentList, as SelectStudentCommandExec does.
                GroupStudent targetStuInfo = this.AllStudentList.First(o => o.studentId.Equals(selector.SelectedStudentId));//获取学生选择器返回的的学生ID
                // Picking the student already shown keeps the current data and sends no change
                // message.
                if (targetStuInfo.studentId == CurrStuResult.studentId)//当前学生ID一样
                {
                    return true;
                }
                // CurrStuResult must be set before LoadData, because the request takes its
                // studentId from CurrStuResult.
                this.CurrStuResult = targetStuInfo;
                LoadData(true);
            }
            return true;
        }

        /// <summary>
        /// 加载学生答案
        /// </summary>
        /// <param name="reLoad"></param>
        void LoadData(bool reLoad)
        {
            // Fetches the current student's result synchronously through the JSON data service.
            // The default request uses the resource id as publishId and CurrStuResult.studentId as
            // the student.
            var srv = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetStudentPaperResultReq, GetStudentPaperResultResp>();
            GetStudentPaperResultReq req = new GetStudentPaperResultReq()
            {
                publishId = _resourceInfo.Id,
                studentId = CurrStuResult.studentId
            };
            if (StudentResultParam != null)
            {
                // The request type depends on the source: a homework source sends "1", a
                // paper-test source sends "3", and any other source leaves type unset. The same
                // mapping appears in AcquireUpgradeExcercise.
                if (StudentResultParam.SourceType == EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.HOMEWROK))
                {
                    req.type = "1";
                }
                else if (StudentResultParam.SourceType == EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.PAPERTEST))
                {
                    req.type = "3";
                }
                req.contenttype = StudentResultParam.ContentType;
                // For homework and paper-test sources only, the resource id set above is
                // overwritten by StudentResultParam.PublishId. Other sources keep the resource id.
                if (StudentResultParam.SourceType == EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.PAPERTEST) || StudentResultParam.SourceType == EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.HOMEWROK))
                {
                    req.publishId = StudentResultParam.PublishId;
                }
            }
            GetStudentPaperResultResp studentPaperResultResp;
            string msg;
            // The returned message is ignored. When the call fails, no LoadData(response) runs, so
            // the previous student's PaperInfo and scores stay on screen.
            bool isSuccess = srv.GetJsonData(req, out studentPaperResultResp, out msg, true);

            if (isSuccess)
            {
                LoadData(studentPaperResultResp);
            }
            // When reLoad is true, the change message is sent whether or not the request
            // succeeded. Every caller in this class passes true.
            if (reLoad)//是否进行刷新数据的操作
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_CHANGESTUDENTPAPERRESULT);//发送切换学生试卷回顾消息
        }

        void SelectStudentCommandExec()//选择学生
        {
            // The selector gets the class id and is limited to finished students, the same list
            // the previous and next commands walk through.
            SingleStudentSelector selector = new SingleStudentSelector(ClassId);
            selector.StudentRange = this.AllStudentList.Where(studentInfo => studentInfo.status == EnumUtils.EnumToString(ParticipateStatus.End)).Select(studentInfo => studentInfo.studentId).ToList();//指定选择范围
            // In the mobile environment the selector is shown as a popup, and the close handler is
            // called directly once Show returns, rather than being subscribed to CloseEvent.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Mobile)
            {
                AiPopupWin.Show(OwnWindowService.GetOwnWindow(), selector, new Thickness(0), LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"), ModelStatus.Readonly, true, false, false, false);
                SingleStudentSelectorCloseEvent(selector);
                return;
            }
            // In other environments the handler is attached before the view is loaded, so that
            // closing the selector through the teach-center service reaches
            // SingleStudentSelectorCloseEvent.
            selector.CloseEvent += new CloseEventHandler(SingleStudentSelectorCloseEvent);//添加关闭事件
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(selector, null, ResourceJoint.AddToKernel, LanguageFactory.GetStringByKey("GlobalLanguage_SelectStudents"));//加载视图
        }

        bool PrevStudentCommandCanExec()
        {
            List<string> studentIdList = this.AllStudentList.Where(studentInfo => studentInfo.status == EnumUtils.EnumToString(ParticipateStatus.End)).Select(studentInfo => studentInfo.studentId).ToList();
            // Example: with finished students [a, b, c], current b gives index 1, so the command
            // is enabled; current a gives 0, so it is disabled. A current student who is not in
            // the list gives -1 and also disables it.
            return studentIdList.IndexOf(CurrStuResult.studentId) > 0;
        }

        bool NextStudentCommandCanExec()
        {
            List<string> studentIdList = this.AllStudentList.Where(studentInfo => studentInfo.status == EnumUtils.EnumToString(ParticipateStatus.End)).Select(studentInfo => studentInfo.studentId).ToList();
            // Example: with [a, b, c], current c gives index 2, which is not below 2, so the
            // command is disabled. A current student missing from the list gives -1, which keeps
            // the command enabled whenever the list is not empty.
            return studentIdList.IndexOf(CurrStuResult.studentId) < studentIdList.Count - 1;
        }

        void NextStudentCommandExec()
        {
            List<string> studentIdList = this.AllStudentList.Where(studentInfo => studentInfo.status == EnumUtils.EnumToString(ParticipateStatus.End)).Select(studentInfo => studentInfo.studentId).ToList();
            int studentIdListLastIndex = studentIdList.Count - 1;
            int studentIdListCurrIndex = studentIdList.IndexOf(CurrStuResult.studentId);
            // The index is clamped to the last position. A current index of -1 therefore moves to
            // the first finished student (-1 + 1 = 0).
            int nextIndex = studentIdListCurrIndex < studentIdListLastIndex ? studentIdListCurrIndex +1 : studentIdListLastIndex;
            string nextStudentId = studentIdList[nextIndex];

            // Maps the id back to its GroupStudent so that the full record, not only the id,
            // becomes current. The setter also copies it into StudentResultParam.CurrentStudent.
            this.CurrStuResult = this.AllStudentList.FirstOrDefault(o => object.Equals(o.studentId, nextStudentId));
            LoadData(true);
        }

        void PrevStudentCommandExec()
        {
            List<string> studentIdList = this.AllStudentList.Where(studentInfo => studentInfo.status == EnumUtils.EnumToString(ParticipateStatus.End)).Select(studentInfo => studentInfo.studentId).ToList();
            int studentIdListCurrIndex = studentIdList.IndexOf(CurrStuResult.studentId);
            // Example: index 2 goes to 1, index 1 goes to 0, and index 0 or -1 falls back to 0.
            // The command's CanExec keeps index 0 from reaching here through the UI.
            int prevIndex = studentIdListCurrIndex > 1 ? studentIdListCurrIndex - 1 : 0;
            string preStudentId = studentIdList[prevIndex];

            this.CurrStuResult = this.AllStudentList.FirstOrDefault(o => object.Equals(o.studentId, preStudentId));
            LoadData(true);
        }

        /// <summary>
        /// 当前试卷最外层style
        /// </summary>
        public QuestionDetailStyleEnum QuestionStyleEnum { get; set; }
        // Assigned in the constructor to a command that takes the clicked PaperLevel as its
        // parameter and calls LayerMouseDown.
        public ICommand LayerMouseDownCommand { get; set; } //首层点击事件


        GroupStudent _currStuResult;
        /// <summary>
        /// 当前学生试卷回顾
        /// </summary>
        public GroupStudent CurrStuResult
        {
            get
            {
                // Never null: before any student is set, an empty GroupStudent is created.
                // SetResourceInfo can then write studentId into it directly.
                return _currStuResult ?? (_currStuResult = new GroupStudent());
            }
            set
            {
                _currStuResult = value;
                // Keeps the parameter object's current student in step with this one. During
                // SetResourceInfo the parameter object is assigned after CurrStuResult, so on the
                // first call this write-back is skipped.
                if (StudentResultParam != null)
                {
                    StudentResultParam.CurrentStudent = value;
                }
                this.RaisePropertyChanged("CurrStuResult");

            }
        }

        double _paperTotalScore;
        /// <summary>
        /// 总分
        /// </summary>
        public double PaperTotalScore
        {
            // Total of the defaultscore values of the top-level questions in every level, computed
            // by GetPaperTotalScoreAndAcquireScore.
            get { return _paperTotalScore; }
            set
            {
                _paperTotalScore = value;
                this.RaisePropertyChanged("PaperTotalScore");
            }
        }

        double _acquireScore;
        /// <summary>
        /// 实际得分
        /// </summary>
        public double AcquireScore
        {
            // Sum of the student's earned scores, computed by GetPaperTotalScoreAndAcquireScore
            // from each question's Score or from its blank answers.
            get { return _acquireScore; }
            set
            {
                _acquireScore = value;
                this.RaisePropertyChanged("AcquireScore");
            }
        }

        Visibility _upgradeExcerciseVisibility;

        /// <summary>
        /// 提升练习可见性
        /// </summary>
        public Visibility UpgradeExcerciseVisibility
        {
            get
            {
                // Not initialised explicitly, so it starts as Visibility.Visible, the enum's
                // default value. LayerMouseDown sets it to the opposite of
                // UpgradeBlankklVisibility.
                return _upgradeExcerciseVisibility;
            }
            set
            {
                _upgradeExcerciseVisibility = value;
                this.RaisePropertyChanged("UpgradeExcerciseVisibility");
            }
        }

        /// <summary>
        /// 巩固练习 - 变量
        /// </summary>
        Visibility _upgradeBlankklVisibility = Visibility.Collapsed;
        /// <summary>
        /// 巩固练习可见性
        /// </summary>
        public Visibility UpgradeBlankklVisibility
        {
            get
            {
                // Starts collapsed. LayerMouseDown makes it visible only when the clicked level is
                // an appended upgrade-exercise level.
                return _upgradeBlankklVisibility;
            }
            set
            {
                _upgradeBlankklVisibility = value;
                this.RaisePropertyChanged("UpgradeBlankklVisibility");
            }
        }
        #region 是否考试
        // Set to true in SetResourceInfo only when the source type is CardTest; nothing in this
        // class sets it back to false.
        public bool IsExamCentent { get; set; }
        #endregion

        public bool IsSendBackAnswer
        {
            get { return _isSendBackAnswer; }
            set
            {
                _isSendBackAnswer = value;
                this.RaisePropertyChanged("IsSendBackAnswer");
            }
        }

        public bool IsSendBackResult
        {
            get { return _isSendBackResult; }
            set
            {
                _isSendBackResult = value;
                this.RaisePropertyChanged("IsSendBackResult");
            }
        }

        public bool IsSendBackNote
        {
            get { return _isSendBackNote; }
            set
            {
                _isSendBackNote = value;
                this.RaisePropertyChanged("IsSendBackNote");
            }
        }

        bool _isSendBackAnswer;
        bool _isSendBackResult;
        bool _isSendBackNote;

        StudentResultParam _studentResultParam;

        /// <summary>
        /// 学生查看试卷时的参数
        /// </summary>
        public StudentResultParam StudentResultParam
        {
            get
            {
                // Present only when the resource's reserve object is a StudentResultParam.
                // LoadData(bool) and AcquireUpgradeExcercise check it for null, but
                // MarkHomeworkByQuesion reads SourceType directly, so marking needs it to be set.
                return _studentResultParam;
            }
            set
            {
                _studentResultParam = value;
                this.RaisePropertyChanged("StudentResultParam");
            }
        }
        #endregion

        public StudentPaperReslutViewModel()
        {
            // The command's parameter type is PaperLevel, so the view must bind a PaperLevel as
            // the command parameter.
            LayerMouseDownCommand = new RelayCommand<PaperLevel>(LayerMouseDown);
        }

        /// <summary>
        /// 首层层级切换事件
        /// </summary>
        /// <param name="paperLevel"></param>
        public void LayerMouseDown(PaperLevel paperLevel)
        {

            // Turns the clicked level into the selected one, updates the question list and the
            // summary, and switches between the upgrade buttons. A null parameter does nothing.
            if (paperLevel == null) return;
            if (PaperInfo != null && PaperInfo.paperLevelList != null)
            {
                // Every level first gets the unselected background, so only the clicked level ends
                // up highlighted after the next step.
                foreach (PaperLevel item in PaperInfo.paperLevelList)
                {
                    Object obj = ColorConverter.ConvertFromString("#EDEDED");
                    if (obj != null)
                    {
                        item.LayerBackground = new SolidColorBrush((Color)obj);
                    }
                }
            }

            // Only the clicked level's IsSelectLeveled flag is set here; other levels keep the
            // flag value they already had.
            paperLevel.LayerBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            paperLevel.IsSelectLeveled = true;
            //设置明细数据源
            SetDisplayQuestions(paperLevel);
            //设置右边选中层级的正确率
            SetRightLeveledInfo(paperLevel, PaperInfo.paperLevelList);
            //设置右边巩固或提升练习按钮是否展示
            UpgradeExcerciseVisibility = paperLevel.IsUpgradeExcercise ? Visibility.Collapsed : Visibility.Visible;
            // An upgrade level shows UpgradeBlankkl and hides UpgradeExcercise, and an ordinary
            // level does the opposite. Exactly one of the two is visible after every click.
            UpgradeBlankklVisibility = paperLevel.IsUpgradeExcercise ? Visibility.Visible : Visibility.Collapsed;
        }
        public void SetDisplayQuestions(PaperLevel leveled)
        {
            // Refills DisplayQuestions in place rather than replacing the collection, so any view
            // bound to it sees the change.
            if (PaperInfo == null) return;
            PaperInfo.DisplayQuestions.Clear();
            // Only the first chapter of the level is shown, so the level needs at least one
            // chapter; questions in later chapters are not listed.
            foreach (Question q in leveled.paperChapterList[0].QuestionList)
            {
                PaperInfo.DisplayQuestions.Add(q);
            }
        }

        /// <summary>
        /// 设置右边选中层级的正确率
        /// </summary>
        /// <param name="paperLevel"></param>
        /// <param name="paperLevels"></param>
        public void SetRightLeveledInfo(PaperLevel paperLevel, ObservableCollection<PaperLevel> paperLevels)
        {
            if (PaperInfo == null) return;
            // i is the clicked level's position. The next level's name is used as the target of
            // the advance caption.
            int i = paperLevels.IndexOf(paperLevel);
            // Example: for levels [A, B, C], clicking B gives AdvanceTo “C”, and clicking C, the
            // last level, gives Done “C”. The appended upgrade level is last, so it always gets
            // the Done caption.
            if (i + 1 >= paperLevels.Count)
            {
                PaperInfo.BackHierarchyName = LanguageFactory.LanguageKeys.GlobalLanguage_Done + "“" + paperLevel.levelName + "”";
            }
            else
            {
                PaperInfo.BackHierarchyName = LanguageFactory.LanguageKeys.GlobalLanguage_AdvanceTo + "“" + paperLevels[i + 1].levelName + "”";
            }
            PaperInfo.Percent = paperLevel.accuracy;
            // An empty accuracy on the level is shown as "0" instead of an empty percentage.
            if (string.IsNullOrEmpty(paperLevels[i].accuracy))
            {
                PaperInfo.Percent = "0";
            }
        }

        private void LoadData(GetStudentPaperResultResp studentPaperResultResp)
        {
            // A response without a paper or without levels is ignored, which leaves PaperInfo, the
            // scores and the display style as they were.
            if (studentPaperResultResp.paper == null || studentPaperResultResp.paper.paperLevelList == null || studentPaperResultResp.paper.paperLevelList.Count <= 0)
            {
                return;
            }
            // The level id "14" is passed unchanged to the converter, and the same value is used
            // for the upgrade paper.
            string levelId = "14";
            // Read before any conversion, because it decides at the end whether a second request
            // is made.
            string increasePaperPublishId = studentPaperResultResp.paper.increasePaperPublishId;
            //判断是语音端练习回顾还是手机端练习回顾
            if (_resourceInfo.UsageEnvironment==ResourceEnvironment.Mobile)
            {
                // In the mobile environment the display style depends on the resource type, and
                // every type listed turns the correct button on. Types not listed keep the earlier
                // style and visibility.
                switch (_resourceInfo.TypeInfo.TypeHot)
                {
                    case HotType.DoHomework:
                        QuestionStyleEnum = QuestionDetailStyleEnum.HomeworkStudentCompletedMobile;
                        CorrectButtonVisibility = Visibility.Visible;
                        break;

                    case HotType.ExcerciseReview:
                        QuestionStyleEnum = QuestionDetailStyleEnum.HomeworkStudentCompletedMobile;
                        CorrectButtonVisibility = Visibility.Visible;
                        break;

                    case HotType.HomeWork:
                        QuestionStyleEnum = QuestionDetailStyleEnum.TestStudentCorrectMobile;
                        CorrectButtonVisibility = Visibility.Visible;
                        break;

                    case HotType.ExamPaper:
                        QuestionStyleEnum = QuestionDetailStyleEnum.TestStudentCorrectMobile;
                        CorrectButtonVisibility = Visibility.Visible;
                        break;

                    case HotType.ExamReport:
                        // Within the mobile branch, ExamReport uses the TDD correction style
                        // rather than one of the mobile styles.
                        QuestionStyleEnum = QuestionDetailStyleEnum.TestStudentCorrectTDD;
                        CorrectButtonVisibility = Visibility.Visible;
                        break;

                    default:
                        break;
                }
            }
            else if(_resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom && ContextService.AddInDataCtx.TeachModel == TeachModel.Personal)
            {
                // In the classroom, styles are set only in the Personal teach model. Any other
                // model, and any environment other than Mobile or Classroom, leaves
                // QuestionStyleEnum and CorrectButtonVisibility unchanged.
                switch (_resourceInfo.TypeInfo.TypeHot)
                {
                    case HotType.DoHomework:
                        QuestionStyleEnum = QuestionDetailStyleEnum.StudntGrapConvertTDD;
                        CorrectButtonVisibility = Visibility.Visible;
                        break;

                    case HotType.ExcerciseReview:
                        QuestionStyleEnum = QuestionDetailStyleEnum.StudntGrapConvertTDD;
                        CorrectButtonVisibility = Visibility.Visible;
                        break;

                    case HotType.ExamPaper:
                        QuestionStyleEnum = QuestionDetailStyleEnum.TestStudentCorrectTDD;
                        CorrectButtonVisibility = Visibility.Visible;
                        break;

                    case HotType.HomeWork:
                        QuestionStyleEnum = QuestionDetailStyleEnum.TestStudentCorrectTDD;
                        CorrectButtonVisibility = Visibility.Visible;
                        break;

                    case HotType.ExamReport:
                        QuestionStyleEnum = QuestionDetailStyleEnum.TestStudentCorrectTDD;
                        CorrectButtonVisibility = Visibility.Visible;
                        break;

                    default:
                        break;
                }
            }
            // The last argument is false for the main paper. AcquireUpgradeExcercise passes true
            // when it converts the upgrade paper.
            PaperInfo = StudentPaperResultConvertPaperDetail.PaperStudentResultConvertPaperDetail(studentPaperResultResp.paper, levelId, _resourceInfo.TypeInfo.TypeHot, false);

            /*设置右边总分 正确率 学生得分*/
            GetPaperTotalScoreAndAcquireScore();

            //存在提升练习时请求提升练习数据
            if (!string.IsNullOrEmpty(increasePaperPublishId))
            {
                // Scores have already been totalled, so levels appended by the upgrade request are
                // not included in PaperTotalScore or AcquireScore until the totals are computed
                // again.
                AcquireUpgradeExcercise(increasePaperPublishId, _resourceInfo.TypeInfo.TypeHot);
            }
        }

        // Assigned only in SetResourceInfo. The load, upgrade and marking methods dereference it,
        // so they require SetResourceInfo to have run first.
        public ResourceInfo _resourceInfo;

        /// <summary>
        /// 设置资源信息
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Forces a full garbage collection every time a resource is assigned, before any state
            // is replaced.
            GC.Collect();

            this._resourceInfo = resourceInfo;
           
            FontSizeChangeService = PlayerFactory.GetFontSizeChangeService(resourceInfo);
            // The font-size control is visible only in the classroom environment and hidden in all
            // others.
            FontSizeChangeService.Visibility = resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom ? Visibility.Visible : Visibility.Collapsed;
            
            // The reserve object is either a StudentResultParam or a value whose ToString() gives
            // the student id.
            StudentResultParam studentResultParam = resourceInfo.AddInfo.Reserve as StudentResultParam;
            if (studentResultParam == null)
            {
                // Without parameters, only the student id is known. Student lists, class id and
                // StudentResultParam stay unset, so the select, previous and next commands have no
                // finished students to use.
                CurrStuResult.studentId = resourceInfo.AddInfo.Reserve.ToString();
            }
            else
            {
                // Only the CardTest source marks this as exam content.
                if (EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.CardTest) == studentResultParam.SourceType)
                {
                    IsExamCentent = true;
                }
                if (studentResultParam.CurrentStudent != null)
                {
                    CurrStuResult = studentResultParam.CurrentStudent;//这个对象只有学生ID 暂时没有昵称 
                }
                // Assigned even when the parameter's list is null; the getter then supplies an
                // empty list.
                this.AllStudentList = studentResultParam.AllStudentList;
                this.ClassId = studentResultParam.ClassId;
                StudentResultParam = studentResultParam;
            }
            // When the resource already carries a result response, it is shown at once with no
            // request, once the student and parameters are set.
            if (resourceInfo.ResourceDetails is GetStudentPaperResultResp)
            {
                GetStudentPaperResultResp getStudentPaperResultResp = resourceInfo.ResourceDetails as GetStudentPaperResultResp;
                // An embedded response is rendered immediately, without a request. This runs last
                // so that the student and the parameters are already in place for the style choice
                // and any upgrade request.
                LoadData(getStudentPaperResultResp);
            }
            
        }
       
        #region 提升练习相关
        private void AcquireUpgradeExcercise(string increasePaperPublishId, HotType type)
        {
            // Requests the upgrade-exercise paper for the current student and appends its first
            // level to PaperInfo. It is called only from LoadData(response), after PaperInfo has
            // been assigned.
            var srv = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetStudentPaperResultReq, GetStudentPaperResultResp>();
            GetStudentPaperResultReq req = new GetStudentPaperResultReq()
            {
                publishId = increasePaperPublishId,
                studentId = CurrStuResult.studentId,
            };
            // Uses the same homework "1" / paper-test "3" type mapping as LoadData(bool). Unlike
            // that method, publishId is never overridden here, so it stays increasePaperPublishId.
            if (StudentResultParam != null)
            {
                if (StudentResultParam.SourceType == EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.HOMEWROK))
                {
                    req.type = "1";
                }
                else if (StudentResultParam.SourceType == EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.PAPERTEST))
                {
                    req.type = "3";
                }
                req.contenttype = StudentResultParam.ContentType;
            }
            GetStudentPaperResultResp studentPaperResultResp;
            string msg;
            bool isSuccess = srv.GetJsonData(req, out studentPaperResultResp, out msg, true);
            if (isSuccess)
            {
                // A missing upgrade paper is only logged at debug level, and PaperInfo is left as
                // it was.
                if (studentPaperResultResp.paper == null || studentPaperResultResp.paper.paperLevelList == null || studentPaperResultResp.paper.paperLevelList.Count <= 0)
                {
                    Log.Write(Log.LogType.Debug, "没有提升练习....");
                    return;
                }
                string levelId = "14";
                // The true argument marks this conversion as an upgrade paper, which the
                // main-paper conversion does not do.
                PaperList upgradePaper = StudentPaperResultConvertPaperDetail.PaperStudentResultConvertPaperDetail(studentPaperResultResp.paper, levelId, type, true);
                if (upgradePaper.paperLevelList != null && upgradePaper.paperLevelList.Count > 0)
                {
                    // Only the first converted level is appended. It is flagged IsUpgradeExcercise
                    // so that LayerMouseDown later shows the matching button for it.
                    upgradePaper.paperLevelList[0].IsUpgradeExcercise = true;
                    this.PaperInfo.paperLevelList.Add(upgradePaper.paperLevelList[0]);
                }
                //将第一个做选中状态处理
                if (this.PaperInfo.paperLevelList != null && this.PaperInfo.paperLevelList.Count>1)
                {
                    this.PaperInfo.paperLevelList[0].IsSelectLeveled=true;
                    Object obj = ColorConverter.ConvertFromString("#FFFFFF");  
                    if (obj != null)
                    {
                        this.PaperInfo.paperLevelList[0].LayerBackground = new SolidColorBrush((Color)obj);
                    }  
                    this.PaperInfo.IsLayerControlVisibility = System.Windows.Visibility.Visible;                  
                }
            }
        }
        #endregion

        // Always false, so the host never treats this resource as needing a download.
        public bool IsNeedDownload() { return false; }
        
        void IDisposable.Dispose()
        {
            // Dispose only forces a garbage collection; it does not release the services or the
            // data held by the view model.
            GC.Collect();
        }

        #region 批改作业相关
        /// <summary>
        /// 批改作业
        /// </summary>
        public MarkHomeworkByQuesionResp MarkHomeworkByQuesion(Question question)
        {
            //判断是否为填空题
            if (question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion))
            {
                // Validates the teacher's marks, returning null after showing a message at the
                // first problem, then posts a single mark for CurrStuResult. Every message in the
                // classroom uses the default mode and elsewhere uses ShowModes.Talking.
                double tmpCorrectScores = 0;
                // Running total of the blank scores, compared with the question's defaultscore
                // once every blank has passed its own checks.
                foreach (MarkBalnkResult blankResult in question.MarkBalnkResultList)
                {
                    // Each blank must be marked either right or wrong before any score check runs.
                    if (!blankResult.IsWrongChecked && !blankResult.IsRightChecked)
                    {
                        if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                        {
                            MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_SetCorrectionResult, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            return null;
                        }
                        else
                        {
                            MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_SetCorrectionResult, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                            return null;
                        }
                    }
                    if (string.IsNullOrEmpty(blankResult.CorrectScores))
                    {
                        if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                        {
                            MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CorrectionCannotBeEmpty, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            return null;
                        }
                        else
                        {
                            MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CorrectionCannotBeEmpty, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                            return null;
                        }
                    }
                    double tmp;
                    // double.TryParse uses the current culture, while the decimal check below
                    // formats the number with the invariant culture.
                    if (!double.TryParse(blankResult.CorrectScores, out tmp))
                    {
                        if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                        {
                            MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CorrectionOnlyNumber, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            return null;
                        }
                        else
                        {
                            MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CorrectionOnlyNumber, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                        }
                        return null;
                    }
                    // A blank marked right must score above zero; for example, right with 0 is
                    // rejected.
                    if (blankResult.IsRightChecked && tmp <= 0)
                    {
                        string msg = PaperLanguageFactory.LanguageKeys.Paper_CorrectCannotlessAndEqual0;
                        if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                        {
                            MsgBoxService.ShowMsg(msg, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        }
                        else
                        {
                            MsgBoxService.ShowMsg(msg, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                        }
                        return null;
                    }
                    // The checks form one chain. A wrong blank scoring the full defaultscore or
                    // more is rejected, then a negative score, then a score above defaultscore;
                    // otherwise only the decimal rule applies. Example: with defaultscore 5, a
                    // wrong blank scored 5 is rejected.
                    if (blankResult.IsWrongChecked && tmp >= question.defaultscore)
                    {
                        string msg = PaperLanguageFactory.LanguageKeys.Paper_WrongScoreCannotGreateTotalScore;
                        if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                        {
                            MsgBoxService.ShowMsg(msg, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            return null;
                        }
                        else
                        {
                            MsgBoxService.ShowMsg(msg, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                            return null;
                        }
                    }
                    else if (tmp < 0)
                    {
                        if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                        {
                            MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CoreCannotless0, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        }
                        else
                        {
                            MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CoreCannotless0, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                        }
                        return null;
                    }
                    else if (tmp > question.defaultscore)
                    {
                        if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                        {
                            MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_ScoreCannotGreateTotalScore, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            return null;
                        }
                        else
                        {
                            MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_ScoreCannotGreateTotalScore, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                            return null;
                        }
                    }
                    else
                    {
                        // At most one decimal digit is allowed. Example: 2.5 formats as "2.5",
                        // leaving one digit after the point, which passes; 2.25 leaves "25", which
                        // is rejected.
                        string tmpScoreStr = tmp.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        if (tmpScoreStr.IndexOf('.') > -1 && tmpScoreStr.Substring(tmpScoreStr.IndexOf('.') + 1).Length > 1)
                        {
                            if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg118"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                                return null;
                            }
                            else
                            {
                                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg118"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                                return null;
                            }
                        }
                    }
                    // Only blanks that passed every check reach this line, so the sum holds parsed
                    // values only.
                    tmpCorrectScores += tmp;
                }
                // Blanks that each pass can still be rejected as a group. Example: with
                // defaultscore 5, blanks scored 2 and 3.5 sum to 5.5 and are rejected.
                if (tmpCorrectScores > question.defaultscore)
                {
                    if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                    {
                        MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_ScoreCannotGreateTotalScore, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return null;
                    }
                    else
                    {
                        MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_ScoreCannotGreateTotalScore, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                        return null;
                    }
                }
            }
            else
            {
                // Non-blank questions carry a single score in question.CorrectScores. It must be
                // non-empty, numeric, between 0 and defaultscore inclusive, and have at most one
                // decimal digit.
                if (string.IsNullOrEmpty(question.CorrectScores))
                {
                    if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                    {
                        MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CorrectionCannotBeEmpty, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return null;
                    }
                    else
                    {
                        MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CorrectionCannotBeEmpty, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                        return null;
                    }

                }
                double tmp;
                if (!double.TryParse(question.CorrectScores, out tmp))
                {
                    if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                    {
                        MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CorrectionOnlyNumber, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return null;
                    }
                    else
                    {
                        MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CorrectionOnlyNumber, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                        return null;
                    }
                }
                if (tmp < 0)
                {
                    if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                    {
                        MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CoreCannotless0, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return null;
                    }
                    else
                    {
                        MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CoreCannotless0, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                        return null;
                    }
                }
                if (tmp > question.defaultscore)
                {
                    if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                    {
                        MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_ScoreCannotGreateTotalScore, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return null;
                    }
                    else
                    {
                        MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_ScoreCannotGreateTotalScore, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                        return null;
                    }
                }
                string tmpScore = tmp.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (tmpScore.IndexOf('.') > -1 && tmpScore.Substring(tmpScore.IndexOf('.') + 1).Length > 1)
                {
                    if (this._resourceInfo.UsageEnvironment == ResourceEnvironment.Classroom)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg118"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return null;
                    }
                    else
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg118"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                        return null;
                    }
                }
            }

            // The request holds one mark result, for this question and the current student.
            MarkHomeworkByQuesionReq req = new MarkHomeworkByQuesionReq();

            // Homework and paper-test sources post against StudentResultParam.PaperPublishId, and
            // every other source posts against the resource id.
            if (this.StudentResultParam.SourceType == EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.HOMEWROK) || this.StudentResultParam.SourceType == EnumUtils.EnumToString(GetRecordOfTeachingActivity.RecordTypeEnum.PAPERTEST))
            {
                req.publishId = this.StudentResultParam.PaperPublishId;
            }
            else
            {
                req.publishId = this._resourceInfo.Id;
            }
            req.homeworkMarkResultList = new List<HomeworkMarkResult>();
            var item = new HomeworkMarkResult();

            // A child question is sent with its parent's id as questionId and its own id as
            // childId; a standalone question sends only questionId.
            if (string.IsNullOrEmpty(question.ParentQuestionId))
            {
                item.questionId = question.questionid;
            }
            else
            {
                item.questionId = question.ParentQuestionId;
                item.childId = question.questionid;
            }

            item.studentId = this.CurrStuResult.studentId;
            if (question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion))
            {
                item.childMarkResultList = new List<ChildMarkResult>();
                // The overall result starts as "2" and becomes "1" as soon as any blank is marked
                // wrong. Example: blanks right, wrong, right give an overall "1" and child results
                // "2", "1", "2" with sequence numbers 0, 1, 2.
                item.result = "2";
                int blankIndex = 0;
                foreach (MarkBalnkResult mbr in question.MarkBalnkResultList)
                {
                    var cmr = new ChildMarkResult()
                    {
                        result = "2"
                    };
                    if (mbr.IsWrongChecked)
                    {
                        item.result = "1";
                        cmr.result = "1";
                    }
                    cmr.sequenceNo = blankIndex + "";
                    // For blanks, each child carries its own entered score and the item itself
                    // gets no score; non-blank questions send only item.score.
                    cmr.score = mbr.CorrectScores;
                    item.childMarkResultList.Add(cmr);
                    blankIndex++;
                }
            }
            else
            {
                item.score = question.CorrectScores;
            }
            req.homeworkMarkResultList.Add(item);

            bool isSuccess;
            MarkHomeworkByQuesionResp resp;
            isSuccess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<MarkHomeworkByQuesionReq, MarkHomeworkByQuesionResp>().GetJsonData(req, out resp, true);

            // A null response is replaced by an empty one, so callers always receive an object
            // whose isSuccess reflects the call.
            if (resp == null)
            {
                resp = new MarkHomeworkByQuesionResp();
            }
            resp.isSuccess = isSuccess;

            // A failed call shows its message in Talking mode in every environment and still
            // returns the response, with isSuccess set to false.
            if (!isSuccess)
            {
                MsgBoxService.ShowMsg(PaperLanguageFactory.LanguageKeys.Paper_CorrectedUnsuccessfully, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Talking);
                return resp;
            }
            else
            {
                MsgBoxService.ShowPopupMsg(PaperLanguageFactory.LanguageKeys.Paper_CorrectedSuccessfully, PaperLanguageFactory.LanguageKeys.Paper_CorrectedSuccessfully, MessageImage.Success);
            }

            return resp;
        }

        #endregion

        #region 计算总分、正确率等
        // Recomputes the right-hand totals from PaperInfo. It is called by LoadData(response)
        // before any upgrade level is appended, and does nothing when PaperInfo or its levels are
        // missing.
        public void GetPaperTotalScoreAndAcquireScore()
        {
            if (this.PaperInfo == null || this.PaperInfo.paperLevelList == null) { return; }
            // Both totals are reset first, so calling the method again does not add to earlier
            // results.
            this.AcquireScore = 0;
            this.PaperTotalScore = 0;
            foreach (PaperLevel pl in this.PaperInfo.paperLevelList)
            {
                if (pl.paperChapterList != null && pl.paperChapterList.Count > 0)
                {
                    foreach (PaperChapterList pc in pl.paperChapterList)
                    {
                        if (pc.QuestionList != null && pc.QuestionList.Count > 0)
                        {
                            foreach (Question question in pc.QuestionList)
                            {
                                // Each defaultscore is added multiplied by 1000 and divided back
                                // once at the end. Example: 2.5 and 1.5 add up to 4000, which
                                // becomes 4. Composite questions count only their own
                                // defaultscore, not their children's.
                                PaperTotalScore += question.defaultscore * 1000;

                                // Ordinary questions earn their parsed Score, and a Score that
                                // cannot be parsed adds nothing. Blank and composite questions are
                                // handled in the branch below.
                                if (question.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion) && question.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.Composite_Test) && question.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.Composite))
                                {
                                    double tmpScore;
                                    if (double.TryParse(question.Score, out tmpScore))
                                    {
                                        AcquireScore += tmpScore;
                                    }

                                }
                                else
                                {
                                    // A blank question earns the sum of the scores of its answer
                                    // entries; when MyAnswer is null it adds nothing.
                                    if (question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion) && question.MyAnswer != null)
                                    {
                                        foreach (Answerlist item in question.MyAnswer)
                                        {
                                            AcquireScore += item.score;
                                        }
                                    }
                                    else if (question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.Composite) || question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.Composite_Test))
                                    {
                                        if (question.childquestionlist != null)
                                        {
                                            foreach (Childquestionlist child in question.childquestionlist)
                                            {
                                                // Composite children follow the same rules as
                                                // top-level questions: a blank child adds its answer
                                                // scores, and any other child adds its parsed Score.
                                                if (child.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion)) //综合题相关
                                                {
                                                    double tmpScore;
                                                    if (double.TryParse(child.Score, out tmpScore))
                                                    {
                                                        AcquireScore += tmpScore;
                                                    }
                                                }
                                                else if (child.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion) && child.MyAnswer != null) //综合题相关
                                                {
                                                    foreach (Answerlist item in child.MyAnswer)
                                                    {
                                                        AcquireScore += item.score;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Turns the scaled sum back into the paper's own units; AcquireScore was never scaled,
            // so it is left as it is.
            PaperTotalScore = PaperTotalScore / 1000;
        }

        #endregion

    }
}
