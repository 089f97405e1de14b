/*
 * Request for the status of a class's students, scoped by classId and curriculumId; requestTime is
 * a string sent as given, and no format is enforced here.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Schoolbag.GetStudentStatus
{
    /// <summary>
    /// 获取班级学生端状态
    /// </summary>
    [Portal(ProtalName="getStudentStatus")]
    public class GetStudentStatusReq:IReqBase
    {
        public string classId { get; set; }

        public string curriculumId { get; set; }

        public string requestTime { get; set; }

    }
}
