/*
 * Shows a read-only mind map for a task result. When the data context changes and the bound result
 * is a type "4" task, the mind map URL from RatioControl's data is handed to the mind map service,
 * and the view it returns is placed in RatioControl's border. A start message is broadcast before
 * the request and a completion message when the callback runs. The last requested URL is kept so
 * that a repeated data context change does not load the same map again.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.MindMap.Service;
using AddinService.Message;
using AddinService.Model.Ratio;
using static AddinService.Interface.CoreService;

namespace RalmeNix.ResourcePush.Control
{
    /// <summary>
    /// MindMapSnapShotControl.xaml 的交互逻辑
    /// </summary>
    public partial class MindMapSnapShotControl
    {
        /// <summary>
        /// Last mind map URL sent to the service; because it starts empty, any non-empty first URL
        /// differs from it.
        /// </summary>
        private string _strOldUrl = "";
        #region 依赖属性

        public static readonly DependencyProperty ControlDataContentProperty =
            DependencyProperty.Register("ControlDataContent", typeof(TaskResultModel), typeof(MindMapSnapShotControl), new PropertyMetadata(null));

        public TaskResultModel ControlDataContent
        {
            get { return (TaskResultModel)GetValue(ControlDataContentProperty); }
            set { SetValue(ControlDataContentProperty, value); }
        }
        #endregion
        public MindMapSnapShotControl()
        {
            InitializeComponent();
        }

        private void BgBorder_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // DataContextChanged is handled, but the bound ControlDataContent is what gets read. A
            // null value returns here before the null check further down.
            TaskResultModel data = ControlDataContent;
            if (data == null || data.TaskType == null)
            {
                return;
            }

            if (!data.TaskType.Equals("4"))
            {
                return;
            }
            // With no data on RatioControl, the displayed map is removed rather than left over
            // from an earlier result.
            if (RatioControl.ControlDataContent == null)
            {
                RatioControl.BgBorder.Child = null;
                return;
            }
            var mindmapUrl = RatioControl.ControlDataContent.ZipmmUrl;
            if (string.IsNullOrEmpty(mindmapUrl) || RatioControl._strOldUrl.Equals(mindmapUrl))
            {
                return;
            }

            // The URL is recorded before the service lookup, so the same URL is skipped later even
            // when no service was found.
            RatioControl._strOldUrl = mindmapUrl;
            IMindMapService service = AddinService.Interface.CoreService.MindMapFactory.GetMindMapService();
            if (service != null)
            {
                RatioControl.SetSendMsg();
                service.GetMindMapReadOnlyView(mindmapUrl,
                    RatioControl.GetMindMapReadOnlyViewCallBack);
            }
            else
            {
                RatioControl.BgBorder.Child = null;
            }

        }


        private void GetMindMapReadOnlyViewCallBack(bool isSuccess, UserControl userControl, string arg3)
        {
            // The completion message is sent whether or not loading succeeded, matching the start
            // message from SetSendMsg; on failure the earlier child of BgBorder stays in place.
            RatioControl.SetReturnMsg();
            if (isSuccess)
            {

               
                BgBorder.Child = userControl;
            }
        }

        private void SetReturnMsg()
        {
            RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PushMsg.MSG_DownComplate);
        }

        private void SetSendMsg()
        {
            //系统消息通知系统界面显示一个进度条
            RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.PushMsg.MSG_StartDown);
        }


    }
}
