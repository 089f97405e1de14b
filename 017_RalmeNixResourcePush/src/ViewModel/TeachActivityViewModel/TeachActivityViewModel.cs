/*
 * Loads the teaching-activity records for the current courseware catalog and schedule, keeps them
 * in TeachActivityContentList and refreshes them about once a minute. GetTeachActivityList builds
 * a paged request and hands it to the JSON data service. Its callback merges the reply into the
 * list on the dispatcher, updates the empty and loading indicators, and then arms a one-shot
 * timer. When the timer fires, the list is re-fetched only while IsThisTopMost is true; otherwise
 * the timer is simply armed again. SearchAnswerCommand opens a record in preview, and CloseTimer
 * ends the refresh cycle and unregisters the instance from two messages.
 */
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Pagination;
using AddinService.Model.ResourcePlayer;
using RalmeNix.Core;
using RalmeNix.JsonModel.ResourceOperate.getTeachingActivityList;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.ResourcePush.Service;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;


namespace RalmeNix.ResourcePush.ViewModel.TeachActivityViewModel
{
    public class TeachActivityViewModel : ViewModelBase
    {
        /// <summary>
        /// One-shot 60-second timer created by the first GetTeachActivityList call. It is re-armed
        /// after each callback and after each skipped tick, so refreshes are spaced from the
        /// previous reply rather than following a fixed clock.
        /// </summary>
        private Timer _refushTime;
        private PaginationInfo _pageInfo;
        private ObservableCollection<Content> _teachActivityContentList;
        /// <summary>
        /// Last content type requested; the timer handler and the fallback in
        /// ShowDetailCommandExecute reuse it for refreshes.
        /// </summary>
        private string _contentType = "0";
        private ObservableCollection<OutdatedCourseRecord> _taskRecordList;
        private Visibility _searchDataIsNullTooltip = Visibility.Collapsed;
        /// <summary>
        /// Starts visible and is hidden after the first callback, whatever its outcome.
        /// </summary>
        private Visibility _loadingVisiable = Visibility.Visible;
        /// <summary>
        /// Set by CloseTimer; once it is true, neither the callback nor the timer handler arms the
        /// timer again.
        /// </summary>
        private bool _isDispose = false;

        // 表示当前是否全屏
        private bool _isThisTopMost = true;

        /// <summary>
        /// Locks on the instance itself. IsThisTopMost is read in the timer's Elapsed handler,
        /// which System.Timers.Timer raises on a thread-pool thread unless a synchronizing object
        /// is set, so both accessors go through this lock.
        /// </summary>
        private object SyncRoot
        {
            get { return this; }
        }

        // ViewModel代表的区域是否全屏
        public bool IsThisTopMost
        {
            get
            {
                lock (SyncRoot)
                {
                    return _isThisTopMost;
                }
            }

            // Only derived classes can change the value; the refresh handler checks it on each
            // tick.
            protected set
            {
                lock (SyncRoot)
                {
                    _isThisTopMost = value;
                }
            }
        }

        /// <summary>
        /// 标识当前是群答或分组
        /// </summary>
        public string contentType
        {
            get { return _contentType; }
            set { _contentType = value; RaisePropertyChanged("contentType"); }
        }

        /// <summary>
        /// 授课检索教学活动分页数据
        /// </summary>
        public PaginationInfo PageInfo { get { return _pageInfo ?? (_pageInfo = new PaginationInfo()); } set { _pageInfo = value; RaisePropertyChanged("PageSize"); } }

        /// <summary>
        /// 授课检索教学活动列表
        /// </summary>
        public ObservableCollection<Content> TeachActivityContentList { get { return _teachActivityContentList ?? (_teachActivityContentList = new ObservableCollection<Content>()); } set { _teachActivityContentList = value; RaisePropertyChanged("TeachActivityContentList"); } }

        /// <summary>
        /// 授课记录任务列表
        /// </summary>
        public ObservableCollection<OutdatedCourseRecord> TaskRecordList { get { return _taskRecordList ?? (_taskRecordList = new ObservableCollection<OutdatedCourseRecord>()); } set { _taskRecordList = value; RaisePropertyChanged("TaskRecordList"); } }

        /// <summary>
        /// 暂无检索结果提示信息
        /// </summary>
        public Visibility SearchDataIsNullTooltip { get { return _searchDataIsNullTooltip; } set { _searchDataIsNullTooltip = value; RaisePropertyChanged("SearchDataIsNullTooltip"); } }

        /// <summary>
        /// 正在检索加载中提示信息
        /// </summary>
        public Visibility LoadingVisiable { get { return _loadingVisiable; } set { _loadingVisiable = value; RaisePropertyChanged("LoadingVisiable"); } }

