/*
 * Numbers a set of resource and file kinds with explicit values. The documented kinds run from 0
 * to 50 and the caller names from 51 to 191, consecutively with no gaps or repeats. Each value is
 * written out, so a member inserted in the middle would need every later member renumbered by hand
 * to keep that sequence.
 */
namespace RalmeNix.UIResources.Enums
{
    /// <summary>
    /// 资源文件的类型
    /// </summary>
    public enum IconTypes
    {
        /// <summary>
        /// 总资源
        /// </summary>
        TotalResource = 0,

        Audio = 1,

        /// <summary>
        /// 课件
        /// </summary>
        Courseware = 2,

        /// <summary>
        /// 定制课件
        /// </summary>
        CustomerCourseware = 3,
      
        /// <summary>
        /// 默认图标
        /// </summary>
        Default = 4,

        /// <summary>
        /// 讨论
        /// </summary>
        Discuss = 5,
     
        /// <summary>
        /// 加密资源
        /// </summary>
        EncryptResx = 6,

        Excel = 7,

        Epub2Courseware = 8,
        
        Epub3Courseware = 9,

        Exercise = 10,

        Flash = 11,

        Floder = 12,

        Formula = 13,
     
        GameExercise = 14,

        Geometry = 15,

        HomeWork = 16,

        Image = 17,
        
        MindMap = 18,

        /// <summary>
        /// OldAudio through OldVideo take 19–27, a block of nine consecutive values. A range check
        /// of 19 to 27 covers exactly these nine members, even though OldExercise (26) comes after
        /// OldPPT.
        /// </summary>
        OldAudio = 19,
        
        OldCustom = 20,

        OldDocument = 21,
        
        OldFlash = 22,
        
        OldOffice = 23,
        
        OldPicture = 24,
       
        OldPPT = 25,
       
        OldExercise = 26,
        
        OldVideo = 27,
        
        OnlineResx = 28,
       
        Paper = 29, 

        PDF = 30,

        PPT = 31,

        /// <summary>
        /// PPT课件
        /// </summary>
        PptCourseware = 32,

        Preview = 33,

        Question = 34,

        TeachPlan = 35,

        Text = 36,
        
        Video = 37,
        
        Vote = 38,

        Word = 39,

        Zip = 40,
        /// <summary>
        /// 封包格式的定制课件
        /// </summary>
        Customer = 41,
        /// <summary>
        /// 书籍格式的图标
        /// </summary>
        Book = 42,

        /// <summary>
        /// ZIP格式包的HTML课件，类似翻转课本
        /// </summary>
        ZHtml = 43,

        /// <summary>
        /// Values 41–50 follow Zip (40) without a gap. Other, at 50, is the last documented value,
        /// and the caller names continue at 51.
        /// </summary>
        MicroCourse = 44,

        /// <summary>
        /// 微课
        /// </summary>
        LessonPackage = 45,

        /// <summary>
        /// 微课录制
        /// </summary>
        LessonRecord = 46,

        /// <summary>
        /// 幻灯片及试卷专用图标
        /// </summary>
        IconResource = 47,

        /// <summary>
        /// 作品类型
        /// </summary>
        WorkLibrary = 48,

        /// <summary>
        /// 新的试卷模式
        /// </summary>
        Test = 49,
        
        /// <summary>
        /// 其他格式，用文字来代替
        /// </summary>
        Other = 50,

        // Names the callers use; the numbers go on from the last one above.

        AiCloudQuestionDetail = 51,

        AndroidApp = 52,

        AnswerNoneColor = 53,

        audio32 = 54,

        AudioIcon = 55,

        AudioNoneColor = 56,

        BagIcon = 57,

        Compress = 58,

        CoursewareResx = 59,

        Customer32 = 60,

        DiscussNoneColor = 61,

        doc32 = 62,

        DocumentExcel = 63,

        DocumentPdfIcon = 64,

        DocumentPpt = 65,

        DocumentWord = 66,

        DoubleAlbumIconNoneColor = 67,

        epub232 = 68,

        epub332 = 69,

        ExcelApp = 70,

        Exe = 71,

        exercise32 = 72,

        File = 73,

        /// <summary>
        /// The eleven FILE_TYPE_ members take 74–84 in a row, from FILE_TYPE_AUDIO to
        /// FILE_TYPE_VIDIO.
        /// </summary>
        FILE_TYPE_AUDIO = 74,

        FILE_TYPE_DOC = 75,

        FILE_TYPE_EXCEL = 76,

        FILE_TYPE_HTML = 77,

        FILE_TYPE_IMAGE = 78,

