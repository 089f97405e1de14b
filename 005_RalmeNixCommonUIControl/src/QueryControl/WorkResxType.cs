using MelroRex.LaunchUtils;

namespace RalmeNix.CommonUIControl.QueryControl
{
    /// <summary>
    /// 查询类型枚举
    /// </summary>
    public enum WorkResxType
    {
        /// <summary>
        /// 无
        /// </summary>
        None=0,
        /// <summary>
        /// 画作
        /// </summary>
        [EnumDescription("画作")]
        Painting = 1,
        /// <summary>
        /// 思维导图
        /// </summary>
        [EnumDescription("思维导图")]
        MindMap = 2,
        /// <summary>
        /// 微视频
        /// </summary>
        [EnumDescription("微视频")]
        MicroVideo = 3,
        /// <summary>
        /// 图片
        /// </summary>
        [EnumDescription("图片")]
        Pictrue=4,
        /// <summary>
        /// 音频
        /// </summary>
        [EnumDescription("音频")]
        MP3=5,
        /// <summary>
        /// 文档
        /// </summary>
        [EnumDescription("文档")]
        Word=6,
        /// <summary>
        /// 99 is far outside the 1 to 6 media range, so it stays apart from them; unlike those
        /// values, it has no description attribute.
        /// </summary>
        Folder=99
    }
}
