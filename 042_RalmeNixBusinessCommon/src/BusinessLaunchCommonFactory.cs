/*
 * Gathers the business-common services behind one factory, so callers get interface types rather
 * than concrete classes. Seven getters construct a new object on every call: the knowledge,
 * auto-update, system time, record, local user, proxy config and server config services. The rest
 * hand back whatever that service's own GetInstance or Instance accessor supplies, so any state
 * those hold may be shared between callers. GetJsonDataService passes its two type arguments
 * straight to the service manager's web API lookup. The factory holds no fields, so any instance
 * returned by GetInstance behaves the same as any other.
 */
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon.CommonService;
using RalmeNix.BusinessCommon.LoginServices;
using RalmeNix.BusinessCommon.RecordCommonServices;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessCommon.UserServices;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.Services;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.BusinessCommon
{
    public class BusinessLaunchCommonFactory
    {
        private BusinessLaunchCommonFactory() { }
        /// <summary>
        /// The constructor is private and nothing is cached, so each call builds a fresh factory.
        /// Because the factory has no fields, these copies are interchangeable.
        /// </summary>
        public static BusinessLaunchCommonFactory GetInstance()
        {
            return new BusinessLaunchCommonFactory();
        }

        public IKnowledgeService GetKnowledgeService()
        {
            return new KnowledgeService();
        }
        public IAutoUpdateSevice GetAutoUpdateSevice()
        {
            return new AutoUpdateSevice();
        }

        /// <summary>
        /// Returns ContextManager.Instance, the same accessor ServerConfigService uses to publish
        /// the run type after a link attempt.
        /// </summary>
        public IContextManager GetContextManager()
        {
            return ContextManager.Instance;
        }

        /// <summary>
        /// TReq must implement IReqBase, and TResp must be a class implementing IRespBase. Both are
        /// passed unchanged to ServiceManager's GetWebApiService.
        /// </summary>
        public IService<TReq, TResp> GetJsonDataService<TReq, TResp>()
            where TReq : IReqBase
            where TResp : class, IRespBase
        {
            return ServiceManager.Instance.GetWebApiService<TReq, TResp>();
        }

        public IDictionaryConstValueService GetDictionaryConstValueService()
        {
            return DictionaryConstValueService.GetInstance();
        }

        public ILanguageService GetLanguageService()
        {
            return LanguageService.GetInstance();
        }

        public INotifyIconService GetNotifyIconService()
        {
            return NotifyIconService.GetInstance();
        }

        public IScreenCastService GetScreenCastService()
        {
            return ScreenCastService.GetInstance();
        }

        public ISystemTimeService GetSystemTimeService()
        {
            return new SystemTimeService();
        }

        public IFunctionConfigService GetFunctionConfigService()
        {
            return FunctionConfigService.GetInstance();
        }

        public ICCELoginService GetCceLoginService()
        {
            return CCELoginService.GetInstance();
        }

        public IRecordCommonService GetRecordCommonService()
        {
            return new RecordCommonService();
        }
        public ILocalUserService GetLocalUserService()
        {
            return new LocalUserService();
        }

        public IProxyConfigService GetProxyConfigService()
        {
            return new ProxyConfigService();
        }


        public IServerConfigService GetServerConfigService()
        {
            return new ServerConfigService();
        }
        public ILicencseService GetLicencseService() {
            return LicencseService.GetInstance();
        }
    }
}
