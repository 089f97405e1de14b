/*
 * Shows one push record and its students' answers, and opens the pushed resource or a student's
 * submitted file in a player dialog. The host passes a PushInfoViewModel through SetViewModel, and
 * every handler reads it back from DataContext, so before that call the handlers and Dispose do
 * nothing. The pushed resource is opened in one of two ways, chosen by the selected record's
 * format. A student's answer opens only when it is submitted and names a file, and SDK exercise
 * files also get the whole answer list. Chart clicks filter the students through the view model,
 * and Dispose stops the view model's timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Interface;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.PushResource.GetContentPutAnswer;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.Models;
using RalmeNix.ResourcePush.ViewModel;

namespace RalmeNix.ResourcePush.View.PushFileInfo
{
    public partial class StudentAnswerView : UserControl, AddinService.Interface.Resource.Panel.IResourceView, AddinService.Interface.Resource.Other.IWinFormHostable, AddinService.Interface.Resource.Other.IResourcePart, IDisposable
    {
        public StudentAnswerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Dragging the title bar moves the nearest AiPopWin that contains this view. If the view
        /// sits in no such window, the press is ignored. DragMove needs the left button held, which
        /// this MouseLeftButtonDown handler ensures.
        /// </summary>
        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var win = VisualTreeUtils.GetParentObject<UIResources.Controls.AiPopWin>(this);
            if (win != null)
            {
                win.DragMove();
            }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Without a PushInfoViewModel there is no timer to stop, so Dispose returns.
            var viewModel = DataContext as PushInfoViewModel;
            if (viewModel == null)
            {
                return;
            }

            viewModel.StopTimerCommand.Execute(null);
        }

        /// <summary>
        /// Returning false tells the host not to embed this control in a WinForm.
        /// </summary>
        public bool IsWinFormHostable()
        {
            return false;
        }

        public void SetViewModel(object viewModel)
        {
            // Any other object is ignored and the current DataContext stays as it is.
            var winModel = viewModel as PushInfoViewModel;
            if (winModel == null)
            {
                return;
            }

            DataContext = winModel;
        }

        public UserControl GetUIObject()
        {
            return this;
        }

        /// <summary>
        /// 点击查看推送的资源
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PushResource_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double click raises this event a second time with ClickCount 2, so filtering on 1
            // opens one dialog per double click.
            if (e.ClickCount != 1)
            {
                return;
            }

            // Errors from the lookup, the conversion or the player are written to the log and not
            // passed on to the UI thread.
            try
            {
                var viewModel = DataContext as PushInfoViewModel;
                if (viewModel == null)
                {
                    return;
                }

                // A record with no format cannot be routed to either branch, so nothing opens.
                if (viewModel.SelectTaskRecord.format == null)
                {
                    return;
                }

                // The format is lowercased, so "Online" and "ONLINE" both take the online branch,
                // and every other value takes the default branch.
                switch (viewModel.SelectTaskRecord.format.ToLower())
                {
                    case "online":
                        //在线资源
                        GetContentInfoResp resourceInfo;
                        string msg;
                        // The resource is looked up by contentId. A false result leaves the reason
                        // in msg.
                        var ret = viewModel.GetResInfoById(viewModel.SelectTaskRecord.contentId, out resourceInfo, out msg);
                        if (ret)
                        {
                            // The dialog is owned by the window that holds this view and uses the
                            // Independent joint. Local files below use TaskMode instead.
                            PlayerFactory.GetResourceLoader(
                            resourceInfo,
                            AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter,
                            AddinService.Enum.Resource.ResourceShowType.Dialog,
                            resourceInfo).ShowAsDialog(Window.GetWindow(this), AddinService.Enum.ResourcePlayer.ResourceJoint.Independent, AddinService.Enum.ResourcePlayer.ResourceLevel.Normal);
                        }
                        else
                        {
                            // The failure reason is shown in a prompt box with a localized title.
                            MsgBoxService.ShowMsg(msg, MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Vertical);
                        }
                        break;
                    default:
                        //本地资源及普通资源：由文件自己的播放器打开，同037 FileExtConverter，不带子类型的文件是附件
                        var fileInfo = FlowFactory.ResourceInfoService().Convert(viewModel.SelectTaskRecord);
                        // The hot type is overwritten after conversion, so the loader always
                        // treats the file as an attachment, whatever Convert set.
                        fileInfo.TypeInfo.TypeHot = AddinService.Enum.Resource.HotType.FileAddthingsAttach;
                        // courseRecordId goes to the loader as the extra argument here, where the
                        // online branch passes the resource info again.
                        PlayerFactory.GetResourceLoader(
                            fileInfo,
                            AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter,
                            AddinService.Enum.Resource.ResourceShowType.Dialog,
                            viewModel.SelectTaskRecord.courseRecordId).ShowAsDialog(Window.GetWindow(this), AddinService.Enum.ResourcePlayer.ResourceJoint.TaskMode, AddinService.Enum.ResourcePlayer.ResourceLevel.Normal);
                        break;
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "点击查看推送的资源异常，异常信息：" + ex.Message, "点击查看推送的资源");
            }
        }

        /// <summary>
        /// 查看学生作答
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Answer_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // As for the pushed resource, only the first click of a double click is handled.
            if (e.ClickCount != 1)
            {
                return;
            }

            var viewModel = DataContext as PushInfoViewModel;
            if (viewModel == null)
            {
                return;
            }

            // The sender must be a Grid whose DataContext is the row's MessageReport. Any other
            // sender or row data is ignored.
            var element = sender as Grid;
            if (element == null)
            {
                return;
            }

            var stuReport = element.DataContext as MessageReport;
            if (stuReport == null)
            {
                return;
            }

            //SubmitStatus为1表示已提交，为0表示提交中或者未提交
            if (stuReport.SubmitStatus != "1")
            {
                return;
            }

            //数据列作为章节题作答时，数据列组中包含编辑框
            int editBoxUniqueId;
            // For example, a userAnswer of "42" parses as an integer, so it is taken as an edit
            // box id and not a file, and nothing opens.
            var isEditBox = int.TryParse(stuReport.userAnswer, out editBoxUniqueId);
            if (isEditBox)
            {
                return;
            }

            var extName = FileUtils.GetFileExtNonePoint(stuReport.userAnswer);
            // An answer with no file extension cannot be matched to a player, so it is ignored.
            if (string.IsNullOrEmpty(extName))
            {
                return;
            }

            //类型
            var type = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(extName);
            // The format type comes from the extension alone, through the resource type service.
            if (type == AddinService.Enum.Resource.FormatType.SdkFile)
            {
                //SDK习题作答
                var resoureList = viewModel.GetStudentAnswerList();
                //先传入作答信息，展示方式为SDK习题
                PlayerFactory.GetResourceLoader(stuReport,
                AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter,
                AddinService.Enum.Resource.ResourceShowType.Customized, resoureList).ShowAsDialog(Window.GetWindow(this), AddinService.Enum.ResourcePlayer.ResourceJoint.TaskMode, AddinService.Enum.ResourcePlayer.ResourceLevel.Customized);
                // Returning here keeps the general player below from opening a second dialog.
                return;
            }

            //资源播放器
            PlayerFactory.GetResourceLoader(stuReport,
                AddinService.Enum.ResourcePlayer.ResourceEnvironment.TeachCenter,
                AddinService.Enum.Resource.ResourceShowType.Customized).ShowAsDialog(Window.GetWindow(this), AddinService.Enum.ResourcePlayer.ResourceJoint.TaskMode, AddinService.Enum.ResourcePlayer.ResourceLevel.Customized);
        }

        /// <summary>
        /// 统计图项点击事件
        /// </summary>
        /// <param name="chartSelectedItemId">项目标识</param>
        /// <param name="chartItem">点击的项目</param>
        private void ChartItemClick(string chartSelectedItemId, AiChartItemData chartItem)
        {
            var viewModel = DataContext as PushInfoViewModel;
            if (viewModel == null)
            {
                return;
            }

            // Only the clicked item's id reaches the view model, which narrows the student list to
            // match it.
            viewModel.ResultStuInfoFilter(chartSelectedItemId);
        }
    }
}
