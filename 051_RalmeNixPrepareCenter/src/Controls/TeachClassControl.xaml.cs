/*
 * Shows one teaching class as a card laid out two per row inside a WrapPanel. On load it finds a
 * WrapPanel ancestor through the visual tree, hands the bound ClassInfo to the view model and sets
 * its own width to half the panel's width. It keeps that width in step through the panel's
 * SizeChanged event until unloading removes the handler. Opening the teach drop-down asks the view
 * model to search for teaching records.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.JsonModel.Teach.getAllClassList;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.PrepareCenter.Utils;
using RalmeNix.PrepareCenter.ViewModel.TeachTab;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.UIHelper;

namespace RalmeNix.PrepareCenter.Controls
{
    /// <summary>
    /// TeachClassControl.xaml 的交互逻辑
    /// </summary>
    public partial class TeachClassControl : UserControl
    {
        #region 成员变量
        /// <summary>
        /// Held from Loaded to Unloaded so the SizeChanged handler can be removed later. It stays
        /// null when no panel was found and is set back to null after unloading.
        /// </summary>
        private WrapPanel _parentWrapPanel;

        /// <summary>
        /// 视图模型
        /// </summary>
        private readonly TeachClassViewModel _viewMode = new TeachClassViewModel();

        /// <summary>
        /// 视图模型
        /// </summary>
        public TeachClassViewModel Vm 
        {
            get { return _viewMode; }
        }
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public TeachClassControl()
        {
            
            this.InitializeComponent();
            _viewMode.OwnWindowService = new GetOwnWindowService(this);
        }

        /// <summary>
        /// 当加载的时候，找到父容器（用于设置自动适配两列）
        /// </summary>
        private void TeachClassControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            //获取父容器
            _parentWrapPanel = VisualTreeUtils.GetParentObject<WrapPanel>(this, "");
            // Without a WrapPanel parent nothing is set up, and that includes handing the
            // ClassInfo to the view model.
            if (_parentWrapPanel == null)
            {
                return;
            }

            //左边班级信息额外处理
            var classInfo = this.DataContext as ClassInfo;
            if (classInfo != null)
            {
                _viewMode.ClassInfo = classInfo;
            }

            //设置自动适配两列（不一定要两列宽，要把WrapPanel的空白宽度改掉）
            _parentWrapPanel.SizeChanged -= WrapPanelOnSizeChanged;
            // Removing the handler before adding it keeps exactly one subscription when Loaded
            // fires more than once, for example after the control is re-added to the tree.
            _parentWrapPanel.SizeChanged += WrapPanelOnSizeChanged;
            var actualWidth = _parentWrapPanel.ActualWidth;
            if (!double.IsNaN(actualWidth))
            {
                // For example, a panel 800 wide gives each card a width of 400, so two cards fit
                // in a row.
                Width = actualWidth / 2;
            }
        }

        /// <summary>
        /// 当父窗口大小发上变化的时候，得知；
        /// </summary>
        private void WrapPanelOnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!double.IsNaN(e.NewSize.Width))
            {
                // The width follows every resize, so the two-per-row layout holds as the panel
                // grows or shrinks.
                Width = e.NewSize.Width / 2;
            }
        }

        /// <summary>
        /// 当被卸载的时候，去掉事件；
        /// </summary>
        private void TeachClassControl_OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_parentWrapPanel != null)
            {
                // Detaching here stops the panel from calling back into an unloaded card. The next
                // Loaded looks up the parent again.
                _parentWrapPanel.SizeChanged -= WrapPanelOnSizeChanged;
                _parentWrapPanel = null;
            }
        }

        /// <summary>
        /// 按钮“▼”点击事件
        /// </summary>
        private void BtnTeach_OnDropDownOpened(object sender, EventArgs e)
        {
            _viewMode.SearchForTeachRecord();
        }
    }
}
