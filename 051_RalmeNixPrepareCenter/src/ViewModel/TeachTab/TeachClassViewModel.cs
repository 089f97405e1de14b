/*
 * Drives teaching actions for one class card in the teach tab: starting a real class, previewing a
 * lesson, and opening the latest teaching record. Starting a class first tries to connect an
 * answer station, decides whether answer mode is used, makes sure a courseware catalog and a
 * lesson package exist, then writes VNC display settings and calls the prepare center service to
 * start teaching. Preview follows the same courseware and package checks but skips the station and
 * VNC steps. Most state is read from and written to the shared PrepareContext and AddInDataCtx, so
 * the order of these steps matters.
 */
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Context;
using static AddinService.Interface.CoreService;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.LessonPackage.AddLessonPackage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.LessonPackage.GetTeachRecordList;
using RalmeNix.JsonModel.System.getVncInfo;
using RalmeNix.JsonModel.Teach.getAllClassList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.PrepareCenter.Controls;
using RalmeNix.PrepareCenter.ViewModel.HistoryLesson;
using RalmeNix.PrepareCenter.View.HistoryLesson;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.JsonModel.Public;
using AddinService.Interface.Resource;
using RalmeNix.Utils;

namespace RalmeNix.PrepareCenter.ViewModel.TeachTab
{
    public class TeachClassViewModel : ViewModelBase
    {
        #region 字段
     
        /// <summary>
        /// The class this card represents; the type is fully qualified because two imported
        /// namespaces both define a ClassInfo.
        /// </summary>
        private RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo _classInfo;
        /// <summary>
        /// Latest teaching record for the class, filled by SearchForTeachRecord and used by the
        /// record command.
        /// </summary>
        private TeachingRecord _teachRecord;
        #endregion

        #region 命令属性

        private ICommand _teachCommand;
        private ICommand _previewTeachCommand;
        private ICommand _teachRecordCommand;
        #endregion

        #region 属性

        public RalmeNix.JsonModel.Teach.getAllClassList.ClassInfo ClassInfo
        {
            get { return _classInfo; }
            set
            {
                _classInfo = value;
                RaisePropertyChanged("ClassInfo");
            }
        }

        /// <summary>
        /// 获取最后一条授课记录
        /// </summary>
        public TeachingRecord TeachRecord
        {
            get { return _teachRecord; }
            set
            {
                _teachRecord = value;
                RaisePropertyChanged("TeachRecord");
            }
        }

        /// <summary>
        /// 授课
        /// </summary>
        public ICommand TeachCommand
        {
            get
            {
                // Created on first access and reused, so bindings always get the same command
                // instance.
                return _teachCommand ?? (_teachCommand = new RelayCommand(TeachCommand_Execute));
            }
        }

        /// <summary>
        /// 预览授课资源
        /// </summary>
        public ICommand PreviewTeachCommand
        {
            get
            {
                return _previewTeachCommand ?? (_previewTeachCommand = new RelayCommand(PreviewTeach_Execute));
            }
        }

        /// <summary>
        /// 查看授课记录
        /// </summary>
        public ICommand TeachRecordCommand
        {
            get
            {
                // The command is enabled only while a teaching record has been loaded.
                return _teachRecordCommand ?? (_teachRecordCommand = new RelayCommand(TeachRecord_Execute, TeachRecord_CanExecute));
            }
        }
        #endregion

        /// <summary>
        /// Guards StartClassAction so that it runs once per TeachCommand_Execute even if the
        /// station callback fires more than once.
        /// </summary>
        private bool init;
        /// <summary>
        /// Starts a class: resets the guard, then hands control to StartClassAction through the
        /// station connection callback. Nothing happens when no class is bound.
        /// </summary>
        private void TeachCommand_Execute()
        {
            if (ClassInfo == null)
            {
                return;
            }

            init = false;

            var answerStationService = BusinessFactory.GetInstance().GetAnswerDeviceService();
            
            answerStationService.TryConnectStation(StartClassAction);
        }

