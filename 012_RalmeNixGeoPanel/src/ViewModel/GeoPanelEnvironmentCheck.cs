/*
 * Decides whether the geometry drawing program can be launched, and locates its executable.
 * CheckEnvironment fails at once if a matching process is already running. Otherwise CheckReg
 * probes four uninstall keys under HKEY_LOCAL_MACHINE and stores the first executable path it
 * finds in the static GeoExePath. If no key matches, the passed resource is closed and the user is
 * offered a download popup. OpenGeo in the view model calls CheckEnvironment(ResourceInfo) before
 * it starts a process, because that process is started from GeoExePath, which only a successful
 * CheckReg sets.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GeoPanel.Language;
using RalmeNix.GeoPanel.Service;
using RalmeNix.GeoPanel.View;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows;

namespace RalmeNix.GeoPanel.ViewModel
{
    //检查几何画板环境（是否安装，版本，下载）
    [ResourceContract(TypeHot = HotType.TeacherSoftware, UsageEnvironment = ResourceEnvironment._ONLINE_CLASS)]
    [ResourceContract(TypeHot = HotType.TeacherSoftware, UsageEnvironment = ResourceEnvironment._ONLINE_CLASS, ShowType= ResourceShowType._ONLY_BROWSE)]
    public class GeoPanelEnvironmentCheck: IEnvironmentCheck
    {
        // 下载路径
        public static readonly string _downFile = SystemConstValue.DATA_PATH + "SetupGEO.exe";

        // 几何画板资源信息
        private ResourceInfo _resourceInfo;

        // 几何画板EXE路径
        public static string GeoExePath;

        /// <summary>
        /// 检测几何画板资源环境
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <returns></returns>
        public bool CheckEnvironment(ResourceInfo resourceInfo)
        {
            // The resource is kept so the not-installed branch can close it before prompting. The
            // parameterless overload keeps whatever was stored last, which may be null.
            _resourceInfo = resourceInfo;
            return CheckEnvironment();
        }

        /// <summary>
        /// 检测几何画板环境（是否安装，版本，下载）
        /// </summary>
        /// <returns></returns>
        public bool CheckEnvironment()
        {
            //如果已经打开几何画板，则返回false
            if (IsOpenGeo())
            {
                // A running instance counts as failure. OpenGeo turns this into its "already
                // exist" message instead of starting a second copy.
                return false;
            }

            // ret stays false on the not-installed path even when the user accepts the download,
            // so the caller does not launch anything in that same call.
            bool ret = false;
            if (!CheckReg(false))
            {
                if (_resourceInfo != null)
                {
                    _resourceInfo.Close();
                }

                MsgResult result;
                // Standalone courseware shows the prompt with the default mode. Every other
                // environment passes ShowModes.Normal.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment._COURSE_WARE_STAND_ALONE)
                {
                    result = MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.GeoPanel_DownloadInstallation, MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                }

                //如果是集体备案，不用担心弹出遮罩影响业务办理
                else
                {
                    result = MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.GeoPanel_DownloadInstallation, MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Normal);
                }

                if (result == MsgResult.OK)
                {
                    // OpenFlower and CloseFlower bracket the download popup. The finally block
                    // runs CloseFlower even when the popup throws.
                    OpenFlower();
                    try
                    {
                        DownLoadView downLoadView = new DownLoadView();
                        AiPopupWin.Show(Application.Current.MainWindow, downLoadView, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Downloading, ModelStatus.Flight, true, true, true, false, false, true, true);
                    }
                    catch (Exception e)
                    {
                        // A popup failure is logged and shown as a warning, and the method still
                        // returns false.
                        Log.Write(Log.LogType.Error, e.Message);
                        ShowMessageBox(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_DownloadFileException);
                    }
                    finally
                    {
                        CloseFlower();
                    }

                }
            }
            else
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// 是否打开几何画板
        /// </summary>
        /// <returns></returns>
        public bool IsOpenGeo()
        {
            // This is a substring, case-sensitive match on process names. Any process whose name
            // merely contains "GSP5" blocks the launch.
            return (Process.GetProcesses().Any(item => item.ProcessName.Contains("GSP5")));
        }

        /// <summary>
        /// 是否是64位
        /// </summary>
        private bool OSbit
        {
            get
            {
                try
                {
                    // If detection throws, the error is logged and false is returned, which
                    // selects the 32-bit registry paths.
                    return WindowsVersion.IsPlatformX64();
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, e.Message, "检查系统是否64位错误!");
                }
                return false;
            }
        }

        /// <summary>
        ///检查注册表信息
        /// </summary>
        /// <param name="teaching"> 是否教学演示</param>
        /// <returns></returns>
        public bool CheckReg(bool teaching)
        {
            RegistryKey regist = Registry.LocalMachine;
            String RegPath;//教学演示路径
            String OtherRegPath;//几何画板搜索路径
            string OldRegPath;
            String NewRegPath;
            //判断操作系统是不是64位系统
            if (OSbit)
            {
                // On a 64-bit OS the Wow6432Node branch is searched, because registry redirection
                // places 32-bit installers' uninstall keys there.
                RegPath = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Sketchpad";
                OtherRegPath = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{DBAFF495-A33C-4B9C-81AA-6AAF3F60AE1F}_is1";
                //新 标识注册表路径
                NewRegPath = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{B3723E81-4957-4C82-BB5B-69FE90494997}_is1";
                OldRegPath = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{B3723E81-4957-4C82-BB5B-69FE90494997}";
            }
            else
            {
                RegPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\Sketchpad";
                OtherRegPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{DBAFF495-A33C-4B9C-81AA-6AAF3F60AE1F}_is1";
                //新 标识注册表路径
                NewRegPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{B3723E81-4957-4C82-BB5B-69FE90494997}_is1";
                OldRegPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{B3723E81-4957-4C82-BB5B-69FE90494997}";
            }
            RegistryKey key;
            try
            {
                // The keys are probed in a fixed order: OldRegPath, NewRegPath, OtherRegPath, then
                // RegPath. The first key that qualifies sets GeoExePath and returns true, so this
                // order decides which executable wins when several installs exist.
                key = regist.OpenSubKey(OldRegPath);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.Message, "几何画板读取注册表");
                key = null;
            }
            //最新版本：4.52 exe路径：GSP5chs.exe 
            if (key != null && (key.GetValue("InstallLocation") != null))
            {
                // No separator is inserted here. An InstallLocation of "C:\Apps\" gives
                // "C:\Apps\Sketchpad5\GSP5chs.exe".
                GeoExePath = key.GetValue("InstallLocation") + "Sketchpad5\\GSP5chs.exe";
                key.Close();
                return true;
            }
            try
            {
                key = regist.OpenSubKey(NewRegPath);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.Message, "几何画板读取注册表");
                key = null;
            }
            if (key != null && (key.GetValue("InstallLocation") != null))
            {
                // This key's InstallLocation gets a backslash prepended to the file name.
                // "C:\Apps" gives "C:\Apps\GSP5chs.exe".
                GeoExePath = key.GetValue("InstallLocation") + "\\GSP5chs.exe";
                key.Close();
                return true;
            }
            try
            {
                key = regist.OpenSubKey(OtherRegPath);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.Message, "几何画板读取注册表");
                key = null;
            }
            if (key != null && (key.GetValue("InstallLocation") != null))
            {
                // This key resolves to a different executable name than the two keys above.
                GeoExePath = key.GetValue("InstallLocation") + "\\gsp5.exe";
                key.Close();
                return true;
            }

            try
            {
                key = regist.OpenSubKey(RegPath);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.Message, "几何画板读取注册表");
                key = null;
            }
            // The last key qualifies by existing alone. Its DisplayIcon value is used as the
            // executable path as-is, and InstallLocation is not checked.
            if (key != null)
            {
                GeoExePath = key.GetValue("DisplayIcon").ToString();
                key.Close();
                return true;
            }
            // False makes CheckEnvironment close the resource and offer the download.
            return false;

        }

        #region private methods

        internal void ShowMessageBox(string message)
        {
            // A null or empty message is silently ignored.
            if (!string.IsNullOrEmpty(message))
            {
                MsgBoxService.ShowMsg(message, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
            }
        }

        private void OpenFlower()
        {

        }

        private void CloseFlower()
        {
        }


        #endregion
    }
}
