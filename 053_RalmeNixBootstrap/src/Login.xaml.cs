/*
 * Drives the login window: it creates the LoginViewModel on first activation, keeps the password
 * box in step with it, sizes the window to the screen, shows a Caps Lock hint while the password
 * box has focus, and forwards close, settings, upgrade and third-party clicks. Alongside the form
 * it runs QR-code login. Unchecking the QR box uploads a fresh random code, draws it and starts
 * two timers: one replaces the code every 30 seconds and one polls each second for a user bound to
 * it. A bound user goes to the view model, whose success stops both timers, as do closing the
 * window or checking the box.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using AddinService.Enum;
using RalmeNix.Bootstrap.ViewModel.Systems;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Other.ThirdPartyLogin;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.System.getBindUser;
using RalmeNix.JsonModel.System.login;
using RalmeNix.LaunchMVVM.AttachedBehavior;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using Log = MelroRex.LaunchUtils.Log;
using Timer=System.Timers.Timer;

namespace RalmeNix.Bootstrap
{
    /// <summary>
    /// Login.xaml 的交互逻辑
    /// </summary>
    public partial class Login : Window
    {
        public Login()
        {
            InitializeComponent();
            this.Loaded += LoginView_Loaded;
            this.KeyDown += LoginView_KeyDown;
 
            #region 修改扫描框的大小写提示
                // Picks the Caps Lock hint style by UI language: Chinese gets ImgCapsCnStyle and
                // any other language gets ImgCapsStyle. TryFindResource returns null for a missing
                // key, which leaves the image without that style.
                var routeIdCn = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();
                var styleKey = routeIdCn== LanguageType.zh_CN ? "ImgCapsCnStyle" : "ImgCapsStyle";
                var findResource = TryFindResource(styleKey) as Style;

                ImgCap.Style = findResource;
            #endregion
        }

        /// <summary>
        /// Close按钮点击代理
        /// </summary>
        private void Login_OnOnCloseButtonClick(object sender, RoutedEventArgs e)
        {
            // Shutdown(0) ends the whole application with exit code 0, not only this window.
            Close();
            Application.Current.Shutdown(0);
        }

        /// <summary>
        ///  按钮点击代理
        /// </summary>
        private void Login_OnOnSettingButtonClick(object sender, RoutedEventArgs e)
        {
            // The settings dialog receives the view model kept in the button's Tag, or null if the
            // Tag holds something else, and opens modal and centred over this window.
            var wnd = new PortalSet(BtnSetting.Tag as LoginViewModel) { Owner = this, WindowStartupLocation = WindowStartupLocation.CenterOwner };
            wnd.ShowDialog();
        }

        private void LoginView_KeyDown(object sender, KeyEventArgs e)
        {
            // The hint only matters while the password box has focus.
            if (!PbPassWord.IsFocused) return;

            // Bit 0x01 is the Caps Lock toggle and 0x80 means the key is held down: 0x81 and 0x01
            // show the hint, 0x80 (held, toggle off) hides it, and 0x00 leaves it as it was.
            var state = CapsLockState;
            if (state == 0x81 || state == 0x01)
            {
                ImgCap.Visibility = Visibility.Visible;
            }
            else if (state == 0x80)
            {
                ImgCap.Visibility = Visibility.Collapsed;
            }
        }


        private void LoginView_Loaded(object sender, RoutedEventArgs e)
        {
            // Calls the verify-code image's click handler directly, with null event args, to load
            // the first verification image.
            VirifyCodeAttachedBehavior.imgVirify_MouseLeftButtonUp(ImgVirify, null);

            // Caps the window at 1200×720 and otherwise leaves a 10-pixel margin: a 1366×768 work
            // area gives 1200×720, and a 1024×600 one gives 1014×590.
            double totalWidth = ScreenUtils.ScreenWorkPlace.Width;
            double totalHeight = ScreenUtils.ScreenWorkPlace.Height;
            if (totalWidth > 1200)
            {

                LoginWindow.Width = 1200;
            }
            else
            {
                LoginWindow.Width = totalWidth - 10;
            }

            LoginWindow.Height = totalHeight > 720 ? 720 : totalHeight - 10;

            var vm = this.DataContext as LoginViewModel;
            if (vm != null)
            {
                vm.OwnWindowService=new GetOwnWindowService(this);
            }

            CheckUpdateConfigXml();
        }

        /// <summary>
        /// 检查升级配置
        /// </summary>
        private void CheckUpdateConfigXml()
        {
            // The path is the app folder plus a relative ../update segment. A missing file means
            // nothing happens, and a file without a MainProgramConfig element is left unsaved.
            var configFile = AppUtils.CURRENT_PATH + "../update/UpdateConfig.xml";

            if (FileUtils.Exists(configFile))
            {
                XElement xml = XElement.Load(configFile);
                XElement mainProgramConfig = xml.Element("MainProgramConfig");
                if (mainProgramConfig == null)
                {
                    return;
                }

                // Points the updater's program name and process name at this executable; an absent
                // element is simply skipped.
                XElement nameElement = mainProgramConfig.Element("Name");
                if (nameElement != null)
                {
                    nameElement.Value = "RalmeNix.exe";
                }

                XElement processElement = mainProgramConfig.Element("Process");
                if (processElement != null)
                {
                    processElement.Value = "RalmeNix";
                }

                // Saves even when neither element existed, rewriting the file with its content
                // unchanged.
                xml.Save(configFile);
            }
        }


        private void LoginView_OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //回车事件触发LoginCommand
            var vm = e.NewValue as LoginViewModel;
            if (vm != null)
            {
                // Enter anywhere in the window runs LoginCommand. The binding is added for each
                // LoginViewModel assigned, and clearing the data context on close adds none.
                InputBindings.Add(new KeyBinding(vm.LoginCommand, new KeyGesture(Key.Enter)));
            }
        }

        private void PwdUser_OnGotFocus(object sender, RoutedEventArgs e)
        {
            // Same Caps Lock check as the key handler, so the hint is right as soon as the box
            // gains focus, before any key is pressed.
            var state = CapsLockState;
            if (state == 0x81 || state == 0x01)
            {
                ImgCap.Visibility = Visibility.Visible;
            }
            else if (state == 0x80)
            {
                ImgCap.Visibility = Visibility.Collapsed;
            }
        }

        private void PwdUser_OnLostFocus(object sender, RoutedEventArgs e)
        {
            // Hides the hint whenever focus leaves, whatever the Caps Lock state.
            ImgCap.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 校验大小写
        /// </summary>
        private byte CapsLockState
        {
            get
            {
                byte[] keyStates = new byte[256];

                // GetKeyboardState fills 256 bytes, one per virtual key, and 0x14 is the Caps Lock
                // key code.
                User32ImportUtils.GetKeyboardState(keyStates);

                return keyStates[0x14];
            }
        }

        /// <summary>
        /// 程序升级
        /// </summary>
        private void TbUpgrade_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var textblock = sender as AiTextBlock;
            var vm = this.DataContext as LoginViewModel;
            if (vm != null)
            {
                if (textblock != null)
                {
                    // The wait cursor marks a running upgrade. On success it stays as it is; on
                    // failure UpgradeCallComplete resets it.
                    textblock.Cursor = Cursors.Wait;
                    vm.Upgrade_Execute(bSucess => { UpgradeCallComplete(textblock, bSucess); });
                }
            }
        }

        private void UpgradeCallComplete(object sender, bool bSuccess)
        {
            if (!bSuccess)
            {
                var textblock = sender as AiTextBlock;
                if (textblock != null)
                {
                    // The callback may arrive off the UI thread, so the cursor is reset through
                    // the dispatcher.
                    DispatcherUtils.Invoke(() => { textblock.Cursor = Cursors.Hand; });
                }
            }
        }

        /// <summary>
        /// Set while a getBindUser poll is in flight so that one-second ticks don't stack requests;
        /// it is cleared in the callback's finally.
        /// </summary>
        private bool isLoading=false;

        private bool isLoadedUI = false;
        private void LoginWnd_Activated(object sender, EventArgs e)
        {
            // The view model is built on first activation only, and later activations keep the
            // same one.
            if (!isLoadedUI)
            {
                var vm = new LoginViewModel();
                DataContext = vm;
                vm.OwnWindowService = new GetOwnWindowService(this);
                // A password box has no bindable password: the box and CurrentPassWord are kept equal
                // here (a saved password shows, a refused one is cleared).
                PbPassWord.PasswordChanged += (s, a) => vm.CurrentPassWord = PbPassWord.Password;
                // The inequality check breaks the loop: writing Password fires PasswordChanged,
                // which writes the same value back to CurrentPassWord, so no further write
                // follows. Null maps to an empty box.
                vm.PropertyChanged += (s, a) =>
                {
                    if (a.PropertyName == "CurrentPassWord" && PbPassWord.Password != (vm.CurrentPassWord ?? ""))
                        PbPassWord.Password = vm.CurrentPassWord ?? "";
                };
                // Runs after both handlers are attached, so a password loaded by the command
                // reaches the box.
                vm.LoadCommand.Execute(null);
                isLoadedUI = true;
            }
        }


        private void BtnMini_OnClick(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        private void GridTitle_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button still down and throws otherwise, hence the extra
            // check.
            if (e.ClickCount == 1)
            {
                if (Mouse.LeftButton == MouseButtonState.Pressed)
                {
                    this.DragMove();
                }
            }
        }

        private void LoginWnd_Closed(object sender, EventArgs e)
        {
      
            // Both timers are created together in OpenTimeElapsed, so one null check covers both;
            // stopping them keeps ticks from reaching a closed window.
            if (_codeLoginTimer != null)
            {
                _codeLoginTimer.Stop();
                _codeRefreshTimer.Stop();
            }

            // Clears the view model from the window; DataContextChanged then sees null and adds no
            // key binding.
            this.DataContext = null;
        }

        /// <summary>
        /// 第三方登录
        /// </summary>
        private void ThirdParty_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var imageElement = sender as AiImage;
            if (imageElement == null)
            {
                return;
            }
            // Marks the click handled so it does not bubble further; the image's DataContext
            // carries the provider entry.
            e.Handled = true;
            var tagObj = imageElement.DataContext;

            var vm = this.DataContext as LoginViewModel;
            if (vm != null && tagObj is ThirdPartyList)
            {
                // Deferred through BeginInvoke so the web login starts after the mouse event has
                // finished.
                DispatcherUtils.BeginInvoke(() => { vm.WebLoginCommand.Execute(tagObj); });
            }
        }

        #region 扫码登录
        private void OpenTimeElapsed()
        {
            // System.Timers.Timer raises Elapsed on thread-pool threads, which is why the handlers
            // route UI work through DispatcherUtils.
            _codeLoginTimer = new Timer { Interval = 1000 };

            // The code is replaced every 30 seconds, while the one-second poll always asks about
            // the current code.
            _codeRefreshTimer = new Timer { Interval = 1000 * 30 };
            _codeRefreshTimer.Elapsed += RefreshCodeTimerOnElapsed;
            _codeRefreshTimer.Start();

            _codeLoginTimer.Elapsed += RefreshResultsTimerOnElapsed;
            _codeLoginTimer.Start();
        }

        private Timer _codeLoginTimer;
        private Timer _codeRefreshTimer;
        private string _guid;


        private void RefreshCodeTimerOnElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {

            // Each code is "twsm" plus a new GUID. It replaces _guid, so the next poll asks about
            // this code instead of the old one.
            _guid = "twsm" + Guid.NewGuid();
            AddRandomCodeReq req = new AddRandomCodeReq();
            req.randomCode = _guid;
            // The upload runs synchronously on the timer thread. A failure is only logged, and the
            // QR image is still redrawn.
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddRandomCodeReq, AddRandomCodeResp>().GetJsonData(req, out _, out _, true))
            {
                Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "上传随机码失败", "", "");
            }

            DispatcherUtils.Invoke((() =>
            {
                ImgQRCode.Source = ImageUtils.CreateQRCode(_guid, 180, 180);
            }));
        }

        private void QrcodeCb_Checked(object sender, RoutedEventArgs e)
        {
            // Checking the box leaves QR mode and stops both timers; new timers are made only when
            // the box is unchecked again.
            if (QrcodeCb.IsChecked==true)
            {
                if (_codeLoginTimer != null)
                {
                    _codeLoginTimer.Stop();
                    _codeRefreshTimer.Stop();
                }
            }
        }

        private void QrcodeCb_Unchecked(object sender, RoutedEventArgs e)
        {
            if (QrcodeCb.IsChecked==false)
            {
                _guid = "twsm" + Guid.NewGuid();
                AddRandomCodeReq req = new AddRandomCodeReq();
                req.randomCode = _guid;

                // A failed upload with a network error puts the server message into the view
                // model's error text, and any failure is logged. The QR image and timers start
                // regardless.
                bool isSuccess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddRandomCodeReq, AddRandomCodeResp>().GetJsonData(req, out var rep, out _, true);
                var vm = this.DataContext as LoginViewModel;
                
                if (!isSuccess)
                {
                    if (rep.serverResult.resultCode == ResultCodeEnum.NetError && vm != null)
                    {
                        vm.ErrMsgContent = rep.serverResult.resultMessage;
                    }
                    Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, rep.serverResult.resultMessage, "", "");
                }
                else
                {
                    // A successful upload clears any earlier error text.
                    vm.ErrMsgContent = "";
                }

                ImgQRCode.Source = ImageUtils.CreateQRCode(_guid, 180, 180);
              
                OpenTimeElapsed();
            }
        }
     

        private void RefreshResultsTimerOnElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            DispatcherUtils.Invoke((() =>
            {
                // The check and the set both run on the UI thread, so two ticks cannot both pass
                // the guard.
                if (isLoading)
                {
                    return;
                }

                isLoading = true;

                var params1 = new GetBindUserReq();
                params1.randomCode = _guid;

                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBindUserReq, GetBindUserResp>().GetJsonData(params1, (b, bindInfo, ex) =>
                {
                    try
                    {
                        if (!b)
                        {
                            Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "getBindUser查询用户绑定关系失败", "", "");
                            return;
                        }

                        // A null or "0" flag means no user has scanned and bound yet, and polling
                        // continues on the next tick.
                        if ((bindInfo.isBinded == null || "0".Equals(bindInfo.isBinded)))
                        {
                            return;
                        }

                        DispatcherUtils.Invoke(() =>
                        {
                            var vm = this.DataContext as LoginViewModel;
                            if (vm != null)
                            {
                                // CloseLoginTimer stops both timers only when the view model
                                // reports success, so a failed login leaves polling running.
                                vm.QrcodeLogin(bindInfo, CloseLoginTimer());
                            }
                        });
                    }
                    catch (Exception)
                    {
                        Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "getBindUser查询用户绑定关系失败", "", "");
                    }
                    finally
                    {
                        // Reset in finally so that a failure or an exception still lets the next
                        // tick poll again.
                        isLoading = false;
                    }
                }, true);
            }));
        }

        private Action<bool, Exception> CloseLoginTimer()
        {
            return (success, ex) =>
            {
                if(success && _codeLoginTimer != null) 
            {
                    _codeLoginTimer.Stop();
                    _codeRefreshTimer.Stop();
                }
            };
        } 

     

        #endregion

  
    }
}
