/*
 * Runs web searches for images and music through engine services obtained from BusinessFactory,
 * caches each result list by page number, and downloads chosen files. Image lists come from Bing
 * or Google according to SearchType and share one buffer. Music lists come from Baidu or XiaMi,
 * each with its own buffer. A list request first looks in the matching buffer for items with the
 * requested page index; otherwise it queries the engine, appends successful results and passes the
 * outcome through DispatcherUtils. Downloads go through one shared download service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddinService.Enum.BusinessFramework;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using RalmeNix.JsonModel.WebSearch;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.CommonService
{
    /// <summary>
    /// web搜索服务
    /// </summary>
    class SearchApiService:ISearchApiService
    {
        private readonly ISearchApi _imgBingSearch;
        private readonly ISearchApi _imgGoogleSearch;
        private readonly ISearchApi _musicBaiduSearch;
        private readonly ISearchApi _xiaMiSearch;
        private Action<float, long, long> _OnDataProcess;

        public Action<float,Int64,long> OnDataProcess
        {
            get { return _OnDataProcess; }
            // Setting this also installs the handler as the download service's progress callback,
            // so it applies to every later DownWebFile.
            set
            {
                _OnDataProcess = value;
                _downFileBiz.OnProcess = _OnDataProcess;
            }
        }

        public SearchApiDictionary.SearchApi SearchType { get; set; }
        private readonly List<SearchApiResp> _multiListBuf = new List<SearchApiResp>();
        private readonly List<SearchApiResp> _musicListBuf = new List<SearchApiResp>();
        private readonly List<SearchApiResp> _xiamiMusicListBuf = new List<SearchApiResp>();
        /// <summary>
        /// The field initializer runs before the constructor body, so the OnDataProcess setter
        /// always finds this service assigned.
        /// </summary>
        private readonly IDownloadService _downFileBiz = BusinessFactory.GetInstance().GetDownloadService();
        public SearchApiService()
        {
            _imgBingSearch = BusinessFactory.GetInstance().GetWebSearchService(SearchEngineEnum.Bing);
            _imgGoogleSearch = BusinessFactory.GetInstance().GetWebSearchService(SearchEngineEnum.Google);
            _musicBaiduSearch = BusinessFactory.GetInstance().GetWebSearchService(SearchEngineEnum.Baidu);
            _xiaMiSearch = BusinessFactory.GetInstance().GetWebSearchService(SearchEngineEnum.XiaMi);
            SearchType = SearchApiDictionary.SearchApi.Bing;
        }

        /// <summary>
        /// Maps a result type string to its icon; an unknown or null type gets the generic icon.
        /// </summary>
        public IconTypes GetIconTypesByTwType(string twType)
        {
            if(twType == SearchApiDictionary.SearchApiType.DOCType)
            {
                return IconTypes.PIC_SRCH_DOC;
            }
            if(twType == SearchApiDictionary.SearchApiType.IMGType)
            {
                return IconTypes.PIC_SRCH_IMG;
            }
            if (twType == SearchApiDictionary.SearchApiType.PPTType)
            {
                return IconTypes.PIC_SRCH_PPT;
            }
            if (twType == SearchApiDictionary.SearchApiType.MusicType)
            {
                return IconTypes.PIC_SRCH_MUSIC;
            }
            return IconTypes.PIC_SRCH_OTHER;
        }

        public string TryGetFileExtern(SearchApiResp obj)
        {
            var strUrl = obj.ServerPath;
            if(string.IsNullOrEmpty(strUrl))
            {
                return "";
            }
            var firstidx = strUrl.IndexOf("?", StringComparison.Ordinal);
            if(firstidx != -1)
            {
                strUrl = strUrl.Substring(0, firstidx);
            }
            var idx = strUrl.LastIndexOf(".", StringComparison.Ordinal);
            var ext = strUrl.Substring(idx + 1,strUrl.Length-idx-1);
            // 类型补充：例如 无23.jpg 这种缺少类型格式的，不可删除
            if(string.IsNullOrEmpty(obj.twType))
            {return null;}
            if (obj.twType.Equals(SearchApiDictionary.SearchApiType.IMGType))
            {
                // The comparison is case-sensitive, so "PNG" also falls back to jpeg.
                if (ext!="jpg"&&ext!="bmp"&&ext!="jpeg"&&ext!="gif"&&ext!="ico"&&ext!="jpe"&&ext!="png")
                {
                    ext = "jpeg";
                }
            }
            else if (obj.twType.Equals(SearchApiDictionary.SearchApiType.DOCType))
            {
                if(ext != "doc" && ext != "docx")
                {
                    ext = "doc";
                }
            }
            else if(obj.twType.Equals(SearchApiDictionary.SearchApiType.PPTType))
            {
                if(ext != "ppt" && ext != "pptx")
                {
                    ext = "ppt";
                }
            }
            else if(obj.twType.Equals(SearchApiDictionary.SearchApiType.MusicType))
            {
                if(ext != "mp3" && ext != "wav" && ext != "wma" && ext != "aac" && ext != "rm")
                {
                    ext = "mp3";
                }
            }
            ext = '.' + ext;
            return ext;
        }

        /// <summary>
        /// true clears only the image buffer; false clears both music buffers and keeps the images.
        /// </summary>
        public void ClearBufData(bool clearImgBuf = true)
        {
            if(clearImgBuf)
            {
                _multiListBuf.Clear();
            }
            else
            {
                _musicListBuf.Clear();
                _xiamiMusicListBuf.Clear();
            }
        }

        public void SetBufDataProp(SearchApiResp obj,bool bImgList = true)
        {
            // Updates only the first buffered item whose fId matches, in the image buffer or in
            // the XiaMi buffer. The Baidu music buffer is never searched, and fId itself is not
            // copied.
            foreach (SearchApiResp resp in (bImgList ? _multiListBuf : _xiamiMusicListBuf).Where(resp => resp.fId == obj.fId))
            {
                resp.twServerPath = obj.twServerPath;
                resp.twId = obj.twId;
                resp.twType = obj.twType;
                resp.twTitle = obj.twTitle;
                resp.twLocalPath = obj.twLocalPath;
                resp.ServerPath = obj.ServerPath;
                resp.thumbImg = obj.thumbImg;
                resp.FileSize = obj.FileSize;
                resp.pageIndx = obj.pageIndx;
                resp.w = obj.w;
                resp.h = obj.h;
                break;
            }
        }

        /// <summary>
        /// With isReQueryData false, a cached page is returned if one is present; with true, the
        /// whole XiaMi buffer is dropped and the page is fetched again.
        /// </summary>
        public void GetXiamiMusicList(SearchApiReq req, bool isReQueryData,
            Action<bool, SearchApiListResp, Exception> callback)
        {
            if(isReQueryData == false)
            {
                var bufs = _xiamiMusicListBuf.FindAll(resp => resp.pageIndx == req.curPage);
                // A cache hit is served only when a callback exists; without one, the request
                // still goes to the engine.
                if(bufs.Count > 0 && callback != null)
                {
                    var listResp = new SearchApiListResp{list = bufs};
                    callback.Invoke(true, listResp, null);
                    return;
                }
            }
            else
            {
                _xiamiMusicListBuf.Clear();
            }
            _xiaMiSearch.GetListModel(req,
                (b, model, arg3) =>
                {
                    if(b && model != null)
                    {
                        foreach(var item in model.list)
                        {
                            _xiamiMusicListBuf.Add(item);
                        }
                    }
                    // The callback receives the engine's result whether or not the request
                    // succeeded.
                    if(callback != null)
                    {
                        DispatcherUtils<bool, SearchApiListResp, Exception>.Invoke(callback, b, model, arg3);
                    }
                });
        }

        /// <summary>
        /// Unlike the XiaMi variant there is no re-query flag, so a cached page is reused (when a
        /// callback is given) until ClearBufData(false) runs.
        /// </summary>
        public void GetMusicList(SearchApiReq req, Action<bool, SearchApiListResp, Exception> callback,int tryIndx = 3)
        {
            var bufs = _musicListBuf.FindAll(resp => resp.pageIndx == req.curPage);
            if (bufs.Count > 0 && callback != null)
            {
                var listResp = new SearchApiListResp { list = bufs };
                callback.Invoke(true, listResp, null);
                return;
            }
            _musicBaiduSearch.GetListModel(req, (b, model, arg3) =>
            {
                // A failed or empty answer re-issues the whole request with one fewer try, so the
                // default of 3 allows up to four requests in total. Each retry checks the buffer
                // again, and the callback runs once, for the first non-empty success or for the
                // last attempt.
                if(!b || model.list==null || model.list.Count==0)
                {
                    if (tryIndx > 0)
                    {
                        tryIndx--;
                        GetMusicList(req, callback, tryIndx);
                        return;
                    }
                }
                if(b && model.list != null)
                {
                    foreach(var item in model.list)
                    {
                        _musicListBuf.Add(item);
                    }
                }
                if(callback != null)
                {
                    DispatcherUtils<bool, SearchApiListResp, Exception>.Invoke(callback, b, model, arg3);
                }
            });
        }

        public void GetMusicInfo( SearchApiReq req, Action<bool, SearchApiResp, Exception> callback)
        {
            // Fetches a single item from Baidu, with no buffering.
            _musicBaiduSearch.GetOneModel(req, (b, model, arg3) =>
            {
                if(callback != null)
                {
                    DispatcherUtils<bool, SearchApiResp, Exception>.Invoke(callback, b, model, arg3);
                }
            });
        }

        public void GetMultiSearchList(SearchApiReq req, Action<bool, SearchApiListResp,Exception> callback)
        {
            var bufs = _multiListBuf.FindAll(resp => resp.pageIndx == req.curPage);
            if (bufs.Count > 0 && callback != null)
            {
                var listResp = new SearchApiListResp{list = bufs};
                callback.Invoke(true, listResp, null);
                return;
            }
            // Any SearchType other than Bing uses Google. Because the shared buffer is keyed only
            // by page, a page cached under one engine is still returned after SearchType changes,
            // until ClearBufData(true) runs.
            if (SearchType == SearchApiDictionary.SearchApi.Bing)
            {
                _imgBingSearch.GetListModel(req, (b, resp, arg3) =>
                {
                    if(b)
                    {
                        foreach(var item in resp.list)
                        {
                            _multiListBuf.Add(item);
                        }
                    }
                    if(callback != null)
                    {
                        DispatcherUtils<bool, SearchApiListResp, Exception>.Invoke(callback, b, resp, arg3);
                    }
                });
            }
            else
            {
                _imgGoogleSearch.GetListModel(req, (b, resp, arg3) =>
                {
                    if(b)
                    {
                        foreach(var item in resp.list)
                        {
                            _multiListBuf.Add(item);
                        }
                    }
                    if(callback != null)
                    {
                        DispatcherUtils<bool, SearchApiListResp, Exception>.Invoke(callback, b, resp, arg3);
                    }
                });
            }
            
        }


        public void DownWebFile(string webUrl, string localurl, Action<bool, string, Exception> callback)
        {
            // Any existing file at localurl is deleted before the download writes to that path.
            var fi = new System.IO.FileInfo(localurl);
            if (fi.Exists)
            {
                fi.Delete();
            }
            // Each call replaces the completion handler on the shared download service, so the
            // callback of the latest DownWebFile call is the one invoked. A third argument that is
            // not an Exception arrives as null.
            _downFileBiz.OnReturnComplete = (b, s, arg3) =>
            {
                if(callback != null)
                {
                    DispatcherUtils<bool, string,Exception>.Invoke(callback, b, s, arg3 as Exception);
                }
            };
            _downFileBiz.DownInternetFile(webUrl, localurl,true);
        }


        public void StopHttpDnFile()
        {
            // Stops the transfer through the shared download service.
            _downFileBiz.StopHttp();
        }
    }
}
