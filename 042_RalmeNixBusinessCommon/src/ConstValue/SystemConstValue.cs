/*
 * Gathers the application's paths and settings behind static properties, with no cached fields, so
 * each read is worked out again. Some properties pass straight through to SystemConstValueBiz.
 * Others join DATA_PATH or CURRENT_PATH with a relative segment read by
 * SystemConstValueBiz.ReadSystemParam. Others parse the config XML at
 * SystemConstValueBiz.GetConfigXmlPath through RedImageSize or ReadXmppHeart. Some paths build on
 * one another: DBFILE_PATH builds on DATABASE_PATH, which builds on DATA_PATH, so changing a base
 * changes every path derived from it.
 */
using System;
using System.Windows;
using System.Xml;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.Enum;
using RalmeNix.Core;
using AddinService.Model.BusinessFramework;
using MelroRex.LaunchUtils;


namespace RalmeNix.BusinessCommon.ConstValue
{
    public class SystemConstValue
    {
        /// <summary>
        /// 绝对根目录
        /// </summary>
        public static string CURRENT_PATH_RIGHT 
        {
            // Returns the app domain base directory with backslashes turned into forward slashes,
            // so "C:\App\" becomes "C:/App/". A null or empty value skips the replacement and is
            // returned unchanged.
            get { String currentPath = AppDomain.CurrentDomain.BaseDirectory; 
                 if (!string.IsNullOrEmpty(currentPath))
                     currentPath = currentPath.Replace("\\", "/");
                 return currentPath; 
            }
        } 
        /// <summary>
        /// 程序初始化目录
        /// </summary>
        public static string CURRENT_PATH 
        {
            get { return SystemConstValueBiz.CURRENT_PATH; }
        }

        /// <summary>
        /// 图片裁剪尺寸  头部图片尺寸（宽高一致）
        /// </summary>
        public static double TitleImage_size
        {
            // Each of these three image sizes reloads and scans the config file through
            // RedImageSize on every read, and yields 0 when no ImageSize entry matches the type.
            get { return RedImageSize("Title"); }
        }

        /// <summary>
        /// 图片裁剪尺寸  头部图片尺寸（宽高一致）
        /// </summary>
        public static double TableImage_size
        {
            get { return RedImageSize("Table"); }
        }

        /// <summary>
        /// 图片裁剪尺寸  头部图片尺寸（宽高一致）
        /// </summary>
        public static double ConnectionImage_size
        {
            get { return RedImageSize("Connection"); }
        }

        
      

        /// <summary>
        /// 用户数据目录 
        /// </summary>
        public static string USER_PATH
        {
            get
            {
                // Built from the roaming ApplicationData folder plus an "aischool" subfolder. It
                // is only a string, and nothing here creates the directory.
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + @"\aischool";
            }
        }

        /// <summary>
        /// 用户头像数据目录 
        /// </summary>
        public static string USER_FacePATH
        {
            get
            {
                // Built the same way as USER_PATH rather than from it, so the "aischool" root must
                // be changed in both places to stay in step.
                return  System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)+@"\aischool\UserFace";
            }
        }

        /// <summary>
        /// 存储用户的账户信息
        /// </summary>
        public static string USERINFO_FILE
        {
            // The account list lives directly inside USER_PATH, so it follows that folder if the
            // root changes.
            get { return USER_PATH + @"\UserList.xml"; }
        }

        /// <summary>
        /// 临时数据目录
        /// </summary>
        public static string TEMP_DATA_PATH
        {
            get { return SystemConstValueBiz.TEMP_DATA_PATH; }
        }
       

        /// <summary>
        /// 远程桌面端口
        /// </summary>
        public static int Remote_Port
        {
            // Reads the port from an INI file under the install directory CURRENT_PATH.
            // Convert.ToInt32 turns a null string into 0 and throws FormatException on non-numeric
            // text, so a malformed entry surfaces as an exception on read.
            get { return Convert.ToInt32(IniUtils.Read(CURRENT_PATH + @"Commom\RemoteDesk\RDGameServer.ini",
                "TotalInfo", "port")); }
        }
        /// <summary>
        /// 不支持的进程
        /// </summary>
        public static string UnSupportProcess
        {
            get { return SystemConstValueBiz.ReadSystemParam("unSupportProcess");}
        }

