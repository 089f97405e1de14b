/*
 * Shows a pop-up with student comment and ranking details, sized to its contents and placed on a
 * Canvas. A messenger message carrying a ClassCommentMessage is marshalled to the UI thread and,
 * if it passes filters, reloads the view model's list. SetSizeAndPos sizes the panel from the
 * student list in a parent control's Tag, then positions it either centered on the screen or next
 * to that control. ShowAndActive makes it visible and starts the view model from either a
 * GroupEvaluate or a student list. A title-bar drag moves it inside the Canvas, using offsets that
 * SetPos first caches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.Xmpp;
using RalmeNix.Core;
using RalmeNix.JsonModel.Evaluate.GetEvaluateRankList;
using RalmeNix.JsonModel.Schoolbag.GetStudentStatus;
using RalmeNix.TeacherCenter.ViewModel.ToolImpls;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    /// StudentCommentDetailView.xaml 的交互逻辑
    /// </summary>
    public partial class StudentCommentDetailView : UserControl, IDesktopTool
    {
        private FrameworkElement _parentCtrl;
        private Canvas _clientArea;
        /// <summary>
        /// Starting size of the panel; SetSize replaces it before SetPos centers or anchors the
        /// panel by it.
        /// </summary>
        private double _dFullWidth = 924;
        private double _dFullHeight = 600;
        private double _canvasLeft;
        private double _canvasTop;
        private Point _basePoint, _movePoint;
        private bool _moved;
        private bool _mouseDown;

        public StudentCommentDetailView()
        {
            InitializeComponent();
            var msger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            DataContext = new StudentCommentDetailViewModel();
            //监听消息
            msger.UnRegister(TeachCenterBookMsg.MSG_STUDENTCOMMENT, this);
            // Unregister-then-register keys the handler to this instance; the payload arrives off
            // the UI thread, so it is dispatched before touching the view model.
            msger.Register(TeachCenterBookMsg.MSG_STUDENTCOMMENT, (ClassCommentMessage o) =>
            {
                DispatcherUtils.Invoke(() =>
                {
                    ReflushCommentData(o);
                });
            }, this);
        }

        private void ReflushCommentData(ClassCommentMessage cMsg)
        {
            // The list is reloaded with GetDataList(false) only when the view model exists, the
            // message is non-null, zanState is not "3" and evaluateObjectType is non-empty.
            var vm = this.DataContext as StudentCommentDetailViewModel;
            if (vm == null)
            {
                return;
            }
            if (cMsg == null)
            {
                return;
            }
            if ("3" == cMsg.zanState)
            {
                return; //表示PC端发送消息
            }
            if (string.IsNullOrEmpty(cMsg.evaluateObjectType))
            {
                return;
            }
            vm.GetDataList(false);
        }

        public void SetSizeAndPos(FrameworkElement parentCtrl = null)
        {
            _parentCtrl = parentCtrl;
            // SetSize must run first because SetPos places the panel using the
            // _dFullWidth/_dFullHeight values it computes.
            SetSize();
            SetPos();
        }

        private void SetPos()
        {
            if (_clientArea == null)
            {
                // Setting _clientArea here is what lets the drag handlers work, since they measure
                // against it.
                _clientArea = VisualTreeUtils.GetParentObject<Canvas>(this, "");
            }

            var parWindow = System.Windows.Window.GetWindow(this);
            // The full screen bounds are used, not the working area.
            var dScreenSize = GetCurrentScreenSize(parWindow, true);

            // Without an anchor the panel is centered with small offsets; a 1920x1080 screen and a
            // 924x650 panel give left (1920-924-6)/2 = 495 and top (1080-650+36)/2 = 233.
            var cLeft = (dScreenSize.Width - _dFullWidth - 6) / 2;
            var cTop = (dScreenSize.Height - _dFullHeight + 36) / 2;
            if (_parentCtrl != null)
            {
                // The screen point of the parent's bottom-right corner.
                var pTopleft = _parentCtrl.PointToScreen(new Point(_parentCtrl.ActualWidth, _parentCtrl.ActualHeight));
                // If the panel plus a 5 pixel gap would pass the screen's right edge, it is
                // right-aligned to the parent's right edge and raised above the parent.
                if ((_dFullWidth + pTopleft.X + 5) > dScreenSize.Width)
                {
                    cLeft = (pTopleft.X - _dFullWidth);
                    cTop = (pTopleft.Y - _dFullHeight - _parentCtrl.ActualHeight - 1);
                }
                else
                {
                    // Otherwise it opens to the right of the parent, its bottom 6 pixels below the
                    // parent's bottom.
                    cLeft = pTopleft.X + 8;
                    cTop = (pTopleft.Y - _dFullHeight + 6);
                }
            }
            Canvas.SetLeft(this, cLeft);
            Canvas.SetTop(this, cTop);

            // The drag handlers start from these cached offsets.
            _canvasLeft = Canvas.GetLeft(this);
            _canvasTop = Canvas.GetTop(this);
        }

        private void SetSize()
        {
            if (_parentCtrl == null)
            {
                // Without an anchor the panel has a fixed 924x650 size and a scrolling, top-left
                // aligned list.
                ScrollViewerTouchContentStudent.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                LstRankStudent.HorizontalAlignment = HorizontalAlignment.Left;
                LstRankStudent.VerticalAlignment = VerticalAlignment.Top;
                _dFullWidth = 924;
                _dFullHeight = 650;
            }
            else
            {
                ScrollViewerTouchContentStudent.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                LstRankStudent.HorizontalAlignment = HorizontalAlignment.Center;
                LstRankStudent.VerticalAlignment = VerticalAlignment.Center;
                // A missing or empty list returns early, leaving Width and Height as they were.
                var studentList = _parentCtrl.Tag as IEnumerable<StudentStatus>;
                if (studentList == null)
                {
                    return;
                }
                var count = studentList.ToList().Count;
                if (count <= 0)
                {
                    return;
                }

                var iLeft = 30;
                var iHMargin = 10;
                var iWMargin = 10;
                var iWS = 120;
                var iHS = 155;
                var iL = 3;
                // Each card slot is 143 wide and 175 tall, giving a base height of 285 and a
                // four-column base width of 632.
                _dFullHeight = 40 + (iHMargin + (iWMargin + iHS + iWMargin) + iHMargin) + 50;
                _dFullWidth = iLeft + (iWMargin + iWS + iWMargin + iL) * 4 + iLeft;

                if (count == 1)
                {
                    // One student gets a fixed 250 wide panel.
                    _dFullWidth = 250;
                }
                else if (count <= 4)
                {
                    // Two to four students set the width to 60 + 143 per card; 3 students give
                    // 489.
                    _dFullWidth = iLeft + count * (iWMargin + iWS + iWMargin + iL) + iLeft;
                }
                else
                {
                    // Five to sixteen students stay at four columns and add one 175 row per full
                    // or partial extra row plus 3; 10 students give height 285 + 2*175 + 3 = 638,
                    // and 8 give 285 + 175 + 3 = 463.
                    var cYu = count % 4;
                    var dTheight = (float)count / 4;
                    if (dTheight <= 4)
                    {
                        if (cYu == 0)
                        {
                            _dFullHeight += ((int)dTheight - 1) * (iWMargin + iHS + iWMargin) + iL;
                        }
                        else
                        {
                            _dFullHeight += (int)dTheight * (iWMargin + iHS + iWMargin) + iL;
                        }
                    }
                    else
                    {
                        var iLM = 6;
                        cYu = count % iLM;
                        dTheight = (float)count / iLM;
                        // More than sixteen students switch to six columns, width 918. 17 or 18
                        // students give height 638; above 18 the height is capped at 813 and the
                        // list scrolls.
                        _dFullWidth = iLeft + iLM * (iWMargin + iWS + iWMargin + iL) + iLeft;
                        if (dTheight <= 3)
                        {
                            if (cYu == 0)
                            {
                                _dFullHeight += ((int)dTheight - 1) * (iWMargin + iHS + iWMargin) + iL;
                            }
                            else
                            {
                                _dFullHeight += (int)dTheight * (iWMargin + iHS + iWMargin) + iL;
                            }
                        }
                        else
                        {
                            _dFullHeight += 3 * (iWMargin + iHS + iWMargin) + iL;
                            ScrollViewerTouchContentStudent.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                        }
                    }
                }
            }

            // The computed size is applied only on paths that reach here.
            Width = _dFullWidth;
            Height = _dFullHeight;
        }

        /// <summary>
        /// The screen is chosen by the point 100 pixels inside the window's top-left corner; bFull
        /// picks Bounds over WorkingArea.
        /// </summary>
        private Size GetCurrentScreenSize(Window parWindow, bool bFull = false)
        {
            foreach (var screen in System.Windows.Forms.Screen.AllScreens)
            {
                if (screen.Bounds.Contains((int)parWindow.Left + 100, (int)parWindow.Top + 100))
                {
                    if (bFull)
                    {
                        return new Size(screen.Bounds.Width, screen.Bounds.Height);
                    }
                    return new Size(screen.WorkingArea.Width, screen.WorkingArea.Height);
                }
            }

            // If no screen contains that point, the first entry of AllScreens is used.
            var p = System.Windows.Forms.Screen.AllScreens[0];
            if (bFull)
            {
                return new Size(p.Bounds.Width, p.Bounds.Height);
            }
            return new Size(p.WorkingArea.Width, p.WorkingArea.Height);
        }

        private void CloseBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // Close only hides the panel; it stays registered and keeps its view model.
            this.Visibility = Visibility.Collapsed;
        }

        private void GridTitle_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Unlike the broadcast panel, the press does not re-read Canvas.Left/Top; the drag
            // continues from the offsets cached by SetPos or the previous drag.
            this._basePoint = e.GetPosition(_clientArea);
            this._movePoint = e.GetPosition(_clientArea);
            this._mouseDown = true;
        }

        private void GridTitle_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.GetPosition(_clientArea) == this._movePoint)
            {
                return;
            }

            if (!this._mouseDown || e.MouseDevice.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            GridTitle.CaptureMouse();

            this._movePoint = e.GetPosition(_clientArea);

            // Clamping matches the broadcast panel: left in [0, Width - ActualWidth], top in [0,
            // Height - ActualHeight], with out-of-range values snapping to 0.
            if (_canvasLeft <= _clientArea.Width - this.ActualWidth)
            {
                //判断是否移动
                if (Math.Abs(_movePoint.X - _basePoint.X) > 0)
                {
                    _moved = true;
                }

                _canvasLeft += _movePoint.X - _basePoint.X;
                if (_canvasLeft < 0)
                {
                    _canvasLeft = 0;
                }
                if (_canvasLeft > _clientArea.Width - this.ActualWidth)
                {
                    _canvasLeft = _clientArea.Width - this.ActualWidth;
                }
                Canvas.SetLeft(this, _canvasLeft);
            }
            else
            {
                _canvasLeft = 0;
                Canvas.SetLeft(this, _canvasLeft);
            }
            if (_canvasTop >= 0)
            {
                //判断是否移动
                if (Math.Abs(_movePoint.Y - _basePoint.Y) > 0)
                {
                    _moved = true;
                }

                _canvasTop += _movePoint.Y - _basePoint.Y;
                if (_canvasTop < 0)
                {
                    _canvasTop = 0;
                }
                if (_canvasTop > _clientArea.Height - this.ActualHeight)
                {
                    _canvasTop = _clientArea.Height - this.ActualHeight;
                }
                Canvas.SetTop(this, _canvasTop);
            }
            else
            {
                _canvasTop = 0;
                Canvas.SetTop(this, _canvasTop);
            }

            _basePoint = e.GetPosition(_clientArea);
            _movePoint = e.GetPosition(_clientArea);
        }

        private void GridTitle_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Capture is released on every release; the event is marked handled only after a real
            // drag.
            GridTitle.ReleaseMouseCapture();

            e.Handled = this._moved;
            this._moved = false;
            this._mouseDown = false;
        }

        public void Collapse(bool? bVisable)
        {
            if (this.Visibility == Visibility.Collapsed)
            {
                return;
            }
            // Unlike the broadcast panel, this runs on the caller's thread.
            this.Visibility = Visibility.Collapsed;
        }

        public void ShowAndActive(object param)
        {
            // The panel is shown before the view model is started; a null or other param type only
            // shows it, leaving the data unchanged.
            this.Visibility = Visibility.Visible;
            var dataVm = this.DataContext as StudentCommentDetailViewModel;
            if (dataVm == null)
            {
                return;
            }

            if (param is GroupEvaluate)
            {
                dataVm.Init(param as GroupEvaluate);
            }
            else if (param is IEnumerable<StudentStatus>)
            {
                dataVm.Init(param as IEnumerable<StudentStatus>);
            }
        }
    }
}
