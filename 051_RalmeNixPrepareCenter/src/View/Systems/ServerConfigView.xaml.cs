/*
 * Edits the portal server address and port, and keeps a list of saved portal settings. On load it
 * reads the saved settings and selects the one flagged as last used, or else the first. It also
 * records that entry's portal and port as the baseline that IsDirty and TestServer compare the
 * inputs against. SaveConfig requires a reachable server, adds or reuses a list entry, persists
 * the address, submits a change-setting usage record and restarts the application. Deleting an
 * entry persists the remaining list at once, asking for confirmation first if the entry is marked
 * as last used.
 */
using AddinService.Model.BusinessModel;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.PrepareCenter;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using Control = System.Windows.Forms.Control;
using Form = System.Windows.Forms.Form;
namespace RalmeNix.PrepareCenter.View.Systems
{
    /// <summary>
    /// ServerConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class ServerConfigView : INotifyPropertyChanged
    {
        #region 字段

        /// <summary>
        /// Any request held here is aborted on unload and before each server test.
        /// </summary>
        private HttpWebRequest _request;
        /// <summary>
        /// Baseline portal and port; they stay null while no saved setting exists, in which case
        /// IsDirty always reports a change because the trimmed input is never null.
        /// </summary>
        private string _oldIp = null;
        private string _oldPort = null;
        /// <summary>
        /// Set by TestServer: true when the tested host or port differs from the baseline, false
        /// when both match or the test throws.
        /// </summary>
        private bool _needReStart;
        /// <summary>
        /// Address and Modelname are written only into new entries created by Save.
        /// </summary>
        private const string Address = "/portal/ClientApi/";
        private const string Modelname = "TeachingCenter";
        private ObservableCollection<PortalSetitingInfo> _portalSettingInfos;
        private PortalSetitingInfo _selectedSetting;
        #endregion

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public ServerConfigView()
        {
            InitializeComponent();
            
            Loaded += PortalSet_Loaded;
            Unloaded += ServerConfigView_Unloaded;
        }

        #endregion

        #region 属性
         
        /// <summary>
        /// 是否需要重启
        /// </summary>
        public bool NeedReStart
        {
            get { return _needReStart; }
        }
        /// <summary>
        /// The getter creates an empty collection on first access so callers never get null; the
        /// setter notifies so bindings pick up a replaced list.
        /// </summary>
        public ObservableCollection<PortalSetitingInfo> PortalSetitingInfos
        {
            get
            {
                return _portalSettingInfos ?? (_portalSettingInfos = new ObservableCollection<PortalSetitingInfo>());
            }
            set
            {
                _portalSettingInfos = value;
                OnPropertyChanged("PortalSetitingInfos");
            }
        }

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

        #endregion

        #region 事件&方法

        /// <summary>
        /// 加载方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PortalSet_Loaded(object sender, RoutedEventArgs e)
        {
            InitPortalSetting();
        }

        /// <summary>
        /// 页面释放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServerConfigView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_request != null)
            {
                _request.Abort();
            }
        }

        /// <summary>
        /// 判断输入的Ip是是否正确？
        /// </summary>
        /// <returns></returns>
        public bool TestServer()
        {
            try
            {
                var serverUrl = CmbSettings.Text.Trim();
                if (serverUrl.StartsWith("http://"))
                {
                    serverUrl = serverUrl.Substring(7);
                    CmbSettings.Text = serverUrl;
                }
                // A colon is taken to mean an IPv6 literal, which must be bracketed in a URL; for
                // example, "::1" becomes "[::1]".
                if (serverUrl.Contains(":"))
                {
                    serverUrl = "[" + serverUrl + "]";  //如果是IPV6 修改XML添加中括号，
                }
                string url = "http://" + serverUrl + ":" + TbxPort.Text.Trim() + "/portal/ClientApi/getCurrentTime";
                if (serverUrl == _oldIp && TbxPort.Text.Trim() == _oldPort)
                {
                    _needReStart = false;
                }
                else
                {
                    _needReStart = true;
                }

                if (_request != null)
                {
                    _request.Abort();
                    _request = null;
                }

                // The connectivity result, with 3000 passed as the second argument, decides
                // whether SaveConfig may proceed.
                return BusinessLaunchCommonFactory.GetInstance().GetServerConfigService().TryLinkServerUrl(url,3000);
            }
            catch (System.Exception)
            {
                // Any exception counts as an unreachable server and clears the restart flag.
                _needReStart = false;
                return false; ;
            }
        }

