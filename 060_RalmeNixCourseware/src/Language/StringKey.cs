/*
 * Exposes localized text as read-only string properties, each of which looks up a named entry in
 * the WPF resource system and returns it as text. Deriving from FrameworkElement gives the class
 * TryFindResource, so every getter performs a fresh search on each read instead of caching.
 * Because of that, a swapped resource dictionary shows through on the next read. The
 * INotifyPropertyChanged event and its raising method are how data bindings that already read a
 * value learn they should read again, and nothing in the class raises that event on its own. Each
 * getter requires its key to resolve, since the lookup result is dereferenced directly.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using RalmeNix.Courseware.Language;

namespace RalmeNix.Courseware.Language
{
    /// <summary>
    /// As a FrameworkElement, the object has its own Resources and can take a place in an element
    /// tree, and these decide where TryFindResource begins looking. An instance with no parent and
    /// no local resources goes straight on to the application's resources, then to theme and system
    /// resources. The class carries no access modifier, so it is internal to its assembly.
    /// </summary>
    class StringKey : FrameworkElement, INotifyPropertyChanged
    {
        #region 学科
        /// <summary>
        /// Lookup trace for an instance with empty local Resources and no parent: the search for
        /// this key misses locally, then finds the entry in Application.Resources (for example in a
        /// merged language dictionary) and returns that object. ToString on a string gives back the
        /// same string. If no level defines the key, TryFindResource returns null and ToString
        /// throws NullReferenceException, so the key must exist in whichever dictionary is loaded.
        /// </summary>
        public string msg_YouHaveNoClassTellAdmin { get { return TryFindResource("msg_YouHaveNoClassTellAdmin").ToString(); } }
        #endregion

        #region INotifyPropertyChanged 成员

        /// <summary>
        /// The WPF binding engine subscribes here when a binding's source implements
        /// INotifyPropertyChanged. The getters below have no backing fields and no setters, so no
        /// value change inside this class triggers the event. A caller outside the class must raise
        /// it through OnPropertyChanged after replacing the dictionaries.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Passing a PropertyChangedEventArgs that names one property refreshes only bindings on
        /// that property, for example CourseWare_SaveBook. Passing null as the name tells WPF that
        /// every property changed, so all bound texts call their getters again and pick up the
        /// current dictionary.
        /// </summary>
        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // With no subscribers the event field is null and invoking it would throw
            // NullReferenceException; this check makes raising the event a no-op when nothing is
            // bound.
            if (PropertyChanged != null)
            {
                // The sender is this instance, which bindings compare against their source to
                // decide whether the notification concerns them.
                PropertyChanged(this, e);
            }

        }
        #endregion

        #region 通用语言

        #region 课件

        /// <summary>
        /// Each getter from here on repeats one pattern: it calls TryFindResource with a string
        /// literal and converts the hit with ToString. The key literal and the property name are
        /// separate strings, so renaming a property does not change which resource it reads.
        /// Editing a literal changes the lookup with no compile-time check. Nothing is cached, so
        /// every read walks the resource chain again.
        /// </summary>
        public string CourseWare_NewCourse { get { return TryFindResource("CourseWare_NewCourse").ToString(); } }
        public string CourseWare_SwitchTextBook { get { return TryFindResource("CourseWare_NoSelectCourse").ToString(); } }
        /// <summary>
        /// These properties have only getters, so bindings to them must be OneWay or OneTime. A
        /// binding left at TwoWay, the default for properties such as TextBox.Text, throws
        /// InvalidOperationException at runtime because the source cannot be written.
        /// </summary>
        public string CourseWare_SaveBook { get { return TryFindResource("CourseWare_SaveBook").ToString(); } }
        public string CourseWare_bookLogo { get { return TryFindResource("CourseWare_bookLogo").ToString(); } }
        public string CourseWare_openCourceConfirm { get { return TryFindResource("CourseWare_openCourceConfirm").ToString(); } }
        public string CourseWare_pleaseSelect { get { return TryFindResource("CourseWare_pleaseSelect").ToString(); } }
        public string CourseWare_CreateTeachingwareFailed { get { return TryFindResource("CourseWare_CreateTeachingwareFailed").ToString(); } }
        public string CourseWare_SwitchTextBookFailed { get { return TryFindResource("CourseWare_SwitchTextBookFailed").ToString(); } }
        /// <summary>
        /// Because the dictionary is consulted on each read, two reads separated by a dictionary
        /// swap return different texts. A label bound once keeps the earlier text until the event
        /// is raised for this property or for all properties.
        /// </summary>
        public string CourseWare_BookOpening { get { return TryFindResource("CourseWare_BookOpening").ToString(); } }
        public string CourseWare_InfoDownloading { get { return TryFindResource("CourseWare_InfoDownloading").ToString(); } }
        public string CourseWare_PPTType { get { return TryFindResource("CourseWare_PPTType").ToString(); } }
        public string CourseWare_TeachType { get { return TryFindResource("CourseWare_TeachType").ToString(); } }
        public string CourseWare_HotpotLoading { get { return TryFindResource("CourseWare_HotpotLoading").ToString(); } }
        public string CourseWare_LoadPrepareInfo { get { return TryFindResource("CourseWare_LoadPrepareInfo").ToString(); } }
        /// <summary>
        /// The getter returns the text form of the resource, not the resource object itself. A
        /// string entry comes back unchanged. An entry of another type, such as an image source or
        /// a brush, comes back as whatever that type's ToString yields, so readers of this property
        /// receive a string in every case.
        /// </summary>
        public string img_bookBottom { get { return TryFindResource("img_bookBottom").ToString(); } }
        public string CourseWare_GetReFileFailed { get { return TryFindResource("CourseWare_GetReFileFailed").ToString(); } }
        public string CourseWare_LastTeachPlan { get { return TryFindResource("CourseWare_LastTeachPlan").ToString(); } }
        public string CourseWare_NameCantEmpty { get { return TryFindResource("CourseWare_NameCantEmpty").ToString(); } }
        public string CourseWare_openCourse { get { return TryFindResource("CourseWare_openCourse").ToString(); } }
        public string CourseWare_EditName { get { return TryFindResource("CourseWare_EditName").ToString(); } }
        public string CourseWare_UploadingToughly { get { return TryFindResource("CourseWare_UploadingToughly").ToString(); } }
        /// <summary>
        /// CourseWare_UploadingFileFailed here and CourseWare_UploadingFileFailed2 further down are
        /// two independent keys. Each needs its own entry in every language dictionary, and
        /// defining one does not satisfy the other.
        /// </summary>
        public string CourseWare_UploadingFileFailed { get { return TryFindResource("CourseWare_UploadingFileFailed").ToString(); } }
        public string CourseWare_ExportingFile { get { return TryFindResource("CourseWare_ExportingFile").ToString(); } }
        public string CourseWare_FileView { get { return TryFindResource("CourseWare_FileView").ToString(); } }
        public string CourseWare_ExportingFail { get { return TryFindResource("CourseWare_ExportingFail").ToString(); } }
        public string CourseWare_ExportingSuccess { get { return TryFindResource("CourseWare_ExportingSuccess").ToString(); } }
        public string CourseWare_ExportingFailMessage { get { return TryFindResource("CourseWare_ExportingFailMessage").ToString(); } }
        public string CourseWare_Canceling { get { return TryFindResource("CourseWare_Canceling").ToString(); } }
        public string CourseWare_UpdateTime { get { return TryFindResource("CourseWare_UpdateTime").ToString(); } }
        public string CourseWare_Remark { get { return TryFindResource("CourseWare_Remark").ToString(); } }
        public string CourseWare_ImportingStop { get { return TryFindResource("CourseWare_ImportingStop").ToString(); } }
        public string CourseWare_SelectUploadBook { get { return TryFindResource("CourseWare_SelectUploadBook").ToString(); } }
        public string CourseWare_AddBook { get { return TryFindResource("CourseWare_AddBook").ToString(); } }
        public string CourseWare_NoBookNow { get { return TryFindResource("CourseWare_NoBookNow").ToString(); } }
        public string CourseWare_SetBookProp { get { return TryFindResource("CourseWare_SetBookProp").ToString(); } }
        public string CourseWare_Canceled { get { return TryFindResource("CourseWare_Canceled").ToString(); } }
        public string CourseWare_GetBookPageFail { get { return TryFindResource("CourseWare_GetBookPageFail").ToString(); } }
        /// <summary>
        /// No formatting happens in this getter: the dictionary text is returned exactly as stored,
        /// and any substitution of counts or indexes into it is left to whoever reads the property.
        /// </summary>
        public string CourseWare_GetBookPageCountNIndex { get { return TryFindResource("CourseWare_GetBookPageCountNIndex").ToString(); } }
        public string CourseWare_Unzipping { get { return TryFindResource("CourseWare_Unzipping").ToString(); } }
        public string CourseWare_UnzipFailed { get { return TryFindResource("CourseWare_UnzipFailed").ToString(); } }
        public string CourseWare_Unziped { get { return TryFindResource("CourseWare_Unziped").ToString(); } }
        public string CourseWare_AnalySuccess { get { return TryFindResource("CourseWare_AnalySuccess").ToString(); } }
        public string CourseWare_FileExistError { get { return TryFindResource("CourseWare_FileExistError").ToString(); } }
        public string CourseWare_CannotUploadEncryptedBook { get { return TryFindResource("CourseWare_CannotUploadEncryptedBook").ToString(); } }
        public string CourseWare_CoverNotExist { get { return TryFindResource("CourseWare_CoverNotExist").ToString(); } }
        public string CourseWare_Epub3NotSupport { get { return TryFindResource("CourseWare_Epub3NotSupport").ToString(); } }
        public string CourseWare_EpubDamaged { get { return TryFindResource("CourseWare_EpubDamaged").ToString(); } }
        public string CourseWare_UploadingFileFailed2 { get { return TryFindResource("CourseWare_UploadingFileFailed2").ToString(); } }
        public string CourseWare_FileImporting { get { return TryFindResource("CourseWare_FileImporting").ToString(); } }
        public string CourseWare_UploadEpubSuccess { get { return TryFindResource("CourseWare_UploadEpubSuccess").ToString(); } }
        public string CourseWare_SaveFailed { get { return TryFindResource("CourseWare_SaveFailed").ToString(); } }
        public string CourseWare_ResourceSaveFailed { get { return TryFindResource("CourseWare_ResourceSaveFailed").ToString(); } }
        public string CourseWare_normal { get { return TryFindResource("CourseWare_normal").ToString(); } }
        public string CourseWare_FileType { get { return TryFindResource("CourseWare_FileType").ToString(); } }
        public string CourseWare_Importing { get { return TryFindResource("CourseWare_Importing").ToString(); } }
        public string CourseWare_ImportSuccess { get { return TryFindResource("CourseWare_ImportSuccess").ToString(); } }
        public string CourseWare_ImportFail { get { return TryFindResource("CourseWare_ImportFail").ToString(); } }
        /// <summary>
        /// Despite the key name, a successful lookup of a string entry yields a non-null string.
        /// The only outcome other than dictionary text is the NullReferenceException thrown when
        /// the key is absent.
        /// </summary>
        public string CourseWare_Null { get { return TryFindResource("CourseWare_Null").ToString(); } }
        public string CourseWare_CourseWareHots { get { return TryFindResource("CourseWare_CourseWareHots").ToString(); } }
        public string CourseWare_CourseWareResourceList { get { return TryFindResource("CourseWare_CourseWareResourceList").ToString(); } }
        public string CourseWare_OnlineResource { get { return TryFindResource("CourseWare_OnlineResource").ToString(); } }
        public string CourseWare_CourseWareLoading { get { return TryFindResource("CourseWare_CourseWareLoading").ToString(); } }
        public string CourseWare_CourseWareDataError { get { return TryFindResource("CourseWare_CourseWareDataError").ToString(); } }
        public string CourseWare_CourseWareSaving { get { return TryFindResource("CourseWare_CourseWareSaving").ToString(); } }
        public string CourseWare_SpecialResource { get { return TryFindResource("CourseWare_SpecialResource").ToString(); } }
        public string CourseWare_TeachPlanCantOffLine { get { return TryFindResource("CourseWare_TeachPlanCantOffLine").ToString(); } }
        public string CourseWare_CourseWareExportFiles { get { return TryFindResource("CourseWare_CourseWareExportFiles").ToString(); } }
        /// <summary>
        /// Each read costs one walk from this element up through its parents plus the dictionary
        /// searches. A caller reading the same text repeatedly in a loop repeats that walk every
        /// time, because no result is kept.
        /// </summary>
        public string CourseWare_CatalogCreating { get { return TryFindResource("CourseWare_CatalogCreating").ToString(); } }
        public string CourseWare_CourseWareDataErrorCantExport { get { return TryFindResource("CourseWare_CourseWareDataErrorCantExport").ToString(); } }
        public string CourseWare_GettingCourseWareData { get { return TryFindResource("CourseWare_GettingCourseWareData").ToString(); } }
        public string CourseWare_GettingCourseWareDataError { get { return TryFindResource("CourseWare_GettingCourseWareDataError").ToString(); } }
        public string CourseWare_GettingResourceListInfo { get { return TryFindResource("CourseWare_GettingResourceListInfo").ToString(); } }
        public string CourseWare_GettingResourceListInfoError { get { return TryFindResource("CourseWare_GettingResourceListInfoError").ToString(); } }
        public string CourseWare_GettingBookInfo { get { return TryFindResource("CourseWare_GettingBookInfo").ToString(); } }
        public string CourseWare_GettingBookInfoError { get { return TryFindResource("CourseWare_GettingBookInfoError").ToString(); } }
        public string CourseWare_GettingBookHotInfo { get { return TryFindResource("CourseWare_GettingBookHotInfo").ToString(); } }
        public string CourseWare_GettingBookHotInfoError { get { return TryFindResource("CourseWare_GettingBookHotInfoError").ToString(); } }
        public string CourseWare_GettingBookFile { get { return TryFindResource("CourseWare_GettingBookFile").ToString(); } }
        public string CourseWare_GettingBookPage { get { return TryFindResource("CourseWare_GettingBookPage").ToString(); } }
        public string CourseWare_UnEncryptFail { get { return TryFindResource("CourseWare_UnEncryptFail").ToString(); } }
        public string CourseWare_GettingBookInternalDataFile { get { return TryFindResource("CourseWare_GettingBookInternalDataFile").ToString(); } }
        /// <summary>
        /// The result is text even when the entry describes a limit. This getter parses nothing, so
        /// it yields only the stored string and never a number.
        /// </summary>
        public string CourseWare_CatalogMaxNumber { get { return TryFindResource("CourseWare_CatalogMaxNumber").ToString(); } }
        public string CourseWare_Catalog { get { return TryFindResource("CourseWare_Catalog").ToString(); } }
        public string CourseWare_NewCatalog { get { return TryFindResource("CourseWare_NewCatalog").ToString(); } }
        public string CourseWare_SelectBooksCatalogToCreateCourseWare { get { return TryFindResource("CourseWare_SelectBooksCatalogToCreateCourseWare").ToString(); } }
        public string CourseWare_LoadingData { get { return TryFindResource("CourseWare_LoadingData").ToString(); } }
        public string CourseWare_CourseWareName { get { return TryFindResource("CourseWare_CourseWareName").ToString(); } }
        public string CourseWare_Creater { get { return TryFindResource("CourseWare_Creater").ToString(); } }
        public string CourseWare_NoCourseWare { get { return TryFindResource("CourseWare_NoCourseWare").ToString(); } }
        public string CourseWare_CourseWareDownload { get { return TryFindResource("CourseWare_CourseWareDownload").ToString(); } }
        public string CourseWare_ResourceNumbers { get { return TryFindResource("CourseWare_ResourceNumbers").ToString(); } }
        public string CourseWare_UnknowResource { get { return TryFindResource("CourseWare_UnknowResource").ToString(); } }
        public string CourseWare_SaveCourseWareFirst { get { return TryFindResource("CourseWare_SaveCourseWareFirst").ToString(); } }
        public string CourseWare_SaveEditCourseWare { get { return TryFindResource("CourseWare_SaveEditCourseWare").ToString(); } }
        public string CourseWare_OpenCourseWare { get { return TryFindResource("CourseWare_OpenCourseWare").ToString(); } }
        /// <summary>
        /// CourseWare_ResourceCantRepeat and the shorter CourseWare_CantRepeat below are distinct
        /// keys. The lookup never falls back from one key to a similar one, so each must be defined
        /// on its own.
        /// </summary>
        public string CourseWare_ResourceCantRepeat { get { return TryFindResource("CourseWare_ResourceCantRepeat").ToString(); } }
        public string CourseWare_CourseWareIsEditing { get { return TryFindResource("CourseWare_CourseWareIsEditing").ToString(); } }
        public string CourseWare_PrepareLogResource { get { return TryFindResource("CourseWare_PrepareLogResource").ToString(); } }
        public string CourseWare_ToBigCantPush { get { return TryFindResource("CourseWare_ToBigCantPush").ToString(); } }
        public string CourseWare_PushError { get { return TryFindResource("CourseWare_PushError").ToString(); } }
        public string CourseWare_ResourceOpenError { get { return TryFindResource("CourseWare_ResourceOpenError").ToString(); } }
        /// <summary>
        /// CreateNBrowse and CreateNBrowse2 read separate keys, and the dictionaries must define
        /// both for both getters to succeed.
        /// </summary>
        public string CourseWare_CreateNBrowse { get { return TryFindResource("CourseWare_CreateNBrowse").ToString(); } }
        public string CourseWare_CreateNBrowse2 { get { return TryFindResource("CourseWare_CreateNBrowse2").ToString(); } }
        public string CourseWare_NullData { get { return TryFindResource("CourseWare_NullData").ToString(); } }
        public string CourseWare_CreateOrOpen { get { return TryFindResource("CourseWare_CreateOrOpen").ToString(); } }
        public string CourseWare_Create { get { return TryFindResource("CourseWare_Create").ToString(); } }
        public string CourseWare_ImportPPT { get { return TryFindResource("CourseWare_ImportPPT").ToString(); } }
        public string CourseWare_ImportCourseWare { get { return TryFindResource("CourseWare_ImportCourseWare").ToString(); } }
        public string CourseWare_ExportCourseWare { get { return TryFindResource("CourseWare_ExportCourseWare").ToString(); } }
        public string CourseWare_More { get { return TryFindResource("CourseWare_More").ToString(); } }
        public string CourseWare_CantDragIn { get { return TryFindResource("CourseWare_CantDragIn").ToString(); } }
        public string CourseWare_CantRepeat { get { return TryFindResource("CourseWare_CantRepeat").ToString(); } }
        public string CourseWare_CantConvertToHot { get { return TryFindResource("CourseWare_CantConvertToHot").ToString(); } }
        public string CourseWare_CantOpenUrl { get { return TryFindResource("CourseWare_CantOpenUrl").ToString(); } }
        public string CourseWare_DragNormalResourceOnly { get { return TryFindResource("CourseWare_DragNormalResourceOnly").ToString(); } }
        public string CourseWare_ResourceDownloadError { get { return TryFindResource("CourseWare_ResourceDownloadError").ToString(); } }
        public string CourseWare_PPTCantPlay { get { return TryFindResource("CourseWare_PPTCantPlay").ToString(); } }
        /// <summary>
        /// String keys in a ResourceDictionary are matched by ordinal, case-sensitive equality. An
        /// entry keyed courseware_FileToBigCanDragInPPT would be a different key, and this getter
        /// would then throw when read.
        /// </summary>
        public string CourseWare_FileToBigCanDragInPPT { get { return TryFindResource("CourseWare_FileToBigCanDragInPPT").ToString(); } }
        public string CourseWare_PPTFileDragInOnly { get { return TryFindResource("CourseWare_PPTFileDragInOnly").ToString(); } }
        public string CourseWare_RemarkAreaCantDragIn { get { return TryFindResource("CourseWare_RemarkAreaCantDragIn").ToString(); } }
        public string CourseWare_ResourceDragInError { get { return TryFindResource("CourseWare_ResourceDragInError").ToString(); } }
        public string CourseWare_WaitForTime { get { return TryFindResource("CourseWare_WaitForTime").ToString(); } }
        public string CourseWare_SelectBookFirst { get { return TryFindResource("CourseWare_SelectBookFirst").ToString(); } }
        public string CourseWare_SelectTeachPlanFirst { get { return TryFindResource("CourseWare_SelectTeachPlanFirst").ToString(); } }
        public string CourseWare_SelectBookChapter { get { return TryFindResource("CourseWare_SelectBookChapter").ToString(); } }
        public string CourseWare_UploadBookError { get { return TryFindResource("CourseWare_UploadBookError").ToString(); } }
        public string CourseWare_BookPreviewError { get { return TryFindResource("CourseWare_BookPreviewError").ToString(); } }
        public string CourseWare_PPTSaveFail { get { return TryFindResource("CourseWare_PPTSaveFail").ToString(); } }
        public string CourseWare_PPTUploadFail { get { return TryFindResource("CourseWare_PPTUploadFail").ToString(); } }
        public string CourseWare_CourseWareSaveAs { get { return TryFindResource("CourseWare_CourseWareSaveAs").ToString(); } }
        public string CourseWare_PPTFile { get { return TryFindResource("CourseWare_PPTFile").ToString(); } }
        public string CourseWare_PPTFileOnly { get { return TryFindResource("CourseWare_PPTFileOnly").ToString(); } }
        public string CourseWare_ToBigCantImport { get { return TryFindResource("CourseWare_ToBigCantImport").ToString(); } }
        public string CourseWare_CheckImportPPT { get { return TryFindResource("CourseWare_CheckImportPPT").ToString(); } }
        public string CourseWare_FileIsNull { get { return TryFindResource("CourseWare_FileIsNull").ToString(); } }
        public string CourseWare_FileCantOpen { get { return TryFindResource("CourseWare_FileCantOpen").ToString(); } }
        public string CourseWare_FileCantOpen2 { get { return TryFindResource("CourseWare_FileCantOpen2").ToString(); } }
        public string CourseWare_CourseWareSaveAsSuccess { get { return TryFindResource("CourseWare_CourseWareSaveAsSuccess").ToString(); } }
        public string CourseWare_CourseWareSaveAsFail { get { return TryFindResource("CourseWare_CourseWareSaveAsFail").ToString(); } }
        public string CourseWare_CourseWareSaveSuccess { get { return TryFindResource("CourseWare_CourseWareSaveSuccess").ToString(); } }
        public string CourseWare_CourseWareSaveFail { get { return TryFindResource("CourseWare_CourseWareSaveFail").ToString(); } }
        public string CourseWare_ConfirmDeleteCatalog { get { return TryFindResource("CourseWare_ConfirmDeleteCatalog").ToString(); } }
        public string CourseWare_CourseWareDeleteSuccess { get { return TryFindResource("CourseWare_CourseWareDeleteSuccess").ToString(); } }
        public string CourseWare_ConfirmDelete { get { return TryFindResource("CourseWare_ConfirmDelete").ToString(); } }
        public string CourseWare_CourseWareSaveFirst { get { return TryFindResource("CourseWare_CourseWareSaveFirst").ToString(); } }
        public string CourseWare_CourseWareCantExport { get { return TryFindResource("CourseWare_CourseWareCantExport").ToString(); } }
        public string CourseWare_CourseWareSaveAsTo { get { return TryFindResource("CourseWare_CourseWareSaveAsTo").ToString(); } }
        public string CourseWare_InputCourseWareName { get { return TryFindResource("CourseWare_InputCourseWareName").ToString(); } }
        public string CourseWare_ConfirmSaveCatalog { get { return TryFindResource("CourseWare_ConfirmSaveCatalog").ToString(); } }
        public string CourseWare_ConfirmSaveCourseWare { get { return TryFindResource("CourseWare_ConfirmSaveCourseWare").ToString(); } }
        public string CourseWare_CourseWareType { get { return TryFindResource("CourseWare_CourseWareType").ToString(); } }
        public string CourseWare_CourseWareProperty { get { return TryFindResource("CourseWare_CourseWareProperty").ToString(); } }
        public string CourseWare_CourseWareShareRange { get { return TryFindResource("CourseWare_CourseWareShareRange").ToString(); } }
        /// <summary>
        /// The numbered variant is looked up independently of CourseWare_CourseWareShareRange, and
        /// both entries must exist in each dictionary for both getters to succeed.
        /// </summary>
        public string CourseWare_CourseWareShareRange2 { get { return TryFindResource("CourseWare_CourseWareShareRange2").ToString(); } }
        public string CourseWare_TypeSelf { get { return TryFindResource("CourseWare_TypeSelf").ToString(); } }
        public string CourseWare_BookNChapter { get { return TryFindResource("CourseWare_BookNChapter").ToString(); } }
        public string CourseWare_Property { get { return TryFindResource("CourseWare_Property").ToString(); } }
        public string CourseWare_BookSelect { get { return TryFindResource("CourseWare_BookSelect").ToString(); } }
        public string CourseWare_ChapterSelect { get { return TryFindResource("CourseWare_ChapterSelect").ToString(); } }
        public string CourseWare_ResourceUploadError { get { return TryFindResource("CourseWare_ResourceUploadError").ToString(); } }
        public string CourseWare_NewCourseWareError { get { return TryFindResource("CourseWare_NewCourseWareError").ToString(); } }
        public string CourseWare_ImportDataError { get { return TryFindResource("CourseWare_ImportDataError").ToString(); } }
        public string CourseWare_ResourceIsNull { get { return TryFindResource("CourseWare_ResourceIsNull").ToString(); } }
        public string CourseWare_CourseWareUserDataError { get { return TryFindResource("CourseWare_CourseWareUserDataError").ToString(); } }
        public string CourseWare_UploadBookFail { get { return TryFindResource("CourseWare_UploadBookFail").ToString(); } }
        public string CourseWare_UnEncryptBookFail { get { return TryFindResource("CourseWare_UnEncryptBookFail").ToString(); } }
        public string CourseWare_UnEncryptBook { get { return TryFindResource("CourseWare_UnEncryptBook").ToString(); } }
        public string CourseWare_NoVersionData { get { return TryFindResource("CourseWare_NoVersionData").ToString(); } }
        public string CourseWare_VersionDataError { get { return TryFindResource("CourseWare_VersionDataError").ToString(); } }
        public string CourseWare_UnEncryptCourseWareFail { get { return TryFindResource("CourseWare_UnEncryptCourseWareFail").ToString(); } }
        public string CourseWare_ImportCourseWareSuccess { get { return TryFindResource("CourseWare_ImportCourseWareSuccess").ToString(); } }
        public string CourseWare_ImportResourList { get { return TryFindResource("CourseWare_ImportResourList").ToString(); } }
        public string CourseWare_ImportHotList { get { return TryFindResource("CourseWare_ImportHotList").ToString(); } }
        public string CourseWare_ImportCourseWareData { get { return TryFindResource("CourseWare_ImportCourseWareData").ToString(); } }
        /// <summary>
        /// The literal, including its doubled underscore, is the exact key the dictionaries must
        /// define. Because matching is ordinal, an entry written with a single underscore is a
        /// different key, and this getter would throw.
        /// </summary>
        public string CourseWare__ImportPPTCourseWareFail { get { return TryFindResource("CourseWare__ImportPPTCourseWareFail").ToString(); } }
        public string CourseWare_ImportPPTCourseWare { get { return TryFindResource("CourseWare_ImportPPTCourseWare").ToString(); } }
        public string CourseWare_CourseWareNoBookDataError { get { return TryFindResource("CourseWare_CourseWareNoBookDataError").ToString(); } }
        public string CourseWare_CourseWareDataError2 { get { return TryFindResource("CourseWare_CourseWareDataError2").ToString(); } }
        public string CourseWare_ImportBookData { get { return TryFindResource("CourseWare_ImportBookData").ToString(); } }
        public string CourseWare_LoadingCourseWareData { get { return TryFindResource("CourseWare_LoadingCourseWareData").ToString(); } }
        public string CourseWare_UnzipCourseWareData { get { return TryFindResource("CourseWare_UnzipCourseWareData").ToString(); } }
        public string CourseWare_UserSchoolDataError { get { return TryFindResource("CourseWare_UserSchoolDataError").ToString(); } }
        public string CourseWare_GetDataError { get { return TryFindResource("CourseWare_GetDataError").ToString(); } }
        public string CourseWare_WrittingData { get { return TryFindResource("CourseWare_WrittingData").ToString(); } }
        public string CourseWare_GettingData { get { return TryFindResource("CourseWare_GettingData").ToString(); } }
        public string CourseWare_XmlFileLoadError { get { return TryFindResource("CourseWare_XmlFileLoadError").ToString(); } }
        public string CourseWare_XmlFileParseError { get { return TryFindResource("CourseWare_XmlFileParseError").ToString(); } }
        public string CourseWare_DownloadPPTCourseWare { get { return TryFindResource("CourseWare_DownloadPPTCourseWare").ToString(); } }
        public string CourseWare_ExportCourseWaring { get { return TryFindResource("CourseWare_ExportCourseWaring").ToString(); } }
        public string CourseWare_ExportCourseWareSuccess { get { return TryFindResource("CourseWare_ExportCourseWareSuccess").ToString(); } }
        public string CourseWare_ExportCourseWareFail { get { return TryFindResource("CourseWare_ExportCourseWareFail").ToString(); } }
        public string CourseWare_ConfirmUpdateBook { get { return TryFindResource("CourseWare_ConfirmUpdateBook").ToString(); } }
        public string CourseWare_UpdateBookSuccess { get { return TryFindResource("CourseWare_UpdateBookSuccess").ToString(); } }
        public string CourseWare_UpdateBookFail { get { return TryFindResource("CourseWare_UpdateBookFail").ToString(); } }
        public string CourseWare_ConfirmDeleteBook { get { return TryFindResource("CourseWare_ConfirmDeleteBook").ToString(); } }
        public string CourseWare_EditBook { get { return TryFindResource("CourseWare_EditBook").ToString(); } }
        public string CourseWare_DeletedBooksTips { get { return TryFindResource("CourseWare_DeletedBooksTips").ToString(); } }
        public string CourseWare_TextBook { get { return TryFindResource("CourseWare_TextBook").ToString(); } }
        public string CourseWare_ReferenceBook { get { return TryFindResource("CourseWare_ReferenceBook").ToString(); } }
        public string CourseWare_OutsideReading { get { return TryFindResource("CourseWare_OutsideReading").ToString(); } }
        public string CourseWare_InsertDoing { get { return TryFindResource("CourseWare_InsertDoing").ToString(); } }
        public string CourseWare_IsHaveReferences { get { return TryFindResource("CourseWare_IsHaveReferences").ToString(); } }
        public string CourseWare_IsHaveCourseHour { get { return TryFindResource("CourseWare_IsHaveCourseHour").ToString(); } }
        /// <summary>
        /// Underscores carry no structure for the lookup. The whole literal, including its second
        /// underscore segment, is one flat key in the dictionary.
        /// </summary>
        public string CourseWare_NoBook_RightTopCreate { get { return TryFindResource("CourseWare_NoBook_RightTopCreate").ToString(); } }
        public string CourseWare_NoBookData { get { return TryFindResource("CourseWare_NoBookData").ToString(); } }
        public string CourseWare_LayerTeachSet { get { return TryFindResource("CourseWare_LayerTeachSet").ToString(); } }
        public string CourseWare_SelfMadeBook { get { return TryFindResource("CourseWare_SelfMadeBook").ToString(); } }
        public string CourseWare_ModifyBook { get { return TryFindResource("CourseWare_ModifyBook").ToString(); } }
        public string CourseWare_CantRemoveUsedBook { get { return TryFindResource("CourseWare_CantRemoveUsedBook").ToString(); } }
        public string CourseWare_DeleteSuccess { get { return TryFindResource("CourseWare_DeleteSuccess").ToString(); } }
        public string CourseWare_DeleteFail { get { return TryFindResource("CourseWare_DeleteFail").ToString(); } }
        public string CourseWare_ChildChapter { get { return TryFindResource("CourseWare_ChildChapter").ToString(); } }
        public string CourseWare_NewChapter { get { return TryFindResource("CourseWare_NewChapter").ToString(); } }
        /// <summary>
        /// This is the last entry of the courseware group. To add a new text, declare another
        /// getter in the same pattern and add the matching key to every language dictionary that
        /// can be loaded, because a dictionary missing the key makes the getter throw on first
        /// read.
        /// </summary>
        public string CourseWare_SelfMadeBookMustOneChapter { get { return TryFindResource("CourseWare_SelfMadeBookMustOneChapter").ToString(); } }


        #endregion
        #endregion
    }
}