        /// <summary>
        /// Xmpp发送心跳时间
        /// </summary>
        public static string XMPPHeartElapse
        {
            // Both heartbeat values are returned as raw text from the xmpp section, or an empty
            // string when the entry is absent, so callers must parse them themselves.
            get { return ReadXmppHeart("heartElapse"); }
        }

        /// <summary>
        /// XMPP断检测时间
        /// </summary>
        public static string XMPPHeartTestElapse
        {
            get { return ReadXmppHeart("heartTestElapse"); }
        }

        /// <summary>
        /// 当前系统使用模块
        /// </summary>
        public static ModuleInfo CurrentModule
        {
            get { return ModuleHelper.CurrentModule; }
        }

        /// <summary>
        /// 数据进程目录
        /// </summary>
        public static string DATA_PATH
        {
            get { return SystemConstValueBiz.DATA_PATH; }
        }

        /// <summary>
        /// 数据库目录
        /// </summary>
        public static string DATABASE_PATH
        {
            // Plain concatenation with no separator inserted, so the sqliteDBPath parameter and
            // DATA_PATH together must supply any path separator. The same holds for every
            // DATA_PATH-based property below.
            get { return DATA_PATH + SystemConstValueBiz.ReadSystemParam("sqliteDBPath"); }
        }

       
        /// <summary>
        /// //准备过程缓存目录
        /// </summary>
        public static string PREPAREHOTLIST_PATH
        {
            get { return SystemConstValueBiz.PREPAREHOTLIST_PATH; }
        }

        /// <summary>
        /// 书籍logo图片路径
        /// </summary>
        public static string BookLogoPath
        {
            get { return DATA_PATH + SystemConstValueBiz.ReadSystemParam("bookLogoPath"); }
        }

        /// <summary>
        /// 课间习题知识点图片路径
        /// </summary>
        public static string QuestionKnowledgePath
        {
            get { return DATA_PATH + SystemConstValueBiz.ReadSystemParam("questionKnowledgePath"); }
        }

        public static string ResourcePath
        {
            get { return SystemConstValueBiz.ResourcePath; }
        }
        /// <summary>
        /// 接口缓存文件目录
        /// </summary>
        public static string JSONCACHE_PATH
        {
            get { return DATA_PATH + SystemConstValueBiz.ReadSystemParam("jsonCachePath"); }
        }

        /// <summary>
        /// 上传资源*.zip格式缓存目录
        /// </summary>
        public static string UPLOADRESOURCE_PATH
        {
            get { return DATA_PATH + SystemConstValueBiz.ReadSystemParam("uploadResourceCachePath"); }
        }

        /// <summary>
        /// 班级配置模板
        /// </summary>
        public static string USERSELECTGAMETEMPLATE_PATH
        {
            get
            {
                return DATA_PATH + SystemConstValueBiz.ReadSystemParam("userSelectGameTemplate");
            }
        }

        /// <summary>
        /// 数据库文件路径
        /// </summary>
        public static string DBFILE_PATH
        {
            // Appends a versioned file name: with DBVERSION "3" the result is DATABASE_PATH +
            // "\UserDB_3.db", so a new DBVERSION value points at a different database file.
            get { return DATABASE_PATH + @"\UserDB_" + SystemConstValueBiz.ReadSystemParam("DBVERSION") + ".db"; }
        }
        /// <summary>
        /// 数据库更新版本
        /// </summary>
        public static string DBALTER_VERSION
        {
            get { return SystemConstValueBiz.ReadSystemParam("DBALTERVERSION"); }
        }
		
