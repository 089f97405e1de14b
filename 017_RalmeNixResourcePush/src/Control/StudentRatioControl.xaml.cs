/*
 * Code-behind for a per-student result card. When AnsweInfo changes to a result whose TaskType
 * differs from the last one seen, it builds a matching snapshot view in SnapShotPresenter. Types
 * "0" and "1" get a PLSnapShotControl, "4" gets a mind-map snapshot, and "6" gets a picture
 * snapshot. The private TaskType field stores the last type, so the view is rebuilt only on a type
 * change, and otherwise the existing child follows new values through its bindings. The
 * change-student button raises ChanageEvent with the current student id, and SetGlobalFontSize
 * forwards the size only to a PLSnapShotControl child.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AddinService.Model.Ratio;

namespace RalmeNix.ResourcePush.Control
{
    /// <summary>
    /// Carries the id of the student whose card raised ChanageEvent.
    /// </summary>
    public class EventStudentIdArg:EventArgs
    {
        public string studentId { get; set; }
    }

    public delegate void EventChanageStudentHandler(EventStudentIdArg e);

    /// <summary>
    /// StudentRatioControl.xaml 的交互逻辑
    /// </summary>
    public partial class StudentRatioControl : UserControl
    {
        /// <summary>
        /// Last task type a view was chosen for. It starts null, so the first result with a
        /// non-null TaskType always builds a view.
        /// </summary>
        private string TaskType;

        public static readonly DependencyProperty AnsweInfoProperty = DependencyProperty.Register(
            "AnsweInfo", typeof (TaskResultModel), typeof (StudentRatioControl),
            new PropertyMetadata(null, new PropertyChangedCallback(AnswerChanged)));

        public static readonly DependencyProperty isFirstChanncelProperty = DependencyProperty.Register(
            "isFirstChanncel", typeof (bool), typeof (StudentRatioControl), new PropertyMetadata(false));

        public static readonly DependencyProperty ShowVisibilityProperty = DependencyProperty.Register(
            "ShowVisibility", typeof (Visibility), typeof (StudentRatioControl), new PropertyMetadata(Visibility.Visible));

        public TaskResultModel AnsweInfo
        {
            get { return (TaskResultModel)this.GetValue(AnsweInfoProperty); }
            set { SetValue(AnsweInfoProperty, value); }
        }

        /// <summary>
        /// Runs on every AnsweInfo change and decides whether the snapshot child has to be
        /// replaced.
        /// </summary>
        private static void AnswerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ratioControl = d as StudentRatioControl;
            if (ratioControl != null)
            {
                // A null AnsweInfo or TaskType leaves the current child unchanged. For example,
                // moving from one "0" result to another "0" result keeps the same
                // PLSnapShotControl.
                if (ratioControl.AnsweInfo != null && ratioControl.AnsweInfo.TaskType != null && ratioControl.AnsweInfo.TaskType != ratioControl.TaskType)
                {
                    // The type is recorded before the branch. An unhandled type such as "2" is
                    // therefore remembered while the previous child stays shown, and returning to
                    // the earlier type later rebuilds the view.
                    ratioControl.TaskType = ratioControl.AnsweInfo.TaskType;
                    if (ratioControl.TaskType.Equals("0") || ratioControl.TaskType.Equals("1"))
                    {
                        // Passing the type lets "1" turn on the snapshot-selection behaviour of
                        // the icon click.
                        var pLSnapShotCtl = new PLSnapShotControl(ratioControl.TaskType);
                        // Binds to this card's AnsweInfo, so ControlDataContent follows later
                        // results of the same type without a rebuild.
                        var snapContentDataContentBinding = new Binding()
                        {
                            Path = new PropertyPath("AnsweInfo"),
                            Source = ratioControl
                        };

                        // Gives the child the card's DataContext, which ShowPaperResource expects
                        // to be a ResultRatioViewModel.
                        var pLSnapShotContentBinding = new Binding()
                                                           {
                                                               Path = new PropertyPath("DataContext"),
                                                               Source = ratioControl
                                                           };
                        BindingOperations.SetBinding(pLSnapShotCtl, PLSnapShotControl.ControlDataContentProperty, snapContentDataContentBinding);
                        BindingOperations.SetBinding(pLSnapShotCtl, FrameworkElement.DataContextProperty, pLSnapShotContentBinding);

                        ratioControl.SnapShotPresenter.Child = pLSnapShotCtl;
                    }
                    else if (ratioControl.TaskType.Equals("4"))
                    {
                        var mindMap = new MindMapSnapShotControl();
                        // An empty path with no Source binds ControlDataContent to the child's own
                        // DataContext, inherited from the card once placed in the presenter,
                        // rather than to AnsweInfo.
                        var mindMapBinding = new Binding()
                        {
                            Path = new PropertyPath(""),
                        };
                        BindingOperations.SetBinding(mindMap, MindMapSnapShotControl.ControlDataContentProperty, mindMapBinding);
                        ratioControl.SnapShotPresenter.Child = mindMap;
                    }
                    else if (ratioControl.TaskType.Equals("6"))
                    {
                        var pictureSnapShotControl = new PictrueSnapShotControl()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch
                        };

                        // The same inherited-DataContext binding as the mind-map case.
                        var picSnapShotCtBinding = new Binding()
                        {
                            Path = new PropertyPath(""),
                        };
                        BindingOperations.SetBinding(pictureSnapShotControl, PictrueSnapShotControl.ControlDataContentProperty, picSnapShotCtBinding);
                        ratioControl.SnapShotPresenter.Child = pictureSnapShotControl;
                    }
                }
            }
        }

        public bool isFirstChanncel
        {
            get { return (bool)GetValue(isFirstChanncelProperty); }
            set { SetValue(isFirstChanncelProperty, value); }
        }

        public Visibility ShowVisibility
        {
            get { return (Visibility)this.GetValue(ShowVisibilityProperty); }
            set { SetValue(ShowVisibilityProperty, value); }
        }

        public event EventChanageStudentHandler ChanageEvent;


        public StudentRatioControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing when there is no AnsweInfo or no subscriber.
        /// </summary>
        private void ChanageStudent_OnClick(object sender, RoutedEventArgs e)
        {
            if (this.AnsweInfo == null)
            {
                return;
            }
            if (ChanageEvent != null)
            {
                ChanageEvent(new EventStudentIdArg() { studentId = AnsweInfo.studentId });
            }
        }

        private void StudentRatioControl_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Other kinds of snapshot child keep their current font size.
        /// </summary>
        public void SetGlobalFontSize(double fontSize)
        {
            if (SnapShotPresenter.Child is PLSnapShotControl)
            {
                ((PLSnapShotControl)SnapShotPresenter.Child).SetGlobalFontSize(fontSize);
            }
        }
    }
}
