/*
 * Exposes each localized text the prepare center needs as a read-only string property, resolving
 * it through WPF resource lookup on every read. Deriving from FrameworkElement gives the class
 * TryFindResource, and implementing INotifyPropertyChanged lets bindings re-read the values when a
 * caller raises PropertyChanged. Nothing is cached: each getter passes its key to TryFindResource
 * and converts the returned object with ToString. The text therefore reflects whatever resource
 * dictionaries are available at the moment of the read. A shared instance is handed out by
 * LanguageFactory.LanguageKeys.
 */
using System.ComponentModel;
using RalmeNix.PrepareCenter.Language;

namespace RalmeNix.PrepareCenter.Language
{
    /// <summary>
    /// 对某语言包里面的所有string资源的引用对象,一一对应，不做数据处理。
    /// </summary>
    internal class StringKey : System.Windows.FrameworkElement,INotifyPropertyChanged
    {
        /// <summary>
        /// The resource key is the property name verbatim, so renaming either the property or the
        /// dictionary entry without the other breaks the lookup; the same holds for every property
        /// below except PrepareCenter_cfg_Helper.
        /// </summary>
        public string PrepareCenter_NameLength
        {
            // TryFindResource searches this element's own and inherited resources, then the
            // application's resources, then theme and system resources, and returns null rather
            // than throwing when no key matches; ToString on that null then throws
            // NullReferenceException, so each key must be present in a loaded dictionary before
            // its getter is read.
            get { return TryFindResource("PrepareCenter_NameLength").ToString(); }
        }
        public string PrepareCenter_EmptyFile
        {
            // ToString is applied to whatever object the key maps to, so a string resource comes
            // back unchanged while any other resource type yields that type's own ToString text.
            get { return TryFindResource("PrepareCenter_EmptyFile").ToString(); }
        }
        public string PrepareCenter_UpLoadFileLimit
        {
            // Each read repeats the lookup, so if the loaded dictionaries change between two reads
            // of the same property, the two reads can return different strings.
            get { return TryFindResource("PrepareCenter_UpLoadFileLimit").ToString(); }
        }
        public string PrepareCenter_ChoiceCatalogForPackage
        {
            get { return TryFindResource("PrepareCenter_ChoiceCatalogForPackage").ToString(); }
        }
        public string PrepareCenter_InputCourseWareName
        {
            // No getter raises PropertyChanged, so a WPF binding to one of these properties keeps
            // the text from its first read until some caller invokes OnPropertyChanged.
            get { return TryFindResource("PrepareCenter_InputCourseWareName").ToString(); }
        }
        /// <summary>
        /// PrepareCenter_Tips and PrepareCenter_Prompt further down are separate keys, each
        /// resolved on its own.
        /// </summary>
        public string PrepareCenter_Tips
        {
            get { return TryFindResource("PrepareCenter_Tips").ToString(); }
        }
        public string PrepareCenter_Sure
        {
            get { return TryFindResource("PrepareCenter_Sure").ToString(); }
        }
        public string PrepareCenter_StepOver
        {
            get { return TryFindResource("PrepareCenter_StepOver").ToString(); }
        }
        public string PrepareCenter_Close
        {
            get { return TryFindResource("PrepareCenter_Close").ToString(); }
        }
        public string PrepareCenter_UploadCourseWare
        {
            get { return TryFindResource("PrepareCenter_UploadCourseWare").ToString(); }
        }
        public string PrepareCenter_ChooseTeachPlan
        {
            get { return TryFindResource("PrepareCenter_ChooseTeachPlan").ToString(); }
        }
        public string PrepareCenter_BeginClass
        {
            get { return TryFindResource("PrepareCenter_BeginClass").ToString(); }
        }
        public string PrepareCenter_MyLessonPackage
        {
            get { return TryFindResource("PrepareCenter_MyLessonPackage").ToString(); }
        }
        public string PrepareCenter_ShareLessonPackage
        {
            get { return TryFindResource("PrepareCenter_ShareLessonPackage").ToString(); }
        }
        public string PrepareCenter_DeletePackage
        {
            get { return TryFindResource("PrepareCenter_DeletePackage").ToString(); }
        }
        public string PrepareCenter_DeletePPT
        {
            get { return TryFindResource("PrepareCenter_DeletePPT").ToString(); }
        }
        public string PrepareCenter_VisionCompare
        {
            get { return TryFindResource("PrepareCenter_VisionCompare").ToString(); }
        }
        public string PrepareCenter_InputUserName
        {
            get { return TryFindResource("PrepareCenter_InputUserName").ToString(); }
        }
        public string PrepareCenter_InputPassword
        {
            get { return TryFindResource("PrepareCenter_InputPassword").ToString(); }
        }
        public string PrepareCenter_UserNameCanNotInputChinese
        {
            get { return TryFindResource("PrepareCenter_UserNameCanNotInputChinese").ToString(); }
        }
        public string PrepareCenter_RightIdentify
        {
            get { return TryFindResource("PrepareCenter_RightIdentify").ToString(); }
        }
        /// <summary>
        /// The key ends in lower case here, and resource keys are compared case-sensitively, so the
        /// dictionary entry must be spelled exactly PrepareCenter_loginfailed.
        /// </summary>
        public string PrepareCenter_loginfailed
        {
            get { return TryFindResource("PrepareCenter_loginfailed").ToString(); }
        }
        public string PrepareCenter_ModifyAsk
        {
            get { return TryFindResource("PrepareCenter_ModifyAsk").ToString(); }
        }
        public string PrepareCenter_GroupExist
        {
            get { return TryFindResource("PrepareCenter_GroupExist").ToString(); }
        }
        public string PrepareCenter_GroupClear
        {
            get { return TryFindResource("PrepareCenter_GroupClear").ToString(); }
        }
        public string PrepareCenter_GroupingSettings
        {
            get { return TryFindResource("PrepareCenter_GroupingSettings").ToString(); }
        }
        /// <summary>
        /// No getter takes an argument or formats anything, so text that has to include a count or
        /// size must be composed by the caller around the returned string.
        /// </summary>
        public string PrepareCenter_UnGroupedNum
        {
            get { return TryFindResource("PrepareCenter_UnGroupedNum").ToString(); }
        }
        public string PrepareCenter_ClassGroupNum
        {
            get { return TryFindResource("PrepareCenter_ClassGroupNum").ToString(); }
        }
        public string PrepareCenter_ClassSize
        {
            get { return TryFindResource("PrepareCenter_ClassSize").ToString(); }
        }
        public string PrepareCenter_ReGroup
        {
            get { return TryFindResource("PrepareCenter_ReGroup").ToString(); }
        }
        public string PrepareCenter_Grouping
        {
            get { return TryFindResource("PrepareCenter_Grouping").ToString(); }
        }
        public string PrepareCenter_QuickGroup
        {
            get { return TryFindResource("PrepareCenter_QuickGroup").ToString(); }
        }
        public string PrepareCenter_DivideInto
        {
            get { return TryFindResource("PrepareCenter_DivideInto").ToString(); }
        }
        public string PrepareCenter_Groups
        {
            get { return TryFindResource("PrepareCenter_Groups").ToString(); }
        }
        public string PrepareCenter_GroupByColumn
        {
            get { return TryFindResource("PrepareCenter_GroupByColumn").ToString(); }
        }
        public string PrepareCenter_GroupByRow
        {
            get { return TryFindResource("PrepareCenter_GroupByRow").ToString(); }
        }
        public string PrepareCenter_AddGroup
        {
            get { return TryFindResource("PrepareCenter_AddGroup").ToString(); }
        }
        public string PrepareCenter_GroupTips
        {
            get { return TryFindResource("PrepareCenter_GroupTips").ToString(); }
        }
        public string PrepareCenter_ContactManage
        {
            get { return TryFindResource("PrepareCenter_ContactManage").ToString(); }
        }
        /// <summary>
        /// The spacing in these getters differs from the ones above, but the lookup and the
        /// conversion are identical.
        /// </summary>
        public string PrepareCenter_GroupCount {
            get { return TryFindResource ( "PrepareCenter_GroupCount" ).ToString (); }
        }
        public string PrepareCenter_StudentsExist {
            get { return TryFindResource ( "PrepareCenter_StudentsExist" ).ToString (); }
        }
        public string PrepareCenter_StudentsOutGroup {
            get { return TryFindResource ( "PrepareCenter_StudentsOutGroup" ).ToString (); }
        }
        /// <summary>
        /// The key keeps this property's exact casing and spelling, PrepareCenter_closeProgrem, and
        /// a dictionary entry written any other way is not found.
        /// </summary>
        public string PrepareCenter_closeProgrem {
            get { return TryFindResource( "PrepareCenter_closeProgrem" ).ToString (); }
        }
        public string PrepareCenter_Resolution
        {
            get { return TryFindResource( "PrepareCenter_Resolution" ).ToString(); }
        }
        public string PrepareCenter_SelectCourseware
        {
            get { return TryFindResource( "PrepareCenter_SelectCourseware" ).ToString(); }
        }
        public string PrepareCenter_SelectTechClass
        {
            get { return TryFindResource( "PrepareCenter_SelectTechClass" ).ToString(); }
        }
        public string PrepareCenter_SetToolbar
        {
            get { return TryFindResource( "PrepareCenter_SetToolbar" ).ToString(); }
        }
        public string PrepareCenter_MoreClasses
        {
            get { return TryFindResource( "PrepareCenter_MoreClasses" ).ToString(); }
        }
        public string PrepareCenter_TeachingStopped
        {
            get { return TryFindResource( "PrepareCenter_TeachingStopped" ).ToString(); }
        }
        public string PrepareCenter_InTeaching
        {
            get { return TryFindResource( "PrepareCenter_InTeaching" ).ToString(); }
        }
        public string PrepareCenter_PreviewTeachingware
        {
            get { return TryFindResource( "PrepareCenter_PreviewTeachingware" ).ToString(); }
        }
        public string PrepareCenter_DeleteTeachingware
        {
            get { return TryFindResource( "PrepareCenter_DeleteTeachingware" ).ToString(); }
        }
        public string PrepareCenter_CheckLogOut
        {
            get { return TryFindResource( "PrepareCenter_CheckLogOut" ).ToString(); }
        }
        public string PrepareCenter_IpError
        {
            get { return TryFindResource( "PrepareCenter_IpError" ).ToString(); }
        }
        public string PrepareCenter_DonotHaveAccessToTheServer
        {
            get { return TryFindResource( "PrepareCenter_DonotHaveAccessToTheServer" ).ToString(); }
        }
        public string PrepareCenter_LoginIdNull
        {
            get { return TryFindResource( "PrepareCenter_LoginIdNull" ).ToString(); }
        }
        /// <summary>
        /// The lower-case systemConfig and cfg parts of these three keys must match the dictionary
        /// entries character for character.
        /// </summary>
        public string PrepareCenter_systemConfigIsChanged
        {
            get { return TryFindResource( "PrepareCenter_systemConfigIsChanged" ).ToString(); }
        }
        public string PrepareCenter_systemConfigSaveFaild
        {
            get { return TryFindResource( "PrepareCenter_systemConfigSaveFaild" ).ToString(); }
        }
        public string PrepareCenter_cfgSaveSuccess
        {
            get { return TryFindResource( "PrepareCenter_cfgSaveSuccess" ).ToString(); }
        }
        public string PrepareCenter_LowCoreTips
        {
            get { return TryFindResource( "PrepareCenter_LowCoreTips" ).ToString(); }
        }
        public string PrepareCenter_LowNeicunTips
        {
            get { return TryFindResource( "PrepareCenter_LowNeicunTips" ).ToString(); }
        }
        public string PrepareCenter_Limit10G
        {
            get { return TryFindResource( "PrepareCenter_Limit10G" ).ToString(); }
        }
        public string PrepareCenter_LowSystemVersionTips
        {
            get { return TryFindResource( "PrepareCenter_LowSystemVersionTips" ).ToString(); }
        }

