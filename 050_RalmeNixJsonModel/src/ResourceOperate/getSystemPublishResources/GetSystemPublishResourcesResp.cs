/*
 * Response for getSystemPublishResources with separate lists for published resources, papers and
 * questions, a total count and the ServerResult. Its attribute repeats the request's values.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.ResourceOperate.getSystemPublishResources
{
    [Portal(ProtalName = "getSystemPublishResources", Module = ModuleEnum.Default, IsNeedCache = false,CacheType= CacheType.SearchList)]
    public class GetSystemPublishResourcesResp : IRespBase
    {
        /// <summary>
        /// 返回结果
        /// </summary>
        public ServerResult serverResult
        {
            get;
            set;
        }
        /// <summary>
        /// 总记录条数
        /// </summary>
        public int totalNum
        {
            // totalNum is an int, so a reply without it deserializes to 0 rather than null.
            get;
            set;
        }

        /// <summary>
        /// 发布列表
        /// </summary>
        public List<PushResource> resourceList
        {
            get;
            set;
        }

        /// <summary>
        /// Has no default, so paperList and questionList are null when the reply leaves them out.
        /// </summary>
        public List<PushPaper> paperList
        {
            get;
            set;
        }

        public List<PushQuestion> questionList
        {
            get;
            set;
        }
    }
}
