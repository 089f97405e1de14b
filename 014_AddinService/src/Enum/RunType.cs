/*
 * Run states numbered from 1, with no zero member, so default(RunType) is 0 and matches no name.
 * Offline, IntranetOnline and ExtranetOnline are documented. The rest carry explicit numbers that
 * follow list position, alias lines counted.
 */
namespace AddinService.Enum
{
    /// <summary>
    /// 联网状态
    /// </summary>
    public enum RunType
    {
        /// <summary>
        /// 脱机
        /// </summary>
        Offline = 1,

        /// <summary>
        /// 内网联网
        /// </summary>
        IntranetOnline = 2,

        /// <summary>
        /// 外网联网
        /// </summary>
        ExtranetOnline = 3,
        AutomaticCourse = 4,
        CacheComplete = 5,
        ClassRoom = 6,
        ClientProgram = 7,
        ClientServer = 8,
        DesignMode = 9,
        DesignTime = 10,
        EduCloudTeacher = 11,
        ExamRun = 12,
        ForeignTeach = 13,
        GroupMode = 14,
        Help = 15,
        Install = 16,
        /// <summary>
        /// Local, OfflineClient, OffLineData, PersonOffLine and Portable all resolve to Offline, 1,
        /// and cannot be told apart from it at run time.
        /// </summary>
        Local = Offline,
        Media = 18,
        ModalClass = 19,
        Normal = 20,
        OFFICE = 21,
        OfflineClient = Offline,
        OffLineData = Offline,
        Online = 24,
        OnlineResource = 25,
        PersonOffLine = Offline,
        Portable = Offline,
        Preview = 28,
        QuestionDirector = 29,
        ResourceLibrary = 30,
        RunAlone = 31,
        RUNTYPE_MINI = 32,
        Single = 33,
        SingleMode = 34,
        SkipLogin = 35,
        Teacher = 36,
        TraditionalClassRunType = 37,
        Unknow = 38,
        Unlogistic_YJX = 39,
        VNCCLIENT = 40,
        Web_View = 41,
        WebsiteAware = 42,
        WlanMode = 43,
        只读 = 44,
        演示版 = 45,
    }
}