        private void Save()
        {
            var portal = CmbSettings.Text.Trim();
            var port = TbxPort.Text.Trim();
            // Reuses an entry whose portal and port both match exactly; otherwise a new entry is
            // inserted at the front and selected.
            SelctedSetting = PortalSetitingInfos
                .FirstOrDefault((s) => s.Portal == portal && s.Port == port);

            // The last-config flag is cleared on every entry before a new entry is added with the
            // flag set.
            foreach (var info in PortalSetitingInfos)
            {
                info.IsLastConfig = false;
            }
            if (SelctedSetting == null)
            {
                var portalSetitingInfo = new PortalSetitingInfo();
                portalSetitingInfo.Address = Address;
                portalSetitingInfo.ModuleName = Modelname;
                portalSetitingInfo.Portal = portal;
                portalSetitingInfo.Port = port;
                portalSetitingInfo.IsLastConfig = true;
                PortalSetitingInfos.Insert(0, portalSetitingInfo);

                SelctedSetting = PortalSetitingInfos[0];
            }
            BusinessLaunchCommonFactory.GetInstance()
                .GetServerConfigService().SaveLocalServerCongfig(portal, port, false);
            var recordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            var recordReq = recordCommonService.GetReq(RalmeNix.JsonModel.DataAcquisition.
                SubmitUseRecordCommon.RecordCommonType.ChangeSetting);
            // Indexing assumes the request from GetReq carries at least one use record.
            recordReq.useRecordList[0].actionType = "4";
            recordCommonService.SubmitRecordCommon(RalmeNix.JsonModel.DataAcquisition.
                SubmitUseRecordCommon.RecordCommonType.ChangeSetting, recordReq);
        }

        private void BtnDeleteSetting_OnClick(object sender, RoutedEventArgs e)
        {
            var deletebtn = sender as Button;
            if (deletebtn == null)
            {
                return;
            }
            var setInfo = deletebtn.DataContext as PortalSetitingInfo;
            if (setInfo == null)
            {
                return;
            }
            // The last remaining entry is never deleted, so this button cannot empty the list.
            if (PortalSetitingInfos.Count == 1)
            {
                return;
            }
            var configService = BusinessLaunchCommonFactory.GetInstance().GetServerConfigService();
            // Removing the entry marked as last used needs a Yes in the confirmation box; other
            // entries are removed and saved without asking.
            if (setInfo.IsLastConfig)
            {
                if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_ConfigIsUsingConfirmDelete"), MsgButton.YesNo, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.WinFullSize) == MsgResult.Yes)
                {
                    PortalSetitingInfos.Remove(setInfo);
                    var list = PortalSetitingInfos.ToList();
                    configService.SaveSetitingInfos(list);
                }
            }
            else
            {
                PortalSetitingInfos.Remove(setInfo);
                var list = PortalSetitingInfos.ToList();
                configService.SaveSetitingInfos(list);
            }
            // If nothing is selected after removal, the first remaining entry is selected; at
            // least one entry still exists here.
            if (SelctedSetting == null && PortalSetitingInfos.Any())
            {
                SelctedSetting = PortalSetitingInfos[0];
            }
        }

        private void InitPortalSetting()
        {
            PortalSetitingInfos = BusinessLaunchCommonFactory.GetInstance()
                    .GetServerConfigService().GetPortalSetitingInfos().ToObservableCollection();
            if (PortalSetitingInfos.Any())
            {
                // Prefers the entry flagged as last config, and otherwise takes the first; with an
                // empty list, SelctedSetting keeps its previous value.
                SelctedSetting = PortalSetitingInfos.FirstOrDefault((p) => p.IsLastConfig) ?? PortalSetitingInfos[0];
            }
            if (SelctedSetting != null)
            {
                _oldIp = SelctedSetting.Portal;
                _oldPort = SelctedSetting.Port;
            }

        }

        #endregion

        #region INotifyPropertyChanged成员

        public event PropertyChangedEventHandler PropertyChanged;

        [RalmeNix.CommonUIControl.Annotations.NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying to a local keeps the null check and the invocation on the same delegate even
            // if a handler unsubscribes in between.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion


        #region 实现基类
        /// <summary>
        /// 恢复配置
        /// </summary>
        public override void RecoveryConfig()
        {
            // Reloading the saved settings resets the selection and the baseline, which discards
            // unsaved input as far as IsDirty is concerned.
            InitPortalSetting();
        }
        /// <summary>
        /// 保存配置
        /// </summary>
        /// <returns></returns>
        public override bool SaveConfig()
        {
            // An unchanged host and port save trivially, with no server test and no restart.
            if (!IsDirty())
            {
                return true;
            }
            // An unreachable server shows the IP error and returns false, and nothing is saved.
            if (!TestServer())
            {
                MsgBoxService.ShowMsg(RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_IpError,
                Application.Current.MainWindow, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.WinFullSize);
                return false;
            }
            // Save runs before the restart so the new entry, address and usage record are stored
            // first.
            Save();
            //重启
            ApplicationManager.ReStart();
            return true;
        }
        /// <summary>
        /// 是否修改 
        /// </summary>
        /// <returns></returns>
        public override bool IsDirty()
        {
            var portal = CmbSettings.Text.Trim();
            var port = TbxPort.Text.Trim();
            if (_oldIp != portal || _oldPort != port)
            {
                return true;
            }
            return false;
        }

        #endregion END

    }
}
