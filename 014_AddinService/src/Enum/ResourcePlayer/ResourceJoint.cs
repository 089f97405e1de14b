/*
 * Defines two resource-player enums. ResourceJoint is a Flags set of UI parts whose first four
 * members take one bit each, with All joining only TitleBar and Bottom. ResourceLevel is a plain
 * list of marking levels numbered from 0. ResourceJoint's appended members are spaced 0x10 apart
 * rather than one bit apiece. ResourceLevel's appended members run on from 3, with one alias.
 */
using System;
using MelroRex.LaunchUtils;
using System.Runtime.InteropServices;

namespace AddinService.Enum.ResourcePlayer
{
    /// <summary>
    /// 资源播放器的UI选项
    /// </summary>
    [Serializable, ComVisible(true), Flags]
    public enum ResourceJoint
    {
        /// <summary>
        /// Zero, so HasFlag(None) is true for every value, and None is what default(ResourceJoint)
        /// gives.
        /// </summary>
        None= 0x00000,
        /// <summary>
        /// 标题栏模块
        /// </summary>
        TitleBar = 0x00001,
        /// <summary>
        /// UI下方展示的资源控制条
        /// </summary>
        Bottom = 0x00002,
        /// <summary>
        /// 资源中心
        /// </summary>
        ResourceCenter = 0x00004,
        /// <summary>
        /// 侧边栏
        /// </summary>
        Sidebar = 0x00008,
        /// <summary>
        /// all
        /// </summary>
        All = TitleBar | Bottom,
        // Members below take no bit of the members above, so tests of those bits are unchanged.
        AddToKernel = 0x00000010,
        ANWE = 0x00000020,
        /// <summary>
        /// App4's 0x30 is the union of AddToKernel (0x10) and ANWE (0x20), so a HasFlag(App4) test
        /// also passes on AddToKernel | ANWE; members of this run are only told apart reliably by
        /// equality.
        /// </summary>
        App4 = 0x00000030,
        AppCenter = 0x00000040,
        attach = 0x00000050,
        Automatic = 0x00000060,
        Auxiliary = 0x00000070,
        BOTTOM_RIGHT = 0x00000080,
        CC_AT_RSP_START_CLICK = 0x00000090,
        CloudDisk = 0x000000A0,
        CME = 0x000000B0,
        ContentBrowser = 0x000000C0,
        Courseware = 0x000000D0,
        CurrentLayer = 0x000000E0,
        /// <summary>
        /// Default is 0xF0, not zero: default(ResourceJoint) yields None, and Default's bits are
        /// exactly AddToKernel | ANWE | AppCenter | BOTTOM_RIGHT.
        /// </summary>
        Default = 0x000000F0,
        /// <summary>
        /// The second hex digit rolls over here: Dialog at 0x100 is a single bit, while Doc at
        /// 0x110 holds Dialog's bit plus AddToKernel's.
        /// </summary>
        Dialog = 0x00000100,
        Doc = 0x00000110,
        Double = 0x00000120,
        Editor = 0x00000130,
        EmbedMain = 0x00000140,
        Exercise = 0x00000150,
        External_Page = 0x00000160,
        Fill = 0x00000170,
        Float = 0x00000180,
        FromOwnData = 0x00000190,
        FullScreen = 0x000001A0,
        GroupShow = 0x000001B0,
        Independent = 0x000001C0,
        InnerOpen = 0x000001D0,
        InOutDetailWithListProperty = 0x000001E0,
        IntelligentDevice = 0x000001F0,
        Intensive = 0x00000200,
        Internal_Page = 0x00000210,
        Internal_Page_Full = 0x00000220,
        Joint = 0x00000230,
        Launch = 0x00000240,
        LaunchCenter = 0x00000250,
        LaunchMain = 0x00000260,
        LeftWindow = 0x00000270,
        LessonCast = 0x00000280,
        LessonPoint = 0x00000290,
        LibCast = 0x000002A0,
        LibQuestionBank = 0x000002B0,
        LinkScreen = 0x000002C0,
        LoadInLeft = 0x000002D0,
        LoadInRight = 0x000002E0,
        Mask = 0x000002F0,
        MEDC = 0x00000300,
        Message = 0x00000310,
        Middle = 0x00000320,
        MiddlePreview = 0x00000330,
        MIND_MAP_VIEW = 0x00000340,
        Modal = 0x00000350,
        MultiResRationAreaOnlyJoint = 0x00000360,
        MY_RESOURCES = 0x00000370,
        Navigation = 0x00000380,
        neighbor = 0x00000390,
        NoLink = 0x000003A0,
        NoMark = 0x000003B0,
        NoMenu = 0x000003C0,
        /// <summary>
        /// Normal is 0x3D0 and so shares bits with several members above; it is not the zero value.
        /// </summary>
        Normal = 0x000003D0,
        Now = 0x000003E0,
        One = 0x000003F0,
        OneScreen = 0x00000400,
        OpenWin = 0x00000410,
        Other = 0x00000420,
        OuterOpen = 0x00000430,
        P2P = 0x00000440,
        PaperCenter = 0x00000450,
        PaperList = 0x00000460,
        Part = 0x00000470,
        PLAY_USE = 0x00000480,
        PlayAllFunction = 0x00000490,
        PlayerTools = 0x000004A0,
        Popup = 0x000004B0,
        PPT = 0x000004C0,
        Prelective = 0x000004D0,
        Prepare = 0x000004E0,
        PresentationLayer = 0x000004F0,
        PreviewGroup = 0x00000500,
        PublicRes = 0x00000510,
        PushLeft = 0x00000520,
        PushResource = 0x00000530,
        QUESTION = 0x00000540,
        RC_IN_CENTER_PIKCER = 0x00000550,
        Replace = 0x00000560,
        Resource = 0x00000570,
        ResourceIntegratedFilter = 0x00000580,
        ResourceJoint_List = 0x00000590,
        ResourceLibrary = 0x000005A0,
        ResourcePlayer = 0x000005B0,
        ResType = 0x000005C0,
        ReturnCourse = 0x000005D0,
        RJOwn = 0x000005E0,
        SaveOrCancel = 0x000005F0,
        SaveToLocal = 0x00000600,
        ScanResource = 0x00000610,
        Scheme = 0x00000620,
        Screen = 0x00000630,
        Select = 0x00000640,
        Self = 0x00000650,
        Setting = 0x00000660,
        SingleScreen = 0x00000670,
        SmallToCenter = 0x00000680,
        SpecifyWindow = 0x00000690,
        Stand = 0x000006A0,
        Straight = 0x000006B0,
        Sub = 0x000006C0,
        Talismanic = 0x000006D0,
        TaskMode = 0x000006E0,
        TaskPreview = 0x000006F0,
        Teach = 0x00000700,
        TeachCenter = 0x00000710,
        TEACHCENTER_SCHOOLBAG = 0x00000720,
        TeacherIntroduce = 0x00000730,
        TeacherIntroduceLookover = 0x00000740,
        TeachingResource = 0x00000750,
        TeachStandard = 0x00000760,
        TextbookLeft = 0x00000770,
        Theme = 0x00000780,
        TileWindow = 0x00000790,
        TopicView = 0x000007A0,
        TopLevel = 0x000007B0,
        UMP = 0x000007C0,
        UpDown = 0x000007D0,
        Upper = 0x000007E0,
        UseFile = 0x000007F0,
        User = 0x00000800,
        ViewAfterClassUnGroup = 0x00000810,
        Work = 0x00000820,
        Works = 0x00000830,
        /// <summary>
        /// Chinese identifiers are legal C# names, and Enum.Parse and ToString use them exactly as
        /// written.
        /// </summary>
        幕布覆盖 = 0x00000840,
        班级群 = 0x00000850,
        /// <summary>
        /// Last member, 0x860; the run from AddToKernel has no gaps in its 0x10 steps.
        /// </summary>
        自定义1 = 0x00000860,
    }

