/*
 * Runs a floating hands-up panel placed on a parent Canvas. It opens through Show or a messenger
 * open message and activates its view model, then shrinks into a 68×68 draggable ball, or closes,
 * through storyboard animations. In answer model, Show first checks the base-station connection
 * and broadcasts that an answer layer opened; when another answer layer opens, or a successful
 * connection callback arrives, this one closes. Collapse animations run from the top-left at owner
 * size down to the stored mini position, and unchecking CkbExpand runs the reverse. Dragging the
 * ball moves it within the owner area, and the spot where it is released becomes the next collapse
 * target.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.TeacherCenter.Helper;
using RalmeNix.TeacherCenter.ViewModel.ToolImpls;
using MelroRex.LaunchUtils;
using Messanger = RalmeNix.LaunchMVVM.Utils.Messanger;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using AddinService.Interface.TeachCenter;
using RalmeNix.BusinessLaunchCommon;
using AddinService.Interface.Resource.Other;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    /// HandsUpView.xaml 的交互逻辑
    /// </summary>
    public partial class HandsUpView : IDesktopTool, IAnswerView
    {
        /// <summary>
        /// Registered with no metadata, so both sizes are 0 until set; they give the expanded size
        /// and the bounds used for placement and dragging.
        /// </summary>
        private static readonly DependencyProperty OwnerWidthProperty = DependencyProperty.Register("OwnerWidth", typeof(double), typeof(HandsUpView));

        private static readonly DependencyProperty OwnerHeightProperty = DependencyProperty.Register("OwnerHeight", typeof(double), typeof(HandsUpView));

        /// <summary>
        /// 画布
        /// </summary>
        private Canvas _clientArea;
        private readonly HandsUpViewModel _vm;
        /// <summary>
        /// The last expand and collapse storyboards are kept so they can be paused before a new one
        /// starts and removed once a collapse completes.
        /// </summary>
        private Storyboard _sbExpand;

        private Storyboard _sbCollapse;

        /// <summary>
        /// Position of the minimized ball on the canvas, set on load and after each drag and used
        /// as the collapse target; when null, the target falls back to 460 left of and 76 above the
        /// owner's bottom-right corner.
        /// </summary>
        private Point? _ptMini;

        /// <summary>
        /// 移动小球的基准点
        /// </summary>
        private Point _basePoint;/// <summary>
        /// 移动小球的位置点
        /// </summary>
        private Point _movePoint;

        ///<summary>
        /// 小球是否移动了
        ///</summary>
        private bool _moved;

        /// <summary>
        /// Working position: the drag handlers move it, and the collapse handlers apply it as the
        /// final Left and Top.
        /// </summary>
        private double _canvasLeft;

        private double _canvasTop;

        //是否鼠标按下
        private bool _mouseDown;

        public HandsUpView()
        {
            InitializeComponent();
            //xmpp监听
            _vm = new HandsUpViewModel();
            DataContext = _vm;
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // The open and close handlers go through DispatcherUtils.Invoke before they touch the
            // view.
            messanger.Register(ResourcePlayerMsg.MSG_HANDSUP_CLOSE, CloseByXmpp, this);
            messanger.Register<string>(ResourcePlayerMsg.MSG_HANDSUP_OPEN, OpenByXmpp, this);
            // Answer-layer and device-connection messages are subscribed only in answer model;
            // Dispose unregisters all four keys either way.
            if (TeacherCenterBootstrapper.TeacherContext.IsAnweModel)
            {
                messanger.Register<object>(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, AnswerViewOpened, this);
                messanger.Register<AnswerDeviceMessager>("AnswerDeviceConnMsg", AnswerDeviceConnectionCallback, this);
            }
        }

        public double OwnerWidth
        {
            get { return (double)GetValue(OwnerWidthProperty); }
            set { SetValue(OwnerWidthProperty, value); }
        }

        public double OwnerHeight
        {
            get { return (double)GetValue(OwnerHeightProperty); }
            set { SetValue(OwnerHeightProperty, value); }
        }

        /// <summary>
        /// 注销
        /// </summary>
        public void Dispose()
        {
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(ResourcePlayerMsg.MSG_HANDSUP_CLOSE, this);
            messanger.UnRegister(ResourcePlayerMsg.MSG_HANDSUP_OPEN, this);
            messanger.UnRegister(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, this);
            messanger.UnRegister("AnswerDeviceConnMsg", this);
            if (_vm != null)
            {
                _vm.Dispose();
            }
        }

        /// <summary>
        /// Minimizes only when the view is visible, not already minimized (CkbExpand checked) and
        /// bVisable has a value; false minimizes just as true does.
        /// </summary>
        public void Collapse(bool? bVisable)
        {
            if (Visibility == Visibility.Collapsed)
            {
                return;
            }

            if (CkbExpand.IsChecked.HasValue)
            {
                if (CkbExpand.IsChecked.Value)
                {
                    return;
                }
            }

            if (!bVisable.HasValue)
            {
                return;
            }

            BtnMinimize_OnClick(BtnMinimize, null);
        }

        public void ShowAndActive(object param)
        {
            Show();
        }

        public object GetCurrentView()
        {
            return this;
        }

        /// <summary>
        /// Outside answer model the view model is activated directly. In answer model a missing
        /// base-station connection shows a prompt and stops; otherwise the other answer views are
        /// told this one opened, and then it activates.
        /// </summary>
        public void Show(string reserve = null)
        {
            if (!TeacherCenterBootstrapper.TeacherContext.IsAnweModel)
            {
                if (_vm != null)
                {
                    _vm.Active(reserve);
                }
                return;
            }
            //检测连接
            var service = BusinessFactory.GetInstance().GetAnswerDeviceService();
            var bIsConnect = service.IsConnection();
            if (!bIsConnect)
            {
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg("未检测到基站，请确认设备连接是否正常", LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, default(ShowModes));
                return;
            }
            if (_vm != null)
            {
                var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                // This view is sent as the payload, so AnswerViewOpened can tell its own broadcast
                // from another view's and close only for the latter.
                messanger.NotifyColleagues(TeachLayerMsg.MSG_ANSWERLAYER_OPENED, GetCurrentView());
                _vm.Active(reserve);
            }
        }

        private void CloseByXmpp()
        {
            DispatcherUtils.Invoke(() =>
            {
                // Jumps straight to the closed state with no animation; the null sender keeps
                // SbCollapseOnCompleted_Close from sending EndHandsUp.
                _canvasLeft = _ptMini.HasValue ? _ptMini.Value.X : (OwnerWidth - 460);
                _canvasTop = _ptMini.HasValue ? _ptMini.Value.Y : (OwnerHeight - 76);
                SbCollapseOnCompleted_Close(null, null);
            });
        }

        private void OpenByXmpp(string reserve)
        {
            DispatcherUtils.Invoke(() => Show(reserve));
        }

        private void AnswerViewOpened(object o)
        {
            if (!Equals(o, GetCurrentView()))
            {
                DispatcherUtils.Invoke(() => ShowCollapseStoryBoard(true));
            }
        }


        #region 回调

        /// <summary>
        /// 基站连接成功回调 广播xmpp消息后回调消息
        /// </summary>
        /// <param name="o"></param>
        private void AnswerDeviceConnectionCallback(AnswerDeviceMessager o)
        {
            bool bHide = false;
            // Visibility is read through the dispatcher and the result is checked afterwards; a
            // collapsed view ignores the callback.
            DispatcherUtils.Invoke(() => bHide = Visibility == Visibility.Collapsed);
            //忽略隐藏时 基站检测成功回调
            if (bHide)
            {
                return;
            }
            //基站检测成功
            if (Equals(o.cbMsg, "2"))
            {
                // A cbMsg of "2" closes this view: null never equals the current view, so
                // AnswerViewOpened runs the close animation.
                AnswerViewOpened(null);
            }
        }
        #endregion



        private void HandsUpView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_clientArea == null)
            {
                // The nearest parent Canvas supplies the coordinate space for drag positions.
                _clientArea = VisualTreeUtils.GetParentObject<Canvas>(this, "");
            }

            // Places the ball 460 left of the owner's right edge and 76 above its bottom; an owner
            // of 1920×1080 gives Left 1460 and Top 1004, which is also stored as the mini
            // position.
            _canvasLeft = OwnerWidth - 460;
            _canvasTop = OwnerHeight - 76;

            _ptMini = new Point(_canvasLeft, _canvasTop);

            Canvas.SetLeft(this, _canvasLeft);
            Canvas.SetTop(this, _canvasTop);
        }


        private void ShowCollapseStoryBoard(bool bClose)
        {
            //隐藏前终止基站模式 包括测量和倒计时
            if (bClose)
            {
                // Closing first stops continuous measurement on the answer device; a null service
                // is skipped.
                var service = BusinessFactory.GetInstance().GetAnswerDeviceService();
                service?.StopAction(CommandType.ContinuousMeasurement, false);//暂停
            }
            Duration animateDuration = new Duration(new TimeSpan(0, 0, 0, 0, TeachToolbarHelper.AnimateMillisecond));//动画持续时间
            // Pause acts on the previous collapse because storyboards are begun as controllable
            // (the third Begin argument is true).
            if (_sbCollapse != null)
            {
                _sbCollapse.Pause(this);
            }

            // Each collapse builds a fresh storyboard that runs from the expanded state, with Left
            // and Top from 0 and size from the owner size, to the 68×68 ball at the mini position,
            // so it assumes the panel starts expanded at the top-left.
            _sbCollapse = new Storyboard();

            _canvasLeft = _ptMini.HasValue ? _ptMini.Value.X : (OwnerWidth - 460);
            _canvasTop = _ptMini.HasValue ? _ptMini.Value.Y : (OwnerHeight - 76);

            //设置关键帧
            DoubleAnimation daMiniX = new DoubleAnimation()
            {
                From = 0d,//动画开始的位置
                To = _canvasLeft,//动画结束位置
                Duration = animateDuration,
            };
            Storyboard.SetTarget(daMiniX, this);
            Storyboard.SetTargetProperty(daMiniX, new PropertyPath(Canvas.LeftProperty));
            _sbCollapse.Children.Add(daMiniX);

            DoubleAnimation daMiniY = new DoubleAnimation()
            {
                From = 0d,//动画开始的位置
                To = _canvasTop,//动画结束位置
                Duration = animateDuration,
            };
            Storyboard.SetTarget(daMiniY, this);
            Storyboard.SetTargetProperty(daMiniY, new PropertyPath(Canvas.TopProperty));
            _sbCollapse.Children.Add(daMiniY);

            DoubleAnimation daMiniWidth = new DoubleAnimation()
            {
                From = OwnerWidth,
                To = 68,
                Duration = animateDuration
            };
            Storyboard.SetTarget(daMiniWidth, this);
            Storyboard.SetTargetProperty(daMiniWidth, new PropertyPath(WidthProperty));
            _sbCollapse.Children.Add(daMiniWidth);

            DoubleAnimation daMiniHeight = new DoubleAnimation()
            {
                From = OwnerHeight,
                To = 68,
                Duration = animateDuration
            };
            Storyboard.SetTarget(daMiniHeight, this);
            Storyboard.SetTargetProperty(daMiniHeight, new PropertyPath(HeightProperty));
            _sbCollapse.Children.Add(daMiniHeight);

            _sbCollapse.Completed -= SbCollapseOnCompleted_Mini;
            _sbCollapse.Completed -= SbCollapseOnCompleted_Close;
            // Only one completion handler is attached: minimize fixes the final layout, while
            // close also collapses the view model and may end the hands-up.
            if (bClose)
            {
                _sbCollapse.Completed += SbCollapseOnCompleted_Close;
            }
            else
            {
                _sbCollapse.Completed += SbCollapseOnCompleted_Mini;
            }
            //开始折叠动画效果
            _sbCollapse.Begin(this, HandoffBehavior.SnapshotAndReplace, true);
        }

        private void BtnMinimize_OnClick(object sender, RoutedEventArgs e)
        {
            ShowCollapseStoryBoard(false);
        }

        private void SbCollapseOnCompleted_Mini(object sender, EventArgs e)
        {
            if (_sbExpand != null)
            {
                _sbExpand.Remove(this);
            }
            //这个地方很 很重要，在做动画管理的时候一定要记得从动画队列中
            //移除前一个动画,不然clock------is controlled by an active aid......的错误就是这么出来的
            //处理完成之后再基本值
            if (_sbCollapse != null)
            {
                _sbCollapse.Completed -= SbCollapseOnCompleted_Mini;
                _sbCollapse.Remove(this);
            }

            //定义处理完成之后 基本元素的属性值
            Canvas.SetLeft(this, _canvasLeft);
            Canvas.SetTop(this, _canvasTop);
            // Base values match the animation end values, so nothing jumps once the storyboards
            // are removed; checking CkbExpand marks the minimized state that Collapse tests.
            Height = 68;
            Width = 68;
            CkbExpand.IsChecked = true;
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            ShowCollapseStoryBoard(true);
        }

        private void SbCollapseOnCompleted_Close(object sender, EventArgs e)
        {
            if (_sbExpand != null)
            {
                _sbExpand.Remove(this);
            }
            //这个地方很 很重要，在做动画管理的时候一定要记得从动画队列中
            //移除前一个动画,不然clock------is controlled by an active aid......的错误就是这么出来的
            //处理完成之后再基本值
            if (_sbCollapse != null)
            {
                _sbCollapse.Completed -= SbCollapseOnCompleted_Close;
                _sbCollapse.Remove(this);
            }

            //定义处理完成之后 基本元素的属性值
            Canvas.SetLeft(this, _canvasLeft);
            Canvas.SetTop(this, _canvasTop);
            Height = 68;
            Width = 68;
            CkbExpand.IsChecked = true;
            if (_vm != null)
            {
                // Hiding goes through the view model's IsVisable rather than through this element.
                _vm.IsVisable = Visibility.Collapsed;
            }
            // Only animation completion passes a non-null sender, so EndHandsUp is sent for closes
            // by the user or by another answer layer, but not for CloseByXmpp.
            if (sender != null)
            {
                BusinessFactory.GetInstance().GeTeachControlMessageService().EndHandsUp();
            }
        }

        private void CkbExpand_OnUnchecked(object sender, RoutedEventArgs e)
        {
            Duration animateDuration = new Duration(new TimeSpan(0, 0, 0, 0, TeachToolbarHelper.AnimateMillisecond));//动画持续时间
            // Left and Top are NaN when never set, so in that case the animation starts from 0.
            double currentLeft = Canvas.GetLeft(this);
            if (double.IsNaN(currentLeft))
            {
                currentLeft = 0;
            }

            double currentTop = Canvas.GetTop(this);
            if (double.IsNaN(currentTop))
            {
                currentTop = 0;
            }

            if (_sbExpand != null)
            {
                _sbExpand.Pause(this);
            }

            _sbExpand = new Storyboard();

            //设置关键帧

            //x 运动到左上角
            DoubleAnimation daExpand = new DoubleAnimation()
            {
                From = currentLeft,//动画开始的位置
                To = 0,//动画结束位置
                Duration = animateDuration,
            };
            // Expansion runs from the current position and actual size to the top-left corner at
            // owner size; this storyboard is not removed here, so it holds those values until a
            // collapse completes and removes it.
            Storyboard.SetTarget(daExpand, this);
            Storyboard.SetTargetProperty(daExpand, new PropertyPath(Canvas.LeftProperty));
            _sbExpand.Children.Add(daExpand);

            //y运动到左上角
            DoubleAnimation daExpandY = new DoubleAnimation()
            {
                From = currentTop,//动画开始的位置
                To = 0,//动画结束位置
                Duration = animateDuration,
            };
            Storyboard.SetTarget(daExpandY, this);
            Storyboard.SetTargetProperty(daExpandY, new PropertyPath(Canvas.TopProperty));
            _sbExpand.Children.Add(daExpandY);


            //宽度
            DoubleAnimation daHight = new DoubleAnimation()
            {
                From = ActualWidth,
                To = OwnerWidth,
                Duration = animateDuration
            };
            Storyboard.SetTarget(daHight, this);
            Storyboard.SetTargetProperty(daHight, new PropertyPath("Width"));
            _sbExpand.Children.Add(daHight);

            //高度
            DoubleAnimation daHeightY = new DoubleAnimation()
            {
                From = ActualHeight,
                To = OwnerHeight,
                Duration = animateDuration
            };
            Storyboard.SetTarget(daHeightY, this);
            Storyboard.SetTargetProperty(daHeightY, new PropertyPath("Height"));
            _sbExpand.Children.Add(daHeightY);

            //开始展开动画效果
            _sbExpand.Begin(this, HandoffBehavior.SnapshotAndReplace, true);
        }

        private void CkbExpand_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Both points start at the press position on the canvas, and the flag limits move
            // handling to drags that began on the ball.
            _basePoint = e.GetPosition(_clientArea);
            _movePoint = e.GetPosition(_clientArea);
            _mouseDown = true;
        }

        private void CkbExpand_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            //没有移动
            if (e.GetPosition(_clientArea) == _movePoint || !_mouseDown)
            {
                return;
            }

            if (e.MouseDevice.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            // Capturing keeps move events coming if the pointer leaves the ball during a drag.
            CkbExpand.CaptureMouse();

            _movePoint = e.GetPosition(_clientArea);

            // Adds this event's horizontal change and clamps Left to 0..OwnerWidth−ActualWidth;
            // with owner 1920 and width 68 the maximum is 1852, so 1850 plus a 10 px move becomes
            // 1852. A Left already past that maximum resets to 0.
            if (_canvasLeft <= (OwnerWidth - ActualWidth))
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

                if (_canvasLeft > (OwnerWidth - ActualWidth))
                {
                    _canvasLeft = (OwnerWidth - ActualWidth);
                }

                Canvas.SetLeft(this, _canvasLeft);
            }
            else
            {
                _canvasLeft = 0;
                Canvas.SetLeft(this, _canvasLeft);
            }

            // Top works the same way within 0..OwnerHeight−ActualHeight; a negative Top resets to
            // 0.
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

                if (_canvasTop > (OwnerHeight - ActualHeight))
                {
                    _canvasTop = (OwnerHeight - ActualHeight);
                }
                Canvas.SetTop(this, _canvasTop);
            }
            else
            {
                _canvasTop = 0;
                Canvas.SetTop(this, _canvasTop);
            }
            // Resetting the base point on every event makes each change incremental rather than
            // measured from the press.
            _basePoint = e.GetPosition(_clientArea);
            _movePoint = e.GetPosition(_clientArea);
        }

        private void CkbExpand_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Marking the button-up handled after a drag keeps the checkbox from toggling, so a
            // drag does not expand the ball; the drop position becomes the next collapse target.
            e.Handled = _moved;
            if (_moved)
            {
                CkbExpand.ReleaseMouseCapture();
                _ptMini = new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
            }

            _moved = false;
            _mouseDown = false;
        }
    }
}
