/*
 * Manages per-user screen-cast quality profiles kept as XML files on disk, and publishes the
 * chosen profile to one shared configuration path. UserConfig.xml maps each user id to a setting
 * type (Default, HighDefinition or Custom), and GetScreenCastType adds any missing user as
 * Default. Each user also has a folder holding Default.xml, HighDefinition.xml and Custom.xml.
 * Each of these files starts as a copy of the ScreenDefaultSetting.xml template, and WriteConfig
 * later fills in its resolution, framRate, quality and bitRate elements. SaveSetting and
 * StartTeaching pick the profile for the type, replace its resolution with P1 when the primary
 * screen is shorter, and copy the profile over the shared userConfig.xml. One instance is shared
 * through GetInstance.
 */
using System;
using System.IO;
using System.Xml;
using AddinService.Enum.ScreenCast;
using AddinService.Interface.BusinessCommon;
using AddinService.Model.ScreenCast;
using RalmeNix.BusinessCommon.ConstValue;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.JsonModel.Enum;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;


namespace RalmeNix.BusinessCommon.CommonService
{
    class ScreenCastService : IScreenCastService
    {
        /// <summary>
        /// Root for UserConfig.xml and for one subfolder per user id, which holds that user's
        /// Default.xml, HighDefinition.xml and Custom.xml profiles.
        /// </summary>
        private static readonly string ScreenCastConfigDir = SystemConstValue.DATA_PATH + "\\ScreenCast";
        /// <summary>
        /// Lists every user's chosen setting type; WriteUserConfigFile replaces the whole file
        /// whenever it is written.
        /// </summary>
        private static readonly  string UserConfigFilePath = ScreenCastConfigDir + "\\UserConfig.xml";
        private static readonly string DefaultConfigPath = SystemConstValue.CURRENT_PATH + "\\Config\\ScreenDefaultSetting.xml"; //默认广播配置文件目录init
        /// <summary>
        /// SaveSetting and StartTeaching both copy their chosen profile over this single path, so
        /// the most recent call decides its content.
        /// </summary>
        private static readonly string SCreenCastConfigFilePath = SystemConstValue.CURRENT_PATH + "\\Commom\\ScreenRoute\\userConfig.xml"; //屏幕广播的配置文件的路径
        private static ScreenCastService _instance;
        //默认配置文件名
        private const string DefaultConfigFileName = "Default.xml";
        //高清配置文件名
        private const string HighDefinitionConfigFileName = "HighDefinition.xml";
        //自定义配置文件名
        private const string CustomConfigFileName="Custom.xml";
        /// <summary>
        /// Created lazily on the first call; the private constructor leaves this as the only way to
        /// obtain an instance.
        /// </summary>
        internal static ScreenCastService GetInstance()
        {
            return _instance ?? (_instance = new ScreenCastService());
        }

        private ScreenCastService()
        {
        }

        public string mutiliCastIp { get; set; }

        //从UserConfig.xml获取配置
        private List<ScreenCastUserConfigModel> ReadUserConfigFile(string filePath)
        {
            // Any failure (missing file, malformed XML, wrong root type) is logged and leaves this
            // empty list as the result, so callers see no entries rather than an exception.
            var positions = new List<ScreenCastUserConfigModel>();
            try
            {
                using (XmlReader reader = XmlReader.Create(filePath))
                {
                    // The serializer is built from List<ScreenCastUserConfigModel>, the same type
                    // WriteUserConfigFile writes, so the two round-trip.
                    var sr = new XmlSerializer(positions.GetType());
                     positions = (List<ScreenCastUserConfigModel>) sr.Deserialize(reader);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Normal, ex.StackTrace);
            }
            return positions;
        }

        //写入UserConfig.xml
        private void WriteUserConfigFile(string filePath, List<ScreenCastUserConfigModel> list)
        {
            // Serializes the whole list to text, then loads it into an XmlDocument and saves it,
            // overwriting filePath entirely; exceptions are not caught here.
            var xmlDoc = new XmlDocument();
            using (var textWriter = new StringWriter())
            {
                var sr = new XmlSerializer(list.GetType());
                sr.Serialize(textWriter,list);
                Console.Write(textWriter.ToString());
                xmlDoc.LoadXml(textWriter.ToString());
                xmlDoc.Save(filePath);
            }
        }

