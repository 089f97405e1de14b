/*
 * A view model for a ranking of class works that loads pages of ranked items from a JSON service,
 * filtered by catalog and work types and ordered by a sort code. Setting LikeCountOrder or
 * EvaluateCountOrder to DESC or ASC sets SortOrder, which resets to page 1 and refetches. The
 * async callbacks either replace or append to WorksList on the dispatcher. OpenWorksEvaluatePage
 * first asks the service, synchronously, whether the work still exists, then opens its detail view
 * in a popup or through the teach center service. The catalog id and file sort order come from the
 * constructor or from SetResourceInfo.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Pagination;
using AddinService.Model.Resource;
using AddinService.Model.WorksLibrary;
using RalmeNix.Core;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.WorksLibrary.Evaluate;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.WorksLibrary.Helper;
using RalmeNix.WorksLibrary.Language;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.WorksLibrary.View;
using MelroRex.LaunchUtils;

using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using System;
using System.Collections.ObjectModel;
using System.Windows;
namespace RalmeNix.WorksLibrary.ViewModel
{
    /// <summary>
    /// 作品排行
    /// </summary>
    [ResourceContract(TypeHot = HotType.Hot8, UsageEnvironment = ResourceEnvironment.Class, ShowType = ResourceShowType.Canvas)]
    [ResourceContract(TypeHot = HotType.ClassWorkAwardRank, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.ShowWindow)]
    public class WorksRankingViewModel : ViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// 上课教师
        /// </summary>
        public bool IsTeacherMode { get; set; }

        /// <summary>
        /// Setting isMyWork only raises change notification; it does not trigger a reload.
        /// </summary>
        private bool _isMyWork;
        /// <summary>
        /// 是否查看自己的作品
        /// </summary>
        public bool isMyWork
        {
            get { return _isMyWork; }
            set
            {
                _isMyWork = value;
                RaisePropertyChanged("isMyWork");
                
            }
        }
        /// <summary>
        /// 作品类型
        /// </summary>
        public ObservableCollection<resourceNum> WorkTypes { get; set; }

        /// <summary>
        /// Holds the chosen work type codes, where "all" stands for every type; replacing the
        /// collection notifies but does not refetch.
        /// </summary>
        private ObservableCollection<string> _selectWorkTypes;
        public ObservableCollection<string> SelectWorkTypes
        {
            get { return _selectWorkTypes; }
            set
            {
                _selectWorkTypes = value;
                RaisePropertyChanged("SelectWorkTypes");
                
            }
        }

        private string _sortOrder;
        /// <summary>
        /// 排序，评分高低
        /// </summary>
        public string SortOrder
        {
            get { return _sortOrder; }
            // Every assignment reloads from page 1, even when the value is unchanged.
            set
            {
                _sortOrder = value;
                OrderStatusChanged();
            }
        }
        /// <summary>
        /// 降序，升序
        /// </summary>
        private const string LikeCountAsc = "2";
        /// <summary>
        /// Sort codes sent as sortOrder: "1" likes descending, "2" likes ascending, "3" evaluations
        /// descending, "4" evaluations ascending.
        /// </summary>
        private const string LikeCountDesc = "1";
        private const string EvaluateAsc = "4";
        private const string EvaluateDesc = "3";
        /// <summary>
        /// The texts that LikeCountOrder and EvaluateCountOrder are compared against to pick a sort
        /// code.
        /// </summary>
        private const string Desc = "DESC";
        private const string Asc = "ASC";
        private string _likeCountOrder;
        /// <summary>
        /// 赞的排序
        /// </summary>
        public string LikeCountOrder
        {
            get { return _likeCountOrder; }
            set { _likeCountOrder = value; 
            RaisePropertyChanged("LikeCountOrder"); 
            // A value other than DESC or ASC is stored and notified but leaves SortOrder and the
            // list untouched. For example, "DESC" sets SortOrder to "1", which fetches page 1
            // again.
            if (_likeCountOrder == Desc)
            {
                SortOrder = LikeCountDesc;
                return;
            }
            if (_likeCountOrder == Asc)
            {
                SortOrder = LikeCountAsc;
            }
            }
        }
        private string _evaluateCountOrder;
        /// <summary>
        /// 评论降序，升序
        /// </summary>
        public string EvaluateCountOrder
        {
            get { return _evaluateCountOrder; }
            set
            {
                _evaluateCountOrder = value;
                RaisePropertyChanged("EvaluateCountOrder");
                // Maps DESC to "3" and ASC to "4". Both order properties write the same SortOrder,
                // so the one set last decides the request, while the other keeps its old text.
                if (_evaluateCountOrder == Desc)
                {
                    SortOrder = EvaluateDesc;
                    return;
                }
                if (_evaluateCountOrder == Asc)
                {
                    SortOrder = EvaluateAsc;
                }
            }
        }

        /// <summary>
        /// Kept so Close can close the hosting resource; Dispose clears it.
        /// </summary>
        ResourceInfo _resourceInfo;
        private PaginationInfo _resourcePaperInfo;
        /// <summary>
        /// 分页信息
        /// </summary>
        public PaginationInfo ResourcePaperInfo
        {
            // Created lazily so the constructors and GetDataReq can set or read PageIndex without
            // a null check.
            get { return _resourcePaperInfo ?? (_resourcePaperInfo = new PaginationInfo()); }
            set { _resourcePaperInfo = value; RaisePropertyChanged("ResourcePaperInfo"); }
        }
        private ObservableCollection<RankingItemInfo> _worksList;
        /// <summary>
        /// 图片作品集
        /// </summary>
        public ObservableCollection<RankingItemInfo> WorksList
        {
            get { return _worksList ?? (_worksList = new ObservableCollection<RankingItemInfo>()); }
            set
            {
                _worksList = value;
                RaisePropertyChanged("WorksList");
            }
        }

        /// <summary>
        /// Stays empty unless a constructor or SetResourceInfo supplies a catalog.
        /// </summary>
        string _catalogId = string.Empty;
        private string _fileSortOrder = string.Empty;

        /// <summary>
        /// 排行
        /// </summary>
        public WorksRankingViewModel()
        {
            // The order is set through the field, not the property, so no fetch runs here and
            // SortOrder stays null until the user changes an order.
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Class;
            _likeCountOrder = Asc;
            _loadingVisibility = Visibility.Collapsed;
            WorkTypes = CommonHelper.GetWorkTypes();
            _selectWorkTypes = new ObservableCollection<string>();
            // Starts with "all", so the first request asks for every work type.
            _selectWorkTypes.Add("all");
        }

        public WorksRankingViewModel(string catalogId)
        {
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.Class;
            _catalogId = catalogId;
            // Only this constructor sets PageIndex to 1; the parameterless one leaves the
            // PaginationInfo default.
            ResourcePaperInfo.PageIndex = 1;
            _likeCountOrder = Asc;
            _loadingVisibility = Visibility.Collapsed;
            WorkTypes = CommonHelper.GetWorkTypes();
            _selectWorkTypes = new ObservableCollection<string>();
            _selectWorkTypes.Add("all");
        }

        /// <summary>
        /// 赋值信息
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(AddinService.Model.Resource.ResourceInfo resourceInfo)
        {
            _resourceInfo = resourceInfo;
            // The catalog data is read only when Reserve holds a ClassWorksLibraryViewModel;
            // otherwise only the resource info is kept and the catalog fields keep their values.
            var model = resourceInfo.AddInfo.Reserve as ClassWorksLibraryViewModel;
            if (model == null)
                return;
            // Title is the catalog name, or the localized library name when that is empty, then "
            // - " and the ranking text.
            resourceInfo.Title = (string.IsNullOrEmpty(model.catalogName) ? LanguageFactory.GetStringByKey("GlobalLanguage_WorksLibrary") : model.catalogName)
                + " - " + LanguageFactory.LanguageKeys.WorksRanking;
            _catalogId = model.CatalogId;
            // The numeric value of the enum is kept as text and later passed to the detail view as
            // FileSortOrder.
            _fileSortOrder = ((int)model.SortOrder).ToString();
        }

        public bool IsNeedDownload()
        {
            return false;
        }

        /// <summary>
        /// 分页请求数据
        /// </summary>
        /// <returns></returns>
        getClassPictEvaluteRankListReq GetDataReq()
        {
            string workTypes = string.Empty;
            // Builds a comma list. For example, ["2","5"] gives "2,5,", which is trimmed to "2,5".
            // An "all" in any case replaces whatever was built with "1,2,3,4,5,6" and ends the
            // loop. An empty selection yields an empty string.
            foreach (var type in SelectWorkTypes)
            {
                if (type.ToLower().Equals("all"))
                {
                    workTypes = "1,2,3,4,5,6";
                    break;
                }
                else
                    workTypes += string.Format("{0},", type);
            }

            // The page number, page size and sort code are read at call time, so callers must set
            // PageIndex before StartGetData.
            var req = new getClassPictEvaluteRankListReq()
            {
                pageNum = ResourcePaperInfo.PageIndex,
                numPerPage = StringUtils.ToInt(ResourcePaperInfo.PageSize),
                catalogId = _catalogId,
                sortOrder = SortOrder,
                resourceType = workTypes.TrimEnd(new char[] { ',' })
            };
            return req;
        }

        /// <summary>
        /// isAdd picks the callback. False replaces the list with the returned page and true
        /// appends it. Neither path changes PageIndex, so loading more requires the caller to
        /// advance it first.
        /// </summary>
        public void StartGetData(bool isAdd = false)
        {
            LoadingVisibility = Visibility.Visible;

            getClassPictEvaluteRankListReq req = GetDataReq();
            IService<getClassPictEvaluteRankListReq, getClassPictEvaluteRankListResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getClassPictEvaluteRankListReq, getClassPictEvaluteRankListResp>();
            if (isAdd)
                service.GetJsonData(req, EndGetMoreData, true);
            else
                service.GetJsonData(req, EndGetData, true);
        }

        private void EndGetData(bool succeed, getClassPictEvaluteRankListResp arg2, Exception arg3)
        {
            // The loading flag is reset on the callback's thread, while list changes are
            // marshalled through DispatcherBeginInvoke.
            LoadingVisibility = Visibility.Collapsed;
            if (succeed)
            {
                DispatcherBeginInvoke(() =>
                {
                    WorksList.Clear();
                    // Clearing first makes a new query or sort show only the first page instead of
                    // mixing with earlier results.
                    arg2.pictRankList.ForEach(e => WorksList.Add(e));
                    ResourcePaperInfo.TotalNum = arg2.totalRecord;
                    RaisePropertyChanged("WorksList");
                });
            }
            else
            {
                // On failure the server's result message from the response is shown.
                ShowMsg(arg2.serverResult.resultMessage);
            }
        }

        private void EndGetMoreData(bool succeed, getClassPictEvaluteRankListResp arg2, Exception arg3)
        {
            LoadingVisibility = Visibility.Collapsed;
            if (succeed)
            {
                DispatcherBeginInvoke(() =>
                {
                    // Unlike EndGetData there is no Clear, so each further page adds to what is
                    // already listed.
                    arg2.pictRankList.ForEach(e => WorksList.Add(e));
                    ResourcePaperInfo.TotalNum = arg2.totalRecord;
                    RaisePropertyChanged("WorksList");
                });
            }
            else
            {
                ShowMsg(arg2.serverResult.resultMessage);
            }
        }

        /// <summary>
        /// 搜索触发
        /// </summary>
        private void OrderStatusChanged()
        {
            // A new order must start from the first page; StartGetData runs with isAdd false, so
            // the list is replaced.
            ResourcePaperInfo.PageIndex = 1;
            StartGetData();
        }
        /// <summary>
        /// 提示信息
        /// </summary>
        /// <param name="msg"></param>
        private void ShowMsg(string msg)
        {
            DispatcherBeginInvoke(() =>
            {
                ShowModes mode = ShowModes.NormalMode;
                // Message boxes use TeachMode in the teach center environment and the normal mode
                // elsewhere.
                if (BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.Environment == ResourceEnvironment.TeachCenter)
                    mode = ShowModes.TeachMode;
                MsgBoxService.ShowMsg(msg, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                   mode);
            });
        }
        /// <summary>
        /// 打开作品详情
        /// </summary>
        public void OpenWorksEvaluatePage(object rankingItemInfo)
        {
            // The spinner covers the synchronous existence check below.
            LoadingVisibility = Visibility.Visible;
            var rankModel = rankingItemInfo as RankingItemInfo;
            if (rankModel != null)
            {
                //检测作品是否被删除
                getClassPictureInfoReq getClassPictureInfoReq = new getClassPictureInfoReq
                {
                    picId = rankModel.picId
                };
                getClassPictureInfoResp resp;
                IService<getClassPictureInfoReq, getClassPictureInfoResp> jsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getClassPictureInfoReq, getClassPictureInfoResp>();
                // The synchronous call fills resp. A success with no pictureInfo, or with status
                // "0", counts as a deleted work, and the detail is not opened.
                if (jsonDataService.GetJsonData(getClassPictureInfoReq, out resp, true))
                {
                    LoadingVisibility = Visibility.Collapsed;
                    if (resp.pictureInfo == null || resp.pictureInfo.status == "0")
                    {
                        ShowMsg(LanguageFactory.LanguageKeys.WorksLibrary_OpenDeleteWork);
                        return;
                    }
                }
                else
                {
                    LoadingVisibility = Visibility.Collapsed;
                    // A failed call with result code 101036 is also reported as a deleted work;
                    // any other failure shows the server message.
                    if (resp.serverResult.resultCode == 101036)
                    {
                        ShowMsg(LanguageFactory.LanguageKeys.WorksLibrary_OpenDeleteWork);
                        return;
                    }
                    ShowMsg(resp.serverResult.resultMessage);
                    return;
                }


                // These values reach the detail view through ResourceInfo.AddInfo.Reserve.
                var param = new WorkDetailParam
                {
                    CatalogId = _catalogId,
                    PicId = rankModel.picId,
                    FileSortOrder = _fileSortOrder,
                    ViewTypeDetail = "detail",
                };
                var resourceInfo = new AddinService.Model.Resource.ResourceInfo
                {
                    AddInfo = new AddinService.Model.Resource.ResourceAddInfo()
                };
                resourceInfo.AddInfo.Reserve = param;
                // The owner stays null when no OwnWindowService is available.
                Window owner = null;
                var ownWService = OwnWindowService;
                if (ownWService != null)
                {
                    owner = ownWService.GetOwnWindow();
                }
                WorkEvaluateDetail evaluate = new WorkEvaluateDetail(resourceInfo);
                // In the teach center the detail opens as a popup over the owner; elsewhere it is
                // loaded through ITeachCenterService. Both titles are the creator's name plus a
                // localized suffix.
                if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter)
                {
                    AiPopupWin.Show(owner, evaluate, new Thickness(), rankModel.creatorName + GlobalLanguage.LanguageFactory.GetStringByKey("WorksLibrary_Works"),
                  ModelStatus.Return, true, false, true, false);
                }
                else
                {
                    CoreFactory.GetInstance()
                    .GetServiceFactory<AddinService.Interface.TeachCenter.ITeachCenterService>()
                    .LoadMedia(evaluate, param, ResourceJoint.Joint, rankModel.creatorName + GlobalLanguage.LanguageFactory.GetStringByKey("WorksLibrary_Works"), ResourceLevel.L1);
                }
            }
            // Also hides the spinner when the argument is not a RankingItemInfo.
            LoadingVisibility = Visibility.Collapsed;
        }

        private Visibility _loadingVisibility;
        public Visibility LoadingVisibility
        {
            get { return _loadingVisibility; }
            set
            {
                _loadingVisibility = value;
                RaisePropertyChanged("LoadingVisibility");
            }
        }

        /// <summary>
        /// Does nothing once Dispose has cleared the resource info or before one was set.
        /// </summary>
        public void Close()
        {
            if (_resourceInfo != null)
                _resourceInfo.Close();
        }

        public override void Dispose()
        {
            _resourceInfo = null;
            base.Dispose();
        }
    }
}
