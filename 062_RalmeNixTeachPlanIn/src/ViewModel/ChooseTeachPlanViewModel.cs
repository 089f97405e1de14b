/*
 * Searches and pages a list of teaching plans for a WPF view. GetSearchCondition joins the bound
 * filter lists, the title and the current page into one request, using a fixed newest-first
 * ordering. It sends the request through the shared JSON data service, and GetRecordCallBack then
 * fills or extends the bound collection and the total count. SearchCommand resets to page 1 first,
 * while LoadTaskRecordCommand keeps whatever PageIndex the pagination info holds. The loading and
 * no-data flags are toggled around each request.
 */
using AddinService.Model.Pagination;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.TeachPlan;
using RalmeNix.JsonModel.TeachPlan.getTeachingPlanList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Input;

namespace RalmeNix.TeachPlanIn.ViewModel
{
    public class ChooseTeachPlanViewModel : ViewModelBase
    {
        public Pagination pagination;
        /// <summary>
        /// Every request is given this same list instance, which sorts by createdate in descending
        /// order so the newest plans come first.
        /// </summary>
        public List<OrderMethod> orderMethodList = new List<OrderMethod>()
             {
                 new OrderMethod()
                 {
                     Method = "DESC",
                     field = "createdate"
                 }
             };

        List<string> _sectionList = new List<string>();
        public List<string> SectionsList
        {
            get { return _sectionList; }
            set
            {
                _sectionList = value;
                this.RaisePropertyChanged("SectionsList");
            }
        }

        List<string> _gradeList = new List<string>();
        public List<string> GradeList
        {
            get { return _gradeList; }
            set
            {
                _gradeList = value;
                this.RaisePropertyChanged("GradeList");
            }
        }

        List<string> _termList = new List<string>();
        public List<string> TermList
        {
            get { return _termList; }
            set
            {
                _termList = value;
                this.RaisePropertyChanged("TermList");
            }
        }

        List<string> _subjectList = new List<string>();
        public List<string> SubjectList
        {
            get { return _subjectList; }
            set
            {
                _subjectList = value;
                this.RaisePropertyChanged("SubjectList");
            }
        }

        String _title;
        public String Title { get { return _title; } set { _title = value; this.RaisePropertyChanged("Title"); } }

        List<string> _shareRange = new List<string>();
        public List<string> ShareRange { get { return _shareRange; } set { _shareRange = value; this.RaisePropertyChanged("ShareRange"); } }


        private ICommand _searchCommand;
        public ICommand SearchCommand
        {
            // The command is created on first read and then reused.
            get { return _searchCommand ?? (_searchCommand = new RelayCommand(SearchCommandExecute)); }
        }
        void SearchCommandExecute()
        {
            // Resetting to page 1 makes the callback replace the whole list instead of appending
            // to it.
            ResourcePaperInfo.PageIndex = 1;
            GetSearchCondition();//根据查询条件的复选框获取查询条件。
        }

        ObservableCollection<TeachingPlan> _teachPlanList;
        /// <summary>
        /// 教案数据列表
        /// </summary>
        public ObservableCollection<TeachingPlan> TecchPlanList
        {
            get { return _teachPlanList; }
            set { _teachPlanList = value; this.RaisePropertyChanged("TecchPlanList"); }
        }
        
        PaginationInfo _resourcePaperInfo;
        /// <summary>
        /// 存储分页信息
        /// </summary>
        public PaginationInfo ResourcePaperInfo
        {
            // The getter creates an instance on first read, so code that reads it before any
            // assignment gets a fresh PaginationInfo rather than null.
            get { return _resourcePaperInfo ?? (_resourcePaperInfo = new PaginationInfo()); }
            set { _resourcePaperInfo = value; this.RaisePropertyChanged("ResourcePaperInfo"); }
        }

        Visibility _loadingVisibility;
        /// <summary>
        /// 加载数据时的提示
        /// </summary>
        public Visibility LoadingVisibility
        {
            get { return _loadingVisibility; }
            set { _loadingVisibility = value; this.RaisePropertyChanged("LoadingVisibility"); }
        }

        private ICommand _loadTaskRecordCommand;
        public ICommand LoadTaskRecordCommand
        {
            // Runs the same search without resetting PageIndex, so it fetches the page the
            // pagination info currently points to. When PageIndex is above 1, the returned rows
            // are appended.
            get { return _loadTaskRecordCommand ?? (_loadTaskRecordCommand = new RelayCommand(GetSearchCondition)); }
        }

