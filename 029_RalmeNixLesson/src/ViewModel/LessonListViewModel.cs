/*
 * Drives a paged lesson-package list view. InitData stores the context package and the history
 * flag, builds the search-range choices and then runs the first query. After that, every sort,
 * range, search, edit, share, delete or set-default action resets to page 1 and calls
 * GetLessonPackageData again. That method builds a list request from the shared state (history
 * flag, selected range, keywords, current sort, page size and page index) and sends it through the
 * JSON data service. In the callback it appends rows to LessonPackageList or shows one of two
 * empty-state panels, wrapping UI changes in DispatcherUtils.Invoke. Row commands read the clicked
 * LessonPackageInfo from the sender's DataContext and hand it to the lesson service, a message box
 * or the resource player.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Lesson;
using AddinService.Interface.Lesson.Service;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.Core;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.JsonModel.Other.GetDictItemList;
using System.ComponentModel;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.Lesson.Service;
using RalmeNix.Lesson.View;
using MelroRex.LaunchUtils;
using static MelroRex.LaunchUtils.Log;

namespace RalmeNix.Lesson.ViewModel
{
    /// <summary>
    /// Extends ModelBase, whose GetValue/SetValue back TotalCount, CurPageIndex, PageSize and
    /// KeyWords; the other properties use their own fields and RaisePropertyChanged.
    /// </summary>
    public class LessonListViewModel:ModelBase
    {
        #region 栏目切换冲突变量
        /// <summary>
        /// True for the history view. GetLessonPackageData then asks for history items with sharing
        /// "1" and ignores range, keywords and sort. The flag is also passed to the refer service
        /// and to the preview view model.
        /// </summary>
        private bool _isHistory; //是否当前标签
        /// <summary>
        /// Set by CanSeted for 750 ms after an accepted sort change; while it is true, further sort
        /// setter calls are dropped.
        /// </summary>
        private bool _bSet = false; //是否当前按钮操作
        /// <summary>
        /// Sort currently sent to the server. Each sort setter overwrites it, so only the most
        /// recently accepted sort is applied; OrderDefault sends no order list at all.
        /// </summary>
        private OrderInfo _orderinfo;
        /// <summary>
        /// Stays false until InitData has filled the search ranges, so the SelectedSearchRange
        /// assignment inside InitShareRange does not query before the context package is known.
        /// </summary>
        private bool _isInitOk = false;
        /// <summary>
        /// Context package from InitData. Its bookId and catalogId go into every list query, its
        /// lessonPackageId into non-history queries, and its contentId into
        /// OnOpenPPTCommandExecute; it must be non-null before the first query.
        /// </summary>
        private LessonPackageInfo _curContextLessonPackageInfo;
        /// <summary>
        /// 判断是否可选择操作
        /// </summary>
        /// <returns></returns>
        private bool CanSeted()
        {
            // Returns true, meaning the caller ignores the change, while a previous change is
            // still inside its 750 ms window. Example: RefersCountOrder set at 0 ms is applied;
            // UpdateTimeOrder set at 300 ms is dropped without storing the value or raising a
            // change; a set at 800 ms is applied again.
            if (_bSet)
            {
                return true;
            }
            else
            {
                // One-shot timer (AutoReset false) that clears _bSet after 750 ms; its Elapsed
                // handler runs on a timer thread.
                System.Timers.Timer t = new System.Timers.Timer(750);
                t.Elapsed += delegate(object sender, System.Timers.ElapsedEventArgs args)
                {
                    if (t != sender) return;
                    t.Stop();
                    _bSet = false;
                };
                t.AutoReset = false;
                t.Enabled = true;
                // _bSet is raised before returning false, so the current call proceeds while later
                // calls start to be blocked.
                _bSet = true;
                return false;
            }
        }
        #endregion

        #region 参与数排序
        private string _refersCountOrder;
 
        /// <summary>
        /// 参与数排序，顺序或逆序
        /// </summary>
        public string RefersCountOrder
        {
            get { return _refersCountOrder; }
            set
            {
                // Dropped entirely, including the property change notification, while another sort
                // change is inside the 750 ms window.
                if (CanSeted())
                    return;

                _refersCountOrder = value;
                this.RaisePropertyChanged("RefersCountOrder");
                // Maps to the refertimes field in GetLessonPackageData. Only "DESC" and "ASC"
                // change the sort; any other value leaves the previous _orderinfo in place but
                // still refetches page 1.
                switch (_refersCountOrder)
                {
                    case "DESC":
                        _orderinfo = OrderInfo.OrderRefersDesc;
                        break;
                    case "ASC":
                        _orderinfo = OrderInfo.OrderRefersAsc;
                        break;
                }
                // A new sort restarts paging, and GetLessonPackageData clears by default, so the
                // first page of the reordered list replaces the current rows.
                CurPageIndex = 1;
                GetLessonPackageData();
            }
        }
        #endregion

        #region 更新时间排序
        private string _updateTimeOrder;
        /// <summary>
        /// 更新时间排序，顺序或逆序
        /// </summary>
        public string UpdateTimeOrder
        {
            get { return _updateTimeOrder; }
            set
            {
                if (CanSeted())
                    return;

                _updateTimeOrder = value;
                this.RaisePropertyChanged("UpdateTimeOrder");
                // Maps to the lastmodifytime field in GetLessonPackageData; otherwise this behaves
                // like RefersCountOrder.
                switch (_updateTimeOrder)
                {
                    case "DESC":
                        _orderinfo = OrderInfo.OrderUpdateTimeDesc;
                        break;
                    case "ASC":
                        _orderinfo = OrderInfo.OrderUpdateTimeAsc;
                        break;
                }
                CurPageIndex = 1;
                GetLessonPackageData();
            }
        }
        #endregion

        #region 是否共享排序
        private string _refersStatusOrder;
        /// <summary>
        /// 是否共享排序
        /// </summary>
        public string RefersStatusOrder
        {
            get { return _refersStatusOrder; }
            set
            {
                //防止冲突
                if (CanSeted())
                    return;

                _refersStatusOrder = value;
                this.RaisePropertyChanged("RefersStatusOrder");
                // Maps to the isRef field in GetLessonPackageData; otherwise this behaves like
                // RefersCountOrder.
                switch (_refersStatusOrder)
                {
                    case "DESC":
                        _orderinfo = OrderInfo.OrderReferStatusDesc;
                        break;
                    case "ASC":
                        _orderinfo = OrderInfo.OrderReferStatusAsc;
                        break;
                }
                CurPageIndex = 1;
                GetLessonPackageData();
            }
        }
        #endregion

        private DictInfoViewModel _selectedSearchRange;
        /// <summary>
        /// 搜索范围选择
        /// </summary>
        public DictInfoViewModel SelectedSearchRange
        {
            get { return _selectedSearchRange; }
            set
            {
                // Not guarded by CanSeted. The chosen entry's DictValue is sent as the sharing
                // filter, and before InitData finishes the refetch below does nothing because
                // _isInitOk is false.
                _selectedSearchRange = value;
                this.RaisePropertyChanged("SelectedSearchRange");
                CurPageIndex = 1;
                GetLessonPackageData();
            }
        }

        private ObservableCollection<DictInfoViewModel> _searchRangeList;
        /// <summary>
        /// 搜索范围选择列表
        /// </summary>
        public ObservableCollection<DictInfoViewModel> SearchRangeList
        {
            // Created on first read so InitShareRange can add entries without a prior assignment.
            get { return _searchRangeList ?? (_searchRangeList = new ObservableCollection<DictInfoViewModel>()); }
            set
            {
                _searchRangeList = value;
                this.RaisePropertyChanged("SearchRangeList");
            }
        }

        /// <summary>
        /// 总共个数
        /// </summary>
        public int TotalCount
        {
            // Updated from the list response's totalNum.
            get { return GetValue<int>("TotalCount"); }
            set { SetValue("TotalCount", value); }
        }

        /// <summary>
        /// 当前索引
        /// </summary>
        public int CurPageIndex
        {
            // 1-based page number sent as pageNo; every filter or data change resets it to 1.
            get { return GetValue<int>("CurPageIndex"); }
            set { SetValue("CurPageIndex", value); }
        }

        /// <summary>
        /// 单页个数
        /// </summary>
        public int PageSize
        {
            // Set to 6 in InitData and sent as numPerPage.
            get { return GetValue<int>("PageSize"); }
            set { SetValue("PageSize", value); }
        }

        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string KeyWords
        {
            // Sent as the title filter, but only in non-history queries.
            get { return GetValue<string>("KeyWords"); }
            set { SetValue("KeyWords", value); }
        }

        Visibility _nullDataVisible = Visibility.Collapsed;
        /// <summary>
        /// Shown when the initial query fails or returns no rows. The callback keeps it and
        /// SearchNullDataVisible mutually exclusive.
        /// </summary>
        public Visibility NullDataVisible
        {
            get {
                return _nullDataVisible;
            }

            set
            {
                _nullDataVisible = value;
                this.RaisePropertyChanged("NullDataVisible");
            }
        }

        Visibility _searchNullDataVisible = Visibility.Collapsed;
        /// <summary>
        /// Shown instead of NullDataVisible when a later, non-initial query fails or returns no
        /// rows.
        /// </summary>
        public Visibility SearchNullDataVisible
        {
            get
            {
                return _searchNullDataVisible;
            }

            set
            {
                _searchNullDataVisible = value;
                this.RaisePropertyChanged("SearchNullDataVisible");
            }
        }


        #region 课程包列表
        /// <summary>
        /// Rows bound to the view; GetLessonPackageData clears it and appends to it through
        /// DispatcherUtils.
        /// </summary>
        private ObservableCollection<LessonPackageInfo> _lessonPackageList;
        /// <summary>
        /// 课程包列表
        /// </summary>
        public ObservableCollection<LessonPackageInfo> LessonPackageList
        {
            get
            {
                if (_lessonPackageList == null)
                    _lessonPackageList = new ObservableCollection<LessonPackageInfo>();
                return _lessonPackageList;
            }
            set
            {
                _lessonPackageList = value;
                this.RaisePropertyChanged("LessonPackageList");
            }
        }

        /// <summary>
        /// 搜索按钮
        /// </summary>
        public ICommand SearchCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 选择课例
        /// </summary>
        public ICommand OnChooseLessonCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 编辑课例
        /// </summary>
        public ICommand OnEditLessonCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 共享课例
        /// </summary>
        public ICommand OnReferLessonCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 删除课例
        /// </summary>
        public ICommand OnDeleteLessonCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 课例预览
        /// </summary>
        public ICommand OnPreviewLessonCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 单击课例
        /// </summary>
        public ICommand OnLessonClickCommand
        {
            get;
            set;
        }

        /// <summary>
        /// 打开PPT
        /// </summary>
        public ICommand OnOpenPPTCommand
        {
            get;
            set;
        }

        #endregion
        #region 方法

        /// <summary>
        /// 构造函数
        /// </summary>
        public LessonListViewModel()
        {
            // The FrameworkElement commands expect the clicked row's element, whose DataContext is
            // the LessonPackageInfo; OnOpenPPTCommand takes the resource directly.
            NullDataVisible = Visibility.Collapsed;
            SearchCommand = new RelayCommand(OnSearchCommandExecute);
            OnChooseLessonCommand = new RelayCommand<FrameworkElement>(OnChooseLessonCommandExecute);
            OnEditLessonCommand = new RelayCommand<FrameworkElement>(OnEditLessonCommandExecute);
            OnReferLessonCommand = new RelayCommand<FrameworkElement>(OnReferLessonCommandExecute);
            OnDeleteLessonCommand = new RelayCommand<FrameworkElement>(OnDeleteLessonCommandExecute);
            OnPreviewLessonCommand = new RelayCommand<FrameworkElement>(OnPreviewLessonCommandExecute);
            OnLessonClickCommand = new RelayCommand<FrameworkElement>(OnLessonClickCommandExecute);
            OnOpenPPTCommand = new RelayCommand<LessonResourceInfo>(OnOpenPPTCommandExecute);
        }

        public void InitData(bool isHistory, LessonPackageInfo curContextlessonPackageInfo)
        {
            // Order matters here. Paging, flags and the context package are set first, then the
            // ranges are built while _isInitOk is still false, and only then is the gate opened
            // and the first query run with isInit true.
            PageSize = 6;
            CurPageIndex = 1;
            _isHistory = isHistory;
            _orderinfo = OrderInfo.OrderDefault;
            _curContextLessonPackageInfo = curContextlessonPackageInfo;
            InitShareRange();
            _isInitOk = true;
            GetLessonPackageData(true, true);
        }

        /// <summary>
        /// Builds the sharing-range choices with values "0" to "2", plus "3" when the district
        /// entry applies.
        /// </summary>
        private void InitShareRange()
        {
            SearchRangeList.Add(new DictInfoViewModel()
            {
                DictName = LanguageKeys.GlobalLanguage_All,
                DictValue = "0",
            });
            SearchRangeList.Add(new DictInfoViewModel()
            {
                IsChecked = true,
                DictName = LanguageKeys.GlobalLanguage_Personal,
                DictValue = "1",
            });
            SearchRangeList.Add(new DictInfoViewModel()
            {
                DictName = LanguageKeys.GlobalLanguage_School,
                DictValue = "2",
            });

            // The district entry is added if the login user's parent organisation is a district,
            // or if the optional selectDistrictFlag config value equals the region organisation
            // type's string form.
            var appConfig = BusinessFactory.GetInstance().GetAppConfigService();
            var fselectDistrictFlag = appConfig.GetAppConfigOptionalValue(JsonModel.Enum.ConfigKeyEnum.selectDistrictFlag, false);
            var user = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
            if (user.isParentOrgTypeDistrict || 
                (!string.IsNullOrEmpty(fselectDistrictFlag)
                && fselectDistrictFlag.Equals(MelroRex.LaunchUtils.EnumUtils.EnumToString(JsonModel.Other.PrepareLogin.OrganizationTypeEnum.region))))
            {
                SearchRangeList.Add(new DictInfoViewModel()
                {
                    DictName = LanguageKeys.GlobalLanguage_District,
                    DictValue = "3",
                });
            }
            // Selects the first entry (value "0"). Its setter's refetch does nothing here because
            // _isInitOk is not yet true.
            SelectedSearchRange = SearchRangeList[0];

        }

        /// <summary>
        /// clearData empties the list before the request, and isInit only chooses which empty panel
        /// appears on failure or when no rows come back. Returns at once until InitData has run.
        /// </summary>
        public void GetLessonPackageData(bool clearData=true, bool isInit = false)
        {
            if (!_isInitOk)
                return ;

            if(clearData)
                DispatcherUtils.Invoke(delegate { LessonPackageList.Clear(); });
            var req = new RalmeNix.JsonModel.LessonPackage.GetLessonPackageList.GetLessonPackageListReq();
            if (!_isHistory)
            {
                // Non-history queries need _selectedSearchRange to be non-null; InitShareRange
                // sets it before the gate opens.
                req.lessonPackageId = _curContextLessonPackageInfo.lessonPackageId;
                req.shareing = _selectedSearchRange.DictValue;
                req.title = KeyWords;
                if (_orderinfo != OrderInfo.OrderDefault)
                {
                    // At most one sort entry is sent. The field name comes from _orderinfo and the
                    // direction from its ASC/DESC half.
                    req.orderMethodList = new List<RalmeNix.JsonModel.Public.OrderMethod>();
                    switch (_orderinfo)
                    {
                        case OrderInfo.OrderRefersAsc:
                            req.orderMethodList.Add(new JsonModel.Public.OrderMethod() { field = "refertimes", Method = "ASC" });
                            break;
                        case OrderInfo.OrderRefersDesc:
                            req.orderMethodList.Add(new JsonModel.Public.OrderMethod() { field = "refertimes", Method = "DESC" });
                            break;
                        case OrderInfo.OrderUpdateTimeAsc:
                            req.orderMethodList.Add(new JsonModel.Public.OrderMethod() { field = "lastmodifytime", Method = "ASC" });
                            break;
                        case OrderInfo.OrderUpdateTimeDesc:
                            req.orderMethodList.Add(new JsonModel.Public.OrderMethod() { field = "lastmodifytime", Method = "DESC" });
                            break;
                        case OrderInfo.OrderReferStatusAsc:
                            req.orderMethodList.Add(new JsonModel.Public.OrderMethod() { field = "isRef", Method = "ASC" });
                            break;
                        case OrderInfo.OrderReferStatusDesc:
                            req.orderMethodList.Add(new JsonModel.Public.OrderMethod() { field = "isRef", Method = "DESC" });
                            break;
                    }
                }
            }
            else
            {
                // History queries send fixed flags and no package id, keywords or sort.
                req.isHistory = "1";
                req.shareing = "1";
            }
            req.bookId = _curContextLessonPackageInfo.bookId;
            req.catalogId = _curContextLessonPackageInfo.catalogId;
            // Page values are sent as strings; for example, PageSize 6 and CurPageIndex 3 give
            // numPerPage "6" and pageNo "3".
            req.pagination = new JsonModel.Public.Pagination()
            {
                numPerPage = PageSize.ToString(),
                pageNo = CurPageIndex.ToString()
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
              <RalmeNix.JsonModel.LessonPackage.GetLessonPackageList.GetLessonPackageListReq, RalmeNix.JsonModel.LessonPackage.GetLessonPackageList.GetLessonPackageListResp>()
              .GetJsonData(req, (b, resp, arg3) =>
                  {
                      // A failed call is handled like an empty result: isInit picks
                      // NullDataVisible, otherwise SearchNullDataVisible, and the list stays as
                      // cleared.
                      if (!b)
                      {
                          if (isInit)
                          {
                              DispatcherUtils.Invoke(delegate
                              {
                                  SearchNullDataVisible = Visibility.Collapsed;
                                  NullDataVisible = Visibility.Visible;
                              });
                          }
                          else
                          {
                              DispatcherUtils.Invoke(delegate
                              {
                                  NullDataVisible = Visibility.Collapsed;
                                  SearchNullDataVisible = Visibility.Visible;
                              });
                          }
                      }
                      else
                      {
                          // TotalCount is written only when it changes, and it is updated even
                          // when the page holds no rows.
                          if (TotalCount != resp.totalNum)
                              TotalCount = resp.totalNum;
                          if (resp.lessonPackageList != null && resp.lessonPackageList.Count > 0)
                          {
                              // Rows are copied into a local collection, then added in one
                              // AddRange inside DispatcherUtils.Invoke. They are appended, so with
                              // clearData false a later page adds to the current rows.
                              var pageLessonPackages = new ObservableCollection<LessonPackageInfo>();
                              foreach (var bd in resp.lessonPackageList)
                              {
                                  pageLessonPackages.Add(bd);
                              }
                               DispatcherUtils.Invoke(delegate
                              {
                                  SearchNullDataVisible = Visibility.Collapsed;
                                  NullDataVisible = Visibility.Collapsed;
                                  LessonPackageList.AddRange(pageLessonPackages);
                              });
                          }
                          else
                          {
                              if (isInit)
                              {
                                  DispatcherUtils.Invoke(delegate
                                  {
                                      SearchNullDataVisible = Visibility.Collapsed;
                                      NullDataVisible = Visibility.Visible;
                                  });
                              }
                              else
                              {
                                  DispatcherUtils.Invoke(delegate
                                  {
                                      NullDataVisible = Visibility.Collapsed;
                                      SearchNullDataVisible = Visibility.Visible;
                                  });
                              }
                          }
                      }
                  },true);
        }

        /// <summary>
        /// A manual search always restarts at page 1 with the current KeyWords.
        /// </summary>
        private void OnSearchCommandExecute()
        {
            CurPageIndex = 1;
            GetLessonPackageData();
        }

        private void OnChooseLessonCommandExecute(FrameworkElement sender)
        {
            // Senders whose DataContext is not a lesson package are ignored.
            var item = sender.DataContext as LessonPackageInfo;
            if (item == null)
                return;

            // Modal yes/no confirmation; any answer other than Yes aborts.
            var res = BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg("是否选用为默认课例？",
                UIResources.Enums.MsgButton.YesNo, "", UIResources.Enums.ShowModes.Modal);
            if (res != UIResources.Enums.MsgResult.Yes)
                return;
            var req = new RalmeNix.JsonModel.LessonPackage.SetDefaultLessonPackage.SetDefaultLessonPackageReq()
            {
                catalogId = item.catalogId,
                lessonPackageId = item.lessonPackageId
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                  <RalmeNix.JsonModel.LessonPackage.SetDefaultLessonPackage.SetDefaultLessonPackageReq, RalmeNix.JsonModel.LessonPackage.SetDefaultLessonPackage.SetDefaultLessonPackageResp>()
                  .GetJsonData(req, (b, resp,arg3) =>
                  {
                      if (!b)
                      {
                          return;
                      }
                      //选择成功刷新课时列表
                      CurPageIndex = 1;
                      GetLessonPackageData();
                      // After the list reload, the context's current package is fetched again by
                      // its id, bookId and catalogId. The first returned item becomes the current
                      // package in the context manager, and MSG_REFUSHRECATALOG is broadcast on
                      // the UI thread; nothing happens if that lookup fails or returns no rows.
                      var param = new RalmeNix.JsonModel.LessonPackage.GetLessonPackageList.GetLessonPackageListReq()
                      {
                          bookId = Service.ContextService.AddInDataCtx.CurrentLessonPackage.bookId,
                          catalogId = Service.ContextService.AddInDataCtx.CurrentLessonPackage.catalogId,
                          appointLessonPackageId = Service.ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId,
                      };
                      BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                          <JsonModel.LessonPackage.GetLessonPackageList.GetLessonPackageListReq, JsonModel.LessonPackage.GetLessonPackageList.GetLessonPackageListResp>()
                          .GetJsonData(param, (o3, getLessonPackageListResp, arg4) =>
                          {
                              if (!o3 || getLessonPackageListResp == null
                                  || getLessonPackageListResp.lessonPackageList == null
                                  || getLessonPackageListResp.lessonPackageList.Count == 0)
                              {
                                  return;
                              }
                              var model=getLessonPackageListResp.lessonPackageList[0];
                              BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateCurrentLessonPackage(model);
                              DispatcherUtils.Invoke(delegate
                              {
                                  CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                                      .NotifyColleagues(SystemMsg.MSG_REFUSHRECATALOG);
                              });
                          }, true);
                  },true);
        }

        private void OnEditLessonCommandExecute(FrameworkElement sender)
        {
            var item = sender.DataContext as LessonPackageInfo;
            if (item == null)
                return;

            ILessonService svc = CoreFactory.GetInstance().GetServiceFactory<ILessonServiceFactory>().GetLessonService();
            // The lesson view is owned by the sender's window. Its callback ignores its argument
            // and reloads page 1.
            svc.ShowLessonView(item, Window.GetWindow(sender), obj =>
            {
                CurPageIndex = 1;
                GetLessonPackageData();
            }
               );
        }

        private void OnReferLessonCommandExecute(FrameworkElement sender)
        {
            var item = sender.DataContext as LessonPackageInfo;
            if (item == null)
                return;
            var svc = CoreFactory.GetInstance().GetServiceFactory<ILessonServiceFactory>().GetLessonService();
            // Passes the history flag through. After the service's callback, the list is reloaded
            // and MSG_LESSONPACKAGE_PUBLISHED is sent to other listeners.
            svc.ReferSharedLessonPackage(_isHistory, item, Window.GetWindow(sender), delegate
            {
                CurPageIndex = 1;
                GetLessonPackageData();
                var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                messanger.NotifyColleagues(LessonPackageMessage.MSG_LESSONPACKAGE_PUBLISHED);
            }
                );
        }

        private void OnDeleteLessonCommandExecute(FrameworkElement sender)
        {
            var item = sender.DataContext as LessonPackageInfo;
            if (item == null)
                return;

            // Deletion needs a Yes in the modal dialog. On a failed request the list is left
            // unchanged; otherwise it is reloaded from page 1.
            var res = BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg("确认删除课例？",
               UIResources.Enums.MsgButton.YesNo, "", UIResources.Enums.ShowModes.Modal);
            if (res != UIResources.Enums.MsgResult.Yes)
                return;

            var req=new  RalmeNix.JsonModel.LessonPackage.DeleteLessonPackageList.DeleteLessonPackageListReq()
            {
                lessonPackageId = item.lessonPackageId
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                  <RalmeNix.JsonModel.LessonPackage.DeleteLessonPackageList.DeleteLessonPackageListReq, RalmeNix.JsonModel.LessonPackage.DeleteLessonPackageList.DeleteLessonPackageListResp>()
                  .GetJsonData(req, (b, resp, arg3) =>
                  {
                      if (!b)
                          return;

                      CurPageIndex = 1;
                      GetLessonPackageData();
                  },true);
        }

        private void OnPreviewLessonCommandExecute(FrameworkElement sender)
        {
            var item = sender.DataContext as LessonPackageInfo;
            if (item == null)
                return;

            // The detail view is built with false. Preview stops silently if its preparelogSet
            // child is not a PreparelogSetView or its DataContext is not a LessonDetailViewModel.
            var _view = new LessonDetailView(false);
            var setView = _view.preparelogSet.Child as Controls.View.PreparelogSetView;
            if (setView == null)
                return;
            var viewmodel = _view.DataContext as LessonDetailViewModel;
            if (viewmodel == null)
                return;
            // The detail view model also receives the history flag and this list view model.
            viewmodel.InitData(item, setView.DataContext as RalmeNix.Lesson.Controls.ViewModel.PreparelogSetViewModel, _isHistory,this);

            // Shown as a dialog owned by the sender's window, using the Editor joint of the lesson
            // environment.
            var player = PlayerFactory.GetResourceLoader(_view, ResourceEnvironment.Lesson);
            player.ShowAsDialog(Window.GetWindow(sender),AddinService.Enum.ResourcePlayer.ResourceJoint.Editor);

        }

        private void OnLessonClickCommandExecute(FrameworkElement sender)
        {
            var item = sender.DataContext as LessonPackageInfo;
            if (item == null)
                return;

            // Rows whose createUserId equals the login user's account open for editing; all others
            // open in preview.
            if (item.createUserId == RalmeNix.Lesson.Service.ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
                this.OnEditLessonCommandExecute(sender);
            else
                this.OnPreviewLessonCommandExecute(sender);
        }

        /// <summary>
        /// The activity points at the context package's contentId, while the record carries the
        /// clicked resource's file path and MD5 with isNeedSave false. Both are handed to
        /// PptHelperEx.OpenPPT.
        /// </summary>
        private void OnOpenPPTCommandExecute(LessonResourceInfo data)
        {
            var act = new JsonModel.ActivitieResourceList.ActivitieResourceInfo()
                {
                    resourcesId = _curContextLessonPackageInfo.contentId,
                    primaryObject = _curContextLessonPackageInfo
                };
            var actRecord = new JsonModel.TaskRecord.GetRecordOfTeachingActivity.OutdatedCourseRecord()
            {
                isNeedSave = false,
                filePath = data.file.filePath,
                fileMd5 = data.file.fileMd5,
                primaryObject= data
            };
            var pptHelper = new Utils.PptHelperEx();
            pptHelper.OpenPPT(act, actRecord);
        }
        #endregion
    }
}
