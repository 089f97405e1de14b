/*
 * Exposes each localized text of the mind map module as a string property. Each getter looks up
 * the WPF resource with the same key at the moment the property is read. Nothing is cached, so a
 * value read after the resource dictionaries change reflects the new text. The class derives from
 * FrameworkElement, which supplies TryFindResource. It implements INotifyPropertyChanged so that
 * bindings can be told to re-read these properties through OnPropertyChanged.
 */
using System.ComponentModel;
using System.Windows;

namespace RalmeNix.MindMap.Language
{
    /// <summary>
    /// An instance created with new and never placed in a visual tree has no parent resources, so
    /// lookups search its own Resources and then the application-level and system resources. As a
    /// UIElement, it must be constructed on an STA thread.
    /// </summary>
    class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        /// <summary>
        /// TryFindResource returns null for a key that no dictionary holds, and calling ToString on
        /// that null throws NullReferenceException, so each property here throws rather than
        /// returning a placeholder when its key is absent. A resource that is not a string yields
        /// its ToString text.
        /// </summary>
        public string MindMap_DefaultSubjectContent => TryFindResource("MindMap_DefaultSubjectContent").ToString();

        public string MindMap_FailedObtainDetailsPush => TryFindResource("MindMap_FailedObtainDetailsPush").ToString();

        public string MindMap_Profile => TryFindResource("MindMap_Profile").ToString();

        public string MindMap_RoundedRect => TryFindResource("MindMap_RoundedRect").ToString();

        public string MindMap_Rect => TryFindResource("MindMap_Rect").ToString();

        public string MindMap_DottedRect => TryFindResource("MindMap_DottedRect").ToString();

        public string MindMap_SubjectsConnectionLine => TryFindResource("MindMap_SubjectsConnectionLine").ToString();

        public string MindMap_Line => TryFindResource("MindMap_Line").ToString();

        public string MindMap_FilletPolyline => TryFindResource("MindMap_FilletPolyline").ToString();

        public string MindMap_BrokenLine => TryFindResource("MindMap_BrokenLine").ToString();

        public string MindMap_DottedLine => TryFindResource("MindMap_DottedLine").ToString();

        public string MindMap_Curve => TryFindResource("MindMap_Curve").ToString();

        public string MindMap_EmptySubjectContent => TryFindResource("MindMap_EmptySubjectContent").ToString();

        public string MindMap_MindMapNameCanNotBeEmpty => TryFindResource("MindMap_MindMapNameCanNotBeEmpty").ToString();

        public string MindMap_AddSubSubject => TryFindResource("MindMap_AddSubSubject").ToString();

        public string MindMap_DoubleChickChangeContent => TryFindResource("MindMap_DoubleChickChangeContent").ToString();

        public string MindMap_OperationComplete => TryFindResource("MindMap_OperationComplete").ToString();

        public string MindMap_ExpandAll => TryFindResource("MindMap_ExpandAll").ToString();

        public string MindMap_CollapseAll => TryFindResource("MindMap_CollapseAll").ToString();

        public string MindMap_MindMapStrColor => TryFindResource("MindMap_MindMapStrColor").ToString();

        public string MindMap_MindMapLineColor => TryFindResource("MindMap_MindMapLineColor").ToString();

        public string MindMap_MindMapBGImage => TryFindResource("MindMap_MindMapBGImage").ToString();

        public string MindMap_EditTheme => TryFindResource("MindMap_EditTheme").ToString();

        public string MindMap_DeleteTheme => TryFindResource("MindMap_DeleteTheme").ToString();

        public string MindMap_AddRecord => TryFindResource("MindMap_AddRecord").ToString();

        public string MindMap_ModifyStyle => TryFindResource("MindMap_ModifyStyle").ToString();

        public string MindMap_TopicColor => TryFindResource("MindMap_TopicColor").ToString();

        public string MindMap_BoldText => TryFindResource("MindMap_BoldText").ToString();

        public string MindMap_CompressedFailed => TryFindResource("MindMap_CompressedFailed").ToString();

        public string MindMap_MergingDisplay => TryFindResource("MindMap_MergingDisplay").ToString();

        public string MindMap_FinishMindMap => TryFindResource("MindMap_FinishMindMap").ToString();

        public string MindMap_ReleasedNewTask => TryFindResource("MindMap_ReleasedNewTask").ToString();

        public string MindMap_MakesuerDeleteAttach => TryFindResource("MindMap_MakesuerDeleteAttach").ToString();

        public string MindMap_MakesuerSaveMindmap => TryFindResource("MindMap_MakesuerSaveMindmap").ToString();

        public string MindMap_PushMindMap => TryFindResource("MindMap_PushMindMap").ToString();

        public string MindMap_ReleaseMindMap => TryFindResource("MindMap_ReleaseMindMap").ToString();

        public string MindMap_MindmapAttachment => TryFindResource("MindMap_MindmapAttachment").ToString();

        public string MindMap_MindmapInformationEmpty => TryFindResource("MindMap_MindmapInformationEmpty").ToString();

        public string MindMap_GetMindmapDetailsFailure => TryFindResource("MindMap_GetMindmapDetailsFailure").ToString();

        public string MindMap_OfflineTeachingSave => TryFindResource("MindMap_OfflineTeachingSave").ToString();

        public string MindMap_PreviewTeachingSave => TryFindResource("MindMap_PreviewTeachingSave").ToString();

        public string MindMap_GetFileMD5failed => TryFindResource("MindMap_GetFileMD5failed").ToString();

        public string MindMap_ChangeAttachment => TryFindResource("MindMap_ChangeAttachment").ToString();

        public string MindMap_ImportLoading => TryFindResource("MindMap_ImportLoading").ToString();

        public string MindMap_ImportLoaded => TryFindResource("MindMap_ImportLoaded").ToString();

        public string MindMap_RecoverMegredState => TryFindResource("MindMap_RecoverMegredState").ToString();

        public string MindMap_TaskRecordDeleted => TryFindResource("MindMap_TaskRecordDeleted").ToString();

        public string MindMap_ReleaseOk => TryFindResource("MindMap_ReleaseOk").ToString();

        public string MindMap_EndSuccess => TryFindResource("MindMap_EndSuccess").ToString();

        /// <summary>
        /// Nothing in this class raises the event on its own; the properties have no backing
        /// fields, so a change is signalled only when other code calls OnPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This is public so outside code can trigger a refresh. An argument with a null or empty
        /// property name tells WPF bindings that every property changed, which covers all keys at
        /// once. With no subscribers the call does nothing.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }
    }
}