        //保存或修改本地屏幕广播设置类型  登录时的时候或修改设置的时候存储文件
        public bool SaveScreenCastSettingType(string userId, ScreenCastSettingType castSettingType)
        {
            // An empty user id counts as success with nothing stored.
            if (string.IsNullOrEmpty(userId))
            {
                return true;
            }
            try
            {
                var list = new List<ScreenCastUserConfigModel>();
                // Upsert by UserId: the first matching entry gets the new type, otherwise a new
                // entry is appended; either way the full list is written back.
                if (File.Exists(UserConfigFilePath))
                {
                    // If the file cannot be parsed, this list is empty and the rewritten file
                    // holds only this user's entry.
                    list = ReadUserConfigFile(UserConfigFilePath);
                    var model = list.Find(o => o.UserId == userId);
                    if (model == null)
                    {
                        list.Add(new ScreenCastUserConfigModel {UserId = userId, ScreenCastSettingType = castSettingType});
                        WriteUserConfigFile(UserConfigFilePath, list);
                        return true;
                    }
                    model.ScreenCastSettingType = castSettingType;
                    WriteUserConfigFile(UserConfigFilePath, list);
                    return true;
                }
                // No file yet, so it is created with just this user; if the folder does not exist,
                // the write throws and false is returned.
                list.Add(new ScreenCastUserConfigModel { UserId = userId, ScreenCastSettingType = castSettingType });
                WriteUserConfigFile(UserConfigFilePath, list);
                return true;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Normal, ex.StackTrace);
                return false;
            }
        }

        //获取当前设置类型
        private ScreenCastSettingType GetScreenCastType(string userId)
        {
            // Without a user id nothing is read or written and Default is reported.
            if (string.IsNullOrEmpty(userId))
            {
                return ScreenCastSettingType.Default;
            }

            // The folder is created first so that the SaveScreenCastSettingType calls below can
            // write the file.
            if (!Directory.Exists(ScreenCastConfigDir))
            {
                Directory.CreateDirectory(ScreenCastConfigDir);
            }

            // First use on this machine records the user as Default.
            if (!File.Exists(UserConfigFilePath))
            {
                SaveScreenCastSettingType(userId, ScreenCastSettingType.Default);
                return ScreenCastSettingType.Default;
            }

            var list = ReadUserConfigFile(UserConfigFilePath);
            if (list != null&&list.Any())
            {
                // Duplicate ids resolve to the first entry, which matches Find in
                // SaveScreenCastSettingType.
                var user=list.FirstOrDefault(u => u.UserId == userId);
                if (user != null)
                {
                    return user.ScreenCastSettingType;
                }
                // An unknown user is persisted as Default so that later reads find an entry.
                list.Add(new ScreenCastUserConfigModel{UserId=userId,ScreenCastSettingType = ScreenCastSettingType.Default});
                WriteUserConfigFile(UserConfigFilePath, list);
                return ScreenCastSettingType.Default;
            }
            // An empty list also covers a file that failed to parse; saving here rewrites it with
            // only this user.
            SaveScreenCastSettingType(userId, ScreenCastSettingType.Default);
            return ScreenCastSettingType.Default;
        }

        //本地获取高清配置信息
        private ScreenCastSettingInfo GetHighDefinitionSettingInfo()
        {
            // Reads four integers separated by ';' in the order
            // resolution;frameRate;quality;bitrate, e.g. "720;15;60;2000" gives Resolustion 720,
            // FrameRate 15, Quality 60 and Bitrate 2000. A fetch failure, an empty value or any
            // non-numeric part yields null.
            string hightDefinitionStr = null;
            try
            {
                hightDefinitionStr = AppConfigBiz.GetAppConfigValue(ConfigKeyEnum.PcScreencastHighConfig, false);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Normal, ex, "高清配置获取失败");
            }
            if (string.IsNullOrEmpty(hightDefinitionStr))
            {
                Log.Write(Log.LogType.Normal , "高清配置获取失败");
                return null;
            }
            // Exactly four parts are required, so a trailing ';' produces a fifth empty part and
            // the value is rejected.
            var strs = hightDefinitionStr.Split(new[] { ';' });
            if (strs.Length !=4)
            {
                Log.Write(Log.LogType.Normal , "高清配置格式有误");
                return null;
            }
            int resolustion;
            if (!int.TryParse(strs[0], out resolustion))
            {
                Log.Write(Log.LogType.Normal , "高清配置格式有误");
                return null;
            }
            int frameRate;
            if (!int.TryParse(strs[1], out frameRate))
            {
                Log.Write(Log.LogType.Normal , "高清配置格式有误");
                return null;
            }
            int quality;
            if (!int.TryParse(strs[2], out quality))
            {
                Log.Write(Log.LogType.Normal , "高清配置格式有误");
                return null;
            }

