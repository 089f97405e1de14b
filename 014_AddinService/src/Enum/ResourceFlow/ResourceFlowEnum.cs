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
        // Names of the declared steps take their bits. The options a caller may combine take one
        // bit each; the other names tag a caller and take no bit of a step or an option.
        AnswerResourceView = 0x00000800,
        AssignCorrect = 0x00001000,
        Cache = 0x00001800,
        canAutoOpen = 0x00000040,
        canClose = 0x00000080,
        canDrag = 0x00000100,
        canEdit = 0x00000200,
        CheckHomeWorkAddIn = 0x00002000,
        CloudDisk = 0x00002800,
        CloudResource = 0x00003000,
        CrossRef = 0x00003800,
        Default = All,
        DefaultPrepare = All,
        DialogInDialog = 0x00004000,
        DownOnline = 0x00004800,
        ExamCenter = 0x00005000,
        FileDirctoryOpen = 0x00005800,
        FLOW_GENERAL_DEFAULT = All,
        Flow_StudentPreview = 0x00006000,
        FormativeTest_SolutionTopicFilePreview = 0x00006800,
        FromQuestionOrOtherModuleFormat = 0x00007000,
        haveAddin = 0x00007800,
        HOMEWORKEXERCISERECORD = 0x00008000,
        IndividualChecking = 0x00008800,
        IsNeedZipDownload = 0x00000400,
        Jumped = 0x00009000,
        LocalFileOpen = 0x00009800,
        ManagementTool = 0x0000A000,
        MicroClass = 0x0000A800,
        MindMap_EditorAttachment = 0x0000B000,
        MultiThemeForVipArea = 0x0000B800,
        MY = 0x0000C000,
        MyPrepareEdit = 0x0000C800,
        NoPlug = 0x0000D000,
        Normal = All,
        OpenAtTaskPreviewTopic = 0x0000D800,
        OpenOnLineResource = 0x0000E000,
        OutdatedRecord = 0x0000E800,
        PAPER_REFERENCE = 0x0000F000,
        PreparationTask = 0x0000F800,
        PreViewResource = 0x00010000,
        QueryDetails = ResourceDetails,
        QuesitonBank = 0x00010800,
        ResourceLibrary = 0x00011000,
        ResourceLibraryPlay = 0x00011800,
        ResourceSelfView = 0x00012000,
        SeparateEducate = 0x00012800,
        STEP_PRE = 0x00013000,
        TaskRecord = 0x00013800,
        Teach_TopicTask_Result = 0x00014000,
        TeachCourse = 0x00014800,
        TeachTest = 0x00015000,
        ViewMindMapWindow = 0x00015800,
        Works = 0x00016000,
        非流程化 = 0x00016800,
    }
}
