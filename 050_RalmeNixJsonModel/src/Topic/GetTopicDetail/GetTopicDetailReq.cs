/*
 * Describes the getTopicDetail request, which is marked for resource caching. topicId is tagged
 * with DBResourceReq as the ResourceID and subContentType as the SubContentType, and publishId and
 * classId are sent alongside them.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Topic.GetTopicDetail
{
    /// <summary>
    /// 识题详情请求
    /// </summary>
    [Portal(ProtalName = "getTopicDetail", IsNeedCache = true, CacheType = CacheType.ResourceCache)]
    public class getTopicDetailReq : IReqBase
    {
        /// <summary>
        /// 识题目的id
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.ResourceID)]
        public string topicId { get; set; }

        /// <summary>
        /// 教师可以不传在历史记录详情时传此参数
        /// </summary>
        public string publishId { get; set; }

        /// <summary>
        /// 班级Id
        /// </summary>
        public string classId { get; set; }


        /// <summary>
        /// 调用类型
        /// </summary>
        [DBResourceReq(DbResourceReqType = DBResourceReqType.SubContentType)]
        public string subContentType
        {
            // A fixed value with no setter, so every request sends the same code, and Newtonsoft
            // still serializes it.
            get { return "40013"; }
        }
    }
}
