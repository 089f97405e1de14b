/*
 * Defines the updatePreparelogInfo request and response. The request keeps its own flat fields,
 * such as catalogId, preparelogId and pptUrl, and also a lazily created PrepareLogInfo. Most
 * IResourceCache and IResourceKey members are read-only views onto that object, and their empty
 * setters drop written values; lastUpdateTime is the one that writes through. The response stores
 * the id list passed to OfflineResp as BeforeSyncIdList and hands that same list out as
 * AfterSyncIdList on first read, so OfflineResp needs to run before that read.
 */
namespace RalmeNix.JsonModel.PrepareLog.UpdatePreparelogInfo
{
    using global::System.Collections.Generic;

    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using RalmeNix.JsonModel.Public.Enum;

    using MelroRex.LaunchUtils;

    using Newtonsoft.Json;
    using PrepareLog.Enums;
    using PrepareLog.QueryPrepareLogList;

    /// <summary>
    /// Only the request carries the caching and sync settings (IsNeedCache, SyncType.Submit, the
    /// PrepareLog resource type and Modify). The response attribute gives the name alone.
    /// </summary>
    [Portal(ProtalName = "updatePreparelogInfo", IsNeedCache = true, SyncType = SyncType.Submit, ResoureType = InterfaceResoureType.PrepareLog, OperateType = ResourceOperateType.Modify)]

    public class UpdatePreparelogInfoReq : IReqBase, IResourceCache, IResourceKey
    {
        /// <summary>
        /// Stays null until prepareLogInfo is first read or assigned.
        /// </summary>
        private PrepareLogInfo _prepareLogInfo;

        #region IReqBase 成员
        /// <summary>
        /// 所属目录id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 操作类型名称
        /// </summary>
        public string operateType { get; set; }

        #endregion

        public string chapterId { get; set; }
        
        public string lessonPackageId { get; set; }

        /// <summary>
        /// 是否是自建课堂包云课件附件
        /// </summary>
        public string isMyLessonPackage { get; set; }

        /// <summary>
        /// 是否为自建课件云课件附件
        /// </summary>
        public string isMyPpt { get; set; }

        /// <summary>
        /// 备课记录编号
        /// </summary>
        public string preparelogId { get; set; }

        /// <summary>
        /// 备课记录名称
        /// </summary>
        public string preparelogName { get; set; }

        /// <summary>
        /// 备课记录附件网络地址
        /// </summary>
        public string pptUrl { get; set; }

        /// <summary>
        /// md5
        /// </summary>
        public string pptMD5 { get; set; }

        /// <summary>
        /// 对象内容
        /// </summary>
        [JsonIgnore]
        public PrepareLogInfo prepareLogInfo
        {
            get
            {
                // Never returns null. The first read with nothing set creates an empty
                // PrepareLogInfo and keeps it, so all delegating properties below read one shared
                // instance.
                return _prepareLogInfo ?? (_prepareLogInfo = new PrepareLogInfo());
            }
            set
            {
                // Assigning null does not last, because the next read replaces it with a new empty
                // PrepareLogInfo.
                _prepareLogInfo = value;
            }
        }

        #region IResourceCache 成员

        /// <summary>
        /// 授权学校的section
        /// </summary>
        public string schoolSection
        {
            // Reads sectionId, which reads prepareLogInfo.schoolSection, so schoolSection and
            // sectionId always return the same value.
            get { return sectionId; }
        }

        /// <summary>
        /// This property has no JsonIgnore, so its value is written out from prepareLogInfo. A
        /// value read back from JSON or assigned in code is dropped by the empty setter. gradeId,
        /// subjectId and termId behave the same way.
        /// </summary>
        public string shareRange { get { return prepareLogInfo.shareRange; } set { } }

        [JsonIgnore]
        public string subContentType { get { return prepareLogInfo.subContentType; } set { } }

        /// <summary>
        /// Comes from prepareLogInfo.preparelogId, not from this request's own preparelogId
        /// property, so the two differ if only one is filled.
        /// </summary>
        [JsonIgnore]
        public string resourcesId { get { return prepareLogInfo.preparelogId; } set { } }

        /// <summary>
        /// 资源code
        /// </summary>
        [JsonIgnore]
        public string resourceCode { get { return string.Empty; } set { } }

        /// <summary>
        /// Comes from prepareLogInfo.preparelogName, which is separate from the request's own
        /// preparelogName.
        /// </summary>
        [JsonIgnore]
        public string resourcesName { get { return prepareLogInfo.preparelogName; } set { } }

        /// <summary>
        /// 学段Id
        /// </summary>
        [JsonIgnore]
        public string sectionId { get { return prepareLogInfo.schoolSection; } set { } }

