/*
 * Collects three yes/no choices through checkboxes and reports the outcome with two bubbling
 * routed events, Submitted and Cancelled. The choices are kept in dependency properties. The
 * Loaded handler copies them into the checkboxes. The submit handler copies the checkboxes back
 * into them and then raises Submitted, while the cancel handler raises Cancelled without touching
 * them. A caller therefore sets StandardSelected, MarkSelected and AnalyseSelected before the
 * control loads, and reads them inside its Submitted handler.
 */
using RalmeNix.GlobalLanguage;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.CommonUIControl.QueryControl
{
    /// <summary>
    /// PaperPushBackControl.xaml 的交互逻辑
    /// </summary>
    public partial class PaperPushBackControl : UserControl
    {
        public PaperPushBackControl()
        {
            InitializeComponent();
        }



        public string SendTitle
        {
            get { return (string)GetValue(SendTitleProperty); }
            set { SetValue(SendTitleProperty, value); }
        }


        public bool StandardSelected
        {
            get { return (bool)GetValue(StandardSelectedProperty); }
            set { SetValue(StandardSelectedProperty, value); }
        }


        public bool MarkSelected
        {
            get { return (bool)GetValue(MarkSelectedProperty); }
            set { SetValue(MarkSelectedProperty, value); }
        }


        public bool AnalyseSelected
        {
            get { return (bool)GetValue(AnalyseSelectedProperty); }
            set { SetValue(AnalyseSelectedProperty, value); }
        }

        /// <summary>
        /// Add and remove go through AddHandler and RemoveHandler, so this CLR event and a handler
        /// attached with SubmittedEvent on an ancestor element both receive the same bubbled
        /// notification.
        /// </summary>
        [Description("选项发生改变")]
        public event RoutedPropertyChangedEventHandler<RoutedEventArgs> Submitted
        {
            add { AddHandler(SubmittedEvent, value); }
            remove { RemoveHandler(SubmittedEvent, value); }
        }

        [Description("取消选择")]
        public event RoutedPropertyChangedEventHandler<RoutedEventArgs> Cancelled
        {
            add { AddHandler(CancelEvent, value); }
            remove { RemoveHandler(CancelEvent, value); }
        }


        /// <summary>
        /// The default text is the localized string looked up once, when the type's static fields
        /// are initialized, so a language switch afterwards does not change the default of
        /// SendTitle.
        /// </summary>
        private static readonly DependencyProperty SendTitleProperty = DependencyProperty.Register(
            "SendTitle", typeof(string), typeof(PaperPushBackControl), new PropertyMetadata(LanguageFactory.GetStringByKey("GlobalLanguage_SendBackAll")));


        private static readonly DependencyProperty StandardSelectedProperty = DependencyProperty.Register(
            "StandardSelected", typeof(bool), typeof(PaperPushBackControl), new PropertyMetadata(false));

        private static readonly DependencyProperty MarkSelectedProperty = DependencyProperty.Register(
            "MarkSelected", typeof(bool), typeof(PaperPushBackControl), new PropertyMetadata(false));

        private static readonly DependencyProperty AnalyseSelectedProperty = DependencyProperty.Register(
            "AnalyseSelected", typeof(bool), typeof(PaperPushBackControl), new PropertyMetadata(false));

        public static readonly RoutedEvent SubmittedEvent = EventManager.RegisterRoutedEvent("Submitted",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<RoutedEventArgs>),
            typeof(PaperPushBackControl));

        /// <summary>
        /// Registered under the name Cancelled although the field is CancelEvent; it bubbles like
        /// SubmittedEvent, so one parent element can handle both.
        /// </summary>
        public static readonly RoutedEvent CancelEvent = EventManager.RegisterRoutedEvent("Cancelled",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<RoutedEventArgs>),
            typeof(PaperPushBackControl));

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Old and new values are both null; handlers must read the selection properties
            // rather than rely on the arguments.
            StandardSelected = this.CheckBoxStandard.IsChecked == true;
            // Comparing the nullable IsChecked with true turns an unchecked or indeterminate
            // (null) box into false, in the same way for each of the three properties.
            MarkSelected = this.CheckBoxMark.IsChecked == true;
            AnalyseSelected = this.CheckBoxAnalyse.IsChecked == true;
            var arg = new RoutedPropertyChangedEventArgs<RoutedEventArgs>(null, null, SubmittedEvent);
            RaiseEvent(arg);
        }

        private void PaperPushBackControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The boxes are filled once, on Loaded, from the current property values; the XAML has
            // no binding, so later property changes do not reach the boxes, and the checkbox state
            // is copied back to the properties only on submit.
            this.CheckBoxStandard.IsChecked = StandardSelected;
            this.CheckBoxMark.IsChecked = MarkSelected;
            this.CheckBoxAnalyse.IsChecked = AnalyseSelected;
        }

        /// <summary>
        /// Cancelling leaves the three properties as they were, so checkbox edits made before
        /// cancelling are dropped and the next Loaded shows the last submitted values again.
        /// </summary>
        private void ButtonCancel_OnClick(object sender, RoutedEventArgs e)
        {
            var arg = new RoutedPropertyChangedEventArgs<RoutedEventArgs>(null, null, CancelEvent);
            RaiseEvent(arg);
        }

    }



}
