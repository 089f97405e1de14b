/*
 * Request for getTeachingLastProcess, selecting a class and a resource package whose recorded
 * teaching pages are returned.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Teach.GetTeachingLastProcess
{
    [Portal(ProtalName = "getTeachingLastProcess")]
    public class GetTeachingLastProcessReq: IReqBase
    {
       /// <summary>
       /// 班级号
       /// </summary>
        public string classId { get; set; }

       /// <summary>
       /// 资源包ID
       /// </summary>
        public string bookId { get; set; }
    }
}
