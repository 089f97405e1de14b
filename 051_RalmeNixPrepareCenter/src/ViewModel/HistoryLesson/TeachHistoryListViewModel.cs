/*
 * Drives a filtered, paged list of teaching records. InitData fills the class, subject, duration
 * and record-type choices, picks a default in each, then enables searching and starts the first
 * search; until then every DoSearch call made by a filter setter returns at once. Changing a
 * filter, the search command, the custom time confirmation or a finished clear of a record each
 * run DoSearch(true), which empties the list and requests page one. The reply is appended on the
 * dispatcher thread. Other commands open a detail dialog for one record or ask the server to clear
 * its data.
 */
using RalmeNix.LaunchMVVM.Collection;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage;
using RalmeNix.JsonModel.LessonPackage.ClearTeachingData;
using RalmeNix.JsonModel.LessonPackage.GetTeachRecordList;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Teach.getAllClassList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.PrepareCenter.View.HistoryLesson;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static AddinService.Interface.CoreService;
using AddinService.Enum.ResourceCenter;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.LaunchMVVM.ViewModel;
using AddinService.Interface.Lesson;
using RalmeNix.JsonModel.Dimension.GetSubjectList;
using RalmeNix.Utils;

namespace RalmeNix.PrepareCenter.ViewModel.HistoryLesson
{
    public class TeachHistoryListViewModel : ModelBase
    {

        #region ==班级筛选

        private DictInfoViewModel _selectedClass;

        public DictInfoViewModel SelectedClass
        {
            get { return _selectedClass; }
            set
            {
                // No equality check here, so assigning the already selected item again still
                // starts a new search from page one.
                _selectedClass = value;
                RaisePropertyChanged("SelectedClass");
                DoSearch(true);
            }
        }

        private ObservableCollection<DictInfoViewModel> _classList;

        public ObservableCollection<DictInfoViewModel> ClassList
        {
            get { return _classList; }
            set { _classList = value; RaisePropertyChanged("ClassList"); }
        }

        #endregion

        #region ==学科筛选

        private DictInfoViewModel _selectedSubject;

        public DictInfoViewModel SelectedSubject
        {
            get { return _selectedSubject; }
            set
            {
                _selectedSubject = value;
                RaisePropertyChanged("SelectedSubject");
                DoSearch(true);
            }
        }

        private ObservableCollection<DictInfoViewModel> _subjectList;

        public ObservableCollection<DictInfoViewModel> SubjectList
        {
            get { return _subjectList; }
            set { _subjectList = value; RaisePropertyChanged("SubjectList"); }
        }

        #endregion

        #region ==记录类型筛选

        private DictInfoViewModel _selectedRecordType;

        public DictInfoViewModel SelectedRecordType
        {
            get { return _selectedRecordType; }
            set
            {
                _selectedRecordType = value;
                RaisePropertyChanged("SelectedRecordType");
                DoSearch(true);
            }
        }

        private ObservableCollection<DictInfoViewModel> _recordTypeList;

        public ObservableCollection<DictInfoViewModel> RecordTypeList
        {
            get { return _recordTypeList; }
            set { _recordTypeList = value; RaisePropertyChanged("RecordTypeList"); }
        }

        #endregion

        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string KeyWords { get; set; }

        /// <summary>
        /// 当前页码
        /// </summary>
        public int CurPageIndex
        {
            // Paging values are kept in ModelBase's named value store rather than in fields;
            // DoSearch sends them as strings in the request's pagination.
            get { return GetValue<int>("CurPageIndex"); }
            set { SetValue("CurPageIndex", value); }
        }

        /// <summary>
        /// 每页行数
        /// </summary>
        public int PageSize
        {
            get { return GetValue<int>("PageSize"); }
            set { SetValue("PageSize", value); }
        }

        /// <summary>
        /// 总数
        /// </summary>
        public int TotalCount
        {
            get { return GetValue<int>("TotalCount"); }
            set { SetValue("TotalCount", value); }
        }

