namespace RalmeNix.BusinessCommon
{
    #region

    using AddinService.Enum.BusinessFramework;
    using AddinService.Interface.BusinessCommon;
    using AddinService.Interface.BusinessFramework;
    using RalmeNix.BusinessCommon.CacheBusinessSevice;
    using RalmeNix.BusinessCommon.CommonService;
    using RalmeNix.BusinessCommon.DrmService;
    using RalmeNix.BusinessCommon.EvaluateService;
    using RalmeNix.BusinessCommon.HtmlService;
    using RalmeNix.BusinessCommon.LoginServices;
    using RalmeNix.BusinessCommon.PushResourceServices;
    using RalmeNix.BusinessCommon.RechTextServices;
    using RalmeNix.BusinessCommon.ResourceService;
    using RalmeNix.BusinessCommon.ServerConfig;
    using RalmeNix.BusinessCommon.TeachControlMessageServices;
    using RalmeNix.BusinessCommon.TeachServices;
    using RalmeNix.BusinessFramework.BaseBusiness;
    using RalmeNix.BusinessFramework.RemoteHelps;
    using RalmeNix.BusinessFramework.Services;

    #endregion

    /// <summary>
    /// 业务工厂类，包含获取业务的方法
    /// </summary>
    public class BusinessFactory
    {
        #region Constructors and Destructors

        /// <summary>
        /// Prevents a default instance of the <see cref="BusinessFactory" /> class from being created.
        /// </summary>
        private BusinessFactory()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// 获取实例.
        /// </summary>
        /// <returns>返回factory实例</returns>
        public static BusinessFactory GetInstance()
        {
            // Every call builds a fresh factory with no state, so instances can be created freely
            // and never need sharing; the constructor is private only so that callers go through
            // this method.
            return new BusinessFactory();
        }

        /// <summary>
        /// 获取下载文件业务服务.
        /// </summary>
        /// <returns>返回下载服务类</returns>
        public IDownloadService GetDownloadService()
        {
            // A new download service is returned on each call, so callers never share its state
            // with one another.
            return new DownFileBiz();
        }

        /// <summary>
        /// 获取答题器业务服务接口，暂时里面只包含了开启答题器功能.
        /// </summary>
        /// <returns>返回答题器业务服务类</returns>
        public IAnswerDeviceService GetAnswerDeviceService()
        {
            // The answer device service is a shared instance from its own class, so every caller
            // works with the same answer device service object.
            return AnswerDeviceService.SunVoteService.GetInstences();
        }

        /// <summary>
        /// 获取UPload服务.
        /// </summary>
        /// <returns>返回上传服务类</returns>
        public IUpLoadService GetUpLoadService()
        {
            // A new upload service is returned on each call.
            return new UpFileBiz();
        }

        /// <summary>
        /// Gets the ex extract service.
        /// </summary>
        /// <returns></returns>
        public IExtractService GetExExtractService()
        {
            // A new extract service is returned on each call.
            return new ExtractService();
        }

        /// <summary>
        /// 　获取代理服务.
        /// </summary>
        /// <returns>返回代理服务类</returns>
        public IHttpProxyService GetProxyService()
        {
            // The proxy helper comes from its own GetInstance, so proxy settings live in that
            // shared object and not in the factory.
            return HttpProxyHelper.GetInstance();
        }

        /// <summary>
        /// 获取配置文件服务.
        /// </summary>
        /// <returns>返回配置文件服务类</returns>
        public IAppConfigService GetAppConfigService()
        {
            // A new config service is returned on each call; any sharing of settings has to come
            // from inside that class.
            return new AppConfigService();
        }

        /// <summary>
        /// Gets the task navigation service.
        /// </summary>
        /// <returns></returns>
        public ITaskNavigationService GetTaskNavigationService()
        {
            return new TaskNavigationService();
        }

        /// <summary>
        /// 　获取搜索引擎服务.
        /// </summary>
        /// <param name="engineEnum">搜索引擎枚举</param>
        /// <returns>返回搜索引擎服务类</returns>
        public ISearchApi GetWebSearchService(SearchEngineEnum engineEnum)
        {
            // Google, Bing and XiaMi each get their own service; any other enum value, including
            // ones added later, falls through to Baidu.
            switch (engineEnum)
            {
                case SearchEngineEnum.Google:
                    return new GoogleSearchService();

                case SearchEngineEnum.Bing:
                    return new BingSearchService();

                case SearchEngineEnum.XiaMi:
                    return new XiaMiSearchService();

                default:
                    // Baidu is the fallback, so a new engine value that is missing from this
                    // switch quietly searches with Baidu instead of failing.
                    return new BaiduSearchService();
            }
        }