        /// <summary>
        /// Each Null and Low pair below reads two independent keys; nothing in this class chooses
        /// between them, so deciding which message fits is left to the caller.
        /// </summary>
        public string PrepareCenter_NullAdobeTips
        {
            get { return TryFindResource( "PrepareCenter_NullAdobeTips" ).ToString(); }
        }

        public string PrepareCenter_LowAdobeTips
        {
            get { return TryFindResource( "PrepareCenter_LowAdobeTips" ).ToString(); }
        }

        public string PrepareCenter_NullOfficeTips
        {
            get { return TryFindResource( "PrepareCenter_NullOfficeTips" ).ToString(); }
        }

        public string PrepareCenter_LowOfficeTips
        {
            get { return TryFindResource( "PrepareCenter_LowOfficeTips" ).ToString(); }
        }

        public string PrepareCenter_NullFlashTips
        {
            get { return TryFindResource( "PrepareCenter_NullFlashTips" ).ToString(); }
        }

        public string PrepareCenter_LowFlashTips
        {
            get { return TryFindResource( "PrepareCenter_LowFlashTips" ).ToString(); }
        }
        /// <summary>
        /// Like every other getter, these three share no text with one another; each key is looked
        /// up on its own.
        /// </summary>
        public string PrepareCenter_ResourceDetail
        {
            get { return TryFindResource( "PrepareCenter_ResourceDetail" ).ToString(); }
        }
        public string PrepareCenter_ThreeMonthsNotUsed
        {
            get { return TryFindResource( "PrepareCenter_ThreeMonthsNotUsed" ).ToString(); }
        }
        public string PrepareCenter_OneMonthsNotUsed
        {
            get { return TryFindResource( "PrepareCenter_OneMonthsNotUsed" ).ToString(); }
        }
        public string PrepareCenter_RecentlyUsed
        {
            get { return TryFindResource( "PrepareCenter_RecentlyUsed" ).ToString(); }
        }
        public string PrepareCenter_SystemSettings
        {
            get { return TryFindResource( "PrepareCenter_SystemSettings" ).ToString(); }
        }
        public string PrepareCenter_Allowboot
        {
            get { return TryFindResource( "PrepareCenter_Allowboot" ).ToString(); }
        }
        public string PrepareCenter_ResourceSync
        {
            get { return TryFindResource( "PrepareCenter_ResourceSync" ).ToString(); }
        }

