namespace AddinService.Enum.ResourceCenter
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// 资源中心的显示选项
    /// </summary>
    [Serializable, ComVisible(true), Flags]
    public enum ResourceCenterJoint : long
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 顶部
        /// </summary>
        LocationTop = 0x00000001,
        /// <summary>
        /// 底部
        /// </summary>
        LocationBottom = 0x00000002,
        /// <summary>
        /// 左侧
        /// </summary>
        LocationLeft = 0x00000004,
        /// <summary>
        /// 右侧
        /// </summary>
        LocationRight = 0x00000008,
        /// <summary>
        /// 备课记录
        /// </summary>
        PrepareLog = 0x00000010,
        /// <summary>
        /// 预习
        /// </summary>
        Preview = 0x00000020,
        /// <summary>
        /// 讨论
        /// </summary>
        Topic = 0x00000040,
        /// <summary>
        /// 试卷
        /// </summary>
        Paper = 0x00000080,
        /// <summary>
        /// 游戏练习
        /// </summary>
        GameExcise = 0x00000100,
        /// <summary>
        /// 投票
        /// </summary>
        Vote = 0x00000200,
        /// <summary>
        /// 思维导图
        /// </summary>
        MindMap = 0x00000400,
        /// <summary>
        /// 几何画板
        /// </summary>
        GeoPanel = 0x00000800,
        /// <summary>
        /// 公式
        /// </summary>
        Formula = 0x00001000,
        /// <summary>
        /// 在线资源
        /// </summary>
        OnLineResource = 0x00002000,
        /// <summary>
        /// 资源
        /// </summary>
        Resource = 0x00004000,
        /// <summary>
        /// 加密资源
        /// </summary>
        EncrypResource = 0x00008000,
        /// <summary>
        /// 压缩资源
        /// </summary>
        ZipResource = 0x00010000,
        /// <summary>
        /// 图片资源
        /// </summary>
        PicResource = 0x00020000,
        /// <summary>
        /// 音频资源
        /// </summary>
        AudioResource = 0x00040000,
        /// <summary>
        /// 微课
        /// </summary>
        MicroCurriculum = 0x00080000,
        /// <summary>
        /// 不显示选项卡头
        /// </summary>
        NoTabHeader = 0x00100000,
        /// <summary>
        /// 不显示我的资源
        /// </summary>
        NoMyResource = 0x00200000,
        /// <summary>
        /// 所有
        /// </summary>
        All = 655352,
        // Members below take one bit each and no bit of the members above, so each can be tested on its own (the enum is long to have room).
        BackUpInfo = 0x20000000,
        BackUpSetting = 0x40000000,
        BulidinHotServer = 0x80000000L,
        ClassroomSetting = 0x100000000L,
        CommonImage = 0x00400000,
        Courseware = 0x200000000L,
        FavouriteFolder = 0x400000000L,
        FileNote = 0x800000000L,
        GeometryDraw = 0x04000000,
        HideMine = 0x10000000,
        HideTab = 0x08000000,
        HopeMaterial = 0x02000000,
        JointVideoHistoryResVideoDetailResLibra = 0x1000000000L,
        LeftBtn1 = 0x2000000000L,
        LocalFile = 0x4000000000L,
        LocationCloudFile = 0x8000000000L,
        LocationLocal = 0x10000000000L,
        LocationUrl = 0x20000000000L,
        LocationWorks = 0x40000000000L,
        MiddleBtn2 = 0x80000000000L,
        NonStandardMultiMessage = 0x100000000000L,
        Normal = 0x200000000000L,
        PersonalDisk = 0x400000000000L,
        PrepareCourse = 0x800000000000L,
        ProgramOutput = 0x1000000000000L,
        Query = 0x2000000000000L,
        Question = 0x00800000,
        ResourceRepository = 0x4000000000000L,
        RightBtn3 = 0x8000000000000L,
        SearchQuestionLibrary = 0x01000000,
        Straight = 0x10000000000000L,
        Task = 0x20000000000000L,
        TaskInstParts = 0x40000000000000L,
        TeachingMaterial = 0x80000000000000L,
        Template = 0x100000000000000L,
        TopicDiscussion = 0x200000000000000L,
        UploadLocalResource = 0x400000000000000L,
    }
}
