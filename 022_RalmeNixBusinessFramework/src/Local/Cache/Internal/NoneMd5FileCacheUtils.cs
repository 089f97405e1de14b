/*
 * Links the file references carried in a request to local cached files once a sync call has
 * returned new ids. CacheFiles reads the request's PortalAttribute to find where the references
 * live and gathers them into one list. It pairs each reference with the id at the same index in
 * the response's AfterSyncIdList. For each reference, every non-empty FTP path is hashed and split
 * into a relative directory and a containing directory. Those three parallel lists go to
 * CacheFileService, which finds the matching cached files and registers them under the new id.
 */
using AddinService.Model;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.DBCommon;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalmeNix.BusinessFramework.Local.Cache.Internal
{
    class NoneMd5FileCacheUtils
    {
        internal void CacheFiles<TReq, TResp>(TReq req, TResp resp)
        {
            PortalAttribute portalAttr = PortalAttribute.GetCachePropertyName(req as object);
            if (!portalAttr.IsContainNoneMd5File)
                return;
            // Holds the references in the order their new ids are expected in the response, so
            // position i here must match position i of AfterSyncIdList.
            List<IFileRefrenceInfoList> fileRefrenceInfos = new List<IFileRefrenceInfoList>();
            if (!portalAttr.IsListNoneMd5FileProperty)
            {
                IFileRefrenceInfoList fileRefrenceInfo;
                // An empty property name means the request itself carries the file references;
                // otherwise the named property is read by reflection. A null result is still
                // added, so this branch always yields exactly one entry.
                if (string.IsNullOrEmpty(portalAttr.ContainNoneMd5FileProperty))
                {
                    fileRefrenceInfo = req as IFileRefrenceInfoList;
                }
                else
                {
                    fileRefrenceInfo = req.GetType().GetProperty(portalAttr.ContainNoneMd5FileProperty).GetValue(req, null) as IFileRefrenceInfoList;
                }
                fileRefrenceInfos.Add(fileRefrenceInfo);
            }
            else
            {
                System.Collections.IList fileRefrenceInfoList = req.GetType().GetProperty(portalAttr.ContainNoneMd5FileProperty).GetValue(req, null) as System.Collections.IList;
                if (fileRefrenceInfoList != null)
                {
                    // OfType drops null items and items of other types, so the count checked below
                    // is the count of the filtered list.
                    fileRefrenceInfos.AddRange(fileRefrenceInfoList.OfType<IFileRefrenceInfoList>());
                }
            }
            ISyncResp syncResp = resp as ISyncResp;
            // Pairing is by index, so any count mismatch caches nothing at all. For example, three
            // references against two returned ids returns here.
            if (syncResp == null || syncResp.AfterSyncIdList == null || syncResp.AfterSyncIdList.Count != fileRefrenceInfos.Count)
                return;
            for (int i = 0; i < fileRefrenceInfos.Count; i++)
            {
                List<string> MD5Codes = new List<string>();
                List<string> relativeDirs = new List<string>();
                List<string> containingDirs = new List<string>();
                IFileRefrenceInfoList fileRefrenceInfo = fileRefrenceInfos[i];
                string newFileId = syncResp.AfterSyncIdList[i];
                if (fileRefrenceInfo != null)
                {
                    string subContentType = fileRefrenceInfo.SubContentType;
                    //遍历FtpPaths转md5Code
                    if (fileRefrenceInfo.FtpPaths != null && fileRefrenceInfo.FtpPaths.Count>0)
                    {
                        // MD5Codes, relativeDirs and containingDirs are appended together, so
                        // entry k of each describes the same path. Empty paths are skipped in all
                        // three.
                        foreach (string ftpPath in fileRefrenceInfo.FtpPaths)
                        {
                            if (!string.IsNullOrEmpty(ftpPath))
                            {
                                var MD5Code = MelroRex.LaunchUtils.StringUtils.ToMD5(ftpPath);
                                MD5Codes.Add(MD5Code);
                                string containingDir;
                                var relativePath = new DownFileBiz().GetRelativePath(ftpPath, out containingDir);
                                relativeDirs.Add(relativePath);
                                containingDirs.Add(containingDir);
                            }
                        }
                        // When every path was empty, no lookup is made and no cache entry is
                        // recorded for this id.
                        if (MD5Codes.Count > 0)
                        {
                            CacheFileService cacheFileService = new CacheFileService();
                            List<CacheFileInfo> fileCaches = cacheFileService.GetCacheFilesByMd5Codes(MD5Codes, relativeDirs, containingDirs);
                            cacheFileService.CacheFiles(newFileId, subContentType, fileCaches);
                        }
                    }
                }
            }
        }
    }
}
