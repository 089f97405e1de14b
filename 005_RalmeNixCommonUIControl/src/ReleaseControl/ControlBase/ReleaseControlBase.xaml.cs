/*
 * Provides a WPF base control that prepares classes for publishing a task and validates the
 * teacher's choices before raising a submit event. DataInit must supply a context and hot type
 * before the control loads. On Loaded the control checks those inputs and derives system switches
 * from the hot type and the current context's module settings. It then takes the preset classes or
 * fetches them from a JSON service, copies the switches and default times onto each class, and
 * hands each class to GetClassInfoBehavior and the list to SetUiBinding. SumbitMethod checks
 * student selection, answer time and release time, then raises SubmitHandler, which closes the
 * control unless cancelled.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.Language;
using RalmeNix.CommonUIControl.ReleaseControl.ServiceClass;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.Topic;
using RalmeNix.JsonModel.Topic.GetTeachClassList;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using UI = RalmeNix.CommonUIControl.ReleaseControl.Interfaces;
using RalmeNix.CommonUIControl.ReleaseControl.Interfaces;

namespace RalmeNix.CommonUIControl.ReleaseControl.ControlBase
{
    /// <summary>
    /// Subclasses override the virtual steps and call SumbitMethod. The base class owns the shared
    /// SysCfg, the class list and the Close and SubmitHandler events.
    /// </summary>
    public class ReleaseControlBase : UserControl, UI.IReleaseControBehaviors
    {
        #region 私有字段和属性

        protected ShowModes ShowMode = ShowModes.AiPlayer;
        /// <summary>
        /// Set only by DataInit. If it is still null at load time, ShowBeforeCheck fails and the
        /// control closes.
        /// </summary>
        protected IContext Context = null;

        /// <summary>
        /// Stays None until DataInit runs, and None makes the control close on load. GetSysCfg also
        /// uses it to pick the configuration module.
        /// </summary>
        protected HotType SourceHotType = HotType.None;

        #endregion


        #region 公共依赖属性 本窗体一切使用的公共数据

        /// <summary>
        /// 标题
        /// </summary>
        /// <returns></returns>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(string), typeof(ReleaseControlBase), new PropertyMetadata(null)
            );
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }


        /// <summary>
        /// The constructor creates one SystemCfg, and GetSysCfg then mutates that same instance in
        /// place. SetClassCfg later copies its switches onto every class, so the object must be
        /// filled before that copy.
        /// </summary>
        public static readonly DependencyProperty SysCfgProperty = DependencyProperty.Register(
            "SysCfg", typeof(SystemCfg), typeof(ReleaseControlBase), new PropertyMetadata(null)
            );

        internal SystemCfg SysCfg
        {
            get { return (SystemCfg)GetValue(SysCfgProperty); }
            set { SetValue(SysCfgProperty, value); }
        }

        /// <summary>
        /// 当前发布班级，UI使用
        /// </summary>
        public static readonly DependencyProperty CurrentClassProperty = DependencyProperty.Register(
            "CurrentClass", typeof(ReleaseClass), typeof(ReleaseControlBase), new PropertyMetadata(null, CurrentClassChanged)
            );

        /// <summary>
        /// Keeps DataContext pointing at the selected class so bindings follow CurrentClass. A null
        /// value, or a value that is not a ReleaseClass, leaves the previous DataContext in place.
        /// </summary>
        private static void CurrentClassChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var radioControlBase = d as ReleaseControlBase;
            if (radioControlBase != null && e.NewValue is ReleaseClass)
            {
                radioControlBase.DataContext = (ReleaseClass)e.NewValue;
            }
        }

        /// <summary>
        /// 当前发布班级，UI使用
        /// </summary>
        public ReleaseClass CurrentClass
        {
            get { return (ReleaseClass)GetValue(CurrentClassProperty); }
            internal set { SetValue(CurrentClassProperty, value); }
        }

        public static readonly DependencyProperty HeadMsgProperty = DependencyProperty.Register(
            "HeadMsg", typeof(string), typeof(ReleaseControlBase), new PropertyMetadata(null)
            );

        public string HeadMsg
        {
            get { return (string)GetValue(HeadMsgProperty); }
            set { SetValue(HeadMsgProperty, value); }
        }


        /// <summary>
        /// 内部行为
        /// </summary>
        public IGetClassInfoBehavior GetClassInfoBehavior { get; set; }


        /// <summary>
        /// 本控件可以发布的班级列表
        /// 如果设置了此值，则将此值认为是能发布的班级信息，否则将用Context获取
        /// </summary>
        private List<ReleaseClass> PublishClasses { get; set; }

        #endregion

        /// <summary>
        /// Creates the list and SysCfg here so that DataInit, which runs before Loaded, can append
        /// to PublishClasses. Assigning CurrentClass fires CurrentClassChanged, so DataContext
        /// starts as an empty ReleaseClass.
        /// </summary>
        public ReleaseControlBase()
        {
            Loaded += ReleaseControlBase_Loaded;
            SysCfg = new SystemCfg();
            PublishClasses = new List<ReleaseClass>();
            CurrentClass = new ReleaseClass();
        }

        #region 加载检查
        
        /// <summary>
        /// The steps depend on their order: SysCfg must be filled before SetClassCfg copies it, and
        /// the classes must exist before defaults, per-class info and binding are applied to them.
        /// </summary>
        void ReleaseControlBase_Loaded(object sender, RoutedEventArgs e)
        {


            //step1 检查是否可以弹出发布控件 如果专属包不可用 则不能发布 回收自己
            if (!ShowBeforeCheck())
            {
                // ShowBeforeCheck has already logged the missing input, and loading stops without
                // fetching classes.
                OnClose();
                return;
            }



            //Step 2 获取系统可以发布的条件
            GetSysCfg(SourceHotType);

            // For example, if DataInit received class "A", the list holds only "A" and no service
            // call is made.
            PublishClasses = GetClassesInfo();
            // Null comes from a successful service call with no classes, and an empty list from a
            // failed call. Both paths have already shown a message and raised Close, so this only
            // stops further loading.
            if (PublishClasses == null || PublishClasses.Count < 1) return;

            //Step 3 设置班级默认条件
            SetClassCfg();

            
            //3.5 获取班级分组信息
            GetClassesGroupInfo(PublishClasses);
            
            //Step 4 UI绑定
            SetUiBinding(PublishClasses);
        }
        #endregion

        #region 虚方法 提供子控件访问数据的接口
        /// <summary>
        /// 在窗体加载之前将上下文，和控件类型 传过来
        /// 如果班级是不定的 则传null， 班级可以事先传进来
        /// </summary>
        /// <param name="context"></param>
        /// <param name="hotType"></param>
        /// <param name="classInfo"></param>
        public virtual void DataInit(IContext context, HotType hotType, ClassInfoBase classInfo = null)
        {
            // Loaded reads Context and SourceHotType only once, so values set after loading would
            // never take effect. Calling this after load therefore throws.
            if (IsLoaded)
            {
                throw new InvalidOperationException("设置datainit在加载窗体之前");
            }

            Context = context;
            SourceHotType = hotType;
            // A class with a null or empty classId is ignored, which leaves the list empty so
            // Loaded falls back to the service. Each call appends, so repeated calls accumulate
            // classes.
            if (classInfo != null && !String.IsNullOrEmpty(classInfo.classId))
            {
                PublishClasses.Add(new ReleaseClass { classId = classInfo.classId, className = classInfo.className, });
            }

        }



        /// <summary>
        /// 检查数据初始化情况，如果没有初始化上下文或者海豚类型，发布控件会认为无法下一步操作，直接关闭
        /// </summary>
        /// <returns></returns>
        protected virtual bool ShowBeforeCheck()
        {
            // 核查状态 设置为加载失败
            if (Context == null)
            {
                Log.Write(Log.LogType.Error, "发布控件没有设置上下文", "", "");
                OnClose();
                return false;
            }

            if (SourceHotType == HotType.None)
            {
                Log.Write(Log.LogType.Error, "发布控件没有设置热点类型", "", "");
                OnClose();
                return false;
            }
            return true;
        }




        

        /// <summary>
        /// 获取发布班级
        /// 已设置发布班级，则使用已设置班级，否则从服务获取班级
        /// </summary>
        /// <returns></returns>
        protected virtual List<ReleaseClass> GetClassesInfo()
        {
            // Preset classes take priority over the service, and only an empty or null list
            // triggers the request.
            if (PublishClasses != null && PublishClasses.Count > 0) return PublishClasses;

            return GetClassGroupInfo();
        }

        private void GetClassesGroupInfo(List<ReleaseClass> classGroupList)
        {

            // An empty list shows the no-class message and raises Close. Otherwise each class is
            // passed, together with the shared SysCfg, to GetClassInfoBehavior.
            if (classGroupList.Count < 1)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CommonUIControl_NoClassCanRelease, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AiPlayer);
                OnClose();
            }

            else
            {
                foreach (ReleaseClass rc in classGroupList)
                {
                    GetClassInfoBehavior.GetReleaseClass(rc, SysCfg);
                }
            }
        }


        /// <summary>
        /// 班级发布条件和系统发布条件还未调用
        /// 如果子控件调用需要在逻辑里重新 SetClassGroupInfoWithCfg
        /// </summary>
        protected virtual void SetClassCfg()
        {
            // Subscribers to SetCfgHandle receive SysCfg before it is copied, so any change they
            // make to it reaches every class.
            var e = new SetCfgArgs() { SystemCfg = SysCfg };
            OnSetCfgHandle(e);
            if (PublishClasses == null) return;
            foreach (var c in PublishClasses)
            {

                c.AllowGroup = SysCfg.AllowGroup;
                c.AllowRankEnable = SysCfg.AllowRankEnable;
                c.AllowRepeatSumbitEnable = SysCfg.AllowRepeatSumbitEnable;
                c.LimitMinEnable = SysCfg.LimitMinEnable;
                c.FinishedTimeEnable = SysCfg.FinishedTimeEnable;
                c.LimitMinEnable = SysCfg.LimitMinEnable;
                // The two default times differ only by the flag passed to GetNowTime: false for
                // ReleaseTime and true for FinishedTime.
                c.ReleaseTime = ReleaseControlHelp.GetNowTime(false);
                c.ReleaseTimeEnable = SysCfg.ReleaseTimeEnable;
                c.FinishedTimeEnable = SysCfg.FinishedTimeEnable;
                c.FinishedTime = ReleaseControlHelp.GetNowTime(true);
                c.ErrQueCollectNowEnable = SysCfg.ErrQueCollectNowEnable;
            }
        }

        /// <summary>
        /// 获取完班级信息和分组信息如何绑定UI
        /// 在本层设置没用 要在各个子类中去找DataContxt 设置
        /// </summary>
        /// <param name="publishClasses"></param>
        /// <returns></returns>
        protected virtual void SetUiBinding(List<ReleaseClass> publishClasses)
        {
        }


        /// <summary>
        /// haveTask decides whether the selection is checked per task or on the class's own groups.
        /// The message mode comes from the current context's environment: AIPLAYER gives AiPlayer,
        /// and anything else gives Centent.
        /// </summary>
        protected virtual void SumbitMethod(bool isSave = false)
        {

            bool haveTask = CurrentClass.Tasks != null && CurrentClass.Tasks.Count > 0;
            ShowModes showMode = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.Environment == ResourceEnvironment.AIPLAYER
                                     ? ShowModes.AiPlayer
                                     : ShowModes.Centent;
            // GroupViewSubmitCheck has already shown the reason when it returns false.
            bool hasClassSelected = GroupViewSubmitCheck(CurrentClass, haveTask, showMode);
            if (!hasClassSelected) return;

            //在点击发布前，进行布置时间保存项检查
            bool releaseTimeOk = ReleaseControlHelp.CheckTime(CurrentClass, Context);

            // When ReleaseControlHelp.CheckTime rejects the times, the submit event is not raised
            // and the control stays open.
            if (!releaseTimeOk)
            {
                return;
            }

            RaiseSubmit(isSave);
        }

        #endregion

        #region 检查系统配置是否可以 发布开关
        /// <summary>
        /// Maps the hot type to the module whose settings supply the rank and repeat-submit
        /// switches. For example, VivaTask and PicBookTask both use VivaVoice, while Note and any
        /// unlisted type use P_Other.
        /// </summary>
        private void GetSysCfg(HotType hotType)
        {

            // 根据热点类型获取配置 Model

            ModuleKey key;
            switch (hotType)
            {
                case HotType.RadioTask:
                    key = ModuleKey.TaskList;
                    break;
                case HotType.TestPaperTask:
                    key = ModuleKey.TestPaperList;
                    break;
                case HotType.VivaTask:
                case HotType.PicBookTask:
                    key = ModuleKey.VivaVoice;
                    break;
                case HotType.TBGTask:
                    key = ModuleKey.PKList;
                    break;
                case HotType.FillTask:
                    key = ModuleKey.RadioOnlineTask;
                    break;
                case HotType.ExerciseTask:
                    key = ModuleKey.ExerciseOnlineTask;
                    break;
                case HotType.ListeningTask:
                    key = ModuleKey.ListeningOnlineTask;
                    break;
                case HotType.Note:
                    key = ModuleKey.P_Other;
                    break;
                case HotType.HomeworkTask:
                    key = ModuleKey.HomeworkList;
                    break;
                default:
                    key = ModuleKey.P_Other;
                    break;
            }

            // AllowGroup and ReleaseTimeEnable are forced on for every hot type.
            // ErrQueCollectNowEnable is not touched here, so it keeps whatever value SysCfg
            // already held.
            SysCfg.AllowGroup = true;
            //CLASS A 三类发布公告都需要设置布置时间
            SysCfg.ReleaseTimeEnable = true;
            // PicBookTask switches off finish time, ranking, repeat submit and time limit without
            // consulting the module settings.
            if (hotType == HotType.PicBookTask)
            {
                ///三类型发布公告 不需要设置是否允许重复答题直接可以重复答题
                SysCfg.FinishedTimeEnable = false;
                SysCfg.AllowRankEnable = false;
                SysCfg.AllowRepeatSumbitEnable = false;
                SysCfg.LimitMinEnable = false; 
            }
            else
            {
                SysCfg.FinishedTimeEnable = true;
                SysCfg.LimitMinEnable = true;
                // These two switches come from the preparation configuration through getCfg, so a
                // missing module or function leaves them off.
                SysCfg.AllowRankEnable = getCfg(key, FunctionKey.RankingSetting);
                SysCfg.AllowRepeatSumbitEnable = getCfg(key, FunctionKey.IsPermitRepeatSubmit);
            }
        }
        /// <summary>
        /// Walks the current context's ModuleSettings, then FunctionSettings, then the function's
        /// IsLoad flag. Any missing key or null along the way yields false, and only a present
        /// function with IsLoad set yields true.
        /// </summary>
        private bool getCfg(ModuleKey moduleKey, FunctionKey key)
        {
            if (!BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.SystemConfig.PreparationConfig.ModuleSettings.ContainsKey(moduleKey))
            {

                return false;
            }

            else
            {
                var module = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.SystemConfig.PreparationConfig.ModuleSettings[moduleKey];
                if (module == null) return false;
                if (module.FunctionSettings == null) return false;
                if (!module.FunctionSettings.ContainsKey(key)) return false;

                var fuc = module.FunctionSettings[key];
                return fuc != null && fuc.IsLoad;
            }
        }

        #endregion


        #region 公共事件 1.关闭窗体 2.发布事件


        /// <summary>
        /// Raised with a null sender, so handlers cannot identify the control from the sender
        /// argument.
        /// </summary>
        public event EventHandler Close;

        /// <summary>
        /// 关闭本界面
        /// </summary>
        protected virtual void OnClose()
        {
            if (Close != null)
                Close(null, EventArgs.Empty);
        }

        public event EventHandler<SubmitArgs> SubmitHandler;

        /// <summary>
        /// 向理论容器控件发送发布事件
        /// </summary>
        internal void RaiseSubmit(bool isSave = false)
        {
            if (SubmitHandler != null)
            {
                var e = new SubmitArgs() { CurrentClass = CurrentClass, IsSave = isSave };

                if (CurrentClass == null) return;

                SubmitHandler(this, e);
                //发布后续操作取消则不清除页面
                if (!e.IsCancer)
                {
                    OnClose();
                }
            }
        }

        /// <summary>
        /// 发布条件配置控制 概念上是设置分组默认时间配置
        /// </summary>
        public event EventHandler<SetCfgArgs> SetCfgHandle;

        /// <summary>
        /// 系统发布条件和班级条件还未设置
        /// 子控件调用时需要 SetClassGroup 方法调用， 此时系统和班级默认设置已经设置
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnSetCfgHandle(SetCfgArgs e)
        {
            // Copies the delegate to a local so that an unsubscribe between the null check and the
            // call cannot cause a null invocation.
            var setCfgHandle = SetCfgHandle;
            if (setCfgHandle != null) setCfgHandle(this, e);
        }


        #endregion


        #region 换班fix


        /// <summary>
        /// Requests the teacher's classes with a default request and has three outcomes. A failed
        /// call shows the error, raises Close and returns an empty list. A successful call with no
        /// classes shows a message through the dispatcher, raises Close and returns null. Otherwise
        /// it returns the classes deduplicated by classId.
        /// </summary>
        private List<ReleaseClass> GetClassGroupInfo()
        {
            var playerClasses = new List<ReleaseClass>();

            var req = new GetTeachClassReq();
            string err;
            GetTeachClassListRsp rsp;
            var JMS = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTeachClassReq, GetTeachClassListRsp>();
            var result = JMS.GetJsonData(req, out rsp, out err, true);
            //去除重复班级
            if (result)
            {
                if (rsp.classList == null || rsp.classList.Count < 1)
                {
                    //如果获取班级为空
                    var msgYouHaveNoClassTellAdmin = LanguageFactory.LanguageKeys.CommonUIControl_YouHaveNoClassTellAdmin;
                    DispatcherUtils.Invoke(()=>MsgBoxService.ShowMsg(msgYouHaveNoClassTellAdmin, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AiPlayer));
                    OnClose();
                    return null;
                }

                foreach (var item in rsp.classList)
                {
                    // Keeps the first occurrence of each classId. For example,
                    // [{1,"A"},{1,"A2"},{2,"B"}] yields class 1 named "A" and class 2 named "B",
                    // each with an empty Groups collection.
                    if (playerClasses.Any(o => o.classId == item.classId)) continue;
                    var cls = new ReleaseClass
                    {
                        classId = item.classId,
                        className = item.className,
                        Groups = new ObservableCollection<ReleaseGroup>(),
                    };
                    playerClasses.Add(cls);
                }
            }
            else
            {
                MsgBoxService.ShowMsg(err, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.AiPlayer);
                OnClose();

            }
            return playerClasses;

        }

        #endregion

        /// <summary>
        /// Returns true when any inspected group holds at least one student. With tasks, only the
        /// first task's groups are inspected; without tasks, the class's own groups are used.
        /// </summary>
        private bool ExistStudents(ReleaseClass releaseClass, bool haveTaskMsg)
        {
            if (releaseClass == null) return false;
            if (haveTaskMsg)
            {
                // With a task present, students are read from the first task's Groups, and the
                // null check below tests those Groups; an empty Tasks list never reaches
                // here because haveTask requires Count > 0.
                ReleaseCondition condition = releaseClass.Tasks[0];
                if (condition.Groups == null)
                {
                    return false;
                }

                if (condition.Groups.Any(group => group.Students != null && group.Students.Count > 0))
                {
                    return true;
                }
            }
            else
            {
                if (releaseClass.Groups == null) return false;

                return releaseClass.Groups.Any(group => group.Students != null && group.Students.Count > 0);
            }
            // Reached when the first task's groups exist but none of them holds a student.
            return false;
        }


        /// <summary>
        /// Runs three checks in order: students exist, something is selected, and the answer time
        /// is valid. The first failure shows its message in showMode and returns false.
        /// </summary>
        public bool GroupViewSubmitCheck(ReleaseClass currentClassGroup, bool haveTaskMsg, ShowModes showMode = ShowModes.AiPlayer)
        {
            bool classStuExist = ExistStudents(currentClassGroup, haveTaskMsg);
            if (!classStuExist)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CommonUIControl_StuIsEmptyNotPush, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showMode);
                return false;
            }

            if (!haveTaskMsg)
            {


                ObservableCollection<ReleaseGroup> groups = currentClassGroup.Groups;
                // isStuSelected is true when no group is checked, which is the failure case.
                // Groups cannot be null here because ExistStudents returns true on this path only
                // when it is non-null.
                bool isStuSelected = groups.All(o => !o.IsChecked);
                if (isStuSelected)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CommonUIControl_SelectStuToRelease, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showMode);
                    return false;
                }
            }

            else
            {
                bool baseSelected = false;

                // A selection in any single task is enough, and the loop stops at the first task
                // that has one. File-view tasks count checked resources inside their groups, while
                // other tasks count checked groups.
                foreach (ReleaseCondition c in currentClassGroup.Tasks)
                {
                    ObservableCollection<ReleaseGroup> groups = c.Groups;
                    if (groups == null) continue;

                    if (c.IsFileView)// 如果是文件查看人员选择
                    {

                        if ((from @group in groups
                             where @group.Resources != null
                             from re in @group.Resources
                             where re.IsChecked
                             select re).Any())
                        {
                            baseSelected = true;
                        }
                    }
                    else
                    {
                        if (groups.Any(o => o.IsChecked))
                        {
                            baseSelected = true;
                        }
                    }

                    if (baseSelected)
                    {
                        break;
                    }
                }

                if (!baseSelected)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CommonUIControl_SelectStuToRelease, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showMode);

                    return false;
                }
            }



            // Applies only when the class has LimitMinEnable set. Only a negative LimitMin is
            // rejected, so 0 passes the check.
            if (currentClassGroup.LimitMinEnable)
            {
                int limitMin = currentClassGroup.LimitMin;
                if (limitMin < 0)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CommonUIControl_AnserTimeCanNotEmpty, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, showMode);
                    return false;
                }
            }
            return true;
        }



    }
}
