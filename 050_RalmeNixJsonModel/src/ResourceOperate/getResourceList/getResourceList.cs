/*
 * Defines the getResourceList portal exchange and the resource model it returns. The request holds
 * filters, a search key, conditions, ordering, pagination and resource type codes, and its
 * attribute asks for search-list caching in the resource center module. The response holds the
 * resources with a totalCount. Each resource is a bindable model: several setters raise
 * PropertyChanged, alias properties expose its fields under shared resource names, and
 * LastUpdateTime and DownloadedStatus are computed from stored strings. resourceNum carries a
 * per-type count with a bindable wrapper.
 */
namespace RalmeNix.JsonModel.ResourceOperate.getResourceList
{
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.ResourceOperate.getResourcesNumber;
    using RalmeNix.LaunchMVVM.Model;
    using Newtonsoft.Json;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Collections.ObjectModel;

    [Portal(ProtalName="getResourceList", IsNeedCache=true, CacheType=CacheType.SearchList, Module=ModuleEnum.ResourceCenter)]
    public class GetResourceListReq : ISearchResourcesBase, IReqBase
    {
        /// <summary>
        /// Because it is const, its value of 20 is compiled into any code that uses it, so changing
        /// it means rebuilding those callers.
        /// </summary>
        public const int DefaultSize = 20;

        public string isRecommend { get; set; }

        public string chapterId { get; set; }

        public string myResource { get; set; }

        public string shareRange { get; set; }

        public string visitFlag { get; set; }

        public string searchKey { get; set; }

        public List<SearchCondition> searchConditionList { get; set; }

        public List<OrderMethod> orderMethodList { get; set; }

        public Pagination pagination { get; set; }

        public ObservableCollection<string> resourceTypeList { get; set; }
    }

    /// <summary>
    /// Carries the same portal name as the request but no caching arguments.
    /// </summary>
    [Serializable]
    [Portal(ProtalName="getResourceList")]
    public class GetResourceListResp : IRespBase
    {
        public ObservableCollection<resource> resourceList { get; set; }

        public ServerResult serverResult { get; set; }

        public int totalCount { get; set; }
    }

    [Serializable]
    public class resource : ModelBase, IResourceCache, IResourceKey, IResourceType, IParameter
    {
        private string _referTimes;
        private string _fileUrl;
        private string _isDownloaded;
        private string _isFavorite;
        private bool _isAllowUse;

        public string chapterId { get; set; }

        public string clickTimes { get; set; }

        public string contentNo { get; set; }

        public string contentType { get; set; }

        public string createName { get; set; }

        public string createTime { get; set; }

        public string creator { get; set; }

        public string downTimes { get; set; }

        public string fileId { get; set; }

        public string fileSize { get; set; }

        /// <summary>
        /// fileUrl, referTimes, isFavorite and IsAllowUse raise PropertyChanged on every
        /// assignment, with no equality check.
        /// </summary>
        public string fileUrl
        {
            get => 
                this._fileUrl;
            set
            {
                this._fileUrl = value;
                base.RaisePropertyChanged("fileUrl");
            }
        }

        /// <summary>
        /// Kept out of JSON, so folderId is only ever set locally.
        /// </summary>
        [JsonIgnore]
        public string folderId { get; set; }

        public string format { get; set; }

        public string grade { get; set; }

        public string gradeName { get; set; }

        public string isEncrypt { get; set; }

        public string mediaformat { get; set; }

        public string mediaformatName { get; set; }

        public string publisher { get; set; }

        public string referTimes
        {
            get => 
                this._referTimes;
            set
            {
                this._referTimes = value;
                base.RaisePropertyChanged("referTimes");
            }
        }

        public string resourcesId { get; set; }

        public string resourcesName { get; set; }

        public string resourcesType { get; set; }

        public string resourcesTypeName { get; set; }

        public string respackagepath { get; set; }

        public string isRecommend { get; set; }

        public string isBoutique { get; set; }

        public string shareRange { get; set; }

        public string shareRangeName { get; set; }

        public string schoolSection { get; set; }

        public string schoolSectionName { get; set; }

        public string score { get; set; }

        public string status { get; set; }

        public string statusName { get; set; }

        public string subContentType { get; set; }

        public string subjectId { get; set; }

        public string subjectName { get; set; }

        public string streamUrl { get; set; }

        public string subMediaFormat { get; set; }

        public string term { get; set; }

        public string termName { get; set; }

        public string typeLevelLabelName { get; set; }

        public string relativePath { get; set; }

        public string isHot { get; set; }

        public string fileMd5 { get; set; }

        public string isStreamFile { get; set; }

        public string clientCode { get; set; }

        public string lastUpdateTime { get; set; }

