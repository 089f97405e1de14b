/*
 * Reads local settings by key through SystemParam.ReadParam from the config XML whose path
 * Log.GetConfigXmlPath supplies. Directory paths are built by plain concatenation: the application
 * base directory, then dataPath, then a per-purpose segment. Every property reads the file again
 * on each access.
 */
using System;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class SystemConstValueBiz
    {
        #region 从配置文件读出数据

        public static string GetConfigXmlPath()
        {
            return Log.GetConfigXmlPath();
        }

        #region 读出配置文件config.xml中的值

        /// <summary>
        /// 获取EPUB格式电子书存放路径
        /// </summary>      
        public static string EPUBBOOK_PATH
        {
            get { return DATA_PATH + ReadSystemParam("epubbookPath"); }
        }

        /// <summary>
        /// 临时常用数据文件存储路径（如我的收藏）
        /// </summary>       
        public static string TEMP_DATA_PATH
        {
            // Built on CURRENT_PATH rather than DATA_PATH, so tempPath is relative to the
            // application directory itself.
            get { return CURRENT_PATH + ReadSystemParam("tempPath"); }
        }

        /// <summary>
        /// 备授课下载路径
        /// </summary>
        public static string PREPAREHOTLIST_PATH
        {
            get { return DATA_PATH + ReadSystemParam("preparehotlistPath"); }
        }
          
        /// <summary>
        /// PPT打开方式
        /// </summary>
        public static string IsPPTLocalOpen
        {
            get { return ReadSystemParam("IsPPTLocalOpen"); }
        }
      


        /// <summary>
        /// 读取参数值
        /// </summary>
        /// <param name="arg">参数名称</param>
        /// <returns></returns>
        public static string ReadSystemParam(string arg)
        {
            // Every setting passes through here; the XML path is recomputed on each call, and the
            // "config" and "system" arguments are the same for all keys.
            return SystemParam.ReadParam(arg, GetConfigXmlPath(), "config", "system");
        }

        /// <summary>
        /// 是否显示云端目录
        /// </summary>
        public static string ShowCloudFile
        {
            get { return ReadSystemParam("ShowCloudFile"); }
        } 

        ///<summary>
        /// 语言类型 cn:简体 en:英语 tw:正体
        /// </summary>
        public static string LanguageType
        {
            get { return ReadSystemParam("LanguageType"); }
        }

        #endregion

        #region 拼接所有相对路径

        #region 数据路径

        /// <summary>
        /// 获取数据根目录
        /// </summary>
        public static string DATA_PATH
        {
            get
            {
                // No separator is inserted between segments. For example, base "C:\App\" plus
                // dataPath "Data\" gives "C:\App\Data\", while dataPath "Data" followed by
                // cachePath "Cache" would give "C:\App\DataCache".
                return CURRENT_PATH + ReadSystemParam("dataPath");
            }
        }
        #endregion

        #region 当前运行程序目录

        /// <summary>
        /// 当前目录
        /// </summary>
        public static string CURRENT_PATH
        {
            get
            {
                string appPath = AppDomain.CurrentDomain.BaseDirectory;
                // Ensures exactly one trailing backslash so config segments can be appended
                // directly; an empty base directory stays empty rather than becoming "\".
                if (!string.IsNullOrEmpty(appPath) && !appPath.EndsWith("\\"))
                {
                    appPath += "\\";
                }
                 return appPath;
            }
        }

        #endregion 当前运行程序目录

        #region 系统资源存放路径

        /// <summary>
        /// 获取系统资源存放路径
        /// </summary>
        public static string ResourcePath
        {
            get
            {
                return DATA_PATH + ReadSystemParam("resourcePath");
            }
        }

        #endregion 系统资源存放路径

        #region 缓存文件存放路径

        /// <summary>
        /// 获取缓存文件存放路径
        /// </summary>
        public static string CachePath
        {
            get
            {
                return DATA_PATH + ReadSystemParam("cachePath");
            }
        }

        #endregion 缓存文件存放路径

        #endregion 拼接所有相对路径

        #endregion 从配置文件读出数据
    }
}
