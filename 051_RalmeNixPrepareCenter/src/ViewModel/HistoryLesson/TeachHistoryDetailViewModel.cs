/*
 * Backs a detail page for one past teaching record. InitData stores the record, builds a web
 * address from the record's schedule id and the signed-in user's account, and fills the tool bar
 * with three tabs. It then requests the task list through a callback and loads the cloud-disk
 * folders with a blocking call. Task results go into BarVm, and the folder result becomes
 * FolderList, whose setter sets EmptyResource. InitData must run before either request or the
 * clear command, because all of them read CurTeachingRecord.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.Task;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.GetTeachRecordList;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Task.QueryTaskList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.PrepareCenter.ViewModel.HistoryLesson
{
    public class TeachHistoryDetailViewModel : ModelBase
    {
        /// <summary>
        /// Created lazily through BarVm. The task-list callback reads this field directly, so it
        /// relies on InitTaskBar having already created it.
        /// </summary>
        private TaskToolBarViewModel _barVm;
        private ObservableCollection<Folder> _folderList;
        private ObservableCollection<Resource> _resourceList;
        /// <summary>
        /// Starts collapsed, so the empty-resource hint stays hidden until FolderList is first
        /// assigned.
        /// </summary>
        private Visibility _emptyResource = Visibility.Collapsed;

        public TeachingRecord CurTeachingRecord { get; private set; }

        public string WebUrl
        {
            get { return GetValue<string>("WebUrl"); }
            set { SetValue("WebUrl", value); }
        }

        public TaskToolBarViewModel BarVm
        {
            get { return _barVm?? ( _barVm= new TaskToolBarViewModel());}
            set
            {
                _barVm = value;
                RaisePropertyChanged("BarVm");
            }
        }

        public Visibility EmptyResource
        {
            get { return _emptyResource; }
            set
            {
                _emptyResource = value;
                RaisePropertyChanged("EmptyResource");
            }
        }

        public ObservableCollection<Folder> FolderList
        {
            get { return _folderList ?? (_folderList = new ObservableCollection<Folder>()); }
            set
            {
                _folderList = value;
                // The hint shows when there are no folders, or exactly one folder with no
                // resources. For example, two folders that are both empty still give Collapsed,
                // because only the single-folder case checks resources.
                if (_folderList.Count < 1 || (_folderList.Count == 1 && _folderList[_folderList.Count - 1].ResourceList.Count < 1))
                {
                    EmptyResource = Visibility.Visible;
                }
                else
                {
                    EmptyResource = Visibility.Collapsed;
                }
                RaisePropertyChanged("FolderList");
            }
        }

        public ObservableCollection<Resource> ResourceList
        {
            get { return _resourceList ?? (_resourceList = new ObservableCollection<Resource>()); }
            set
            {
                _resourceList = value;
                RaisePropertyChanged("ResourceList");
                RaisePropertyChanged("ResourceCount");
            }
        }

        public ICommand OnClearDataCommand { get; set; }

        public TeachHistoryDetailViewModel()
        {
            OnClearDataCommand = new RelayCommand(OnClearDataCommandExecute);
        }

        public void InitData(TeachingRecord teachRec)
        {
            CurTeachingRecord = teachRec;
            // The schedule id is appended directly to the base address, followed by the user's
            // account as the userId parameter.
            string content = ServerUriService.AnalizeScheduleUrl + CurTeachingRecord.scheduleId + "&userId=" +ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            WebUrl = content;
            // The tool bar is filled before the requests so that _barVm exists when the task-list
            // callback uses it.
            InitTaskBar();
            GetTaskList();
            GetCloudDiskList();
        }

        private void InitTaskBar()
        {
            // Courseware is inserted at index 0 so it is the first tab and the checked one. The
            // questionnaire tab starts with an empty Tasks collection, and the cloud-disk tab
            // keeps its default flags.
            BarVm.AllTaskList.Insert(0, new TaskWithHeader()
            {
                Header = LanguageFactory.GetStringByKey(@"GlobalLanguage_Courseware"),
                IsChecked = true,
                IsShow = true,
                TaskType = TaskNavigationEnum.Courseware
            }); 
            BarVm.AllTaskList.Add(new TaskWithHeader()
            {
                Header = LanguageFactory.GetStringByKey(@"PrepareCenter_ExpendTask"),
                IsChecked = false,
                IsShow = true,
                TaskType = TaskNavigationEnum.QuestionnaireTask,
                Tasks = new ObservableCollection<RalmeNix.JsonModel.Task.QueryTaskList.Task>()
            }); 
            BarVm.AllTaskList.Add(new TaskWithHeader()
            {
                Header = LanguageFactory.GetStringByKey(@"GlobalLanguage_CloudDisk"),
                TaskType = TaskNavigationEnum.CloudDisk
            });
        }

        //获取任务列表
        private void GetTaskList()
        {
            // All filters are sent as strings. The record's lessonPackageId is passed as
            // courseHourId.
            QueryTaskListReq queryTaskListReq = new QueryTaskListReq()
            {
                orderType = "0",
                status = "1,2,3,4",
                classId = CurTeachingRecord.classId,
                catalogId = CurTeachingRecord.catalogId,
                courseHourId = CurTeachingRecord.lessonPackageId
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryTaskListReq, QueryTaskListResp>().GetJsonData(queryTaskListReq,(b, resp, arg3) =>
            {
                // On failure the callback returns quietly, and the tool bar keeps the tabs added
                // by InitTaskBar without any tasks.
                if (!b)
                {
                    return;
                }
                _barVm.InitData(resp.taskList);
            }, true);
        }

        //获取云盘资源列表
        private void GetCloudDiskList()
        {
            // Only the first page of 50 entries is requested, so anything beyond that is not
            // loaded.
            QueryCloudResourceReq req = new QueryCloudResourceReq()
            {
                isQueryFolder = "1",
                lessonId = CurTeachingRecord.lessonPackageId,
                catalogId = CurTeachingRecord.catalogId,
                requestType = "1",
                operationType = "4",
                resourceType = "all",
                userid = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                pagination = new Pagination()
                {
                    numPerPage = "50",
                    pageNo = "1"
                }
            };
            QueryCloudResourceRsp queryCloudResourceRsp;
            // This is a blocking call that fills the response through an out parameter. If it
            // returns false, FolderList and EmptyResource stay as they were.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryCloudResourceReq, QueryCloudResourceRsp>().GetJsonData(req,out queryCloudResourceRsp, true))
            {
                if (queryCloudResourceRsp.serverResult != null && queryCloudResourceRsp.serverResult.resultCode == 0)
                {
                    if (queryCloudResourceRsp.FolderList != null)
                    {
                        //整理文件夹数据列表
                        FolderList = new ObservableCollection<Folder>(queryCloudResourceRsp.FolderList);
                        // FolderList is known to be non-null here, so only an empty list returns
                        // early. The setter has already set EmptyResource to Visible in that case.
                        if (queryCloudResourceRsp.FolderList == null || queryCloudResourceRsp.FolderList.Count <= 0) return;
                        var count = FolderList.Count;
                        //添加课件数据到最后一个文件夹
                        FolderList[count - 1].FolderVisibility = Visibility.Collapsed;
                        FolderList[count - 1].IsSelected = true;
                        FolderList[count - 1].ResourceList = new ObservableCollection<Resource>(queryCloudResourceRsp.resourceList);
                        // Assigning the same collection again re-runs the setter so the empty
                        // check sees the resources that were just attached. For example, a single
                        // folder that arrives empty first sets Visible; after three resources are
                        // attached, this assignment sets Collapsed.
                        FolderList = _folderList;
                    }
                    else
                    {
                        FolderList = new ObservableCollection<Folder>();
                    }
                }
                else
                {
                    var alert = LanguageFactory.GetStringByKey("GlobalLanguage_Prompt");
                    // An error popup appears only when the server returned a result object. A
                    // failed reply with no serverResult shows nothing.
                    if (queryCloudResourceRsp.serverResult !=null)
                    {
                        var err = queryCloudResourceRsp.serverResult.resultMessage;
                        DispatcherUtils.Invoke(() =>
                        {
                            MsgBoxService.ShowPopupMsg(err, alert);
                        });
                    }
                }
            }
        }

        private void OnClearDataCommandExecute()
        {
            // Anything other than OK cancels the operation, and no request is sent.
            var result = MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_ConfirmClearTaskReplyData"), MsgButton.OkCancel);
            if (result != MsgResult.OK)
            {
                return;
            }
            // The data to clear is identified by the current record's class, book and schedule
            // ids.
            var req = new JsonModel.LessonPackage.ClearTeachingData.ClearTeachingDataReq()
            {
                classId = CurTeachingRecord.classId,
                bookId = CurTeachingRecord.bookId,
                scheduleId = CurTeachingRecord.scheduleId,
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.LessonPackage.ClearTeachingData.ClearTeachingDataReq,
                JsonModel.LessonPackage.ClearTeachingData.ClearTeachingDataResp>().GetJsonData(req, (r,resp,e) =>
            {
                // A failed request ends quietly. On success, a confirmation message is shown
                // through DispatcherUtils, in the same way as the error popup.
                if( !r ) return;
                DispatcherUtils.Invoke(() =>
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_Cleaned"));
                });
            }, true);
        }
    }
}