        /// <summary>
        /// Gets the local resource id service.
        /// </summary>
        /// <returns></returns>
        public ILocalResourceId GetLocalResourceIdService()
        {
            return new LocalResourceIdService();
        }

        /// <summary>
        /// 获取本地文件服务.
        /// </summary>
        /// <returns>返回本地文件服务类</returns>
        public ILocalFile GetLocalFileService()
        {
            return new LocalFileService();
        }

        /// <summary>
        /// Gets the sync list service.
        /// </summary>
        /// <returns></returns>
        public ISyncList GetSyncListService()
        {
            return new SyncListService();
        }

        /// <summary>
        /// 获取缓存管理服务.
        /// </summary>
        /// <returns>返回缓存管理服务类</returns>
        public ICacheManager GetCacheManagerService()
        {
            // Each caller gets its own cache manager object; whatever cache state they share must
            // live below this class.
            return new CacheManagerService();
        }

        /// <summary>
        /// 　获取缓存书服务.
        /// </summary>
        /// <returns>返回缓存书服务类</returns>
        public ICacheBookService GetCacheBookService()
        {
            return new CacheBookService();
        }

        /// <summary>
        /// 　获取缓存文件服务.
        /// </summary>
        /// <returns>返回缓存文件服务类</returns>
        public ICacheFileService GetCacheFileService()
        {
            return new CacheFileService();
        }

        /// <summary>
        /// 　获取缓存问题服务.
        /// </summary>
        /// <returns>返回缓存问题服务类</returns>
        public ICacheQuestion GetCacheQuestionService()
        {
            return new CacheQuestionService();
        }

        /// <summary>
        /// Gets the memory detect service.
        /// </summary>
        /// <returns></returns>
        public IMemoryClearService GetMemoryDetectService()
        {
            return new MemoryDetectService();
        }

        /// <summary>
        /// 获取媒体转换服务.
        /// </summary>
        /// <returns>返回媒体转换服务类</returns>
        public IMediaConverterService GetmMediaConverterService()
        {
            return new MediaConverterService();
        }

        /// <summary>
        /// 获取DRM解密服务.
        /// </summary>
        /// <returns>返回DRM解密服务类</returns>
        public IDrmUnEncryptService GetDrmService()
        {
            return new DrmUnEncryptService();
        }

        /// <summary>
        /// 获取资源下载完成后处理文件的接口.
        /// </summary>
        /// <returns>返回资源下载完成后处理文件服务类</returns>
        public ICacheService GetCacheService()
        {
            return new CacheService();
        }

        /// <summary>
        /// 　获取富文本编辑服务.
        /// </summary>
        /// <returns>返回富文本编辑服务类</returns>
        public IRechTextService GetRechTextService()
        {
            return new RechTextService();
        }

        /// <summary>
        /// 　获取富文本编辑字号服务.
        /// </summary>
        /// <returns>返回富文本编辑字号服务类</returns>
        public IFontSizeService GetFontSizeService()
        {
            return new FontSizeService();
        }

        /// <summary>
        /// 获取界面显示模式设置服务.
        /// </summary>
        /// <returns>返回界面显示模式设置服务类</returns>
        public IDisplaySettingService GetDisplaySettingService()
        {
            // Display mode settings come from one shared instance, so a change made through one
            // caller is seen by all of them.
            return DisplaySettingService.GetInstance();
        }

        /// <summary>
        /// 　获取侦测服务.
        /// </summary>
        /// <returns>返回侦测服务类</returns>
        public IDetectService GetdDetectService()
        {
            // The type name is qualified here because DetectService is both the namespace and the
            // class name.
            return new DetectService.DetectService();
        }

        /// <summary>
        /// Gets the image service.
        /// </summary>
        /// <returns></returns>
        public IImageService GetImageService()
        {
            return new ImageService();
        }

        /// <summary>
        /// 　获取学生成果解压服务.
        /// </summary>
        /// <returns>返回生成果解压服务类</returns>
        public IStudentPaperResultUnZipService GetStudentPaperResultUnZipService()
        {
            return new StudentPaperResultUnZipService();
        }

