/*
 * Settings panel where the user picks a skin from radio buttons whose Tag holds a skin key. On
 * load and on RecoveryConfig, the button whose tag matches the current skin key is checked and
 * every other button is cleared. IsDirty compares the checked tag with the current key. SaveConfig
 * runs Save only when that differs. Save applies the colour locally, sends the user account and
 * key as a theme change request, and, when the request succeeds, stores the key in the login
 * context and as the current skin key.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.System;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources.Themes;

namespace RalmeNix.PrepareCenter.View.Systems
{
    /// <summary>
    /// SkinSettings.xaml 的交互逻辑
    /// </summary>
    public partial class SkinSettings : SystemConfigBaseView
    {
        public ObservableCollection<Skin> SkinList = new ObservableCollection<Skin>();

        public SkinSettings()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            GetDefaultSkin();
        }

        private void GetDefaultSkin()
        {
            // When no button list comes back, the checks are left as they are.
            var items = WrapPanel.GetChildObjects<RadioButton>("");
            if (items == null)
            {
                return;
            }

            var skin = GetCurrentSkin();
            foreach (RadioButton toggleButton in items)
            {
                // Tag must be set on every button, since ToString is called on it. Example: a
                // current key of "SkinDefault" becomes "Blue", so only the button tagged "Blue"
                // ends up checked.
                if (toggleButton.Tag.ToString() == skin)
                {
                    toggleButton.IsChecked = true;
                }
                else
                {
                    toggleButton.IsChecked = false;
                }
            }
        }

        /// <summary>
        /// 获取当前皮肤信息
        /// </summary>
        private string GetCurrentSkin()
        {
            var skinKey = ThemeFactory.GetCurrSkinKey();
            // "SkinDefault" is reported as "Blue" so that it matches a button tag, and IsDirty
            // sees no change while "Blue" stays selected.
            if (skinKey == "SkinDefault")
            {
                skinKey = "Blue";
            }
            return skinKey;
        }
        
        /// <summary>
        /// 获取选择的皮肤
        /// </summary>
        private string GetCurrentSelectedSkin()
        {
            // This searches the whole control rather than only WrapPanel.
            var controlList = this.GetChildObjects<RadioButton>("");
            if (controlList == null || controlList.Count < 1)
            {
                return null;
            }
            // IsChecked is a nullable bool, so only buttons that are explicitly true count. If
            // several are checked, the first one found wins.
            var skinList = controlList.Where(o => o.IsChecked == true).ToArray();
            if (!skinList.Any())
            {
                return null;
            }
            var first = skinList.FirstOrDefault();
            return first?.Tag.ToString();
        }

        private bool Save()
        {
            var currentKey = GetCurrentSelectedSkin();
            // With nothing selected there is nothing to save, and the call counts as success.
            if (string.IsNullOrEmpty(currentKey))
            {
                return true;
            }

            string error;
            ChangeThemeInfoResp resp;
            // The local colour is applied before the request is sent. A failure here is logged
            // with its stack trace only, and the request is still sent.
            try
            {
                ThemeFactory.SetLocalColor(currentKey);
            }
            catch (System.Exception e)
            {
                Log.Write(Log.LogType.Error, e.StackTrace);
            }
            var req = new ChangeThemeInfoReq
            {
                userId = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount,
                themeId = currentKey
            };
            var result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ChangeThemeInfoReq, ChangeThemeInfoResp>().GetJsonData(req, out resp, out error);
            // Only a successful request updates the context and the current skin key. After a
            // failure, IsDirty still compares against the old key.
            if (result)
            {
                BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.CurrentLoginUser.UserInfo.themeId = currentKey;
                ThemeFactory.SetCurrSkinKey(currentKey);
            }
            return result;
        }

        public override void RecoveryConfig()
        {
            GetDefaultSkin();
        }

        public override bool SaveConfig()
        {
            
            // An unchanged selection returns true without sending any request.
            if (!IsDirty())
            {
                return true;
            }
            return Save();
        }
        public override bool IsDirty()
        {
            // No selection counts as unchanged.
            var currentKey = GetCurrentSelectedSkin();
            if (string.IsNullOrEmpty(currentKey))
            {
                return false;
            }

            var currSkin = this.GetCurrentSkin();
            // Example: a current key of "SkinDefault" with the "Blue" button checked gives false.
            // Any other checked tag gives true.
            if (currSkin == currentKey)
            {
                return false;
            }
            return true;
        }
    }
}
