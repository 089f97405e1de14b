/*
 * Code-behind for a WPF view where the user picks study factors (section, subject, grade, term),
 * builds a list of paper-organizing conditions and then moves on to the next step. On load it
 * works out default factor ids, first from the current courseware and otherwise from the first
 * teaching-info entry. It pushes them into SelectControl through InitData, which also passes the
 * resulting ids and display names to the left condition view model. A popup border with the
 * chapter conditions is opened by ShowLeftconditionCtrl and closed by OK, Cancel or losing focus
 * to an outside element; Cancel and outside clicks reset the selector from
 * LeftQueryConditionCtrl's current parameters. Adding, saving and selecting conditions play short
 * storyboard animations of brush snapshots on an overlay canvas, with the view-model change done
 * in a callback. The _isMergeConditions flag carries state from the add-button click to the next
 * selection change.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.CommonUIControl.QueryControl;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using MelroRex.LaunchUtils;
using RalmeNix.Paper.Model;
using RalmeNix.Paper.Service;
using RalmeNix.Paper.ViewModel.SmartOrganizePaper;
using RalmeNix.UIResources.UIHelper;
using RalmeNix.UIResources.Enums;
using ListBox = RalmeNix.UIResources.Controls.AiListBox;
using Log = MelroRex.LaunchUtils.Log;

#endregion
namespace RalmeNix.Paper.View.SmartOrganizePaper
{
    /// <summary>
    /// SmartOrganizeConditions.xaml 的交互逻辑
    /// </summary>
    public partial class SmartOrganizeConditions
    {
        /// <summary>
        /// Raised by the close button handler after the user confirms, or at once when there are no
        /// conditions to lose; the button is passed as sender.
        /// </summary>
        public event RoutedEventHandler OnClosePaperPanel;
        /// <summary>
        /// Raised from the callback given to ConditionsVm.GotoNextStep, after Tag has been set to
        /// the object that callback receives, so subscribers can read it from Tag.
        /// </summary>
        public event RoutedEventHandler OnGotoNextStep;

        /// <summary>
        /// Set by BtnAddConditionOnClick when the new condition matches an existing one. The next
        /// ConditionListOnSelectionChanged reads it to merge instead of edit, then resets it to
        /// false.
        /// </summary>
        private bool _isMergeConditions;

        /// <summary>
        /// Assigned from DataContext in the Loaded handler and null until then, so the handlers
        /// check it before use.
        /// </summary>
        public SmartOrganizeConditionsViewModel ConditionsVm;

        public SmartOrganizeConditions()
        {
            InitializeComponent();
            Loaded += SmartOrganizeConditions_Loaded;
            Unloaded += SmartOrganizeConditions_Unloaded;
        }
        
        private void SmartOrganizeConditions_Loaded(object sender, RoutedEventArgs e)
        {
            // Only a DataContext of this view-model type is taken; any other value leaves
            // ConditionsVm as it was.
            if (DataContext is SmartOrganizeConditionsViewModel)
                ConditionsVm = DataContext as SmartOrganizeConditionsViewModel;
          
            // The selector is set up before InitData below pushes the default factors into it.
            SelectControl.SetFactorVisibility(FactorModel.BookVersion, Visibility.Collapsed);
            SelectControl.SetSubjectVerticalScrollBarVisibility(ScrollBarVisibility.Visible);


            //取出默认的：学段、学科、年级、学期
            //1 先取当前讲义数据  2再取用户的任教信息
            if (ContextService.AddInDataCtx != null)  
            {
                // An empty string means no default for that factor. InitData skips empty ids and
                // does not set that factor's list.
                string sectionIdDefault = "";
                string subjectIdDefault = "";
                string gradeIdDefault = "";
                string termIdDefault = "";

                // Becomes true as soon as any one of the four courseware fields is non-empty, and
                // then the teaching-info fallback is skipped for all four. Example: a courseware
                // with only a subjectId yields empty section, grade and term defaults, even if
                // teaching info has them.
                bool hasStudyFactor = false;
                if (ContextService.AddInDataCtx.CurrentCourseware != null)
                {
                    if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.schoolSection))
                    {
                        hasStudyFactor = true;
                        sectionIdDefault = ContextService.AddInDataCtx.CurrentCourseware.schoolSection;
                    }
                    if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.gradeId))
                    {
                        hasStudyFactor = true;
                        gradeIdDefault = ContextService.AddInDataCtx.CurrentCourseware.gradeId;
                    }
                    if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.subjectId))
                    {
                        hasStudyFactor = true;
                        subjectIdDefault = ContextService.AddInDataCtx.CurrentCourseware.subjectId;

                    }
                    if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.termId))
                    {
                        hasStudyFactor = true;
                        termIdDefault = ContextService.AddInDataCtx.CurrentCourseware.termId;
                    }
                }

                // The fallback reads only the first teaching-info entry; its fields are
                // paragraphId, grade, subjectId and term, not the courseware's schoolSection,
                // gradeId and termId.
                if (!hasStudyFactor)
                {
                    if (ContextService.AddInDataCtx.UserTeachingInfos != null &&
                        ContextService.AddInDataCtx.UserTeachingInfos.Count > 0)
                    {
                        if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.UserTeachingInfos[0].paragraphId))
                        {
                            sectionIdDefault = ContextService.AddInDataCtx.UserTeachingInfos[0].paragraphId;
                        }
                        if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.UserTeachingInfos[0].grade))
                        {
                            gradeIdDefault = ContextService.AddInDataCtx.UserTeachingInfos[0].grade;
                        }
                        if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.UserTeachingInfos[0].subjectId))
                        {
                            subjectIdDefault = ContextService.AddInDataCtx.UserTeachingInfos[0].subjectId;
                        }
                        if (!string.IsNullOrEmpty(ContextService.AddInDataCtx.UserTeachingInfos[0].term))
                        {
                            termIdDefault = ContextService.AddInDataCtx.UserTeachingInfos[0].term;
                        }
                    }
                }
              

                // Reached only when the add-in context exists; without it the selector keeps
                // whatever state it already had.
                InitData(sectionIdDefault, subjectIdDefault, gradeIdDefault, termIdDefault);
            }
            

            // Difficulty and question types are set up after InitData, and also when no add-in
            // context was available.
            ConditionsVm.InitDifficult();
            ConditionsVm.InitQuestionType();
        }

        /// <summary>
        /// Pushes at most one id per factor into SelectControl, then reads back the selector's
        /// resulting options and builds the display names from those, not from the arguments. It
        /// names only the first subject and the first grade, by matching DictValue in the
        /// selector's dictionaries. It then hands the section, grade and subject id lists plus
        /// those two names to the left condition view model. The term reaches the selector but is
        /// not forwarded. RestoreSelectControlParameter also calls this method, always with an
        /// empty term.
        /// </summary>
        public void InitData(string sectionId, string subjectId, string gradeId,string termId)
        {
            var selectedGrade = new List<string>();
            var selectedSubject = new List<string>();
            var selectedSection = new List<string>();
            var selectedTerm = new List<string>();

            var gradeName = new List<string>();
            var subjectName = new List<string>();

            // A list is assigned only for a non-empty id; other factors keep whatever value
            // StudyFactorChangedArgs gives them by default.
            var selectedEntityModel = new StudyFactorChangedArgs();

            if (!string.IsNullOrEmpty(sectionId))
            {
                selectedSection.Add(sectionId);
                selectedEntityModel.SectionsList = selectedSection;
            }

            if (!string.IsNullOrEmpty(subjectId))
            {
                selectedSubject.Add(subjectId);
                selectedEntityModel.SubjectList = selectedSubject;
            }

            if (!string.IsNullOrEmpty(gradeId))
            {
                selectedGrade.Add(gradeId);
                selectedEntityModel.GradeList = selectedGrade;
            }

            if (!string.IsNullOrEmpty(termId))
            {
                selectedTerm.Add(termId);
                selectedEntityModel.TermList = selectedTerm;
            }
            
            SelectControl.SetData(selectedEntityModel);

            // The options read back here, not the input ids, are what the names and query
            // parameters below come from.
            var selectItems = SelectControl.GetOptions();
            if (selectItems != null)
            {

                if (selectItems.SubjectList.Count > 0)
                {
                    if (!string.IsNullOrEmpty(selectItems.SubjectList[0]))
                    {
                        // An id with no DictValue match adds no name, so SubjectNameList is
                        // assigned an empty list and an empty subject name is forwarded below.
                        var subject =
                            SelectControl.StudyFactorVm.SubjectList.FirstOrDefault(
                                o => o.DictValue == selectItems.SubjectList[0]);
                        if (subject != null)
                        {
                            subjectName.Add(subject.DictName);
                        }
                    }

                    // The name lists are stored on selectedEntityModel, the object first passed to
                    // SetData, not on the options read back from the selector.
                    selectedEntityModel.SubjectNameList = subjectName;
                }

                if (selectItems.GradeList.Count > 0)
                {
                    if (!string.IsNullOrEmpty(selectItems.GradeList[0]))
                    {
                        var grade =
                            SelectControl.StudyFactorVm.GradeList.FirstOrDefault(
                                o => o.DictValue == selectItems.GradeList[0]);

                        if (grade != null)
                        {
                            gradeName.Add(grade.DictName);
                        }
                    }

                    selectedEntityModel.GradeNameList = gradeName;
                }

                if (ConditionsVm != null&&ConditionsVm.LeftConditionVm != null)
                {
                    // When a name list is empty, an empty string is passed as the name.
                    var grade = selectedEntityModel.GradeNameList.Any() ? selectedEntityModel.GradeNameList[0] : string.Empty;
                    var subjectName0 = selectedEntityModel.SubjectNameList.Any() ? selectedEntityModel.SubjectNameList[0] : string.Empty;
                    // Order of arguments is section ids, grade ids, subject ids, grade name,
                    // subject name; no term is passed.
                    ConditionsVm.LeftConditionVm.SetQueryParameters(selectItems.SectionsList.Copy(),selectItems.GradeList.Copy(),selectItems.SubjectList.Copy(),grade, subjectName0);
                }

            }
        }

        private void SmartOrganizeConditions_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Opens the chapter condition popup and gives its border focus, so that a later loss of
        /// focus can close it. The handler is detached before it is attached, so repeated calls
        /// leave only one subscription. ChapterConditionVisibility detaches it again when the popup
        /// closes.
        /// </summary>
        public void ShowLeftconditionCtrl()
        {
            BdLeftConditionCtrl.LostFocus -= BdLeftConditionCtrl_OnLostFocus;
            BdLeftConditionCtrl.LostFocus += BdLeftConditionCtrl_OnLostFocus;
            if (ConditionsVm != null)
            {
                ConditionsVm.ChapterConditionVisibility = Visibility.Visible;
                // A Border is not focusable by default in WPF; without this, Focus() would not
                // take and LostFocus would not fire for the border.
                BdLeftConditionCtrl.Focusable = true;
                BdLeftConditionCtrl.Focus();
            }
        }

        /// <summary>
        /// Treats loss of focus as a dismissal only when the mouse is outside the popup. It
        /// hit-tests the current mouse position in this control's coordinates and returns early if
        /// the hit element is the border named BdLeftConditionCtrl or the named lookup finds that
        /// border for it. Otherwise it closes the popup and puts the selector back to the committed
        /// query parameters, which drops any choices not confirmed with OK.
        /// </summary>
        private void BdLeftConditionCtrl_OnLostFocus(object sender, RoutedEventArgs e)
        {
            var hitPoint = Mouse.GetPosition(this);
            hitPoint = TranslatePoint(hitPoint, this);
            var hitTest = InputHitTest(hitPoint);

            var hitObject = hitTest as FrameworkElement;
            // A null hit, or one that is not a FrameworkElement, counts as outside and closes the
            // popup.
            if (hitObject != null)
            {
                if (hitObject is Border)
                {
                    var border = hitObject as Border;
                    if (border.Name == "BdLeftConditionCtrl")
                    {
                        return;
                    }
                    // Any non-null result from the named lookup keeps the popup open.
                    if (VisualTreeUtils.GetParentObject<Border>(border, "BdLeftConditionCtrl") != null)
                    {
                        return;
                    }
                }
                else
                {
                    if (VisualTreeUtils.GetParentObject<Border>(hitObject, "BdLeftConditionCtrl") != null)
                    {
                        return;
                    }
                }
            }
           
            // Hiding comes first, which also detaches this handler; then the selector is reset.
            ChapterConditionVisibility();
            RestoreSelectControlParameter();
        }

        /// <summary>
        /// OK button of the popup. Only when ValidQueryParameterEdit accepts the selected id lists
        /// does it warn about existing conditions, clear all conditions and update the query
        /// parameters. Question types are initialized again only when UpdateQueryParameters returns
        /// true. The popup is closed on every path, but the selector is reset only when the user
        /// declines the warning.
        /// </summary>
        private void AiBtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            var selectedEntityModel = SelectControl.GetOptions();
            if (selectedEntityModel != null)
            {

                var grade = selectedEntityModel.GradeNameList.Any() ? selectedEntityModel.GradeNameList[0] : string.Empty;
                var subjectName = selectedEntityModel.SubjectNameList.Any() ? selectedEntityModel.SubjectNameList[0] : string.Empty;

                var sectionLists = selectedEntityModel.SectionsList.Copy();
                var gradeLists = selectedEntityModel.GradeList.Copy();
                var subjectLists = selectedEntityModel.SubjectList.Copy();

                if (LeftQueryConditionCtrl.ValidQueryParameterEdit(sectionLists, gradeLists, subjectLists))
                {

                    #region 已经定义了组卷条件，提示用户将要被清除

                    // Either saved conditions in the list or the ones being edited count; with
                    // neither there is nothing to lose and no prompt is shown.
                    if (ConditionsVm.ConditionList.IsNotEmpty() || ConditionsVm.LeftConditionVm.CurrentConditions.IsNotEmpty())     //判断用户当前页面是否存在出题条件
                    {
                        if (MsgBoxService.ShowMsg("切换学科属性将清空你的当前设置，是否继续", MsgButton.YesNo, "提示", ShowModes.Confirm) == MsgResult.No)
                        {
                            ChapterConditionVisibility();
                            RestoreSelectControlParameter();
                            return;
                        }
                    }

                    #endregion

                    // Conditions are cleared before UpdateQueryParameters runs, so they are gone
                    // even when it reports no change.
                    ConditionsVm.ClearAllConditions();
                    //判断是否修改了相关条件，否则题型就不会自动进行更新了
                    if (LeftQueryConditionCtrl.UpdateQueryParameters(sectionLists, gradeLists, subjectLists, grade, subjectName))
                    {
                        ConditionsVm.InitQuestionType();
                    }
                }
            }
            ChapterConditionVisibility();
        }

        private void AiBtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            ChapterConditionVisibility();
            RestoreSelectControlParameter();
        }

        /// <summary>
        /// Marks the wheel event handled and raises a new MouseWheelEvent with the same device,
        /// timestamp and delta on the sender's parent, so scrolling over the study-factor control
        /// moves the enclosing container instead of being consumed inside it. Events already
        /// handled elsewhere are left alone.
        /// </summary>
        private void StudyFactorUserCtr_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Handled == false)
            {
                e.Handled = true;
                var eventArg = new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) {RoutedEvent = MouseWheelEvent, Source = sender};
                (((Control) sender).Parent as UIElement).RaiseEvent(eventArg);
            }
        }

        /// <summary>
        /// Checks run in order: there must be at least one condition; if an edit is open (save
        /// button visible) the user must agree to drop it; the total question count must not exceed
        /// 100 (100 passes, 101 is refused). Only then does the view model proceed, and its
        /// callback stores the result in Tag before raising OnGotoNextStep with the original click
        /// args.
        /// </summary>
        private void AiBtnNextStep_OnClick(object sender, RoutedEventArgs e)
        {
            if (ConditionsVm != null)
            {
                //规则：1 已经至少有一条条件
                if (ConditionsVm.ConditionList.IsEmpty())
                {
                    MsgBoxService.ShowMsg("请设定组卷条件", LanguageKeys.GlobalLanguage_Prompt, ShowModes.Confirm);
                    return;
                }
                //2 当前列表没有处于修改状态
                if (ConditionsVm.SaveButtonVisibility == Visibility.Visible)
                {
                    if (MsgBoxService.ShowMsg("当前组卷条件处于修改状态，是否放弃修改？", MsgButton.YesNo, LanguageKeys.GlobalLanguage_Prompt, ShowModes.Confirm) == MsgResult.No)
                        return;
                }

                //3 总题量不能超过100
                if (ConditionsVm.AllQuestionCount > 100)
                {
                    MsgBoxService.ShowMsg("总题量不能超过100，请修改题量", LanguageKeys.GlobalLanguage_Prompt, ShowModes.Confirm);
                    return;
                }
                ConditionsVm.GotoNextStep(obj =>
                    {
                        Tag = obj;
                        if (OnGotoNextStep != null)
                            OnGotoNextStep(this, e);
                    }
                );
            }
        }

        /// <summary>
        /// Declining the prompt leaves the panel open; with no conditions the panel closes without
        /// asking.
        /// </summary>
        private void AiBtnClose_OnClick(object sender, RoutedEventArgs e)
        {
            if (ConditionsVm.ConditionList.IsNotEmpty() || ConditionsVm.LeftConditionVm.CurrentConditions.IsNotEmpty())     //判断用户当前页面是否存在出题条件
            {
                if (
                    MsgBoxService.ShowMsg("是否关闭智能组卷窗口，当前页面信息将全部丢失！", MsgButton.YesNo, LanguageKeys.GlobalLanguage_Prompt, ShowModes.Confirm) ==
                    MsgResult.No)
                    return;
            }
            if (OnClosePaperPanel != null)
                OnClosePaperPanel(sender, e);
        }


        /// <summary>
        /// Closes the chapter popup. The lost-focus handler is detached first, so it stays silent
        /// until ShowLeftconditionCtrl attaches it again. The left condition view model's
        /// LeftThickness is reset to zero on every close.
        /// </summary>
        private void ChapterConditionVisibility()
        {
            if (ConditionsVm != null)
            {
                BdLeftConditionCtrl.LostFocus -= BdLeftConditionCtrl_OnLostFocus;
                ConditionsVm.ChapterConditionVisibility = Visibility.Collapsed;

                if (ConditionsVm.LeftConditionVm !=null )
                {
                    ConditionsVm.LeftConditionVm.LeftThickness = new Thickness(0); ;  
                }
            }
        }

        /// <summary>
        /// Puts the selector back to the committed query parameters, undoing choices made in the
        /// popup without OK. Indices 0, 1 and 2 go to InitData's section, subject and grade
        /// arguments, so the list must hold at least three entries in that order. The term is
        /// passed empty, so InitData adds no term. A null list leaves the selector unchanged.
        /// </summary>
        private void RestoreSelectControlParameter()
        {
            var parameterList = LeftQueryConditionCtrl.GetCurrentQueryParameters();
            if (parameterList == null)
                return;

            //Section,AinSubject,Grade
            InitData(parameterList[0],parameterList[1],parameterList[2],"");
        }

        /// <summary>
        /// The delete command gets the sender; the available question count is recomputed
        /// afterwards so it reflects the removal.
        /// </summary>
        private void ConditionItemOnDelete(object sender, RoutedEventArgs e)
        {
            if (ConditionsVm != null && ConditionsVm.LeftConditionVm != null)
            {
                ConditionsVm.LeftConditionVm.DelConditionCmd.Execute(sender);
                ConditionsVm.UpdateAvailableQuestionCount();
            }
        }

        private void BtnClearCurrentConditionsOnClick(object sender, RoutedEventArgs e)
        {
            if (ConditionsVm != null)
            {
                ConditionsVm.ClearCurrentConditions();
            }
        }

        private void BtnClearAllConditionsOnClick(object sender, RoutedEventArgs e)
        {
            if (ConditionsVm != null)
            {
                ConditionsVm.ClearAllConditions();
            }
        }

        /// <summary>
        /// Any change reported by the left condition control triggers a new count of available
        /// questions.
        /// </summary>
        private void ConditionCtrlOnOnConditionChanged(object sender, RoutedPropertyChangedEventArgs<LeftConditionControl> e)
        {
            if (ConditionsVm != null)
            {
                ConditionsVm.UpdateAvailableQuestionCount();
            }
        }

        /// <summary>
        /// If CheckConditions passes, the fly-in animation plays and the condition is added in its
        /// completion callback, after the shadow reaches the list. If it fails and returns a
        /// matching item, the merge flag is set and that item is selected, which triggers
        /// ConditionListOnSelectionChanged to merge. If it fails with no item, nothing happens.
        /// </summary>
        private void BtnAddConditionOnClick(object sender, RoutedEventArgs e)
        {
            if (ConditionsVm != null)
            {
                SmartOrganizeConditionModel existItem;
                if (ConditionsVm.CheckConditions(out existItem))  
                {
                    AddConditionItemAnimation(() => ConditionsVm.AddCondition());
                }
                else
                {
                    if (existItem != null)//当用户点击增加条件的时候，发现已经有相同或者包含的条件，那么就定位
                    {
                        _isMergeConditions = true;
                        var index = ConditionsVm.ConditionList.IndexOf(existItem);
                        // Setting SelectedIndex raises SelectionChanged, which reads
                        // _isMergeConditions, so the flag must be set before this line.
                        ConditionListCtrl.SelectedIndex = index;
                    }
                }
            }
        }

        /// <summary>
        /// Saves the condition being edited, which ConditionListOnSelectionChanged stored in the
        /// button's Tag. With no button or no Tag it only hides the save button. With an empty list
        /// or no selection it acts like add and then clears the selection, save button and Tag
        /// after the animation. Otherwise it checks the edit against the other conditions, passing
        /// the item. On success it animates into the item's row and updates it. On a conflict it
        /// removes the matching condition, reselects the edited item and merges.
        /// </summary>
        private void BtnSaveOnClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn == null || btn.Tag == null)
            {
                ConditionsVm.SaveButtonVisibility = Visibility.Collapsed;
                return;
            }
            var item = btn.Tag as SmartOrganizeConditionModel;

            if (ConditionsVm != null)
            {
                SmartOrganizeConditionModel existItem;
                if (ConditionsVm.ConditionList.IsEmpty() || ConditionListCtrl.SelectedIndex == -1 )
                {
                    if (ConditionsVm.CheckConditions(out existItem))
                    {
                        AddConditionItemAnimation(() =>
                        {
                            ConditionsVm.AddCondition();
                            ConditionListCtrl.SelectedIndex = -1;
                            ConditionsVm.SaveButtonVisibility = Visibility.Collapsed;
                            btn.Tag = null;
                        });
                        return;
                    }
                    return;
                }

                if (ConditionsVm.CheckConditions(out existItem, item))
                {
                    SaveConditionItemChangesAnimation(() =>
                    {
                        // When UpdateCondition returns false, the edit state stays: selection,
                        // visible save button and Tag are kept.
                        if (!ConditionsVm.UpdateCondition(item))   //修改的结果没有影响到任何内容
                            return;
                        ConditionListCtrl.SelectedIndex = -1;
                        ConditionsVm.SaveButtonVisibility = Visibility.Collapsed;
                        btn.Tag = null;
                    });
                }
                else
                {
                    if (existItem != null)
                    {
                        ConditionsVm.ConditionList.Remove(existItem);//移除跟条件包含或者相同的条件
                        // The index is read after the removal, because removing an earlier item
                        // moves the edited one up. Example: edited item at 3, matching item at 1,
                        // so the new index is 2.
                        var index = ConditionsVm.ConditionList.IndexOf(item);
                        var list = ConditionsVm.ConditionList;
                        ConditionsVm.ConditionList = null;
                        ConditionsVm.ConditionList = list;
                        // SelectionChanged is detached around the reselection so the edit-load
                        // animation and ModifyCondition do not run for it; MergeConditions is
                        // called directly below instead.
                        ConditionListCtrl.SelectionChanged -= ConditionListOnSelectionChanged;
                        ConditionListCtrl.SelectedIndex = index;
                        ConditionListCtrl.SelectionChanged += ConditionListOnSelectionChanged;
                        ConditionsVm.MergeConditions(existItem);

                        NumericCtrl.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Index -1, set when add or save clears the selection, is ignored. The selected item goes
        /// into BtnSave.Tag for BtnSaveOnClick. In both branches the view-model change runs inside
        /// LoadConditionItemAnimation's callback, after the snapshot mask is taken, so the old
        /// screen is shown while the editor fills in beneath it.
        /// </summary>
        private void ConditionListOnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ConditionListCtrl.SelectedIndex == -1)
                return;

            var item = ConditionListCtrl.SelectedItem as SmartOrganizeConditionModel;
            BtnSave.Tag = item;

            if (!_isMergeConditions)
            {
                LoadConditionItemAnimation(() =>
                {
                    ConditionsVm.ModifyCondition(item);

                    NumericCtrl.Focus();
                    ConditionsVm.SaveButtonVisibility = Visibility.Visible;
                });
            }
            else
            {
                LoadConditionItemAnimation(() =>
                {
                    ConditionsVm.MergeConditions(item);
                    _isMergeConditions = false;
                    NumericCtrl.Focus();
                    ConditionsVm.SaveButtonVisibility = Visibility.Visible;
                });
            }
        }

        private void ConditionsItemOnDelete(object sender, RoutedEventArgs e)
        {
            // The item comes from the DataContext of the element that raised the event, that is,
            // the data of its list row.
            var item = (sender as FrameworkElement).DataContext as SmartOrganizeConditionModel;
            if (item != null)
            {
                ConditionsVm.DeleteConditionItem(item);
            }
        }


        /// <summary>
        /// Plays an animation of the current conditions panel moving into the list. RectShadow is
        /// painted with a VisualBrush of GdCurrentConditions at the panel's position and size. Over
        /// 500 ms it shrinks to half the panel width, 40 high and opacity 0.3, moving toward the
        /// end of the list. callBack runs on completion, so the real change happens after the
        /// movement.
        /// </summary>
        private void AddConditionItemAnimation(Action callBack)
        {
            // Scrolls the list to its end first so the last row's on-screen position is near where
            // the new row will appear.
            svConditionList.ScrollToBottom();


            #region snapshot

            RectShadow.Width = GdCurrentConditions.ActualWidth;
            RectShadow.Height = GdCurrentConditions.ActualHeight;
            var popPoint = GdCurrentConditions.TranslatePoint(new Point(0, 0), this);
            Canvas.SetTop(RectShadow, popPoint.Y);
            Canvas.SetLeft(RectShadow, popPoint.X);
            RectShadow.Fill = new VisualBrush(GdCurrentConditions);
            RectShadow.Opacity = 1;
            #endregion

            #region MovePosition
            var scrollViewerPoint = svConditionList.TranslatePoint(new Point(0, 0), this);
            var toPositionY = scrollViewerPoint.Y;
            // With no items the target Y is the scroll viewer's top. Otherwise it is the bottom of
            // the last row, clamped to the viewer's bottom edge. Example: viewer top 200 and
            // height 300 give a bottom of 500; a last row at 480 with height 40 ends at 520, so
            // 500 is used.
            if (ConditionListCtrl.Items != null && ConditionListCtrl.Items.Count > 0)
            {
                var itemCount = ConditionListCtrl.Items.Count;
                var listBoxItem = (ListBoxItem)ConditionListCtrl.ItemContainerGenerator.ContainerFromItem(ConditionListCtrl.Items[itemCount - 1]);
                var listBoxItemPoint = listBoxItem.TranslatePoint(new Point(0, 0), this);
                var itemToPositionY = listBoxItemPoint.Y + listBoxItem.ActualHeight;
                var scrollViewerPositionY = scrollViewerPoint.Y + svConditionList.ActualHeight;
                toPositionY = itemToPositionY > scrollViewerPositionY ? scrollViewerPositionY : itemToPositionY;
            }
            #endregion

            #region Animation

            AnimtionCanvas.Visibility = Visibility.Visible;
            AddConditionItemMove(RectShadow, new Rect(popPoint.X, toPositionY, GdCurrentConditions.ActualWidth / 2, 40), 0.3, 500,
                () =>
                {

                    // With FillBehavior.Stop the shadow falls back to its base values when the
                    // storyboard ends; collapsing the canvas and dropping the brush hides it
                    // before callBack runs.
                    AnimtionCanvas.Visibility = Visibility.Collapsed;
                    RectShadow.Fill = null;
                    callBack();
                });
            #endregion
        }

        /// <summary>
        /// Same movement as the add animation, but it targets the selected row, scrolling first
        /// when that row's top is outside the visible part of the scroll viewer.
        /// </summary>
        private void SaveConditionItemChangesAnimation(Action callBack)
        {
            var index = ConditionListCtrl.SelectedIndex;

            #region snapshot

            RectShadow.Width = GdCurrentConditions.ActualWidth;
            RectShadow.Height = GdCurrentConditions.ActualHeight;
            var popPoint = GdCurrentConditions.TranslatePoint(new Point(0, 0), this);
            Canvas.SetTop(RectShadow, popPoint.Y);
            Canvas.SetLeft(RectShadow, popPoint.X);
            RectShadow.Fill = new VisualBrush(GdCurrentConditions);
            RectShadow.Opacity = 1;
            #endregion

            #region MovePosition
            var scrollViewerPoint = svConditionList.TranslatePoint(new Point(0, 0), this);
            var listBoxItem = (ListBoxItem)ConditionListCtrl.ItemContainerGenerator.ContainerFromItem(ConditionListCtrl.Items[index]);
            var listBoxItemPoint = listBoxItem.TranslatePoint(new Point(0, 0), this);

            // When the row's offset inside the list is beyond the viewer height, it scrolls so the
            // row's bottom meets the viewer's bottom: itemY + height - viewerHeight. Example: 500
            // + 40 - 300 gives offset 240. Otherwise it scrolls to the top.
            if (listBoxItemPoint.Y < scrollViewerPoint.Y || listBoxItemPoint.Y > scrollViewerPoint.Y + svConditionList.ActualHeight)
            {
                //需要滚动
                var itemPoint = listBoxItem.TranslatePoint(new Point(0, 0), ConditionListCtrl);
                if (itemPoint.Y > svConditionList.ActualHeight)
                {
                    svConditionList.ScrollToVerticalOffset(itemPoint.Y + listBoxItem.ActualHeight - svConditionList.ActualHeight);
                }
                else
                {
                    svConditionList.ScrollToTop();
                }
                // UpdateLayout applies the new scroll offset at once, so the position read again
                // on the next line reflects it.
                UpdateLayout();
                listBoxItemPoint = listBoxItem.TranslatePoint(new Point(0, 0), this);
            }
            #endregion

            #region Animation

            AnimtionCanvas.Visibility = Visibility.Visible;
            AddConditionItemMove(RectShadow, new Rect(popPoint.X, listBoxItemPoint.Y, GdCurrentConditions.ActualWidth / 2, 40), 0.3, 500,
                () =>
                {

                    AnimtionCanvas.Visibility = Visibility.Collapsed;
                    RectShadow.Fill = null;
                    callBack();
                });
            #endregion
        }

        /// <summary>
        /// Plays the opposite movement when a condition is opened for editing. First the whole view
        /// is frozen as a bitmap mask. The callback then changes the view model under that mask.
        /// Next, a VisualBrush of the updated panel grows from the selected row (half width, 40
        /// high, opacity 0.3) to the full panel at opacity 1 over 500 ms. On completion the canvas
        /// and mask are hidden and both brushes are released.
        /// </summary>
        private void LoadConditionItemAnimation(Action beforAnimation)
        {
            // The snapshot is taken before the callback, so the mask shows the view as it was
            // before the change.
            GetSnapshot();

            AnimtionCanvas.Visibility = Visibility.Visible;

            if (beforAnimation != null)
                beforAnimation();

            // Needs a selected index; this method is reached only from
            // ConditionListOnSelectionChanged, which returns early when the index is -1.
            int index = ConditionListCtrl.SelectedIndex;
            var listBoxItem = (ListBoxItem)ConditionListCtrl.ItemContainerGenerator.ContainerFromItem(ConditionListCtrl.Items[index]);
            var listBoxItemPoint = listBoxItem.TranslatePoint(new Point(0, 0), this);

            Canvas.SetTop(RectShadow, listBoxItemPoint.Y);
            Canvas.SetLeft(RectShadow, listBoxItemPoint.X);

            RectShadow.Width = GdCurrentConditions.ActualWidth / 2;
            RectShadow.Height = 40;
            RectShadow.Opacity = 0.3;
            RectShadow.Fill = new VisualBrush(GdCurrentConditions);
            var panelPoint = GdCurrentConditions.TranslatePoint(new Point(0, 0), this);

            AddConditionItemMove(RectShadow, new Rect(panelPoint.X, panelPoint.Y, GdCurrentConditions.ActualWidth, GdCurrentConditions.ActualHeight), 1, 500,
                () =>
                {
                    AnimtionCanvas.Visibility = Visibility.Collapsed;
                    RectMask.Visibility = Visibility.Collapsed;
                    RectShadow.Fill = null;
                    RectMask.Fill = null;
                });



        }

        /// <summary>
        /// Renders MainGd into a bitmap and shows it in RectMask, sized to MainGd. The pixel size
        /// is MainGd's actual size rounded, for example 100.4 wide gives 100. The DPI values
        /// multiply VisualHelper.SystemDpiSize, 96 and the device transform's scale factors.
        /// </summary>
        private void GetSnapshot()                                                                  //获取快照
        {
            var element = MainGd;
            var pSource = PresentationSource.FromVisual(element);
            var dpiX = (double)VisualHelper.SystemDpiSize * 96.0 * pSource.CompositionTarget.TransformToDevice.M11;
            var dpiY = (double)VisualHelper.SystemDpiSize * 96.0 * pSource.CompositionTarget.TransformToDevice.M22;
            var background = new RenderTargetBitmap((int)System.Math.Round(element.ActualWidth), (int)System.Math.Round(element.ActualHeight),
               dpiX, dpiY, PixelFormats.Pbgra32);

            // Drawing MainGd through a VisualBrush at (0,0) captures it without its layout offset,
            // which rendering the element directly into the bitmap would include.
            var visual = new DrawingVisual();
            using (DrawingContext ctx = visual.RenderOpen())
            {
                var visualBrush = new VisualBrush(element);
                ctx.DrawRectangle(visualBrush, null, new Rect(new Point(), new Size(element.ActualWidth, element.ActualHeight)));
            }

            background.Render(visual);
            RectMask.Width = element.ActualWidth;
            RectMask.Height = element.ActualHeight;
            RectMask.Fill = new ImageBrush(background);
            // These put RectShadow at the origin; LoadConditionItemAnimation moves it to the
            // selected row right afterwards.
            Canvas.SetTop(RectShadow, 0);
            Canvas.SetLeft(RectShadow, 0);
            RectMask.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Builds one storyboard that animates elem1's Width, Height, Canvas.Left, Canvas.Top and
        /// Opacity from their current values to toRect and toOpacity over the given milliseconds.
        /// Each animation and the storyboard use FillBehavior.Stop, so the values return to their
        /// base values afterwards. Exceptions during setup are logged with their stack trace and
        /// not rethrown, and callBack then does not run.
        /// </summary>
        private void AddConditionItemMove(FrameworkElement elem1, Rect toRect, double toOpacity, double time, Action callBack)
        {
            try
            {
                var sb = new Storyboard { FillBehavior = FillBehavior.Stop };
                var widthAnimation = new DoubleAnimation(toRect.Width, new Duration(System.TimeSpan.FromMilliseconds(time)), FillBehavior.Stop);
                var heightAnimation = new DoubleAnimation(toRect.Height, new Duration(System.TimeSpan.FromMilliseconds(time)), FillBehavior.Stop);
                var xAnimation = new DoubleAnimation(toRect.X, new Duration(System.TimeSpan.FromMilliseconds(time)), FillBehavior.Stop);
                var yAnimation = new DoubleAnimation(toRect.Y, new Duration(System.TimeSpan.FromMilliseconds(time)), FillBehavior.Stop);
                var opacityAnimation = new DoubleAnimation(toOpacity, new Duration(System.TimeSpan.FromMilliseconds(time)), FillBehavior.Stop);

                Storyboard.SetTarget(widthAnimation, elem1);
                Storyboard.SetTargetProperty(widthAnimation, new PropertyPath(WidthProperty));

                Storyboard.SetTarget(heightAnimation, elem1);
                Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(HeightProperty));

                Storyboard.SetTarget(xAnimation, elem1);
                Storyboard.SetTargetProperty(xAnimation, new PropertyPath(Canvas.LeftProperty));

                Storyboard.SetTarget(yAnimation, elem1);
                Storyboard.SetTargetProperty(yAnimation, new PropertyPath(Canvas.TopProperty));

                Storyboard.SetTarget(opacityAnimation, elem1);
                Storyboard.SetTargetProperty(opacityAnimation, new PropertyPath(OpacityProperty));

                sb.Children.Add(widthAnimation);
                sb.Children.Add(heightAnimation);
                sb.Children.Add(xAnimation);
                sb.Children.Add(yAnimation);
                sb.Children.Add(opacityAnimation);

                // Completed fires once the whole storyboard ends, so the callback sees all five
                // animations finished.
                sb.Completed += (a, b) =>
                {
                    if (callBack != null)
                    {
                        callBack();
                    }
                };

                sb.Begin();
            }
            catch (System.Exception e)
            {
                Log.Write(Log.LogType.Error, e.StackTrace);
            }
        }
    }
}
