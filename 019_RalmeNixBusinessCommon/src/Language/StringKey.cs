/*
 * Exposes localized strings to code and XAML bindings by looking each one up as a WPF resource
 * under a key equal to the property name. Deriving from FrameworkElement is what makes
 * TryFindResource available; it searches this element's resources and then the application-level
 * resources. Every getter does a fresh lookup on each read, so a resource dictionary swapped at
 * run time shows up on the next read, and bound views pick it up once OnPropertyChanged is raised.
 * One shared instance is handed out through LanguageFactory.LanguageKeys.
 */
using System.ComponentModel;
using System.Windows;

namespace RalmeNix.BusinessCommon.Language
{
    /// <summary>
    /// 字符串类
    /// </summary>
    internal class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        public string BusinessCommon_PPTFilePathNotExist
        {
            // The key string is written separately from the property name, so renaming one without
            // the other breaks the lookup. The resource must be reachable under this exact key,
            // because the lookup result is converted with ToString directly.
            get { return TryFindResource("BusinessCommon_PPTFilePathNotExist").ToString(); }
        }

        public string BusinessCommon_Identifying
        {
            get { return TryFindResource("BusinessCommon_Identifying").ToString(); }
        }

        public string BusinessCommon_IdentificationSuccessful
        {
            get { return TryFindResource("BusinessCommon_IdentificationSuccessful").ToString(); }
        }

        public string BusinessCommon_RemoteDesktop
        {
            get { return TryFindResource("BusinessCommon_RemoteDesktop").ToString(); }
        }

        public string BusinessCommon_OpenTeachingServiceForYou
        {
            get { return TryFindResource("BusinessCommon_OpenTeachingServiceForYou").ToString(); }
        }

        public string BusinessCommon_LoggingFailed
        {
            get { return TryFindResource("BusinessCommon_LoggingFailed").ToString(); }
        }

        public string BusinessCommon_LocalNetworkUnavailable
        {
            get { return TryFindResource("BusinessCommon_LocalNetworkUnavailable").ToString(); }
        }

        public string BusinessCommon_FailedToReconnect
        {
            get { return TryFindResource("BusinessCommon_FailedToReconnect").ToString(); }
        }

        public string BusinessCommon_ConnectToServerBeingCutOff
        {
            get { return TryFindResource("BusinessCommon_ConnectToServerBeingCutOff").ToString(); }
        }

        public string BusinessCommon_EnsureForceLogin
        {
            get { return TryFindResource("BusinessCommon_EnsureForceLogin").ToString(); }
        }

        public string BusinessCommon_TextFile
        {
            get { return TryFindResource("BusinessCommon_TextFile").ToString(); }
        }

        public string BusinessCommon_ExcelFile
        {
            get { return TryFindResource("BusinessCommon_ExcelFile").ToString(); }
        }

        public string BusinessCommon_FlashFile
        {
            get { return TryFindResource("BusinessCommon_FlashFile").ToString(); }
        }

        public string BusinessCommon_VideoFile
        {
            get { return TryFindResource("BusinessCommon_VideoFile").ToString(); }
        }

        public string BusinessCommon_PPTFile
        {
            get { return TryFindResource("BusinessCommon_PPTFile").ToString(); }
        }

        public string BusinessCommon_ZipFile
        {
            get { return TryFindResource("BusinessCommon_ZipFile").ToString(); }
        }

        public string BusinessCommon_PackFile
        {
            get { return TryFindResource("BusinessCommon_PackFile").ToString(); }
        }

        public string BusinessCommon_Teachingware
        {
            get { return TryFindResource("BusinessCommon_Teachingware").ToString(); }
        }

        /// <summary>
        /// 该老师没有班级壳子
        /// </summary>
        public string BusinessCommon_NotHaveClassShell
        {
            get { return TryFindResource("BusinessCommon_NotHaveClassShell").ToString(); }
        }

        public string BusinessCommon_ConnectToCommunicationServer
        {
            get { return TryFindResource("BusinessCommon_ConnectToCommunicationServer").ToString(); }
        }

        public string msg_CheckLogOut
        {
            // This key lacks the BusinessCommon_ prefix that the other entries use, so its
            // resource is looked up under the name exactly as written here.
            get { return TryFindResource("msg_CheckLogOut").ToString(); }
        }

        public string BusinessCommon_notSupportWan
        {
            get { return TryFindResource("BusinessCommon_notSupportWan").ToString(); }
        }

        public string BusinessCommon_ZHtmlFile
        {
            get { return TryFindResource("BusinessCommon_ZHtmlFile").ToString(); }
        }

        /// <summary>
        /// PropertyChanged触发事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 调用PropertyChanged函数
        /// </summary>
        /// <param name="e"></param>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Testing for subscribers first means that calling this with no bound view or listener
            // does nothing instead of invoking a null delegate.
            if (PropertyChanged != null)
            {
                // Listeners re-read the property named in e, which performs a fresh resource
                // lookup and so gets the text for the current language.
                PropertyChanged(this, e);
            }
        }
    }
}
