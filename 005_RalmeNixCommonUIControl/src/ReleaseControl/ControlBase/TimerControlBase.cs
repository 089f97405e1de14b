/*
 * Links a release-time picker, a finish-time picker and a minute-limit number box to bindable
 * dependency properties, so that a change on either side updates the other. Subclasses fill the
 * protected element fields from their markup in their constructors, and the element events are
 * subscribed only once the control has loaded, so the fields must be set by then. A picker change
 * is written out as a "yyyy-MM-dd HH:mm:ss" string, and a text property change is parsed back into
 * its picker. The Enable properties show or collapse each picker, its label and the shared panel,
 * and an empty time text is filled from the system time service when its picker loads.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.UIResources.Controls;
using DateTimePickerControl;
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.CommonUIControl.ReleaseControl.ControlBase
{
    /// <summary>
    /// TimeControlBase
    /// </summary>
    public class TimerControlBase : UserControl
    {
        /// <summary>
        /// Label beside the release-time picker; its visibility follows ReleaseTimeEnable.
        /// </summary>
        protected AiTextBlock _pubdTimeTxt;
        /// <summary>
        /// Label beside the finish-time picker; its visibility follows FinshedTimeEnable.
        /// </summary>
        protected AiTextBlock _finishedTimeTxt;
        /// <summary>
        /// Container of both pickers, shown or collapsed by the Enable callbacks according to the
        /// pickers' current visibility.
        /// </summary>
        protected StackPanel _timePanel;
        protected StackPanel _limitMinPanel;

        protected DateTimePicker _pubTimeCtr;
        protected DateTimePicker _finishedTimeCtr;

        protected NumInputControl _limitMinCtr;

        public TimerControlBase()
        {
            // Events are hooked on Loaded rather than here because this constructor runs before a
            // subclass constructor assigns the element fields, which are still null at this point.
            Loaded += TimerControlBase_Loaded;
        }

        private void TimerControlBase_Loaded(object sender, RoutedEventArgs e)
        {
            // Each field is checked because a subclass may leave it unassigned; a null field means
            // that element's events are never hooked.
            if (_pubTimeCtr != null)
            {
                _pubTimeCtr.Loaded += _pubTimeCtr_Loaded;
                _pubTimeCtr.TimeChangeRouted += _pubTimeCtr_TimeChangeRouted;
            }
            if (_finishedTimeCtr != null)
            {
                _finishedTimeCtr.Loaded += FinishedTimeCtr_Loaded;
                _finishedTimeCtr.TimeChangeRouted += _finishedTimeCtr_TimeChangeRouted;
            }

            if (_limitMinCtr != null)
            {
                _limitMinCtr.InputChange += _limitMinCtr_InputChange;
            }
        }

        private void _limitMinCtr_InputChange(object sender, RoutedEventArgs e)
        {
            int num;
            // When the text cannot be parsed, TryParse sets num to 0, so "abc" gives 0; negatives
            // are then clamped, so "-5" also gives 0, while "15" gives 15.
            int.TryParse(_limitMinCtr.InputNum, out num);
            num = num >= 0 ? num : 0;
            // When the value differs from the current one, InputNumChanged writes it back into the
            // box as text, so typing "007" while InputNum is 0 shows "7".
            InputNum = num;
        }

        private void _finishedTimeCtr_TimeChangeRouted(object sender, RoutedEventArgs e)
        {
            var ctrl = sender as DateTimePicker;
            if (ctrl != null)
            {
                // Stores the pick as a fixed 24-hour string, so half past two in the afternoon
                // ends in "14:30:00"; FinishedTimeTextChanged then parses this string and sets it
                // on the same picker, without any fraction of a second.
                FinishedTimeText = ctrl.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        private void _pubTimeCtr_TimeChangeRouted(object sender, RoutedEventArgs e)
        {
            var ctrl = sender as DateTimePicker;
            if (ctrl != null)
            {
                // Same round trip as for the finish picker, through ReleaseTimeText and
                // ReleaseTimeTextChanged.
                ReleaseTimeText = ctrl.SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }

        private void FinishedTimeCtr_Loaded(object sender, RoutedEventArgs e)
        {
            // Only a null or empty FinishedTimeText is filled, so a value bound before load is
            // kept; the default is one day after the service's current time, so 09:00 now gives
            // 09:00 tomorrow.
            if (string.IsNullOrEmpty(FinishedTimeText))
            {
                var ctrl = sender as DateTimePicker;
                if (ctrl != null)
                    ctrl.SelectedDateTime =  BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow().AddDays(1);
            }
        }

        private void _pubTimeCtr_Loaded(object sender, RoutedEventArgs e)
        {
            // Fills the release picker with the service's current time only when no
            // ReleaseTimeText is set.
            if (string.IsNullOrEmpty(ReleaseTimeText))
            {
                var ctrl = sender as DateTimePicker;
                if (ctrl != null)
                    ctrl.SelectedDateTime =BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
            }
        }

        /// <summary>
        /// The default is true, and WPF does not run the changed callback for a default value, so
        /// visibility is adjusted only once the property is set to a different value.
        /// </summary>
        public static readonly DependencyProperty ReleaseTimeEnableProperty =
            DependencyProperty.Register("ReleaseTimeEnable", typeof(bool), typeof(TimerControlBase),
                new PropertyMetadata(true, ReleaseTimeEnabeChanged));

        private static void ReleaseTimeEnabeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as TimerControlBase;
            // A value set before the element fields are assigned is only stored; any element that
            // is still null is skipped below.
            if (ctrl == null || e.NewValue == null)
                return;

            if (ctrl._pubTimeCtr != null)
                ctrl._pubTimeCtr.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;

            if (ctrl._pubdTimeTxt != null)
                ctrl._pubdTimeTxt.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;

            // The panel stays visible while either picker is visible and collapses when both are
            // hidden; this update runs only when all three elements are assigned.
            if (ctrl._timePanel != null && ctrl._pubTimeCtr != null && ctrl._finishedTimeCtr != null)
                ctrl._timePanel.Visibility = ctrl._finishedTimeCtr.Visibility == Visibility.Visible || ctrl._pubTimeCtr.Visibility == Visibility.Visible ? Visibility.Visible : Visibility.Collapsed;
        }

        public bool ReleaseTimeEnable
        {
            get { return (bool)GetValue(ReleaseTimeEnableProperty); }
            set { SetValue(ReleaseTimeEnableProperty, value); }
        }

        public static readonly DependencyProperty FinshedTimeEnableProperty =
            DependencyProperty.Register("FinshedTimeEnable", typeof(bool), typeof(TimerControlBase),
                new PropertyMetadata(true, FinshedTimeEnableChanged));

        private static void FinshedTimeEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as TimerControlBase;
            if (ctrl == null || e.NewValue == null)
                return;

            if(ctrl._finishedTimeCtr != null)
                ctrl._finishedTimeCtr.Visibility = (bool) e.NewValue ? Visibility.Visible : Visibility.Collapsed;

            if(ctrl._finishedTimeTxt != null)
                ctrl._finishedTimeTxt.Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed;

            // Unlike the release callback, a missing release picker counts as visible here, so the
            // panel stays shown even when the finish picker is hidden.
            if (ctrl._timePanel != null && ctrl._finishedTimeCtr != null)
                ctrl._timePanel.Visibility = ctrl._finishedTimeCtr.Visibility == Visibility.Visible || ctrl._pubTimeCtr == null || ctrl._pubTimeCtr.Visibility == Visibility.Visible
                    ? Visibility.Visible
                    : Visibility.Collapsed;
        }

        public bool FinshedTimeEnable
        {
            get { return (bool)GetValue(FinshedTimeEnableProperty); }
            set { SetValue(FinshedTimeEnableProperty, value); }
        }

        public static readonly DependencyProperty ReleaseTimeTextProperty =
            DependencyProperty.Register("ReleaseTimeText", typeof(string), typeof(TimerControlBase),
                new PropertyMetadata(null, ReleaseTimeTextChanged));

        /// <summary>
        /// Parses the text into the release picker; null is skipped, but text that TryParse cannot
        /// read leaves now at DateTime.MinValue, and the picker receives that value.
        /// </summary>
        private static void ReleaseTimeTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as TimerControlBase;
            if (ctrl == null || e.NewValue == null)
                return;

            DateTime now;
            DateTime.TryParse((string) e.NewValue, out now);

            if (ctrl._pubTimeCtr != null)
                ctrl._pubTimeCtr.SelectedDateTime = now;
        }

        public string ReleaseTimeText
        {
            get { return (string)GetValue(ReleaseTimeTextProperty); }
            set { SetValue(ReleaseTimeTextProperty, value); }
        }


        public static readonly DependencyProperty FinishedTimeTextProperty =
            DependencyProperty.Register("FinishedTimeText", typeof(string), typeof(TimerControlBase),
                new PropertyMetadata(null, FinishedTimeTextChanged));

        /// <summary>
        /// Mirrors ReleaseTimeTextChanged for the finish picker, with the same DateTime.MinValue
        /// result for unreadable text.
        /// </summary>
        private static void FinishedTimeTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as TimerControlBase;
            if (ctrl == null || e.NewValue == null)
                return;

            DateTime now;
            DateTime.TryParse((string)e.NewValue, out now);

            if (ctrl._finishedTimeCtr!= null)
                ctrl._finishedTimeCtr.SelectedDateTime = now;
        }

        public string FinishedTimeText
        {
            get { return (string)GetValue(FinishedTimeTextProperty); }
            set { SetValue(FinishedTimeTextProperty, value); }
        }


        /// <summary>
        /// Minute limit, shown as text in the number box; the default is 0, and the callback does
        /// not run for it.
        /// </summary>
        public static readonly DependencyProperty InputNumProperty =
            DependencyProperty.Register("InputNum", typeof(int), typeof(TimerControlBase),
                new PropertyMetadata(0, InputNumChanged));

        private static void InputNumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as TimerControlBase;
            if (ctrl == null || e.NewValue == null)
                return;

            var num = (int) e.NewValue;
            // Negative values are clamped only for display, so -3 shows "0" while InputNum itself
            // keeps -3.
            num = num >= 0 ? num : 0;

            ctrl._limitMinCtr.InputNum = num.ToString();
        }

        public int InputNum
        {
            get { return (int)GetValue(InputNumProperty); }
            set { SetValue(InputNumProperty, value); }
        }

        public static readonly DependencyProperty LimitTimeEnableProperty =
            DependencyProperty.Register("LimitTimeEnable", typeof(bool), typeof(TimerControlBase),
                new PropertyMetadata(true, LimitTimeEnableChanged));

        private static void LimitTimeEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as TimerControlBase;
            if (ctrl == null || e.NewValue == null)
                return;
            if ((bool)e.NewValue)
            {
            }
        }

        public bool LimitTimeEnable
        {
            get { return (bool)GetValue(LimitTimeEnableProperty); }
            set { SetValue(LimitTimeEnableProperty, value); }
        }
    }
}
