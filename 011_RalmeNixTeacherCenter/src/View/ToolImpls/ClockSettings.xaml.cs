/*
 * Keeps one ClockSettingsMode object in sync with a clock settings panel of a flash checkbox, a
 * voice checkbox and a sequence/reverse radio pair. Each checked handler writes one flag into that
 * object and then passes the whole object to the IsSettingsChanged callback. SetSettings replaces
 * the stored object and pushes its flags into the controls, and the Loaded handler repeats that
 * push so the controls match whatever object is stored when the panel appears.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.TeacherCenter.Models;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.TeacherCenter.View.ToolImpls
{
    /// <summary>
    /// ClockSettings.xaml 的交互逻辑
    /// </summary>
    public partial class ClockSettings : UserControl
    {
        #region Fields(1)

        /// <summary>
        /// Starts with a fresh object so the handlers and the Loaded push have something to work on
        /// even if SetSettings is never called.
        /// </summary>
        private ClockSettingsMode _clockSettings = new ClockSettingsMode();

        #endregion Fields

        #region Constructors(1)

        /// <summary>
        /// 构造函数
        /// </summary>
        public ClockSettings()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Properties(1)

        /// <summary>
        ///设置改变
        /// </summary>
        public IsSettingsChangedHandler IsSettingsChanged { get; set; }

        #region Methods (6)

        /// <summary>
        /// 是否设置改变
        /// </summary>
        /// <param name="clockSettings"></param>
        private void OnIsSettingsChangedInvoke(ClockSettingsMode clockSettings)
        {
            // With no callback assigned, changes are still recorded in the field but nobody is
            // told.
            if (IsSettingsChanged != null)
            {
                IsSettingsChanged(clockSettings);
            }
        }

        /// <summary>
        /// 组排序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void GroupOrder_OnChecked(object sender, RoutedEventArgs e)
        {
            var rbtn = sender as AiRadioButton;
            if (rbtn == null) return;
            // Only a sender named exactly "RadioReverse" gives false; "RadioSequence", or any
            // other name, gives true.
            _clockSettings.IsSequence = rbtn.Name != "RadioReverse";
            this.OnIsSettingsChangedInvoke(_clockSettings);
        }

        /// <summary>
        /// 语音提示开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void AiCheckBoxVoice_OnChecked(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool, so an indeterminate (null) state counts as off.
            _clockSettings.IsVoiceOn = AiCheckBoxVoice.IsChecked == true;
            this.OnIsSettingsChangedInvoke(_clockSettings);

        }

        /// <summary>
        /// 闪屏开关
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void FlashOn_OnChecked(object sender, RoutedEventArgs e)
        {
            _clockSettings.IsFlashOn = AiCheckBoxFlash.IsChecked == true;
            this.OnIsSettingsChangedInvoke(_clockSettings);
        }

        /// <summary>
        /// 设置设置项
        /// </summary>
        public void SetSettings(ClockSettingsMode clockSettingsMode)
        {
            // The field is swapped before the controls are set, so any handler these assignments
            // trigger writes into the new object rather than the old one.
            _clockSettings = clockSettingsMode;
            AiCheckBoxFlash.IsChecked = clockSettingsMode.IsFlashOn;
            if (clockSettingsMode.IsSequence)
            {
                RadioSequence.IsChecked = true;
            }
            else
            {
                RadioReverse.IsChecked = true;
            }
            AiCheckBoxVoice.IsChecked = clockSettingsMode.IsVoiceOn;
        }

        /// <summary>
        /// 加载完毕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ClockSettings_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Re-applies the stored settings.
            SetSettings(_clockSettings);
        }

        #endregion Methods

        #endregion Properties
    }
}