		  /// <summary>
        /// 多媒体插件配置路径
        /// </summary>
        public static string ResourcePlayerConfig
        {
            // Resolved against the install directory CURRENT_PATH, unlike the data-folder paths
            // around it.
            get { return CURRENT_PATH + SystemConstValueBiz.ReadSystemParam("ResourcePlayerConfig"); }
        }

        /// <summary>
        /// 平台logo路径
        /// </summary>
        public static string LogoPath
        {
            get { return DATA_PATH + SystemConstValueBiz.ReadSystemParam("logoPath"); }
        }

        /// <summary>
        /// 读取用户头像尺寸配置
        /// </summary>
        /// <param name="type">类别 </param>
        /// <returns></returns>
        public static double RedImageSize(string type)
        {
            // Looks for config/ImageSize children whose first attribute value contains type, then
            // parses each child element's text as a double. For a node with attribute "TitleImage"
            // and child text "120", type "Title" returns 120. With several matches, the last
            // parsed child wins, and 0 is returned when nothing matches.
            double width = 0;
            XmlDocument configDoc = new XmlDocument();
            configDoc.Load(SystemConstValueBiz.GetConfigXmlPath());
            var xmlRoot = configDoc.SelectSingleNode("config");
            if (xmlRoot != null)
            {
                XmlNode imageSize = xmlRoot.SelectSingleNode("ImageSize");
                if (imageSize != null)
                {
                    string nodeType = "";
                    foreach (XmlNode xn in imageSize.ChildNodes)
                    {
                        if (xn.Attributes!=null)
                            nodeType = xn.Attributes[0].Value; //属性的值
                        // Contains is an ordinal, case-sensitive substring test, so "Table" also
                        // matches an attribute such as "TableHead".
                        if (nodeType.Contains(type))
                        {
                            foreach (XmlNode child in xn.ChildNodes)
                            {
                                // TryParse writes 0 into width when the text is not a number, so
                                // an unparsable last child resets an earlier good value.
                                double.TryParse((child).InnerText, out width); //节点的值
                            }
                        }
                    }
                }
            }
            return width;
        }


        /// <summary>
        /// 读取Xmpp心跳配置
        /// </summary>
        /// <param name="arg"></param>
        /// <returns></returns>
        public static string ReadXmppHeart(string arg)
        {
            // Walks direct children of config named "xmpp" and returns the text of the first child
            // whose element name equals arg exactly. It returns an empty string if none matches.
            // XmlDocument.Load throws when the file is missing or is not well-formed XML.
            string param = string.Empty;
            XmlDocument configDoc = new XmlDocument();
            configDoc.Load(SystemConstValueBiz.GetConfigXmlPath());
            var xmlRoot = configDoc.SelectSingleNode("config");
            if (xmlRoot != null)
            {
                foreach (XmlNode xn in xmlRoot)
                {
                    if (xn.Name == "xmpp")
                    {
                        foreach (XmlNode child in  ((XmlElement)xn))
                        {
                            if (child.Name == arg)
                            {
                                param = child.InnerText;
                                return param;
                            }
                        }
                    }
                }
            }
            return param;
        }

        /// <summary>
        /// 软件界面语言版本
        /// </summary>
        public static string LanguageType
        {
            get { return SystemConstValueBiz.LanguageType; }
           
        }


        /// <summary>
        /// 是否启动获取未处理异常邮件发送功能
        /// </summary>
        public static string IsSendExceptionEmail
        {
            // Left as the raw parameter string instead of a bool, so each caller decides which
            // text counts as enabled.
            get { return SystemConstValueBiz.ReadSystemParam("IsSendExceptionEmail"); }

        }

        /// <summary>
        /// 是显示代理配置文件开关
        /// </summary>
        public static string ShowProxyConfig
        {
            get { return SystemConstValueBiz.ReadSystemParam("ShowProxyConfig"); }

        }
        public static String DefaultScheduleId
        {
            // A fixed text value with no config lookup. It does not change between reads.
            get { return "NOT_EXISTS_CURRICULUMSCHEDULE"; }

        }


    }
}
