/*
 * Exposes localized micro-course text as string properties read from WPF resources by key, reached
 * through one lazily created StringKey held by LanguageFactory. Each getter looks up its key at
 * the moment it is read, so nothing is cached and the result follows whatever resource
 * dictionaries are loaded then. OnPropertyChanged lets a caller tell bindings to read the
 * properties again.
 */
using System.ComponentModel;
using System.Windows;

namespace RalmeNix.MicroCurriculum.Language
{
    /// <summary>
    /// Callers use LanguageKeys instead of constructing StringKey, so one instance is shared.
    /// </summary>
    static class LanguageFactory
    {
        private static StringKey _languageKeys;
        public static StringKey LanguageKeys
        {
            // The instance is created on first access; since StringKey is a FrameworkElement, that
            // first access must happen on an STA thread with a WPF dispatcher, in practice the UI
            // thread.
            get { return _languageKeys ?? (_languageKeys = new StringKey()); }
        }
    }

    /// <summary>
    /// Deriving from FrameworkElement gives access to TryFindResource; an element outside any
    /// visual tree has no parent resources, so lookups fall through to application and system
    /// resources.
    /// </summary>
    class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised only when there are subscribers; args with an empty or null property
        /// name make WPF bindings re-read every property, for example after language dictionaries
        /// are swapped.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Every property below follows the same pattern: the property name equals the resource
        /// key, and TryFindResource returns null for an unknown key, so ToString then throws
        /// NullReferenceException.
        /// </summary>
        public string MicroCourse_IsSavePreTip
        {
            // The key is a string literal, so renaming the property leaves the lookup as it is,
            // while renaming the resource means editing this literal too.
            get { return TryFindResource("MicroCourse_IsSavePreTip").ToString(); }
        }

        public string MicroCourse_MaxTaskNumErr
        {
            get { return TryFindResource("MicroCourse_MaxTaskNumErr").ToString(); }
        }

        public string MicroCourse_RemoveAttachment
        {
            get { return TryFindResource("MicroCourse_RemoveAttachment").ToString(); }
        }

        public string MicroCourse_UpdatePreviewFailed
        {
            get { return TryFindResource("MicroCourse_UpdatePreviewFailed").ToString(); }
        }

        public string MicroCourse_UpdateSucuss
        {
            get { return TryFindResource("MicroCourse_UpdateSucuss").ToString(); }
        }

        public string MicroCourse_ReleasePre
        {
            get { return TryFindResource("MicroCourse_ReleasePre").ToString(); }
        }

        public string MicroCourse_TitleIsNullTip
        {
            get { return TryFindResource("MicroCourse_TitleIsNullTip").ToString(); }
        }

        public string MicroCourse_NoModificationsMicroCourse
        {
            get { return TryFindResource("MicroCourse_NoModificationsMicroCourse").ToString(); }
        }

        public string MicroCourse_TaskTitleIsNullTip
        {
            get { return TryFindResource("MicroCourse_TaskTitleIsNullTip").ToString(); }
        }

        public string MicroCourse_MinTaskErr
        {
            get { return TryFindResource("MicroCourse_MinTaskErr").ToString(); }
        }

        public string MicroCourse_ReleaseOk
        {
            get { return TryFindResource("MicroCourse_ReleaseOk").ToString(); }
        }

        public string MicroCourse_ReleaseTime
        {
            get { return TryFindResource("MicroCourse_ReleaseTime").ToString(); }
        }

        public string MicroCourse_FinishingTime
        {
            get { return TryFindResource("MicroCourse_FinishingTime").ToString(); }
        }

        public string MicroCourse_YouhaveNoClass
        {
            get { return TryFindResource("MicroCourse_YouhaveNoClass").ToString(); }
        }

        public string MicroCourse_YouHaveNotSelAnyClass
        {
            get { return TryFindResource("MicroCourse_YouHaveNotSelAnyClass").ToString(); }
        }

        public string MicroCourse_PublishTimeBehindFinishinTime
        {
            get { return TryFindResource("MicroCourse_PublishTimeBehindFinishinTime").ToString(); }
        }

        public string MicroCourse_PublishTimeAheadOfFinishTime
        {
            get { return TryFindResource("MicroCourse_PublishTimeAheadOfFinishTime").ToString(); }
        }

        public string MicroCourse_FinishiTimeAheadOfCurrTime
        {
            get { return TryFindResource("MicroCourse_FinishiTimeAheadOfCurrTime").ToString(); }
        }

        public string MicroCourse_OnlyOneResource
        {
            get { return TryFindResource("MicroCourse_OnlyOneResource").ToString(); }
        }

        public string MicroCourse_InsertResFailed
        {
            get { return TryFindResource("MicroCourse_InsertResFailed").ToString(); }
        }

        public string MicroCourse_CanNotInsertSuchRes
        {
            get { return TryFindResource("MicroCourse_CanNotInsertSuchRes").ToString(); }
        }

        public string MicroCourse_ResInsertInSingleTaskCounts
        {
            get { return TryFindResource("MicroCourse_ResInsertInSingleTaskCounts").ToString(); }
        }

        public string MicroCourse_OnleyOneExamPaperInsertInExamPaperTask
        {
            get { return TryFindResource("MicroCourse_OnleyOneExamPaperInsertInExamPaperTask").ToString(); }
        }

        public string MicroCourse_CanNotInsertSameRes
        {
            get { return TryFindResource("MicroCourse_CanNotInsertSameRes").ToString(); }
        }

        public string MicroCourse_ResourceInsertUnknownErr
        {
            get { return TryFindResource("MicroCourse_ResourceInsertUnknownErr").ToString(); }
        }

        public string MicroCourse_Head
        {
            get { return TryFindResource("MicroCourse_Head").ToString(); }
        }

        public string MicroCourse_Video
        {
            get { return TryFindResource("MicroCourse_Video").ToString(); }
        }

        public string MicroCourse_Paper
        {
            get { return TryFindResource("MicroCourse_Paper").ToString(); }
        }

        public string MicroCourse_Resource
        {
            get { return TryFindResource("MicroCourse_Resource").ToString(); }
        }
    }
}
