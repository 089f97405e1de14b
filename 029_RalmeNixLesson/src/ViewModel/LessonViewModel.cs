/*
 * Backs a lesson-package page: it holds the package's share range, a paged list of lesson-plan
 * PPTs, and the commands that edit, preview, publish, reference, favorite, delete and open those
 * items. InitData fills the range lists first, because InitPrepareLogList reads
 * SelectedSearchRange to build its request, and then loads page one. Server calls go through
 * GetJsonData with a callback, and list changes are marshalled with DispatcherUtils.Invoke.
 * Messenger messages registered in the constructor tie the instance to other views: new-task saves
 * show the release marker, publish hides it, and PPT-add or flush messages reload the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Interface.WorksLibrary;
using AddinService.Message;
using AddinService.Utils;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ActivitieResourceList;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.LessonPackage;
using RalmeNix.JsonModel.LessonPackage.EditPackage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.ResourceOperate.addFavoriteItem;
using RalmeNix.JsonModel.ResourceOperate.deleteMyContent;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.Task.PublishTask;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Lesson.Controls.View;
using RalmeNix.Lesson.Controls.ViewModel;
using RalmeNix.Lesson.Interface;
using RalmeNix.Lesson.Service;
using RalmeNix.Lesson.Utils;
using RalmeNix.Lesson.View;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;
using Microsoft.Win32;

namespace RalmeNix.Lesson.ViewModel
{
    public class LessonViewModel : ViewModelBase
    {
        /// <summary>
        /// Task view models that InitData re-initializes with the current package, each keeping its
        /// own NavigationInfo.
        /// </summary>
        public List<ITaskInfoVmBase> BeforAfterLessonVmList;
        /// <summary>
        /// Package currently shown; its shareRange, catalogId, lessonPackageId and contentId feed
        /// every request built here.
        /// </summary>
        public LessonPackageInfo CurLessonPackageInfo { get; set; }
        private DictInfoViewModel _selectedLessonPackageRange;

        /// <summary>
        /// 课例分享范围
        /// </summary>
        public DictInfoViewModel SelectedLessonPackageRange
        {
            // Changing the selection from a non-null value to a different one runs
            // OnEditLessonPackageCommand, which sends the new share range to the server. Setting
            // it when the old value is null, or to the same value, only raises PropertyChanged.
            get { return _selectedLessonPackageRange; }
            set
            {
                bool isChanged = _selectedLessonPackageRange != null && value != _selectedLessonPackageRange;
                _selectedLessonPackageRange = value;
                RaisePropertyChanged(() => SelectedLessonPackageRange);
                if (isChanged)
                    OnEditLessonPackageCommand.Execute(null);
            }
        }

        private ObservableCollection<DictInfoViewModel> _lessonPackageRangeList;

        public ObservableCollection<DictInfoViewModel> LessonPackageRangeList
        {
            // Created lazily, so readers never get null before InitLessonPackageRange fills it.
            get { return _lessonPackageRangeList ?? (_lessonPackageRangeList = new ObservableCollection<DictInfoViewModel>()); }
            set
            {
                _lessonPackageRangeList = value;
                RaisePropertyChanged(() => LessonPackageRangeList);
            }
        }
        private DictInfoViewModel _selectedSearchRange;

        /// <summary>
        /// 课例包搜索范围
        /// </summary>
        public DictInfoViewModel SelectedSearchRange
        {
            // Its DictValue becomes the searchType of every lesson-plan list request, so it must
            // be set before InitPrepareLogList runs.
            get { return _selectedSearchRange; }
            set
            {
                _selectedSearchRange = value;
                RaisePropertyChanged(() => SelectedSearchRange);
            }
        }

        private ObservableCollection<DictInfoViewModel> _searchRangeList;
        public ObservableCollection<DictInfoViewModel> SearchRangeList
        {
            // Created lazily like LessonPackageRangeList; InitSearchRange clears and refills it.
            get { return _searchRangeList ?? (_searchRangeList = new ObservableCollection<DictInfoViewModel>()); }
            set
            {
                _searchRangeList = value;
                RaisePropertyChanged(() => SearchRangeList);
            }
        }

        /// <summary>
        /// Set from resp.totalNum on each successful list load.
        /// </summary>
        public int TotalCount
        {
            get { return GetValue<int>(() => TotalCount); }
            set { SetValue(() => TotalCount, value); }
        }

        /// <summary>
        /// One-based page number sent as pagination.pageNo; InitData resets it to 1.
        /// </summary>
        public int CurPageIndex
        {
            get { return GetValue<int>(() => CurPageIndex); }
            set { SetValue(() => CurPageIndex, value); }
        }

        /// <summary>
        /// Items per page sent as numPerPage; InitData sets it to 12.
        /// </summary>
        public int PageSize
        {
            get { return GetValue<int>(() => PageSize); }
            set
            {
                SetValue(() => PageSize, value);
            }
        }

        /// <summary>
        /// 教案列表数据为空时，界面的提示
        /// </summary>
        public Visibility NoPreparelogDataVisibility
        {
            // Starts collapsed; InitPrepareLogList shows it when a fresh load fails or the server
            // reports zero items.
            get { return _noPreparelogDataVisibility; }
            set
            {
                _noPreparelogDataVisibility = value;
                RaisePropertyChanged(() => NoPreparelogDataVisibility);
            }
        }
        private Visibility _noPreparelogDataVisibility = Visibility.Collapsed;
        private ObservableCollection<PrepareLogInfo> _prepareLogList;

        /// <summary>
        /// 按目录获取的教案列表
        /// </summary>
        public ObservableCollection<PrepareLogInfo> PrepareLogList
        {
            // Created lazily so callbacks can Clear or AddRange without a null check.
            get
            {
                if (_prepareLogList == null)
                    _prepareLogList = new ObservableCollection<PrepareLogInfo>();
                return _prepareLogList;
            }
            set
            {
                _prepareLogList = value;
                RaisePropertyChanged(() => PrepareLogList);
            }
        }
        private Visibility _releasePointVisible;
        public Visibility ReleasePointVisible
        {
            // Shown when a new task is saved and hidden after a publish; preview copies this value
            // into the detail view model.
            get { return _releasePointVisible; }
            set
            {
                _releasePointVisible = value;
                RaisePropertyChanged(() => ReleasePointVisible);
            }
        }

        #region 
        /// <summary>
        /// 设置课例包信息
        /// </summary>
        public ICommand OnEditLessonPackageCommand { get; set; }
        /// <summary>
        /// 作品库专享按钮
        /// </summary>
        public ICommand OnWorksLibraryCommand { get; set; }
        /// <summary>
        /// 课例预览按钮
        /// </summary>
        public ICommand OnPreviewLessonPackageCommand { get; set; }
        /// <summary>
        /// 一键发布按钮
        /// </summary>
        public ICommand OnOneKeyReleaseCommand { get; set; }
        /// <summary>
        /// 教案引用
        /// </summary>
        public ICommand OnPreparelogRefCommand { get; set; }
        /// <summary>
        /// 教案删除
        /// </summary>
        public ICommand OnPreparelogDeleteCommand { get; set; }
        /// <summary>
        /// 教案收藏
        /// </summary>
        public ICommand OnPreparelogFavCommand { get; set; }
        /// <summary>
        /// 教案查看
        /// </summary>
        public ICommand OnPreparelogViewCommand { get; set; }
        #endregion
        /// <summary>
        /// Each messenger registration passes this as the recipient. Commands are created once
        /// here, and the four PrepareLogInfo or FrameworkElement commands receive their item or
        /// element as the command parameter.
        /// </summary>
        public LessonViewModel()
        {
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            // Mouse-up anywhere in the app ends the global mouse hook that
            // OnPreparelogRefCommandExecute starts.
            messangerService.GetMessanger().Register(SystemMsg.MSG_APPMOUSEUP, DragResourceComplate, this);
            //任务更改回调
            messangerService.GetMessanger().Register<CourseTaskInfoQuery>(TeachTaskMsg.MSG_TASKSAVED, TaskModifyCallback, this);
            //任务发布回调
            messangerService.GetMessanger().Register(LessonPackageMessage.MSG_LESSONPACKAGE_PUBLISHED, TaskReleaseCallback, this);
            //添加ppt教案回调
            messangerService.GetMessanger().Register(LessonPackageMessage.MSG_LESSONPACKAGE_ADDPPTPREPARELOG, PrepareLogAddedCallback, this);
            // Another instance's OnStateChange broadcasts this message with itself as the
            // argument, and FlushData uses that argument to skip its own broadcasts.
            messangerService.GetMessanger().Register<object>(LessonPackageMessage.MSG_LESSONPACKAGE_FLUSHPPTLISTDATA, FlushData, this);

            ReleasePointVisible = Visibility.Collapsed;
            BeforAfterLessonVmList = new List<ITaskInfoVmBase>();

            OnEditLessonPackageCommand = new RelayCommand(OnEditLessonPackageCommandExecute);
            OnWorksLibraryCommand = new RelayCommand<FrameworkElement>(OnWorksLibraryCommandExecute);
            OnPreviewLessonPackageCommand = new RelayCommand<FrameworkElement>(OnPreviewLessonPackageCommandExecute);
            OnOneKeyReleaseCommand = new RelayCommand(OnOneKeyReleaseCommandExecute);
            OnPreparelogRefCommand = new RelayCommand<PrepareLogInfo>(OnPreparelogRefCommandExecute);
            OnPreparelogFavCommand = new RelayCommand<PrepareLogInfo>(OnPreparelogFavCommandExecute);
            OnPreparelogDeleteCommand = new RelayCommand<PrepareLogInfo>(OnPreparelogDeleteCommandExecute);
            OnPreparelogViewCommand = new RelayCommand<FrameworkElement>(OnPreparelogViewCommandExecute);
        }

        /// <summary>
        /// 刷新教案列表
        /// </summary>
        /// <param name="sender"></param>
        private void FlushData(object sender)
        {
            // OnStateChange already reloaded this instance before broadcasting, so reloading again
            // here would send a second request.
            if (sender == this)
                return;
            InitPrepareLogList(false);
        }

        private void PrepareLogAddedCallback()
        {
            // Reloads from the current page without appending, replacing the shown items.
            InitPrepareLogList(false);
        }
        private void TaskModifyCallback(CourseTaskInfoQuery courseTaskInfoQuery)
        {
            // Only newly created tasks set the marker, so edits to existing tasks leave it
            // unchanged.
            if (courseTaskInfoQuery.IsNewTask)
                DispatcherUtils.Invoke(() =>
                {
                    ReleasePointVisible = Visibility.Visible;
                });
        }

        private void TaskReleaseCallback()
        {
            // Runs on the dispatcher because the publish message may arrive from a service
            // callback thread.
            DispatcherUtils.Invoke(() =>
            {
                ReleasePointVisible = Visibility.Collapsed;
            });
        }

        #region 课例包相关
        /// <summary>
        /// Order matters: ranges are built before the list load, and paging is reset to page 1 of
        /// 12 with TotalCount 0 so that InitPrepareLogList requests the first page.
        /// </summary>
        public void InitData(LessonPackageInfo lessonPackageInfo)
        {
            CurLessonPackageInfo = lessonPackageInfo;
            InitLessonPackageRange();
            InitSearchRange();
            PageSize = 12;
            CurPageIndex = 1;
            TotalCount = 0;
            InitPrepareLogList(false);
            foreach (var taskInfoVm in BeforAfterLessonVmList)
            {
                taskInfoVm.InitData(CurLessonPackageInfo, taskInfoVm.NavigationInfo);
            }
        }

        /// <summary>
        /// 课例包分享范围
        /// </summary>
        private void InitLessonPackageRange()
        {
            LessonPackageRangeList.Clear();
            // Clearing the backing field, not the property, makes the selection below count as
            // unchanged, so building the list never sends an edit request to the server.
            _selectedLessonPackageRange = null;
            LessonPackageRangeList.Add(new DictInfoViewModel(null)
            {
                DictName = LanguageFactory.LanguageKeys.GlobalLanguage_Personal,
                DictValue = "1"
            });
            // Options grow by user type: Personal ("1") is always present; School is added when
            // the user's orgType is not School; District is added when the parent org is a
            // district or the configured org-type option equals School.
            UserInfo userInfo = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
            if (!userInfo.orgType.Equals(OrganizationTypeEnum.School.EnumToString()))
            {
                LessonPackageRangeList.Add(new DictInfoViewModel(null)
                {
                    DictName = LanguageFactory.LanguageKeys.GlobalLanguage_School,
                    DictValue = AddResourceShareingEnum.School.EnumToString()
                });
            }
            // The optional config value may be null or empty; that case counts as not School and
            // skips the District option unless isParentOrgTypeDistrict is set.
            IAppConfigService appConfigService = BusinessFactory.GetInstance().GetAppConfigService();
            string userConfigType = appConfigService.GetAppConfigOptionalValue(ConfigKeyEnum.UserOrgTypeOption);
            if (userInfo.isParentOrgTypeDistrict || (!string.IsNullOrEmpty(userConfigType) && userConfigType.Equals(OrganizationTypeEnum.School.EnumToString())))
            {
                LessonPackageRangeList.Add(new DictInfoViewModel(null)
                {
                    DictName = LanguageFactory.LanguageKeys.GlobalLanguage_District,
                    DictValue = AddResourceShareingEnum.RegionShareing.EnumToString()
                });
            }

            var isExist = false;
            // Picks the option whose DictValue equals the package's shareRange. For example, a
            // shareRange matching the School option's value selects School. A null or unmatched
            // shareRange leaves isExist false.
            foreach (var range in LessonPackageRangeList)
            {
                if (!range.DictValue.Equals(CurLessonPackageInfo.shareRange)) continue;
                SelectedLessonPackageRange = range;
                isExist = true;
                break;
            }
            // Falls back to index 0, which is always the Personal entry added above, so the list
            // is never empty here.
            if (!isExist)
                SelectedLessonPackageRange = LessonPackageRangeList[0];
        }

        /// <summary>
        /// 搜索范围
        /// </summary>
        private void InitSearchRange()
        {
            // Uses fixed values "2" for Personal (pre-checked) and "1" for School, plus "3" for
            // District when the parent org is a district or the config option equals "1".
            UserInfo userInfo = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
            SearchRangeList.Clear();
            SearchRangeList.Add(new DictInfoViewModel(null)
            {
                IsChecked = true,
                DictName = LanguageFactory.LanguageKeys.GlobalLanguage_Personal,
                DictValue = "2"
            });
            SearchRangeList.Add(new DictInfoViewModel(null)
            {
                DictName = LanguageFactory.LanguageKeys.GlobalLanguage_School,
                DictValue = "1"
            });
            IAppConfigService appConfigService = BusinessFactory.GetInstance().GetAppConfigService();
            string userConfigType = appConfigService.GetAppConfigOptionalValue(ConfigKeyEnum.UserOrgTypeOption);
            if (userInfo.isParentOrgTypeDistrict || (!string.IsNullOrEmpty(userConfigType) && userConfigType.Equals("1")))
            {
                SearchRangeList.Add(new DictInfoViewModel(null)
                {
                    DictName = LanguageFactory.LanguageKeys.GlobalLanguage_District,
                    DictValue = "3"
                });
            }
            // Personal is always first, so a search starts with it selected.
            SelectedSearchRange = SearchRangeList[0];
        }
        #endregion

        /// <summary>
        /// 教案列表
        /// </summary>
        public void InitPrepareLogList(bool appendData)
        {
            // Clears before the request so stale items vanish while the new page loads.
            if (!appendData)
            {
                NoPreparelogDataVisibility = Visibility.Collapsed;
                DispatcherUtils.Invoke(() => PrepareLogList.Clear());
            }

            //参数
            QueryPrepareLogListReq queryComponentListReq = new QueryPrepareLogListReq
            {
                searchType = SelectedSearchRange.DictValue,
                catalogId = CurLessonPackageInfo.catalogId,
                pagination = new Pagination
                {
                    pageNo = CurPageIndex + "",
                    numPerPage = PageSize + ""
                },
            };

            BusinessLaunchCommonFactory businessLaunchCommonFactory = BusinessLaunchCommonFactory.GetInstance();
            IService<QueryPrepareLogListReq, QueryPrepareLogListResp> service = businessLaunchCommonFactory.GetJsonDataService<QueryPrepareLogListReq, QueryPrepareLogListResp>();

            service.GetJsonData(queryComponentListReq, (b, resp, s) =>
            {
                // Failure logs either a thrown exception or a non-zero server result code; resp
                // can be null, so it is checked before reading serverResult.
                if (!b)
                {
                    if (s != null)
                    {
                        Log.Write(Log.LogType.Exception, "查询课例列表出错，异常了！", s.ToString());
                    }
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Exception, "查询课例列表出错", resp.serverResult.resultMessage);
                    }
                    if (!appendData)
                        NoPreparelogDataVisibility = Visibility.Visible;
                    return;
                }
                // Visibility follows the server's total across all pages, not the size of the
                // returned page.
                if (resp.totalNum > 0)
                    NoPreparelogDataVisibility = Visibility.Collapsed;
                else
                    NoPreparelogDataVisibility = Visibility.Visible;

                TotalCount = resp.totalNum;

                var pagePrepareLogs = new ObservableCollection<PrepareLogInfo>();

                // A null list leaves the collection as it was: cleared for a fresh load, unchanged
                // when appending.
                if (resp.prepareLogList == null)
                    return;

                foreach (var prepareLogInfo in resp.prepareLogList)
                {
                    // Non-empty cover values are relative paths or file ids that ServerUriService
                    // turns into full server URIs.
                    if (!string.IsNullOrEmpty(prepareLogInfo.coverPath))
                    {
                        prepareLogInfo.coverPath = ServerUriService.GetServerUriByRelativePathOrFileId(prepareLogInfo.coverPath);
                    }
                    else
                    {
                        // Empty covers get the string form of the N_ImageDefault resource. The
                        // lookup runs on the dispatcher, and a new element outside any tree
                        // searches application-level resources.
                        DispatcherUtils.Invoke(() =>
                        {
                            object resoure = new FrameworkElement().TryFindResource("N_ImageDefault");
                            prepareLogInfo.coverPath = resoure.ToString();
                        }); 

                    }
                    pagePrepareLogs.Add(prepareLogInfo);
                }
                // Items are gathered off the UI thread and added in one dispatcher call. The
                // repeated Clear for a fresh load drops anything added since the first clear, so
                // only this page remains.
                DispatcherUtils.Invoke(() =>
                {
                    if (!appendData)
                        PrepareLogList.Clear();
                    PrepareLogList.AddRange(pagePrepareLogs);
                });

            }, true);
        }

        /// <summary>
        /// 编辑课例包
        /// </summary>
        private void OnEditLessonPackageCommandExecute()
        {
            // The local package info takes the new range before the request, so it keeps the new
            // value even if the server call fails.
            CurLessonPackageInfo.shareRange = SelectedLessonPackageRange.DictValue;
            CurLessonPackageInfo.shareRangeName = SelectedLessonPackageRange.DictName;
            GetEditLessonPackageReq req = new GetEditLessonPackageReq
            {
                lessonPackageId = CurLessonPackageInfo.lessonPackageId,
                lessonPackageName = CurLessonPackageInfo.lessonPackageName,
                shareRange = SelectedLessonPackageRange.DictValue
            };
            IService<GetEditLessonPackageReq, GetEditLessonPackageResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetEditLessonPackageReq, GetEditLessonPackageResp>();
            // On success other views are told through MSG_LESSONPACKAGE_EDITED; on failure only
            // logs are written and the user sees nothing.
            service.GetJsonData(req, (b, resp, s) =>
            {
                if (b)
                {

                    Messanger msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                    msg.NotifyColleagues(LessonPackageMessage.MSG_LESSONPACKAGE_EDITED);

                }
                else
                {
                    if (s != null)
                    {
                        Log.Write(Log.LogType.Exception, "修改课例包信息出错，异常了！", s.ToString());
                    }
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Exception, "修改课例包信息出错", resp.serverResult.resultMessage);
                    }
                }
            }, true);
        }

        /// <summary>
        /// 打开作品库
        /// </summary>
        private void OnWorksLibraryCommandExecute(FrameworkElement sender)
        {
            // The works-library control is wrapped in a resource player titled with the localized
            // works-library text and shown as a dialog owned by the window of the clicked element.
            IWorksServiceFactory worksFactory = CoreFactory.GetInstance().GetServiceFactory<IWorksServiceFactory>();
            System.Windows.Controls.UserControl worksLibrary = worksFactory.GetWorksService().ShowWorksLibrary();
            IResourcePlayerService resourcePlayer = PlayerFactory.GetResourceLoader(worksLibrary, ResourceEnvironment.Partial, LanguageFactory.GetStringByKey("GlobalLanguage_WorksLibrary"));
            resourcePlayer.ShowAsDialog(Window.GetWindow(sender), ResourceJoint.ScanResource, ResourceLevel.Second);
        }

        /// <summary>
        /// 预览课例包
        /// </summary>
        private void OnPreviewLessonPackageCommandExecute(FrameworkElement sender)
        {
            LessonPackageInfo lessonPackageInfo = CurLessonPackageInfo;

            // The detail view is built in preview mode (true) and needs both a
            // LessonDetailViewModel DataContext and a PreparelogSetView child. If either is
            // missing, the command returns without showing anything.
            var lessonDetailView = new LessonDetailView(true);
            var lessonDetailViewModel = lessonDetailView.DataContext as LessonDetailViewModel;
            if (lessonDetailViewModel == null) return;

            var preparelogSetView = lessonDetailView.preparelogSet.Child as PreparelogSetView;
            if (preparelogSetView == null) return;
            lessonDetailViewModel.InitData(lessonPackageInfo, preparelogSetView.DataContext as PreparelogSetViewModel, false);
            // Copies the marker's current value so the preview shows the same unpublished-task
            // state.
            lessonDetailViewModel.ReleasePointVisible = ReleasePointVisible;
            IResourcePlayerService resourcePlayer = PlayerFactory.GetResourceLoader(lessonDetailView, ResourceEnvironment.Partial, lessonPackageInfo.lessonPackageName);
            resourcePlayer.ShowAsDialog(Window.GetWindow(sender), ResourceJoint.ScanResource, ResourceLevel.Second);
        }

        /// <summary>
        /// 一键发布课例包
        /// </summary>
        private void OnOneKeyReleaseCommandExecute()
        {
            // The package id is sent as courseHourId for publishing.
            var courseHourId = CurLessonPackageInfo.lessonPackageId;
            PublishTaskReq req = new PublishTaskReq
            {
                courseHourId = courseHourId
            };
            IService<PublishTaskReq, PublishTaskResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PublishTaskReq, PublishTaskResp>();
            service.GetJsonData(req, (b, resp, s) =>
            {
                if (!b)
                {
                    // Result code 111709 shows the server's message in brackets followed by the
                    // not-set-complete text. Any other failure, including a null response, shows
                    // the generic publish-failed text.
                    if (resp != null && resp.serverResult.resultCode == 111709)
                        MsgBoxService.ShowPopupMsg("【" + resp.serverResult.resultMessage + "】" + LanguageFactory.GetStringByKey("GlobalLanguage_PropertyNotSetComplete"));
                    else
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_PublishFail"));
                    if (s != null)
                    {
                        Log.Write(Log.LogType.Exception, "一键发布课例包出错，异常了！", s.ToString());
                    }
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Exception, "一键发布课例包出错", resp.serverResult.resultMessage);
                    }
                }
                else
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ReleaseSucc"));
                    // Hides the marker locally. The broadcast below also reaches this instance's
                    // TaskReleaseCallback, which hides it again.
                    DispatcherUtils.Invoke(() =>
                    {
                        ReleasePointVisible = Visibility.Collapsed;
                    }); ;
                    Messanger msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                    msg.NotifyColleagues(LessonPackageMessage.MSG_LESSONPACKAGE_PUBLISHED);
                }
            }
              , true);
        }

        /// <summary>
        /// 备课日志引用
        /// </summary>
        private void OnPreparelogRefCommandExecute(PrepareLogInfo prepareLogInfo)
        {
            // A null item does nothing. Otherwise the global mouse hook is set before
            // MSG_RESOURCEREF is sent, and DragResourceComplate frees it on app mouse-up.
            if (prepareLogInfo == null) return;
            MouseHook.SetGlobalMouse();
            var subContentType = SubContentTypeEnum.PreparelogPPT.EnumToString();
            // The icon service path is set for the PreparelogPPT sub-type with a .ppt extension,
            // and cross-reference is turned off before the reference message goes out.
            BusinessFactory.GetInstance().GetResourceIconService().SetCurPathFromType(subContentType, ".ppt");
            ResourceCenterFactory.ResourceCenterService.SetIsCrossRef(false);
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().NotifyColleagues(SystemMsg.MSG_RESOURCEREF, prepareLogInfo);
        }

        private void DragResourceComplate()
        {
            // Clearing OverrideCursor returns the cursor to element-defined cursors after the
            // drag.
            MouseHook.FreeGlobalMouse();
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// 备课日志删除
        /// </summary>
        /// <param name="prepareLogInfo"></param>
        private void OnPreparelogDeleteCommandExecute(PrepareLogInfo prepareLogInfo)
        {
            string title = LanguageFactory.LanguageKeys.GlobalLanguage_Prompt;
            // Only an explicit Cancel aborts; any other result from the OK/Cancel box continues
            // with the delete.
            MsgResult result = MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Lesson_ConfirmDeletePPT"), MsgButton.OkCancel, title, ShowModes.Center);

            if (result == MsgResult.Cancel)
                return;

            //参数
            DeleteMyContentReq req = new DeleteMyContentReq
            {
                content = new content
                { 
                    resourcesId = prepareLogInfo.preparelogId, subContentType = prepareLogInfo.subContentType
                }
            };

            BusinessLaunchCommonFactory businessLaunchCommonFactory = BusinessLaunchCommonFactory.GetInstance();
            IService<DeleteMyContentReq, DeleteMyContentResp> service = businessLaunchCommonFactory.GetJsonDataService<DeleteMyContentReq, DeleteMyContentResp>();
            // Success reloads the current page from scratch without resetting CurPageIndex.
            // Failure only logs, and the item stays in the list.
            service.GetJsonData(req, (b, resp, s) =>
            {
                if (b == false)
                {
                    if (s != null)
                    {
                        Log.Write(Log.LogType.Exception, "删除ppt，异常了！", s.ToString());
                    }
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Exception, "删除ppt", resp.serverResult.resultMessage);
                    }
                    return;
                }
                InitPrepareLogList(false);
            }, true);
        }

        /// <summary>
        /// 备课日志收藏
        /// </summary>
        /// <param name="prepareLogInfo"></param>
        private void OnPreparelogFavCommandExecute(PrepareLogInfo prepareLogInfo)
        {
            //参数
            AddFavoriteItemReq req = new AddFavoriteItemReq
            {
                chapterId = prepareLogInfo.catalogId,
                isFavorite = prepareLogInfo.isFavorite == "1" ? "0" : "1",
                favoriteitemlist = new List<Favoriteitem>() {
                    new Favoriteitem()
                    {
                        // Favorites are keyed by contentId, while delete uses preparelogId.
                        objectcode = prepareLogInfo.contentId, 
                        subContentType = prepareLogInfo.subContentType,
                        directoryId = "-1",
                        objecttype = "3"
                    }
                }
            };

            BusinessLaunchCommonFactory businessLaunchCommonFactory = BusinessLaunchCommonFactory.GetInstance();
            IService<AddFavoriteItemReq, AddFavoriteItemResp> service = businessLaunchCommonFactory.GetJsonDataService<AddFavoriteItemReq, AddFavoriteItemResp>();
            service.GetJsonData(req, (b, resp, s) =>
            {
                if (!b)
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationFail"));
                    if (s != null)
                    {
                        Log.Write(Log.LogType.Exception, "收藏课件出错，异常了！", s.ToString());
                    }
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Exception, "收藏课件出错", resp.serverResult.resultMessage);
                    }
                }
                else
                {
                    // The local flag flips only after the server confirms, so a failed call leaves
                    // it matching the server.
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OperationSuccess"));
                    prepareLogInfo.isFavorite = prepareLogInfo.isFavorite == "1" ? "0" : "1";
                }
            }, true);
        }

        /// <summary>
        /// 备课日志课件预览
        /// </summary>
        /// <param name="sender"></param>
        private void OnPreparelogViewCommandExecute(FrameworkElement sender)
        {
            // The item comes from the clicked element's DataContext, not a command parameter.
            PrepareLogInfo prepareLogInfo = sender.DataContext as PrepareLogInfo;

            //授权记录
            ActivitieResourceInfo activitieResourceInfo = new ActivitieResourceInfo
            {
                resourcesId = CurLessonPackageInfo.contentId,
                primaryObject = CurLessonPackageInfo
            };
            OutdatedCourseRecord outdatedCourseRecord = new OutdatedCourseRecord
            {
                isNeedSave = true,
                filePath = prepareLogInfo.pptURL,
                fileMd5 = prepareLogInfo.pptMD5,
                primaryObject = new LessonResourceInfo
                {
                    createUserId = prepareLogInfo.creatorId,
                    resourceId = prepareLogInfo.resourcesId
                    ,resourceName = prepareLogInfo.resourcesName,
                    isEncrypt = "1",
                    contentKey = ""
                }
            };

            // Only the creator, compared by userAccount, opens with saving enabled and the state
            // callback. Anyone else gets isNeedSave false, a popup saying they cannot save, and no
            // sender or callback, so a closed editor triggers no reload.
            if (prepareLogInfo.creatorId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
            {
                PptHelperEx pptHelperEx = new PptHelperEx();
                pptHelperEx.OpenPPT(activitieResourceInfo, outdatedCourseRecord, sender,OnStateChange);
            }
            else
            {
                outdatedCourseRecord.isNeedSave = false;
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Lesson_UnableSaveOther"));
                PptHelperEx pptHelperEx = new PptHelperEx();
                pptHelperEx.OpenPPT(activitieResourceInfo, outdatedCourseRecord, null, null);
            }
        }
        /// <summary>
        /// Runs on the dispatcher; states other than Compelete are ignored. On completion it
        /// reloads this list, then broadcasts FLUSHPPTLISTDATA with this as the argument so other
        /// instances reload while FlushData here returns early.
        /// </summary>
        void OnStateChange(object sender, PptHelperEx.StateEnum stateEnum, int result)
        {
            DispatcherUtils.Invoke(new Action(() =>
            {
                switch (stateEnum)
                {
                    case PptHelperEx.StateEnum.Compelete:
                        InitPrepareLogList(false);
                        IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
                        messangerService.GetMessanger().NotifyColleagues(LessonPackageMessage.MSG_LESSONPACKAGE_FLUSHPPTLISTDATA, this);
                        break;
                }
            }));
        }
    }
}
