using AddinService.Interface.BusinessFramework;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.BusinessFramework.Services
{
    /// <summary>
    /// Hands out the portal services: one BusinessService per request/response pair asked for.
    /// </summary>
    internal class ServiceManager
    {
        private static readonly ServiceManager _instance = new ServiceManager();

        private ServiceManager()
        {
        }

        internal static ServiceManager Instance
        {
            get { return _instance; }
        }

        public IService<TReq, TResp> GetWebApiService<TReq, TResp>()
            where TReq : IReqBase
            where TResp : class, IRespBase
        {
            return new BusinessService<TReq, TResp>();
        }
    }
}
