using System;
using System.IO;
using System.Reflection;

namespace MelroRex.LaunchUtils
{
    /// <summary>Windows shortcuts (.lnk), made through the WScript.Shell automation object.</summary>
    public static class Shortcut
    {
        public static string GetDeskDir()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
        }

        /// <summary>A desktop shortcut "name.lnk" to the program.</summary>
        public static void CreateDesktopShortcut(string targetPath, string shortcutName)
        {
            Create(Path.Combine(GetDeskDir(), shortcutName + ".lnk"), targetPath);
        }

        /// <summary>A start-menu shortcut under Programs\product\module\name.lnk.</summary>
        public static void CreateProgramsShortcut(string targetPath, string shortcutName, string productName, string moduleName)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Programs), productName ?? string.Empty, moduleName ?? string.Empty);
            Directory.CreateDirectory(folder);
            Create(Path.Combine(folder, shortcutName + ".lnk"), targetPath);
        }

        private static void Create(string linkPath, string targetPath)
        {
            try
            {
                var shellType = Type.GetTypeFromProgID("WScript.Shell");
                if (shellType == null)
                {
                    throw new PlatformNotSupportedException("WScript.Shell is not available");
                }
                var shell = Activator.CreateInstance(shellType);
                var link = shellType.InvokeMember("CreateShortcut", BindingFlags.InvokeMethod, null, shell, new object[] { linkPath });
                var linkType = link.GetType();
                linkType.InvokeMember("TargetPath", BindingFlags.SetProperty, null, link, new object[] { targetPath });
                linkType.InvokeMember("WorkingDirectory", BindingFlags.SetProperty, null, link, new object[] { Path.GetDirectoryName(targetPath) });
                linkType.InvokeMember("IconLocation", BindingFlags.SetProperty, null, link, new object[] { targetPath + ",0" });
                linkType.InvokeMember("Save", BindingFlags.InvokeMethod, null, link, null);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "Shortcut", linkPath);
            }
        }
    }
}