        /// <summary>
        /// Receives whether an answer station connected and decides answer mode. With a station and
        /// answer mode set as default, answer mode is used. Otherwise the user is asked: OK saves
        /// answer mode as the new default and turns it on, Cancel disconnects and goes on without
        /// it, and any other result disconnects and stops. Without a station, a default answer mode
        /// stops the start with a prompt; otherwise the class starts without answer mode.
        /// </summary>
        private void StartClassAction(bool bIsHaveStation)
        {
            // A second callback for the same start request is ignored.
            if (init)
            {
                return;
            }
            init = true;
            var answerStationService = BusinessFactory.GetInstance().GetAnswerDeviceService();
          

            var answerMode = PrepareCenterBootstrapper.PrepareContext.SystemConfig.TeachConfig.IsAnswerMode;
            bool isAnswerModel;
            if (bIsHaveStation)
            {
                //是否默认使用答题器模式
                if (answerMode)
                {
                    isAnswerModel = true;
                }
                else
                {
                    //是否使用答题器模式

                    MsgResult result = BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_SelectAnswerModelTip"),MsgButton.OkCancel,LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                    if (result == MsgResult.OK)
                    {
                        var configService = BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService();
                        // Saves the choice so later starts skip the prompt and go straight to
                        // answer mode.
                        PrepareCenterBootstrapper.PrepareContext.SystemConfig.TeachConfig.SetDefault(true);
                        configService.InsertFunctionConfig(PrepareCenterBootstrapper.PrepareContext.SystemConfig);
                        ContextService.AddInDataCtx.IsAnweModel = true;
                        isAnswerModel = true;
                    }
                    else if (result == MsgResult.Cancel)
                    {
                        answerStationService.Disconnect();
                        isAnswerModel = false;
                    }
                    else
                    {
                        answerStationService.Disconnect();
                        return;
                    }
                }
            }
            else
            {
                if (answerMode)
                {
                    BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_StationCannotConnectTip"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                    return;
                }
                isAnswerModel = false;
            }

            // A class cannot start without a selected courseware catalog. The null check reads
            // AddInDataCtx, while the catalog id is read from PrepareContext.
            if (ContextService.AddInDataCtx.CurrentCourseware == null || 
                string.IsNullOrEmpty(PrepareCenterBootstrapper.PrepareContext.CurrentCourseware.catalogId))
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.PrepareCenter_ChoiceCatalogForPackage);
                return;
            }
            // Cleared before each start so that StartClass passes no PPT left over from an earlier
            // session.
            PrepareCenterBootstrapper.PrepareContext.DefaultPpt = null;

            StartTeachingEventArgs arg = new StartTeachingEventArgs();
          
