/*
 * Records downloaded book page images, hotspot XML files, mage files and other book files as local
 * cache entries, each tied to a book by an MD5 code. Every cache write pairs a CacheFileInfo saved
 * through CacheFileService with a FileRefCache reference keyed by book id, the Book sub-content
 * type, the MD5 code and a ref key. A book's page list is a JSON file found through ResourceAccess
 * for the current login user's account. The page and XML update overloads that take no response
 * read that JSON with GetBookAllPageInfo, change the matching page in memory, then write it back
 * with UpdateBookAllPageResp. CheckUpdate compares the stored JSON's versionNum with a fresh
 * server response and, when they differ, deletes the book's cached files and resource record
 * before caching the server data again.
 */
using AddinService.Interface.BusinessFramework;
using AddinService.Model;
using RalmeNix.BusinessFramework.BaseBusiness;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.BusinessFramework.Local.Cache;
using RalmeNix.BusinessFramework.Local.Cache.Internal;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.DBCommon;
using RalmeNix.DBCommon.Resource;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Book.GetBookAllPage;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using System;
using System.IO;

namespace RalmeNix.BusinessFramework.Services
{
    internal class CacheBookService : ICacheBookService
    {
        /// <summary>
        /// Prefix joined with a page number to form a page's ref key: page 3 gives "BookPage_3".
        /// </summary>
        const string _bookPagePartion = "BookPage_";
        /// <summary>
        /// Used as both the Reserve tag and the ref key for mage files, so every mage file of a
        /// book shares this one ref key.
        /// </summary>
        const string _bookMageFile = "MageFile_";
        public const string HotXmlFilePartion = "HotXmlFile_";
        public const string HotFilePartion = "HotFile_";

        public string BookPagePartion
        {
            get { return _bookPagePartion; }
        }

