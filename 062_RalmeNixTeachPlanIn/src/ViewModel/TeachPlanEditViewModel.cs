/*
 * Backs the teaching-plan editing screen. It holds the plan being edited, an optional referenced
 * plan and the lesson package they belong to, and it exposes commands that switch between the
 * citing and custom-toolbar states. Plans arrive through SetTeachPlanInfo, which AutoSet,
 * RefreshTeachInfo or outside callers invoke; it copies package metadata onto plans that are not
 * package plans and can restart a one-second usage timer. One chooser popup serves both replacing
 * the current plan and picking a reference plan, and a mode flag set before it opens tells the
 * selection callback which case applies. SaveTeachPlan sends an add or a modify request depending
 * on whether the plan has an id, then broadcasts a trimmed copy through the messenger.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.TeachPlan;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.TeachPlan.addTeachingPlan;
using RalmeNix.JsonModel.TeachPlan.getTeachingPlanByPrepareLogId;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachPlanIn.Handler;
using RalmeNix.TeachPlanIn.Language;
using RalmeNix.TeachPlanIn.Models;
using RalmeNix.TeachPlanIn.Service;
using RalmeNix.TeachPlanIn.View;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using GongSolutions.Wpf.DragDrop;
using RalmeNix.Core;
using AddinService.Message;
using Log = MelroRex.LaunchUtils.Log;
using GlobalLanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using DragDrop = GongSolutions.Wpf.DragDrop;
using RalmeNix.BusinessCommon.MsgBoxService;



namespace RalmeNix.TeachPlanIn.ViewModel
{
    public class TeachPlanEditViewModel : ViewModelBase
    {
        /// <summary>
        /// One chooser view is built in the constructor and reused for every popup, so its
        /// selection callback is wired only once; Dispose clears this reference.
        /// </summary>
        private IChooseTeachPlan _chooseTeachPlanView;

        /// <summary>
        /// Records which mode ShowChooseTeachPlan opened the chooser in, so
        /// TeachPlanSelectedCallBack can decide whether the picked plan replaces the current plan
        /// or becomes the reference.
        /// </summary>
        private bool _isSelectedCurrentTeachPlan;

        /// <summary>
        /// Set only by AutoSet and never cleared in this class, so once a template has been applied
        /// every later new-plan save sends modifyByTemplate "1".
        /// </summary>
        private bool _isAutoSet;

        private Timer _timer;

        /// <summary>
        /// Seconds counted by the timer's Elapsed handler, which runs on a timer thread;
        /// SaveTeachPlan copies the count into the plan's usetime.
        /// </summary>
        private int _userTime;

        private bool _isCiting;

        private bool _isShowCustomToolbar;

        private TeachingPlanInfo _currenTeachingPlanInfo;

        private TeachingPlanInfo _refrenceTeachingPlanInfo;

        private bool _isMyOwner;

        private IDragSource _teachPlanDragSource;


        public LessonPackageInfo LessonPackageInfo { get; set; }

        public bool IsCiting
        {
            get { return _isCiting; }
            set
            {
                if (_isCiting == value) return;

                _isCiting = value;

                RaisePropertyChanged("IsCiting");
            }
        }

        public bool IsShowCustomToolbar
        {
            get { return _isShowCustomToolbar; }
            set
            {
                if (_isShowCustomToolbar == value) return;

                _isShowCustomToolbar = value;

                RaisePropertyChanged("IsShowCustomToolbar");
            }
        }

        public ObservableCollection<TeachPlanItemBase> TeachPlanTypeCollection { get; private set; }

        public TeachingPlanInfo CurrentTeachingPlanInfo
        {
            get { return _currenTeachingPlanInfo; }
            set
            {
                _currenTeachingPlanInfo = value;
                RaisePropertyChanged("CurrentTeachingPlanInfo");
            }
        }

        public TeachingPlanInfo RefrenceTeachingPlanInfo
        {
            get { return _refrenceTeachingPlanInfo; }
            set
            {
                _refrenceTeachingPlanInfo = value;
                RaisePropertyChanged("RefrenceTeachingPlanInfo");
            }
        }

        public bool IsMyOwner
        {
            get { return _isMyOwner; }
            set
            {
                _isMyOwner = value;
                RaisePropertyChanged("IsMyOwner");
            }
        }

        public IDragSource TeachPlanDragSource
        {
            // The drag handler is created lazily on first read, and a value assigned through the
            // setter replaces it.
            get { return _teachPlanDragSource ?? (_teachPlanDragSource = new TeachPlanDragHandler()); }
            set { _teachPlanDragSource = value; }
        }

        public ICommand ShowCustomToolBarCommand { get; set; }

        public ICommand HideCustomToolBarCommand { get; set; }

        public ICommand ReferenceTeachPlanCommand { get; set; }

        public ICommand HideReferenceTeachPlanCommand { get; set; }



        /// <summary>
        /// The package passed in supplies the metadata for SetTeachPlanInfo, the prepare-log id for
        /// the fetch requests and the fallback creator for CheckOwner.
        /// </summary>
        public TeachPlanEditViewModel(LessonPackageInfo lessonPackageInfo)
        {
            LessonPackageInfo = lessonPackageInfo;

            ShowCustomToolBarCommand = new RelayCommand(ShowCustomToolBarExecute);
            HideCustomToolBarCommand = new RelayCommand(HideCustomToolBarExecute);

            HideReferenceTeachPlanCommand = new RelayCommand(HideReferenceTeachPlanExecute);
            ReferenceTeachPlanCommand = new RelayCommand(ReferenceTeachPlanExecute);

            // The callback is attached once here, so every later popup of this view reports its
            // selection back to TeachPlanSelectedCallBack.
            _chooseTeachPlanView = new ChooseTeachPlanView { OnTeachPlanSelected = TeachPlanSelectedCallBack };

            // Four custom tool items that can be edited, one for each item type; only the layer
            // item also sets ItemContent.
            TeachPlanTypeCollection = new ObservableCollection<TeachPlanItemBase>
            {
                new TeachPlanLayer
                {
                    ItemName = LanguageFactory.LanguageKeys.TeachPlanIn_CustomLayer,
                    ItemContent = LanguageFactory.LanguageKeys.TeachPlanIn_CustomLayer,
                    IsCustomTool = true,
                    IsEditable = true
                },
                 new TeachPlanProperty
                {
                    ItemName = LanguageFactory.LanguageKeys.TeachPlanIn_CustomAttribute,
                    IsCustomTool = true,
                    IsEditable = true
                },
                 new TeachPlanRichTextProperty
                {
                    ItemName = LanguageFactory.LanguageKeys.TeachPlanIn_RichText,
                    IsCustomTool = true,
                    IsEditable = true
                },
                new TeachPlanRichText
                {
                    ItemName =LanguageFactory.LanguageKeys.TeachPlanIn_RichTextField,
                    IsCustomTool = true,
                    IsEditable = true

                }
            };
        }


        /// <summary>
        /// 设置教案信息
        /// </summary>
        /// <param name="teachingPlanResp"></param>
        /// <param name="isResetTimer"></param>
        public void SetTeachPlanInfo(GetTeachingPlanByPrepareLogIdResp teachingPlanResp, bool isResetTimer = true)
        {
            // A missing plan only logs a warning, leaving the current plan and the timer
            // unchanged.
            if (teachingPlanResp.teachingPlan == null)
            {
                Log.Write(Log.LogType.Warn, "教案信息为空");
                return;
            }

            var tmpTeachingPlanInfo = teachingPlanResp.teachingPlan;
            // Package plans are used exactly as received; every other plan type has package
            // metadata copied onto it before it becomes current.
            if (tmpTeachingPlanInfo.teachingtype != TeachPlanTypeEnum.LessonPackageTeachPlan.EnumToString())//备课教案，不取课程包数据
            {
                var lessonPackageInfo = LessonPackageInfo;
                // This is the same object as tmpTeachingPlanInfo, so fields assigned on one are
                // seen through the other.
                var teachingPlan = teachingPlanResp.teachingPlan;


                #region 授课类型取备课本身数据，备课类型取教案的数据
                // shareRange always comes from the package. School section and subject come from
                // the package only when the plan is not of the prepare type; otherwise they keep
                // the plan's own values unless these are empty.
                tmpTeachingPlanInfo.shareRange = lessonPackageInfo.shareRange;
                if (tmpTeachingPlanInfo.teachingtype != TeachPlanTypeEnum.TeachPrepareType.EnumToString())
                {
                    tmpTeachingPlanInfo.schoolSection = lessonPackageInfo.schoolSection;

                   

                    // The link entry whose linkType is "23" carries the subject name, so it is
                    // kept in step with subjectName. When no such entry exists, only the plain
                    // fields change.
                    var teachingPlanLink_subject = tmpTeachingPlanInfo.teachingPlanLinkList.FirstOrDefault(l => l.linkType == "23");
                    if (teachingPlanLink_subject != null)
                    {
                        teachingPlanLink_subject.linkValue = lessonPackageInfo.subjectName;
                    }
                    tmpTeachingPlanInfo.subjectId = lessonPackageInfo.subjectId;
                    tmpTeachingPlanInfo.subjectName = lessonPackageInfo.subjectName;


                }
                //新建教案，学段没有时，使用被备课包学段
                if (string.IsNullOrEmpty(tmpTeachingPlanInfo.schoolSection))
                {
                    tmpTeachingPlanInfo.schoolSection = lessonPackageInfo.schoolSection;
                }
                //新建教案，学科没有时，使用被备课包学科
                if (string.IsNullOrEmpty(tmpTeachingPlanInfo.subjectId))
                {
                    var teachingPlanLink_subject = tmpTeachingPlanInfo.teachingPlanLinkList.FirstOrDefault(l => l.linkType == "23");
                    if (teachingPlanLink_subject != null)
                    {
                        teachingPlanLink_subject.linkValue = lessonPackageInfo.subjectName;
                    }
                    tmpTeachingPlanInfo.subjectId = lessonPackageInfo.subjectId;
                    tmpTeachingPlanInfo.subjectName = lessonPackageInfo.subjectName;
                }


                // Grade, term, book and catalog are always overwritten from the package. Each also
                // updates its own link entry: "24" takes the grade name, "25" the term name, "21"
                // the book name and "22" the catalog name.
                tmpTeachingPlanInfo.gradeId = lessonPackageInfo.gradeId;
                tmpTeachingPlanInfo.gradeName = lessonPackageInfo.gradeName;
                var teachingPlanLink1 = tmpTeachingPlanInfo.teachingPlanLinkList.FirstOrDefault(l => l.linkType == "24");
                if (teachingPlanLink1 != null) teachingPlanLink1.linkValue = lessonPackageInfo.gradeName;
                tmpTeachingPlanInfo.termId = lessonPackageInfo.termId;
                tmpTeachingPlanInfo.termName = lessonPackageInfo.termName;
                var teachingPlanLink2 = tmpTeachingPlanInfo.teachingPlanLinkList.FirstOrDefault(l => l.linkType == "25");
                if (teachingPlanLink2 != null) teachingPlanLink2.linkValue = lessonPackageInfo.termName;
                tmpTeachingPlanInfo.bookId = lessonPackageInfo.bookId;
                tmpTeachingPlanInfo.bookName = lessonPackageInfo.bookName;
                var teachingPlanLink3 = tmpTeachingPlanInfo.teachingPlanLinkList.FirstOrDefault(l => l.linkType == "21");
                // teachingPlan is the same object whose bookName was set on the line above, so
                // this link also receives the package's book name.
                if (teachingPlanLink3 != null) teachingPlanLink3.linkValue = teachingPlan.bookName;
                tmpTeachingPlanInfo.catalogId = lessonPackageInfo.catalogId;
                tmpTeachingPlanInfo.catalogName = lessonPackageInfo.catalogName;
                var teachingPlanLink4 = tmpTeachingPlanInfo.teachingPlanLinkList.FirstOrDefault(l => l.linkType == "22");
                if (teachingPlanLink4 != null) teachingPlanLink4.linkValue = teachingPlan.catalogName;

                #endregion

                // An existing course hour id or courseware id is kept. When it is empty, it is
                // filled from the package's prepare log and the package id.
                if (!string.IsNullOrEmpty(teachingPlanResp.teachingPlan.courseHourId))
                {
                    tmpTeachingPlanInfo.courseHourId = teachingPlanResp.teachingPlan.courseHourId;
                }
                else
                {
                    tmpTeachingPlanInfo.courseHourId = lessonPackageInfo.prepareLog.courseHourId;
                }

                if (!string.IsNullOrEmpty(teachingPlanResp.teachingPlan.coursewareId))
                {
                    tmpTeachingPlanInfo.coursewareId = teachingPlanResp.teachingPlan.coursewareId;
                }
                else
                {
                    tmpTeachingPlanInfo.coursewareId = lessonPackageInfo.lessonPackageId;
                }


                //不是备课类型的标题处理
                var tmpDefaultPlanTitle = GlobalLanguageFactory.LanguageKeys.GlobalLanguage_TeachingPlan;//默认名称

                // The title is always rebuilt as the localized default name, a dash and a catalog
                // name. For a plan with catalogName "Unit 3" it becomes "<default>-Unit 3"; when
                // that name is empty, the package's catalog name is used.
                if ((teachingPlanResp.teachingPlan == null) ||
                    (string.IsNullOrEmpty(teachingPlanResp.teachingPlan.catalogName)))
                {
                    tmpTeachingPlanInfo.title = tmpDefaultPlanTitle + "-" + lessonPackageInfo.catalogName;
                }
                else
                {
                    tmpTeachingPlanInfo.title = tmpDefaultPlanTitle + "-" + teachingPlanResp.teachingPlan.catalogName;
                }
            }

            CurrentTeachingPlanInfo = tmpTeachingPlanInfo;


            // AutoSet and outside callers reset the usage count here. RefreshTeachInfo passes
            // false so that the time counted so far keeps growing.
            if (isResetTimer)
                StartTimer();
        }



        #region ICommand

        private void ShowCustomToolBarExecute()
        {
            // Opening the custom toolbar also leaves citing mode, and both hide commands clear
            // both flags.
            SetState(false, true);
        }

        private void HideCustomToolBarExecute()
        {
            SetState(false, false);
        }

        private void HideReferenceTeachPlanExecute()
        {
            SetState(false, false);
        }

        /// <summary>
        /// 点击引用，如果为空则弹出框选择教案，如果不为空则引用之
        /// </summary>
        private void ReferenceTeachPlanExecute()
        {
            // When a reference plan is already loaded it is shown again without asking the server.
            // Otherwise the chooser opens in reference mode, and the callback later stores the
            // pick and enters citing mode.
            if (_refrenceTeachingPlanInfo != null)
            {
                SetState(true, false);
                return;
            }
            ShowChooseTeachPlan(false);

        }

        #endregion

        private void SetState(bool isCiting, bool isShowCustomToolbar)
        {
            IsCiting = isCiting;
            IsShowCustomToolbar = isShowCustomToolbar;
        }

        #region CallBack

        /// <summary>
        /// 弹出选择教案框
        /// </summary>
        /// <param name="isSelectCurrentTeachPlan">选择当前教案</param>
        public void ShowChooseTeachPlan(bool isSelectCurrentTeachPlan)
        {
            // Current-plan mode collapses the chooser and its buttons and preselects the plan
            // being edited. Reference mode shows it expanded and preselects the existing
            // reference, or an empty id when there is none.
            if (isSelectCurrentTeachPlan)
            {
                _isSelectedCurrentTeachPlan = true;
                _chooseTeachPlanView.IsCollapsed = true;
                _chooseTeachPlanView.IsbtnCollapsed = true;
                _chooseTeachPlanView.TeachingPlanId = CurrentTeachingPlanInfo != null ? CurrentTeachingPlanInfo.teachingPlanId : String.Empty;
            }
            else
            {
                _isSelectedCurrentTeachPlan = false;
                _chooseTeachPlanView.IsCollapsed = false;
                _chooseTeachPlanView.TeachingPlanId = RefrenceTeachingPlanInfo != null ? RefrenceTeachingPlanInfo.teachingPlanId : String.Empty;
            }


            var tmputter = GlobalLanguageFactory.GetStringByKey("GlobalLanguage_SelectTeachplan");
            // Opens the shared chooser as a 1024 by 768 popup with no margin, owned by the
            // application's owning window and titled with the localized select-plan text.
            AiPopupWin.Show(OwnWindowService.GetOwnWindow(), _chooseTeachPlanView, new Size(1024, 768), new Thickness(0), tmputter,
                ModelStatus.None, true, true, false);

        }

        private void TeachPlanSelectedCallBack(object obj)
        {
            var tmpTeachPlan = obj as TeachingPlanInfo;

            // Anything other than a TeachingPlanInfo is ignored, and so is a re-pick of the plan
            // already held in either mode.
            if (tmpTeachPlan == null) return;

            if (_isSelectedCurrentTeachPlan)
            {

                if (CurrentTeachingPlanInfo != null && tmpTeachPlan.teachingPlanId == CurrentTeachingPlanInfo.teachingPlanId)
                {
                    return;
                }

                CurrentTeachingPlanInfo = tmpTeachPlan;

                // The picked plan may belong to another package. That is detected when its
                // courseware id differs from the package's prepare-log id, its course hour id from
                // the package id, or its catalog.
                if (LessonPackageInfo.prepareLog.preparelogId != CurrentTeachingPlanInfo.coursewareId ||
                    LessonPackageInfo.lessonPackageId != CurrentTeachingPlanInfo.courseHourId ||
                    LessonPackageInfo.catalogId != CurrentTeachingPlanInfo.catalogId)//课程包已变更时，查询课程包数据
                {
                    var tmpReq = new GetLessonPackageListReq
                    {
                        bookId = CurrentTeachingPlanInfo.bookId,
                        catalogId = CurrentTeachingPlanInfo.catalogId,
                        appointLessonPackageId = CurrentTeachingPlanInfo.courseHourId
                    };

                    // The callback replaces LessonPackageInfo with the first package returned.
                    // When nothing comes back, it patches the old package's ids from the plan
                    // instead, so the same comparison matches on the next pick.
                    BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetLessonPackageListReq, GetLessonPackageListResp>().
                        GetJsonData(tmpReq, (b, resp, arg3) =>
                        {
                            if (b && resp != null && (resp.lessonPackageList != null && resp.lessonPackageList.Count > 0))
                            {
                                LessonPackageInfo = resp.lessonPackageList[0];
                                return;
                            }

                            //没有获取到课程包数据，取当前教案数据
                            LessonPackageInfo.prepareLog.preparelogId = CurrentTeachingPlanInfo.coursewareId;
                            LessonPackageInfo.lessonPackageId = CurrentTeachingPlanInfo.courseHourId;
                            LessonPackageInfo.catalogId = CurrentTeachingPlanInfo.catalogId;

                        }, true);

                }

                // The usage count restarts for the newly picked plan right after the package
                // request is issued.
                StartTimer();
            }
            else
            {
                if (RefrenceTeachingPlanInfo != null && tmpTeachPlan.teachingPlanId == RefrenceTeachingPlanInfo.teachingPlanId)
                {
                    return;
                }

                RefrenceTeachingPlanInfo = tmpTeachPlan;
                // Picking a reference switches straight to citing mode and hides the custom
                // toolbar.
                SetState(true, false);

            }

        }


        #endregion

        /// <summary>
        /// 计时器相关
        /// </summary>
        private void StartTimer()
        {
            // A running timer is stopped and disposed first, so only one timer ever increments
            // _userTime.
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Close();
                _timer.Dispose();
            }

            _userTime = 0;
            // A 1000 ms interval makes _userTime a count of seconds, so a plan saved after about
            // 90 seconds of editing reports usetime 90.
            _timer = new Timer { Interval = 1000 };
            _timer.Elapsed += (sender, args) => { _userTime++; };
            _timer.Enabled = true;
            _timer.Start();


        }


        #region 保存

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="teachPlanInfo"></param>
        /// <param name="isAutoSet"></param>
        public bool SaveTeachPlan(TeachingPlanInfo teachPlanInfo, bool isAutoSet = false)
        {
            // The caller's object is changed in place: its type, its usage time and, after a
            // successful add, its new server id. A later save of the same object therefore takes
            // the modify path.
            var tmpTeachPlan = teachPlanInfo;
            tmpTeachPlan.teachingtype = "1";//保存的都是备课教案
            tmpTeachPlan.usetime = _userTime;

            if (tmpTeachPlan.teachingtype == TeachPlanTypeEnum.LessonPackageTeachPlan.EnumToString())
            {
                //套备课包老师，课程包ID为备课ID
                tmpTeachPlan.subjectId = LessonPackageInfo.subjectId;
                tmpTeachPlan.coursewareId = LessonPackageInfo.prepareLog.preparelogId;
                tmpTeachPlan.courseHourId = LessonPackageInfo.lessonPackageId;
                tmpTeachPlan.catalogId = LessonPackageInfo.catalogId;
            }

            // An empty teachingPlanId means the plan is not yet on the server, so it is added; a
            // plan with an id is modified instead.
            var tmpFactory = BusinessLaunchCommonFactory.GetInstance();
            //主动创建教案的情况
            if (string.IsNullOrEmpty(tmpTeachPlan.teachingPlanId))
            {
                AddTeachingPlanReq tmpReq = new AddTeachingPlanReq
                {
                    modifyByTemplate = _isAutoSet ? "1" : "0",
                    teachingPlan = tmpTeachPlan
                };
                AddTeachingPlanResp tmpResp;
                // The request is sent synchronously and returns true only on success. On failure
                // the server's result message is shown as an error and false is returned.
                if (tmpFactory.GetJsonDataService<AddTeachingPlanReq, AddTeachingPlanResp>().GetJsonData(tmpReq, out tmpResp))
                {
                    // The id from the server is written back before the broadcast, so listeners
                    // receive the id the plan now has on the server.
                    tmpReq.teachingPlan.teachingPlanId = tmpResp.teachingPlanId;
                    NotifyColleagueTeachPlan(tmpReq.teachingPlan, isAutoSet);
                    return true;
                }

                MsgBoxService.ShowMsg(tmpResp.serverResult.resultMessage, "", ShowModes.FailMsg);
                return false;
            }

            //引导创建教案的情况
            var tmpExistReq = new ModifyTeachingPlanReq { teachingPlan = tmpTeachPlan };
            //修改教案
            ModifyTeachingPlanResp _tmpResp;
            // A modify request sends the whole plan and, on success, broadcasts the same
            // notification as an add.
            if (tmpFactory.GetJsonDataService<ModifyTeachingPlanReq, ModifyTeachingPlanResp>().GetJsonData(tmpExistReq, out _tmpResp))
            {
                NotifyColleagueTeachPlan(tmpTeachPlan, isAutoSet);
                return true;
            }

            MsgBoxService.ShowMsg(_tmpResp.serverResult.resultMessage, "", ShowModes.FailMsg);
            return false;
        }

        /// <summary>
        /// 通知其他教师教案修改
        /// </summary>
        /// <param name="tp"></param>
        private void NotifyColleagueTeachPlan(TeachingPlanInfo tp, bool showMsg)
        {
            var tmpFactory = BusinessLaunchCommonFactory.GetInstance();
            // Only the identifying fields and the title are copied, stamped with the current
            // system time formatted to the minute, for example "2024-03-05 14:07".
            var tmpTp = new TeachingPlanInfo
            {
                title = tp.title,
                bookId = tp.bookId,
                catalogId = tp.catalogId,
                teachingPlanId = tp.teachingPlanId,
                courseHourId = tp.courseHourId,
                coursewareId = tp.coursewareId,
                teachingtype = tp.teachingtype,
                lastModifyTime = tmpFactory.GetSystemTimeService().GetNow().ToString("yyyy-MM-dd HH:mm")
            };
            // The same new-plan message is sent whether the plan was added or modified.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeacherPlanMsg.MSG_NEWPLANSUCCESS, tmpTp);

            // The success popup is shown only when showMsg is false.
            if (!showMsg)
            {
                MsgBoxService.ShowPopupMsg(GlobalLanguageFactory.GetStringByKey("GlobalLanguage_SaveSuccess"), true);//保存成功！
            }
        }

        #endregion


        #region 自动生成

        /// <summary>
        /// 自动生成
        /// </summary>
        public bool AutoSet()
        {
            // The request asks for the template with teaching-plan set "1". This is the same
            // request shape as RefreshTeachInfo, except that one reads the set from configuration
            // and skips the template.
            GetTeachingPlanByPrepareLogIdReq req = new GetTeachingPlanByPrepareLogIdReq
            {
                preparelogId = LessonPackageInfo.prepareLog.preparelogId,
                isQueryTemplate = "1",
                teachingPlanSet = "1"
            };
            // A failed request returns false without a message, and the current plan and timer are
            // left as they were.
            GetTeachingPlanByPrepareLogIdResp tmpResp;
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachingPlanByPrepareLogIdReq, GetTeachingPlanByPrepareLogIdResp>().GetJsonData(req, out tmpResp))
            {

                return false;
            }

            // The template result goes through the same metadata merge and also restarts the usage
            // timer.
            SetTeachPlanInfo(tmpResp);
            _isAutoSet = true;

            return true;
        }

        #endregion


        /// <summary>
        ///刷新教案基本信息
        /// </summary>
        public void RefreshTeachInfo()
        {
            // The plan set is read from the application configuration, so a refresh may ask for a
            // different set than AutoSet's fixed "1".
            String tmpteachingPlanSet = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(ConfigKeyEnum.TeacherPlanWord_IsDefaultRich);

            GetTeachingPlanByPrepareLogIdReq req = new GetTeachingPlanByPrepareLogIdReq
            {
                preparelogId = LessonPackageInfo.prepareLog.preparelogId,
                teachingPlanSet = tmpteachingPlanSet,
                isQueryTemplate = "0"
            };
            GetTeachingPlanByPrepareLogIdResp tmpResp;
            // Nothing happens when the request fails; on success the plan is replaced but the
            // timer keeps counting.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachingPlanByPrepareLogIdReq, GetTeachingPlanByPrepareLogIdResp>().GetJsonData(req, out tmpResp))
            {

                SetTeachPlanInfo(tmpResp, false);

            }
        }



        #region 结束计时

        private void EndTimer()
        {
            // The count is cleared even when no timer exists, and the method returns without
            // further work when no timer was ever started.
            _userTime = 0;
            if (_timer == null) return;
            _timer.Stop();
            _timer.Close();
            _timer.Dispose();


        }

        #endregion


        #region 强制释放资源

        public override void Dispose()
        {
            // Stopping the timer first keeps its Elapsed handler from updating this view model
            // after disposal.
            EndTimer();

            _chooseTeachPlanView = null;
            base.Dispose();
        }

        #endregion

        /// <summary>
        /// Compares account names ignoring case, for example "Teacher01" and "teacher01" match. A
        /// plan not yet saved has no id, so the package's creator decides ownership. This needs
        /// CurrentTeachingPlanInfo to be set first.
        /// </summary>
        public void CheckOwner()
        {
            var tmpUserAccount = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            if (string.IsNullOrEmpty(CurrentTeachingPlanInfo.teachingPlanId))
            {
                IsMyOwner = LessonPackageInfo.createUserId.ToLower() == tmpUserAccount.ToLower();
            }
            else
            {
                IsMyOwner = CurrentTeachingPlanInfo.createUserId.ToLower() == tmpUserAccount.ToLower();
            }
        }
    }


}
