/*
 * Keeps a paged, sortable ranking of class works and shows it through bound properties. Setting
 * LikeCountOrder or EvaluateCountOrder maps the direction to a SortOrder code. Setting SortOrder
 * reloads from page 1. GetRankListData builds a request from the catalog ID, page settings, sort
 * code and selected work types. It then calls the JSON data service asynchronously, and one of two
 * callbacks either replaces WorksList or appends to it. A registered refresh message also triggers
 * a reload. Init must set the catalog ID before the first query, or requests carry an empty
 * catalogId. OpenWorksEvaluatePage checks that a work still exists before opening its detail
 * dialog.
 */
using System.Collections.ObjectModel;
using AddinService.Interface.BusinessFramework;
using AddinService.Model.Pagination;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.WorksLibrary.Evaluate;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using RalmeNix.WorksLibrary.Language;
using System;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.ResourceCenter;
using RalmeNix.Core;
using AddinService.Message;
using RalmeNix.WorksLibrary.Helper;
using MelroRex.LaunchUtils;
using AddinService.Model.WorksLibrary;
using AddinService.Model.Resource;
using static AddinService.Interface.CoreService;
using RalmeNix.WorksLibrary.View;

namespace RalmeNix.WorksLibrary.ViewModel
{
    /// <summary>
    /// Holds the class ID for the life of the instance and passes it on to the work detail view.
    /// Sort and type filters are mutable and feed every later query.
    /// </summary>
    public class ClassWorkRankViewModel : ViewModelBase
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        private readonly string classId;

        /// <summary>
        /// 目录ID
        /// </summary>
        private string _catalogId = string.Empty;

        /// <summary>
        /// 作品类型
        /// </summary>
        private ObservableCollection<resourceNum> _workTypes;

        /// <summary>
        /// 作品列表
        /// </summary>
        private ObservableCollection<RankingItemInfo> _worksList;

        /// <summary>
        /// 排序规则
        /// </summary>
        private readonly string _fileSortOrder = string.Empty;

        /// <summary>
        /// 点赞顺序
        /// </summary>
        private string _likeCountOrder = "DESC";

        /// <summary>
        /// 评价次数顺序
        /// </summary>
        private string _evaluateCountOrder;

        /// <summary>
        /// 排序类型
        /// </summary>
        private string _sortOrder = "1";

        /// <summary>
        /// 选中作品类型
        /// </summary>
        private ObservableCollection<string> _selectWorkTypes;

        /// <summary>
        /// 分页配置信息
        /// </summary>
        private PaginationInfo _resourcePaperInfo;

        #region
        /// <summary>
        /// 作品类型
        /// </summary>
        public ObservableCollection<resourceNum> WorkTypes
        {
            get { return _workTypes; }
            set
            {
                _workTypes = value;
                RaisePropertyChanged("WorkTypes");
            }
        }

        /// <summary>
        /// 作品列表
        /// </summary>
        public ObservableCollection<RankingItemInfo> WorksList
        {
            // Created on first read, so callbacks can clear or add to it even if no list was ever
            // assigned.
            get { return _worksList ?? (_worksList = new ObservableCollection<RankingItemInfo>()); }
            set
            {
                _worksList = value;
                RaisePropertyChanged("WorksList");
            }
        }

        /// <summary>
        /// 评价次数排序
        /// </summary>
        public string EvaluateCountOrder
        {
            get { return _evaluateCountOrder; }
            set
            {
                _evaluateCountOrder = value;
                RaisePropertyChanged("EvaluateCountOrder");
                // Only "DESC" and "ASC" change the sort code: DESC gives "3" and ASC gives "4".
                // Any other value updates the property without requerying.
                if (_evaluateCountOrder == "DESC")
                {
                    SortOrder = "3";
                }
                else if (_evaluateCountOrder == "ASC")
                {
                    SortOrder = "4";
                }
            }
        }

        /// <summary>
        /// 点赞数排序
        /// </summary>
        public string LikeCountOrder
        {
            get { return _likeCountOrder; }
            set
            {
                _likeCountOrder = value;
                RaisePropertyChanged("LikeCountOrder");
                // Like-count directions map to codes "1" (DESC) and "2" (ASC). The field defaults
                // to "DESC", matching the initial SortOrder "1".
                if (_likeCountOrder == "DESC")
                {
                    SortOrder = "1";
                }
                else if (_likeCountOrder == "ASC")
                {
                    SortOrder = "2";
                }
            }
        }

