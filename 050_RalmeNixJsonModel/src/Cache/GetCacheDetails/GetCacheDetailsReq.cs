/*
 * Names the user account and a progress callback for a cache-detail lookup.
 */
namespace RalmeNix.JsonModel.Cache.GetCacheDetails
{
    public class GetCacheDetailsReq
    {
        public string UserAccount { get; set; }

        public CacheProgressHandler ProgressChanged { get; set; }
    }
}
