namespace RalmeNix.JsonModel.Message.getSystemPublishMessage
{
    #region 请求
    using global::System;
    using global::System.Collections.Generic;
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Enum;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;
    using Newtonsoft.Json;

    /// <summary>
    /// Paged query of system messages; paging, filters and sort order travel in the shared
    /// Pagination, SearchCondition and OrderMethod shapes.
    /// </summary>
    [Portal(ProtalName = "getSystemPublishMessage")]
    public class GetSystemPublishMessageReq : IReqBase
    {
        /// <summary>
        ///消息类型(1：系统消息 2：活动消息 3：通知公告、活动消息 
        /// 9:教师消息（学生手机用来标记教师消息）其他消息通知)
        /// </summary>
        public string messageType { get; set; }

        /// <summary>
        /// type不能被使用
        /// </summary>
        public string type { get; set; }
 
        /// <summary>
        /// 用户账号
        /// </summary>
        public string userAccount { get; set; }

        /// <summary>
        /// 教师机构id
        /// </summary>
        public string orgId {get;set;}

        /// <summary>
        /// 分页信息
        /// </summary>
        public Pagination pagination { get; set; }

        /// <summary>
        /// 查询条件
        /// </summary>
        public List<SearchCondition> searchConditionList { get; set; }
        /// <summary>
        /// 排序规则
        /// </summary>
        public List<OrderMethod> orderMethodList { get; set; }
    }
    #endregion

    #region 响应
    /// <summary>
    /// Unread and read messages come back as separate lists along with their totals.
    /// </summary>
    [Portal(ProtalName = "getSystemPublishMessage")]
    public class GetSystemPublishMessageRsp : IRespBase
    {
        /// <summary>
        /// 总未读消息数
        /// </summary>
        public int totalNoReciptNum { get; set; }
        /// <summary>
        /// 总已读消息数
        /// </summary>
        public int totalReciptNum { get; set; }
        /// <summary>
        ///初始化加载时,显示未读消息的最近消息内容
        /// </summary>
        public RecentMessageInfo recentMessageInfo { get; set; }


        /// <summary>
        /// 未读消息列表
        /// </summary>
        public List<MessageInfo> noReciptMessageList{get;set;}

        /// <summary>
        /// 已读消息列表
        /// </summary>
        public List<MessageInfo> reciptMessageList { get; set; }
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// Derives from ModelBase so it can be bound in WPF; unlike MessageInfo, createtime here is
    /// kept as received.
    /// </summary>
    public class RecentMessageInfo : RalmeNix.LaunchMVVM.Model.ModelBase
    {
        /// <summary>
        /// 消息ID
        /// </summary>
        public string messageId { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 可以为url
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public string messageType { get; set; }
        /// <summary>
        /// 图片url
        /// </summary>
        public string url { get; set; }
        /// <summary>
        /// 消息发送时间
        /// </summary>
        public string deliveryTime { get; set; }
        /// <summary>
        /// 消息接收时间
        /// </summary>
        public string readTime { get; set; }
        /// <summary>
        /// 消息创建时间
        /// </summary>
        public string createtime { get; set; }
        /// <summary>
        /// 消息的接收者ID
        /// </summary>
        public string recipientId { get; set; }
        /// <summary>
        /// 消息的接收者姓名
        /// </summary>
        public string recipientName { get; set; }
        /// <summary>
        /// 消息的接收者单位机构CODE
        /// </summary>
        public string branchCode { get; set; }
        /// <summary>
        /// 消息的接收者类型 class class_teacher user group节点类型
        /// 消息接收类型
        /// classNormal:普通班级
        /// classSubject:教学班
        /// class_teacher:老师家长
        /// userNormal:普通用户
        /// userTarget:目标用户
        /// userTempory:临时
        /// GroupInClass:班级内某班群
        /// OrganCheck:教育局抽查
        /// </summary>
        public string receiveType { get; set; }
        /// <summary>
        /// 推送类型 1 单节点推送 2 多用户推送 3 按角色推送 4 按照用户与班级关系推送
        /// 消息推送类型
        /// Single： 单节点
        /// Multiuser：多用户
        /// Byrole：按学科老师角色
        /// TeacheClass：按照教师与班级关系
        /// </summary>
        public string sendType { get; set; }
    }

    /// <summary>
    /// List item shape used for both unread and read messages.
    /// </summary>
    public class MessageInfo : RalmeNix.LaunchMVVM.Model.ModelBase
    {
        /// <summary>
        /// 消息ID
        /// </summary>
        public string messageId { get; set; }
        /// <summary>
        /// 消息内容
        /// </summary>
        public string content { get; set; }
        /// <summary>
        /// 可以为url
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public string messageType { get; set; }
        /// <summary>
        /// 图片url
        /// </summary>
        public string url { get; set; }
        /// <summary>
        /// 消息发送时间
        /// </summary>
        public string deliveryTime { get; set; }
        /// <summary>
        /// 消息接收时间，用来检测消息是否已读的常用属性
        /// </summary>
        public string readTime { get; set; }
        /// <summary>
        /// 消息创建时间
        /// </summary>
        public string createtime 
        {
            // When the server text parses as a date, only the date part is shown, e.g. "2020-03-05
            // 14:20:00" reads back as "2020-03-05". Otherwise the raw text is returned, and null
            // stays null.
            get
            {
                DateTime dt;
                // TryParse uses the current culture, so what parses can differ by machine setting.
                if (DateTime.TryParse(_createtime, out dt))
                {
                    return dt.ToString("yyyy-MM-dd");
                }
                return _createtime;
             }
            // The full value is stored; only reads are shortened, so serializing this object again
            // sends the trimmed date.
            set { _createtime = value; }
        }
        /// <summary>
        /// 消息的接收者ID
        /// </summary>
        public string recipientId { get; set; }
        /// <summary>
        /// 消息的接收者姓名
        /// </summary>
        public string recipientName { get; set; }
        /// <summary>
        /// 消息的接收者单位机构CODE
        /// </summary>
        public string branchCode { get; set; }
        /// <summary>
        /// 消息的接收者类型 class class_teacher user group节点类型
        /// </summary>
        public string receiveType { get; set; }
        /// <summary>
        /// 推送类型 1 单节点推送 2 多用户推送 3 按角色推送 4 按照用户与班级关系推送
        /// </summary>
        public string sendType { get; set; }
       
        /// <summary>
        /// 图片路径
        /// </summary>
        [JsonIgnore]
        public string imgSource { get; set; }
        /// <summary>
        /// Holds the createtime value as set, before any read-side formatting.
        /// </summary>
        private string _createtime;
    
    }
    #endregion
}
