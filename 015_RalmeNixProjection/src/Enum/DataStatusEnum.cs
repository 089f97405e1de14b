using System;

namespace RalmeNix.Projection.Enum
{
    /// <summary>
    /// 数据传输的状态
    /// </summary>
    public enum DataStatusEnum
    {
        /// <summary>
        /// Stages follow the order of checks during setup. Each value means that all earlier checks
        /// passed.
        /// </summary>
        None,          //数据传输初始化中
        VerifyOk,      //数据传输安全性验证通过
        DeviceWidthOk, //数据传输分辨率值检验通过，保证接受客户端屏幕分辨率值有效
        DeviceHeightOk,//数据传输分辨率值检验通过，保证接受客户端屏幕分辨率值有效
        ImageWidthOk,  //数据传输图像分辨率值检验通过，保证接受客户端图像分辨率值有效
        ImageHeightOk, //数据传输图像分辨率值检验通过，保证接受客户端图像分辨率值有效
        InitH264Ok,    //数据H264初始化成功
    }
}
