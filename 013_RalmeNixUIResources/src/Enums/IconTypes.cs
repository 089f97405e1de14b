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

        /// <summary>
        /// Values are explicit and stored or compared as numbers elsewhere, so existing entries
        /// must keep their numbers and new ones go at the end.
        /// </summary>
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
        /// The Old entries are separate types with their own icons, not aliases of the later
        /// entries of the same names.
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
        /// MicroCourse and LessonPackage are distinct values even though LessonPackage carries the
        /// 微课 description.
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
    }
}
