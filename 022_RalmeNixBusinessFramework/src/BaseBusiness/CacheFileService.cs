/*
 * Saves and queries cached-file records through FileAccess for ICacheFileService. Before storing
 * anything, each save method rewrites every record's RemotePath to the relative path returned by
 * DownFileBiz.GetRelativePath, which changes the caller's objects; the query methods pass their
 * arguments through unchanged.
 */
using System.Collections.Generic;
using AddinService.Interface.BusinessFramework;
using AddinService.Model;
using RalmeNix.DBCommon.File;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    internal class CacheFileService: ICacheFileService
    {
        public void SaveFileInfo(CacheFileInfo file)
        {
            var md5 = new DownFileBiz();
            string subDir;
            // Only the relative path is kept; the subDir that GetRelativePath also yields is not
            // used.
            var retPath = md5.GetRelativePath(file.RemotePath, out subDir);
            file.RemotePath = retPath;
            new FileAccess().SaveFileInfo(file);
        }

        public CacheFileInfo GetCacheFileByMd5Code(string md5)
        {
            return new FileAccess().GetCacheFileByMd5Code(md5);
        }

        public List<CacheFileInfo> GetCacheFilesByMd5Codes(List<string> md5List, List<string> relativePathList1,List<string> relativePathList2)
        {
            return new FileAccess().GetCacheFilesByMd5Codes(md5List, relativePathList1, relativePathList2);
        }

        public CacheFileInfo GetCacheFileByMd5CodeOrRemotePath(string md5, string remotePath, string remotePath2)
        {
            return new FileAccess().GetCacheFileByMd5CodeOrRemotePath(md5, remotePath, remotePath2);
        }

        public void CacheFiles(string resourceId, string subContentType, List<CacheFileInfo> cacheFiles)
        {
            // A null list stores nothing; otherwise every path is converted first, and then the
            // whole list is written in one FileAccess call.
            if (cacheFiles != null)
            {
                foreach (CacheFileInfo cacheFile in cacheFiles)
                {
                    string subDir;
                    var retPath = new DownFileBiz().GetRelativePath(cacheFile.RemotePath, out subDir);
                    cacheFile.RemotePath = retPath;
                }
                new FileAccess().CacheFiles(resourceId, subContentType, cacheFiles);
            }
        }

        public void CacheFile(string resourceId, string subContentType, CacheFileInfo cacheFile,string partion)
        {
            string subDir;
            string retPath = new DownFileBiz().GetRelativePath(cacheFile.RemotePath, out subDir);
            cacheFile.RemotePath = retPath;
            // partion is passed to FileAccess unchanged.
            new FileAccess().CacheFile(resourceId, subContentType, cacheFile, partion);
        }
    }
}
