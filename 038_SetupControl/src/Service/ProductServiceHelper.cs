using System;
using System.IO;
using System.Xml.Serialization;
using BusinessModel;
using MelroRex.LaunchUtils;
using Microsoft.Win32;
using Uninstall.Service;

namespace Setup.Service
{
    /// <summary>
    /// Registers the installed program for its uninstaller: the setup configuration beside
    /// &lt;install path&gt;\&lt;ProgramDirectoryName&gt;\Uninstall\Uninstall.exe, and the program's entry
    /// under the current user's Uninstall key (Programs and Features).
    /// </summary>
    public static class ProductServiceHelper
    {
        public static void RegProductService(Configure configure, string setupPath)
        {
            var programPath = setupPath + "\\" + configure.ProgramDirectoryName;
            var uninstallPath = programPath + "\\Uninstall";
            try
            {
                Directory.CreateDirectory(uninstallPath);
                using (var stream = File.Create(uninstallPath + "\\" + UninstallServer.ConfigureFileName))
                {
                    new XmlSerializer(typeof(Configure)).Serialize(stream, configure);
                }
                using (var key = Registry.CurrentUser.CreateSubKey(UninstallServer.RegistryKeyName(configure)))
                {
                    key.SetValue("DisplayName", configure.ShortcutName ?? "");
                    key.SetValue("DisplayVersion", configure.ProductVersion ?? "");
                    key.SetValue("Publisher", configure.ProductPublisher ?? "");
                    key.SetValue("InstallLocation", setupPath);
                    key.SetValue("DisplayIcon", programPath + "\\" + configure.ExeName);
                    key.SetValue("UninstallString", uninstallPath + "\\Uninstall.exe");
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.Message, "写入注册表出错", setupPath);
            }
        }
    }
}
