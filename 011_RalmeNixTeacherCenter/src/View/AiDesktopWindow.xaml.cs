/*
 * A full-screen overlay above the main teaching window, used to annotate on an ink canvas and to
 * drive the brush, eraser, magnifier, spotlight, curtain, countdown and class-comment visuals. It
 * subscribes to the application messenger, and its callbacks react to top-layer changes, tool-set
 * changes and comment or clock events. Brush, eraser and magnify effects live in a stack; the top
 * entry decides the canvas editing mode and cursor through InsertOrFetchEffect, RemoveTopEffect,
 * RefreshEffect and RefreshCursor. Canvas strokes are bound to the current top LayerItem:
 * InitStrokes loads and rescales them, and StrokesOnStrokesChanged writes every edit back to the
 * layer. ChbDeskSystemImpl toggles between the desktop and normal teaching states, and Dispose
 * removes every subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interop;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using AddinService.Enum.Business;
using AddinService.Enum.TeachCenter;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.CommonUIControl;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.Resource;
using AddinService.Model.TeachLayer;
using AddinService.Model.Xmpp;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.CommonUIControl.Task;
using RalmeNix.Core;
using RalmeNix.CustomControls.FakeLoading;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.Evaluate;
using GetEvaluateRankList = RalmeNix.JsonModel.Evaluate.GetEvaluateRankList;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeacherCenter.Controls;
using RalmeNix.TeacherCenter.Enum;
using RalmeNix.TeacherCenter.Helper;
using RalmeNix.TeacherCenter.View.TaskFake;
using RalmeNix.TeacherCenter.View.ToolBar;
using RalmeNix.TeacherCenter.View.ToolImpls;
using RalmeNix.TeacherCenter.ViewModel.ToolBar;
using RalmeNix.Utils;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using Microsoft.Win32;
using Brushes = System.Windows.Media.Brushes;
using Cursor = System.Windows.Input.Cursor;
using Matrix = System.Windows.Media.Matrix;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using DependencyProperty = System.Windows.DependencyProperty;
using TextBlock = System.Windows.Controls.TextBlock;
using Color = System.Windows.Media.Color;

namespace RalmeNix.TeacherCenter.View
{
    /// <summary>
    /// AiDesktopWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AiDesktopWindow : IFloatWindow, IDisposable, IScreenshotImage
    {
        /// <summary>
        /// 备份的InkCanvas的EditingMode，方便切换
        /// </summary>
        public InkCanvasEditingMode CurrentEditingMode { get; set; }

        /// <summary>
        /// 效果按钮栈
        /// </summary>
        public FetchStack<ToolBarButtons> EffectButtonStack
        {
            // Created lazily on first read. If the setter assigns null, the next read creates a
            // fresh empty stack.
            get { return _effectButtonStack ?? (_effectButtonStack = new FetchStack<ToolBarButtons>()); }
            set { _effectButtonStack = value; }
        }

        /// <summary>
        /// 同步锁对象
        /// </summary>
        protected object SyncRoot { get { return this; } }

        /// <summary>
        /// The constructor sets this same view model as the DataContext of both the window and the
        /// right mini toolbar, so their bindings share brush, eraser and magnify state.
        /// </summary>
        public MiniToolBarViewModel ToolbarViewModel
        {
            get { return _toolBarViewModel; }
        }

        public TaskToolBarViewModel TaskToolViewModel
        {
            get
            {
                // Created on first access and cached. The window service wraps
                // LeftTaskToolBar.TaskToolBar, so the first access has to come after
                // InitializeComponent has created that element; the constructor satisfies this.
                return _taskToolViewModel ??
                       (_taskToolViewModel = new TaskToolBarViewModel
                       {
                           OwnWindowService = new GetOwnWindowService(LeftTaskToolBar.TaskToolBar)
                       });
            }
        }
        /// <summary>
        /// 外部窗体元素引用
        /// </summary>
        public MainWindow MainWin
        {
            // Always returns the window passed to the constructor; values assigned through the
            // setter have no effect.
            get { return _mainWin; }
            set { }
        }

        /// <summary>
        /// 具体用法有：
        /// 1.关闭荧光笔时对缩略图的重新生成
        /// </summary>
        public event EventHandler AfterStateChanged;

        /// <summary>
        /// 工具栏viewmodel
        /// </summary>
        private readonly MiniToolBarViewModel _toolBarViewModel = new MiniToolBarViewModel();
        
        /// <summary>
        /// 按键按下与抬起的坐标集
        /// </summary>
        private readonly List<Point> _downUpPointsList = new List<Point>();
        /// <summary>
        /// Supplies LayerManagerService, which every layer query, deletion and show/hide decision
        /// in this window goes through.
        /// </summary>
        private readonly MainWindow _mainWin;
        /// <summary>
        /// 效果按钮栈
        /// </summary>
        private FetchStack<ToolBarButtons> _effectButtonStack;
        /// <summary>
        /// 任务工具栏viewmodel
        /// </summary>
        private TaskToolBarViewModel _taskToolViewModel;
        /// <summary>
        /// 笔指示的Stroke
        /// </summary>
        private Stroke _strokeIndicate;
        /// <summary>
        /// 按下状态
        /// </summary>
        private bool _mousedown;
        /// <summary>
        /// 是否手动隐藏
        /// </summary>
        private bool _bManualHide;
        /// <summary>
        /// 顶层图层是否为本地媒体
        /// </summary>
        private bool _bIsTopMostNative;
        /// <summary>
        /// 倒计时动画是否在运行
        /// </summary>
        private bool _isAnimationRun;
        /// <summary>
        /// 课堂表现动画计数
        /// </summary>
        private int _indx;
        /// <summary>
        /// 当前笔迹所属的图层
        /// </summary>
        private LayerItem _topNormalLayer;

        /// <summary>
        /// Wires the canvas, the toolbars and the message subscriptions. Every step needs the XAML
        /// elements, so they all run after InitializeComponent.
        /// </summary>
        public AiDesktopWindow(MainWindow win)
        {
            InitializeComponent();

            _mainWin = win;
            // The mouse handlers overwrite stylus points 0 and 1 of the indicator stroke in place,
            // so it must exist with exactly two points before any input arrives.
            SetIndicate();

            DataContext = ToolbarViewModel;
            // These are starting values only; RefreshCursor replaces the drawing attributes and
            // cursor once a brush effect reaches the top of the stack.
            InkCanvasContent.DefaultDrawingAttributes = TeachToolbarHelper.PenDrawAttr;
            InkCanvasContent.Cursor = TeachToolbarHelper.PaintCursor;

            RightMiniToolBar.DataContext = ToolbarViewModel;
            LeftTaskToolBar.DataContext = TaskToolViewModel;

            // Subscribing last means callbacks such as TeachToolSetChanged and
            // TopLayerChangedCallBack can only arrive after the toolbars and view models are in
            // place.
            RegisterMsg();
        }

        #region 消息处理

        /// <summary>
        /// 消息待办
        /// </summary>
        private void RegisterMsg()
        {
            // Each key is first unregistered for this window and then registered with this window
            // as recipient. UnregisterMsg removes these same keys with the same recipient.
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();

            messanger.UnRegister(TeachLayerMsg.MSG_TOPLAYERITEMCHANGED, this);
            messanger.Register<object>(TeachLayerMsg.MSG_TOPLAYERITEMCHANGED, TopLayerChangedCallBack,this);

            //响应教学工具集改变的事件（对于原来有效果的按钮，需要重置效果，否则可能会导致逻辑出错）
            messanger.UnRegister(TeachCenterBookMsg.MSG_TEACHTOOLSETCHANGED, this);
            messanger.Register(TeachCenterBookMsg.MSG_TEACHTOOLSETCHANGED, TeachToolSetChanged,this);

            //响应组群分组显示课堂表现详细
            messanger.UnRegister(TeachCenterBookMsg.MSG_GROUPDETAILCOMMENT, this);
            messanger.Register<GetEvaluateRankList.GroupEvaluate>(TeachCenterBookMsg.MSG_GROUPDETAILCOMMENT,
                GroupDetailCommentShow,this);
            //响应单个学生显示课堂表现详细
            messanger.UnRegister(TeachCenterBookMsg.MSG_STUDENTCOMMENTDETAIL, this);
            messanger.Register<FrameworkElement>(TeachCenterBookMsg.MSG_STUDENTCOMMENTDETAIL, StudentCommentDetailShow,this);
            //课堂表现点赞创建（小星星）
            messanger.UnRegister(TeachCenterBookMsg.MSG_STUDENTCOMMENT,this);
            messanger.Register<ClassCommentMessage>(TeachCenterBookMsg.MSG_STUDENTCOMMENT,
                o =>
                {
                    // The comment animation changes UI elements and starts a storyboard, so it is
                    // marshalled through DispatcherUtils.Invoke.
                    DispatcherUtils.Invoke(new Action(() =>
                    {
                        ClassCommtAnimationEx(o);
                    }));
                }, this);
            // The answer-device key is subscribed only when IsAnweModel is set at construction
            // time. UnregisterMsg removes it whether or not it was registered.
            if (TeacherCenterBootstrapper.TeacherContext.IsAnweModel)
            {
                //检测答题器
                messanger.UnRegister("AnswerDeviceConnMsg", this);
                messanger.Register<AnswerDeviceMessager>("AnswerDeviceConnMsg", AnswerDeviceConnectionCallback, this);
            }

            //响应倒计时开启动画
            messanger.UnRegister(ClockMsg.MSG_CLOCK_START_ANIMATION, this);
            messanger.Register<object>(ClockMsg.MSG_CLOCK_START_ANIMATION, StartAnimation, this);
        }

        /// <summary>
        /// For any cbMsg other than "2", shows the connected popup and resets the answer-device
        /// service's write list. For "2", shows a modal OK prompt with the disconnect text.
        /// </summary>
        void AnswerDeviceConnectionCallback(AnswerDeviceMessager msg)
        {
            // object.Equals is used, so a null cbMsg does not match "2" and takes the connected
            // branch.
            if (!Equals(msg.cbMsg, "2"))
            {
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeviceConnected"), true);
                IAnswerDeviceBusinessService businessService = BusinessFactory.GetInstance().GetAnswerDeviceBusinessService();
                // When the business factory returns no service, only the popup is shown.
                if (businessService != null)
                {
                    businessService.ResetWriteList();
                }
            }
            else
            {
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeviceDisconnect"), MsgButton.OK,
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), default(ShowModes));
            }
        }
        /// <summary>
        /// 显示单个学生课堂表现详细
        /// </summary>
        /// <param name="sender"></param>
        private void StudentCommentDetailShow(FrameworkElement sender)
        {
            // The sender's Tag must hold a student-status sequence. Null, any other type, or an
            // empty sequence leaves the detail view unchanged; ToList enumerates it once only to
            // count it.
            var listData = sender.Tag as IEnumerable<RalmeNix.JsonModel.Schoolbag.GetStudentStatus.StudentStatus>;
            if (listData == null || listData.ToList().Count == 0)
            {
                return;
            }

            // Positions the detail view relative to the clicked element. ShowDesktopTool then
            // activates it with the list and passes null to Collapse on the other desktop tools.
            gdView.SetSizeAndPos(sender);
            ShowDesktopTool(gdView, listData, null);
        }

        /// <summary>
        /// 显示组群课堂表现详细
        /// </summary>
        /// <param name="groupEvaluate"></param>
        private void GroupDetailCommentShow(GetEvaluateRankList.GroupEvaluate groupEvaluate)
        {
            // With no anchor element, the view is positioned without reference to a sender. The
            // other desktop tools receive true in Collapse.
            gdView.SetSizeAndPos(null);
            ShowDesktopTool(gdView, groupEvaluate, true);
        }

        /// <summary>
        /// 消息注销
        /// </summary>
        private void UnregisterMsg()
        {
            // Mirrors RegisterMsg key for key, so after Dispose no messenger callback targets this
            // window.
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            messanger.UnRegister(TeachLayerMsg.MSG_TOPLAYERITEMCHANGED, this);
            messanger.UnRegister(TeachCenterBookMsg.MSG_TEACHTOOLSETCHANGED, this);
            messanger.UnRegister(TeachCenterBookMsg.MSG_GROUPDETAILCOMMENT, this);
            messanger.UnRegister(TeachCenterBookMsg.MSG_STUDENTCOMMENTDETAIL, this);
            messanger.UnRegister(TeachCenterBookMsg.MSG_STUDENTCOMMENT, this);
            messanger.UnRegister("AnswerDeviceConnMsg", this);
            messanger.UnRegister(ClockMsg.MSG_CLOCK_START_ANIMATION, this);
        }

        /// <summary>
        /// 开始倒计时动画
        /// </summary>
        /// <param name="obj"></param>
        private void StartAnimation(object obj)
        {
            // The payload is a count in seconds, and a second request while a countdown runs is
            // ignored. Frames are built from Count{n} down to Count1 and then CountEnd. For
            // example, 3 gives Count3, Count2, Count1 and CountEnd, which is four frames.
            if (obj == null)
            {
                return;
            }
            if (_isAnimationRun)
            {
                return;
            }
            // Convert.ToInt32 throws for a payload that is not numeric. A value of 0 or less adds
            // no numbered frames, so only CountEnd is shown.
            int num = Convert.ToInt32(obj);
            string uri = "pack://application:,,,/RalmeNix.TeacherCenter;component/Themes/Images/Clock/";
            if (bmList == null)
            {
                bmList = new ObservableCollection<BitmapImage>();
            }
            bmList.Clear();
            for (int i = num; i > 0; i--)
            {
                BitmapImage bmp = new BitmapImage(new Uri(uri + "Count" + i + ".png"));
                bmList.Add(bmp);
            }
            // The clock grid takes the window's current visibility, so it stays hidden when the
            // overlay itself is hidden.
            GridClock.Visibility = this.Visibility;
            BitmapImage endBmp = new BitmapImage(new Uri("pack://application:,,,/RalmeNix.TeacherCenter;component/Themes/Images/Clock/CountEnd.png"));
            bmList.Add(endBmp);
            // Reset before the worker starts, because both the worker's loop condition and the
            // rendering handler read index.
            index = 0;
            // The rendering handler runs on the UI thread on every frame but acts only when the
            // worker has raised isRendering. This advances the countdown about once per second.
            CompositionTarget.Rendering += CompositionTarget_Rendering;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += bw_DoWork;
            bw.RunWorkerCompleted += Bw_RunWorkerCompleted;
            bw.RunWorkerAsync();
            // Both the start and Bw_RunWorkerCompleted run on the UI thread, so this flag blocks
            // overlapping countdowns until the completion handler clears it.
            _isAnimationRun = true;
        }

        /// <summary>
        /// BackgroundWorker raises RunWorkerCompleted on the context that started it, so the
        /// handler can be detached and the clock grid collapsed here directly.
        /// </summary>
        private void Bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            CompositionTarget.Rendering -= CompositionTarget_Rendering;
            GridClock.Visibility = System.Windows.Visibility.Collapsed;
            _isAnimationRun = false;
        }

        /// <summary>
        /// Shows the frame at index, sized to the bitmap's own size, and animates a new scale
        /// transform from 0.3 to 1 over one second around the image centre.
        /// </summary>
        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            if (isRendering)
            {
                if (index < bmList.Count)
                {
                    imageClock.Source = bmList[index];
                    imageClock.Width = imageClock.Source.Width;
                    imageClock.Height = imageClock.Source.Height;

                    ScaleTransform st = new ScaleTransform();
                    TransformGroup tfGroup = new TransformGroup();
                    DoubleAnimation DA = new DoubleAnimation();

                    tfGroup.Children.Add(st);

                    DA.From = 0.3;
                    DA.To = 1;
                    DA.Duration = new Duration(TimeSpan.FromSeconds(1));

                    imageClock.RenderTransform = tfGroup;
                    imageClock.RenderTransformOrigin = new Point(0.5, 0.5);
                    st.BeginAnimation(ScaleTransform.ScaleXProperty, DA);
                    st.BeginAnimation(ScaleTransform.ScaleYProperty, DA);

                    index++;
                }
                // Cleared even after the last frame, so nothing more happens until the worker
                // raises the flag again.
                isRendering = false;
            }
        }
        ObservableCollection<BitmapImage> bmList;

        private bool isRendering;
        private int index = 0;
        /// <summary>
        /// Runs on a worker thread and raises the flag once per second. The loop exits after the
        /// sleep that follows the last frame, because the rendering handler has then moved index up
        /// to bmList.Count.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            while (index < bmList.Count)
            {
                isRendering = true;
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// 增加动画条件判定
        /// </summary>
        /// <param name="cMsg"></param>
        private void ClassCommtAnimationEx(ClassCommentMessage cMsg)
        {
            // A zanState of "3" shows nothing.
            if ("3" == cMsg.zanState)
            {
                return;
            }
            // _indx doubles as a busy marker: it is 0 when idle. While an animation runs, new
            // comment messages are dropped rather than queued.
            if (_indx != 0)
            {
                return;
            }
            _indx++;
            GridClassComment.Visibility = System.Windows.Visibility.Visible;
            // "1" shows the plus graphic and "2" the minus graphic. Any other state leaves both
            // graphics as they were.
            if ("1" == cMsg.zanState)
            {
                plusComment.Visibility = Visibility.Visible;
                minusComment.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if ("2" == cMsg.zanState)
            {
                minusComment.Visibility = System.Windows.Visibility.Visible;
                plusComment.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (!string.IsNullOrEmpty(cMsg.evaluateObjectName))
            {
                txtName.Text = cMsg.evaluateObjectName;
            }
            else
            {
                txtName.Text = "";
            }
            Storyboard storyboard = new Storyboard();
            DoubleAnimation da = new DoubleAnimation();
            RotateTransform rt = new RotateTransform();
            ImgBg.RenderTransform = rt;
            // One full turn per second at SpeedRatio 2 gives two turns per second, repeating until
            // the timer's Stop call. The storyboard is begun only for state "1".
            storyboard.RepeatBehavior = RepeatBehavior.Forever;
            storyboard.SpeedRatio = 2;

            da.From = 0.0;
            da.To = 360;
            da.Duration = new System.Windows.Duration(new System.TimeSpan(0, 0, 1));
            Storyboard.SetTarget(da, ImgBg);
            Storyboard.SetTargetProperty(da, new PropertyPath("RenderTransform.Angle"));

            storyboard.Children.Add(da);
            if ("1" == cMsg.zanState)
            {
                storyboard.Begin(ImgBg);
            }
            //初始化一个timer  
            System.Timers.Timer time = new System.Timers.Timer(500);

            //设置timer所触发的事件  

            time.Elapsed += (sender, args) =>
            {
                // Reaching 3 stops the timer, resets _indx to 0 so the next comment can animate,
                // and stops the spin and hides the grid on the UI thread.
                if (++_indx >= 3)
                {
                    if (time != sender)
                    {
                        return;
                    }
                    time.AutoReset = false;
                    time.Stop();
                    _indx = 0;
                    DispatcherUtils.Invoke(new Action(() =>
                    {
                        storyboard.Stop();
                        GridClassComment.Visibility = System.Windows.Visibility.Collapsed;
                    }));
                }
                else
                {
                    // For a deduction ("2") the intermediate ticks change nothing; only the final
                    // tick's hide takes effect.
                    if ("2" == cMsg.zanState)
                    {
                        //扣分直接返回
                        return;
                    }
                    string starUri = "pack://application:,,,/RalmeNix.TeacherCenter;component/Themes/Images/ClassComment/";
                    // Even counts pick star1 and odd counts pick star2. With the two-tick
                    // lifetime, the single intermediate tick (_indx 2) shows star1.
                    if (_indx % 2 == 0)
                    {
                        starUri = starUri + "star1.png";
                    }
                    else
                    {
                        starUri = starUri + "star2.png";
                    }
                    DispatcherUtils.Invoke(new Action(() =>
                    {
                        starsImg.Source = new BitmapImage(new Uri(starUri, UriKind.RelativeOrAbsolute));
                    }));
                }

            };

            time.AutoReset = true;
            time.Enabled = true;

        }


        #endregion

        #region 教学工具集改变逻辑

        /// <summary>
        /// Effects are reset before the tools reload, so no button effect stays active for a tool
        /// that the new tool set may no longer contain.
        /// </summary>
        void TeachToolSetChanged()
        {
            //重置教学工具集效果，主要是重置教学工具集改变，不会走上述的重置逻辑，从而导致的按钮中有效果而工具集中却没有该按钮的bug
            ResetEffect();
            RightMiniToolBar.LoadTools();
        }
        #endregion

        #region 简易画图工具区

        /// <summary>
        /// 设置指示浆
        /// </summary>
        private void SetIndicate()
        {
            // Both points start as default stylus points; InkCanvasPreviewMouseDown moves them to
            // the press position before the stroke is ever added to the canvas.
            var col = new StylusPointCollection();
            col.Add(new StylusPoint());
            col.Add(new StylusPoint());
            _strokeIndicate = new Stroke(col);
        }

        /// <summary>
        /// 清除指示线
        /// </summary>
        private void ClearIndicateLine()
        {
            // The indicator is parked at (-1,-1) instead of being removed, and the down/up point
            // list is emptied so the next press starts a new two-point list.
            _strokeIndicate.StylusPoints[0] = new StylusPoint(-1, -1);
            _strokeIndicate.StylusPoints[1] = new StylusPoint(-1, -1);
            _downUpPointsList.Clear();
        }

        /// <summary>
        /// 绘制直线
        /// </summary>
        private void DrawStraightLine(InkCanvas packageCanvas, Stroke currentStroke)
        {
            //绘制直线
            StylusPoint start = currentStroke.StylusPoints[0];
            // Only the first and last points matter. The input stroke is replaced by a two-point
            // stroke with a clone of the default attributes, so later pen changes do not restyle
            // it.
            StylusPoint end = currentStroke.StylusPoints.Last();
            packageCanvas.Strokes.Remove(currentStroke);
            var strokenew = new Stroke(new StylusPointCollection(new List<Point> { new Point(start.X, start.Y), new Point(end.X, end.Y) }));
            strokenew.DrawingAttributes = packageCanvas.DefaultDrawingAttributes.Clone();
            packageCanvas.Strokes.Add(strokenew);
        }

        /// <summary>
        /// 绘制虚线
        /// </summary>
        /// <param name="packageCanvas"></param>
        /// <param name="currentStroke"></param>
        private void DrawStraightDottedLine(InkCanvas packageCanvas, Stroke currentStroke)
        {
            StylusPoint start = currentStroke.StylusPoints[0];
            StylusPoint end = currentStroke.StylusPoints.Last();
            packageCanvas.Strokes.Remove(currentStroke);

            // Dashes are 6 units long and start every timeSum*6 units. timeSum steps by 2 for the
            // normal pen (period 12, gap 6) or by 4 for the highlighter (period 24, gap 18). For a
            // 30-unit normal line, dashes cover 0–6, 12–18 and 24–30.
            double timeSum = 0;//和时间相关
            double distance = Math.Sqrt(Math.Pow(start.X - end.X, 2) + Math.Pow(start.Y - end.Y, 2));
            // Lines shorter than 6 units produce nothing, and the input stroke has already been
            // removed.
            if (distance < 6)
            {
                return;
            }
            Point startPoint = new Point(start.X, start.Y);

            // Atan of |dy|/|dx| yields 0–90 degrees, and rateX/rateY restore the direction. A
            // vertical drag divides a positive number by zero, giving infinity, so Atan returns 90
            // degrees. The last dash can pass the end point: at distance 15, the dash at 12 runs
            // to 18.
            double degree = Math.Atan(Math.Abs(end.Y - start.Y) * 1.0 / Math.Abs(end.X - start.X)) * 180.0 / Math.PI;//度数0-90
            int rateX = end.X > start.X ? 1 : -1;
            int rateY = end.Y > start.Y ? 1 : -1;

            while (timeSum * 6 < distance)
            {
                //起始点
                double startPointX = startPoint.X + timeSum * 6 * Math.Cos(degree * Math.PI / 180) * rateX;
                double startPointY = startPoint.Y + timeSum * 6 * Math.Sin(degree * Math.PI / 180) * rateY;
                List<Point> lineTemp = new List<Point>();
                lineTemp.Add(new Point(startPointX, startPointY));
                startPointX = startPointX + 6 * Math.Cos(degree * Math.PI / 180) * rateX;
                startPointY = startPointY + 6 * Math.Sin(degree * Math.PI / 180) * rateY;
                lineTemp.Add(new Point(startPointX, startPointY));
                Stroke stroke = new Stroke(new StylusPointCollection(lineTemp))
                {
                    DrawingAttributes = packageCanvas.DefaultDrawingAttributes.Clone()
                };
                packageCanvas.Strokes.Add(stroke);
                //计算虚线间隔 高亮笔宽度是4，画笔是2

                if (_toolBarViewModel.BrushConfig.IsHighlight)
                {
                    timeSum += 4;
                }
                else
                {
                    timeSum += 2;
                }
            }
        }

        /// <summary>
        /// 判断水平还是纵向波浪
        /// </summary>
        /// <returns></returns>
        private bool IsHorizontalWave(Point pointStart, Point pointEnd)
        {
            // Horizontal when |dy| is smaller than |dx| by at least the tiny tolerance, otherwise
            // vertical. For example, from (0,0) to (10,5) is horizontal, (0,0) to (3,8) is
            // vertical, and an exact 45-degree drag counts as vertical.
            double width = Math.Abs(pointStart.X - pointEnd.X);
            bool isHorizontal = false;
            if ((pointStart.Y - pointEnd.Y + width >= 0.000001)//根据起始位置判断水平或纵向波浪
                  && (pointEnd.Y + width - pointStart.Y) >= 0.000001)
            {
                isHorizontal = true;
            }
            else
            {
                isHorizontal = false;
            }
            return isHorizontal;
        }

        private void DrawWaveLine(InkCanvas packageCanvas, Stroke currentStroke)
        {
            StylusPoint start = currentStroke.StylusPoints[0];
            StylusPoint end = currentStroke.StylusPoints.Last();
            packageCanvas.Strokes.Remove(currentStroke);
            // The wave runs along one axis only, and its length equals the straight start-to-end
            // distance. Each 0.8 step of i advances 4 units along the axis, with a sideways offset
            // of -5·sin(i). For length 40, i goes 0, 0.8 … 7.2, and the last segment ends 40 units
            // from the start.
            double Shapewidth = Math.Sqrt(Math.Pow(start.X - end.X, 2) + Math.Pow(start.Y - end.Y, 2));
            bool isHorizontal = IsHorizontalWave(new Point(start.X, start.Y), new Point(end.X, end.Y));

            // -1 when the drag runs left on a horizontal wave or up on a vertical one, so the wave
            // follows the drag direction.
            int updown = isHorizontal && (start.X - end.X) > 0 || !isHorizontal && (start.Y - end.Y) > 0 ? -1 : 1;

            List<Point> lineTemp = new List<Point>();
            Stroke stroke;
            for (double i = 0; i < Shapewidth * 0.2; i += 0.8f)
            {
                double startX, endX, startY, endY;
                if (isHorizontal)
                {
                    startX = start.X + i * 5 * updown;
                    endX = start.X + (i + 0.8f) * 5 * updown;
                    startY = start.Y - 5 * Math.Sin(i);
                    endY = start.Y - 5 * Math.Sin(i + 0.8f);
                }
                else
                {
                    startY = start.Y + i * 5 * updown;
                    endY = start.Y + (i + 0.8f) * 5 * updown;
                    startX = start.X - 5 * Math.Sin(i);
                    endX = start.X - 5 * Math.Sin(i + 0.8f);
                }

                Point pointStart = new Point(startX, startY);
                Point pointEnd = new Point(endX, endY);
                // Each step adds both segment ends, so every joint appears twice in the point
                // list.
                lineTemp.Add(pointStart);
                lineTemp.Add(pointEnd);
            }
            // The list is empty only for a zero-length drag. The input stroke is then removed and
            // nothing replaces it.
            if (lineTemp.Count == 0)
            {
                return;
            }
            stroke = new Stroke(new StylusPointCollection(lineTemp))
            {
                DrawingAttributes = packageCanvas.DefaultDrawingAttributes.Clone()
            };
            packageCanvas.Strokes.Add(stroke);
        }

        /// <summary>
        /// 绘制线管理
        /// </summary>
        private void DrawLineManager(InkCanvas inkcan, Stroke stroke)
        {
            // With LineMode None the given stroke is neither drawn nor added; freehand ink in that
            // mode comes from the canvas's own Ink editing.
            switch (ToolbarViewModel.BrushConfig.LineMode)
            {
                case LineModeEnum.None:
                    break;
                case LineModeEnum.Straight:
                    DrawStraightLine(inkcan, stroke);
                    break;
                case LineModeEnum.Dotted:
                    DrawStraightDottedLine(inkcan, stroke);
                    break;
                case LineModeEnum.Wave:
                    DrawWaveLine(inkcan, stroke);
                    break;
            }
        }
        #endregion

        #region Internal interface

        /// <summary>
        /// 刷新按钮按下状态
        /// 
        /// 按钮被按下后，取消其他按钮状态，无论其他按钮是否按下
        /// </summary>
        private void RefreshEffect()
        {
            // The canvas is always first dropped into no-edit mode with no cursor. With an empty
            // stack it stays that way and BorderBack is hidden.
            InkCanvasContent.UseCustomCursor = false;
            InkCanvasContent.EditingMode = InkCanvasEditingMode.None;
            InkCanvasContent.Cursor = null;
            if (EffectButtonStack.Count == 0)
            {
                BorderBack.Visibility = Visibility.Collapsed;
            }
            else
            {
                RefreshWorkingState(true);

                BorderBack.Visibility = Visibility.Visible;
                // Only a magnifier on top of the stack keeps tracking; when another effect covers
                // it, the magnifier is frozen.
                ToolbarViewModel.MagnifyConfig.IsFrozen = EffectButtonStack.Peek() != ToolBarButtons.Magnify;

                RefreshCursor();
            }
        }

        /// <summary>
        /// Sets the working flag of the current top button only. This is why InsertOrFetchEffect
        /// and RemoveTopEffect clear the old top's flag before changing the stack, and
        /// RefreshEffect sets the new one.
        /// </summary>
        private void RefreshWorkingState(bool bCheck)
        {
            switch (EffectButtonStack.Peek())
            {
                case ToolBarButtons.Brush:
                    ToolbarViewModel.IsBrushWorking = bCheck;
                    break;
                case ToolBarButtons.Eraser:
                    ToolbarViewModel.IsEraserWorking = bCheck;
                    break;
                case ToolBarButtons.Magnify:
                    ToolbarViewModel.IsMagnifyWorking = bCheck;
                    break;
            }
        }

        /// <summary>
        /// 重置
        /// </summary>
        public void Reset(bool bToCourseware = false)
        {
            //效果重置
            ResetEffect();
            // Walks down from the top layer, hiding courseware layers and shutting down and
            // deleting all other layers. The walk stops at an empty stack, a stroke or screenshot
            // layer, or courseware when bToCourseware is set.
            while (true)
            {
                var item = MainWin.LayerManagerService.GetTopMainlayer();
                if (item == null)
                {
                    break;
                }
                if (item.LayerType == LayerType.Courseware)
                {
                    if (bToCourseware)
                    {
                        break;
                    }
                    else
                    {
                        item.Layer.SetVisible(false);
                    }
                }
                else
                {
                    if (item.LayerType == LayerType.Stroke || item.LayerType == LayerType.ScreenShot)
                    {
                        break;
                    }
                    // IsBatchClose is set before Shutdown, and the layer manager is refreshed only
                    // once after the loop.
                    item.Layer.IsBatchClose = true;
                    item.Layer.Shutdown();
                    MainWin.LayerManagerService.DeleteLayerItem(item.LayerZindex);
                }
            }

            MainWin.LayerManagerService.Refresh();
        }

        /// <summary>
        /// 切换教学模式
        /// </summary>
        private bool ChangeTeachModel(bool bReset = false)
        {
            // The caller has already toggled TeachState, so this branches on the new state. The
            // method always returns false.
            bool bResult = false;
            if (TeacherCenterBootstrapper.TeacherContext.TeachState == RalmeNix.TeacherCenter.Enum.TeachState.OnDesk)
            {
                MainWin.MainGrid.Visibility = Visibility.Visible;
                Reset();
                // A null tool collapses every desktop tool.
                ShowDesktopTool(null, null, false);
                var layerItem = MainWin.LayerManagerService.GetTopMainlayer();
                if (layerItem == null)
                {
                    MainWin.Hide();
                }
                else if (MainWin.LayerManagerService.LayerItemList.Count < 3 && layerItem.IsNativeMedia)
                {
                    MainWin.Hide();
                }
            }
            else
            {
                MainWin.MainGrid.Visibility = Visibility.Visible;
                if (bReset)
                {
                    Reset();
                }
                ResetEffect();
                MainWin.Show();
            }
            //记录一次记录
            BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RecordCommonType.OpenScreenRecord, null);
            // Both branches record the screen-open usage and re-announce the top layer, so
            // subscribers refresh after the mode switch.
            MainWin.LayerManagerService.NotifyTopMainLayerMessage();
            return bResult;
        }
        #endregion
        /// <summary>
        /// 刷新鼠标样式（由于InkCanvas对各个按键的鼠标样式支持可能不够，因此自行绘制了对应的鼠标样式，这是通过InkCanvas的后台绑定实现的）
        /// </summary>
        public void RefreshCursor()
        {
            //不同模式不同打击
            Mouse.OverrideCursor = null;
            // Clearing Mouse.OverrideCursor lets the canvas cursor set below take effect. Requires
            // a non-empty stack because it reads Peek.
            switch (EffectButtonStack.Peek())
            {
                case ToolBarButtons.Magnify:
                    InkCanvasContent.Cursor = TeachToolbarHelper.MagnifyCursor;
                    InkCanvasContent.UseCustomCursor = true;
                    InkCanvasContent.EditingMode = InkCanvasEditingMode.None;
                    break;
                case ToolBarButtons.Brush:
                    //画笔
                    InkCanvasContent.UseCustomCursor = true;
                    // Freehand brushing uses Ink mode. Line modes switch the canvas to None so the
                    // preview-mouse handlers draw the shape instead.
                    InkCanvasContent.EditingMode = ToolbarViewModel.BrushConfig.LineMode == LineModeEnum.None ? InkCanvasEditingMode.Ink : InkCanvasEditingMode.None;
                    InkCanvasContent.DefaultDrawingAttributes = _toolBarViewModel.BrushConfig.CurrentDrawingAttribute;
                    InkCanvasContent.Cursor = _toolBarViewModel.BrushConfig.IsHighlight ? TeachToolbarHelper.LightCursor : TeachToolbarHelper.PaintCursor;
                    break;
                case ToolBarButtons.Eraser:
                    InkCanvasContent.UseCustomCursor = false;
                    InkCanvasContent.EditingMode = InkCanvasEditingMode.Ink;
                    // The eraser is a square of 12 × EraserShapeRate units, so a rate of 2 gives
                    // 24 × 24. The erase mode is applied after the shape is set.
                    InkCanvasContent.EraserShape = new RectangleStylusShape(_toolBarViewModel.EraserConfig.EraserShapeRate * 12, _toolBarViewModel.EraserConfig.EraserShapeRate * 12);
                    InkCanvasContent.EditingMode = _toolBarViewModel.EraserConfig.IsStroke ? InkCanvasEditingMode.EraseByStroke : InkCanvasEditingMode.EraseByPoint;
                    break;
            }
        }

        /// <summary>
        /// 展现聚光灯
        /// </summary>
        /// <param name="shape"></param>
        public void ShowSpotlight(SpotlightShapeEnum shape)
        {
            Spotlight.Show(shape);
            // Showing the spotlight adds the HideSpotlight teach condition to the shared teacher
            // context. Closing the spotlight does not remove it.
            TeacherCenterBootstrapper.TeacherContext.CurrentTeachCondition = AddinService.Utils.ConditionUtils.Add(
                TeacherCenterBootstrapper.TeacherContext.CurrentTeachCondition,
                AddinService.Enum.TeachCondition.HideSpotlight);
        }

        /// <summary>
        /// 关闭聚光灯
        /// </summary>
        public void CloseSpotlight()
        {
            Spotlight.Hide();
        }

        /// <summary>
        /// 显示幕布
        /// </summary>
        public void ShowCurtain()
        {
            Curtain.SetVisible(true);
            // The curtain adds the same HideSpotlight condition as the spotlight.
            TeacherCenterBootstrapper.TeacherContext.CurrentTeachCondition = AddinService.Utils.ConditionUtils.Add(
                TeacherCenterBootstrapper.TeacherContext.CurrentTeachCondition,
                AddinService.Enum.TeachCondition.HideSpotlight);
        }

        /// <summary>
        /// 关闭幕布
        /// </summary>
        public void CloseCurtain()
        {
            Curtain.SetVisible(false);
        }

        /// <summary>
        /// 显示放大镜
        /// </summary>
        public void ShowMagnify()
        {
            //已经打开显示，终止
            if (_magnifyGlass != null)
            {
                //添加按钮效果
                InsertOrFetchEffect(ToolBarButtons.Magnify);
                // A magnifier that already exists is only brought back to the top of the effect
                // stack; no new screenshot is taken.
                return;
            }
            //默认全屏截图来展示放大镜

            using (new ScopedUtils(() => SetVisible(false), () => SetVisible(true)))
            {
                System.Drawing.Bitmap image = (System.Drawing.Bitmap)CaptureImageUtils.CaptureScreen();
                //用graphic方式来绘制截图
                System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(image);
                g.CopyFromScreen(0, 0, 0, 0, image.Size);

                //把图片转换为bitmapsource
                IntPtr hBitmap = image.GetHbitmap();
                CroppedBitmap bitmapsource =
     new CroppedBitmap(System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
         hBitmap,
         IntPtr.Zero,
         System.Windows.Int32Rect.Empty,
         BitmapSizeOptions.FromEmptyOptions()), new System.Windows.Int32Rect()
         {
             X = 0,
             Y = 0,
             Width = image.Size.Width,
             Height = image.Size.Height,
         });
                DeleteObject(hBitmap);
                g.Dispose();
                image.Dispose();


                // The frozen screenshot becomes the canvas background, and the magnifier is built
                // over ViewBoxContent with MainCanvas's current size as its source size.
                InkCanvasContent.Background = new ImageBrush(bitmapsource);
                var systemScaleRate = ScreenUtils.SysDpiSize;
                _magnifyGlass = new MagnifyGlass(ViewBoxContent, _toolBarViewModel.MagnifyConfig)
                {
                    SourceSize = new Size(MainCanvas.ActualWidth, MainCanvas.ActualHeight),
                };

                //添加按钮效果
                InsertOrFetchEffect(ToolBarButtons.Magnify);
            }
        }

        /// <summary>
        /// 关闭放大镜
        /// </summary>
        public void CloseMagnify()
        {
            // Safe to call when no magnifier exists. RemoveTopEffect pops Magnify only if it is on
            // top of the stack.
            if (_magnifyGlass != null)
            {
                _magnifyGlass.Remove();
                _magnifyGlass = null;
            }
            InkCanvasContent.Background = new SolidColorBrush();
            ViewBoxContent.Stretch = Stretch.Fill;
            RemoveTopEffect(ToolBarButtons.Magnify);
        }

        /// <summary>
        /// 压栈或提栈效果按钮
        /// </summary>
        /// <param name="btnEffect"></param>
        public void InsertOrFetchEffect(ToolBarButtons btnEffect)
        {
            // Only Brush, Eraser and Magnify are tracked. A button already in the stack is passed
            // to Fetch instead of being pushed a second time.
            if (btnEffect != ToolBarButtons.Brush && btnEffect != ToolBarButtons.Eraser && btnEffect != ToolBarButtons.Magnify)
            {
                return;
            }
            RefreshWorkingState(false);
            if (EffectButtonStack.Contains(btnEffect))
            {
                EffectButtonStack.Fetch(btnEffect);
            }
            else
            {
                EffectButtonStack.Push(btnEffect);
            }
            RefreshEffect();
        }

        /// <summary>
        /// 指定效果按钮移除
        /// </summary>
        /// <param name="btnEffect"></param>
        public void RemoveTopEffect(ToolBarButtons btnEffect)
        {
            // Pops only when the requested button is on top of the stack; otherwise the stack
            // keeps its order and RefreshEffect is not called.
            if (btnEffect != ToolBarButtons.Brush && btnEffect != ToolBarButtons.Eraser && btnEffect != ToolBarButtons.Magnify)
            {
                return;
            }
            if (EffectButtonStack.Count <= 0)
            {
                return;
            }
            RefreshWorkingState(false);
            if (EffectButtonStack.Peek() != btnEffect)
            {
                return;
            }
            EffectButtonStack.Pop();
            RefreshEffect();
        }

        /// <summary>
        /// 清除Ink笔迹
        /// </summary>
        /// <param name="bWhole">整体清除或者范围擦除</param>
        public void ClearStrokes(bool bWhole = false)
        {
            // Clearing changes the stroke collection, so StrokesOnStrokesChanged also rewrites the
            // bound layer's saved strokes.
            InkCanvasContent.ClipToBounds = true;
            if (bWhole)
            {
                InkCanvasContent.Strokes.Clear();
            }
            else
            {
                //其他情况（半笔迹、笔迹等等）
                Rect rect = new Rect(0, 0, TeachToolbarHelper.Width(1), TeachToolbarHelper.Height(1));
                InkCanvasContent.Strokes.Erase(rect);
            }
        }

        #region 切换桌面/教学中心
        /// <summary>
        /// 切换桌面/教学中心
        /// </summary>
        /// <param name="bReset"></param>
        /// <returns>是否显示教学中心</returns>
        public bool ChbDeskSystemImpl(bool bReset = false)
        {
            try
            {
                // The state flips before ChangeTeachModel runs, because that method branches on
                // the new value.
                TeacherCenterBootstrapper.TeacherContext.TeachState =
                    TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.OnDesk
                        ? TeachState.Normal
                        : TeachState.OnDesk;
                TeachToolbarHelper.HideLocalWindows();
                var bResult = ChangeTeachModel(bReset);
                RightMiniToolBar.RefreshButtonState();
                // The taskbar is set topmost only in the Normal state.
                TaskBarUtils.SetTop(TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.Normal);

                CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                    .NotifyColleagues(TeachCenterBookMsg.MSG_TEACHSTATECHANGED,
                        TeacherCenterBootstrapper.TeacherContext.TeachState);
                return bResult;
            }
            catch (Exception ex)
            {
                // On an exception the stack trace is logged and false returned. TeachState keeps
                // whatever value it had reached, including the toggled one.
                Log.Write(Log.LogType.Info, ex.StackTrace, "切换桌面/教学中心报错了");

                return false;
            }
        }
        #endregion

        /// <summary>
        /// 设置窗体可视性
        /// </summary>
        /// <param name="visiable"></param>
        public void SetVisible(bool visiable)
        {
            if (visiable)
            {
                // _bManualHide is set under the same lock that Refresh takes, so Refresh does not
                // override a manual hide with toolbar visibility changes.
                lock (SyncRoot)
                {
                    _bManualHide = false;
                    Show();
                    Register();
                }
            }
            else
            {
                lock (SyncRoot)
                {
                    _bManualHide = true;
                    Hide();
                    UnRegister();
                }
            }
        }

        /// <summary>
        /// 重置所有的效果
        /// </summary>
        public void ResetEffect()
        {
            CloseCurtain();
            CloseSpotlight();
            CloseMagnify();
            // Only the three tracked buttons are ever pushed by InsertOrFetchEffect, and the top
            // entry always matches itself in RemoveTopEffect, so each pass pops one entry until
            // the stack is empty.
            while (EffectButtonStack.Count > 0)
            {
                var button = EffectButtonStack.Peek();
                RemoveTopEffect(button);
            }
            ScreenUtils.ReleaseClipCursor();
        }

        /// <summary>
        /// 显示桌面加载
        /// </summary>
        /// <param name="fakeLoadView"></param>
        public void ShowFakeLoading(UcFakeLoading fakeLoadView)
        {
            // A null view is ignored.
            if (fakeLoadView == null)
            {
                return;
            }
            fakeLoadView.CloseEvent += UcFakeLoadingOnCloseEvent;
            // Starting at child 1, the loop skips existing loading views, so a new view goes right
            // after them. For example, [A, L1, B] becomes [A, L1, L2, B], and the newest loading
            // view draws above the older ones.
            var i = 1;
            while (MainGrid.Children[i] is UcFakeLoading)
            {
                i++;
            }
            MainGrid.Children.Insert(i, fakeLoadView);
        }

        /// <summary>
        /// fakeLoad关闭事件
        /// </summary>
        private bool UcFakeLoadingOnCloseEvent(object sender)
        {
            // Removal and unsubscription run on the UI thread. The return value reports whether
            // the sender was a loading view.
            UcFakeLoading fakeLoadView = sender as UcFakeLoading;
            if (fakeLoadView == null)
            {
                return false;
            }
            DispatcherUtils.Invoke(new Action(() =>
            {
                fakeLoadView.CloseEvent -= UcFakeLoadingOnCloseEvent;
                MainGrid.Children.Remove(fakeLoadView);
            }));
            return true;
        }
        /// <summary>
        /// 显示桌面加载
        /// </summary>
        /// <param name="fakeLoadView"></param>
        public void ShowTaskFakeLoading(TaskFakeLoading fakeLoadView)
        {
            // Same insertion rule as ShowFakeLoading, but it skips only TaskFakeLoading children.
            if (fakeLoadView == null)
            {
                return;
            }
            fakeLoadView.CloseEvent += TaskFakeLoadingOnCloseEvent;
            var i = 1;
            while (MainGrid.Children[i] is TaskFakeLoading)
            {
                i++;
            }
            MainGrid.Children.Insert(i, fakeLoadView);
        }

        /// <summary>
        /// fakeLoad关闭事件
        /// </summary>
        private bool TaskFakeLoadingOnCloseEvent(object sender)
        {
            // Unsubscribes and removes the task loading view on the UI thread; returns false when
            // the sender is not a TaskFakeLoading.
            TaskFakeLoading fakeLoadView = sender as TaskFakeLoading;
            if (fakeLoadView == null)
            {
                return false;
            }
            DispatcherUtils.Invoke(new Action(() =>
            {
                fakeLoadView.CloseEvent -= TaskFakeLoadingOnCloseEvent;
                MainGrid.Children.Remove(fakeLoadView);
            }));
            return true;
        }

        /// <summary>
        /// 放大镜实例
        /// </summary>
        private MagnifyGlass _magnifyGlass;

        /// <summary>
        /// Frees the GDI bitmap handle that GetHbitmap creates in ShowMagnify.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// 显示桌面工具
        /// </summary>
        /// <param name="uc"></param>
        public void ShowDesktopTool(ContentControl uc, object param = null, bool? bVisable = true)
        {
            // Only children that are both ContentControl and IDesktopTool are touched. The one
            // equal to uc is shown with param, and every other one receives Collapse(bVisable).
            foreach (var instance in MainCanvas.Children)
            {
                if (instance is ContentControl && instance is IDesktopTool)
                {
                    var instanceCollapse = instance as IDesktopTool;

                    if (Equals(instance, uc))
                    {
                        instanceCollapse.ShowAndActive(param);
                    }
                    else
                    {
                        instanceCollapse.Collapse(bVisable);
                    }
                }
            }
        }

        #region Event implement

        private void AiDesktopWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Records the HWND that the float window service uses.
            WindowHandle = new WindowInteropHelper(this).Handle;

            //提升置顶等级
            Activated -= OnActivated;
            // Removing before adding keeps a single Activated handler if Loaded fires again; the
            // float window registration is renewed the same way.
            Activated += OnActivated;
            UnRegister();
            Register();

            //设置水平与垂直大小
            var systemResolution = ScreenUtils.ScreenResolution;
            var systemScaleRate = ScreenUtils.SysDpiSize;

            // Sizes the canvas in device-independent units, for example 1920×1080 at a DPI scale
            // of 1.5 gives 1280×720.
            MainCanvas.Height = systemResolution.Height / systemScaleRate;
            MainCanvas.Width = systemResolution.Width / systemScaleRate;

            ToolbarViewModel.Load();
        }

        /// <summary>
        /// 每次激活后都要置顶
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void OnActivated(object sender, EventArgs eventArgs)
        {
            // Asks the float window service to restore this window's z-order after each
            // activation.
            TeacherCenterFactory.FloatWindowService.UpdateZIndex(this);
        }

        #region 简易交互实现

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        public void InkCanvasPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //点击时插入，设置画笔指示线
            Point startPoint = e.GetPosition(InkCanvasContent);

            // Line drawing starts only when the brush is working, the canvas is in None mode (set
            // by RefreshCursor for line modes) and a line mode is chosen.
            if (ToolbarViewModel.IsBrushWorking && InkCanvasContent.EditingMode == InkCanvasEditingMode.None && ToolbarViewModel.BrushConfig.LineMode != LineModeEnum.None)
            {
                var attr = InkCanvasContent.DefaultDrawingAttributes;
                // The preview line uses the pen colour at alpha 50, so it appears faint until the
                // real stroke replaces it.
                _strokeIndicate.DrawingAttributes.Color = Color.FromArgb(50, attr.Color.R, attr.Color.G, attr.Color.B);

                _strokeIndicate.StylusPoints[0] = new StylusPoint(startPoint.X, startPoint.Y);
                _strokeIndicate.StylusPoints[1] = new StylusPoint(startPoint.X, startPoint.Y);

                _mousedown = true;
                // The press point becomes the first entry of the down/up list that
                // InkCanvasPreviewMouseUp completes.
                _downUpPointsList.Add(new Point(_strokeIndicate.StylusPoints[0].X, _strokeIndicate.StylusPoints[0].Y));
            }
        }

        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        public void InkCanvasPreviewMouseMove(object sender, MouseEventArgs e)
        {
            //当前鼠标坐标
            Point endPoint = e.GetPosition(InkCanvasContent);

            // This gate checks CurrentEditingMode, the backed-up property, rather than the
            // canvas's own EditingMode.
            if (_mousedown && ToolbarViewModel.IsBrushWorking && CurrentEditingMode == InkCanvasEditingMode.None && ToolbarViewModel.BrushConfig.LineMode != LineModeEnum.None)
            {
                //修改终点坐标
                if (ToolbarViewModel.BrushConfig.LineMode == LineModeEnum.Wave)
                {
                    // For waves, the preview end snaps to the same axis that DrawWaveLine will
                    // choose, so the preview and the result agree.
                    if (IsHorizontalWave(new Point(_strokeIndicate.StylusPoints[0].X, _strokeIndicate.StylusPoints[0].Y), new Point(endPoint.X, endPoint.Y)))
                    {
                        _strokeIndicate.StylusPoints[1] = new StylusPoint(endPoint.X, _strokeIndicate.StylusPoints[0].Y);
                    }
                    else
                    {
                        _strokeIndicate.StylusPoints[1] = new StylusPoint(_strokeIndicate.StylusPoints[0].X, endPoint.Y);
                    }
                }
                else
                {
                    _strokeIndicate.StylusPoints[1] = new StylusPoint(endPoint.X, endPoint.Y);
                }
                //插入这条线
                if (!InkCanvasContent.Strokes.Contains(_strokeIndicate))
                {
                    // The indicator is added once and then updated in place on later moves.
                    InkCanvasContent.Strokes.Add(_strokeIndicate);
                }
            }
        }

        /// <summary>
        /// 鼠标抬起事件
        /// </summary>
        public void InkCanvasPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            //处理铅笔的线条
            if (_mousedown && ToolbarViewModel.BrushConfig.LineMode != LineModeEnum.None && InkCanvasContent.EditingMode != InkCanvasEditingMode.EraseByPoint && InkCanvasContent.EditingMode != InkCanvasEditingMode.EraseByStroke)
            {
                // The up point is the indicator's second point, which for waves is already
                // axis-snapped. A click without movement gives a zero-length stroke, so
                // DrawWaveLine and DrawStraightDottedLine add nothing.
                _mousedown = false;
                //计算抬笔了
                //绘制线段
                _downUpPointsList.Add(new Point(_strokeIndicate.StylusPoints[1].X, _strokeIndicate.StylusPoints[1].Y));
                // The stroke built from the two points is never in the canvas. The line drawers
                // replace it with their own strokes.
                DrawLineManager(InkCanvasContent, new Stroke(new StylusPointCollection(_downUpPointsList)));

                //清除线段
                ClearIndicateLine();
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// 快捷键处理
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            // Alt+F4 is marked handled so the keyboard shortcut does not close the overlay.
            if (e.KeyStates == Keyboard.GetKeyStates(Key.F4) && Keyboard.Modifiers == ModifierKeys.Alt)
            {
                e.Handled = true;
            }
        }

        private void BtnPrevious_OnClick(object sender, RoutedEventArgs e)
        {
            // Broadcasts a page turn with "-1" for previous. For PPT layers, annotations in the
            // clearing area are erased, which also updates the layer's saved strokes.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                TeachCenterBookMsg.MSG_LAYERTURNPAGE, "-1");
            var layer = MainWin.LayerManagerService.GetTopMainlayer();
            if (layer == null)
            {
                return;
            }
            if (layer.Layer.GetResourceTypeInfo().TypeFile == AddinService.Enum.Resource.FormatType.Ppt)
            {
                //批注页变更了
                ClearStrokes();
            }
        }

        private void BtnNext_OnClick(object sender, RoutedEventArgs e)
        {
            // Same as BtnPrevious_OnClick but sends "1" for next.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                        TeachCenterBookMsg.MSG_LAYERTURNPAGE, "1");
            var layer = MainWin.LayerManagerService.GetTopMainlayer();
            if (layer == null)
            {
                return;
            }
            if (layer.Layer.GetResourceTypeInfo().TypeFile == AddinService.Enum.Resource.FormatType.Ppt)
            {
                //批注页变更了
                ClearStrokes();
            } 
        }

        /// <summary>
        /// 最顶层图层改变消息处理回调
        /// </summary>
        /// <param name="topLayer"></param>
        private void TopLayerChangedCallBack(object topLayer)
        {
            // A payload that is not a LayerItem means no specific layer. If the stack is empty,
            // effects and strokes are reset, and the state is marked as native so the next normal
            // layer shows the main window again.
            if (!(topLayer is LayerItem))
            {
                if (MainWin.LayerManagerService.GetTopMainlayer() == null)
                {
                    ResetEffect();
                    InitStrokes(null);
                    _bIsTopMostNative = true;
                }
                DispatcherUtils.Invoke(new Action(() =>
                {
                    PptButtons.Visibility = Visibility.Collapsed;
                }));
                if (TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.OnDesk)
                {
                    TaskBarUtils.SetTop(false);
                }
                return;
            }
            var layerItem = (LayerItem)topLayer;
            DispatcherUtils.Invoke(new Action(() =>
            {
                // Page-turn buttons are shown only for layers that pass NeedShowTurnPageButton.
                PptButtons.Visibility = NeedShowTurnPageButton(layerItem)
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }));
            if (!layerItem.IsNativeMedia)
            {
                // The main window is shown again only on the change from a native-media top layer
                // to a normal one.
                if (_bIsTopMostNative)
                {
                    MainWin.Show();
                    if (TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.OnDesk)
                        TaskBarUtils.SetTop(true);
                }

                _bIsTopMostNative = false;
            }
            else
            {
                // The main window hides when a native-media layer comes to the top, or when no
                // layer is yet bound to the strokes.
                if (!_bIsTopMostNative || _topNormalLayer == null)
                {
                    MainWin.Hide();
                }
                _bIsTopMostNative = true;
            }
            // The same layer arriving again is not reloaded unless it asks for ManualRefresh,
            // which keeps the canvas strokes as they are.
            if(Equals(layerItem,_topNormalLayer) && !layerItem.ManualRefresh)
            {
                return;
            }
            // Stroke and blank layers keep the current tool effects; every other layer type
            // collapses the task toolbar and resets effects before loading its strokes.
            if(layerItem.LayerType != LayerType.Stroke && layerItem.LayerType != LayerType.Blank)
            {
                if (LeftTaskToolBar != null)
                {
                    LeftTaskToolBar.CollapseToolBar();
                }
                ResetEffect();
            }
           
            InitStrokes(layerItem);
        }

        /// <summary>
        /// 判断当前图层，是否需要显示翻页按钮
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        private bool NeedShowTurnPageButton(LayerItem layer)
        {
            // Shown for PPT files and for the two topic resource types; a null layer or inner
            // layer gives false.
            if (layer == null || layer.Layer == null)
            {
                return false;
            }
            ResourceTypeInfo typeInfo = layer.Layer.GetResourceTypeInfo();
            return typeInfo.TypeFile == AddinService.Enum.Resource.FormatType.Ppt ||
                   typeInfo.TypeHot == AddinService.Enum.Resource.HotType.Resource_Topic ||
                   typeInfo.TypeHot == AddinService.Enum.Resource.HotType.Resource_Topic_Old;
        }

        #region Internal interface

        public IntPtr WindowHandle { get; set; }

        public void Register()
        {
            TeacherCenterFactory.FloatWindowService.Register(this);
        }

        public void UnRegister()
        {
            TeacherCenterFactory.FloatWindowService.UnRegister(this);
        }

        /// <summary>
        /// Toolbar visibility follows bShow only when the window was not hidden through
        /// SetVisible(false).
        /// </summary>
        public void Refresh(bool bShow)
        {
            if (bShow)
            {
                lock (SyncRoot)
                {
                    if (!_bManualHide)
                    {
                        RightMiniToolBar.Visibility = Visibility.Visible;
                        LeftTaskToolBar.Visibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                lock (SyncRoot)
                {
                    if (!_bManualHide)
                    {
                        RightMiniToolBar.Visibility = Visibility.Collapsed;
                        LeftTaskToolBar.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        public AddinService.Enum.TeachCondition[] HideConditions
        {
            // A new single-entry array is built on each read, and assignments are ignored.
            get { return new[]
            {
                AddinService.Enum.TeachCondition.HideBrush,
            }; }
            set { }
        }

        public void Dispose()
        {
            if (_topNormalLayer != null)
            {
                _topNormalLayer = null;
            }
            // Each child view is disposed if present before the messages and the float window
            // registration are removed and the window is closed.
            if(StudentCommentCtrol!=null)
            {
                StudentCommentCtrol.Dispose();
            }
            if(RandomNameCtrol != null)
            {
                RandomNameCtrol.Dispose();
            }
            if(ClockView != null)
            {
                ClockView.Dispose();
            }
            if(HandsUpView!=null)
            {
                HandsUpView.Dispose();
            }
            if(ScreenBroadcastSettingView!=null)
            {
                ScreenBroadcastSettingView.Dispose();
            }
            UnregisterMsg();
            UnRegister();
            Close();
        }

        /// <summary>
        /// 初始化笔迹
        /// </summary>
        public void InitStrokes(LayerItem item)
        {
            // The layer is unbound before the clear, so the clear's StrokesChanged event does not
            // overwrite the previous layer's saved strokes with an empty set.
            if (_topNormalLayer != null)
            {
                _topNormalLayer = null;
            }
            ClearStrokes(true);
            // A null item leaves an empty canvas with no bound layer, so later edits are saved
            // nowhere.
            if (item == null)
            {
                return;
            }
            //设置横纵向比例
            var systemResolution = ScreenUtils.ScreenResolution;
            var systemScaleRate = ScreenUtils.SysDpiSize;
            _topNormalLayer = item;
            // Adding strokes fires StrokesOnStrokesChanged and sets IsStrokeChanged. The saved
            // value is restored at the end, so loading alone does not mark the layer as changed.
            bool tmpFlag = _topNormalLayer.IsStrokeChanged;
            _topNormalLayer.IsStrokeChanged = false;
            if (_topNormalLayer.Strokes == null)
            {
                // A layer with no strokes yet gets a clone of the now empty canvas. A non-empty
                // set is added to the canvas as is.
                _topNormalLayer.Strokes = InkCanvasContent.Strokes.Clone();
            }
            else if (_topNormalLayer.Strokes.Count > 0)
            {
                InkCanvasContent.Strokes.Add(_topNormalLayer.Strokes);
            }
            var widthscale = systemResolution.Width / (double)systemScaleRate;
            var heightscale = systemResolution.Height / (double)systemScaleRate;
            // A zero client size means the layer never recorded one, so the current canvas size is
            // taken.
            if(Math.Abs(_topNormalLayer.ClientWidth)<0.001)
            {
                _topNormalLayer.ClientWidth = widthscale;
            }
            if(Math.Abs(_topNormalLayer.ClientHeight)<0.001)
            {
                _topNormalLayer.ClientHeight = heightscale;
            }
            // If the recorded size differs by more than one unit, strokes are scaled to the
            // current size. For example, a layer saved at 1280 wide shown at 1920 wide gives
            // wDelta 1.5.
            if(Math.Abs(widthscale-_topNormalLayer.ClientWidth)>1 || Math.Abs(heightscale-_topNormalLayer.ClientHeight)>1)
            {
                double wDelta = widthscale / _topNormalLayer.ClientWidth;
                double hDelta = heightscale / _topNormalLayer.ClientHeight;
                //做一次缩放处理
                ScaleStrokes(wDelta, hDelta);
                _topNormalLayer.ClientWidth = widthscale;
                _topNormalLayer.ClientHeight = heightscale;
            }
            // A pending horizontal offset is applied through ManageViewH, which moves the strokes
            // by the difference from the offset already applied.
            if(Math.Abs(_topNormalLayer.HOffset - _topNormalLayer.HOldOffset)>0.001)
            {
                ManageViewH(_topNormalLayer.HOffset);
            }
            // Removing before adding keeps exactly one handler on the stroke collection.
            InkCanvasContent.Strokes.StrokesChanged -= StrokesOnStrokesChanged;
            InkCanvasContent.Strokes.StrokesChanged += StrokesOnStrokesChanged;
            _topNormalLayer.IsStrokeChanged = tmpFlag;
        }

        public void GetStrokes(ref StrokeCollection strokes)
        {
            // Returns an independent copy, so the layer's saved strokes are not affected by later
            // canvas edits.
            strokes = InkCanvasContent.Strokes.Clone();
        }

        public void ManageViewH(double hoffset)
        {
            // The change handler is detached so moving strokes does not count as an edit. The
            // moved set is saved to the layer explicitly below.
            InkCanvasContent.Strokes.StrokesChanged -= StrokesOnStrokesChanged;
            //保存当前的编辑状态
            var lastEditMode = InkCanvasContent.EditingMode;
            var dx = hoffset;
            if (_topNormalLayer != null)
            {
                _topNormalLayer.HOffset = dx ;
            }
            InkCanvasContent.Select(InkCanvasContent.Strokes);
            // Moves every stroke by the difference between the new and the previously applied
            // offset. For example, HOldOffset 100 and hoffset 160 shift the strokes 60 units to
            // the right.
            InkCanvasContent.GetSelectedStrokes().Transform(new Matrix(1,0,0,1,dx - (_topNormalLayer != null ? _topNormalLayer.HOldOffset : 0d), 0), false);
            //强制取消对象选择状态，但是笔迹已存在
            InkCanvasContent.EditingMode = InkCanvasEditingMode.Ink;
            //还原初始编辑状态
            InkCanvasContent.EditingMode = lastEditMode;
            if (_topNormalLayer != null)
            {
                _topNormalLayer.HOldOffset = dx;
                StrokeCollection tmpStroke = new StrokeCollection();
                GetStrokes(ref tmpStroke);
                _topNormalLayer.Strokes = tmpStroke;
            }
            InkCanvasContent.Strokes.StrokesChanged += StrokesOnStrokesChanged;
        }

        /// <summary>
        /// 把笔迹进行缩放
        /// </summary>
        /// <param name="rWidth"></param>
        /// <param name="rHeight"></param>
        private void ScaleStrokes(double rWidth, double rHeight)
        {
            // Scales every stroke about the canvas origin with the handler detached. InitStrokes
            // updates the layer's client size right after.
            InkCanvasContent.Strokes.StrokesChanged -= StrokesOnStrokesChanged;
            //保存当前的编辑状态
            var lastEditMode = InkCanvasContent.EditingMode;

            //选中所有笔画 
            InkCanvasContent.Select(InkCanvasContent.Strokes);
            //对所有笔画执行变换操作 
            InkCanvasContent.GetSelectedStrokes().Transform(new Matrix(rWidth, 0, 0, rHeight, 0, 0), false);
            //强制取消对象选择状态，但是笔迹已存在
            InkCanvasContent.EditingMode = InkCanvasEditingMode.Ink;

            //还原初始编辑状态
            InkCanvasContent.EditingMode = lastEditMode;
            InkCanvasContent.Strokes.StrokesChanged += StrokesOnStrokesChanged;
        }

        /// <summary>
        /// Every add, erase or clear while a layer is bound marks it changed and replaces its saved
        /// strokes with a full copy of the canvas.
        /// </summary>
        private void StrokesOnStrokesChanged(object sender, StrokeCollectionChangedEventArgs strokeCollectionChangedEventArgs)
        {
            if(_topNormalLayer!=null)
            {
                _topNormalLayer.IsStrokeChanged = true;
                StrokeCollection strokes = new StrokeCollection();
                GetStrokes(ref strokes);
                _topNormalLayer.Strokes = strokes;
            }
        }

        public void SetStartLocation()
        {
        }

        private void AiDesktopWindow_OnStateChanged(object sender, EventArgs e)
        {
            // Minimizing hides the main window and raises AfterStateChanged.
            if (WindowState == WindowState.Minimized)
            {
                MainWin.Hide();

                OnAfterStateChanged();
            }
            else
            {
                // On restore, the Normal state always shows the main window. On the desktop it
                // uses the same rule as ChangeTeachModel: show only when a top layer exists and
                // there are at least three layer items or the top layer is not native media.
                if (TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.Normal)
                {
                    MainWin.Show();
                }
                else
                {
                    var layer = MainWin.LayerManagerService.GetTopMainlayer();
                    if (layer != null)
                    {
                        if (MainWin.LayerManagerService.LayerItemList.Count >= 3 || !layer.IsNativeMedia)
                        {
                            MainWin.Show();
                        }
                    }
                }
            }
        }

        protected virtual void OnAfterStateChanged()
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot leave a null to invoke.
            var handler = AfterStateChanged;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        #endregion
    }
}
