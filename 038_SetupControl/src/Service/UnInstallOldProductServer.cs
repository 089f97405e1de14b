using MelroRex.LaunchUtils;
using Microsoft.Win32;
using Uninstall.Service;

namespace Setup.Service
{
    /// <summary>
    /// Removes an earlier install of the same product (ProductName and ModuleName), found through the
    /// registry entry its setup wrote.
    /// </summary>
    public static class UnInstallOldProductServer
    {
        /// <summary>
        /// True when an earlier install was found and removed; a folder that can't be deleted is
        /// logged as an error.
        /// </summary>
        public static bool DeleteOldProduct()
        {
            var keyName = UninstallServer.RegistryKeyName(ContextService.configure);
            string oldPath;
            using (var key = Registry.CurrentUser.OpenSubKey(keyName))
            {
                if (key == null) return false;
                oldPath = key.GetValue("InstallLocation") as string;
            }
            if (!string.IsNullOrEmpty(oldPath) && !FileUtils.DeleteDir(oldPath))
            {
                Log.Write(Log.LogType.Error, oldPath, "删除旧版安装目录失败");
                return false;
            }
            Registry.CurrentUser.DeleteSubKeyTree(keyName, false);
            return true;
        }
    }
}
