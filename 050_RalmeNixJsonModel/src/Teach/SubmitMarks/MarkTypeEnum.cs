using MelroRex.LaunchUtils;

using RalmeNix.LaunchMVVM;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.Teach.SubmitMarks
{
    /// <summary>
    /// 批注信息的类型
    /// </summary>
    public enum MarkTypeEnum
    {
        /// <summary>
        /// 书签
        /// </summary>
        [EnumDescription("1")]
        Bookmark,
        /// <summary>
        /// 评论
        /// </summary>
        [EnumDescription("2")]
        Comments,
        /// <summary>
        /// 笔记
        /// </summary>
        [EnumDescription("3")]
        TeachNotes,
        [EnumDescription("4")]
        Moasic
    }
}
