using System.Windows;
using RalmeNix.Bootstrap.Enums;
using RalmeNix.Bootstrap.Language;
using WpfWebControl.handler;
using MelroRex.LaunchUtils;

namespace RalmeNix.Bootstrap.View
{
    /// <summary>
    /// 修改密码/完善用户信息: shows the portal's page the login answer linked (result 170024 weak
    /// password, 170025 incomplete information). The page ends on an address that carries the
    /// account's password (the query key userpass of the portal's start argument t10001000…); the
    /// dialog then closes as done with PassWord set.
    /// </summary>
    public partial class UserInfoEditWin : Window
    {
        public UserInfoEditWin(UserEditType editType, string url)
        {
            InitializeComponent();
            Title = editType == UserEditType.ModityPassword
                ? LanguageFactory.LanguageKeys.Bootstrap_EditUserPassword
                : LanguageFactory.LanguageKeys.Bootstrap_EditUserInfo;
            Webkit.AfterCreated += () => DispatcherUtils.Invoke(() => Webkit.Url = url);
        }

        /// <summary>
        /// 修改后的密码
        /// </summary>
        public string PassWord { get; private set; }

        private void Webkit_OnSuccessLoad(object sender, LoadedEventArgs e)
        {
            var passWord = UriHelper.GetQueryString(e.Url)["userpass"];
            if (!string.IsNullOrEmpty(passWord))
            {
                PassWord = passWord;
                DialogResult = true;
            }
        }
    }
}
