/*
 * Lets the user pick a screen resolution with a list, a slider or the mouse wheel. On load it
 * classifies the primary screen's aspect ratio and then reads the display modes from the display
 * setting service. It drops small and portrait modes, marks recommended entries and stores the
 * modes twice: ScreenList in enumeration order and ScreenListMirrow in reverse. When no
 * CurrentScreen was set beforehand, it chooses a default, and then aligns SelectIndex with the
 * result. List selection and the wheel both move the slider, and each slider change sets
 * CurrentScreen from the mirrored list. A PreviewMouseDown handler on the host window, added on
 * load and removed on unload, unchecks CbR when a click lands outside Pr and CbR while Pr is open.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Model.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.Annotations;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.Resolution
{
    /// <summary>
    /// ResolutionSelectorControl.xaml 的交互逻辑
    /// </summary>
    public partial class ResolutionSelectorControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// 屏幕宽高比类型
        /// </summary>
        private ResolutionType _resolutionType;

        /// <summary>
        /// 操作系统是否是windows10
        /// </summary>
        private readonly bool _isWin10;

        #region property

        double _minSize;
        public double MinSize
        {
            get { return _minSize; }
            set
            {
                // The tolerance comparison skips change notifications for differences that come
                // only from floating-point rounding.
                if (Math.Abs(_minSize - value) < 0.00001) return;
                _minSize = value;
                OnPropertyChanged("MinSize");
            }
        }

        /// <summary>
        /// Set to Num - 1, the highest index into the resolution lists.
        /// </summary>
        double _maxSize;
        public double MaxSize
        {
            get { return _maxSize; }
            set
            {
                if (Math.Abs(_maxSize - value) < 0.00001) return;
                _maxSize = value;
                OnPropertyChanged("MaxSize");
            }
        }

        /// <summary>
        /// Number of resolutions that passed the size filter.
        /// </summary>
        int _num;
        public int Num
        {
            get { return _num; }
            set
            {
                if (_num == value) return;
                _num = value;
                OnPropertyChanged("Num");
            }
        }

        /// <summary>
        /// Replaced with a new collection on each load, holding modes in enumeration order.
        /// </summary>
        ObservableCollection<string> _screenList;
        public ObservableCollection<string> ScreenList
        {
            get { return _screenList; }
            set
            {
                if (_screenList == value) return;
                _screenList = value;
                OnPropertyChanged("ScreenList");
            }
        }

        /// <summary>
        /// The same instance is cleared and refilled in reverse order; GetIndex and ValueChange
        /// index into it.
        /// </summary>
        public ObservableCollection<string> ScreenListMirrow
        {
            get { return _screenListMirrow; }
            set
            {
                if (_screenListMirrow == value) return;
                _screenListMirrow = value;
                OnPropertyChanged("ScreenListMirrow");
            }
        }

        /// <summary>
        /// Derived from MaxSize: with 6 entries, MaxSize is 5 and ItemHeight is 245 / 5 = 49; with
        /// one entry it is 260.
        /// </summary>
        double _itemHeight;
        public double ItemHeight
        {
            get { return _itemHeight; }
            set
            {
                if (Math.Abs(_itemHeight - value) < 0.00001) return;
                _itemHeight = value;
                OnPropertyChanged("ItemHeight");
            }
        }

        /// <summary>
        /// Index of CurrentScreen within ScreenListMirrow, not within ScreenList.
        /// </summary>
        int _selectIndex;
        public int SelectIndex
        {
            get { return _selectIndex; }
            set
            {
                if (_selectIndex == value) return;
                _selectIndex = value;
                OnPropertyChanged("SelectIndex");
            }
        }

        /// <summary>
        /// Values include the recommendation suffix when one was added, so matches against list
        /// entries must compare the suffixed text.
        /// </summary>
        public string CurrentScreen
        {
            get { return (string)GetValue(CurrentScreenProperty); }
            set
            {
                SetValue(CurrentScreenProperty, value);
                OnPropertyChanged("CurrentScreen");
            }
        }

        /// <summary>
        /// The default is string.Empty, which GetSystemResolution treats as "no screen chosen yet".
        /// </summary>
        public static readonly DependencyProperty CurrentScreenProperty =
            DependencyProperty.Register("CurrentScreen", typeof(string), typeof(ResolutionSelectorControl), new PropertyMetadata(string.Empty));

        private readonly string recommendString = LanguageFactory.GetStringByKey("GlobalLanguage_Recommend");
        private ObservableCollection<string> _screenListMirrow = new ObservableCollection<string>();

        #endregion

        public ResolutionSelectorControl()
        {
            InitializeComponent();
            _isWin10 = Environment.OSVersion.Version.Major > 6;
        }

        #region uielementhandle

        /// <summary>
        /// CheckResolution must run first because TranResolution switches on the aspect type it
        /// sets.
        /// </summary>
        void ResolutionSelectorControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            CheckResolution();
            GetSystemResolution();
            Window win = VisualTreeUtils.GetAncestor<Window>(this);
            if (win != null)
            {
                win.PreviewMouseDown += Win_PreviewMouseDown;
            }
        }

        private void Win_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only clicks outside both Pr and CbR trigger Collapsed, so clicks on the toggle
            // itself are left to CbR.
            if (Pr.IsOpen && !Pr.IsMouseOver && !CbR.IsMouseOver)
            {
                Collapsed();
            }
        }

        /// <summary>
        /// Wheel up moves the slider one step up to its Maximum and wheel down moves it one step
        /// down to 0, and the slider's change handler then updates CurrentScreen.
        /// </summary>
        void UIElement_OnPreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                if (ResolutionSlider.Value < ResolutionSlider.Maximum)
                    ResolutionSlider.Value += 1;
            }
            else
            {
                if (ResolutionSlider.Value > 0)
                    ResolutionSlider.Value -= 1;
            }
        }

        private void Selector_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {            
            // The list and slider run in opposite directions. With 5 items and SelectedIndex 1 the
            // slider becomes 3, and ScreenListMirrow[3] is the same entry as ScreenList[1].
            ResolutionSlider.Value = ResolutionList.Items.Count - ResolutionList.SelectedIndex -1 ;
        }

        private void ResolutionSlider_OnValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            ValueChange(e.NewValue);
        }

        #endregion

        #region method

        /// <summary>
        /// Width over height rounded to two places and compared as text, for example 1920/1080 =
        /// 1.777… becomes "1.78", giving WhidthSmall, and 1280/800 gives "1.6". Any other ratio
        /// leaves the field unchanged, which on first load is NormalSmall, the enum's zero value.
        /// </summary>
        private void CheckResolution()
        {
            double multiple = SystemParameters.PrimaryScreenWidth / SystemParameters.PrimaryScreenHeight;
            switch (Math.Round(multiple, 2).ToString())
            {
                case "1.33"://16:12
                    _resolutionType = ResolutionType.NormalSmall;
                    break;
                case "1.25"://5:4
                    _resolutionType = ResolutionType.NormalLarge;
                    break;
                case "1.78":
                    _resolutionType = ResolutionType.WhidthSmall;
                    break;
                case "1.6":
                    _resolutionType = ResolutionType.WhidthLarge;
                    break;
            }


        }

        private void GetSystemResolution()
        {
            var devices = BusinessFactory.GetInstance().GetDisplaySettingService().EnumDisplay();
            ObservableCollection<string> screenList = new ObservableCollection<string>();
            ScreenListMirrow.Clear();


            // Captured once before the loop, so assignments made inside TranResolution do not
            // change it.
            bool hasSetScreen = !String.IsNullOrEmpty(CurrentScreen);
            // Text of the current primary size, for example "1920 x 1080", used to pick the Win10
            // default and mark it recommended.
            string localScreen = SystemParameters.PrimaryScreenWidth + " x " + SystemParameters.PrimaryScreenHeight;

            // Modes at or below 800 wide or 600 high, or taller than wide, are skipped: 800 x 600
            // is dropped and 1024 x 768 is kept.
            foreach (var device in devices)
            {
                //分辨率过小的情况下直接屏蔽
                if (device.PelsWidth <= 800 || device.PelsHeight <= 600 || device.PelsWidth < device.PelsHeight)
                    continue;

                string resolution = device.PelsWidth + " x " + (device.PelsHeight);

                //添加推荐标志
                resolution = TranResolution(resolution, hasSetScreen, localScreen);

                screenList.Add(resolution);
                ScreenListMirrow.Insert(0, resolution);//自定义分辨率会颠倒，故先正序读取，再 insert 0
            }
            ScreenList = screenList;

            //如果原来没有设置过屏幕有且ScreenList含有最大分辨率，则设置
            if (screenList.Count > 0 && !hasSetScreen)
            {
                // On Win10 the default is the entry containing the primary size, using Contains
                // because the suffix may be attached. Otherwise, or with no match, it is the last
                // enumerated entry.
                var defaultResolution = _isWin10 ?
                    screenList.FirstOrDefault(o => o.Contains(localScreen))
                    : null;

                // On non-Win10 this replaces any value TranResolution set during the loop.
                CurrentScreen = defaultResolution ?? screenList[screenList.Count - 1];
            }


            //这块逻辑为的是读取PC配置的屏幕分辨率，但是自定义会颠倒这个正序，暂时修改为反序读取
            string remoteScreen = BusinessFactory.GetInstance().GetDisplaySettingService().ReadRDGameServerIni();
            // Only the first entry containing the read value is considered, and it replaces
            // CurrentScreen only when none was set before and the OS is not Win10.
            foreach (string screen in screenList.Where(screen => screen.Contains(remoteScreen)))
            {
                if (!hasSetScreen && !_isWin10)
                    CurrentScreen = screen;
                break;
            }

            // Runs after CurrentScreen has its final value so that SelectIndex points at it.
            GetIndex();
            Num = screenList.Count;
            MaxSize = Num - 1;
            if (MaxSize > 0)
                ItemHeight = 245 / MaxSize;
            // With a single entry MaxSize is 0 and ItemHeight becomes 260; with no entries MaxSize
            // is -1 and ItemHeight keeps its previous value.
            if (Math.Abs(MaxSize - 0) < 0.00001)
                ItemHeight = 260;
        }




        /// <summary>
        /// Appends "(" + recommendString + ")" to the mode matching the aspect type, to 1024 x 768
        /// for every type, and on Win10 to the mode equal to the primary size. More than one entry
        /// can be marked; on a 16:9 screen both 1280 x 720 and 1024 x 768 are. On non-Win10 with no
        /// prior screen, each marked entry is also written to CurrentScreen as it is met.
        /// </summary>
        string TranResolution(string resolution, bool hasSetScreen, string defaultResolution)
        {
            //比如屏幕分辨率是1280*960,则推荐分辨率是1280*960（语文老师推荐)
            //屏幕分辨率是1280*1024,则推荐分辨率是1280*1024(数学老师推荐）
            switch (_resolutionType)
            {
                case ResolutionType.NormalSmall:
                    if (resolution == "1280 x 960")
                    {
                        if (!hasSetScreen && !_isWin10)
                        {
                            CurrentScreen = resolution + "(" + recommendString + ")";
                        }
                        return resolution + "(" + recommendString + ")";
                    }
                    break;
                case ResolutionType.NormalLarge:
                    if (resolution == "1280 x 1024")
                    {
                        if (!hasSetScreen && !_isWin10)
                        {
                            CurrentScreen = resolution + "(" + recommendString + ")";
                        }
                        return resolution + "(" + recommendString + ")";
                    }
                    break;
                case ResolutionType.WhidthSmall:
                    if (resolution == "1280 x 720")
                    {
                        if (!hasSetScreen && !_isWin10)
                        {
                            CurrentScreen = resolution + "(" + recommendString + ")";
                        }
                        return resolution + "(" + recommendString + ")";
                    }
                    break;
                case ResolutionType.WhidthLarge:
                    if (resolution == "1280 x 800")
                    {
                        if (!hasSetScreen && !_isWin10)
                        {
                            CurrentScreen = resolution + "(" + recommendString + ")";
                        }
                        return resolution + "(" + recommendString + ")";
                    }
                    break;
            }
            //默认推荐1024*768(所有人推荐）
            if (resolution == "1024 x 768")
            {
                if (!hasSetScreen && !_isWin10)
                {
                    CurrentScreen = resolution + "(" + recommendString + ")";
                }
                return resolution + "(" + recommendString + ")";
            }
            //win10获取分辨率时有bug，这里修复下
            if (resolution == defaultResolution && _isWin10)
            {
                return resolution + "(" + recommendString + ")";
            }

            return resolution;
        }

        /// <summary>
        /// Linear search by exact text; when nothing matches, SelectIndex keeps its previous value.
        /// </summary>
        void GetIndex()
        {
            for (int i = 0; i < ScreenListMirrow.Count; i++)
            {
                if (CurrentScreen == ScreenListMirrow[i])
                {
                    SelectIndex = i;
                    return;
                }
            }
        }

        void ValueChange(double value)
        {
            // The slider value is turned into an index by parsing its text. Slider position 0 maps
            // to the first mirrored entry, which is the last enumerated mode.
            int index = int.Parse(value.ToString());
            if (index < 0 || index > 99) return;
            CurrentScreen = ScreenListMirrow[index];
        }

        #endregion

        #region notifypropertychange

        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local means a concurrent unsubscribe cannot null it
            // between the check and the call.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// The order matters because NormalSmall, the zero value, is what the field holds until
        /// CheckResolution matches a ratio.
        /// </summary>
        private enum ResolutionType
        {
            NormalSmall,
            NormalLarge,
            WhidthSmall,
            WhidthLarge
        }

        void Collapsed()
        {
            CbR.IsChecked = false;
        }

        /// <summary>
        /// Looks up the host window again and removes the handler added in the Loaded handler, so
        /// the window stops calling into this control.
        /// </summary>
        private void ResolutionSelectorControl_OnUnloaded(object sender, RoutedEventArgs e) {
            Window win = VisualTreeUtils.GetAncestor<Window>(this);
            if (win != null) {
                win.PreviewMouseDown -= Win_PreviewMouseDown;
            }
        }
    }
}
