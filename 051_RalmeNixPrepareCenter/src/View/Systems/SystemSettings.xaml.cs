/*
 * Runs the system settings page, a tab control with tabs for language, server, skin, cache and
 * startup. RecoveryConfig, IsDirty and SaveConfig act only on the selected tab, and server and
 * skin work goes to their child controls. On load the page copies the run mode, the stored
 * language and the per-user startup entry into its controls. Saving the language writes the shared
 * language setting, three registry keys under ValviRa_AML and a usage record, while saving startup
 * writes or removes a value in the current user's Run key. Tab clicks are intercepted so that
 * leaving a tab goes through QuitConfig first.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using AddinService.Enum;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;
using Microsoft.Win32;
using RegistryKey = Microsoft.Win32.RegistryKey;
using UserControl = System.Windows.Controls.UserControl;

namespace RalmeNix.PrepareCenter.View.Systems
{
    /// <summary>
    /// SystemSettings.xaml 的交互逻辑
    /// </summary>
    public partial class SystemSettings : SystemConfigBaseView
    {
        /// <summary>
        /// 是否为开机自启动
        /// </summary>
        public bool IsSelfBoot { get; set; }

        /// <summary>
        ///构造函数
        /// </summary>
        public SystemSettings()
        {
            InitializeComponent();
        }

        #region 初始化相关

        /// <summary>
        /// Reads state in this order: run mode first (which may also switch to the language tab),
        /// then the language radios, then the startup entry. IsSelfBoot keeps the registry state so
        /// IsDirty can compare against it and a declined save can restore it.
        /// </summary>
        private void SystemSettings_Loaded(object sender, RoutedEventArgs e)
        {
            OnlineStatusChanged(PrepareCenterBootstrapper.PrepareContext.RunType);
            GetLanguage();
            IsSelfBoot = SetSelfBoot();
            ckbBoot.IsChecked = IsSelfBoot;
        }

        /// <summary>
        /// 在线或单机状态改变
        /// </summary>
        /// <param name="runType"></param>
        public override void OnlineStatusChanged(RunType runType)
        {
            // Each element is touched only when it is not null. In Single run mode both the server
            // tab header and its content are collapsed.
            if (TabServerConfig != null)
                TabServerConfig.Visibility = runType == RunType.Single
                ? Visibility.Collapsed
                : Visibility.Visible;
            if (ServerConfig != null)
                ServerConfig.Visibility = runType == RunType.Single
                    ? Visibility.Collapsed
                    : Visibility.Visible;
            // The selection moves to the language tab in Single mode so the hidden server tab does
            // not stay selected.
            if (runType == RunType.Single)
                SystemAiTabControl.SelectedItem = TabLanguageConfig;
        }

        #endregion

        #region 基类抽象方法的实现

        /// <summary>
        /// 恢复配置选项
        /// </summary>
        public override void RecoveryConfig()
        {
            // Only the language, server and skin tabs have a restore step, so with the startup or
            // cache tab selected this method does nothing. SelectedItem is dereferenced, so some
            // tab must be selected.
            if (SystemAiTabControl.SelectedItem.Equals(TabLanguageConfig))
            {
                RecoveryConfigLanguage();
            }
            else if (SystemAiTabControl.SelectedItem.Equals(TabServerConfig))
            {
                ServerConfig.RecoveryConfig();
            }
            else if (SystemAiTabControl.SelectedItem.Equals(TabSkinConfig))
            {
                SkinSettings.RecoveryConfig();
            }
        }

        /// <summary>
        /// 是否已编辑
        /// </summary>
        /// <returns></returns>
        public override bool IsDirty()
        {
            if (SystemAiTabControl.SelectedItem.Equals(TabLanguageConfig))
            {
                return IsDirtyLanguage();
            }
            if (SystemAiTabControl.SelectedItem.Equals(TabServerConfig))
            {
                return ServerConfig.IsDirty();
            }
            if (SystemAiTabControl.SelectedItem.Equals(TabSkinConfig))
            {
                return SkinSettings.IsDirty();
            }
            if (SystemAiTabControl.SelectedItem.Equals(TabBootConfig))
            {
                // IsChecked is a nullable bool, so the lifted negation gives these cases. Checked
                // with IsSelfBoot false gives !true = false == false, which is dirty. Checked with
                // IsSelfBoot true gives false == true, which is clean. An unset (null) checkbox
                // never compares equal, so it counts as clean.
                return !ckbBoot.IsChecked == IsSelfBoot;
            }
            // The cache tab, and any other selection, reports no pending edits.
            return false;
        }

        /// <summary>
        /// 保存配置选项
        /// </summary>
        /// <returns>是否成功</returns>
        public override bool SaveConfig()
        {
            // An unchanged tab counts as a successful save without prompting, so the message boxes
            // below appear only when the selected tab has edits.
            if (!IsDirty())
                return true;
            if (SystemAiTabControl.SelectedItem.Equals(TabLanguageConfig))
            {
                return SaveConfigLanguageOption();
            }
            if (SystemAiTabControl.SelectedItem.Equals(TabServerConfig))
            {
                return ServerConfig.SaveConfig();
            }
            if (SystemAiTabControl.SelectedItem.Equals(TabSkinConfig))
            {
                // For the skin tab, the result of the child control's prompt becomes the save
                // result.
                return SkinSettings.BeforeSaveConfigTipsForReborn();
            }
            if (SystemAiTabControl.SelectedItem.Equals(TabBootConfig))
            {
                return SaveSelfRootConfig();
            }
            return true;
        }

        #endregion

        #region 语言选项操作

        /// <summary>
        /// GetLanguage
        /// </summary>
        private void GetLanguage()
        {
            string lang = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().ReadLanguage();
            // A missing (null) setting or "zh_CN" selects Chinese. Any other stored code, not only
            // "en_US", selects English.
            if ((lang == null) || (lang.Equals("zh_CN")))
            {
                rdoCHS.IsChecked = true;
            }
            else
            {
                rdoENG.IsChecked = true;
            }
        }

        /// <summary>
        /// IsDirtyLanguage
        /// </summary>
        /// <returns></returns>
        private bool IsDirtyLanguage()
        {
            var lang = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().ReadLanguage();
            // Maps the radios back to a code: English checked gives "en_US", otherwise "zh_CN".
            // With a stored null and Chinese selected, "zh_CN" != null, so that case reports an
            // edit.
            string langTemp = rdoENG.IsChecked == true ? "en_US" : "zh_CN";
            return langTemp != lang;
        }

        /// <summary>
        /// RecoveryConfigLanguage
        /// </summary>
        private void RecoveryConfigLanguage()
        {
            GetLanguage();
        }

        /// <summary>
        /// SaveConfigLanguageOption
        /// </summary>
        /// <returns></returns>
        private bool SaveConfigLanguageOption()
        {
            // Asks with OK and Cancel buttons. Cancel returns false so the caller keeps the page
            // as edited, OK reloads the radios from the stored setting, and any other result
            // writes the selection. Both of the latter return true, and SaveConfigLanguage's own
            // return value is not passed on.
            switch (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_cfgSaveSuccessReborn"),
                MsgButton.OkCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt")))
            {
                case MsgResult.Cancel:
                    return false;
                case MsgResult.OK:
                    RecoveryConfigLanguage();
                    return true;
                default:
                    SaveConfigLanguage();
                    return true;
            }
        }

        /// <summary>
        /// SetAxMathLiteTitle
        /// </summary>
        private void SetAxMathLiteTitle(bool isChinese)
        {
            // Writes a fixed window title for the chosen language into the WinTitle value of the
            // AppSettings key under the current user.
            var mTitle = isChinese ? "示例公式编辑器" : "ssssss";
            RegistryKey root = Registry.CurrentUser;
            RegistryKey rootKey;
            try
            {
                // OpenSubKey returns null rather than throwing when the key is absent, and that
                // null falls through to the CreateSubKey branch below. An exception while opening
                // is handled by creating the key here instead.
                rootKey = root.OpenSubKey(@"SOFTWARE\ValviRa_AML\AppSettings", true);
            }
            catch (Exception)
            {
                rootKey = root.CreateSubKey(@"SOFTWARE\ValviRa_AML\AppSettings");
            }
            // On the opened-key path, both the subkey and the current-user root are closed before
            // returning.
            if (rootKey != null)
            {
                rootKey.SetValue("WinTitle", mTitle);
                rootKey.Close();
                root.Close();
                return;
            }

            var rootSoftWare = root.CreateSubKey(@"SOFTWARE\ValviRa_AML\AppSettings");
            if (rootSoftWare != null)
            {
                rootSoftWare.SetValue("WinTitle", mTitle);
                rootSoftWare.Close();
                root.Close();
            }
        }
        
        /// <summary>
        /// SetAxMathLiteLanguage
        /// </summary>
        private void SetAxMathLiteLanguage(bool isChinese)
        {
            // Writes "2" for Chinese and "1" otherwise as a string into LanSel, using the same
            // open, create-on-exception and create-on-null sequence as the title method.
            var mLanguage = isChinese ? "2" : "1";
            RegistryKey root = Registry.CurrentUser;
            RegistryKey rootKey;
            try
            {
                rootKey = root.OpenSubKey(@"SOFTWARE\ValviRa_AML\Language", true);
            }
            catch (Exception)
            {
                rootKey = root.CreateSubKey(@"SOFTWARE\ValviRa_AML\Language");
            }
            if (rootKey != null)
            {
                rootKey.SetValue("LanSel", mLanguage);
                rootKey.Close();
                root.Close();
                return;
            }

            var rootSoftWare = root.CreateSubKey(@"SOFTWARE\ValviRa_AML\Language");
            if (rootSoftWare != null)
            {
                rootSoftWare.SetValue("LanSel", mLanguage);
                rootSoftWare.Close();
            }
            root.Close();
        }

        /// <summary>
        /// SetAxMathLiteButtonText
        /// </summary>
        private void SetAxMathLiteButtonText(bool isChinese)
        {
            // Writes localized Save and Cancel captions as csOK and csCancel under the BBS key,
            // with the same open-or-create sequence.
            var mOk = isChinese ? "保存" : "Save";
            var mCancel = isChinese ? "取消" : "Cancel";
            RegistryKey root = Registry.CurrentUser;
            RegistryKey rootKey;
            try
            {
                rootKey = root.OpenSubKey(@"SOFTWARE\ValviRa_AML\BBS", true);
            }
            catch (Exception)
            {
                rootKey = root.CreateSubKey(@"SOFTWARE\ValviRa_AML\BBS");
            }
            if (rootKey != null)
            {
                rootKey.SetValue("csOK", mOk);
                rootKey.SetValue("csCancel", mCancel);
                rootKey.Close();
                root.Close();
                return;
            }
            var rootSoftWare = root.CreateSubKey(@"SOFTWARE\ValviRa_AML\BBS");
            if (rootSoftWare != null)
            {
                rootSoftWare.SetValue("csOK", mOk);
                rootSoftWare.SetValue("csCancel", mCancel);
                rootSoftWare.Close();
            }
            root.Close();
        }

        /// <summary>
        /// SaveConfigLanguage
        /// </summary>
        private bool SaveConfigLanguage()
        {
            // Returns true without writing anything when the radios already match the stored
            // setting.
            if (!IsDirtyLanguage())
                return true;
            var languageService = BusinessLaunchCommonFactory.GetInstance().GetLanguageService();
            // The result of this write is what the method finally returns; the registry updates
            // and the usage report below do not change it.
            var saved = languageService.WriteLanguage(rdoENG.IsChecked == true ? "en_US" : "zh_CN");
           
            // isChinese is true whenever English is not checked, including when neither radio is
            // checked, matching the "zh_CN" fallback used for the write above.
            var isChinese = !(rdoENG.IsChecked == true);

            // All three ValviRa_AML writes take the same isChinese flag, so the title, language
            // code and button captions always agree with each other.
            SetAxMathLiteTitle(isChinese);
            SetAxMathLiteLanguage(isChinese);
            SetAxMathLiteButtonText(isChinese);

            #region 语言上报

            // Fetches a prefilled LanguageLog request, sets actionType on its first record entry
            // and submits it. GetReq must return at least one entry in useRecordList for the index
            // to succeed.
            var recordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            var rep = recordCommonService.GetReq(RecordCommonType.LanguageLog);
            rep.useRecordList[0].actionType = "4";
            recordCommonService.SubmitRecordCommon(RecordCommonType.LanguageLog, rep);

            #endregion

            return saved;
        }

        #endregion

        #region 是否开机/登录自启动

        /// <summary>
        /// Preview handlers run before the tab control changes its selection. Clicking the current
        /// tab does nothing; otherwise QuitConfig decides. On true the tab is selected here, and on
        /// false marking the event handled stops the click so the current tab stays selected. The
        /// four handlers below follow the same pattern.
        /// </summary>
        private void TabServerConfig_OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (SystemAiTabControl.SelectedItem.Equals(TabServerConfig)) return;
            if (QuitConfig())
                SystemAiTabControl.SelectedItem = TabServerConfig;
            else
                e.Handled = true;
        }

        private void TabLanguageConfig_OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (SystemAiTabControl.SelectedItem.Equals(TabLanguageConfig)) return;
            if (QuitConfig())
                SystemAiTabControl.SelectedItem = TabLanguageConfig;
            else
                e.Handled = true;
        }

        private void TabSkinConfig_OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (SystemAiTabControl.SelectedItem.Equals(TabSkinConfig)) return;
            if (QuitConfig())
                SystemAiTabControl.SelectedItem = TabSkinConfig;
            else
                e.Handled = true;
        }

        private void TabCacheManager_OnPreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (SystemAiTabControl.SelectedItem.Equals(TabCacheManager)) return;
            if (QuitConfig())
                SystemAiTabControl.SelectedItem = TabCacheManager;
            else
                e.Handled = true;
        }

        private void TabBootConfig_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (SystemAiTabControl.SelectedItem.Equals(TabBootConfig)) return;
            if (QuitConfig())
                SystemAiTabControl.SelectedItem = TabBootConfig;
            else
                e.Handled = true;
        }

        private bool SaveSelfRootConfig()
        {
            // Uses the same prompt pattern as the language save, with a different message key.
            // Cancel returns false, OK restores the checkbox from IsSelfBoot, and any other result
            // writes the Run entry. The latter two return true even if writing fails, since
            // SaveSelfRoot reports failure itself.
            switch (
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_cfgSaveSuccessNotReborn"),
                                      MsgButton.OkCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt")))
            {
                case MsgResult.Cancel:
                    return false;
                case MsgResult.OK:
                    RecoverySelfRootConfig();
                    return true;
                default:
                    SaveSelfRoot();
                    return true;
            }
        }

        private void RecoverySelfRootConfig()
        {
            ckbBoot.IsChecked = IsSelfBoot;
        }

        private void SaveSelfRoot()
        {
            // IsSelfBoot moves to the new checkbox state only after the registry write succeeds,
            // which keeps later IsDirty checks matching the registry.
            if (SetSelfStarting(ckbBoot.IsChecked == true))
            {
                IsSelfBoot = ckbBoot.IsChecked == true;
            }
            else
            {
                // On failure the checkbox goes back to the last known state, so the tab reads as
                // clean again, and then a message is shown.
                ckbBoot.IsChecked = IsSelfBoot;
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_OperateFail2ExitSecuritySoftware"), MsgButton.OK,
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
            }
        }

        /// <summary>
        /// 是否开机自启动
        /// </summary>
        /// <returns></returns>
        static bool SetSelfBoot()
        {
            // Reports whether the Run key holds an entry for this program. The outer catch covers
            // failures such as opening the key or reading the entry assembly name; it logs them
            // and returns false.
            try
            {
                // The value name is the entry assembly's name, and the expected data is the
                // executable path wrapped in double quotes. For C:\Apps\Prep.exe, the stored data
                // must read "C:\Apps\Prep.exe" including both quote characters.
                string titleName = Path.GetFileName(Assembly.GetEntryAssembly().GetName().Name);
                String appPathRoot = System.Windows.Forms.Application.ExecutablePath;
                appPathRoot = "\"" + appPathRoot + "\"";
                // The key is opened read-only, and a null key (no Run key) means startup is not
                // enabled.
                RegistryKey hklm = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", RegistryKeyPermissionCheck.ReadSubTree);
                if (hklm != null)
                {
                    try
                    {
                        // A missing value is read as the default -1, whose text "-1" cannot equal
                        // a quoted path. Only an exact match with the quoted path yields true; any
                        // other data, present or missing, yields false.
                        object objV = hklm.GetValue(titleName, -1);
                        if (!objV.ToString().Equals(appPathRoot))
                        {
                            if (!objV.ToString().Equals("-1")) hklm.DeleteValue(titleName);
                            return false;
                        }
                        else
                        {
                            hklm.Close();
                            return true;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Error, ex, "开机自动启动");
                        return false;
                    }

                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "开机自动启动");
                return false;
            }
        }

        /// <summary>
        /// 设置开机自启动
        /// </summary>
        /// <param name="started"></param>
        /// <returns></returns>       
        static bool SetSelfStarting(Boolean started)
        {
            // hklm is declared outside the try so the outer catch can close it if it was opened.
            RegistryKey hklm = null;
            try
            {
                string titleName = Path.GetFileName(Assembly.GetEntryAssembly().GetName().Name);
                String appPathRoot = System.Windows.Forms.Application.ExecutablePath;
                appPathRoot = "\"" + appPathRoot + "\"";
                // Opens Run for writing and creates it when absent, so both branches below have a
                // key to work on.
                hklm = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", RegistryKeyPermissionCheck.ReadWriteSubTree);
                if (hklm == null) hklm = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                if (started)
                {
                    try
                    {
                        // When enabling, the data is rewritten only if it differs from the quoted
                        // path. An existing different value is deleted and replaced, a missing one
                        // (read as -1) is simply added, and an identical one is left untouched.
                        object objV = hklm.GetValue(titleName, -1);
                        if (!objV.ToString().Equals(appPathRoot))
                        {
                            if (!objV.ToString().Equals("-1")) hklm.DeleteValue(titleName);
                            hklm.SetValue(titleName, appPathRoot);
                        }
                        hklm.Close();
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                else
                {
                    try
                    {
                        // DeleteValue without the missing-value flag throws when no entry exists,
                        // which returns false. Through SaveSelfRoot, disabling happens only when
                        // IsSelfBoot is true, that is, when an entry matched at load or after the
                        // last successful save.
                        hklm.DeleteValue(titleName);
                        hklm.Close();
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                // Reaching this line means the Run key now matches started; inner failures return
                // false before this point.
                return true;
            }
            catch (Exception)
            {
                if (hklm != null)
                    hklm.Close();
                return false;
            }
        }

        #endregion

    }
}
