/*
 * Teacher-side counterpart of the single-question student answer detail, registered for the
 * Teacher and Prepare environments. It subscribes to the refresh-answer-detail message in the
 * constructor and uses a flag to track whether Unloaded has dropped that subscription, so Loaded
 * subscribes again only after an unload. SetViewModel supplies the view model as DataContext, and
 * Loaded seeds the question content control from it once. Each refresh message rebuilds that
 * control and sends a new title through UpdateTitleAction.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.TaskRecord.ViewModel.PaperAnswerStatics;
using System;
using System.Windows.Controls;
using System.Windows;


namespace RalmeNix.TaskRecord.Controls.View.SingQuestionAnswerStatics
{
    /// <summary>
    /// 单题答题结果统计-学生答题信息详情(PadClient和Web端共享控件)
    /// </summary>
    [ResourceContractAttribute(TypeHot = HotType.FormativeTest, UsageEnvironment = ResourceEnvironment.Teacher, ShowType = ResourceShowType.Independence)]
    [ResourceContract(TypeHot = HotType.FormativeTest, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.InnerOpen)]
    [ResourceContract(TypeHot = HotType.FormativeTest, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Dialog)]
    public partial class TeacherQuestionStudentAnswerDetail: UserControl, IResourceView,IResourceTitleAction
    {
        public QuestionStudentAnswerDetailViewModel QuestionStudentAnswerDetailVm { get; set; }
        /// <summary>
        /// True between an Unloaded and the next Loaded; false after construction because the
        /// constructor has already registered.
        /// </summary>
        private bool _refreshUnregistered;
        public TeacherQuestionStudentAnswerDetail()
        {
            InitializeComponent();
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(PaperMsg.MSG_REFRESHQUESTIONANSWERDETAIL, RefreshQuestionDetail, this);
            Loaded += QuestionStudentAnswerDetail_Loaded;
            Unloaded += QuestionStudentAnswerDetail_Unloaded;
        }

        void QuestionStudentAnswerDetail_Unloaded(object sender, RoutedEventArgs e)
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(PaperMsg.MSG_REFRESHQUESTIONANSWERDETAIL, this);
            _refreshUnregistered = true;
        }

      

        void QuestionStudentAnswerDetail_Loaded(object sender, RoutedEventArgs e)
        {
            // Registering only when the flag is set means the first Loaded after construction does
            // not add a second subscription.
            if (_refreshUnregistered)
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(PaperMsg.MSG_REFRESHQUESTIONANSWERDETAIL, RefreshQuestionDetail, this);
                _refreshUnregistered = false;
            }
            // This is skipped when the content control already has data, for instance after a
            // refresh message filled it before a reload.
            if (QsContentCtrl.DataContext == null)
            {
                QuestionStudentAnswerDetailVm = this.DataContext as QuestionStudentAnswerDetailViewModel;
                if (QuestionStudentAnswerDetailVm != null)
                {
                    QsContentCtrl.DataContext = QuestionStudentAnswerDetailVm.QuestionDetail;
                }
            }
        }


        /// <summary>
        /// 刷新题目信息
        /// </summary>
        public void RefreshQuestionDetail()
        {
            // The old question is cleared before the new one is bound and InitControl builds it
            // again.
            this.QsContentCtrl.DataContext = null;
            this.QsContentCtrl.ClearQuestionControl();
            // A DataContext of another type keeps the view model captured earlier, which may still
            // be null.
            if (this.DataContext is QuestionStudentAnswerDetailViewModel)
            {
                QuestionStudentAnswerDetailVm = this.DataContext as QuestionStudentAnswerDetailViewModel;
            }
            if (QuestionStudentAnswerDetailVm != null)
            {
                this.QsContentCtrl.DataContext = QuestionStudentAnswerDetailVm.QuestionDetail;
                this.QsContentCtrl.InitControl();
                // The title concatenates the localized answer-result text and the student's
                // userName without a separator.
                this.RefreshTitleName(LanguageFactory.GetStringByKey("TaskRecord_AnswerResult") + QuestionStudentAnswerDetailVm.userAnswerInfo.userName);
            }
        }

        public void RefreshTitleName(string name)//刷新侧边栏标题
        {
            OnUpdateTitleAction(name);
        }

        public Action<string> UpdateTitleAction { get; set; }
        /// <summary>
        ///     皮肤控件只能传ViewModel(不能传Model)
        /// </summary>
        /// <param name="title"></param>
        public void OnUpdateTitleAction(string title)
        {
            // Nothing happens when the host has not set UpdateTitleAction.
            if (UpdateTitleAction != null)
            {
                UpdateTitleAction(title);
            }
        }
        public void SetViewModel(object viewModel)
        {
            // Setting null first forces a DataContext change notification even when the same
            // object is passed again.
            this.DataContext = null;
            this.DataContext = viewModel;
        }
        public UserControl GetUIObject()
        {
            return this;
        }
        public bool IsWinFormHostable()
        {
            return false;
        }
        public void Dispose()
        {
        }
    }
}
