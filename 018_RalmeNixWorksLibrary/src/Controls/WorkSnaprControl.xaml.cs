/*
 * A card view for one work item that turns clicks in its template into five direct routed events:
 * preview, check, evaluate, recommended resources and push to class. Each handler reads the item
 * from the clicked element's DataContext and raises its event with that item as Source, so
 * listeners on this control obtain the item from the event args. Six dependency properties carry
 * display options, two of them stored as strings behind bool wrappers. ShowOpreBtn is also read
 * once on Loaded to adjust the name text layout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.WorksLibrary.Controls
{
    /// <summary>
    /// WorkSnaprControl.xaml 的交互逻辑
    /// </summary>
    public partial class WorkSnaprControl
    {

        /// <summary>
        /// All five events use RoutingStrategy.Direct, so they do not bubble. A handler must be
        /// attached on this control itself, for example on the WorkSnaprControl element in the
        /// parent's XAML.
        /// </summary>
        public static readonly RoutedEvent WorkCheckActionEvent = EventManager.RegisterRoutedEvent(
            "WorkCheckAction", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(WorkSnaprControl));

        public static readonly RoutedEvent CheckedActionEvent = EventManager.RegisterRoutedEvent(
            "CheckedAction", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(WorkSnaprControl));

        public static readonly RoutedEvent EvaluateActionEvent = EventManager.RegisterRoutedEvent(
            "EvaluateAction", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(WorkSnaprControl));

        public static readonly RoutedEvent RecommendActionEvent = EventManager.RegisterRoutedEvent(
            "RecommendAction", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(WorkSnaprControl));

        public static readonly RoutedEvent PushActionEvent = EventManager.RegisterRoutedEvent(
            "PushAction", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(WorkSnaprControl));

        public event RoutedEventHandler WorkCheckAction
        {
            add { AddHandler(WorkCheckActionEvent, value); }
            remove { RemoveHandler(WorkCheckActionEvent, value); }
        }

        public event RoutedEventHandler CheckedAction
        {
            add { AddHandler(CheckedActionEvent, value); }
            remove { RemoveHandler(CheckedActionEvent, value); }
        }

        public event RoutedEventHandler EvaluateAction
        {
            add { AddHandler(EvaluateActionEvent, value); }
            remove { RemoveHandler(EvaluateActionEvent, value); }
        }

        public event RoutedEventHandler RecommendAction
        {
            add { AddHandler(RecommendActionEvent, value); }
            remove { RemoveHandler(RecommendActionEvent, value); }
        }

        public event RoutedEventHandler PushAction
        {
            add { AddHandler(PushActionEvent, value); }
            remove { RemoveHandler(PushActionEvent, value); }
        }

        /// <summary>
        /// MultipleChoice and IsTeacherMode default to false, and ShowOpreBtn and IsCatalog default
        /// to true. No change callback is registered for any of them, so the code here does not
        /// react when they change.
        /// </summary>
        public static readonly DependencyProperty MultipleChoiceProperty = DependencyProperty.Register("MultipleChoice", typeof(bool), typeof(WorkSnaprControl), new PropertyMetadata(false));
        public static readonly DependencyProperty IsTeacherModeProperty = DependencyProperty.Register("IsTeacherMode", typeof(bool), typeof(WorkSnaprControl), new PropertyMetadata(false));
        public static readonly DependencyProperty ShowOpreBtnProperty = DependencyProperty.Register("ShowOpreBtn", typeof(bool), typeof(WorkSnaprControl), new PropertyMetadata(true));
        public static readonly DependencyProperty IsCatalogProperty = DependencyProperty.Register("IsCatalog", typeof(bool), typeof(WorkSnaprControl), new PropertyMetadata(true));
        /// <summary>
        /// These two properties are registered as string, with defaults "0" and "1", and their
        /// wrappers treat "1" as true and any other value as false.
        /// </summary>
        public static readonly DependencyProperty IsDefaultProperty = DependencyProperty.Register("IsDefault", typeof(string), typeof(WorkSnaprControl), new PropertyMetadata("0"));
        /// <summary>
        /// With the default "1", CatalogType reads as true until set otherwise, while IsDefault
        /// starts as false from "0".
        /// </summary>
        public static readonly DependencyProperty CatalogTypeProperty = DependencyProperty.Register("CatalogType", typeof(string), typeof(WorkSnaprControl), new PropertyMetadata("1"));

        public bool MultipleChoice
        {
            get { return (bool)GetValue(MultipleChoiceProperty); }
            set { SetValue(MultipleChoiceProperty, value); }
        }

        public bool IsTeacherMode
        {
            get { return (bool)GetValue(IsTeacherModeProperty); }
            set { SetValue(IsTeacherModeProperty, value); }
        }

        public bool ShowOpreBtn
        {
            get { return (bool)GetValue(ShowOpreBtnProperty); }
            set { SetValue(ShowOpreBtnProperty, value); }
        }

        public bool IsCatalog
        {
            get { return (bool)GetValue(IsCatalogProperty); }
            set { SetValue(IsCatalogProperty, value); }
        }

        /// <summary>
        /// XAML bindings and styles set the string property directly through SetValue and bypass
        /// this wrapper, so they must supply "1" or "0" rather than a bool.
        /// </summary>
        public bool IsDefault
        {
            get { return (string)GetValue(IsDefaultProperty) == "1"; }
            set { SetValue(IsDefaultProperty, value ? "1" : "0"); }
        }

        public bool CatalogType
        {
            get { return (string)GetValue(CatalogTypeProperty) == "1"; }
            set { SetValue(CatalogTypeProperty, value ? "1" : "0"); }
        }

        public WorkSnaprControl()
        {
            InitializeComponent();
            // The layout tweak waits for Loaded because values assigned from the parent's XAML or
            // bindings are applied after the constructor returns.
            Loaded += WorkSnaprControl_Loaded;
        }

        private void WorkSnaprControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Example: with ShowOpreBtn false, txtName and txtName1 both become 40 high and
            // vertically centered. Setting ShowOpreBtn back to true later does not undo this.
            if (!ShowOpreBtn)
            {
                txtName.Height = 40;
                txtName.VerticalAlignment = VerticalAlignment.Center;

                txtName1.Height = 40;
                txtName1.VerticalAlignment = VerticalAlignment.Center;
            }
        }

        private void ImgItem_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        //预览
        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The handler serves both a StackPanel and a Grid in the template, and each raises
            // WorkCheckAction with its own DataContext. Unlike the other handlers, that
            // DataContext is not type-checked, and a sender of any other type raises nothing.
            var border = sender as StackPanel;
            if (border != null)
            {
                RoutedEventArgs ev = new RoutedEventArgs()
                {
                    RoutedEvent = WorkCheckActionEvent,
                    Source = border.DataContext
                };
                RaiseEvent(ev);
            }

            var picBorder = sender as Grid;
            if (picBorder != null)
            {
                RoutedEventArgs ev = new RoutedEventArgs()
                {
                    RoutedEvent = WorkCheckActionEvent,
                    Source = picBorder.DataContext
                };
                RaiseEvent(ev);
            }
        }

        //选中
        private void CheckImg_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as AiCheckBox;
            if (checkBox != null)
            {
                // A DataContext that is not a ClassWorkItem ends the handler without raising
                // CheckedAction. The checkbox's IsChecked is not copied onto the item here; only
                // the event is raised.
                var selcWork = checkBox.DataContext as ClassWorkItem;
                if (selcWork == null) return;
                RoutedEventArgs ev = new RoutedEventArgs()
                {
                    RoutedEvent = CheckedActionEvent,
                    Source = selcWork
                };
                RaiseEvent(ev);
            }
        }

        //评测结果
        private void ABtnEvaluate_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as AiButton;
            if (button != null)
            {
                // Evaluate, recommend and push follow the same pattern: the button's DataContext
                // must be a ClassWorkItem, and that item becomes the event's Source.
                var selcWork = button.DataContext as ClassWorkItem;
                if (selcWork == null) return;
                RoutedEventArgs ev = new RoutedEventArgs()
                {
                    RoutedEvent = EvaluateActionEvent,
                    Source = selcWork
                };
                RaiseEvent(ev);
            }
        }

        //查看相关推荐资源
        private void ABtnRefResource_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as AiButton;
            if (button != null)
            {
                var selcWork = button.DataContext as ClassWorkItem;
                if (selcWork == null) return;
                RoutedEventArgs ev = new RoutedEventArgs()
                {
                    RoutedEvent = RecommendActionEvent,
                    Source = selcWork
                };
                RaiseEvent(ev);
            }
        }

        //推送班级
        private void BtnPush_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as AiButton;
            if (button != null)
            {
                var selcWork = button.DataContext as ClassWorkItem;
                if (selcWork == null) return;
                RoutedEventArgs ev = new RoutedEventArgs()
                {
                    RoutedEvent = PushActionEvent,
                    Source = selcWork
                };
                RaiseEvent(ev);
            }
        }
    }
}
