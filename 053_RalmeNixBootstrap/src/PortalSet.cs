/*
 * A WPF dialog where the user chooses and tests a server host and port, or a proxy setup, before
 * either one is saved. On load it fills the saved server list and selects the last-used entry. It
 * shows or hides the two tab buttons according to a system flag and copies any saved proxy from
 * the bootstrap context into the form. The server confirm builds a probe URL and checks it on a
 * BackgroundWorker; on success it saves the entry, switches the run type, broadcasts a change,
 * refreshes the login view model and closes after a delay. The proxy confirm sends an async POST
 * through the chosen proxy and saves that proxy only if a response arrives. Both paths share
 * _request and _bClosed, so the close and cancel buttons can abort a pending proxy probe.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Interface.BusinessCommon;
using AddinService.Message;
using AddinService.Model;
using AddinService.Model.BusinessModel;
using RalmeNix.Bootstrap.Language;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.Bootstrap.ViewModel.Systems;
using RalmeNix.Core;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM;
using AddinService.Interface.Context;
using RalmeNix.LaunchMVVM.Command;


namespace RalmeNix.Bootstrap
{
    /// <summary>
    /// Interaction logic for PortalSet.xaml
    /// </summary>
    public partial class PortalSet : Window, INotifyPropertyChanged
    {
        private const string _address = "/portal/ClientApi/";
        private const string _modelname = "TeachingCenter";
        /// <summary>
        /// Holds the pending proxy probe. It is set only in BtnProxySetConfirm_OnClick and cleared
        /// in ReadProxyCallback. The close and cancel handlers abort it through this field. The
        /// server probe goes through TryLinkServerUrl and never sets it.
        /// </summary>
        private HttpWebRequest _request;
        /// <summary>
        /// Set when the window is closed while a probe is pending, so ReadProxyCallback does not
        /// show an error for the abort that the close caused.
        /// </summary>
        private bool _bClosed;
        /// <summary>
        /// Built on the UI thread in BtnSystemSetConfirm_OnClick and read on the worker thread in
        /// Bk_DoWork.
        /// </summary>
        private string _url;

        private ObservableCollection<PortalSetitingInfo> _portalSettingInfos; 
        /// <summary>
        /// 已有的配置的集合
        /// </summary>
        public ObservableCollection<PortalSetitingInfo> PortalSetitingInfos
        {
            get
            {
                // Created on first read, so bindings and the LINQ calls below never see null
                // before InitPortalSetting assigns the loaded list.
                return _portalSettingInfos ?? (_portalSettingInfos = new ObservableCollection<PortalSetitingInfo>());
            }
            set
            {
                _portalSettingInfos = value;
                // Replacing the whole collection needs its own notification so the bound list
                // rebinds; adds and removes inside it are reported by the ObservableCollection
                // itself.
                OnPropertyChanged("PortalSetitingInfos");
            }
        }

        private PortalSetitingInfo _selectedSetting; 
        /// <summary>
        /// 选中的配置
        /// </summary>
        public PortalSetitingInfo SelctedSetting
        {
            get
            {
                return _selectedSetting;
            }
            set
            {
                _selectedSetting = value;
                OnPropertyChanged("SelctedSetting");
            }
        }

        private string _textError;

        /// <summary>
        /// Result text shown under the form. It is set to a language-table message after each probe
        /// and cleared when the user switches tabs.
        /// </summary>
        public string TextError
        {
            get { return _textError; }
            set { _textError = value; OnPropertyChanged("TextError"); }
        }

        private Visibility _resultVisibility;
        /// <summary>
        /// Starts Collapsed on load, becomes Visible once a probe reports a result, and goes back
        /// to Collapsed on a tab switch.
        /// </summary>
        public Visibility ResultVisibility
        {
            get { return _resultVisibility; }
            set { _resultVisibility = value; OnPropertyChanged("ResultVisibility");}
        }

        private LoginViewModel _loginViewModel; 
        /// <summary>
        /// 登录窗体的ViewModel
        /// </summary>
        public LoginViewModel LoginViewModel
        {
            get { return _loginViewModel; }
            set
            {
                _loginViewModel = value;
                OnPropertyChanged("LoginViewModel");
            }
        }


        /// <summary>
        /// 构造方法
        /// </summary>
        public PortalSet(LoginViewModel loginVm)
        {
            InitializeComponent();
            // Stored in the field without raising PropertyChanged. The view model may be null,
            // which Bk_DoWork checks before it refreshes the logos.
            _loginViewModel = loginVm; 
        }

        /// <summary>
        /// 加载完毕，初始化配置
        /// </summary>
        private void PortalSet_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs first so the server list and its selection exist before the proxy fields are
            // filled.
            InitPortalSetting();
            // The two tab buttons appear only when the flag is exactly the string "1". Hidden
            // keeps their layout space, unlike Collapsed.
            if ("1" == SystemConstValue.ShowProxyConfig)
            {
                RBProxyConfig.Visibility =  Visibility.Visible;
                RBServerConfig.Visibility = Visibility.Visible;
            }
            else
            {
                RBProxyConfig.Visibility = Visibility.Hidden;
                RBServerConfig.Visibility = Visibility.Hidden;
            }

            InitProxyConfig();

            ResultVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 窗体拖动
        /// </summary>
        private void PortalSet_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only the top 60 pixels act as a drag handle. DragMove is called only while the left
            // button is still down, because it throws otherwise.
            if (e.GetPosition(this).Y < 60 && Mouse.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
        #region 关闭

        /// <summary>
        /// 关闭按钮
        /// </summary>
        private void BtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            // The flag is set before the abort, because the proxy callback receives the abort as
            // an exception and checks this flag to stay silent.
            if (_request != null)
            {
                _bClosed = true;
                _request.Abort();
            }
            this.Close();
        }
        #endregion

        #region ITP配置区
        /// <summary>
        /// 设置系统配置的IP地址
        /// </summary>
        private void BtnSystemSetConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                string ip = this.CmbServerSettingIps.Text.Trim();
                if (ip.StartsWith("http://"))
                {
                    ip = ip.Substring(7);
                    this.CmbServerSettingIps.Text = ip;
                }
                if (ip.Contains(":"))
                {
                    ip = "[" + ip + "]";
                }
                _url = "http://" + ip + ":" + this.TbxServerPort.Text.Trim() + _address + "getCurrentTime";
                // Drops any proxy probe still in flight before the server probe starts.
                if(_request != null)
                {
                    _request.Abort();
                    _request = null;
                }
                // The button stays disabled until Bk_DoWork reports back. It is re-enabled only on
                // failure, since success closes the window.
                this.BtnServerSettingOK.IsEnabled = false;
                this.ProgressLine.Visibility = Visibility.Visible;
                ProgressLine.IsActive = true;
                // The check blocks, so it runs on a worker thread; results reach the controls only
                // through DispatcherUtils.Invoke inside Bk_DoWork.
                BackgroundWorker bk = new BackgroundWorker();
                bk.DoWork += Bk_DoWork;
                bk.RunWorkerAsync();
                //大班额集控记录
                var useRecord = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                // Submits a SetServerIpInfo usage record with action type "4" right after the
                // probe starts, whether or not the probe later succeeds. This requires
                // useRecordList to hold at least one item.
                var recordReq = useRecord.GetReq(RecordCommonType.SetServerIpInfo);
                recordReq.useRecordList[0].actionType = "4";
                useRecord.SubmitRecordCommon(RecordCommonType.SetServerIpInfo, recordReq);
            }
            catch (Exception ex)
            {
                // Reached when building the URL or submitting the record throws. It restores the
                // button and shows the IP error.
                this.BtnServerSettingOK.IsEnabled = true;
                this.ProgressLine.Visibility = Visibility.Hidden;
                ProgressLine.IsActive = false;
                TextError =LanguageFactory.LanguageKeys.Bootstrap_IpError;
                ResultVisibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// 后台进程检测服务器配置是否有效
        /// </summary>
        private void Bk_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Blocks this worker until the server check returns, with 5000 passed as its
                // limit. A false result goes to the else branch, and an exception goes to the
                // catch; both show the IP error.
                if (BusinessLaunchCommonFactory.GetInstance().GetServerConfigService().TryLinkServerUrl(this._url,5000))
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        // Host and port are read again from the boxes and trimmed the same way as
                        // when _url was built, so the saved values match the probed ones.
                        var portal = this.CmbServerSettingIps.Text.Trim();
                        var port = this.TbxServerPort.Text.Trim();
                        // Reuses an entry with the same host and port; when there is none, a new
                        // entry is inserted at the top and selected.
                        SelctedSetting = PortalSetitingInfos.FirstOrDefault(s => s.Portal == portal && s.Port == port);
                        // Clears the last-used flag on every entry. Within this method, only a
                        // newly inserted entry gets IsLastConfig set back to true.
                        foreach (var portalSetitingInfo in PortalSetitingInfos)
                        {
                            portalSetitingInfo.IsLastConfig = false;
                        }
                        if (SelctedSetting == null)
                        {
                            var info = new PortalSetitingInfo();
                            info.Address = _address;
                            info.ModuleName = _modelname; 
                            info.Portal = this.CmbServerSettingIps.Text.Trim();
                            info.Port = this.TbxServerPort.Text.Trim();
                            info.IsLastConfig = true;
                            PortalSetitingInfos.Insert(0, info);
                            SelctedSetting = PortalSetitingInfos[0];
                        }
                        // Switches the run type to group mode and saves the host and port with a
                        // true flag. MSG_SERVERCONFIGCHANGED is broadcast only after that save.
                        BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateRunType(RunType.GroupMode);
                        BusinessLaunchCommonFactory.GetInstance().GetServerConfigService().SaveLocalServerCongfig(portal, port, true);
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_SERVERCONFIGCHANGED);

                        TextError = LanguageFactory.LanguageKeys.Bootstrap_ModifySuccess;
                        ProgressLine.Visibility = Visibility.Hidden;
                        ProgressLine.IsActive = false;
                        ResultVisibility = Visibility.Visible;
                        // LoginViewModel may be null. When present, its logo cache is cleared
                        // before the custom logo and the third-party list are requested again.
                        if (this.LoginViewModel != null)
                        {
                            this.LoginViewModel.ClearCustomLogoCache(); 
                            this.LoginViewModel.GetCustomMadeLogo();
                            this.LoginViewModel.GetThirdPartyList(); 
                        }
                    });
                    // Called on the worker thread after the Invoke returns. CloseWindow waits a
                    // second, so the success text stays visible.
                    CloseWindow();                 
                }
                else
                {
                    // Probe failed: the button is re-enabled so the user can correct the host or
                    // port and try again.
                    DispatcherUtils.Invoke(() =>
                    { 
                        this.BtnServerSettingOK.IsEnabled = true;
                        this.ProgressLine.Visibility = Visibility.Hidden;
                        ProgressLine.IsActive = false;
                        TextError = LanguageFactory.LanguageKeys.Bootstrap_IpError;
                        ResultVisibility = Visibility.Visible;
                    });
                }
            }
            catch(Exception)
            {
                // An exception from the check or from the save steps ends the same way as a failed
                // probe.
                DispatcherUtils.Invoke(() =>
                { 
                    this.BtnServerSettingOK.IsEnabled = true;
                    this.ProgressLine.Visibility = Visibility.Hidden;
                    ProgressLine.IsActive = false;
                    TextError = LanguageFactory.LanguageKeys.Bootstrap_IpError;
                    ResultVisibility = Visibility.Visible;
                });
            }
        }

        /// <summary>
        /// 取消按钮
        /// </summary>
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            if (_request != null)
            {
                _bClosed = true;
                _request.Abort();
            }
            this.Close();
        }
        #endregion

        #region 代理设置

        /// <summary>
        /// 代理设置的下拉框的选择的改变
        /// </summary>
        private void CmbProxy_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = sender as ComboBox;
            if (cmb == null)
                return;
            // Index 1 is the HTTP proxy, the same mapping GetProxySet uses. Any other choice
            // empties and locks the five fields, so values left from an HTTP setup are not read
            // later.
            if (cmb.SelectedIndex == 1)
            {
                this.TbxProxyAddress.IsReadOnly = false;
                this.TbxProxyPort.IsReadOnly = false;
                this.TbxProxyUserName.IsReadOnly = false;
                this.TbxProxyPassword.IsReadOnly = false;
                this.TbxProxyDomain.IsReadOnly = false;
            }
            else
            {
                this.TbxProxyAddress.Text = string.Empty;
                this.TbxProxyPort.Text = string.Empty;
                this.TbxProxyUserName.Text = string.Empty;
                this.TbxProxyPassword.Text = string.Empty;
                this.TbxProxyDomain.Text = string.Empty;
                this.TbxProxyAddress.IsReadOnly = true;
                this.TbxProxyPort.IsReadOnly = true;
                this.TbxProxyUserName.IsReadOnly = true;
                this.TbxProxyPassword.IsReadOnly = true;
                this.TbxProxyDomain.IsReadOnly = true;
            }
        }

        /// <summary>
        /// 代理设置的确认按钮
        /// </summary>
        private void BtnProxySetConfirm_OnClick(object sender, RoutedEventArgs e)
        {
            // Any pending probe is dropped before a new one is built.
            if(this._request!=null)
            {
                this._request.Abort();
                this._request = null;
            }
            try
            {
                ProxyInfo info = GetProxySet();

                IWebProxy proxy = null;
                // The proxy is tested against the configured portal URL, not against the host
                // typed on the server tab.
                string proxyUrl = ServerUriService.ConfigPortalUrl + "getCurrentTime"; ;
                switch (info.Type)
                {
                    // None leaves proxy null, so the request keeps whatever proxy the framework
                    // assigns by default.
                    case ProxyType.None:
                        break;
                    case ProxyType.Http:
                        string address = info.Address;
                        if(address.StartsWith("http://"))
                        {
                            address = address.Substring(7);
                        }
                        if (address.Contains(":"))
                        {
                            address = "[" + address + "]";
                        }
                        proxy = new WebProxy(new Uri("http://" + address + ":" + info.Port));
                        // Credentials are attached only when a user name is given; password and
                        // domain may be empty strings.
                        if (!string.IsNullOrEmpty(info.UserName))
                        {
                            proxy.Credentials = new NetworkCredential(info.UserName, info.Password, info.Domain);
                        }
                        break;
                    case ProxyType.Default:
                        // Uses the proxy that Windows is configured with for the current user.
                        proxy = WebRequest.GetSystemWebProxy();
                        break;
                    default:
                        break;
                }
                if (this._request != null)
                {
                    this._request.Abort();
                    this._request = null;
                }

                // The request is passed as the async state, so the callback ends the same instance
                // it started even if _request changes meanwhile.
                this._request = WebRequest.Create(proxyUrl) as HttpWebRequest;
                if (_request != null)
                {
                    // Sets a three-second timeout and POST with no request body, only to see
                    // whether a response comes back through the proxy.
                    this._request.Timeout = 3000;
                    this._request.Method = "POST";
                    if (proxy != null)
                    {
                        this._request.Proxy = proxy;
                    }
                    this._request.BeginGetResponse(ReadProxyCallback, _request);
                }
                // The confirm button stays disabled until the callback's finally block re-enables
                // it.
                this.BtnProxySetConfirm.IsEnabled = false;
                this.ProgressLineProxy.Visibility = Visibility.Visible;
                ProgressLineProxy.IsActive = true;

            }
            catch(Exception ex)
            {
                // Logs the exception, re-enables the button and shows the IP error, for example
                // after a malformed address or port.
                Log.Write(Log.LogType.Error, ex, "测试代理服务器出错");

                this.BtnProxySetConfirm.IsEnabled = true;
                this.ProgressLineProxy.Visibility = Visibility.Hidden;
                ProgressLineProxy.IsActive = false;
                TextError = LanguageFactory.LanguageKeys.Bootstrap_IpError;
                ResultVisibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// 取消按钮
        /// </summary>
        private void BtnProxyCancel_OnClick(object sender, RoutedEventArgs e)
        {
            if (_request != null)
            {
                _bClosed = true;
                _request.Abort();
            }
            this.Close();
        }
        #endregion

        #region 代理设置区
        /// <summary>
        /// 获取代理信息
        /// </summary>
        private ProxyInfo GetProxySet()
        {
            ProxyInfo proxy = new ProxyInfo();
            // Maps the combo box index to a type: 0 is None, 1 is Http with the five trimmed
            // fields, and 2 is the system default. Any other index returns a ProxyInfo without
            // setting Type.
            switch (this.CmbProxyType.SelectedIndex)
            {
                case 0:
                    proxy.Type = ProxyType.None;
                    break;
                case 1:
                    proxy.Type = ProxyType.Http;
                    proxy.Address = this.TbxProxyAddress.Text.Trim();
                    proxy.Port = this.TbxProxyPort.Text.Trim();
                    proxy.UserName = this.TbxProxyUserName.Text.Trim();
                    proxy.Password = this.TbxProxyPassword.Text.Trim();
                    proxy.Domain = this.TbxProxyDomain.Text.Trim();
                    break;
                case 2:
                    proxy.Type = ProxyType.Default;
                    break;
                default:
                    break;
            }
            return proxy;
        }

        /// <summary>
        /// 初始化代理设置
        /// </summary>
        private void InitProxyConfig()
        {
            // With no saved proxy, the combo box and fields keep their initial state.
            if (Bootstrapper.DefaultContext.Proxy == null)
                return;
            // The index comes from the enum's numeric value, so the combo box item order must
            // match the ProxyType order used in GetProxySet.
            this.CmbProxyType.SelectedIndex = EnumUtils.GetNumberByEnum(Bootstrapper.DefaultContext.Proxy.Type);
            switch (Bootstrapper.DefaultContext.Proxy.Type)
            {
                case ProxyType.Http:
                    this.TbxProxyAddress.IsReadOnly = false;
                    this.TbxProxyPort.IsReadOnly = false;
                    this.TbxProxyUserName.IsReadOnly = false;
                    this.TbxProxyPassword.IsReadOnly = false;
                    this.TbxProxyDomain.IsReadOnly = false;
                    // Each saved text field is trimmed, so for an Http proxy all five must be
                    // non-null.
                    this.TbxProxyAddress.Text = Bootstrapper.DefaultContext.Proxy.Address.Trim();
                    this.TbxProxyPort.Text = Bootstrapper.DefaultContext.Proxy.Port.Trim();
                    this.TbxProxyUserName.Text = Bootstrapper.DefaultContext.Proxy.UserName.Trim();
                    this.TbxProxyPassword.Text = Bootstrapper.DefaultContext.Proxy.Password.Trim();
                    this.TbxProxyDomain.Text = Bootstrapper.DefaultContext.Proxy.Domain.Trim();
                    break;
                default:
                    this.TbxProxyAddress.IsReadOnly = true;
                    this.TbxProxyPort.IsReadOnly = true;
                    this.TbxProxyUserName.IsReadOnly = true;
                    this.TbxProxyPassword.IsReadOnly = true;
                    this.TbxProxyDomain.IsReadOnly = true;
                    break;
            }
        }

        /// <summary>
        /// 读取回调
        /// </summary>
        /// <param name="ar"></param>
        private void ReadProxyCallback(IAsyncResult ar)
        {
            // The callback runs off the UI thread, so the progress line is hidden through the
            // dispatcher.
            DispatcherUtils.Invoke(() =>
            {
                ProgressLineProxy.Visibility = Visibility.Hidden;
                ProgressLineProxy.IsActive = false;
            });
            HttpWebRequest myRequest = (HttpWebRequest)ar.AsyncState;
            HttpWebResponse response = null;

            try
            {
                // EndGetResponse throws for an abort, a timeout or an error status. All of these
                // go to the catch, so only a real response leads to saving the proxy.
                response = (HttpWebResponse)myRequest.EndGetResponse(ar);
                DispatcherUtils.Invoke(() =>
                {
                    try
                    {
                        // The proxy is read again from the form when the response arrives, so the
                        // current field values are what get saved.
                        ProxyInfo info = GetProxySet();
                        // A failure in SetProxy is only logged; the success message still shows
                        // and the window still closes.
                        BusinessLaunchCommonFactory.GetInstance().GetProxyConfigService().SetProxy(info, Bootstrapper.DefaultContext);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Error, "测试代理服务器连接失败", "堆栈信息：" + ex);
                    }
                    TextError = LanguageFactory.LanguageKeys.Bootstrap_ModifySuccess;
                    ResultVisibility = Visibility.Visible;
                    CloseWindow();
                });
            }
            catch
            {
                // Skips the error text when the close or cancel button caused the abort.
                if (!this._bClosed)
                {
                    TextError = LanguageFactory.LanguageKeys.Bootstrap_IpError;
                    ResultVisibility = Visibility.Visible;
                }
            }
            finally
            {
                if (response != null)
                {
                    response.Close();
                }
                // Clears the shared field in every outcome, so a later close does not try to abort
                // a request that has already finished.
                this._request = null;
                // Re-enables the confirm button whether the probe succeeded or failed.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.BtnProxySetConfirm.IsEnabled = true;
                }));
            }
        }

        #endregion
        #region 服务器ip配置

        /// <summary>
        /// 初始化IP
        /// </summary>
        private void InitPortalSetting()
        {
            // Assigns through the property so the list binding sees the new collection.
            PortalSetitingInfos = BusinessLaunchCommonFactory.GetInstance().GetServerConfigService().GetPortalSetitingInfos().ToObservableCollection();
            if (PortalSetitingInfos.Any())
            {
                // Selects the entry marked as last used, or the first entry otherwise. An empty
                // list leaves the selection unchanged.
                SelctedSetting = PortalSetitingInfos.FirstOrDefault(p => p.IsLastConfig) ?? PortalSetitingInfos[0];
            }
        }
        #endregion

        #region INotifyPropertyChanged
        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 触发属性信息改用通知
        /// </summary>
        /// <param name="propertyName">属性名称</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// 删除按钮
        /// </summary>
        private void BtnDeleteSetting_OnClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            if (button == null)
                return;
            var info = button.DataContext as PortalSetitingInfo;
            if (info == null)
                return;
            // The only remaining entry cannot be deleted.
            if (PortalSetitingInfos.Count == 1)
                return;
            var service = BusinessLaunchCommonFactory.GetInstance().GetServerConfigService();
            // Deleting the entry in use needs a Yes answer. It saves the shortened list, then
            // ClearSetting; answering No removes nothing.
            if (info.IsLastConfig)
            {
                if (MessageBox.Show(LanguageFactory.LanguageKeys.Bootstrap_ConfigurationIsUsing, LanguageFactory.LanguageKeys.Bootstrap_Warning, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    this.PortalSetitingInfos.Remove(info);
                    var serverSetitingInfos = this.PortalSetitingInfos.ToList();
                    service.SaveSetitingInfos(serverSetitingInfos);
                    service.ClearSetting();
                }
            }
            else
            {
                this.PortalSetitingInfos.Remove(info);
                var serverSetitingInfos = this.PortalSetitingInfos.ToList();
                service.SaveSetitingInfos(serverSetitingInfos);
            }
            // When the selection ends up null after a removal, the first remaining entry is
            // selected.
            if (SelctedSetting == null && this.PortalSetitingInfos.Any())
            {
                SelctedSetting = PortalSetitingInfos[0];
            }
        }

        private void RBServerConfig_OnClick(object sender, RoutedEventArgs e)
        {
            // Switching tabs clears the previous tab's result message.
            TextError = string.Empty;
            ResultVisibility = Visibility.Collapsed;
        }

        private void RBProxyConfig_OnClick(object sender, RoutedEventArgs e)
        {
            TextError = string.Empty;
            ResultVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Closes after a one-second delay on a separate thread, so the result text stays on
        /// screen. The close goes through DispatcherUtils, so this can be called from the worker or
        /// the callback thread.
        /// </summary>
        private void CloseWindow()
        {
            new Thread(() =>
            {
                Thread.Sleep(1000);
                DispatcherUtils.Invoke(base.Close);
            }).Start();

        } 
    }
}
