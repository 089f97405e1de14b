/*
 * Runs Bing image and document searches through HTTP requests to a data-market endpoint and
 * converts the JSON replies into SearchApiListResp. GetListModel picks an image or web URL from
 * the request type, adds market, format and paging parameters, authenticates with the account key
 * and queues the request. When the reply arrives, its handler stores the callback, type, page and
 * URL captured for that request into shared fields under a lock. It then calls OnDataComplete,
 * which reads those fields to map the results and report them. Single-item lookup is not offered:
 * GetOneModel throws.
 */
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.HttpCommom;
using RalmeNix.JsonModel.WebSearch;
using Img = RalmeNix.JsonModel.WebSearch.Bing.SearchApiBingModel.Img;
using Web = RalmeNix.JsonModel.WebSearch.Bing.SearchApiBingModel.Web;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;

namespace RalmeNix.BusinessFramework.Services
{
    /// <summary>
    /// Bing搜索方案
    /// </summary>
    internal class BingSearchService : ISearchApi
    {
        #region 成员属性
        /// <summary>
        /// Sent as both the user name and the password when the HTTP object is an HttpWeb.
        /// </summary>
        private string AccountKey { get; set; }
        /// <summary>
        /// 图片搜索格式
        /// </summary>
        private string SearchUrlImg { get; set; }
        /// <summary>
        /// 文件搜索格式
        /// </summary>
        private string SearchUrlWeb { get; set; }
        #endregion

        #region 构造函数
        public BingSearchService()
        {
            AccountKey = @"YOUR_BING_ACCOUNT_KEY";
            SearchUrlImg = @"https://api.datamarket.azure.com/Bing/Search/Image?";
            SearchUrlWeb = @"https://api.datamarket.azure.com/Bing/Search/v1/Web?";
        }
        #endregion

        #region 实现接口
        /// <summary>
        /// Per-request state is captured per call and copied into these fields under a lock just
        /// before the reply is handled.
        /// </summary>
        private readonly object _syncRoot = new object();
        private Action<bool, SearchApiListResp, Exception> _callback;
        private string _reqStr;
        public string _reqType;
        public int _pageIndx;
        public void GetListModel(SearchApiReq req, Action<bool, SearchApiListResp, Exception> callback)
        {
            var proxy = HttpProxyHelper.GetInstance().GetWebProxy(CurrentContext.Value.Proxy);
            var http = HttpManager.GetInstance().CreateHttp(null, proxy, ServerLinkHelper.CanLinkToService,
                NetType.HttpWeb);
            // Credentials are set only when CreateHttp returns an HttpWeb; other implementations
            // go without them.
            if (http is HttpWeb)
            {
                (http as HttpWeb).SetCredentials(AccountKey, AccountKey);
            }
            // Type, page and URL are copied into locals, so the reply handler closes over this
            // request's values rather than whatever the fields hold by then.
            var reqType = req.type;
            var pageIndx = req.curPage;
            var reqStr = string.Empty;
            // A null key becomes an empty query; the escaped key is then wrapped in single quotes
            // for the Query parameter.
            var key = Uri.EscapeDataString(req.key ?? string.Empty);
            if (req.type == SearchApiDictionary.SearchApiTypeValue.IMGTypeValue)
            {
                // The key is URL-encoded but its quotes are not doubled, so a quote in the key
                // changes the query.
                reqStr = SearchUrlImg + "Query='" + key + "'";
            }
            else if (req.type == SearchApiDictionary.SearchApiTypeValue.DOCTypeValue)
            {
                // Document, presentation and PDF searches share the web endpoint and differ only
                // in the WebFileType filter.
                reqStr = SearchUrlWeb + "Query='" + key + "'&WebFileType='DOC'";
            }
            else if (req.type == SearchApiDictionary.SearchApiTypeValue.PPTTypeValue)
            {
                reqStr = SearchUrlWeb + "Query='" + key + "'&WebFileType='PPT'";
            }
            else if (req.type == SearchApiDictionary.SearchApiTypeValue.PDFTypeValue)
            {
                reqStr = SearchUrlWeb + "Query='" + key + "'&WebFileType='PDF'";
            }
            // Paging is zero-based: $top is the page size and $skip is pageSize * curPage, so
            // pageSize 10 with curPage 2 gives $top=10&$skip=20, and curPage 0 skips nothing. A
            // type that matches none of the four branches leaves only these parameters in reqStr.
            reqStr += "&Market='zh-CN'&$format=json&$top=" + req.pageSize + "&$skip=" + (req.pageSize * req.curPage);
            var reqCallback = callback;
            http.BCheck = false;
            http.SetParam(reqStr);
            HttpManager.GetInstance().AddHttp(http);
            // The lock keeps the field writes and the whole of OnDataComplete, including the
            // caller's callback, from interleaving with another reply handled on this instance.
            http.OnDataComplete = (b, s, e) =>
            {
                lock (_syncRoot)
                {
                    _callback = reqCallback;
                    _reqType = reqType;
                    _pageIndx = pageIndx;
                    _reqStr = reqStr;
                    OnDataComplete(b, s, e);
                }
            };
        }

