/*
 * Builds the software-inventory submission: a list of DeviceAndSoftWare items, each with a
 * software name and version.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.DataAcquisition.SubmitDeviceAndSoftWare
{
    [Portal(ProtalName = "submitDeviceAndSoftWare", IsNeedCache = true, SyncType = SyncType.Submit, OperateType = ResourceOperateType.Add, CacheType = CacheType.UserCache)]
    public class SubmitDeviceAndSoftWareReq : IReqBase
    {
        public List<DeviceAndSoftWare> deviceAndSoftWareList { get; set; }
    }

    [Serializable]
    public class DeviceAndSoftWare
    {
        /// <summary>
        /// JsonIgnore keeps deviceId out of the JSON body, so it is held only on the object in
        /// memory.
        /// </summary>
        [JsonIgnore]
        public string deviceId { get; set; }
        public string softName { get; set; }
        public string softVersion { get; set; }
        /// <summary>
        /// Getter-only and fixed at "1": Newtonsoft writes it on every item, and incoming JSON
        /// cannot change it.
        /// </summary>
        public string sourcetype { get { return "1"; } }
    }
}
