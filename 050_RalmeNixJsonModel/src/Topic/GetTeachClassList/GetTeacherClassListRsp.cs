using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Topic.GetTeachClassList
{
    /// <summary>
    /// 获取班级列表返回结果
    /// </summary>
    [Portal(ProtalName = "getTeacherClassList")]
    public class GetTeacherClassListRsp : IRespBase
    {
        /// <summary>
        /// 班级信息列表
        /// </summary>
        public List<TeachClassInfo> classInfoList { get; set; }

        /// <summary>
        /// 服务结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
}
