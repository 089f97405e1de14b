/*
 * Floating tool view for random name picking: it creates its RandomNameViewModel, sets it as
 * DataContext and positions itself inside the parent Canvas. On Loaded it centres a 348×338 panel,
 * and AdjustViewPosition then either places the panel at the stored offset or, in full screen,
 * fills the canvas and sizes FullGrid from the draw count. The title-bar mouse handlers drag the
 * panel and update _canvasLeft and _canvasTop, the same offset AdjustViewPosition reuses when
 * leaving full screen. The settings buttons refresh one of two RandomNameSettingView popups from
 * view model state before opening it, and the IDesktopTool members pass collapse and show requests
 * on to the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.TeachCenter;
using RalmeNix.TeacherCenter.Converters;
using RalmeNix.TeacherCenter.ViewModel.ToolImpls;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    /// RandomNameView.xaml 的交互逻辑
    /// </summary>
    public partial class RandomNameView : UserControl, IDisposable,IDesktopTool
    {
        #region 字段

        /// <summary>
        /// 绑定的视图模型
        /// </summary>
        private readonly RandomNameViewModel _viewModel;
        /// <summary>
        /// Parent Canvas, found on the first Loaded; all position and drag math is measured against
        /// it.
        /// </summary>
        private Canvas _clientArea;

        /// <summary>
        /// 弹出面板默认宽
        /// </summary>
        private readonly int _clientW = 348;

        /// <summary>
        /// 弹出面板默认高
        /// </summary>
        private readonly int _clientH = 338;

        /// <summary>
        /// 弹出面板向客户端区域Canvas左侧边界的距离
        /// </summary>
        private double _canvasLeft;

        /// <summary>
        /// 弹出面板向客户端区域Canvas上方边界的距离
        /// </summary>
        private double _canvasTop;

        //拖动左侧时,记录鼠标按下时的位置
        private Point _basePoint;

        //拖动左侧时,记录鼠标移动到的位置
        private Point _movePoint;

        /// <summary>
        /// Set when a drag changed the position; on button-up it becomes e.Handled, so a drag is
        /// not also taken as a click on the title.
        /// </summary>
        private bool _moved;
        /// <summary>
        /// Set only by a left press on the title outside full screen; mouse moves are ignored
        /// without it.
        /// </summary>
        private bool _mouseDown;

        #endregion
        #region 构造函数

        public RandomNameView()
        {
            InitializeComponent();

            _viewModel = new RandomNameViewModel(this);
            //绑定视图模型
            DataContext = _viewModel;
        }

        #endregion

        #region 自定义方法

        /// <summary>
        /// 视图初始化加载处理,绑定视图模型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RandomNameView_Loaded(object sender, RoutedEventArgs e)
        {
            if (_clientArea == null)
            {
                // Looked up once; later Loaded events reuse the cached canvas.
                _clientArea = VisualTreeUtils.GetParentObject<Canvas>(this, "");
            }
            _viewModel.Init();
            // Centres the panel, e.g. a canvas 1000 wide gives (1000 - 348) / 2 = 326.
            _canvasLeft = (_clientArea.ActualWidth - _clientW)/2;
            _canvasTop = (_clientArea.ActualHeight - _clientH)/2;
            AdjustViewPosition();
        }

        /// <summary>
        /// 按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void BtnSettings_Click(object sender, RoutedEventArgs args)
        {
            if (sender.Equals(BtnSettings1))
            {
                // DoOperator(true) runs before the popup reads RandomNumbs, IsWholeClassRandom and
                // IsVoiceOn, so Init sees the values as they stand after that call.
                _viewModel.DoOperator(true);
                rnsv1.Init(_viewModel.RandomNumbs,_viewModel.IsWholeClassRandom,_viewModel.IsVoiceOn);
                PopSetting1.IsOpen = true;
            }
            else if (sender.Equals(BtnSettings2))
            {
                _viewModel.DoOperator(true);
                rnsv2.Init(_viewModel.RandomNumbs, _viewModel.IsWholeClassRandom,_viewModel.IsVoiceOn);
                PopSetting2.IsOpen = true;
            }
        }

        /// <summary>
        /// 调整视图位置
        /// </summary>
        public void AdjustViewPosition()
        {
            // In windowed mode the fixed size and the stored offset are restored, so a dragged
            // position survives a round trip through full screen.
            if (!_viewModel.IsFullScreen)
            {
                Height = _clientH;
                Width = _clientW;
                Canvas.SetTop(this, _canvasTop);
                Canvas.SetLeft(this, _canvasLeft);
            }
            else
            {
                //全屏模式下，根据随机数量的大小调行队列的宽
                Canvas.SetTop(this, 0);
                Canvas.SetLeft(this, 0);
                Height = _clientArea.ActualHeight;
                Width = _clientArea.ActualWidth;

                // A count of 1 gives 600. Otherwise the width is (image size + 94) × columns + 10,
                // with columns equal to the count for 2–4, 3 for 5–9, 4 for 10–16, 5 for 17–20 and
                // 6 for 21–30; an image size of 100 with 3 columns would give 592. Counts outside
                // 1–30 leave FullGrid.Width unchanged.
                if (_viewModel.RandomNumbs == 1)
                {
                    FullGrid.Width = 600;
                }
                else if (_viewModel.RandomNumbs == 2)
                {
                    FullGrid.Width = (EnumUtils.GetNumberByEnum(UserImageSourceConverter.ImageSize.FullImgSz2T3) + 2*42 + 10) * 2 + 10;  //图像大小 + 名字布局的宽度
                }
                else if (_viewModel.RandomNumbs == 3)
                {
                    FullGrid.Width = (EnumUtils.GetNumberByEnum(UserImageSourceConverter.ImageSize.FullImgSz2T3) + 2*42 + 10) * 3 + 10;
                }
                else if (_viewModel.RandomNumbs == 4)
                {
                    FullGrid.Width = (EnumUtils.GetNumberByEnum(UserImageSourceConverter.ImageSize.FullImgSz2T3) + 2*42 + 10) * 4 + 10;
                }
                else if (_viewModel.RandomNumbs >= 5 && _viewModel.RandomNumbs <= 9)
                {
                    FullGrid.Width = (EnumUtils.GetNumberByEnum(UserImageSourceConverter.ImageSize.NorImgSz) + 2*42 + 10) * 3 + 10;
                }
                else if (_viewModel.RandomNumbs >= 10 && _viewModel.RandomNumbs <= 16)
                {
                    FullGrid.Width = (EnumUtils.GetNumberByEnum(UserImageSourceConverter.ImageSize.FullImgSzMax) + 2*42 + 10) * 4 + 10;
                }
                else if (_viewModel.RandomNumbs >= 17 && _viewModel.RandomNumbs <= 20)
                {
                    FullGrid.Width = (EnumUtils.GetNumberByEnum(UserImageSourceConverter.ImageSize.FullImgSzMax) + 2*42 + 10) * 5 + 10;
                }
                else if (_viewModel.RandomNumbs >= 21 && _viewModel.RandomNumbs <= 30)
                {
                    FullGrid.Width = (EnumUtils.GetNumberByEnum(UserImageSourceConverter.ImageSize.FullImgSzMax) + 2*42 + 10) * 6 + 10;
                }
            }
        }

        /// <summary>
        /// Public entry for the view model's operation, passing false, whereas the settings buttons
        /// pass true.
        /// </summary>
        public void DoOperator()
        {
            _viewModel.DoOperator(false);
        }

        public void Dispose()
        {
            _viewModel.Dispose();
        }

        /// <summary>
        /// 拖动标题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridTitle_OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_viewModel.IsFullScreen)
            {
                return;
            }
            // Both points start at the press position; each move then adds only the offset since
            // the previous event.
            _basePoint = e.GetPosition(_clientArea);
            _movePoint = e.GetPosition(_clientArea);
            _mouseDown = true;
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridTitle_OnPreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_viewModel.IsFullScreen)
            {
                return;
            }
            // Ignores moves that do not change the position, that have no recorded press, or that
            // happen after the left button was released outside this handler.
            if (e.GetPosition(_clientArea) == _movePoint || !_mouseDown || e.MouseDevice.LeftButton != System.Windows.Input.MouseButtonState.Pressed)
            {
                return;
            }
            // Capturing the mouse keeps move events arriving when the cursor leaves the title
            // during a fast drag.
            bdTitle.CaptureMouse();
            _movePoint = e.GetPosition(_clientArea);
            // Horizontally the offset is shifted by the delta and clamped to [0, canvas width −
            // title width]; e.g. a left of 50 moved by −80 becomes −30 and is clamped to 0. An
            // offset already past the right bound is reset to 0.
            if (_canvasLeft <= _clientArea.Width - bdTitle.ActualWidth)
            {
                if (Math.Abs(_movePoint.X - _basePoint.X) > 0)
                {
                    _moved = true;
                }
                _canvasLeft += _movePoint.X - _basePoint.X;
                if (_canvasLeft < 0)
                {
                    _canvasLeft = 0;
                }
                if (_canvasLeft > _clientArea.Width - bdTitle.ActualWidth)
                {
                    _canvasLeft = _clientArea.Width - bdTitle.ActualWidth;
                }
                Canvas.SetLeft(this, _canvasLeft);
            }
            else
            {
                _canvasLeft = 0;
                Canvas.SetLeft(this, _canvasLeft);
            }
            // Vertically the same clamp applies, to [0, canvas height − title height]; a negative
            // top is reset to 0.
            if (_canvasTop >= 0)
            {
                if (Math.Abs(_movePoint.Y - _basePoint.Y) > 0)
                {
                    _moved = true;
                }
                _canvasTop += _movePoint.Y - _basePoint.Y;
                if (_canvasTop < 0)
                {
                    _canvasTop = 0;
                }
                if (_canvasTop > _clientArea.Height - bdTitle.ActualHeight)
                {
                    _canvasTop = _clientArea.Height - bdTitle.ActualHeight;
                }
                Canvas.SetTop(this, _canvasTop);
            }
            else
            {
                _canvasTop = 0;
                Canvas.SetTop(this, _canvasTop);
            }
            // Re-basing on the current point makes the next move's delta incremental rather than
            // measured from the original press.
            _basePoint = e.GetPosition(_clientArea);
            _movePoint = e.GetPosition(_clientArea);
        }

        /// <summary>
        /// 左键松开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridTitle_OnPreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_viewModel.IsFullScreen)
            {
                return;
            }
            // Releasing capture and clearing both flags ends the drag; Handled is true only if the
            // panel actually moved.
            bdTitle.ReleaseMouseCapture();
            e.Handled = _moved;
            _moved = false;
            _mouseDown = false;
        }
        #endregion
        #region IDesktopTool 成员

        /// <summary>
        /// A collapsed view, a missing view model and a null request are all ignored; false closes
        /// the tool, and true leaves it visible but runs FullScreenCommand when it is in full
        /// screen.
        /// </summary>
        public void Collapse(bool? bVisable)
        {
            if (this.Visibility == Visibility.Collapsed)
            {
                return;
            }
            if (_viewModel == null)
            {
                return;
            }
            if (bVisable==null)
            {
                return;
            }
            if (!bVisable.Value)
            {
                _viewModel.CloseCommand.Execute(null);
                return;
            }
            if (_viewModel.IsFullScreen)
            {
                _viewModel.FullScreenCommand.Execute(null);
            }
        }

        /// <summary>
        /// The param argument is unused; showing works only through the view model's Visibility.
        /// </summary>
        public void ShowAndActive(object param)
        {
            if (_viewModel!=null)
            {
                _viewModel.Visibility = Visibility.Visible;
            }
        }

        #endregion
    }
}