        #region ==备课记录

        private ObservableCollection<TeachingRecord> _teachingRecordList;

        public ObservableCollection<TeachingRecord> TeachingRecordList
        {
            get
            {
                // Created on first read, so DoSearch can clear or append without a null check even
                // before any reply.
                return _teachingRecordList ?? (_teachingRecordList = new ObservableCollection<TeachingRecord>());
            }

            set
            {
                _teachingRecordList = value;
                RaisePropertyChanged("TeachingRecordList");
            }
        }

        #endregion

        #region ==教学时间

        private TeachDuration _currentDuration;
        public TeachDuration CurrentDuration
        {
            get { return _currentDuration; }
            set
            {
                _currentDuration = value;
                RaisePropertyChanged("CurrentDuration");
                // The setter dereferences the new value, so it must not be null. For DurationType
                // "3" no search starts from here; the list then stays as it is until another
                // trigger, such as SetActiveTimeOkCommand or SearchCommand, runs DoSearch.
                if (_currentDuration.DurationType != "3")
                {
                    DoSearch(true);
                }
            }
        }

        private bool _isSetActiveTimeShow;

        public bool IsSetActiveTimeShow
        {
            get { return _isSetActiveTimeShow; }
            set { _isSetActiveTimeShow = value; RaisePropertyChanged("IsSetActiveTimeShow"); }
        }

        private bool _isInitStartTime;
        private DateTime _activeStartTime;

