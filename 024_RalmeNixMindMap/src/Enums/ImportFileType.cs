using MelroRex.LaunchUtils;

namespace RalmeNix.MindMap.Enums
{
    /// <summary>
    /// 导入文件类型
    /// </summary>
    public enum ImportFileType
    {
        /// <summary>
        /// xmind文件
        /// </summary>
        [EnumDescription("xmind")]
        XMind = 0,

        /// <summary>
        /// mindmanger文件
        /// </summary>
        [EnumDescription("mmap")]
        MindManager = 1
    }
}