        public string PrepareCenter_NullNotification
        {
            get { return TryFindResource( "PrepareCenter_NullNotification" ).ToString(); }
        }
        public string PrepareCenter_UserOnline
        {
            get { return TryFindResource( "PrepareCenter_UserOnline" ).ToString(); }
        }
        /// <summary>
        /// PrepareCenter_FailedConnectServer here and PrepareCenter_ConnectServerFailed further
        /// down are two different keys, so using one property in place of the other reads a
        /// different dictionary entry.
        /// </summary>
        public string PrepareCenter_FailedConnectServer
        {
            get { return TryFindResource( "PrepareCenter_FailedConnectServer" ).ToString(); }
        }
        public string PrepareCenter_UserOffline
        {
            get { return TryFindResource( "PrepareCenter_UserOffline" ).ToString(); }
        }
        public string PrepareCenter_DetectedItemsAffectingTeachingCenter
        {
            get { return TryFindResource( "PrepareCenter_DetectedItemsAffectingTeachingCenter" ).ToString(); }
        }
        /// <summary>
        /// The mixed casing in AYnLocalContent is part of the key and must appear the same way in
        /// the dictionary.
        /// </summary>
        public string PrepareCenter_AYnLocalContent
        {
            get { return TryFindResource( "PrepareCenter_AYnLocalContent" ).ToString(); }
        }
        public string PrepareCenter_SureToDeleteCourseware
        {
            get { return TryFindResource( "PrepareCenter_SureToDeleteCourseware" ).ToString(); }
        }
        public string PrepareCenter_CheckNotification
        {
            get { return TryFindResource( "PrepareCenter_CheckNotification" ).ToString(); }
        }
        public string PrepareCenter_SaveConfigModify
        {
            get { return TryFindResource( "PrepareCenter_SaveConfigModify" ).ToString(); }
        }
        public string PrepareCenter_Download
        {
            get { return TryFindResource( "PrepareCenter_Download" ).ToString(); }
        }
        public string PrepareCenter_DownloadNew
        {
            get { return TryFindResource( "PrepareCenter_DownloadNew" ).ToString(); }
        }
        public string PrepareCenter_NoUserInfoCannotOpenResourceCenter
        {
            get { return TryFindResource( "PrepareCenter_NoUserInfoCannotOpenResourceCenter" ).ToString(); }
        }
        public string PrepareCenter_NoResourceCenterConfigCannotOpenResourceCenter
        {
            get { return TryFindResource( "PrepareCenter_NoResourceCenterConfigCannotOpenResourceCenter" ).ToString(); }
        }
        public string PrepareCenter_IsNullPrompt
        {
            get { return TryFindResource( "PrepareCenter_IsNullPrompt" ).ToString(); }
        }

