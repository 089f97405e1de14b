using RalmeNix.JsonModel.Interface;

namespace RalmeNix.BusinessFramework.Interface.Cache
{
    /// <summary>
    /// 服务器数据保存到缓存
    /// </summary>
    interface IServerToCache
    {
        /// <summary>
        /// 缓存服务器返回数据
        /// </summary>
        /// <param name="portalName">接口名称</param>
        /// <param name="resp">数据</param>
        /// <param name="req"></param>
        void ServerToCache(string portalName, object resp, object req = null,bool isBookCache=false);
    }
}
