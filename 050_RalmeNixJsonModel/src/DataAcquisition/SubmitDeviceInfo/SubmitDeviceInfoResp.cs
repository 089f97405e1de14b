/*
 * Response to the device-info submission; the server result is its only content, so success or
 * failure is read from it alone.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.DataAcquisition.SubmitDeviceInfo
{
    /// <summary>
    /// 提交设备信息响应
    /// 说明:提交设备信息
    /// URL:/portalInterface/submitDeviceInfo
    /// </summary>
    [Portal(ProtalName = "submitDeviceInfo")]
    public class SubmitDeviceInfoResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