        private ICommand _searchAnswerCommand;
        public ICommand SearchAnswerCommand
        {
            get
            {
                return _searchAnswerCommand ?? (_searchAnswerCommand = new RelayCommand<OutdatedCourseRecord>(ShowDetailCommandExecute));
            }
        }

        /// <summary>
        /// 查看
        /// </summary>
        /// <param name="outdatedCourseRecord"></param>
        private void ShowDetailCommandExecute(OutdatedCourseRecord outdatedCourseRecord)
        {
            // Without a record or a record type, nothing is opened; instead the list is re-fetched
            // from page 1 for the current content type.
            if (outdatedCourseRecord == null || outdatedCourseRecord.courseRecordType == null)
            {
                GetTeachActivityList(contentType, true);
                return;
            }
            //老师端统一用打开预览的方式播放
            var recordType = EnumUtils.StringToEnum<RecordTypeEnum>(outdatedCourseRecord.courseRecordType);
            var teachService = CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>();
            switch (recordType)
            {
                case RecordTypeEnum.normalTask:
                    teachService.LoadMedia(outdatedCourseRecord, ResourceShowType.Preview, outdatedCourseRecord);
                    break;
                case RecordTypeEnum.answerTask:
                    teachService.LoadMedia(outdatedCourseRecord, ResourceShowType.Preview, outdatedCourseRecord);
                    break;
                case RecordTypeEnum.questionAnswer:
                    // A question-answer record is opened through a ResourceMetaType marked as the
                    // current answer and as preview-only, instead of through the show-type
                    // overload.
                    var resourceMeta = new ResourceMetaType()
                    {
                        TypeHot = HotType.CurrentAnswer,
                        ShowType = ResourceShowType.Preview,
                        UageEnvironment = ResourceEnvironment.None
                    };
                    //设置随堂问答单独参数,方便其他地方获取随堂问答内容
                    teachService.LoadMedia(resourceMeta, outdatedCourseRecord);
                    break;
                default:
                    teachService.LoadMedia(outdatedCourseRecord, ResourceShowType.Preview, outdatedCourseRecord);
                    break;
            }
        }

        /// <summary>
        /// 获取授课检索教学活动教学记录列表
        /// </summary>
        /// <param name="contenttype">教学活动类型</param>
        /// <param name="isRefush">是否刷新操作</param>
        public void GetTeachActivityList(string contenttype, bool isRefush = false)
        {
            // The timer is created once and reused; with AutoReset false, each Start produces a
            // single Elapsed event.
            if (_refushTime == null)
            {
                _refushTime = new Timer(60000);
                _refushTime.Elapsed += RefushTimeOnElapsed;
                _refushTime.AutoReset = false;
            }
            contentType = contenttype;
            // A refresh reloads everything paged in so far as one page: with PageIndex 3 and
            // PageSize "10", it asks for page 1 with 30 rows. A normal call asks for page
            // PageIndex with PageSize rows. For a refresh, PageSize must parse as an integer,
            // since int.Parse throws otherwise.
            var pageNo = isRefush ? 1 : PageInfo.PageIndex;
            var numPerPage = isRefush ? (PageInfo.PageIndex * int.Parse(PageInfo.PageSize)).ToString(CultureInfo.InvariantCulture) : PageInfo.PageSize;

            var getTeachingActivityListReq = new GetTeachingActivityListReq()
            {
                catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId,
                contentType = contenttype,
                curriculumId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.scheduleId,
                pagination = new Pagination { numPerPage = numPerPage, pageNo = pageNo.ToString() }
            };
            // The reply is handled by GetTeachingActivityListCallBack.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachingActivityListReq, GetTeachingActivityListResp>().GetJsonData(getTeachingActivityListReq, GetTeachingActivityListCallBack, true);
        }

