using System;
using System.IO;
using System.Xml.Serialization;
using BusinessModel;
using MelroRex.LaunchUtils;

namespace Setup.Service
{
    /// <summary>
    /// The installer's state: the setup configuration (Configure.xml beside Setup.exe, as the
    /// packager writes it) and the install path chosen, DefultSetupPath\ProductName\ModuleName at first.
    /// </summary>
    public static class ContextService
    {
        public static Configure configure = ReadConfigure(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configure.xml"));

        public static string SetupPath = configure == null
            ? null
            : configure.DefultSetupPath + "\\" + configure.ProductName + "\\" + configure.ModuleName;

        public static bool SetupConfigExists()
        {
            return configure != null;
        }

        private static Configure ReadConfigure(string path)
        {
            try
            {
                using (var stream = File.OpenRead(path))
                {
                    return (Configure)new XmlSerializer(typeof(Configure)).Deserialize(stream);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.Message, "读取安装配置出错", path);
                return null;
            }
        }
    }
}
