/*
 * Hosts a teaching-plan Word document inside a resource panel. The constructor binds a new
 * TeachPlanControlViewModel as DataContext and subscribes to the MSG_OPENTEACHERPLANWORD message.
 * The Loaded handler hands a DsoWord control, the loading indicator and its container to the view
 * model and runs its init command. When the message arrives, ShowDocument opens the view model's
 * FileLocalPath in that control and replaces the loading indicator with the document. Closing
 * offers to save only for an editable, owned plan with changes, and Dispose removes the
 * subscription and releases the Word control.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.TeachPlan.getTeachingPlanByPrepareLogId;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachPlanIn.Language;
using RalmeNix.TeachPlanIn.ViewModel;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using WinFormLib;

namespace RalmeNix.TeachPlanIn.View
{
    /// <summary>
    /// TeachPlanControlView.xaml 的交互逻辑
    /// </summary>
    [ResourceContract(TypeHot = HotType.TeachPlan,
        ShowType = ResourceShowType.Resource,
        UsageEnvironment = ResourceEnvironment.TeachCenter)]
    public partial class TeachPlanControlView : UserControl, IResourceView
    {
        private bool _isEdit;

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="lessonPackageInfo"></param>
        /// <param name="isEdit"></param>
        public TeachPlanControlView(LessonPackageInfo lessonPackageInfo, bool isEdit)
        {
            
            InitializeComponent();
            // The handler goes through DispatcherUtils.Invoke so ShowDocument, which changes
            // control visibility, runs via the dispatcher; passing this as the key lets Dispose
            // unregister it.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(TeacherPlanMsg.MSG_OPENTEACHERPLANWORD,
                delegate
                {
                    DispatcherUtils.Invoke(new Action(ShowDocument));
                }, this);

            //初始化ViewModel
            ViewModel = new TeachPlanControlViewModel {OwnWindowService = new GetOwnWindowService(this), LessonPackageInfo = lessonPackageInfo};
            DataContext = ViewModel;

            //设置编辑状态
            _isEdit = isEdit;
            // In read-only mode the four editing buttons are disabled up front, and the same flag
            // makes Closing skip its save prompt.
            if (!isEdit)
            {
                btnAuto.IsEnabled = false;
                btnSave.IsEnabled = false;
                btnExport.IsEnabled = false;
                btnImport.IsEnabled = false;
            }
        }

        /// <summary>
        ///     获取或设置教学方案的视图模型
        /// </summary>
        private TeachPlanControlViewModel ViewModel { get; set; }


        /// <summary>
        ///     监听控件加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TeachPlanControlView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once; the null check keeps one DsoWord instance, and a new
            // one is created only after Dispose has cleared the field.
            if (OfficeOpen == null)
            {
                OfficeOpen = new DsoWord();
                officeContent.Child = OfficeOpen;
            }
            ViewModel.SetOffice(OfficeOpen, loading, officeContent);
            ViewModel.OnInitCommand.Execute(null);
        }


        /// <summary>
        ///     设置教学计划
        /// </summary>
        /// <param name="resp"></param>
        public void SetTeachPlanInfo(GetTeachingPlanByPrepareLogIdResp resp)
        {
            ViewModel.SetTeachPlanInfo(resp);
        }

        /// <summary>
        ///     显示文档
        /// </summary>
        private void ShowDocument()
        {
            // The path goes into OfficeFileManager.NeedDeleteFileList at most once, even if the
            // open message arrives repeatedly for the same file.
            if (!OfficeFileManager.NeedDeleteFileList.Contains(ViewModel.FileLocalPath))
            {
                OfficeFileManager.NeedDeleteFileList.Add(ViewModel.FileLocalPath);
            }
            OfficeOpen.OpenAsync(ViewModel.FileLocalPath, "Word.Document", false);
            officeContent.Visibility = Visibility.Visible;
            loading.Visibility = Visibility.Collapsed;
        }

        #region IResourceView 成员

        /// <summary>
        /// Does nothing, because this view creates its own view model in the constructor.
        /// </summary>
        public void SetViewModel(object oVm)
        {
            return;
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        ///     资源是否可以被嵌入到父级窗口中
        /// </summary>
        /// <returns></returns>
        public bool IsWinFormHostable()
        {
            return true;
        }


        #endregion

        /// <summary>
        ///     关闭事件，当资源被关闭时会触发此事件
        /// </summary>
        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// 关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Closing(object sender, CancelEventArgs e)
        {

            // Read-only views and plans the view model does not mark as owned close without any
            // prompt.
            if (!_isEdit)
            {
                return;
            }
            var svc = CoreFactory.GetInstance().GetMessangerService();
            if (ViewModel == null || !ViewModel.IsOwn)
            {
                return;
            }

            // The prompt appears only if the Word document reports unsaved edits or the view model
            // flags a modification.
            if (!OfficeOpen.IsDirty() && !ViewModel.IsModify)
                return;
            var result = MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TeachPlanIn_SaveTeachPlan, UIResources.Enums.MsgButton.OKCancleRetry,
                      GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.TextAndImage);

            // OK cancels the close. Yes runs the save command and still cancels, so the user must
            // close again after saving. No and any other result let the close go ahead without
            // saving.
            switch (result)
            {
                case MsgResult.OK:
                    e.Cancel = true;
                    return;
                case MsgResult.No:
                    e.Cancel = false;
                    return;
                case MsgResult.Yes:
                    ViewModel.OnSaveCommand.Execute(null);
                    e.Cancel = true;
                    return;
                default:
                    e.Cancel = false;
                    break;
            }
        }

        void IDisposable.Dispose()
        {

            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(TeacherPlanMsg.MSG_OPENTEACHERPLANWORD, this);

            // The Word control is detached from its container before it is disposed, and the field
            // is cleared.
            officeContent.Child = null;
            if (OfficeOpen != null)
            {
                OfficeOpen.Dispose();
            }
            OfficeOpen = null;
        }

        private void exit_OnClick(object sender, RoutedEventArgs e)
        {
            // Raises CloseEvent with the clicked element as sender. With no subscribers the click
            // does nothing.
            if (CloseEvent != null)
            {
                CloseEvent.Invoke(sender);
            }

        }

    }
}
