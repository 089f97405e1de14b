/*
 * Runs paged resource searches through a search service taken from the business factory and
 * exposes results, paging, loading and error state as bindable properties. It can also download a
 * chosen result to a temp file for preview. A search resets the paging and state, clears the
 * service buffer, and sends either a music request or a typed multi-search request. Both kinds of
 * request reply into ShowSearchResponse, which retries a failed request up to three times, then
 * shows an error; on success it fills the list and the total count. The page commands change
 * CurPgIndx and send the same request again. SearchStart and SearchEnd bracket each request, and
 * LoadingVisiable doubles as the busy flag that blocks overlapping searches.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.WebSearch;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourceCenter.Controls;
using MelroRex.LaunchUtils;
using AddinService.Interface.BusinessCommon;
using System.IO;

namespace RalmeNix.ResourceCenter.ViewModel
{
    /// <summary>
    /// 调用Api查询资源viewModel
    /// </summary>
    public class SearchApiViewModel : ViewModelBase
    {
        #region 类变量
        /// <summary>
        /// One service instance serves the whole view model: InitData reads its SearchType, the
        /// constructor subscribes to its progress event, and every search, buffer and download call
        /// goes through it.
        /// </summary>
        private readonly ISearchApiService _searcher = BusinessFactory.GetInstance().GetSearchApiService();

        /// <summary>
        /// Sent as pageSize with each request; InitData replaces this initial value with 10 or 20.
        /// </summary>
        private int _pageSize = 20;
        //搜索关键字
        private string _strSearchApiTitle = "";
        /// <summary>
        /// Starts as "0", which never equals a CurPgIndx value set by this class, so the first
        /// music request is never skipped.
        /// </summary>
        private string _queryPageIndex = "0";

        private string _curPgIndx;
        /// <summary>
        /// ExecuteSearch resets this to 0 before each new search; ShowSearchResponse sets it from
        /// the reply.
        /// </summary>
        private int totalNum = 1;
        private string _title;
        private CustomComboBoxItem _typeItem;
        private Visibility _loadingVisiable;
        private Visibility _treeVisiable;
        private Visibility _querySearchApiViewVisibility;
        private Visibility _pageVisiblity;
        private string _errStr;
        private Visibility _errorVisiblity;
        private ObservableCollection<SearchApiResp> _searchApiListResult;
        #endregion

        #region 初始化函数
        public SearchApiViewModel()
        {
            ResourceSearchCommand = new RelayCommand(ExecuteSearch);
            OnNextPageCommand = new RelayCommand(OnNextPageCommandExcute);
            OnPrePageCommand = new RelayCommand(OnPrePageCommandExcute);
            ResourceRefCommand = new RelayCommand<object>(OnRefResourceCommand);
            ResourceBrowserCommand = new RelayCommand<object>(OnResourceBrowserCommand);
            _searcher.OnDataProcess += OnDataProcessD;
            InitData();
            // Visibility.Visible is the enum's zero value, so the field starts as Visible; without
            // this line ExecuteSearch would take it as a search in progress and return at once.
            LoadingVisiable = Visibility.Collapsed;
            TreeVisiable = Visibility.Visible;
        }
        #endregion

        #region 成员函数
        private void InitData()
        {
            CurPgIndx = "1";
            // The zhiTree search type asks for 10 items per page, every other type for 20.
            _pageSize = _searcher.SearchType == SearchApiDictionary.SearchApi.zhiTree ? 10 : 20;
            PageVisiblity = Visibility.Collapsed;
            ErrorVisiblity = Visibility.Collapsed;

            var languageService = BusinessLaunchCommonFactory.GetInstance().GetLanguageService();
            string languageStr = languageService.ReadLanguage();
            TypeItemList = new List<CustomComboBoxItem>();
            // Only an exact match with the zh_CN enum name gives Chinese labels; any other stored
            // language, including an empty one, gives English labels.
            if (languageStr == AddinService.Enum.LanguageType.zh_CN.ToString())//cn
            {
                // Both branches add the same four value codes in the same order and differ only in
                // display text, so index 0 is the image type in either language.
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayCn.IMGTypeDisplay, SearchApiDictionary.SearchApiTypeValue.IMGTypeValue));
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayCn.DOCTypeDisplay, SearchApiDictionary.SearchApiTypeValue.DOCTypeValue));
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayCn.PPTTypeDisplay, SearchApiDictionary.SearchApiTypeValue.PPTTypeValue));
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayCn.PDFTypeDisplay, SearchApiDictionary.SearchApiTypeValue.PDFTypeValue));
            }
            else
            {
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayEn.IMGTypeDisplay, SearchApiDictionary.SearchApiTypeValue.IMGTypeValue));
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayEn.DOCTypeDisplay, SearchApiDictionary.SearchApiTypeValue.DOCTypeValue));
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayEn.PPTTypeDisplay, SearchApiDictionary.SearchApiTypeValue.PPTTypeValue));
                TypeItemList.Add(new CustomComboBoxItem(SearchApiDictionary.SearchApiTypeDisplayEn.PDFTypeDisplay, SearchApiDictionary.SearchApiTypeValue.PDFTypeValue));
            }
            // The image type is preselected, so TypeItem is non-null before any command runs; the
            // search code casts TypeItem.Value without a null check.
            TypeItem = TypeItemList[0];
        }
        private void ExecuteSearch()
        {
            ErrStr = "";
            // A null or empty title clears the current results and sends nothing; a title of only
            // spaces passes this check.
            if (string.IsNullOrEmpty(Title))
            {
                if (SearchApiListResult != null)
                {
                    SearchApiListResult.Clear();
                }
                return;
            }
            //正在查询
            if (LoadingVisiable == Visibility.Visible)
            {
                // LoadingVisiable is Visible from here until a response (or the final failure)
                // collapses it, so a second search in that time is ignored.
                return;
            }
            LoadingVisiable = Visibility.Visible;
            TreeVisiable = Visibility.Collapsed;
            // A new search always starts at page 1 with a zero total and hidden paging.
            CurPgIndx = "1";
            TotalNum = 0;
            ErrorVisiblity = Visibility.Collapsed;
            if (SearchApiListResult != null)
            {
                SearchApiListResult.Clear();
            }
            PageVisiblity = Visibility.Collapsed;
            // Resets the failure counter so the new search gets its own three retries.
            SearchCount = 0;

            // Music requests clear the service buffer with the no-argument overload and all other
            // types with true; SetPropAndBuf and the retry path keep the same pairing.
            if (((SearchApiDictionary.SearchApiTypeValue)TypeItem.Value).Equals(SearchApiDictionary.SearchApiTypeValue.MusicTypeValue))
            {
                _searcher.ClearBufData();
                GetMusicListData();
            }
            else
            {
                _searcher.ClearBufData(true);
                GetMultiSearchListData();
            }
        }
        private void GetMultiSearchListData()
        {
            if (SearchStart != null)
            {
                SearchStart(null, null);
            }
            // CurPgIndx is 1-based for display while curPage is 0-based, so page "3" is sent as
            // curPage 2; Convert.ToInt32 throws on non-numeric text.
            var fileReq = new SearchApiReq { key = Title, pageSize = _pageSize, type = TypeItem.Value.ToString(), curPage = Convert.ToInt32(CurPgIndx) - 1 };
            // The trailing true makes a successful reply show the paging controls.
            _searcher.GetMultiSearchList(fileReq, (b, resp, arg3) => ShowSearchResponse(b, resp, arg3, true));
        }

        private void GetMusicListData()
        {
            bool bChange = true;
            // Same title and same page as the last successful music reply means nothing new to
            // fetch; same title on another page sends bChange as false, a new title sends true.
            if (_strSearchApiTitle.Equals(Title))
            {
                if (_queryPageIndex.Equals(CurPgIndx))
                {
                    return;
                }
                bChange = false;
            }
            if (SearchStart != null)
            {
                SearchStart(null, null);
            }
            var fileReq = new SearchApiReq { key = Title, pageSize = _pageSize, curPage = Convert.ToInt32(CurPgIndx) - 1 };
            // Passes false for bShowPageBtn, so music results never turn the paging controls on.
            _searcher.GetXiamiMusicList(fileReq, bChange, (b, resp, arg3) => ShowSearchResponse(b, resp, arg3, false));
        }
        /// <summary>
        /// 处理数据
        /// </summary>
        /// <param name="b">成功/失败</param>
        /// <param name="resp"></param>
        /// <param name="arg3"></param>
        /// <param name="bShowPageBtn">显示分页按钮</param>
        private void ShowSearchResponse(bool isSuccess, SearchApiListResp resp, Exception exception, bool bShowPageBtn = true)
        {
            //查询完了
            if (SearchEnd != null)
            {
                // Raised on every reply, including failures that trigger a retry, so each
                // SearchStart from a retry has a matching SearchEnd.
                SearchEnd(null, null);
            }
            if (!isSuccess)
            {
                SearchCount++;
                // The counter starts at 0, so failures 1 to 3 retry and the fourth shows the
                // error: at most four requests per search or page change.
                if (SearchCount <= 3)
                {
                    //再次查询
                    if (((SearchApiDictionary.SearchApiTypeValue)TypeItem.Value).Equals(SearchApiDictionary.SearchApiTypeValue.MusicTypeValue))
                    {
                        _searcher.ClearBufData();
                        GetMusicListData();
                    }
                    else
                    {
                        _searcher.ClearBufData(true);
                        GetMultiSearchListData();
                    }
                }
                else
                {
                    ErrorVisiblity = Visibility.Visible;
                    PageVisiblity = Visibility.Collapsed;
                    //错误处理
                    if (exception is WebException)
                    {
                        // A WebException whose message contains "400" is shown as "no results";
                        // any other web failure gets the network error text.
                        ErrStr = exception.Message.Contains("400") ? LanguageFactory.LanguageKeys.GlobalLanguage_NoNetWebResult : LanguageFactory.LanguageKeys.GlobalLanguage_NetWebError1;
                        Log.Write(Log.LogType.Error, "网络异常!", "GetMultiSearchListData");
                        LoadingVisiable = Visibility.Collapsed;
                        TreeVisiable = Visibility.Visible;
                        // Returns early so the generic error text below applies only to non-web
                        // exceptions.
                        return;
                    }
                    ErrStr = LanguageFactory.LanguageKeys.GlobalLanguage_NetWebError2;
                    Log.Write(Log.LogType.Error, "查询不到资源!", "GetMultiSearchListData");
                    LoadingVisiable = Visibility.Collapsed;
                    TreeVisiable = Visibility.Visible;
                }
            }
            else
            {
                // Success clears the counter, so later page requests get a fresh retry budget.
                SearchCount = 0;
                if (((SearchApiDictionary.SearchApiTypeValue)TypeItem.Value).Equals(SearchApiDictionary.SearchApiTypeValue.MusicTypeValue))
                {
                    // Recorded only after success, so a failed music query is never treated as
                    // already loaded.
                    _strSearchApiTitle = Title;
                    _queryPageIndex = CurPgIndx;
                }
                // An empty or missing list is reported through the error text rather than shown as
                // an empty page.
                if (resp.list == null || resp.list.Count <= 0)
                {
                    ErrorVisiblity = Visibility.Visible;
                    ErrStr = LanguageFactory.LanguageKeys.GlobalLanguage_NoNetWebResult;
                    LoadingVisiable = Visibility.Collapsed;
                    TreeVisiable = Visibility.Visible;
                }
                else
                {
                    if (!string.IsNullOrEmpty(resp.totalnum))
                    {
                        // int.Parse throws if the server sends non-numeric text here.
                        TotalNum = int.Parse(resp.totalnum);
                    }
                    else if (resp.list != null && resp.list.Count >= 20)
                    {
                        // Without a server total, a list of 20 or more items is assumed to have
                        // more pages and the total is set to 1000.
                        TotalNum = 1000;
                    }
                    else
                    {
                        // Fewer than 20 items and no server total: the list size is the total,
                        // e.g. 7 items give TotalNum 7.
                        TotalNum = resp.list.Count;
                    }
                    if (bShowPageBtn)
                    {
                        PageVisiblity = Visibility.Visible;
                    }
                    var tempList = new ObservableCollection<SearchApiResp>();
                    foreach (var sRes in resp.list)
                    {
                        // Items with no twTitle are dropped, so the shown count can be below the
                        // number of items received.
                        if (!string.IsNullOrEmpty(sRes.twTitle))
                        {
                            tempList.Add(sRes);
                        }
                    }
                    // A new collection replaces the old one, so the setter raises PropertyChanged
                    // and ApiListChangedEvent; a title of only spaces yields an empty list.
                    SearchApiListResult = Title.Trim().Length == 0 ? new ObservableCollection<SearchApiResp>() : tempList;
                    LoadingVisiable = Visibility.Collapsed;
                    TreeVisiable = Visibility.Visible;
                }
            }
        }

        private void OnPrePageCommandExcute()
        {
            // Page "1" has no previous page, and an empty current list blocks paging back.
            if (CurPgIndx.Equals("1"))
            {
                return;
            }
            if (SearchApiListResult == null || SearchApiListResult.Count <= 0)
            {
                return;
            }
            // If parsing fails, p stays 0; otherwise "3" becomes "2".
            int.TryParse(CurPgIndx, out int p);
            CurPgIndx = (--p).ToString(CultureInfo.InvariantCulture);
            ErrorVisiblity = Visibility.Collapsed;
            if (SearchApiListResult != null)
            {
                // The old page is cleared before the request is sent, so the list stays empty
                // until the reply arrives.
                SearchApiListResult.Clear();
            }
            if (((SearchApiDictionary.SearchApiTypeValue)TypeItem.Value).Equals(SearchApiDictionary.SearchApiTypeValue.MusicTypeValue))
            {
                GetMusicListData();
            }
            else
            {
                GetMultiSearchListData();
            }
        }

        private void OnNextPageCommandExcute()
        {
            // The only guard is a non-empty current page; the page number is not checked against
            // TotalNum.
            if (SearchApiListResult == null || SearchApiListResult.Count <= 0)
            {
                return;
            }
            // "2" becomes "3"; unlike the previous-page path, the old items stay in the list until
            // the reply replaces it.
            int.TryParse(CurPgIndx, out int p);
            CurPgIndx = (++p).ToString(CultureInfo.InvariantCulture);
            ErrorVisiblity = Visibility.Collapsed;// rest error page
            if (((SearchApiDictionary.SearchApiTypeValue)TypeItem.Value).Equals(SearchApiDictionary.SearchApiTypeValue.MusicTypeValue))
            {
                GetMusicListData();
            }
            else
            {
                GetMultiSearchListData();
            }
        }
        /// <summary>
        /// Syncs a downloaded item back into both the visible list and the service buffer.
        /// </summary>
        private void SetPropAndBuf(SearchApiResp obj)
        {
            if (!string.IsNullOrEmpty(obj.twLocalPath))
            {
                // FileInfo.Length throws if the file at twLocalPath no longer exists.
                var fInfo = new FileInfo(obj.twLocalPath);
                var fLength = fInfo.Length.ToString(CultureInfo.InvariantCulture);
                if (obj.FileSize == null || !obj.FileSize.Equals(fLength))
                {
                    obj.FileSize = fLength;
                }
            }
            if (SearchApiListResult == null)
            {
                return;
            }
            // Matches on fId and stops after the first match, so only one list entry is updated.
            foreach (var searchApiResp in SearchApiListResult.Where(searchApiResp => searchApiResp.fId == obj.fId))
            {
                searchApiResp.twServerPath = obj.twServerPath;
                searchApiResp.twType = obj.twType;
                searchApiResp.twTitle = obj.twTitle;
                searchApiResp.twLocalPath = obj.twLocalPath;
                searchApiResp.ServerPath = obj.ServerPath;
                searchApiResp.thumbImg = obj.thumbImg;
                searchApiResp.FileSize = obj.FileSize;
                searchApiResp.pageIndx = obj.pageIndx;
                searchApiResp.w = obj.w;
                searchApiResp.h = obj.h;
                break;
            }
            // The buffer flag follows twType here, not the selected TypeItem: music items omit it,
            // others pass true.
            if (obj.twType.Equals(SearchApiDictionary.SearchApiType.MusicType))
            {
                _searcher.SetBufDataProp(obj);
            }
            else
            {
                _searcher.SetBufDataProp(obj, true);
            }
        }

        /// <summary>
        /// Derives a file extension with a leading dot from ServerPath and returns "" when no path
        /// is set.
        /// </summary>
        public static string TryGetFileExtern(SearchApiResp obj)
        {
            var iPath = obj.ServerPath;
            if (string.IsNullOrEmpty(iPath))
            {
                return "";
            }
            int index = iPath.IndexOf("?", StringComparison.Ordinal);
            if (index != -1)
            {
                // Drops any query string, so "dir/a.png?v=2" becomes "dir/a.png".
                iPath = iPath.Substring(0, index);
            }
            // With no dot, LastIndexOf gives -1 and Substring(0) keeps the whole path as the
            // extension.
            int ixR = iPath.LastIndexOf(".", StringComparison.Ordinal);
            var extern1 = iPath.Substring(ixR + 1);
            if (obj.twType.Equals(SearchApiDictionary.SearchApiType.IMGType))
            {
                // The comparison is case-sensitive, so "PNG" is not in the list and the image gets
                // ".jpeg".
                if (extern1 != "jpg"
                    && extern1 != "bmp"
                    && extern1 != "jpeg"
                    && extern1 != "gif"
                    && extern1 != "ico"
                    && extern1 != "jpe"
                    && extern1 != "png")
                {
                    extern1 = "jpeg";
                }
            }
            else if (obj.twType.Equals(SearchApiDictionary.SearchApiType.DOCType))
            {
                if (extern1 != "doc"
                    && extern1 != "docx")
                {
                    // Word types other than doc or docx fall back to doc, and PowerPoint types to
                    // ppt; any type not handled here keeps the raw extension.
                    extern1 = "doc";
                }
            }
            else if (obj.twType.Equals(SearchApiDictionary.SearchApiType.PPTType))
            {
                if (extern1 != "ppt"
                    && extern1 != "pptx")
                {
                    extern1 = "ppt";
                }
            }
            else if (obj.twType.Equals(SearchApiDictionary.SearchApiType.MusicType))
            {
                if (extern1 != "mp3"
                    && extern1 != "wav"
                    && extern1 != "wma"
                    && extern1 != "aac"
                    && extern1 != "rm")
                {
                    extern1 = "ppt";
                }
            }
            extern1 = "." + extern1;
            return extern1;
        }
        /// <summary>
        /// Splits twType at its first '/': "image/png" gives "png" by default and "image" when
        /// bGetMediaFormat is true.
        /// </summary>
        public static string TryGetFileFormat(SearchApiResp obj, bool bGetMediaFormat = false)
        {
            if (string.IsNullOrEmpty(obj.twType))
            {
                return null;
            }
            var format = obj.twType;
            int index = format.IndexOf("/", StringComparison.Ordinal);
            if (!bGetMediaFormat)
            {
                // With no '/', index is -1, so this returns the whole string; the media branch
                // below would call Substring(0, -1) and throw.
                return format.Substring(index + 1);
            }
            return format.Substring(0, index);
        }
        #endregion

        #region 后台管理
        /// <summary>
        /// Gives the caller a local path for the item: it reuses twLocalPath when set, otherwise
        /// downloads the file and reports the result through the callback.
        /// </summary>
        public void DownLoadBrowser(object tagValue, Action<bool, string, Exception> callback)
        {
            if (tagValue == null)
            {
                // A null tag or a tag that is not a SearchApiResp returns without ever invoking
                // the callback.
                return;
            }
            var resObj = tagValue as SearchApiResp;
            if (resObj == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(resObj.twLocalPath))
            {
                // The GUID name avoids clashes in the shared temp folder, and the extension comes
                // from TryGetFileExtern.
                var fileName = System.Guid.NewGuid() + TryGetFileExtern(resObj);
                var fPath = SystemConstValue.CURRENT_PATH + "temp\\" + fileName;
                _searcher.DownWebFile(resObj.ServerPath, fPath,
                    (b, s, arg3) =>
                    {
                        if (!b)
                        {
                            // The stop-connection text (from StopHttp) is not logged as an error,
                            // but the callback still runs with failure.
                            if (s != LanguageFactory.LanguageKeys.GlobalLanguage_StopHttpConnect)
                            {
                                Log.Write(Log.LogType.Error, "网络不允许下载该资源!", "OnResourceBrowserCommand");
                            }
                        }
                        else
                        {
                            // Recording the path makes the next call skip the download and take
                            // the else branch.
                            resObj.twLocalPath = fPath;
                        }
                        callback?.Invoke(b, s, arg3);
                        WriteLog();

                    });
            }
            else
            {
                // Passes the cached path as the string argument, with success true and no
                // exception.
                callback?.Invoke(true, resObj.twLocalPath, null);
            }
        }
        /// <summary>
        /// Preview command: downloads like DownLoadBrowser, but warns the user on failure and syncs
        /// the result through SetPropAndBuf.
        /// </summary>
        private void OnResourceBrowserCommand(object tagValue)
        {
            if (tagValue == null)
            {
                return;
            }
            var resObj = tagValue as SearchApiResp;
            if (resObj == null)
            {
                return;
            }

            if (string.IsNullOrEmpty(resObj.twLocalPath))
            {
                var fileName = System.Guid.NewGuid() + TryGetFileExtern(resObj);
                var fPath = SystemConstValue.CURRENT_PATH + "temp\\" + fileName;
                _searcher.DownWebFile(resObj.ServerPath, fPath,
                   (b, s, arg3) =>
                   {
                       if (!b)
                       {
                           if (s != LanguageFactory.LanguageKeys.GlobalLanguage_StopHttpConnect)
                           {
                               // The warning is shown only for real failures; a stopped download
                               // returns silently.
                               MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_InternetResourceOpenError, LanguageFactory.GetStringByKey("GlobalLanguage_Warning"), UIResources.Enums.ShowModes.YesNo);
                               Log.Write(Log.LogType.Error, "网络不允许下载该资源!", "OnResourceBrowserCommand");
                           }
                           return;
                       }
                       resObj.twLocalPath = fPath;
                       // Pushes the new local path and its file size into the list entry and the
                       // service buffer.
                       SetPropAndBuf(resObj);
                       WriteLog();
                   });
            }
            else
            {
                WriteLog();
            }
        }
        private void WriteLog()
        {
        }
        private void OnRefResourceCommand(object tagValue)
        {
        }
        #endregion

        #region 类属性
        /// <summary>
        /// 当前页码
        /// </summary>
        public string CurPgIndx
        {
            get => _curPgIndx;
            set
            {
                // Page numbers are kept as text for binding; setting the same text raises no
                // notification.
                if (_curPgIndx == value) return;
                _curPgIndx = value;
                RaisePropertyChanged("CurPgIndx");
            }
        }

        /// <summary>
        /// 记录数
        /// </summary>
        public int TotalNum
        {
            get => totalNum;
            set
            {
                // Raises a notification on every set, even when the value is unchanged.
                totalNum = value;
                RaisePropertyChanged("TotalNum");
            }
        }

        /// <summary>
        /// 搜索类
        /// </summary>
        public ISearchApiService Searcher => _searcher;

        /// <summary>
        /// 需要搜索的标题
        /// </summary>
        public string Title
        {
            get => _title;
            set
            {
                if (_title == value) return;
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// 搜索的类型
        /// </summary>
        public CustomComboBoxItem TypeItem
        {
            get => _typeItem;
            set
            {
                if (_typeItem == value)
                    return;
                _typeItem = value;
                RaisePropertyChanged("TypeItem");
            }
        }

        /// <summary>
        /// 类型下拉列表
        /// </summary>
        public List<CustomComboBoxItem> TypeItemList { get; set; }

        /// <summary>
        /// 等待控件是否出现
        /// </summary>
        public Visibility LoadingVisiable
        {
            get => _loadingVisiable;
            set
            {
                // Doubles as the busy flag checked by ExecuteSearch, so it must be collapsed on
                // every end path of a search.
                _loadingVisiable = value;
                RaisePropertyChanged("LoadingVisiable");
            }
        }

        /// <summary>
        /// 数据树显示/隐藏
        /// </summary>
        public Visibility TreeVisiable
        {
            get => _treeVisiable;
            set
            {
                _treeVisiable = value;
                RaisePropertyChanged("TreeVisiable");
            }
        }

        /// <summary>
        /// 搜索控件显示
        /// </summary>
        public Visibility QuerySearchApiViewVisibility
        {
            get => _querySearchApiViewVisibility;
            set
            {
                _querySearchApiViewVisibility = value;
                RaisePropertyChanged("QuerySearchApiViewVisibility");
            }
        }

        /// <summary>
        /// 分页控件显示
        /// </summary>
        public Visibility PageVisiblity
        {
            get => _pageVisiblity;
            set
            {
                if (_pageVisiblity == value) return;
                _pageVisiblity = value;
                RaisePropertyChanged("PageVisiblity");
            }
        }

        /// <summary>
        /// 错误提示文本
        /// </summary>
        public string ErrStr
        {
            get => _errStr;
            set
            {
                if (_errStr == value) return;
                _errStr = value;
                RaisePropertyChanged("ErrStr");
            }
        }

        /// <summary>
        /// 错误提示VISABLE
        /// </summary>
        public Visibility ErrorVisiblity
        {
            get => _errorVisiblity;
            set
            {
                if (_errorVisiblity == value) return;
                _errorVisiblity = value;
                RaisePropertyChanged("ErrorVisiblity");
            }
        }

        /// <summary>
        /// 外部绑定
        /// </summary>
        public event EventHandler ApiListChangedEvent;

        /// <summary>
        /// 搜索的资源列表
        /// </summary>
        public ObservableCollection<SearchApiResp> SearchApiListResult
        {
            get => _searchApiListResult;
            set
            {
                if (_searchApiListResult == value) return;
                _searchApiListResult = value;
                RaisePropertyChanged("SearchApiListResult");
                // Raised only when a different collection instance is assigned, with null sender
                // and arguments; clearing the existing collection does not raise it.
                if (ApiListChangedEvent == null) return;
                //委托多播
                ApiListChangedEvent(null, null);
            }
        }
        public event EventHandler SearchStart;
        public event EventHandler SearchEnd;
        /// <summary>
        /// Failure count for the current request chain, read by ShowSearchResponse to cap retries
        /// at three.
        /// </summary>
        private int SearchCount;

        public int PageSize
        {
            get => _pageSize;
            set
            {
                // Takes effect on the next request; InitData overwrites it when it runs.
                _pageSize = value;
                RaisePropertyChanged("PageSize");
            }
        }
        #endregion

        #region 接口
        /// <summary>
        /// 查询命令
        /// </summary>
        public System.Windows.Input.ICommand ResourceSearchCommand { get; set; }

        /// <summary>
        /// 上一页命令
        /// </summary>
        public System.Windows.Input.ICommand OnPrePageCommand { get; set; }

        /// <summary>
        /// 下一页命令
        /// </summary>
        public System.Windows.Input.ICommand OnNextPageCommand { get; set; }

        /// <summary>
        /// 预览命令
        /// </summary>
        public System.Windows.Input.ICommand ResourceBrowserCommand { get; set; }

        /// <summary>
        /// 刷新图片
        /// </summary>
        public System.Windows.Input.ICommand ResourceRefCommand { get; set; }


        #endregion
        public void StopHttp()
        {
            // Asks the service to stop a running file download; the download callbacks then report
            // the stop-connection text.
            _searcher.StopHttpDnFile();
        }
        private void OnDataProcessD(float percent, long currentSize, long fileSize)
        {
        }
    }
}