        public DateTime ActiveStartTime
        {
            get
            {
                // On first read the value is taken from the system time service's current time;
                // later reads return the stored value until a setter replaces it.
                if (!_isInitStartTime)
                {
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

        private bool _isInitEndTime;
        private DateTime _activeEndTime;

        public DateTime ActiveEndTime
        {
            get
            {
                if (!_isInitEndTime)
                {
                    _activeEndTime = BusinessLaunchCommonFactory.GetInstance().GetSystemTimeService().GetNow();
                    _isInitEndTime = true;
                }
                return _activeEndTime;
            }
            set
            {
                // Reading ActiveStartTime here also triggers its first-time initialization. An end
                // at or before the start is refused only when it falls on a different day. For
                // example, with the start at 14:00, an end of 09:00 on the same day is kept, but
                // an end on the day before shows the popup and leaves the old value without a
                // change notification.
                if (ActiveStartTime >= value)
                {
                    //不在同一天时提示 并不赋值
                    if (ActiveStartTime.ToShortDateString() != value.ToShortDateString())
                    {
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EndTimeSholdGreate"),
                                       true);
                        return;
                    }
                }
                _activeEndTime = value;
                RaisePropertyChanged("ActiveEndTime");
            }
        }

        private DateTime _selectedStartTime;
        public DateTime SelcetedStartTime
        {
            get
            {
                // Filled only by SetActiveTimeOkCommandExecute; DoSearch uses it and
                // SelcetedEndTime only for the custom duration type.
                return _selectedStartTime;
            }
            set
            {
                _selectedStartTime = value;
                RaisePropertyChanged("SelcetedStartTime");
            }
        }

        private DateTime _selectedEndTime;
        public DateTime SelcetedEndTime
        {
            get
            {
                return _selectedEndTime;
            }
            set
            {
                _selectedEndTime = value;
                RaisePropertyChanged("SelcetedEndTime");
            }
        }

        private bool _isSelectedDuration;
        public bool IsSelectedDuration
        {
            get { return _isSelectedDuration; }
            set
            {
                _isSelectedDuration = value;
                RaisePropertyChanged("IsSelectedDuration");
            }
        }

        private ObservableCollection<TeachDuration> _teachDurationList;
        public ObservableCollection<TeachDuration> TeachDurationList
        {
            get { return _teachDurationList ?? (_teachDurationList = new ObservableCollection<TeachDuration>()); }
            set { _teachDurationList = value; RaisePropertyChanged("TeachDurationList"); }
        }

        #endregion

        /// <summary>
        /// 空数据页面显示
        /// </summary>
        private Visibility _nullDataVisible;
        public Visibility NullDataVisible
        {
            get { return _nullDataVisible; }
            set { _nullDataVisible = value; RaisePropertyChanged("NullDataVisible"); }
        }

        public ICommand SearchCommand { get; set; }

        public ICommand SetActiveTimeOkCommand { get; set; }

        public ICommand OnPreviewLessonCommand { get; set; }

        public ICommand OnClearDataCommand { get; set; }

        public TeachHistoryListViewModel()
        {
            // Commands are wired here, but no data is loaded until InitData is called.
            NullDataVisible = Visibility.Collapsed;
            SearchCommand = new RelayCommand(OnSearchCommandExecute);
            SetActiveTimeOkCommand = new RelayCommand(SetActiveTimeOkCommandExecute);
            OnPreviewLessonCommand = new RelayCommand<FrameworkElement>(OnPreviewLessonCommandExecute);
            OnClearDataCommand = new RelayCommand<TeachingRecord>(OnClearDataCommandExecute);
        }

        private bool _isInitOk = false;
        /// <summary>
        /// The four list builders run before _isInitOk is set, so the default selections they
        /// assign do not each fire a search. Exactly one search then starts at the end, with 18
        /// rows per page. Calling this again appends four more entries to TeachDurationList,
        /// because GetTimeList adds to the existing collection.
        /// </summary>
        public void InitData()
        {
            GetClassList();
            GetSubjectList();
            GetTimeList();
            GetTypeList();
            _isInitOk = true;
            PageSize = 18;
            CurPageIndex = 1;
            TotalCount = 0;
            DoSearch(true);
        }

        #region ==班级列表
        private void GetClassList()
        {
            // The first entry has an empty DictValue, which DoSearch treats as no class filter;
            // selecting it here only runs DoSearch, which returns early during InitData.
            AsyncObservableCollection<DictInfoViewModel> temp = new AsyncObservableCollection<DictInfoViewModel>();

            temp.Add(new DictInfoViewModel(null)
            {
                DictName = LanguageFactory.GetStringByKey("GlobalLanguage_AllClass"),
                DictValue = ""
            });

            ClassList = temp;
            SelectedClass = ClassList[0];

            // Asks for the current login user's teaching classes with an empty orgId. If the reply
            // fails or has no class list, ClassList keeps only the all-classes entry.
            var req = new GetAllClassListReq
            {
                orgId = string.Empty,
                userName = PrepareCenterBootstrapper.PrepareContext.CurrentLoginUser.UserInfo.userAccount
            };

            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAllClassListReq, GetAllClassListResp>().
                GetJsonData(req, (b, resp, arg3) =>
                {
                    if (!b)
                    {
                        return;
                    }

                    if (resp.teachingClassList == null)
                    {
                        return;
                    }

                    // Classes are appended in reply order to the collection already bound as
                    // ClassList, after the all-subject default is in place.
                    foreach (ClassInfo info in resp.teachingClassList)
                    {
                        ClassList.Add(new DictInfoViewModel(null)
                        {
                            DictName = info.className,
                            DictValue = info.classId
                        });
                    }
                }, true);
        }

        #endregion

        #region ==学科列表

        private void GetSubjectList()
        {
            // Without teaching info the method leaves SubjectList and SelectedSubject unset;
            // DoSearch tolerates a null SelectedSubject and sends no subject filter.
            if (ContextService.AddInDataCtx.UserTeachingInfo == null)
            {
                return;
            }

            SubjectList =
                new ObservableCollection<DictInfoViewModel>
                {
                    new DictInfoViewModel(null)
                    {
                        DictValue = "",
                        DictName = LanguageFactory.GetStringByKey("PrepareCenter_AllSubject")
                    }
                };
            SelectedSubject = SubjectList[0];

            //从字典中取学科信息
            string secId = ContextService.AddInDataCtx.UserTeachingInfo.paragraphid;
            
            // The user's paragraphid is matched against each section's sectionId in the dictionary
            // service. When no section matches, only the all-subjects entry stays.
            Section section = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject().FirstOrDefault(o => o.sectionId == secId);
            
            if(section!=null)
            {
                foreach (SubjectInfo subject in section.subjectList)
                {
                    SubjectList.Add(new DictInfoViewModel(null)
                    {
                        DictName = subject.subjectName,
                        DictValue = subject.subjectId
                    });
                }
            }
        }

        #endregion

        #region ==时间列表
        private void GetTimeList()
        {
            // Entries are added in a fixed order (Week, Month, All, Option), so index 1 below is
            // the Month entry. DoSearch compares DurationType against the same EnumToString
            // values.
            var week = new TeachDuration()
            {
                DurationName = LanguageFactory.GetStringByKey("GlobalLanguage_Last7Days"),
                DurationType = TeachDurationEnum.Week.EnumToString()
            };
            TeachDurationList.Add(week);

            var month = new TeachDuration()
            {
                DurationName = LanguageFactory.GetStringByKey("GlobalLanguage_Last30Days"),
                DurationType = TeachDurationEnum.Month.EnumToString()
            };
            TeachDurationList.Add(month);

            var all = new TeachDuration()
            {
                DurationName = LanguageFactory.GetStringByKey("GlobalLanguage_All"),
                DurationType = TeachDurationEnum.All.EnumToString()
            };
            TeachDurationList.Add(all);

            var option = new TeachDuration()
            {
                DurationName = LanguageFactory.GetStringByKey("GlobalLanguage_Custom"),
                DurationType = TeachDurationEnum.Option.EnumToString()
            };
            TeachDurationList.Add(option);

            // Assigning through the property runs the CurrentDuration setter, whose DoSearch call
            // returns early during InitData.
            CurrentDuration = TeachDurationList[1]; //默认近30天
        }
        #endregion

        #region ==记录类型
        private void GetTypeList()
        {
            // DictValue "0", "1" or "2" is sent unchanged as the request's dateState.
            RecordTypeList = new ObservableCollection<DictInfoViewModel>
                {
                    new DictInfoViewModel(null)
                    {
                        DictName =LanguageFactory.GetStringByKey("PrepareCenter_AllRecord"),
                        DictValue = "0"
                    },
                    new DictInfoViewModel(null)
                    {
                        DictName =LanguageFactory.GetStringByKey("PrepareCenter_HaveDataRecord"),
                        DictValue = "1"
                    },
                    new DictInfoViewModel(null)
                    {
                        DictName =LanguageFactory.GetStringByKey("PrepareCenter_NoDataRecord5"),
                        DictValue = "2"
                    }
                };

            // DoSearch reads SelectedRecordType.DictValue without a null check, so this default
            // must be set before searching is enabled.
            SelectedRecordType = RecordTypeList[1];//默认是有数据记录
        }
        #endregion

        private Visibility _loadingVisibility = Visibility.Collapsed;

        public Visibility LoadingVisibility
        {
            get { return _loadingVisibility; }

            set { _loadingVisibility = value; RaisePropertyChanged(() => LoadingVisibility); }
        }

        // Counts the searches that clear the list; the reply of a search started before the last
        // clear is dropped, so it cannot add rows of the old filters.
        private int _searchVersion;

        /// <summary>
        /// When clearData is true, the list is cleared and the first page's results are appended.
        /// When it is false, results are appended to the existing list, for loading further pages;
        /// the list view's paging control advances CurPageIndex before asking.
        /// </summary>
        public void DoSearch(bool clearData = false)
        {
            if (!_isInitOk)
            {
                return;
            }
            // The loading indicator is shown on the calling thread and hidden again by the reply
            // callback, whether the reply succeeds, fails or is stale.
            LoadingVisibility = Visibility.Visible;
            if (clearData)
            {
                _searchVersion++;
                TeachingRecordList.Clear();
                CurPageIndex = 1;
            }
            // Captured before the request is sent so the callback can compare it with the counter
            // at reply time. A paging call (clearData false) does not bump the counter, so its
            // reply is still accepted.
            int searchVersion = _searchVersion;
            // Filters with empty or missing values are left out of the request; classId, subjectId
            // and searchContent stay unset in that case.
            var req = new GetTeachRecordListReq();
            //班级
            if (SelectedClass != null && !string.IsNullOrEmpty(SelectedClass.DictValue))
            {
                req.classId = SelectedClass.DictValue;
            }

            //科目
            if (SelectedSubject != null && !string.IsNullOrEmpty(SelectedSubject.DictValue))
            {
                req.subjectId = SelectedSubject.DictValue;
            }

            //关键字
            if (!string.IsNullOrEmpty(this.KeyWords))
            {
                req.searchContent = KeyWords;
            }

            //记录类型
            req.dateState = SelectedRecordType.DictValue;

            //时间范围
            if (CurrentDuration != null)
            {
                req.period = CurrentDuration.DurationType;
                // Custom ranges cover whole days: only the date part of the selected times is
                // used, padded to 00:00 and 23:59. Week and Month count back 7 or 30 days from
                // DateTime.Now at minute precision; for example, a search at 10:15 gets a start of
                // 10:15 seven days earlier. All sends empty start and end strings.
                if (CurrentDuration.DurationType == TeachDurationEnum.Option.EnumToString())
                {
                    //自定义
                    req.startTime = SelcetedStartTime.ToString("yyyy-MM-dd") + @" 00:00";
                    req.endTime = SelcetedEndTime.ToString("yyyy-MM-dd") + @" 23:59";
                }
                else if (CurrentDuration.DurationType == TeachDurationEnum.Week.EnumToString())
                {
                    //近7天
                    req.startTime = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd HH:mm");
                    req.endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                }
                else if (CurrentDuration.DurationType == TeachDurationEnum.Month.EnumToString())
                {
                    //近30天
                    req.startTime = DateTime.Now.AddDays(-30).ToString("yyyy-MM-dd HH:mm");
                    req.endTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                }
                else if (CurrentDuration.DurationType == TeachDurationEnum.All.EnumToString())
                {
                    //全部
                    req.startTime = "";
                    req.endTime = "";
                }
            }

            // pageNo is 1 after a clearing search; otherwise it is whatever CurPageIndex the
            // paging control set.
            req.pagination = new Pagination()
            {
                numPerPage = PageSize.ToString(),
                pageNo = CurPageIndex.ToString()
            };

            BusinessLaunchCommonFactory.GetInstance().
                GetJsonDataService<GetTeachRecordListReq, GetTeachRecordListResp>().
                GetJsonData(req, (b, resp, arg3) =>
                {
                    // Hiding the loader is marshalled to the UI thread and happens before the
                    // failure and staleness checks, so it is never skipped.
                    DispatcherUtils.Invoke(() => { LoadingVisibility = Visibility.Collapsed; });
                    if (!b || searchVersion != _searchVersion)
                    {
                        return;
                    }

                    // TotalCount is assigned from the callback directly, not through the
                    // dispatcher, and only when the server's total changed.
                    if (TotalCount != resp.totalNum)
                    {
                        TotalCount = resp.totalNum;
                    }

                    if (resp.teachingRecordList != null && resp.teachingRecordList.Count > 0)
                    {
                        // Records are copied into a local collection first and then appended in
                        // one dispatcher call, so rows from earlier pages stay in place.
                        var records = new ObservableCollection<TeachingRecord>();
                        foreach (var rec in resp.teachingRecordList)
                        {
                            records.Add(rec);
                        }
                        DispatcherUtils.Invoke(() =>
                        {
                            NullDataVisible = Visibility.Collapsed;
                            TeachingRecordList.AddRange(records);
                        });
                    }
                    else
                    {
                        // The empty-data view follows the latest reply alone: a later page with no
                        // rows shows it even though earlier pages already added rows.
                        DispatcherUtils.Invoke(() =>
                        {
                            NullDataVisible = Visibility.Visible;
                        });
                    }
                }, true);
        }

        private void OnSearchCommandExecute()
        {
            DoSearch(true);
        }

        private void SetActiveTimeOkCommandExecute()
        {
            // Closes the custom-time popup and copies the active range into the values DoSearch
            // reads; CurrentDuration itself is not changed here.
            IsSetActiveTimeShow = false;
            IsSelectedDuration = true;
            SelcetedStartTime = ActiveStartTime;
            SelcetedEndTime = ActiveEndTime;
            DoSearch(true);
        }

        /// <summary>
        /// 预览记录
        /// </summary>
        /// <param name="sender"></param>
        private void OnPreviewLessonCommandExecute(FrameworkElement sender)
        {
            // The command parameter must be a Grid whose DataContext is a TeachingRecord; any
            // other sender makes the command do nothing.
            Grid grid = sender as Grid;
            if (grid == null)
            {
                return;
            }

            TeachingRecord record = grid.DataContext as TeachingRecord;
            if (record == null)
            {
                return;
            }

            // The detail view model receives the record before the dialog opens, so its data is
            // ready when it is shown.
            var view = new TeachHistoryDetailView();

            var viewModel = view.DataContext as TeachHistoryDetailViewModel;

            if (viewModel != null)
            {
                viewModel.InitData(record);
            }

            // The view's preparelogSet child is handed to the lesson service together with the
            // record when it is a UserControl; otherwise this step is skipped.
            var logsContainer = view.preparelogSet.Child as UserControl;

            if (logsContainer != null)
            {
                CoreFactory.GetInstance().GetServiceFactory<ILessonServiceFactory>().GetLessonService().InitPreparelogSetData(logsContainer, record);
            }

            // The dialog title is the localized teaching-details label followed by the record's
            // lessonPackageName. The dialog is owned by the window that contains the sender.
            var win = PlayerFactory.
                GetResourceLoader(view, ResourceEnvironment.Question, LanguageFactory.GetStringByKey("PrepareCenter_TeachingDetails") + record.lessonPackageName);
            win.ShowAsDialog(Window.GetWindow(sender));

        }
        
        private void OnClearDataCommandExecute(TeachingRecord data)
        {
            // Only an explicit Yes continues; any other answer sends no request.
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_ConfirmClearTaskReplyData"), MsgButton.YesNo) != MsgResult.Yes)
                return;
            //调用云备授课接口进行清除
            var req = new ClearTeachingDataReq();
            // The clear request identifies the record by its class, book and schedule ids.
            req.classId = data.classId;
            req.bookId = data.bookId;
            req.scheduleId = data.scheduleId;

            BusinessLaunchCommonFactory.GetInstance().
                GetJsonDataService<ClearTeachingDataReq, ClearTeachingDataResp>().
                GetJsonData(req, (b, resp, arg3) =>
                {
                    if (!b)
                    {
                        return;
                    }
                    // On success the popup and the refresh run on the UI thread, and the list
                    // reloads from page one with the current filters. A failed reply shows nothing
                    // and keeps the list unchanged.
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("PrepareCenter_Cleaned"), true);
                        DoSearch(true);
                    });
                }, true);
        }
    }

    /// <summary>
    /// 教学时间
    /// </summary>
    public class TeachDuration : ModelBase
    {
        /// <summary>
        /// 时间段显示名称
        /// </summary>
        public string DurationName { get; set; }

        /// <summary>
        /// 时间段类型
        /// </summary>
        public string DurationType { get; set; }

        /// <summary>
        /// 自定义开始时间
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// 自定义结束时间
        /// </summary>
        public string EndTime { get; set; }
    }
}
