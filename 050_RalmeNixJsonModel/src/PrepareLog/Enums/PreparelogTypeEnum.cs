using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.PrepareLog.Enums
{
    /// <summary>
    /// 预习成果包类型
    /// </summary>
    public enum PreparelogTypeEnum
    {
        /// <summary>
        /// Codes run 1 to 4, but empty sits between ppt and epub3.
        /// </summary>
        [EnumDescription("1")]
        epub2,
        [EnumDescription("2")]
        ppt,
        [EnumDescription("3")]
        empty,
        [EnumDescription("4")]
        epub3
    }
}
