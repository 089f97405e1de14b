/*
 * Decides whether a formula component is installed by looking for a registry key under the current
 * user, and checks network connectivity, reporting problems to the user through message boxes.
 * When the key is missing, Check closes the given resource, offers a download and opens a download
 * popup, but still returns false. The static isInstall flag is set to true only by CheckReg when
 * the key is found.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using RalmeNix.Formula.Service;
using RalmeNix.Formula.View;
using MelroRex.LaunchUtils;
using AddinService.Enum.ResourcePlayer;
using AddinService.Model.Resource;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using static RalmeNix.Formula.Language.LanguageFactory;

namespace RalmeNix.Formula.Controls
{
    public class ScienceWordHelper
    {
        /// <summary>
        /// 判断公式组件是否已经安装
        /// </summary>
        public static bool isInstall = false;//判断公式组件是否已经安装

        public static bool Check(ResourceInfo resInfo)
        {
            // A false result here makes Check return false whatever the user chooses, so starting
            // a download never lets the caller go ahead in the same call.
            if (!CheckReg())
            {
                if (resInfo != null)
                {
                    // The resource is closed before the prompt appears; a null resInfo simply
                    // skips this step.
                    resInfo.Close();
                }
                // Author tools get the VideoTools message box style; every other environment gets
                // PlayerLite.
                ShowModes mode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.AuthorTools ? ShowModes.VideoTools : ShowModes.PlayerLite;
                if (MsgBoxService.ShowMsg(LanguageKeys.Formula_NoInstalledTip, MsgButton.YesNo, LanguageKeys.Formula_DownloadInstalled, mode) == MsgResult.Yes)
                {
                    try
                    {
                        DownLoadView loadView = new DownLoadView();
                        // Any exception from building or showing the popup is logged and reported
                        // in the same style, and Check still returns false.
                        AiPopupWin.Show(Application.Current.MainWindow, loadView, LanguageKeys.GlobalLanguage_Downloading);
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Error, ex.Message);
                        MsgBoxService.ShowMsg(LanguageKeys.GlobalLanguage_DownloadFileException, LanguageKeys.GlobalLanguage_Prompt, mode);
                    }
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// 判断中科注册表信息
        /// </summary>
        /// <returns></returns>
        private static bool CheckReg()
        {
            // The key is opened for writing and closed at once, so only whether it exists matters;
            // a null result counts as not installed.
            RegistryKey rsg = Registry.CurrentUser.OpenSubKey(@"Software\Novoasoft\ScienceWord-OCX", true);
            if (rsg != null)
            {
                rsg.Close();
                isInstall = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查网络状态
        /// </summary>
        /// <returns></returns>
        public static bool CheckNetwork()
        {
            try
            {
                // Any exception thrown during the check is caught below and shown as a server
                // access error instead of being passed to the caller.
                if (!ScienceWordHelper.LocalConnectionStatus())
                {
                    System.Windows.Forms.MessageBox.Show(LanguageKeys.Formula_UnableNetworkTip, LanguageKeys.Formula_CannotAccess, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                    return false;
                }
                string.IsNullOrEmpty(ServerUriService.ScienceWordUrl);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(LanguageKeys.Formula_CannotFormulaServer, LanguageKeys.Formula_CannotAccess, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);

        /// <summary>
        /// 判断网络是否连通
        /// </summary>
        /// <returns></returns>
        public static bool LocalConnectionStatus()
        {
            // The call fills i with connection flags, which are ignored; only its true or false
            // result decides the outcome.
            int i = 0;
            //这个过程检查连接状态，如果网址链接的上返回true,连接不上返回false
            if (InternetGetConnectedState(ref i, 0) == false)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
