/*
 * Shows class evaluation rankings for students and groups as a floating panel on a parent Canvas,
 * which can be dragged, shrunk to a 68 by 68 icon and expanded again. The constructor creates the
 * view model, makes it the DataContext and subscribes to the student-comment message so incoming
 * comments reach the view model through DispatcherUtils.Invoke. Loading, showing and switching
 * tabs all call the view model's InitData to reload rankings. Expanding and collapsing are
 * Storyboards over Canvas.Left, Canvas.Top, Width and Height; their completion handlers remove the
 * animations and write the final values as local values. The three title mouse handlers share the
 * drag fields, and the drop points they save decide where later animations go.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using AddinService.Message;
using AddinService.Model.Xmpp;
using AddinService.Interface.TeachCenter;
using RalmeNix.Core;
using RalmeNix.JsonModel.Evaluate;
using RalmeNix.TeacherCenter.Helper;
using RalmeNix.TeacherCenter.ViewModel.ToolImpls;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    public partial class StudentCommentView : UserControl, IDisposable, IDesktopTool
    {
        #region 属性值

        /// <summary>
        /// Size of the host area, used to centre the expanded panel and to place the default
        /// minimized position from the right and bottom edges.
        /// </summary>
        private static readonly DependencyProperty OwnerWidthProperty = DependencyProperty.Register("OwnerWidth", typeof(double), typeof(StudentCommentView), new PropertyMetadata());
        private static readonly DependencyProperty OwnerHeightProperty = DependencyProperty.Register("OwnerHeight", typeof(double), typeof(StudentCommentView), new PropertyMetadata());

        /// <summary>
        /// Nearest Canvas ancestor, looked up on Loaded; dragging clamps against its Width and
        /// Height, and expanding does nothing until it is found.
        /// </summary>
        private Canvas _clientArea;
        /// <summary>
        /// Also set as DataContext; ReflushCommentData reads DataContext rather than this field.
        /// </summary>
        private readonly StudentCommentViewModel _vm;

        private Storyboard _sbExpand;
        private Storyboard _sbCollapse;

        /// <summary>
        /// Each stays null until a drag in that state ends, and until then the animations use the
        /// computed centre or bottom-right positions.
        /// </summary>
        private Point? _ptNormal;
        private Point? _ptMini;
        /// <summary>
        /// Current target position, changed by dragging and set before each animation so the
        /// completion handlers can write it back.
        /// </summary>
        private double _canvasLeft;
        private double _canvasTop;
        /// <summary>
        /// Pointer position at the previous drag step, in _clientArea coordinates; each move
        /// applies only the difference since that step.
        /// </summary>
        private Point _basePoint;
        private Point _movePoint;
        /// <summary>
        /// Set once a drag really shifts the panel; the release handler uses it to mark the event
        /// handled and then clears it.
        /// </summary>
        private bool _moved;
        private bool _mouseDown;

        #endregion

        #region 构造函数

        public StudentCommentView()
        {
            InitializeComponent();

            _vm = new StudentCommentViewModel();
            DataContext = _vm;

            // Any earlier registration of this instance for the message is removed first, so the
            // handler is never added twice for it.
            var msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msg.UnRegister(TeachCenterBookMsg.MSG_STUDENTCOMMENT, this);
            msg.Register<ClassCommentMessage>(TeachCenterBookMsg.MSG_STUDENTCOMMENT, 
                o => DispatcherUtils.Invoke(() => ReflushCommentData(o)), this);
        }

        /// <summary>
        /// Drops null messages, messages whose zanState is "3" and messages with an empty
        /// evaluateObjectType; every other message goes to the view model.
        /// </summary>
        private void ReflushCommentData(ClassCommentMessage cMsg)
        {
            var vm = DataContext as StudentCommentViewModel;
            if (vm == null)
                return;
            if (cMsg == null)
                return;
            if ("3" == cMsg.zanState)
                return;
            if (string.IsNullOrEmpty(cMsg.evaluateObjectType))
                return;
            vm.ReflushCommentData(cMsg);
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

        #endregion

        #region event handler

        /// <summary>
        /// Centres the panel in the owner area. Example: OwnerWidth 1920 and FullWidth 800 give a
        /// left of (1920 - 800) / 2 = 560.
        /// </summary>
        private void StudentCommentView_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_clientArea == null)
                _clientArea = VisualTreeUtils.GetParentObject<Canvas>(this);

            _canvasLeft = (OwnerWidth - _vm.FullWidth) / 2;
            _canvasTop = (OwnerHeight - _vm.FullHeight) / 2;

            Canvas.SetLeft(this, _canvasLeft);
            Canvas.SetTop(this, _canvasTop);
            Width = _vm.FullWidth;
            Height = _vm.FullHeight;

            _vm.InitData();
        }

        /// <summary>
        /// Only animates once a Canvas parent has been found, since dragging and positions depend
        /// on it.
        /// </summary>
        private void CkbExpand_OnChecked(object sender, RoutedEventArgs e)
        {
            if (_clientArea == null)
                return;
            ShowExpandStoryboard();
        }

        /// <summary>
        /// Hidden, not Collapsed, so ShowAndActive leaves the expand state as it was when the panel
        /// comes back.
        /// </summary>
        private void BtnHide_OnClick(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
        }

        private void BtnMinimize_OnClick(object sender, RoutedEventArgs e)
        {
            ShowCollapseStoryboard();
        }

        private void EvaluateInfoBtn_OnClick(object sender, RoutedEventArgs e)
        {
            EvaluateInfoMenuBtn.IsOpen = false;
        }

        /// <summary>
        /// Mirrors the popup's open state into the view model; only opening also loads the ask
        /// data.
        /// </summary>
        private void EvaluateInfoMenuBtn_OnIsOpenValueChanged(bool bIsOpen)
        {
            if (!bIsOpen)
            {
                _vm.IsEvaluateInfoWindowShow = false;
                return;
            }
            _vm.IsEvaluateInfoWindowShow = true;
            _vm.ShowAskData();
        }

        /// <summary>
        /// When shown, the tab handler is detached while resetting to the first tab, so setting
        /// SelectedIndex does not run InitData a second time; it is attached again afterwards. When
        /// hidden, the view model's rank refresh timer is unhooked and stopped.
        /// </summary>
        private void StudentCommentView_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs args)
        {
            if ((bool)args.NewValue)
            {
                tabCtrl.SelectionChanged -= Selector_OnSelectionChanged;
                _vm.InitData();
                gdGrp.Visibility = Visibility.Collapsed;
                gdStu.Visibility = Visibility.Visible;
                tabCtrl.SelectedIndex = 0;
                tabCtrl.SelectionChanged += Selector_OnSelectionChanged;
            }
            else
            {
                if (_vm._refreshRankListTimer != null)
                {
                    _vm._refreshRankListTimer.Elapsed -= _vm.RefreshRankListTimerOnElapsed;
                    _vm._refreshRankListTimer.Stop();
                }
            }
        }

        /// <summary>
        /// Tab 0 shows the student grid and reloads with InitData(); tab 1 shows the group grid and
        /// reloads with InitData(true). Other indexes change nothing.
        /// </summary>
        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            switch (tabCtrl.SelectedIndex)
            {
                case 0:
                    gdStu.Visibility = Visibility.Visible;
                    gdGrp.Visibility = Visibility.Collapsed;
                    _vm.InitData();
                    break;
                case 1:
                    gdStu.Visibility = Visibility.Collapsed;
                    gdGrp.Visibility = Visibility.Visible;
                    _vm.InitData(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The clicked button's DataContext is the row's StudentEvaluate, which is passed to
        /// AgreeCommand; other senders or contexts are ignored.
        /// </summary>
        private void AgreeButton_OnClick(object sender, RoutedEventArgs e)
        {
            var uiButton = sender as AiButton;
            if (uiButton == null)
                return;
            var vStudentEvaluate = uiButton.DataContext as StudentEvaluate;
            if (vStudentEvaluate == null)
                return;
            _vm.AgreeCommand.Execute(vStudentEvaluate);
        }

        /// <summary>
        /// Sends the clicked group's GroupEvaluate out on the group-detail message; the view itself
        /// does nothing more with it.
        /// </summary>
        private void GroupImg_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var img = sender as Image;
            if (img == null)
                return;
            var vGroupEvaluate = img.DataContext as RalmeNix.JsonModel.Evaluate.GetEvaluateRankList.GroupEvaluate;
            if (vGroupEvaluate == null)
                return;
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                TeachCenterBookMsg.MSG_GROUPDETAILCOMMENT,vGroupEvaluate);
        }

        /// <summary>
        /// Scrolls the student list to the first visible row whose pinyin matches the chosen entry
        /// of FirstCharList. Hidden rows are skipped and not counted, and a missing PinYin is
        /// filled in from NameHelper.WholeChars before it is tested.
        /// </summary>
        private void LstFirstChars_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (LstFirstChars.SelectedIndex == -1)
                return;
            var model = _vm.FirstCharList[LstFirstChars.SelectedIndex];
            var index = 0;
            foreach (var studentEvaluate in _vm.StudentEvaluateRankList)
            {
                if (studentEvaluate.Visible == Visibility.Collapsed)
                    continue;
                if (string.IsNullOrEmpty(studentEvaluate.PinYin))
                    studentEvaluate.PinYin=NameHelper.WholeChars(studentEvaluate);
                // For the "#" entry, the first row whose leading pinyin character sits at position
                // 0 of FirstChars, or is not in it at all, is the target.
                if (string.CompareOrdinal("#", model.FirstChar) == 0)
                {
                    if (_vm.FirstChars.IndexOf(studentEvaluate.PinYin.First()) < 1)
                    {
                        // Rows are laid out five per line, each line 166 units tall. Example: the
                        // 12th shown row has index 11, so 11 / 5 = 2 and the view scrolls to
                        // 2 * 166 = 332.
                        var i = index / 5;
                        ScrollViewerTouchContentStudent.ScrollToVerticalOffset(i * 166);
                        return;
                    }
                }
                else
                    if (studentEvaluate.studentId == "0")
                        continue;
                    else if (studentEvaluate.PinYin.StartsWith(model.FirstChar))
                    {
                        // The whole-class row is shown first but skipped above without counting,
                        // so this row's place is index + 1.
                        var i = (index + 1) / 5;
                        ScrollViewerTouchContentStudent.ScrollToVerticalOffset(i * 166);
                        return;
                    }
                // Counts only visible rows passed over; in the letter branch the row with
                // studentId "0" is skipped before this and so is never counted.
                index ++;
            }
        }

        #endregion

        #region dispose

        /// <summary>
        /// Forwards disposal to the view model.
        /// </summary>
        public void Dispose()
        {
            _vm.Dispose();
        }

        #endregion

    	#region mouse and window move or expand

        /// <summary>
        /// Both points start at the press position so the first move measures from there;
        /// _mouseDown lets moves that did not begin on the title be ignored.
        /// </summary>
        private void GridTitle_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _basePoint = e.GetPosition(_clientArea);
            _movePoint = e.GetPosition(_clientArea);
            _mouseDown = true;
        }

        /// <summary>
        /// Ignores moves with no change in position, moves with no press from this title and moves
        /// after the button was released.
        /// </summary>
        private void GridTitle_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.GetPosition(_clientArea) == _movePoint)
                return;
            if (!_mouseDown || e.MouseDevice.LeftButton != MouseButtonState.Pressed)
                return;
            // Mouse capture goes to the title bar when expanded and to CkbExpand when minimized,
            // so moves keep arriving even after the pointer leaves that element.
            if (CkbExpand.IsChecked.HasValue && CkbExpand.IsChecked.Value)
                GridTitle.CaptureMouse();
            else
                CkbExpand.CaptureMouse();

            _movePoint = e.GetPosition(_clientArea);

            // Applies the horizontal change and clamps to between 0 and the canvas width minus
            // ActualWidth. Example: width 1920, ActualWidth 800, left 1100 plus a 50 move gives
            // 1150, clamped to 1120. A left already past that limit is reset to 0.
            if (_canvasLeft <= _clientArea.Width - ActualWidth)
            {
                if (Math.Abs(_movePoint.X - _basePoint.X) > 0)
                    _moved = true;
                _canvasLeft += _movePoint.X - _basePoint.X;
                if (_canvasLeft < 0)
                    _canvasLeft = 0;
                if ((_canvasLeft + ActualWidth) > _clientArea.Width)
                    _canvasLeft = _clientArea.Width - ActualWidth;
                Canvas.SetLeft(this, _canvasLeft);
            }
            else
            {
                _canvasLeft = 0;
                Canvas.SetLeft(this, _canvasLeft);
            }
            // Same for the vertical change, clamped to between 0 and the canvas height minus
            // ActualHeight; a negative top is reset to 0.
            if (_canvasTop >= 0)
            {
                if (Math.Abs(_movePoint.Y - _basePoint.Y) > 0)
                    _moved = true;
                _canvasTop += _movePoint.Y - _basePoint.Y;
                if (_canvasTop < 0)
                    _canvasTop = 0;
                if ((_canvasTop + ActualHeight) > _clientArea.Height)
                    _canvasTop = _clientArea.Height - ActualHeight;
                Canvas.SetTop(this, _canvasTop);
            }
            else
            {
                _canvasTop = 0;
                Canvas.SetTop(this, _canvasTop);
            }

            // Resets both points so the next move applies only the change since this one.
            _basePoint = e.GetPosition(_clientArea);
            _movePoint = e.GetPosition(_clientArea);
        }

        /// <summary>
        /// When expanded, the current size becomes the view model's full size and the position
        /// becomes _ptNormal, even without a move. When minimized, capture is released and _ptMini
        /// saved only after a real move.
        /// </summary>
        private void GridTitle_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (CkbExpand.IsChecked.HasValue && CkbExpand.IsChecked.Value)
            {
                GridTitle.ReleaseMouseCapture();
                _vm.FullWidth = ActualWidth;
                _vm.FullHeight = ActualHeight;
                _ptNormal = new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
            }
            else
            {
                if (_moved)
                {
                    CkbExpand.ReleaseMouseCapture();
                    _ptMini = new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
                }
            }
            // After a drag the release is marked handled, so it does not go on to later handlers
            // as a plain release.
            e.Handled = _moved;
            _moved = false;
            _mouseDown = false;
        }

        #endregion

        #region 组件调用

        /// <summary>
        /// Minimizes only when the panel is not collapsed, CkbExpand is not unchecked, and bVisable
        /// has a value; true and false act the same.
        /// </summary>
        public void Collapse(bool? bVisable)
        {
            if (Visibility == Visibility.Collapsed)
                return;
            if (CkbExpand.IsChecked.HasValue && !CkbExpand.IsChecked.Value)
                return;
            if (!bVisable.HasValue)
                return;
            ShowCollapseStoryboard();
        }

        /// <summary>
        /// Coming back from Collapsed also checks CkbExpand, and that starts the expand animation.
        /// Any bool parameter, true or false, opens the evaluate info popup.
        /// </summary>
        public void ShowAndActive(object param)
        {
            var oldValue = Visibility;
            Visibility = Visibility.Visible;
            if (oldValue == Visibility.Collapsed)
                CkbExpand.IsChecked = true;
            if (param!=null&&param is bool)
            {
                EvaluateInfoMenuBtn.IsOpen = true;
            }
            
        }

        #endregion

        #region storyboard

        /// <summary>
        /// Animates from the current position and size to _ptNormal, or to the centre if no
        /// expanded drop point is saved yet, and to the view model's full size. A previous expand
        /// storyboard is paused first.
        /// </summary>
        private void ShowExpandStoryboard()
        {
            var duration = new Duration(new TimeSpan(0, 0, 0, 0, TeachToolbarHelper.AnimateMillisecond));
            var fromLeft = Canvas.GetLeft(this);
            // Canvas.GetLeft and GetTop return NaN when no position was ever set, which would be
            // no valid From value; 0 is used instead.
            if (double.IsNaN(fromLeft))
                fromLeft = 0;
            var fromTop = Canvas.GetTop(this);
            if (double.IsNaN(fromTop))
                fromTop = 0;
            _canvasLeft = _ptNormal != null ? _ptNormal.Value.X : (OwnerWidth - _vm.FullWidth) / 2;
            _canvasTop = _ptNormal != null ? _ptNormal.Value.Y : (OwnerHeight - _vm.FullHeight) / 2;

            if (_sbExpand != null)
                _sbExpand.Pause(this);

            _sbExpand = new Storyboard();
            var sbLeft = new DoubleAnimation
            {
                From = fromLeft,
                To = _canvasLeft,
                Duration = duration
            };
            Storyboard.SetTarget(sbLeft, this);
            Storyboard.SetTargetProperty(sbLeft, new PropertyPath(Canvas.LeftProperty));
            _sbExpand.Children.Add(sbLeft);
            var sbTop = new DoubleAnimation
            {
                From = fromTop,
                To = _canvasTop,
                Duration = duration
            };
            Storyboard.SetTarget(sbTop, this);
            Storyboard.SetTargetProperty(sbTop, new PropertyPath(Canvas.TopProperty));
            _sbExpand.Children.Add(sbTop);
            var sbWidth = new DoubleAnimation
            {
                From = ActualWidth,
                To = _vm.FullWidth,
                Duration = duration
            };
            Storyboard.SetTarget(sbWidth, this);
            Storyboard.SetTargetProperty(sbWidth, new PropertyPath(WidthProperty));
            _sbExpand.Children.Add(sbWidth);
            var sbHight = new DoubleAnimation
            {
                From = ActualHeight,
                To = _vm.FullHeight,
                Duration = duration
            };
            Storyboard.SetTarget(sbHight, this);
            Storyboard.SetTargetProperty(sbHight, new PropertyPath(HeightProperty));
            _sbExpand.Children.Add(sbHight);
            _sbExpand.Completed += SbExpandOnCompleted;
            // Begun as controllable, so later Pause and Remove calls with this element can act on
            // it.
            _sbExpand.Begin(this, HandoffBehavior.SnapshotAndReplace, true);
        }

        /// <summary>
        /// Removing both storyboards stops their held final values from overriding local values, so
        /// later drags and size changes take effect; the final values are then set directly.
        /// </summary>
        private void SbExpandOnCompleted(object sender, System.EventArgs e)
        {
            if (_sbExpand != null)
                _sbExpand.Remove(this);
            if (_sbCollapse != null)
                _sbCollapse.Remove(this);
            Canvas.SetLeft(this, _canvasLeft);
            Canvas.SetTop(this, _canvasTop);
            Width = _vm.FullWidth;
            Height = _vm.FullHeight;
        }

        /// <summary>
        /// Animates to _ptMini, or to OwnerWidth - 387 and OwnerHeight - 76 if no minimized drop
        /// point is saved yet, shrinking to 68 by 68. Any running collapse storyboard is paused
        /// first.
        /// </summary>
        private void ShowCollapseStoryboard()
        {
            var duration = new Duration(new TimeSpan(0, 0, 0, 0, TeachToolbarHelper.AnimateMillisecond));

            if (_sbCollapse != null)
                _sbCollapse.Pause(this);
            _sbCollapse = new Storyboard();

            _canvasLeft = _ptMini != null ? _ptMini.Value.X : OwnerWidth - 387;
            _canvasTop = _ptMini != null ? _ptMini.Value.Y : OwnerHeight - 76;

            var sbLeft = new DoubleAnimation
            {
                From = Canvas.GetLeft(this),
                To = _canvasLeft,
                Duration = duration
            };
            Storyboard.SetTarget(sbLeft, this);
            Storyboard.SetTargetProperty(sbLeft, new PropertyPath(Canvas.LeftProperty));
            _sbCollapse.Children.Add(sbLeft);
            var sbTop = new DoubleAnimation
            {
                From = Canvas.GetTop(this),
                To = _canvasTop,
                Duration = duration
            };
            Storyboard.SetTarget(sbTop, this);
            Storyboard.SetTargetProperty(sbTop, new PropertyPath(Canvas.TopProperty));
            _sbCollapse.Children.Add(sbTop);
            var sbWidth = new DoubleAnimation
            {
                From = ActualWidth,
                To = 68,
                Duration = duration
            };
            Storyboard.SetTarget(sbWidth, this);
            Storyboard.SetTargetProperty(sbWidth, new PropertyPath(WidthProperty));
            _sbCollapse.Children.Add(sbWidth);
            var sbHight = new DoubleAnimation
            {
                From = ActualHeight,
                To = 68,
                Duration = duration
            };
            Storyboard.SetTarget(sbHight, this);
            Storyboard.SetTargetProperty(sbHight, new PropertyPath(HeightProperty));
            _sbCollapse.Children.Add(sbHight);
            _sbCollapse.Completed += SbCollapseOnCompleted;
            _sbCollapse.Begin(this, HandoffBehavior.SnapshotAndReplace, true);
        }


        /// <summary>
        /// Like the expand completion, but it also unchecks CkbExpand so the next check expands the
        /// panel again, and it fixes the size at 68 by 68.
        /// </summary>
        private void SbCollapseOnCompleted(object sender, System.EventArgs e)
        {
            if (_sbExpand != null)
                _sbExpand.Remove(this);
            if (_sbCollapse != null)
                _sbCollapse.Remove(this);
            Canvas.SetLeft(this, _canvasLeft);
            Canvas.SetTop(this, _canvasTop);
            CkbExpand.IsChecked = false;
            Width = 68;
            Height = 68;
        }
        #endregion
    }
}
