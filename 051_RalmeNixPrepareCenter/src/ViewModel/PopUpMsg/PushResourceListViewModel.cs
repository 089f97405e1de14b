/*
 * Backs a pop-up that lists what was pushed with one message, in three categories requested with
 * the type codes "1", "3" and "2". Each category has its own collection, pagination info, empty
 * hint and area visibility. LoadDataCommand requests one page of every category, while
 * LoadMoreCommand requests a page of only the category last chosen through CheckTypeCommand. Every
 * request goes through LoadData, which shows the busy overlay and calls the JSON data service. A
 * successful response goes to LoadDataCallBack, which appends items on the dispatcher and records
 * the total, and LoadData then sets that category's hint and area visibility from the total.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate.getSystemPublishResources;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace RalmeNix.PrepareCenter.ViewModel.PopUpMsg
{
    class PushResourceListViewModel : ViewModelBase
    {
        /// <summary>
        /// Set once by the constructor and sent with every request, so all pages of all three
        /// categories come from the same message.
        /// </summary>
        readonly string _messageId;

        /// <summary>
        /// These hint fields start as Visibility.Visible, the enum's default value, and this class
        /// only ever sets them to Collapsed, once the matching category reports a total above zero.
        /// </summary>
        private Visibility _resourceIsNullToolTip;
        private Visibility _paperIsNullToolTip;
        private Visibility _questionIsNullToolTip;

        /// <summary>
        /// 教案数量为0的时候控件展示的数据
        /// </summary>
        public Visibility ResourceIsNullToolTip
        {
            get { return _resourceIsNullToolTip; }
            set
            {
                _resourceIsNullToolTip = value;
                RaisePropertyChanged("ResourceIsNullToolTip");
            }
        }
        /// <summary>
        /// 试卷数量为0的时候控件展示的数据
        /// </summary>
        public Visibility PaperIsNullToolTip
        {
            get { return _paperIsNullToolTip; }
            set
            {
                _paperIsNullToolTip = value;
                RaisePropertyChanged("PaperIsNullToolTip");
            }
        }
        /// <summary>
        /// 习题数量为0的时候控件展示的数据
        /// </summary>
        public Visibility QuestionIsNullToolTip
        {
            get { return _questionIsNullToolTip; }
            set
            {
                _questionIsNullToolTip = value;
                RaisePropertyChanged("QuestionIsNullToolTip");
            }
        }

        /// <summary>
        /// Starts as Visible by default; LoadData sets it for code "3", Visible when the paper
        /// total is above zero and Collapsed otherwise.
        /// </summary>
        private Visibility _showPaperVisibility;
        public Visibility ShowPaperVisibility
        {
            get { return _showPaperVisibility; }
            set
            {
                _showPaperVisibility = value;
                RaisePropertyChanged("ShowPaperVisibility");
            }
        }

        /// <summary>
        /// Starts as Visible by default; LoadData sets it for code "2" by the same rule as the
        /// paper area.
        /// </summary>
        private Visibility _showQuestionVisibility;
        public Visibility ShowQuestionVisibility
        {
            get { return _showQuestionVisibility; }
            set
            {
                _showQuestionVisibility = value;
                RaisePropertyChanged("ShowQuestionVisibility");
            }
        }

        /// <summary>
        /// Busy overlay visibility, which also starts as Visible by default until LoadData hides
        /// it.
        /// </summary>
        private Visibility _isActive;
        /// <summary>
        /// 页面控件是否可用
        /// </summary>
        public Visibility IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                RaisePropertyChanged("IsActive");
            }
        }

        private AddinService.Model.Pagination.PaginationInfo _resourcePaperInfo;
        public AddinService.Model.Pagination.PaginationInfo ResourcePaperInfo
        {
            // Created on first read without a change notification; each pagination info supplies
            // PageIndex and PageSize for requests and receives TotalNum from responses.
            get { return _resourcePaperInfo ?? (_resourcePaperInfo = new AddinService.Model.Pagination.PaginationInfo()); }
            set
            {
                _resourcePaperInfo = value;
                RaisePropertyChanged("ResourcePaperInfo");
            }
        }
        private AddinService.Model.Pagination.PaginationInfo _paperInfo;
        public AddinService.Model.Pagination.PaginationInfo PaperPaperInfo
        {
            get { return _paperInfo ?? (_paperInfo = new AddinService.Model.Pagination.PaginationInfo()); }
            set
            {
                _paperInfo = value;
                RaisePropertyChanged("PaperPaperInfo");
            }
        }
        private AddinService.Model.Pagination.PaginationInfo _questionPaperInfo;
        public AddinService.Model.Pagination.PaginationInfo QuestionPaperInfo
        {
            get { return _questionPaperInfo ?? (_questionPaperInfo = new AddinService.Model.Pagination.PaginationInfo()); }
            set
            {
                _questionPaperInfo = value;
                RaisePropertyChanged("QuestionPaperInfo");
            }
        }

        private ObservableCollection<PushResource> _resourceList;
        /// <summary>
        /// 教案列表
        /// </summary>
        public ObservableCollection<PushResource> ResourceList
        {
            // Created on first read; LoadDataCallBack only appends to these collections and never
            // clears them, so each loaded page adds to what is already listed.
            get { return _resourceList ?? (_resourceList = new ObservableCollection<PushResource>()); }
            set
            {
                _resourceList = value;
                RaisePropertyChanged("ResourceList");
            }
        }

        private ObservableCollection<PushPaper> _paperList;
        /// <summary>
        /// 试卷列表
        /// </summary>
        public ObservableCollection<PushPaper> PaperList
        {
            get { return _paperList ?? (_paperList = new ObservableCollection<PushPaper>()); }
            set
            {
                _paperList = value;
                RaisePropertyChanged("PaperList");
            }
        }

        private ObservableCollection<PushQuestion> _questionList;
        /// <summary>
        /// 习题列表
        /// </summary>
        public ObservableCollection<PushQuestion> QuestionList
        {
            get { return _questionList ?? (_questionList = new ObservableCollection<PushQuestion>()); }
            set
            {
                _questionList = value;
                RaisePropertyChanged("QuestionList");
            }
        }

        private ICommand _checkTypeCommand;
        /// <summary>
        /// 检查搜索类型命令
        /// </summary>
        public ICommand CheckTypeCommand
        {
            // Only stores the chosen code and sends no request; the next LoadMoreCommand uses it,
            // and until then the field keeps its initial "1".
            get { return _checkTypeCommand ?? (_checkTypeCommand = new RelayCommand<string>(searchType => { _resourceType = searchType; })); }
        }

        private ICommand _loadDataCommand;
        /// <summary>
        /// 加载列表数据
        /// </summary>
        public ICommand LoadDataCommand
        {
            get
            {
                // Sends three requests in a row, lesson plans "1", papers "3", then questions "2",
                // each with its own pagination info's current page index and page size, and each
                // runs the full LoadData cycle before the next starts.
                return _loadDataCommand ?? (_loadDataCommand = new RelayCommand(() =>
                {
                    //加载教案数据
                    LoadData("1", new Pagination
                    {
                        pageNo = ResourcePaperInfo.PageIndex.ToString(CultureInfo.InvariantCulture),
                        numPerPage = ResourcePaperInfo.PageSize
                    });
                    //加载试卷数据
                    LoadData("3", new Pagination
                    {
                        pageNo = PaperPaperInfo.PageIndex.ToString(CultureInfo.InvariantCulture),
                        numPerPage = PaperPaperInfo.PageSize
                    });
                    //加载习题数据
                    LoadData("2", new Pagination
                    {
                        pageNo = QuestionPaperInfo.PageIndex.ToString(CultureInfo.InvariantCulture),
                        numPerPage = QuestionPaperInfo.PageSize
                    });
                }));
            }
        }

        private ICommand _loadMoreCommand;
        /// <summary>
        /// 加载更多命令
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get
            {
                return _loadMoreCommand ?? (_loadMoreCommand = new RelayCommand(() =>
                {
                    // For example, with _resourceType "3", a paper page index of 2 and a page size
                    // of 10, this sends pageNo "2" and numPerPage 10. A code matching none of the
                    // three branches sends the pagination with its fields unset. The page index is
                    // read as it stands, since this class never advances it.
                    var pagination = new Pagination();
                    if (_resourceType.Equals("1"))
                    {
                        pagination.pageNo = ResourcePaperInfo.PageIndex.ToString(CultureInfo.InvariantCulture);
                        pagination.numPerPage = ResourcePaperInfo.PageSize;
                    }
                    if (_resourceType.Equals("3"))
                    {
                        pagination.pageNo = PaperPaperInfo.PageIndex.ToString(CultureInfo.InvariantCulture);
                        pagination.numPerPage = PaperPaperInfo.PageSize;
                    }
                    if (_resourceType.Equals("2"))
                    {
                        pagination.pageNo = QuestionPaperInfo.PageIndex.ToString(CultureInfo.InvariantCulture);
                        pagination.numPerPage = QuestionPaperInfo.PageSize;
                    }
                    LoadData(_resourceType, pagination);
                }));
            }
        }

        /// <summary>
        /// Category code used by LoadMoreCommand and replaced by CheckTypeCommand.
        /// </summary>
        private string _resourceType = "1";
        public PushResourceListViewModel(string messageId)
        {
            _messageId = messageId;
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="searchType">搜索类型</param>
        /// <param name="pagination">分页信息</param>
        private void LoadData(string searchType, Pagination pagination)
        {
            // The busy overlay is shown before the request. It is hidden in the callback's
            // finally block, or right away when the request does not succeed.
            IsActive = Visibility.Visible;
            // A null search type is sent as "1" in the request, but the switch below still uses
            // the raw value, so a null one matches no case and leaves every visibility as it was.
            var req = new GetSystemPublishResourcesReq
            {
                messageId = _messageId,
                pagination = pagination,
                type = searchType ?? "1"
            };
            string jsonReq;
            GetSystemPublishResourcesResp resp;
            // Blocking call that fills resp through the out parameter; only a true result passes
            // the response on for processing.
            var ret = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSystemPublishResourcesReq, GetSystemPublishResourcesResp>().GetJsonData(req, out resp, out jsonReq, true);
            if (ret)
            {
                LoadDataCallBack(resp);
            }
            else
            {
                IsActive = Visibility.Collapsed;
            }

            // Visibility follows the category's TotalNum as read here, which can be a total kept
            // from an earlier response when this request failed or returned no items for the
            // category.
            switch (searchType)
            {
                case "1":
                    // Lesson plans have no else branch: their area visibility is not managed here,
                    // and a zero total leaves the empty hint unchanged.
                    if (ResourcePaperInfo.TotalNum > 0)
                    {
                        //有数据则隐藏为空提示
                        ResourceIsNullToolTip = Visibility.Collapsed;
                    }
                    break;
                case "3":
                    // Example: a paper total of 0 collapses the paper area while
                    // PaperIsNullToolTip keeps whatever value it had.
                    if (PaperPaperInfo.TotalNum > 0)
                    {
                        //有数据则显示区域并隐藏为空提示
                        ShowPaperVisibility = Visibility.Visible;
                        PaperIsNullToolTip = Visibility.Collapsed;
                    }
                    else
                        //没有数据隐藏区域
                        ShowPaperVisibility = Visibility.Collapsed;
                    break;
                case "2":
                    if (QuestionPaperInfo.TotalNum > 0)
                    {
                        //有数据则显示区域并隐藏为空提示
                        QuestionIsNullToolTip = Visibility.Collapsed;
                        ShowQuestionVisibility = Visibility.Visible;
                    }
                    else
                        //没有数据隐藏区域
                        ShowQuestionVisibility = Visibility.Collapsed;
                    break;
            }
        }

        /// <summary>
        /// 回调
        /// </summary>
        /// <param name="resp"></param>
        private void LoadDataCallBack(GetSystemPublishResourcesResp resp)
        {
            // Bound collections and totals are changed through the dispatcher because WPF views
            // bound to an ObservableCollection expect its changes on the UI thread.
            DispatcherInvoke(() =>
            {
                // Any exception while copying is swallowed, so a malformed response can leave
                // lists partly appended but still reaches the finally block.
                try
                {
                    //教案列表数据赋值
                    if (resp.resourceList != null && resp.resourceList.Count > 0)
                    {
                        foreach (var l in resp.resourceList)
                        {
                            ResourceList.Add(l);
                        }
                        // The response's single totalNum is stored for every category whose list
                        // came back non-empty; a null or empty list keeps the previous total.
                        ResourcePaperInfo.TotalNum = resp.totalNum;
                    }

                    //试卷列表数据赋值
                    if (resp.paperList != null && resp.paperList.Count > 0)
                    {
                        foreach (var l in resp.paperList)
                        {
                            PaperList.Add(l);
                        }
                        // Same rule as the lesson plans: set only when papers were returned.
                        PaperPaperInfo.TotalNum = resp.totalNum;
                    }

                    //习题列表数据赋值
                    if (resp.questionList != null && resp.questionList.Count > 0)
                    {
                        foreach (var l in resp.questionList)
                        {
                            QuestionList.Add(l);
                        }
                        // Same rule again for questions.
                        QuestionPaperInfo.TotalNum = resp.totalNum;
                    }
                }
                catch (Exception)
                {

                }
                finally
                {
                    // Hides the busy overlay whether the copy finished or threw.
                    IsActive = Visibility.Collapsed;
                }
            });
        }
    }
}