        /// <summary>
        /// The key is spelled exactly PrepareCenter_cfg_P_AppCenter, including the lower-case cfg
        /// and the single P.
        /// </summary>
        public string PrepareCenter_cfg_P_AppCenter
        {
            get { return TryFindResource( "PrepareCenter_cfg_P_AppCenter" ).ToString(); }
        }
        /// <summary>
        /// This is the one property whose name and key differ: it reads the resource keyed
        /// PrepareCenter_Help, so a dictionary entry named PrepareCenter_cfg_Helper would never be
        /// used by it.
        /// </summary>
        public string PrepareCenter_cfg_Helper
        {
            get { return TryFindResource( "PrepareCenter_Help" ).ToString(); }
        }
        public string PrepareCenter_Prompt
        {
            get { return TryFindResource( "PrepareCenter_Prompt" ).ToString(); }
        }
        public string PrepareCenter_ChoiceCatalog
        {
            get { return TryFindResource( "PrepareCenter_ChoiceCatalog" ).ToString(); }
        }
        /// <summary>
        /// The word order differs from PrepareCenter_FailedConnectServer above, and the two are
        /// distinct keys.
        /// </summary>
        public string PrepareCenter_ConnectServerFailed
        {
            get { return TryFindResource( "PrepareCenter_ConnectServerFailed" ).ToString(); }
        }
        public string PrepareCenter_CantRemoveChangeModeTool
        {
            get { return TryFindResource( "PrepareCenter_CantRemoveChangeModeTool" ).ToString(); }
        }
        public string PrepareCenter_ToolsExceed
        {
            get { return TryFindResource( "PrepareCenter_ToolsExceed" ).ToString(); }
        }

