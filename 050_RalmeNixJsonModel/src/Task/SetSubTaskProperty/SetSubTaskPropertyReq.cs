/*
 * Request that sets a sub-task property for one class; isAllow and type are strings passed as
 * given, and no values are checked here.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Task.SetSubTaskProperty
{
    /// <summary>
    /// 开启/关闭小组建议
    /// </summary>
    [Portal(ProtalName = "setSubTaskProperty")]
    public class SetSubTaskPropertyReq:IReqBase
    {
        public string classId { get; set; }
        public string isAllow { get; set; }
        public string type { get; set; }
        public string subCourseTaskId { get; set; }
    }
}
