/*
 * Response for resourceComment that echoes a comment string beside the ServerResult. The request's
 * resourceId, resourceType and isComment are not returned.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.ResourceOperate.resouceComment
{
    [Portal(ProtalName = "resourceComment")]
    public class ResourceCommentResp : IRespBase
    {
        /// <summary>
        /// 评论的内容
        /// </summary>
        public string comment { get; set; }

        public ServerResult serverResult
        {
            get;
            set;
        }
    }
}
