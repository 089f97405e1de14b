/*
 * Models one content resource on top of ContentBase, whose name property raises change
 * notifications. Many properties are aliases that read and write another member under a second
 * name. resourcesId, resourceCode, resourcesName, sectionId, gradeId, termId, creatorId and
 * shareRange share storage with contentId, ContentBase.contentNo, ContentBase.name, schoolSection,
 * grade, term, publishUserId and shareing. A few setters raise PropertyChanged for binding, and
 * members marked JsonIgnore stay local and are skipped by Newtonsoft.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.LaunchMVVM.Model;
    using Newtonsoft.Json;
    using global::System;
    using global::System.Collections.Generic;

    [Serializable]
    public class Content : ContentBase, IResourceCache, IResourceKey
    {
        private string _author;
        private bool _isCanQuery = true;
        private string _isFavority;
        private string _format;
        private string _description;
        /// <summary>
        /// NotEncrypt and NormalStatus are both "1", so only the field being compared tells which
        /// meaning applies.
        /// </summary>
        public const string NotEncrypt = "1";
        public const string NormalStatus = "1";
        public const string ReadEncrypt = "2";

        /// <summary>
        /// Reads _author, the field the author setter writes. Setting this property goes through
        /// author and then raises a notification under the name CreatorName.
        /// </summary>
        public string CreatorName
        {
            get => 
                this._author;
            set
            {
                this.author = value;
                base.RaisePropertyChanged("CreatorName");
            }
        }

        public string catalogId { get; set; }

        public string clikcTimes { get; set; }

        public string referTimes { get; set; }

        public string downTimes { get; set; }

        /// <summary>
        /// Redeclares ContentBase.contentId and hides it, so code holding a ContentBase reference
        /// reads the base copy, which nothing in this class writes. The same hiding applies to the
        /// other members repeated from ContentBase, such as contentType, mediaformat, publishDate
        /// and quoteNum.
        /// </summary>
        public string contentId { get; set; }

        public string contentKey { get; set; }

        public List<ContentFile> fileList { get; set; }

        public string format
        {
            get
            {
                // Fills an empty format from the first file entry and caches it. With _format null
                // and fileList[0].format "mp4", the first read stores and returns "mp4", and later
                // reads skip the list even if it changes. If that entry's format is also null or
                // empty, the check runs again on each read.
                if (string.IsNullOrEmpty(this._format) && (this.fileList != null) && ((this.fileList.Count > 0) && (this.fileList[0] != null)))
                {
                    this._format = this.fileList[0].format;
                }
                return this._format;
            }
            set => 
                this._format = value;
        }

        /// <summary>
        /// _isCanQuery starts true and the setter stores true whatever value it is given, so this
        /// property always reads true.
        /// </summary>
        public bool isCanQuery
        {
            get => 
                this._isCanQuery;
            set => 
                this._isCanQuery = true;
        }

        public string isFavority
        {
            get => 
                this._isFavority;
            set
            {
                // The notification is raised only when the value actually changes, so assigning
                // the same string again does not refresh listeners.
                if (this._isFavority != value)
                {
                    this._isFavority = value;
                    base.RaisePropertyChanged("isFavority");
                }
            }
        }

        /// <summary>
        /// Excluded from Newtonsoft serialization, like UnSyncTimes and Reserve, so it is set only
        /// locally and never read from or written to JSON.
        /// </summary>
        [JsonIgnore]
        public string jsonPath { get; set; }

        public List<KnowledgeInfo> knowledgeList { get; set; }

        public string localPath { get; set; }

        [JsonIgnore]
        public long UnSyncTimes { get; set; }

        public string status { get; set; }

        public string statusName { get; set; }

        /// <summary>
        /// Alias over shareing. Because both are public, a serializer that writes public properties
        /// emits the value under both names.
        /// </summary>
        public string shareRange
        {
            get => 
                this.shareing;
            set => 
                this.shareing = value;
        }

        public string shareRangeName { get; set; }

        public string typeLevelLabelName { get; set; }

        public string createUserId { get; set; }

        public string createUserName { get; set; }

        public string description
        {
            get => 
                this._description;
            set
            {
                if (this._description != value)
                {
                    this._description = value;
                    base.RaisePropertyChanged("description");
                }
            }
        }

        /// <summary>
        /// The getter always returns an empty string. The setter writes _author, which CreatorName
        /// exposes, and raises no notification.
        /// </summary>
        public string author
        {
            get => 
                "";
            set => 
                this._author = value;
        }

        public string authorCompany { get; set; }

        public string orgId { get; set; }

        public string schoolSection { get; set; }

        public string subjectId { get; set; }

        public string grade { get; set; }

        public string term { get; set; }

        [JsonIgnore]
        public string Reserve { get; set; }

        /// <summary>
        /// Alias over this class's own contentId, not the hidden ContentBase copy.
        /// </summary>
        public string resourcesId
        {
            get => 
                this.contentId;
            set => 
                this.contentId = value;
        }

        public string resourceVersion { get; set; }

        public string resourceCode
        {
            get => 
                this.contentNo;
            set => 
                this.contentNo = value;
        }

        /// <summary>
        /// Goes through ContentBase.name, so setting it raises a "name" notification when the value
        /// changes.
        /// </summary>
        public string resourcesName
        {
            get => 
                this.name;
            set => 
                this.name = value;
        }

        /// <summary>
        /// Alias over schoolSection. schoolCection further down is a separate property with no link
        /// to this one.
        /// </summary>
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
        /// Maps to publishUserId, not to createUserId, which is a separate plain property.
        /// </summary>
        public string creatorId
        {
            get => 
                this.publishUserId;
            set => 
                this.publishUserId = value;
        }

        public string questionType { get; set; }

        public string clientCode { get; set; }

        public string lastUpdateTime { get; set; }

        public int submitState { get; set; }

        public string totalComment { get; set; }

        public string sourceId { get; set; }

        public string languageId { get; set; }

        public string bookId { get; set; }

        public string type { get; set; }

        public string parentId { get; set; }

        public string readRangeId { get; set; }

        public string readRangeName { get; set; }

        public string contentType { get; set; }

        public List<CatalogInfo> catalogList { get; set; }

        public string contentTypeName { get; set; }

        public string mediaformat { get; set; }

        public string mediaformaName { get; set; }

        public string publishDate { get; set; }

        public string publishUser { get; set; }

        public string quoteNum { get; set; }

        public string borwerNum { get; set; }

        public string downloadNum { get; set; }

        public string favoriteTimes { get; set; }

        public List<PublisherInfo> publisherList { get; set; }

        public string encryptStatus { get; set; }

        public string isNeedEncrypt { get; set; }

        public string keyword { get; set; }

        public string isAllowEdit { get; set; }

        public string isBoutique { get; set; }

        /// <summary>
        /// isFaority is separate from isFavority and raises no notification.
        /// </summary>
        public string isFaority { get; set; }

        public string isHot { get; set; }

        public List<ObjectInfo> objectList { get; set; }

        public string subContentType { get; set; }

        public string subMediaFormat { get; set; }

        public string isEncrypt { get; set; }

        public string publishUserId { get; set; }

        public string shareing { get; set; }

        public string scheduleId { get; set; }

        public string epubType { get; set; }

        public string bookType { get; set; }

        public Teachmaterialcatalog[] teachmaterialcataloglist { get; set; }

        public string schoolCection { get; set; }
    }
}
