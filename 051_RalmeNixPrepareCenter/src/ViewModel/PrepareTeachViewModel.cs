/*
 * Loads the current user's class lists for the prepare center in pages of eight and exposes them
 * to the view. InitClass restarts paging at page one, clears all four lists and requests the first
 * page. Callback then fills the recent, teaching and other lists on the dispatcher, picks which
 * list is shown first, copies up to two distinct classes into MainClassList and decides whether
 * the more control shows. SelectMoreCommand first expands the more area and, on later presses,
 * calls GetClassNextPage, whose callback appends only further other classes. A finish-class
 * message reloads everything through InitClass, and IsInitClass is shared by both request paths to
 * refuse a second request while one is being issued.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Teach.getAllClassList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.PrepareCenter.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.PrepareCenter.ViewModel
{
    public class PrepareTeachViewModel : ViewModelBase
    {
        #region private member
        /// <summary>
        /// Page number last requested; InitClass sets it to 1 and each next-page request increments
        /// it first, so page two is the first page SelectMore fetches.
        /// </summary>
        private int                                                _classPageNum;
        /// <summary>
        /// Page size sent with every request, and also the cap Callback applies to the recent list.
        /// </summary>
        private const int                                          ClassPageSize = 8;
        /// <summary>
        /// The totalNum of the first-page response; SelectMoreCommand_Excute compares the
        /// other-list count against it to hide the more control.
        /// </summary>
        private int                                                _totalNumber;
        private string                                             _currentScreen;
        private ObservableCollection<ClassInfo>                    _recentClassList;
        private ObservableCollection<ClassInfo>                    _teachClassList;
        private ObservableCollection<ClassInfo>                    _otherclassList;
        private ObservableCollection<ClassInfo>                    _mainclassList;
        private Visibility                                         _moreClassVisible;
        /// <summary>
        /// The first of the three lists that has items, checked in the order recent, teaching,
        /// other; NoneList when all are empty or no response has arrived yet.
        /// </summary>
        private FirstUnEmptyListEnum                               _firstUnEmptyList = FirstUnEmptyListEnum.NoneList;
        private bool                                               _moreClassExpanded;
        private Visibility                                         _loadingVisibility;

        #endregion private member

        #region construct

        /// <summary>
        /// Registers this instance for the finish-class completed message, so a finished class
        /// triggers a fresh load of all lists.
        /// </summary>
        public PrepareTeachViewModel()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger()
            .Register(SystemProcessMsg.MSG_FINISHCLASS_COMPLETED, FinishClassCallback, this);
        }

        /// <summary>
        /// Runs InitClass through the dispatcher because it clears and rebinds observable
        /// collections.
        /// </summary>
        private void FinishClassCallback()
        {
            DispatcherInvoke(InitClass);
        }

        #endregion construct

        #region public member

        public bool IsInitClass { get; set; }
        /// <summary>
        /// Every assignment, even of the same value, raises change notification and is copied into
        /// the shared prepare context's CurrentScreen.
        /// </summary>
        public string CurrentScreen
        {
            get
            {
                return _currentScreen;
            }
            set
            {
                _currentScreen = value;
                RaisePropertyChanged("CurrentScreen");
                PrepareCenterBootstrapper.PrepareContext.CurrentScreen = value;
            }
        }
        /// <summary>
        /// 最近班级
        /// </summary>
        public ObservableCollection<ClassInfo> RecentClassList
        {
            get
            {
                // Created lazily so the Clear calls in InitClass and the bindings get a collection
                // even before any response.
                return _recentClassList ?? (_recentClassList = new ObservableCollection<ClassInfo>());
            }
            set
            {
                // The same instance raises no notification; Callback assigns a new collection for
                // each response, so each response does raise it.
                if (Equals(_recentClassList, value))
                {
                    return;
                }

                _recentClassList = value;
                RaisePropertyChanged("RecentClassList");
            }
        }

        /// <summary>
        /// 我教的班级
        /// </summary>
        public ObservableCollection<ClassInfo> TeachClassList
        {
            get
            {
                return _teachClassList ?? (_teachClassList = new ObservableCollection<ClassInfo>());
            }
            set
            {
                if (Equals(_teachClassList, value))
                {
                    return;
                }

                _teachClassList = value;
                RaisePropertyChanged("TeachClassList");
            }
        }

        /// <summary>
        /// 其他班级
        /// </summary>
        public ObservableCollection<ClassInfo> OtherClassList
        {
            get
            {
                return _otherclassList ?? (_otherclassList = new ObservableCollection<ClassInfo>());
            }
            set
            {
                if (Equals(value, _otherclassList))
                {
                    return;
                }

                _otherclassList = value;
                RaisePropertyChanged("OtherClassList");
            }
        }

        /// <summary>
        /// Holds up to two distinct classes, chosen from the other three lists by TryAddToMainList.
        /// </summary>
        public ObservableCollection<ClassInfo> MainClassList
        {
            get
            {
                return _mainclassList ?? (_mainclassList = new ObservableCollection<ClassInfo>());
            }
            set
            {
                if (Equals(value, _mainclassList))
                {
                    return;
                }

                _mainclassList = value;
                RaisePropertyChanged("MainClassList");
            }
        }

        public Visibility MoreClassVisisble
        {
            get
            {
                return _moreClassVisible;
            }
            set
            {
                if (_moreClassVisible == value)
                {
                    return;
                }

                _moreClassVisible = value;
                RaisePropertyChanged("MoreClassVisisble");
            }
        }

        public FirstUnEmptyListEnum FirstUnEmptyList
        {
            get
            {
                return _firstUnEmptyList;
            }
            set
            {
                if (value != _firstUnEmptyList)
                {
                    _firstUnEmptyList = value;
                    RaisePropertyChanged("FirstUnEmptyList");
                }
            }
        }

        public bool MoreClassExpanded
        {
            get
            {
                return _moreClassExpanded;
            }
            set
            {
                if (_moreClassExpanded != value)
                {
                    _moreClassExpanded = value;
                    RaisePropertyChanged("MoreClassExpanded");
                }
            }
        }

        public Visibility LoadingVisibility
        {
            get { return _loadingVisibility; }
            set
            {
                if (_loadingVisibility != value)
                {
                    _loadingVisibility = value;
                    RaisePropertyChanged("LoadingVisibility");
                }
            }
        }

        private ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = new RelayCommand(CancelCommand_Execute));
            }
        }
        private ICommand _selectMoreCommand;
        public ICommand SelectMoreCommand
        {
            get
            {
                return _selectMoreCommand ?? (_selectMoreCommand = new RelayCommand(SelectMoreCommand_Excute));
            }
        }

        /// <summary>
        /// Shows more classes in two stages. When the other list is the first non-empty list, each
        /// press fetches the next page; otherwise the first press only expands the section and
        /// later presses fetch. Example: recent is first, totalNum is 10 and the other list holds
        /// 8, so the first press expands without a request and the control stays, because 8 &lt;
        /// 10; the second press requests page 2.
        /// </summary>
        private void SelectMoreCommand_Excute()
        {
            if (FirstUnEmptyList == FirstUnEmptyListEnum.OtherList)
            {
                GetClassNextPage();
            }
            else if (MoreClassExpanded)
            {
                GetClassNextPage();
            }
            if (!MoreClassExpanded)
            {
                MoreClassExpanded = true;

                // On expansion, the control is hidden at once when every class counted by totalNum
                // is already loaded.
                var number = OtherClassList != null && OtherClassList.Any() ? OtherClassList.Count : 0;
                if (number >= _totalNumber)
                {
                    MoreClassVisisble = Visibility.Collapsed;
                }
            }
        }

        private void CancelCommand_Execute()
        {
            CloseWin();
        }

        #endregion public member

        /// <summary>
        /// Returns early while IsInitClass is set; the flag also blocks GetClassNextPage until the
        /// request has been handed to the service.
        /// </summary>
        public void InitClass()
        {
            if (IsInitClass)
            {
                return;
            }

            IsInitClass = true;
            LoadingVisibility = Visibility.Visible;
            // Paging restarts at page one, so a later next-page request continues from page two.
            _classPageNum = 1;
            RecentClassList.Clear();
            TeachClassList.Clear();
            OtherClassList.Clear();
            MainClassList.Clear();

            // orgId is sent empty, and the user is the account of the current login user from the
            // shared prepare context.
            var req = new GetAllClassListReq()
            {
                orgId = string.Empty,
                userName = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount,
                pagination = new Pagination()
                {
                    pageNo = _classPageNum.ToString(),
                    numPerPage = ClassPageSize.ToString(),
                }
            };
            var service = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<GetAllClassListReq, GetAllClassListResp>();
            // Display state is reset before the request so that the more control and expansion
            // from the previous load do not linger until Callback runs.
            FirstUnEmptyList = FirstUnEmptyListEnum.NoneList;
            MoreClassVisisble = Visibility.Collapsed;
            MoreClassExpanded = false;
            service.GetJsonData(req, Callback,true);
            // The flag is cleared as soon as GetJsonData returns, not when Callback runs.
            IsInitClass = false;
        }

        /// <summary>
        /// Fills MainClassList up to two items from the given list in order, skipping any item
        /// whose classId is already present. Callback calls it with recent, then teaching, then
        /// other, so earlier lists win. Example: recent [A] and teaching [A, B, C] give a main list
        /// of [A, B], and the other list adds nothing.
        /// </summary>
        private void TryAddToMainList(ObservableCollection<ClassInfo> list)
        {
            // Null or empty input leaves MainClassList unchanged.
            if (list == null || list.Count == 0) return;
            int index = 0;
            while (MainClassList.Count < 2 && index < list.Count)
            {
                var item = list[index++];
                if (MainClassList.FirstOrDefault(o => o != null && item != null && o.classId.Equals(item.classId)) == null)
                    MainClassList.Add(item);
            }
        }

        /// <summary>
        /// Handles the first page. A failed call (isSuccess false) leaves the lists empty and the loading
        /// indicator visible.
        /// </summary>
        private void Callback(bool isSuccess, GetAllClassListResp resp, Exception arg3)
        {
            if (isSuccess)
            {
                DispatcherUtils.Invoke(new Action(() =>
                {
                    if (resp != null)
                    {
                        // This total is reused by SelectMoreCommand_Excute to decide when all
                        // classes are loaded.
                        _totalNumber = resp.totalNum;
                        FirstUnEmptyList = FirstUnEmptyListEnum.NoneList;
                        if (resp.recentClassList != null)
                        {
                            RecentClassList = resp.recentClassList.ToObservableCollection();
                            if (RecentClassList.Any())
                            {
                                FirstUnEmptyList = FirstUnEmptyListEnum.RecentList;
                                // Trims the recent list to the page size by removing the item at
                                // index 8 until 8 remain; with 11 items, the last three are
                                // removed.
                                while (RecentClassList.Count > ClassPageSize)
                                {
                                    RecentClassList.RemoveAt(ClassPageSize);
                                }
                                TryAddToMainList(RecentClassList);
                            }
                        }
                        if (resp.teachingClassList != null)
                        {
                            // Teaching classes and other classes are sorted by className
                            // descending; a list becomes the first list only if no earlier list
                            // had items.
                            TeachClassList =
                                resp.teachingClassList.OrderByDescending(t => t.className).ToObservableCollection();
                            if (TeachClassList.Any() && FirstUnEmptyList == FirstUnEmptyListEnum.NoneList)
                            {
                                FirstUnEmptyList = FirstUnEmptyListEnum.TeachList;
                            }
                            TryAddToMainList(TeachClassList);
                        }
                        if (resp.otherClassList != null)
                        {
                            OtherClassList = resp.otherClassList.OrderByDescending(t => t.className).ToObservableCollection();
                            if (OtherClassList.Any() && FirstUnEmptyList == FirstUnEmptyListEnum.NoneList)
                            {
                                FirstUnEmptyList = FirstUnEmptyListEnum.OtherList;
                            }
                            TryAddToMainList(OtherClassList);
                        }
                    }

                    // The more control is shown only when something lies beyond the first
                    // non-empty list. With recent first, that means teaching or other items; with
                    // teaching first, other items; with other first, any other items. When no list
                    // has items it is collapsed, and cases that set nothing keep the Collapsed
                    // value from InitClass.
                    switch (FirstUnEmptyList)
                    {
                        case FirstUnEmptyListEnum.RecentList:
                            {
                                if (TeachClassList != null && TeachClassList.Any())
                                {
                                    MoreClassVisisble = Visibility.Visible;
                                }
                                else if (OtherClassList != null && OtherClassList.Any())
                                {
                                    MoreClassVisisble = Visibility.Visible;
                                }
                            }
                            break;
                        case FirstUnEmptyListEnum.TeachList:
                            {
                                if (OtherClassList != null && OtherClassList.Any())
                                {
                                    MoreClassVisisble = Visibility.Visible;
                                }
                            }
                            break;
                        case FirstUnEmptyListEnum.OtherList:
                            {
                                if (OtherClassList != null && OtherClassList.Any())
                                {
                                    MoreClassVisisble = Visibility.Visible;
                                }
                                else
                                {
                                    MoreClassVisisble = Visibility.Collapsed;
                                }
                            }
                            break;
                        default:
                            {
                                MoreClassVisisble = Visibility.Collapsed;
                            }
                            break;
                    }

                    // Loading is hidden on every successful response, including one with a null
                    // body.
                    LoadingVisibility = Visibility.Collapsed;
                }));
            }
        }

        /// <summary>
        /// Closes the owning window if there is one, then clears the window service reference.
        /// </summary>
        private void CloseWin()
        {
            var ownWin = OwnWindowService.GetOwnWindow();
            if (ownWin != null)
            {
                ownWin.Close();
                OwnWindowService = null;
            }
        }

        #region get class next page

        /// <summary>
        /// Requests the next page with the same user and page size as InitClass, and is skipped
        /// while IsInitClass is set.
        /// </summary>
        private void GetClassNextPage()
        {
            if (IsInitClass)
            {
                return;
            }

            IsInitClass = true;

            // Incremented before the request, so each call asks for the page after the last one
            // requested.
            _classPageNum++;

            var req = new GetAllClassListReq()
            {
                orgId = string.Empty,
                userName = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount,
                pagination = new Pagination()
                {
                    pageNo = _classPageNum.ToString(),
                    numPerPage = ClassPageSize.ToString(),
                }
            };

            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                <GetAllClassListReq, GetAllClassListResp>();

            service.GetJsonData(req, GetClassNextPageCallback, true);
            IsInitClass = false;
        }

        /// <summary>
        /// Appends only the other classes from a later page; any recent or teaching entries in the
        /// response are ignored. A failed call or a null response changes nothing.
        /// </summary>
        private void GetClassNextPageCallback(bool isSuccess, GetAllClassListResp resp, Exception e)
        {
            if (!isSuccess)
            {
                return;
            }
            if (resp == null)
            {
                return;
            }
            //add other
            if (resp.otherClassList != null && resp.otherClassList.Any())
            {
                // The append runs on the dispatcher because OtherClassList is bound to the view.
                DispatcherUtils.Invoke(new Action(() =>
                {
                    OtherClassList.AddRange(resp.otherClassList);
                }));

            }

            // Hides the more control once the loaded other classes reach this response's totalNum;
            // for example, 8 from page one plus 2 from page two with a totalNum of 10 hides it.
            var number = OtherClassList != null && OtherClassList.Any() ? OtherClassList.Count : 0;

            if (number >= resp.totalNum)
            {
                MoreClassVisisble = Visibility.Collapsed;
            }
        }

        #endregion get class next page
    }
}
