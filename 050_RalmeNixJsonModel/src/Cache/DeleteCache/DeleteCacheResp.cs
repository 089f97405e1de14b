/*
 * Result of a cache deletion, holding only the server result.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Cache.DeleteCache
{
    public class DeleteCacheResp:IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
