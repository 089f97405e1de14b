/*
 * Resource key for a question, identified by resourcesId together with subContentType.
 * DeleteMyQuestionReq fills only those two, leaving clientCode, resourcesName and format null.
 */
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.ResourceOperate.deleteMyQuestion
{
    public class QuesitoinKey : IResourceKey
    {
        /// <summary>
        /// 资源ID(跟subContentType一起拼接起来唯一定义某个资源)
        /// </summary>
        public string resourcesId { get; set; }

        /// <summary>
        /// 资源类型值(跟resourcesId一起拼接起来唯一定义某个资源)
        /// </summary>
        public string subContentType { get; set; }

        public string clientCode { get; set; }

        public string resourcesName { get; set; }

        public string format { get; set; }
    }
}
