/*
 * Request for the getTeacherResourceType portal, carrying a screen type and a publish id as
 * strings.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.TaskRecord.getTeacherResourceType
{
    [Portal(ProtalName = "getTeacherResourceType")]
    public class getTeacherResourceTypeReq : IReqBase
    {
        public string ScreenType { get; set; }

        public string publishId { get; set; }

    }
}
