/*
 * Lists the CacheStruct rows to delete for a user account, with a ProgressChanged callback; it has
 * no Portal tag.
 */
using RalmeNix.JsonModel.Cache.GetCacheDetails;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Cache.DeleteCache
{
    public class DeleteCacheReq
    {
        public string UserAccount { get; set; }
        public List<CacheStruct> CacheList { get; set; }
        public CacheProgressHandler ProgressChanged { get; set; }
    }
}
