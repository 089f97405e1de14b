using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Teach.GetBookHotList
{
    /// <summary>
    /// Cached as a resource and refreshed by update sync. It also acts as the cache record and its
    /// key, which is why it carries all the shared resource fields.
    /// </summary>
    [Portal(ProtalName = "getBookHotList", IsNeedCache = true, CacheType = CacheType.ResourceCache, SyncType = SyncType.Update, OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.BookHotList)]
    public class GetBookHotListResp : IRespBase, IResourceCache, IResourceKey
    {
        /// <summary>
        /// 每页最大记录总数
        /// </summary>
        public int totalRecord { get; set; }

        /// <summary>
        /// 资源包ID
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 标签id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 热区数量
        /// </summary>
        public List<BookHot> bookHotList { get; set; }
        /// <summary>
        /// Status of the call as reported by the server.
        /// </summary>
        public ServerResult serverResult { get; set; }


        /// <summary>
        /// 资源编码
        /// </summary>
        public string resourcesId { get; set; }

        /// <summary>
        /// Version of the cached resource.
        /// </summary>
        public string resourceVersion { get; set; }

        /// <summary>
        /// 资源编码
        /// </summary>
        public string resourceCode { get; set; }
        /// <summary>
        /// 资源名称
        /// </summary>
        public string resourcesName { get; set; }

        /// <summary>
        /// 内容类型
        /// </summary>
        public string contentType { get; set; }

        /// <summary>
        /// 内容子类型
        /// </summary>
        public string subContentType { get; set; }

        /// <summary>
        /// 格式
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// 学段ID
        /// </summary>
        public string sectionId { get; set; }

        /// <summary>
        /// 年级ID
        /// </summary>
        public string gradeId { get; set; }

        /// <summary>
        /// 学科ID
        /// </summary>
        public string subjectId { get; set; }

        /// <summary>
        /// 学期ID
        /// </summary>
        public string termId { get; set; }

        /// <summary>
        /// 引用次数
        /// </summary>
        public string referTimes { get; set; }

        /// <summary>
        /// 提交状态
        /// </summary>
        public int submitState { get; set; }
        /// <summary>
        /// 共享范围，0私有资源/1共享资源/2成果资源
        /// </summary>
        public string shareRange { get; set; }

        /// <summary>
        /// 习题类型
        /// </summary>
        public string questionType { get; set; }

        /// <summary>
        /// Sent as a plain string field, like the rest of the resource metadata.
        /// </summary>
        public string typeLevelLabelName { get; set; }

        /// <summary>
        /// 业务动态编码
        /// </summary>
        public string clientCode { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string lastUpdateTime { get; set; }

        /// <summary>
        /// Json字文件存储地址。
        /// 如果CreatorId是当前老师的。则是自己同步到老师T_MISC上传的热区Json文件。
        /// 如果CreatorId不是当前老师的。则是监控同步到老师T_MISC上传的热区Json文件。
        /// </summary>
        [JsonIgnore]
        public string jsonPath { get; set; }

        /// <summary>
        /// 创建者Id。
        /// </summary>
        public string creatorId { get; set; }

        /// <summary>
        /// Always true; values that are set are ignored.
        /// </summary>
        public bool isCanQuery {
            // The empty setter lets deserialization run without changing the value.
            get => true; set { }
        }

        /// <summary>
        /// 通知次数
        /// </summary>
        [JsonIgnore]
        public long UnSyncTimes { get; set; }

        /// <summary>
        /// 保留字段
        /// </summary>
        [JsonIgnore]
        public string Reserve { get; set; }

        /// <summary>
        /// 创建老师姓名
        /// </summary>
        public string CreatorName { get; set; }
    }

    /// <summary>
    /// One attachment of a hot area. size is a long so large files fit.
    /// </summary>
    public class HotFile
    {

        /// <summary>
        /// 对应热区Id
        /// </summary>
        public string fileId { get; set; }

        /// <summary>
        /// 文件格式
        /// </summary>
        public string fileFormat { get; set; }

        /// <summary>
        /// 文件Url
        /// </summary>
        public string fileUrl { get; set; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string fileName { get; set; }

        /// <summary>
        /// 是否是流类型:0非流类型1流类型
        /// </summary>
        public string isStreamFile { get; set; }
        
        /// <summary>
        /// 文件大小
        /// </summary>
        public long size { get; set; }
    }

    /// <summary>
    /// Position of one hot area on a textbook page, given as integer edges. For example left 10 and
    /// right 60 make an area 50 wide; the unit of the coordinates is not given here.
    /// </summary>
    public class BookHot
    {
        /// <summary>
        /// 热区下边坐标
        /// </summary>
        public int bottom { get; set; }

        /// <summary>
        /// 附件集合
        /// </summary>
        public List<HotFile> courseWareFileList { get; set; }

        /// <summary>
        /// 热区内容 
        /// </summary>
        public string courseWareId { get; set; }

        /// <summary>
        /// 云编码
        /// </summary>
        public string resourceCode { get; set; }
        /// <summary>
        /// 共享范围，0私有资源/1共享资源/2成果资源
        /// </summary>
        public string shareRange { get; set; }

        /// <summary>
        /// 热区创建人 
        /// </summary>
        public string createrId { get; set; }

        /// <summary>
        /// 热区id 
        /// </summary>
        public string hotId { get; set; }

        /// <summary>
        /// 上课资料包ID
        /// </summary>
        public string prepareLogId { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public string lastUpdateTime { get; set; }

        /// <summary>
        /// 热区左边坐标
        /// </summary>
        public int left { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        public int pageNum { get; set; }

        /// <summary>
        /// 热区右边坐标
        /// </summary>
        public int right { get; set; }

        /// <summary>
        /// 状态 
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// 热区标题 
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 热区上边坐标
        /// </summary>
        public int top { get; set; }

        /// <summary>
        /// 热点类型
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 版本号 
        /// </summary>
        public string versionNum { get; set; }

        /// <summary>
        /// 热区描述
        /// </summary>
        public string courseWareDes { get; set; }

        /// <summary>
        /// 顺序
        /// </summary>
        public string sequence { get; set; }

        /// <summary>
        /// contentKey
        /// </summary>
        public string contentKey { get; set; }
        /// <summary>
        /// 是否加密（加密状态：1加密，0不加密）
        /// </summary>
        public string encryptStates { get; set; }

        /// <summary>
        /// 习题Id
        /// </summary>
        public string questionId { get; set; }

        /// <summary>
        /// 内容类型
        /// </summary>
        public string contentType { get; set; }

        /// <summary>
        /// 内容子类型
        /// </summary>
        public string subContentType { get; set; }

        /// <summary>
        /// 格式
        /// </summary>
        public string format { get; set; }
        /// <summary>
        /// 资源类型
        /// </summary>
        public string resourceType { get; set; }
    }
    /// <summary>
    /// Serializable, so binary or clone-by-serialization copies work.
    /// </summary>
    [Serializable]
    public class GameInfo
    {
        /// <summary>
        /// Id of the game.
        /// </summary>
        public string gameId { get; set; }
        /// <summary>
        /// Display name of the game.
        /// </summary>
        public string name { get; set; }
    }
    /// <summary>
    /// Shares its name with the TopicInfo in GetTopicDetail, but this type is separate from the one
    /// the converter fills.
    /// </summary>
    [Serializable]
    public class TopicInfo
    {
        /// <summary>
        /// Id of the topic.
        /// </summary>
        public string topicId { get; set; }
        /// <summary>
        /// Display title of the topic.
        /// </summary>
        public string title { get; set; }
    }
    /// <summary>
    /// A vote with its answer items.
    /// </summary>
    [Serializable]
    public class Vote
    {
        /// <summary>
        /// Id of the vote.
        /// </summary>
        public string voteId { get; set; }
        /// <summary>
        /// Display title of the vote.
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// Description text of the vote.
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// The answer items of the vote, one entry per choice.
        /// </summary>
        public List<ItemList> itemList { get; set; }
    }
    [Serializable]
    public class ItemList
    {
        /// <summary>
        /// Position of the item, sent as a string, so it sorts as text unless parsed.
        /// </summary>
        public string sequenceNo { get; set; }
        /// <summary>
        /// Text of the answer item.
        /// </summary>
        public string content { get; set; }
    }
}