            int biteRate;
            if (!int.TryParse(strs[3], out biteRate))
            {
                Log.Write(Log.LogType.Normal , "高清配置格式有误");
                return null;
            }

            return new ScreenCastSettingInfo{Resolustion =resolustion,Bitrate =biteRate ,Quality = quality ,FrameRate = frameRate};
        }
      
        //写入配置文件
        private void WriteConfig(ScreenCastSettingInfo screenCastSettingInfo, string filePath)
        {
            // A null setting or an empty path is logged and nothing is written.
            if (string.IsNullOrEmpty(filePath) || screenCastSettingInfo == null)
            {
                Log.Write(Log.LogType.Normal , "屏幕广播配置文件写入有误");
                return;
            }
            // The target is rebuilt from the template on every call; only the four elements below
            // are then overwritten, and all other elements keep the template's values.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
            FileUtils.Copy(DefaultConfigPath, filePath,true);
            try
            {
                var xmlDoc = new XmlDocument();
                // With no resolver, loading does not fetch external DTDs or entities.
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(filePath);
                // Only direct children of a top element named "root" are matched, by exact name;
                // the spelling "framRate" must match both the template and ReadConfig.
                var rootNode = xmlDoc.SelectSingleNode("root");
                if (rootNode != null)
                {
                    foreach (XmlNode xn in rootNode.ChildNodes)
                    {
                        if (xn.Name == "resolution")
                        {
                            xn.InnerText = screenCastSettingInfo.Resolustion.ToString();
                        }
                        else if (xn.Name == "framRate")
                        {
                            xn.InnerText = screenCastSettingInfo.FrameRate.ToString();
                        }
                        else if (xn.Name == "quality")
                        {
                            xn.InnerText = screenCastSettingInfo.Quality.ToString();
                        }
                        else if (xn.Name == "bitRate")
                        {
                            xn.InnerText = screenCastSettingInfo.Bitrate.ToString();
                        }
                    }
                }
                xmlDoc.Save(filePath);
            }
            catch (Exception ex)
            {
                // A failure after the copy leaves the target holding the template's values.
                Log.Write(Log.LogType.Normal, ex, "保存屏幕广播配置出错");
            }
        }

        //从配置文件读取设置然后生成ScreenCastSettingInfo
        private ScreenCastSettingInfo ReadConfig(string filePath)
        {
            // An empty path falls back to reading the template itself.
            if (string.IsNullOrEmpty(filePath))
            {
                Log.Write(Log.LogType.Normal , "屏幕广播配置文件读取有误");
                return ReadConfig(DefaultConfigPath);
            }
            // A missing profile is created from the template before it is read.
            if (!File.Exists(filePath))
            {
                FileUtils.Copy(DefaultConfigPath, filePath,true);
            }
            
            var screenCastSettingInfo=new ScreenCastSettingInfo();
            try
            {
                var xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(filePath);
                var rootNode = xmlDoc.SelectSingleNode("root");
                if (rootNode != null)
                {
                    // An absent element leaves its property as the new object set it; a
                    // non-numeric value makes int.Parse throw, and the catch below then returns
                    // null.
                    foreach (XmlNode xn in rootNode.ChildNodes)
                    {
                        if (xn.Name == "resolution")
                        {
                            screenCastSettingInfo.Resolustion = int.Parse(xn.InnerText);
                        }
                        else if (xn.Name == "framRate")
                        {
                            screenCastSettingInfo.FrameRate = int.Parse(xn.InnerText);
                        }
                        else if (xn.Name == "quality")
                        {
                            screenCastSettingInfo.Quality = int.Parse(xn.InnerText);
                        }
                        else if (xn.Name == "bitRate")
                        {
                            screenCastSettingInfo.Bitrate = int.Parse(xn.InnerText);
                        }
                    }
                }
                // The loaded document is written back to the same path.
                xmlDoc.Save(filePath);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Normal, ex, "读取屏幕广播配置出错");
                return null;
            }
            return screenCastSettingInfo;
        }

        //获取本地设置
        public ScreenCastSettingInfo GetLocalSettingInfo(string userId)
        {
            // The type comes from UserConfig.xml (adding the user as Default when absent), but the
            // numeric values always come from Custom.xml, whatever that type is.
            var screenCastSettingInfo = new ScreenCastSettingInfo { UserId = userId ,ScreenCastSettingType = GetScreenCastType(userId)};
            var configDir = ScreenCastConfigDir + "\\"+userId;
            if (!Directory.Exists(configDir))
            {
                Directory.CreateDirectory(configDir);
            }
            var customConfigPath = configDir+"\\"+CustomConfigFileName;
            if (!File.Exists(customConfigPath))
            {
                FileUtils.Copy(DefaultConfigPath,customConfigPath,true);
            }
            // A malformed Custom.xml makes ReadConfig return null, and the setting is then
            // returned without profile values.
            var defaultscreenCastSettingInfo = ReadConfig(customConfigPath);
            if (defaultscreenCastSettingInfo == null)
            {
                return screenCastSettingInfo;
            }
            screenCastSettingInfo.Resolustion = defaultscreenCastSettingInfo.Resolustion;
            screenCastSettingInfo.FrameRate = defaultscreenCastSettingInfo.FrameRate;
            screenCastSettingInfo.Quality = defaultscreenCastSettingInfo.Quality;
            screenCastSettingInfo.Bitrate = defaultscreenCastSettingInfo.Bitrate;
            return screenCastSettingInfo;
        }
        //保存教师端本地设置 ，但是这个预留接口
        public bool SaveSetting(ScreenCastSettingInfo settingInfo)
        {
            // A null setting or empty user id returns true without touching any file; otherwise
            // the stored type is updated first, then the matching profile is rebuilt and
            // published.
            if (settingInfo == null||string.IsNullOrEmpty(settingInfo.UserId))
            {
                return true;
            }
            SaveScreenCastSettingType(settingInfo.UserId,settingInfo.ScreenCastSettingType);
            var configDir = ScreenCastConfigDir + "\\" + settingInfo.UserId;
            if (!Directory.Exists(configDir))
            {
                Directory.CreateDirectory(configDir);
            }
            // Primary-screen height in pixels, used to cap the profile resolution.
            var deskHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            switch (settingInfo.ScreenCastSettingType)
            {
                case ScreenCastSettingType.Default:
                    string defaultFilePath = configDir + "\\" + DefaultConfigFileName;
                    if (!File.Exists(defaultFilePath))  // 不存在则复制默认配置里面的设置
                    {
                        FileUtils.Copy(DefaultConfigPath, defaultFilePath,true);
                    }
                     var defaultSettingInfo = ReadConfig(defaultFilePath);
                    // Resolution cap: a value other than P1 that exceeds the desktop height is
                    // replaced by P1 and saved. For example, 1080 on a screen 768 pixels high
                    // becomes P1, while 720 on that screen is kept.
                    if (defaultSettingInfo.Resolustion != Convert.ToInt32(ScreenCastResolutionType.P1) && deskHeight < defaultSettingInfo.Resolustion)
                    {
                        defaultSettingInfo.Resolustion = Convert.ToInt32(ScreenCastResolutionType.P1);
                        WriteConfig(defaultSettingInfo, defaultFilePath);
                    }
                    // Overwrites the shared userConfig.xml with the chosen profile.
                    FileUtils.Copy(defaultFilePath,SCreenCastConfigFilePath,true);
                    break;
                case ScreenCastSettingType.HighDefinition:
                    string hightFilePath = configDir + "\\" + HighDefinitionConfigFileName;
                    if (!File.Exists(hightFilePath)) // 不存在则复制默认配置里面的设置
                    {
                        FileUtils.Copy(DefaultConfigPath, hightFilePath,true);
                    }
                    // High-definition values always come from app config. When they cannot be
                    // read, the existing HighDefinition.xml, or its fresh template copy, is
                    // published unchanged.
                    var hightSettingInfo = GetHighDefinitionSettingInfo();
                    if (hightSettingInfo != null)
                    {
                        if (hightSettingInfo.Resolustion != Convert.ToInt32(ScreenCastResolutionType.P1) && deskHeight < hightSettingInfo.Resolustion)
                        {
                            hightSettingInfo.Resolustion = Convert.ToInt32(ScreenCastResolutionType.P1);
                        }
                        WriteConfig(hightSettingInfo, hightFilePath);
                    }
                    FileUtils.Copy(hightFilePath, SCreenCastConfigFilePath,true);
                    break;
                case ScreenCastSettingType.Custom:
                    string customFilePath = configDir + "\\" + CustomConfigFileName;
                    if (!File.Exists(customFilePath))  // 不存在则复制默认配置里面的设置
                    {
                        FileUtils.Copy(DefaultConfigPath, customFilePath,true);
                    }
                    // Custom values come directly from the caller's settingInfo.
                    WriteConfig(settingInfo, customFilePath);
                     FileUtils.Copy(customFilePath, SCreenCastConfigFilePath,true);
                    break;
            }
            return true;
        }

        //开始授课的时候调用生成真正的userConfig
        public bool StartTeaching(string userId)
        {
            // The type used comes from UserConfig.xml rather than from a parameter; an empty user
            // id does nothing and returns true.
            if (string.IsNullOrEmpty(userId))
            {
                return true;
            }

            if (!Directory.Exists(ScreenCastConfigDir))
            {
                Directory.CreateDirectory(ScreenCastConfigDir);
            }
            var configDir = ScreenCastConfigDir + "\\" + userId;
            if (!Directory.Exists(configDir))
            {
                Directory.CreateDirectory(configDir);
            }
            var deskHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            var ScreenCastType = GetScreenCastType(userId);
            switch (ScreenCastType)
            {
                case ScreenCastSettingType.Default:
                    var defaultFilePath = configDir + "\\" + DefaultConfigFileName;
                    // Unlike in SaveSetting, Default.xml is reset from the template on every
                    // start, so the default profile follows the current template and screen
                    // height.
                    FileUtils.Copy(DefaultConfigPath, defaultFilePath, true);
                     var defaultSettingInfo = ReadConfig(defaultFilePath);
                    if (defaultSettingInfo.Resolustion != Convert.ToInt32(ScreenCastResolutionType.P1) && deskHeight < defaultSettingInfo.Resolustion)
                    {
                        defaultSettingInfo.Resolustion = Convert.ToInt32(ScreenCastResolutionType.P1);
                        WriteConfig(defaultSettingInfo, defaultFilePath);
                    }
                    FileUtils.Copy(defaultFilePath, SCreenCastConfigFilePath,true);
                    break;
                case ScreenCastSettingType.HighDefinition:
                    string hightFilePath = configDir + "\\" + HighDefinitionConfigFileName;
                    if (!File.Exists(hightFilePath)) // 不存在则复制默认配置里面的设置
                    {
                        FileUtils.Copy(DefaultConfigPath, hightFilePath,true);
                    }
                    // As in SaveSetting, the values are refreshed from app config on each start;
                    // otherwise the existing file is published as it is.
                    var hightSettingInfo = GetHighDefinitionSettingInfo();
                    if (hightSettingInfo != null)
                    {
                        if (hightSettingInfo.Resolustion != Convert.ToInt32(ScreenCastResolutionType.P1) &&
                            deskHeight < hightSettingInfo.Resolustion)
                        {
                            hightSettingInfo.Resolustion = Convert.ToInt32(ScreenCastResolutionType.P1);
                        }
                        WriteConfig(hightSettingInfo, hightFilePath);
                    }
                    FileUtils.Copy(hightFilePath, SCreenCastConfigFilePath, true);
                    break;
                case ScreenCastSettingType.Custom:
                    string customFilePath = configDir + "\\" + CustomConfigFileName;
                    if (!File.Exists(customFilePath))  // 不存在则复制默认配置里面的设置
                    {
                        FileUtils.Copy(DefaultConfigPath, customFilePath,true);
                    }
                    // Custom keeps the user's saved values and applies only the resolution cap; an
                    // unreadable file skips the cap and is copied unchanged.
                    var customSettingInfo = ReadConfig(customFilePath);
                    if (customSettingInfo != null && customSettingInfo.Resolustion != Convert.ToInt32(ScreenCastResolutionType.P1) && deskHeight < customSettingInfo.Resolustion)
                    {
                        customSettingInfo.Resolustion = Convert.ToInt32(ScreenCastResolutionType.P1);
                        WriteConfig(customSettingInfo, customFilePath);
                    }
                    FileUtils.Copy(customFilePath, SCreenCastConfigFilePath, true);
                    break;
            }
            return true;
        }

        //获取教育宝当前配置的宽和高
        public void GetCurrentScreenHeightAndWidth(string userId,out string height, out string width)
        {
            // Returns the capture size as strings; without a user id it is simply the primary
            // screen's size.
            var currentScreenHeight = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            var currentscreenWidth = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            if (string.IsNullOrEmpty(userId))
            {
                height = currentScreenHeight.ToString();
                width = currentscreenWidth.ToString();
                return;
            }
            var configDir = ScreenCastConfigDir + "\\" + userId;
            if (!Directory.Exists(configDir))
            {
                Directory.CreateDirectory(configDir);
            }
            var screenCastSettingInfo = new ScreenCastSettingInfo();
            screenCastSettingInfo.UserId = userId;
            // This also adds the user to UserConfig.xml as Default when the user is missing.
            screenCastSettingInfo.ScreenCastSettingType = GetScreenCastType(userId);
            switch (screenCastSettingInfo.ScreenCastSettingType)
            {
                case ScreenCastSettingType.Default:
                    string defaultFilePath = configDir + "\\" + DefaultConfigFileName;
                    if (!File.Exists(defaultFilePath))  // 不存在则复制默认配置里面的设置
                    {
                        FileUtils.Copy(DefaultConfigPath, defaultFilePath,true);
                    }
                    var defaultSettingInfo = ReadConfig(defaultFilePath);
                    screenCastSettingInfo.Resolustion = defaultSettingInfo.Resolustion;
                    screenCastSettingInfo.FrameRate = defaultSettingInfo.FrameRate;
                    screenCastSettingInfo.Quality = defaultSettingInfo.Quality;
                    screenCastSettingInfo.Bitrate = defaultSettingInfo.Bitrate;
                    break;
                case ScreenCastSettingType.HighDefinition:
                    // This uses HighDefinition.xml, so for the high-definition type it reports
                    // the size from the high-definition profile.
                    string hightFilePath = configDir + "\\" + HighDefinitionConfigFileName;
                    if (!File.Exists(hightFilePath)) // 不存在则复制默认配置里面的设置
                    {
                        FileUtils.Copy(DefaultConfigPath, hightFilePath,true);
                    }
                    var hightSettingInfo = ReadConfig(hightFilePath);
                    screenCastSettingInfo.Resolustion =  hightSettingInfo.Resolustion;
                    screenCastSettingInfo.FrameRate =  hightSettingInfo.FrameRate;
                    screenCastSettingInfo.Quality = hightSettingInfo.Quality;
                    screenCastSettingInfo.Bitrate = hightSettingInfo.Bitrate;
                    break;
                case ScreenCastSettingType.Custom:
                    string customFilePath = configDir + "\\" + CustomConfigFileName;
                    if (!File.Exists(customFilePath))  // 不存在则复制默认配置里面的设置
                    {
                        FileUtils.Copy(DefaultConfigPath, customFilePath,true);
                    }
                    // An unreadable Custom.xml falls back to P1, which reports the screen size
                    // below.
                    var customSettingInfo = ReadConfig(customFilePath) ?? new ScreenCastSettingInfo { Resolustion = Convert.ToInt32(ScreenCastResolutionType.P1) };
                    screenCastSettingInfo.Resolustion = customSettingInfo.Resolustion;
                    screenCastSettingInfo.FrameRate = customSettingInfo.FrameRate;
                    screenCastSettingInfo.Quality = customSettingInfo.Quality;
                    screenCastSettingInfo.Bitrate = customSettingInfo.Bitrate;
                    break;
            }
            // For P1 the full primary-screen size is reported.
            if (screenCastSettingInfo.Resolustion == Convert.ToInt16(ScreenCastResolutionType.P1))
            {
                height = currentScreenHeight.ToString();
                width = currentscreenWidth.ToString();
                return;
            }
            // Otherwise the height is the profile resolution, and the width keeps the screen's
            // aspect ratio, rounded up to a multiple of 4. For example, on a 1366x768 screen with
            // resolution 480, 1366*480/768 truncates to 853, which becomes 856.
            height = screenCastSettingInfo.Resolustion.ToString();
            var width1 = currentscreenWidth*screenCastSettingInfo.Resolustion/currentScreenHeight;
            width = width1%4 == 0 ? width1.ToString() : (width1/4*4+4).ToString();
        }
    }
}
