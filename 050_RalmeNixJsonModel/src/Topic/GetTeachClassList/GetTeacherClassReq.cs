using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Topic.GetTeachClassList
{
    /// <summary>
    /// 获取教师班级接口请求
    /// </summary>
    [Portal(ProtalName = "getTeacherClassList")]
    public class GetTeacherClassReq : IReqBase
    {
        /// <summary>
        /// 是否班主任 1/0
        /// </summary>
        public string isCharge { get; set; }
    }
}
