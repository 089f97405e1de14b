namespace AddinService.Enum.Resource
{
    /// <summary>
    /// 资源文件类型，用于将资源分类放置
    /// </summary>
    public enum FormatType
    {
        /// <summary>
        /// 无
        /// </summary>
        None,

        /// <summary>
        /// 所有类型
        /// </summary>
        All,   

        /// <summary>
        /// 视屏文件
        /// </summary>
        Video,   

        /// <summary>
        /// 音频文件
        /// </summary>
        Audio,   

        /// <summary>
        /// 图片类型
        /// </summary>
        Picture,   

        /// <summary>
        /// Word类型
        /// </summary>
        Word, 

        /// <summary>
        /// Excel类型
        /// </summary>
        Excel,   

        /// <summary>
        /// PPT类型
        /// </summary>
        Ppt,

        /// <summary>
        /// 文本类型
        /// </summary>
        Text,  

        /// <summary>
        /// 练习类型资源
        /// </summary>
        Practice,

        /// <summary>
        /// 自定义资源
        /// </summary>
        Custom,

        /// <summary>
        /// Flash文件
        /// </summary>
        Flash,

        /// <summary>
        /// 聚光灯
        /// </summary>
        HightLight,

        /// <summary>
        /// 压缩文件
        /// </summary>
        Zip,

        /// <summary>
        /// Dcf
        /// </summary>
        Dcf,

        /// <summary>
        /// pack文件
        /// </summary>
        Pack,

        /// <summary>
        /// 几何画板
        /// </summary>
        GeoPanel,

        /// <summary>
        /// 专用工具
        /// </summary>
        SubjectTool,

        /// <summary>
        /// 思维导图
        /// </summary>
        MindMap,

        /// <summary>
        /// 思维导图可编辑(思维导图编辑测功能中需要加载ide模块),显示类别:发布
        /// </summary>
        MindMapEditable,

        /// <summary>
        /// 思维导图只读可动态锁定,显示类别:分享|观摩
        /// </summary>
        MindMapReadonly,

        /// <summary>
        /// 思维导图预览(带锁定图标,几个Tab可切换),显示类别:预览
        /// </summary>
        MindMapPushDetail,

        /// <summary>
        /// 思维导图合并(从1~n)
        /// </summary>
        MindMapMerge,

        /// <summary>
        /// 从文件或者PCV导入思维金图
        /// </summary>
        MindMapImport,

        /// <summary>
        /// Pdf类型文件
        /// </summary>
        Pdf,

        /// <summary>
        /// 图片壁挂类型
        /// </summary>
        Gallary,

        /// <summary>
        /// 课题类型
        /// </summary>
        Topic,

        /// <summary>
        /// 课题类型
        /// </summary>
        TopicGroup,

        /// <summary>
        /// 预览问答页面
        /// </summary>
        PreviewQAResult,

        /// <summary>
        /// 问答主题操作
        /// </summary>
        PreviewDiscussList,

        /// <summary>
        /// 问答投票操作
        /// </summary>
        PreviewQACreateVote,

        /// <summary>
        /// 问答附件列表、图片列表
        /// </summary>
        PreviewQAAttachDetail,

        /// <summary>
        /// 发布端查看投票统计排名
        /// </summary>
        PreViewQARankCount, 

        /// <summary>
        /// 发布端回复评论
        /// </summary>
        PreViewQAResultReply,

        /// <summary>
        /// 问答附件转换PDF集合显示，续页
        /// </summary>
        PreviewQAAttachList,

        /// <summary>
        /// 学生筛选列表
        /// </summary>
        PreviewQAStuFilterView,

        /// <summary>
        /// 网页类型（包括拓扑图编辑详细信息）
        /// </summary>
        WebPage,

        /// <summary>
        /// 全屏PPT
        /// </summary>
        PptFullScreen,

        /// <summary>
        /// 资源中心网页资源
        /// </summary>
        ZHtml,

        /// <summary>
        /// 资源中心在线资源
        /// </summary>
        OnLine,

        /// <summary>
        /// GSP文件
        /// </summary>
        Gsp,
        A2Model = 41,
        Album = Picture,
        AllFormat = All,
        AModel = 44,
        AudioVideoStImulus = 45,
        AVI = Video,
        BMP = Picture,
        BROADCAST = 48,
        Chart = 49,
        Code = 50,
        DOC = Word,
        DOC_MM = 52,
        Document = 53,
        DOCX = Word,
        Douji = 55,
        ELRC = 56,
        ENCRYPTRESX = 57,
        Epub = 58,
        Excel_MM = 123,
        External = 59,
        File = 60,
        Flv = Video,
        FlvAndF4v = Video,
        FolderZip = Zip,
        GEOMETRY = GeoPanel,
        GIF = Picture,
        GSZ = 66,
        HTML = WebPage,
        HTML5 = ZHtml,
        ImageLink = 69,
        JOE = 70,
        JPEG = Picture,
        JPG = Picture,
        LargeHistoricalRelics = 73,
        LocalFile = Audio,
        MediaMarked = 75,
        MidPaper = 76,
        MMF = 77,
        MMR = 78,
        MOV = Video,
        MP3 = Audio,
        MP4 = Video,
        Music = Audio,
        MY = 83,
        Normal = 84,
        NOT_DEFINED = None,
        ODT = 86,
        ONLINERESX = OnLine,
        Other = 88,
        OtherFileType = 89,
        PACKAGE = Zip,
        PAPER360 = 91,
        PDF_MM = 122,
        Photo = Picture,
        Picbook = 93,
        PNG = Picture,
        PPTX = Ppt,
        ResourcePackageFormat = 96,
        RichText = 97,
        RTF = 98,
        SdkFile = 99,
        SLIDE = Ppt,
        Sounds = Audio,
        St4 = Practice,
        STP4 = Practice,
        Swf = Flash,
        Tactic = 105,
        TeachAudio = 106,
        TGZ = 107,
        TIF = Picture,
        Unknown = All,
        VCASTSWF = 110,
        VideoScreenFormat = Video,
        WAV = Audio,
        Web = WebPage,
        WMA = Audio,
        WMV = Video,
        WRITING_SOFTWARE = 116,
        XLS = Excel,
        XLSXDocument = Excel,
        XMIND = 119,
        ZipMM = 120,
        ZT = 121,
    }
}
