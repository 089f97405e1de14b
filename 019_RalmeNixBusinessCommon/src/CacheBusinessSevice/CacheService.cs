/*
 * Passes a portal name, a response and a request straight to the static local cache service of the
 * business framework.
 */
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessFramework.Local;

namespace RalmeNix.BusinessCommon.CacheBusinessSevice
{
    class CacheService:ICacheService
    {
        public void ServerToCacheResource(string portalName, object resp,object req)
        {
            RalmeNix.BusinessFramework.Local.Cache.CacheService.ServerToCacheResource(portalName,resp,req);
        }
    }
}
