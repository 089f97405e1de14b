/*
 * Status panel that shows an error message with resend and close buttons. The host supplies the
 * button actions as command dependency properties. Assigning ErrMsg shows or hides the message
 * area and the resend button. Button clicks pass to the bound commands, and Dispose clears the
 * close and resend commands.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.TeacherCenter.View.SubView
{
    /// <summary>
    /// ToolsStateConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class ToolsStateConfigView : UserControl
    {
        #region Dependency Property

        /// <summary>
        /// Each command is registered as a dependency property so the host can bind it in XAML. The
        /// default is null, so a click does nothing until a command is set.
        /// </summary>
        public static readonly DependencyProperty OnResendProperty = DependencyProperty.Register(
            "OnResend", typeof(ICommand), typeof(ToolsStateConfigView), new PropertyMetadata(null));

        public ICommand OnResend
        {
            get { return (ICommand)GetValue(OnResendProperty); }
            set { this.SetValue(OnResendProperty, value); }
        }

        public static readonly DependencyProperty OnCloseProperty = DependencyProperty.Register(
            "OnClose", typeof(ICommand), typeof(ToolsStateConfigView), new PropertyMetadata(null));

        public ICommand OnClose
        {
            get { return (ICommand)GetValue(OnCloseProperty); }
            set { this.SetValue(OnCloseProperty, value); }
        }

        public static readonly DependencyProperty OnSettingProperty = DependencyProperty.Register(
            "OnSetting", typeof(ICommand), typeof(ToolsStateConfigView), new PropertyMetadata(null));

        public ICommand OnSetting
        {
            get { return (ICommand)GetValue(OnSettingProperty); }
            set { this.SetValue(OnSettingProperty, value); }
        }

        public static readonly DependencyProperty IsScreenBroadcastProperty = DependencyProperty.Register(
            "IsScreenBroadcast", typeof(bool), typeof(ToolsStateConfigView), new PropertyMetadata(false));

        public bool IsScreenBroadcast
        {
            get { return (bool)GetValue(IsScreenBroadcastProperty); }
            set { this.SetValue(IsScreenBroadcastProperty, value); }
        }


        #endregion Dependency Property

        private string _errMsg;
        /// <summary>
        /// ErrMsg is a plain CLR property rather than a dependency property, so it cannot be a
        /// binding target. The visuals follow it only because its setter calls OnMsgChanged.
        /// </summary>
        public string ErrMsg
        {
            get { return _errMsg; }
            set
            {
                _errMsg = value;
                // This runs on every assignment, even a repeated value, and it touches controls
                // directly, so assignments must happen on the UI thread.
                OnMsgChanged();
            }
        }


        public ToolsStateConfigView()
        {
            InitializeComponent();
        }

        private void OnMsgChanged()
        {
            // Null and empty are treated alike, so ErrMsg = "" hides both the message area and the
            // resend button. TbMsg keeps its old text while hidden and is overwritten before it is
            // shown again.
            if (string.IsNullOrEmpty(_errMsg))
            {
                BtnResend.Visibility = System.Windows.Visibility.Collapsed;
                SpMsg.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                BtnResend.Visibility = System.Windows.Visibility.Visible;
                SpMsg.Visibility = System.Windows.Visibility.Visible;
                TbMsg.Text = _errMsg;
            }
        }

        private void BtnResend_OnClick(object sender, RoutedEventArgs e)
        {
            // No command may be bound, so this checks for null first. The command runs with a null
            // parameter, and CanExecute is not consulted.
            if (OnResend != null)
            {
                OnResend.Execute(null);
            }
        }

        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            if (OnClose != null)
            {
                OnClose.Execute(null);
            }
        }

        public void Dispose()
        {
            // After both commands are cleared, the null checks in the click handlers make later
            // resend or close clicks do nothing.
            OnClose = null;
            OnResend = null;
        }
    }
}
