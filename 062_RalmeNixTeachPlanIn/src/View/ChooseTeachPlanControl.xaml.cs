/*
 * Shows a pageable list of teaching plans in a dialog. The user filters the list by section,
 * grade, term, subject and share range, then picks one plan. When the control loads, it builds a
 * fresh view model and sets the share-range filter and the button visibility from IsCollapsed and
 * IsbtnCollapsed. It then gathers the distinct filter values from the add-in context's user
 * teaching infos and gives them to both the query control and the view model before running the
 * first load. Later filter changes copy the query control's options into the view model and search
 * again. The OK button and a double click both go through PublicMethodOfOpenTeachPlan, which
 * converts the selection into a TeachingPlanInfo, passes it to OnTeachPlanSelected and closes the
 * hosting window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.TeachPlan.getTeachingPlanList;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachPlanIn.Language;
using RalmeNix.TeachPlanIn.Service;
using RalmeNix.TeachPlanIn.ViewModel;

namespace RalmeNix.TeachPlanIn.View
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using AddinService.EventArgs.CommonUIControl;
    using AddinService.Interface.Context;
    using AddinService.Interface.TeachPlan;
    using RalmeNix.BusinessCommon.MsgBoxService;
    using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
    using RalmeNix.GlobalLanguage;
    using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
    using RalmeNix.JsonModel.TeachPlan.getTeachingPlanList;
    using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
    using RalmeNix.LaunchMVVM.ViewModel;
    using RalmeNix.TeachPlanIn.Language;
    using RalmeNix.TeachPlanIn.Service;
    using RalmeNix.TeachPlanIn.ViewModel;
    using RalmeNix.UIResources.Enums;

    public partial class ChooseTeachPlanView : IChooseTeachPlan
    {
        #region Field

        /// <summary>
        /// Replaced by a new instance on every Loaded and null before the first one, so the paging
        /// and filter handlers check it for null.
        /// </summary>
        private ChooseTeachPlanViewModel _viewMode;

        /// <summary>
        /// Read only in Loaded, so it must be set before the control loads. When true, the
        /// share-range filter is hidden and the search is fixed to "1". When false, the filter is
        /// shown and starts at "2".
        /// </summary>
        public bool IsCollapsed { get; set; }
        /// <summary>
        /// Consulted only when IsCollapsed is true, where it shows btnClose and hides btnCancel.
        /// </summary>
        public bool IsbtnCollapsed { get; set; }
        /// <summary>
        /// Receives the TeachingPlanInfo built from the selection, and runs before the hosting
        /// window is closed.
        /// </summary>
        public Action<object> OnTeachPlanSelected { get; set; }
        /// <summary>
        /// Id of a plan the caller is already editing. Picking the same id shows a popup and leaves
        /// the dialog open. A null or empty value turns this check off.
        /// </summary>
        public string TeachingPlanId {
            get;
            set;
         }
       

        #endregion

        #region Construction

        public ChooseTeachPlanView()
        {
            InitializeComponent();
            // All setup waits for Loaded, so properties that the caller sets after construction,
            // such as IsCollapsed, are already in place when they are read.
            Loaded += TeachPlanList_Loaded;
            btnCancel.Click += btnCancel_Click;
            // Cancel and Close share one handler that only closes the hosting window.
            btnOK.Click += btn_ShowTeachPlanClick;
            btnClose.Click += btnCancel_Click;
        }
        #endregion

        #region Private Method

        private void TeachPlanList_Loaded(object sender, RoutedEventArgs e)
        {
            // A new view model and DataContext are created each time Loaded fires, which drops
            // whatever state the previous instance held.
            this._viewMode = new ChooseTeachPlanViewModel();
            // Collects the initial filter values. They seed the view model lists below and also
            // initialize queryFactor through SetData.
            var eventArg = new StudyFactorChangedArgs();
            if (_viewMode != null)
            {
                if (IsCollapsed)
                {
                    queryFactor.SetFactorVisibility(RalmeNix.CommonUIControl.QueryControl.FactorModel.ShareRangeFactor,
                        Visibility.Collapsed);
                    _viewMode.ShareRange.Add("1");
                    eventArg.ShareRangeList.Add("1");
                 
                    // In collapsed mode, Close is hidden and Cancel keeps its XAML visibility,
                    // unless IsbtnCollapsed swaps the two.
                    btnClose.Visibility = Visibility.Collapsed;
                    if(IsbtnCollapsed)
                    {
                        btnClose.Visibility = Visibility.Visible;
                        btnCancel.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    queryFactor.SetFactorVisibility(RalmeNix.CommonUIControl.QueryControl.FactorModel.ShareRangeFactor,
                        Visibility.Visible);
                    _viewMode.ShareRange.Add("2");
                    eventArg.ShareRangeList.Add("2");
                   
                    btnCancel.Visibility = Visibility.Collapsed;
                    btnClose.Visibility = Visibility.Visible;
                }
            }
            // Gives the view model access to the window that hosts this control.
            _viewMode.OwnWindowService = new GetOwnWindowService(this);
            DataContext = _viewMode;
            // When the context data is null, the query control is not seeded and
            // LoadTaskRecordCommand is never executed, so the list stays empty.
            var data = ContextService.AddInDataCtx;
            if (data != null)
            {
                if (data.UserTeachingInfos != null)
                {
                    // Each info adds each non-empty section, grade, term and subject at most once.
                    // For example, two infos with grades "A" and "B" and the same subject give
                    // GradeList [A, B] and a SubjectList of one entry.
                    foreach (UserInitInfo info in data.UserTeachingInfos)
                    {
                        if (!string.IsNullOrEmpty(info.paragraphId) &&
                            !eventArg.SectionsList.Contains(info.paragraphId))
                        {

                            eventArg.SectionsList.Add(info.paragraphId);
                        }

                        if (!string.IsNullOrEmpty(info.grade) && !eventArg.GradeList.Contains(info.grade))
                        {
                            eventArg.GradeList.Add(info.grade);
                        }

                        if (!string.IsNullOrEmpty(info.term) && !eventArg.TermList.Contains(info.term))
                        {
                            eventArg.TermList.Add(info.term);
                        }

                        if (!string.IsNullOrEmpty(info.subjectId) && !eventArg.SubjectList.Contains(info.subjectId))
                        {
                            eventArg.SubjectList.Add(info.subjectId);
                        }
                    }
                }

                // The view model gets its own de-duplicated list copies, built with ToList, rather
                // than the eventArg lists.
                _viewMode.GradeList = eventArg.GradeList == null
                    ? null
                    : eventArg.GradeList.Distinct().ToList();

                _viewMode.SubjectList = eventArg.SubjectList == null
                    ? null
                    : eventArg.SubjectList.Distinct().ToList();
                _viewMode.TermList = eventArg.TermList == null
                    ? null
                    : eventArg.TermList.Distinct().ToList();

                _viewMode.SectionsList = eventArg.SectionsList == null
                    ? null
                    : eventArg.SectionsList.Distinct().ToList();
                // The query control is seeded with the same values as the view model, so both
                // start with identical filters.
                queryFactor.SetData(eventArg);
                // The first fetch runs only after the filters, the window service and DataContext
                // are in place.
                _viewMode.LoadTaskRecordCommand.Execute(null);
            }
        }

        /// <summary>
        /// A SelectedIndex of -1 means nothing is selected. The user is prompted and the dialog
        /// stays open.
        /// </summary>
        public void btn_ShowTeachPlanClick(object sender, RoutedEventArgs e)
        {
            if (LstRecord.SelectedIndex == -1)
            {
                MsgBoxService.ShowMsg(RalmeNix.TeachPlanIn.Language.LanguageFactory.LanguageKeys.TeachPlanIn_SelectTeachPlan, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ContentOnly);
                return;
            }
            PublicMethodOfOpenTeachPlan();
        }

        /// <summary>
        /// Only a double click (ClickCount 2) opens the selected plan; single clicks are ignored
        /// here.
        /// </summary>
        private void Bd_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                PublicMethodOfOpenTeachPlan();

            }
        }
        /// <summary>
        /// This is the shared open path. It validates the selection, rejects the plan already being
        /// edited, invokes the callback, and then closes the host window.
        /// </summary>
        public void PublicMethodOfOpenTeachPlan()
        {

            // The type error message appears when SelectedItem is null or is not a TeachingPlan.
            var teachingPlan = LstRecord.SelectedItem as TeachingPlan;
            if (teachingPlan == null)
            {
                MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("TeachPlanIn_TeachPlanTypeError"), RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ContentOnly);
                return;
            }

            var info = this.TranformToTeachingPlanInfo(teachingPlan);
            // Plain string equality on the ids decides whether the chosen plan is the one already
            // in edit.
            if (!string.IsNullOrEmpty(TeachingPlanId) && TeachingPlanId == info.teachingPlanId)
            {
                MsgBoxService.ShowPopupMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("TeachPlanIn_TeachplanIsEditing"), true);
                return;
            }
            if (this.OnTeachPlanSelected != null)
            {
                this.OnTeachPlanSelected(info);
            }
            // GetWindow returns null when the control is not inside a window; in that case nothing
            // is closed.
            var win = Window.GetWindow(this);
            if (win != null)
            {
                win.Close();
            }
        }

        /// <summary>
        /// Copies the plan field by field. Note that courseWareId maps to coursewareId. A null
        /// input returns null.
        /// </summary>
        private TeachingPlanInfo TranformToTeachingPlanInfo(TeachingPlan teachingPlan)
        {
            if (teachingPlan == null)
            {
                return null;
            }
            return new TeachingPlanInfo()
            {
                teachingPlanId = teachingPlan.teachingPlanId,
                title = teachingPlan.title,
                shareRange = teachingPlan.shareRange,
                schoolSection = teachingPlan.schoolSection,
                subjectId = teachingPlan.subjectId,
                subjectName = teachingPlan.subjectName,
                gradeId = teachingPlan.gradeId,
                gradeName = teachingPlan.gradeName,
                termId = teachingPlan.termId,
                termName = teachingPlan.termName,
                bookId = teachingPlan.bookId,
                bookName = teachingPlan.bookName,
                catalogId = teachingPlan.catalogId,
                catalogName = teachingPlan.catalogName,
                createDate = teachingPlan.createDate,
                isMyOwn = teachingPlan.isMyOwn,
                createUserId = teachingPlan.createUserId,
                createUserName = teachingPlan.createUserName,
                courseHourId = teachingPlan.courseHourId,
                teachingtype = teachingPlan.teachingtype,
                teachingPlanLinkList = teachingPlan.teachingPlanLinkList,
                coursewareId = teachingPlan.courseWareId
            };
        }

        /// <summary>
        /// Each paging request from the more-data scroll view calls GetSearchCondition, and is
        /// ignored before the first Loaded.
        /// </summary>
        private void MoreDataControl_OnEventPaging(EventShowMoreArg e)
        {
            if (this._viewMode != null)
            {
                this._viewMode.GetSearchCondition();
            }
        }
        #endregion

        /// <summary>
        /// Replaces every view model filter list, ShareRange included, with the query control's
        /// current options and then searches. The share range set in Loaded lasts only as long as
        /// the query control reports it.
        /// </summary>
        private void queryFactor_StudyFactorChanged(object sender, RoutedPropertyChangedEventArgs<StudyFactorChangedArgs> e)
        {
            if (_viewMode != null)
            {
                var result = queryFactor.GetOptions();
                _viewMode.GradeList = result.GradeList;
                _viewMode.TermList = result.TermList;
                _viewMode.SubjectList = result.SubjectList;
                _viewMode.SectionsList = result.SectionsList;
                _viewMode.ShareRange = result.ShareRangeList;
                _viewMode.SearchCommand.Execute(null);
            }
        }

        /// <summary>
        /// Used by both Cancel and Close; it does nothing when the control has no hosting window.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            var win = Window.GetWindow(this);
            if (win != null)
            {
                win.Close();
            }
        }
    }
}
