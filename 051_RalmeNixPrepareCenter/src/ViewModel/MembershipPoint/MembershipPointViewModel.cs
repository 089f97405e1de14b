/*
 * Backs a membership points page: the load command asks the server for the user's weekly rank and
 * points, fills the list of time-range choices and asks for the first page of point details. Each
 * detail request is built from the current page, the selected category and the selected time
 * range. Its callback runs on the dispatcher and merges per-category totals into IntegralTypeList.
 * It also adds an "all" total, sets TotalCount and either replaces the detail rows or appends to
 * them. CurPageIndex and PageSize are shared by the request builder and the callback: rows are
 * appended only when CurPageIndex is above 1, so a caller loading the next page must raise
 * CurPageIndex before calling InitUserIntegralDetailList.
 */
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.MembershipPoint.getUserIntegralDetailList;
using RalmeNix.JsonModel.MembershipPoint.getUserIntegralWeekRank;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.PrepareCenter.ViewModel.HistoryLesson;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace RalmeNix.PrepareCenter.ViewModel.MembershipPoint
{
    public class MembershipPointViewModel : ViewModelBase
    {
        #region Field
        private ICommand _loadCommand;

        #region 摘要关联

        private string _curWeekRank;

        private DateTime _activeStartTime;

        private DateTime _activeEndTime;

        private DateTime _selectedStartTime;

        private DateTime _selectedActiveEndTime;

        private bool _isSelectedDuration;

        /// <summary>
        /// Set by the ActiveStartTime and ActiveEndTime getters on their first read, after they
        /// have taken the current time from the system time service.
        /// </summary>
        private bool _isInitStartTime = false;

        private bool _isInitEndTime = false;

        #endregion

        #region 事件命令

        private ICommand _durationSelectedChangedCommand;

        private ICommand _setActiveTimeOkCommand;

        private ICommand _typeSelectedChangedCommand;

        #endregion

        private string _rankChange;

        private string _curWeekIntegral;

        private ObservableCollection<TeachDuration> _teachDurationList;

        private TeachDuration _currentDuration;

        private bool _isSetActiveTimeShow;

        private ObservableCollection<IntegralType> _integralTypeList;

        private ObservableCollection<IntegralDetail> _integralDetailList;

        private int _totalCount;

        private int _curPageIndex;

        private int _pageSize;

        /// <summary>
        /// Holds the isClear argument of the most recent detail request.
        /// </summary>
        private bool _isClear;

        private string _loginUserHeadIco;


        #endregion

        #region Constructors

        /// <summary>
        /// PageSize starts at 6, but each successful detail callback replaces it with the server's
        /// numberPerPage.
        /// </summary>
        public MembershipPointViewModel()
        {
            PageSize = 6;
            CurPageIndex = 1;

            // The starting category has an empty integraId, which InitUserIntegralDetailList
            // treats as "no category filter". This object is not the "All" entry that the callback
            // later inserts into IntegralTypeList.
            SelectedIntegralType = new IntegralType { integraId = "", integraName = LanguageFactory.GetStringByKey("GlobalLanguage_All"), IsChecked = true };

            // If the login user has no local face path, LoginUserHeadIco falls back to the bundled
            // default image when read.
            LoginUserHeadIco = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.faceLocalPath;
        }

        #endregion


        #region Commands

        public ICommand LoadCommand
        {
            get { return _loadCommand ?? (_loadCommand = new RelayCommand(LoadCommand_Execute)); }
        }

        public ICommand DurationSelectedChangedCommand
        {
            get { return _durationSelectedChangedCommand ?? (_durationSelectedChangedCommand = new RelayCommand(DurationSelectedChangedCommand_Execute)); }
        }

        public ICommand SetActiveTimeOkCommand
        {
            get { return _setActiveTimeOkCommand ?? (_setActiveTimeOkCommand = new RelayCommand(SetActiveTimeOkCommand_Execute)); }
        }

        private void DurationSelectedChangedCommand_Execute()
        {
            
        }

        public ICommand TypeSelectedChangedCommand
        {
            get { return _typeSelectedChangedCommand ?? (_typeSelectedChangedCommand = new RelayCommand(TypeSelectedChangedCommand_Execute)); }
        }

        /// <summary>
        /// A category change reloads from page 1, because isClear true resets CurPageIndex and the
        /// callback then replaces the detail rows instead of appending.
        /// </summary>
        private void TypeSelectedChangedCommand_Execute()
        {
            InitUserIntegralDetailList(true);
        }

        /// <summary>
        /// Confirms a custom date range. It hides the picker, marks a duration as chosen, and
        /// copies the picker's ActiveStartTime/ActiveEndTime into the Selected times that the
        /// request reads. It then reloads from page 1. The copied dates are only sent when
        /// CurrentDuration is the Option (custom) entry.
        /// </summary>
        private void SetActiveTimeOkCommand_Execute()
        {
            IsSetActiveTimeShow = false;
            _isSelectedDuration = true;
            IsSelectedDuration = _isSelectedDuration;
            SelcetedStartTime = ActiveStartTime;
            SelcetedActiveEndTime = ActiveEndTime;
            InitUserIntegralDetailList(true);
        }


        /// <summary>
        /// Starts three independent steps: two asynchronous server requests and the local filling
        /// of TeachDurationList. The detail request uses isClear false, so it keeps the current
        /// CurPageIndex, which is 1 after construction.
        /// </summary>
        private void LoadCommand_Execute()
        {
            InitUserIntegralWeekRank();
            InitTeachDuration();
            InitUserIntegralDetailList(false);
        }



        #endregion 

        #region Methods

        #region getUserIntegralWeekRank接口

        public string CurWeekRank
        {
            get { return _curWeekRank; }
            set
            {
                _curWeekRank = value;
                RaisePropertyChanged("CurWeekRank");
            }
        }

        public string RankChange
        {
            get { return _rankChange; }
            set
            {
                _rankChange = value;
                RaisePropertyChanged("RankChange");
            }
        }

        public string CurWeekIntegral
        {
            get { return _curWeekIntegral; }
            set
            {
                // A null value from the server is stored as "0", so the page and the score-refresh
                // message show zero rather than nothing.
                if (value == null)
                {
                    _curWeekIntegral = "0";
                }
                else
                {
                    _curWeekIntegral = value;
                }
                RaisePropertyChanged("CurWeekIntegral");
            }
        }

        private void InitUserIntegralWeekRank()
        {
            GetUserIntegralWeekRankReq getUserIntegralWeekRankReq = new GetUserIntegralWeekRankReq();
            getUserIntegralWeekRankReq.userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetUserIntegralWeekRankReq, GetUserIntegralWeekRankResp>().GetJsonData(getUserIntegralWeekRankReq, GetUserIntegralWeekRankCallback, true);
        }

        /// <summary>
        /// The service callback is marshalled onto the dispatcher before any bound property is
        /// touched. On failure, or when the response or its userIntegralWeekRank is null, the
        /// earlier values stay.
        /// </summary>
        private void GetUserIntegralWeekRankCallback(bool ret, GetUserIntegralWeekRankResp getUserIntegralWeekRankResp, Exception exception)
        {
            DispatcherUtils.Invoke(() =>
            {
                if (ret && getUserIntegralWeekRankResp != null && getUserIntegralWeekRankResp.userIntegralWeekRank != null)
                {
                    CurWeekRank = getUserIntegralWeekRankResp.userIntegralWeekRank.curWeekRank;
                    CurWeekIntegral = getUserIntegralWeekRankResp.userIntegralWeekRank.curWeekIntegral;
                    // Broadcasts the weekly points to other listeners. CurWeekIntegral is read
                    // after its setter has run, so a null from the server goes out as "0".
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_REFRESH_USER_SCORE, CurWeekIntegral);
                    RankChange = getUserIntegralWeekRankResp.userIntegralWeekRank.rankChange;
                }
            });
        }

        #endregion

        #region getUserIntegralDetailList接口

        public DateTime ActiveStartTime
        {
            get
            {
                if (!_isInitStartTime)
                {
                    // On first read the picker's start defaults to the current time from the
                    // system time service rather than to DateTime's default value.
                    _activeStartTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                    _isInitStartTime = true;
                }
                return _activeStartTime;
            }
            set
            {
                _activeStartTime = value;
                RaisePropertyChanged("ActiveStartTime");
            }
        }

        public DateTime ActiveEndTime
        {
            get
            {
                if (!_isInitEndTime)
                {
                    // Same lazy default as ActiveStartTime: the current system time on first read.
                    _activeEndTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                    _isInitEndTime = true;
                }
                return _activeEndTime;
            }
            set
            {
                _activeEndTime = value;
                RaisePropertyChanged("ActiveEndTime");
            }
        }

        /// <summary>
        /// Keeps DateTime's default value until SetActiveTimeOkCommand copies ActiveStartTime into
        /// it.
        /// </summary>
        public DateTime SelcetedStartTime
        {
            get { return _selectedStartTime; }
            set
            {
                _selectedStartTime = value;
                RaisePropertyChanged("SelcetedStartTime");
            }
        }

        public DateTime SelcetedActiveEndTime
        {
            get { return _selectedActiveEndTime; }
            set
            {
                _selectedActiveEndTime = value;
                RaisePropertyChanged("SelcetedActiveEndTime");
            }
        }

        public bool IsSelectedDuration
        {
            get { return _isSelectedDuration; }
            set
            {
                _isSelectedDuration = value;
                RaisePropertyChanged("IsSelectedDuration");
            }
        }

        public ObservableCollection<TeachDuration> TeachDurationList
        {
            get { return _teachDurationList ?? (_teachDurationList = new ObservableCollection<TeachDuration>()); }
            set
            {
                _teachDurationList = value;
                RaisePropertyChanged("TeachDurationList");
            }
        }

        public TeachDuration CurrentDuration
        {
            get { return _currentDuration; }
            // No change notification is raised here, so the view is not told when this value is
            // replaced from code.
            set { _currentDuration = value; }
        }

        public bool IsSetActiveTimeShow
        {
            get { return _isSetActiveTimeShow; }
            set
            {
                _isSetActiveTimeShow = value;
                RaisePropertyChanged("IsSetActiveTimeShow");
            }
        }

        public ObservableCollection<IntegralType> IntegralTypeList
        {
            get { return _integralTypeList ?? (_integralTypeList = new ObservableCollection<IntegralType>()); }
            set
            {
                _integralTypeList = value;
                RaisePropertyChanged("IntegralTypeList");
            }
        }

        public ObservableCollection<IntegralDetail> IntegralDetailList
        {
            get { return _integralDetailList ?? (_integralDetailList = new ObservableCollection<IntegralDetail>()); }
            set
            {
                _integralDetailList = value;
                RaisePropertyChanged("IntegralDetailList");
            }
        }

        public int TotalCount
        {
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                RaisePropertyChanged("TotalCount");
            }
        }

        public int CurPageIndex
        {
            get { return _curPageIndex; }
            set
            {
                _curPageIndex = value;
                RaisePropertyChanged("CurPageIndex");
            }
        }

        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                RaisePropertyChanged("PageSize");
            }
        }

        public IntegralType SelectedIntegralType { get; set; }

        /// <summary>
        /// Builds the detail request. dateRange stays "0" when no duration is chosen or when the
        /// "All" duration is chosen. The custom (Option) entry sends "4" plus yyyy-MM-dd start and
        /// end dates taken from the Selected times. Any other entry sends its own DurationType
        /// string as dateRange. limit is the current PageSize.
        /// </summary>
        public void InitUserIntegralDetailList(bool isClear = false)
        {
            _isClear = isClear;
            GetUserIntegralDetailListReq getUserIntegralDetailListReq = new GetUserIntegralDetailListReq
            {
                userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                dateRange = "0",
                limit = PageSize.ToString()
            };
            if (_isClear)
            {
                CurPageIndex = 1;
            }
            // offset is the zero-based page index, not a row count: page 3 sends offset "2"
            // whatever PageSize is.
            getUserIntegralDetailListReq.offset = (CurPageIndex - 1).ToString();
            // Only a non-empty integraId adds a category filter; the "All" entry with an empty id
            // asks for every category.
            if (SelectedIntegralType != null && !string.IsNullOrEmpty(SelectedIntegralType.integraId))
            {
                getUserIntegralDetailListReq.categoryIdList = new List<string> { SelectedIntegralType.integraId };
            }
            if (CurrentDuration != null)
            {
                if (CurrentDuration.DurationType == EnumUtils.EnumToString(TeachDurationEnum.Option))
                {
                    getUserIntegralDetailListReq.startTime = SelcetedStartTime.ToString("yyyy-MM-dd");
                    getUserIntegralDetailListReq.endTime = SelcetedActiveEndTime.ToString("yyyy-MM-dd");
                    getUserIntegralDetailListReq.dateRange = "4";
                }
                else if (CurrentDuration.DurationType != EnumUtils.EnumToString(TeachDurationEnum.All))
                {
                    getUserIntegralDetailListReq.dateRange = CurrentDuration.DurationType;
                }
            }
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetUserIntegralDetailListReq, GetUserIntegralDetailListResp>().GetJsonData(getUserIntegralDetailListReq, GetUserIntegralDetailListCallback, true);
        }

        /// <summary>
        /// Handles the detail response on the dispatcher. It refreshes the category totals first,
        /// then the paging counts, then the rows, all in that order.
        /// </summary>
        private void GetUserIntegralDetailListCallback(bool ret, GetUserIntegralDetailListResp getUserIntegralDetailListResp, Exception exception)
        {
            DispatcherUtils.Invoke(() =>
            {
                if (ret && getUserIntegralDetailListResp != null)
                {
                    IntegralType integralType = new IntegralType();
                    int allIntegraValue = 0;
                    // Sums every category value in the response. Values that fail to parse count
                    // as 0: "5", "abc" and "3" give 8. Categories outside CategoryIdEnum are
                    // included in this sum.
                    if (getUserIntegralDetailListResp.integralTypeList != null)
                    foreach (var item in getUserIntegralDetailListResp.integralTypeList)
                    {
                        int integraValue;
                        int.TryParse(item.integraValue, out integraValue);
                        allIntegraValue += integraValue;
                    }

                    // Builds one entry for each CategoryIdEnum value, so the list holds every
                    // known category even if the response leaves some out. A missing category gets
                    // value "0" and its display name from the enum.
                    foreach (CategoryIdEnum categoryId in Enum.GetValues(typeof(CategoryIdEnum)))
                    {
                        bool isHaveType = false;
                        IntegralType intergalType = new IntegralType();
                        if (getUserIntegralDetailListResp.integralTypeList != null)
                        foreach (var item in getUserIntegralDetailListResp.integralTypeList)
                        {
                            if (item.integraId == EnumUtils.EnumToString(categoryId))
                            {
                                isHaveType = true;
                                intergalType.integraValue = item.integraValue;
                                intergalType.integraId = item.integraId;
                                intergalType.integraName = item.integraName;
                                break;
                            }
                        }
                        if (!isHaveType)
                        {
                            intergalType.integraValue = "0";
                            intergalType.integraId = EnumUtils.EnumToString(categoryId);
                            intergalType.integraName = EnumUtils.DisplayToString(categoryId);
                        }


                        //更新类型列表
                        bool isContainType = false;
                        // Existing entries are updated in place and only their integraValue
                        // changes. The same objects, with their IsChecked state, stay bound; new
                        // categories are appended.
                        foreach (var item in IntegralTypeList)
                        {
                            if (item.integraId == intergalType.integraId)
                            {
                                item.integraValue = intergalType.integraValue;
                                isContainType = true;
                                break;
                            }
                        }
                        if (!isContainType)
                        {
                            IntegralTypeList.Add(intergalType);
                        }
                    }
                    //全部类型
                    bool isAll = false;
                    // The "All" entry is recognised by its empty integraId. It is created once,
                    // checked, and placed first; after that, only its value is refreshed.
                    foreach (var item in IntegralTypeList)
                    {
                        if (item.integraId == "")
                        {
                            item.integraValue = allIntegraValue.ToString();
                            isAll = true;
                            break;
                        }
                    }

                    if (!isAll)
                    {
                        integralType.integraValue = allIntegraValue.ToString();
                        integralType.integraId = "";
                        integralType.integraName = LanguageFactory.GetStringByKey("GlobalLanguage_All");
                        integralType.IsChecked = true;
                        IntegralTypeList.Insert(0, integralType);
                    }

                    //总条数
                    int numPerPage;
                    // If numberPerPage is missing or not a number, TryParse yields 0, PageSize
                    // becomes 0, and the next request sends limit "0".
                    int.TryParse(getUserIntegralDetailListResp.numberPerPage, out numPerPage);
                    PageSize = numPerPage;
                    // Without totalCount, the count is estimated from whole pages: totalPageNum
                    // "4" with PageSize 6 gives TotalCount 24.
                    if (string.IsNullOrEmpty(getUserIntegralDetailListResp.totalCount))
                    {
                        int totalPageNum;
                        int.TryParse(getUserIntegralDetailListResp.totalPageNum, out totalPageNum);
                        TotalCount = totalPageNum * PageSize;
                    }
                    else
                    {
                        int totalCount;
                        int.TryParse(getUserIntegralDetailListResp.totalCount, out totalCount);
                        TotalCount = totalCount;
                    }

                    if (getUserIntegralDetailListResp.integralDetailList != null)
                    {
                        foreach (var item in getUserIntegralDetailListResp.integralDetailList)
                        {
                            // Positive values get a leading "+" for display, so "12" becomes
                            // "+12", while "0" and "-3" stay as they are. The response items
                            // themselves are changed before being shown.
                            int ivalue;
                            int.TryParse(item.integraValue, out ivalue);
                            if (ivalue > 0)
                            {
                                item.integraValue = "+" + item.integraValue;
                            }
                        }
                        // Later pages are appended to the bound collection. Page 1 replaces the
                        // whole collection, which raises a change notification for
                        // IntegralDetailList.
                        if (CurPageIndex > 1)
                        {
                            CollectionUtils.AddRange(IntegralDetailList, CollectionUtils.ToObservableCollection(getUserIntegralDetailListResp.integralDetailList));
                        }
                        else
                        {
                            IntegralDetailList =
                                CollectionUtils.ToObservableCollection(
                                    getUserIntegralDetailListResp.integralDetailList);
                        }
                    }
                    else
                    {
                        // A response with no detail list clears the rows on any page, including
                        // when loading more.
                        IntegralDetailList.Clear();
                    }

                }
                else
                {
                    // A failed request clears the rows and the count only on page 1, so a failure
                    // while loading more keeps the rows already shown.
                    if (CurPageIndex == 1)
                    {
                        IntegralDetailList.Clear();
                        TotalCount = 0;
                    }
                }
            });
        }


        #endregion

        #region login head

        public string LoginUserHeadIco
        {
            // With no path set, the getter stores and returns the pack URI of the default head
            // image in the shared UI resources assembly.
            get { return _loginUserHeadIco ?? (_loginUserHeadIco = @"/RalmeNix.UIResources;component/Resources/Images/HeadDefault.png"); }
            set
            {
                _loginUserHeadIco = value;
                RaisePropertyChanged("LoginUserHeadIco");
            }
        }


        #endregion


        #region 时间周期列表

        /// <summary>
        /// Appends the five choices in this order: Week, Month, Term, All, Custom. No existing
        /// entries are removed, so each call adds five more. InitUserIntegralDetailList compares
        /// each DurationType with EnumToString of All and Option to decide what to send.
        /// </summary>
        private void InitTeachDuration()
        {
            //周
            TeachDuration duration = new TeachDuration
            {
                DurationName = LanguageFactory.GetStringByKey("PrepareCenter_TheWeek"),
                DurationType = EnumUtils.EnumToString(TeachDurationEnum.Week)
            };
            TeachDurationList.Add(duration);
            //月
            TeachDuration duration1 = new TeachDuration
            {
                DurationName = LanguageFactory.GetStringByKey("PrepareCenter_TheMonth"),
                DurationType = EnumUtils.EnumToString(TeachDurationEnum.Month)
            };
            TeachDurationList.Add(duration1);
            //学期
            TeachDuration duration2 = new TeachDuration
            {
                DurationName = LanguageFactory.GetStringByKey("GlobalLanguage_ThisTerm"),
                DurationType = EnumUtils.EnumToString(TeachDurationEnum.Term)
            };
            TeachDurationList.Add(duration2);
            //全部
            TeachDuration duration3 = new TeachDuration
            {
                DurationName = LanguageFactory.GetStringByKey("GlobalLanguage_All"),
                DurationType = EnumUtils.EnumToString(TeachDurationEnum.All)
            };
            TeachDurationList.Add(duration3);
            //时间
            TeachDuration duration4 = new TeachDuration
            {
                DurationName = LanguageFactory.GetStringByKey("GlobalLanguage_Custom"),
                DurationType = EnumUtils.EnumToString(TeachDurationEnum.Option)
            };
            TeachDurationList.Add(duration4);
        }

        #endregion

        #endregion

    }
}
