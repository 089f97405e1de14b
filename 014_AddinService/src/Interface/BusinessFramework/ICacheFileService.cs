/*
 * Declares storage and lookup of CacheFileInfo records, by MD5 or by remote path, and the caching
 * of files under a resource id and content type.
 */
using System.Collections.Generic;
using AddinService.Model;

namespace AddinService.Interface.BusinessFramework
{
    public interface ICacheFileService
    {
        void SaveFileInfo(CacheFileInfo file);

        CacheFileInfo GetCacheFileByMd5Code(string md5);

        /// <summary>
        /// Takes one list of MD5 codes and two lists of remote paths, matching the single-item
        /// lookup that takes an MD5 and two remote paths.
        /// </summary>
        List<CacheFileInfo> GetCacheFilesByMd5Codes(List<string> md5s, List<string> remotePathList1, List<string> remotePathList2);

        CacheFileInfo GetCacheFileByMd5CodeOrRemotePath(string md5, string remotePath, string remotePath2);

        void CacheFiles(string resourceId, string subContentType, List<CacheFileInfo> cacheFiles);

        void CacheFile(string resourceId, string subContentType, CacheFileInfo cacheFile, string partion);

    }
}
