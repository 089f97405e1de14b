/*
 * Supplies the bilingual launch-progress and error messages. LanguageFactory hands out one
 * StringKey instance, and each StringKey property chooses English or Chinese text at the moment it
 * is read from LanguageBiz.LanguageType. Because nothing is stored per language, a language switch
 * takes effect on the next read. A data-bound control only refreshes when OnPropertyChanged is
 * raised.
 */
using System.ComponentModel;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using AddinService.Enum;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessCommon.CommonService;

namespace RalmeNix.BusinessCommon.Language
{
    /// <summary>
    /// Holds the single StringKey that callers share, created on the first read of LanguageKeys and
    /// reused afterwards.
    /// </summary>
    internal static class LanguageFactory
    {
        private static StringKey _languageKeys;

        public static StringKey LanguageKeys
        {
            get { return _languageKeys ?? (_languageKeys = new StringKey()) ; }
        }
    }

    /// <summary>
    /// Its properties are meant for data binding or direct reads. All of them follow the same
    /// pattern, so a new message is added as another property with the same en_US check.
    /// </summary>
    internal class StringKey : INotifyPropertyChanged
    {
        #region BusinessLaunchCommon_InitData

        /// <summary>
        /// 正在初始化数据...
        /// Initializing the data...
        /// </summary>
        public string BusinessLaunchCommon_InitData
        {
            get
            {
                // The language is read on every get. Only en_US yields the English text, and any
                // other LanguageType, zh_CN or otherwise, falls through to Chinese.
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                    return "Initializing the data...";
                return "正在初始化数据...";
            }
        }
        #endregion
        #region BusinessLaunchCommon_CheckUserFailed

        /// <summary>
        /// 用户数据文件夹创建错误!请确定您是否有文件夹权限!
        /// Failed to create the user data folder. Please check whether you have the relevant permission
        /// </summary>
        public string BusinessLaunchCommon_CheckUserFailed
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                // Shown when the user data folder under the roaming profile cannot be created;
                // like the others, it picks English only for en_US.
                if (type == LanguageType.en_US)
                    return "Failed to create the user data folder. Please check whether you have the relevant permission";
                return "用户数据文件夹创建错误!请确定您是否有文件夹权限!";
            }
        }
        #endregion
        #region BusinessLaunchCommon_CheckDirectoryFailed

        /// <summary>
        /// 临时文件清理错误!可能是文件被占用无法删除!
        /// Failed to clear the temporary file, probably because the file is occupied
        /// </summary>
        public string BusinessLaunchCommon_CheckDirectoryFailed
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                // Same per-read language choice as above, used for the temporary-file cleanup
                // failure.
                if (type == LanguageType.en_US)
                    return "Failed to clear the temporary file, probably because the file is occupied";
                return "临时文件清理错误!可能是文件被占用无法删除!";
            }
        }
        #endregion
        #region BusinessLaunchCommon_CheckSystemEnvironment

        /// <summary>
        /// 检测系统环境...
        /// Checking system environment...
        /// </summary>
        public string BusinessLaunchCommon_CheckSystemEnvironment
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                    return "Checking system environment...";
                return "检测系统环境...";
            }
        }
        #endregion
        #region BusinessLaunchCommon_CheckProcessFailed

        /// <summary>
        /// 兼容性检查失败
        /// Compatibility check failed
        /// </summary>
        public string BusinessLaunchCommon_CheckProcessFailed
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                    return "Compatibility check failed";
                return "兼容性检查失败";
            }
        }
        #endregion
        #region BusinessLaunchCommon_CheckDiskFailed

        /// <summary>
        /// 磁盘空间不足
        /// Insufficient disk space
        /// </summary>
        public string BusinessLaunchCommon_CheckDiskFailed
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                    return "Insufficient disk space";
                return "磁盘空间不足";
            }
        }
        #endregion
        #region BusinessLaunchCommon_InitServiceConfig

        /// <summary>
        /// 正在初始化网络设置...
        /// Initializing network config...
        /// </summary>
        public string BusinessLaunchCommon_InitServiceConfig
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                    return "Initializing network config...";
                return "正在初始化网络设置...";
            }
        }
        #endregion
        #region BusinessLaunchCommon_LoadAddins

        /// <summary>
        /// 正在加载插件...
        /// Loading plug-in...
        /// </summary>
        public string BusinessLaunchCommon_LoadAddins
        {
            get
            {
                LanguageType type = LanguageBiz.LanguageType;
                if (type == LanguageType.en_US)
                    return "Loading plug-in...";
                return "正在加载插件...";
            }
        }
        #endregion
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when something has subscribed. Passing a
        /// PropertyChangedEventArgs with a null or empty name tells WPF bindings that every
        /// property changed, which refreshes all texts after a language switch.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) PropertyChanged(this, e);
        }
    }
}