        /// <summary>
        /// Parses lastUpdateTime with Convert.ToDateTime under the current culture on every read
        /// and formats it as month-day hour:minute, dropping the year and seconds. A null string
        /// yields DateTime.MinValue, and text that does not parse throws FormatException. Because
        /// it is a public getter without JsonIgnore, a serializer that writes public properties
        /// also reads it.
        /// </summary>
        public string LastUpdateTime =>
            Convert.ToDateTime(this.lastUpdateTime).ToString("MM-dd HH:mm");

        public string isDownloaded
        {
            get
            {
                // A null or empty value reads as "1", so a resource with no download state gets
                // the downloaded text from DownloadedStatus.
                if (string.IsNullOrEmpty(this._isDownloaded))
                {
                    return "1";
                }
                return this._isDownloaded;
            }
            set
            {
                this._isDownloaded = value;
                base.RaisePropertyChanged("isDownloaded");
                // DownloadedStatus is computed from isDownloaded, so its change is raised here as
                // well; otherwise bound status text would not refresh.
                base.RaisePropertyChanged("DownloadedStatus");
            }
        }

        public string DownloadedStatus
        {
            get
            {
                // Maps "0" to a prompt saying the item is still in the cloud and can be synced
                // down, "1" to downloaded, and "2" to a please-wait message. Any other value, such
                // as "3", maps to download failed.
                switch (this.isDownloaded)
                {
                    case "0":
                        return "我还在云上,点击同步,拉我下来吧";
                    case "1":
                        return "已下载";
                    case "2":
                        return "我正在赶来的路上,请稍等!";
                    default:
                        return "下载失败";
                }
            }
        }

        public string isFavorite
        {
            get => 
                this._isFavorite;
            set
            {
                this._isFavorite = value;
                base.RaisePropertyChanged("isFavorite");
            }
        }

        /// <summary>
        /// resourceVersion reads and writes publisher, so both names share one stored value.
        /// </summary>
        public string resourceVersion
        {
            get => 
                this.publisher;
            set => 
                this.publisher = value;
        }

        public string resourceCode
        {
            get => 
                this.contentNo;
            set => 
                this.contentNo = value;
        }

        public string sectionId
        {
            get => 
                this.schoolSection;
            set => 
                this.schoolSection = value;
        }

        public string gradeId
        {
            get => 
                this.grade;
            set => 
                this.grade = value;
        }

        public string termId
        {
            get => 
                this.term;
            set => 
                this.term = value;
        }

        /// <summary>
        /// creatorId maps to creator, and CreatorName below maps to createName; these are two
        /// separate values.
        /// </summary>
        public string creatorId
        {
            get => 
                this.creator;
            set => 
                this.creator = value;
        }

        public string questionType { get; set; }

        public string contentKey { get; set; }

        public string fromTw { get; set; }

        public int submitState { get; set; }

        [JsonIgnore]
        public bool IsAllowUse
        {
            get => 
                this._isAllowUse;
            set
            {
                this._isAllowUse = value;
                base.RaisePropertyChanged("IsAllowUse");
            }
        }

        [JsonIgnore]
        public string jsonPath { get; set; }

        /// <summary>
        /// The getter always returns true and the setter discards its value.
        /// </summary>
        public bool isCanQuery
        {
            get => 
                true;
            set
            {
            }
        }

        [JsonIgnore]
        public long UnSyncTimes { get; set; }

        [JsonIgnore]
        public string Reserve { get; set; }

        public string CreatorName
        {
            get => 
                this.createName;
            set => 
                this.createName = value;
        }

        /// <summary>
        /// OldId and ReqDownStatusTime are marked JsonIgnore, so after deserialization they start
        /// at null and 0.
        /// </summary>
        [JsonIgnore]
        public string OldId { get; set; }

        [JsonIgnore]
        public int ReqDownStatusTime { get; set; }

        public string wordPath { get; set; }

        public string isFromEcp { get; set; }

        public string isallowdownload { get; set; }
    }

    [Serializable]
    public class resourceNum : ModelBase
    {
        private bool _isChecked;

        /// <summary>
        /// Kept out of JSON, and the setter raises a notification on every assignment.
        /// </summary>
        [JsonIgnore]
        public bool IsChecked
        {
            get => 
                this._isChecked;
            set
            {
                this._isChecked = value;
                base.RaisePropertyChanged("IsChecked");
            }
        }

        public string resourceTypeName { get; set; }

        /// <summary>
        /// num is the serialized count. Setting it directly, as a deserializer does, raises no
        /// notification.
        /// </summary>
        public int num { get; set; }

        /// <summary>
        /// Num is an unserialized wrapper over num that raises "Num" on set. Setting Num to 5
        /// stores 5 in num and notifies, while setting num to 5 changes the value with no
        /// notification, so bindings that need updates should use Num.
        /// </summary>
        [JsonIgnore]
        public int Num
        {
            get => 
                this.num;
            set
            {
                this.num = value;
                base.RaisePropertyChanged("Num");
            }
        }

        public string resourcetype { get; set; }
    }
}
