using MelroRex.LaunchUtils;

namespace RalmeNix.MindMap.Enums
{
    /// <summary>
    /// 思维导图色板颜色保存
    /// </summary>
    public enum MindMapColors
    {
        /// <summary>
        /// 无
        /// </summary>
        [EnumDescription("")]
        ColorNone = 0,

        /// <summary>
        /// 白
        /// </summary>
        [EnumDescription("#FFFFFF")]
        ColorA = 1,

        /// <summary>
        /// 黑
        /// </summary>
        [EnumDescription("#000000")]
        ColorB = 2,

        /// <summary>
        /// 腰果
        /// </summary>
        [EnumDescription("#EFEDE1")]
        ColorC = 3,

        /// <summary>
        /// 黑蓝
        /// </summary>
        [EnumDescription("#1F487C")]
        ColorD = 4,

        /// <summary>
        /// 蓝
        /// </summary>
        [EnumDescription("#4F81BC")]
        ColorE = 5,

        /// <summary>
        /// 红
        /// </summary>
        [EnumDescription("#C0504E")]
        ColorF = 6,

        /// <summary>
        /// 绿
        /// </summary>
        [EnumDescription("#9BBB58")]
        ColorG = 7,

        /// <summary>
        /// 紫
        /// </summary>
        [EnumDescription("#8165A2")]
        ColorH = 8,

        /// <summary>
        /// 青
        /// </summary>
        [EnumDescription("#4AACC5")]
        ColorI = 9,

        /// <summary>
        /// 橘
        /// </summary>
        [EnumDescription("#F99645")]
        ColorJ = 10
    }
}