        /// <summary>
        /// 排序类型
        /// </summary>
        public string SortOrder
        {
            get { return _sortOrder; }
            set
            {
                // Assigning SortOrder always reloads the list from page 1, even when the value is
                // unchanged. Each setter above that maps a direction therefore issues one query.
                _sortOrder = value;
                OrderStatusChanged();
            }
        }

        /// <summary>
        /// 选中作品类型
        /// </summary>
        public ObservableCollection<string> SelectWorkTypes
        {
            get { return _selectWorkTypes; }
            set
            {
                _selectWorkTypes = value;
                RaisePropertyChanged("SelectWorkTypes");
            }
        }

        /// <summary>
        /// 分页配置信息
        /// </summary>
        public PaginationInfo ResourcePaperInfo
        {
            // Created on first read, so request building and callbacks can read or set page fields
            // without a null check.
            get { return _resourcePaperInfo ?? (_resourcePaperInfo = new PaginationInfo()); }
            set
            {
                _resourcePaperInfo = value;
                RaisePropertyChanged("ResourcePaperInfo");
            }
        }
        #endregion
        /// <summary>
        /// Loads the work-type choices and starts with only "all" selected, which means every type
        /// is queried.
        /// </summary>
        public ClassWorkRankViewModel(string classId)
        {
            this.classId = classId;
            WorkTypes = CommonHelper.GetWorkTypes();
            _selectWorkTypes = new ObservableCollection<string> {"all"};

            // Unregisters this instance from the refresh message before registering it again. This
            // drops any earlier registration for the same recipient. The handler reloads as a
            // refresh (isAdd false) with paging reset to page 1.
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().UnRegister(WorksLibraryMsg.MSG_RefleshMsg, this);
            messangerService.GetMessanger().Register(WorksLibraryMsg.MSG_RefleshMsg, () => GetRankListData(false, true), this);
        }

        /// <summary>
        /// Only stores the catalog ID and does not query. A later sort change or GetRankListData
        /// call uses it.
        /// </summary>
        public void Init(string catalogId)
        {
            _catalogId = catalogId;
        }

        /// <summary>
        /// 状态改变，重新查询内容
        /// </summary>
        private void OrderStatusChanged()
        {
            GetRankListData(isClear: true);
        }

        /// <summary>
        /// 构建数据服务请求
        /// </summary>
        /// <returns></returns>
        private getClassPictEvaluteRankListReq GetEvaluteRanDataReq()
        {
            // Builds a comma-separated type list. If "all" appears anywhere, the whole value
            // becomes "1,2,3,4,5,6", replacing anything already appended. For example, {"1","3"}
            // becomes "1,3," and is trimmed to "1,3". A null or empty selection leaves the string
            // empty.
            string resourceType = string.Empty;
            if (SelectWorkTypes != null)
            {
                foreach (string t in SelectWorkTypes)
                {
                    // The match ignores case, so "ALL" counts the same as "all".
                    if (t.ToLower().Equals("all"))
                    {
                        resourceType = "1,2,3,4,5,6";
                        break;
                    }
                    resourceType += $"{t},";
                }
            }

            // PageSize goes through StringUtils.ToInt, and the sort code is sent as the string set
            // by SortOrder.
            getClassPictEvaluteRankListReq classPictEvaluteRankListReq = new getClassPictEvaluteRankListReq
            {
                pageNum = ResourcePaperInfo.PageIndex,
                numPerPage = StringUtils.ToInt(ResourcePaperInfo.PageSize),
                catalogId = _catalogId,
                sortOrder = SortOrder,
                resourceType = resourceType.TrimEnd(',')
            };

            return classPictEvaluteRankListReq;
        }

