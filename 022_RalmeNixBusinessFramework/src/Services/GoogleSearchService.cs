/*
 * Runs web searches through the Google Custom Search JSON API and maps the results into
 * SearchApiResp lists. GetListModel builds a GET URL from SearchUrl, the API key, the engine id
 * and the request's type, search key and paging. It queues the request on HttpManager through the
 * context's proxy, then delivers the results asynchronously from the OnDataComplete handler.
 * GetOneModel does no lookup and reports failure to any callback it is given.
 */
using AddinService.EventHandler.BusinessFramework;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessFramework.Core;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.HttpCommom;
using RalmeNix.JsonModel.WebSearch;
using RalmeNix.JsonModel.WebSearch.Google.SearchApiGoogleModel;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace RalmeNix.BusinessFramework.Services
{
    internal class GoogleSearchService : ISearchApi
    {
        private string SearchUrl { get; set; }
        //api key
        private string ApiKey { get; set; }
        //cx
        private string Cx { get; set; }

        public GoogleSearchService()
        {
            this.SearchUrl = "https://www.googleapis.com/customsearch/v1?";
            this.ApiKey = "YOUR_GOOGLE_API_KEY";
            this.Cx = "YOUR_SEARCH_ENGINE_ID";
        }


        public void GetListModel(SearchApiReq req, Action<bool, SearchApiListResp, Exception> callback)
        {
            var proxy = HttpProxyHelper.GetInstance().GetWebProxy(CurrentContext.Value.Proxy);
            HttpBase http = HttpManager.GetInstance().CreateHttp(null, proxy, ServerLinkHelper.CanLinkToService, NetType.WebResource, false);

            String reqStr = string.Empty;
            // The request type picks the filter: image search, or a doc, ppt or pdf file type. Any
            // other type leaves reqStr empty before the common parameters are appended.
            if (req.type == SearchApiDictionary.SearchApiTypeValue.IMGTypeValue)
            {
                reqStr = SearchUrl + "searchType=image";
            }
            else if (req.type == SearchApiDictionary.SearchApiTypeValue.DOCTypeValue)
            {
                reqStr = SearchUrl + "fileType=doc";
            }
            else if (req.type == SearchApiDictionary.SearchApiTypeValue.PPTTypeValue)
            {
                reqStr = SearchUrl + "fileType=ppt";
            }
            else if (req.type == SearchApiDictionary.SearchApiTypeValue.PDFTypeValue)
            {
                reqStr = SearchUrl + "fileType=pdf";
            }

            // The search key is URI-escaped, and a null key is sent as empty. start is 1-based
            // while curPage counts from 0: pageSize 10 with curPage 2 gives num=10 and start=21,
            // and curPage 0 gives start=1.
            reqStr += "&key=" + this.ApiKey + "&cx=" + Cx + "&q=" + Uri.EscapeDataString(req.key ?? string.Empty) + "&num="
                + req.pageSize.ToString(CultureInfo.InvariantCulture) + "&start=" + (req.pageSize * req.curPage + 1) + "&alt=json";//API接收一个XML或JSON参数
            // This copy of the URL, with the key masked, is the only form written to the log.
            string logReqStr = reqStr.Replace(this.ApiKey, "***");

            http.BCheck = false;
            http.SetParam(reqStr, "", "");
            HttpManager.GetInstance().AddHttp(http);
            http.OnDataComplete = (B, S, E) =>
                {
                    // B is the success flag, S is the response body parsed as JSON, and E is the
                    // exception passed on when the request fails.
                    if (B)
                    {
                        // Without a callback the response is neither parsed nor logged.
                        if (callback != null)
                        {
                            var _news = JsonConvertUtils.JsonToObject<RootObject>(S);
                            var data = new SearchApiListResp() { list = new List<SearchApiResp>() };
                            if (req.type == SearchApiDictionary.SearchApiTypeValue.IMGTypeValue)
                            {
                                // For image results, thumbnail, byte size, width and height come
                                // from the item's image block. Each becomes an empty string when
                                // that block is null.
                                foreach (var Item in _news.items)
                                {
                                    data.list.Add(new SearchApiResp
                                    {
                                        twTitle = Item.title,
                                        twType = Item.mime,
                                        fId = Item.link,
                                        ServerPath = Item.link,
                                        thumbImg = Item.image != null ? Item.image.thumbnailLink : "",
                                        FileSize = Item.image != null ? Item.image.byteSize.ToString(CultureInfo.InvariantCulture) : "",
                                        w = Item.image != null ? Item.image.width.ToString(CultureInfo.InvariantCulture) : "",
                                        h = Item.image != null ? Item.image.height.ToString(CultureInfo.InvariantCulture) : "",
                                        author = Item.image != null ? Item.image.byteSize.ToString(CultureInfo.InvariantCulture) : "",
                                        album = Item.displayLink,
                                        pageIndx = req.curPage
                                    });
                                }
                            }
                            else
                            {
                                // For document results the snippet goes into author, and the type
                                // and icon are fixed values chosen from the requested type rather
                                // than read from the response.
                                foreach (var Item in _news.items)
                                {
                                    SearchApiResp obj = new SearchApiResp
                                    {
                                        twTitle=Item.title,
                                        fId =Item.link,
                                        ServerPath=Item.link,
                                        author = Item.snippet,
                                        album = Item.displayLink,
                                        pageIndx = req.curPage
                                    };

                                    if (req.type == SearchApiDictionary.SearchApiTypeValue.DOCTypeValue)
                                    {
                                        obj.twType = SearchApiDictionary.SearchApiType.DOCType;
                                        obj.thumbImg = SearchApiDictionary.SearchApiIcoPath.DOCIcoPath;
                                    }
                                    else if (req.type == SearchApiDictionary.SearchApiTypeValue.PPTTypeValue)
                                    {
                                        obj.twType = SearchApiDictionary.SearchApiType.PPTType;
                                        obj.thumbImg = SearchApiDictionary.SearchApiIcoPath.PPTIcoPath;
                                    }
                                    else if (req.type == SearchApiDictionary.SearchApiTypeValue.PDFTypeValue)
                                    {
                                        obj.twType = SearchApiDictionary.SearchApiType.PDFType;
                                        obj.thumbImg = SearchApiDictionary.SearchApiIcoPath.PDFIcoPath;
                                    }

                                    data.list.Add(obj);
                                }
                            }
                            Log.Write(Log.LogType.Info, "google查询列表!", "count=" + data.list.Count, "reqStr:" + logReqStr);
                            // The exception argument is null on success.
                            callback(true, data, null);

                        }
                    }
                    else
                    {
                        if (callback != null)
                        {
                            Log.Write(Log.LogType.Info, "bing查询列表失败!", "reqStr:" + logReqStr, "");
                            // On failure the callback receives false, no data and the request's
                            // exception.
                            callback(false, null, E);
                        }
                    }
                };
        }
        public void GetOneModel(SearchApiReq req, Action<bool, SearchApiResp, Exception> callback)
        {
            if (callback != null)
            {
                // Reports failure with neither data nor an exception; nothing is requested.
                callback(false, null, null);
            }
        }
    }
}
