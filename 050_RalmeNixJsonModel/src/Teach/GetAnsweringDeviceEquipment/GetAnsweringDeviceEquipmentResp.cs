/*
 * Reply model for the getAnsweringDeviceName portal, returning one user-to-device pairing per
 * student along with the shared server result block.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;


namespace RalmeNix.JsonModel.Teach.GetAnsweringDeviceEquipment
{
    [Portal(ProtalName = "getAnsweringDeviceName")]
    public class GetAnsweringDeviceEquipmentResp : IRespBase
    {
        public List<StudentDeviceInfo> studentDeviceList { get; set; }

        public ServerResult serverResult { get; set; }
    }
    /// <summary>
    /// Pairs a userId with a deviceId as plain strings; nothing here checks that either one is
    /// present.
    /// </summary>
    public class StudentDeviceInfo
    {
        public string userId { get; set; }

        public string deviceId { get; set; }
    }
}