        /// <summary>
        /// 打开作品评价页面
        /// </summary>
        /// <param name="rankingItemInfo">作品评价基础信息</param>
        public void OpenWorksEvaluatePage(object rankingItemInfo)
        {
            // Does nothing if the argument is not a RankingItemInfo, for example null.
            RankingItemInfo rank = rankingItemInfo as RankingItemInfo;
            if (rank != null)
            {
                getClassPictureInfoReq req = new getClassPictureInfoReq { picId = rank.picId };
                getClassPictureInfoResp resp;
                IService<getClassPictureInfoReq, getClassPictureInfoResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getClassPictureInfoReq, getClassPictureInfoResp>();
                // Synchronous lookup of the picture. On failure, result code 101036 shows the
                // deleted-work message, and any other failure shows the server's own message.
                if (!service.GetJsonData(req, out resp, true))
                {
                    if (resp.serverResult.resultCode == 101036)
                    {
                        MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.WorksLibrary_OpenDeleteWork);
                        return;
                    }
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage);
                    return;
                }
                // A missing pictureInfo or a status of "0" is also treated as a deleted work, and
                // no dialog opens.
                if (resp.pictureInfo == null || resp.pictureInfo.status == "0")
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.WorksLibrary_OpenDeleteWork);
                    return;
                }

                // The detail view receives its parameters through ResourceInfo.AddInfo.Reserve.
                // ViewTypeDetail is fixed to "detail", and the sort order passed is the readonly
                // _fileSortOrder, which is empty.
                WorkDetailParam workDetailParam = new WorkDetailParam
                {
                    CatalogId = _catalogId,
                    PicId = rank.picId,
                    FileSortOrder = _fileSortOrder,
                    ViewTypeDetail = "detail",
                    ClassId = classId
                };

                ResourceInfo resourceInfo = new ResourceInfo
                {
                    AddInfo = new ResourceAddInfo { Reserve = workDetailParam }
                };

                WorkEvaluateDetail view = new WorkEvaluateDetail(resourceInfo);
                // Opens the detail view as a dialog owned by the window from OwnWindowService.
                PlayerFactory.GetResourceLoader(view, ResourceEnvironment.WorkDetail, null, null, false, ResourceCenterJoint.Query)
                    .ShowAsDialog(OwnWindowService.GetOwnWindow(), ResourceJoint.User, ResourceLevel.Excellent, false);
            }

        }

        #region 调服务

        /// <summary>
        /// 获取列表数据（评价排行）
        /// </summary>
        /// <param name="isAdd">是否是加载更多，还是刷新列表</param>
        /// <param name="isClear">是否清空现有列表，重置分页起始位子</param>
        public void GetRankListData(bool isAdd = false, bool isClear = false)
        {
            // Resetting PageIndex happens before the request is built, so the reset page number is
            // the one sent.
            if (isClear) ResourcePaperInfo.PageIndex = 1;
            getClassPictEvaluteRankListReq req = GetEvaluteRanDataReq();
            IService<getClassPictEvaluteRankListReq, getClassPictEvaluteRankListResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getClassPictEvaluteRankListReq, getClassPictEvaluteRankListResp>();
            // isAdd picks the callback: appending for load-more, replacing for refresh. The
            // request is the same either way. Callers that load more are expected to have advanced
            // PageIndex first.
            if (isAdd)
                service.GetJsonData(req, GetMoreEvaluteRankListCallBack, true);
            else
                service.GetJsonData(req, GetEvaluteRankListCallBack, true);
        }

        /// <summary>
        /// 获取列表数据回调（评价排行）
        /// </summary>
        /// <param name="succeed"></param>
        /// <param name="arg2"></param>
        /// <param name="arg3"></param>
        private void GetEvaluteRankListCallBack(bool succeed, getClassPictEvaluteRankListResp arg2, Exception arg3)
        {
            if (succeed)
            {
                // Clearing, refilling and updating TotalNum run together in one queued delegate.
                // The list is never left half replaced between the steps.
                DispatcherBeginInvoke(() =>
                {
                    WorksList.Clear();
                    arg2.pictRankList.ForEach(e => WorksList.Add(e));
                    ResourcePaperInfo.TotalNum = arg2.totalRecord;
                    RaisePropertyChanged("WorksList");
                });
            }
            else
            {
                // On failure, a message box appears only when the response and a non-empty server
                // message exist. The exception argument is not used.
                if (arg2 != null && !string.IsNullOrEmpty(arg2.serverResult.resultMessage))
                {
                    MsgBoxService.ShowMsg(arg2.serverResult.resultMessage);
                }
            }
        }

        /// <summary>
        /// 查询更多回调
        /// </summary>
        /// <param name="succeed"></param>
        /// <param name="arg2"></param>
        /// <param name="arg3"></param>
        private void GetMoreEvaluteRankListCallBack(bool succeed, getClassPictEvaluteRankListResp arg2, Exception arg3)
        {
            if (succeed)
            {
                DispatcherBeginInvoke(() =>
                {
                    // Appends the new page without clearing. TotalNum is overwritten with the
                    // server's latest total.
                    arg2.pictRankList.ForEach(e => WorksList.Add(e));
                    ResourcePaperInfo.TotalNum = arg2.totalRecord;
                    RaisePropertyChanged("WorksList");
                });
            }
            else
            {
                if (arg2 != null && !string.IsNullOrEmpty(arg2.serverResult.resultMessage))
                {
                    MsgBoxService.ShowMsg(arg2.serverResult.resultMessage);
                }
            }
        }

        #endregion
    }
}
