/*
 * Drives the start-of-class process shown on the bridge screen before the main teaching window
 * opens. The constructor wires a BackgroundWorker and registers for MSG_STARTTEACHBRIDGE; that
 * message runs LoadStart on the worker unless it is already busy. LoadStart starts teaching
 * through SystemProcessControl and makes sure a prepare log exists, looking it up by schedule id
 * or creating a default one. In the Normal system model it also fetches prepare-log details and
 * replaces the application's main window with a new MainWindow. Failures pass through ErrorHandle,
 * which clears _success, and Load_RunWorkerCompleted then either finishes the class or exits the
 * process.
 */
using System;
using System.Linq;
using System.Windows;
using RalmeNix.JsonModel.PrepareLog.AddPreparelogInfo;
using RalmeNix.JsonModel.PrepareLog.GetPreparelogDetailInfo;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.Utils;
using AddinService.Message;
using RalmeNix.TeacherCenter.View;
using AddinService.Enum;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Runtime;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.Core;
using MelroRex.LaunchUtils;

namespace RalmeNix.TeacherCenter.ViewModel.Systems
{
    /// <summary>
    ///     开课的时候用户的操作过程，在显示窗体之前
    /// </summary>
    public class TechBridgeViewModel : PartBase
    {
        #region Properties

        /// <summary>
        /// Reads the live SystemModel on every get and raises no change notification. The result is
        /// the inverse of LoadingVisible: Visible only when SystemModel is EletricDesk.
        /// </summary>
        public Visibility WindowButtonVisible
        {
            get
            {
                // 只在电子教桌模式下显示窗体控制按钮
                if (TeacherCenterBootstrapper.TeacherContext.SystemModel != SystemModels.EletricDesk)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Visible in every system model except EletricDesk, the exact opposite of
        /// WindowButtonVisible.
        /// </summary>
        public Visibility LoadingVisible
        {
            get
            {
                // 在电子教桌模式下不显示加载提示
                if (TeacherCenterBootstrapper.TeacherContext.SystemModel != SystemModels.EletricDesk)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged. LoadStart assigns
        /// it both directly on the worker thread and through DispatcherUtils.Invoke.
        /// </summary>
        public string TipText
        {
            get { return _tipText; }
            set
            {
                _tipText = value;
                RaisePropertyChanged("TipText");
            }
        }

        /// <summary>
        /// Notifies only on an actual change. ErrorHandle sets it to false, and nothing in this
        /// class sets it back to true after construction.
        /// </summary>
        public bool IsNormal
        {
            get { return _isNormal; }
            set
            {
                if (_isNormal != value)
                {
                    _isNormal = value;
                    RaisePropertyChanged("IsNormal");
                }
            }
        }
        #endregion

        #region Feilds

        private string _tipText;
        /// <summary>
        /// Reset to true at the start of each LoadStart and cleared by ErrorHandle.
        /// Load_RunWorkerCompleted reads it to decide whether to tear the class down.
        /// </summary>
        private bool _success = true;
        private bool _isNormal = true;

        /// <summary>
        /// Stays null in design time, because the constructor returns before creating it.
        /// </summary>
        private readonly System.ComponentModel.BackgroundWorker _worker;
        #endregion

        #region Constructors
        /// <summary>
        /// In design time the constructor returns before subscribing to anything. The tip handler
        /// is attached here and detached both at the end of LoadStart and in the completed handler.
        /// </summary>
        public TechBridgeViewModel()
        {
            //如果是设计时状态，则不执行构造逻辑
            if (IsDesignTime)
                return;

            //默认是普通的讲台模式
            if (!IsDesignTime)
            {
                IsNormal = true;    //默认为是普通讲台模式

                _worker = new System.ComponentModel.BackgroundWorker();
                _worker.DoWork += LoadStart;
                _worker.RunWorkerCompleted += Load_RunWorkerCompleted;
            }
            
            //添加消息
            SystemProcessControl.TeachingProcess.StartTeachingTipChanged += TeachingServe_StartTeachingTipChanged;
            //加载开课的启动项，来自开课登录界面的消息
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(SystemProcessMsg.MSG_STARTTEACHBRIDGE, new Action(() =>
            {
                // A repeat MSG_STARTTEACHBRIDGE that arrives while the worker is still running is
                // dropped rather than queued.
                if (!_worker.IsBusy)
                    _worker.RunWorkerAsync();
            }), this);
        }
        #endregion

        #region Tip Load #region

        /// <summary>
        /// Runs on the BackgroundWorker thread. Every early return leaves _success as ErrorHandle
        /// set it, and Load_RunWorkerCompleted acts on that value.
        /// </summary>
        private void LoadStart(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Raised for the whole start process. It is cleared at the end of this method on the
            // full path and again in the completed handler, which also covers the early returns.
            SystemProcessControl.IsInStartTeachingProcess = true;

            _success = true;
            // Tray buttons are disabled for the duration of the start; the window swap below calls
            // IconButtonEnable again with "001".
            BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().IconButtonEnable("000"); //上课过程中托盘菜单不可点击

            //当是无教案模式的时候，因为已经打开了一个窗体，所有，此处需要将开课界面置上
            if (GetTeachState() == Enum.TeachState.Normal)
                TaskBarUtils.SetTop(true);

            //开课任务
            RuntimeErrorInfo error;

            // The answer-model flag and the lesson package are copied from the shared
            // TeacherContext, so they reflect its state at the moment the worker starts.
            StartTeachingEventArgs startTeachingEventArgs = new StartTeachingEventArgs()
            {
                Context = TeacherCenterBootstrapper.TeacherContext,
                IsAnswerModel = TeacherCenterBootstrapper.TeacherContext.IsAnweModel,
                TeachingLessonPackage = TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage
            };

            // When StartTeaching fails, its error goes to ErrorHandle and nothing further runs;
            // the completed handler then sees _success false.
            if (!SystemProcessControl.StartTeaching(startTeachingEventArgs, out error))
            {
                ErrorHandle(error);
                return;
            }

            //没有课程包的话，查询教师是否有下课后配置下来的备课记录，有的话，就用备课本，没有的话，将上课时间、年级、学科、学期组成json去创建备课本，然后再查询，如果还查询不到，则登录失败
            if (TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage == null || TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.prepareLog == null)
            {
                // Used when there is no lesson package or the package has no prepareLog. The
                // newest log for the user's scheduleId is tried first, then a newly created
                // default one; if both give null, the query's error message becomes the tip.
                string errormessage;
                JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo preparelog = GetPreparelogByScheduleId(TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.scheduleId, out errormessage);
                if (preparelog == null)
                {
                    preparelog = CreateDefaultPreparelog(out errormessage);
                    if (preparelog != null)
                    {
                        //查询成功的话，就用所有的备课本，并且将该备课本添加成为备课记录
                        TeacherCenterBootstrapper.TeacherContext.CurrentCourseware = preparelog;
                    }
                    else
                    {
                        //如果查询不到的话，就报错提示查询不到
                        TipText = errormessage;
                        // Gives the tip a moment to show before ErrorHandle marks the failure.
                        // ErrorHandle receives a fresh RuntimeErrorInfo, so it still sets IsNormal
                        // and _success, and it then waits for that object's ErrorStayTime.
                        System.Threading.Thread.Sleep(200);
                        ErrorHandle(new RuntimeErrorInfo());
                        return;
                    }
                }
                else
                {
                    //查询成功的话，就用所有的备课本，并且将该备课本添加成为备课记录
                    TeacherCenterBootstrapper.TeacherContext.CurrentCourseware = preparelog;
                }
            }

            //模拟打开教件
            //启动初始界面

            if (TeacherCenterBootstrapper.TeacherContext.SystemModel == SystemModels.Normal)
            {
                DispatcherUtils.Invoke(new Action(() =>
                {
                    TipText = Language.LanguageFactory.LanguageKeys.TeacherCenter_OpenTeachingware;
                }));

                #region 根据备课记录ID查询教案的详细信息

                // The detail lookup runs only for a lesson package that has a prepareLog. When the
                // log was found by schedule id instead, CurrentCourseware keeps that query result.
                if (TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage != null &&
                    TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.prepareLog != null)
                {
                    GetPreparelogDetailInfoReq getPreparelogDetailInfoReq = new GetPreparelogDetailInfoReq()
                    {
                        prepareId =
                            TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.prepareLog.preparelogId,
                        courseHourId =
                            TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.lessonPackageId,
                    };

                    GetPreparelogDetailInfoResp preparelogInforesp;
                    // A failed call and a response without a preparelogId both end the same way:
                    // the TeacherCenter_SelectEbookInforError message is shown and the start
                    // fails.
                    if (
                        BusinessLaunchCommonFactory.GetInstance()
                            .GetJsonDataService<GetPreparelogDetailInfoReq, GetPreparelogDetailInfoResp>()
                            .GetJsonData(getPreparelogDetailInfoReq, out preparelogInforesp, true))
                    {
                        if (preparelogInforesp != null && preparelogInforesp.prepareLogInfo != null &&
                            !string.IsNullOrEmpty(preparelogInforesp.prepareLogInfo.preparelogId))
                        {
                            TeacherCenterBootstrapper.TeacherContext.CurrentCourseware = preparelogInforesp.prepareLogInfo;
                        }
                        else
                        {
                            ErrorHandle(new RuntimeErrorInfo()
                            {
                                ErrorMessage =
                                    GlobalLanguage.LanguageFactory.GetStringByKey("TeacherCenter_SelectEbookInforError")
                            });
                            return;
                        }
                    }
                    else
                    {
                        ErrorHandle(new RuntimeErrorInfo()
                        {
                            ErrorMessage = GlobalLanguage.LanguageFactory.GetStringByKey("TeacherCenter_SelectEbookInforError")
                        });
                        return;
                    }
                }

                #endregion

                // The old main window is captured first. The new window's EffectWindow becomes
                // Application.MainWindow before the old one is closed, so the window being closed
                // is no longer the application's main window. TeachState is set before MainWindow
                // is constructed, so the new window can read it.
                DispatcherUtils.Invoke(new Action(() =>
                {
                    System.Windows.Window win = System.Windows.Application.Current.MainWindow;

                    TeacherCenterBootstrapper.TeacherContext.TeachState = GetTeachState();
                    View.MainWindow mainWin = new View.MainWindow();
                    mainWin.Show();
                    mainWin.Activate();
                    BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().IconButtonEnable("001");
                    System.Windows.Application.Current.MainWindow = mainWin.EffectWindow;

                    if (win != null) win.Close();
                }));
            }

            // Reached on the success path, and also in every system model other than Normal, which
            // skip the window swap entirely.
            SystemProcessControl.IsInStartTeachingProcess = false;
            SystemProcessControl.TeachingProcess.StartTeachingTipChanged -= TeachingServe_StartTeachingTipChanged;
        }



        /// <summary>
        /// 获取打开模式
        /// </summary>
        /// <returns></returns>
        private Enum.TeachState GetTeachState()
        {
            // A lesson package means Normal; without one the state is OnDesk.
            if (TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage != null)
                return Enum.TeachState.Normal;
            return Enum.TeachState.OnDesk;
        }

        /// <summary>
        ///     执行打开工作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Load_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Unregistering here means the bridge runs at most once for each instance, even when
            // it succeeds.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(SystemProcessMsg.MSG_STARTTEACHBRIDGE, this);     //取消注册
            SystemProcessControl.IsInStartTeachingProcess = false;

            SystemProcessControl.TeachingProcess.StartTeachingTipChanged -= TeachingServe_StartTeachingTipChanged;

            //发生了错误
            if (!_success)
            {
                // Logs the exception LoadStart threw, if there was one, before the teardown.
                if (e.Error != null)
                {
                    Log.Write(Log.LogType.Error, e.Error, "", "TechBridgeViewModel.Load_RunWorkerCompleted");
                }

                switch (TeacherCenterBootstrapper.TeacherContext.SystemModel)
                {
                    // When the bridge window is still the main window, it is closed. The class is
                    // then finished through the teacher center service, when that factory exists,
                    // and through the server config service.
                    case SystemModels.Normal:
                        Window win = System.Windows.Application.Current.MainWindow;

                        if (win != null && win.GetType() == typeof(RalmeNix.TeacherCenter.View.Systems.TeachServiceWindow))
                        {
                            win.Close(); //关闭主窗体
                        }

                        //下课
                        ITeacherCenterServiceFactory teacherCenterFactory = AddinService.Interface.CoreService.TeacherCenterFactory;
                        if (teacherCenterFactory != null)
                        {
                            teacherCenterFactory.StartFinishClassService.FinishClass();
                        }

                        BusinessLaunchCommonFactory.GetInstance().GetServerConfigService().FinishClass();
                        break;
                    case SystemModels.EletricDesk:
                        // In the electric-desk model a failed start ends the whole process with
                        // exit code 0. Any other system model does no teardown here.
                        Environment.Exit(0);
                        break;
                }
            }
        }

        /// <summary>
        /// A null error is ignored. Otherwise TipText, IsNormal and _success are updated on the
        /// dispatcher, and then the calling worker thread blocks for ErrorStayTime milliseconds, so
        /// the message stays visible before the worker completes.
        /// </summary>
        private void ErrorHandle(RuntimeErrorInfo error)
        {
            if (error == null)
                return;

            DispatcherUtils.Invoke(new Action(() =>
            {
                if (!string.IsNullOrEmpty(error.ErrorMessage))
                {
                    TipText = error.ErrorMessage;
                }
                IsNormal = false;

                _success = false;
            }));

            System.Threading.Thread.Sleep(error.ErrorStayTime);
        }

        /// <summary>
        ///     获取预备课表的名称
        /// </summary>
        /// <returns></returns>
        private string GetPreparelogName()
        {
            // The "hh" specifier gives a 12-hour clock, so a time of 15:05:09 is written as
            // 030509, the same digits as 03:05:09.
            return GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_CustomCourseware") + "-" + DateTime.Now.ToString("yyyyMMddhhmmss");
        }

        /// <summary>
        /// 创建一个预备课表
        /// </summary>
        /// <returns></returns>
        private JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo CreateDefaultPreparelog(out string errormessage)
        {
            // Grade, subject and term are first copied from UserTeachingInfo, but the values
            // returned by GetTeachingProperties below overwrite all three.
            AddPreparelogInfoReq addPreparelogInfoReq = new AddPreparelogInfoReq()
            {
                prepareLogInfo = new JsonModel.PrepareLog.AddPreparelogInfo.PrepareLogInfo()
            };

            if (TeacherCenterBootstrapper.TeacherContext.UserTeachingInfo != null)
            {
                addPreparelogInfoReq.prepareLogInfo.gradeId = TeacherCenterBootstrapper.TeacherContext.UserTeachingInfo.grade;
                addPreparelogInfoReq.prepareLogInfo.subjectId = TeacherCenterBootstrapper.TeacherContext.UserTeachingInfo.subjectid;
                addPreparelogInfoReq.prepareLogInfo.termId = TeacherCenterBootstrapper.TeacherContext.UserTeachingInfo.term;
            }

            // Falls back to empty strings when no courseware is set.
            addPreparelogInfoReq.prepareLogInfo.bookId = (TeacherCenterBootstrapper.TeacherContext.CurrentCourseware != null)  ? TeacherCenterBootstrapper.TeacherContext.CurrentCourseware.bookId : string.Empty;
            addPreparelogInfoReq.prepareLogInfo.catalogId = (TeacherCenterBootstrapper.TeacherContext.CurrentCourseware != null)  ? TeacherCenterBootstrapper.TeacherContext.CurrentCourseware.catalogId : string.Empty;

            addPreparelogInfoReq.prepareLogInfo.preparelogName = this.GetPreparelogName();
            addPreparelogInfoReq.prepareLogInfo.preparelogType = "3";
            addPreparelogInfoReq.prepareLogInfo.shareRange = "1";
            addPreparelogInfoReq.prepareLogInfo.scheduleId = TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.scheduleId;

            String schoolSection = string.Empty;            //学段
            String gradeId = string.Empty;                  //年级
            String subjectId = string.Empty;                //学科
            String termId = string.Empty;                   //学期
            BusinessFactory.GetInstance().GetTeachLoginService().GetTeachingProperties(out schoolSection, out gradeId, out subjectId, out termId);
            addPreparelogInfoReq.prepareLogInfo.schoolSection = schoolSection;
            addPreparelogInfoReq.prepareLogInfo.gradeId = gradeId;
            addPreparelogInfoReq.prepareLogInfo.subjectId = subjectId;
            addPreparelogInfoReq.prepareLogInfo.termId = termId;

            //创建备课本
            AddPreparelogInfoResp resp;
            // The create call returns only an id, so on a non-empty prepareId the new log is
            // fetched by scheduleId to get the full PrepareLogInfo. If the call fails or returns
            // no id, the result is null and errormessage holds what the create call reported.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddPreparelogInfoReq, AddPreparelogInfoResp>().GetJsonData(addPreparelogInfoReq, out resp, out errormessage, true))
            {
                if (!string.IsNullOrEmpty(resp.prepareId))
                {
                    return this.GetPreparelogByScheduleId(addPreparelogInfoReq.prepareLogInfo.scheduleId, out errormessage);
                }
            }

            return null;
        }

        /// <summary>
        /// 根据课堂ID查询当前的备课本
        /// </summary>
        /// <returns></returns>
        private JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo GetPreparelogByScheduleId(string scheduleId, out string errormessage)
        {
            // An empty scheduleId returns null with an empty message. The create path queries the
            // same id, so in LoadStart the tip would then be set to empty text.
            if (string.IsNullOrEmpty(scheduleId))
            {
                errormessage = string.Empty;
                return null;
            }

            //根据课堂ID查询当前的备课本
            QueryPrepareLogListReq shareDevicesListReq = new QueryPrepareLogListReq()
            {
                searchType = EnumUtils.EnumToString(searchTypeEnum.COMPLEX_QUERY),
                searchConditionList = new System.Collections.Generic.List<JsonModel.Public.SearchCondition>()
                {
                    new JsonModel.Public.SearchCondition()
                    {
                        // Filters for logs whose scheduleId equals the given value and sorts them
                        // by createdate in descending order, so item 0 is the newest one.
                        @operator = EnumUtils.EnumToString(JsonModel.Public.SearchCondition.OperatorEnum.Equal),
                        key = "scheduleId",
                        value = scheduleId,
                    },
                },
                orderMethodList = new System.Collections.Generic.List<JsonModel.Public.OrderMethod>()
                {
                    new JsonModel.Public.OrderMethod()
                    {
                        field = "createdate",
                        Method = EnumUtils.EnumToString(JsonModel.Public.OrderMethod.MethodEnum.Desc)
                    }
                }
            };

            QueryPrepareLogListResp queryResp;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryPrepareLogListReq, QueryPrepareLogListResp>().GetJsonData(shareDevicesListReq, out queryResp, out errormessage, true))
            {
                // A null or empty list gives null, and errormessage keeps whatever the service
                // reported.
                if (queryResp.prepareLogList != null && queryResp.prepareLogList.Any())
                {
                    return queryResp.prepareLogList[0];
                }
            }

            return null;
        }
        #endregion

        #region 处理开课进度提示内容

        /// <summary>
        /// Blocks the thread that raises the event for 500 ms after each tip, so every tip stays on
        /// screen at least that long.
        /// </summary>
        private void TeachingServe_StartTeachingTipChanged(StartTeachingTipChangedArgs args)
        {
            //开课过程中的提示文字需要停留一段时间才能被看到，所以等待500ms
            TipText = args.Tip;
            System.Threading.Thread.Sleep(500);
        }
        #endregion

        public void Dispose()
        {
            // Performs the same unregistration as the completed handler; the tip handler is not
            // detached here.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(SystemProcessMsg.MSG_STARTTEACHBRIDGE, this);     //取消注册
        }
    }
}