        /// <summary>
        /// 年级Id
        /// </summary>
        public string gradeId { get { return prepareLogInfo.gradeId; } set { } }

        /// <summary>
        /// 科目Id
        /// </summary>
        public string subjectId { get { return prepareLogInfo.subjectId; } set { } }

        /// <summary>
        /// 教材Id
        /// </summary>
        public string termId { get { return prepareLogInfo.termId; } set { } }

        /// <summary>
        /// 使用次数 
        /// </summary>
        [JsonIgnore]
        public string referTimes { get { return prepareLogInfo.referTimes; } set { } }

        /// <summary>
        /// 题型
        /// </summary>
        [JsonIgnore]
        public string questionType { get; set; }

        /// <summary>
        /// pptx,docx,xlsx 类型的文件，属于层级资源
        /// </summary>
        [JsonIgnore]
        public string typeLevelLabelName { get; set; }

        [JsonIgnore]
        public string clientCode { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        [JsonIgnore]
        public string lastUpdateTime
        {
            get
            {
                return prepareLogInfo.lastUpdateTime;
            }
            set
            {
                // Unlike the other delegating members, this setter writes through, so setting
                // lastUpdateTime changes prepareLogInfo itself.
                prepareLogInfo.lastUpdateTime = value;
            }
        }

        /// <summary>
        /// 资源版本
        /// </summary>
        [JsonIgnore]
        public string resourceVersion { get { return string.Empty; } set { } }

        /// <summary>
        /// 资源类型
        /// </summary>
        [JsonIgnore]
        public string contentType { get; set; }

        /// <summary>
        /// 资源储存类型
        /// </summary>
        [JsonIgnore]
        public string format { get; set; }

        [JsonIgnore]
        public int submitState { get; set; }

        [JsonIgnore]
        public string jsonPath { get; set; }

        /// <summary>
        /// 创建者Id
        /// </summary>
        [JsonIgnore]
        public string creatorId { get { return  prepareLogInfo.creatorId; } set { } }
        #endregion

        /// <summary>
        /// 是否允许本地查询并展示
        /// </summary>
        [JsonIgnore]
        public bool isCanQuery
        {
            get
            {
                // A record with no preparelogType set counts as queryable.
                if (prepareLogInfo == null || string.IsNullOrEmpty(prepareLogInfo.preparelogType))
                {
                    return true;
                }

                // The type is compared with the string form of PreparelogTypeEnum.epub3. Only that
                // exact text gives false; any other type text gives true.
                return prepareLogInfo.preparelogType != EnumUtils.EnumToString(PreparelogTypeEnum.epub3);
            }

            // The setter is empty, so the value is always computed from prepareLogInfo.
            set{ }
        }

        /// <summary>
        /// 未同步次数
        /// </summary>
        [JsonIgnore]
        public long UnSyncTimes { get; set; }

        /// <summary>
        /// 同步检测Key值 
        /// </summary>
        [JsonIgnore]
        public string Reserve { get; set; }

        public string CreatorName { get; set; }
    }

    [Portal(ProtalName = "updatePreparelogInfo")]
    public class UpdatePreparelogInfoResp : IRespBase, IOfflineResp, ISyncResp
    {
        /// <summary>
        /// Stays null until AfterSyncIdList is read while BeforeSyncIdList is set.
        /// </summary>
        private List<string> _afterSyncIdList;

        /// <summary>
        /// 响应消息
        /// </summary>
        public ServerResult serverResult { get; set; }

        public void OfflineResp(List<string> idList)
        {
            // Once AfterSyncIdList has been read with a non-null list, replacing BeforeSyncIdList
            // here no longer changes it.
            BeforeSyncIdList = idList;
        }

        /// <summary>
        /// 同步前集合
        /// </summary>
        public List<string> BeforeSyncIdList { get; private set; }

        /// <summary>
        /// 同步后集合
        /// </summary>
        public List<string> AfterSyncIdList
        {
            get
            {
                // Takes the BeforeSyncIdList reference itself, not a copy, and keeps it. If
                // BeforeSyncIdList is still null, the result is null and the next read tries
                // again.
                return _afterSyncIdList ?? (_afterSyncIdList = BeforeSyncIdList);
            }
        }

        /// <summary>
        /// 同步前资源Code较验集合
        /// </summary>
        public List<string> ResourceCodeList { get; private set; }

        /// <summary>
        /// 地址内容类型的键值
        /// </summary>
        public string SubContent
        {
            get
            {
                // Always returns the string form of SubContentTypeEnum.PptPreLog.
                return EnumUtils.EnumToString(SubContentTypeEnum.PptPreLog);
            }
        }
    }
}
