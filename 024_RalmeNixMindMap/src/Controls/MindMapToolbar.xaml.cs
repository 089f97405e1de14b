/*
 * A floating mind-map toolbar that the host wires up through public Action fields. The zoom
 * commands step the ScaleValue dependency property between 0.5 and 2, and the slider handler
 * reports the scale through ZoomChanged; expand-all, collapse-all and reset-to-100% forward
 * straight to their Action. BdBord acts as a drag handle that moves the toolbar by rewriting its
 * Margin inside a parent Grid, and a click without a drag toggles TbExpaned. Dispose drops every
 * host callback and two tooltips.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.MindMap.Controls
{
    /// <summary>
    ///MindMapToolbar.xaml 的交互逻辑
    /// </summary>
    public partial class MindMapToolbar : UserControl, System.ComponentModel.INotifyPropertyChanged, IDisposable
    {
        # region 属性

        public MindMapToolbarStyle ToolbarStyle
        {
            get { return (MindMapToolbarStyle)GetValue(ToolbarStyleProperty); }
            set { SetValue(ToolbarStyleProperty, value); }
        }

        public double ScaleValue
        {
            get { return (double)GetValue(ScaleValueProperty); }
            set { SetValue(ScaleValueProperty, value); }
        }

        /// <summary>
        /// Starts at 1.0, the unscaled size. The zoom commands keep it within 0.5 to 2, but a
        /// direct set or a binding is not clamped.
        /// </summary>
        public static readonly DependencyProperty ScaleValueProperty =
            DependencyProperty.Register("ScaleValue", typeof(double), typeof(MindMapToolbar),
                new PropertyMetadata(1.0));

        /// <summary>
        /// Defaults to Small; the change callback registered here has an empty body.
        /// </summary>
        public static DependencyProperty ToolbarStyleProperty = DependencyProperty.Register("ToolbarStyle",
            typeof(MindMapToolbarStyle), typeof(MindMapToolbar),
            new PropertyMetadata(MindMapToolbarStyle.Small, OnToolbarStyleChanged));

        #endregion

        /// <summary>
        /// Height in pixels reserved for the toolbar, used by TbExpaned_OnUnchecked to keep the
        /// toolbar's top edge inside the parent grid.
        /// </summary>
        private const int ToolBarHeight = 440;   //工具栏高度
        private const double MaxScal = 2;   //最大缩放值
        private const double MinScal = 0.5;   //最小缩放值
        private const double ZoomRatio = 0.075;   //缩放比例（15/2/100）

        public MindMapToolbar()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Set once a press on BdBord has actually moved the toolbar, so the button-up handler can
        /// tell a drag from a click.
        /// </summary>
        private bool _bMoved = false;

        /// <summary>
        /// 放大
        /// </summary>
        private bool _zoomInCanExecute;
        /// <summary>
        /// Each CanExecute setter raises PropertyChanged on every assignment, even when the value
        /// is unchanged, so bound elements always refresh.
        /// </summary>
        public bool ZoomInCanExecute
        {
            get
            {
                return _zoomInCanExecute;
            }
            set
            {
                _zoomInCanExecute = value;
                OnPropertyChanged("ZoomInCanExecute");
            }
        }

        /// <summary>
        /// 原始100%
        /// </summary>
        private bool _zoomNormalCanExecute;
        public bool ZoomNormalCanExecute
        {
            get
            {
                return _zoomNormalCanExecute;
            }
            set
            {
                _zoomNormalCanExecute = value;
                OnPropertyChanged("ZoomNormalCanExecute");
            }
        }

        /// <summary>
        /// 缩小
        /// </summary>
        private bool _zoomOutCanExecute;
        public bool ZoomOutCanExecute
        {
            get
            {
                return _zoomOutCanExecute;
            }
            set
            {
                _zoomOutCanExecute = value;
                OnPropertyChanged("ZoomOutCanExecute");
            }
        }

        /// <summary>
        /// 折叠所有
        /// </summary>
        private bool _collapsedAllCanExecute;
        public bool CollapsedAllCanExecute
        {
            get
            {
                return _collapsedAllCanExecute;
            }
            set
            {
                _collapsedAllCanExecute = value;
                OnPropertyChanged("CollapsedAllCanExecute");
            }
        }

        /// <summary>
        /// 展开所有
        /// </summary>
        private bool _expanderAllCanExecute;
        public bool ExpanderAllCanExecute
        {
            get
            {
                return _expanderAllCanExecute;
            }
            set
            {
                _expanderAllCanExecute = value;
                OnPropertyChanged("ExpanderAllCanExecute");
            }
        }

        /// <summary>
        /// 放大大事件
        /// </summary>
        public Action<double> ZoomInExecuted;

        /// <summary>
        /// 恢复原始大小100%执行事件
        /// </summary>
        public Action ZoomNormalExecuted;

        /// <summary>
        /// 缩小执行事件
        /// </summary>
        public Action<double> ZoomOutExecuted;

        /// <summary>
        /// 放大和缩小执行事件
        /// </summary>
        public Action<double> ZoomChanged;

        /// <summary>
        /// 折叠所有执行事件
        /// </summary>
        public Action CollapsedAllExecuted;

        /// <summary>
        /// 展开所有执行事件
        /// </summary>
        public Action ExpanderAllExecuted;

        private ICommand _zoomInCommand;
        /// <summary>
        /// Each command is created on first read and cached in its backing field, so every binding
        /// gets the same instance.
        /// </summary>
        public ICommand ZoomInCommand
        {
            get
            {
                return _zoomInCommand ??
                       (_zoomInCommand = new RelayCommand(ZoomInCommand_Execute));
            }
        }

        private ICommand _zoomOutCommand;
        public ICommand ZoomOutCommand
        {
            get
            {
                return _zoomOutCommand ??
                       (_zoomOutCommand = new RelayCommand(ZoomOutCommand_Execute));
            }
        }

        private ICommand _zoomNormalCommand;
        public ICommand ZoomNormalCommand
        {
            get
            {
                return _zoomNormalCommand ?? (_zoomNormalCommand = new RelayCommand(ZoomNormalCommand_Execute));
            }
        }

        private ICommand _expanderAllCommand;
        public ICommand ExpanderAllCommand
        {
            get
            {
                return _expanderAllCommand ?? (_expanderAllCommand = new RelayCommand(ExpanderAllCommand_Execute));
            }
        }

        private ICommand _collapsedAllCommand;
        public ICommand CollapsedAllCommand
        {
            get
            {
                return _collapsedAllCommand ?? (_collapsedAllCommand = new RelayCommand(CollapsedAllCommand_Execute));
            }
        }


        /// <summary>
        /// Does nothing unless a ZoomInExecuted handler is attached; otherwise it adds ZoomRatio
        /// and clamps at MaxScal. From 1.0, thirteen steps reach 1.975, and the next step gives
        /// 2.05, which is stored as 2. The host sees the change only through ScaleValue, not
        /// through ZoomInExecuted.
        /// </summary>
        private void ZoomInCommand_Execute()
        {
            if (ZoomInExecuted == null)
                return;

            double scaleTo = ScaleValue + ZoomRatio;

            //最大2
            if (scaleTo >= MaxScal)
                scaleTo = MaxScal;
            ScaleValue = scaleTo;
        }

        /// <summary>
        /// Mirrors zoom in but is gated on ZoomOutExecuted: it subtracts ZoomRatio and floors at
        /// MinScal, so 0.55 becomes 0.475 and is stored as 0.5.
        /// </summary>
        private void ZoomOutCommand_Execute()
        {
            if (ZoomOutExecuted == null)
                return;

            double scaleTo = ScaleValue - ZoomRatio;

            //最小0.5
            if (scaleTo <= MinScal)
                scaleTo = MinScal;
            ScaleValue = scaleTo;
        }

        /// <summary>
        /// Resetting to 100% is left entirely to the host; ScaleValue is not touched here.
        /// </summary>
        private void ZoomNormalCommand_Execute()
        {
            if (ZoomNormalExecuted != null)
                ZoomNormalExecuted();
        }

        private void ExpanderAllCommand_Execute()
        {
            if (ExpanderAllExecuted != null)
                ExpanderAllExecuted();
        }

        private void CollapsedAllCommand_Execute()
        {
            if (CollapsedAllExecuted != null)
                CollapsedAllExecuted();
        }

        private static void OnToolbarStyleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        #region 属性改变事件

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性改变事件
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        # endregion

        /// <summary>
        /// Forwards the current ScaleValue rather than e.NewValue, so the host receives the
        /// dependency property's value at the moment the slider changes.
        /// </summary>
        private void ScaleSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (ZoomChanged != null)
                ZoomChanged(ScaleValue);
        }

        /// <summary>
        /// Dragging requires the toolbar's direct parent to be a Grid, because positions are
        /// measured in it and the move is expressed as Margin; with any other parent the press is
        /// ignored. Capturing the mouse keeps move and up events arriving after the pointer leaves
        /// BdBord.
        /// </summary>
        private void BdBord_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var panel = Parent as Grid;
            if (panel == null)
            {
                return;
            }
            _position = e.GetPosition(panel);
            _bMoved = false;
            _dragging = true;
            Mouse.Capture(BdBord);
        }

        private void BdBord_OnMouseMove(object sender, MouseEventArgs e)
        {
            if (_dragging && e.LeftButton == MouseButtonState.Pressed)
            {
                var panel = Parent as Grid;
                if (panel == null)
                {
                    return;
                }
                Point position = e.GetPosition(panel);
                // The toolbar moves only after the pointer has travelled at least 10 pixels on
                // either axis from the last applied point, so small movements accumulate until
                // they cross the threshold. Example: with Margin.Left 100 and pointer X going from
                // 50 to 65, newLeft is 115; in an 800-wide grid with a 60-wide toolbar, 800 − 60 −
                // 115 = 625 > 0, so the move is applied.
                if (Math.Abs(position.X - _position.X) >= 10 || Math.Abs(position.Y - _position.Y) >= 10)
                {
                    double newLeft = Margin.Left + position.X - _position.X;
                    // Bottom grows as the pointer moves up because screen Y increases downward,
                    // which is why this subtraction is reversed.
                    double newBottom = Margin.Bottom + _position.Y - position.Y;
                    // Each axis is checked and applied separately, so a move that would leave the
                    // grid on one axis still moves along the other. Top and right margins are
                    // forced to 0.
                    if (panel.ActualWidth - ActualWidth - newLeft > 0 && newLeft > 0)                    
                        Margin = new Thickness(newLeft, 0, 0, Margin.Bottom);                    
                    if (panel.ActualHeight - ActualHeight - newBottom > 0 && newBottom > 0)
                        Margin = new Thickness(Margin.Left, 0, 0, newBottom);
                    // This flag is set even if both axes were rejected, which still suppresses the
                    // toggle on release.
                    _bMoved = true;
                    _position = position;
                }
            }
            else
            {
                // A move outside a drag, or without the left button pressed, ends the drag and
                // releases the capture.
                _dragging = false;
                BdBord.ReleaseMouseCapture();
            }
        }
        private void BdBord_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_dragging)
            {
                _dragging = false;
                BdBord.ReleaseMouseCapture();
            }
            // A press that never moved counts as a click and flips TbExpaned; a null IsChecked
            // stays null, because ! on bool? keeps null.
            if (!_bMoved)
            {
                TbExpaned.IsChecked = !TbExpaned.IsChecked;
            }
        }
        private Point _position;
        private bool _dragging;        

        /// <summary>
        /// Clears every host callback so the toolbar no longer holds the host's delegates, and
        /// clears the two buttons' tooltips.
        /// </summary>
        public void Dispose()
        {
            ZoomInExecuted = null;
            ZoomNormalExecuted = null;
            ZoomOutExecuted = null;
            ZoomChanged = null;
            CollapsedAllExecuted = null;
            ExpanderAllExecuted = null;
            BtnCollapsedAll.ToolTip = null;
            BtnExpanderAll.ToolTip = null;
        }

        private void TbExpaned_OnUnchecked(object sender, RoutedEventArgs e)
        {
            var grid = Parent as Grid;
            if (grid == null)
                return;
            // If fewer than ToolBarHeight pixels lie between the grid's top and the toolbar's
            // bottom edge, the bottom margin is reset to leave exactly that height. For a grid 600
            // high with bottom 300, 300 ≤ 440, so bottom becomes 160; a grid shorter than 440
            // gives a negative bottom.
            if (grid.ActualHeight - Margin.Bottom <= ToolBarHeight)
            {
                double left = this.Margin.Left, bottom = grid.ActualHeight - ToolBarHeight;
                this.Margin = new Thickness(left, 0, 0, bottom);
            }
        }
    }
}