        /// <summary>
        /// 获取查询条件的勾选项
        /// </summary>
        public void GetSearchCondition()
        {
            GetTeachingPlanListReq req = new GetTeachingPlanListReq();
          
            // A new Pagination replaces the public field on each call. The page number is sent as
            // text formatted with the invariant culture.
            pagination = new Pagination()
            {
                pageNo = ResourcePaperInfo.PageIndex.ToString(CultureInfo.InvariantCulture),
                numPerPage = ResourcePaperInfo.PageSize
            };
            req.orderMethodList = orderMethodList;
            req.pagination = pagination;
            // Each filter list is flattened into a single request string by
            // StringUtils.ListConvertString.
            req.subjectId = StringUtils.ListConvertString(SubjectList);
            req.schoolSection = StringUtils.ListConvertString(SectionsList);
            req.gradeId = StringUtils.ListConvertString(GradeList);
            req.termId = StringUtils.ListConvertString(TermList);
            req.title = Title;
            // Every request carries teachingType "1", whatever filters are chosen.
            req.teachingType = "1";
            req.shareRange = StringUtils.ListConvertString(ShareRange);

            GetRecordData(req);
        }

        private void GetRecordData(GetTeachingPlanListReq req)
        {
            // The loading indicator is shown before the request is sent. The result comes back
            // through GetRecordCallBack.
            AsyncInvokeUtils.Invoke(  // 异步加载动画
                () =>
                {
                    LoadingVisibility = Visibility.Visible;
                });
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachingPlanListReq, GetTeachingPlanListResp>().GetJsonData(req, GetRecordCallBack, true);
        }


        void GetRecordCallBack(bool isSuccess, GetTeachingPlanListResp resp, Exception exception)
        {
            // On failure, the server message is shown and logged only when a response came back
            // with a non-zero resultCode. An exception is logged separately, and both can happen
            // on the same call.
            if (!isSuccess)
            {
                if (resp != null && resp.serverResult.resultCode != 0)
                {
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);//获取教案列表失败
                    Log.Write(Log.LogType.Error, "获取教案列表失败!", "GetTeachingPlanListResp err", resp.serverResult.resultMessage);
                }
                if (exception != null)
                {
                    Log.Write(Log.LogType.Error, "异常了!", "QueryPrepareLogListResp err", exception.ToString());
                }
                // Clearing on the dispatcher removes rows from an earlier search, so they are not
                // left beside a failed one.
                if (TecchPlanList != null)
                {
                    DispatcherUtils.Invoke(() =>
                                               {
                                                   TecchPlanList.Clear();
                                                   ResourcePaperInfo.TotalNum = 0;
                                               });
                }
                AsyncInvokeUtils.Invoke(() => { LoadingVisibility = Visibility.Collapsed; });
                return;
            }
            if (resp.teachingPlanList != null && resp.teachingPlanList.Count > 0)
            {
                // Page 1 swaps in a new collection, which raises the property change. Later pages
                // are added to the existing bound collection on the dispatcher. For example, with
                // 10 rows loaded, a PageIndex of 2 and 10 returned rows, the list holds 20.
                if (ResourcePaperInfo.PageIndex == 1)
                {
                    TecchPlanList = new ObservableCollection<TeachingPlan>(resp.teachingPlanList);
                }
                else
                {
                    DispatcherInvoke(new Action(() => { (TecchPlanList).AddRange(resp.teachingPlanList); }));
                }
                // The total comes from the server's totalnum, converted with ToInt, and is used
                // for the pagination counts.
                ResourcePaperInfo.TotalNum = resp.totalnum.ToInt();
            }
            else
            {
                // An empty or missing result sets the list to null, not to an empty collection.
                // This happens on any page, so rows already shown are dropped as well.
                DispatcherInvoke(new Action(() =>
                {
                    TecchPlanList = null;
                    ResourcePaperInfo.TotalNum = 0;
                }));
            }

            AsyncInvokeUtils.Invoke(  // 异步
             () =>
             {
                 LoadingVisibility = Visibility.Collapsed;
                 // The no-data message shows when the list is null or has no items, which covers
                 // both the null set for empty results and a cleared list.
                 NodataVisible = (TecchPlanList == null || TecchPlanList.Count < 1) ? Visibility.Visible : Visibility.Collapsed;
             });
        }

        /// <summary>
        /// Starts collapsed so the no-data message is hidden until a search finishes.
        /// </summary>
        Visibility _nodataVisible = Visibility.Collapsed;
        public Visibility NodataVisible
        {
            get { return _nodataVisible; }
            set { _nodataVisible = value; this.RaisePropertyChanged("NodataVisible"); }
        }
    }
}
