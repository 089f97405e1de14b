using System.Windows;
using WpfWebControl.handler;
using MelroRex.LaunchUtils;

namespace RalmeNix.Bootstrap.View
{
    /// <summary>
    /// 第三方平台登录: shows the platform's sign-in page (ThirdPartyList.targeturl). The platform
    /// ends its sign-in on a page whose address carries the account's userId (the query key of the
    /// portal's start argument t10001000…); the window then closes with UserId set.
    /// </summary>
    public partial class LoginWebWindow : Window
    {
        public LoginWebWindow(string url)
        {
            InitializeComponent();
            Webkit.AfterCreated += () => DispatcherUtils.Invoke(() => Webkit.Url = url);
        }

        /// <summary>
        /// 第三方平台返回的用户ID; empty while the sign-in has not ended.
        /// </summary>
        public string UserId { get; private set; }

        private void Webkit_OnSuccessLoad(object sender, LoadedEventArgs e)
        {
            var userId = UriHelper.GetQueryString(e.Url)["userId"];
            if (!string.IsNullOrEmpty(userId))
            {
                UserId = userId;
                Close();
            }
        }
    }
}
