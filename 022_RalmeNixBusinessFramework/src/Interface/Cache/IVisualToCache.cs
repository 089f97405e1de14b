using RalmeNix.JsonModel.Interface;

namespace RalmeNix.BusinessFramework.Interface.Cache
{
    /// <summary>
    /// 资源库访问数据保存到缓存
    /// </summary>
    interface IVisualToCache
    {
        /// <typeparam name="TReq"></typeparam>
        /// <typeparam name="TResp"></typeparam>
        /// <param name="req">请求协议</param>
        /// <param name="resp">返回协议</param>
        /// <param name="returnMsg"></param>
        /// <returns></returns>
        bool VisualToCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg)
            where TReq : IReqBase
            where TResp : class, IRespBase;
    }
}