    /// <summary>
    /// 标记层次
    /// </summary>
    public enum ResourceLevel
    {
        /// <summary>
        /// 正常模式
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 附件模式
        /// </summary>
        Attachment = 1,
        /// <summary>
        /// 纯粹推送模式
        /// </summary>
        PushOnly = 2,
        /// <summary>
        /// Appended levels continue the count at 3 after PushOnly, one value each, except the alias
        /// Free below.
        /// </summary>
        App = 3,
        Browse = 4,
        Center = 5,
        Chapter = 6,
        Common = 7,
        Course = 8,
        Customized = 9,
        /// <summary>
        /// Default is 10, while default(ResourceLevel) is 0, which is Normal.
        /// </summary>
        Default = 10,
        edit = 11,
        Excellent = 12,
        First = 13,
        Free = Normal, // 055's players default to it where IResourcePlayerService defaults to Normal
        /// <summary>
        /// Full is 15 because 14 carries no name; Enum.IsDefined(typeof(ResourceLevel), 14) is
        /// false.
        /// </summary>
        Full = 15,
        High = 16,
        Highlight = 17,
        Invalidation = 18,
        KeyElement = 19,
        Kid = 20,
        L1 = 21,
        LayerEnd = 22,
        Left = 23,
        /// <summary>
        /// Digits in these names do not follow the values: Level0 is 24, Level1 25, L1 21, Lv1 33,
        /// LevelOne 27, One 40, all distinct.
        /// </summary>
        Level0 = 24,
        Level1 = 25,
        Level2 = 26,
        LevelOne = 27,
        Local = 28,
        LocalRes = 29,
        LocalTeach = 30,
        Low = 31,
        LowLevel = 32,
        Lv1 = 33,
        Max = 34,
        Middle = 35,
        /// <summary>
        /// None is 36, not 0 or -1 as in other enums here, so a zero-initialized field reads as
        /// Normal rather than None.
        /// </summary>
        None = 36,
        NonLocalRes = 37,
        NormalResource = 38,
        Nothing = 39,
        One = 40,
        OutLevel = 41,
        Own = 42,
        Page = 43,
        PerformMode = 44,
        Popup = 45,
        PreparingCenterLocalPlayer = 46,
        PreparingCenterStudentAnswerPreview = 47,
        PrimaryLevel = 48,
        Public = 49,
        QUESTION = 50,
        ReadOnly = 51,
        REMOTE = 52,
        Require = 53,
        Resource = 54,
        RLStudent = 55,
        Second = 56,
        Single = 57,
        SpecifyWindowChilds = 58,
        Student = 59,
        Tag = 60,
        TecoClass = 61,
        Top = 62,
        Validate = 63,
        /// <summary>
        /// Last level, 64; values 3 to 64 are consecutive apart from the missing 14.
        /// </summary>
        文件导入 = 64,
    }
}
