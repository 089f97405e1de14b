/*
 * Runs two startup checks that report failure through a bool and a message. CheckProcess looks for
 * running programs from the configured conflict list and asks the user to close them: OK kills
 * them and Cancel shuts the application down. CheckDisk fails when the drive holding the current
 * directory has too little free space.
 */
#region

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.Language;
using MelroRex.LaunchUtils;

#endregion

namespace RalmeNix.BusinessCommon.CommonService
{
    internal class OSService
    {
        public static bool CheckProcess(out string ErrorMessage)
        {
            try
            {
                // The list holds '|'-separated entries of display name, comma, process name;
                // entries without a comma are skipped.
                var processes = SystemConstValue.UnSupportProcess.Split('|');
                foreach (var strProce in processes)
                {
                    if (strProce.Split(',').Length > 1)
                    {
                        var strProcessName = strProce.Split(',')[1];

                        var procs = Process.GetProcessesByName(strProcessName);
                        if (procs.Any())
                        {

                            // The entry is copied for the dialog lambda, which names the program
                            // using the part before the comma.
                            var procee = strProce;
                            DispatcherUtils.Invoke(() =>
                            {
                                if (MessageBox.Show("检查到您正在使用" + procee.Split(',')[0] + "编辑文档。\n为避免程序间的冲突，建议保存并关闭您之前的工作。\n\n强制关闭打开的" +
                                                    procee.Split(',')[0] + "程序，请选择 “确定” ；\n稍后再进入本程序，请选择 “取消” 。", "",
                                        MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                                {
                                    foreach (var proc in procs)
                                    {
                                        proc.Kill();
                                    }
                                    return;
                                }
                                // Cancel shuts the application down, but the method does not
                                // return false for this choice.
                                Application.Current.Shutdown(0);
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, e, "检查兼容性失败", "CheckProcess()");
                ErrorMessage = LanguageFactory.LanguageKeys.BusinessLaunchCommon_CheckProcessFailed;
                return false;
            }
            ErrorMessage = string.Empty;
            return true;
        }

        public static bool CheckDisk(out string ErrorMessage)
        {
            ErrorMessage = string.Empty;
            var dir = new DirectoryInfo(Environment.CurrentDirectory);
            DirectoryInfo root = dir.Root;

            var drives = DriveInfo.GetDrives().Where(n => string.Equals(n.Name, root.Name, StringComparison.OrdinalIgnoreCase)).ToList();

            // 2,097,152,000 bytes is 2000 MiB. If no drive name matches the root, the check
            // passes.
            if (drives.Any() && drives.First().TotalFreeSpace < 2097152000)
            {
                ErrorMessage = LanguageFactory.LanguageKeys.BusinessLaunchCommon_CheckProcessFailed;
                Log.Write(Log.LogType.Error, ErrorMessage + "    ", "", "ApplicationHelper.CheckUser");
                return false;
            }
            return true;
        }
    }
}
