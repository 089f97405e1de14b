/*
 * Backs a lesson package's detail view, showing its task list and its cloud-disk folders and
 * resources, and offering one-key publish and choose/copy commands. The constructor builds the
 * commands and subscribes to cloud-disk refresh messages. InitData must then run before anything
 * else, because every request reads the package it stores. InitData fills the tool bar and starts
 * three independent asynchronous requests. Resource pages land in the last folder of FolderList,
 * and refresh messages either reload page one or append to that folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Lesson;
using AddinService.Interface.Lesson.Service;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.Task;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.LessonPackage.SetDefaultLessonPackage;
using RalmeNix.JsonModel.LessonPackage.UpdateLessonPackageClicktimes;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Task.PublishTask;
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.Lesson.Controls.ViewModel;
using RalmeNix.Lesson.Service;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;

using System.Windows;
using System.Windows.Input;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.Lesson.ViewModel
{
    public class LessonDetailViewModel : ViewModelBase
    {
        #region 属性

        /// <summary>
        /// Starts true in the constructor. InitData turns it off when the shown package is already
        /// the context's current package, and nothing in this class turns it back on.
        /// </summary>
        private bool _enableRefButton;

        public bool EnableRefButton
        {
            get { return _enableRefButton; }
            set
            {
                _enableRefButton = value;
                RaisePropertyChanged("EnableRefButton");
            }
        }

        private TaskToolBarViewModel _barVm;
        /// <summary>
        /// 左侧栏目(包括发布区，资源区和任务区)
        /// </summary>
        public TaskToolBarViewModel BarVm
        {
            // Created lazily, so InitData can insert navigation entries into AllTaskList even when
            // no tool bar was assigned from outside.
            get { return _barVm ?? (_barVm = new TaskToolBarViewModel()); }
            set { _barVm = value; RaisePropertyChanged("BarVm"); }
        }

        public PreparelogSetViewModel PsVm { get; set; }

        private ObservableCollection<Resource> _resourceList;

        public ObservableCollection<Resource> ResourceList
        {
            // Created lazily, so bindings never see null before a list is assigned.
            get { return _resourceList ?? (_resourceList = new ObservableCollection<Resource>()); }
            set
            {
                _resourceList = value;
                RaisePropertyChanged("ResourceList");
                // ResourceCount is computed rather than stored, so its change is raised here as
                // well as in TotalCount's setter.
                RaisePropertyChanged("ResourceCount");
            }
        }
        private ObservableCollection<Folder> _folderList;

        public ObservableCollection<Folder> FolderList
        {
            get { return _folderList ?? (_folderList = new ObservableCollection<Folder>()); }
            set
            {
                _folderList = value;
                // Shows the empty notice only when there is exactly one folder and it holds no
                // resources; two folders with an empty last one stay collapsed. When
                // GetResourceList assigns the list, the last folder's resources are not loaded
                // yet, so that method recomputes the flag afterwards.
                if (_folderList.Count == 1 && _folderList[_folderList.Count - 1].ResourceList.Count < 1)
                    EmptyResource = Visibility.Visible;
                else EmptyResource = Visibility.Collapsed;
                RaisePropertyChanged("FolderList");
            }
        }

        private Visibility _emptyResource = Visibility.Collapsed;

        public Visibility EmptyResource
        {
            get { return _emptyResource; }
            set
            {
                _emptyResource = value;
                RaisePropertyChanged("EmptyResource");
            }
        }

        public string ResourceCount
        {
            // Formats the localized pattern with TotalCount on each read; it goes stale unless
            // TotalCount's setter raises it.
            get { return string.Format(LanguageFactory.GetStringByKey("Lesson_ResourceListFormat"), TotalCount); }
        }

        /// <summary>
        /// Collapsed by the constructor and again after a successful publish; this class never
        /// shows it.
        /// </summary>
        private Visibility _releasePointVisible;

        /// <summary>
        /// 一键发布小红点的可见性
        /// </summary>
        public Visibility ReleasePointVisible
        {
            get { return _releasePointVisible; }
            set
            {
                _releasePointVisible = value;
                RaisePropertyChanged("ReleasePointVisible");
            }
        }

        /// <summary>
        /// Page number sent as pageNo. InitData and the refresh handlers reset it to 1 before
        /// reloading.
        /// </summary>
        public int CurPageIndex
        {
            get { return GetValue<int>("CurPageIndex"); }
            set { SetValue("CurPageIndex", value); }   
        }

        public int TotalCount
        {
            get { return GetValue<int>("TotalCount"); }
            set
            {
                SetValue("TotalCount", value);
                // SetValue goes through the base store; the extra raises make sure both the number
                // and the formatted ResourceCount text refresh.
                RaisePropertyChanged("TotalCount");
                RaisePropertyChanged("ResourceCount");
            }
        }

        /// <summary>
        /// Holds the last folder's folderTotal from the latest resource response, or 0 when no
        /// folders came back.
        /// </summary>
        public int DefaultTotalCount
        {
            get { return GetValue<int>("DefaultTotalCount"); }
            set
            {
                SetValue("DefaultTotalCount", value);
                RaisePropertyChanged("DefaultTotalCount");
            }
        }

        #region 命令

        public ICommand OnOneKeyReleaseCommand { get; set; }

        /// <summary>
        /// 选用此课例按钮的命令
        /// </summary>
        public ICommand OnReferLessonCommand { get; set; }
        #endregion


        /// <summary>
        /// 选用此课例按钮的内容
        /// </summary>
        public string ReferButtonText
        {
            get
            {
                return _referButtonText;
            }
            set
            {
                _referButtonText = value;
                RaisePropertyChanged("ReferButtonText");
            }
        }
        #endregion

        /// <summary>
        /// Set only by InitData. All requests and both commands read its ids, so they need InitData
        /// to have run first.
        /// </summary>
        public LessonPackageInfo _currentLessonPackage;
        private string _referButtonText;

        /// <summary>
        /// Passed on to the log-set view model and to the shared-package reference call.
        /// </summary>
        private bool _isHis;

        /// <summary>
        /// 记录从哪个tab进来的
        /// </summary>
        public  bool IsHis { get { return _isHis; } }
        /// <summary>
        /// Optional. When present, it reloads its package list after a package is made the default.
        /// </summary>
        private LessonListViewModel _listModel;

        #region 初始化

        public LessonDetailViewModel()
        {
            // Default caption; InitData may replace it with the copy caption.
            ReferButtonText = LanguageFactory.GetStringByKey("GlobalLanguage_Choose");
            EnableRefButton = true; 
            ReleasePointVisible = Visibility.Collapsed;

            OnOneKeyReleaseCommand = new RelayCommand(OnOneKeyReleaseCommandExecute);
            // The command parameter is a view element; the copy path uses it to find the owning
            // window.
            OnReferLessonCommand = new RelayCommand<FrameworkElement>(OnReferLessonCommandExecute);

            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Each message is unregistered for this instance before it is registered again.
            messanger.UnRegister(CloudDiskMsg.MSG_REFRESHMYCLOUDDISKMORE, this);
            // Refreshes using append mode.
            messanger.Register(CloudDiskMsg.MSG_REFRESHMYCLOUDDISKMORE, GetMyCloudDiskMore, this);//从我的网盘加入新资源，需要刷新

            messanger.UnRegister(CloudDiskMsg.MSG_RESOURCELIST, this);
            // This message and the next reload from page one.
            messanger.Register(CloudDiskMsg.MSG_RESOURCELIST, ReResourceList, this);//云盘资源列表刷新（比如在我的网盘里面删除）

            messanger.UnRegister(CloudDiskMsg.MSG_REFRESHMYCLOUDDISK, this);
            messanger.Register(CloudDiskMsg.MSG_REFRESHMYCLOUDDISK, ReResourceList, this);//刷新云盘资源列表

            messanger.UnRegister(CloudDiskMsg.MSG_CLOSEANDREFRESHFOLDER, this);
            // The object payload is ignored by ReResourceInfo; it also reloads from page one.
            messanger.Register<object>(CloudDiskMsg.MSG_CLOSEANDREFRESHFOLDER, ReResourceInfo, this);
        }
        #endregion

        /// <summary>
        /// Each call inserts a courseware entry at the front of AllTaskList and appends a
        /// cloud-disk entry. Calling it twice would duplicate them.
        /// </summary>
        public void InitData(LessonPackageInfo lessonPackage, PreparelogSetViewModel psVm, bool isHis = false, LessonListViewModel lessonListViewModel = null)
        {
            this._listModel = lessonListViewModel;
            PsVm = psVm;
            // Compares package ids. If the context has no current package, the button stays
            // enabled.
            if (ContextService.AddInDataCtx.CurrentLessonPackage != null && lessonPackage.lessonPackageId.Equals(ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId))
            {
                EnableRefButton = false;
            }
            // If the package's creator is the logged-in account, the button offers to choose it as
            // the default; otherwise it offers to copy it. OnReferLessonCommandExecute branches on
            // the same test.
            if (lessonPackage.createUserId.Equals(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
                ReferButtonText = LanguageFactory.GetStringByKey("GlobalLanguage_Choose");
            else ReferButtonText = LanguageFactory.GetStringByKey("Lesson_Copy");
            _isHis = isHis;
            // Must be assigned before psVm.InitData and the requests below, all of which read it.
            _currentLessonPackage = lessonPackage;
            psVm.InitData(_currentLessonPackage, isHis);
            //task list
            BarVm.AllTaskList.Insert(0, new TaskWithHeader() {Header = LanguageFactory.GetStringByKey("GlobalLanguage_Courseware"), IsChecked = true, IsShow = true,TaskType = TaskNavigationEnum.Resource});
            BarVm.AllTaskList.Add(new TaskWithHeader() { Header = LanguageFactory.GetStringByKey("GlobalLanguage_CloudDiskResource"), IsChecked = false, IsShow = true, TaskType = TaskNavigationEnum.CloudDisk });
            // Reset before GetResourceList, which sends CurPageIndex as the page number.
            CurPageIndex = 1;
            // The three requests run independently, so their callbacks may complete in any order.
            GetTaskList();
            GetResourceList();
            AddBrowerLessonPackage();
        }

        /// <summary>
        /// 添加浏览次数
        /// </summary>
        private void AddBrowerLessonPackage()
        {
            // Raises the package's view count. The response is ignored, so a failure has no
            // visible effect.
            var request = new UpdateLessonPackageClicktimesReq
            {
                lessonPackageId = _currentLessonPackage.lessonPackageId
            };
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdateLessonPackageClicktimesReq, UpdateLessonPackageClicktimesResp>();
            service.GetJsonData(request, (b, resp, arg3) =>
            {
                
            });
        }

        private void GetTaskList()
        {
            // Tasks are queried by the package's catalog, with the package id sent as the
            // course-hour id.
            var request = new QueryTaskListReq
            {
                orderType = "0",
                status = "1,2,3,4",
                catalogId = _currentLessonPackage.catalogId,
                courseHourId = _currentLessonPackage.lessonPackageId
            };
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryTaskListReq, QueryTaskListResp>();
            service.GetJsonData(request, (b, resp, arg3) =>
            {
                // On failure the tool bar keeps its entries. On success its data is set on the UI
                // thread.
                if (!b) return;
                DispatcherUtils.Invoke(() => BarVm.InitData(resp.taskList));
            });
        }
        /// <summary>
        /// 获取资源列表
        /// </summary>
        public void GetResourceList(bool add = false)
        {
            // Asks for pages of 50 items at CurPageIndex, scoped to the package, its catalog and
            // its creator's user id.
            var request = new QueryCloudResourceReq
            {
                isQueryFolder = "1",
                lessonId = _currentLessonPackage.lessonPackageId,
                catalogId = _currentLessonPackage.catalogId,
                //此接口返回的字段中没有备课包的catalogid，故需要catalogid
                requestType = "1",//1为课例课，2为校本课，3为我的，4为收藏
                operationType = "4",
                resourceType = "all",
                userid = _currentLessonPackage.createUserId,
                pagination = new Pagination
                    {
                        numPerPage = "50",
                        pageNo = CurPageIndex.ToString()
                    }
            };

            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryCloudResourceReq, QueryCloudResourceRsp>();
            service.GetJsonData(request, (b, resp, arg3) =>
                {
                    // On failure nothing is changed; the exception and any non-zero server result
                    // are logged.
                    if (!b)
                    {
                        if (arg3 != null)
                        {
                            Log.Write(Log.LogType.Error, "获取云盘资源列表出错，异常了！", arg3.ToString());
                        }
                        // Only a response carrying a non-zero result code adds the server message
                        // to the log.
                        if (resp != null && resp.serverResult.resultCode != 0)
                        {
                            Log.Write(Log.LogType.Error, "获取云盘资源列表出错", resp.serverResult.resultMessage);
                        }
                    }
                    else
                    {
                        // Replace mode: a new folder list is built from the response, or an empty
                        // one if it has none.
                        if (!add)
                        {
                            if (resp.FolderList != null) FolderList = new ObservableCollection<Folder>(resp.FolderList);
                            else FolderList = new ObservableCollection<Folder>();
                            if (FolderList.Count > 0)
                            {
                                // The last folder is the one shown, and the other folders stay
                                // visible in the path.
                                FolderList[FolderList.Count - 1].FolderVisibility = Visibility.Collapsed;
                                FolderList[FolderList.Count - 1].IsSelected = true;
                                // On a first-page load the last folder is the one whose resources are
                                // shown. It is hidden from the folder path and selected, and it takes
                                // the fresh page of resources. If the server returns no folders, the
                                // list stays empty.
                                FolderList[FolderList.Count - 1].ResourceList = new ObservableCollection<Resource>(resp.resourceList);
                            }
                            // Recomputed now that the resources are loaded. For example, one
                            // folder with zero resources gives Visible, and one folder with three
                            // gives Collapsed.
                            EmptyResource = FolderList.Count == 1 && FolderList[0].ResourceList.Count < 1 ? Visibility.Visible : Visibility.Collapsed;
                        }
                        else
                        {
                            // Append mode adds the page's resources to the last folder on the UI
                            // thread. If there are no folders, the page is dropped.
                            DispatcherUtils.Invoke(()=>{ if (FolderList.Count > 0) FolderList[FolderList.Count - 1].ResourceList.AddRange(resp.resourceList); });
                        }

                        // Totals are updated in both modes. TotalCount's setter also refreshes the
                        // ResourceCount caption.
                        DefaultTotalCount = FolderList.Count > 0 ? FolderList[FolderList.Count - 1].folderTotal.ToInt() : 0;
                        TotalCount = resp.totalNum.ToInt();
                    }
                });
        }

        /// <summary>
        /// 一键发布
        /// </summary>
        private void OnOneKeyReleaseCommandExecute()
        {
            // Publishes the package's tasks, keyed by the package id sent as the course-hour id.
            var request = new PublishTaskReq()
            {
                courseHourId = _currentLessonPackage.lessonPackageId
            };
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<PublishTaskReq, PublishTaskResp>();
            service.GetJsonData(request, (b, resp, arg3) =>
            {
                if (!b)
                {
                    // One particular result code shows the server's message in brackets, followed
                    // by the localized property-incomplete text. Every other failure shows the
                    // generic publish-failed text.
                    if (resp != null && resp.serverResult.resultCode == 111709)
                        MsgBoxService.ShowPopupMsg("【" + resp.serverResult.resultMessage + "】" +
                                                   LanguageFactory.GetStringByKey(
                                                       "GlobalLanguage_PropertyNotSetComplete"));
                    else MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_PublishFail"));
                    // Logging follows the same pattern as the resource-list failure path.
                    if (arg3 != null)
                    {
                        Log.Write(Log.LogType.Error, "一键发布出错，异常了！", arg3.ToString());
                    }
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Error, "一键发布出错", resp.serverResult.resultMessage);
                    }
                }
                else
                {
                    // On success the user is told, the red point is hidden on the UI thread, and
                    // the published message goes out to other listeners.
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ReleaseSucc"));
                    DispatcherUtils.Invoke(() =>
                    {
                        ReleasePointVisible = Visibility.Collapsed;
                    });
                    var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                    messanger.NotifyColleagues(LessonPackageMessage.MSG_LESSONPACKAGE_PUBLISHED);
                }
            });
        }

        /// <summary>
        /// 选用此课例，确定后关闭
        /// </summary>
        /// <param name="sender"></param>
        private void OnReferLessonCommandExecute(FrameworkElement sender)
        {
            // The creator is asked to make the package the default; anyone else copies it through
            // the lesson service.
            if (_currentLessonPackage.createUserId.Equals(ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
            {
                MsgResult result = MsgBoxService.ShowMsg("是否选用为默认课例？", MsgButton.YesNo, "", ShowModes.CenterOwner);
                // Any answer other than Yes stops before a request is sent.
                if (result != MsgResult.Yes) return;
                var request = new SetDefaultLessonPackageReq
                {
                    catalogId = _currentLessonPackage.catalogId,
                    lessonPackageId = _currentLessonPackage.lessonPackageId
                };
                var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SetDefaultLessonPackageReq, SetDefaultLessonPackageResp>();
                service.GetJsonData(request, (b, resp, arg3) =>
                {
                    // A failed request is silent. On success the user is told and the list view
                    // model, if any, reloads.
                    if (!b) return;
                    MsgBoxService.ShowPopupMsg("选用默认课例成功！");
                    if (_listModel!=null) _listModel.GetLessonPackageData(true, false);
                });
            }
            else
            {
                var service = CoreFactory.GetInstance().GetServiceFactory<ILessonServiceFactory>().GetLessonService();
                // Window.GetWindow finds the window that holds the clicked element, which is
                // passed along with the package and the history flag.
                service.ReferSharedLessonPackage(_isHis,_currentLessonPackage, Window.GetWindow(sender));
            }
        }

        /// <summary>
        /// 接受我的云盘点击加入的文件刷新
        /// </summary>
        private void GetMyCloudDiskMore()
        {
            // Fetches the page at the current CurPageIndex again and appends its resources to the
            // last folder, without resetting the page.
            GetResourceList(true);
        }

        /// <summary>
        /// 刷新资源列表
        /// </summary>
        private void ReResourceList()
        {
            // Back to page one so the whole folder list is replaced.
            CurPageIndex = 1;
            GetResourceList(false);
        }

        /// <summary>
        /// 刷新资源列表
        /// </summary>
        /// <param name="obj">刷新对象</param>
        private void ReResourceInfo(object obj)
        {
            // Same as ReResourceList; the incoming object is not used.
            CurPageIndex = 1;
            GetResourceList(false);
        }
    }
}
