using MelroRex.LaunchUtils;
using System;

namespace RalmeNix.JsonModel.Enum
{
    /// <summary>
    /// 流媒体状态
    /// </summary>
    public enum StreamFileEnum
    {
        //不是流媒体
        [EnumDescription("0")]
        NoneStream,
        //已转换
        [EnumDescription("1")]
        Stream,
        //正在转换
        [EnumDescription("2")]
        StreamConverting
    }
}
