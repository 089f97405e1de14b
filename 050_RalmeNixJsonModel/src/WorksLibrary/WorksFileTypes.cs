/*
 * Lists works-library file kinds, each tagged with an EnumDescription code equal to its numeric
 * value, so a cast to int and the code agree for every member. The first seven take implicit
 * values 0 to 6; the rest either alias one of them or set an explicit number. Aliases share the
 * target's value, so after a round trip through a number the original alias name is lost.
 */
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
        [EnumDescription("2")]
        Aimap = MindMapFile,
        /// <summary>
        /// No member has the value 7, so a 7 read into this type is undefined and prints as "7".
        /// </summary>
        [EnumDescription("8")]
        Aiwb = 8,
        [EnumDescription("9")]
        ArithmeticPic = 9,
        [EnumDescription("5")]
        Audio2 = Mp3,
        [EnumDescription("3")]
        ClassMicroVideo = MicroVideoFile,
        [EnumDescription("12")]
        CourseWare = 12,
        [EnumDescription("6")]
        Document = Word,
        [EnumDescription("14")]
        INTERACTION = 14,
        [EnumDescription("15")]
        INTERACTION_SSD_GROUP = 15,
        [EnumDescription("16")]
        INTERACTION_WHITECARDVEDIO = 16,
        /// <summary>
        /// MindMapFile, Aimap, MadMap, MED and ThinkGraph are all 2; converting that value back to
        /// a name may return any of them.
        /// </summary>
        [EnumDescription("2")]
        MadMap = MindMapFile,
        [EnumDescription("2")]
        MED = MindMapFile,
        [EnumDescription("5")]
        Music = Mp3,
        [EnumDescription("1")]
        OrdinaryPic = PicturesFile,
        [EnumDescription("21")]
        OTHERS = 21,
        [EnumDescription("1")]
        Picture1 = PicturesFile,
        [EnumDescription("23")]
        Picture3 = 23,
        [EnumDescription("24")]
        ShareMicroVideo = 24,
        [EnumDescription("25")]
        Stream = 25,
        [EnumDescription("2")]
        ThinkGraph = MindMapFile,
        /// <summary>
        /// Video, Video2 and Video4 join MicroVideoFile and ClassMicroVideo at 3.
        /// </summary>
        [EnumDescription("3")]
        Video = MicroVideoFile,
        [EnumDescription("3")]
        Video2 = MicroVideoFile,
        [EnumDescription("3")]
        Video4 = MicroVideoFile,
        [EnumDescription("30")]
        Works = 30,
        [EnumDescription("31")]
        互动习题 = 31,
        [EnumDescription("32")]
        电子教案 = 32
    }
}
