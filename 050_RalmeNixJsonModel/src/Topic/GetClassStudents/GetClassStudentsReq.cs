using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.LaunchMVVM.Model;
using Newtonsoft.Json;
using System.Windows;

namespace RalmeNix.JsonModel.Topic.GetClassStudents
{
    /// <summary>
    /// 获取班级分组请求
    /// </summary>
    [Portal(ProtalName = "getClassStudents")]
    public class GetClassStudentsReq : IReqBase
    {
        /// <summary>
        /// 发布ID
        /// </summary>
        public string historyRecordId { get; set; }

        /// <summary>
        /// 班级Id
        /// </summary>
        public string classId { get; set; }
    }
}
