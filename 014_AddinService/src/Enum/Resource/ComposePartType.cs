/*
 * Names the component parts a resource add-in can provide, the values used as
 * ResourceContractAttribute.PartType. Most of the first twenty parts carry an EnumDescription
 * naming an interface. None, BottomView, BottomViewModel, LoadingView and LoadingViewModel carry
 * none, and neither do the explicitly numbered ones. Values run implicitly from None = 0 to
 * LocalDownload = 19, then explicit numbers start at 20, and five names are aliases of earlier
 * parts.
 */
using MelroRex.LaunchUtils;

namespace AddinService.Enum.Resource
{
    /// <summary>
    /// 资源组合类型
    /// </summary>
    public enum ComposePartType
    {
        /// <summary>
        /// Zero member, so it is the PartType left by the parameterless ResourceContractAttribute
        /// constructor.
        /// </summary>
        None = 0,  

        /// <summary>
        /// 资源组合之View,拥有IResourceTitleBarView接口
        /// </summary>
        [EnumDescription("IResourceTitleBarView")] 
        TitleView,

        /// <summary>
        /// 资源组合之ViewModel,拥有IResourceTitleBarViewModel接口
        /// </summary>
        [EnumDescription("IResourceTitleBarViewModel")] 
        TitleViewModel,

        /// <summary>
        /// 资源组合之View,拥有IResourceView接口
        /// </summary>
        [EnumDescription("IResourceView")] 
        View,

        /// <summary>
        /// 资源组合之ViewModel,拥有IResourceViewModel接口
        /// </summary>
        [EnumDescription("IResourceViewModel")] 
        ViewModel,

        /// <summary>
        /// 资源组合之ThirdPart,拥有IThirdPart接口
        /// </summary>
        [EnumDescription("IThirdPart")] 
        ThirdPart,

        /// <summary>
        /// 资源组合之View,拥有IPlayController接口
        /// </summary>
        BottomView,

        /// <summary>
        /// 资源组合之ViewModel,拥有IPlayViewModel接口
        /// </summary>
        BottomViewModel,

        /// <summary>
        /// Implicitly 8 and 9, with no interface description.
        /// </summary>
        LoadingView,
        
        LoadingViewModel,

        /// <summary>
        /// 资源组合之Editer,拥有IEditer接口
        /// </summary>
        [EnumDescription("IEditer")] 
        Editer,

        /// <summary>
        /// 资源组合之Release,拥有IRelease接口
        /// </summary>
        [EnumDescription("IRelease")] 
        Release,

        /// <summary>
        /// 资源组合之Renaming,拥有IRename接口
        /// </summary>
        [EnumDescription("IRename")] 
        Rename,

        /// <summary>
        /// 资源组合之BookView,拥有IBookView接口
        /// </summary>
        [EnumDescription("IBookView")] 
        BookView,

        /// <summary>
        /// 资源组合之PushResource,拥有IResourcePush接口
        /// </summary>
        [EnumDescription("IResourcePush")] 
        PushResource,

        /// <summary>
        /// 资源组合之ResourceAction,拥有IResourceTitleAction接口
        /// </summary>
        [EnumDescription("IResourceTitleAction")] 
        TitleAction,

        /// <summary>
        /// 资源组合之Close,拥有IResourceClose接口
        /// </summary>
        [EnumDescription("IResourceClose")]
        Close,

        /// <summary>
        /// 资源组合之Preview,拥有IResourcePreview接口
        ///
        /// 继承IResourceVisible和IResourcePush接口
        /// </summary>
        [EnumDescription("IResourcePreview")]
        Preview,

        /// <summary>
        /// 资源组合之PushVisible,拥有IResourcePushVisible接口
        ///
        /// 继承IResourceVisible和IResourcePush接口
        /// </summary>
        [EnumDescription("IResourcePushVisible")]
        PushVisible,    

        /// <summary>
        /// 资源组合之LocalDownload,拥有ILocalDownload接口
        ///
        /// 继承IResourceClose
        /// </summary>
        [EnumDescription("ILocalDownload")]
        LocalDownload,
        /// <summary>
        /// BoardResource = 20 follows LocalDownload's implicit 19. Inserting a part above would
        /// move LocalDownload to 20 and make it share a value with BoardResource.
        /// </summary>
        BoardResource = 20,
        BoardResourcePackage = 21,
        /// <summary>
        /// Aliases share their target's value: BottomTitleBarView is 1 like TitleView, and
        /// CM_PUBLISH is 11 like Release, so a contract tagged with either name cannot be told
        /// apart. Each alias still uses up a position in the numbering, which is why the explicit
        /// numbers skip 22 to 24, 37 and 39.
        /// </summary>
        BottomTitleBarView = TitleView,
        BottomTitleBarViewModel = TitleViewModel,
        CM_PUBLISH = Release,
        Composer = 25,
        CourseWare = 26,
        CourseWarePackage = 27,
        DefaultShowSet = 28,
        Document = 29,
        DocumentPackage = 30,
        EAnalysis = 31,
        ExercisePackage = 32,
        ExerciseResource = 33,
        FileType = 34,
        MediaResource = 35,
        NewResourceCreate = 36,
        /// <summary>
        /// PlayComponent is View, 3, and ResourceEditor below is Editer, 10.
        /// </summary>
        PlayComponent = View,
        ResourceDialog = 38,
        ResourceEditor = Editer,
        ResourcePanel = 40,
        ResourcePlayer = 41,
        ResourceViewer = 42,
        ShowSet = 43,
        StudyApp = 44,
        TeachApp = 45,
        TeachTaskPackage = 46,
        TeachTaskResource = 47,
        TestPaper = 48,
        UseTip = 49,
    }
}
