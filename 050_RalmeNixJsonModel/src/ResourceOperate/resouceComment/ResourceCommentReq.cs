using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.ResourceOperate.resouceComment
{    
    /// <summary>
    /// 评论资源
    /// </summary>
    [Portal(ProtalName = "resourceComment")]
    public class ResourceCommentReq : IReqBase
    {
        /// <summary>
        /// 评论的内容
        /// </summary>
        public string comment { get; set; }  
        /// <summary>
        /// 资源Id
        /// </summary>
        public string resourceId { get; set; }
        /// <summary>
        /// 参评资源类型
        /// </summary>
        public string resourceType { get; set; }
        /// <summary>
        /// 是否参评，1是 ，0否
        /// </summary>
        public string isComment { get; set; }
    }      
}