        FILE_TYPE_OTHER = 79,

        FILE_TYPE_PDF = 80,

        FILE_TYPE_PPT = 81,

        FILE_TYPE_SWF = 82,

        FILE_TYPE_VCASTSWF = 83,

        FILE_TYPE_VIDIO = 84,

        FinalWork = 85,

        FitImage = 86,

        flash32 = 87,

        FlashIcon = 88,

        formula32 = 89,

        Game = 90,

        gameExercise32 = 91,

        GameExerciseIcon = 92,

        geometry32 = 93,

        GspIcon = 94,

        HOT_TYPE_BRUSH = 95,

        HTML5Icon = 96,

        HtmlBoardcourseIcon = 97,

        HtmlNoneColor = 98,

        HYmh = 99,

        icon_64 = 100,

        Icon_System_BigIcon = 101,

        iconH32x32 = 102,

        image32 = 103,

        IMDiscussionDetail = 104,

        Img = 105,

        JarPack = 106,

        MicroClass = 107,

        microCourse32 = 108,

        mindmap32 = 109,

        MindMapIcon = 110,

        movie32 = 111,

        Music = 112,

        /// <summary>
        /// None is 113, not 0. A zero-initialised IconTypes field reads as TotalResource, so a test
        /// for None must compare against 113.
        /// </summary>
        None = 113,

        Note = 114,

        OnlineIcon = 115,

        onlineresx32 = 116,

        paper32 = 117,

        pdf32 = 118,

        PdfNoneColor = 119,

        PdfPack = 120,

        PdfText = 121,

        /// <summary>
        /// The five PIC_SRCH_ members take 122–126.
        /// </summary>
        PIC_SRCH_DOC = 122,

        PIC_SRCH_IMG = 123,

        PIC_SRCH_MUSIC = 124,

        PIC_SRCH_OTHER = 125,

        PIC_SRCH_PPT = 126,

        PictureFormatNoneColor = 127,

        PictureIcon = 128,

        Play = 129,

        ppt302 = 130,

        ppt32 = 131,

        PptApp = 132,

        PptNoneColor = 133,

        PptXNoneColor = 134,

        Preview32 = 135,

        PreviewImage = 136,

        resource_none = 137,

        resource_url = 138,

        RocketRandomNoneColor = 139,

        RtfNoneColor = 140,

        RushNoneColor = 141,

        Stop = 142,

        SwfPack = 143,

        TalkTopicIcon = 144,

        /// <summary>
        /// The Task_ and task_type_ names span 145–166. The ten task_type_ members (155–164) sit
        /// between Task_Test (154) and Task_VideoOnly (165), so the capitalised Task_ names do not
        /// form one contiguous range.
        /// </summary>
        Task_AcrossSchoolClass = 145,

        Task_Mulit = 146,

        Task_Over = 147,

        Task_Picture_TextFirstImage = 148,

        Task_Play_SWF = 149,

        Task_PlayHomeWork = 150,

        Task_PPT = 151,

        Task_Prepare = 152,

        Task_StudentWork = 153,

        Task_Test = 154,

        task_type_bl = 155,

        task_type_htxx = 156,

        task_type_jsfb = 157,

        task_type_jyxx = 158,

        task_type_lmxx = 159,

        task_type_xzbz = 160,

        task_type_xzlt = 161,

        task_type_xzxx = 162,

        task_type_zxxx = 163,

        task_type_zygj = 164,

        Task_VideoOnly = 165,

        Task_WEB_HTML = 166,

        teaching32 = 167,

        TestPaper = 168,

        TestPaperIcon = 169,

        Text32 = 170,

        TextIcon = 171,

        TextNoneColor = 172,

        Txt = 173,

        /// <summary>
        /// TypeNotFound (174), None (113), Other (50) and Default (4) are four separate values, and
        /// a comparison against one of them does not match the others.
        /// </summary>
        TypeNotFound = 174,

        video32 = 175,

        VideoData = 176,

        VideoIcon = 177,

        VideoIconNoneColor = 178,

        VideoNoneColor = 179,

        vote32 = 180,

        VoteIcon = 181,

        WordApp = 182,

        WordFile = 183,

        WordNoneColor = 184,

        WordXNoneColor = 185,

        WPSNoneColor = 186,

        xls32 = 187,

        YuXiYuLanIcon = 188,

        zip32 = 189,

        ZipIcon = 190,

        /// <summary>
        /// This is the highest value, 191, so a member appended after it would take 192.
        /// </summary>
        ZipIconNoneColor = 191,
    }
}
