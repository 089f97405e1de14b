using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.WorksLibrary
{
    /// <summary>
    /// 作品库文件类型
    /// </summary>
    public enum WorksFileTypes
    {

        /// <summary>
        /// 目录
        /// </summary>
       [EnumDescription("0")]
        WorksCatalog,
        /// <summary>
        /// 图片文件
        /// </summary>
        [EnumDescription("1")]
        PicturesFile,
        /// <summary>
        /// 思维导图文件
        /// </summary>
        [EnumDescription("2")]
        MindMapFile,
        /// <summary>
        /// 微视频文件
        /// </summary>
        [EnumDescription("3")]
        MicroVideoFile,
        /// <summary>
        /// 拍摄图片file
        /// </summary>
        [EnumDescription("4")]
        PhotographFile,
        /// <summary>
        /// mp3文件
        /// </summary>
        [EnumDescription("5")]
        Mp3,
        /// <summary>
        /// word
        /// </summary>
        [EnumDescription("6")]
        Word
    }
}