        //检索锁
        private static readonly object Searchlock = new object();
        /// <summary>
        /// 获取授课检索教学活动教学记录列表回调
        /// </summary>
        /// <param name="result"></param>
        /// <param name="objResp"></param>
        /// <param name="ex"></param>
        private void GetTeachingActivityListCallBack(bool result, GetTeachingActivityListResp objResp, Exception ex)
        {
            // The lock object is static, so callbacks from every instance of this class run one at
            // a time.
            lock (Searchlock)
            {
                try
                {
                    if (result)
                    {
                        var contentList = new ObservableCollection<Content>();
                        // Items without teacher records are added as they are. For the other
                        // items, each record whose classId equals the current VncInfo classId is
                        // flagged IsOwnClass before the item is added.
                        if (objResp.contentList != null)
                        {
                            //加载教学活动内容
                            foreach (var item in objResp.contentList)
                            {
                                if (item.courseRecordOfTeacherList == null)
                                {
                                    contentList.Add(item);
                                }
                                else
                                {

                                    // 自己的班级标识
                                    foreach (var record in item.courseRecordOfTeacherList)
                                    {
                                        if (record.classId == ContextService.AddInDataCtx.VncInfo.classId)
                                        {
                                            record.IsOwnClass = true;
                                        }
                                    }
                                    contentList.Add(item);
                                }
                            }
                        }
                        // Invoke runs this update on the dispatcher while the lock is still held.
                        DispatcherUtils.Invoke(() =>
                        {
                            // An empty list is replaced outright. Otherwise items are matched on
                            // both contentId and contentType: a matched item only has its teacher
                            // record list replaced, and an unmatched item is appended. Items
                            // missing from the reply are kept.
                            if (TeachActivityContentList == null || TeachActivityContentList.Count == 0)
                            {
                                TeachActivityContentList = contentList;
                            }
                            else
                            {
                                foreach (var contenItem in contentList)
                                {
                                    if (TeachActivityContentList.Any(p => p.contentId == contenItem.contentId && p.contentType == contenItem.contentType))
                                    {
                                        var existSubject = TeachActivityContentList.FirstOrDefault(p => p.contentId == contenItem.contentId && p.contentType == contenItem.contentType);
                                        if (existSubject != null)
                                        {
                                            existSubject.courseRecordOfTeacherList =
                                                contenItem.courseRecordOfTeacherList;
                                        }

                                    }
                                    else
                                    {
                                        TeachActivityContentList.Add(contenItem);
                                    }
                                }
                            }
                            PageInfo.TotalNum = objResp.totalRecord;
                            // The tooltip follows the merged list, so it shows only when that list
                            // is empty after merging.
                            SearchDataIsNullTooltip = TeachActivityContentList.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
                        });
                    }
                    else
                    {
                        // A non-zero server result code is logged and the method returns at once.
                        // The finally block still hides the loading indicator, but the timer
                        // restart after the lock is skipped, so automatic refresh stops until
                        // GetTeachActivityList is called again.
                        if (objResp != null && objResp.serverResult.resultCode != 0)
                        {
                            Log.Write(Log.LogType.Error, "GetContentPut error", objResp.serverResult.resultMessage);
                            return;
                        }

                        // Any other failure only logs the exception message, if there is one; the
                        // timer is still re-armed below.
                        if (ex != null)
                            Log.Write(Log.LogType.Error, "错误信息", "GetContentPut error", ex.Message);
                    }
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, e.StackTrace, "授课检索教学活动异常(GetTeachingActivityListCallBack)");
                }
                finally
                {
                    // This runs on every path through the try, including exceptions, so the
                    // loading indicator is hidden after any reply.
                    if (LoadingVisiable == Visibility.Visible)
                    {
                        LoadingVisiable = Visibility.Collapsed;
                    }
                }
            }
            // Arming here, after the lock, makes the next tick come 60 seconds after this reply
            // was processed. CloseTimer stops the cycle by setting the flag and clearing the
            // timer.
            if (_refushTime != null && !_isDispose)
            {
                _refushTime.Start();
            }
        }

        /// <summary>
        /// While the area is topmost, the list is re-fetched from page 1 and the callback re-arms
        /// the timer. Otherwise the timer is armed again here, so the check repeats in 60 seconds.
        /// </summary>
        private void RefushTimeOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            // 顶层时刷新数据
            if (IsThisTopMost)
            {
                GetTeachActivityList(contentType, true);
                return;
            }

            // 若计时器开启，则重新计时
            if (_refushTime != null && !_isDispose)
            {
                _refushTime.Start();
            }
        }

        /// <summary>
        /// 销毁计时器
        /// </summary>
        public void CloseTimer()
        {
            // The flag is set first so that a callback still in flight does not restart the timer.
            // The timer cleanup below runs whenever a timer exists, whether it is running or was
            // stopped between ticks.
            _isDispose = true;
            if (_refushTime != null)
            {
                _refushTime.Enabled = false;
                _refushTime.Elapsed -= RefushTimeOnElapsed;
                _refushTime.Stop();
                // A later GetTeachActivityList call creates a new timer, but _isDispose stays
                // true, so neither the callback nor the handler ever starts it.
                _refushTime = null;
            }

            // The instance is always unregistered from the top-layer and refresh messages.
            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();

            // 反注消息
            // 顶层消息
            messanger.UnRegister(AddinService.Message.TeachLayerMsg.MSG_TOPLAYERCHANGED, this);

            // 刷新消息
            messanger.UnRegister(AddinService.Message.SystemMsg.MSG_TASKRECORDREFRSH, this);
        }
    }
}
