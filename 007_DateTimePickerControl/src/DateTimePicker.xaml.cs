/*
 * A WPF control for editing a date plus an hour and minute. A combo drop-down holds the
 * DatePickerObj calendar. The hour and minute come from the cboHour/cboMins combo boxes, or from
 * HourCtr/MinsCtr in teacher mode. SelectedDateTime holds the value: its change callback pushes it
 * into the calendar, the SelectedHour/Minute/Second notifying properties and the TextBoxGateway
 * text, and raises TimeChangeRouted. The reverse path is GetDateTime, which rebuilds a DateTime
 * from the calendar and time inputs when a drop-down closes or MinsCtr reports input, and writes
 * it back to SelectedDateTime. Loaded applies blackout dates, the tomorrow-morning default, the
 * months-back shift and the mode styles.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using RalmeNix.GlobalLanguage;

namespace DateTimePickerControl
{
    /// <summary>
    /// DateTimePicker.xaml 的交互逻辑
    /// </summary>
    public partial class DateTimePicker : INotifyPropertyChanged
    {
        /// <summary>
        /// Changing this restyles the control through IsTeacherModeChanged, and it also decides
        /// where GetDateTime reads hour and minute: HourCtr/MinsCtr when true, cboHour/cboMins when
        /// false.
        /// </summary>
        public static readonly DependencyProperty IsTeacherModeProperty = DependencyProperty.Register(
            "IsTeacherMode", typeof (bool), typeof (DateTimePicker), new PropertyMetadata(false,IsTeacherModeChanged));

        private static void IsTeacherModeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var picker = d as DateTimePicker;
            if (picker!=null&&e.NewValue!=null)
            {
                picker.TeaacherModeStyle((bool) e.NewValue);
            }
        }
        // 备课模式字体
        public bool IsTeacherMode
        {
            get { return (bool)GetValue(IsTeacherModeProperty); }
            set { SetValue(IsTeacherModeProperty, value); }
        }

        private int _selectedHour;
        /// <summary>
        /// Plain CLR property that the SelectedDateTime change callback keeps in step; values below
        /// zero are dropped without a notification, while SelectedMinute and SelectedSecond accept
        /// any value.
        /// </summary>
        public int SelectedHour
        {
            get
            {
                return _selectedHour;
            }
            set
            {
                if (value >= 0)
                {
                    _selectedHour = value;
                    SendPropertyChanged("SelectedHour");
                }
            }
        }

        private int _selectedMinute;
        public int SelectedMinute
        {
            get
            {
                return _selectedMinute;
            }
            set
            {
                _selectedMinute = value;
                SendPropertyChanged("SelectedMinute");
            }
        }

        private int _selectedSecond;
        public int SelectedSecond
        {
            get
            {
                return _selectedSecond;
            }
            set
            {
                _selectedSecond = value;
                SendPropertyChanged("SelectedSecond");
            }
        }

        /// <summary>
        /// Read only in Self_Loaded, so setting it after the control has loaded adds no blackout
        /// range.
        /// </summary>
        public static readonly DependencyProperty DisableBeforeDateProperty = DependencyProperty.Register(
            "DisableBeforeDate", typeof(bool), typeof(DateTimePicker), new PropertyMetadata(false));

        public bool DisableBeforeDate
        {
            get
            {
                return (bool)GetValue(DisableBeforeDateProperty);
            }
            set
            {
                SetValue(DisableBeforeDateProperty, value);
            }
        }

        /// <summary>
        /// The default is DateTime.Now evaluated once when this static field is initialized, so
        /// instances that never set a value share that one moment rather than their own creation
        /// time.
        /// </summary>
        public static readonly DependencyProperty SelectedDateTimeProperty = DependencyProperty.Register(
            "SelectedDateTime", typeof(DateTime), typeof(DateTimePicker), new PropertyMetadata(DateTime.Now, new PropertyChangedCallback(SelectedDateTimeChanged)));

        public DateTime SelectedDateTime
        {
            get
            {
                return (DateTime)GetValue(SelectedDateTimeProperty);
            }
            set
            {
                SetValue(SelectedDateTimeProperty, value);
            }
        }

        /// <summary>
        /// Runs only when the stored value actually changes, so assigning a DateTime equal to the
        /// current one skips all of this syncing.
        /// </summary>
        public static void SelectedDateTimeChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var currentObj = (DateTimePicker)obj;

            var date = (DateTime)args.NewValue;

            // The all-default DateTime is shown as the current time instead; comparing the
            // formatted text matches any value within that first second of year 1.
            if (date.ToString("yyyy-MM-dd HH:mm:ss").Equals("0001-01-01 00:00:00"))
            {
                date = DateTime.Now;
            }

            // Raised before the calendar and time fields are refreshed, so handlers already read
            // the new SelectedDateTime but still see the old DatePickerObj date and
            // SelectedHour/Minute values.
            var arg = new RoutedEventArgs(TimeChangeRoutedEvent);
            currentObj.RaiseEvent(arg);
            
            currentObj.DatePickerObj.SelectedDate = date;
            currentObj.SelectedHour = date.Hour;
            currentObj.SelectedMinute = date.Minute;
            currentObj.SelectedSecond = date.Second;

            // Clearing first makes the next assignment a real change even when the date text is
            // the same, so listeners to the text box's Text always see an update.
            currentObj.TextBoxGateway.Text = "";
            currentObj.TextBoxGateway.Text = currentObj.SelectedDateTime.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Months subtracted from SelectedDateTime at load when ShowBeforeTime is true; AddMonths
        /// keeps the day unless the target month is shorter, e.g. the 31st moved back into a 30-day
        /// month lands on the 30th.
        /// </summary>
        public static readonly DependencyProperty ManyMonthBeforeProperty = DependencyProperty.Register(
            "ManyMonthBefore", typeof(int), typeof(DateTimePicker), new PropertyMetadata(0));

        public int ManyMonthBefore
        {
            get
            {
                return (int)GetValue(ManyMonthBeforeProperty);
            }
            set
            {
                SetValue(ManyMonthBeforeProperty, value);
            }
        }


        public static readonly DependencyProperty ShowBeforeTimeProperty = DependencyProperty.Register(
            "ShowBeforeTime", typeof(bool), typeof(DateTimePicker), new PropertyMetadata(false));
        public bool ShowBeforeTime
        {
            get
            {
                return (bool)GetValue(ShowBeforeTimeProperty);
            }
            set
            {
                SetValue(ShowBeforeTimeProperty, value);
            }
        }

        /// <summary>
        /// Decides whether SelectedDateTime is moved to tomorrow at 08:00; read both in the
        /// constructor and again in Self_Loaded.
        /// </summary>
        public static readonly DependencyProperty DefaultTimeTypeProperty = DependencyProperty.Register(
            "DefaultTimeType", typeof(DefaultTimeTypes), typeof(DateTimePicker),
            new PropertyMetadata(DefaultTimeTypes.CurrentTime));
        public DefaultTimeTypes DefaultTimeType
        {
            get
            {
                return (DefaultTimeTypes)GetValue(DefaultTimeTypeProperty);
            }
            set
            {
                SetValue(DefaultTimeTypeProperty, value);
            }
        }

        /// <summary>
        /// 时分是否显示
        /// </summary>
        public static readonly DependencyProperty ShowHourAndMinProperty = DependencyProperty.Register(
            "ShowHourAndMin", typeof(Visibility), typeof(DateTimePicker), new PropertyMetadata(Visibility.Visible));

        public Visibility ShowHourAndMin
        {
            get { return (Visibility)GetValue(ShowHourAndMinProperty); }
            set
            {
                SetValue(ShowHourAndMinProperty, value);
            }
        }


        public event RoutedEventHandler TimeChangeRouted
        {
            add
            {
                AddHandler(TimeChangeRoutedEvent, value);
            }
            remove
            {
                RemoveHandler(TimeChangeRoutedEvent, value);
            }
        }

        public event RoutedEventHandler DateSelectedStatuChanged
        {
            add
            {
                AddHandler(DateSelectedStatuChangedRoutedEvent, value);
            }
            remove
            {
                RemoveHandler(DateSelectedStatuChangedRoutedEvent, value);
            }
        }

        /// <summary>
        /// Raised from SelectedDateTimeChanged each time SelectedDateTime changes, bubbling up to
        /// parent elements.
        /// </summary>
        public static readonly RoutedEvent TimeChangeRoutedEvent = EventManager.RegisterRoutedEvent("TimeChangeRouted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DateTimePicker));

        public static readonly RoutedEvent DateSelectedStatuChangedRoutedEvent = EventManager.RegisterRoutedEvent(
            "DateSelectedStatuChanged", RoutingStrategy.Bubble, typeof (RoutedEventHandler), typeof (DateTimePicker));

        public DateTimePicker()
        {
            InitializeComponent();
            // The hour and minute boxes offer every value as the same two-digit text their Text
            // binding shows.
            cboHour.ItemsSource = Enumerable.Range(0, 24).Select(i => i.ToString("00")).ToList();
            cboMins.ItemsSource = Enumerable.Range(0, 60).Select(i => i.ToString("00")).ToList();
            // Runs before any property from markup is applied, so DefaultTimeType still holds its
            // registered default here; Self_Loaded repeats the tomorrow handling once markup
            // values are in place.
            SetDisplayTime(DefaultTimeType);
        }
        /// <summary>
        /// Localized confirm text; a mouse press on a calendar button or TextBlock showing exactly
        /// this text closes the date drop-down.
        /// </summary>
        private readonly string SureString = LanguageFactory.LanguageKeys.GlobalLanguage_OK;
        /// <summary>
        /// Applied only in teacher mode, to the date text box and to HourCtr and MinsCtr.
        /// </summary>
        const double TeacherModeFontSize = 18;

        private void Self_Loaded(object sender, RoutedEventArgs e)
        {
            if (DisableBeforeDate)
            {
                // Blocks every day from DateTime.MinValue through yesterday, or through the day
                // before the selected date if that is earlier. The range is fixed at
                // load time and is added again on each Loaded event.
                var blackoutEnd = DateTime.Now.AddDays(-1);
                var selectedDay = DatePickerObj.SelectedDate;
                var addBlackout = true;
                // Keeps the selected date itself out of the range: a selection at or before
                // yesterday moves the end to the day before it, e.g. with today the 10th and the
                // 5th selected, the range ends on the 4th.
                if (selectedDay.HasValue && selectedDay.Value.Date <= blackoutEnd.Date)
                {
                    // A selection on DateTime.MinValue has no earlier day, and AddDays(-1) would
                    // throw there, so no range is added at all.
                    addBlackout = selectedDay.Value.Date > DateTime.MinValue;
                    if (addBlackout)
                    {
                        blackoutEnd = selectedDay.Value.Date.AddDays(-1);
                    }
                }
                if (addBlackout)
                {
                    // new DateTime() equals DateTime.MinValue, so the range covers every day up to
                    // blackoutEnd.
                    DatePickerObj.BlackoutDates.Add(new CalendarDateRange(new DateTime(), blackoutEnd));
                }
            }

            var now = DateTime.Now;
            // Both tomorrow options give the same value, the next calendar day at 08:00:00; e.g.
            // running at 23:30 yields the following day's 08:00, not a time later today.
            switch (DefaultTimeType)
            {
                case DefaultTimeTypes.FirstTimeInTomorrow:
                case DefaultTimeTypes.LastestTimeInTomorrow:
                    now = now.AddDays(1.0);
                    SelectedDateTime = new DateTime(now.Year, now.Month, now.Day, 8, 0, 0); 
                    break;
                default:
                    break;
            }

            // Applied after the tomorrow default, so with both set the shift counts back from
            // tomorrow 08:00.
            if (ShowBeforeTime)
            {
                var tempresultDate = SelectedDateTime.AddMonths(-1 * ManyMonthBefore);
                SelectedDateTime = tempresultDate;
            }

            // Assigning Now runs SelectedDateTimeChanged, which fills the calendar, time fields
            // and text box; the early return also skips the TeaacherModeStyle call below.
            if (SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss").Equals("0001-01-01 00:00:00"))
            {
                SelectedDateTime = DateTime.Now;
                return;
            }
            // Pushes the value out directly as well, because when the assignments above leave
            // SelectedDateTime unchanged no change callback runs.
            DatePickerObj.SelectedDate = SelectedDateTime;
            SelectedHour = SelectedDateTime.Hour;
            SelectedMinute = SelectedDateTime.Minute;
            SelectedSecond = SelectedDateTime.Second;
            TextBoxGateway.Text = SelectedDateTime.ToString("yyyy-MM-dd");

            TeaacherModeStyle(IsTeacherMode);
            
        }

        /// <summary>
        /// Swaps between two style sets found by resource key; TryFindResource gives null for a
        /// missing key and the as-cast gives null for a non-Style, either of which clears that
        /// style.
        /// </summary>
        private void TeaacherModeStyle(bool isTeacherMode)
        {
            if (isTeacherMode)
            {
                cboDate.Style = Self.TryFindResource("TeachModeCombox") as Style;
                DatePickerObj.Style = Self.TryFindResource("CalendarStyle1") as Style;
                DatePickerObj.CalendarButtonStyle = Self.TryFindResource("CalendarButtonStyle1") as Style;
                DatePickerObj.CalendarDayButtonStyle = Self.TryFindResource("CalendarDayButtonStyle1") as Style;
                DatePickerObj.CalendarItemStyle = Self.TryFindResource("CalendarItemStyle1") as Style;
                TextBoxGateway.FontSize = TeacherModeFontSize;
                HourCtr.FontSize = TeacherModeFontSize;
                MinsCtr.FontSize = TeacherModeFontSize;
            }
            else
            {
                cboDate.Style = Self.TryFindResource("PrepareModeCombox") as Style;
                DatePickerObj.Style = Self.TryFindResource("CalendarStyle1") as Style;
                DatePickerObj.CalendarItemStyle = Self.TryFindResource("CalendarItemStyle2") as Style;
                DatePickerObj.CalendarButtonStyle = Self.TryFindResource("CalendarButtonStyle2") as Style;
                DatePickerObj.CalendarDayButtonStyle = Self.TryFindResource("CalendarDayButtonStyle2") as Style;
            }
        }

        /// <summary>
        /// Performs the same defaulting and syncing as the second half of Self_Loaded, then applies
        /// the styles for the current IsTeacherMode inline instead of calling TeaacherModeStyle.
        /// </summary>
        private void SetDisplayTime(DefaultTimeTypes timeType)
        {
            var now = DateTime.Now;
            switch (timeType)
            {
                case DefaultTimeTypes.FirstTimeInTomorrow:
                case DefaultTimeTypes.LastestTimeInTomorrow:
                    now = now.AddDays(1.0);
                    SelectedDateTime = new DateTime(now.Year, now.Month, now.Day, 8, 0, 0);
                    break;
                default:
                    break;
            }

            if (SelectedDateTime.ToString("yyyy-MM-dd HH:mm:ss").Equals("0001-01-01 00:00:00"))
            {
                SelectedDateTime = DateTime.Now;
                return;
            }
            DatePickerObj.SelectedDate = SelectedDateTime;
            SelectedHour = SelectedDateTime.Hour;
            SelectedMinute = SelectedDateTime.Minute;
            SelectedSecond = SelectedDateTime.Second;
            TextBoxGateway.Text = SelectedDateTime.ToString("yyyy-MM-dd");

            if (IsTeacherMode)
            {
                cboDate.Style = Self.TryFindResource("TeachModeCombox") as Style;
                DatePickerObj.Style = Self.TryFindResource("CalendarStyle1") as Style;
                DatePickerObj.CalendarButtonStyle = Self.TryFindResource("CalendarButtonStyle1") as Style;
                DatePickerObj.CalendarDayButtonStyle = Self.TryFindResource("CalendarDayButtonStyle1") as Style;
                DatePickerObj.CalendarItemStyle = Self.TryFindResource("CalendarItemStyle1") as Style;
                TextBoxGateway.FontSize = TeacherModeFontSize;
                HourCtr.FontSize = TeacherModeFontSize;
                MinsCtr.FontSize = TeacherModeFontSize;
            }
            else
            {
                cboDate.Style = Self.TryFindResource("PrepareModeCombox") as Style;
                DatePickerObj.Style = Self.TryFindResource("CalendarStyle1") as Style;
                DatePickerObj.CalendarItemStyle = Self.TryFindResource("CalendarItemStyle2") as Style;
                DatePickerObj.CalendarButtonStyle = Self.TryFindResource("CalendarButtonStyle2") as Style;
                DatePickerObj.CalendarDayButtonStyle = Self.TryFindResource("CalendarDayButtonStyle2") as Style;
            }
        }

        /// <summary>
        /// When the text box can take focus, the key is marked handled and never reaches it, so the
        /// date text cannot be typed; if focusing fails, the key passes through.
        /// </summary>
        private void TextBoxGateway_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!TextBoxGateway.Focus())
            {
                return;
            }
            e.Handled = true;
        }


        /// <summary>
        /// Commits the edited date and time through GetDateTime before announcing the close, so
        /// handlers see the updated SelectedDateTime.
        /// </summary>
        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            GetDateTime();
            var DateSelectedStatuChangedArgs = new RoutedEventArgs(DateSelectedStatuChangedRoutedEvent);
            DateSelectedStatuChangedArgs.Source = "0";  // 0代表关闭
            RaiseEvent(DateSelectedStatuChangedArgs);   // 发送路由事件
        }


        private void ComboBox_OnDropDownOpened(object sender, EventArgs e)
        {
            var DateSelectedStatuChangedArgs = new RoutedEventArgs(DateSelectedStatuChangedRoutedEvent);
            DateSelectedStatuChangedArgs.Source = "1";  // 1代表打开
            RaiseEvent(DateSelectedStatuChangedArgs);
        }

        private void MinsCtr_OnInputChange(object sender, RoutedEventArgs e)
        {
            GetDateTime();
        }


        /// <summary>
        /// Rebuilds SelectedDateTime from the calendar date plus the hour and minute inputs, always
        /// with zero seconds. Setting it triggers SelectedDateTimeChanged, which refreshes the
        /// calendar, the time properties and the text box.
        /// </summary>
        private void GetDateTime()
        {
            var datestring = DatePickerObj.SelectedDate == null ? DateTime.Now.ToString("yyyy-MM-dd") : DatePickerObj.SelectedDate.ToString();
            // Any non-null SelectedDate passes this check, so a chosen date is always formatted
            // with the fixed pattern; the time part is discarded just below.
            if (DatePickerObj.SelectedDate is DateTime)
            {
                datestring = DatePickerObj.SelectedDate.Value.ToString("yyyy-MM-dd hh:mm:ss");
            }
            // Keeps only the text before the first space, i.e. yyyy-MM-dd; the no-date branch
            // above yields text with no colon, which is used whole.
            if (datestring.Contains(":")) datestring = datestring.Substring(0, datestring.IndexOf(' ')).Trim();

            var hourString = "";
            var minuteString = "";
            // An empty input counts as "00", so a blank minute box yields the full hour rather
            // than a parse failure.
            if (IsTeacherMode)
            {
                hourString = string.IsNullOrEmpty(HourCtr.InputNum) ? "00" : HourCtr.InputNum;
                minuteString = string.IsNullOrEmpty(MinsCtr.InputNum) ? "00" : MinsCtr.InputNum;
            }
            else
            {
                hourString = string.IsNullOrEmpty(cboHour.Text) ? "00" : cboHour.Text;
                minuteString = string.IsNullOrEmpty(cboMins.Text) ? "00" : cboMins.Text;
            }
            
            // E.g. hour "09" and minute "05" give the chosen date followed by " 09:05:00".
            var resultString = datestring + " " + hourString + ":" + minuteString + ":00";
            var outValue = DateTime.Now;
            // Parsing uses the current culture; on failure SelectedDateTime stays unchanged and no
            // change event is raised.
            if (DateTime.TryParse(resultString, out outValue))
            {
                SelectedDateTime = outValue;
            }
        }

        /// <summary>
        /// Raised only for SelectedHour, SelectedMinute and SelectedSecond, which are plain fields
        /// rather than dependency properties, so bindings to them depend on this event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Releases mouse capture held by a CalendarItem before closing the drop-down, so the
        /// calendar does not keep the mouse after the popup is gone; Handled stays false so routing
        /// continues.
        /// </summary>
        private void DatePickerObj_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (Mouse.Captured is CalendarItem)
            {
                Mouse.Capture(null);
            }
            if (cboDate.IsDropDownOpen)
            {
                cboDate.IsDropDownOpen = false;
            }
            e.Handled = false;
        }

        /// <summary>
        /// Detects a press on the confirm button either through its ButtonChrome, by the templated
        /// Button's content, or through a TextBlock, by its text; both are compared with
        /// SureString. The event keeps routing so the button still handles the click.
        /// </summary>
        private void DatePickerObj_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.OriginalSource is Microsoft.Windows.Themes.ButtonChrome)
            {
                var tempButton = e.OriginalSource as Microsoft.Windows.Themes.ButtonChrome;
                if ((tempButton.TemplatedParent is Button)&&(tempButton.TemplatedParent as Button).Content.ToString() == SureString)
                {
                    if (cboDate.IsDropDownOpen)
                    {
                        cboDate.IsDropDownOpen = false;
                    }
                }
            }
            else if (e.OriginalSource is System.Windows.Controls.TextBlock)
            {
                if ((e.OriginalSource as System.Windows.Controls.TextBlock).Text == SureString)
                {
                    if (cboDate.IsDropDownOpen)
                    {
                        cboDate.IsDropDownOpen = false;
                    }
                }
            }
            e.Handled = false;
        }

        private void DatePickerObj_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            
        }

        private void DatePickerObj_OnSelectedDatesChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }
    }
}
