/*
 * Drives the teacher-side task record side panel. It pages through the current schedule's pushed
 * teaching records from a JSON service, merges each response into an observable list bound to the
 * view, and lets the user push a record again, delete it or open it. The first search creates a
 * one-shot three-second timer, which is rearmed after every fetch response and every tick. A tick
 * refetches everything from the first record through the current page only while IsThisTopMost is
 * true, and the top-layer message handler registered in SetResourceInfo keeps that flag current.
 * Ticks run on a thread-pool thread, so list changes go through DispatcherUtils.Invoke and the
 * flag is read and written under a lock, until CloseTimer ends the loop.
 */
#region 引用命名空间



using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using AddinService.Model.Pagination;
using AddinService.Model.Resource;
using AddinService.Model.ResourcePlayer;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.TaskRecord.deleteTaskRecord;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourcePush.Service;
using RalmeNix.UIResources.Enums;
using RalmeNix.LaunchMVVM.Utils;
using MelroRex.LaunchUtils;
using Action = System.Action;

#endregion

namespace RalmeNix.ResourcePush.ViewModel
{
    /// <summary>
    /// 任务记录模型
    /// </summary>
    [ResourceContract(TypeHot = HotType.任务记录,
       ShowType = ResourceShowType.侧边栏内容页面,
       UsageEnvironment = ResourceEnvironment.教师端)]
    public class TaskRecordViewModel : ViewModelBase,IResourceViewModel,IResourcePart
    {
        #region 属性
        /// <summary>
        /// Static, so this one lock serializes response handling across every instance of this view
        /// model, not only this one.
        /// </summary>
        private static readonly object Searchlock = new object();
        /// <summary>
        /// 刷新任务记录表
        /// </summary>
        private Timer _refushTime;
        /// <summary>
        /// Lock target for IsThisTopMost is the instance itself, so the timer thread's reads and
        /// the message handler's writes are serialized.
        /// </summary>
        private object SyncRoot
        {
            get { return this; }
        }
        /// <summary>
        /// Starts true, so ticks that arrive before the first top-layer message still refresh the
        /// list.
        /// </summary>
        private bool _isThisTopMost = true;

        /// <summary>
        /// 判断是否在最前面显示
        /// </summary>
        public bool IsThisTopMost
        {
            get
            {
                lock (SyncRoot)
                {
                    return _isThisTopMost;
                }
            }
            private set
            {
                lock(SyncRoot)
                {
                    _isThisTopMost = value;
                }
            }
        }
        /// <summary>
        /// 资源模型
        /// </summary>
        private ResourceInfo _resourceInfo;
        /// <summary>
        /// 任务记录列表
        /// </summary>
        private ObservableCollection<OutdatedCourseRecord> _taskRecordList;
        /// <summary>
        /// 判断Timer是否释放
        /// </summary>
        private bool _isDispose;

        /// <summary>
        /// The getter lazily creates an empty collection and so never returns null. The setter
        /// replaces the whole collection and notifies the view, and the first merge of a response
        /// relies on that.
        /// </summary>
        public ObservableCollection<OutdatedCourseRecord> TaskRecordList
        {
            get
            {
                return _taskRecordList ?? (_taskRecordList=new ObservableCollection<OutdatedCourseRecord>());
            }
            set
            {
                _taskRecordList = value;
                RaisePropertyChanged("TaskRecordList");
            }
        }

        /// <summary>
        /// 查询记录为空的提示
        /// </summary>
        private Visibility _searchDataIsNullTooltip = Visibility.Collapsed;
        /// <summary>
        /// 查询记录为空的提示
        /// </summary>
        public Visibility SearchDataIsNullTooltip
        {
            get { return _searchDataIsNullTooltip; }
            set
            {
                _searchDataIsNullTooltip = value; RaisePropertyChanged("SearchDataIsNullTooltip");
            }
        }

        /// <summary>
        /// 分页信息
        /// </summary>
        private PaginationInfo _pageInfo;

