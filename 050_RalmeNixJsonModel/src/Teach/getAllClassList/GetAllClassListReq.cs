/*
 * Request for getAllClassList, filtering classes by organisation and exact teacher name with a
 * pagination block. Its Portal attribute marks it for the per-user cache, as the reply's attribute
 * does.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.Teach.getAllClassList
{
    [Portal(ProtalName = "getAllClassList", IsNeedCache = true,CacheType=CacheType.UserCache)]
    public class GetAllClassListReq : IReqBase
    {
        public string orgId { get; set; }

        /// <summary>
        /// 教师姓名,精确查询
        /// </summary>
        public string userName { get; set; }

        /// <summary>
        /// 分页
        /// </summary>
        public Pagination pagination { get; set; }
    }
}
