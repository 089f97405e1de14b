/*
 * Lets a user choose and order the teaching tools shown on a toolbar, then writes that choice into
 * the shared TeachConfig and persists it. Palette checkboxes in ButtonList are each tagged with a
 * ToolBarButtons value. Placing one adds a clone of it to SpTools, the main bar, or to the
 * overflow panels SpMoreTools2 and SpMoreTools1, and disables the palette source. Every add,
 * remove or drop ends in AdjustLayout, which shifts buttons between the three panels to respect
 * their capacities and keep the Config button last. Save and IsDirty read the panels back in the
 * order SpTools, SpMoreTools2, SpMoreTools1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AddinService.Enum.Business;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Message;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.CustomControls;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.PrepareCenter.ViewModel.Systems;
using RalmeNix.UIResources.Controls;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using AddinService.Enum;
using AddinService.Model.SystemConfig;

namespace RalmeNix.PrepareCenter.View.Systems
{
    /// <summary>
    /// TeachSetView.xaml 的交互逻辑
    /// </summary>
    [AddinService.Attributes.Resource.ResourceContract(TypeHot = HotType.Mathematics,
        UsageEnvironment = ResourceEnvironment.MY_TEACH_COURSEWARES,
        ShowType = ResourceShowType.Hide)]
    public partial class TeachSetView : SystemConfigBaseView, IResourceView, IWinFormHostable, IResourcePart, IDisposable, IEditer
    {
        /// <summary>
        /// Normal capacity of SpTools. AdjustLayout lets it hold one extra button, nine in all,
        /// when the overflow would otherwise contain a single button or nothing.
        /// </summary>
        private const int MaxNormalToolNum = 8;

        /// <summary>
        /// Capacity of each overflow panel, SpMoreTools2 and SpMoreTools1. With the main bar full,
        /// the three panels hold 8 + 9 + 9 = 26 buttons before an add is refused.
        /// </summary>
        private const int MaxMoreToolNum = 9;

        /// <summary>
        /// Set through SetViewModel. It stays null if the object passed in is not a
        /// TeachSetViewModel, so Save checks it before closing.
        /// </summary>
        private TeachSetViewModel _viewModel;

        /// <summary>
        /// The button under the last mouse-down; it is the payload of a drag. It can be a palette
        /// source or a placed clone, and it is not set when the Config button is pressed.
        /// </summary>
        private AiCheckBox _dragTool;
        /// <summary>
        /// Mouse-down position relative to this view, used for the 2-pixel drag threshold in
        /// CheckBox_OnPreviewMouseMove.
        /// </summary>
        private Point _startPoint;

        /// <summary>
        /// Set on mouse-down and on drag-enter over a tools panel, and cleared on mouse-up, on
        /// entering GrdFeedback and on a handled drop. SpTools_OnDrop ignores the drop while it is
        /// false.
        /// </summary>
        private bool _isDragging;

        /// <summary>
        /// Child index in the target panel where a dropped button is inserted. It is updated only
        /// when a drag enters over a placed button, so entering over an empty part of a panel keeps
        /// the previous value.
        /// </summary>
        private int _insertIndex;

        private DragAdorner _adorner;//拖拽显示

        /// <summary>
        /// Palette source buttons in the order LoadData registers them. SetDefault, RemoveFrom and
        /// SelectCheckBox_OnMouseDoubleClick look tools up here by Tag. ButtonVisible can drop
        /// entries, and a tool that has no entry can no longer be placed from the saved
        /// configuration.
        /// </summary>
        public List<AiCheckBox> ButtonList = new List<AiCheckBox>();

        #region Construct

        public TeachSetView()
        {
            // The named controls must exist before LoadData tags them. ButtonList must be filled
            // before SetDefault can look up the tools listed in the current TeachConfig.
            InitializeComponent();
            LoadData();
            SetDefault(false, ContextService.AddInDataCtx.SystemConfig.TeachConfig.IsAnswerMode);
        }

        #endregion

        #region IWinFormHostable

        public bool IsWinFormHostable()
        {
            return false;
        }

        #endregion

        #region IViewModelable
        public void SetViewModel(object viewModel)
        {
            // An as-cast, so a view model of another type leaves the field null rather than
            // throwing.
            _viewModel = viewModel as TeachSetViewModel;
        }

        #endregion

        #region IEditTypeable
        public UserControl GetUIObject()
        {
            return this;
        }


        public void Save()
        {
            // Each panel is read into a list of tool values. The overflow list takes SpMoreTools2
            // first and then SpMoreTools1, the same order SetDefault uses to refill them.
            List<ToolBarButtons> baseBtns = new List<ToolBarButtons>();
            List<ToolBarButtons> moreBtns = new List<ToolBarButtons>();
            GetButtons(ref baseBtns);
            GetButtons(ref moreBtns, SpMoreTools2);
            GetButtons(ref moreBtns, SpMoreTools1);
            #region Group
            {
                // The panel layout is written into the in-memory shared SystemConfig first;
                // InsertFunctionConfig then persists that same object.
                ContextService.AddInDataCtx.SystemConfig.TeachConfig.FillBasePath(baseBtns);
                ContextService.AddInDataCtx.SystemConfig.TeachConfig.FillMorePath(moreBtns);
                // A null (indeterminate) checkbox state counts as false here.
                ContextService.AddInDataCtx.SystemConfig.TeachConfig.SaveMark =
                    AiCheckBoxMark.IsChecked.HasValue && AiCheckBoxMark.IsChecked.Value;
                ContextService.AddInDataCtx.SystemConfig.TeachConfig.IsAnswerMode =
                    AiCheckBoxAnswer.IsChecked.HasValue && AiCheckBoxAnswer.IsChecked.Value;
                var service = BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService();
                service.SetSystemConfig(ContextService.AddInDataCtx.SystemConfig);
                string configObjSer = JsonConvertUtils.ObjToJson(ContextService.AddInDataCtx.SystemConfig);
                // Only a true result shows the success popup, closes the view model and notifies
                // the teaching environment. On false the edited values remain in the in-memory
                // config.
                var bRet = service.InsertFunctionConfig(ContextService.AddInDataCtx.SystemConfig);
                if (bRet)
                {
                    MsgBoxService.ShowPopupMsg(
                        LanguageFactory.GetStringByKey("GlobalLanguage_SaveSuccess"), true);
                    if (_viewModel != null)
                        _viewModel.Close();
                    // Runs after the close, using the lists collected above rather than rereading
                    // the panels.
                    NotifyInTeachEnviroment(baseBtns,moreBtns);
                }
                else
                {
                    // The error box opens as a normal window in the MY_TEACH_COURSEWARES
                    // environment and as a full-screen window otherwise.
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SaveFailed"), LanguageFactory.GetStringByKey("GlobalLanguage_Error"),  ContextService.AddInDataCtx.Environment == ResourceEnvironment.MY_TEACH_COURSEWARES ? RalmeNix.UIResources.Enums.ShowModes.CommenWindow : RalmeNix.UIResources.Enums.ShowModes.FullscreenWindow);
                }
                  
            }
            #endregion
        }

        public bool CanSaveExecute()
        {
            return true;
        }


        public void SaveAs(string saveAsTitle, string shareRange, Action<bool, AddinService.Model.Resource.ResourceInfo, string> saveAsCompleted = null)
        {
        }

        public bool CanSaveAsExecute()
        {
            return false;
        }

        public string GetSaveAsDefaultName()
        {
            return "";
        }

        public string GetSaveAsDiagTitle()
        {
            return "";
        }
        #endregion

        public Visibility SaveAsState
        {
            get { return Visibility.Collapsed; }
            set { }
        }

        public Visibility SaveState
        {
            get { return Visibility.Visible; }
            set { }
        }

        #region IEdit

        /// <summary>
        /// Fixed limit of 50 reported through the editor interface; no code here checks it.
        /// </summary>
        public int MaxLength
        {
            get { return 50; }
        }

        #endregion IEdit



        #region SystemViewBase

        public override void RecoveryConfig()
        {
            // Rebuilds the panels from the current in-memory TeachConfig, not from factory
            // defaults, and resets visibility as for a non-default layout.
            SetDefault(false, false);
            // Only IsLoad is taken back from the cached configuration; the tool lists keep their
            // in-memory values.
            ContextService.AddInDataCtx.SystemConfig.TeachConfig.IsLoad = BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService().GetSystemConfigCache().TeachConfig.IsLoad;
        }

        public override bool SaveConfig()
        {
            // An unchanged layout reports success without saving anything or submitting a usage
            // record.
            if (!IsDirty()) return true;
            Save();
            var bRet = BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService().InsertFunctionConfig(ContextService.AddInDataCtx.SystemConfig);
            IRecordCommonService service = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            // The code writes to useRecordList[0], so GetReq must return a request with at least
            // one entry. The action type is set to "4" before submission.
            SubmitUseRecordCommonReq req = service.GetReq(RecordCommonType.ResourceEditConfigTool);
            req.useRecordList[0].actionType = "4";
            service.SubmitRecordCommon(RecordCommonType.ResourceEditConfigTool, req);
            return bRet;
        }

        public override bool IsDirty()
        {
            // IsLoad is compared with the cached copy, while the tool lists and flags are compared
            // with the in-memory config that Save writes to.
            var config = BusinessLaunchCommonFactory.GetInstance().GetFunctionConfigService().GetSystemConfigCache();
            if (config.TeachConfig.IsLoad != ContextService.AddInDataCtx.SystemConfig.TeachConfig.IsLoad) { return true; }
            List<ToolBarButtons> baseBtns = new List<ToolBarButtons>();
            List<ToolBarButtons> moreBtns = new List<ToolBarButtons>();
            GetButtons(ref baseBtns);
            GetButtons(ref moreBtns, SpMoreTools2);
            GetButtons(ref moreBtns, SpMoreTools1);
            var t1 = ContextService.AddInDataCtx.SystemConfig.TeachConfig.BasePath;
            var t2 = ContextService.AddInDataCtx.SystemConfig.TeachConfig.MorePath;
            var mark = ContextService.AddInDataCtx.SystemConfig.TeachConfig.SaveMark;
            var bAnswerModel = ContextService.AddInDataCtx.SystemConfig.TeachConfig.IsAnswerMode;
            // A different length in either list marks the view dirty before any positions are
            // compared.
            if (baseBtns.Count != t1.Count) { return true; }
            if (moreBtns.Count != t2.Count) { return true; }
            // Each tool must sit at the same index in the saved list as in the panels. For
            // example, saved [Pen, Eraser] against panels [Eraser, Pen] gives IndexOf(Pen) 0 and
            // 1, so the view is dirty.
            foreach (var t in baseBtns)
            {
                if (t1.IndexOf(t) != baseBtns.IndexOf(t))
                {
                    return true;
                }
            }
            foreach (var t in moreBtns)
            {
                if (t2.IndexOf(t) != moreBtns.IndexOf(t))
                {
                    return true;
                }
            }
            // A null mark checkbox is not compared at all. The answer-mode check below instead
            // treats null as false.
            if (AiCheckBoxMark.IsChecked.HasValue)
            {
                if (mark != AiCheckBoxMark.IsChecked.Value)
                {
                    return true;
                }
            }
            if (bAnswerModel != (AiCheckBoxAnswer.IsChecked.HasValue && AiCheckBoxAnswer.IsChecked.Value))
            {
                return true;
            }
            return false;
        }

        #endregion SystemConfigBaseView

        #region Logic



        /// <summary>
        /// Binds each palette checkbox to its tool value and registers it in ButtonList. The call
        /// order here sets the order BtnAdd_OnClick adds checked tools.
        /// </summary>
        public void LoadData()
        {
            //板书
            LoadButton(CbBrush, ToolBarButtons.MagicPen);
            LoadButton(CbEraser, ToolBarButtons.MagicEraser);
            LoadButton(CbCurtain, ToolBarButtons.Shade);
            LoadButton(CbSpotlight, ToolBarButtons.Spotlight);
            LoadButton(CbMagnify, ToolBarButtons.Magnify);
            //手写
            LoadButton(CbHandwriting, ToolBarButtons.Handwrite);

            //管理
            LoadButton(CbRaiseHand, ToolBarButtons.RaiseHand);
            LoadButton(CbVote, ToolBarButtons.Vote);
            LoadButton(CbSmartExam, ToolBarButtons.SmartExam);
            LoadButton(CbLock, ToolBarButtons.LockScreen);
            LoadButton(CbRollCall, ToolBarButtons.RollCall);
            LoadButton(CbStudentComment, ToolBarButtons.StudentComment);

            //跟随
            LoadButton(CbSyncBook, ToolBarButtons.SynchronizationTextBook);
            LoadButton(CbProjection, ToolBarButtons.Projection);
            LoadButton(CbBroadcast, ToolBarButtons.Broadcast);
            LoadButton(CbQuestion, ToolBarButtons.SynSchoolQuestion);

            //测试

            LoadButton(CbClassTest, ToolBarButtons.ClassTest);
            //res
            LoadButton(CbScanCapture, ToolBarButtons.ScanCapture);
            LoadButton(CbSeatTable, ToolBarButtons.SeatTable);

            //学科工具
            LoadButton(CbMindmap, ToolBarButtons.MindMap);
            LoadButton(CbCalc, ToolBarButtons.CalcConsultation);
            LoadButton(CbClock, ToolBarButtons.Clock);
            LoadButton(CbGeoPanel, ToolBarButtons.GeoPanel);

            LoadButton(CbLearning, ToolBarButtons.LearningStudy);
            LoadButton(CbWorklibrary, ToolBarButtons.WorksLibrary);

            LoadButton(CbSwitchBook, ToolBarButtons.SwitchBook);
            LoadButton(CbCourseware, ToolBarButtons.Courseware);
            LoadButton(CbBook, ToolBarButtons.Book);
            LoadButton(CbReturn, ToolBarButtons.Return);
            LoadButton(CbEndClass, ToolBarButtons.EndClass);
            LoadButton(CbSetting, ToolBarButtons.Config);
        }

        public void SetDefault(bool isReback = false, bool isAnswerMode = false)
        {
            // Runs before the panels are filled. It may remove tools from ButtonList, and those
            // tools are then skipped by the lookups below.
            ButtonVisible(isReback);
            // All three panels are emptied, so the view is rebuilt only from the chosen config.
            SpTools.Children.Clear();
            SpMoreTools1.Children.Clear();
            SpMoreTools2.Children.Clear();
            // isReback selects a fresh TeachConfigModel with the default layout for the chosen
            // mode. Otherwise the shared in-memory config is shown, and it is not altered here.
            var config = isReback ? new TeachConfigModel() : ContextService.AddInDataCtx.SystemConfig.TeachConfig;
            if (isReback) config.SetDefault(isAnswerMode);
            //展示
            foreach (var t in config.BasePath)
            {
                AiCheckBox cb = null;
                // Linear search for the palette source whose Tag matches. Tools without a source,
                // such as ones removed by ButtonVisible, are silently skipped.
                foreach (var b in ButtonList)
                {
                    if ((ToolBarButtons)b.Tag == t)
                    {
                        cb = b;
                        break;
                    }
                }
                if (cb != null)
                {
                    // Fills the main bar up to 8. A saved base list of exactly 9 with an empty
                    // more list puts all 9 on the main bar, matching the nine-button state
                    // AdjustLayout allows. Otherwise button 9 onward spills into SpMoreTools2 and
                    // then SpMoreTools1.
                    if (SpTools.Children.Count < MaxNormalToolNum
                        || ((config.MorePath.Count == 0) && (config.BasePath.Count == 9)))
                    {
                        AppendButton(cb);
                    }
                    else
                    {

                        // Once both overflow panels hold 9, any further base tools are dropped
                        // from the view.
                        if (SpMoreTools2.Children.Count < MaxMoreToolNum)
                        {
                            AppendButton(cb, SpMoreTools2);
                        }
                        else if (SpMoreTools1.Children.Count < MaxMoreToolNum)
                        {
                            AppendButton(cb, SpMoreTools1);
                        }
                    }
                }
            }
            // The more list continues filling after the base overflow, so its tools come after any
            // base tools that spilled.
            foreach (var t in config.MorePath)
            {
                var cb = ButtonList.FirstOrDefault(o => (ToolBarButtons)o.Tag == t);
                if (cb != null)
                {
                    if (SpMoreTools2.Children.Count < MaxMoreToolNum)
                    {
                        AppendButton(cb, SpMoreTools2);
                    }
                    else if (SpMoreTools1.Children.Count < MaxMoreToolNum)
                    {
                        AppendButton(cb, SpMoreTools1);
                    }
                }
            }
            //更多收纳
            AdjustLayout();
            BtnAdd.IsEnabled = SpMoreTools1.Children.Count < MaxMoreToolNum;
            AiCheckBoxMark.IsChecked = config.SaveMark;
            AiCheckBoxAnswer.IsChecked = config.IsAnswerMode;
            // The pad and answer checkboxes are set as opposites, so exactly one of the two is
            // checked.
            AiCheckBoxPad.IsChecked = !config.IsAnswerMode;
        }

        private bool IsConfigButton(object btn)
        {
            // Tag is boxed, so Equals compares the enum values rather than references.
            return btn is AiCheckBox
                   && Equals((btn as AiCheckBox).Tag, ToolBarButtons.Config);
        }

        private void LoadButton(AiCheckBox cb, ToolBarButtons tool)
        {
            cb.Tag = tool;
            // Each handler is removed before it is added, so calling LoadButton twice on the same
            // control does not subscribe the handlers twice.
            cb.PreviewMouseUp -= CheckBox_OnPreviewMouseUp;
            cb.PreviewMouseUp += CheckBox_OnPreviewMouseUp;
            cb.PreviewMouseDown -= CheckBox_OnPreviewMouseDown;
            cb.PreviewMouseDown += CheckBox_OnPreviewMouseDown;
            cb.PreviewMouseMove -= CheckBox_OnPreviewMouseMove;
            cb.PreviewMouseMove += CheckBox_OnPreviewMouseMove;
            cb.MouseDoubleClick -= CheckBox_OnMouseDoubleClick;
            cb.MouseDoubleClick += CheckBox_OnMouseDoubleClick;
            ButtonList.Add(cb);
        }

        /// <summary>
        /// A placed button is a clone with toolbar sizing. Its double-click removes it, through
        /// SelectCheckBox_OnMouseDoubleClick, instead of adding it. The source is disabled so the
        /// same tool cannot be placed twice until it is removed again.
        /// </summary>
        private AiCheckBox CloneButton(AiCheckBox cb)
        {
            var newCb = cb.Clone();
            newCb.IsChecked = false;
            newCb.IsEnabled = true;
            newCb.Width = 70;
            newCb.Height = 64;
            newCb.CornerRadius = new CornerRadius(0);
            newCb.Margin = new Thickness(0, 0, 0, 4);
            newCb.PreviewMouseUp += CheckBox_OnPreviewMouseUp;
            newCb.PreviewMouseDown += CheckBox_OnPreviewMouseDown;
            newCb.PreviewMouseMove += CheckBox_OnPreviewMouseMove;
            newCb.MouseDoubleClick += SelectCheckBox_OnMouseDoubleClick;
            cb.IsEnabled = false;
            return newCb;
        }

        private void AppendButton(AiCheckBox cb, StackPanel sp = null)
        {
            if (cb == null)
            {
                return;
            }
            var newBtn = CloneButton(cb);
            if (sp == null)
            {
                // A null panel means the main bar.
                AppendButtonKeepSetInBottom(newBtn, SpTools);
            }
            else
            {
                AppendButtonKeepSetInBottom(newBtn, sp);
            }
        }

        /// <summary>
        /// Config stays the last child: it is taken out, the new button is appended, and Config is
        /// added back after it.
        /// </summary>
        private void AppendButtonKeepSetInBottom(AiCheckBox newBtn, StackPanel sp)
        {
            AiCheckBox configBtn = null;
            foreach (var child in sp.Children)
            {
                if (IsConfigButton(child))
                {
                    configBtn = child as AiCheckBox;
                    break;
                }
            }
            if (configBtn != null)
            {
                sp.Children.Remove(configBtn);
            }
            sp.Children.Add(newBtn);
            if (configBtn != null)
            {
                sp.Children.Add(configBtn);
            }
        }

        /// <summary>
        /// Returns true only when the tool is Handwrite and the handwriting check fails; in that
        /// case a prompt has been shown and the caller must stop adding. Any other tool, or a
        /// passing check, returns false.
        /// </summary>
        private bool CheckHandwrite(AiCheckBox btn)
        {
            if ((ToolBarButtons)btn.Tag != ToolBarButtons.Handwrite) { return false; }


            if (GeneralFileFactory.GetHandWriteCheck().Check())
                return false;
            var model = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter
                 ? RalmeNix.UIResources.Enums.ShowModes.FullscreenWindow
                 : RalmeNix.UIResources.Enums.ShowModes.CommenWindow;
            MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_NotSupportHandwrite,
                RalmeNix.UIResources.Enums.MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, model);

            return true;
        }

        /// <summary>
        /// Same contract as CheckHandwrite, for ScanCapture and its service check.
        /// </summary>
        private bool CheckScanCapture(AiCheckBox btn)
        {
            if ((ToolBarButtons)btn.Tag != ToolBarButtons.ScanCapture) { return false; }
            if (
                  Core.CoreFactory.GetInstance()
                      .GetServiceFactory<AddinService.Interface.GeneralFile.IGeneralFileServiceFactory>()
                      .ScanCaptureService.Check())
                return false;
            var model = ContextService.AddInDataCtx.Environment == ResourceEnvironment.TeachCenter
                    ? RalmeNix.UIResources.Enums.ShowModes.FullscreenWindow
                    : RalmeNix.UIResources.Enums.ShowModes.CommenWindow;
            MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_CanNotInitScanCapture,
                RalmeNix.UIResources.Enums.MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, model);

            return true;
        }

        private void TryAddButton(AiCheckBox btn, ref bool bExceed)
        {
            if (btn == null)
            {
                return;
            }
            // Unchecking the palette button happens before the capacity test, so the selection is
            // cleared even when the add is refused.
            btn.IsChecked = false;
            // The limit applies only when all three panels are full (8, 9 and 9). bExceed is set
            // instead of showing a prompt, so a batch add shows one message at the end.
            if (SpTools.Children.Count >= MaxNormalToolNum
                && SpMoreTools1.Children.Count >= MaxMoreToolNum
                && SpMoreTools2.Children.Count >= MaxMoreToolNum)
            {
                bExceed = true;
                return;
            }
            if (CheckScanCapture(btn)) { return; }

            if (CheckHandwrite(btn))
                return;

            // A new button goes after everything already placed: into SpMoreTools1 if it has any
            // buttons, else into SpMoreTools2 while it has room. For example, with 5 on the main
            // bar and empty overflow, it lands in SpMoreTools2 and AdjustLayout then moves it to
            // the end of SpTools.
            if (SpMoreTools1.Children.Count > 0)
            {
                AppendButton(btn, SpMoreTools1);
            }
            else
            {
                if (SpMoreTools2.Children.Count < MaxMoreToolNum)
                {
                    AppendButton(btn, SpMoreTools2);
                }
                else
                {
                    AppendButton(btn, SpMoreTools1);
                }
            }
            AdjustLayout();
        }

        /// <summary>
        /// With justOne null, every checked button in the panel is removed. With justOne set, only
        /// that button is removed, whatever its checked state. Return, EndClass and Config are
        /// never removed; they are unchecked and a prompt explains why.
        /// </summary>
        private void RemoveFrom(StackPanel wpContainer, AiCheckBox justOne = null)
        {
            // Removals are collected first because changing Children while it is being enumerated
            // would throw.
            var listNeedRemove = new List<AiCheckBox>();
            foreach (var child in wpContainer.Children)
            {
                var toolButton = child as AiCheckBox;
                if (toolButton == null)
                {
                    continue;
                }
                if (!toolButton.IsChecked.HasValue || !toolButton.IsChecked.Value)
                {
                    if (justOne == null) continue;
                }
                if (justOne == null || Equals(justOne, toolButton))
                {
                    var tool = (ToolBarButtons)toolButton.Tag;
                    if (tool == ToolBarButtons.Return)
                    {
                        toolButton.IsChecked = false;
                        MsgBoxService.ShowPopupMsg(RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_CantRemoveChangeModeTool, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    }
                    else if (tool == ToolBarButtons.EndClass)
                    {
                        toolButton.IsChecked = false;
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("PrepareCenter_CantRemoveFinishClassButton"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    }
                    else if (tool == ToolBarButtons.Config)
                    {
                        toolButton.IsChecked = false;
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("PrepareCenter_CantRemoveSetButton"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    }
                    else
                    {
                        listNeedRemove.Add(toolButton);
                        // The matching palette source is enabled again so the tool can be placed
                        // anew.
                        var srcBtn = ButtonList.FirstOrDefault(o => (ToolBarButtons)o.Tag == tool);
                        if (srcBtn != null)
                        {
                            srcBtn.IsEnabled = true;
                        }
                    }
                }
            }
            foreach (var toolButton in listNeedRemove)
            {
                wpContainer.Children.Remove(toolButton);
                // Detaches the handlers CloneButton attached, so the removed clone no longer
                // reacts to the mouse.
                toolButton.PreviewMouseUp -= CheckBox_OnPreviewMouseUp;
                toolButton.PreviewMouseDown -= CheckBox_OnPreviewMouseDown;
                toolButton.PreviewMouseMove -= CheckBox_OnPreviewMouseMove;
                toolButton.MouseDoubleClick -= SelectCheckBox_OnMouseDoubleClick;
            }
            listNeedRemove.Clear();
        }

        /// <summary>
        /// Moves buttons from the end of sp1 to the front of sp2 until sp1 holds no more than
        /// maxLimit. With oneToNoting set and sp2 empty, it stops at maxLimit + 1, which is how the
        /// main bar keeps a 9th button instead of opening an overflow panel with a single button.
        /// </summary>
        private void WaterFlow(StackPanel sp1, StackPanel sp2, int maxLimit, bool oneToNoting = false)
        {
            //sp1水往低处流到sp2
            while (sp1.Children.Count > maxLimit)
            {
                if (oneToNoting && sp2.Children.Count == 0)
                {
                    if (sp1.Children.Count == maxLimit + 1)
                    {
                        break;
                    }
                }
                // When draining SpMoreTools2, the button before a trailing Config is moved
                // instead, so Config stays in that panel. Other panels move their last child as it
                // is.
                System.Windows.UIElement r =
                    Equals(sp1, SpMoreTools2)
                    && IsConfigButton(sp1.Children[sp1.Children.Count - 1])
                    && sp1.Children.Count > 1 ? sp1.Children[sp1.Children.Count - 2] : sp1.Children[sp1.Children.Count - 1];
                if (r != null)
                {
                    sp1.Children.Remove(r);
                    if (IsConfigButton(r))
                    {
                        // A Config button that moves is appended so it stays last in sp2; other
                        // buttons go to index 0 so the overall order of the panels is kept.
                        sp2.Children.Add(r);
                    }
                    else
                    {
                        sp2.Children.Insert(0, r);
                    }
                }
            }
        }

        /// <summary>
        /// The reverse of WaterFlow: takes the first child of sp1 and appends it to sp2, ahead of a
        /// trailing Config, until sp2 reaches maxLimit or sp1 is empty.
        /// </summary>
        private void WaterFlowBack(StackPanel sp1, StackPanel sp2, int maxLimit, bool oneToNoting = false)
        {
            //sp2水往高处流到sp1
            while (sp2.Children.Count < maxLimit && sp1.Children.Count > 0)
            {
                var r = sp1.Children[0];
                sp1.Children.Remove(r);
                var cnt = sp2.Children.Count;
                if (cnt > 0 && IsConfigButton(sp2.Children[cnt - 1]))
                {
                    sp2.Children.Insert(cnt - 1, r);
                }
                else
                {
                    sp2.Children.Add(r);
                }
            }
        }

        /// <summary>
        /// Order of panels is SpTools, then SpMoreTools2, then SpMoreTools1. Buttons flow forward
        /// when a panel is short and backward when it overflows, so the overflow panels fill only
        /// after the main bar is full.
        /// </summary>
        private void AdjustLayout()
        {
            var tools = SpTools.Children.Count;
            if (tools > MaxNormalToolNum)
            {
                WaterFlow(SpTools, SpMoreTools2, MaxNormalToolNum, true);
                WaterFlow(SpMoreTools2, SpMoreTools1, MaxMoreToolNum);
            }
            else if (tools < MaxNormalToolNum)
            {
                WaterFlowBack(SpMoreTools2, SpTools, MaxNormalToolNum, true);
                WaterFlowBack(SpMoreTools1, SpMoreTools2, MaxMoreToolNum);
            }
            // A second pass on SpMoreTools2, since the branches above can leave it above or below
            // 9 after the main bar has been adjusted.
            var count = SpMoreTools2.Children.Count;
            if (count > MaxMoreToolNum)
            {
                WaterFlow(SpMoreTools2, SpMoreTools1, MaxMoreToolNum);
            }
            else if (count < MaxMoreToolNum)
            {
                WaterFlowBack(SpMoreTools1, SpMoreTools2, MaxMoreToolNum);
            }
            // An overflow holding a single button is folded into the main bar, ahead of Config if
            // Config is last. For example, 8 plus 1 becomes 9 on the main bar with empty overflow.
            if (SpTools.Children.Count == MaxNormalToolNum && SpMoreTools2.Children.Count == 1)
            {
                var last = SpMoreTools2.Children[0] as AiCheckBox;
                SpMoreTools2.Children.Remove(last);
                if (IsConfigButton(SpTools.Children[SpTools.Children.Count - 1]))
                {
                    SpTools.Children.Insert(SpTools.Children.Count - 1, last);
                }
                else
                {
                    SpTools.Children.Add(last);
                }
            }
            // CbMore's checked state shows whether any overflow exists. Add stays enabled while
            // the last panel has room.
            CbMore.IsChecked = SpMoreTools2.Children.Count != 0;
            BtnAdd.IsEnabled = SpMoreTools1.Children.Count < MaxMoreToolNum;
        }

        /// <summary>
        /// First re-enables every palette source. Callers clear and refill the panels afterwards,
        /// which disables the sources that are placed again.
        /// </summary>
        private void ButtonVisible(bool bIsReback)
        {
            foreach (var b in ButtonList)
            {
                b.IsEnabled = true;
            }

            //外网版本工具栏配置

            if (ServerUriService.protalLoginType.Equals(EnumUtils.EnumToString(ServerUriService.PortalType.YXY)))
            {
                // For this portal type, the networked classroom tools are removed from ButtonList
                // as well as hidden, so SetDefault cannot place them even when the saved config
                // lists them.
                for (int i = ButtonList.Count - 1; i > 0; i--)
                {
                    var tools = (ToolBarButtons)ButtonList[i].Tag;
                    if (tools == ToolBarButtons.Projection || tools == ToolBarButtons.Broadcast ||
                        tools == ToolBarButtons.SynchronizationTextBook ||
                        tools == ToolBarButtons.LockScreen ||
                        tools == ToolBarButtons.SynSchoolQuestion || tools == ToolBarButtons.LearningStudy
                        || tools == ToolBarButtons.RollCall ||
                        tools == ToolBarButtons.RaiseHand)
                    {
                        ButtonList.RemoveAt(i);
                    }

                }
                CbProjection.Visibility = Visibility.Collapsed;
                CbBroadcast.Visibility = Visibility.Collapsed;
                CbSyncBook.Visibility = Visibility.Collapsed;
                CbLock.Visibility = Visibility.Collapsed;
                CbQuestion.Visibility = Visibility.Collapsed;
                CbLearning.Visibility = Visibility.Collapsed;
                CbRollCall.Visibility = Visibility.Collapsed;
                CbRaiseHand.Visibility = Visibility.Collapsed;
                return;
            }
            else
            {
                // During a reset the mode comes from the answer checkbox, which the click handlers
                // set before calling SetDefault. Otherwise it comes from the saved config.
                bool bAnswer = bIsReback ? AiCheckBoxAnswer.IsChecked.HasValue && AiCheckBoxAnswer.IsChecked.Value : ContextService.AddInDataCtx.SystemConfig.TeachConfig.IsAnswerMode;
                // Answer mode shows the seat table and class test and hides the tools listed
                // below. Pad mode shows and hides them the other way round.
                if (bAnswer)
                {
                    CbSeatTable.Visibility = Visibility.Visible;
                    CbClassTest.Visibility = Visibility.Visible;
                    CbLock.Visibility = Visibility.Collapsed;
                    CbSyncBook.Visibility = Visibility.Collapsed;
                    CbProjection.Visibility = Visibility.Collapsed;
                    CbBroadcast.Visibility = Visibility.Collapsed;
                    CbLearning.Visibility = Visibility.Collapsed;
                    CbQuestion.Visibility = Visibility.Collapsed;
                    CbMindmap.Visibility = Visibility.Collapsed;
                }
                else
                {
                    CbSeatTable.Visibility = Visibility.Collapsed;
                    CbClassTest.Visibility = Visibility.Collapsed;
                    CbLock.Visibility = Visibility.Visible;
                    CbSyncBook.Visibility = Visibility.Visible;
                    CbProjection.Visibility = Visibility.Visible;
                    CbBroadcast.Visibility = Visibility.Visible;
                    CbLearning.Visibility = Visibility.Visible;
                    CbQuestion.Visibility = Visibility.Visible;
                    CbMindmap.Visibility = Visibility.Visible;
                }
            }

        }

        private void NotifyInTeachEnviroment(List<ToolBarButtons> baseBtns, List<ToolBarButtons> moreBtns)
        {
            // Only the MY_TEACH_COURSEWARES environment gets these messages.
            if (ContextService.AddInDataCtx.Environment != ResourceEnvironment.MY_TEACH_COURSEWARES)
            {
                return;
            }
            var messager = Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // LockScreen, SynchronizationTextBook and Broadcast each get a close message when they
            // appear in neither saved list. The change notice below is then always sent.
            if (!baseBtns.Contains(ToolBarButtons.LockScreen) && !moreBtns.Contains(ToolBarButtons.LockScreen))
            {
                messager.NotifyColleagues(TeachCenterBookMsg.MSG_CLOSESPECIALTOOL, ToolBarButtons.LockScreen);
            }
            if (!baseBtns.Contains(ToolBarButtons.SynchronizationTextBook) && !moreBtns.Contains(ToolBarButtons.SynchronizationTextBook))
            {
                messager.NotifyColleagues(TeachCenterBookMsg.MSG_CLOSESPECIALTOOL, ToolBarButtons.SynchronizationTextBook);
            }
            if (!baseBtns.Contains(ToolBarButtons.Broadcast) && !moreBtns.Contains(ToolBarButtons.Broadcast))
            {
                messager.NotifyColleagues(TeachCenterBookMsg.MSG_CLOSESPECIALTOOL, ToolBarButtons.Broadcast);
            }
            messager.NotifyColleagues(TeachCenterBookMsg.MSG_TEACHTOOLSETCHANGED);
        }

        /// <summary>
        /// Appends the tool values of one panel's buttons to the list in order, skipping Default
        /// and any value already in the list. Calling it for SpMoreTools2 and then SpMoreTools1
        /// with the same list therefore yields one ordered overflow list. A null panel means
        /// SpTools.
        /// </summary>
        private void GetButtons(ref List<ToolBarButtons> buttons, StackPanel sp = null)
        {
            if (buttons == null)
            {
                buttons = new List<ToolBarButtons>();
            }
            if (sp == null)
            {
                sp = SpTools;
            }
            foreach (var child in sp.Children)
            {
                var toolButton = child as AiCheckBox;
                if (toolButton != null)
                {
                    var tool = (ToolBarButtons)toolButton.Tag;
                    if (tool != ToolBarButtons.Default && !buttons.Contains(tool))
                    {
                        buttons.Add(tool);
                    }
                }
            }
        }

        #endregion Logic

        #region Interface

        //drag
        private void CheckBox_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Acts only while a left-button press that started on a draggable button is held.
            if (_isDragging && e.LeftButton == MouseButtonState.Pressed && _dragTool != null)
            {
                //模拟源控件按下//强调一下  这个项目中的drag数据  是 checkbutton
                Point position = e.GetPosition(this);
                // A drag begins only after the pointer moves at least 2 pixels on either axis from
                // the press point, so ordinary clicks and double-clicks do not start one.
                if (Math.Abs(position.X - _startPoint.X) >= 2 || Math.Abs(position.Y - _startPoint.Y) >= 2)
                {
                    _dragTool.IsChecked = true;

                    // A new adorner is added only when GrdFeedback's adorner layer has none named
                    // DragAdorner, so repeated move events do not stack previews.
                    if (VisualTreeUtils.GetChildObjects<DragAdorner>(AdornerLayer.GetAdornerLayer(GrdFeedback), "DragAdorner").Count == 0)
                    {
                        _adorner = new DragAdorner(_dragTool, e.GetPosition(_dragTool));
                        AdornerLayer.GetAdornerLayer(GrdFeedback).Add(_adorner);
                    }
                    DataObject data = new DataObject(_dragTool);
                    // DoDragDrop does not return until the drop or cancel is finished, so the
                    // adorner removal and uncheck below run after the drop has been handled.
                    DragDrop.DoDragDrop(_dragTool, data, DragDropEffects.Move);
                    AdornerLayer.GetAdornerLayer(GrdFeedback).Remove(_adorner);

                    _dragTool.IsChecked = false;
                }
            }
        }

        private void CheckBox_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            _dragTool = sender as AiCheckBox;
            if (_dragTool == null)
            {
                return;
            }
            // Config is excluded from dragging: _isDragging is not set for it.
            if (IsConfigButton(_dragTool))
            {
                return;
            }
            _startPoint = e.GetPosition(this);
            _isDragging = true;
        }

        private void CheckBox_OnPreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            _isDragging = false;
        }

        public static Point GetMousePosition()
        {
            // GetCursorPos reports screen coordinates. GrdFeedback_OnGiveFeedback converts them
            // into the dragged button's coordinates.
            var w32Mouse = new User32ImportUtils.Win32Point();
            User32ImportUtils.GetCursorPos(ref w32Mouse);
            return new Point(w32Mouse.X, w32Mouse.Y);
        }

        /// <summary>
        /// Returns the panel that holds a placed button, or null for a palette source or a null
        /// argument. SpTools_OnDrop uses the null case to tell palette buttons from placed ones.
        /// </summary>
        private StackPanel GetParentSp(AiCheckBox btn)
        {
            if (SpTools.Children.Contains(btn))
            {
                return SpTools;
            }
            if (SpMoreTools2.Children.Contains(btn))
            {
                return SpMoreTools2;
            }
            if (SpMoreTools1.Children.Contains(btn))
            {
                return SpMoreTools1;
            }
            return null;
        }

        private void GrdFeedback_OnGiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (_adorner != null && _dragTool != null)
            {
                // The cursor position comes from the operating system because drag feedback events
                // carry no pointer position.
                Point point = _dragTool.PointFromScreen(GetMousePosition());
                _adorner.UpdatePosition(point);
            }
            Mouse.SetCursor(Cursors.Hand);
            // Default drag cursors are turned off so the hand cursor set above stays in place.
            e.UseDefaultCursors = false;
            e.Handled = true;
        }

        private void GrdFeedback_OnMouseEnter(object sender, MouseEventArgs e)
        {
            _isDragging = false;
        }

        private void ToolsPanel_OnPreviewDragEnter(object sender, DragEventArgs e)
        {
            // A drag entering a tools panel re-arms the drop handler, because mouse-up and the
            // GrdFeedback mouse-enter can clear the flag.
            _isDragging = true;
            e.Effects = DragDropEffects.Copy;
            var target = e.Source as AiCheckBox;
            if ((e.Source is StackPanel) || target == null)
            {
                return;
            }
            var sp = GetParentSp(target);
            if (sp != null)
            {
                // Aims the insert at the hovered button's slot. Over Config the index drops by
                // one: Config at index 5 gives 4.
                _insertIndex = sp.Children.IndexOf(target);
                if (IsConfigButton(target))
                {
                    _insertIndex--;
                }
            }
        }

        private void SpTools_OnDrop(object sender, DragEventArgs e)
        {
            if (!_isDragging)
            {
                return;
            }
            // Dropping onto the empty area of SpTools is refused with a prompt asking for the
            // button to be dropped into the toolbar.
            if (Equals(SpTools, e.Source))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("PrepareCenter_DragIntoToolbar"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            var target = e.Source as AiCheckBox;
            // Dropping a tool onto a button carrying the same tool, such as its own clone, does
            // nothing.
            if (target != null && (ToolBarButtons)target.Tag == (ToolBarButtons)_dragTool.Tag)
            {
                return;
            }
            _isDragging = false;
            // spo is where the dragged button sits and spd is where the target sits. Either is
            // null for a palette button or a drop outside the panels, which picks one of the three
            // cases below.
            var spo = GetParentSp(_dragTool);
            var spd = GetParentSp(target);
            //原始     原始       目标
            //正常列   正常   正常
            //正常列   正常   扩展
            //扩展     正常      正常
            //???      正常      null
            //正常        null    正常   
            //扩展        null    正常   
            //??          null    扩展
            if (spo != null && spd != null)
            {
                // Moves a placed button. The index is applied after the removal, so within one
                // panel it refers to positions without the dragged button.
                spo.Children.Remove(_dragTool);
                spd.Children.Insert(_insertIndex, _dragTool);
                AdjustLayout();
            }
            else if (spd != null)
            {
                // Dragging from the palette onto a placed button adds a new clone, subject to the
                // same capacity, scan-capture and handwriting checks as TryAddButton.
                if (SpTools.Children.Count >= MaxNormalToolNum
                    && SpMoreTools2.Children.Count >= MaxMoreToolNum
                    && SpMoreTools1.Children.Count >= MaxMoreToolNum)
                {
                    MsgBoxService.ShowPopupMsg(RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_ToolsExceed, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    return;
                }
                if (CheckScanCapture(_dragTool)) { return; }
                if (CheckHandwrite(_dragTool))
                    return;
                var newBtn = CloneButton(_dragTool);
                spd.Children.Insert(_insertIndex, newBtn);
                AdjustLayout();
            }
            else if (spo != null)
            {
                // Dragging a placed button off the panels removes it, unless it is one of the
                // protected tools.
                RemoveFrom(spo, _dragTool);
                AdjustLayout();
            }
        }

        #endregion Interface

        #region Event
        #region UI

        private void BtnDefault_OnClick(object sender, RoutedEventArgs e)
        {
            // The answer-mode defaults are chosen only in the MY_TEACH_COURSEWARES environment, in
            // lattice mode, with answer mode on. Every other case resets to the pad defaults.
            if (ContextService.AddInDataCtx.IsAnweModel
                && ContextService.AddInDataCtx.Environment == ResourceEnvironment.MY_TEACH_COURSEWARES
                && ContextService.AddInDataCtx.TeachModel == TeachModel.LatticeMode)
            {
                AiCheckBoxAnswer.IsChecked = true;
                // The click handler is called directly with null event args; it does not read
                // them.
                AiCheckBoxAnswer_OnClick(AiCheckBoxAnswer, null);
            }
            else
            {
                AiCheckBoxPad.IsChecked = true;
                AiCheckBoxPad_OnClick(AiCheckBoxPad, null);
            }
        }

        private void BtnRemove_OnClick(object sender, RoutedEventArgs e)
        {
            // Each panel drops its checked buttons, then a single AdjustLayout closes the gaps.
            RemoveFrom(SpMoreTools1);
            RemoveFrom(SpMoreTools2);
            RemoveFrom(SpTools);
            AdjustLayout();
        }

        private void BtnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            bool bExceed = false;
            // Every checked palette button is tried in ButtonList order. Once the panels are full,
            // later ones are only unchecked and the exceed prompt is shown once.
            foreach (var toolButton in ButtonList)
            {
                if (toolButton.IsChecked.HasValue)
                {
                    if (toolButton.IsChecked.Value)
                    {
                        TryAddButton(toolButton, ref bExceed);
                    }
                }
            }
            if (bExceed)
            {
                MsgBoxService.ShowPopupMsg(RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_ToolsExceed, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
        }

        private void CheckBox_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            bool bExceed = false;
            TryAddButton(sender as AiCheckBox, ref bExceed);
            if (bExceed)
            {
                MsgBoxService.ShowPopupMsg(RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_ToolsExceed, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
            // Marked handled so the double-click does not go on to other handlers.
            e.Handled = true;
        }

        private void SelectCheckBox_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var akb = sender as AiCheckBox;
            if (akb == null) { return; }
            var tool = (ToolBarButtons)akb.Tag;
            // Double-clicking a placed clone removes it, except for Return, EndClass and Config,
            // which only show a prompt.
            if (tool == ToolBarButtons.Return)
            {
                MsgBoxService.ShowPopupMsg(RalmeNix.PrepareCenter.Language.LanguageFactory.LanguageKeys.PrepareCenter_CantRemoveChangeModeTool, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            if (tool == ToolBarButtons.EndClass)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("PrepareCenter_CantRemoveFinishClassButton"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            if (tool == ToolBarButtons.Config)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("PrepareCenter_CantRemoveSetButton"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            akb.PreviewMouseUp -= CheckBox_OnPreviewMouseUp;
            akb.PreviewMouseDown -= CheckBox_OnPreviewMouseDown;
            akb.PreviewMouseMove -= CheckBox_OnPreviewMouseMove;
            akb.MouseDoubleClick -= SelectCheckBox_OnMouseDoubleClick;
            if (SpTools.Children.Contains(akb))
            {
                SpTools.Children.Remove(akb);
            }
            else if (SpMoreTools2.Children.Contains(akb))
            {
                SpMoreTools2.Children.Remove(akb);
            }
            else if (SpMoreTools1.Children.Contains(akb))
            {
                SpMoreTools1.Children.Remove(akb);
            }
            AdjustLayout();
            // The tool's palette source is re-enabled after the layout has been rebalanced.
            var srcBtn = ButtonList.FirstOrDefault(o => (ToolBarButtons)o.Tag == tool);
            if (srcBtn != null)
            {
                srcBtn.IsEnabled = true;
            }
        }

        private void AiCheckBoxPad_OnClick(object sender, RoutedEventArgs e)
        {
            // The two mode checkboxes act as a pair: the chosen one stops taking clicks so it
            // cannot be unchecked, and the other is unchecked. SetDefault then rebuilds the panels
            // from the defaults for pad mode.
            AiCheckBoxPad.IsHitTestVisible = false;
            AiCheckBoxAnswer.IsHitTestVisible = true;
            AiCheckBoxAnswer.IsChecked = false;
            SetDefault(true, false);
        }

        private void AiCheckBoxAnswer_OnClick(object sender, RoutedEventArgs e)
        {
            // Mirror of AiCheckBoxPad_OnClick, rebuilding the panels from the defaults for answer
            // mode.
            AiCheckBoxAnswer.IsHitTestVisible = false;
            AiCheckBoxPad.IsHitTestVisible = true;
            AiCheckBoxPad.IsChecked = false;
            SetDefault(true, true);
        }

        #endregion UI

        private void TeachSetView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The larger spacing and sizes apply only in the MY_TEACH_COURSEWARES environment. The
            // mode switch is hidden there, so the layout mode cannot be changed from this view.
            if (ContextService.AddInDataCtx.Environment != ResourceEnvironment.MY_TEACH_COURSEWARES)
            {
                return;
            }
            GrdContent.VerticalAlignment = VerticalAlignment.Center;
            ScrollViewerTouch.Margin = new Thickness(80, 20, 80, 20);
            SpOperate.Margin = new Thickness(64, 0, 64, 0);
            BtnAdd.Width = 90;
            TxtAdd.FontSize = 18;
            PathAdd.Width = 16;
            PathAdd.Height = 16;
            BtnAdd.Height = 38;
            BtnRemove.Width = 90;
            TxtRemove.FontSize = 18;
            BtnDefault.FontSize = 14;
            PathRemove.Width = 16;
            PathRemove.Height = 16;
            BtnRemove.Height = 38;
            GrdSwitchMode.Visibility = Visibility.Collapsed;
        }
        #endregion Event
    }

}
