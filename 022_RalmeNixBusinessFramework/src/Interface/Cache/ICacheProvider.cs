using RalmeNix.JsonModel.Interface;

namespace RalmeNix.BusinessFramework.Interface.Cache
{
    /// <summary>
    /// 读缓存管理类
    /// </summary>
    interface ICacheProvider
    {
        /// <summary>
        /// 获取数据
        /// </summary>
        /// <typeparam name="TReq"></typeparam>
        /// <typeparam name="TResp"></typeparam>
        /// <param name="req"></param>
        /// <param name="resp"></param>
        /// <param name="returnMsg"></param>
        /// <returns></returns>
        bool GetCache<TReq, TResp>(TReq req, out TResp resp, out string returnMsg)
            where TResp : class;
    }
}
