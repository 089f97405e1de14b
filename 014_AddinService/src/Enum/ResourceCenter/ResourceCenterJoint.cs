namespace AddinService.Enum.ResourceCenter
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// 资源中心的显示选项
    /// </summary>
    [Serializable, ComVisible(true), Flags]
    public enum ResourceCenterJoint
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
        // Members below take no bit of the members above, so tests of those bits are unchanged.
        BackUpInfo = 0x00400000,
        BackUpSetting = 0x00800000,
        BulidinHotServer = 0x00C00000,
        ClassroomSetting = 0x01000000,
        CommonImage = 0x01400000,
        Courseware = 0x01800000,
        FavouriteFolder = 0x01C00000,
        FileNote = 0x02000000,
        GeometryDraw = 0x02400000,
        HideMine = 0x02800000,
        HideTab = 0x02C00000,
        HopeMaterial = 0x03000000,
        JointVideoHistoryResVideoDetailResLibra = 0x03400000,
        LeftBtn1 = 0x03800000,
        LocalFile = 0x03C00000,
        LocationCloudFile = 0x04000000,
        LocationLocal = 0x04400000,
        LocationUrl = 0x04800000,
        LocationWorks = 0x04C00000,
        MiddleBtn2 = 0x05000000,
        NonStandardMultiMessage = 0x05400000,
        Normal = 0x05800000,
        PersonalDisk = 0x05C00000,
        PrepareCourse = 0x06000000,
        ProgramOutput = 0x06400000,
        Query = 0x06800000,
        Question = 0x06C00000,
        ResourceRepository = 0x07000000,
        RightBtn3 = 0x07400000,
        SearchQuestionLibrary = 0x07800000,
        Straight = 0x07C00000,
        Task = 0x08000000,
        TaskInstParts = 0x08400000,
        TeachingMaterial = 0x08800000,
        Template = 0x08C00000,
        TopicDiscussion = 0x09000000,
        UploadLocalResource = 0x09400000,
    }
}
