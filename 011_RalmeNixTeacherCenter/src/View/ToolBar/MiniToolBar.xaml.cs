/*
 * Builds and runs a vertical teaching toolbar. LoadTools reads the configured tool list and
 * creates a TeachToolBarButton for each enum value through AppendTool and GenerateToolButton. It
 * spreads them over a main panel (SpTools) and two overflow panels (SpMoreTools2, then
 * SpMoreTools1) that open from BtnMore. The Buttons dictionary and each button's Tag both map back
 * to the ToolBarButtons value, which later lookups use to change enabled, working and warning
 * states. On Loaded the control finds its AiDesktopWindow, builds the tools and subscribes to
 * messenger messages about broadcast, pad sync, lock and warnings; on Unloaded it unsubscribes.
 * Switching between small and big mode moves buttons between panels, and the collapsed side handle
 * can be dragged vertically.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AddinService.Enum.Business;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.TeacherCenter.Controls;
using RalmeNix.TeacherCenter.Enum;
using RalmeNix.TeacherCenter.Helper;
using RalmeNix.TeacherCenter.Models;
using RalmeNix.TeacherCenter.View.SubView;
using RalmeNix.UIResources.Controls;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using AddinService.Enum;

namespace RalmeNix.TeacherCenter.View.ToolBar
{
    /// <summary>
    /// MiniToolBar.xaml 的交互逻辑
    /// </summary>
    public partial class MiniToolBar : UserControl
    {
        /// <summary>
        /// The hosting window, found in the loaded handler. Its ToolbarViewModel supplies the
        /// small/big mode and the more-panel state read throughout this class, so the layout and
        /// handler methods expect this field to be set.
        /// </summary>
        private AiDesktopWindow _desktopWindow;
        /// <summary>
        /// Holds the click handlers wired in AppendTool. It receives the window and registers its
        /// own messages on load, and is disposed on unload.
        /// </summary>
        private readonly TeachButtonEventHandler _eventHandler;
        /// <summary>
        /// Maps each created tool to its button so state updates can reach it without scanning
        /// panels. AppendTool overwrites the entry when a tool is added again, and lookups skip
        /// tools that were never created.
        /// </summary>
        public Dictionary<ToolBarButtons, TeachToolBarButton> Buttons;

        #region 拖拽右侧tabbar

        /// <summary>
        /// Pointer position at the previous step of a drag of the collapsed handle, in
        /// RightDragCanvas coordinates. Each move adds the difference between the new position and
        /// this one to _canvasTop.
        /// </summary>
        private Point _basePoint = new Point();
        /// <summary>
        /// Latest pointer position, compared with the new one so a move event without a change in
        /// position is ignored.
        /// </summary>
        private Point _movePoint = new Point();
        /// <summary>
        /// Running top offset of the dragged handle inside the canvas, kept between 0 and the
        /// canvas height minus the handle height.
        /// </summary>
        private double _canvasTop;
        /// <summary>
        /// Set once the handle has actually been dragged. The mouse-up handler uses it to mark the
        /// event handled, so a drag is not also taken as a click.
        /// </summary>
        private bool _moved;

        #endregion

        /// <summary>
        /// The event handler is created here but only receives the window later, in the loaded
        /// handler.
        /// </summary>
        public MiniToolBar()
        {
            InitializeComponent();
            _eventHandler = new TeachButtonEventHandler();
            Buttons = new Dictionary<ToolBarButtons, TeachToolBarButton>();
        }

        /// <summary>
        /// Shows the full toolbar and hides the canvas holding the expand handle. Hide does the
        /// reverse, so exactly one of the two is visible after either call.
        /// </summary>
        public void Show()
        {
            ViewBoxWhole.Visibility = Visibility.Visible;
            RightDragCanvas.Visibility = Visibility.Collapsed;
        }

        public void Hide()
        {
            ViewBoxWhole.Visibility = Visibility.Collapsed;
            RightDragCanvas.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Fills the main panel in configured order until it holds the mode's tool count, then
        /// sends the rest of BasePath, followed by all of MorePath, to the overflow panels. For
        /// example, if the limit were 6 and BasePath listed 8 tools with one hidden, the first 6
        /// shown go to SpTools and the seventh goes to the more panel.
        /// </summary>
        public void LoadTools()
        {
            // All three panels are emptied first, so a repeated call rebuilds the bar rather than
            // appending to it.
            SpTools.Children.Clear();
            SpMoreTools1.Children.Clear();
            SpMoreTools2.Children.Clear();

            // A config without a BasePath is reset to defaults before use. MorePath may still be
            // null, which is handled below.
            var toolsConfig = TeacherCenterBootstrapper.TeacherContext.SystemConfig.TeachConfig;
            if (toolsConfig.BasePath == null)
            {
                toolsConfig.SetDefault();
            }
            // The mode flag is copied from the stored config into the view model before any button
            // is built, because GenerateToolButton and AppendTool read it for sizes and placement.
            _desktopWindow.ToolbarViewModel.IsSmallModel = TeacherCenterBootstrapper.TeacherContext.SystemConfig.TeachConfig.IsSmallModel;
            var filledToolCount = _desktopWindow.ToolbarViewModel.IsSmallModel ? TeachToolbarHelper.SmallModeToolCount : TeachToolbarHelper.BigModeToolCount;
            var moreTools = new List<ToolBarButtons>();
            foreach (ToolBarButtons basePath in toolsConfig.BasePath)
            {
                if (HidenIfInEcp(basePath))
                {
                    continue;
                }
                // The limit is checked against the panel's child count, so tools for which
                // AppendTool creates no button do not use up a main-panel slot.
                if (SpTools.Children.Count >= filledToolCount)
                {
                    moreTools.Add(basePath);
                }
                else
                {
                    AppendTool(basePath);
                }
            }
            // Overflowing base tools are added before the MorePath tools, so they come first in
            // the overflow panels.
            if (moreTools.Count > 0)
            {
                foreach (var childTool in moreTools)
                {
                    if (HidenIfInEcp(childTool))
                    {
                        continue;
                    }
                    AppendTool(childTool, true);
                }
            }
            // With no MorePath the method returns here: it skips the small-mode FlowToolButtons
            // pass but still lays out the bar.
            if (toolsConfig.MorePath == null || toolsConfig.MorePath.Count <= 0)
            {
                AdjustToolbarPosition(true);
                return;
            }
            foreach (ToolBarButtons childTool in toolsConfig.MorePath)
            {
                if (HidenIfInEcp(childTool))
                {
                    continue;
                }
                AppendTool(childTool, true);
            }
            // In small mode the main panel is topped up from the front of SpMoreTools2, and
            // SpMoreTools1 is drained into SpMoreTools2 (see FlowToolButtons with false).
            if (_desktopWindow.ToolbarViewModel.IsSmallModel)
            {
                FlowToolButtons(false);
            }
            // Passing true also refreshes enabled states and icons through RefreshButtonState.
            AdjustToolbarPosition(true);
        }

        /// <summary>
        /// Returns true only when the portal login type string equals the CLASSFROM_ECP value. In
        /// that case the eight listed classroom tools are left out of the bar; under any other
        /// login type no tool is hidden.
        /// </summary>
        private bool HidenIfInEcp(ToolBarButtons tool)
        {
            if (!ServerUriService.protalLoginType.Equals(ServerUriService.PortalType.CLASSFROM_ECP.EnumToString()))
            {
                return false;
            }

            return tool == ToolBarButtons.Lock ||
                   tool == ToolBarButtons.PadSync ||
                   tool == ToolBarButtons.Projection ||
                   tool == ToolBarButtons.ScreenCast ||
                   tool == ToolBarButtons.Question ||
                   tool == ToolBarButtons.Material||
                   tool == ToolBarButtons.RollCall||
                   tool == ToolBarButtons.RaiseHand;
        }

        /// <summary>
        /// Searches the main panel, then SpMoreTools1, then SpMoreTools2, and returns the first
        /// button whose Tag equals the tool, or null. Each child is cast directly to
        /// TeachToolBarButton and its Tag to ToolBarButtons, so every child of these panels is
        /// expected to be a button tagged by AppendTool.
        /// </summary>
        private TeachToolBarButton GetToolButton(ToolBarButtons tool)
        {
            foreach (TeachToolBarButton element in SpTools.Children)
            {
                if ((ToolBarButtons)element.Tag == tool)
                {
                    return element;
                }
            }
            foreach (TeachToolBarButton element in SpMoreTools1.Children)
            {
                if ((ToolBarButtons)element.Tag == tool)
                {
                    return element;
                }
            }
            foreach (TeachToolBarButton element in SpMoreTools2.Children)
            {
                if ((ToolBarButtons)element.Tag == tool)
                {
                    return element;
                }
            }
            return null;
        }

        /// <summary>
        /// Maps a state to the button's working flag and enabled state. Normal enables and clears
        /// working; Working enables and sets working; Disable clears working and disables. A tool
        /// with no button, or any other enum value, leaves the bar unchanged.
        /// </summary>
        public void RefreshToolsState(ToolBarButtons tool, ToolStateEnum state)
        {
            var toolButton = GetToolButton(tool);
            if (toolButton == null)
            {
                return;
            }
            switch (state)
            {
                case ToolStateEnum.Normal:
                    toolButton.ManualEnable();
                    toolButton.IsWorking = false;
                    break;
                case ToolStateEnum.Working:
                    toolButton.IsWorking = true;
                    toolButton.ManualEnable();
                    break;
                case ToolStateEnum.Disable:
                    toolButton.IsWorking = false;
                    toolButton.ManualEnable(false);
                    break;
            }
        }


        #region 底部工具渲染
        /// <summary>
        /// In small mode the label is emptied, leaving the tooltip as the only text. When content
        /// is given, it opens on mouse enter and, if bAutoCollapse is set, closes when the pointer
        /// leaves it.
        /// </summary>
        private TeachToolBarButton GenerateToolButton(string strName, string textKey, string imgName, UserControl content = null, bool bHasTitle = false, bool bAutoCollapse = true)
        {
            // Size follows the current mode, the label and the tooltip come from the same language
            // key, and imgName is appended to the toolbar image folder in the UIResources
            // assembly.
            var btn = new TeachToolBarButton
            {
                Width = _desktopWindow.ToolbarViewModel.IsSmallModel ? TeachToolbarHelper.SmallModeButtonWidth : TeachToolbarHelper.BigModeButtonWidth,
                Height = _desktopWindow.ToolbarViewModel.IsSmallModel ? TeachToolbarHelper.SmallModeButtonHeight : TeachToolbarHelper.BigModeButtonHeight,
                HasTitle = bHasTitle,
                PopPosition = DockPositionEnum.Left,
                Name = strName,
                Text = LanguageFactory.GetStringByKey(textKey),
                ToolTip = LanguageFactory.GetStringByKey(textKey),
                NormalImage = new Uri("pack://application:,,,/RalmeNix.UIResources;component/Resources/Images/Toolbar/" + imgName, UriKind.RelativeOrAbsolute),
            };
            if (_desktopWindow.ToolbarViewModel.IsSmallModel)
            {
                btn.Text = "";
            }
            if (content == null)
            {
                return btn;
            }
            btn.MenuContent = content;
            btn.NotifyOpenWithMouseEnter = true;
            if (bAutoCollapse)
            {
                // The handler captures btn, so leaving the content closes the popup of the button
                // it was built for. It is attached once for each created button.
                content.MouseLeave += (sender, args) =>
                {
                    btn.IsOpen = false;
                };
            }
            return btn;

        }
        /// <summary>
        /// Creates, configures and places the button for one tool. Class-only tools are enabled
        /// only when the teach model is Normal. Tools with a config popup bind IsWorking two-way to
        /// a view-model property resolved through the inherited DataContext. Values without a case
        /// leave btn null, and the method returns without adding anything. bInMore selects the
        /// overflow panels instead of the main one.
        /// </summary>
        private void AppendTool(ToolBarButtons tool, bool bInMore = false)
        {
            if (tool == ToolBarButtons.None)
            {
                return;
            }
            bool isClassModel = TeacherCenterBootstrapper.TeacherContext.TeachModel == TeachModel.Normal;
            TeachToolBarButton btn = null;
            switch (tool)
            {
                case ToolBarButtons.Brush:
                    var brushContentView = new BrushConfigView(_desktopWindow);
                    btn = GenerateToolButton("BtnBrush", "GlobalLanguage_Brush", "paint_brush.png", brushContentView);
                    // TwoWay keeps the button's working highlight and IsBrushWorking in step in
                    // both directions. The eraser and magnifier bindings follow the same pattern
                    // with their own properties.
                    var brushWorkingBinding = new Binding("IsBrushWorking") { Mode = BindingMode.TwoWay };
                    btn.SetBinding(TeachToolBarButton.IsWorkingProperty, brushWorkingBinding);
                    btn.Click += _eventHandler.BtnBrush_OnClick;
                    break;
                case ToolBarButtons.Eraser:
                    var eraserContentView = new EraserConfigView(_desktopWindow);
                    btn = GenerateToolButton("BtnEraser", "GlobalLanguage_Eraser", "eraser.png", eraserContentView);
                    var eraserWorkingBinding = new Binding("IsEraserWorking") { Mode = BindingMode.TwoWay };
                    btn.SetBinding(TeachToolBarButton.IsWorkingProperty, eraserWorkingBinding);
                    btn.Click += _eventHandler.BtnEraser_OnClick;
                    break;
                case ToolBarButtons.Curtain:
                    btn = GenerateToolButton("BtnCurtain", "GlobalLanguage_Curtain", "curtain.png");
                    btn.Click += _eventHandler.BtnCurtain_OnClick;
                    break;
                case ToolBarButtons.Spotlight:
                    var spotlightContentView = new SpotLightConfigView(_desktopWindow);
                    btn = GenerateToolButton("BtnSpotlight", "GlobalLanguage_Spotlight", "spotlight.png", spotlightContentView);
                    // Besides the popup opening on mouse enter, this extra handler reopens the
                    // config popup when the spotlight is already visible.
                    btn.MouseEnter += BtnSpotlight_OnMouseEnter;
                    btn.Click += _eventHandler.BtnSpotlight_OnClick;
                    break;
                case ToolBarButtons.Magnify:
                    var magnifyContentView = new MagnifyConfigView(_desktopWindow);
                    btn = GenerateToolButton("BtnMagnify", "GlobalLanguage_Magnifier", "magnifier.png", magnifyContentView);
                    var magnifyWorkingBinding = new Binding("IsMagnifyWorking") { Mode = BindingMode.TwoWay };
                    btn.SetBinding(TeachToolBarButton.IsWorkingProperty, magnifyWorkingBinding);
                    btn.Click += _eventHandler.BtnMagnify_OnClick;
                    break;
                case ToolBarButtons.Handwrite:
                    btn = GenerateToolButton("BtnWhiteboard", "GlobalLanguage_Handwrite", "handwriting_board.png");
                    // ClickDelayTime is set only for some tools, with values of 300, 1000, 2000 or
                    // 3000. The rest keep the button's default value.
                    btn.ClickDelayTime = 1000;
                    btn.Click += _eventHandler.BtnHandwriting_OnClick;
                    break;
                case ToolBarButtons.RaiseHand:
                    btn = GenerateToolButton("BtnRaiseHand", "GlobalLanguage_RaiseHand", "hands_up.png");
                    btn.IsEnabled = isClassModel;
                    btn.Click += _eventHandler.BtnRaiseHand_OnClick;
                    break;
                case ToolBarButtons.Vote:
                    btn = GenerateToolButton("BtnVote", "GlobalLanguage_Vote", "vote.png");
                    btn.IsEnabled = isClassModel;
                    btn.Click += _eventHandler.BtnVote_OnClick;
                    break;
                case ToolBarButtons.Lock:
                    btn = GenerateToolButton("BtnLock", "GlobalLanguage_ClassLock", "lock.png");
                    btn.IsEnabled = isClassModel;
                    btn.ClickDelayTime = 300;
                    // Lock shows as working when the class lock is already open, so a rebuilt bar
                    // reflects the current lock state.
                    btn.IsWorking = isClassModel && TeacherCenterBootstrapper.TeacherContext.IsClassLockOpen;
                    btn.Click += _eventHandler.BtnLock_OnClick;
                    break;
                case ToolBarButtons.RollCall:
                    btn = GenerateToolButton("BtnRollCall", "GlobalLanguage_RollCall", "random_call.png");
                    btn.IsEnabled = isClassModel;
                    btn.Click += _eventHandler.BtnRollCall_OnClick;
                    break;
                case ToolBarButtons.StudentComment:
                    btn = GenerateToolButton("BtnStudentComment", "GlobalLanguage_StudentComment", "student_comment.png");
                    btn.IsEnabled = isClassModel;
                    btn.Click += _eventHandler.BtnStudentComment_OnClick;
                    break;
                case ToolBarButtons.GroupComment:
                    btn = GenerateToolButton("BtnGroupComment", "GlobalLanguage_GroupComment", "group_comment.png");
                    btn.IsEnabled = isClassModel;
                    btn.Click += _eventHandler.BtnGroupComment_OnClick;
                    break;
                case ToolBarButtons.PadSync:                    
                    btn = GenerateToolButton("BtnPadSync", "GlobalLanguage_PadSync", "synchronous_book.png");
                    btn.ClickDelayTime = 3000;
                    // Pad sync and screen broadcast exclude each other. Pad sync is disabled while
                    // the screen is open or a custom book is in use, and ScreenCast below is
                    // disabled while pad sync is open. The message handlers further down apply the
                    // same rule when either state changes.
                    btn.IsEnabled = isClassModel && !TeacherCenterBootstrapper.TeacherContext.IsScreenOpen && !TeacherCenterBootstrapper.TeacherContext.IsUseDefineBook;
                    btn.IsWorking = isClassModel && TeacherCenterBootstrapper.TeacherContext.IsSyncPadOpen;
                    btn.Click += _eventHandler.BtnSyncBook_OnClick;
                    break;
                case ToolBarButtons.Projection:
                    btn = GenerateToolButton("BtnProjection", "GlobalLanguage_ClassProjection", "projection.png");
                    btn.IsEnabled = isClassModel;
                    btn.Click += _eventHandler.BtnProjection_OnClick;
                    break;
                case ToolBarButtons.ScreenCast:
                    btn = GenerateToolButton("BtnScreenCast", "GlobalLanguage_ScreenRoute", "screen_broadcast.png");
                    btn.ClickDelayTime = 2000;
                    btn.IsEnabled = isClassModel && !TeacherCenterBootstrapper.TeacherContext.IsSyncPadOpen;
                    btn.IsWorking = isClassModel && TeacherCenterBootstrapper.TeacherContext.IsScreenOpen;
                    btn.Click += _eventHandler.BtnBroadCast_OnClick;
                    break;
                case ToolBarButtons.Question:
                    btn = GenerateToolButton("BtnQuestion", "GlobalLanguage_ClassQuestion", "question.png");
                    btn.IsEnabled = isClassModel;
                    btn.Click += _eventHandler.BtnQuestion_OnClick;
                    break;
                case ToolBarButtons.ScanCapture:
                    btn = GenerateToolButton("BtnScanCapture", "GlobalLanguage_ScanCapture", "normal_scaner.png");
                    btn.Click += _eventHandler.BtnScanCapture_OnClick;
                    break;
                case ToolBarButtons.MindMap:
                    btn = GenerateToolButton("BtnMindMap", "GlobalLanguage_MindMap", "thinking_chart.png");
                    btn.ClickDelayTime = 1000;
                    btn.Click += _eventHandler.BtnMindMap_OnClick;
                    break;
                case ToolBarButtons.Calc:
                    btn = GenerateToolButton("BtnCalc", "GlobalLanguage_Calc", "calc.png");
                    btn.Click += _eventHandler.BtnCalc_OnClick;
                    break;
                case ToolBarButtons.Clock:
                    btn = GenerateToolButton("BtnClock", "GlobalLanguage_Clock", "clock.png");
                    btn.Click += _eventHandler.BtnClock_OnClick;
                    break;
                case ToolBarButtons.GeoPanel:
                    btn = GenerateToolButton("BtnGeoPanel", "GlobalLanguage_Geometry", "geometer_sketchpad.png");
                    btn.ClickDelayTime = 1000;
                    btn.Click += _eventHandler.BtnGeoPanel_OnClick;
                    break;
                case ToolBarButtons.SubjectTool:
                    btn = GenerateToolButton("BtnSubjectTool", "GlobalLanguage_SubjectTools", "subject_tool.png");
                    // Subject tools get no click handler; the button only opens its sub view as a
                    // titled popup.
                    var subjectToolSubContent = new SubjectToolSubView();
                    btn.HasTitle = true;
                    btn.MenuContent = subjectToolSubContent;
                    break;
                case ToolBarButtons.Material:
                    btn = GenerateToolButton("BtnLearn", "GlobalLanguage_Learn", "learning_materials.png");
                    btn.IsEnabled = isClassModel;
                    btn.Click += _eventHandler.BtnLearning_OnClick;
                    break;
                case ToolBarButtons.WorksLibrary:
                    btn = GenerateToolButton("BtnWorksLibrary", "GlobalLanguage_WorksLibrary", "WorksLibrary.png");
                    btn.ManualEnable(isClassModel);
                    btn.Click += _eventHandler.BtnWorkLibrary_OnClick;
                    break;
                case ToolBarButtons.SwitchBook:
                    btn = GenerateToolButton("BtnSwitchBook", "GlobalLanguage_Bookshelf", "switch_textbooks.png");
                    btn.ManualEnable(isClassModel);
                    btn.Click += _eventHandler.BtnSwitchBook_OnClick;
                    break;
                case ToolBarButtons.Reset:
                    // Passing null content makes GenerateToolButton return a plain button. The
                    // courseware popup, if any, is attached below.
                    btn = GenerateToolButton("BtnReset", "GlobalLanguage_ReturnCourse", "reset_courseware.png", null, false, false);
                    btn.ClickDelayTime = 1000;
                    // The button is disabled when there is no lesson package, no resource list, or
                    // an empty list. With more than one resource it opens a CoursewareSubView;
                    // with exactly one, a click goes straight to the courseware handler. For
                    // example, a package with 3 resources gets the sub view and no click handler.
                    if (TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage == null
                        || TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.resourceList == null
                        || !TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.resourceList.Any())
                    {
                        btn.ManualEnable(false);
                    }
                    else
                    {
                        btn.ManualEnable();
                        if (TeacherCenterBootstrapper.TeacherContext.CurrentLessonPackage.resourceList.Count > 1)
                        {
                            var coursewareSubContent = new CoursewareSubView(_desktopWindow);
                            btn.HasTitle = false;
                            btn.MenuContent = coursewareSubContent;
                        }
                        else
                        {
                            btn.Click += _eventHandler.BtnCourseware_OnClick;
                        }
                    }
                    break;
                case ToolBarButtons.Textbook:
                    btn = GenerateToolButton("BtnReturnBook", "GlobalLanguage_ReturnBook", "return_book.png");
                    btn.Click += _eventHandler.BtnBook_OnClick;
                    break;
                case ToolBarButtons.Return:                    
                    btn = GenerateToolButton("BtnReturn", "GlobalLanguage_ComputerDesc", "computer.png");
                    btn.ClickDelayTime = 1000;
                    btn.Click += _eventHandler.BtnDesk_OnClick;
                    break;
                case ToolBarButtons.EndClass:
                    {
                        // The label key depends on the teach model: Normal gets the break label,
                        // and any other model gets the end-preview label.
                        var args = TeacherCenterBootstrapper.TeacherContext.TeachModel == TeachModel.Normal ? "GlobalLanguage_Break" : "TeacherCenter_EndPreview";
                        btn = GenerateToolButton("BtnEndClass", args, "finish_class.png");
                        btn.Click += _eventHandler.BtnEndClass_OnClick;
                        break;
                    }
                case ToolBarButtons.SmartExam:
                    btn = GenerateToolButton("BtnSmartExam", "GlobalLanguage_SmartExam", "smartexam.png");
                    btn.IsEnabled = isClassModel;
                    btn.Click += _eventHandler.BtnSmartExam_OnClick;
                    break;
                case ToolBarButtons.Config:
                    btn = GenerateToolButton("BtnConfig", "GlobalLanguage_Config", "setting.png");
                    btn.Click += _eventHandler.BtnConfig_OnClick;
                    break;
                case ToolBarButtons.SeatTable:
                    btn = GenerateToolButton("BtnSeatTable", "GlobalLanguage_SeatTable", "seat_table.png");
                    btn.Click += _eventHandler.BtnSeatTable_OnClick;
                    break;
                case ToolBarButtons.ClassTest:
                    btn = GenerateToolButton("BtnClassTest", "GlobalLanguage_ClassTest", "class_test.png");
                    btn.Click += _eventHandler.BtnClassTest_OnClick;
                    break;
            }
            if (btn == null)
            {
                return;
            }
            // The Tag holds the enum value that GetToolButton, the warning handlers and
            // IsConfigButton match on.
            Buttons[tool] = btn;
            btn.Tag = tool;
            if (bInMore)
            {
                // In big mode, once SpMoreTools2 holds BigModeMoreCount buttons, further overflow
                // is appended to SpMoreTools1. In small mode overflow goes to SpMoreTools2 here,
                // and FlowToolButtons rebalances it later.
                if (!_desktopWindow.ToolbarViewModel.IsSmallModel && SpMoreTools2.Children.Count >= TeachToolbarHelper.BigModeMoreCount)
                {
                    SpMoreTools1.Children.Add(btn);
                    return;
                }
                // When the last button in the panel is Config, it stays last and the new button is
                // inserted just before it. For example, adding Clock to [Calc, Config] gives
                // [Calc, Clock, Config].
                if (SpMoreTools2.Children.Count > 0 && IsConfigButton(SpMoreTools2.Children[SpMoreTools2.Children.Count - 1] as TeachToolBarButton))
                {
                    SpMoreTools2.Children.Insert(SpMoreTools2.Children.Count - 1, btn);
                    return;
                }
                SpMoreTools2.Children.Add(btn);
            }
            else
            {
                // Same rule for the main panel: Config stays at its end when present.
                if (SpTools.Children.Count > 0 && IsConfigButton(SpTools.Children[SpTools.Children.Count - 1] as TeachToolBarButton))
                {
                    SpTools.Children.Insert(SpTools.Children.Count - 1, btn);
                    return;
                }
                SpTools.Children.Add(btn);
            }
        }

        /// <summary>
        /// Compares the boxed enum values with Equals, so a null Tag gives false. btn itself must
        /// not be null.
        /// </summary>
        private bool IsConfigButton(TeachToolBarButton btn)
        {
            return Equals(btn.Tag, ToolBarButtons.Config);
        }
        #endregion

        /// <summary>
        /// Runs the update through DispatcherUtils before touching the button. In the Normal state
        /// the Return button gets the computer-desk label and icon; in any other state it gets the
        /// school-center label and its own icon. In small mode the label is blanked again right
        /// after being set.
        /// </summary>
        private void TeachStateChangeCallback(TeachState state)
        {
            DispatcherUtils.Invoke(() =>
            {
                if (Buttons.ContainsKey(ToolBarButtons.Return))
                {
                    Buttons[ToolBarButtons.Return].Text = LanguageFactory.GetStringByKey(state == TeachState.Normal ? "GlobalLanguage_ComputerDesc" : "GlobalLanguage_AiSchoolCenter");
                    if (_desktopWindow.ToolbarViewModel.IsSmallModel)
                    {
                        Buttons[ToolBarButtons.Return].Text = "";
                    }
                    Buttons[ToolBarButtons.Return].NormalImage = new Uri("pack://application:,,,/RalmeNix.UIResources;component/Resources/Images/Toolbar/" + (state == TeachState.Normal ? "computer.png" : "ralmenix.png"), UriKind.RelativeOrAbsolute);
                }
            });
        }

        //处理大屏同屏
        private void ScreenBroadcastStateChanged(string state)
        {
            DispatcherUtils.Invoke(() =>
            {
                RefreshToolsState(ToolBarButtons.ScreenCast, state == "0" ? ToolStateEnum.Normal : ToolStateEnum.Working);
                RefreshToolsState(ToolBarButtons.PadSync, state == "0" && !TeacherCenterBootstrapper.TeacherContext.IsUseDefineBook ? ToolStateEnum.Normal : ToolStateEnum.Disable);
            });
        }

        //处理平板同步管控
        private void SyncPadStateChanged(string state)
        {
            DispatcherUtils.Invoke(() =>
            {
                RefreshToolsState(ToolBarButtons.PadSync, state == "0" ? TeacherCenterBootstrapper.TeacherContext.IsUseDefineBook ? ToolStateEnum.Disable : ToolStateEnum.Normal : ToolStateEnum.Working);
                RefreshToolsState(ToolBarButtons.ScreenCast, state == "0" ? ToolStateEnum.Normal : ToolStateEnum.Disable);
            });
        }

        /// <summary>
        /// "0" clears the lock button's working state; any other value marks it working.
        /// </summary>
        private void LockScreenStateChanged(string state)
        {
            DispatcherUtils.Invoke(() =>
            {
                RefreshToolsState(ToolBarButtons.Lock, state == "0" ? ToolStateEnum.Normal : ToolStateEnum.Working);
            });
        }

        //处理其它子工具被打开，消息传递
        private void ChildToolOpenedCallback(UIElement btn)
        {
            if (SpTools.Children.Contains(btn))
            {
                _desktopWindow.ToolbarViewModel.IsMoreToolExpand = false;
            }
        }

        /// <summary>
        /// Applies the current mode's size to one button: small mode empties the label, and big
        /// mode restores it with RecoverText. Children that are not TeachToolBarButton are ignored.
        /// </summary>
        private void AdjustButtonStyle(object obj)
        {
            var btn = obj as TeachToolBarButton;
            if (btn == null)
            {
                return;
            }
            if (_desktopWindow.ToolbarViewModel.IsSmallModel)
            {
                btn.Text = "";
                btn.Height = TeachToolbarHelper.SmallModeButtonHeight;
                btn.Width = TeachToolbarHelper.SmallModeButtonWidth;
            }
            else
            {
                btn.RecoverText();
                btn.Height = TeachToolbarHelper.BigModeButtonHeight;
                btn.Width = TeachToolbarHelper.BigModeButtonWidth;
            }
        }

        //刷新位置
        private void AdjustToolbarPosition(bool bLoad = false)
        {
            if (bLoad)
            {
                RefreshButtonState();
            }
            foreach (var element in SpTools.Children)
            {
                AdjustButtonStyle(element);
            }
            foreach (var element in SpMoreTools2.Children)
            {
                AdjustButtonStyle(element);
            }
            foreach (var element in SpMoreTools1.Children)
            {
                AdjustButtonStyle(element);
            }

            if (_desktopWindow.ToolbarViewModel.IsSmallModel)
            {
                BtnMore.Text = "";
                SpTools.Width = TeachToolbarHelper.SmallModeButtonWidth;
                // If exactly one tool overflowed while the main panel is exactly full, that tool
                // moves to the end of the main panel. This leaves SpMoreTools2 empty, which
                // collapses SpMoreGroup below.
                if (SpMoreTools2.Children.Count == 1 && SpTools.Children.Count == TeachToolbarHelper.SmallModeToolCount)
                {
                    var btn = SpMoreTools2.Children[0] as TeachToolBarButton;
                    if (btn != null)
                    {
                        SpMoreTools2.Children.Remove(btn);
                        SpTools.Children.Add(btn);
                    }
                }

            }
            else
            {
                BtnMore.Text = LanguageFactory.GetStringByKey("GlobalLanguage_More");
                SpTools.Width = TeachToolbarHelper.BigModeButtonWidth;
                if (SpMoreTools2.Children.Count == 1 && SpTools.Children.Count == TeachToolbarHelper.BigModeToolCount)
                {
                    var btn = SpMoreTools2.Children[0] as TeachToolBarButton;
                    if (btn != null)
                    {
                        SpMoreTools2.Children.Remove(btn);
                        SpTools.Children.Add(btn);
                    }
                }
            }
            // The more grid's margin depends on this exact count in small mode: 14 buttons pull it
            // up by 10, and anything else gives a bottom margin of 24.
            if (SpMoreTools2.Children.Count == 14 && _desktopWindow.ToolbarViewModel.IsSmallModel)
            {
                GrdMoreTools.Margin = new Thickness(0, -10, 0, 0);
            }
            else
            {
                GrdMoreTools.Margin = new Thickness(0, 0, 0, 24);
            }
            var sysDpiSize = ScreenUtils.SysDpiSize;
            // The more group is shown only when SpMoreTools2 has buttons; buttons in SpMoreTools1
            // alone do not count.
            var bHaveMoreTools = SpMoreTools2.Children.Count > 0;
            SpMoreGroup.Visibility = !bHaveMoreTools ? Visibility.Collapsed : Visibility.Visible;
            // Screen height is divided by the DPI factor, and the 780 threshold is scaled the same
            // way, so the choice between 50 and 72 compares values in the same units.
            var desktopHeight = ScreenUtils.ScreenResolution.Height / sysDpiSize;
            //导播台检测点，假定分辨率1080P
            var topMargin = desktopHeight < 780 / sysDpiSize ? 50 : 72;
            topMargin = (int)(topMargin / sysDpiSize);
            // The height is 62 plus one step per slot: 64 + 4 in big mode or 46 + 4 in small mode,
            // with one extra slot for the more button when there is overflow. Example at factor 1
            // on a 1080 screen, big mode, 8 main buttons plus overflow: 62 + 68 × 9 = 674,
            // topMargin is 72 and offset is 203.
            var height = 62 + ((_desktopWindow.ToolbarViewModel.IsSmallModel ? 46 : 64) + 4) * (SpTools.Children.Count + (bHaveMoreTools ? 1 : 0));
            //中间部分相比整个高度，上下的比例偏差值
            var offset = (desktopHeight - height) / 2;
            // The smaller of the centring offset and topMargin is used, and both margins are
            // floored at 0, so a bar taller than the screen gets no negative margin. In the
            // example, actualTopMargin is 72 and actualBottomMargin is 1080 − 674 − 72 = 334.
            var actualTopMargin = offset < topMargin ? offset : topMargin;
            if (actualTopMargin < 0)
            {
                actualTopMargin = 0;
            }
            var actualBottomMargin = desktopHeight - height - actualTopMargin;
            if (actualBottomMargin < 0)
            {
                actualBottomMargin = 0;
            }
            // Thickness takes left, top, right, bottom, so actualBottomMargin is applied above the
            // view box and actualTopMargin below it. In the example that is 334 above and 72
            // below.
            ViewBoxWhole.Margin=new Thickness(0,actualBottomMargin,0,actualTopMargin);
            // With the same figures the expand handle's top is 1080 − 72 − 140 = 868.
            Canvas.SetTop(BtnRightExpand, desktopHeight - actualTopMargin - 140);
            // This runs last, so BtnMore's warning reflects the panels after any buttons have
            // moved.
            RefreshButtonMoreWarningState();
        }

        /// <summary>
        /// Collapses each listed tool that has a button. Null or empty lists, and tools that were
        /// never created, are ignored.
        /// </summary>
        private void HideButtons(List<ToolBarButtons> buttons)
        {
            if (buttons == null || buttons.Count == 0)
            {
                return;
            }
            foreach (ToolBarButtons btn in buttons)
            {
                if (!Buttons.ContainsKey(btn))
                {
                    continue;
                }
                Buttons[btn].Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same filtering as HideButtons, but the buttons are disabled instead of collapsed.
        /// </summary>
        private void DisableButtons(List<ToolBarButtons> buttons)
        {
            if (buttons == null || buttons.Count == 0)
            {
                return;
            }
            foreach (ToolBarButtons btn in buttons)
            {
                if (!Buttons.ContainsKey(btn))
                {
                    continue;
                }
                Buttons[btn].IsEnabled = false;
            }

        }

        /// <summary>
        /// This method only ever disables Handwrite, never re-enables it. The scan button is never
        /// disabled; it only switches between the normal and warning icons. The pad-sync and
        /// broadcast rules apply only in the Normal teach model, so other models return after the
        /// first two checks.
        /// </summary>
        public void RefreshButtonState()
        {
            if (!_desktopWindow.ToolbarViewModel.IsHandWriteEnable && Buttons.ContainsKey(ToolBarButtons.Handwrite))
            {
                Buttons[ToolBarButtons.Handwrite].IsEnabled = false;
            }
            //扫描拍照按钮图标现在时显色的，无需置灰
            if (Buttons.ContainsKey(ToolBarButtons.ScanCapture))
            {
                string imgUrl = _desktopWindow.ToolbarViewModel.IsScanCaptureEnable ? "pack://application:,,,/RalmeNix.UIResources;component/Resources/Images/Toolbar/normal_scaner.png" : "pack://application:,,,/RalmeNix.UIResources;component/Resources/Images/Toolbar/warning_scaner.png";
                Buttons[ToolBarButtons.ScanCapture].NormalImage = new Uri(imgUrl, UriKind.RelativeOrAbsolute);
            }
            if (TeacherCenterBootstrapper.TeacherContext.TeachModel != TeachModel.Normal)
            {
                return;
            }

            // While broadcasting, pad sync is disabled. Otherwise, in the Normal teach state, it
            // follows the custom-book flag, and in any other teach state its enabled value is left
            // as it was.
            if (Buttons.ContainsKey(ToolBarButtons.PadSync))
            {
                if (TeacherCenterBootstrapper.TeacherContext.IsScreenOpen)
                {
                    Buttons[ToolBarButtons.PadSync].IsEnabled = false;
                }
                else if (TeacherCenterBootstrapper.TeacherContext.TeachState == TeachState.Normal)
                {
                    Buttons[ToolBarButtons.PadSync].IsEnabled = !TeacherCenterBootstrapper.TeacherContext.IsUseDefineBook;
                }
            }

            if (Buttons.ContainsKey(ToolBarButtons.ScreenCast))
            {
                Buttons[ToolBarButtons.ScreenCast].IsEnabled = !TeacherCenterBootstrapper.TeacherContext.IsSyncPadOpen;
            }
        }

        /// <summary>
        /// Each message is unregistered for this instance immediately before this instance
        /// registers its handler for it. Every handler receives the typed payload published with
        /// that message.
        /// </summary>
        private void RegisterMsg()
        {
            var msger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            //课程状态发生改变
            msger.UnRegister(TeachCenterBookMsg.MSG_TEACHSTATECHANGED, this);
            msger.Register<TeachState>(TeachCenterBookMsg.MSG_TEACHSTATECHANGED, TeachStateChangeCallback, this);
            //同屏不能操作平板同步
            msger.UnRegister(TeachCenterBookMsg.MSG_SCREENBROADCAST, this);
            msger.Register<string>(TeachCenterBookMsg.MSG_SCREENBROADCAST, ScreenBroadcastStateChanged, this);
            //平板同步状态发生改变
            msger.UnRegister(TeachCenterBookMsg.MSG_SYNCPADTURN, this);
            msger.Register<string>(TeachCenterBookMsg.MSG_SYNCPADTURN, SyncPadStateChanged, this);
            //屏幕锁状态发生改变
            msger.UnRegister(TeachCenterBookMsg.MSG_LOCKSCREEN, this);
            msger.Register<string>(TeachCenterBookMsg.MSG_LOCKSCREEN, LockScreenStateChanged, this);
            msger.UnRegister(TeachCenterBookMsg.MSG_CHILDTOOLOPENED, this);
            msger.Register<UIElement>(TeachCenterBookMsg.MSG_CHILDTOOLOPENED, ChildToolOpenedCallback, this);
            msger.UnRegister(TeachCenterBookMsg.MSG_WARNING_VALUECHANGED, this);
            msger.Register<TeachToolBarButton>(TeachCenterBookMsg.MSG_WARNING_VALUECHANGED, ToolButtonWarningChanged, this);
            msger.UnRegister(TeachCenterBookMsg.MSG_WARNING_SETVALUE, this);
            msger.Register<WarningSetParam>(TeachCenterBookMsg.MSG_WARNING_SETVALUE, ToolButtonWarningSetValue, this);
        }

        /// <summary>
        /// Ignores null parameters and None. Searches SpMoreTools1, then SpMoreTools2, then
        /// SpTools, sets IsWarning on the first button whose Tag matches, and stops. BtnMore's flag
        /// is not updated here; ToolButtonWarningChanged and AdjustToolbarPosition do that.
        /// </summary>
        private void ToolButtonWarningSetValue(WarningSetParam param)
        {
            if (param == null || param.ToolBarButton == ToolBarButtons.None)
            {
                return;
            }
            DispatcherUtils.Invoke(() =>
            {
                foreach (var element in SpMoreTools1.Children)
                {
                    var btn = element as TeachToolBarButton;
                    if (btn != null)
                    {
                        if ((ToolBarButtons)btn.Tag == param.ToolBarButton)
                        {
                            btn.IsWarning = param.IsWarning;
                            return;
                        }
                    }
                }
                foreach (var element in SpMoreTools2.Children)
                {
                    var btn = element as TeachToolBarButton;
                    if (btn != null)
                    {
                        if ((ToolBarButtons)btn.Tag == param.ToolBarButton)
                        {
                            btn.IsWarning = param.IsWarning;
                            return;
                        }
                    }
                }
                foreach (var element in SpTools.Children)
                {
                    var btn = element as TeachToolBarButton;
                    if (btn != null)
                    {
                        if ((ToolBarButtons)btn.Tag == param.ToolBarButton)
                        {
                            btn.IsWarning = param.IsWarning;
                            return;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Removes this instance's registrations for the six messages listed here.
        /// </summary>
        private void UnregisterMsg()
        {
            var msger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msger.UnRegister(TeachCenterBookMsg.MSG_SCREENBROADCAST, this);
            msger.UnRegister(TeachCenterBookMsg.MSG_SYNCPADTURN, this);
            msger.UnRegister(TeachCenterBookMsg.MSG_LOCKSCREEN, this);
            msger.UnRegister(TeachCenterBookMsg.MSG_CHILDTOOLOPENED, this);
            msger.UnRegister(TeachCenterBookMsg.MSG_WARNING_VALUECHANGED, this);
            msger.UnRegister(TeachCenterBookMsg.MSG_WARNING_SETVALUE, this);
        }

        /// <summary>
        /// Only buttons in either overflow panel affect BtnMore, so a warning change on a
        /// main-panel button is ignored.
        /// </summary>
        private void ToolButtonWarningChanged(TeachToolBarButton tool)
        {
            DispatcherUtils.Invoke(() =>
            {
                if (!SpMoreTools2.Children.Contains(tool) && !SpMoreTools1.Children.Contains(tool))
                {
                    return;
                }
                RefreshButtonMoreWarningState();
            });
        }

        /// <summary>
        /// BtnMore shows a warning when any button in either overflow panel has one. For example,
        /// one warning in SpMoreTools1 is enough even if SpMoreTools2 has none.
        /// </summary>
        private void RefreshButtonMoreWarningState()
        {
            if (SpMoreTools1.Children.OfType<TeachToolBarButton>().Any(btn => btn.IsWarning) ||
                SpMoreTools2.Children.OfType<TeachToolBarButton>().Any(btn => btn.IsWarning))
            {
                BtnMore.IsWarning = true;
            }
            else
            {
                BtnMore.IsWarning = false;
            }

        }


        /// <summary>
        /// Loaded can fire more than once for a WPF control, and the non-null window check limits
        /// setup to the first time. The window must be found before LoadTools, which reads its
        /// ToolbarViewModel, and the event handler receives the window before registering its own
        /// messages.
        /// </summary>
        private void MiniToolBar_OnLoaded(object sender, RoutedEventArgs e)
        {
            if (_desktopWindow != null)
            {
                return;
            }
            _desktopWindow = this.GetParentObject<AiDesktopWindow>();
            BtnRightCollapse.Visibility = Visibility.Visible;
            LoadTools();
            RegisterMsg();
            _eventHandler.DesktopWindow = _desktopWindow;
            _eventHandler.RegisterMsg();
        }

        /// <summary>
        /// Unregisters this control's messages and the handler's messages, then disposes the
        /// handler.
        /// </summary>
        private void MiniToolBar_OnUnloaded(object sender, RoutedEventArgs e)
        {
            this.UnregisterMsg();
            _eventHandler.UnregisterMsg();
            _eventHandler.Dispose();
        }

        /// <summary>
        /// When the spotlight overlay is already showing, hovering the button reopens its config
        /// popup if that popup is closed.
        /// </summary>
        private void BtnSpotlight_OnMouseEnter(object sender, MouseEventArgs e)
        {
            var btnSpotlight = sender as TeachToolBarButton;
            if (btnSpotlight == null)
            {
                return;
            }
            if (_desktopWindow.Spotlight.Visibility == Visibility.Visible && !btnSpotlight.IsOpen)
            {
                btnSpotlight.IsOpen = true;
            }
        }

        /// <summary>
        /// Collapses the bar to the side handle and submits a usage record of type
        /// BeikePptSummaryToolbar with no extra data.
        /// </summary>
        private void BtnCollapse_OnClick(object sender, RoutedEventArgs e)
        {
            Hide();

            //子工具栏埋点--备课-课件制作-收起工具栏
            BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RecordCommonType.BeikePptSummaryToolbar, null);
        }

        private void ButtonExpand_OnClick(object sender, RoutedEventArgs e)
        {
            Show();
        }

        /// <summary>
        /// As a preview event, this runs for any left-button release inside the main panel, before
        /// the button's own handling, and closes the more panel.
        /// </summary>
        private void SpTools_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _desktopWindow.ToolbarViewModel.IsMoreToolExpand = false;
        }

        /// <summary>
        /// With nothing in SpMoreTools2 the click does nothing; otherwise it toggles the more
        /// panel's expanded flag.
        /// </summary>
        private void BtnMore_OnClick(object sender, RoutedEventArgs e)
        {
            if (SpMoreTools2.Children.Count == 0)
            {
                return;
            }
            _desktopWindow.ToolbarViewModel.IsMoreToolExpand = !_desktopWindow.ToolbarViewModel.IsMoreToolExpand;
        }

        /// <summary>
        /// The more panel stays open while any overflow button with a popup has it open, so the
        /// pointer can leave the grid for that popup without the panel closing.
        /// </summary>
        private void GrdMoreTools_OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (SpMoreTools2.Children.OfType<TeachToolBarButton>().Any(childBtn => childBtn.MenuContent != null && childBtn.IsOpen) ||
                SpMoreTools1.Children.OfType<TeachToolBarButton>().Any(childBtn => childBtn.MenuContent != null && childBtn.IsOpen))
            {
                return;
            }
            _desktopWindow.ToolbarViewModel.IsMoreToolExpand = false;
        }

        /// <summary>
        /// isSmallMode is the mode being left. Small to big: trailing main buttons move to the
        /// front of SpMoreTools2 until the main panel holds BigModeToolCount, then trailing
        /// SpMoreTools2 buttons move to the front of SpMoreTools1 until SpMoreTools2 holds
        /// BigModeMoreCount, keeping the overall order. For example, with main [A, B, C, D] and a
        /// limit of 3, D moves to the front of SpMoreTools2. Big to small: leading SpMoreTools2
        /// buttons fill the main panel up to SmallModeToolCount, then SpMoreTools1 drains into
        /// SpMoreTools2 until that panel holds SmallModeToolCount + 2.
        /// </summary>
        private void FlowToolButtons(bool isSmallMode)
        {
            if (isSmallMode)
            {
                //大模式，需要将工具从主栏往more扔
                while (SpTools.Children.Count > TeachToolbarHelper.BigModeToolCount)
                {
                    if (SpTools.Children[SpTools.Children.Count - 1] is TeachToolBarButton trans)
                    {
                        SpTools.Children.Remove(trans);
                        SpMoreTools2.Children.Insert(0, trans);
                    }
                }
                while (SpMoreTools2.Children.Count > TeachToolbarHelper.BigModeMoreCount)
                {
                    if (SpMoreTools2.Children[SpMoreTools2.Children.Count - 1] is TeachToolBarButton trans)
                    {
                        SpMoreTools2.Children.Remove(trans);
                        SpMoreTools1.Children.Insert(0, trans);
                    }
                }              
            }
            else
            {
                //小模式，需要向主栏填充
                while (SpTools.Children.Count < TeachToolbarHelper.SmallModeToolCount)
                {
                    if (SpMoreTools2.Children.Count <= 0)
                    {
                        break;
                    }
                    if (SpMoreTools2.Children[0] is TeachToolBarButton trans)
                    {
                        SpMoreTools2.Children.Remove(trans);
                        SpTools.Children.Add(trans);
                    }
                }
                //正常模式下，更多工具栏空间有限，需要搬迁
                while (SpMoreTools1.Children.Count > 0 && SpMoreTools2.Children.Count < TeachToolbarHelper.SmallModeToolCount + 2)
                {
                    if (SpMoreTools1.Children[0] is TeachToolBarButton trans)
                    {
                        SpMoreTools1.Children.Remove(trans);
                        SpMoreTools2.Children.Add(trans);
                    }
                }
            }
        }

        /// <summary>
        /// Buttons are flowed using the current mode before the flag is flipped, because
        /// FlowToolButtons takes the mode being left. AdjustToolbarPosition then resizes them for
        /// the new mode.
        /// </summary>
        private void BtnSwitch_OnClick(object sender, RoutedEventArgs e)
        {
            bool bSmall = _desktopWindow.ToolbarViewModel.IsSmallModel;
            FlowToolButtons(bSmall);
            _desktopWindow.ToolbarViewModel.IsSmallModel = !bSmall;
            AdjustToolbarPosition();
        }

        /// <summary>
        /// Only BtnRightExpand has a drag canvas. Any other button gets null, and the drag handlers
        /// then do nothing.
        /// </summary>
        private Canvas GetDragCanvas(AiButton btnExpand)
        {
            if (Equals(btnExpand, BtnRightExpand))
            {
                return RightDragCanvas;
            }
            return null;
        }

        /// <summary>
        /// Records the pointer and handle position at the start of a possible drag. Nothing moves
        /// until the mouse moves with the left button held.
        /// </summary>
        private void BtnExpand_OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var btnExpand = sender as AiButton;
            if (btnExpand == null)
            {
                return;
            }
            var canvas = GetDragCanvas(btnExpand);
            if (canvas == null)
            {
                return;
            }
            _basePoint = e.GetPosition(canvas);
            _movePoint = e.GetPosition(canvas);
            _canvasTop = Canvas.GetTop(btnExpand);
        }

        /// <summary>
        /// Moves the handle vertically. With the pointer within one handle height of the top, the
        /// handle snaps to 0; near the bottom it snaps to the lowest position that keeps it inside.
        /// Either snap counts as a drag. Otherwise the pointer delta is added to _canvasTop and
        /// clamped to the same range, and only a delta above 1 pixel counts as a drag. For example,
        /// base Y 200, new Y 205 and _canvasTop 300 give a top of 305 and set _moved.
        /// </summary>
        private void BtnExpand_OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var btnExpand = sender as AiButton;
            if (btnExpand == null)
            {
                return;
            }
            var canvas = GetDragCanvas(btnExpand);
            if (canvas == null)
            {
                return;
            }
            //返回光标相对指定对象的坐标点
            if (e.GetPosition(canvas) == _movePoint)
            {
                return;
            }
            if (e.MouseDevice.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            // Capturing the mouse keeps move events going to the handle when the pointer leaves it
            // during the drag.
            btnExpand.CaptureMouse();
            _movePoint = e.GetPosition(canvas);
            if (_movePoint.Y < btnExpand.ActualHeight)
            {
                _moved = true;
                Canvas.SetTop(btnExpand, 0);
            }
            else if (_movePoint.Y > canvas.ActualHeight - btnExpand.ActualHeight)
            {
                _moved = true;
                Canvas.SetTop(btnExpand, canvas.ActualHeight - btnExpand.ActualHeight);
            }
            else
            {
                if (Math.Abs(_movePoint.Y - _basePoint.Y) > 1)
                {
                    _moved = true;
                }
                _canvasTop += _movePoint.Y - _basePoint.Y;
                if (_canvasTop < 0)
                {
                    _canvasTop = 0;
                }
                else if (_canvasTop > canvas.ActualHeight - btnExpand.ActualHeight)
                {
                    _canvasTop = canvas.ActualHeight - btnExpand.ActualHeight;
                }
                Canvas.SetTop(btnExpand, _canvasTop);
            }
            // Both points are reset to the current position, so the next move adds only its own
            // delta.
            _basePoint = e.GetPosition(canvas);
            _movePoint = e.GetPosition(canvas);
        }

        /// <summary>
        /// When a drag happened, marking the release handled stops it from reaching the handle's
        /// own mouse-up handling, so the drag does not also act as a click. After a plain click,
        /// _moved is false and the event passes through unhandled.
        /// </summary>
        private void BtnExpand_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var btnExpand = sender as AiButton;
            if (btnExpand == null)
            {
                return;
            }
            btnExpand.CaptureMouse();
            e.Handled = _moved;
            if (_moved)
            {
                btnExpand.ReleaseMouseCapture();
                _moved = false;
            }
        }
    }
}
