/*
 * Turns resource keys into display strings for the teacher center. LanguageFactory hands out one
 * shared StringKey, created on first read. Each StringKey property looks up the resource whose key
 * matches the property name and returns its text. Nothing caches the text, so a property read
 * after the application's resource dictionaries change returns the value found at that moment.
 */
using RalmeNix.BusinessLaunchCommon;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace RalmeNix.TeacherCenter.Language
{
    /// <summary>
    /// 全局语言
    /// </summary>
    internal static class LanguageFactory
    {
        /// <summary>
        /// Stays null until LanguageKeys is first read; after that every caller gets this same
        /// instance.
        /// </summary>
        private static StringKey _languageKeys;
        /// <summary>
        /// 全局语言
        /// </summary>
        public static StringKey LanguageKeys
        {
            get
            {
                // The StringKey is built only when some code first asks for a string, not when the
                // class loads.
                if (_languageKeys == null)
                {
                    _languageKeys = new StringKey();
                }
                return _languageKeys;
            }
        }
    }

    /// <summary>
    /// 全局语言
    /// </summary>
    class StringKey : FrameworkElement
    {
        /// <summary>
        /// PAD授课
        /// </summary>
        public string TeacherCenter_PADTeaching
        {
            // StringKey derives from FrameworkElement only so it can call TryFindResource. That
            // call searches this element's own resources, then the application and theme
            // resources. LanguageFactory creates the element with no parent, so the lookup falls
            // through to application-level dictionaries. The key must resolve, because a null
            // result makes ToString throw.
            get { return this.TryFindResource("TeacherCenter_PADTeaching").ToString(); }
        }
        /// <summary>
        /// 打开教件包
        /// </summary>
        public string TeacherCenter_OpenTeachingware
        {
            get { return this.TryFindResource("TeacherCenter_OpenTeachingware").ToString(); }
        }
        /// <summary>
        /// 连接沟通服务器成功
        /// </summary>
        [AddinService.Attributes.Language.Notify]
        public string TeacherCenter_ConnectToCommunicationServerSucc
        {
            // Same lookup as the other getters; the Notify attribute is the only difference on
            // this property.
            get { return this.TryFindResource("TeacherCenter_ConnectToCommunicationServerSucc").ToString(); }
        }
        /// <summary>
        /// 您的账号在其他地方登陆，请确认登陆账号或登陆密码无误或重新登陆后，再继续操作。
        /// </summary>
        public string TeacherCenter_ForceLoginOutMessage
        {
            get { return this.TryFindResource("TeacherCenter_ForceLoginOutMessage").ToString(); }
        }
        /// <summary>
        /// The key literal is written to match the property name; changing the literal alone
        /// changes which resource is read while the property keeps its name.
        /// </summary>
        public string TeacherCenter_EndPreview
        {
            get { return this.TryFindResource("TeacherCenter_EndPreview").ToString(); }
        }
        /// <summary>
        /// 离线授课
        /// </summary>
        public string TeacherCenter_OfflineTeach
        {
            get { return this.TryFindResource("TeacherCenter_OfflineTeach").ToString(); }
        }
        /// <summary>
        /// 预览
        /// </summary>
        public string TeacherCenter_PreviewTeach
        {
            get { return this.TryFindResource("TeacherCenter_PreviewTeach").ToString(); }
        }
        public string TeacherCenter_FireWall
        {
            get { return this.TryFindResource("TeacherCenter_FireWall").ToString(); }
        }
        public string TeacherCenter_Pushing
        {
            get { return this.TryFindResource("TeacherCenter_Pushing").ToString(); }
        }
        public string TeacherCenter_SelectTextBook
        {
            get { return this.TryFindResource("TeacherCenter_SelectTextBook").ToString(); }
        }
        public string TeacherCenter_SelectChapter
        {
            get { return this.TryFindResource("TeacherCenter_SelectChapter").ToString(); }
        }
        public string TeacherCenter_FailSwitchBook
        {
            get { return this.TryFindResource("TeacherCenter_FailSwitchBook").ToString(); }
        }
        public string TeacherCenter_GeoPanelAlreadyExist
        {
            get { return this.TryFindResource("TeacherCenter_GeoPanelAlreadyExist").ToString(); }
        }
        /// <summary>
        /// 课堂提问_
        /// </summary>
        public string TeacherCenter_ClassQuestion_
        {
            // The trailing underscore is part of both the property name and the key, so the
            // dictionary entry must carry it too.
            get { return this.TryFindResource("TeacherCenter_ClassQuestion_").ToString(); }
        }

        /// <summary>
        /// Start, pause, stop and continue each read their own key; the four getters share no
        /// state.
        /// </summary>
        public string TeacherCenter_CalcStart
        {
            get { return this.TryFindResource("TeacherCenter_CalcStart").ToString(); }
        }

        public string TeacherCenter_CalcPause
        {
            get { return this.TryFindResource("TeacherCenter_CalcPause").ToString(); }
        }

        public string TeacherCenter_CalcStop
        {
            get { return this.TryFindResource("TeacherCenter_CalcStop").ToString(); }
        }

        public string TeacherCenter_CalcContinue
        {
            get { return this.TryFindResource("TeacherCenter_CalcContinue").ToString(); }
        }
        public string TeacherCenter_RetryAfterCountdownPlease
        {
            get { return this.TryFindResource("TeacherCenter_RetryAfterCountdownPlease").ToString(); }
        }
        public string TeacherCenter_IPChange
        {
            get { return this.TryFindResource("TeacherCenter_IPChange").ToString(); }
        }
        public string TeacherCenter_PhotoProjection
        {
            get { return this.TryFindResource("TeacherCenter_PhotoProjection").ToString(); }
        }
        public string TeacherCenter_HandsUp
        {
            get { return this.TryFindResource("TeacherCenter_HandsUp").ToString(); }
        }
        public string TeacherCenter_ClassCapture
        {
            get { return this.TryFindResource("TeacherCenter_ClassCapture").ToString(); }
        }
        public string TeacherCenter_SavedToResourceCenter
        {
            // Like every other getter, this does a fresh lookup on each read. A string already
            // shown keeps its old text, while a new read picks up the current dictionary.
            get { return this.TryFindResource("TeacherCenter_SavedToResourceCenter").ToString(); }
        }
    }
}
