/*
 * A view model that loads the current user's prepared courseware records from a JSON query
 * service, page by page. The records are filtered by grade, term, subject and section lists, a
 * fuzzy title and a search type. InitDataCommand and SearchCommand build a request through
 * GetSearchCondition and send it asynchronously. GetPrepareLogListCallback then replaces the list
 * for page 1 or appends later pages, pinning the context's current courseware first.
 * ResourcePaperInfo's page index is shared state: it shapes the request and decides replace versus
 * append in the callback. DownLoadCourse asks for a cloud download, and SearchIsDownComplete opens
 * the record once the service reports it downloaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using AddinService.Model.Pagination;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.Courseware.Language;
using RalmeNix.Courseware.Service;
using RalmeNix.Core;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources.Enums;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.downloadCloud;
using RalmeNix.JsonModel.Enum;
using RalmeNix.Core.Interface.Message;

namespace RalmeNix.Courseware.ViewModel
{
    public class CourseOpenViewModel : ModelBase
    {
        private PaginationInfo _resourcePaperInfo;
        private ObservableCollection<PrepareLogInfo> queryPrepareLogList;
        /// <summary>
        /// Sent with every list query, so results come back sorted by createdate, newest first.
        /// </summary>
        public List<OrderMethod> orderMethodList = new List<OrderMethod>() { new OrderMethod() { Method = "DESC", field = "createdate" }
        };
        /// <summary>
        /// Rebuilt on each GetSearchCondition call from ResourcePaperInfo, so it holds the page of
        /// the last request built.
        /// </summary>
        public Pagination pagination; //分页查询
        private List<string> _sectionList = new List<string>();
        private List<string> _gradeList = new List<string>();
        private List<string> _termList = new List<string>();
        private List<string> _subjectList = new List<string>();
        private string _title = null;
        /// <summary>
        /// The default "1" maps to the MY search type in GetSearchType.
        /// </summary>
        private string searchType = "1";

        public Action CloseAction;

        public PaginationInfo ResourcePaperInfo
        {
            // Created on first read, so callers and the callback never see null here.
            get { return _resourcePaperInfo ?? (_resourcePaperInfo = new PaginationInfo()); }
            set
            {
                _resourcePaperInfo = value;
                RaisePropertyChanged("ResourcePaperInfo");
            }
        }

        /// <summary>
        /// 展示的课件列表
        /// </summary>
        public ObservableCollection<PrepareLogInfo> QueryPrepareLogList
        {
            // When the field is null, a fresh empty collection is returned but not stored, so
            // edits made to it before the first assignment are not kept.
            get { return queryPrepareLogList ?? (new ObservableCollection<PrepareLogInfo>()); }
            set { queryPrepareLogList = value; RaisePropertyChanged("QueryPrepareLogList"); }
        }

        /// <summary>
        /// 教学环节集合
        /// </summary>
        public List<string> SectionsList
        {
            get
            {
                return _sectionList;
            }
            set
            {
                _sectionList = value;
                RaisePropertyChanged("SectionsList");
            }
        }

        /// <summary>
        /// 年级教材集合
        /// </summary>
        public List<string> GradeList
        {
            get { return _gradeList; }
            set
            {
                _gradeList = value;
                RaisePropertyChanged("GradeList");
            }
        }

        /// <summary>
        /// 学期教材集合
        /// </summary>
        public List<string> TermList
        {
            get { return _termList; }
            set
            {
                _termList = value;
                RaisePropertyChanged("TermList");
            }
        }

        /// <summary>
        /// 学科集合
        /// </summary>
        public List<string> SubjectList
        {
            get { return _subjectList; }
            set
            {
                _subjectList = value;
                RaisePropertyChanged("SubjectList");
            }
        }

        /// <summary>
        /// 课件标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value; RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// 课件类型
        /// </summary>
        public string SearchType
        {
            get { return searchType; }
            set { searchType = value; RaisePropertyChanged("SearchType"); }
        }

        public ICommand InitDataCommand { get; set; }
        public ICommand OpenCourseCommand { get; set; }
        public ICommand SearchCommand { get; set; }

        /// <summary>
        /// Wires the three view commands to their handlers; only OpenCourseCommand and
        /// SearchCommand take a parameter.
        /// </summary>
        public CourseOpenViewModel()
        {
            InitDataCommand = new RelayCommand(InitDataCommandExcute);
            OpenCourseCommand = new RelayCommand<PrepareLogInfo>(OpenCourseCommandExcute);
            SearchCommand = new RelayCommand<object>(SearchCommandExcute);
        }

        /// <summary>
        /// 获取查询条件
        /// </summary>
        /// <returns></returns>
        private QueryPrepareLogListReq GetSearchCondition()
        {
            QueryPrepareLogListReq result = new QueryPrepareLogListReq();

            List<SearchCondition> searchList = new List<SearchCondition>();

            // Each filter list becomes an In condition only when it has items; a null or empty
            // list adds no condition, so that field is not restricted.
            if (GradeList != null && GradeList.Count > 0)
            {
                searchList.Add(new SearchCondition() { key = "gradeId", @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.In), value = StringUtils.ListConvertString(GradeList) });
            }

            if (TermList != null && TermList.Count > 0)
            {
                searchList.Add(new SearchCondition() { key = "termId", @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.In), value = StringUtils.ListConvertString(TermList) });
            }

            if (SubjectList != null && SubjectList.Count > 0)
            {
                searchList.Add(new SearchCondition() { key = "subjectId", value = StringUtils.ListConvertString(SubjectList), @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.In) });
            }
            if (SectionsList != null && SectionsList.Count > 0)
            {
                searchList.Add(new SearchCondition() { key = "sectionId", @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.In), value = StringUtils.ListConvertString(SectionsList) });
            }

            // The title is sent as a fuzzy match and only when non-empty.
            if (!string.IsNullOrEmpty(Title))
            {
                searchList.Add(new SearchCondition() { key = "title", value = Title, @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.FuzzyMatch) });
            }

            // The page number is sent as an invariant-culture string, for example PageIndex 2
            // gives "2", while the page size is passed unchanged.
            pagination = new Pagination() { pageNo = ResourcePaperInfo.PageIndex.ToString(CultureInfo.InvariantCulture), numPerPage = ResourcePaperInfo.PageSize };

            result.searchConditionList = searchList;
            result.orderMethodList = orderMethodList;
            result.pagination = pagination;
            result.searchType = GetSearchType(SearchType);
            return result;
        }

        /// <summary>
        /// Maps the view's type code to the service enum: "0" and "1" give MY, "2" gives
        /// PersonalShare, "3" and "9" give ALL, and any other value, null included, keeps the MY
        /// default.
        /// </summary>
        private string GetSearchType(string shareType)
        {
            string result = EnumUtils.EnumToString(searchTypeEnum.MY);
            switch (shareType)
            {
                case "0"://我的备课本
                    result = EnumUtils.EnumToString(searchTypeEnum.MY);
                    break;
                case "1":  //我的备课本
                    result = EnumUtils.EnumToString(searchTypeEnum.MY);
                    break;
                case "2"://个人分享
                    result = EnumUtils.EnumToString(searchTypeEnum.PersonalShare);
                    break;
                case "3"://系统分享
                    result = EnumUtils.EnumToString(searchTypeEnum.ALL);
                    break;
                case "9": //系统备课本
                    result = EnumUtils.EnumToString(searchTypeEnum.ALL);
                    break;
            }
            return result;

        }
        /// <summary>
        /// 搜索指令方法
        /// </summary>
        /// <param name="obj"></param>
        private void SearchCommandExcute(object obj)
        {
            // Resetting to page 1 makes the callback replace the list instead of appending to it.
            ResourcePaperInfo.PageIndex = 1;
            SearchExcute();
        }

        /// <summary>
        /// 搜索触发
        /// </summary>
        public void SearchExcute()
        {
            //搜索条件
            var searchCondition = GetSearchCondition();
            QueryPrepareLogListData(searchCondition);

        }

        /// <summary>
        /// 打开课件方法
        /// </summary>
        /// <param name="prepareLogInfo">课件</param>
        private void OpenCourseCommandExcute(PrepareLogInfo prepareLogInfo)
        {
            // IsActive is set on the pinned current courseware in the callback, so choosing it
            // shows the editing message; a null argument falls through to the else branch.
            if (prepareLogInfo != null && prepareLogInfo.IsActive)
            {
                //课件正在编辑
                MsgBoxService.ShowPopupMsg(Language.LanguageFactory.LanguageKeys.CourseWare_CourseWareIsEditing, true);
            }
            else
            {
                ResourceInfo resinfo = new ResourceInfo();
                resinfo.AddInfo = new ResourceAddInfo() { Reserve = prepareLogInfo };

                // The view is closed only when a handler has been assigned.
                if (CloseAction != null)
                {
                    CloseAction();
                }

            }
        }

        /// <summary>
        /// 下载课件
        /// </summary>
        /// <param name="prepareLogInfo"></param>
        public void DownLoadCourse(PrepareLogInfo prepareLogInfo)
        {
            // Read from app configuration; an empty value is sent as null rather than as an empty
            // branch code.
            string branchCode = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.CloudResPoolCodeKey, false);
            var req = new DownloadCloudResReq()
            {
                fileUrl = prepareLogInfo.exoportPath,
                resourcesId = prepareLogInfo.preparelogId,
                contentNo = prepareLogInfo.preparelogId,
                resourcesType = EnumUtils.EnumToString(CloudResourceTypeEmum.PPTPricate),
                branchCode = string.IsNullOrEmpty(branchCode) ? null : branchCode
            };
            DownloadCloudResRsp rsp;
            var Service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DownloadCloudResReq, DownloadCloudResRsp>();
            // Uses the out-parameter overload, unlike the callback overloads used for the list
            // queries.
            Service.GetJsonData(req, out rsp, true);
        }

        /// <summary>
        /// 轮询课件是否下载完成
        /// </summary>
        public void SearchIsDownComplete(string prepareId)
        {
            QueryPrepareLogListReq searchCondition = new QueryPrepareLogListReq();
            // Asks for one record by exact preparelogId with search type "4", bypassing
            // GetSearchType and sending no pagination or ordering.
            searchCondition.searchType = "4";
            searchCondition.searchConditionList = new List<SearchCondition>()
            {
                new SearchCondition(){ key="preparelogId", @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal), value = prepareId}
            };

            var Service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryPrepareLogListReq, QueryPrepareLogListResp>();
            Service.GetJsonData(searchCondition, AsyncCallbackComplete, true);
        }

        /// <summary>
        /// On failure this only writes to the log and shows no message, unlike the list callback.
        /// </summary>
        private void AsyncCallbackComplete(bool isSuccess, QueryPrepareLogListResp resp, Exception ex)
        {
            if (!isSuccess)
            {
                if (resp != null && resp.serverResult.resultCode != 0)
                    Log.Write(Log.LogType.Error, "获取课件列表失败!", "QueryPrepareLogListResp err", resp.serverResult.resultMessage);
                if (ex != null)
                    Log.Write(Log.LogType.Error, "异常了!", "QueryPrepareLogListResp err", ex.ToString());
            }
            else
            {
                // Only the first returned record is checked.
                if (resp != null && resp.prepareLogList != null && resp.prepareLogList.Count > 0)
                {
                    PrepareLogInfo prepareLogInfo = resp.prepareLogList[0];
                    // When isDownLoad is not "1" nothing happens here, so another
                    // SearchIsDownComplete call is needed to check again.
                    if (prepareLogInfo.isDownLoad == "1")
                    {
                        IMessangerService service = CoreFactory.GetInstance().GetMessangerService();
                        service.GetMessanger().NotifyColleagues("HideDownLoading");
                        // The download indicator is hidden before opening. Opening goes through
                        // OpenCourseCommandExcute, so the IsActive editing check still applies.
                        OpenCourseCommandExcute(prepareLogInfo);
                    }
                }
            }
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitDataCommandExcute()
        {
            // Unlike SearchCommand, this keeps the current PageIndex instead of resetting it to 1.
            SearchExcute();
        }

        /// <summary>
        /// 加载课件列表数据
        /// </summary>
        /// <param name="req"></param>
        private void QueryPrepareLogListData(QueryPrepareLogListReq req)
        {
            var Service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryPrepareLogListReq, QueryPrepareLogListResp>();
            // The reply is handled in GetPrepareLogListCallback.
            Service.GetJsonData(req, GetPrepareLogListCallback, true);
        }

        /// <summary>
        /// 获取课件列表的回调
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="resp"></param>
        /// <param name="arg3"></param>
        private void GetPrepareLogListCallback(bool isSuccess, QueryPrepareLogListResp resp, Exception arg3)
        {
            // On failure, a server error code shows its message and is logged, and an exception is
            // logged. The list is then cleared and TotalNum zeroed on the dispatcher thread before
            // returning.
            if (!isSuccess)
            {
                if (resp != null && resp.serverResult.resultCode != 0)
                {
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Close);
                    Log.Write(Log.LogType.Error, "获取课件列表失败!", "QueryPrepareLogListResp err", resp.serverResult.resultMessage);
                }
                if (arg3 != null)
                    Log.Write(Log.LogType.Error, "异常了!", "QueryPrepareLogListResp err", arg3.ToString());
                if (QueryPrepareLogList != null)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        QueryPrepareLogList.Clear();
                        ResourcePaperInfo.TotalNum = 0;
                    });
                }
                return;
            }
            // The courseware open in the add-in context, pinned on top of the first page when
            // present.
            var currentCourseware = ContextService.AddInDataCtx.CurrentCourseware;
            // Page 1 replaces the whole list; any later page is appended to what is already shown.
            if (ResourcePaperInfo.PageIndex == 1)//如果是第一页需要更改
            {
                if (resp != null && resp.prepareLogList != null && resp.prepareLogList.Count > 0)
                {
                    ObservableCollection<PrepareLogInfo> temp;
                    if (currentCourseware != null)
                    {
                        // Drops the current courseware from the results so it appears only once,
                        // then inserts it at the top marked active. For example, results [A, C, B]
                        // with current C give [C (active), A, B]. TotalNum still takes the
                        // server's count.
                        resp.prepareLogList.RemoveAll(o => o.preparelogId == currentCourseware.preparelogId);
                        temp = CollectionUtils.ToObservableCollection(resp.prepareLogList);
                        currentCourseware.IsActive = true;
                        temp.Insert(0, currentCourseware);
                    }
                    else
                    {
                        temp = CollectionUtils.ToObservableCollection(resp.prepareLogList);
                    }
                    // Assigning through the setter raises the property change, so the view rebinds
                    // to the new collection.
                    QueryPrepareLogList = temp;
                    ResourcePaperInfo.TotalNum = resp.totalNum;
                }
                else
                {
                    // An empty first page clears the list. If a current courseware with an id
                    // exists, it becomes the only entry and TotalNum is set to 1.
                    DispatcherUtils.Invoke(() =>
                    {
                        QueryPrepareLogList.Clear();
                        ResourcePaperInfo.TotalNum = 0;
                        if (currentCourseware != null && currentCourseware.preparelogId != null)
                        {
                            QueryPrepareLogList = new ObservableCollection<PrepareLogInfo> { currentCourseware };
                            ResourcePaperInfo.TotalNum = 1;
                        }
                    });
                }
            }
            else
            {
                // Later pages drop any copy of the current courseware, since it is already pinned
                // on page 1. An empty later page leaves the list and TotalNum unchanged.
                DispatcherUtils.Invoke(() =>
                {
                    if (resp != null && resp.prepareLogList != null && resp.prepareLogList.Count > 0)
                    {
                        if (currentCourseware != null && currentCourseware.preparelogId != null)
                            resp.prepareLogList.RemoveAll(o => o.preparelogId == currentCourseware.preparelogId);
                        CollectionUtils.AddRange(QueryPrepareLogList, resp.prepareLogList);
                        ResourcePaperInfo.TotalNum = resp.totalNum;
                    }
                });
            }
        }
    }
}
