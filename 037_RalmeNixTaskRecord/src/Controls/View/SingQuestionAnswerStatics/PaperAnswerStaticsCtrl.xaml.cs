/*
 * Shows the statistics for one question's answers in a WPF control that two ResourceContract
 * attributes register as a window in two prepare environments. The host calls SetViewModel first;
 * it sets the DataContext and hides the send-back and topic buttons depending on the source type,
 * the content type and the teaching context. The Loaded handler then needs that view model already
 * set. A messenger registration in the constructor rebuilds the question content whenever the
 * refresh message arrives. The send-back popup sends the chosen options through the view model and
 * reports the result in a message box.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using AddinService.Model.Paper;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Enum;
using RalmeNix.TaskRecord.Service;
using RalmeNix.TaskRecord.ViewModel.PaperAnswerStatics;
using RalmeNix.UIResources.Enums;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using RecordTypeEnum = RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity.RecordTypeEnum;

namespace RalmeNix.TaskRecord.Controls.View.SingQuestionAnswerStatics
{
    /// <summary>
    /// PaperAnswerStaticsCtrl.xaml 的交互逻辑
    /// </summary>
    // A question's answer statistics (037 AnswerStatics, teaching and prepare centre), as a dialog or in class.
    [ResourceContract(TypeHot = HotType.Paper_StudentStatistics, UsageEnvironment = ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Window)]
    [ResourceContract(TypeHot = HotType.Paper_StudentStatistics, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Window)]
    public partial class PaperAnswerStaticsCtrl : UserControl, IResourceView
    {


        #region 属性

        /// <summary>
        /// vm
        /// </summary>
        public PaperAnswerStaticsViewModel PaperAnswerStaticsVm { get; set; }
        
        #endregion


        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public PaperAnswerStaticsCtrl()
        {
            // In the designer the constructor returns before InitializeComponent, so there is no
            // content, no messenger registration and no button hiding there.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            InitializeComponent();

            // This control is passed as the registering owner, and every later refresh message
            // calls RefreshQuestionDetail on it.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(PaperMsg.MSG_REFRESHQUESTIONANSWERDETAIL, RefreshQuestionDetail, this);
            this.Loaded += PaperAnswerStaticsCtrl_Loaded;
            // On a student machine, or in online teaching, the topic button is hidden before any
            // view model exists; SetViewModel can hide more buttons later.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.StudentMachine || ContextService.AddInDataCtx.TeachModel == TeachModel.OnlineTeach)
            {
                BtnTopic.Visibility = Visibility.Collapsed;
            }
        }

        private void PaperAnswerStaticsCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded relies on SetViewModel having already assigned PaperAnswerStaticsVm, because
            // the window service built from this control is stored on it.
            PaperAnswerStaticsVm.OwnWindowService = new GetOwnWindowService(this);

        }


        #endregion


        #region 方法

        public  void RefreshQuestionDetail()
        {
            // The binding and the question controls are cleared first, so the old question is
            // removed even when no view model is set.
            QsContentCtrl.DataContext = null;
            QsContentCtrl.ClearQuestionControl();
            if (PaperAnswerStaticsVm != null)
            {
                QsContentCtrl.DataContext = PaperAnswerStaticsVm.QuestionDetail;
                QsContentCtrl.InitControl();
            // Group info is reset only when a view model is present, and only after the new
            // question detail has been bound and initialised.
            PaperAnswerStaticsVm.GroupInfoList = null;
        }
        }
        #endregion

        #region IResourceView 成员

        public void SetViewModel(object viewModel)
        {
            // An object of any other type is ignored, so the control keeps no DataContext and all
            // buttons keep their constructor state.
            if (viewModel is PaperAnswerStaticsViewModel)
            {
                PaperAnswerStaticsVm = viewModel as PaperAnswerStaticsViewModel;
                DataContext = PaperAnswerStaticsVm;
                string sourceType = PaperAnswerStaticsVm.StaticParam.SourceType;
                // A Subjective or ResourceResult source type, or a QUESTIONLIST content type,
                // hides the send-back button; any other combination keeps it visible.
                if (string.Equals(sourceType, EnumUtils.EnumToString(RecordTypeEnum.Subjective)) ||
                    string.Equals(sourceType, EnumUtils.EnumToString(RecordTypeEnum.ResourceResult))||
                    string.Equals(PaperAnswerStaticsVm.StaticParam.ContentType, EnumUtils.EnumToString(ResourceTypeEnum.QUESTIONLIST)))//主观题  或查看资源   结果
                {
                    btnSendBack.Visibility = Visibility.Collapsed;
                }

                // Together with the constructor rule, online teaching always hides the topic
                // button, and on the teacher machine it also hides send-back.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeacherMachine &&
                    ContextService.AddInDataCtx.TeachModel == TeachModel.OnlineTeach)
                {
                    BtnTopic.Visibility = Visibility.Collapsed;
                    btnSendBack.Visibility = Visibility.Collapsed;
                }
            }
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
        #endregion

        private void PapperBackControl_OnSubmitted(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            btnSendBack.IsOpen = false;
            // The popup is closed already; if none of the three options is ticked, a prompt is
            // shown and nothing is sent.
            if (!PapperBackControl.StandardSelected&&!PapperBackControl.MarkSelected&&!PapperBackControl.AnalyseSelected)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SelectSendBackContent"), MsgButton.Yes);
                return;
            }
            string name;
            // The three flags go to RebackPublishPapper; on failure, the name it returns through
            // the out parameter is placed into the failure message.
            if (PaperAnswerStaticsVm.RebackPublishPapper(PapperBackControl.StandardSelected, PapperBackControl.MarkSelected,PapperBackControl.AnalyseSelected, out name))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SendBackSuccess"));
            }
            else
            {
                MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("GlobalLanguage_SendBackFail"), name), MsgButton.Yes);
            }
        }

        private void PapperBackControl_OnCancelled(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            btnSendBack.IsOpen = false;
        }
    }
}
