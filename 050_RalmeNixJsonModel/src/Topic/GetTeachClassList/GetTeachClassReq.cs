using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Topic.GetTeachClassList
{
    /// <summary>
    /// 发布时获取班级接口
    /// </summary>
    [Portal(ProtalName = "getTeachClassList")]
    public class GetTeachClassReq : IReqBase
    {
        /// <summary>
        /// 是否班主任 1/0
        /// </summary>
        public string isCharge { get; set; }

        /// <summary>
        /// 老师Id
        /// </summary>
        public string teacherId { get; set; }

        /// <summary>
        /// 分页起始值
        /// </summary>
        public string start { get; set; }

        /// <summary>
        /// 查询条数
        /// </summary>
        public string count { get; set; }
    }
}
