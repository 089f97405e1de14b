using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BusinessModel;
using MelroRex.LaunchUtils;
using Microsoft.Win32;
using Uninstall.Control.Msg;

namespace Uninstall.Service
{
    /// <summary>
    /// Removes the installed program. The install leaves its setup configuration (Configure.xml)
    /// beside Uninstall.exe in &lt;install path&gt;\&lt;ProgramDirectoryName&gt;\Uninstall and writes the
    /// program's entry under the current user's Uninstall key (038's ProductServiceHelper).
    /// </summary>
    public static class UninstallServer
    {
        public const string ConfigureFileName = "Configure.xml";
        public const string UninstallKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\";

        /// <summary>The folder of Uninstall.exe.</summary>
        public static string UninstallDirectory = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>The program's registry entry under the current user.</summary>
        public static string RegistryKeyName(Configure configure)
        {
            return UninstallKey + configure.ProductName + configure.ModuleName;
        }

        /// <summary>The setup configuration the install left; null with the reason in errorMsg.</summary>
        public static Configure GetConfigure(out string errorMsg)
        {
            errorMsg = "";
            try
            {
                using (var stream = File.OpenRead(Path.Combine(UninstallDirectory, ConfigureFileName)))
                {
                    return (Configure)new XmlSerializer(typeof(Configure)).Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                errorMsg = ex.Message;
                return null;
            }
        }

        /// <summary>
        /// Deletes the shortcuts, the registry entry and every file of the install path but this
        /// uninstaller's own folder, which can't delete itself while it runs. Each failure is logged as
        /// an error (Log.ErrorCount); progress goes through ReportProgessServer.
        /// </summary>
        public static void StartUninstall()
        {
            string errorMsg;
            var configure = GetConfigure(out errorMsg);
            if (configure == null)
            {
                Log.Write(Log.LogType.Error, errorMsg, "读取安装配置出错");
                return;
            }
            var ownDir = Path.GetFullPath(UninstallDirectory).TrimEnd(Path.DirectorySeparatorChar);
            var programDir = Path.GetDirectoryName(ownDir);
            var setupPath = string.IsNullOrEmpty(configure.ProgramDirectoryName) ? programDir : Path.GetDirectoryName(programDir);

            ReportProgessServer.ReportProgess(0, "删除快捷方式");
            var desktopShortcut = Path.Combine(Shortcut.GetDeskDir(), configure.ShortcutName + ".lnk");
            if (File.Exists(desktopShortcut)) Delete(() => File.Delete(desktopShortcut), desktopShortcut);
            var programs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), configure.ProductName ?? "", configure.ModuleName ?? "");
            if (Directory.Exists(programs)) Delete(() => Directory.Delete(programs, true), programs);

            ReportProgessServer.ReportProgess(0, "删除注册表信息");
            Delete(() => Registry.CurrentUser.DeleteSubKeyTree(RegistryKeyName(configure), false), RegistryKeyName(configure));

            var files = Directory.GetFiles(setupPath, "*", SearchOption.AllDirectories)
                                 .Where(file => !file.StartsWith(ownDir + Path.DirectorySeparatorChar)).ToArray();
            for (var i = 0; i < files.Length; i++)
            {
                var file = files[i];
                Delete(() => File.Delete(file), file);
                ReportProgessServer.ReportProgess((i + 1) * 100.0 / files.Length, "删除文件:" + file);
            }
            foreach (var dir in Directory.GetDirectories(setupPath, "*", SearchOption.AllDirectories).OrderByDescending(d => d.Length))
            {
                if ((ownDir + Path.DirectorySeparatorChar).StartsWith(dir + Path.DirectorySeparatorChar) || dir.StartsWith(ownDir + Path.DirectorySeparatorChar)) continue;
                Delete(() => Directory.Delete(dir), dir);
            }
        }

        private static void Delete(Action delete, string what)
        {
            try
            {
                delete();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.Message, "卸载删除失败", what);
            }
        }
    }
}
