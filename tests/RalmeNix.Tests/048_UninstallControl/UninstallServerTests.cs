using System;
using System.IO;
using System.Linq;
using BusinessModel;
using Microsoft.Win32;
using Setup.Service;
using Uninstall.Service;
using Xunit;

namespace RalmeNix.Tests.UninstallControl
{
    /// <summary>The install's registration (038) read back and removed by the uninstall (048), in a temporary install path.</summary>
    public class UninstallServerTests : IDisposable
    {
        private readonly TempFolder _temp = new TempFolder();

        public void Dispose() => _temp.Dispose();

        [Fact]
        public void UninstallRemovesWhatTheInstallRegisteredButItsOwnFolder()
        {
            var configure = new Configure
            {
                ProductName = "RalmeNixTest", ModuleName = Guid.NewGuid().ToString("N"), ProgramDirectoryName = "Program",
                ExeName = "RalmeNix.exe", ShortcutName = "RalmeNix test"
            };
            var setupPath = Path.Combine(_temp.Path, "RalmeNix", "Teacher");
            _temp.Write("RalmeNix/Teacher/Program/RalmeNix.exe", "program");
            _temp.Write("RalmeNix/Teacher/Program/Addin/Paper/Paper.dll", "add-in");
            _temp.Write("RalmeNix/Teacher/log/setup.log", "log");
            var uninstaller = _temp.Write("RalmeNix/Teacher/Program/Uninstall/Uninstall.exe", "uninstaller");

            ProductServiceHelper.RegProductService(configure, setupPath);
            var keyName = UninstallServer.RegistryKeyName(configure);
            using (var key = Registry.CurrentUser.OpenSubKey(keyName))
                Assert.Equal(setupPath + "\\Program\\Uninstall\\Uninstall.exe", key.GetValue("UninstallString"));

            UninstallServer.UninstallDirectory = Path.GetDirectoryName(uninstaller);
            string error;
            Assert.Equal("RalmeNix test", UninstallServer.GetConfigure(out error).ShortcutName);
            UninstallServer.StartUninstall();

            Assert.Equal(new[] { "Program" }, Directory.GetFileSystemEntries(setupPath).Select(Path.GetFileName));
            Assert.Equal(new[] { "Uninstall" }, Directory.GetFileSystemEntries(Path.Combine(setupPath, "Program")).Select(Path.GetFileName));
            Assert.True(File.Exists(uninstaller));
            Assert.Null(Registry.CurrentUser.OpenSubKey(keyName));
        }
    }
}
