/*
 * Submits device-use records, each tying a curriculum id to a user account and user type.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.DataAcquisition.SubmitDeviceUseRecord
{
    [Portal(ProtalName = "submitDeviceUseRecord", IsNeedCache = true, SyncType = SyncType.Submit, OperateType = ResourceOperateType.Add, CacheType = CacheType.UserCache)]
    public class SubmitDeviceUseRecordReq : IReqBase
    {
        public List<DeviceUseRecord> deviceUseRecordList { get; set; }
    }

    [Serializable]
    public class DeviceUseRecord
    {
        public string curriculumId { get; set; }
        /// <summary>
        /// deviceId is skipped by JsonIgnore, leaving curriculumId, userAccount and userType in
        /// each JSON item.
        /// </summary>
        [JsonIgnore]
        public string deviceId{ get; set; }
        public string userAccount { get; set; }
        public string userType { get; set; }
    }
}
