/*
 * Defines PrepareLogInfo, the prepare log record used by the detail and delete models, and
 * CourseHour, the course hour record it may embed. PrepareLogInfo mixes server fields with UI
 * state: the JsonIgnore members with notifying setters hold progress, preview, selection, image
 * and active flags that never travel in JSON. Several getters fill gaps on read: courseHourId
 * falls back to the embedded course hour, createTime falls back to lastUpdateTime, and
 * resourceRefrenceQty falls back to "0". Since Newtonsoft.Json reads through getters, those
 * fallbacks appear in serialized output. resourcesId and resourcesName alias preparelogId and
 * preparelogName for IResourceKey.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList
{
    /// <summary>
    /// 备课记录
    /// </summary>
    public class PrepareLogInfo : ModelBase, IResourceKey
    {
        public string contentId { get; set; }

        /// <summary>
        /// UI-only state: JsonIgnore keeps these out of JSON, and each public setter raises a
        /// change with the property's name.
        /// </summary>
        [JsonIgnore]
        private bool _isShowProcess;
        [JsonIgnore]
        public bool IsShowProcess
        {
            get { return _isShowProcess; }
            set { _isShowProcess = value; this.RaisePropertyChanged("IsShowProcess"); }
        }

        [JsonIgnore]
        private double _process;
        [JsonIgnore]
        public double Process
        {
            get { return _process; }
            set { _process = value; this.RaisePropertyChanged("Process"); }
        }


        [JsonIgnore]
        private bool _isPreview;
        [JsonIgnore]
        public bool IsPreview
        {
            get { return _isPreview; }
            set { _isPreview = value; this.RaisePropertyChanged("IsPreview"); }
        }

        [JsonIgnore]
        private bool _isCheck;
        [JsonIgnore]
        public bool IsCheck
        {
            get { return _isCheck; }
            set { _isCheck = value; this.RaisePropertyChanged("IsCheck"); }
        }
        /// <summary>
        /// _pptImg is itself a public property, so writing it directly skips the PPTImg change
        /// notification.
        /// </summary>
        [JsonIgnore]
        public string _pptImg { get; set; }
        [JsonIgnore]
        public string PPTImg
        {
            get { return _pptImg; }
            set
            {
                _pptImg = value;
                this.RaisePropertyChanged("PPTImg");
            }
        }

        public string coverPath { get; set; }

        public CourseHour courseHour { get; set; }

        public string bookName { get; set; }

        public string catalogId { get; set; }

        public string catalogName { get; set; }

        public string bookId { get; set; }

        private string _courseHourId;
        /// <summary>
        /// Falls back to courseHour.courseHourId when unset and stores the result. Example: with
        /// _courseHourId null and courseHour.courseHourId "c1", it returns and keeps "c1", so a
        /// later change to courseHour is not seen. With courseHour null it stores "", which counts
        /// as empty, so the next read tries the fallback again.
        /// </summary>
        public string courseHourId
        {
            get
            {
                if (string.IsNullOrEmpty(this._courseHourId))
                {
                    this._courseHourId = this.courseHour == null ? "" : this.courseHour.courseHourId;
                }
                return this._courseHourId;
            }
            set { this._courseHourId = value; }
        }

        private string _createTime;
        /// <summary>
        /// Same pattern with lastUpdateTime: an empty createTime takes lastUpdateTime on read and
        /// keeps it; if that is also null or empty, later reads retry.
        /// </summary>
        public string createTime
        {
            get
            {
                if (string.IsNullOrEmpty(this._createTime))
                {
                    this._createTime = lastUpdateTime;
                }
                return this._createTime;
            }
            set { this._createTime = value; }
        }

        public string createUserName { get; set; }

        public string creatorId { get; set; }

        public string gradeId { get; set; }
        public string gradeName { get; set; }

        public string lastUpdateTime { get; set; }

        public string orgId { get; set; }

        public string pptURL { get; set; }

        public string pptMD5 { get; set; }

        public string prepareYear { get; set; }

        public string preparelogId { get; set; }
        public string preparelogName { get; set; }

        public string preparelogType { get; set; }
        public string epubType { get; set; }

        public string schoolSection { get; set; }
        public string schoolSectionName { get; set; }

        public string shareRange { get; set; }

        /// <summary>
        /// Alias for preparelogId, so IResourceKey's id is the prepare log id; resourcesName below
        /// aliases preparelogName the same way.
        /// </summary>
        public string resourcesId
        {
            get { return preparelogId; }
            set { preparelogId = value; }
        }

        public string subContentType { get; set; }

        public string clientCode { get; set; }

        public string resourcesName
        {
            get { return preparelogName; }
            set { preparelogName = value; }
        }

        public string format { get; set; }
        public string isDownLoad { get; set; }
        private string _isFavorite;
        /// <summary>
        /// Unlike most server fields here, this one raises a change on set; its value is a string,
        /// not a bool.
        /// </summary>
        public string isFavorite
        {
            set { _isFavorite = value; this.RaisePropertyChanged("isFavorite"); }
            get { return _isFavorite; }
        }
        public string exoportPath { get; set; }

        public string fileType { get; set; }

        public string semesterId { get; set; }
        public string semesterName { get; set; }

        public string termId { get; set; }
        public string termName { get; set; }

        public int status { get; set; }

        public string subjectId { get; set; }
        public string subjectName { get; set; }

        public string isBoutique { get; set; }
        public string teacherId { get; set; }

        public string templateId { get; set; }

        public int rank { get; set; }

        public string privateCatalogId { get; set; }
        public string privateCatalogName { get; set; }

        public string isRecommed { get; set; }
        public string referTimes { get; set; }
        public string clickTimes { get; set; }
        /// <summary>
        /// 所属分类(教案，课件，素材)
        /// </summary>
        [JsonIgnore]
        public string preparetype { get; set; }
        /// <summary>
        /// 课件名称(截断处理)
        /// </summary>
        [JsonIgnore]
        public string preparelogCutName { get; set; }
        /// <summary>
        /// BackColor has no notification, so changes to it are not announced to listeners.
        /// </summary>
        [JsonIgnore]
        public string BackColor { get; set; }

        [JsonIgnore]
        private bool isActive;

        [JsonIgnore]
        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; this.RaisePropertyChanged("IsActive"); }
        }

        /// <summary>
        /// 资源被引用次数
        /// </summary>
        [JsonIgnore]
        private string _resourceRefrenceQty = "0";
        /// <summary>
        /// Reads never return null or empty, because such a value is replaced by "0" and stored.
        /// Example: after deserializing null, the getter returns "0", and serialization writes "0"
        /// because Newtonsoft reads this public property while the backing field is ignored.
        /// </summary>
        public string resourceRefrenceQty
        {
            get
            {
                if (String.IsNullOrEmpty(this._resourceRefrenceQty))
                {
                    this._resourceRefrenceQty = "0";
                }
                return this._resourceRefrenceQty;
            }
            set { this._resourceRefrenceQty = value; }
        }
    }


    /// <summary>
    /// Plain course hour record embedded in PrepareLogInfo; its courseHourId feeds
    /// PrepareLogInfo.courseHourId whenever that one is empty.
    /// </summary>
    public class CourseHour
    {
        public string courseHourId { get; set; }
        public string courseHourName { get; set; }
        public string subjectId { get; set; }
        public string subjectName { get; set; }
        public string sectionId { get; set; }
        public string gradeId { get; set; }
        public string gradeName { get; set; }
        public string termId { get; set; }
        public string termName { get; set; }
        public string bookId { get; set; }
        public string bookName { get; set; }
        public string catalogId { get; set; }
        public string catalogName { get; set; }
        public string createUserId { get; set; }
        public string createUserName { get; set; }
        public string lastModifyTime { get; set; }
    }
}
