/*
 * Request body for the getAnsweringDeviceName portal call, naming the class whose students'
 * answering devices are looked up.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Teach.GetAnsweringDeviceEquipment
{
    [Portal(ProtalName = "getAnsweringDeviceName")]
    public class GetAnsweringDeviceEquipmentReq: IReqBase
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        public string classId { get; set; }
    }
}
