/*
 * Queries a Baidu music service over HTTP and turns its replies into the shared search response
 * types. GetListModel sends the search word and maps an XML result list into SearchApiListResp.
 * GetOneModel sends song ids and takes link details from the first song of a JSON reply. Both
 * build a request through HttpManager with the context's proxy, queue it, and then attach an
 * OnDataComplete handler. That handler reports success, the result and the transport exception to
 * the caller's callback.
 */
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.HttpCommom;
using RalmeNix.JsonModel.WebSearch;
using RalmeNix.JsonModel.WebSearch.Baidu;
using static RalmeNix.JsonModel.WebSearch.Baidu.SearchApiBaiduModel;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace RalmeNix.BusinessFramework.Services
{
    /// <summary>
    /// 百度搜方案
    /// </summary>
    internal class BaiduSearchService : ISearchApi
    {
        #region 成员属性
        /// <summary>
        /// 搜索品格式
        /// </summary>
        private string MusicListUrl { get; set; }
        /// <summary>
        /// mp3路径
        /// </summary>
        private string MusicInfoUrl { get; set; }
        #endregion

        #region 构造函数
        /// <summary>
        /// Both addresses end in an open query parameter, so callers only append the encoded word
        /// or the song ids.
        /// </summary>
        public BaiduSearchService()
        {
            MusicListUrl = @"http://mp3.baidu.com/dev/api/?tn=getinfo&ct=0&ie=utf-8&format=xml&word=";
            MusicInfoUrl = @"http://ting.baidu.com/data/music/links?songIds=";
        }
        #endregion

        /// <summary>
        /// Builds a percent-escaped string from the GB2312 bytes of strSearch, writing each byte as
        /// '%' followed by its lowercase hex digits; for example, bytes 0xC4 and 0xE3 give
        /// "%c4%e3".
        /// </summary>
        public static string GB2Unicode(string strSearch)
        {
            string result = "";
            byte[] bts = Encoding.GetEncoding("GB2312").GetBytes(strSearch);
            for (int i = 0; i < bts.Length; i++)
            {
                string str = "%" + bts[i].ToString("x");
                result += str;
            }
            return result;
        }

        public void GetListModel(SearchApiReq req, Action<bool, SearchApiListResp, Exception> callback)
        {
            // The search word is percent-encoded as UTF-8 bytes, matching ie=utf-8 in the URL.
            string strServerUrl = MusicListUrl + Uri.EscapeDataString(req.key);
            // The proxy comes from the current context's proxy setting, and
            // ServerLinkHelper.CanLinkToService is passed along with it to CreateHttp.
            var proxy = HttpProxyHelper.GetInstance().GetWebProxy(CurrentContext.Value.Proxy);
            var http = HttpManager.GetInstance().CreateHttp(null, proxy, ServerLinkHelper.CanLinkToService, NetType.HttpWeb);
            http.BCheck = false;

            http.SetParam(strServerUrl);
            HttpManager.GetInstance().AddHttp(http);

            http.OnDataComplete = (b, s, arg3) =>
            {
                if (b)
                {
                    // With a null callback a successful reply is neither parsed nor logged.
                    if (callback != null)
                    {
                        // The body is read as XML into Reslist. A null Items leaves the result
                        // list empty instead of failing, and every entry is tagged as a music
                        // result carrying the requested page number.
                        var sr = new StringReader(s);
                        var xmlSer = new XmlSerializer(typeof(Reslist));
                        var reslist = (Reslist)xmlSer.Deserialize(sr);

                        var result = new SearchApiListResp
                        {
                            list = new List<SearchApiResp>()
                        };
                        if (reslist.Items != null)
                        {
                            foreach (ReslistRes reslistRe in reslist.Items)
                            {
                                result.list.Add(new SearchApiResp
                                {
                                    twTitle = reslistRe.song,
                                    twType = SearchApiDictionary.SearchApiType.MusicType,
                                    fId = reslistRe.song_id,
                                    thumbImg = reslistRe.singerPicSmall,
                                    author = reslistRe.singer,
                                    album = reslistRe.album,
                                    pageIndx = req.curPage
                                });
                            }
                        }
                        Log.Write(Log.LogType.Info, "baidu查询列表!", "count=" + result.list.Count, "reqStr:" + strServerUrl);
                        callback(true, result, null);
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        Log.Write(Log.LogType.Info, "baidu查询列表失败!", "reqStr:" + strServerUrl,"");
                        // On failure the transport exception arg3 is passed through with a null
                        // result.
                        callback(false, null, arg3);
                    }
                }
            };
        }

        public void GetOneModel(SearchApiReq req, Action<bool, SearchApiResp, Exception> callback)
        {
            // req.key is appended as given, unlike the list search, which escapes its word.
            string strServerUrl = MusicInfoUrl + req.key;
            var proxy = HttpProxyHelper.GetInstance().GetWebProxy(CurrentContext.Value.Proxy);
            var http = HttpManager.GetInstance().CreateHttp(null, proxy, ServerLinkHelper.CanLinkToService, NetType.HttpWeb);
            http.BCheck = false;

            http.SetParam(strServerUrl);
            HttpManager.GetInstance().AddHttp(http);
            http.OnDataComplete = (b, s, arg3) =>
            {
                if (b)
                {
                    // The JSON is parsed even when no callback is set. Only the first entry of
                    // songList is used; when data or songList is null or empty, the callback still
                    // reports success with an empty SearchApiResp.
                    var search = JsonConvertUtils.JsonToObject<RootObject>(s);
                    if (callback != null)
                    {
                        var result = new SearchApiResp();
                        if (search.data != null && search.data.songList != null && search.data.songList.Count >= 1)
                        {
                            result.fId = search.data.songList[0].queryId;
                            result.ServerPath = search.data.songList[0].songLink;
                            // The size is formatted with the invariant culture, so the string does
                            // not depend on the machine's locale.
                            result.FileSize = search.data.songList[0].size.ToString(CultureInfo.InvariantCulture);
                        }
                        Log.Write(Log.LogType.Info, "baidu查询文件信息!", "reqStr:" + strServerUrl,"");
                        callback(true, result, null);
                    }
                }
                else
                {
                    if (callback != null)
                    {
                        Log.Write(Log.LogType.Info, "baidu查询文件信息失败!", "reqStr:" + strServerUrl, "");
                        callback(false, null, arg3);
                    }
                }
            };
        }
    }
    
}