        /// <summary>
        /// 分页信息
        /// </summary>
        public PaginationInfo PageInfo
        {
            get
            {
                return _pageInfo ??
                       (_pageInfo =new PaginationInfo());
            }
            set
            {
                _pageInfo = value;
                RaisePropertyChanged("PageInfo");
            }
        }
        
        /// <summary>
        /// 加载动画显示或隐藏
        /// </summary>
        private Visibility _loadingVisiable;

        /// <summary>
        /// 加载动画显示或隐藏
        /// </summary>
        public Visibility LoadingVisiable
        {
            get { return _loadingVisiable; }
            set { _loadingVisiable = value; RaisePropertyChanged("LoadingVisiable"); }
        }

        /// <summary>
        /// 查找命令
        /// </summary>
        private ICommand _searchTaskListCommand;
		
        /// <summary>
        /// 查找命令
        /// </summary>
        public ICommand SearchTaskListCommand
        {
            get
            {
                return _searchTaskListCommand ?? 
                    (_searchTaskListCommand = new RelayCommand(SearchTaskList));
            }
        }

        /// <summary>
        /// 再次推送点击事件
        /// </summary>
        private ICommand _pushTaskAgainCommand;

        /// <summary>
        /// 再次推送点击事件
        /// </summary>
        public ICommand PushTaskAgainCommand
        {
            get { return _pushTaskAgainCommand ?? (_pushTaskAgainCommand = new RelayCommand<Object>(PushTaskAgain)); }
        }
         
        /// <summary>
        /// 删除选中的任务
        /// </summary>
        private ICommand _deleteSelectedTaskCommand;

        /// <summary>
        /// 删除选中的任务
        /// </summary>
        public ICommand DeleteSelectedTaskCommand
        {
            get { return _deleteSelectedTaskCommand ?? (_deleteSelectedTaskCommand =
                new RelayCommand<OutdatedCourseRecord>(DeleteSelectedTask) ); }
        }


        /// <summary>
        /// 查看
        /// </summary>
        private ICommand _searchAnswerCommand;

        /// <summary>
        /// 查看
        /// </summary>
        public ICommand SearchAnswerCommand
        {
            get { return _searchAnswerCommand ?? (_searchAnswerCommand =
                new RelayCommand<OutdatedCourseRecord>(ShowDetailCommandExecute)); }
        }
        #endregion

        #region 方法

        /// <summary>
        /// 搜索中的条件
        /// </summary>
        private void SearchTaskList()
        {
            // Shows the loading indicator. The response callback hides it again in its finally
            // block, whether the fetch succeeded or not.
            LoadingVisiable = Visibility.Visible;
            // The timer is created once and reused. With AutoReset false it fires only once per
            // Start, so the refresh loop depends on the callback and the tick handler each calling
            // Start again.
            if (_refushTime == null)
            {
                _refushTime = new Timer(3000);
                _refushTime.Elapsed += RefushTimeOnElapsed;
                _refushTime.AutoReset = false;
            }
            // A search loads only the current page (isRefush false).
            GetTaskRecordList();
        }