        /// <summary>
        /// 获取网盘登录服务.
        /// </summary>
        /// <returns>返回网盘登录服务类</returns>
        public ICloudDiskLoginService GetCloudDiskLoginService()
        {
            return new CloudDiskLoginService();
        }

        /// <summary>
        /// 获取教学登录服务.
        /// </summary>
        /// <returns>返回教学登录服务类</returns>
        public ITeachLoginService GetTeachLoginService()
        {
            // The teach login service is shared, so login state stays the same for every part of
            // the client that asks for it.
            return TeachLoginService.GetInstance();
        }

        /// <summary>
        /// 获取推送资源到文件交互区服务.
        /// </summary>
        /// <returns>返回推送资源到文件交互区服务类</returns>
        public IPushResourceService GetPushResourceService()
        {
            return new PushResourceService();
        }

        /// <summary>
        /// 获取文件上传大小限制服务.
        /// </summary>
        /// <returns>返回文件上传大小限制服务类</returns>
        public IUploadFileSizeConfigService GetUploadFileSizeConfigService()
        {
            // The upload size limit service is shared, so limits loaded once apply to every
            // caller.
            return UploadFileSizeConfigService.GetInstance();
        }

        /// <summary>
        /// 获取教学控制消息服务.
        /// </summary>
        /// <returns>返回教学控制消息服务类</returns>
        public ITeachControlMessageService GeTeachControlMessageService()
        {
            // A new teach control message service is returned on each call.
            return new TeachControlMessageService();
        }

        /// <summary>
        /// 　获取教学服务在外网环境下的服务.
        /// </summary>
        /// <returns>返回教学服务类</returns>
        public ITeachService GeTeachService()
        {
            // A new teach service is returned on each call.
            return new TeachService();
        }

        /// <summary>
        /// 获取全局设置服务.
        /// </summary>
        /// <returns>返回全局设置服务类</returns>
        public IGlobalConfigService GetGlobalConfigService()
        {
            // Global settings come from one shared instance.
            return GlobalConfigService.GetInstance();
        }

        /// <summary>
        /// Gets the search API service.
        /// </summary>
        /// <returns></returns>
        public ISearchApiService GetSearchApiService()
        {
            return new SearchApiService();
        }

        /// <summary>
        /// Gets the resource icon service.
        /// </summary>
        /// <returns></returns>
        public IResourceIconService GetResourceIconService()
        {
            return new ResourceIconService();
        }

        /// <summary>
        /// Gets the resource type service.
        /// </summary>
        /// <returns></returns>
        public IResourceTypeService GetResourceTypeService()
        {
            return new ResourceTypeService();
        }

        /// <summary>
        /// Gets the office doc service.
        /// </summary>
        /// <returns></returns>
        public IOfficeDocService GetOfficeDocService()
        {
            return new OfficeDocService();
        }

        /// <summary>
        /// Gets the evaluate service.
        /// </summary>
        /// <returns></returns>
        public IEvaluateService GetEvaluateService()
        {
            // The evaluate service is shared; the name is qualified because the namespace and the
            // class have the same name.
            return EvaluateService.EvaluateService.GetInstance();
        }

        /// <summary>
        /// Gets the micro course service.
        /// </summary>
        /// <returns></returns>
        public IMicroCourseService GetMicroCourseService()
        {
            // The full name is used so this cannot bind to a type of the same name in another
            // imported namespace.
            return new RalmeNix.BusinessCommon.MicroCourseService.MicroCourseService();
        }

        
        /// <summary>
        /// Gets the up load resource service.
        /// </summary>
        /// <returns></returns>
        public IUpLoadResourceService GetUpLoadResourceService()
        {
            // The full name is used so this cannot bind to a type of the same name in another
            // imported namespace.
            return new RalmeNix.BusinessCommon.UploadResource.UpLoadResourceService();
        }

        /// <summary>
        /// Gets the answer device business service.
        /// </summary>
        /// <returns></returns>
        public IAnswerDeviceBusinessService GetAnswerDeviceBusinessService()
        {
            // The answer device business service is shared, like the answer device service above.
            return AnswerDeviceService.AnswerDeviceBusinessService.GetInstance();
        }
        #endregion
    }
}
