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
        Word,
        [EnumDescription("7")]
        Aimap,
        [EnumDescription("8")]
        Aiwb,
        [EnumDescription("9")]
        ArithmeticPic,
        [EnumDescription("10")]
        Audio2,
        [EnumDescription("11")]
        ClassMicroVideo,
        [EnumDescription("12")]
        CourseWare,
        [EnumDescription("13")]
        Document,
        [EnumDescription("14")]
        INTERACTION,
        [EnumDescription("15")]
        INTERACTION_SSD_GROUP,
        [EnumDescription("16")]
        INTERACTION_WHITECARDVEDIO,
        [EnumDescription("17")]
        MadMap,
        [EnumDescription("18")]
        MED,
        [EnumDescription("19")]
        Music,
        [EnumDescription("20")]
        OrdinaryPic,
        [EnumDescription("21")]
        OTHERS,
        [EnumDescription("22")]
        Picture1,
        [EnumDescription("23")]
        Picture3,
        [EnumDescription("24")]
        ShareMicroVideo,
        [EnumDescription("25")]
        Stream,
        [EnumDescription("26")]
        ThinkGraph,
        [EnumDescription("27")]
        Video,
        [EnumDescription("28")]
        Video2,
        [EnumDescription("29")]
        Video4,
        [EnumDescription("30")]
        Works,
        [EnumDescription("31")]
        互动习题,
        [EnumDescription("32")]
        电子教案
    }
}