        /// <summary>
        /// 下载数据完成
        /// </summary>
        /// <param name="succeeded"></param>
        /// <param name="json"></param>
        /// <param name="arg3"></param>
        private void OnDataComplete(bool succeeded, string json, Exception arg3)
        {
            // Results are mapped only on success with a callback. A failed reply passes its
            // exception with a null result, and a null callback means nothing is reported.
            if (succeeded)
            {
                if (_callback != null)
                {
                    var result = new SearchApiListResp();
                    result.list = new List<SearchApiResp>();
                    if (_reqType == SearchApiDictionary.SearchApiTypeValue.IMGTypeValue)
                    {
                        // Image replies map each result with its media URL, size and dimensions.
                        // thumbImg falls back to an empty string when Thumbnail is null, and
                        // author also receives the file size.
                        var searchApiResp = JsonConvertUtils.JsonToObject<Img.RootObject>(json);
                        foreach (Img.Result res in searchApiResp.d.results)
                        {
                            result.list.Add(new SearchApiResp
                            {
                                twTitle = res.Title,
                                twType = SearchApiDictionary.SearchApiType.IMGType,
                                fId = res.ID,
                                ServerPath = res.MediaUrl,
                                thumbImg = res.Thumbnail != null ? res.Thumbnail.MediaUrl : "",
                                FileSize = res.FileSize,
                                author = res.FileSize,
                                w = res.Width,
                                h = res.Height,
                                album = res.DisplayUrl,
                                pageIndx =_pageIndx
                            });
                        }
                    }
                    else
                    {
                        // Web replies share one mapping, and the type then picks the result kind
                        // and a fixed icon. A type that matches none of the three leaves twType
                        // and thumbImg unset.
                        var searchApiResp = JsonConvertUtils.JsonToObject<Web.RootObject>(json);
                        foreach (Web.Result res in searchApiResp.d.results)
                        {
                            var dat = new SearchApiResp
                            {
                                twTitle = res.Title,
                                fId = res.ID,
                                ServerPath = res.Url,
                                author = res.Description,
                                album = res.DisplayUrl,
                                pageIndx = _pageIndx
                            };
                            if (_reqType == SearchApiDictionary.SearchApiTypeValue.DOCTypeValue)
                            {
                                dat.twType = SearchApiDictionary.SearchApiType.DOCType;
                                dat.thumbImg = SearchApiDictionary.SearchApiIcoPath.DOCIcoPath;
                            }
                            else if (_reqType == SearchApiDictionary.SearchApiTypeValue.PPTTypeValue)
                            {
                                dat.twType = SearchApiDictionary.SearchApiType.PPTType;
                                dat.thumbImg = SearchApiDictionary.SearchApiIcoPath.PPTIcoPath;
                            }
                            else if (_reqType == SearchApiDictionary.SearchApiTypeValue.PDFTypeValue)
                            {
                                dat.twType = SearchApiDictionary.SearchApiType.PDFType;
                                dat.thumbImg = SearchApiDictionary.SearchApiIcoPath.PDFIcoPath;
                            }
                            result.list.Add(dat);
                        }
                    }
                    Log.Write(Log.LogType.Info, "bing查询列表!", "count=" + result.list.Count, "reqStr:" + _reqStr);
                    _callback(true, result, null);
                }
            }
            else
            {
                if (_callback != null)
                {
                    Log.Write(Log.LogType.Info, "bing查询列表失败!", "reqStr:" + _reqStr, "");
                    _callback(false, null, arg3);
                }
            }
        }

        public void GetOneModel(SearchApiReq req, Action<bool, SearchApiResp, Exception> callback)
        {
            // Bing lookups here are list-only, so any call for a single item fails at once with
            // NotSupportedException.
            throw new NotSupportedException();
        }
        #endregion
    }
}
