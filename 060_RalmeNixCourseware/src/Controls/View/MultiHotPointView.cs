using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.TeachCenter;
using AddinService.Model.BusinessModel;
using AddinService.Model.BusinessModel.HotPointFile;
using RalmeNix.Core;
using RalmeNix.Courseware.Service;
using static AddinService.Interface.CoreService;

namespace RalmeNix.Courseware.Controls.View
{
    /// <summary>
    /// 一处点中多个热点时的选择列表：选中一个即关闭窗口并打开它。
    /// </summary>
    public class MultiHotPointView : UserControl
    {
        private readonly ListBox _list = new ListBox { DisplayMemberPath = "Title" };

        public MultiHotPointView()
        {
            var close = new Button { Content = "×", HorizontalAlignment = HorizontalAlignment.Right };
            close.Click += (sender, args) => CloseWindow();
            DockPanel.SetDock(close, Dock.Top);
            var panel = new DockPanel();
            panel.Children.Add(close);
            panel.Children.Add(_list);
            Content = panel;
            _list.SelectionChanged += (sender, args) => Open(_list.SelectedItem as HotPointInfo);
        }

        /// <summary>
        /// 点中的热点
        /// </summary>
        public List<HotPointInfo> ListHitPoint
        {
            get { return _list.ItemsSource as List<HotPointInfo>; }
            set { _list.ItemsSource = value; }
        }

        /// <summary>
        /// 本页的图片热点
        /// </summary>
        public List<PictureInfo> RelaHotPoint { get; set; }

        /// <summary>
        /// 所在书页
        /// </summary>
        public BookPage CurrentPage { get; set; }

        private void Open(HotPointInfo hotPoint)
        {
            if (hotPoint == null) return;
            CloseWindow();
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Teacher)
            {
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>()
                    .LoadMedia(hotPoint, AddinService.Enum.Resource.ResourceShowType.DefaultOrMult, null, ResourceJoint.PresentationLayer, ResourceLevel.PrimaryLevel);
            }
            else
            {
                var window = CurrentPage == null ? null : Window.GetWindow(CurrentPage);
                if (window != null)
                    PlayerFactory.GetResourceLoader(hotPoint, ResourceEnvironment.Student)
                        .ShowAsDialog(window, ResourceJoint.PresentationLayer, ResourceLevel.PrimaryLevel, true);
            }
        }

        private void CloseWindow()
        {
            var window = Window.GetWindow(this);
            if (window != null) window.Close();
        }
    }
}
