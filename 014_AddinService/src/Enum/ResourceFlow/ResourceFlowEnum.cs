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
        // Names of the declared steps take their bits. The options a caller may combine and the
        // names that tag a caller each take a bit of their own beside All's steps: the flow a
        // caller names runs every step its resource needs.
        AnswerResourceView = All | 0x00000800,
        AssignCorrect = All | 0x00001000,
        Cache = All | 0x00001800,
        canAutoOpen = All | 0x00000040,
        canClose = All | 0x00000080,
        canDrag = All | 0x00000100,
        canEdit = All | 0x00000200,
        CheckHomeWorkAddIn = All | 0x00002000,
        CloudDisk = All | 0x00002800,
        CloudResource = All | 0x00003000,
        CrossRef = All | 0x00003800,
        Default = All,
        DefaultPrepare = All,
        DialogInDialog = All | 0x00004000,
        DownOnline = All | 0x00004800,
        ExamCenter = All | 0x00005000,
        FileDirctoryOpen = All | 0x00005800,
        FLOW_GENERAL_DEFAULT = All,
        Flow_StudentPreview = All | 0x00006000,
        FormativeTest_SolutionTopicFilePreview = All | 0x00006800,
        FromQuestionOrOtherModuleFormat = All | 0x00007000,
        haveAddin = All | 0x00007800,
        HOMEWORKEXERCISERECORD = All | 0x00008000,
        IndividualChecking = All | 0x00008800,
        IsNeedZipDownload = All | 0x00000400,
        Jumped = All | 0x00009000,
        LocalFileOpen = All | 0x00009800,
        ManagementTool = All | 0x0000A000,
        MicroClass = All | 0x0000A800,
        MindMap_EditorAttachment = All | 0x0000B000,
        MultiThemeForVipArea = All | 0x0000B800,
        MY = All | 0x0000C000,
        MyPrepareEdit = All | 0x0000C800,
        NoPlug = All | 0x0000D000,
        Normal = All,
        OpenAtTaskPreviewTopic = All | 0x0000D800,
        OpenOnLineResource = All | 0x0000E000,
        OutdatedRecord = All | 0x0000E800,
        PAPER_REFERENCE = All | 0x0000F000,
        PreparationTask = All | 0x0000F800,
        PreViewResource = All | 0x00010000,
        QueryDetails = ResourceDetails,
        QuesitonBank = All | 0x00010800,
        ResourceLibrary = All | 0x00011000,
        ResourceLibraryPlay = All | 0x00011800,
        ResourceSelfView = All | 0x00012000,
        SeparateEducate = All | 0x00012800,
        STEP_PRE = All | 0x00013000,
        TaskRecord = All | 0x00013800,
        Teach_TopicTask_Result = All | 0x00014000,
        TeachCourse = All | 0x00014800,
        TeachTest = All | 0x00015000,
        ViewMindMapWindow = All | 0x00015800,
        Works = All | 0x00016000,
        非流程化 = All | 0x00016800,
    }
}
