/*
 * Request model for the "addPreparelogInfo" portal call, marked by its attribute for caching, for
 * submit-style sync as an Add on PrepareLog, and with the nested prepareLogInfo as the cached
 * property. PrepareLogInfo holds the prepare-log record and also serves the resource-cache
 * interfaces through aliases: resourcesName, sectionId and resourcesId read and write
 * preparelogName, schoolSection and preparelogId, so either name of a pair changes the same stored
 * value. subContentType is worked out from preparelogType on the first read while it is empty.
 * jsonPath and UnSyncTimes are kept out of JSON.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.PrepareLog.Enums;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.PrepareLog.AddPreparelogInfo
{
    [Portal(ProtalName = "addPreparelogInfo",
        IsNeedCache = true,
        SyncType = SyncType.Submit,
        ResoureType = InterfaceResoureType.PrepareLog,
        OperateType = ResourceOperateType.Add,
        CachePropertyName = "prepareLogInfo")]
    public class AddPreparelogInfoReq : IReqBase
    {       
        public string needCreateLessonPackage { get; set; }

        public PrepareLogInfo prepareLogInfo { get; set; }
    }

    public class PrepareLogInfo : IResourceCache,IResourceKey
    {       
        public string preparelogName { get; set; }

        public string subjectId { get; set; }

        public string gradeId { get; set; }

        public string termId { get; set; }      

        public string bookId { get; set; }

        public string catalogId { get; set; }

        public string preparelogType { get; set; }

        public string pptURL { get; set; }

        public string pptMD5 { get; set; }

        public string scheduleId { get; set; }

        public string shareRange { get; set; }

        public string schoolSection { get; set; }

        public string preparelogId { get; set; }

        public string resourceVersion { get; set; }

        public string resourceCode {get;set;}

        /// <summary>
        /// resourcesName has no storage of its own; because neither property is JsonIgnore'd, the
        /// serialized record carries the same value under both preparelogName and resourcesName.
        /// </summary>
        public string resourcesName {
            get
            {
                return preparelogName;
            }
            set
            {
                preparelogName = value;
            }
        }

        public string contentType { get; set; }

        public string format { get; set; }

        /// <summary>
        /// sectionId stores nothing itself; writing it changes schoolSection and reading it returns
        /// schoolSection.
        /// </summary>
        public string sectionId {
            get
            {
                return schoolSection;
            }
            set
            {
                schoolSection = value;
            }
        }

        public string creatorId { get; set; }

        public string questionType { get; set; }

        public string typeLevelLabelName { get; set; }

        public string clientCode { get; set; }

        /// <summary>
        /// resourcesId is preparelogId under the cache-interface name, so code that assigns
        /// resourcesId is setting preparelogId.
        /// </summary>
        public string resourcesId {
            get
            {
                return preparelogId;
            }
            set
            {
                preparelogId = value;
            }
        }
        /// <summary>
        /// Null until either set directly or computed on the first read of subContentType.
        /// </summary>
        private string _subContentType;
        public string subContentType {
            get
            {
                // A value that is already set is kept, so a deserialized or assigned value wins
                // over the derived one. Once computed, the value is cached: if preparelogType
                // parses to ppt, the first read stores the PptPreLog string, and a later change of
                // preparelogType to a value parsing as epub3 still returns PptPreLog.
                if (string.IsNullOrEmpty(_subContentType))
                {
                    switch (EnumUtils.StringToEnum<PreparelogTypeEnum>(preparelogType))
                    {
                        case PreparelogTypeEnum.epub2:
                            _subContentType = EnumUtils.EnumToString(SubContentTypeEnum.EpubPreLog);
                            break;
                        case PreparelogTypeEnum.epub3:
                            _subContentType = EnumUtils.EnumToString(SubContentTypeEnum.Epub3PreLog);
                            break;
                        case PreparelogTypeEnum.ppt:
                            _subContentType = EnumUtils.EnumToString(SubContentTypeEnum.PptPreLog);
                            break;
                        // Any parsed type other than epub2, epub3 or ppt falls to NonePreLog; what
                        // StringToEnum returns for null or unknown text is decided inside
                        // EnumUtils.
                        default:
                            _subContentType = EnumUtils.EnumToString(SubContentTypeEnum.NonePreLog);
                            break;
                    }
                }
                return _subContentType;
            }
            set
            {
                _subContentType = value;
            }
        }

        public string lastUpdateTime { get; set; }

        public string referTimes { get; set; }

        public int submitState { get; set; }
        /// <summary>
        /// jsonPath stays in memory only; JsonIgnore keeps it out of the serialized record.
        /// </summary>
        [JsonIgnore]
        public string jsonPath { get;set; }

        /// <summary>
        /// Starts as true, so a newly built record is queryable until a caller sets it to false;
        /// the value is serialized.
        /// </summary>
        private bool _isCanQuery = true;
        public bool isCanQuery {
            get
            {
                return _isCanQuery;
            }
            set
            {
                _isCanQuery = value;
            }
        }

        /// <summary>
        /// UnSyncTimes is JsonIgnore'd, so it does not survive a serialize and deserialize round
        /// trip.
        /// </summary>
        [JsonIgnore]
        public long UnSyncTimes { get; set; }

        public string Reserve { get; set; }

        public string CreatorName { get;set; }
    }
}
