namespace AddinService.Interface.BusinessCommon
{
    using RalmeNix.JsonModel.DataAcquisition.SubmitDeviceAndSoftWare;
    using RalmeNix.JsonModel.DataAcquisition.SubmitDeviceInfo;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// 开机检测服务
    /// </summary>
    public interface IDetectService
    {
        /// <summary>
        /// 当前设备信息
        /// </summary>
        DeviceInfo CurDeviceInfo { get; set; }

        /// <summary>
        /// 设备和软件对应信息
        /// </summary>
        List<DeviceAndSoftWare> DeviceAndSoftWareList { get; set; }

        /// <summary>
        /// 开始条件检测
        /// </summary>
        /// <param name="complete">条件检测完成后的回调过程</param>
        void StartDetect(Action<int[]> complete);

        /// <summary>
        /// 停止检测
        /// </summary>
        void Stop();
    }
}