            // With no usable lesson package, a default one is created; if that fails the start
            // stops. In this branch arg gets its package later, inside StartClass.
            if (ContextService.AddInDataCtx.CurrentLessonPackage == null || 
                string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId))
            {
                if (!CreateDefaultLessonPackage())
                {
                    return;
                }
            }
            else
            {
                arg.TeachingLessonPackage = ContextService.AddInDataCtx.CurrentLessonPackage;
                #region 检查是否显示未发布的课例包

                // Shows the unpublished-package notice as a modal popup when the current package
                // is in the unpublished list. It only informs; the start goes on afterwards.
                if (PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.Count > 0 && !string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId))
                {
                    var item = PrepareCenterBootstrapper.PrepareContext.UnPublishedPackages.FirstOrDefault(
                        o =>
                            Equals(o.lessonPackageId,
                                (ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId)));
                    if (item != null)
                    {
                        var unpublishedInfo = new UnpublishedInfo(item);

                        AiPopupWin.Show(Application.Current.MainWindow, unpublishedInfo,
                            LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ModelStatus.Model);
                    }
                }
                #endregion


                var choseOtherTaskControl = new ChoseOtherTaskControl();
                // Asks the chooser whether it needs to be shown for this class; false marks this
                // as a real class rather than a preview.
                var isShow = choseOtherTaskControl.CheckToChose(new RalmeNix.JsonModel.LessonPackage.GetLessonPackageList.ClassInfo()
                {
                    classId = ClassInfo.classId,
                    className = ClassInfo.className
                }, false);
                if (isShow)
                {
                    AiPopupWin.Show(Application.Current.MainWindow, choseOtherTaskControl, LanguageFactory.GetStringByKey("PrepareCenter_ChoiceCourseware"), ModelStatus.Model);
                }

                var choseVm = choseOtherTaskControl.DataContext as ChoseOtherTaskViewModel;

                // Stops the start when the chooser was shown and its view model reports that it
                // was not closed manually. Both operands are plain bools, so the non-short-circuit
                // & gives the same result as &&.
                if ((choseVm != null && !choseVm.ManualClosed) & isShow)
                {
                    return;
                }

            }

            arg.IsAnswerModel = isAnswerModel;
            #region 上课
            StartClass(arg);
            #endregion
        }

       

        /// <summary>
        /// Previews teaching resources for the class. It runs the same catalog and lesson package
        /// checks as a real start but needs no answer station and writes no VNC settings. The teach
        /// model is set to PreviewTask, and PreviewClassId carries the class.
        /// </summary>
        private void PreviewTeach_Execute()
        {
            if (ContextService.AddInDataCtx.CurrentCourseware == null ||
                string.IsNullOrEmpty(PrepareCenterBootstrapper.PrepareContext.CurrentCourseware.catalogId))
            {
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(Language.LanguageFactory.LanguageKeys.PrepareCenter_ChoiceCatalogForPackage);
                return;
            }
            PrepareCenterBootstrapper.PrepareContext.DefaultPpt = null;

            StartTeachingEventArgs arg;
            if (ContextService.AddInDataCtx.CurrentLessonPackage == null || string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId))
            {
                if (!CreateDefaultLessonPackage())
                {
                    return;
                }
            }
            else
            {
                var choseOtherTaskControl = new ChoseOtherTaskControl();
                // true marks this chooser check as a preview. ClassInfo is read here without a
                // null check, so a class must be bound.
                var isShow = choseOtherTaskControl.CheckToChose(new RalmeNix.JsonModel.LessonPackage.GetLessonPackageList.ClassInfo()
                {
                    classId = ClassInfo.classId,
                    className = ClassInfo.className
                }, true);
                if (isShow)
                {
                    AiPopupWin.Show(Application.Current.MainWindow, choseOtherTaskControl, LanguageFactory.GetStringByKey("PrepareCenter_ChoiceCourseware"), ModelStatus.Model);
                }

                var choseVm = choseOtherTaskControl.DataContext as ChoseOtherTaskViewModel;

                if ((choseVm != null && !choseVm.ManualClosed) & isShow)
                {
                    return;
                }

            }
            PrepareCenterBootstrapper.PrepareContext.TeachModel = TeachModel.PreviewTask;
            // arg is built only after any default package has been created, so
            // TeachingLessonPackage reads the package as it is at this point.
            arg = new StartTeachingEventArgs
            {
                Context = PrepareCenterBootstrapper.PrepareContext,
                TeachingScreen = PrepareCenterBootstrapper.PrepareContext.CurrentScreen,
                TeachingLessonPackage = ContextService.AddInDataCtx.CurrentLessonPackage,
                DeviceID = PrepareCenterBootstrapper.PrepareContext.DeviceID,

                DefaultPpt = PrepareCenterBootstrapper.PrepareContext.DefaultPpt,
                PreviewClassId = ClassInfo.classId
            };

            PrepareCenterFactory.GetPrepareCenterService().StartTeaching(arg);
        }

        private bool TeachRecord_CanExecute()
        {
            return TeachRecord != null;
        }


        /// <summary>
        /// Opens the latest teaching record in a detail dialog. The detail view model is filled
        /// with the record, and the view's prepare log set child, when it is a UserControl, gets
        /// its data from the lesson service. The dialog title is the localized details prefix
        /// followed by the package name. The command's CanExecute keeps this from running while
        /// TeachRecord is null.
        /// </summary>
        private void TeachRecord_Execute()
        {
            var teachHistoryDetailView = new TeachHistoryDetailView();
            var lastTeachingRecord = teachHistoryDetailView.DataContext as TeachHistoryDetailViewModel;
            if (lastTeachingRecord != null)
            {
                lastTeachingRecord.InitData(TeachRecord);
            }

            //为响应列表动态初试化
            var logSet = teachHistoryDetailView.preparelogSet.Child as UserControl;
            if (logSet != null)
            {
                var lessonService = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Lesson.ILessonServiceFactory>().GetLessonService();
                lessonService.InitPreparelogSetData(logSet, TeachRecord);
            }

            PlayerFactory.GetResourceLoader(teachHistoryDetailView, ResourceEnvironment.ExternalNormal, LanguageFactory.GetStringByKey("PrepareCenter_TeachingDetails") + TeachRecord.lessonPackageName)
                .ShowAsDialog(Application.Current.MainWindow, ResourceJoint.One, ResourceLevel.None);
        }

        /// <summary>
        /// 查询最后一次授课记录
        /// </summary>
        public void SearchForTeachRecord()
        {
            // Asks for page 1 with one item per page, so at most the most recent record comes
            // back.
            var req = new GetTeachRecordListReq()
            {
                classId = ClassInfo.classId,
                pagination = new Pagination()
                {
                    numPerPage = "1",
                   pageNo = "1"
                }
            };
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachRecordListReq, GetTeachRecordListResp>().GetJsonData(req, (b, resp, arg3) =>
            {
                // A failed request leaves the current TeachRecord unchanged.
                if (!b)
                {
                    return;
                }
                if (resp.teachingRecordList.IsNotEmpty())
                {
                    // The callback may run off the UI thread; the property is set through the
                    // dispatcher because it raises PropertyChanged for bindings.
                    DispatcherUtils.Invoke(() =>
                    {
                        TeachRecord = resp.teachingRecordList[0];
                    });
                }
            }, true);
        }

        /// <summary>
        /// Finishes a real class start. The current screen string is split into width and height
        /// for the VNC settings, written to the ini file, and stored on the context. The teach
        /// model is set to Normal, arg is filled from PrepareContext, teaching starts, and the
        /// owner window is closed.
        /// </summary>
        private void StartClass(StartTeachingEventArgs arg)
        {

            #region 班联课专用
            BusinessLaunchCommonFactory.GetInstance().GetServerConfigService().StartClass();
            #endregion

            var displaySet = PrepareCenterBootstrapper.PrepareContext.CurrentScreen;

            //distance replace
            var screenSegment = displaySet.IndexOf('(');//找到分辨率和距离之间的分隔符，'('符号
            // The screen string may carry a distance after '('. For example, "1920x1080(300)" is
            // cut to "1920x1080".
            if (screenSegment >= 0)
            {
                displaySet = PrepareCenterBootstrapper.PrepareContext.CurrentScreen.Substring(0, screenSegment);//之前为分辨率，之后为幕布距离！
            }
            // The remaining text must hold an 'x' with an integer on each side. "1920x1080" gives
            // width 1920 and height 1080; a missing 'x' or non-numeric text throws during the
            // conversion below.
            string[] re = displaySet.Split('x');
            var vncInfo = new ObjVNC()
            {
                classId = ClassInfo.classId,
                className = ClassInfo.className,
                width = Convert.ToInt32(re[0].Trim()),
                height = Convert.ToInt32(re[1].Trim()),
                iP = NetWorkUtils.CurrentIPAddressClearText,
                port = SystemConstValue.Remote_Port,

                schoolSection = ClassInfo.schoolSection,
                gradeId = ClassInfo.gradeId,
                isInClass = ClassInfo.isInClass,
                teacherName = ClassInfo.teacherName
            };

            // The multicast address is copied only when the class carries VNC info; otherwise it
            // is left unset.
            if (ClassInfo.vncInfo != null)
            {
                vncInfo.multicastIp = ClassInfo.vncInfo.multicastIp;
            }

            BusinessFactory.GetInstance().GetDisplaySettingService().WriteVncToIni(vncInfo);
            PrepareCenterBootstrapper.PrepareContext.VncInfo = vncInfo;
            PrepareCenterBootstrapper.PrepareContext.TeachModel = TeachModel.Normal;
            arg.Context = PrepareCenterBootstrapper.PrepareContext;
            arg.TeachingScreen = PrepareCenterBootstrapper.PrepareContext.CurrentScreen;
            arg.TeachingPrepareLogInfo = PrepareCenterBootstrapper.PrepareContext.CurrentCourseware;
            // Overwrites any package set earlier on arg with the context's current package, which
            // can be one just created by CreateDefaultLessonPackage.
            arg.TeachingLessonPackage = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage;
            arg.DeviceID = PrepareCenterBootstrapper.PrepareContext.DeviceID;
            arg.DefaultPpt = PrepareCenterBootstrapper.PrepareContext.DefaultPpt;

            PrepareCenterFactory.GetPrepareCenterService().StartTeaching(arg);
            CloseWin();

        }

        /// <summary>
        /// 创建新课例
        /// </summary>
        /// <returns></returns>
        private bool CreateDefaultLessonPackage()
        {
            // Creates a default lesson package for the current courseware and makes it the current
            // package. It returns false after logging and showing the server message when either
            // the create call or the follow-up lookup fails.
            var config = PrepareCenterBootstrapper.PrepareContext.CurrentCourseware;
            string bookName = config.catalogName;
            // The catalog name is capped at 28 characters before it is wrapped. A 35-character
            // name keeps its first 28, giving 《first 28 chars》课例.
            if (bookName.Length > 28)
            {
                bookName = bookName.Substring(0, 28);
            }
            string lessonPackageName = "《" + bookName + "》课例";

            var req = new AddLessonPackageReq()
            {
                bookId = PrepareCenterBootstrapper.PrepareContext.CurrentCourseware.bookId,
                catalogId = PrepareCenterBootstrapper.PrepareContext.CurrentCourseware.catalogId,

                gradeId = PrepareCenterBootstrapper.PrepareContext.CurrentCourseware.gradeId,
                lessonPackageName = lessonPackageName,
                preparelogType = PrepareCenterBootstrapper.PrepareContext.CurrentCourseware.preparelogType,
                schoolSection = PrepareCenterBootstrapper.PrepareContext.CurrentCourseware.schoolSection,
                shareRange = "2",
                subjectId = PrepareCenterBootstrapper.PrepareContext.CurrentCourseware.subjectId,
                termId = PrepareCenterBootstrapper.PrepareContext.CurrentCourseware.termId
            };

            AddLessonPackageResp resp;
            string msg;
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddLessonPackageReq, AddLessonPackageResp>().GetJsonData(req, out resp, out msg,true))
            {
                Log.Write(Log.LogType.Error, resp.serverResult.resultMessage, "新建缺省课例包失败~", "");
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_NewDefaultLessonPackageFail") + resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return false;

            }

            GetLessonPackageListResp respPkg;
            // The new package is looked up again by the id the server returned. An empty or
            // missing list is treated as failure.
            if (!RefreshCurrentLessonPackage(resp.lessonPackageId, out respPkg) || respPkg == null || respPkg.lessonPackageList == null || respPkg.lessonPackageList.Count < 1)
            {
                Log.Write(Log.LogType.Error, resp.serverResult.resultMessage, "新建缺省课例包失败~", "");
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("PrepareCenter_NewDefaultLessonPackageFail") + resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return false;
            }

            // The book, catalog and user-defined flag of the package being replaced are kept and
            // copied onto the fetched package. PrepareContext.CurrentLessonPackage must therefore
            // be non-null on entry.
            var bookId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.bookId;
            var catalogId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.catalogId;
            var isUserDefinedBook = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.isUserDefinedBook;
            PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage = respPkg.lessonPackageList[0];
            PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.bookId = bookId;
            PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.catalogId = catalogId;
            PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.isUserDefinedBook = isUserDefinedBook;
            return true;
        }


        /// <summary>
        /// 刷新当前课包
        /// </summary>
        /// <param name="lessonPackageId"></param>
        /// <param name="resp"></param>
        /// <returns></returns>
        private bool RefreshCurrentLessonPackage(string lessonPackageId, out GetLessonPackageListResp resp)
        {
            // Looks up a package by id, scoped to the book and catalog of the context's current
            // package. The message output is discarded, so callers only get the success flag and
            // the response.
            var req = new GetLessonPackageListReq()
            {
                catalogId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.catalogId,
                bookId = PrepareCenterBootstrapper.PrepareContext.CurrentLessonPackage.bookId,
                lessonPackageId = lessonPackageId,
                shareing = "1",
                title = ""
            };
            string msg;
            return BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetLessonPackageListReq, GetLessonPackageListResp>().GetJsonData(req, out resp, out msg,true);

        }

        /// <summary>
        /// Closes the window that owns this view model unless it is the main window. The window
        /// service is cleared only after a close, so later calls do nothing.
        /// </summary>
        private void CloseWin()
        {
            if (OwnWindowService == null)
            {
                return;
            }
            var window = OwnWindowService.GetOwnWindow();
            if (window != null && !(window is MainWindow))
            {
                window.Close();
                OwnWindowService = null;
            }
        }


       
    }
}