        /// <summary>
        /// These Title_ keys keep their own casing, such as Lessonpackage with a lower-case p,
        /// which the dictionary entry must match.
        /// </summary>
        public string PrepareCenter_Title_EditLessonpackage
        {
            get { return TryFindResource( "PrepareCenter_Title_EditLessonpackage" ).ToString(); }
        }
        public string PrepareCenter_Title_StartPrepare
        {
            get { return TryFindResource( "PrepareCenter_Title_StartPrepare" ).ToString(); }
        }
        public string PrepareCenter_NumberOfPublishedTasks
        {
            get { return TryFindResource( "PrepareCenter_NumberOfPublishedTasks" ).ToString(); }
        }
        /// <summary>
        /// PrepareCenter_NumberOfPublishedTasks and PrepareCenter_NumberOfPublishedTask differ only
        /// by the final s and are separate entries; callers pick one, since the class applies no
        /// plural rule.
        /// </summary>
        public string PrepareCenter_NumberOfPublishedTask
        {
            get { return TryFindResource( "PrepareCenter_NumberOfPublishedTask" ).ToString(); }
        }
        public string PrepareCenter_NoPublishedTasks
        {
            get { return TryFindResource( "PrepareCenter_NoPublishedTasks" ).ToString(); }
        }
        public string PrepareCenter_UnitOfRanking
        {
            get { return TryFindResource( "PrepareCenter_UnitOfRanking" ).ToString(); }
        }
        /// <summary>
        /// To add a text, copy this pattern with the new key as both the property name and the
        /// argument, and add that key to the dictionaries that get loaded; otherwise the getter
        /// throws on read.
        /// </summary>
        public string PrepareCenter_UnitOfPoint {
            get { return TryFindResource ( "PrepareCenter_UnitOfPoint" ).ToString (); }
        }

        #region INotifyPropertyChanged成员
        /// <summary>
        /// Only OnPropertyChanged raises this event; no getter in this class does.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with this instance as the sender and the given arguments, and
        /// does nothing when no handler is attached. Passing new
        /// PropertyChangedEventArgs(string.Empty) or a null name tells WPF bindings that every
        /// property changed, so all bound texts are looked up again.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
        #endregion
    }
}
