/*
 * Keeps a teacher-side list of student work submissions for one task and class, grouped by student
 * group. GetWorkTaskList fetches results through the JSON data service. UIPresent merges each
 * response into the cache AllTaskGroupList, keeps only pictures with status "3", and tracks status
 * "1" students in UnSubmitStudentList. UpdateStudentsToShow then rebuilds TaskGroupList, the
 * displayed copy in which each student appears once. A 3000 ms timer repeats this with incremental
 * requests, and _isRefreshing under _refreshLock stops refreshes from overlapping. The IsChoice
 * picture flags drive RationNum and the comparison view launched by OpenRatioLibrary_Execute, and
 * InitTimer must run before the timer exists.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.Task.CommonModel;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.JsonModel.WorksLibrary.Evaluate;
using RalmeNix.JsonModel.WorksLibrary.GetPictureResult;
using TaskResultGroupInfo = RalmeNix.JsonModel.WorksLibrary.GetPictureResult.TaskResultGroupInfo;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

using AddinService.Model.TeachTask;
using RalmeNix.WorksLibrary.Helper;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.WorksLibrary.View;
using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM.Model;
using AddinService.Interface.BusinessCommon;
using RalmeNix.Core;
using AddinService.Model.Ratio;
using AddinService.Message;
using AddinService;
using RalmeNix.WorksLibrary.Language;
using RalmeNix.Core.Interface.Message;
using RalmeNix.UIResources.Controls;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.TeachCenter;
using AddinService.Model.TeachLayer;
using Languages = RalmeNix.GlobalLanguage;
namespace RalmeNix.WorksLibrary.ViewModel
{
    /// <summary>
    /// 教师端作品成果列表ViewModel
    /// </summary>
    public class WorkTaskAnswerListViewModel : ViewModelBase
    {
        /// <summary>
        /// 不能提交名单
        /// </summary>
        public ObservableCollection<RatioGroupInfo> UnSubmitStudentList { get; } = new ObservableCollection<RatioGroupInfo>();

        /// <summary>
        /// Micro-course service used by UIPresent to build each submitted picture's ResultSnapShot
        /// on the dispatcher. OpenRatioLibrary_Execute declares a local of the same name for a
        /// different service, which hides this field inside that method.
        /// </summary>
        private IMicroCourseService controlCreater = BusinessFactory.GetInstance().GetMicroCourseService();

        /// <summary>
        /// Set from the constructor's last argument; no code in this class reads it.
        /// </summary>
        public string LayerKey { get; set; }

        /// <summary>
        /// When false, AutoRefresh returns at once on every tick, but the timer keeps running.
        /// </summary>
        public bool AutoRefreshEnable { get; set; }

        /// <summary>
        /// Snapshot of the group ids whose IsSelected was true, taken just before TaskGroupList is
        /// rebuilt. UpdateStudentsToShow puts selection back on the fresh group copies by matching
        /// these ids.
        /// </summary>
        private List<string> _selectedGroupIds = new List<string>();
        /// <summary>
        /// Backing text for EndTime. Only ShowTimer writes it, as a localized label followed by the
        /// formatted end time.
        /// </summary>
        private string _endTime;

        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime
        {
            get { return _endTime; }

            set
            {
                this._endTime = value;
                base.RaisePropertyChanged("EndTime");
            }
        }

        private int _currentStudentsCount;

        /// <summary>
        /// Set at the end of UpdateStudentsToShow to the number of pictures across TaskGroupList.
        /// Each creator appears there at most once, so this is also the number of students shown.
        /// </summary>
        public int CurrentStudentsCount
        {
            get { return this._currentStudentsCount; }

            set
            {
                this._currentStudentsCount = value;
                base.RaisePropertyChanged("CurrentStudentsCount");
            }
        }

        private ObservableCollection<TaskResultGroupInfo> _taskGroupList;

        /// <summary>
        /// Created on first read, so the getter never returns null. Its groups are header copies
        /// made by GroupInfoDeepCopy, but their pictures are the same PictureInfo objects held in
        /// AllTaskGroupList.
        /// </summary>
        public ObservableCollection<TaskResultGroupInfo> TaskGroupList
        {
            get { return this._taskGroupList ?? (this._taskGroupList = new ObservableCollection<TaskResultGroupInfo>()); }

            set
            {
                this._taskGroupList = value;
                base.RaisePropertyChanged("TaskGroupList");
            }
        }

        private ObservableCollection<TaskResultGroupInfo> _allTaskGroupList;

        /// <summary>
        /// Merged cache of every group received so far. UIPresent updates it in place on
        /// incremental responses, and LoadData or RefreshWorkList clear it before a full reload.
        /// After UIPresent, WorkTaskResult.groupList points at this same collection.
        /// </summary>
        public ObservableCollection<TaskResultGroupInfo> AllTaskGroupList
        {
            get { return this._allTaskGroupList ?? (this._allTaskGroupList = new ObservableCollection<TaskResultGroupInfo>()); }

            set
            {
                this._allTaskGroupList = value;
                base.RaisePropertyChanged("AllTaskGroupList");
            }
        }

        /// <summary>
        /// 界面中按钮是否显示，解决pad端和教师端问题
        /// </summary>
        public bool IsTeacherMode { get; set; }
        /// <summary>
        /// True only in the class-evaluation environment when IsAnweModel is false. It is
        /// recomputed on each RefreshWorkList, not only in the constructor.
        /// </summary>
        public bool IsPadTeacherMode { get; set; }

        private bool _canResubmit = false;

        /// <summary>
        /// Class id used to pick the matching publish class, whose PublishId feeds the comparison
        /// parameters and the detail view's layer key.
        /// </summary>
        public string _classId;

        /// <summary>
        /// Catalog id and task id (next field) are sent in every result request.
        /// </summary>
        public string _catalogId;

        public string _taskId;

        /// <summary>
        /// Last student filter passed to UpdateStudentsToShow. Null or empty means every student is
        /// shown, and UIPresent reapplies it after every merge.
        /// </summary>
        private List<string> _stuIds;

        private TeachTaskInfo _teachTaskInfo;

        private TeachChildTaskInfo _teachChildTaskInfo;

        /// <summary>
        /// Backing field for WorkTaskResult.
        /// </summary>
        private GetPictureResultResp _workTaskResult;

        /// <summary>
        /// The latest presented response, with its groupList replaced by AllTaskGroupList. Its
        /// currentTime becomes lastRequestTime on the next incremental request. Replacing it also
        /// drops any status written by SetEndStatus.
        /// </summary>
        public GetPictureResultResp WorkTaskResult
        {
            get { return _workTaskResult; }
            set
            {
                _workTaskResult = value;
                RaisePropertyChanged("WorkTaskResult");
            }
        }


        /// <summary>
        /// Raw response from the latest fetch. GetWorkTaskList treats a non-null value as "a
        /// previous result exists" and asks only for changes. Full reloads therefore null it first.
        /// </summary>
        private GetPictureResultResp _resp;

        /// <summary>
        /// 能否二次提交 0不可以，1可以
        /// </summary>
        public bool CanResubmit
        {
            // Set from the IsResubmit flag of every successful fetch.
            get { return _canResubmit; }
            set
            {
                _canResubmit = value;
                RaisePropertyChanged("CanResubmit");
            }
        }

        /// <summary>
        /// Starts visible only in the class-evaluation environment.
        /// </summary>
        private Visibility _answerRatioVisibility = ContextService.AddInDataCtx.Environment == ResourceEnvironment.ClassEvelationEnv ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// 显示答题对比控件
        /// </summary>
        public Visibility AnswerRatioVisibility
        {
            get { return _answerRatioVisibility; }
            set
            {
                _answerRatioVisibility = value;
                RaisePropertyChanged("AnswerRatioVisibility");
            }
        }

        /// <summary>
        /// Count of pictures with IsChoice set, kept as text. It is the empty string rather than
        /// "0" when none are chosen, and OpenRatioLibrary_Execute parses it and requires at least
        /// 2.
        /// </summary>
        private string _rationNum;

        public string RationNum
        {
            get { return _rationNum; }

            set
            {
                this._rationNum = value;
                base.RaisePropertyChanged("RationNum");
            }
        }

        private ICommand _addAnswerRationCommand;

        /// <summary>
        /// Created on first read; it recounts chosen pictures into RationNum.
        /// </summary>
        public ICommand AddAnswerRationCommand
        {
            get { return this._addAnswerRationCommand ?? (this._addAnswerRationCommand = new RelayCommand(this.AddAnswerRationCommandExec)); }
        }

        private ICommand _pushworksCommand;

        /// <summary>
        /// The command parameter is the picture to push; PushworksCommandExcule dispatches on its
        /// ResourceType.
        /// </summary>
        public ICommand PushworksCommand
        {
            get
            {
                return _pushworksCommand ?? (_pushworksCommand =
                    new RelayCommand<PictureInfo>(this.PushworksCommandExcule));
            }
        }

        private ICommand _worksEvaluateCommand;

        /// <summary>
        /// 点评作品
        /// </summary>
        public ICommand WorksEvaluateCommand
        {
            // Opens the detail view for the creator of the picture given as parameter.
            get { return _worksEvaluateCommand ?? (_worksEvaluateCommand = new RelayCommand<PictureInfo>(WorksEvaluateCommandExcule)); }
        }

        ICommand _openRatioLibrary;

        /// <summary>
        /// 打开比一比
        /// </summary>
        public ICommand OpenRatioLibraryCommand
        {
            // Created on first read; runs OpenRatioLibrary_Execute with no parameter.
            get { return _openRatioLibrary ?? (_openRatioLibrary = new RelayCommand(OpenRatioLibrary_Execute)); }
        }

        /// <summary>
        /// Created by InitTimer with a 3000 ms interval. System.Timers.Timer raises Elapsed on a
        /// thread-pool thread, so AutoRefresh does not run on the UI thread. Dispose sets it to
        /// null, and the null checks around Start keep a late tick from restarting it.
        /// </summary>
        public Timer RefreshTimer;
        /// <summary>
        /// Volatile flag meaning a reload or merge is running. AutoRefresh and RefreshWorkList test
        /// and set it under _refreshLock. LoadData sets it without the lock or the test.
        /// </summary>
        public volatile bool _isRefreshing;
        private readonly object _refreshLock = new object();

        /// <summary>
        /// Does nothing when there is no task info or the task has no time limit. Otherwise EndTime
        /// becomes the localized end-time label followed by ActiveEndTime in "yyyy-MM-dd HH:mm"
        /// form.
        /// </summary>
        public void ShowTimer()
        {
            if (_teachTaskInfo == null || _teachTaskInfo.IsActiveTimeNoLimit) return;

            if (!_teachTaskInfo.IsActiveTimeNoLimit)
            {
                   EndTime = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_EndTime") + _teachTaskInfo.ActiveEndTime.ToString("yyyy-MM-dd HH:mm");
            }
        }

        /// <summary>
        ///  启动比一比操作
        /// </summary>
        private void OpenRatioLibrary_Execute()
        {
            // With no publish classes there is nothing to compare against, so the method returns
            // silently.
            if (_teachChildTaskInfo.TeachTaskPublishClasses == null)
            {
                return;
            }

            // A comparison needs at least two chosen works. An empty RationNum (none chosen) or
            // "1" shows the prompt, and "2" or more continues.
            if (string.IsNullOrEmpty(RationNum) || int.Parse(RationNum) < 2)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Least2Students"), Languages.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ShowOk);
                return;
            }
            var serve = CoreFactory.GetInstance().GetMessangerService();
            // Unregistering before registering leaves exactly one callback for this instance even
            // when the comparison is opened repeatedly. The callback copies the comparison view's
            // selection back through UpdateSelectedStudents.
            serve.GetMessanger().UnRegister(PushMsg.MSG_PLChoiceStuCallBack, this);
            serve.GetMessanger().Register<object>(PushMsg.MSG_PLChoiceStuCallBack, (obj) => UpdateSelectedStudents(obj), this);
            // The publish class for this class supplies PutID below.
            TeachTaskPublishClass teachTaskPublishClass = _teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == _classId);

            // Bundles the task description, the chosen works per group and the content id into the
            // parameter model for the result-analysis player.
            ResultRatioParametersModel resultRatioParameters = new ResultRatioParametersModel()
            {
                PutID = teachTaskPublishClass.PublishId,
                TaskType = "24", //作品任务类型

                TaskInfo = ObjectCoverterResultTask(WorkTaskResult, _teachChildTaskInfo),
                GroupList = ObjectConverter(WorkTaskResult),
                ResourceId = _teachChildTaskInfo.ContentId,
                ControlTitle = Language.LanguageFactory.GetStringByKey("GlobalLanguage_StudentsAnswerContrast") + _teachChildTaskInfo.Title
            };

            // Requests a full-screen result-analysis view in the class-evaluation environment.
            AddinService.Model.ResourcePlayer.ResourceMetaType type = new AddinService.Model.ResourcePlayer.ResourceMetaType()
            {
                TypeHot = AddinService.Enum.Resource.HotType.ResultResourceAnalysis,
                ShowType = AddinService.Enum.Resource.ResourceShowType.Full,
                UageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.ClassEvelationEnv
            };

            // Resolves the teach-center service; nothing is loaded when the factory returns null.
            ITeachCenterService controlCreater = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            if (controlCreater != null)
                controlCreater.LoadMedia(type, resultRatioParameters, ResourceJoint.LinkScreen);
        }

        /// <summary>
        /// Copies the child task's title, description and converted resource list into a
        /// ResultTask; it reads nothing from the result argument.
        /// </summary>
        ResultTask ObjectCoverterResultTask(GetPictureResultResp workTaskResult, TeachChildTaskInfo teachChildTaskInfo)
        {
            ResultTask task = new ResultTask();
            task.taskTitle = teachChildTaskInfo.Title;
            task.content = teachChildTaskInfo.Description;

            task.resourceList = ResourceCoverter(teachChildTaskInfo.Resources);
            return task;
        }

        /// <summary>
        /// Maps task files to Resource entries. A null input yields an empty collection. orderNo
        /// counts resources from "0" across the whole list, while each resource's attachment
        /// resourceNo restarts at "0". For example, two resources with two and one attachments get
        /// orderNo "0","1" and file numbers "0","1" then "0".
        /// </summary>
        ObservableCollection<Resource> ResourceCoverter(ObservableCollection<TaskFileInfo> resources)
        {
            ObservableCollection<Resource> vResourceList = new ObservableCollection<Resource>();
            if (resources == null) return vResourceList;
            int vOrderNo = 0;
            foreach (TaskFileInfo r in resources)
            {
                Resource vr = new Resource();
                vr.resourceNo = r.ContentNo;
                vr.resourceId = r.ContentId;
                vr.resourceName = r.ContentName;
                vr.subContentType = r.SubContentType;
                vr.contentType = r.ContentType;
                vr.orderNo = vOrderNo++.ToString();
                vr.resourceType = r.ContentType;
                vr.format = r.Format;
                vr.encryptStates = r.EncryptStates;
                vr.contentKey = r.ContentKey;
                vr.taskId = r.FileId;
                vr.classId = r.ResourceGroupClassId;
                vr.fileList = new List<File>();
                if (r.AttachmentFileInfos != null)
                {
                    int vResourceNo = 0;
                    foreach (TaskAttachmentFileInfo f in r.AttachmentFileInfos)
                    {
                        File vFile = new File();
                        vFile.fileName = f.fileName;
                        vFile.filePath = f.localPath;
                        vFile.fileType = f.type;
                        vFile.resourceNo = vResourceNo++.ToString();
                        vFile.isStreamFile = f.isStreamFile;
                        vr.fileList.Add(vFile);
                    }
                }
                vResourceList.Add(vr);
            }
            return vResourceList;
        }
        /// <summary>
        /// Only a collection of TaskResultModel updates the choice. Each picture in the merged
        /// groups becomes chosen exactly when its picId equals some TaskResultId. Any other payload
        /// leaves the flags as they are, but RationNum is still recounted.
        /// </summary>
        private void UpdateSelectedStudents(object obj)
        {
            if (obj is ObservableCollection<TaskResultModel>)
            {
                var selectStudents = obj as ObservableCollection<TaskResultModel>;
                foreach (var item in WorkTaskResult.groupList)
                {
                    foreach (var pic in item.pictureResultList)
                    {
                        pic.IsChoice = selectStudents.Any(o => o.TaskResultId == pic.picId);
                    }
                }
            }
            RefreshRationNum();
        }

        /// <summary>
        /// 刷新选中的数量
        /// </summary>
        public void RefreshRationNum()
        {
            int value = 0;
            // Walks the merged groups through WorkTaskResult; for example three chosen pictures
            // give "3", and none give "".
            foreach (TaskResultGroupInfo groupitem in WorkTaskResult.groupList)
            {
                foreach (PictureInfo pictureInfo in groupitem.pictureResultList)
                {
                    if (pictureInfo.IsChoice)
                        value++;
                }
            }
            RationNum = value > 0 ? value.ToString() : "";
        }
        /// <summary>
        /// Builds one RatioGroupInfo per group, including groups with no chosen picture, which get
        /// an empty studentList. Each chosen picture adds a student entry whose resultPicList holds
        /// every picture in that group by the same creator. So a student with two pictures, one
        /// chosen, contributes both; with both chosen, the student appears twice.
        /// </summary>
        private ObservableCollection<RatioGroupInfo> ObjectConverter(GetPictureResultResp currTaskResult)
        {
            ObservableCollection<RatioGroupInfo> selectStudents = new ObservableCollection<RatioGroupInfo>();
            RatioGroupInfo ratioGroupInfo;
            foreach (TaskResultGroupInfo item in currTaskResult.groupList)
            {
                ratioGroupInfo = new RatioGroupInfo()
                {
                    groupId = item.groupId,
                    groupName = item.groupName,
                    studentList = new ObservableCollection<TaskResultModel>()
                };

                foreach (var pic in item.pictureResultList.Where(o => o.IsChoice))
                {
                    ObservableCollection<ResultPicList> resultPicList = new ObservableCollection<ResultPicList>();
                    // Gathers all of this creator's pictures in the group, not just the chosen
                    // one, so the comparison can show every file.
                    foreach (var picCur in item.pictureResultList.Where(o => o.creatorId.Equals(pic.creatorId)))
                        resultPicList.Add(coverter(picCur));

                    TaskResultModel taskResultfo = new TaskResultModel()
                    {
                        groupName = item.groupName,
                        status = pic.status,
                        everCompared = pic.everCompared,
                        studentId = pic.creatorId,
                        studentName = pic.creatorName,
                        resultPicList = resultPicList,
                        isTop = pic.isRecommend,
                        ResultContent = null,
                        TaskType = "1"//作品
                    };
                    if (pic != null)
                    {
                        taskResultfo.SnapShotUrl = pic.snapshotUrl;
                        taskResultfo.TaskResultId = pic.picId;
                    }

                    ratioGroupInfo.studentList.Add(taskResultfo);
                }
                selectStudents.Add(ratioGroupInfo);
            }
            return selectStudents;
        }

        /// <summary>
        /// Converts a picture to a comparison file entry. resourceType "3" becomes mp4, "2" becomes
        /// zip_mm with resultPicType "7", and "5" becomes mp3. Type "6" is resolved by the picUrl
        /// extension, and anything else is jpg. resultPicType otherwise stays "1".
        /// </summary>
        ResultPicList coverter(PictureInfo pic)
        {
            ResultPicList resultPicList = new ResultPicList();
            resultPicList.createUserId = pic.creatorId;
            resultPicList.createUserName = pic.creatorName;
            resultPicList.fileId = pic.picId;
            resultPicList.resultPicType = "1";

            if (pic.resourceType == "3")
                resultPicList.fileType = "mp4";
            else if (pic.resourceType == "2")
            {
                resultPicList.fileType = "zip_mm";
                resultPicList.resultPicType = "7";
            }
            else if (pic.resourceType == "5")
            {
                resultPicList.fileType = "mp3";
            }
            else if (pic.resourceType == "6")
            {
                // The extension is lowercased before matching, so "Report.XLSX" gives "xls".
                // Unlisted extensions such as "rtf" fall back to "doc".
                string extType = FileUtils.GetFileExtNonePoint(pic.picUrl);
                switch (extType.ToLower())
                {
                    case "doc":
                    case "docx":
                        resultPicList.fileType = "doc"; break;
                    case "xls":
                    case "xlsx":
                        resultPicList.fileType = "xls"; break;
                    case "ppt":
                    case "pptx":
                        resultPicList.fileType = "ppt"; break;
                    case "txt":
                        resultPicList.fileType = "txt"; break;
                    case "pdf":
                        resultPicList.fileType = "pdf"; break;
                    default:
                        resultPicList.fileType = "doc"; break;
                }
            }
            else
                resultPicList.fileType = "jpg";

            // Contains is a substring test, so a url with "zip" anywhere but without "zip_mm" uses
            // the snapshot instead. For example ".../a.zip" shows its snapshot, while
            // ".../a.zip_mm" keeps picUrl.
            if (pic.picUrl != null && pic.picUrl.Contains("zip") && !pic.picUrl.Contains("zip_mm"))
                resultPicList.fileUrl = pic.snapshotUrl;
            else
                resultPicList.fileUrl = pic.picUrl;


            resultPicList.snapshotPath = pic.snapshotUrl;
            return resultPicList;
        }

        /// <summary>
        /// 选择添加对比执行
        /// </summary>
        private void AddAnswerRationCommandExec()
        {
            // Same count as RefreshRationNum, done with LINQ over the merged groups.
            var item = WorkTaskResult.groupList.SelectMany(o => o.pictureResultList.Where(s => s.IsChoice)).Count();
            RationNum = item > 0 ? item.ToString() : "";
        }

        /// <summary>
        /// 自动刷新作品作答成果
        /// </summary>
        /// <param name="obj"></param>
        private void AutoRefresh(object sender, ElapsedEventArgs e)
        {
            // Timer tick handler for incremental refresh.
            if (!this.AutoRefreshEnable)
                return;
            // Test-and-set under the lock means a tick arriving while another refresh is running
            // returns without doing anything.
            lock (_refreshLock)
            {
                if (_isRefreshing) return;
                _isRefreshing = true;
            }
            try
            {
                // Stopping during the fetch makes the next interval begin only after this refresh
                // has finished.
                RefreshTimer.Stop();
                // _resp is still set from earlier, so this request carries lastRequestTime and
                // returns only changes since then.
                _resp = GetWorkTaskList();
                _selectedGroupIds = TaskGroupList.Where(o => o.IsSelected).Select(o => o.groupId).ToList();
                // A response with status "2" is fetched but not merged or shown.
                if (_resp != null && _resp.status != "2")
                {
                    UIPresent();
                }
            }
            catch (Exception ex)
            {
                //解析异常 不反馈错误量
                string errMsg = string.Format("刷新作品作答成果异常，失败信息: :{0}", ex.Message);
                // Errors are only logged; the finally block still clears the flag and restarts the
                // timer.
                Log.Write(Log.LogType.Error, errMsg, "刷新作品作答成果异常", "Work.AutoRefresh");
            }
            finally
            {
                _isRefreshing = false;
                // RefreshTimer is null after Dispose, and this check keeps a tick that was already
                // running from starting it again.
                if (RefreshTimer != null)
                    RefreshTimer.Start();
            }
        }

        /// <summary>
        /// 设置作品状态为已退出
        /// </summary>
        public void SetEndStatus()
        {
            // Marks the current result with status "4". The next presented response replaces
            // WorkTaskResult and with it this value.
            if (WorkTaskResult != null)
            {
                WorkTaskResult.status = "4"; //退出状态
            }
        }

        /// <summary>
        /// 获取状态
        /// </summary>
        /// <returns></returns>
        public string GetEndStatus()
        {
            // Returns an empty string before any result has been presented.
            return WorkTaskResult == null ? "" : WorkTaskResult.status;
        }

        /// <summary>
        /// Stores the context only; no data is fetched here. LoadData and InitTimer are called
        /// separately.
        /// </summary>
        public WorkTaskAnswerListViewModel(TeachTaskInfo teachTaskInfo, TeachChildTaskInfo teachChildTaskInfo, string catalogId, string classId, string taskId, string _layerKey)
        {
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.ClassEvelationEnv;
            IsPadTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.ClassEvelationEnv && !ContextService.AddInDataCtx.IsAnweModel;

            _teachChildTaskInfo = teachChildTaskInfo;

            _teachTaskInfo = teachTaskInfo;

            _catalogId = catalogId;
            _classId = classId;
            _taskId = taskId;
            LayerKey = _layerKey;
        }

        /// <summary>
        /// Full reload, run when MSG_Close_RefreshWorkList arrives (registered in InitTimer). The
        /// view flags are recomputed first because the environment may have changed since
        /// construction.
        /// </summary>
        private void RefreshWorkList()
        {
            IsTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.ClassEvelationEnv;
            IsPadTeacherMode = ContextService.AddInDataCtx.Environment == ResourceEnvironment.ClassEvelationEnv && !ContextService.AddInDataCtx.IsAnweModel;

            //刷新作品提交列表
            lock (_refreshLock)
            {
                if (_isRefreshing) return;
                _isRefreshing = true;
            }
            // Nulling _resp makes GetWorkTaskList ask for the full result set without
            // lastRequestTime.
            _resp = null;
            this.AllTaskGroupList.Clear();
            _resp = this.GetWorkTaskList();
            // Group selection is captured before TaskGroupList is cleared so UpdateStudentsToShow
            // can restore it.
            _selectedGroupIds = TaskGroupList.Where(o => o.IsSelected).Select(o => o.groupId).ToList();
            TaskGroupList.Clear();
            if (_resp != null)
            {
                // Passing true skips the stale-picture removal, which has no purpose when the
                // cache was just emptied.
                UIPresent(true);
            }
            _isRefreshing = false;
        }

        /// <summary>
        /// Sends catalog id, task id and isMultiResult "1". On success it returns the response and
        /// updates CanResubmit. On failure it logs the error text and returns null.
        /// </summary>
        private GetPictureResultResp GetWorkTaskList()
        {
            GetPictureResultResp taskResult = null;
            //获取任务成果
            GetPictureResultReq postData = new GetPictureResultReq()
            {
                catalogId = _catalogId,
                subCourseTaskId = _taskId,
                isMultiResult = "1"
            };

            if (_resp != null)
            {
                // currentTime comes from the last presented result, so the server can return only
                // what changed since then.
                postData.lastRequestTime = this.WorkTaskResult.currentTime;
            }
            string error;
            GetPictureResultResp taskResult2;
            var taskResultData = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPictureResultReq, GetPictureResultResp>();
            if (taskResultData.GetJsonData(postData, out taskResult2, out error, true))
            {
                taskResult = taskResult2;
                this.CanResubmit = taskResult2.IsResubmit;
            }
            else
                Log.Write(Log.LogType.Error, error, "获取作品任务班级成果列表错误",
                        "GetWorkTaskList()");

            return taskResult;
        }

        /// <summary>
        /// 刷新UI,主要用于处理增量更新数据下来后的UI呈现
        /// </summary>
        private void UIPresent(bool stalePicturesRemoved = false)
        {
            // Merges _resp into AllTaskGroupList and refreshes TaskGroupList and
            // UnSubmitStudentList. For each incoming group, fromGrp is the cached group with the
            // same id. When it exists, pictures are matched by Id and updated in place; when it
            // does not, the incoming group itself is kept. Pictures whose status is not "3" are
            // removed, so only submitted works remain.
            if (_resp != null)
            {
                //增加分组刷新
                if (_resp.groupList != null)
                {
                    foreach (TaskResultGroupInfo group in _resp.groupList)
                    {
                        //存储分组数据--暂时保留
                        var fromGrp = AllTaskGroupList.FirstOrDefault(o => o.groupId == group.groupId);

                        // Index loop rather than foreach, because pictures are removed from this
                        // list inside the loop.
                        for (var j = 0; j < group.pictureResultList.Count; j++)
                        {
                            // A submitted, not-deleted picture without a snapshot gets a
                            // placeholder url from its resourceType and file extension. Null, ""
                            // and the text "null" in any case all count as missing.
                            if (group.pictureResultList[j].picUrl != null && "3".Equals(group.pictureResultList[j].status) && !"0".Equals(group.pictureResultList[j].isDel) && (group.pictureResultList[j].snapshotUrl == null || group.pictureResultList[j].snapshotUrl == "" || group.pictureResultList[j].snapshotUrl.ToLower() == "null"))
                            {
                                string extType = FileUtils.GetFileExtNonePoint(group.pictureResultList[j].picUrl);
                                group.pictureResultList[j].SnapshotUrl = CommonHelper.GetUrlFromType(group.pictureResultList[j].resourceType, extType);
                            }

                            PictureInfo pictureResultInfo = group.pictureResultList[j];
                            PictureInfo worksItem = null;

                            #region 将多个排在一起的学生的相关信息做分组 按分组进行数据表达
                            if (fromGrp != null)
                            {
                                if (fromGrp.pictureResultList == null)
                                {
                                    fromGrp.pictureResultList = new List<PictureInfo>();
                                }
                                // This removal runs at most once per call, because the flag is
                                // shared across all groups. At the first picture that meets a
                                // cached group, every cached picture by that picture's creator is
                                // dropped before it is matched again. Full reloads pass true and
                                // skip it.
                                if (!stalePicturesRemoved)
                                {
                                    stalePicturesRemoved = true;
                                    for (int i = fromGrp.pictureResultList.Count - 1; i >= 0; i--)
                                    {
                                        if (fromGrp.pictureResultList[i].creatorId == pictureResultInfo.creatorId)
                                            fromGrp.pictureResultList.Remove(fromGrp.pictureResultList[i]);
                                    }
                                }
                                // Reuses the cached object when the picture Id is already cached,
                                // so references held by TaskGroupList stay valid.
                                if (fromGrp.pictureResultList.Any(s => s.Id == pictureResultInfo.Id))
                                {
                                    worksItem = fromGrp.pictureResultList.First(s => s.Id == pictureResultInfo.Id);
                                }
                                else
                                {
                                    // A new picture for a cached group is added to the cache as
                                    // the incoming object.
                                    worksItem = group.pictureResultList.First(p => p.Id == pictureResultInfo.Id);
                                    fromGrp.pictureResultList.Add(worksItem);
                                }
                            }
                            #endregion

                            //用于控制是否有按小组组装
                            if (worksItem == null)
                            {
                                // Without a cached group the incoming picture itself is the item;
                                // the lookup finds the first picture with the same Id and creator.
                                worksItem = group.pictureResultList.First(p => p.Id == pictureResultInfo.Id && p.creatorId == pictureResultInfo.creatorId);
                            }

                            worksItem.status = pictureResultInfo.status;
                            worksItem.likeCount = pictureResultInfo.likeCount;
                            worksItem.picId = pictureResultInfo.picId;
                            if ("3".Equals(worksItem.status))
                            {
                                // Copied to a local so the dispatcher lambda captures this picture
                                // rather than a loop variable.
                                var picture = pictureResultInfo;
                                DispatcherUtils.Invoke((() =>
                                {
                                    if (controlCreater != null)
                                    {
                                        worksItem.ResultSnapShot = controlCreater.CreaterSnapShot(picture);
                                    }
                                }));

                                #region 用于刷新其他小组中成果
                                foreach (TaskResultGroupInfo taskGroup in TaskGroupList)
                                {
                                    // Only the first picture per creator in each displayed group
                                    // is updated, because of the break. isDel becomes "1" when the
                                    // incoming value is null, and otherwise takes the item's
                                    // isDel.
                                    foreach (PictureInfo rp in taskGroup.pictureResultList.Where(rStu => rStu.creatorId.Equals(pictureResultInfo.creatorId)))
                                    {
                                        rp.status = pictureResultInfo.status;
                                        rp.everCompared = pictureResultInfo.everCompared;
                                        rp.creatorId = pictureResultInfo.creatorId;
                                        rp.creatorName = pictureResultInfo.creatorName;
                                        rp.picUrl = pictureResultInfo.picUrl;
                                        rp.catalogId = pictureResultInfo.catalogId;
                                        rp.commentCount = pictureResultInfo.commentCount;
                                        rp.commentId = pictureResultInfo.commentId;
                                        rp.createTime = pictureResultInfo.createTime;
                                        rp.Creator = pictureResultInfo.Creator;
                                        rp.creatorType = pictureResultInfo.creatorType;
                                        rp.Id = pictureResultInfo.Id;
                                        rp.isRecommend = pictureResultInfo.isRecommend;
                                        rp.isStreamFile = pictureResultInfo.isStreamFile;
                                        rp.lastModifyTime = pictureResultInfo.lastModifyTime;
                                        rp.likeCount = pictureResultInfo.likeCount;
                                        rp.Name = pictureResultInfo.Name;
                                        rp.picId = pictureResultInfo.picId;
                                        rp.picName = pictureResultInfo.picName;
                                        rp.PictureCount = pictureResultInfo.PictureCount;
                                        rp.resourceType = pictureResultInfo.resourceType;
                                        rp.SnapshotUrl = pictureResultInfo.SnapshotUrl;
                                        rp.isDel = pictureResultInfo.isDel == null ? "1" : worksItem.isDel;
                                        break;
                                    }
                                }
                                #endregion

                                // A student who has now submitted leaves the not-submitted list,
                                // and a group left with no students is removed too.
                                RatioGroupInfo ratioGroupInfo = UnSubmitStudentList.FirstOrDefault(o =>o.groupId.Equals(group.groupId));
                                if (ratioGroupInfo != null)
                                {
                                    TaskResultModel stuInfo = ratioGroupInfo.studentList.FirstOrDefault(o => o.studentId.Equals(worksItem.creatorId));
                                    if (stuInfo != null)
                                    {
                                        ratioGroupInfo.studentList.Remove(stuInfo);
                                        if (ratioGroupInfo.studentList.Count == 0)
                                        {
                                            UnSubmitStudentList.Remove(ratioGroupInfo);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Status "1" adds the student to the group's not-submitted list,
                                // creating the group entry if needed and skipping duplicates by
                                // student id.
                                if ("1".Equals(worksItem.status))
                                {
                                    RatioGroupInfo ratioGroupInfo = UnSubmitStudentList.FirstOrDefault(o => o.groupId.Equals(group.groupId));
                                    if(ratioGroupInfo != null)
                                    {
                                        if(ratioGroupInfo.studentList.Count(o => o.studentId.Equals(worksItem.creatorId)) == 0)
                                        {
                                            ratioGroupInfo.studentList.Add(new TaskResultModel()
                                            {
                                                studentId = worksItem.creatorId,
                                                studentName = worksItem.creatorName
                                            });
                                        }
                                    }
                                    else
                                    {
                                        UnSubmitStudentList.Add(new RatioGroupInfo()
                                        {
                                           groupId = group.groupId,
                                           groupName = group.groupName,
                                           studentList = new ObservableCollection<TaskResultModel>()
                                           {
                                               new TaskResultModel()
                                               {
                                                   studentId = worksItem.creatorId,
                                                   studentName = worksItem.creatorName
                                               }
                                           }
                                        });
                                    }
                                }
                                // A non-submitted picture is removed from whichever list holds it.
                                // The j-- only applies to the incoming list, which is the one
                                // being indexed, so the next picture is not skipped.
                                if (fromGrp == null)
                                {
                                    group.pictureResultList.Remove(worksItem);
                                    j--;
                                }
                                else
                                {
                                    fromGrp.pictureResultList.Remove(worksItem);
                                }
                            }
                            //end if
                        }

                        // A new group is cached only if at least one submitted picture remains.
                        if (fromGrp == null && group.pictureResultList != null && group.pictureResultList.Count > 0)
                        {
                            AllTaskGroupList.Add(group);
                        }
                    }
                    //end foreach
                }

                // After this WorkTaskResult.groupList is the cache itself, which is why the
                // selection methods read WorkTaskResult.groupList.
                WorkTaskResult = _resp;
                WorkTaskResult.groupList = AllTaskGroupList;

                // Rebuilds the display with the current student filter on the dispatcher.
                DispatcherUtils.Invoke(() => UpdateStudentsToShow(_stuIds));
            }
        }

        /// <summary>
        /// Copies the group's header fields into a new group with an empty picture list; pictures
        /// are not copied. Callers add the same PictureInfo objects, so IsChoice or status changes
        /// on displayed pictures also show in the cache. IsSelected and GroupButtonVisibility are
        /// not copied, and UpdateStudentsToShow sets them.
        /// </summary>
        private TaskResultGroupInfo GroupInfoDeepCopy(TaskResultGroupInfo info)
        {
            return new TaskResultGroupInfo()
            {
                EditFlag = info.EditFlag,
                GroupCanVisible = info.GroupCanVisible,
                groupId = info.groupId,
                groupName = info.groupName,
                IsLoaded = info.IsLoaded,
                pictureResultList =
                    new List<PictureInfo>()
            };
        }

        /// <summary>
        /// 重新做一个作品成果界面呈现，是不是要倒过来
        /// </summary>
        private void UpdateStudentsToShow(List<string> selStu)
        {
            // With a non-empty filter, only groups holding a listed student are shown. Without
            // one, every non-empty cached group is shown. The studentss list is shared across
            // groups, so each creator appears once, under the first group in cache order and with
            // its first picture.
            _stuIds = selStu;
            TaskGroupList.Clear();
            if (selStu != null && selStu.Count > 0)
            {
                //有几个学生id就遍歷几回
                var studentss = new List<string>();
                foreach (var teacherTaskResultGroupItem in AllTaskGroupList)
                {
                    // Deferred query; it is evaluated once by Any and again by the foreach below.
                    var optPictures = teacherTaskResultGroupItem.pictureResultList.Where(o => selStu.Any(s => s.Equals(o.creatorId)));
                    //是不是一个班学生就不遍历相同的id
                    if (optPictures.Any())
                    {
                        TaskResultGroupInfo groupInfo = GroupInfoDeepCopy(teacherTaskResultGroupItem);
                        if (_selectedGroupIds.Any(o => o.Equals(groupInfo.groupId)))
                        {
                            groupInfo.IsSelected = true;
                        }

                        foreach (PictureInfo p in optPictures)
                        {
                            if (!studentss.Contains(p.creatorId))
                            {
                                groupInfo.pictureResultList.Add(p);
                                studentss.Add(p.creatorId);
                            }
                        }

                        // In the filtered case a group whose students were all shown earlier ends
                        // up empty and is left out.
                        if (groupInfo.pictureResultList.Count > 0)
                        {
                            TaskGroupList.Add(groupInfo);
                        }
                    }
                }
            }
            else
            {
                var studentss = new List<string>();
                foreach (var item in AllTaskGroupList.Where(o => o.pictureResultList != null && o.pictureResultList.Count > 0))
                {
                    TaskResultGroupInfo groupInfo = GroupInfoDeepCopy(item);
                    if (_selectedGroupIds.Any(o => o.Equals(groupInfo.groupId)))
                    {
                        groupInfo.IsSelected = true;
                    }
                    foreach (PictureInfo p in item.pictureResultList)
                    {
                        if (!studentss.Contains(p.creatorId))
                        {
                            groupInfo.pictureResultList.Add(p);
                            studentss.Add(p.creatorId);
                        }
                    }
                    // In the unfiltered case a group is added even if every creator in it was
                    // already shown, which can leave it with an empty picture list.
                    TaskGroupList.Add(groupInfo);
                }
            }
            if (TaskGroupList.Count > 0)
            {
                // With no restored selection the first group is selected. This happens before
                // sorting, so it is the first in cache order, not the lowest group id.
                if (TaskGroupList.Count(o => o.IsSelected) == 0)
                {
                    TaskGroupList[0].IsSelected = true;
                }
                if (TaskGroupList.Count == 1)
                {
                    TaskGroupList[0].GroupButtonVisibility = Visibility.Collapsed;
                }
            }
            this.CurrentStudentsCount = TaskGroupList.SelectMany(g => g.pictureResultList).Count();
            // Ascending swap sort on groupId using String.Compare, which compares text. For
            // example "10" sorts before "9" because '1' is less than '9'.
            for (int gross = 0; gross < TaskGroupList.Count; gross++)
            {
                for (int sorti = gross + 1; sorti < TaskGroupList.Count; sorti++)
                {
                    if (String.Compare(TaskGroupList[gross].groupId, TaskGroupList[sorti].groupId) > 0)
                    {
                        TaskResultGroupInfo t = TaskGroupList[gross];
                        TaskGroupList[gross] = TaskGroupList[sorti];
                        TaskGroupList[sorti] = t;
                    }
                }
            }
            // The assignment goes through the setter, which raises the change notification even
            // though the instance is the same.
            this.TaskGroupList = TaskGroupList; //防止造成combox没有呈现
        }

        /// <summary>
        /// 教师端作品成果内部数据过滤
        /// </summary>
        /// <param name="taskResult"></param>
        private void InnerTaskResultStuInfoFilter(GetPictureResultResp taskResult)
        {
            // A group is visible when it has pictures. Its group button shows only when the
            // response has more than one group and this group is visible.
            if (taskResult != null)
            {
                foreach (TaskResultGroupInfo group in taskResult.groupList)
                {
                    group.GroupCanVisible = group.pictureResultList.Count > 0;
                    if (taskResult.groupList.Count > 1 && group.GroupCanVisible)
                        group.GroupButtonVisibility = Visibility.Visible;
                    else
                        group.GroupButtonVisibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Matches local groups to incoming groups by groupId. The first incoming picture found
        /// marks its local group selected, once per call. Each incoming picture is looked up
        /// locally by creatorId; pictureInfo is then rebound to the incoming object, so the
        /// snapshot is built on that object. Creators missing locally are only logged.
        /// </summary>
        private void UIPresent(ObservableCollection<TaskResultGroupInfo> taskGroupList, ObservableCollection<TaskResultGroupInfo> queryTaskGroupList)
        {
            bool first = true;
            if (taskGroupList != null && queryTaskGroupList != null)
            {
                //增加分组刷新
                foreach (TaskResultGroupInfo taskResultGroupInfo in taskGroupList)
                {
                    TaskResultGroupInfo groupInfo = queryTaskGroupList.FirstOrDefault(p => p.groupId == taskResultGroupInfo.groupId);
                    if (groupInfo != null)
                    {
                        if (taskResultGroupInfo.pictureResultList != null && groupInfo.pictureResultList != null)
                        {
                            foreach (PictureInfo pictureResultInfo in groupInfo.pictureResultList)
                            {
                                if (first)
                                {
                                    taskResultGroupInfo.IsSelected = true;
                                    first = false;
                                }
                                PictureInfo pictureInfo = taskResultGroupInfo.pictureResultList.FirstOrDefault(p => p.creatorId == pictureResultInfo.creatorId);
                                if (pictureInfo != null)
                                {
                                    pictureInfo = pictureResultInfo;
                                    DispatcherUtils.Invoke((() =>
                                    {
                                        if (controlCreater != null)
                                            pictureInfo.ResultSnapShot = controlCreater.CreaterSnapShot(pictureInfo);
                                    }));
                                }
                                else
                                {
                                    string errMsg = string.Format("增量学生数据(Id:{0},Name:{1})在本地缓存中找不到",
                                        pictureResultInfo.creatorId, pictureResultInfo.creatorName);
                                    Log.Write(Log.LogType.Error, errMsg, "作品成果增量刷新UI呈现", "UIPresent");
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Full reload like RefreshWorkList, but it sets the flag without the lock or the
        /// in-progress test, so it runs even while a timer refresh is active. The student filter
        /// reapplied afterwards is _stuIds.
        /// </summary>
        internal void LoadData(List<string> selectedStudentsId = null)
        {
            _isRefreshing = true;
            _resp = null;
            this.AllTaskGroupList.Clear();
            _resp = this.GetWorkTaskList();
            _selectedGroupIds = TaskGroupList.Where(o => o.IsSelected).Select(o => o.groupId).ToList();
            TaskGroupList.Clear();
            if (_resp != null)
            {
                UIPresent(true);
            }
            _isRefreshing = false;
        }

        /// <summary>
        /// Returns creator ids in display order; each creator appears once because
        /// UpdateStudentsToShow drops repeats. The getter never yields null, so a list is always
        /// returned.
        /// </summary>
        internal List<string> GetStudentsId()
        {
            if (this.TaskGroupList != null)
            {
                return this.TaskGroupList.SelectMany(g => g.pictureResultList, (g, s) => s.creatorId).ToList();
            }
            return null;
        }

        /// <summary>
        /// Captures group selection first, because UpdateStudentsToShow restores it from
        /// _selectedGroupIds.
        /// </summary>
        public void UpdateStudents(List<string> selStu)
        {
            _selectedGroupIds = TaskGroupList.Where(o => o.IsSelected).Select(o => o.groupId).ToList();
            UpdateStudentsToShow(selStu);
        }

        /// <summary>
        /// 设置作品推荐状态0非推荐1推荐
        /// </summary>
        /// <param name="workItem"></param>
        public void SetPictureRecommend(PictureInfo workItem)
        {
            // Toggles the recommend flag. "1" sends "0", and any other value, including null,
            // sends "1". On success the local value changes and a full reload follows. A failure
            // with no reason text shows nothing.
            if (workItem == null) return;
            string isrecommend="1";
            string norecommend="0";
            bool optDirection = workItem.isRecommend == isrecommend;
            string OptValue = optDirection ? norecommend : isrecommend;

            string reasonMsg;
            bool success = CommonHelper.ModifyPictureRecommend(workItem.picId, OptValue, out reasonMsg,
                                                            EnumUtils.EnumToString(workItem.ResourceType));
            if(success)
            {
                workItem.isRecommend = (optDirection ? norecommend : isrecommend);
                LoadData(_stuIds);
            }
            else if (!string.IsNullOrEmpty(reasonMsg))
            {
                MsgBoxService.ShowMsg(reasonMsg, "", ShowModes.ShowOk);
        
            }
        }

        /// <summary>
        ///  客户端作品，创想，拓展模块  个人用户自己点赞作品（或者取消赞）
        /// </summary>
        /// <param name="workItem"></param>
        public void SelfLikeClickStatusChange(PictureInfo workItem)
        {
            // Likes or unlikes a work.
            if (workItem == null)
            {
                return;
            }

            bool revoke = false;
            // A non-empty commentId means the current user already liked the work, so this call
            // revokes the like.
            if (!string.IsNullOrEmpty(workItem.commentId))
            {
                revoke = true;
            }

            pictureCommentResp commentResp;

            bool success = CommonHelper.CancelOrAddComment(workItem.picId, workItem.commentId, out commentResp, revoke);
            
            if (success)
            {
                if (commentResp.isDelete == "0")//  已删除作品的处理
                {
                    MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.WorksLibrary_EvaluateDeleteWork, "", ShowModes.ShowOk);
                }
                else
                {
                    int count;
                    // A likeCount that is not a number counts as 0. For example, "5" with revoke
                    // gives "4", and an unparsable count followed by a like gives "1".
                    int.TryParse(workItem.likeCount, out count);
                    if (revoke) //取消赞
                    {
                        // The count never goes below zero; revoking at "0" only clears commentId.
                        if (count > 0)
                        {
                            workItem.likeCount = (count - 1).ToString();
                        }
                        workItem.commentId = "";
                    }
                    else        //点赞 
                    {
                        workItem.likeCount = (count + 1).ToString();
                        workItem.commentId = commentResp.commentId;
                    }
                }
            }
            else
            {
                // A failed call with no response, or with result code 101036, shows no message.
                if (commentResp == null || commentResp.serverResult.resultCode==101036)
                {
                    return;
                }
                MsgBoxService.ShowMsg(commentResp.serverResult.resultMessage, "", ShowModes.ShowOk);
            }
        }

        /// <summary>
        /// Pushes the work to the screen with the helper for its type. Music and documents use the
        /// same push as video, and other types do nothing.
        /// </summary>
        private void PushworksCommandExcule(PictureInfo obj)
        {
            if (obj != null)
            {
                Window window = OwnWindowService.GetOwnWindow();
                PictureInfo currentPicInfo = obj;
                switch (obj.ResourceType)
                {
                    case WorksFileTypes.OrdinaryPic://(图片)：jpg 普通图片
                    case WorksFileTypes.ArithmeticPic://算法作品（名称后缀是jpg　右侧工具栏不显示题卡工具）
                        CommonHelper.PushWorks(currentPicInfo, window);
                        break;
                    case WorksFileTypes.MindMapFile:
                        CommonHelper.PushMindMap(currentPicInfo, window);
                        break;
                    case WorksFileTypes.Video://视频： .mp4
                        CommonHelper.PushMicroVideo(currentPicInfo, window);
                        break;
                    case WorksFileTypes.Music://音频： .mp3
                    case WorksFileTypes.Document://文档 .doc,.docx
                        CommonHelper.PushMicroVideo(currentPicInfo, window);
                        break;
                }
            }
        }

        /// <summary>
        /// Collects, from the cache, the submitted and not-deleted works of the clicked creator,
        /// all such works, and the distinct creators currently chosen. It then opens the detail
        /// view for them.
        /// </summary>
        private void WorksEvaluateCommandExcule(PictureInfo obj)
        {
            List<PictureInfo> Works = new List<PictureInfo>();
            List<PictureInfo> allworks = new List<PictureInfo>();
            List<string> selectList = new List<string>();
            foreach (var item in AllTaskGroupList)
            {
                foreach (var p in item.pictureResultList)
                {
                    if (p.status == "3" && (p.isDel == null || p.isDel != "0") && obj.creatorId.Equals(p.creatorId)) Works.Add(p);
                    if (p.status == "3" && (p.isDel == null || p.isDel != "0")) allworks.Add(p);
                    if (p.IsChoice)
                    {
                        if(!selectList.Contains(p.creatorId))
                          selectList.Add(p.creatorId);
                    }
                }
            }
            // Polling is paused while the detail view is open; view_CloseEvent starts it again.
            if (RefreshTimer != null)
                RefreshTimer.Stop();
            WorksResultDetailViewModel vm = new WorksResultDetailViewModel(WorkTaskResult, _teachChildTaskInfo, allworks, Works, selectList, obj.creatorId, _classId);
            Window window = OwnWindowService.GetOwnWindow();
            var view = new WorksResultDetailView { DataContext = vm };
            if (window != null)
            {
                view.Height = window.ActualHeight;
                view.Width = window.ActualWidth;
            }
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.Popup)
            {
                // In the popup environment view_CloseEvent runs right after Show returns instead
                // of being attached as an event handler.
                AiPopupWin.Show(window, view, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_ViewAnswerInfo"), RalmeNix.UIResources.Enums.ModelStatus.None, true, false, true, false, false, true, true);
                view_CloseEvent(view);
            }
            else
            {
                view.CloseEvent += new AddinService.EventHandler.Resource.CloseEventHandler(view_CloseEvent);
                var teachPublishModel = _teachChildTaskInfo.TeachTaskPublishClasses.FirstOrDefault(o => o.ClassId == _classId);
                // Layer key is "{PublishId}_{ContentId}" for this class's publish record.
                var p = new LayerKey() { Key = string.Format("{0}_{1}", teachPublishModel.PublishId, _teachChildTaskInfo.ContentId) };
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(view, p, AddinService.Enum.ResourcePlayer.ResourceJoint.LinkScreen, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_ViewAnswerInfo"));
            }
        }

        /// <summary>
        /// Copies the detail view's choices back. Each displayed picture is chosen exactly when its
        /// creator id is in AnswerRationList. Displayed pictures are the same objects as in the
        /// cache, so the cache follows. RationNum takes the detail's count, with 0 or less shown as
        /// "", and polling restarts.
        /// </summary>
        bool view_CloseEvent(object sender)
        {
            WorksResultDetailView current = sender as WorksResultDetailView;
            WorksResultDetailViewModel vM = current.DataContext as WorksResultDetailViewModel;
            //把答题的数据保存到原列表中
            foreach (PictureInfo picinfo in TaskGroupList.SelectMany(groupInfo => groupInfo.pictureResultList))
            {
                if (vM.AnswerRationList.Contains(picinfo.creatorId))
                {
                    picinfo.IsChoice = true;
                }
                else
                {
                    picinfo.IsChoice = false;
                }
            }
            int value = StringUtils.ToInt(vM.RationNum);
            RationNum = value > 0 ? value.ToString() : "";
            if (RefreshTimer != null)
                RefreshTimer.Start();
            return true;
        }

        /// <summary>
        /// Unregistering before registering keeps a single reload handler per instance. The timer
        /// and its Elapsed handler are created only once, so repeated calls do not attach
        /// AutoRefresh twice. This method does not start the timer.
        /// </summary>
        internal void InitTimer()
        {
            var serve = CoreFactory.GetInstance().GetMessangerService();
            serve.GetMessanger().UnRegister(PushMsg.MSG_Close_RefreshWorkList, this);
            serve.GetMessanger().Register(PushMsg.MSG_Close_RefreshWorkList, () => RefreshWorkList(), this);
            if (RefreshTimer == null)
            {
                RefreshTimer = new Timer(3000);
                RefreshTimer.Elapsed += AutoRefresh;
            }
        }

        /// <summary>
        /// Unregisters both message handlers and stops the timer. It sets the timer to null so a
        /// tick already running will not restart it, then empties the three lists.
        /// </summary>
        public override void Dispose()
        {
            IMessangerService serve = CoreFactory.GetInstance().GetMessangerService();
            serve.GetMessanger().UnRegister(PushMsg.MSG_Close_RefreshWorkList, this);
            serve.GetMessanger().UnRegister(PushMsg.MSG_PLChoiceStuCallBack, this);
            if (RefreshTimer != null)
            {
                RefreshTimer.Stop();
                RefreshTimer = null;
            }
            if (AllTaskGroupList != null)
                AllTaskGroupList.Clear();
            if (UnSubmitStudentList != null)
                UnSubmitStudentList.Clear();
            if (TaskGroupList != null)
                TaskGroupList.Clear();
            base.Dispose();
        }
    }
}