        /// <summary>
        /// 获取任务记录
        /// </summary>
        private void GetTaskRecordList(bool isRefush=false)
        {
            //开始推送任务集合
            var taskReq = new GetRecordOfTeachingActivityReq
            {
                //课程记录类型:教案 = 0,资料 = 1,试卷 = 2, 作业 = 3, 思维导图 = 4, 投票 = 5, 资源 = 6, 课时任务 = 7,微课 = 8
                courseRecordType = "0,1,2,3,4,5,6,8",
                curriculumId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.scheduleId,
            };
            //手动分页
            var startIndex = isRefush ?1:(PageInfo.PageIndex - 1) * int.Parse(PageInfo.PageSize) + 1;
            // A refresh starts at record 1 and asks for PageIndex × PageSize records, reloading
            // every page up to the current one in a single call. A page load asks for one page
            // starting after the earlier pages. Example with PageIndex 3 and PageSize "10": a page
            // load sends start "21" and count "10", while a refresh sends start "1" and count
            // "30". PageSize must parse as an integer.
            var pageSize = isRefush ?(PageInfo.PageIndex*int.Parse(PageInfo.PageSize)).ToString(CultureInfo.InvariantCulture): PageInfo.PageSize;
            // A start index of zero or below, as PageIndex 0 would give (-9 with size 10), is sent
            // as "1".
            taskReq.start = startIndex > 0 ? startIndex.ToString(CultureInfo.InvariantCulture) : "1";
            taskReq.count = pageSize;

            // Asynchronous JSON call whose success flag, response and exception arrive in
            // GetTaskRecordListCallBack. The type list above leaves out 7, so lesson-task records
            // are not requested here.
            BusinessLaunchCommonFactory.GetInstance().
                    GetJsonDataService<GetRecordOfTeachingActivityReq, GetRecordOfTeachingActivityResp>().
                    GetJsonData(taskReq, GetTaskRecordListCallBack, true);

          
        }
        /// <summary>
        /// 获取任务记录
        /// </summary>
        /// <param name="result"></param>
        /// <param name="objResp"></param>
        /// <param name="ex"></param>
        private void GetTaskRecordListCallBack(bool result, GetRecordOfTeachingActivityResp objResp, Exception ex)
        {

            // Held for all of the response handling, so overlapping responses, such as a tick
            // refresh and a search, are processed one after another.
            lock (Searchlock)
            {
                try
                {
                    if (result)
                    {
                        // Each record is normalized before it reaches the view. SubmitNum takes
                        // finishNum, or "0" when finishNum is null or empty. Resource records
                        // (type "6") whose format is an image get isPictruePush set.
                        ObservableCollection<OutdatedCourseRecord> lis = new ObservableCollection<OutdatedCourseRecord>();

                        foreach (var item in objResp.courseRecordOfTeacherList)
                        {
                            //提交人数
                            if (string.IsNullOrEmpty(item.finishNum))
                            {
                                item.SubmitNum = "0";
                            }
                            else
                            {
                                item.SubmitNum = item.finishNum;
                            }
                            if ((item.courseRecordType != null) && (item.courseRecordType.Equals("6")))
                            {
                                if ((item.format != null) && FileUtils.IsImage(item.format))
                                    item.isPictruePush = true;
                            }

                            lis.Add(item);
                        }
                        // Collection changes run through the dispatcher because the view is bound
                        // to TaskRecordList.
                        DispatcherUtils.Invoke(() =>
                        {
                            // An empty list takes the new collection whole. Otherwise each record
                            // is merged, matched on its trimmed courseRecordId plus
                            // courseRecordType. Records that are missing from the response stay in
                            // the list.
                            if ((TaskRecordList == null) || (TaskRecordList.Count == 0))
                                TaskRecordList = lis;
                            else
                                foreach (var piSrc in lis)
                                {
                                    var piExist = TaskRecordList.FirstOrDefault(
                                        piDst => piSrc.courseRecordId.Trim().Equals(piDst.courseRecordId.Trim()) &&
                                            piSrc.courseRecordType.Trim().Equals(piDst.courseRecordType.Trim()));
                                    try
                                    {
                                        // A new record goes to the front only when its createTime
                                        // parses and is later than the createTime of the first
                                        // listed record that has one. In every other case,
                                        // including a date that will not parse, it is appended.
                                        // Example: with the head created at 10:00, a record from
                                        // 10:05 is inserted at index 0 and one from 09:55 is
                                        // appended.
                                        if (piExist == null)
                                        {
                                            if (piSrc.createTime != null)
                                            {
                                                var time1 = new DateTime();
                                                result = DateTime.TryParse(piSrc.createTime, out time1);
                                                if (result)
                                                {
                                                    piExist = TaskRecordList.FirstOrDefault(
                                                        piDst => piDst.createTime!=null);
                                                    if (piExist != null)
                                                    {
                                                        var time2 = new DateTime();
                                                        result = DateTime.TryParse(piExist.createTime, out time2);
                                                        if (result)
                                                        {
                                                            if (time1 > time2)
                                                            {
                                                                TaskRecordList.Insert(0, piSrc);
                                                                // Skips the Add below so the record is not added
                                                                // twice.
                                                                continue;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            TaskRecordList.Add(piSrc);
                                        }
                                        else
                                        {
                                            // For a record already listed, only SubmitNum is
                                            // refreshed, and only when finishNum differs. Other
                                            // fields keep the values they had when the record was
                                            // first listed.
                                            if(!string.Equals(piExist.finishNum, piSrc.finishNum))
                                            {
                                                piExist.SubmitNum = piSrc.finishNum;
                                            }

                                        }
                                    }
                                    catch (Exception ps)
                                    {
                                        // A failure on one record is logged, and the remaining
                                        // records are still merged.
                                        Log.Write(Log.LogType.Error, ps.StackTrace);
                                    }
                                }

                            // The total comes from this response. The empty-list hint shows only
                            // when nothing is listed after the merge.
                            PageInfo.TotalNum = objResp.totalRecord;
                            SearchDataIsNullTooltip = TaskRecordList.Count > 0
                                ? Visibility.Collapsed
                                : Visibility.Visible;
                        });
                    }
                    else
                    {
                        // A server error code returns early; the finally block still runs, and the
                        // timer is restarted here before returning.
                        if ((objResp != null) && (objResp.serverResult.resultCode!=0))
                        {
                            Log.Write(Log.LogType.Error, "GetContentPut error", objResp.serverResult.resultMessage, "");
                            if (_refushTime!=null&&!_isDispose)
                            {
                                _refushTime.Start();
                            }
                            return;
                        }
                        if (ex != null)
                        {
                            Log.Write(Log.LogType.Error, "错误信息", "GetContentPut error", ex.Message);
                        }
                    }
                }
                catch(Exception ex1)
                {
                    // Any exception while handling a response is logged rather than rethrown, so
                    // control still reaches the timer restart below.
                    Log.Write(Log.LogType.Error,ex1.StackTrace,"授课检索任务记录异常(GetTaskRecordListCallBack)");
                }
                finally
                {
                    if (LoadingVisiable == Visibility.Visible)
                    {
                        LoadingVisiable = Visibility.Collapsed;
                    }
                }
            }
            // Rearms the one-shot timer for the next three-second tick unless CloseTimer has run.
            // The server-error path above returns early and starts the timer itself.
            if (_refushTime!=null&&!_isDispose)
            {
                _refushTime.Start();
            }
        }
        /// <summary>
        /// 再次推送
        /// </summary>
        private void PushTaskAgain(Object selectTaskRecord)
        {
            // Pushes the chosen record again through the resource push service, with the window
            // from OwnWindowService as its owner.
            var ownWind = OwnWindowService.GetOwnWindow();
            PlayerFactory.GetResourcePushService().PushResource(selectTaskRecord, ownWind,true);
        }
        
        /// <summary>
        /// 删除选中的任务记录
        /// </summary>
        private void DeleteSelectedTask(OutdatedCourseRecord obj)
        {
            // Only an explicit Cancel aborts. Any other result of the OK/Cancel prompt goes on to
            // delete.
            var result = MsgBoxService.ShowMsg(
                Language.LanguageFactory.LanguageKeys.ResourcePush_IsDeleteTaskRecord,
                MsgButton.OkCancel,
                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Normal);
            if (result == MsgResult.Cancel)
            {
                return;
            }

            var data = new DeleteTaskRecordReq
            {
                courseRecordId = obj.courseRecordId,
                courseRecordType = obj.courseRecordType,
                classId = obj.classId,
            };

            // The delete request is sent asynchronously, and the record is removed from the list
            // at once without waiting for the reply. DeleteTaskRecordCallBack only reports
            // failures.
            BusinessLaunchCommonFactory.GetInstance().
                GetJsonDataService<DeleteTaskRecordReq, DeleteTaskRecordResp>().
                GetJsonData(data, DeleteTaskRecordCallBack, true);

            TaskRecordList.Remove(obj);
            // Sends one close message chosen by the record's type. Types 0, 1, 4, 5, 6 and 8 each
            // have their own message, 2 and 3 share the paper message, and any other type sends
            // nothing.
            var messageSer = CoreFactory.GetInstance().GetMessangerService();
            if (obj.courseRecordType=="0")
            {
                messageSer.GetMessanger().NotifyColleagues(SystemMsg.MSG_CLOSEPREPARELESSONWINAFTERDELETED);
                return;
            }
            if (obj.courseRecordType=="1")
            {
                messageSer.GetMessanger().NotifyColleagues(SystemMsg.MSG_CLOSETOPICWINAFTERDELETED);
                return;
            }
            if (obj.courseRecordType=="2" || obj.courseRecordType == "3")
            {
                messageSer.GetMessanger().NotifyColleagues(SystemMsg.MSG_CLOSEPAPERWINAFTERDELETED);
                return;
            }
            if (obj.courseRecordType=="4")
            {
                messageSer.GetMessanger().NotifyColleagues(SystemMsg.MSG_CLOSEMINDMAPWINAFTERDELETED);
                return;
            }
            if (obj.courseRecordType=="5")
            {
                messageSer.GetMessanger().NotifyColleagues(SystemMsg.MSG_CLOSEVOTEWINAFTERDELETED);
                return;
            }
            if (obj.courseRecordType=="6")
            {
                messageSer.GetMessanger().NotifyColleagues(SystemMsg.MSG_CLOSERESOURCEWINAFTERDELETED);
                return;
            }
            if (obj.courseRecordType=="8")
            {
                messageSer.GetMessanger().NotifyColleagues(SystemMsg.MSG_CLOSEMICROCOURSEWINAFTERDELETED);
            }
        }
        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="isSucceed"></param>
        /// <param name="resp"></param>
        /// <param name="exception"></param>
        private void DeleteTaskRecordCallBack(bool isSucceed, DeleteTaskRecordResp resp, Exception exception)
        {
            // Only failures are handled. A non-null response whose resultMessage is not "0" is
            // logged and shown as a warning, and any exception is logged. On success the list
            // needs no change, since the record was already removed.
            if (!isSucceed)
            {
                if ((resp != null) && (resp.serverResult.resultMessage!="0"))
                {
                    Log.Write(Log.LogType.Error,"删除任务记录错误",resp.serverResult.resultMessage);
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage,
                               GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                }
                if (exception != null)
                {
                    Log.Write(Log.LogType.Error,"异常了！",exception.ToString());
                }
            }
        }

        /// <summary>
        /// 如果详情为空，查看执行相应的功能
        /// </summary>
        private void ShowDetailCommandExecute(OutdatedCourseRecord obj)
        {
            // A null record, or one without a type, triggers a refresh of all listed pages instead
            // of opening anything.
            if(obj==null||obj.courseRecordType==null)
            {
                GetTaskRecordList(true);
                return;
            }
            // 试卷, 投票 and every unlisted type open the record itself in a pop-up window. 课时任务
            // instead opens through a ResourceMetaType of 公共课教师预习包 shown as a teacher-side pop-up.
            var courseRecordTypeEnum = EnumUtils.StringToEnum<RecordTypeEnum>(obj.courseRecordType);
            var service = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            switch (courseRecordTypeEnum)
            {
                case  RecordTypeEnum.试卷:
                 {
                   service.LoadMedia(obj,ResourceShowType.弹出窗口,obj);
                 }
                 break;
                case RecordTypeEnum.投票:
                 {
                     service.LoadMedia(obj, ResourceShowType.弹出窗口, obj);
                 }
                 break;
               
                case RecordTypeEnum.课时任务:
                 {
                     var meta = new ResourceMetaType
                     {
                         TypeHot = HotType.公共课教师预习包,
                         ShowType = ResourceShowType.弹出窗口,
                         UageEnvironment = ResourceEnvironment.教师端
                     };
                     service.LoadMedia(meta, obj);
                 }
                 break;
                default:
                 {
                     service.LoadMedia(obj, ResourceShowType.弹出窗口, obj);
                 }
                 break;
            }
            
        }
        /// <summary>
        /// 授课类的TopLayer改变的收到的消息回调
        /// </summary>
        /// <param name="topLayerKey"></param>
        private void TeachTopLayerChangedCallback(string topLayerKey)
        {
            // No key, or no resource info yet, counts as not top-most, which makes timer ticks
            // rearm without fetching.
            if (string.IsNullOrEmpty(topLayerKey) || _resourceInfo==null)
            {
                IsThisTopMost = false;
                return;
            }
            //可视权限发生了变化，重新刷新数据
            var reserve = "";
            // When the resource carries a Reserve value, the teach service turns it into a push id
            // that becomes part of the key. Otherwise an empty string is used.
            if (_resourceInfo.AddInfo!=null && _resourceInfo.AddInfo.Reserve!=null)
            {
                reserve = BusinessFactory.GetInstance().GeTeachService().GetPushIdByReverse(_resourceInfo.AddInfo.Reserve);
            }
            // The panel is top-most when the incoming key equals either variant that GetKey builds
            // for this resource, with the false flag or the true flag.
            IsThisTopMost = topLayerKey == _resourceInfo.GetKey(false, reserve)
                             || topLayerKey == _resourceInfo.GetKey(true, reserve);
        }
        /// <summary>
        /// 特殊处理，关闭Timer
        /// </summary>
        public void CloseTimer()
        {
            // Set first, so a response or tick already in progress sees it and does not restart
            // the timer.
            _isDispose = true;
            // When there is no timer, or it is not running, the method returns here. The flag is
            // already set, but the handler detach and message unregistration below are skipped.
            if (_refushTime==null || !_refushTime.Enabled)
            {
                return;
            }
            // Disables, detaches, stops and drops the timer, then unregisters from top-layer
            // messages. A later SearchTaskList would build a fresh timer, but _isDispose stays
            // true, so that timer would not be rearmed after its first tick.
            _refushTime.Enabled = false;
           _refushTime.Elapsed -= RefushTimeOnElapsed;
            _refushTime.Stop();
            _refushTime = null;
            CoreFactory.GetInstance().GetMessangerService().GetMessanger()
               .UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
        }
        /// <summary>
        /// When this panel is top-most, the tick refetches every listed page and the response
        /// callback rearms the timer. Otherwise the tick just rearms it, so the check repeats every
        /// three seconds.
        /// </summary>
        private void RefushTimeOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            if (IsThisTopMost)
            {
                GetTaskRecordList(true);
                return;
            }
            if (_refushTime != null && !_isDispose)
            {
                _refushTime.Start();
            }
        }
        
        /// <summary>
        /// 设置资源
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Overwrites the caller's title and keeps the info for top-layer key matching. It then
            // re-registers the top-layer handler for this instance, unregistering first so that
            // repeated calls do not stack handlers.
            resourceInfo.Title = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_TaskRecord;
            _resourceInfo = resourceInfo;
            Messanger msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msg.UnRegister(TeachLayerMsg.MSG_TOPLAYERCHANGED, this);
            msg.Register<string>(TeachLayerMsg.MSG_TOPLAYERCHANGED, TeachTopLayerChangedCallback, this);
        }

        /// <summary>
        /// 此资源是否需要下载
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            // Always false for this panel.
            return false;
        }
        #endregion

    }
}
