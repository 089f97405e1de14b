/*
 * Shows the name of an unfinished lesson package and offers to publish its task list in one step
 * or to cancel. Confirming sends a PublishTaskReq carrying the package id through the shared JSON
 * data service. On success it shows a success popup, broadcasts the lesson-package-published
 * message and closes the hosting window. On failure it shows a popup, logs what it has and leaves
 * the window open. Cancelling only closes the hosting window.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Task.PublishTask;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.PrepareCenter.ViewModel;
using RalmeNix.PrepareCenter.ViewModel.TeachTab;
using MelroRex.LaunchUtils;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.UIResources.UIHelper;

namespace RalmeNix.PrepareCenter.Controls
{
    /// <summary>
    /// 发布时未完成控件
    /// </summary>
    public partial class UnpublishedInfo : UserControl
    {
        /// <summary>
        /// 课例包信息
        /// </summary>
        private readonly LessonPackageInfo _packageInfo;

        public UnpublishedInfo(LessonPackageInfo packageInfo)
        {
            InitializeComponent();
            _packageInfo = packageInfo;
            // The package is required, because its name is read during construction and a null
            // package throws here.
            TbLessonPacageName.Text = _packageInfo.lessonPackageName;
        }

        #region // 一键发布任务单

        private void BtnOkOnClick(object sender, RoutedEventArgs e)
        {
            // The package id is sent in the courseHourId field.
            var data = new PublishTaskReq{courseHourId =_packageInfo.lessonPackageId};

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PublishTaskReq, PublishTaskResp>().GetJsonData(data, (b, resp, exception) =>
            {
                if (b == false)
                {
                    // Result code 111709 shows the server's message in brackets followed by the
                    // localized property-not-set text. Every other failure, including a missing
                    // response, shows the generic publish-failed text.
                    if(resp != null && resp.serverResult.resultCode == 111709)
                    {
                        MsgBoxService.ShowPopupMsg("【" + resp.serverResult.resultMessage + "】" + LanguageFactory.GetStringByKey("GlobalLanguage_PropertyNotSetComplete"), true);
                    }
                    else
                    {
                        MsgBoxService.ShowPopupMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_PublishFail"), true);
                    }
                    if (exception != null)
                    {
                        Log.Write(Log.LogType.Error, "一键发布课例包出错，异常了！", exception.ToString());
                    }
                    // An exception and a nonzero server code are logged separately, so one failure
                    // can write two log entries.
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Error, "一键发布课例包出错", resp.serverResult.resultMessage);
                    }
                    return;
                }
                MsgBoxService.ShowPopupMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_ReleaseSucc"), true);

                // Subscribers to this message are told the package is published before the window
                // closes.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.LessonPackageMessage.MSG_LESSONPACKAGE_PUBLISHED);
                //关闭当前窗口
                DispatcherUtils.Invoke(() =>
                {
                    // The close runs through the dispatcher so the window is touched on the UI
                    // thread. If the control is no longer in a window, nothing is closed.
                    var win = Window.GetWindow(this);
                    if (win != null)
                    {
                        win.Close();
                    }
                });
            }, true);
        }
        #endregion

        #region // 取消任务单

        /// <summary>
        /// 取消任务单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancelOnClick(object sender, RoutedEventArgs e)
        {
            var win = Window.GetWindow(this);
            if (win != null)
            {
                win.Close();
            }
        }
        #endregion
    }
}