        /// <summary>
        /// Returns false with a null response only when the JSON file is absent. If the file exists
        /// it is always deserialized, even when the lookup itself returned false, and the lookup's
        /// result is then returned. A caller can therefore get false together with a non-null
        /// response.
        /// </summary>
        public bool GetBookAllPageInfo(string bookId, out string jsonPath, out GetBookAllPageResp getBookAllPageResp)
        {
            string subFile;
            // The lookup is scoped to the current login user's account and fills jsonPath and
            // subFile.
            var result = new ResourceAccess().GetJsonByResourceIdAndSubContentTypes(bookId, EnumUtils.EnumToString(
                SubContentTypeEnum.Book), RemoteHelps.CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, out jsonPath, out subFile, true);
            if (File.Exists(jsonPath))
            {
                getBookAllPageResp = jsonPath.ReadObject<GetBookAllPageResp>();
            }
            else
            {
                getBookAllPageResp = null;
                return false;
            }
            // Reached only when the file exists but the lookup failed; subFile is logged at Info
            // level before false is returned.
            if (!result)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Info, subFile, "", "");
            }
            return result;
        }

        public void UpdateBookAllPageResp(GetBookAllPageResp getBookAllPageResp, string jsonPath)
        {
            jsonPath.SaveObject(getBookAllPageResp);
        }

        /// <summary>
        /// Finds the first page in any catalog whose pageNum equals pageInfo.pageNum, saves its
        /// cache entry and file reference, and stops. If no page matches, nothing is saved. The
        /// response object is changed in place; writing it to disk is left to the caller.
        /// </summary>
        public void UpdateBookPageCache(string bookId, PageInfo pageInfo, string localPath, ref GetBookAllPageResp getBookAllPageResp)
        {
            bool executed = false;
            foreach (var catalog in getBookAllPageResp.bookCatalog.catalogList)
            {
                // Catalogs with no page list are skipped rather than dereferenced.
                if (catalog.pageInfoList == null)
                    continue;
                foreach (var page in catalog.pageInfoList)
                {
                    if (page.pageNum == pageInfo.pageNum)
                    {
                        var fileRefCache = new FileRefCache();
                        string refKey = BookPagePartion + pageInfo.pageNum;
                        // The caller's pageMd5Code is preferred; when it is null or empty the code
                        // is derived from the book id and the page image path through GetM5DCode.
                        var md5Code = string.IsNullOrEmpty(pageInfo.pageMd5Code)
                            ? GetM5DCode(bookId, pageInfo.bookImg) : pageInfo.pageMd5Code;
                        var serverUrl = ServerUriBiz.GetServerEpubUri(bookId, pageInfo.bookImg);
                        var cacheInfo = new CacheFileInfo();
                        cacheInfo.Md5Code = md5Code;
                        cacheInfo.RemotePath = serverUrl;
                        cacheInfo.LocalPath = localPath;
                        // The size is the local file's size in KB, turned into a string with the
                        // current culture.
                        cacheInfo.Size = FileUtils.GetFileSizeByKb(localPath).ToString();
                        cacheInfo.Reserve = "bookPage";
                        cacheInfo.LastModifyTime = DateTime.Now;
                        new CacheFileService().SaveFileInfo(cacheInfo);
                        fileRefCache.SaveFileRef(bookId, EnumUtils.EnumToString(SubContentTypeEnum.Book),
                            md5Code, refKey);
                        page.pageMd5Code = pageInfo.pageMd5Code;
                        executed = true;
                        break;
                    }
                }
                // The inner break only leaves the page loop, so this flag also ends the catalog
                // scan after the first match.
                if (executed)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Does nothing if the book's JSON cannot be loaded. Otherwise it updates the matching page
        /// and then saves the whole response back to the same jsonPath, in that order, so the new
        /// page data reaches disk.
        /// </summary>
        public void UpdateBookPageCache(string bookId, PageInfo pageInfo, string localPath)
        {
            GetBookAllPageResp getBookAllPageResp;
            string jsonPath;
            if (!GetBookAllPageInfo(bookId, out jsonPath, out getBookAllPageResp))
            {
                return;
            }
            this.UpdateBookPageCache(bookId, pageInfo, localPath, ref getBookAllPageResp);
            UpdateBookAllPageResp(getBookAllPageResp, jsonPath);
        }

        /// <summary>
        /// Saves a cache entry and reference for a single file under the book without touching the
        /// page JSON. The caller supplies the MD5 code, and serverUri is resolved to the full
        /// remote path through ServerUriBiz.
        /// </summary>
        public void CacheMageFile(string bookId, string md5Code, string localPath, string serverUri)
        {
            Log.WritePerformance("CacheMageFile start");
            var fileRefCache = new FileRefCache();
            var cacheInfo = new CacheFileInfo { Md5Code = md5Code };
            string serverUrl = ServerUriBiz.GetServerEpubUri(bookId, serverUri);
            cacheInfo.RemotePath = serverUrl;
            cacheInfo.LocalPath = localPath;
            cacheInfo.Size = FileUtils.GetFileSizeByKb(localPath).ToString();
            cacheInfo.Reserve = _bookMageFile;
            cacheInfo.LastModifyTime = DateTime.Now;
            new CacheFileService().SaveFileInfo(cacheInfo);
            fileRefCache.SaveFileRef(bookId, EnumUtils.EnumToString(SubContentTypeEnum.Book), md5Code,
                _bookMageFile);

            Log.WritePerformance("CacheMageFile end");
        }


        /// <summary>
        /// 读取Json文件获取课本下载信息，获取热点Xml文件缓存获取md5并保存入json中
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="pageInfo"></param>
        /// <param name="localPath"></param>
        public void UpdateBookXmlCache(string bookId, PageInfo pageInfo, string localPath)
        {
            GetBookAllPageResp getBookAllPageResp;
            string jsonPath;
            if (!GetBookAllPageInfo(bookId, out jsonPath, out getBookAllPageResp))
            {
                return;
            }
            UpdateBookXmlCache(bookId, pageInfo, localPath, ref getBookAllPageResp);
            UpdateBookAllPageResp(getBookAllPageResp, jsonPath);
        }

        /// <summary>
        /// 保存热点XMl文件缓存
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="pageInfo"></param>
        /// <param name="localPath"></param>
        /// <param name="getBookAllPageResp"></param>
        public void UpdateBookXmlCache(string bookId, PageInfo pageInfo, string localPath, ref GetBookAllPageResp getBookAllPageResp)
        {
            bool executed = false;
            foreach (var catalog in getBookAllPageResp.bookCatalog.catalogList)
            {
                if (catalog.pageInfoList == null)
                    continue;
                foreach (var page in catalog.pageInfoList)
                {
                    if (page.pageNum == pageInfo.pageNum)
                    {
                        var fileRefCache = new FileRefCache();
                        string refKey = HotXmlFilePartion + pageInfo.pageNum;
                        var md5Code = string.IsNullOrEmpty(pageInfo.xmlMd5Code)
                            ? GetM5DCode(bookId, pageInfo.xmlFileUrl) : pageInfo.xmlMd5Code;
                        var cacheInfo = new CacheFileInfo();
                        cacheInfo.Md5Code = md5Code;
                        string hotUri = ServerUriBiz.GetServerEpubUri(bookId, pageInfo.xmlFileUrl);
                        cacheInfo.RemotePath = hotUri;
                        cacheInfo.LocalPath = localPath;
                        cacheInfo.Size = FileUtils.GetFileSizeByKb(localPath).ToString();
                        cacheInfo.Reserve = "bookPageXml";
                        cacheInfo.LastModifyTime = DateTime.Now;
                        new CacheFileService().SaveFileInfo(cacheInfo);
                        fileRefCache.SaveFileRef(bookId, EnumUtils.EnumToString(SubContentTypeEnum.Book),
                            md5Code, refKey);
                        page.xmlMd5Code = pageInfo.xmlMd5Code;
                        executed = true;
                        break;
                    }
                }
                if (executed)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// An absolute URI is first reduced to its relative path by DownFileBiz and then hashed. A
        /// relative path is placed in an epub download query before hashing: book "b1" with path
        /// "p/1.jpg" hashes "/epubFileDownload?contentId=b1&amp;filePath=p/1.jpg".
        /// </summary>
        public string GetM5DCode(string bookId, string path)
        {
            if (UriHelper.IsAbsoluteUri(path))
            {
                string ruleUri;
                return new DownFileBiz().GetRelativePath(path, out ruleUri).ToMD5();
            }
            else
            {
                return ("/epubFileDownload?contentId=" + bookId + "&filePath=" + path).ToMD5();
            }
        }


        /// <summary>
        /// The ref key ends with a new Guid, so each call adds a separate reference even when the
        /// same file is cached twice. RemotePath is stored exactly as passed, not resolved through
        /// ServerUriBiz.
        /// </summary>
        public void UpdateBookHotFileCache(string bookId, string remotePath, string localPath)
        {
            string code = GetM5DCode(bookId, remotePath);
            var fileRefCache = new FileRefCache();
            string refKey = HotFilePartion + Guid.NewGuid();

            var cacheInfo = new CacheFileInfo
            {
                Md5Code = code,
                RemotePath = remotePath,
                LocalPath = localPath,
                Size = FileUtils.GetFileSizeByKb(localPath).ToString(System.Globalization.CultureInfo.InvariantCulture),
                Reserve = "bookPageResource",
                LastModifyTime = DateTime.Now
            };
            new CacheFileService().SaveFileInfo(cacheInfo);
            fileRefCache.SaveFileRef(bookId, EnumUtils.EnumToString(SubContentTypeEnum.Book), code, refKey);
        }

        /// <summary>
        /// 检查Json文件中资源是否需要更新
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="req"></param>
        /// <param name="bookAllPage"></param>
        public void CheckUpdate(string bookId, GetBookAllPageReq req, GetBookAllPageResp bookAllPage, out GetBookAllPageResp dbCache)
        {
            // dbCache starts as the server response, so every early exit returns it unchanged
            // unless the stored JSON matches its version.
            dbCache = bookAllPage;

            if (bookAllPage == null || string.IsNullOrEmpty(bookId))
                return;
            // The portal name is looked up by the request's runtime type in BusinessCore.ReqTypes.
            var portalInfo = BusinessCore.ReqTypes[req.GetType()];
            string jsonPath;
            string subFile;
            var result = new ResourceAccess().GetJsonByResourceIdAndSubContentTypes(bookId, EnumUtils.EnumToString(
                SubContentTypeEnum.Book), RemoteHelps.CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, out jsonPath, out subFile, true);
            if (result && File.Exists(jsonPath))
            {
                GetBookAllPageResp pageResp = jsonPath.ReadObject<GetBookAllPageResp>();
                if (pageResp != null)
                {
                    // When versionNum is equal, the stored JSON is handed back as dbCache and
                    // nothing is re-cached. When it differs, the old files and resource are
                    // removed before the server data is cached.
                    if (pageResp.versionNum != bookAllPage.versionNum)
                    {
                        DeleteBookInfo(bookId);
                        CacheService.ServerToCacheResource(portalInfo.PortalName, bookAllPage, req);
                    }
                    else
                    {
                        dbCache = pageResp;
                        return;
                    }
                }
            }

            // Covers the cases where the lookup fails, the JSON file is absent or it deserializes
            // to null: the server response is cached.
            CacheService.ServerToCacheResource(portalInfo.PortalName, bookAllPage, req);
        }


        /// <summary>
        /// 获取课本本地路径
        /// </summary>
        /// <param name="localFtp"></param>
        /// <returns></returns>
        public string GetEpubLocalPath(string localFtp)
        {
            // Returns an empty string when the path is not a local FTP path or when no cache entry
            // exists for its MD5 code.
            string path = string.Empty;
            string md5;
            if (LocalFileUtils.IsLocalFtp(localFtp, out md5))
            {
                var cacheInfo = new CacheFileService().GetCacheFileByMd5Code(md5);
                if (cacheInfo != null)
                {
                    path = cacheInfo.LocalPath;
                }
            }
            return path;
        }


        /// <summary>
        /// 删除绘本文件及引用信息以及下载进度数据
        /// </summary>
        /// <param name="bookId"></param>
        private void DeleteBookInfo(string bookId)
        {
            // For each page in the stored JSON it deletes the files registered under the page's
            // image and XML MD5 codes, saves the read response back to its path, and then deletes
            // the book's resource record. That record is deleted even when the JSON could not be
            // found.
            var rs = new ResourceAccess();
            var fileAccess = new RalmeNix.DBCommon.File.FileAccess();
            string jsonPath;
            string subFile;
            var result = rs.GetJsonByResourceIdAndSubContentTypes(bookId, EnumUtils.EnumToString(
                SubContentTypeEnum.Book), RemoteHelps.CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount, out jsonPath, out subFile, true);
            if (result && File.Exists(jsonPath))
            {
                GetBookAllPageResp pageResp = jsonPath.ReadObject<GetBookAllPageResp>();
                foreach (var catalog in pageResp.bookCatalog.catalogList)
                {
                    if (catalog.pageInfoList == null)
                        continue;
                    foreach (var page in catalog.pageInfoList)
                    {
                        fileAccess.DeleteFile(page.pageMd5Code);
                        fileAccess.DeleteFile(page.xmlMd5Code);
                    }
                }
                jsonPath.SaveObject(pageResp);
            }
            rs.DeleteResource(bookId, EnumUtils.EnumToString(SubContentTypeEnum.Book));
        }
    }
}
