/*
 * Provides the editing view for a lesson package's teaching plan, built around a
 * TeachPlanEditViewModel and the two plan controls RefTeachPlanCtl and TeachPlanCtl. Button
 * handlers read the current plan from TeachPlanCtl and save it through SaveTeachPlan, run the
 * template auto-set, and resynchronise resources by book, lesson package and prepare-log ids. They
 * also export the plan to .docx or .pdf. Several paths share one rule: when
 * TeachPlanCtl.IsModified is set the user is asked whether to save. Closing decides whether to
 * prompt, cancel or let the close go ahead, and it is where the view model is disposed, since the
 * IDisposable Dispose does nothing.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.ResourcePlayer.Base;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.TeachPlan.getTeachingPlanByPrepareLogId;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachPlanIn.Export;
using RalmeNix.TeachPlanIn.Language;
using RalmeNix.TeachPlanIn.ViewModel;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
namespace RalmeNix.TeachPlanIn.View
{
    /// <summary>
    ///     TeachPlanEditView.xaml 的交互逻辑
    /// </summary>
    public partial class TeachPlanEditView : UserControl, IResourceClose, IDisposable
    {
        // 编辑状态
        private readonly bool _isEdit;

        // 教学计划编辑视图模型
        private readonly TeachPlanEditViewModel _vm;

        /// <summary>
        ///     构造函数
        /// </summary>
        /// <param name="lessonPackageInfo"></param>
        /// <param name="isEdit"></param>
        public TeachPlanEditView(LessonPackageInfo lessonPackageInfo, bool isEdit)
        {
            InitializeComponent();
            _vm = new TeachPlanEditViewModel(lessonPackageInfo);
            DataContext = _vm;

            //设置编辑状态
            _isEdit = isEdit;
            // An editable view keeps every control enabled. Otherwise the AI tool box, the four
            // action buttons and both plan controls are locked, so the plan can be neither changed
            // nor saved.
            if (isEdit)
            {
                return;
            }
            AiDropBoxTools.IsEnabled = false;
            BtnAuto.IsEnabled = false;
            BtnSync.IsEnabled = false;
            BtnSave.IsEnabled = false;
            BtnExport.IsEnabled = false;

            RefTeachPlanCtl.IsEdit = false;
            TeachPlanCtl.IsEdit =false;
        }

        /// <summary>
        ///     绑定事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TeachPlanEditView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // This view assigns OwnWindowService only once the control has loaded, not in the
            // constructor.
            _vm.OwnWindowService = new GetOwnWindowService(this);
        }

        /// <summary>
        ///     引用教学计划选择状态变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefTeachPlanCtl_OnReChoose(object sender, RoutedEventArgs e)
        {
            if (_vm == null)
            {
                return;
            }
            // Passes false, while the TeachPlanCtl handler passes true. Apart from that handler's
            // save prompt, this flag is the only difference between the two re-choose paths.
            _vm.ShowChooseTeachPlan(false);
        }

        /// <summary>
        ///     教学计划选择状态变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TeachPlanCtl_OnReChoose(object sender, RoutedEventArgs e)
        {
            // 保存修改
            if (TeachPlanCtl.IsModified&&_isEdit)
            {
                // IsModified is cleared after SaveTeachPlan is called, whatever that call returns.
                // It is cleared only when both the plan info and the view model are non-null.
                if (MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("TeachPlanIn_SaveTip"), MsgButton.YesNo,
                    GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                    ShowModes.TextAndImage) == MsgResult.Yes)
                {
                    var curTeachPlanInfo = TeachPlanCtl.GetTeachPlanInfo();
                    if (curTeachPlanInfo != null && _vm != null)
                    {
                        _vm.SaveTeachPlan(curTeachPlanInfo, false);
                        TeachPlanCtl.IsModified = false;
                    }
                }
            }

            // 检验是否切换模式
            _vm?.ShowChooseTeachPlan(true);
        }

        /// <summary>
        ///     自动设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnAuto_OnClick(object sender, RoutedEventArgs e)
        {
            // The user confirms the auto-set first. Only No aborts; any other result continues.
            if (MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("TeachPlanIn_NewTeachPlanAutosetTips"), MsgButton.YesNo,
                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                ShowModes.TextAndImage) == MsgResult.No)
                return;
            // 保存修改
            if (TeachPlanCtl.IsModified)
            {
                if (MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("TeachPlanIn_SaveTip"), MsgButton.YesNo,
                    GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                    ShowModes.TextAndImage) == MsgResult.Yes)
                {
                    var curTeachPlanInfo = TeachPlanCtl.GetTeachPlanInfo();
                    if (curTeachPlanInfo != null && _vm != null)
                    {
                        _vm.SaveTeachPlan(curTeachPlanInfo, false);
                        TeachPlanCtl.IsModified = false;
                    }
                }
            }
            // 开始设置
            if (_vm != null)
            {
                // Resources are resynchronised only after a successful auto-set, using the lesson
                // package's bookId, lessonPackageId and prepareLog.preparelogId. A false result
                // shows the template error and leaves TeachPlanCtl untouched.
                if (_vm.AutoSet())
                {
                    var bookId = _vm.LessonPackageInfo.bookId;
                    var lessonpackageId = _vm.LessonPackageInfo.lessonPackageId;
                    var prepareLogId = _vm.LessonPackageInfo.prepareLog.preparelogId;
                    TeachPlanCtl.SyncResources(bookId,lessonpackageId,prepareLogId);
                    MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("TeachPlanIn_AutoSetSuccessed"), true);
                }
                else
                {
                    MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("TeachPlanIn_AccessTemplateWrong"), "", ShowModes.TextAndImage);
                }
            }
        }

        /// <summary>
        ///     保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSave_OnClick(object sender, RoutedEventArgs e)
        {
            var curTeachPlanInfo = TeachPlanCtl.GetTeachPlanInfo();
            if (curTeachPlanInfo != null)
            {
                // The refresh and the clearing of IsModified happen only when SaveTeachPlan
                // returns true. After a failed save the flag stays set, so Closing will still
                // prompt.
                if (_vm != null && _vm.SaveTeachPlan(curTeachPlanInfo, false))
                {
                    _vm.RefreshTeachInfo();
                    TeachPlanCtl.IsModified = false;

                }
            }
        }

        /// <summary>
        ///     同步
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSync_OnClick(object sender, RoutedEventArgs e)
        {
            // Reads prepareLog.preparelogId directly, so LessonPackageInfo must carry a prepareLog
            // when this runs.
            var bookId = _vm.LessonPackageInfo.bookId;
            var lessonpackageId = _vm.LessonPackageInfo.lessonPackageId;
            var prepareLogId = _vm.LessonPackageInfo.prepareLog.preparelogId;
            TeachPlanCtl.SyncResources(bookId, lessonpackageId, prepareLogId);
            MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("TeachPlanIn_SyncResourcesSuccess"),
                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
        }

        private void BtnExport_OnClick(object sender, RoutedEventArgs e)
        {
            var curTeachPlanInfo = TeachPlanCtl.GetTeachPlanInfo();
            if (curTeachPlanInfo != null)
            {
                // 获取导出路径
                var reg = new Regex(@"[/\\:*?""<>|]");
                var saveFileDialog1 = new System.Windows.Forms.SaveFileDialog
                {
                    Filter = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_TeachingPlan + "(*.docx)|*.docx" +
                             "|" + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_TeachingPlan + "(*.pdf)|*.pdf",

                    Title = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OpenFile,
                    AddExtension = true,
                    FileName = reg.Replace(curTeachPlanInfo.title, String.Empty),
                    RestoreDirectory = true
                };
                if (saveFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK) return;

                // The format comes from the text after the last dot of the chosen path,
                // lower-cased. For example, "C:\plans\plan.PDF" gives "pdf", and anything other
                // than pdf or docx falls to the extension error.
                string filterIndex = saveFileDialog1.FileName.Substring(
                    saveFileDialog1.FileName.LastIndexOf(".", StringComparison.Ordinal)+1).ToLower();

                try
                {
                    switch (filterIndex)
                    {
                        case "pdf": //pdf
                            // A PDF export first writes a .docx into the application's Temp
                            // folder, named by the current time to the second, and then converts
                            // that file to PDF at the chosen path.
                            string fileNames = DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                            string savePath = AppUtils.GetAppPath() + "Temp\\" + fileNames + ".docx";
                            var file = new Wpf2Docx(savePath, curTeachPlanInfo.title);
                            file.Convert2Docx(curTeachPlanInfo.teachingPlanLinkList);//word
                            Docx2Pdf.ConvertDocx2Pdf(savePath, saveFileDialog1.FileName);
                            MsgBoxService.ShowPopupMsg("PDF " + LanguageFactory.LanguageKeys.TeachPlanIn_ExportSuccess, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            break;
                        case "docx"://word
                            var wordFile = new Wpf2Docx(saveFileDialog1.FileName, curTeachPlanInfo.title);
                            wordFile.Convert2Docx(curTeachPlanInfo.teachingPlanLinkList);//word
                            MsgBoxService.ShowPopupMsg("Docx " + LanguageFactory.LanguageKeys.TeachPlanIn_ExportSuccess, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            break;
                        default:
                            MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TeachPlanIn_ExportFileExtensionError, "", ShowModes.TextAndImage);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while writing or converting is shown with its exception message,
                    // so it does not propagate out of the click handler.
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.TeachPlanIn_ExportFileFailed + ": " + ex.Message, "", ShowModes.TextAndImage);
                }
            }

        }

        /// <summary>
        ///     关闭按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            if (CloseEvent != null)
            {
                // Raises CloseEvent with the clicked button as sender. With no subscribers the
                // click does nothing.
                CloseEvent.Invoke(sender);
            }
        }

        /// <summary>
        ///     设置教学计划
        /// </summary>
        /// <param name="resp"></param>
        public void SetTeachPlanInfo(GetTeachingPlanByPrepareLogIdResp resp)
        {
            // Ignored when there is no view model. Otherwise the response is applied with the
            // second argument true, and only then is CheckOwner called.
            if (_vm == null)
            {
                return;
            }
            _vm.SetTeachPlanInfo(resp, true);
            _vm.CheckOwner();
        }

        /// <summary>
        ///     <see cref="IDisposable" />
        /// </summary>
        public void Dispose()
        {
        }

        #region IResourceClose 成员

        /// <summary>
        ///     关闭事件，当资源被关闭时会触发此事件
        /// </summary>
        public event AddinService.EventHandler.Resource.CloseEventHandler CloseEvent;

        /// <summary>
        ///     关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Closing(object sender, CancelEventArgs e)
        {
            // 没有任何改变
            if (!TeachPlanCtl.IsModified)
            {
                // Nothing changed, so the view model is disposed and the close goes ahead without
                // a prompt.
                if (_vm != null)
                {
                    _vm.Dispose();
                }
                return;
            }

            // 不是教师或者没有编辑权限
            if((_vm !=null&& !_vm.IsMyOwner)||!_isEdit)
            {
                if (_vm != null)
                {
                    _vm.Dispose();
                }
                return;
            }

            // 保存改变
            var result = MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("TeachPlanIn_SaveTip"),
                MsgButton.OKCancleRetry,
                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.TextAndImage);

            // Ok cancels the close. Yes saves and cancels only if SaveTeachPlan returns false, and
            // the view model is disposed only when the close goes ahead. Any other answer closes and disposes.
            switch (result)
            {
                case MsgResult.OK:
                    e.Cancel = true;
                    return;
                case MsgResult.Yes:// 保存
                    var curTeachPlanInfo = TeachPlanCtl.GetTeachPlanInfo();
                    // If GetTeachPlanInfo returns null or there is no view model, no save is
                    // attempted and the close goes ahead as if the save had succeeded.
                    if ((curTeachPlanInfo != null)&&_vm != null&&!_vm.SaveTeachPlan(curTeachPlanInfo, false))
                    {
                        e.Cancel = true;
                        return;
                    }
                        _vm?.Dispose();
                    break;
                default:
                    _vm?.Dispose();
                    break;
            }
        }

        #endregion
    }
}
