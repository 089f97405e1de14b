/*
 * Response model for the getActivitieResourceList call: a page of resource entries, per-type
 * counts, a server result and the total count as a string. Newtonsoft fills each
 * ActivitieResourceInfo from the reply, and the UI also binds to it. Every property with a backing
 * field raises ModelBase's RaisePropertyChanged with its own name. JsonIgnore marks client-side
 * state that is neither read from nor written to the JSON. Attachment and ResourceNum are plain
 * data with no change notification.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.ActivitieResourceList
{
    [Portal(ProtalName = "getActivitieResourceList", IsNeedCache = true, CacheType = CacheType.ResourceCache, OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.Resource)]
    public class GetActivitieResourceListResp : IRespBase
    {
        public List<ActivitieResourceInfo> resourceList { get; set; }
        public List<ResourceNum> resourceNumList { get; set; }
        public ServerResult serverResult { get; set; }
        /// <summary>
        /// Total across all pages, kept as text, so it must be parsed before any arithmetic such as
        /// a page count.
        /// </summary>
        public string totalCount { get; set; }
    }

    public class ActivitieResourceInfo : ModelBase, IParameter
    {

        public string chapterId { get; set; }
        private string _catalogId;
        /// <summary>
        /// Client-side only: Newtonsoft skips it, so it stays null after deserialization until
        /// something sets it. It is separate from the serialized chapterId and catalogName.
        /// </summary>
        [JsonIgnore]
        public string CatalogId
        {
            get { return _catalogId; }
            set
            {
                _catalogId = value;
                // The string passed to RaisePropertyChanged must match the property name exactly,
                // here and in every setter below. Otherwise bindings on that property do not
                // refresh, so renaming a property means updating its string too.
                RaisePropertyChanged("CatalogId");
            }
        }
        public string catalogName { get; set; }
        public string clickTimes { get; set; }
        public string contentKey { get; set; }
        public string contentNo { get; set; }
        public string createName { get; set; }
        public string createTime { get; set; }
        public string creator { get; set; }
        public string downTimes { get; set; }
        public string grade { get; set; }
        public string gradeName { get; set; }
        private string _isFavorite;
        /// <summary>
        /// Serialized and notifying, so a local change to this flag updates bound views.
        /// Deserialization goes through this setter, so it raises the event as well.
        /// </summary>
        public string isFavorite
        {
            get { return _isFavorite; }
            set
            {
                _isFavorite = value;
                RaisePropertyChanged("isFavorite");
            }
        }
        public string isBoutique { get; set; }
        private string _isDownloaded;
        public string isDownloaded
        {
            get { return _isDownloaded; }
            set
            {
                _isDownloaded = value;
                RaisePropertyChanged("isDownloaded");
            }
        }
        public string isEncrypt { get; set; }
        public string isHot { get; set; }
        public string isRecommend { get; set; }
        public string lastUpdateTime { get; set; }
        public string publisher { get; set; }
        public string referTimes { get; set; }
        public string resourcesId { get; set; }
        public string resourcesName { get; set; }
        public string resourcesType { get; set; }
        public string resourcesTypeName { get; set; }
        public string respackagepath { get; set; }
        public string schoolSection { get; set; }
        public string schoolSectionName { get; set; }
        public string score { get; set; }
        public string shareRange { get; set; }
        public string shareRangeName { get; set; }
        public string status { get; set; }
        public string statusName { get; set; }
        public string subContentType { get; set; }
        public string subMediaFormat { get; set; }
        public string subjectId { get; set; }
        public string subjectName { get; set; }
        public string term { get; set; }
        public string termName { get; set; }
        /// <summary>
        /// Filled from the reply. TempAttachmentList below is a separate JsonIgnore list, so
        /// changing one never touches the other. Neither is observable: adding to either List
        /// raises nothing, and only assigning a new list to TempAttachmentList notifies.
        /// </summary>
        public List<Attachment> attachmentList { get; set; }
        private List<Attachment> _tempAttachmentList { get; set; }
        [JsonIgnore]
        public List<Attachment> TempAttachmentList
        {
            get { return _tempAttachmentList; }
            set
            {
                _tempAttachmentList = value;
                RaisePropertyChanged("TempAttachmentList");
            }
        }
        private string _publishStatus;
        public string publishStatus
        {
            get { return _publishStatus; }
            set { _publishStatus = value; RaisePropertyChanged("publishStatus"); }
        }
        private string _publishRange;
        [JsonIgnore]
        public string PublishRange
        {
            get { return _publishRange; }
            // The setter raises the notification for PublishRange, so a binding to
            // PublishRange is told when this value changes.
            set { _publishRange = value; RaisePropertyChanged("PublishRange"); }
        }

        /// <summary>
        /// Replacing the collection raises courseRecordOfTeacherList. Adding or removing items
        /// raises ObservableCollection's own collection events instead.
        /// </summary>
        private ObservableCollection<OutdatedCourseRecord> _courseRecordOfTeacherList { get; set; }
        [JsonIgnore]
        public ObservableCollection<OutdatedCourseRecord> courseRecordOfTeacherList
        {
            get { return _courseRecordOfTeacherList; }
            set
            {
                _courseRecordOfTeacherList = value;
                RaisePropertyChanged("courseRecordOfTeacherList");
            }
        }
        [JsonIgnore]
        private string _epubId
        {
            get;
            set;
        }
        [JsonIgnore]
        public string EpubId
        {
            get 
            {
                return _epubId;
            }
            set
            {
                _epubId = value;
                RaisePropertyChanged("EpubId");
            }
        }
        /// <summary>
        /// Typed as object, so Newtonsoft stores a JSON object or array here as a JObject or
        /// JArray, not as a model class.
        /// </summary>
        public object primaryObject { get; set; }

        /// <summary>
        /// Client-side counter with no notification, so bindings do not see changes to it.
        /// </summary>
        [JsonIgnore]
        public int ReqDownStatusTime { get; set; }

        #region 前台用
        /// <summary>
        /// Both properties in this region are UI state, excluded from JSON and notifying, and both
        /// are 0 until set.
        /// </summary>
        private int _recordTotalNum;
        [JsonIgnore]
        public int RecordTotalNum
        {
            get { return _recordTotalNum; }
            set { _recordTotalNum = value;RaisePropertyChanged("RecordTotalNum"); }
        }

        private int _recordPageIndex;
        [JsonIgnore]
        public int RecordPageIndex
        {
            get { return _recordPageIndex; }
            set { _recordPageIndex = value; RaisePropertyChanged("RecordPageIndex"); }
        }
        #endregion
    }

    public class Attachment
    {
        public string format { get; set; }
        public string resourceCode { get; set; }
        public string resourceId { get; set; }
        public string resourceName { get; set; }
        public string subContentType { get; set; }
    }

    public class ResourceNum
    {
        /// <summary>
        /// num arrives as an int, while the response's totalCount stays a string.
        /// </summary>
        public int num { get; set; }
        public string resourceType { get; set; }
        public string resourceTypeName { get; set; }
    }



}
