/*
 * Static helpers that bring a book's pages, page images, hot-point XML files and magazine file
 * from the server or an unzipped copy into the book folder under BookConstValue.EPUBBOOK_PATH, and
 * record them in the cache kept by the cache book service. The GetPages overloads first make sure
 * the magazine file and book folder exist, then reconcile the server catalog with the cached one
 * through CheckUpdate and flatten its catalogs into one page list keyed by page number.
 * DownLoadBookPage and DownloadHotXmlFile then fetch single pages and their XML, checking the
 * cache before any network call and writing results back to it. GetinlayHotPoint turns a page's
 * XML into hot points, and LocalCacheBook and CacheBookPageInfo seed the cache from an unzipped
 * local book.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using RalmeNix.BusinessCommon.ServerConfig;
using AddinService.Model.BusinessModel.HotPointFile;
using RalmeNix.JsonModel.Book.GetBookAllPage;
using RalmeNix.JsonModel.Book.GetAllBookList;
using System.IO;
using RalmeNix.UIResources.Enums;
using System.Windows.Controls;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using static AddinService.Interface.CoreService;
using AddinService.Interface.BusinessFramework;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.ConstValue;
using AddinService.Model;
using AddinService.EventArgs.Resource;
using RalmeNix.BusinessLaunchCommon;

namespace RalmeNix.Courseware.Service
{
    /// <summary>
    /// Implements the book service interface through two instance methods that build book views;
    /// all other members are static and share no state beyond the placeholder page path.
    /// </summary>
    public class BookService : AddinService.Interface.Courseware.Service.IBookService
    {
        public const string BookLogoPartion = "BookLogo_";

        /// <summary>
        /// Prefix joined with a page number to form the extra key of a hot XML download, e.g. page
        /// 12 gives HotXmlFile_12.
        /// </summary>
        public const string HotXmlFilePartion = "HotXmlFile_";

        /// <summary>
        /// Extra key passed with the synchronous magazine-file download in DownP2MagaFile.
        /// </summary>
        public const string BookmagaPartion = "BookMaga_";

        /// <summary>
        /// Returns the deduplicated pages of the prepare log's book and reports, through the out
        /// parameters, the catalog status, the page number of the log's catalog, and the content
        /// key and id. With isPrepare set, only pages of the catalog whose id matches the log's
        /// catalogId are collected; otherwise pages of every catalog are collected. All out values
        /// stay empty strings when the server request fails or no cached catalog comes back.
        /// </summary>
        public static List<PageInfo> GetPages(PrepareLogInfo prepareLog, AddinService.Interface.Context.IContext context, out string contentKey, out string currentPageNum, out string bookState, out string contentId, bool isPrepare = false)
        {
            var pagesList = new List<PageInfo>();
            // Runs a blocking download of the book's magazine file when it is not on disk yet, so
            // this call can spend network time before any catalog work.
            DownP2MagaFile(prepareLog.bookId);
            string bookFolder = BookConstValue.EPUBBOOK_PATH + prepareLog.bookId;
            if (!Directory.Exists(bookFolder))
                Directory.CreateDirectory(bookFolder);

            var jsonService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookAllPageReq, GetBookAllPageResp>();

            // Only this request falls back to the current courseware's book id when the log
            // carries none; the magazine download and folder above use the log's value as given.
            GetBookAllPageReq reqBookAllPage = new GetBookAllPageReq() { bookId = prepareLog.bookId ?? context.CurrentCourseware.courseHour.bookId };
            string contenKey = string.Empty;
            string curentPageNum = string.Empty;
            string state = string.Empty;
            string conteId = string.Empty;
            GetBookAllPageResp resp;
            string errMsg;
            // When the request fails, nothing below runs and the list and every out value stay
            // empty.
            if (jsonService.GetJsonData(reqBookAllPage, out resp, out errMsg, true))
            {
                // The status comes from the fresh server response, while the content id and key
                // below come from the cached catalog returned by CheckUpdate.
                state = resp.bookCatalog.status;
                GetBookAllPageResp cacheBookCatalogResp;
                // CheckUpdate hands back the catalog the cache service settles on for this book;
                // pages are read only from that cached copy, not from resp.
                CheckUpdate(reqBookAllPage.bookId, reqBookAllPage, resp, out cacheBookCatalogResp);
                if (cacheBookCatalogResp != null)
                {
                    if (cacheBookCatalogResp.bookCatalog != null && cacheBookCatalogResp.bookCatalog.catalogList != null)
                    {
                        conteId = cacheBookCatalogResp.bookCatalog.contentId;
                        contenKey = cacheBookCatalogResp.bookCatalog.contentKey;
                        foreach (var cataInfo in cacheBookCatalogResp.bookCatalog.catalogList)
                        {
                            if (isPrepare)
                            {
                                // If several catalogs share the log's catalogId, their pages are
                                // merged and the last one's pageNum becomes the current page.
                                if (cataInfo.catalogId == prepareLog.catalogId)
                                {
                                    curentPageNum = cataInfo.pageNum;
                                    if (cataInfo.pageInfoList != null && cataInfo.pageInfoList.Count > 0)
                                    {
                                        foreach (var pageInfo in cataInfo.pageInfoList)
                                        {
                                            // Keeps the first page seen for each pageNum: catalogs
                                            // A with pages 1,2 and B with pages 2,3 yield 1,2,3,
                                            // with page 2 taken from A. The All scan makes this
                                            // quadratic in the page count.
                                            if (pagesList.All(p => p.pageNum != pageInfo.pageNum))
                                                pagesList.Add(pageInfo);
                                        }
                                    }
                                    else
                                    {
                                        // A matching catalog without pages is only logged; the
                                        // list then stays empty while currentPageNum still holds
                                        // that catalog's number.
                                        Log.Write(Log.LogType.Info, "无法展示书本页，书本页码信息为空> cataInfo.pageInfoList =null ", "书本信息不全");
                                    }
                                }
                            }
                            else
                            {
                                // Outside prepare mode the match only sets the current page
                                // number; pages of every catalog are still collected below.
                                if (cataInfo.catalogId == prepareLog.catalogId)
                                {
                                    curentPageNum = cataInfo.pageNum;
                                }
                                if (cataInfo.pageInfoList != null)
                                {//信息页可能没有pageinfolist
                                    foreach (var pageInfo in cataInfo.pageInfoList)
                                    {
                                        if (pagesList.All(p => p.pageNum != pageInfo.pageNum))
                                            pagesList.Add(pageInfo);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            bookState = state;
            currentPageNum = curentPageNum;
            contentKey = contenKey;
            contentId = conteId;
            return pagesList;
        }

        /// <summary>
        /// Records a server catalog into the book cache under its resourcesId: CheckUpdate
        /// reconciles it using an empty request, then CacheBookPageInfo registers the page images,
        /// XML and hot files already present in the book folder.
        /// </summary>
        public static void SaveBookCache(GetBookAllPageResp bookAllPage, string extractPath)
        {
            var req = new GetBookAllPageReq();
            GetBookAllPageResp bookCatalogCache;
            CheckUpdate(bookAllPage.resourcesId, req, bookAllPage, out bookCatalogCache);
            CacheBookPageInfo(bookAllPage.resourcesId, ref bookCatalogCache);
        }

        /// <summary>
        /// 获取书本的所有页
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="contentKey"></param>
        /// <returns></returns>
        public static List<PageInfo> GetPages(string bookId, out string contentKey)
        {
            // The out value is assigned first so the early return for an empty bookId still leaves
            // it set to an empty string.
            contentKey = string.Empty;
            List<PageInfo> pagesList = new List<PageInfo>();
            if(string.IsNullOrEmpty(bookId))
                return pagesList;
            DownP2MagaFile(bookId);
            string bookFolder = BookConstValue.EPUBBOOK_PATH + bookId;
            if (!Directory.Exists(bookFolder))
                Directory.CreateDirectory(bookFolder);
            var jsonService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookAllPageReq, GetBookAllPageResp>();
            GetBookAllPageReq reqBookAllPage = new GetBookAllPageReq() { bookId = bookId };
            string conceyKey = string.Empty;
            GetBookAllPageResp resp;
            string errMsg;
            if (jsonService.GetJsonData(reqBookAllPage, out resp, out errMsg, true))
            {
                GetBookAllPageResp cacheBookCatalogResp;
                CheckUpdate(reqBookAllPage.bookId, reqBookAllPage, resp, out cacheBookCatalogResp);
                if (cacheBookCatalogResp != null)
                {
                    if (cacheBookCatalogResp.bookCatalog != null && cacheBookCatalogResp.bookCatalog.catalogList != null)
                    {
                        // Unlike the prepare-log overload, the content key here is read from the
                        // server response rather than from the cached catalog.
                        conceyKey = resp.bookCatalog.contentKey;
                        foreach (var cataInfo in cacheBookCatalogResp.bookCatalog.catalogList)
                        {
                            if (cataInfo.pageInfoList != null)
                            {
                                foreach (var pageInfo in cataInfo.pageInfoList)
                                {
                                    if (pagesList.All(p => p.pageNum != pageInfo.pageNum))
                                        pagesList.Add(pageInfo);
                                }
                            }
                        }
                    }
                }
            }
            contentKey = conceyKey;
            return pagesList;
        }

        /// <summary>
        /// Variant for a response the caller already holds: no server request is made, but the
        /// magazine download and folder creation still happen before the catalog is reconciled
        /// through CheckUpdate. A null response returns an empty list without touching disk or
        /// network.
        /// </summary>
        public static List<PageInfo> GetPages(string bookId, GetBookAllPageResp resp)
        {
            var pagesList = new List<PageInfo>();
            if (resp == null)
                return pagesList;

            DownP2MagaFile(bookId);
            string bookFolder = BookConstValue.EPUBBOOK_PATH + bookId;
            if (!Directory.Exists(bookFolder))
                Directory.CreateDirectory(bookFolder);

            var reqBookAllPage = new GetBookAllPageReq() { bookId = bookId };

            GetBookAllPageResp cacheBookCatalogResp;
            CheckUpdate(reqBookAllPage.bookId, reqBookAllPage, resp, out cacheBookCatalogResp);
            if (cacheBookCatalogResp != null)
            {
                if (cacheBookCatalogResp.bookCatalog != null && cacheBookCatalogResp.bookCatalog.catalogList != null)
                {
                    foreach (var cataInfo in cacheBookCatalogResp.bookCatalog.catalogList)
                    {
                        if (cataInfo.pageInfoList != null)
                        {
                            foreach (var pageInfo in cataInfo.pageInfoList)
                            {
                                if (pagesList.All(p => p.pageNum != pageInfo.pageNum))
                                    pagesList.Add(pageInfo);
                            }
                        }
                    }
                }
            }
            return pagesList;
        }

        /// <summary>
        /// Maps a resource format to the built-in icon drawn on a hot point; writing software gets
        /// the brush icon, and any format not listed, including Other, gets the generic file icon.
        /// </summary>
        public static IconTypes GetBuildinIconPathByType(AddinService.Enum.Resource.FormatType formatType)
        {
            IconTypes _iconType;

            switch (formatType)
            {
                case AddinService.Enum.Resource.FormatType.Audio:
                    _iconType = IconTypes.FILE_TYPE_AUDIO;
                    break;
                case AddinService.Enum.Resource.FormatType.HTML:
                    _iconType = IconTypes.FILE_TYPE_HTML;
                    break;
                case AddinService.Enum.Resource.FormatType.Swf:
                    _iconType = IconTypes.FILE_TYPE_SWF;
                    break;
                case AddinService.Enum.Resource.FormatType.VCASTSWF:
                    _iconType = IconTypes.FILE_TYPE_VCASTSWF;
                    break;
                case AddinService.Enum.Resource.FormatType.DOC:
                    _iconType = IconTypes.FILE_TYPE_DOC;
                    break;
                case AddinService.Enum.Resource.FormatType.Excel:
                    _iconType = IconTypes.FILE_TYPE_EXCEL;
                    break;
                case AddinService.Enum.Resource.FormatType.Ppt:
                    _iconType = IconTypes.FILE_TYPE_PPT;
                    break;
                case AddinService.Enum.Resource.FormatType.Pdf:
                    _iconType = IconTypes.FILE_TYPE_PDF;
                    break;
                case AddinService.Enum.Resource.FormatType.Video:
                    _iconType = IconTypes.FILE_TYPE_VIDIO;
                    break;
                case AddinService.Enum.Resource.FormatType.Picture:
                    _iconType = IconTypes.FILE_TYPE_IMAGE;
                    break;
                case AddinService.Enum.Resource.FormatType.WRITING_SOFTWARE:
                    _iconType = IconTypes.HOT_TYPE_BRUSH;
                    break;
                default:
                    _iconType = IconTypes.FILE_TYPE_OTHER;
                    break;
            }
            return _iconType;
        }

        /// <summary>
        /// Parses a page's hot-point XML into hot points tagged with the given page number. Each
        /// child of the root element is one hot point: its zone elements become highlight areas,
        /// icon/iconzone gives the icon rectangle, and action/actiondescription names the attached
        /// file. Returns null for an empty path, an empty list for a missing file, and on any parse
        /// error the hot points gathered so far, after logging the stack trace.
        /// </summary>
        public static List<HotPointInfo> GetinlayHotPoint(string bookId, int pageNum, string filePath)
        {
            List<HotPointInfo> hotList = new List<HotPointInfo>();
            if (string.IsNullOrEmpty(filePath))
                return null;
            if (!File.Exists(filePath))
            {
                Log.Write(Log.LogType.Info, "内置热点描述文件未发现", filePath, "");
                return hotList;
            }
            try
            {

                var xml = LoadXml(filePath);
                IEnumerable<System.Xml.Linq.XElement> hotElements = xml.Elements();
                foreach (var element in hotElements)
                {
                    // Every parsed hot point gets a new random id, so parsing the same file twice
                    // yields different ids.
                    HotPointInfo hot = new HotPointInfo();
                    hot.Type = AddinService.Enum.Resource.HotType.REVISE;
                    hot.HotID = Guid.NewGuid().ToString();
                    hot.Zones = new List<Zone>();
                    hot.CoursewareInfo = new CoursewareInfo
                    {
                        CoursewareID = bookId,
                    };
                    hot.SubContentType = EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum.Book);
                    //区域
                    IEnumerable<System.Xml.Linq.XElement> zoneElements = element.Elements("zone");
                    foreach (var zone in zoneElements)
                    {
                        Zone zoneEntity = new Zone();
                        var left = zone.Element("left");
                        // A missing or empty coordinate or style element leaves the matching zone
                        // property at its default.
                        if ((left != null) && (!string.IsNullOrEmpty(left.Value)))
                        {
                            zoneEntity.Left = StringUtils.ToDouble(left.Value);
                        }
                        var right = zone.Element("right");
                        if ((right != null) && (!string.IsNullOrEmpty(right.Value)))
                        {
                            zoneEntity.Right = StringUtils.ToDouble(right.Value);
                        }
                        var top = zone.Element("top");
                        if ((top != null) && (!string.IsNullOrEmpty(top.Value)))
                        {
                            zoneEntity.Top = StringUtils.ToDouble(top.Value);
                        }
                        var bottom = zone.Element("bottom");
                        if ((bottom != null) && (!string.IsNullOrEmpty(bottom.Value)))
                        {
                            zoneEntity.Bottom = StringUtils.ToDouble(bottom.Value);
                        }
                        var color = zone.Element("color");
                        if ((color != null) && (!string.IsNullOrEmpty(color.Value)))
                        {
                            zoneEntity.Color = color.Value;
                        }
                        var transparency = zone.Element("transparency");
                        if ((transparency != null) && (!string.IsNullOrEmpty(transparency.Value)))
                        {
                            zoneEntity.Transparency = transparency.Value;
                        }
                        hot.Zones.Add(zoneEntity);
                    }
                    var type = element.Element("type");
                    //指示是否是不显示区域中不显示图标，为直接生成的云书本没有该标签
                    bool bShow = true;
                    // A type of hide, compared case-insensitively, suppresses both the icon
                    // rectangle and the icon image set later; any other value, or no type element,
                    // shows them.
                    if (type != null && !string.IsNullOrEmpty(type.Value))
                    {
                        if (string.Compare("hide", type.Value, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            bShow = false;
                        }
                    }
                    if (bShow)
                    {
                        var icon = element.Element("icon");
                        if (icon != null)
                        {
                            var iconZone = icon.Element("iconzone");
                            Rect _iconZone = new Rect();
                            if (iconZone != null)
                            {
                                var iconLeft = iconZone.Element("left");
                                if (iconLeft != null && !string.IsNullOrEmpty(iconLeft.Value))
                                {
                                    _iconZone.X = StringUtils.ToDouble(iconLeft.Value);
                                }
                                var iconTop = iconZone.Element("top");
                                if (iconTop != null && !string.IsNullOrEmpty(iconTop.Value))
                                {
                                    _iconZone.Y = StringUtils.ToDouble(iconTop.Value);
                                }
                                var iconRight = iconZone.Element("right");
                                if (iconRight != null && !string.IsNullOrEmpty(iconRight.Value))
                                {
                                    // The XML gives right and bottom edges, so they become sizes
                                    // by subtracting the origin read just before: left 10 and
                                    // right 50 give Width 40. A missing left leaves X at 0, making
                                    // Width equal to right.
                                    _iconZone.Width = StringUtils.ToDouble(iconRight.Value) - _iconZone.X;
                                }
                                var iconBottom = iconZone.Element("bottom");
                                if (iconBottom != null && !string.IsNullOrEmpty(iconBottom.Value))
                                {
                                    _iconZone.Height = StringUtils.ToDouble(iconBottom.Value) - _iconZone.Y;
                                }
                                hot.Rect = _iconZone;
                            }
                        }
                    }
                    var actions = element.Element("action");
                    if (actions != null)
                    {
                        // Hot points without an action element never reach the result list, since
                        // the add below sits inside this branch.
                        hot.FileList = new List<HotFileInfo>();
                        HotFileInfo hotFile = new HotFileInfo();
                        var act = actions.Element("actiondescription");
                        if (act != null)
                        {
                            // dcfSrc is preferred and treated as an encrypted file whose local
                            // name drops its last extension; src is read only when dcfSrc is
                            // missing or empty.
                            var src = act.Element("dcfSrc");
                            string remotePath = null;
                            if (src != null && !string.IsNullOrEmpty(src.Value))
                            {
                                hotFile.LocalPath = GetAbsolutePath(src.Value, bookId, true, out remotePath);
                                hotFile.RemotePath = remotePath;
                            }
                            else
                            {
                                var titleSrc = act.Element("src");
                                if (titleSrc != null && !string.IsNullOrEmpty(titleSrc.Value))
                                {
                                    hotFile.LocalPath = GetAbsolutePath(titleSrc.Value, bookId, false, out remotePath);
                                    hotFile.RemotePath = remotePath;
                                }
                            }
                            var description = act.Element("description");
                            if (description != null && !string.IsNullOrEmpty(description.Value))
                            {
                                hotFile.FileName = description.Value;
                                hot.Title = description.Value;
                            }
                            var actiontype = actions.Element("actiontype");
                            if (actiontype != null && !string.IsNullOrEmpty(actiontype.Value))
                            {
                                // The action type string is converted by the resource type
                                // service; DOC and Video results are then refined from the local
                                // file's extension.
                                hotFile.FileFormat = BusinessFactory.GetInstance().GetResourceTypeService().BuildinHotCovertToFileType(actiontype.Value);

                                if (hotFile.FileFormat == AddinService.Enum.Resource.FormatType.DOC)
                                {
                                    // A DOC action pointing at .ppt or .pptx becomes Ppt and at
                                    // .xls or .xlsx becomes Excel, compared case-insensitively;
                                    // other extensions stay DOC.
                                    string fileExt = FileUtils.GetFileExtNonePoint(hotFile.LocalPath);
                                    if (fileExt != null && (string.Compare(fileExt, "ppt", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(fileExt, "pptx", StringComparison.OrdinalIgnoreCase) == 0))
                                    {
                                        hotFile.FileFormat = AddinService.Enum.Resource.FormatType.Ppt;
                                    }
                                    if (fileExt != null && (string.Compare(fileExt, "xls", StringComparison.OrdinalIgnoreCase) == 0 || string.Compare(fileExt, "xlsx", StringComparison.OrdinalIgnoreCase) == 0))
                                    {
                                        hotFile.FileFormat = AddinService.Enum.Resource.FormatType.Excel;
                                    }
                                }
                                else if (hotFile.FileFormat == AddinService.Enum.Resource.FormatType.Video)
                                {
                                    string fileExt = FileUtils.GetFileExtNonePoint(hotFile.LocalPath);
                                    // A video whose local file ends in .flv is shown as VCASTSWF
                                    // instead.
                                    if (fileExt != null && string.Compare(fileExt, "flv", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        hotFile.FileFormat = AddinService.Enum.Resource.FormatType.VCASTSWF;
                                    }
                                }
                            }
                            var btime = act.Element("starttime");
                            if (btime != null && !string.IsNullOrEmpty(btime.Value))
                            {
                                hot.StartTime = StringUtils.ToDouble(btime.Value);
                            }
                            var etime = act.Element("endtime");
                            if (etime != null && !string.IsNullOrEmpty(etime.Value))
                            {
                                hot.EndTime = StringUtils.ToDouble(etime.Value);
                            }
                            if (bShow)
                            {
                                hot.ImagePath = GetBuildinIconPathByType(hotFile.FileFormat);
                            }
                            // Page number and file are attached only when actiondescription
                            // exists, so an action without it leaves FileList empty and the hot
                            // point is dropped by the check below.
                            hot.PageNum = pageNum;
                            hot.FileList.Add(hotFile);
                        }
                        // Kept only when its single file has a recognised format; a format of
                        // Other discards the hot point.
                        if (hot.FileList.Count > 0 && hot.FileList[0].FileFormat != AddinService.Enum.Resource.FormatType.Other)
                        {
                            hotList.Add(hot);
                        }
                    }
                }
            }
            catch (Exception exce)
            {
                // Any error, including the rethrow from LoadXml, stops parsing the remaining
                // elements; the list built so far is still returned.
                Log.Write(Log.LogType.Info, exce.StackTrace, "解析内置热点文件");
            }
            return hotList;
        }

        /// <summary>
        /// Resolves a local file for one page image and reports it through DownLoadCompleted as
        /// (path, page); an empty path means no image. Steps run in order: cache lookup by MD5 or
        /// remote path, design-time placeholder, empty image reference, existing local file, and
        /// finally an asynchronous fetch through the resource flow. The callback is optional, and
        /// each early exit invokes it synchronously before returning.
        /// </summary>
        public static void DownLoadBookPage(string bookId, PageInfo pageInfo, Action<string, PageInfo> DownLoadCompleted = null,string contentKey="")
        {
            if (pageInfo == null)
            {
                if (DownLoadCompleted != null)
                    DownLoadCompleted(string.Empty, null);
                return;
            }

            //优先查找截断文件是否已经存储  
            if (!string.IsNullOrEmpty(pageInfo.pageMd5Code))
            {
                string relativePath;
                string remoteRootUrl;
                // The cache service is queried with the page's stored MD5 and the image's relative
                // path and root; a cached copy is reused only while its file is still on disk.
                relativePath = BusinessFactory.GetInstance().GetDownloadService().GetRelativePath(pageInfo.bookImg, out remoteRootUrl);

                var cachefile = BusinessFactory.GetInstance().GetCacheFileService().GetCacheFileByMd5CodeOrRemotePath(pageInfo.pageMd5Code, relativePath, remoteRootUrl);
                if (cachefile != null && File.Exists(cachefile.LocalPath))
                {
                    if (DownLoadCompleted != null)
                        DownLoadCompleted(cachefile.LocalPath, pageInfo);
                    return;
                }
            }

            // At design time no network is used; the bundled placeholder image stands in for every
            // page not already cached.
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.DesignTime)
            {
                if (DownLoadCompleted != null)
                    DownLoadCompleted(_fakePage, pageInfo);
                return;
            }


            if (string.IsNullOrEmpty(pageInfo.bookImg))
            {
                if (DownLoadCompleted != null)
                    DownLoadCompleted(string.Empty, pageInfo);
                return;
            }

            var url = ServerUriService.GetServerEpubUri(bookId, pageInfo.bookImg);
            var m5dCode = GetM5dCode(bookId, pageInfo.bookImg);

            // bookImg may already name an existing local file, which is then returned without a
            // download.
            if (File.Exists(pageInfo.bookImg))
            {
                if (DownLoadCompleted != null)
                    DownLoadCompleted(pageInfo.bookImg, pageInfo);
                return;
            }

            // The extension is read from the URL's filePath parameter, which this code expects to
            // be present; text from filePath up to the next & is kept.
            int pos = url.IndexOf("filePath", System.StringComparison.Ordinal);
            var tmpUrl = url.Substring(pos, url.Length - pos);
            if (tmpUrl.Contains("&"))
                tmpUrl = tmpUrl.Substring(0, tmpUrl.IndexOf('&'));

            // A .dcf suffix marks an encrypted page, and the extension before it is used:
            // filePath=p/3.jpg.dcf gives .jpg, while filePath=p/3.png gives .png.
            int drmIndex = tmpUrl.LastIndexOf(".dcf", System.StringComparison.Ordinal);
            string fileExt;
            if (drmIndex == -1)
            {
                int idx = tmpUrl.LastIndexOf('.');
                fileExt = tmpUrl.Substring(idx, tmpUrl.Length - idx);
            }
            else
            {
                var t1 = tmpUrl.Substring(0, drmIndex);
                int idx = t1.LastIndexOf('.');
                fileExt = t1.Substring(idx, t1.Length - idx);
            }
            var resourceInfo = new ResourceInfo();
            resourceInfo.EncryptInfo = new ResourceEncryptInfo();
            resourceInfo.UriInfo = new ResourceUriInfo()
            {
                IsStream = false,
                Md5Code = m5dCode,
                Uri = url,
            };
            // The resource is typed as Pdf with the revise hot type for every page image; the real
            // image extension travels in FileExtension.
            resourceInfo.TypeInfo = new ResourceTypeInfo()
            {
                FileExtension = fileExt,
                TypeFile = AddinService.Enum.Resource.FormatType.Pdf,
                TypeHot = AddinService.Enum.Resource.HotType.REVISE,
            };
            resourceInfo.Id = bookId;

            resourceInfo.SubContentType = EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum.Book);
            // Plain pages are marked as needing no decryption; .dcf pages are marked as decrypted
            // and carry the content key for the flow to use.
            if (drmIndex == -1)
            {
                resourceInfo.EncryptInfo.EncryptState = ResourceEncryptStatus.GetNotDecryption();
            }
            else
            {
                resourceInfo.EncryptInfo.EncryptState = ResourceEncryptStatus.GetSuccessDecryption();
                resourceInfo.EncryptInfo.ContentKey = contentKey;
            }
            var flowService = FlowFactory.GetResourceFlowService();
            // A new handler is attached on each call to the service instance the factory returns;
            // the page travels with the run as AddInfo.Reserve and is read back here, so the
            // callback receives the page belonging to this run.
            flowService.ResourcePrepareComplete += (sender, e) =>
            {
                   // Failure reports an empty path directly from the flow's completion, without
                   // going through the dispatcher.
                   if (!e.IsSuccess)
                {
                    if (DownLoadCompleted != null)
                        DownLoadCompleted(string.Empty, e.ResourceInfo.AddInfo.Reserve as PageInfo);
                    return;
                }
                // Success work runs through the UI dispatcher, and the flow's resulting Uri is
                // handed on as the local path.
                MelroRex.LaunchUtils.DispatcherUtils.Invoke(() => 
               { 
                //解密文件不缓存
                if (resourceInfo.EncryptInfo.EncryptState == ResourceEncryptStatus.GetNotDecryption())
                    {
                        // Only pages that needed no decryption are recorded in the page cache, so
                        // encrypted pages go through the flow again on later requests.
                        UpdateBookPageCache(e.ResourceInfo.Id, e.ResourceInfo.AddInfo.Reserve as PageInfo,
                                        e.ResourceInfo.UriInfo.Uri); 
                    }
                    if (DownLoadCompleted != null)
                   {
                       DownLoadCompleted(e.ResourceInfo.UriInfo.Uri,
                           e.ResourceInfo.AddInfo.Reserve as PageInfo);
                   }
              });
            };
            // pageInfo is passed as the reserve object that the completion handler above reads
            // back.
            flowService.RunAsync(resourceInfo, AddinService.Enum.ResourceFlow.ResourceFlowEnum.STEP_PRE, AddinService.Enum.Resource.ResourceShowType.IN_EPUB, pageInfo);
        }

        /// <summary>
        /// Gets the local hot-point XML for a page, setting strLocalPath and calling
        /// callback(success, path, page). Cached copies are reported synchronously; otherwise the
        /// file is downloaded into the book folder and callback fires when the download service
        /// completes.
        /// </summary>
        public static void DownloadHotXmlFile(string bookId, PageInfo pageInfo, ref string strLocalPath, Action<bool, string, object> callback)
        {
            if (pageInfo == null)
            {
                if (callback != null)
                    callback(false, string.Empty, null);
                return;
            }

            //优先查找截断文件是否已经存储
            if (!string.IsNullOrEmpty(pageInfo.xmlFileUrl))
            {
                string relativePath;
                string remoteRootUrl;
                relativePath = BusinessFactory.GetInstance().GetDownloadService().GetRelativePath(pageInfo.xmlFileUrl, out remoteRootUrl);


                // Lookup uses the page's stored XML MD5 plus the URL's relative path and root; a
                // hit also needs the cached file to still exist.
                var cachefile = BusinessFactory.GetInstance().GetCacheFileService().GetCacheFileByMd5CodeOrRemotePath(pageInfo.xmlMd5Code, relativePath, remoteRootUrl);
                if (cachefile != null && File.Exists(cachefile.LocalPath))
                {
                    strLocalPath = cachefile.LocalPath;
                    if (callback != null)
                        callback(true, cachefile.LocalPath, pageInfo);
                    return;
                }
            }

            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.DesignTime)
            {
                // At design time nothing is downloaded and the local path is cleared before
                // reporting failure.
                strLocalPath = string.Empty;
                if (callback != null)
                    callback(false, string.Empty, pageInfo);
                return;
            }

            // With no XML URL, strLocalPath keeps whatever value the caller passed in.
            if (string.IsNullOrEmpty(pageInfo.xmlFileUrl))
            {
                if (callback != null)
                    callback(false, string.Empty, pageInfo);
                return;
            }
            string tmpFaterPath = pageInfo.xmlFileUrl;
            // Absolute URLs carry the real book-relative path in their filePath query value, which
            // is then placed under the book folder.
            if (UriHelper.IsAbsoluteUri(pageInfo.xmlFileUrl))
            {//处理语文中绝对路径的问题
                tmpFaterPath = UriHelper.GetQueryString(pageInfo.xmlFileUrl)["filePath"];
            }
            string hotXmlBookFolder = BookConstValue.EPUBBOOK_PATH + bookId;
            strLocalPath = hotXmlBookFolder + '\\' + tmpFaterPath;
            // Rejects relative paths that resolve outside the book folder, such as one beginning
            // with ..\..\, before anything is downloaded or written.
            if (!IsPathInsideFolder(hotXmlBookFolder, strLocalPath))
            {
                Log.Write(Log.LogType.Error, "热点描述文件路径不在书本目录内", strLocalPath, "DownloadHotXmlFile");
                strLocalPath = string.Empty;
                if (callback != null)
                    callback(false, string.Empty, pageInfo);
                return;
            }

            IDownloadService downService = BusinessFactory.GetInstance().GetDownloadService();

            // A ref parameter cannot be captured by a lambda, so the path is copied to a local for
            // the completion handler.
            string path = strLocalPath;
            // The handler records the XML in the cache before passing the download result on to
            // callback; a new handler is attached to the factory's instance on each call.
            downService.OnReturnComplete += ((b, s, arg3) =>
            {
                UpdateBookXmlCache(bookId, pageInfo, path);
                if (callback != null)
                    callback(b, s, arg3);
            });
            var url = ServerUriService.GetServerEpubUri(bookId, pageInfo.xmlFileUrl);
            var m5dCode = GetM5dCode(bookId, pageInfo.xmlFileUrl);
            // The extra key ties the download to the page, e.g. page 7 gives HotXmlFile_7.
            string extKey = HotXmlFilePartion + pageInfo.pageNum;
            downService.DownFile(url, strLocalPath, m5dCode, bookId, EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum.Book), extKey, true);
        }

        /// <summary>
        /// Records a page image into the caller's in-memory catalog through the cache book service,
        /// doing nothing when the file is missing. The page's MD5 is set from the cache service's
        /// code for the book and image path, not hashed from the file.
        /// </summary>
        private static void UpdateBookPageCache(string bookId, PageInfo pageInfo, string localPath, ref GetBookAllPageResp getBookAllPageResp)
        {
            if (string.IsNullOrEmpty(localPath) || !File.Exists(localPath))
                return;

            string m5dCode = GetM5dCode(bookId, pageInfo.bookImg);
            pageInfo.pageMd5Code = m5dCode;

            BusinessFactory.GetInstance().GetCacheBookService().UpdateBookPageCache(bookId, pageInfo, localPath, ref getBookAllPageResp);
        }

        /// <summary>
        /// Same as the overload above, but the cache service updates its own stored catalog instead
        /// of a caller-supplied one.
        /// </summary>
        private static void UpdateBookPageCache(string bookId, PageInfo pageInfo, string localPath)
        {
            if (string.IsNullOrEmpty(localPath) || !File.Exists(localPath))
                return;

            string m5dCode = GetM5dCode(bookId, pageInfo.bookImg);
            pageInfo.pageMd5Code = m5dCode;
            BusinessFactory.GetInstance().GetCacheBookService().UpdateBookPageCache(bookId, pageInfo, localPath);
        }

        /// <summary>
        /// XML files are hashed from their content and the hash is written onto the page before the
        /// cache update, so later DownloadHotXmlFile lookups can match it by MD5.
        /// </summary>
        private static void UpdateBookXmlCache(string bookId, PageInfo pageInfo, string localPath)
        {
            if (string.IsNullOrEmpty(localPath) || !File.Exists(localPath))
                return;

            string m5dCode = FileUtils.GetMd5HashFromFile(localPath);
            pageInfo.xmlMd5Code = m5dCode;

            BusinessFactory.GetInstance().GetCacheBookService().UpdateBookXmlCache(bookId, pageInfo, localPath);
        }

        /// <summary>
        /// Catalog-bound variant used while seeding a whole book; the page's existing xmlMd5Code is
        /// passed through unchanged.
        /// </summary>
        private static void UpdateBookXmlCache(string bookId, PageInfo pageInfo, string localPath, ref GetBookAllPageResp getBookAllPageResp)
        {
            if (string.IsNullOrEmpty(localPath) || !File.Exists(localPath))
                return;

            BusinessFactory.GetInstance().GetCacheBookService().UpdateBookXmlCache(bookId, pageInfo, localPath, ref getBookAllPageResp);
        }
        /// <summary>
        /// Registers a hot point's attached file under its remote URL, skipped when the local file
        /// is absent.
        /// </summary>
        private static void UpdateBookHotFileCache(string bookId, string remotePath, string localPath)
        {
            if (string.IsNullOrEmpty(localPath) || !File.Exists(localPath))
                return;
            BusinessFactory.GetInstance().GetCacheBookService().UpdateBookHotFileCache(bookId, remotePath, localPath);
        }

        /// <summary>
        /// Seeds the cache from an unzipped book: copies magazine, multimedia and page images into
        /// the book folder, stores resp as the cached getBookAllPage response, copies the cover,
        /// then registers each page's files against the cached catalog.
        /// </summary>
        public static void LocalCacheBook(string bookId, string coverPath, string unzipFolder, string[] imgfile, ref GetBookAllPageResp resp)
        {
            //copy all files to cached path
            CopyBookFiles(bookId, unzipFolder, imgfile);

            var req = new GetBookAllPageReq { bookId = bookId };

            // For a local resource id, the book id is also written into resp.clientCode before the
            // response is cached.
            if (BusinessFactory.GetInstance().GetLocalResourceIdService().IsLocalResource(bookId))
            {
                resp.clientCode = bookId;
            }
            // CacheBookPageInfo stops without registering pages when the cache service reports no
            // stored catalog for the book, so the response is written to the cache before it runs.
            BusinessFactory.GetInstance().GetCacheService().ServerToCacheResource("getBookAllPage", resp, req);

            CacheCover(bookId, coverPath);

            CacheBookPageInfo(bookId, ref resp);
        }

        /// <summary>
        /// Builds the page image path from the page number, preferring .jpg: book b1 page 3 gives
        /// EPUBBOOK_PATH + b1\3.jpg. When no .jpg exists the .png path is returned without checking
        /// that it exists.
        /// </summary>
        public void GetPagePath(string bookId, int pageNum, out string jpgFile)
        {
            var bookFolder = BookConstValue.EPUBBOOK_PATH + bookId;
            jpgFile = bookFolder + "\\" + pageNum + ".jpg";

            if (!File.Exists(jpgFile))
                jpgFile = bookFolder + "\\" + pageNum + ".png";
        }

        public static string GetEpubLocalPath(string localFtp)
        {
            return BusinessFactory.GetInstance().GetCacheBookService().GetEpubLocalPath(localFtp);
        }

        /// <summary>
        /// Builds the server download URL for a file in a book: bookId 42 and path maga/book.p2maga
        /// give the Dls root plus
        /// servlet/epubFileDownload?contentId=42&amp;filePath=maga/book.p2maga. Neither value is
        /// URL-encoded.
        /// </summary>
        private static string JointEpubUrl(string bookId, string path)
        {
            string url = ServerUriService.Dls;
            url += "servlet";
            url += "/epubFileDownload?contentId=";
            url += bookId;
            url += "&filePath=";
            url += path;
            return url;
        }

        private static bool IsPathInsideFolder(string folder, string path)
        {
            try
            {
                // A trailing separator is appended so a sibling such as C:\books\123 is not taken
                // as inside C:\books\12; full-path resolution folds any .. segments before the
                // prefix test.
                string baseFull = Path.GetFullPath(folder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(path);
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                // Paths that cannot be resolved, for example ones with invalid characters, count
                // as outside the folder.
                return false;
            }
        }

        /// <summary>
        /// MD5 lookup for a book-relative path, delegated to the cache book service.
        /// </summary>
        private static string GetM5dCode(string bookId, string path)
        {
            return BusinessFactory.GetInstance().GetCacheBookService().GetM5DCode(bookId, path);
        }

        /// <summary>
        /// Delegates catalog reconciliation to the cache book service; the catalog it returns is
        /// what every GetPages overload reads pages from.
        /// </summary>
        private static void CheckUpdate(string bookId, GetBookAllPageReq req, GetBookAllPageResp bookAllPage, out GetBookAllPageResp cacheBOOK)
        {
            BusinessFactory.GetInstance().GetCacheBookService().CheckUpdate(bookId, req, bookAllPage, out cacheBOOK);
        }

        /// <summary>
        /// Ensures the book's maga\book.p2maga file is on disk, downloading it synchronously and
        /// recording it in the cache when absent; an existing file is never fetched again.
        /// </summary>
        private static void DownP2MagaFile(string bookId)
        {
            string bookFolder = BookConstValue.EPUBBOOK_PATH + bookId;

            //下载文件路径中增加filePath参数，使能在线下载；不经pdl下载
            string filePath = bookFolder + "\\maga\\book.p2maga";
            string _magaFoldPath = FileUtils.GetFilePath(filePath);
            FileUtils.CreatePath(_magaFoldPath);
            if (!File.Exists(filePath))
            {
                var url = JointEpubUrl(bookId, "maga/book.p2maga");
                string m5dCode = GetM5dCode(bookId, "maga/book.p2maga");
                // In the web-view run type the download URL gets isWan=1 appended.
                if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Web_View)
                {
                    url += "&isWan=1";
                }

                IDownloadService downService = BusinessFactory.GetInstance().GetDownloadService();

                downService.DownFileSync(url, filePath, m5dCode, bookId, EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum.Book), BookmagaPartion, true);
                // The cache record is written after the download call returns, together with the
                // URL that was used.
                BusinessFactory.GetInstance().GetCacheBookService().CacheMageFile(bookId, m5dCode, filePath, url);
            }
        }
        

        /// <summary>
        /// Returns null for a missing file; read or parse failures are logged and rethrown to the
        /// caller.
        /// </summary>
        private static XElement LoadXml(string xmlFile)
        {
            if (!File.Exists(xmlFile))
            {
                return null;
            }
            try
            {
                string strHotXml;
                using (StreamReader reader = new StreamReader(xmlFile))
                {
                    strHotXml = reader.ReadToEnd();
                }
                return XElement.Parse(strHotXml);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "读取热点描述文件失败", ex.ToString(), "LoadXml");
                throw;
            }
        }

        /// <summary>
        /// Maps a hot file's book-relative path to its local path and remote URL. Paths escaping
        /// the book folder give empty strings for both. For encrypted sources the last extension is
        /// dropped locally, e.g. media/a.mp4.dcf becomes the a.mp4 file in the same folder. The
        /// local path is returned whether or not the file exists, after creating its folder when it
        /// does not.
        /// </summary>
        private static string GetAbsolutePath(string relativePath, string bookId, bool bDrm, out string remoteUrl)
        {
            string bookFolder = BookConstValue.EPUBBOOK_PATH + bookId;
            var absPath = bookFolder + @"\" + relativePath;
            if (!IsPathInsideFolder(bookFolder, absPath))
            {
                Log.Write(Log.LogType.Error, "热点文件路径不在书本目录内", absPath, "GetAbsolutePath");
                remoteUrl = string.Empty;
                return string.Empty;
            }
            string destFilePath;
            if (bDrm)
            {
                destFilePath = FileUtils.GetFilePath(absPath) + FileUtils.GetFileNameNoneExt(absPath);
            }
            else
            {
                destFilePath = absPath;
            }
            // The leading slash gives URLs with filePath=/..., which the practice check below
            // matches on.
            string url = JointEpubUrl(bookId, "/" + relativePath);
            // Files under multimedia/practice are fetched as .zip and stored locally with .st4
            // appended; CacheBookPageInfo later compresses the folder named without .st4 into that
            // file.
            if (url.Contains("filePath=/multimedia/practice"))
            {//对于评测文件的特殊处理
                url = url + ".zip";
                absPath = absPath + ".st4";
                destFilePath = destFilePath + ".st4";
            }
            remoteUrl = url;
            // Only the returned remote URL gets isWan=1 in the web-view run type; the local path
            // is unaffected.
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Web_View)
            {
                remoteUrl = remoteUrl + "&isWan=1";
            }
            if (File.Exists(destFilePath))
            {
                return destFilePath;
            }
            string tmpFolder = FileUtils.GetFilePath(absPath);
            FileUtils.CreatePath(tmpFolder);
            return destFilePath;
        }

        /// <summary>
        /// Copies the maga and multimedia folders and renames page images by array position, so
        /// imgfile[0] named p001.jpg becomes 1.jpg; the array order therefore fixes the page
        /// numbers GetPagePath looks up.
        /// </summary>
        private static void CopyBookFiles(string bookId, string unzipFolder, string[] imgfile)
        {
            string bookFolder = BookConstValue.EPUBBOOK_PATH + bookId;
            if (!Directory.Exists(bookFolder))
            {
                Directory.CreateDirectory(bookFolder);
            }

            FileUtils.CopyDirectory(unzipFolder + @"\maga", bookFolder + @"\maga");
            FileUtils.CopyDirectory(unzipFolder + @"\multimedia", bookFolder + @"\multimedia");

            for (int i = 0; i < imgfile.Length; i++)
            {
                string ext = FileUtils.GetFileExt(imgfile[i]);

                FileUtils.Copy(unzipFolder + @"\" + imgfile[i], bookFolder + @"\" + (i + 1) + ext);
            }
        }

        private static void CacheCover(string bookId, string coverPath)
        {
            // The cover is stored as the book id followed by 1.0 and the cover's extension, and an
            // existing copy is never replaced.
            string cachedCoverPath = SystemConstValue.BookLogoPath + "\\" + bookId + "1.0" + StringUtils.GetExt(coverPath);
            if (!FileUtils.Exists(cachedCoverPath))
            {
                FileUtils.Copy(coverPath, cachedCoverPath);
            }
        }

        /// <summary>
        /// Walks every page of resp and registers its image, its hot-point XML and each hot point's
        /// attached files into the cached catalog, then saves that catalog with its content key.
        /// Returns early when resp has no catalog list or the cache service has no stored catalog
        /// for the book.
        /// </summary>
        private static void CacheBookPageInfo(string bookId, ref GetBookAllPageResp resp)
        {
            if (resp == null || resp.bookCatalog == null || resp.bookCatalog.catalogList == null)
                return;

            string bookFolder = BookConstValue.EPUBBOOK_PATH + bookId + "\\";

            GetBookAllPageResp bookCatalogCache;
            string contentKey;
            bool ok = BusinessFactory.GetInstance().GetCacheBookService().GetBookAllPageInfo(bookId, out contentKey, out bookCatalogCache);
            if (!ok)
                return;

            foreach (var catalog in resp.bookCatalog.catalogList)
            {
                if (catalog.pageInfoList == null)
                    continue;

                foreach (var page in catalog.pageInfoList)
                {

                    // The image is expected under the page number with the server image's
                    // extension, matching the names CopyBookFiles writes.
                    var path = bookFolder + "\\" + page.pageNum + FileUtils.GetFileExt(page.bookImg);
                    UpdateBookPageCache(bookId, page, path, ref bookCatalogCache);
                    string xmlfile = string.Empty;
                    // Absolute XML URLs are mapped through their filePath value and used only if
                    // that file exists; relative ones are joined to the book folder directly.
                    if (UriHelper.IsAbsoluteUri(page.xmlFileUrl))
                    {//处理语文中绝对路径的问题
                        var xmlLocalPath = UriHelper.GetQueryString(page.xmlFileUrl)["filePath"];
                        xmlLocalPath = bookFolder + xmlLocalPath;
                        if (FileUtils.Exists(xmlLocalPath))
                            xmlfile = xmlLocalPath;
                    }
                    else
                        xmlfile = bookFolder + page.xmlFileUrl;
                    // Pages without a local XML file skip hot-file caching but keep the image
                    // registration made above.
                    if (string.IsNullOrEmpty(xmlfile) || !File.Exists(xmlfile))
                    {
                        continue;
                    }
                    UpdateBookXmlCache(bookId, page, xmlfile, ref bookCatalogCache);
                    int pageNum;
                    // A non-numeric pageNum parses to 0, and hot points are tagged with that
                    // value.
                    int.TryParse(page.pageNum, out pageNum);
                    var hotList = GetinlayHotPoint(bookId, pageNum, xmlfile);
                    if (hotList != null)
                    {
                        foreach (var hot in hotList)
                        {
                            foreach (var hotFile in hot.FileList)
                            {
                                //针对评测做特殊处理
                                if (hotFile.FileFormat == AddinService.Enum.Resource.FormatType.WRITING_SOFTWARE)
                                {
                                    var zipfile = new Zipfile();
                                    // Writing-software files are kept as .st4 archives: the folder
                                    // named by the path before .st4 is compressed into the .st4
                                    // file, e.g. practice\q1.st4 is built from practice\q1.
                                    int pos = hotFile.LocalPath.IndexOf(".st4", StringComparison.Ordinal);
                                    if (pos > 1)
                                    {
                                        string destFolder = hotFile.LocalPath.Substring(0, pos);
                                        zipfile.CompressDirectory(destFolder, hotFile.LocalPath);
                                    }
                                }
                                // Every attached file is passed on; UpdateBookHotFileCache itself
                                // skips files that are not on disk.
                                UpdateBookHotFileCache(bookId, hotFile.RemotePath, hotFile.LocalPath);
                            }
                        }
                    }
                }
            }
            //缓存过程中不要修改本地相应的时间；是否使用本地缓存资源时间需要在输出时判断是自带资源还是已经临时下载的相应
            BusinessFactory.GetInstance().GetCacheBookService().UpdateBookAllPageResp(bookCatalogCache, contentKey);
        }

        /// <summary>
        /// Placeholder page image under the application folder, handed out by DownLoadBookPage at
        /// design time.
        /// </summary>
        public static string _fakePage = AppDomain.CurrentDomain.BaseDirectory + "/Resources/Book/bookBottom.png";

        /// <summary>
        /// Creates a new book-switching view on each call from the recent books and the search
        /// options.
        /// </summary>
        public System.Windows.Controls.UserControl GetSwitchBookView(ObservableCollection<JsonModel.Book.GetAllBookList.BookInfo> RecentBooks, bool isIntelligenceTestSelecteBook = false, AddinService.EventArgs.CommonUIControl.StudyFactorChangedArgs currentSearchCondition = null)
        {
            return new View.SwitchTextBookView(RecentBooks, isIntelligenceTestSelecteBook, currentSearchCondition);
        }

        /// <summary>
        /// Creates a new view for adding a custom book, taking the same arguments as the switch
        /// view.
        /// </summary>
        public System.Windows.Controls.UserControl GetAddCustomizeBookView(ObservableCollection<JsonModel.Book.GetAllBookList.BookInfo> RecentBooks, bool isIntelligenceTestSelecteBook = false, AddinService.EventArgs.CommonUIControl.StudyFactorChangedArgs currentSearchCondition = null)
        {
            return new View.AddCustomizeBookView(RecentBooks, isIntelligenceTestSelecteBook, currentSearchCondition);
        }
    }
}
