/*
 * Wraps a list of DeviceInfo records (model, MAC address, and operating-system type and version)
 * for submission.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.DataAcquisition.SubmitDeviceInfo
{
    /// <summary>
    /// 提交设备信息请求
    /// 说明:提交设备信息
    /// URL:/portalInterface/submitDeviceInfo
    /// </summary>
    [Portal(ProtalName = "submitDeviceInfo", IsNeedCache = true,SyncType=SyncType.Submit, OperateType = ResourceOperateType.Add, CacheType = CacheType.UserCache)]
    public class SubmitDeviceInfoReq : IReqBase
    {
        public List<DeviceInfo> deviceInfoList { get; set; }
        /// <summary>
        /// Fixed at "1" and set once on the request itself, not per item as in the software
        /// submission.
        /// </summary>
        public string sourcetype { get { return "1"; } }
    }

    [Serializable]
    public class DeviceInfo
    {

        /// <summary>
        /// Left out of the JSON body by JsonIgnore.
        /// </summary>
        [JsonIgnore]
        public string deviceId { get; set; }
        public string deviceModel { get; set; }
        public string mac { get; set; }
        public string systemtype { get; set; }
        public string systemversion { get; set; }
    }
}
