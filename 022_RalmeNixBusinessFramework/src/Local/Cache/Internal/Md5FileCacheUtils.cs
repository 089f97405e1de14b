/*
 * Links an already cached file to a resource. When the request carries a file md5 code, the
 * matching cached file is looked up and attached to the resource id taken from the response, under
 * the request's sub-content type.
 */
using AddinService.Model;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    /// <summary>
    /// 缓存Md5文件工具
    /// </summary>
    internal class Md5FileCacheUtils
    {
        /// <summary>
        /// 缓存Md5文件
        /// </summary>
        /// <param name="req"></param>
        internal void CacheFile<TReq, TResp>(TReq req, TResp resp)
        {
            if (req is IFileRefrenceInfo)
            {
                var fileRef = req as IFileRefrenceInfo;
                if (string.IsNullOrEmpty(fileRef.Md5Code))
                {
                    return;
                }
                var syncResp = resp as ISyncResp;
                // Only the first id of AfterSyncIdList is used; when resp is not an ISyncResp, or
                // the list is null or empty, resourceId stays null.
                var resourceId = syncResp != null && syncResp.AfterSyncIdList != null && syncResp.AfterSyncIdList.Count > 0 ? syncResp.AfterSyncIdList[0] : null;
                var subContentType = fileRef.SubContentType;

                var service=new CacheFileService();
                CacheFileInfo cacheFileInfo=service.GetCacheFileByMd5Code(fileRef.Md5Code);
                // Nothing is cached when no file with this md5 code is found.
                if (cacheFileInfo != null)
                {
                    service.CacheFile(resourceId, subContentType, cacheFileInfo, "0");
                }
            }
        }
    }
}
