/*
 * Manages the list of server settings kept in an XML file under the Config folder.
 * GetPortalSettingInfos reads that list and folds in the legacy INI settings, which GetIniConfig
 * deletes after reading them; the merged list is then saved through SavePortSettingInfos.
 * GetDefaultConfigPort builds a base URL from the entry flagged IsLastConfig.
 * SaveLocalServerConfig clears the flag on every entry and sets it on the given server, adding
 * that server if needed, and also writes the URL into an older INI file. GetAddressAndPortByPortal
 * splits a URL back into host and port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using AddinService.Model.BusinessModel;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessFramework.RemoteHelps;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class LocalServiceConfigService
    {
        /// <summary>
        /// Current store of server settings, with one PortInfo element per server.
        /// </summary>
        private static readonly string _configFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\Config\\appTWPortalConfig.xml";
        /// <summary>
        /// Legacy INI settings file, deleted by GetIniConfig after a successful read.
        /// </summary>
        private static readonly string _iniconfigFilePath = AppDomain.CurrentDomain.BaseDirectory + "\\Config\\appTWConfig.ini";

        /// <summary>
        /// Appends a child element with the given text; SavePortSettingInfos writes every field
        /// through it.
        /// </summary>
        private static void CreateNode(XmlDocument xmlDoc, XmlNode parentNode, string name, string value)
        {
            XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, name, null);
            node.InnerText = value;
            parentNode.AppendChild(node);
        }

        /// <summary>
        /// 根据本地化配置文件再次覆盖的情况下，获取默认的配置地址（取isLastConfig设置为true的项，没有默认为第一项）
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultConfigPort()
        {
            // This call may also migrate and delete the legacy INI file as a side effect.
            var portalSetitingInfos = GetPortalSettingInfos();
            if (portalSetitingInfos == null)
                return string.Empty;
            // Only the first entry flagged IsLastConfig is used; with no flagged entry the result
            // is empty.
            var portalSetitingInfo = portalSetitingInfos.FirstOrDefault(p => p.IsLastConfig);
            if (portalSetitingInfo != null)
            {
                if (string.IsNullOrEmpty(portalSetitingInfo.Portal))
                    return string.Empty;
                string portUrlChild = "http://" + portalSetitingInfo.Portal + ":" + portalSetitingInfo.Port +
                                      portalSetitingInfo.Address;
                // A trailing slash is added only when missing, so an address of "/api" and an
                // address of "/api/" both end in "/api/".
                portUrlChild = portUrlChild.EndsWith("/") ? portUrlChild : portUrlChild + "/";
                return portUrlChild;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取老的Ini格式的配置
        /// </summary>
        /// <returns></returns>
        public static PortalSetitingInfo GetIniConfig()
        {
            if (!File.Exists(_iniconfigFilePath))
                return null;
            PortalSetitingInfo portalSetitingInfo = new PortalSetitingInfo();
            var appTitle = ModuleHelper.CurrentModule.Title;
            // If the current module's section has no value for the IP key, every read below falls
            // back to the section named 教学中心.
            if (string.IsNullOrEmpty(IniUtils.Read(_iniconfigFilePath, ModuleHelper.CurrentModule.Title,ModuleHelper.CurrentModule.AppIp)))
            {
                appTitle = "教学中心";
            }
            portalSetitingInfo.ModuleName = "TeachingCenter";
            portalSetitingInfo.Portal = IniUtils.Read(_iniconfigFilePath,appTitle, ModuleHelper.CurrentModule.AppIp);
            portalSetitingInfo.Port = IniUtils.Read(_iniconfigFilePath, appTitle, ModuleHelper.CurrentModule.AppPort);
            portalSetitingInfo.Address = IniUtils.Read(_iniconfigFilePath,appTitle, ModuleHelper.CurrentModule.AppAddress);
            // The migrated entry is always marked as the last one used.
            portalSetitingInfo.IsLastConfig = true;
            // Without both host and port the result is null, and the INI file is left in place.
            if (string.IsNullOrEmpty(portalSetitingInfo.Portal) || string.IsNullOrEmpty(portalSetitingInfo.Port))
                return null;
            // The INI file is removed once it has been read, so the migration succeeds only on the
            // first call that finds host and port.
            File.Delete(_iniconfigFilePath);
            return portalSetitingInfo;
        }


        /// <summary>
        /// 获取站点配置
        /// </summary>
        /// <returns>配置信息</returns>
        public static List<PortalSetitingInfo> GetPortalSettingInfos()
        {
            var portalConfigs = new List<PortalSetitingInfo>();
            // Read before the XML so the legacy entry is ready for the merge below.
            var oldConfig = GetIniConfig();
            if (File.Exists(_configFilePath))
            {
                foreach (XElement xelem in XElement.Load(_configFilePath).Elements())
                {
                    try
                    {
                        var portalConfig = new PortalSetitingInfo();
                        var moduleName = xelem.Element("ModuleName");
                        // Missing child elements become empty strings instead of causing a
                        // failure.
                        portalConfig.ModuleName = moduleName == null ? string.Empty : moduleName.Value;
                        var portal = xelem.Element("Portal");
                        portalConfig.Portal = portal == null ? string.Empty : portal.Value;
                        var port = xelem.Element("Port");

                        portalConfig.Port = port == null ? string.Empty : port.Value;
                        var address = xelem.Element("Address");
                        portalConfig.Address = address == null ? string.Empty : address.Value;
                        var isLastConfig = xelem.Element("IsLastConfig");
                        // Only the exact text "1" counts as true, which matches what
                        // SavePortSettingInfos writes.
                        if (isLastConfig == null)
                            portalConfig.IsLastConfig = false;
                        else
                            portalConfig.IsLastConfig = isLastConfig.Value == "1";
                        portalConfigs.Add(portalConfig);
                    }

                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Error, ex,
                            "载入历史服务器配置失败,用户信息为" + xelem
                            , "GetPortalSettingInfos");
                        // One failing element makes the whole method return null instead of a
                        // partial list; GetDefaultConfigPort checks for this.
                        return null;
                    }
                }
            }
            //旧的文件不放入历史  如果之前没有设置过的站点配置信息 则会添加到配置文件中.
            if (oldConfig != null&& !portalConfigs.Any(p => p.Portal == oldConfig.Portal && p.Port == oldConfig.Port))
            {
                // A legacy entry whose host and port already appear is not added. Otherwise it
                // goes to the head of the list as the only flagged entry.
                foreach (var portalSetitingInfo in portalConfigs)
                {
                    portalSetitingInfo.IsLastConfig = false;
                }
                portalConfigs.Insert(0, oldConfig);
                // The merged list is written back, so the XML now holds the legacy entry.
                SavePortSettingInfos(portalConfigs);
            }
            return portalConfigs;
        }

        /// <summary>
        /// 保存站点配置
        /// </summary>
        /// <param name="setitingInfos"></param>
        public static void SavePortSettingInfos(List<PortalSetitingInfo> setitingInfos)
        {
            // A null list writes nothing and keeps the existing file.
            if (setitingInfos == null)
            {
                return;
            }

            // The file is rebuilt from scratch rather than edited.
            if (File.Exists(_configFilePath))
            {
                File.Delete(_configFilePath);
            }
            try
            {
                var xmlDoc = new XmlDocument();
                XmlNode xmlNode = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "");
                xmlDoc.AppendChild(xmlNode);
                var xmlElem = xmlDoc.CreateElement("PortInfos");
                xmlDoc.AppendChild(xmlElem);
                foreach (var figure in  setitingInfos)
                {
                    XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, "PortInfo", null);
                    CreateNode(xmlDoc, node, "ModuleName", figure.ModuleName);
                    CreateNode(xmlDoc, node, "Portal", figure.Portal);
                    CreateNode(xmlDoc, node, "Port", figure.Port);
                    CreateNode(xmlDoc, node, "Address", figure.Address);
                    // Stored as "1" or "0", the forms the reader interprets.
                    CreateNode(xmlDoc, node, "IsLastConfig", figure.IsLastConfig ? "1" : "0");
                    xmlElem.AppendChild(node);
                }
                xmlDoc.Save(_configFilePath);
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown.
                Log.Write(Log.LogType.Error, e, "保存服务器配置出错");
            }
        }

        /// <summary>
        /// 保存本地服务器配置（同时要兼容老版本的文件）
        /// </summary>
        public static void SaveLocalServerConfig(string ip, string port)
        {
            // An empty IP changes neither file.
            if (string.IsNullOrEmpty(ip))
            {
                return;
            }
            //兼容老版的文件
            string fileConfigFilePath =
                AppDomain.CurrentDomain.BaseDirectory.Trim('\\')
                    .Remove(AppDomain.CurrentDomain.BaseDirectory.Trim('\\')
                        .LastIndexOf("\\", StringComparison.Ordinal)) + "\\update\\FileConfig.ini";
            IniUtils.Write(fileConfigFilePath, "FileConfig", "AppConfig",
                "http://" + ip + ":" + port + "/portal/ClientApi/");
            //写新的配置文件
            var insertSet = new PortalSetitingInfo
            {
                ModuleName = "TeachingCenter",
                Portal = ip,
                Port = port,
                Address = "/portal/ClientApi/",
                IsLastConfig = true
            };
            // Reading the list also runs the legacy INI migration before the new entry is applied.
            var portalSetitingInfos = GetPortalSettingInfos();
            // Every flag is cleared first, so only the chosen server ends up flagged.
            foreach (var portalSetitingInfo in portalSetitingInfos)
            {
                portalSetitingInfo.IsLastConfig = false;
            }
            // Matching uses host and port only; a matched entry keeps its stored module name and
            // address.
            var matchingSetting = portalSetitingInfos.FirstOrDefault(s=>s.Portal==insertSet.Portal&&s.Port==insertSet.Port);
            if (matchingSetting != null)
            {
                matchingSetting.IsLastConfig = true;
            }
            else
            {

                // A new server goes to the head of the list.
                portalSetitingInfos.Insert(0, insertSet);
            }
            SavePortSettingInfos(portalSetitingInfos);
        }

        public static bool GetAddressAndPortByPortal(string portalUrl, out string address, out string port)
        {
            address = string.Empty;
            port = string.Empty;
            // Segments shorter than six characters are dropped, so the five-character "http:"
            // segment and the empty segment after "//" never match. Each kept segment is split on
            // ':', and any segment with more than one colon is passed over.
            var splitStr = portalUrl.Split('/').Where(str => str.Length >= 6).Select(str => str.Split(':'));
            foreach (var strings in splitStr)
            {
                // The first kept segment wins: a host part "server01:8080" gives address
                // "server01" and port "8080".
                if (strings.Length == 2)
                {
                    address = strings[0];
                    port = strings[1];
                    return true;
                }
                // No colon: the segment is taken as the address, and port stays empty.
                if (strings.Length == 1)
                {
                    address = strings[0];
                    return true;
                }
            }
            // No usable segment was found; both outputs stay empty.
            return false;
        }
    }
}
