namespace AddinService.Enum.ResourceFlow
{
    using System;
    using System.Runtime.InteropServices;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 资源流程控制枚举
    /// </summary>
    [Serializable, ComVisible(true), Flags]
    public enum ResourceFlowEnum
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 资源详情
        /// </summary>
        ResourceDetails=0x00000001,
        /// <summary>
        /// 资源下载
        /// </summary>
        ResourceDownload=0x00000002,
        /// <summary>
        /// 解密
        /// </summary>
        Decryption=0x00000004,
        /// <summary>
        /// 解压
        /// </summary>
        Unzip=0x00000008,
        /// <summary>
        /// 下载流文件
        /// </summary>
        DownloadStream=0x00000010,
        /// <summary>
        /// 解密资源但不保存文件
        /// </summary>
        NonCacheFile=0x00000020,
        /// <summary>
        /// 所有兼容版本均使用该枚举
        /// </summary>
        All=0x0000000F,
        // Members below take no bit of the members above, so tests of those bits are unchanged.
        AnswerResourceView = 0x00000040,
        AssignCorrect = 0x00000080,
        Cache = 0x000000C0,
        canAutoOpen = 0x00000100,
        canClose = 0x00000140,
        canDrag = 0x00000180,
        canEdit = 0x000001C0,
        CheckHomeWorkAddIn = 0x00000200,
        CloudDisk = 0x00000240,
        CloudResource = 0x00000280,
        CrossRef = 0x000002C0,
        Default = 0x00000300,
        DefaultPrepare = 0x00000340,
        DialogInDialog = 0x00000380,
        DownOnline = 0x000003C0,
        ExamCenter = 0x00000400,
        FileDirctoryOpen = 0x00000440,
        FLOW_GENERAL_DEFAULT = 0x00000480,
        Flow_StudentPreview = 0x000004C0,
        FormativeTest_SolutionTopicFilePreview = 0x00000500,
        FromQuestionOrOtherModuleFormat = 0x00000540,
        haveAddin = 0x00000580,
        HOMEWORKEXERCISERECORD = 0x000005C0,
        IndividualChecking = 0x00000600,
        IsNeedZipDownload = 0x00000640,
        Jumped = 0x00000680,
        LocalFileOpen = 0x000006C0,
        ManagementTool = 0x00000700,
        MicroClass = 0x00000740,
        MindMap_EditorAttachment = 0x00000780,
        MultiThemeForVipArea = 0x000007C0,
        MY = 0x00000800,
        MyPrepareEdit = 0x00000840,
        NoPlug = 0x00000880,
        Normal = 0x000008C0,
        OpenAtTaskPreviewTopic = 0x00000900,
        OpenOnLineResource = 0x00000940,
        OutdatedRecord = 0x00000980,
        PAPER_REFERENCE = 0x000009C0,
        PreparationTask = 0x00000A00,
        PreViewResource = 0x00000A40,
        QueryDetails = 0x00000A80,
        QuesitonBank = 0x00000AC0,
        ResourceLibrary = 0x00000B00,
        ResourceLibraryPlay = 0x00000B40,
        ResourceSelfView = 0x00000B80,
        SeparateEducate = 0x00000BC0,
        STEP_PRE = 0x00000C00,
        TaskRecord = 0x00000C40,
        Teach_TopicTask_Result = 0x00000C80,
        TeachCourse = 0x00000CC0,
        TeachTest = 0x00000D00,
        ViewMindMapWindow = 0x00000D40,
        Works = 0x00000D80,
        非流程化 = 0x00000DC0,
    }
}
