/*
 * Shows a paged list of the user's teaching plans, which can be filtered by class, subject, time
 * window and a title keyword, and offers view, delete and export actions on each row. LoadCommand
 * fills the class, subject and duration filter lists and then calls GetTechPlanList. That method
 * builds a request from the current filters and page and sends it asynchronously.
 * GetMyTechPlanListCallback then runs on the dispatcher: it replaces the rows for page 1 or
 * appends them for later pages, updates TotalCount and the empty-list panel, and sets IsLoaded.
 * Once IsLoaded is true, the class, subject and duration setters each reload from page one.
 * Clicking a row's prepare-log text opens either a class teaching record or a lesson package.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.PrepareCenter;
using AddinService.Model.Pagination;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.LessonPackage.GetTeachRecordList;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.TeachPlan.deleteTeachingPlan;
using RalmeNix.JsonModel.TeachPlan.getMyTeachingPlanList;
using RalmeNix.JsonModel.TeachPlan.getTeachingPlanByPrepareLogId;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachPlanIn.Controls;
using RalmeNix.TeachPlanIn.Service;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;

namespace RalmeNix.TeachPlanIn.ViewModel
{
    /// <summary>
    /// Holds filter selections, paging state and popup state as bound properties. Row actions
    /// arrive through RelayCommand instances that are created on first access and then cached.
    /// </summary>
    public class MyTechPlanViewModel : ViewModelBase
    {
        #region 构造函数

        /// <summary>
        /// Builds nothing; filter lists and plan rows are fetched only when LoadCommand executes.
        /// </summary>
        public MyTechPlanViewModel()
        {
        }

        #endregion

        #region 变量

        /// <summary>
        /// Rows currently displayed; later pages are appended to it, so it can hold several pages
        /// at once.
        /// </summary>
        private ObservableCollection<TeachingPlan> _techPlanList;
        private PaginationInfo _techPlanPaginationInfo;
        private ObservableCollection<RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo> _teachClassList;
        private ObservableCollection<RalmeNix.JsonModel.Question.Public.GetUserInitInfo.UserInitInfo> _teachSubjectList;
        private ObservableCollection<TeachDuration> _teachDurationList;
        private string _searchKey;
        /// <summary>
        /// One-based page number sent as pageNo; GetTechPlanList(true) resets it to 1, and that
        /// makes the callback replace the rows rather than append them.
        /// </summary>
        private int _curPageIndex = 1;
        /// <summary>
        /// Rows requested per call, sent as numPerPage; with 8, page 3 asks the server for rows 17
        /// to 24.
        /// </summary>
        private int _pageSize = 8;
        private bool _isSetActiveTimeShow;

        private ICommand _loadCommand;
        private ICommand _viewCommand;
        private ICommand _deleteCommand;
        private ICommand _exportCommand;
        private ICommand _searchCommand;
        private ICommand _durationSelectedChangedCommand;
        private ICommand _setActiveTimeOkCommand;

        private Visibility _noSearchdataVisibility = Visibility.Collapsed;
        private Visibility _noDataVisibility = Visibility.Collapsed;
        /// <summary>
        /// Start and end values edited in the custom-time popup; they only reach a request after
        /// SetActiveTimeOkCommand copies them into the selected fields.
        /// </summary>
        private DateTime _activeStartTime;
        private DateTime _activeEndTime;
        /// <summary>
        /// Custom range actually sent as beginTime and endTime when the current duration is the
        /// Option type.
        /// </summary>
        private DateTime _selectedStartTime;
        private DateTime _selectedActiveEndTime;
        private bool _isSelectedDuration;

        /// <summary>
        /// Flags whether the active start and end times have been lazily set to the system's
        /// current time on first read.
        /// </summary>
        private bool _isInitStartTime;
        private bool _isInitEndTime;
        private RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo _currentClassInfo;
        private RalmeNix.JsonModel.Question.Public.GetUserInitInfo.UserInitInfo _currentSubject;
        private TeachDuration _currentDuration;
        private int _totalCount;
        private ICommand _preparelogClickCommand;

        private Visibility _loadingVisibility = Visibility.Collapsed;

        #endregion

        #region 属性

        /// <summary>
        /// 课程列表
        /// </summary>
        public ObservableCollection<TeachingPlan> TechPlanList
        {
            // The getter creates an empty collection on first read, so bindings never see null
            // unless null is assigned through the setter.
            get { return _techPlanList ?? (_techPlanList = new ObservableCollection<TeachingPlan>()); }
            set
            {
                _techPlanList = value;
                RaisePropertyChanged("TechPlanList");
            }
        }

        public PaginationInfo TechPlanPaginationInfo
        {
            get { return _techPlanPaginationInfo ?? (_techPlanPaginationInfo = new PaginationInfo()); }
            set
            {
                _techPlanPaginationInfo = value;
                RaisePropertyChanged("TechPlanPaginationInfo");
            }
        }

        /// <summary>
        /// 班级列表
        /// </summary>
        public ObservableCollection<RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo> TeachClassList
        {
            get { return _teachClassList ?? (_teachClassList = new ObservableCollection<RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo>()); }
            set
            {
                _teachClassList = value;
                RaisePropertyChanged("TeachClassList");
            }
        }

        /// <summary>
        /// 选中的班级
        /// </summary>
        public RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo CurrentClassInfo
        {
            get { return _currentClassInfo; }
            set
            {
                _currentClassInfo = value;
                RaisePropertyChanged("CurrentClassInfo");

                // IsLoaded is false until the first list response arrives, so selecting the
                // default entry during InitTeachClass does not start a second fetch on the first
                // load.
                if (IsLoaded)
                {
                    GetTechPlanList(true);
                }
            }
        }

        /// <summary>
        /// 学科列表
        /// </summary>
        public ObservableCollection<RalmeNix.JsonModel.Question.Public.GetUserInitInfo.UserInitInfo> TeachSubjectList
        {
            get { return _teachSubjectList ?? (_teachSubjectList = new ObservableCollection<RalmeNix.JsonModel.Question.Public.GetUserInitInfo.UserInitInfo>()); }
            set
            {
                _teachSubjectList = value;
                RaisePropertyChanged("TeachSubjectList");
            }
        }

        /// <summary>
        /// 选中的学科
        /// </summary>
        public RalmeNix.JsonModel.Question.Public.GetUserInitInfo.UserInitInfo CurrentSubject
        {
            get { return _currentSubject; }
            set
            {
                _currentSubject = value;
                RaisePropertyChanged("CurrentSubject");

                if (IsLoaded)
                {
                    // Same IsLoaded gate as CurrentClassInfo: a subject change after the first
                    // load reloads from page one with the new subjectId.
                    GetTechPlanList(true);
                }
            }
        }

        public ObservableCollection<TeachDuration> TeachDurationList
        {
            get { return _teachDurationList ?? (_teachDurationList = new ObservableCollection<TeachDuration>()); }
            set
            {
                _teachDurationList = value;
                RaisePropertyChanged("TeachDuration");
            }
        }

        /// <summary>
        /// 搜索的关键字
        /// </summary>
        public string SearchKey
        {
            get { return _searchKey; }
            // No change notification is raised; the value is read only when GetTechPlanList builds
            // a request.
            set { _searchKey = value; }
        }

        /// <summary>
        /// 显示设置开始结束时间弹
        /// </summary>
        public bool IsSetActiveTimeShow
        {
            get { return _isSetActiveTimeShow; }
            set
            {
                _isSetActiveTimeShow = value;
                RaisePropertyChanged("IsSetActiveTimeShow");
            }
        }

        /// <summary>
        /// 自定义开始时间
        /// </summary>
        public DateTime ActiveStartTime
        {
            get
            {
                // On first read the time comes from the business time service rather than the
                // local clock, and it is stored so later reads keep the same value until a setter
                // changes it.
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

        /// <summary>
        /// 自定义结束时间
        /// </summary>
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
                // An end at or before the start is rejected only when the two fall on different
                // dates. For example, start at 10:00 and end at 09:00 on the same day is accepted,
                // but any end on an earlier date shows the popup and leaves the stored value
                // unchanged.
                if (ActiveStartTime >= value)
                {
                    // Comparing ToShortDateString output checks only the calendar date and ignores
                    // the time of day.
                    if (ActiveStartTime.ToShortDateString() != value.ToShortDateString())
                    {
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EndTimeSholdGreate"), true);
                        return;
                    }
                }
                _activeEndTime = value;
                RaisePropertyChanged("ActiveEndTime");
            }
        }

        /// <summary>
        /// 选中的开始时间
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

        /// <summary>
        /// 选中的结束时间
        /// </summary>
        public DateTime SelcetedActiveEndTime
        {
            get { return _selectedActiveEndTime; }
            set
            {
                _selectedActiveEndTime = value;
                RaisePropertyChanged("SelcetedActiveEndTime");
            }
        }

        /// <summary>
        /// 是否选中自定义时间
        /// </summary>
        public bool IsSelectedDuration
        {
            get { return _isSelectedDuration; }
            set
            {
                _isSelectedDuration = value;
                RaisePropertyChanged("IsSelectedDuration");
            }
        }

        /// <summary>
        /// 选中的时间段
        /// </summary>
        public TeachDuration CurrentDuration
        {
            get { return _currentDuration; }
            set
            {
                _currentDuration = value;
                RaisePropertyChanged("CurrentDuration");
                // A null duration never triggers a fetch. A duration whose type is "5" is only
                // stored here; the list does not reload from this setter for that type.
                if (IsLoaded && _currentDuration != null && _currentDuration.DurationType != "5")
                {
                    GetTechPlanList(true);
                }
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

        /// <summary>
        /// 当前页索引
        /// </summary>
        public int CurPageIndex
        {
            get { return _curPageIndex; }
            set
            {
                _curPageIndex = value;
                RaisePropertyChanged("CurPageIndex");
            }
        }

        /// <summary>
        /// 每页页大小
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set
            {
                _pageSize = value;
                RaisePropertyChanged("PageSize");
            }
        }

        /// <summary>
        /// 无搜索 数据列表
        /// </summary>
        public Visibility NoSearchdataVisibility
        {
            get { return _noSearchdataVisibility; }
            set
            {
                _noSearchdataVisibility = value;
                RaisePropertyChanged("NoSearchdataVisibility");
            }
        }

        /// <summary>
        /// 无数据列表
        /// </summary>
        public Visibility NoDataVisibility
        {
            get { return _noDataVisibility; }
            set
            {
                _noDataVisibility = value;
                RaisePropertyChanged("NoDataVisibility");
            }
        }

        /// <summary>
        /// 正在加载
        /// </summary>
        public Visibility LoadingVisibility
        {
            get { return _loadingVisibility; }
            set
            {
                _loadingVisibility = value;
                RaisePropertyChanged("LoadingVisibility");
            }
        }

        public ICommand LoadCommand
        {
            // Commands are built once and cached so the view always binds to the same instance.
            get { return _loadCommand ?? (_loadCommand = new RelayCommand(LoadCommand_Execute)); }
        }

        public ICommand ViewCommand
        {
            get { return _viewCommand ?? (_viewCommand = new RelayCommand<TeachingPlan>(ViewCommand_Execute)); }
        }

        public ICommand DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new RelayCommand<TeachingPlan>(DeleteCommand_Execute)); }
        }

        public ICommand ExportCommand
        {
            get { return _exportCommand ?? (_exportCommand = new RelayCommand<TeachingPlan>(ExportCommand_Execute)); }
        }

        public ICommand SearchCommand
        {
            get { return _searchCommand ?? (_searchCommand = new RelayCommand(SearchCommand_Execute)); }
        }

        public ICommand DurationSelectedChangedCommand
        {
            get { return _durationSelectedChangedCommand ?? (_durationSelectedChangedCommand = new RelayCommand(DurationSelectedChangedCommand_Execute)); }
        }

        public ICommand SetActiveTimeOkCommand
        {
            get { return _setActiveTimeOkCommand ?? (_setActiveTimeOkCommand = new RelayCommand(SetActiveTimeOkCommand_Execute)); }
        }

        public ICommand PreparelogClickCommand
        {
            get { return _preparelogClickCommand ?? (_preparelogClickCommand = new RelayCommand<FrameworkElement>(PreparelogClickCommand_Execute)); }
        }

        #endregion

        #region 事件

        /// <summary>
        /// The order matters: the class and subject inits select their "all" placeholder and the
        /// duration init selects the second entry, all before the single explicit fetch reads those
        /// selections. InitTeachClass blocks on a synchronous server call.
        /// </summary>
        private void LoadCommand_Execute()
        {
            InitTeachClass();
            InitTeachSubject();

            InitTeachDuration();

            GetTechPlanList(true);
        }

        private void ViewCommand_Execute(TeachingPlan teachingPlan)
        {
            // Hands the clicked plan and the owner window to the core teach-plan service, which
            // opens the viewer.
            AddinService.Interface.CoreService.TeachPlanServiceFactory.GetTeachPlanService().OpenTeachPlanView(OwnWindowService.GetOwnWindow(), teachingPlan, true);
        }

        /// <summary>
        /// 删除教案
        /// </summary>
        /// <param name="teachingPlan"></param>
        private void DeleteCommand_Execute(TeachingPlan teachingPlan)
        {
            // The delete request is synchronous; the local list changes only when the server call
            // returns true.
            DeleteTeachingPlanReq deleteTeachingPlanReq = new DeleteTeachingPlanReq();
            deleteTeachingPlanReq.teachingPlanId = teachingPlan.teachingPlanId;
            DeleteTeachingPlanResp deleteTeachingPlanResp;
            string errMsg;
            bool ret = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteTeachingPlanReq, DeleteTeachingPlanResp>().GetJsonData(
                deleteTeachingPlanReq, out deleteTeachingPlanResp,
                out errMsg, true);

            if (ret)
            {
                // Removal runs on the dispatcher because TechPlanList is bound to the view.
                DispatcherUtils.Invoke(() =>
                {
                    foreach (var teachPlan in TechPlanList)
                    {
                        if (teachingPlan.teachingPlanId == teachPlan.teachingPlanId)
                        {
                            // Returning right after Remove keeps the foreach from advancing over a
                            // collection it has just changed, which would throw; only the first
                            // row with a matching teachingPlanId is removed.
                            TechPlanList.Remove(teachPlan);
                            // If this was the last row, the no-search-data panel becomes visible
                            // because IsLoaded is already true by now.
                            RefreshNodataState(CollectionUtils.IsNotEmpty(TechPlanList));
                            return;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 导出教案
        /// </summary>
        private void ExportCommand_Execute(TeachingPlan teachingPlan)
        {
            // The plan's coursewareId is sent as the preparelogId in a synchronous lookup. The
            // response chooses the branch: a plan with a fileUrl is downloaded from the server,
            // while a plan without one is built locally from its teachingPlanLinkList.
            GetTeachingPlanByPrepareLogIdReq getTeachingPlanByPrepareLogIdReq = new GetTeachingPlanByPrepareLogIdReq()
            {
                preparelogId = teachingPlan.coursewareId
            };
            GetTeachingPlanByPrepareLogIdResp getTeachingPlanByPrepareLogIdResp;
            string errMsg;
            var ret = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachingPlanByPrepareLogIdReq, GetTeachingPlanByPrepareLogIdResp>()
                .GetJsonData(getTeachingPlanByPrepareLogIdReq, out getTeachingPlanByPrepareLogIdResp,
                    out errMsg, true);

            if (ret)
            {
                // 线上的
                if (getTeachingPlanByPrepareLogIdResp.teachingPlan != null && !string.IsNullOrEmpty(getTeachingPlanByPrepareLogIdResp.teachingPlan.fileUrl))
                {
                    // The download branch offers .doc and .docx and uses the plan title unchanged
                    // as the suggested file name.
                    System.Windows.Forms.SaveFileDialog sfd = new System.Windows.Forms.SaveFileDialog();
                    sfd.Filter = LanguageFactory.LanguageKeys.GlobalLanguage_WordDoc + @"  (*.doc, *.docx)|*.doc;*.docx;";
                    sfd.Title = LanguageFactory.LanguageKeys.GlobalLanguage_TeachingPlan;
                    sfd.FileName = getTeachingPlanByPrepareLogIdResp.teachingPlan.title;
                    if (sfd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        IDownloadService downloadService = BusinessFactory.GetInstance().GetDownloadService();
                        // The handler is attached to the download service instance obtained just
                        // above. An error is reported only when the download failed, the name is
                        // non-empty and no file exists at that name; every other outcome shows the
                        // success popup on the UI thread.
                        downloadService.OnReturnComplete += delegate(bool isSuccess, string name, object arg3)
                        {
                            if (!isSuccess && !string.IsNullOrEmpty(name)
                                && !FileUtils.Exists(name))
                            {
                                Log.Write(Log.LogType.Error, "OnDownTemplateComplete error", "下载Word文件失败", "");
                                MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.TeachPlanIn_DownloadWordFail, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.OK);
                                return;
                            }
                            DispatcherUtils.Invoke(() =>
                            {
                                MsgBoxService.ShowPopupMsg(Language.LanguageFactory.LanguageKeys.TeachPlanIn_ExportSuccess, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            });
                        };
                        string saveFile = sfd.FileName;
                        // fileUrl may be a relative path or a file id, and it is resolved here to
                        // a full server URL before the download starts.
                        string url = ServerUriService.GetServerUriByRelativePathOrFileId(getTeachingPlanByPrepareLogIdResp.teachingPlan.fileUrl, null);
                        // The target path is the one chosen in the dialog, and the teachingPlanId
                        // travels with the download.
                        downloadService.DownFile(url, saveFile,
                            null, teachingPlan.teachingPlanId,
                            EnumUtils.EnumToString(SubContentTypeEnum.单元备课笔记), "0", false);
                    }
                }
                else
                {
                    var tpinfo = getTeachingPlanByPrepareLogIdResp.teachingPlan;

                    if (tpinfo != null)
                    {
                        // Strips the characters / \ : * ? " < > | that Windows rejects in file
                        // names; for example, the title "Unit 1: A/B" is suggested as "Unit 1 AB".
                        System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@"[/\\:*?""<>|]");//替换非法字符

                        System.Windows.Forms.SaveFileDialog w = new System.Windows.Forms.SaveFileDialog
                        {
                            Filter = LanguageFactory.LanguageKeys.GlobalLanguage_TeachingPlan + "(*.docx)|*.docx|" + LanguageFactory.LanguageKeys.GlobalLanguage_TeachingPlan + "(*.pdf)|*.pdf",
                            Title = LanguageFactory.LanguageKeys.GlobalLanguage_OpenFile,
                            AddExtension = true,
                            FileName = r.Replace(tpinfo.title, string.Empty),
                            RestoreDirectory = true,
                        };

                        // Cancelling the dialog ends the export with no message.
                        if (w.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                        {
                            return;
                        }

                        // Takes the text after the last dot and lowercases it, so "plan.PDF"
                        // yields "pdf". A name with no dot gives LastIndexOf -1, so the whole name
                        // is used and the case falls through to the extension error.
                        var tp = w.FileName.Substring(w.FileName.LastIndexOf(".", System.StringComparison.Ordinal) + 1).ToLower();//获取且最转换成小写

                        // Only the conversion steps are inside the try; any exception they throw
                        // is shown with its message instead of propagating to the command.
                        try
                        {
                            //先转成docx，然后根据docx转成pdf
                            if (tp.Equals("pdf"))
                            {
                                //先创建一个时间后缀的word文件（因为wps、office）都不支持直接转换pdf，所以需要把内容写到word（可以是docx，doc），再转换成PDF
                                var a = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
                                // The intermediate docx goes under the app's Temp folder, named
                                // from the local time down to the second, so two exports within
                                // the same second share a path.
                                a = AppUtils.GetAppPath() + @"Temp\" + a + ".docx";

                                // Writes the plan title and its link list into the temporary docx,
                                // and Docx2Pdf then reads that file to produce the PDF at the
                                // chosen path.
                                Export.Wpf2Docx wpf = new Export.Wpf2Docx(a, tpinfo.title);
                                wpf.Convert2Docx(tpinfo.teachingPlanLinkList);

                                Export.Docx2Pdf.ConvertDocx2Pdf(a, w.FileName);

                                MsgBoxService.ShowPopupMsg("PDF " + Language.LanguageFactory.LanguageKeys.TeachPlanIn_ExportSuccess, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            }
                            else if (tp.Equals("docx"))
                            {
                                // For docx the generator writes straight to the chosen path, so no
                                // intermediate file is involved.
                                Export.Wpf2Docx wpf = new Export.Wpf2Docx(w.FileName, tpinfo.title);
                                wpf.Convert2Docx(tpinfo.teachingPlanLinkList);
                                MsgBoxService.ShowPopupMsg("Docx " + Language.LanguageFactory.LanguageKeys.TeachPlanIn_ExportSuccess, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            }
                            else
                            {
                                MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.TeachPlanIn_ExportFileExtensionError, "", ShowModes.OK);//请保存文件拓展名为"docx"或"pdf"
                            }

                        }
                        catch (Exception e)
                        {
                            MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.TeachPlanIn_ExportFileFailed + ": " + e.Message, "", ShowModes.OK); //导出文件失败：{e.Message}
                        }
                    }
                }
            }

        }

        /// <summary>
        /// 搜索
        /// </summary>
        private void SearchCommand_Execute()
        {
            // A search always restarts at page one; SearchKey is read from the bound field at this
            // point.
            GetTechPlanList(true);
        }

        /// <summary>
        /// Runs nothing; duration changes take effect through the CurrentDuration setter and
        /// SetActiveTimeOkCommand instead.
        /// </summary>
        private void DurationSelectedChangedCommand_Execute()
        {
        }

        private void SetActiveTimeOkCommand_Execute()
        {
            // The popup times are copied into the selected fields before fetching, because
            // GetTechPlanList reads SelcetedStartTime and SelcetedActiveEndTime when the Option
            // duration is current.
            IsSetActiveTimeShow = false;
            _isSelectedDuration = true;
            IsSelectedDuration = true;
            SelcetedStartTime = ActiveStartTime;
            SelcetedActiveEndTime = ActiveEndTime;
            GetTechPlanList(true);
        }

        private void PreparelogClickCommand_Execute(FrameworkElement sender)
        {
            // The command expects the clicked AiTextBlock with the plan in its Tag; any other
            // sender or tag is ignored silently.
            var textBlock = sender as AiTextBlock;
            if (textBlock == null)
                return;
            var teachingPlan = textBlock.Tag as TeachingPlan;
            if (teachingPlan == null)
                return;
            // A plan flagged as having a teaching record opens a class's teaching record. Any
            // other flag value opens the lesson package for the plan's book, catalog and course
            // hour.
            if (teachingPlan.isHaveTeachingRecord == EnumUtils.EnumToString(BooleanEnum.True))
            {
                // Reduces the plan's records to one per class so that the selector lists each
                // class once.
                var teachPlanRecords = GetLastTeachRecordOfEachClass(teachingPlan.teachingRecordList);

                if (CollectionUtils.IsEmpty(teachPlanRecords))
                {
                    return;
                }

                TeachingRecord tempSelectedTeachingRecord ;
                // With several classes the user picks one in a popup, and the choice is read from
                // the selector's Tag after Show returns. A Tag that is not a TeachingRecord leaves
                // the value null, and the method then exits.
                if (teachPlanRecords.Count > 1)
                {
                    var classListSelecter = new ClassListSelecter(teachPlanRecords);
                    AiPopupWin.Show(Window.GetWindow(textBlock), classListSelecter, LanguageFactory.GetStringByKey("GlobalLanguage_SelectClass"), ModelStatus.Return, true, true);
                    tempSelectedTeachingRecord = classListSelecter.Tag as TeachingRecord;
                }
                else
                {
                    tempSelectedTeachingRecord = teachPlanRecords[0];
                }

                if (tempSelectedTeachingRecord == null)
                {
                    return;
                }

                // The record handed to ShowTeachRecord is the first entry of teachingRecordList,
                // in list order, whose classId equals the chosen one.
                TeachingRecord selectedTeachingRecord = null;
            
                foreach (var teachingRecord in teachingPlan.teachingRecordList)
                {
                    if (teachingRecord.classId == tempSelectedTeachingRecord.classId)
                    {
                        selectedTeachingRecord = teachingRecord;
                        break;
                    }
                }
                if (selectedTeachingRecord != null)
                {
                    CoreFactory.GetInstance().GetServiceFactory<IPrepareCenterServiceFcatory>(null)
                             .GetPrepareCenterService().ShowTeachRecord(selectedTeachingRecord);
                }
            }
            else
            {
                // Asks for the lesson package list using the plan's contentId as the book, its
                // catalogId and its courseHourId as the appointed package. The call is
                // synchronous, and only the first package returned is opened.
                var getLessonPackageListReq = new GetLessonPackageListReq()
                {
                    bookId = teachingPlan.contentId,
                    catalogId = teachingPlan.catalogId, 
                    appointLessonPackageId = teachingPlan.courseHourId,
                };
                GetLessonPackageListResp getLessonPackageListResp;

                bool ret =
                    BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                        <GetLessonPackageListReq, GetLessonPackageListResp>().GetJsonData(getLessonPackageListReq
                                                                                        , out getLessonPackageListResp, true);

                // If the call fails or the list is empty, nothing opens and no message is shown.
                if (ret && CollectionUtils.IsNotEmpty(getLessonPackageListResp.lessonPackageList))
                {
                    var lessonPackageInfo = getLessonPackageListResp.lessonPackageList[0];
                    (CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Lesson.ILessonServiceFactory>(null)
                             .GetLessonService()).ShowLessonViewDetail(Window.GetWindow(textBlock), lessonPackageInfo);
                }
            }
        }

        /// <summary>
        /// 取出最近的上课记录，同一个班级只保留一个
        /// </summary>
        /// <param name="records"></param>
        /// <returns></returns>
        List<TeachingRecord> GetLastTeachRecordOfEachClass(List<TeachingRecord> records)
        {
            // A null or empty input returns a new empty list, which the caller treats as nothing
            // to open.
            if (CollectionUtils.IsEmpty(records))
            {
                return new List<TeachingRecord>();
            }

            // Keyed by classId, so each class keeps one record. The stored one is replaced only
            // when string.CompareOrdinal(stored time, new time) returns exactly -1; for example,
            // stored "10:15" and new "10:20" first differ at '1' versus '2', which gives -1, so
            // the newer record is kept.
            Dictionary<string, TeachingRecord> newTeachRecords = new Dictionary<string, TeachingRecord>();
            foreach (var teachingRecord in records)
            {
                if (newTeachRecords.ContainsKey(teachingRecord.classId))
                {
                    if (string.CompareOrdinal(newTeachRecords[teachingRecord.classId].teachingTime, teachingRecord.teachingTime) == -1)
                    {
                        newTeachRecords[teachingRecord.classId] = teachingRecord;
                    }
                }
                else
                {
                    newTeachRecords[teachingRecord.classId] = teachingRecord;
                }

            }
            return newTeachRecords.Values.ToList();
        }

        #endregion

        #region 方法

        /// <summary>
        /// 获取课程列表
        /// </summary>
        /// <param name="bReset">是否重置索引</param>
        public void GetTechPlanList(bool bReset = false)
        {
            // The spinner is shown before the request, and every callback branch hides it again.
            LoadingVisibility = Visibility.Visible;
            if (bReset)
            {
	            // A reset clears the total and returns to page one, which makes the callback
	            // replace the rows instead of appending to them.
	            TotalCount = 0;    
				CurPageIndex = 1;
            }

            RalmeNix.JsonModel.TeachPlan.getMyTeachingPlanList.GetMyTeachingPlanListReq getMyTeachingPlanListReq = new RalmeNix.JsonModel.TeachPlan.getMyTeachingPlanList.GetMyTeachingPlanListReq();
            // The invariant culture keeps pageNo a plain digit string whatever the user's locale
            // is.
            Pagination pagination = new Pagination { pageNo = CurPageIndex.ToString(CultureInfo.InvariantCulture), numPerPage = PageSize.ToString() };
            getMyTeachingPlanListReq.pagination = pagination;
            // The "all classes" and "all subjects" placeholders are recognised by their sentinel
            // ids and leave the field unset, which means no filter on it.
            if (CurrentClassInfo != null && CurrentClassInfo.classId != EnumUtils.EnumToString(TeachPlanConstValueEnum.AllClass))
                getMyTeachingPlanListReq.classId = CurrentClassInfo.classId;
            if (CurrentSubject != null && CurrentSubject.subjectId != EnumUtils.EnumToString(TeachPlanConstValueEnum.AllSubject))
                getMyTeachingPlanListReq.subjectId = CurrentSubject.subjectId;
            // A null or empty keyword sends no title filter.
            if (!string.IsNullOrEmpty(SearchKey))
                getMyTeachingPlanListReq.title = SearchKey;
            // The custom Option type sends the copied start and end dates as yyyy-MM-dd, the All
            // type sends no time filter, and any other type goes as timeType. A null duration
            // sends no time filter at all.
            if (CurrentDuration != null)
            {
                if (CurrentDuration.DurationType == EnumUtils.EnumToString(TeachDurationEnum.Option))
                {
                    getMyTeachingPlanListReq.beginTime = SelcetedStartTime.ToString("yyyy-MM-dd");
                    getMyTeachingPlanListReq.endTime = SelcetedActiveEndTime.ToString("yyyy-MM-dd");
                }
                else if (CurrentDuration.DurationType != EnumUtils.EnumToString(TeachDurationEnum.All))
                    getMyTeachingPlanListReq.timeType = CurrentDuration.DurationType;
            }
            // The request is asynchronous and this method returns at once; the result arrives in
            // GetMyTechPlanListCallback, which may run off the UI thread.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RalmeNix.JsonModel.TeachPlan.getMyTeachingPlanList.GetMyTeachingPlanListReq, RalmeNix.JsonModel.TeachPlan.getMyTeachingPlanList.GetMyTeachingPlanListResp>().GetJsonData(getMyTeachingPlanListReq, GetMyTechPlanListCallback, true);
        }

        private void GetMyTechPlanListCallback(bool ret, RalmeNix.JsonModel.TeachPlan.getMyTeachingPlanList.GetMyTeachingPlanListResp rsp, Exception exception)
        {
            // A success needs both the true flag and a response object. Anything else goes to the
            // failure branch.
            if (ret && rsp != null)
            {
                DispatcherUtils.Invoke(() =>
                {
                    LoadingVisibility = Visibility.Collapsed;
	                int totalnum;
	                // A missing or non-numeric totalnum makes TryParse leave totalnum at 0, so
	                // TotalCount becomes 0.
	                int.TryParse(rsp.totalnum, out totalnum);
                    TotalCount = totalnum;
					// Pages after the first are appended to the rows already shown; for example,
					// with PageSize 8, page 2 brings the list from 8 rows to as many as 16. Page 1
					// replaces the whole collection.
					if (CurPageIndex > 1)
						CollectionUtils.AddRange(TechPlanList, rsp.teachingPlanList);
					else
						TechPlanList = CollectionUtils.ToObservableCollection(rsp.teachingPlanList);
					RefreshNodataState(CollectionUtils.IsNotEmpty(TechPlanList));
					// IsLoaded is set only after the first response, successful or not; from then
					// on filter setters reload the list and RefreshNodataState may show the empty
					// panel.
					if (!IsLoaded)
                        IsLoaded = true;
                });
            }
            else
            {
                // A failed first page clears the rows and the total. A failed later page keeps the
                // rows already loaded and only hides the spinner.
                if (CurPageIndex == 1)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        LoadingVisibility = Visibility.Collapsed;
                        TechPlanList.Clear();
                        TotalCount = 0;    
                        RefreshNodataState(CollectionUtils.IsNotEmpty(TechPlanList));
                        if (!IsLoaded)
                            IsLoaded = true;
                    });
                }
                else
                {
                    DispatcherUtils.Invoke(() => LoadingVisibility = Visibility.Collapsed);
                }
            }
        }

        /// <summary>
        /// Before the first response the no-search-data panel stays hidden, so it does not flash
        /// while loading; after that it shows exactly when the list has no rows.
        /// </summary>
        private void RefreshNodataState(bool bHasData)
        {
            if (!IsLoaded)
            {
                NoSearchdataVisibility = Visibility.Collapsed;
            }
            else
            {
                NoSearchdataVisibility = bHasData ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Blocks on a synchronous class-list call. Whether the call fails or returns an empty
        /// list, the "all classes" entry still ends up at index 0 and is selected.
        /// </summary>
        private void InitTeachClass()
        {
            RalmeNix.JsonModel.Teach.getAllClassList.GetAllClassListReq getAllClassListReq = new RalmeNix.JsonModel.Teach.getAllClassList.GetAllClassListReq();
            RalmeNix.JsonModel.Teach.getAllClassList.GetAllClassListResp getAllClassListResp;
            string errMsg;
            bool ret = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RalmeNix.JsonModel.Teach.getAllClassList.GetAllClassListReq, RalmeNix.JsonModel.Teach.getAllClassList.GetAllClassListResp>().GetJsonData(
                getAllClassListReq, out getAllClassListResp,
                out errMsg, true);
            ObservableCollection<RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo> classList = new ObservableCollection<RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo>();
            // Server classes are used only when the call succeeded and returned a non-empty list;
            // otherwise the empty collection created above is kept.
            if (ret && getAllClassListResp.teachingClassList != null && getAllClassListResp.teachingClassList.Count > 0)
            {
                classList = CollectionUtils.ToObservableCollection(getAllClassListResp.teachingClassList);
            }

            RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo allClassInfo = new RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo
                                                                               {
                                                                                   classId = EnumUtils.EnumToString(TeachPlanConstValueEnum.AllClass),
                                                                                   className = LanguageFactory.GetStringByKey("GlobalLanguage_AllClass")//"所有班级"
                                                                               };
            classList.Insert(0, allClassInfo);
            TeachClassList = classList;
            CurrentClassInfo = TeachClassList[0];
        }

        private void InitTeachSubject()
        {
            // Subjects come from the user teaching info held in the add-in context, with no server
            // call. The "all subjects" entry carries only its sentinel subjectId.
            ObservableCollection<RalmeNix.JsonModel.Question.Public.GetUserInitInfo.UserInitInfo> subjectList = CollectionUtils.ToObservableCollection(Service.ContextService.AddInDataCtx.UserTeachingInfos);

            RalmeNix.JsonModel.Question.Public.GetUserInitInfo.UserInitInfo allSubjectInfo = new RalmeNix.JsonModel.Question.Public.GetUserInitInfo.UserInitInfo()
                                                                                               {
                                                                                                   subjectId =
                                                                                                       EnumUtils.EnumToString
                                                                                                       (TeachPlanConstValueEnum.AllSubject)
                                                                                               };
            subjectList.Insert(0, allSubjectInfo);
            TeachSubjectList = subjectList;
            CurrentSubject = TeachSubjectList[0];
        }

        /// <summary>
        /// 初始化时间段过滤
        /// </summary>
        private void InitTeachDuration()
        {
            // Adds the duration options in a fixed order: last 7 days, last 30 days, all and
            // custom. The entry at index 1, the last 30 days, becomes the default filter for the
            // first fetch.
            TeachDuration week = new TeachDuration()
                                 {
                                     DurationName = LanguageFactory.GetStringByKey("GlobalLanguage_Last7Days"),
                                     DurationType = EnumUtils.EnumToString(TeachDurationEnum.Week)
                                 };
            TeachDurationList.Add(week);
            TeachDuration month = new TeachDuration()
                                  {
                                      DurationName = LanguageFactory.GetStringByKey("GlobalLanguage_Last30Days"),
                                      DurationType = EnumUtils.EnumToString(TeachDurationEnum.Month)
                                  };
            TeachDurationList.Add(month);
            TeachDuration all = new TeachDuration()
                                {
                                    DurationName = LanguageFactory.GetStringByKey("GlobalLanguage_All"),
                                    DurationType = EnumUtils.EnumToString(TeachDurationEnum.All)
                                };
            TeachDurationList.Add(all);
            TeachDuration option = new TeachDuration()
                                   {
                                       DurationName = LanguageFactory.GetStringByKey("GlobalLanguage_Custom"),
                                       DurationType = EnumUtils.EnumToString(TeachDurationEnum.Option)
                                   };
            TeachDurationList.Add(option);
            // The CurrentDuration setter fires a fetch here only if IsLoaded is already true, as
            // on a repeat load. On the first load, LoadCommand_Execute makes the fetch itself.
            CurrentDuration = TeachDurationList[1];
        }

        #endregion

    }
}
