/*
 * Runs a WPF login screen. It loads remembered accounts into a bindable list, checks the server
 * for a required client upgrade, works out which organisation the account belongs to, and submits
 * the login through the login service. Property setters raise change notifications, so the view
 * follows the loading overlay, verification-code box, organisation list and error text. On screen
 * load LoadCommand runs first; after that, Login_Executed or the third-party login window hands
 * control to Login, which sends PrepareLogin, ThirdPrepareLogin or AutoLogin with the callback
 * built by LoginCallBack. That callback sorts the server result into failure resets or a
 * successful start of the prepare center. Static fields set by SetPrepareAutoLoginInfo carry
 * auto-login data into the next screen load, and _isLogining blocks a second submit while a
 * request is pending.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;
using AddinService.Enum;
using AddinService.Interface.BusinessCommon;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using AddinService.Model;
using AddinService.Model.BusinessModel;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.JsonModel.Other.GetCurrentTime;
using RalmeNix.JsonModel.Other.GetOrgListByUserName;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Other.ThirdPartyLogin;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.System.getBindUser;
using RalmeNix.UIResources.Themes;
using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Bootstrap.Language;
using RalmeNix.Bootstrap.Enums;
using RalmeNix.Bootstrap.View;

namespace RalmeNix.Bootstrap.ViewModel.Systems
{
    /// <summary>
    /// Derives from ViewModelBase, which supplies the RaisePropertyChanged and IsDesignTime members
    /// used throughout; all state below is per instance except the static auto-login fields.
    /// </summary>
    public class LoginViewModel : ViewModelBase
    {
        /// <summary>
        /// 正在登陆中
        /// </summary>
        private bool _isLogining;
        /// <summary>
        /// 是否已获取学校列表
        /// </summary>
        private bool _isGetOrglist;
        /// <summary>
        /// 自动登录
        /// </summary>
        private static bool _autoLogin { get; set; }
        /// <summary>
        /// 登录中自动登录的用户ID
        /// </summary>
        private static string _userId { get; set; }
        /// <summary>
        /// 登录中自动登录的用户账号
        /// </summary>
        private static string _userCode { get; set; }
        /// <summary>
        /// 登录中自动登录用户密码
        /// </summary>
        private static string _userPass { get; set; }
        /// <summary>
        /// 登录中自动登录学校ID
        /// </summary>
        private static string _orgId { get; set; }
        /// <summary>
        /// 登录中自动登录主键
        /// </summary>
        private static string _logId { get; set; }
        /// <summary>
        /// 用户列表
        /// </summary>
        private ObservableCollection<UserInfo> _userList = null;
        /// <summary>
        /// The getter creates an empty collection on first read, so callers such as LocalUserLoad
        /// can call Clear without a null check. The setter notifies only when a different instance
        /// is assigned.
        /// </summary>
        public ObservableCollection<UserInfo> UserList
        {
            get
            {
                return _userList ?? (_userList = new ObservableCollection<UserInfo>());
            }
            set
            {
                if (_userList == value)
                    return;

                _userList = value;
                RaisePropertyChanged("UserList");
            }
        }

        /// <summary>
        /// 当前选定的用户
        /// </summary>
        private UserInfo _selectedUser = null;
        /// <summary>
        /// Every assignment, even of the same user, pushes that user's fields into the form through
        /// SetUiBinding with isReIP false. Clearing the selection to null therefore empties the
        /// password and checkboxes but keeps the current face image and theme.
        /// </summary>
        public UserInfo SelectedUser
        {
            get
            {
                return _selectedUser;
            }
            set
            {
                _selectedUser = value;
                SetUiBinding(_selectedUser, false);
                RaisePropertyChanged("SelectedUser");
            }
        }

        /// <summary>
        /// 第三方平台配置
        /// </summary>
        private ObservableCollection<ThirdPartyList> _thirdPartyList = null;
        /// <summary>
        /// The setter ignores null, so the bound list is never replaced with nothing.
        /// GetThirdPartyList clears and refills the existing instance instead of assigning a new
        /// one.
        /// </summary>
        public ObservableCollection<ThirdPartyList> ThirdPartyList
        {
            get
            {
                return _thirdPartyList ?? (_thirdPartyList = new ObservableCollection<ThirdPartyList>());
            }
            set
            {
                if (value != null)
                {
                    _thirdPartyList = value;
                    RaisePropertyChanged("ThirdPartyList");
                }
            }
        }


        /// <summary>
        /// 登录过程过渡界面是否显示
        /// </summary>
        private Visibility _loadingVisiblity = Visibility.Collapsed;
        /// <summary>
        /// Set to Visible when a login request starts. Every exit path of Login and of both login
        /// callbacks sets it back to Collapsed, including the early returns.
        /// </summary>
        public Visibility LoadingVisiblity
        {
            get
            {
                return _loadingVisiblity;
            }
            set
            {
                _loadingVisiblity = value;
                RaisePropertyChanged("LoadingVisiblity");
            }

        }

        /// <summary>
        /// 验证码是否显示
        /// </summary>
        private Visibility _virifyVisible = Visibility.Collapsed;
        /// <summary>
        /// Becomes Visible after each failed login attempt. While it is visible, Login_CanExecute
        /// also requires the typed code to match VirifyCode. Only a successful callback collapses
        /// it again.
        /// </summary>
        public Visibility VirifyVisible
        {
            get
            {
                return _virifyVisible;
            }
            set
            {
                if (_virifyVisible == value)
                    return;
                _virifyVisible = value;
                RaisePropertyChanged("VirifyVisible");
            }
        }

        /// <summary>
        /// 学校列表是否显示
        /// </summary>
        private Visibility _orgListVisible = Visibility.Collapsed;
        /// <summary>
        /// Made Visible by GetOrgList only when the account maps to more than one organisation, so
        /// the user can pick SelectedOrg before pressing login again.
        /// </summary>
        public Visibility OrgListVisible
        {
            get { return _orgListVisible; }
            set
            {
                if (_orgListVisible == value)
                    return;
                _orgListVisible = value;
                RaisePropertyChanged("OrgListVisible");
            }
        }

        /// <summary>
        /// 第三方平台登录是否显示
        /// </summary>
        private Visibility _thirdPartyVisible = Visibility.Collapsed;
        public Visibility ThirdPartyVisible
        {
            get { return _thirdPartyVisible; }
            set
            {
                if (_thirdPartyVisible == value)
                    return;
                _thirdPartyVisible = value;
                RaisePropertyChanged("ThirdPartyVisible");
            }
        }

        /// <summary>
        /// 密码记录选中状态
        /// </summary>
        private bool _passWordChecked = false;
        /// <summary>
        /// Loaded from the selected user by SetUiBinding. After a successful login it is passed to
        /// ChangeUser together with AutoLoginChecked, which decides what is stored for that
        /// account.
        /// </summary>
        public bool PassWordChecked
        {
            get
            {
                return _passWordChecked;
            }
            set
            {
                if (_passWordChecked == value)
                    return;
                _passWordChecked = value;
                RaisePropertyChanged("PassWordChecked");
            }

        }

        /// <summary>
        /// 自动登录选中状态
        /// </summary>
        private bool _autoLoginChecked = false;
        /// <summary>
        /// Read from UserInfo.IsAutoLogin when a user is selected, and handed to ChangeUser after a
        /// successful login.
        /// </summary>
        public bool AutoLoginChecked
        {
            get
            {
                return _autoLoginChecked;
            }
            set
            {
                if (_autoLoginChecked == value)
                    return;
                _autoLoginChecked = value;
                RaisePropertyChanged("AutoLoginChecked");
            }

        }

        /// <summary>
        /// 当前登录得用户名
        /// </summary>
        private string _currentUser = null;
        /// <summary>
        /// Each assignment, with no equality check, resets _isGetOrglist. As a result the next
        /// Login call fetches the organisation list again, even when SetUiBinding assigns the same
        /// name.
        /// </summary>
        public string CurrentUser
        {
            get
            {
                return _currentUser;
            }
            set
            {
                _isGetOrglist = false;
                _currentUser = value;
                RaisePropertyChanged("CurrentUser");
            }
        }

        /// <summary>
        /// 当前登录得用户密码
        /// </summary>
        private string _currentPassWord = null;
        /// <summary>
        /// Emptied on every failed login. Login_CanExecute rejects an empty value, and SetUiBinding
        /// fetches organisations only when a remembered password fills it.
        /// </summary>
        public string CurrentPassWord
        {
            get
            {
                return _currentPassWord;
            }
            set
            {
                if (_currentPassWord == value)
                    return;
                _currentPassWord = value;
                RaisePropertyChanged("CurrentPassWord");
            }

        }

        /// <summary>
        /// 当前登录的头像
        /// </summary>
        private string _currentUserFacePath = null;
        /// <summary>
        /// When the field is null, the getter stores the bundled default image path, so later reads
        /// return that same string until a user's face path replaces it.
        /// </summary>
        public string CurrentUserFacePath
        {
            get
            {
                return _currentUserFacePath ?? (_currentUserFacePath = "/Image/HeadDefault.png");
            }
            set
            {
                if (_currentUserFacePath == value)
                    return;
                _currentUserFacePath = value;
                RaisePropertyChanged("CurrentUserFacePath");
            }
        }

        /// <summary>
        /// 平台标识
        /// </summary>
        private string _appid = null;
        /// <summary>
        /// Set by WebLoginCommand_Execute from the chosen third-party entry and passed to
        /// RunPrepareCenter after an online login. It raises no change notification.
        /// </summary>
        public string Appid
        {
            get
            {
                return _appid;
            }
            set
            {
                _appid = value;
            }
        }

        /// <summary>
        /// 产品台logo路径
        /// </summary>
        private string _customLogoPath = null;
        /// <summary>
        /// Holds either the locally cached logo file or, when caching failed, the server address;
        /// GetCustomMadeLogo chooses between them.
        /// </summary>
        public string CustomLogoPath
        {
            get
            {
                return _customLogoPath;
            }
            set
            {
                if (_customLogoPath == value)
                    return;
                _customLogoPath = value;
                RaisePropertyChanged("CustomLogoPath");
            }
        }

        /// <summary>
        /// 显示客户定制LOGO
        /// </summary>
        private Visibility _customLogoVisiblity = Visibility.Collapsed;
        public Visibility CustomLogoVisiblity
        {
            get
            {
                return _customLogoVisiblity;
            }
            set
            {
                _customLogoVisiblity = value;
                RaisePropertyChanged("CustomLogoVisiblity");
            }
        }

        /// <summary>
        /// 验证码
        /// </summary>
        private string _currentVirifyCode = null;
        /// <summary>
        /// The code the user typed. Login_CanExecute compares it case-insensitively, after
        /// trimming, against VirifyCode.
        /// </summary>
        public string CurrentVirifyCode
        {
            get
            {
                return _currentVirifyCode;
            }
            set
            {
                if (_currentVirifyCode == value)
                    return;
                _currentVirifyCode = value;
                RaisePropertyChanged("CurrentVirifyCode");
            }
        }

        /// <summary>
        /// 校验码
        /// </summary>
        private string _virifyCode = null;
        /// <summary>
        /// The expected verification code, regenerated as a random four-character code by
        /// CreateRandomCode(4) after each failed attempt.
        /// </summary>
        public string VirifyCode
        {
            get
            {
                return _virifyCode;
            }
            set
            {
                if (_virifyCode == value)
                    return;
                _virifyCode = value;
                RaisePropertyChanged("VirifyCode");
            }

        }
        /// <summary>
        /// 错误信息显示
        /// </summary>
        private string _errMsgContent = null;
        /// <summary>
        /// The single message line of the screen. SetUiBinding clears it only while bLoginBtnEnable
        /// is true, so an upgrade message stays visible while the user switches accounts.
        /// </summary>
        public string ErrMsgContent
        {
            get
            {
                return _errMsgContent;
            }
            set
            {
                if (_errMsgContent == value)
                    return;
                _errMsgContent = value;
                RaisePropertyChanged("ErrMsgContent");
            }
        }

        /// <summary>
        /// 本地版本号 fileList.xml中的版本号
        /// </summary>
        private string _localVersion = null;
        /// <summary>
        /// Shown as the version read from FileList.xml wrapped in full-width parentheses; it is
        /// built both in LoadCommand_Execute and in GetUpgradeInfo.
        /// </summary>
        public string LocalVersion
        {
            get { return _localVersion; }
            set
            {
                _localVersion = value;
                RaisePropertyChanged("LocalVersion");
            }
        }
        /// <summary>
        /// 本地版本信息
        /// </summary>
        private readonly GetUpgradeInfoReq _localVersionInfo = new GetUpgradeInfoReq();
        /// <summary>
        /// 登录按钮是否可用
        /// </summary>
        private bool _bLoginBtnEnable = true;
        /// <summary>
        /// False while an upgrade is required or the platform version check fails. Login_Executed
        /// and LoadCommand_Execute stop early while it is false, and SetIPConfigFunc sets it back
        /// to true before checking again.
        /// </summary>
        public bool bLoginBtnEnable
        {
            get
            {
                return _bLoginBtnEnable;
            }
            set
            {
                _bLoginBtnEnable = value;
                RaisePropertyChanged("bLoginBtnEnable");
            }
        }

        /// <summary>
        /// 需要升级按钮是否显示
        /// </summary>
        private Visibility _upgradeBtnVisible = Visibility.Collapsed;
        /// <summary>
        /// Set Visible by GetUpgradeInfo when the server offers a package larger than zero;
        /// SetIPConfigFunc collapses it before checking again.
        /// </summary>
        public Visibility UpgradeBtnVisible
        {
            get
            {
                return _upgradeBtnVisible;
            }
            set
            {
                _upgradeBtnVisible = value;
                RaisePropertyChanged("UpgradeBtnVisible");
            }
        }

        /// <summary>
        /// 提示图片下标
        /// </summary>
        private string _tipAiconPath = "IconInfo";
        /// <summary>
        /// Resource key of the icon shown next to ErrMsgContent. GetUpgradeInfo sets "IconInfo" for
        /// an available package, and CheckWhetherUpgrade sets "IconWarning" when the version
        /// comparison fails.
        /// </summary>
        public string tipAiconPath
        {
            get
            {
                return _tipAiconPath;
            }
            set
            {
                if (_tipAiconPath == value)
                    return;
                _tipAiconPath = value;
                RaisePropertyChanged("tipAiconPath");
            }

        }

        /// <summary>
        /// 学校列表
        /// </summary>
        private ObservableCollection<orgInfo> _orgInfos = null;
        /// <summary>
        /// GetOrgList clears this collection and then replaces it, so a lookup that finds no
        /// organisations leaves it empty.
        /// </summary>
        public ObservableCollection<orgInfo> OrgInfos
        {
            get
            {
                return _orgInfos ?? (_orgInfos = new ObservableCollection<orgInfo>());
            }
            set
            {
                if (_orgInfos == value)
                    return;
                _orgInfos = value;
                RaisePropertyChanged("OrgInfos");
            }
        }

        /// <summary>
        /// 当前选定的学校
        /// </summary>
        private orgInfo _selectedOrg = null;
        /// <summary>
        /// Login sends this organisation's orgId, or an empty string when it is null. SetUiBinding
        /// may assign a new orgInfo carrying only orgId, which is then not one of the OrgInfos
        /// items.
        /// </summary>
        public orgInfo SelectedOrg
        {
            get
            {
                return _selectedOrg;
            }
            set
            {
                _selectedOrg = value;
                RaisePropertyChanged("SelectedOrg");
            }
        }

        /// <summary>
        /// In the designer the constructor stops before any service call. Otherwise it loads the
        /// custom logo and third-party list at once, then removes and re-adds this instance's
        /// registration so that SetIPConfigFunc runs when MSG_SERVERCONFIGCHANGED is sent.
        /// </summary>
        public LoginViewModel()
        {

            if (IsDesignTime)
                return;
            CurrentVirifyCode = "";
            VirifyVisible = Visibility.Collapsed;
            LoadingVisiblity = Visibility.Collapsed;
            GetCustomMadeLogo();
            GetThirdPartyList();
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(SystemMsg.MSG_SERVERCONFIGCHANGED, this);
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(SystemMsg.MSG_SERVERCONFIGCHANGED, SetIPConfigFunc, this);
        }
        /// <summary>
        /// 登陆界面用户列表加载
        /// </summary>
        private void LocalUserLoad()
        {
            // Builds the list from two stores. Current users come first, newest lastLogTime first;
            // legacy entries are appended only when no user has the same loginAccount, and are
            // marked IsOld, counting as remembered when they carry a password. Example: current [b
            // (newer), a] and legacy [a, c] give b, a, c.
            if (UserList != null)
            {
                UserList.Clear();
            }
            ILocalUserService localUserService = BusinessLaunchCommonFactory.GetInstance().GetLocalUserService();
            var tempUserInfos = localUserService.GetLocalUserInfos();
            var tempOldUserInfos = localUserService.GetOldLocalUserInfos();
            // Replaces the just-cleared collection with a new sorted one, so the setter raises
            // UserList for the view.
            UserList =
                CollectionUtils.ToObservableCollection(
                    tempUserInfos.OrderByDescending(u => u.lastLogTime));
            foreach (LocalUserInfo localUserInfo in tempOldUserInfos)
            {
                if (UserList != null
                    && UserList.All(
                    u => u.loginAccount != localUserInfo.Name))
                {
                    UserList.Add(new UserInfo
                    {
                        loginAccount = localUserInfo.Name,
                        userPass = localUserInfo.Password,
                        IsRemeberPass = !string.IsNullOrEmpty(localUserInfo.Password),
                        IsOld = true
                    });
                }

            }
            if (UserList != null && UserList.Count > 0)
            {
                // Selecting the first entry runs SetUiBinding. That fills the form and, for a
                // remembered password, calls GetOrgList over the network.
                SelectedUser = UserList[0];
            }
            else
            {
                //清除LOGO 
                SetUiBinding(null);
            }
        }

        /// <summary>
        /// 删除本地用户命令
        /// </summary>
        private ICommand _deleteUserCommand = null;
        /// <summary>
        /// Built once on first read and bound to the per-user delete action of the list.
        /// </summary>
        public ICommand DeleteUserCommand
        {
            get { return _deleteUserCommand ?? (_deleteUserCommand = new RelayCommand<object>(DeleteUserCommand_Execute)); }
        }

        /// <summary>
        /// 删除用户命令
        /// </summary>
        private void DeleteUserCommand_Execute(object obj)
        {
            // Finds the entry by userAccount, removes it, and selects the first remaining user or
            // null. It then deletes the entry from the store: legacy entries by loginAccount
            // through DeleteOldLocalUserByName, all others through DeleteUser.
            var deleteUser = obj as UserInfo;
            if (deleteUser != null)
            {
                var user = UserList.ToList().FirstOrDefault(item => item.userAccount == deleteUser.userAccount);
                if (user != null)
                {
                    UserList.Remove(user);
                }
                // The selection changes before the store deletion, so the form already shows the
                // next user when the service runs.
                SelectedUser = (UserList.Any() ? UserList[0] : null);
                ILocalUserService service = BusinessLaunchCommonFactory.GetInstance().GetLocalUserService();
                if (user != null && user.IsOld)
                {
                    service.DeleteOldLocalUserByName(user.loginAccount);
                }
                else
                {
                    service.DeleteUser(user);
                }
            }
        }
        /// <summary>
        /// 页面联动
        /// </summary>
        /// <param name="obj">用户信息</param>
        private void SetUiBinding(object obj, bool isReIP=true)
        {
            // With a user, copies the account, checkbox states, password (only when remembered),
            // org id and face path, fetches organisations only when a password is present, and
            // loads the user's theme. With null, clears the checkboxes and password but leaves
            // CurrentUser; only when isReIP is true does it reset the face to the service default
            // and the theme to "SkyBlue".
            UserInfo userInfo = obj as UserInfo;
            if (userInfo != null)
            {

                CurrentUser = userInfo.loginAccount;
                PassWordChecked = userInfo.IsRemeberPass;
                AutoLoginChecked = userInfo.IsAutoLogin;
                CurrentPassWord = PassWordChecked ? userInfo.userPass : string.Empty;
                // An orgInfo holding only the remembered orgId lets Login send that organisation
                // before GetOrgList has filled OrgInfos.
                SelectedOrg = userInfo.orgId != null ? new orgInfo() { orgId = userInfo.orgId } : null;
                CurrentUserFacePath = userInfo.faceLocalPath;
                if (string.IsNullOrEmpty(CurrentPassWord))
                {
                    OrgInfos.Clear();
                    OrgListVisible = Visibility.Collapsed;
                }
                else
                {
                    GetOrgList();
                }
                //更新主题
                ThemeFactory.LoadApplicationUIResource(userInfo.themeId);
            }
            else
            {
                PassWordChecked = false;
                AutoLoginChecked = false;
                CurrentPassWord = string.Empty;
                if (isReIP)
                {
                    CurrentUserFacePath = BusinessLaunchCommonFactory.GetInstance().GetLocalUserService().DefaultFacePath;
                    ThemeFactory.LoadApplicationUIResource("SkyBlue");
                }
            }
            // While the login button is disabled, the upgrade or version message is kept instead
            // of being cleared.
            if (bLoginBtnEnable)
            {
                ErrMsgContent = string.Empty;
            }
        }
        /// <summary>
        /// 启动界面加载时触发
        /// </summary>
        private ICommand _loadCommand = null;

        /// <summary>
        /// Built once and bound to the screen's load event.
        /// </summary>
        public ICommand LoadCommand
        {
            get
            {
                return _loadCommand ??
                       (_loadCommand = new RelayCommand(LoadCommand_Execute));
            }
        }
        /// <summary>
        /// 登陆界面加载时触发的命令
        /// </summary>
        private void LoadCommand_Execute()
        {
            // Runs in a fixed order: version label, local users, online upgrade check, then one of
            // the two auto-login paths. The upgrade check must come first because it can disable
            // login before either auto-login starts.
            if (IsDesignTime)
                return;
            OrgListVisible = Visibility.Collapsed;
            //初始化本地FileList.xml中的版本号
            var readLocalVersionInfo = ReadLocalVersionInfo();
            // ReadLocalVersionInfo returns null when FileList.xml is missing and nothing was read
            // before, which leaves the label as just the parentheses.
            LocalVersion = "（" + readLocalVersionInfo;
            LocalVersion += "）";
            //初始化用户列表
            try
            {   
                // A failure while loading local users is logged, and startup continues with
                // whatever list exists.
                LocalUserLoad();
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Normal, ex, string.Empty, string.Empty);
            }
            //检测登录界面是否需要升级
            if (Bootstrapper.DefaultContext.RunType != RunType.Offline)
            {
                // Offline runs skip the check. Online, CheckWhetherUpgrade may set bLoginBtnEnable
                // to false, which stops the method at the next step.
                CheckWhetherUpgrade();
            }
            //如果升级接口失败，则不允许登录
            if (!bLoginBtnEnable)
            {
                return;
            }
            //如果是自动登录，则调用自动登录方法
            if (_autoLogin)
            {
                // The static auto-login path copies the stored code and password and picks the
                // entry of OrgInfos whose orgId matches _orgId. If no entry matches, SelectedOrg
                // keeps the value it already had.
                CurrentUser = _userCode;
                CurrentPassWord = _userPass;
                foreach (orgInfo item in OrgInfos)
                {
                    if (item.orgId == _orgId)
                    {
                        SelectedOrg = item;
                        break;
                    }
                }
                LoadingVisiblity = Visibility.Visible;
                _isLogining = true;
                var orgId = SelectedOrg == null ? "" : SelectedOrg.orgId;
                // AutoLogin also sends _logId. No org-list lookup or input validation runs on this
                // path, and the result goes through the same callback as a normal login.
                BusinessLaunchCommonFactory.GetInstance().GetCceLoginService()
                                    .AutoLogin(CurrentUser.Trim(), CurrentPassWord, _logId, orgId,
                                               LoginCallBack());
            }
            else if (SelectedUser != null && SelectedUser.IsAutoLogin)
            {
                // A remembered user flagged IsAutoLogin is logged in through Login directly,
                // skipping Login_CanExecute.
                Login();
            }
        }

        /// <summary>
        /// 二维码自动登录
        /// </summary>
        /// <param name="resp">用户信息</param> 
        internal void QrcodeLogin(GetBindUserResp resp,Action<bool, Exception> action)
        {
            // Decrypts login name, password and org id with a DES key taken from the server time
            // formatted as two digits each of day, hour, minute and second, which gives eight
            // characters. PrepareLogin receives the untrimmed decrypted values, while the form
            // keeps trimmed copies. The callback calls action with true only on success.
            LoadingVisiblity = Visibility.Visible;
            _isLogining = true;
            var servertimeStr = Convert.ToDateTime(resp.serverTime).ToString("ddHHmmss");
            var userinfo = DesUtils.DecryptDes(resp.loginName, servertimeStr);
            var password = DesUtils.DecryptDes(resp.password, servertimeStr);
            CurrentPassWord = password.Trim();
            CurrentUser = userinfo.Trim();
            var orgid = DesUtils.DecryptDes(resp.orgId, servertimeStr);
            BusinessLaunchCommonFactory.GetInstance().GetCceLoginService()
                                                 .PrepareLogin(userinfo, password, orgid, LoginCallBack(action));

        }
        /// <summary>
        /// 正常登录
        /// </summary>
        /// <param name="username">用户名</param>
        private void Login(string username = "")
        {
            // Offline runs never reach the server: they show the connection error and a fresh
            // verification code. Online runs without a username resolve the organisation first,
            // then call PrepareLogin. Runs with a username come from the third-party window and go
            // to ThirdPrepareLogin using CurrentPassWord.
            LoadingVisiblity = Visibility.Visible;
            _isLogining = true;
            if (Bootstrapper.DefaultContext.RunType != RunType.Offline)
            {
                if (string.IsNullOrEmpty(username))
                {
                    if (!_isGetOrglist)
                    {
                        // The organisation lookup runs only once per account name. Failed aborts
                        // with the generic message; OnlyOne uses the first organisation; NotNeed
                        // falls through with SelectedOrg unchanged.
                        GetOrgType orgType = GetOrgList();
                        switch (orgType)
                        {
                            case GetOrgType.Failed:
                                ErrMsgContent = Language.LanguageFactory.LanguageKeys.Bootstrap_loginfailed;
                                LoadingVisiblity = Visibility.Collapsed;
                                _isLogining = false;
                                return;
                            case GetOrgType.OnlyOne:
                                // Replaces whatever GetOrgList selected with the first
                                // organisation and hides the list.
                                SelectedOrg = OrgInfos[0];
                                OrgListVisible = Visibility.Collapsed;
                                break;
                            case GetOrgType.Muti:
                                if (_isGetOrglist)
                                    break;
                                // With several organisations, the first press only shows the list
                                // and stops. Setting the flag lets the second press go straight to
                                // PrepareLogin with the user's choice. Example: account in schools
                                // A and B, first press shows both, user picks B, second press logs
                                // in with B's orgId.
                                _isGetOrglist = true;
                                LoadingVisiblity = Visibility.Collapsed;
                                _isLogining = false;
                                return;
                        }
                    }
                    var orgId = SelectedOrg == null ? "" : SelectedOrg.orgId;
                    // The user name is trimmed and the password is sent as typed, with the chosen
                    // orgId or an empty string.
                    BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().PrepareLogin(CurrentUser.Trim(), CurrentPassWord, orgId, LoginCallBack());
                }
                else
                {
                    var orgId = SelectedOrg == null ? "" : SelectedOrg.orgId;
                    // The third-party path skips the organisation lookup and sends whatever
                    // SelectedOrg currently holds.
                    BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().ThirdPrepareLogin(username, CurrentPassWord, orgId, LoginCallBack());
                }
            }
            else
            {
                // Offline mode ends here with the connection-failed message and a new verification
                // code, and the overlay is hidden again.
                ErrMsgContent = Language.LanguageFactory.LanguageKeys.Bootstrap_ConnectServerFailed;
                VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                VirifyVisible = Visibility.Visible;
                LoadingVisiblity = Visibility.Collapsed;
                _isLogining = false;
                return;
            }
        }

        /// <summary>
        /// 登陆时验证
        /// </summary>
        private bool Login_CanExecute()
        {
            // Checks run in order, and the first failing check sets the message: blank name, empty
            // password, Chinese letters in the name, then a wrong verification code while the box
            // is shown. The method also returns false, with no message, while a request is
            // pending. Example: typed "aB3x " matches expected "AB3X".
            bool result = true;
            ErrMsgContent = "";
            //用户名正确性校验
            if (string.IsNullOrEmpty(CurrentUser) || string.IsNullOrEmpty(CurrentUser.Trim()))
            {
                ErrMsgContent = Language.LanguageFactory.LanguageKeys.Bootstrap_SystemError_InputUserName;
                result = false;
            }
            else if (string.IsNullOrEmpty(CurrentPassWord))
            {
                ErrMsgContent = Language.LanguageFactory.LanguageKeys.Bootstrap_InputPassword;
                result = false;
            }
            else if (StringUtils.IsChineseLetter(CurrentUser.Trim()))
            {
                ErrMsgContent = Language.LanguageFactory.LanguageKeys.Bootstrap_UserNameCanNotInputChinese;
                result = false;
            }
            //验证码的正确性
            else if (VirifyVisible == Visibility.Visible && CurrentVirifyCode.Trim().ToLower() != VirifyCode.ToLower())
            {
                ErrMsgContent = Language.LanguageFactory.LanguageKeys.Bootstrap_RightIdentify;
                result = false;
            }

            return result && !_isLogining;
        }


        /// <summary>
        /// 登陆命令
        /// </summary>
        private ICommand _loginCommand = null;

        /// <summary>
        /// Built once and bound to the login button.
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                return _loginCommand ??
                       (_loginCommand = new RelayCommand<object>(Login_Executed));
            }
        }
        /// <summary>
        /// 登陆命令
        /// </summary>
        /// <param name="obj"></param>
        private void Login_Executed(object obj)
        {
            // Guards run in order: upgrade gate, input validation, a server link check through
            // TryTryLinkServer, and only then Login.
            if (!bLoginBtnEnable)
            {
                return;
            }
            if (!Login_CanExecute())
            {
                return;
            }
            //校验服务器IP
            BusinessLaunchCommonFactory.GetInstance().GetServerConfigService().TryTryLinkServer();
            Login();
        }
        /// <summary>
        /// 升级操作
        /// </summary>
        public void Upgrade_Execute(Action<bool> action)
        {
            // Kills any leftover "AutoUpdateNew" process before starting the update service, and
            // passes action through to it. A failure in ClosePreUpgradeProcess is rethrown, so the
            // service is then not started.
            ClosePreUpgradeProcess("AutoUpdateNew");
            BusinessLaunchCommonFactory.GetInstance().GetAutoUpdateSevice().Start(action);
            Log.Write(MelroRex.LaunchUtils.Log.LogType.Debug, "基本服务启动完毕,开始显示加载界面");
        }

        /// <summary>
        /// 第三方平台登录控制
        /// </summary>
        private ICommand _webLoginCommand = null;
        /// <summary>
        /// Built once and bound to each third-party entry, receiving that entry as its parameter.
        /// </summary>
        public ICommand WebLoginCommand
        {
            get { return _webLoginCommand ?? (_webLoginCommand = new RelayCommand<ThirdPartyList>(WebLoginCommand_Execute)); }
        }
        /// <summary>
        /// 第三方平台登录控制
        /// </summary>
        /// <param name="obj">用户信息</param>
        public void WebLoginCommand_Execute(ThirdPartyList obj)
        {
            // Appid is stored before the window opens, whatever the outcome. ShowDialog blocks
            // until the window closes. Only a non-empty UserId clears the verification input and
            // logs in through Login(username), which takes the ThirdPrepareLogin branch.
            Appid = obj.appId;
            var loginWeb = new LoginWebWindow(obj.targeturl);
            loginWeb.ShowDialog();
            if (!string.IsNullOrEmpty(loginWeb.UserId))
            {
                CurrentVirifyCode = "";
                Login(loginWeb.UserId);
            }
        }
        /// <summary>
        /// 登录回调
        /// </summary>
        /// <param name="action">回调事件</param>
        /// <returns></returns>
        private Action<LoginResp, Exception> LoginCallBack(Action<bool, Exception> action = null)
        {
            // Returns a closure that captures action. It clears _isLogining first and treats a
            // null response as a generic failure. Each failure below applies the same reset: clear
            // the typed code and password, create a new four-character code, show the code box and
            // hide the overlay.
            return (userInfo, ex) =>
            {
                _isLogining = false;
                if (userInfo == null)
                {
                    ErrMsgContent = Language.LanguageFactory.LanguageKeys.Bootstrap_loginfailed;
                    CurrentVirifyCode = "";
                    CurrentPassWord = "";
                    VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                    VirifyVisible = Visibility.Visible;
                    LoadingVisiblity = Visibility.Collapsed;
                    return;
                }
                if (userInfo.serverResult != null)
                {
                    // For a wrong password or a locked account, a non-legacy selected user loses
                    // the stored password unless a static auto-login was running. _autoLogin is
                    // cleared so later screen loads do not retry.
                    if (userInfo.serverResult.resultCode == ResultCodeEnum.UserIdOrPasswordError
                        || userInfo.serverResult.resultCode == ResultCodeEnum.UserIsLockedRetry
                        || userInfo.serverResult.resultCode == ResultCodeEnum.UserIsLocked)
                    {
                        // 密码连续登录错误
                        if (!_autoLogin)
                        {
                            if (SelectedUser != null && !SelectedUser.IsOld)
                            {
                                BusinessLaunchCommonFactory.GetInstance().GetLocalUserService().ClearPassword(
                                    SelectedUser);
                            }
                        }
                        ErrMsgContent = userInfo.serverResult.resultMessage;
                        _autoLogin = false;
                        CurrentVirifyCode = "";
                        CurrentPassWord = "";
                        VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                        VirifyVisible = Visibility.Visible;
                        LoadingVisiblity = Visibility.Collapsed;
                        return;

                    }
                    // The server message is shown, and a non-legacy selected user is removed from
                    // local storage unless a static auto-login was running.
                    if (userInfo.serverResult.resultCode == 111702)
                    {
                        // 密码改变，需要重新登录
                        if (!_autoLogin && SelectedUser != null && !SelectedUser.IsOld) //此时需要清除本地用户
                        {
                            BusinessLaunchCommonFactory.GetInstance().GetLocalUserService().DeleteUser(
                                        SelectedUser);
                        }
                        ErrMsgContent = userInfo.serverResult.resultMessage;
                        _autoLogin = false;
                        CurrentVirifyCode = "";
                        CurrentPassWord = "";
                        VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                        VirifyVisible = Visibility.Visible;
                        LoadingVisiblity = Visibility.Collapsed;
                        return;
                    }
                    // A missing or forbidden account is also removed from local storage under the
                    // same conditions, and the server message is shown.
                    if (userInfo.serverResult.resultCode == ResultCodeEnum.UserNoExist ||
                        userInfo.serverResult.resultCode == ResultCodeEnum.UserIsForbidden)
                    {
                        if (!_autoLogin && SelectedUser != null && !SelectedUser.IsOld)
                        {   //删除本地用户
                            BusinessLaunchCommonFactory.GetInstance().GetLocalUserService().DeleteUser(SelectedUser);
                        }
                        ErrMsgContent = userInfo.serverResult.resultMessage;
                        _autoLogin = false;
                        CurrentVirifyCode = "";
                        CurrentPassWord = "";
                        VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                        VirifyVisible = Visibility.Visible;
                        LoadingVisiblity = Visibility.Collapsed;
                        return;
                    }
                    // Here resultMessage carries the page address handed to EditUserInfo. If the
                    // dialog is confirmed, a weak-password case adopts the new password and the
                    // method returns without logging in and without a new verification code, so
                    // the user presses login again. If the dialog is cancelled or the address is
                    // empty, the full failure reset runs.
                    if (userInfo.serverResult.resultCode == ResultCodeEnum.WeakCipher || userInfo.serverResult.resultCode == ResultCodeEnum.InCompleteInformation)
                    {
                        //密码弱口令时 userInfo.serverResult.resultCode == 170024
                        UserEditType type = userInfo.serverResult.resultCode == ResultCodeEnum.WeakCipher ? UserEditType.ModityPassword : UserEditType.Complete;
                        ErrMsgContent = Language.LanguageFactory.GetStringByKey(userInfo.serverResult.resultCode == ResultCodeEnum.WeakCipher ? "GlobalLanguage_PasswordWeak" : "GlobalLanguage_IncompleteUserInformation");
                        if (!string.IsNullOrEmpty(userInfo.serverResult.resultMessage))
                        {
                            string passWord;
                            if (EditUserInfo(userInfo.serverResult.resultCode, userInfo.serverResult.resultMessage, out passWord))
                            {
                                if (type == UserEditType.ModityPassword)
                                {
                                    CurrentPassWord = passWord;
                                }
                                ErrMsgContent = string.Empty;
                                _autoLogin = false;
                                LoadingVisiblity = Visibility.Collapsed;
                                return;
                            }
                            _autoLogin = false;
                            CurrentVirifyCode = "";
                            CurrentPassWord = "";
                            VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                            VirifyVisible = Visibility.Visible;
                            LoadingVisiblity = Visibility.Collapsed;
                        }
                        else
                        {
                            Log.Write(Log.LogType.Normal, "返回的修改密码链接为空");
                            _autoLogin = false;
                            CurrentVirifyCode = "";
                            CurrentPassWord = "";
                            VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                            VirifyVisible = Visibility.Visible;
                            LoadingVisiblity = Visibility.Collapsed;
                        }
                        return;
                    }
                    // Any other non-zero code shows the server's message with the usual failure
                    // reset.
                    if (userInfo.serverResult.resultCode != 0)
                    {
                        ErrMsgContent = userInfo.serverResult.resultMessage;
                        _autoLogin = false;
                        CurrentVirifyCode = "";
                        CurrentPassWord = "";
                        VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                        VirifyVisible = Visibility.Visible;
                        LoadingVisiblity = Visibility.Collapsed;
                        return;
                    }
                }
                else
                {
                    if (userInfo.serverResult != null)
                        Log.Write(Log.LogType.Info,
                                  ErrMsgContent = userInfo.serverResult.resultMessage);
                    // A response with no serverResult counts as a failure with the generic
                    // message.
                    ErrMsgContent = Language.LanguageFactory.LanguageKeys.Bootstrap_loginfailed;
                    CurrentVirifyCode = "";
                    CurrentPassWord = "";
                    VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                    VirifyVisible = Visibility.Visible;
                    LoadingVisiblity = Visibility.Collapsed;
                    return;
                }
                // On success action is called before the context is filled, with true and whatever
                // exception the service passed.
                if (action != null)
                    action(true, ex);
                // The login name from the server is preferred for LoginID; the trimmed typed name
                // is used only when it is empty. The typed password and current face path
                // overwrite the values in the response's UserInfo.
                Bootstrapper.DefaultContext.CurrentLoginUser = userInfo;
                if (userInfo.UserInfo.userAccount == null)
                {
                    Log.Write(Log.LogType.Normal, "登陆用户ID为空", "登陆");
                }
                if (!string.IsNullOrEmpty(userInfo.UserInfo.loginName))
                {
                    Bootstrapper.DefaultContext.LoginID = userInfo.UserInfo.loginName;
                }
                else
                {
                    Bootstrapper.DefaultContext.LoginID = CurrentUser.Trim();
                }   
                Bootstrapper.DefaultContext.CurrentLoginUser.UserInfo.userPass = CurrentPassWord;
                Bootstrapper.DefaultContext.CurrentLoginUser.UserInfo.faceLocalPath = CurrentUserFacePath;
                Bootstrapper.DefaultContext.CurrentLoginUser.UserInfo.isParentOrgTypeDistrict = userInfo.UserInfo.isParentOrgTypeDistrict;
                VirifyVisible = Visibility.Collapsed;
                #region Init Const Value
                // If dictionary constants fail to load, the login is abandoned with the usual
                // reset. The error text is left as it was, unlike the offline callback, which
                // shows the exception message.
                try
                {
                    BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().InitDictionaryConst(
                        Bootstrapper.DefaultContext);
                }
                catch (Exception)
                {  
                    CurrentVirifyCode = "";
                    CurrentPassWord = "";
                    VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                    VirifyVisible = Visibility.Visible;
                    LoadingVisiblity = Visibility.Collapsed;
                    return;
                }
                #endregion
                // After a static auto-login, CurrentUser switches to the stored user id, so the
                // ChangeUser call further down receives that id rather than the account code.
                if (_autoLogin)
                {
                    CurrentUser = _userId;
                }

                #region  根据用户登陆角色控制登陆
                // Enables the notify-icon buttons with the same argument the offline callback
                // passes.
                BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().IconButtonEnable("111");
                
                // Hashes loginId with the suffixes "0" and "1". IsLicenseExpired becomes false
                // only when sSI equals the hash of the "1" suffix. A match with the "0" hash, or
                // no match at all, sets it to true.
                string EncryptOrgId0HourStr = Md5Utils.UserMd5(userInfo.loginId + "0");
                string EncryptOrgId1Hour = Md5Utils.UserMd5(userInfo.loginId + "1");
                if (EncryptOrgId0HourStr.Equals(userInfo.sSI))
                {
                    Bootstrapper.DefaultContext.IsLicenseExpired = true;
                }
                else
                {
                    if (EncryptOrgId1Hour.Equals(userInfo.sSI))
                    {
                        Bootstrapper.DefaultContext.IsLicenseExpired = false;
                    }
                    else
                    {
                        Bootstrapper.DefaultContext.IsLicenseExpired = true;
                    }
                }
                #endregion
                //校验是否登陆成功
                string errMsg;
                // LoginSystem is the last gate. Its error text is logged and shown, and the usual
                // reset runs before anything is saved.
                if (!LauchProcessControl.LoginSystem(Bootstrapper.DefaultContext, out errMsg))
                {
                    Log.Write(Log.LogType.Normal, errMsg, "登陆操作异常");
                    ErrMsgContent = errMsg;
                    CurrentVirifyCode = "";
                    CurrentPassWord = "";
                    VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                    VirifyVisible = Visibility.Visible;
                    LoadingVisiblity = Visibility.Collapsed;
                    return;
                }
                // Only now is the account stored locally, with the password and auto-login
                // checkbox states.
                BusinessLaunchCommonFactory.GetInstance().GetLocalUserService().ChangeUser(userInfo, CurrentUser.Trim(), PassWordChecked, AutoLoginChecked);

                // _autoLogin is cleared and the prepare center starts with the main window, build
                // version and the third-party app id, which is null unless a web login set it.
                var pWindow = Application.Current.MainWindow;
                _autoLogin = false;
                LoadingVisiblity = Visibility.Collapsed;
                PrepareCenterFactory.GetPrepareCenterService().RunPrepareCenter(Bootstrapper.DefaultContext, pWindow, Bootstrapper.StrVersion, Appid);
            };
        }

        /// <summary>
        /// 编辑用户信息页面
        /// </summary>
        /// <param name="resultCode">返回码170024密码修改，170025默认信息修改入口</param>
        /// <param name="url">修改页面链接</param>
        /// <param name="passWord">密码</param>
        private bool EditUserInfo(int resultCode, string url, out string passWord)
        {
            // Opens the edit window modally, owned by the current owner window. It returns true
            // only when DialogResult is true, and then reads PassWord from the window; otherwise
            // passWord is empty.
            var editLogin = new UserInfoEditWin(resultCode == ResultCodeEnum.WeakCipher ? UserEditType.ModityPassword : UserEditType.Complete, url);
            editLogin.Owner = OwnWindowService.GetOwnWindow();
            bool? result = editLogin.ShowDialog();
            if (result != null && (bool)result)
            {
                passWord = editLogin.PassWord;
                return true;
            }
            else
            {
                passWord = string.Empty;
                return false;
            }
        }
        /// <summary>
        /// 注册试题导入
        /// </summary>
        private void RegisterWordImport()
        {
            //配置
            string x86DllPath = AppDomain.CurrentDomain.BaseDirectory;
            // The DLL path is the base directory plus PaperImport\X86\TWPaperImport_x86.dll. If
            // that file is missing, the method stops, so the x64 registration is not attempted
            // either.
            x86DllPath = System.IO.Path.Combine(x86DllPath, "PaperImport");
            x86DllPath = System.IO.Path.Combine(x86DllPath, "X86");
            x86DllPath = System.IO.Path.Combine(x86DllPath, "TWPaperImport_x86.dll");

            if (!File.Exists(x86DllPath))
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Normal, "没有找到文件{0}", x86DllPath, "注册试题导入");
                return;
            }
            // The framework folder is the parent of the System folder plus
            // \Microsoft.NET\Framework; for System32 under C:\Windows that is
            // C:\Windows\Microsoft.NET\Framework.
            if (Directory.Exists(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.System)) + @"\Microsoft.NET\Framework")) //判断32位是否安装了.net framework
            {
                DirectoryInfo folder =
                    new DirectoryInfo(
                        Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.System)) +
                        @"\Microsoft.NET\Framework");
                // Every subfolder starting with "v" is tried, so each version folder of 4 or
                // higher gets its own RegAsm run for the 32-bit DLL.
                var directoryinfos = folder.GetDirectories("v*");


                for (int i = 0; i < directoryinfos.Length; i++)
                {
                    int directVersion = 0;
                    // The major version is the single character after "v". "v4.0.30319" gives 4
                    // and runs; "v2.0.50727" gives 2 and is skipped. A non-digit leaves 0 and is
                    // skipped.
                    int.TryParse(directoryinfos[i].Name[1].ToString(), out directVersion);
                    if (directVersion >= 4)
                    {
                        string regasmFile = System.IO.Path.Combine(directoryinfos[i].FullName, "RegAsm.exe");
                        string cmdIndex = string.Format("\"{0}\" ", x86DllPath);
                        if (File.Exists(regasmFile))
                        {
                            // RegAsm's standard output is written to the log under the tag for
                            // this registration.
                            MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info,
                                                            "{0}", RunCmd(regasmFile, cmdIndex), "注册试题导入"
                                );
                        }
                    }
                }

            }

            string dllx64Path = AppDomain.CurrentDomain.BaseDirectory;
            dllx64Path = System.IO.Path.Combine(dllx64Path, "PaperImport");
            dllx64Path = System.IO.Path.Combine(dllx64Path, "X64");
            dllx64Path = System.IO.Path.Combine(dllx64Path, "TWPaperImport_x64.dll");
            // A missing x64 DLL is logged and ends the method; the x86 registration has already
            // run by then.
            if (!File.Exists(dllx64Path))
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Normal, "没有找到文件{0}", dllx64Path, "注册试题导入X64");
                return;
            }
            if (Directory.Exists(Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.System)) + @"\Microsoft.NET\Framework64")) //判断64位是否安装了.net framework
            {
                DirectoryInfo folder =
                    new DirectoryInfo(
                        Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.System)) +
                        @"\Microsoft.NET\Framework64");
                var directoryinfos = folder.GetDirectories("v*");
                
                for (int i = 0; i < directoryinfos.Length; i++)
                {
                    int directVersion = 0;
                    int.TryParse(directoryinfos[i].Name[1].ToString(), out directVersion);
                    if (directVersion >= 4)
                    {
                        string regasmX64File = System.IO.Path.Combine(directoryinfos[i].FullName, "RegAsm.exe");
                        string cmdIndex = string.Format("\"{0}\"", dllx64Path);
                        if (File.Exists(regasmX64File))
                        {
                            MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info,
                                                            "{0}", RunCmd(regasmX64File, cmdIndex),
                                                            "注册试题导入X64");
                            // Unlike the 32-bit loop, this loop stops after the first version
                            // folder whose RegAsm.exe exists.
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 运行程序
        /// </summary>
        /// <param name="file">程序</param>
        /// <param name="cmd">运行参数</param>
        /// <returns></returns>
        private static string RunCmd(string file, string cmd)
        {
            // Starts the program without a shell or window and with both output streams
            // redirected. ReadToEnd waits until the program closes its standard output, and that
            // text is returned for logging.
            var process = new Process();
            process.StartInfo.FileName = file;
            process.StartInfo.Arguments = cmd;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.RedirectStandardError = true;
            process.Start();
            string strRst = process.StandardOutput.ReadToEnd();
            process.Close();
            return strRst;
        }

        private void OfflineLoginCallback(LoginResp userInfo, Exception ex)
        {
            // Mirrors the success part of LoginCallBack without result-code checks, the license
            // hash check or auto-login handling. A null response or a missing UserInfo fails.
            // LoginID is always the trimmed typed name. A dictionary failure shows the exception
            // message, and the prepare center receives a null app id.
            _isLogining = false;
            if (userInfo == null || userInfo.UserInfo == null)
            {
                ErrMsgContent = Language.LanguageFactory.LanguageKeys.Bootstrap_loginfailed;
                CurrentVirifyCode = "";
                CurrentPassWord = "";
                VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                VirifyVisible = Visibility.Visible;
                LoadingVisiblity = Visibility.Collapsed;
                return;
            }
            // The response becomes the current login user before its password and face path are
            // overwritten from the form.
            Bootstrapper.DefaultContext.CurrentLoginUser = userInfo;
            if (userInfo.UserInfo.userAccount == null)
            {
                Log.Write(Log.LogType.Normal, "登陆用户ID为空", "登陆");
            }
            Bootstrapper.DefaultContext.LoginID = CurrentUser.Trim();
            Bootstrapper.DefaultContext.CurrentLoginUser.UserInfo.userPass = CurrentPassWord;
            Bootstrapper.DefaultContext.CurrentLoginUser.UserInfo.faceLocalPath = CurrentUserFacePath;
            Bootstrapper.DefaultContext.CurrentLoginUser.UserInfo.isParentOrgTypeDistrict = userInfo.UserInfo.isParentOrgTypeDistrict;
            VirifyVisible = Visibility.Collapsed;
            #region Init Const Value
            try
            {
                BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().InitDictionaryConst(Bootstrapper.DefaultContext);
            }
            catch (Exception e)
            {
                ErrMsgContent = e.Message;
                CurrentVirifyCode = "";
                CurrentPassWord = "";
                VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                VirifyVisible = Visibility.Visible;
                LoadingVisiblity = Visibility.Collapsed;
                return;
            }
            #endregion

            #region  根据用户登陆角色控制登陆
            BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().IconButtonEnable("111");

            #endregion
            //校验是否登陆成功
            string strCallBack;
            if (!LauchProcessControl.LoginSystem(Bootstrapper.DefaultContext, out strCallBack))
            {
                Log.Write(Log.LogType.Normal, strCallBack, "登陆操作异常");
                ErrMsgContent = strCallBack;
                CurrentVirifyCode = "";
                CurrentPassWord = "";
                VirifyCode = VirifyCodeGeneration.CreateRandomCode(4);
                VirifyVisible = Visibility.Visible;
                LoadingVisiblity = Visibility.Collapsed;
                return;
            }
            // As online, the account is saved only after LoginSystem succeeds.
            BusinessLaunchCommonFactory.GetInstance().GetLocalUserService().ChangeUser(userInfo, CurrentUser.Trim(), PassWordChecked, AutoLoginChecked);
            var PrepareWindow = Application.Current.MainWindow;
            _autoLogin = false;
            LoadingVisiblity = Visibility.Collapsed;
            PrepareCenterFactory.GetPrepareCenterService().RunPrepareCenter(Bootstrapper.DefaultContext, PrepareWindow, Bootstrapper.StrVersion, null);
        }

        /// <summary>
        /// 保存自动登录信息
        /// </summary>
        /// <param name="autoLogin">自动登录有效标志</param>
        /// <param name="userId"></param>
        /// <param name="userCode"></param>
        /// <param name="userPass"></param>
        /// <param name="orgId"></param>
        /// <param name="logId"></param>
        public static void SetPrepareAutoLoginInfo(bool autoLogin, string userId, string userCode, string userPass,
            string orgId, string logId)
        {
            // Static, so it can be set before this view model is created. LoadCommand_Execute
            // reads the values. The callbacks clear _autoLogin, but _orgId stays set and keeps
            // steering GetOrgList's preselection.
            _autoLogin = autoLogin;
            _userId = userId;
            _userCode = userCode;
            _userPass = userPass;
            _orgId = orgId;
            _logId = logId;
        }

        /// <summary>
        /// 获取本地版本信息
        /// </summary>
        /// <returns>本地版本</returns>
        public string ReadLocalVersionInfo()
        {
            // Reads the version attribute of the root "dir" element of FileList.xml in the
            // application base. A null XmlResolver stops external resources from being resolved
            // while loading. The values written into _localVersionInfo become the request that
            // GetUpgradeInfo sends, so this method must run before it.
            string filePath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "FileList.xml";
            if (File.Exists(filePath))
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(filePath);
                var xe = xmlDoc.SelectSingleNode("dir") as XmlElement;
                string version = string.Empty;
                if (xe != null)
                    version = xe.GetAttribute("version");
                _localVersionInfo.appId = "10001000";
                _localVersionInfo.versionNo = version;
            }
            else
            {
                // With no file, the method returns whatever versionNo an earlier call left, or
                // null.
                Log.Write(Log.LogType.Normal, "本地FileList.xml文件不存在", "登陆");
            }
            return _localVersionInfo.versionNo;

        }
        /// <summary>
        /// 获取custom_made_logo图片
        /// </summary>
        public void GetCustomMadeLogo()
        {
            // A null, empty or "0" path hides the logo with Hidden instead of Collapsed. Otherwise
            // the file is cached under LogoPath by its file name and downloaded only when not
            // already cached. The local copy is used if it exists afterwards, the server address
            // if not. Exceptions are logged, and visibility keeps its earlier value.
            try
            {
                string path = BusinessLaunchCommonFactory.GetInstance().GetServerConfigService().GetCustomLogoPath();

                if (string.IsNullOrEmpty(path) || path == "0")
                {
                    CustomLogoVisiblity = Visibility.Hidden;
                    return;
                }
                string addr = ServerUriService.GetServerUriByRelativePathOrFileId(path);
                string logoName = FileUtils.GetFileName(path);
                string saveFilePath = SystemConstValue.LogoPath + "\\" + logoName;
                if (!File.Exists(saveFilePath))
                {
                    BusinessLaunchCommonFactory.GetInstance().GetServerConfigService().DownAndCacheLogo(addr,
                                                                                                        saveFilePath);
                }


                if (File.Exists(saveFilePath))
                {
                    CustomLogoPath = saveFilePath;
                }
                else
                {
                    CustomLogoPath = addr;
                }
                CustomLogoVisiblity = Visibility.Visible;
            }
            catch (Exception e)
            {
                MelroRex.LaunchUtils.Log.Write(Log.LogType.Normal, e.Message, "");
            }

        }
        /// <summary>
        /// 清除Logo缓存
        /// </summary>
        public void ClearCustomLogoCache()
        {
            //清除logo缓存目录
            try
            {
                // Deletes the whole LogoPath directory recursively, but only when it contains at
                // least one file or folder. A missing directory makes GetFiles throw, which is
                // logged.
                DirectoryInfo info = new DirectoryInfo(SystemConstValue.LogoPath);
                if (info.GetFiles().Length + info.GetDirectories().Length != 0)
                {
                    Directory.Delete(SystemConstValue.LogoPath, true);
                }
            }
            catch (Exception e)
            {
                MelroRex.LaunchUtils.Log.Write(Log.LogType.Normal, e.Message, "");
            }
        }
        /// <summary>
        /// 获取ThirdParty配置数据
        /// </summary>
        public void GetThirdPartyList()
        {
            // Clears the existing list, requests the third-party entries, and appends them only
            // when the request succeeds. Visibility follows the final count, so a failed request
            // hides the section.
            if (ThirdPartyList.Count > 0)
            {
                ThirdPartyList.Clear();
            }
            var req = new GetThirdPartyListReq
            {
                planttype = "0", // 0目前为登陆注册相关的第三方平台标识
                systemId = "10001000"
            };
            string strCallBack;

            GetThirdPartyListResp resp;
            if (BusinessLaunchCommonFactory.GetInstance().
                GetJsonDataService<GetThirdPartyListReq, GetThirdPartyListResp>()
                .GetJsonData(req, out resp, out strCallBack, true))
            {
                CollectionUtils.AddRange(ThirdPartyList, resp.thirdPartyList);

            }
            ThirdPartyVisible = ThirdPartyList.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
        }
        /// <summary>
        /// 获取升级信息
        /// </summary>
        public bool GetUpgradeInfo()
        {
            //初始化本地FileList.xml中的版本号
            string readLocalVersionInfo = ReadLocalVersionInfo();
            // Returns false when the request fails, when packagePath or packageSize is missing, or
            // when the size is the text "null"; CheckWhetherUpgrade then falls back to a platform
            // comparison. The StrVersion fallback changes only the label, and the request sends
            // _localVersionInfo as ReadLocalVersionInfo left it.
            if (string.IsNullOrEmpty(readLocalVersionInfo))
            {
                readLocalVersionInfo = Bootstrapper.StrVersion;
            }
            LocalVersion = "（" + readLocalVersionInfo;
            LocalVersion += "）";

            //提交升级信息请求
            string strCallBack = string.Empty;

            GetUpgradeInfoResp resp = null;
            if (
                !BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetUpgradeInfoReq, GetUpgradeInfoResp>()
                    .GetJsonData(_localVersionInfo, out resp, out strCallBack, true))
            {
                return false;
            }
            //判断数据是否符合升级要求
            int packagesize = 0;
            if (resp.packageSize != null && !resp.packageSize.Equals("null"))
            {
                packagesize = int.Parse(resp.packageSize);
            }
            if (resp.packagePath == null || resp.packageSize == null ||
                resp.packageSize.Equals("null"))
            {
                return false;
            }
            string versionNo = resp.versionNo;
            // Example: packageSize "2048" parses to 2048 and blocks login with the upgrade message
            // and button. "0" returns true with nothing changed.
            if (packagesize > 0)
            {
                bLoginBtnEnable = false;
                UpgradeBtnVisible = Visibility.Visible;
                var msg = string.Format(Language.LanguageFactory.LanguageKeys.Bootstrap_upgradeTipBefore, versionNo);
                ErrMsgContent = msg;
                tipAiconPath = "IconInfo";
            }
            return true;
        }
        /// <summary>
        /// 配置界面消息处理
        /// </summary>
        public void SetIPConfigFunc()
        {
           // Handles server-config changes. It relinks, reloads users, then re-enables login and
           // hides the upgrade button before checking again, so state from the previous server
           // does not carry over.
           BusinessLaunchCommonFactory.GetInstance().GetServerConfigService().TryTryLinkServer();
           LocalUserLoad();
           bLoginBtnEnable = true;
           UpgradeBtnVisible = Visibility.Collapsed;
           CheckWhetherUpgrade();

        }

        /// <summary>
        /// 是否需要显示升级按钮
        /// </summary>
        public void CheckWhetherUpgrade()
        {
            //结束之前的升级进程
            ClosePreUpgradeProcess("AutoUpdateNew");
            //判断服务器上的版本是否大于现在版本，如果是显示升级按钮
            if (!GetUpgradeInfo())
            {
                // Runs only when GetUpgradeInfo returned false, after leftover updater processes
                // have been killed. ComporeVisionToPlat then compares the local version, or
                // StrVersion when none was read. A false result disables login and shows a warning
                // with the returned version; a true result enables login and clears the message.
                string clientVersion = ReadLocalVersionInfo();
                if (string.IsNullOrEmpty(clientVersion))
                {
                    clientVersion = Bootstrapper.StrVersion;
                }
                string tempMsg;
                string oldversion;
                string version;
                if (!BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().ComporeVisionToPlat(clientVersion,
                                                                                                        out tempMsg,
                                                                                                        out oldversion))
                {
                    bLoginBtnEnable = false;
                    version = oldversion;
                    var msg = string.Format(Language.LanguageFactory.LanguageKeys.Bootstrap_upgradeTipAfter, version);
                    ErrMsgContent = msg;
                    tipAiconPath = "IconWarning";
                }
                else
                {
                    bLoginBtnEnable = true;
                    ErrMsgContent = "";
                }
            }
        }

        /// <summary>
        /// 启动更新进程前先结束掉之前的进程，避免出现异常退出
        /// </summary>
        /// <param name="processName"></param>
        public void ClosePreUpgradeProcess(string processName)
        {
            // Kills every running process with exactly this name. Any failure is logged and
            // rethrown, so the caller stops there.
            try
            {
                Process[] processes = Process.GetProcessesByName(processName);
                if (processes.Length != 0)
                {
                    foreach (Process process in processes)
                    {
                        process.Kill();
                    }
                }
            }
            catch (Exception)
            {
                Log.Write(Log.LogType.Info, "结束上一次升级进程异常");
                throw;
            }
        }
        /// <summary>
        /// 由用户名生成8位密钥
        /// </summary>
        /// <param name="userName"></param>
        /// <returns></returns>
        private string GetKey(string userName)
        {
            // Repeats the name until it has at least nine characters, then keeps the first eight
            // as a DES key. Example: "ab" → "abab" → "abababab" → "abababababababab" → "abababab";
            // "teacher01" already has nine, giving "teacher0".
            while (true)
            {
                if (userName.Length >= 9)
                    break;
                userName = userName + userName;
            }
            return userName.Substring(0, 8);
        }
        /// <summary>
        /// 获取学校列表
        /// </summary>
        /// <returns>返回请求结果</returns>
        public GetOrgType GetOrgList()
        {
            // A blank or whitespace-only name returns NotNeed without touching OrgInfos. Otherwise
            // the list is cleared first, and the server time must be fetched with result code 0 or
            // the method returns Failed.
            if (string.IsNullOrEmpty(CurrentUser.Trim()))
                return GetOrgType.NotNeed;
            OrgInfos.Clear();
            var getCurrentTimeReq = new GetCurrentTimeReq();

            GetCurrentTimeResp getCurrentTimeResp;
            if (
                !BusinessLaunchCommonFactory.GetInstance()
                                            .GetJsonDataService<GetCurrentTimeReq, GetCurrentTimeResp>()
                                            .GetJsonData(getCurrentTimeReq, out getCurrentTimeResp, true)
                || getCurrentTimeResp == null
                || getCurrentTimeResp.serverResult == null
                || getCurrentTimeResp.serverResult.resultCode != 0
                )
            {
                return GetOrgType.Failed;
            }
            string servertimeStr = Convert.ToDateTime(getCurrentTimeResp.currentTime).ToString("ddHHmmss");
            //get org id list
            GetOrgListByUserNameResp getOrgListByUserNameResp;
            // The name is sent trimmed. The password is DES-encrypted with a key from GetKey,
            // which is given the untrimmed name.
            var getOrgListByUserReq = new GetOrgListByUserNameReq
                {
                    userName = CurrentUser.Trim(),
                    password = DesUtils.EncryptDes(CurrentPassWord, GetKey(CurrentUser))
                };
            if (
                BusinessLaunchCommonFactory.GetInstance()
                                           .GetJsonDataService<GetOrgListByUserNameReq, GetOrgListByUserNameResp>()
                                           .GetJsonData(getOrgListByUserReq, out getOrgListByUserNameResp, true)
                && getOrgListByUserNameResp != null && getOrgListByUserNameResp.orgList != null)
            {
                // With a stored _orgId, that organisation is preselected: several organisations
                // plus a match show the list and return Muti, and anything else hides it and
                // returns OnlyOne. Without _orgId, one organisation returns OnlyOne, and several
                // preselect the first, show the list and return Muti. An empty list or a failed
                // request returns Failed.
                OrgInfos = CollectionUtils.ToObservableCollection(getOrgListByUserNameResp.orgList);
                if (!string.IsNullOrEmpty(_orgId))
                {
                    SelectedOrg = OrgInfos.FirstOrDefault(o => o.orgId == _orgId);
                    if (SelectedOrg != null && OrgInfos.Count > 1)
                    {
                        OrgListVisible = Visibility.Visible;
                        return GetOrgType.Muti;
                    }
                    else
                    {
                        OrgListVisible = Visibility.Collapsed;
                        return GetOrgType.OnlyOne;
                    }

                }
                else if (OrgInfos.Count > 0)
                {
                    if (OrgInfos.Count == 1)
                    {
                        SelectedOrg = OrgInfos[0];
                        OrgListVisible = Visibility.Collapsed;
                        return GetOrgType.OnlyOne;
                    }
                    SelectedOrg = OrgInfos[0];
                    OrgListVisible = Visibility.Visible;
                    return GetOrgType.Muti;
                }

            }
            return GetOrgType.Failed;
        }
    }
}
