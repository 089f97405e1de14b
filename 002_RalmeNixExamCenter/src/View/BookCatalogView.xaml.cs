/*
 * Shows the catalog of the selected book as an asynchronously loaded tree of chapters and papers,
 * and lets the user add chapters, create or import papers, rename nodes and delete them. On Loaded
 * the control registers two messenger handlers (outside preview), initializes the view model and
 * binds it; the tree then pulls nodes through GetChildChapter, with key "0" for the root and a
 * Theme for each expanded chapter. Clicks on a tree row either toggle a chapter or hand a paper to
 * the host through OnSelectedPaper. New, template-based and imported papers are all converted into
 * a PaperModel and passed to SavePaper, which validates, sends the add or modify request and
 * reselects the paper through the view model. TempQuestionList and CurSelectedPaperInfo are fields
 * shared between the creation steps and SavePaper, so those steps must run in the order the click
 * handlers call them.
 */
using RalmeNix.LaunchMVVM.Collection;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.CommonUIControl.AsyncTreeView;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.Core;
using RalmeNix.CustomControls.SaveAs;
using RalmeNix.ExamCenter.Language;
using RalmeNix.ExamCenter.Service;
using RalmeNix.ExamCenter.ViewModel;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy;
using RalmeNix.JsonModel.ExamCenter.addSmartThemeInfo;
using RalmeNix.JsonModel.ExamCenter.deleteSmartThemeInfo;
using RalmeNix.JsonModel.ExamCenter.modifySmartThemeInfo;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Paper.AddMyPaper;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Paper.ModifyPaper;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.JsonModel.ResourceOperate.deleteMyContent;
using RalmeNix.JsonModel.Topic.GetTopicSuggestList;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using AddinService;
using AddinService.Enum.ResourceCenter;
using AddinService.Enum.ResourcePlayer;
using AddinService.Enum.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessFramework;
using static AddinService.Interface.CoreService;
using AddinService.Interface.ResourcePlayer.Service;
using AddinService.Message;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;
using PaperLevel = RalmeNix.JsonModel.Paper.GetPaperInfo.PaperLevel;

namespace RalmeNix.ExamCenter.View
{
    /// <summary>
    /// Interaction logic for BookCatalogView.xaml
    /// </summary>
    public partial class BookCatalogView : UserControl
    {
        /// <summary>
        /// Created together with the control and never reassigned here, so the null checks in the
        /// handlers guard only against a null view model; every handler reads the catalog, the
        /// selected book and the selected paper id from it.
        /// </summary>
        private BookCatalogViewModel _viewModel = new BookCatalogViewModel();
        /// <summary>
        /// Within this class, only GetPaperInfo sets it, and only when the response carries at
        /// least one paper; on a failed fetch it keeps its previous value, and the import path
        /// compares references against that value to tell whether anything was loaded.
        /// </summary>
        public GetPaperInfoResp CurSelectedPaperInfo { get; set; }
        private AsyncObservableCollection<Question> AllQuestionList;
        /// <summary>
        /// Filled in the template branch of ButtonAddPaper_OnClick just before SavePaper; whenever
        /// it is non-empty, SavePaper validates, uploads and batch-saves these questions before
        /// saving the paper itself.
        /// </summary>
        private List<Question> TempQuestionList;
        /// <summary>
        /// Set to true on every Loaded, and set back to false by GetChildChapter when the root
        /// catalog turns out to be null or empty.
        /// </summary>
        private bool isFirstLoad;//是否是第一次加载（用于控制同一知识点下的试卷定位）
        #region 构造函数
        public BookCatalogView()
        {
            InitializeComponent();
            // Loaded and Unloaded are paired so that the messenger registrations follow the
            // control's presence in the visual tree; each Loaded also calls Init again on the same
            // view model.
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
        }
        #endregion

        #region 事件 Loaded
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            // The messenger is fetched before the null check, but it is used only when the view
            // model exists and preview mode is off.
            var message = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            if (_viewModel == null)
            {
                return;
            }
            // In preview mode SetPreviewModel registers the same two messages itself, so here they
            // are registered only when IsPreview is false at load time; SetPreviewModel has to run
            // before Loaded for this skip to take effect.
            if (_viewModel.IsPreview == false)
            {
                message.Register(ExamCenterMsg.MSG_REFRESH_EXAMCENTER_PUBLSH, Refresh, this);
                message.Register(ExamCenterMsg.MSG_REFRESHCATALOGLIST, RefreshCatalogList, this);
            }
            // Reset before Init so that the first root request after this load sees the flag as
            // true.
            isFirstLoad = true;
            _viewModel.Init();
            // DataContext is assigned after Init, so bindings first attach to a view model that
            // has already been initialized.
            DataContext = _viewModel;
        }
        #endregion

        #region 事件 UnLoaded
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            var message = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Both messages are unregistered by owner on every unload, whether or not they were
            // registered in OnLoaded; Dispose performs the same two calls.
            message.UnRegister(ExamCenterMsg.MSG_REFRESHCATALOGLIST, this);
            message.UnRegister(ExamCenterMsg.MSG_REFRESH_EXAMCENTER_PUBLSH, this);
        }
        #endregion
        /// <summary>
        /// Handler for the catalog-refresh message. It goes through DispatcherUtils.Invoke because
        /// it touches the tree control. Resetting the tree and starting loading from root key "0"
        /// makes the tree call GetChildChapter("0") again, which returns the current CatalogList.
        /// </summary>
        private void RefreshCatalogList()
        {
            DispatcherUtils.Invoke(() =>
            {
                this.TeachingMaterialTree.ResetTree();
                // GetChildChapter is passed as the loader the tree calls for the root and for each
                // node whose children it needs.
                this.TeachingMaterialTree.StartItemLoading("0", "", GetChildChapter, "", false, true, true);
            });
        }
        #region 功能相关
        /// <summary>
        /// 获取下级目录
        /// </summary>
        /// <param name="fatherTheme">父级对象</param>
        /// <returns></returns>
        IEnumerable<AsynTreeView2.MyObject> GetChildChapter(object fatherTheme)
        {
            // The root is requested with the string key "0"; the view model's CatalogList is
            // returned as is, so a null or empty list gives an empty tree. For example, a book
            // with no chapters yields an empty root, and isFirstLoad is cleared on that first
            // request.
            if ("0".Equals(fatherTheme))
            {
                if (isFirstLoad && (_viewModel.CatalogList == null || _viewModel.CatalogList.Count == 0))
                {//题本时并且_viewModel.CatalogList为空设置isFirstLoad为false
                    isFirstLoad = false;
                }
                return _viewModel.CatalogList;
            }
            else if (fatherTheme is Theme)
            {
                var fFatherTheme = fatherTheme as Theme;
                return _viewModel.GetSomeOneLevelNode(fFatherTheme.themeId, "0");
            }
            return null;
        }

        /// <summary>
        /// 预览模式
        /// </summary>
        /// <param name="theme"></param>
        public void SetPreviewModel(Theme theme)
        {
            if (_viewModel == null)
            {
                return;
            }
            var message = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            message.Register(ExamCenterMsg.MSG_REFRESH_EXAMCENTER_PUBLSH, Refresh, this);
            message.Register(ExamCenterMsg.MSG_REFRESHCATALOGLIST, RefreshCatalogList, this);

            _viewModel.CatalogList.Clear();
            _viewModel.IsPreview = true;
            _viewModel.NewBookCatlogVisibility = Visibility.Collapsed;
            this.switchTextBook.Visibility = Visibility.Collapsed;
            _viewModel.SelectedInRecentBook = theme;
        }
        /// <summary>
        /// Handler for the publish-refresh message; it runs the view model's RefreshCommand with a
        /// null parameter.
        /// </summary>
        private void Refresh()
        {
            if (_viewModel == null)
            {
                return;
            }
            _viewModel.RefreshCommand.Execute(null);
        }
        /// <summary>
        /// Asked before a paper row is selected; when it returns false the selection is abandoned
        /// and the click is marked handled.
        /// </summary>
        public SelectedPaperHander OnSelectedPaper { get; set; }
        /// <summary>
        /// Called just before a not-yet-selected paper is marked selected in
        /// UIElement_OnMouseLeftButtonUp.
        /// </summary>
        public GiveUpSavePaperInfoHander GiveUpSavePaperInfo { get; set; }
        #endregion

        /// <summary>
        /// Choosing another of the recent books switches to it and closes the list; a selection
        /// cleared by a reloaded list switches nothing.
        /// </summary>
        private void LbxBooks_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var theme = LbxBooks.SelectedItem as Theme;
            // The comparison is by reference, so picking the book that is already current neither
            // switches it nor closes the list.
            if (_viewModel == null || theme == null || theme == _viewModel.SelectedInRecentBook)
            {
                return;
            }
            _viewModel.SelectedInRecentBook = theme;
            switchTextBook.IsChecked = false;
        }

        private void SwitchTextBookButton_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel == null)
            {
                return;
            }

            // Opens the book switcher preselected on the current book's themeId when a book is
            // selected; with no book selected the id is left unset.
            SwitchTextBookView switchView = new SwitchTextBookView();
            if (_viewModel.SelectedInRecentBook != null)
            {
                switchView._selectedthemeId = _viewModel.SelectedInRecentBook.themeId;
            }
            AiPopupWin.Show(Window.GetWindow(this), switchView, ExamCenter.Language.LanguageFactory.LanguageKeys.ExamCenter_AddBook, ModelStatus.Normal,
        true, false, false, false, false, true, true);
        }
        private void GdTreeItem_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }
        /// <summary>
        /// Row click handler for the tree. A click inside the add, modify or delete button of the
        /// row is left unhandled so the button's own Click runs. Otherwise the row's Theme decides:
        /// a non-leaf chapter toggles its expander, and a paper is offered to OnSelectedPaper and,
        /// if accepted and not already selected, becomes the selected paper.
        /// </summary>
        private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var grid = sender as Grid;
            if (grid == null)
            {
                return;
            }
            bool isIn = false;
            var addPaperButton = VisualTreeUtils.GetChildObject<AiButton>(grid, "ButtonAddPaper");
            if (addPaperButton != null)
            {
                // The point is relative to the button, so it lies inside when 0 <= X <=
                // ActualWidth and 0 <= Y <= ActualHeight; for a 60x24 button, (10, 30) is outside
                // because 30 > 24.
                Point addPaperPoint = Mouse.GetPosition(addPaperButton);
                if (addPaperPoint.X >= 0 && addPaperPoint.X <= addPaperButton.ActualWidth && addPaperPoint.Y >= 0 && addPaperPoint.Y <= addPaperButton.ActualHeight)
                {
                    isIn = true;
                }
            }
            var modifyPaperButton = VisualTreeUtils.GetChildObject<AiButton>(grid, "ButtonModifyPaper");
            if (modifyPaperButton != null)
            {
                Point addPaperPoint = Mouse.GetPosition(modifyPaperButton);
                if (addPaperPoint.X >= 0 && addPaperPoint.X <= modifyPaperButton.ActualWidth && addPaperPoint.Y >= 0 && addPaperPoint.Y <= modifyPaperButton.ActualHeight)
                {
                    isIn = true;
                }
            }
            var deletePanelButton = VisualTreeUtils.GetChildObject<AiButton>(grid, "ButtonDeletePaper");
            if (deletePanelButton != null)
            {
                Point addPaperPoint = Mouse.GetPosition(deletePanelButton);
                if (addPaperPoint.X >= 0 && addPaperPoint.X <= deletePanelButton.ActualWidth && addPaperPoint.Y >= 0 && addPaperPoint.Y <= deletePanelButton.ActualHeight)
                {
                    isIn = true;
                }
            }

            // The expander is used only in the chapter branch below.
            var expander = VisualTreeUtils.GetChildObject<ToggleButton>(grid, "Expander");
            // Leaving Handled false lets the button's own click handling proceed instead of the
            // row toggling or selecting.
            if (isIn)
            {
                e.Handled = false;
                return;
            }
            var item = grid.Tag as AsynTreeView2.MyObject;
            if (item == null) return;
            var theme = item.strTag as Theme;
            if (theme == null) return;
            // A null, empty or "0" isPaper marks a chapter; anything else takes the paper path
            // below.
            if (string.IsNullOrEmpty(theme.isPaper) || theme.isPaper == "0")
            {
                // Leaf chapters have nothing to expand, so the click is ignored and the event
                // stays unhandled.
                if (theme.isLeaf == "1")
                    return;
                expander.IsChecked = !expander.IsChecked;
                // IsChecked is a nullable bool: when it is false, the negation gives true and the
                // branch runs; when it is null, the negation stays null and null == true is false.
                // So this runs only when the toggle left the expander unchecked.
                if (!expander.IsChecked == true)
                {
                    //携带试卷选中
                    if (_viewModel != null)
                    {
                        string paperId = _viewModel.SelectedPaperId;
                        if (!string.IsNullOrEmpty(paperId))
                        {
                            // Only the direct children of this chapter are searched for the
                            // remembered paper id. Returning here also skips marking the event
                            // handled.
                            if (theme.ChildList == null || !theme.ChildList.Any()) return;
                            var selectedPaper = theme.ChildList.FirstOrDefault(x => x.themeId == paperId);
                            if (selectedPaper != null)
                            {
                                selectedPaper.IsSelected = true;
                            }
                        }
                    }
                }
                // Marked handled so the chapter click is not processed further along the route.
                e.Handled = true;
                return;
            }
            if (OnSelectedPaper != null)
            {
                // A false answer vetoes the selection; the paper is not marked and the event stops
                // here.
                if (OnSelectedPaper(theme) == false)
                {
                    e.Handled = true;
                    return;
                }

                // Clicking the paper that is already selected does nothing more, and the event is
                // left unhandled.
                if (theme.IsSelected == false)
                {
                    GiveUpSavePaperInfo();
                    theme.IsSelected = true;
                    if (_viewModel != null)
                        _viewModel.SelectedPaperId = theme.themeId;
                }
            }
        }
        /// <summary>
        /// 根据目录获取试卷
        /// </summary>
        /// <param name="theme"></param>
        /// <returns></returns>
        private Theme GetFirstPaperInTheme(Theme theme)
        {
            if (theme == null || theme.ChildList == null || !theme.ChildList.Any()) return null;
            foreach (var childList in theme.ChildList)
            {
                if (!string.IsNullOrEmpty(childList.isPaper) && childList.isPaper == "1")
                {
                    return childList;
                }
            }

            foreach (var childList in theme.ChildList)
            {
                var paper = GetFirstPaperInTheme(childList);
                if (paper != null)
                {
                    return paper;
                }
            }
            return null;
        }
        /// <summary>
        /// 添加章节
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NewBookBtnCatalog_OnClick(object sender, RoutedEventArgs e)
        {
            // Adds a chapter under the selected book. Without a selected book it shows a prompt
            // and stops.
            if (_viewModel == null)
            {
                return;
            }
            if (_viewModel.SelectedInRecentBook == null)
            {
                MsgBoxService.ShowPopupMsg(ExamCenter.Language.LanguageFactory.LanguageKeys.ExamCenter_AddBookFirst);
                return;
            }

            SaveAsDialog dialog = new SaveAsDialog();
            // The chapter name is limited to 15 characters, and the share controls are hidden
            // since a chapter has no share range.
            dialog.SetMaxLength(15);
            dialog.SetShareControlVisibility(Visibility.Collapsed);
            var result = dialog.ShowDialog(ExamCenter.Language.LanguageFactory.LanguageKeys.ExamCenter_AddChapter, "", GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_MaxFontSize15").ToString());

            if (result.Status == SaveAsStatus.ConfirmOk)
            {
                AddSmartThemeInfoReq req = new AddSmartThemeInfoReq();
                req.gradeId = _viewModel.SelectedInRecentBook.grade;
                req.schoolSection = _viewModel.SelectedInRecentBook.schoolSection;
                req.termId = _viewModel.SelectedInRecentBook.term;
                req.subjectId = _viewModel.SelectedInRecentBook.subjectId;
                // The new chapter hangs directly under the book: its parent is the book's themeId,
                // and grade, section, term and subject are copied from the book.
                req.themeName = result.Name;
                req.parentThemeId = _viewModel.SelectedInRecentBook.themeId;

                AddSmartThemeInfoResp resp;
                string response;
                // GetJsonData returns false on failure; a failure prompt is shown and the server's
                // code and message are logged before returning without touching the tree.
                if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddSmartThemeInfoReq, AddSmartThemeInfoResp>().GetJsonData(req, out resp, out response))
                {
                    MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_CreateFailed"));

                    var strInfo = string.Format("平台返回信息：code={0} message={1}", resp.serverResult.resultCode, resp.serverResult.resultMessage);
                    Log.Write(Log.LogType.Error, "新建失败", strInfo, resp.serverResult.resultMessage);
                    return;
                }
                var theme = new Theme();
                theme.grade = req.gradeId;
                // A new chapter has no children yet, so it is created as a leaf and as a non-paper
                // node.
                theme.isLeaf = EnumUtils.EnumToString(BooleanEnum.True);
                theme.isPaper = EnumUtils.EnumToString(BooleanEnum.False);
                theme.themeName = req.themeName;
                theme.parentThemeId = req.parentThemeId;
                // The creator starts as the logged-in user's account and is overwritten, together
                // with type, status and org, by the server's addThemeReq when the response carries
                // one.
                theme.creator = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                theme.themeId = resp.themeId;
                theme.schoolSection = req.schoolSection;
                theme.term = req.termId;
                theme.subjectId = req.subjectId;
                if (resp.addThemeReq != null)
                {
                    theme.themeType = resp.addThemeReq.themeType;
                    theme.status = resp.addThemeReq.status;
                    theme.creator = resp.addThemeReq.creator;
                    theme.orgId = resp.addThemeReq.orgId;
                }
                // CatalogList is created when null so that the Add below cannot fail on a first
                // chapter.
                if (_viewModel.CatalogList == null)
                {
                    _viewModel.CatalogList = new ObservableCollection<AsynTreeView2.MyObject>();
                }
                _viewModel.SetNotLeaf();
                // Built with root parent "0" and strId equal to themeId, the same shape
                // ButtonDeletePaper_OnClick later builds to remove a node.
                var myObject = new AsynTreeView2.MyObject(theme.themeName, theme, "0", "", true)
                {
                    strId = theme.themeId,
                };
                // The node goes into both the view model's list and the tree, so the new chapter
                // appears without restarting tree loading.
                _viewModel.CatalogList.Add(myObject);
                this.TeachingMaterialTree.AddRootObject(myObject);
                _viewModel.update();
                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_CreateSuccess"));
            }
        }

        /// <summary>
        /// 添加试卷
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonAddPaper_OnClick(object sender, RoutedEventArgs e)
        {
            if (_viewModel == null)
            {
                return;
            }
            var btn = sender as Button;
            if (btn == null)
            {
                return;
            }

            var item = btn.Tag as AsynTreeView2.MyObject;
            if (item == null) return;
            var theme = item.strTag as Theme;
            if (theme == null) return;
            SaveAsDialog dialog = new SaveAsDialog();
            ObservableCollection<ShareInfo> shareRange = ShareRangeUtils.GetShareRange();
            dialog.SetShareData(shareRange);
            dialog.SetMaxLength(15);

            dialog.UserBtnText = GlobalLanguage.LanguageFactory.GetStringByKey("ExamCenter_ReferencePapers");
            dialog.UserBtnVisible = Visibility.Visible;
            dialog.SetShareControlVisibility(Visibility.Visible);
            var result = dialog.ShowDialog(ExamCenter.Language.LanguageFactory.LanguageKeys.ExamCenter_NewPaper, "", GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_MaxFontSize15").ToString(), ExamCenter.Language.LanguageFactory.LanguageKeys.ExamCenter_SelectQuestion);
            if (result.Status == SaveAsStatus.ConfirmOk)
            {
                var view = PaperFactory.GetPaperService.ShowQuestionSelectCtrl(true, null, null, false);
                // The selector popup takes the screen width and the work-area height, each reduced
                // by a margin when large enough. For example, 1920 x 1040 becomes 1860 x 1010,
                // while an 800-wide screen keeps its full width because 800 < 1024.
                double screenWidth = SystemParameters.PrimaryScreenWidth;
                double screenHeight = SystemParameters.WorkArea.Height;
                if (screenWidth >= 1024)
                {
                    screenWidth -= 60;
                }
                if (screenHeight >= 768)
                {
                    screenHeight -= 30;
                }
                Size size = new Size(screenWidth, screenHeight);
                AiPopupWin.Show(VisualTreeUtils.GetAncestor<Window>(this), view, size, new Thickness(0, 0, 0, 0),
           GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SelectQuestion"), ModelStatus.Normal,
                     true, false, false, false);
                // The selector reports a save by setting its Uid to "Save" and puts the result in
                // Tag, either as a collection of paper levels or as a PaperModel built from a
                // template.
                if (view.Uid != null && view.Uid == "Save")
                {
                    #region 构造试卷信息并保存
                    // Level-based result: the levels are converted through a PaperList into a
                    // PaperModel, then the dialog's name, share range and the node's subject
                    // override the converted values before saving.
                    if (view.Tag is ObservableCollection<JsonModel.Paper.PaperLevel>)
                    {
                        var paperLevelCollection = view.Tag as ObservableCollection<JsonModel.Paper.PaperLevel>;
                        PaperList paper = new PaperList();
                        ExamHelp.PaperDetailConvert(paper, paperLevelCollection);
                        var paperModel = ExamHelp.PaperDetailConvertPaperEdit(paper);
                        paperModel.title = result.Name;
                        paperModel.shareRange = result.Share;
                        paperModel.paperLevelList = paperLevelCollection;
                        paperModel.subjectId = theme.subjectId;
                        SavePaper(paperModel, theme);
                    }
                    else if (view.Tag is PaperModel &&
                        _viewModel != null)
                    {
                        #region 构造试卷并保存(通过主观题模板)
                        // Template-based result: a one-level PaperList is built from the selected
                        // book so its questions can be retyped, and the PaperModel itself is what
                        // gets saved.
                        var julei = view.Tag as PaperModel;
                        PaperList PaperInfo = new PaperList();
                        PaperInfo.title = result.Name;
                        PaperInfo.share = result.Share;
                        PaperInfo.section = _viewModel.SelectedInRecentBook.schoolSection;
                        PaperInfo.subjectId = _viewModel.SelectedInRecentBook.subjectId;
                        PaperInfo.term = _viewModel.SelectedInRecentBook.term;
                        PaperInfo.grade = _viewModel.SelectedInRecentBook.grade;
                        PaperInfo.AllQuestionList = new AsyncObservableCollection<Question>();
                        PaperInfo.paperLevelList = new ObservableCollection<PaperLevel>();
                        PaperInfo.paperChapterList = new List<PaperChapterList>();
                        // Enum.Parse with "1" yields the Numeral member whose value is 1, and that
                        // member's name is appended to the layer label; levelOrder is "1" to
                        // match.
                        PaperInfo.paperLevelList.Add(
                            new PaperLevel
                            {
                                levelName = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Layer") + System.Enum.Parse(typeof(Numeral), 1.ToString(CultureInfo.InvariantCulture)),
                                levelOrder = 1.ToString(CultureInfo.InvariantCulture),
                                paperChapterList = new List<PaperChapterList>()
                            });
                        AllQuestionList = new AsyncObservableCollection<Question>();
                        TempQuestionList = new List<Question>();
                        // Each template question is converted and passed through
                        // SetImageMillimetreConvertPixel before it joins TempQuestionList, which
                        // SavePaper then validates and batch-saves.
                        foreach (var q in julei.LevelQuestions)
                        {
                            Question question = PaperFactory.GetPaperService.QuestionDetailConvertQuestionDetail(q);
                            PaperFactory.GetPaperService.SetImageMillimetreConvertPixel(question);
                            TempQuestionList.Add(question);
                        }
                        if (_viewModel.SelectedInRecentBook != null)
                        {
                            // Question type levels and template properties are adjusted to the
                            // selected book's section, subject, grade and term, and only when a
                            // book is selected.
                            ImportQuestionHelp.UpdateQuestionTypeLevel(TempQuestionList, PaperInfo, _viewModel.SelectedInRecentBook.schoolSection, _viewModel.SelectedInRecentBook.subjectId);
                            ImportQuestionHelp.ChangeTemplateQuestionProperty(TempQuestionList, PaperInfo, _viewModel.SelectedInRecentBook.schoolSection, _viewModel.SelectedInRecentBook.subjectId, _viewModel.SelectedInRecentBook.grade, _viewModel.SelectedInRecentBook.term);
                        }
                        julei.title = result.Name;
                        julei.shareRange = result.Share;
                        // DisplayQuestions is pointed at LevelQuestions because SavePaper matches
                        // batch-save ids back by position in DisplayQuestions and by questioncode
                        // in LevelQuestions.
                        julei.DisplayQuestions = julei.LevelQuestions;
                        SavePaper(julei, theme);
                        // Cleared after the save so that a later save of a non-template paper
                        // skips the question validation and batch save in SavePaper.
                        TempQuestionList = null;
                        #endregion
                    }
                    #endregion
                }
            }
            else if (result.Status == SaveAsStatus.ConfirmSelfDefine)
            {
                //导入试卷
                var fileControl = new AddAttachControl();
                // The handler defers the import through BeginInvoke and returns true at once; the
                // deferred work runs after the upload control has closed.
                fileControl.CloseEvent += (se) =>
                    {
                        DispatcherUtils.BeginInvoke(() =>
                        {
                            var att = se as AddAttachControl;
                            // Nothing is imported when the control is gone or no file was
                            // uploaded; only the first uploaded file is used.
                            if (att == null || att.FileList == null || att.FileList.Count < 1)
                            {
                                return;
                            }
                            var resource = att.FileList[0];

                            // AddPaper loads the uploaded paper synchronously into
                            // CurSelectedPaperInfo, and the conversion below reads paperList[0]
                            // from it. If the fetch fails, nothing is imported.
                            var previousPaperInfo = CurSelectedPaperInfo;
                            AddPaper(theme, resource.resourceId);
                            if (CurSelectedPaperInfo == null || ReferenceEquals(CurSelectedPaperInfo, previousPaperInfo))
                            {
                                return;
                            }
                            PaperList PaperInfo = new PaperList();
                            // The fetched paper is converted into PaperInfo, which SetPagerInfo
                            // then fills with display questions before the levels are converted to
                            // the editing model.
                            StudentPaperResultConvertPaperDetail.PaperStudentResultConvertPaperDetail(CurSelectedPaperInfo.paperList[0], "14", HotType.Download, PaperInfo);
                            //设置题目数量/////////////////////////////////////////////////
                            SetPagerInfo(PaperInfo);
                            ObservableCollection<JsonModel.Paper.PaperLevel> paperLevelCollection = ConvertTo(PaperInfo.paperLevelList);
                            PaperModel paper = ExamHelp.PaperDetailConvertPaperEdit(PaperInfo);
                            // Title, share range and subject come from the fetched paper info, not
                            // from the name typed in the dialog.
                            paper.title = CurSelectedPaperInfo.resourcesName;
                            paper.shareRange = CurSelectedPaperInfo.shareRange;
                            paper.paperLevelList = paperLevelCollection;
                            paper.subjectId = CurSelectedPaperInfo.subjectId;
                            SavePaper(paper, theme);
                        });
                        return true;
                    };

                // The upload control is hosted in a resource-player dialog set up for local upload
                // in the question library environment and owned by this window.
                IResourcePlayerService myPlay = PlayerFactory.GetResourceLoader(fileControl,ResourceEnvironment.QuestionLibrary,"",null,false,ResourceCenterJoint.UploadLocalResource);
                myPlay.ShowAsDialog(Window.GetWindow(this), ResourceJoint.自定义1, ResourceLevel.文件导入, true);
            }
        }
        #region 构造试卷信息
        /// <summary>
        /// Prepares an imported paper for conversion. It returns when there are neither questions
        /// nor levels, creates a single default level "1" when levels are missing, and binds all
        /// questions into the first level only.
        /// </summary>
        public void SetPagerInfo(PaperList PaperInfo)
        {
            if (PaperInfo == null)
                return;
            if ((PaperInfo.AllQuestionList == null || PaperInfo.AllQuestionList.Count < 1) && (PaperInfo.paperLevelList == null || PaperInfo.paperLevelList.Count < 1))
            {
                return;
            }


            if (PaperInfo.paperLevelList == null || PaperInfo.paperLevelList.Count == 0)
            {
                PaperInfo.paperLevelList = new ObservableCollection<PaperLevel>();
                PaperInfo.paperLevelList.Add(
                    new PaperLevel
                    {
                        levelName = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Layer") + System.Enum.Parse(typeof(Numeral), 1.ToString(CultureInfo.InvariantCulture)),
                        levelOrder = 1.ToString(CultureInfo.InvariantCulture)
                    });
            }


            BindData(PaperInfo.paperLevelList[0], PaperInfo);
        }
        /// <summary>
        /// Rebuilds DisplayQuestions from AllQuestionList for the given level, creating the
        /// collection first when it is null, and puts the level back on page 1.
        /// </summary>
        public void BindData(PaperLevel paperLevel, PaperList PaperInfo)
        {
            if (PaperInfo.DisplayQuestions == null)
            {
                PaperInfo.DisplayQuestions = new ObservableCollection<Question>();
            }
            PaperInfo.DisplayQuestions.Clear();
            SetQuestionDisplay(PaperInfo, PaperInfo.AllQuestionList, paperLevel);
            paperLevel.PageIndex = 1;

        }
        /// <summary>
        /// Does nothing for a null or empty list. Otherwise every question gets the level's
        /// levelOrder as LevelId ("1" when the level is null) and is appended to DisplayQuestions
        /// in list order.
        /// </summary>
        public void SetQuestionDisplay(PaperList PaperInfo, ObservableCollection<Question> allQuestions, PaperLevel paperLevel)
        {
            if (allQuestions == null || allQuestions.Count <= 0)
            {
                return;
            }
            int index = 0;
            foreach (var question in allQuestions)
            {
                question.LevelId = paperLevel == null ? "1" : paperLevel.levelOrder;

                question.questionsequence = index.ToString(CultureInfo.InvariantCulture);
                PaperInfo.DisplayQuestions.Add(question);
            }
        }
        /// <summary>
        /// 类型转换
        /// </summary>
        /// <param name="paperLevelList"></param>
        /// <returns></returns>
        private ObservableCollection<JsonModel.Paper.PaperLevel> ConvertTo(ObservableCollection<PaperLevel> paperLevelList)
        {
            ObservableCollection<JsonModel.Paper.PaperLevel> returnPaperLevel = new ObservableCollection<JsonModel.Paper.PaperLevel>();
            foreach (var paperLevel in paperLevelList)
            {
                JsonModel.Paper.PaperLevel level = new JsonModel.Paper.PaperLevel();
                level.accuracy = paperLevel.accuracy;
                level.AccuracyInfo = paperLevel.AccuracyInfo;
                level.EditFlag = paperLevel.EditFlag;
                level.IsEdit = paperLevel.IsEdit();
                level.IsLoaded = paperLevel.IsLoaded;
                level.IsSelectLeveled = paperLevel.IsSelectLeveled;
                level.levelName = paperLevel.levelName;
                level.levelOrder = paperLevel.levelOrder;
                level.LevelQuestionInfoVisibility = paperLevel.LevelQuestionInfoVisibility;
                level.PageIndex = paperLevel.PageIndex;
                level.paperChapterList = new List<PaperChapter>();
                if (paperLevel.paperChapterList != null)
                {
                    foreach (var paperChapter in paperLevel.paperChapterList)
                    {
                        PaperChapter paperChapter1 = new PaperChapter();
                        // The chapter's question list is handed over by assignment, while
                        // paperQuestionList below is rebuilt item by item.
                        paperChapter1.DisplayQuestions = paperChapter.QuestionList;
                        paperChapter1.partName = paperChapter.chapterName;
                        paperChapter1.partNo = paperChapter.chapterSequence;
                        paperChapter1.partScore = paperChapter.chapterScore;
                        paperChapter1.paperQuestionList = new List<PaperQuestion>();
                        if (paperChapter.paperQuestionList != null)
                        {
                            foreach (var paperQuestionList in paperChapter.paperQuestionList)
                            {
                                PaperQuestion paperQuestion1 = new PaperQuestion();
                                paperQuestion1.questionId = paperQuestionList.questionId;
                                paperQuestion1.questionScore = paperQuestionList.score;
                                paperQuestion1.questionSequence = paperQuestionList.Sequence;
                                paperQuestion1.typeLevel = paperQuestionList.typeLevel;
                                paperQuestion1.typeLevelName = paperQuestionList.typeLevelName;
                                paperQuestion1.subThemesName = paperQuestionList.subThemesName;
                                paperQuestion1.isEssential = paperQuestionList.isEssential;
                                paperQuestion1.analysisType = paperQuestionList.isAutoMark;
                                paperQuestion1.childQuestList = new List<PaperSubQuestion>();
                                if (paperQuestionList.childQuestionList != null)
                                {
                                    foreach (var childQuestion in paperQuestionList.childQuestionList)
                                    {
                                        PaperSubQuestion childQuestion1 = new PaperSubQuestion();
                                        childQuestion1.questionId = childQuestion.childId;
                                        childQuestion1.questionScore = childQuestion.score;
                                        childQuestion1.questionSequence = childQuestion.questionSequence;
                                        paperQuestion1.childQuestList.Add(childQuestion1);
                                    }
                                }
                                paperChapter1.paperQuestionList.Add(paperQuestion1);
                            }
                        }
                        level.paperChapterList.Add(paperChapter1);
                    }
                }
                level.responseRate = paperLevel.responseRate;
                level.levelOrder = paperLevel.levelOrder;
                level.IsSelectLeveled = paperLevel.IsSelectLeveled;
                level.SelectQuestionInfoList = paperLevel.SelectQuestionInfoList;
                level.LevelQuestionInfoVisibility = paperLevel.LevelQuestionInfoVisibility;
                level.SelectQuestionNumber = paperLevel.SelectQuestionNumber;
                level.AccuracyInfo = paperLevel.AccuracyInfo;
                level.PageIndex = paperLevel.PageIndex;
                returnPaperLevel.Add(level);
            }
            return returnPaperLevel;
        }
        #endregion
        /// <summary>
        /// Marks the theme as unpublished even when no paper id is given, then fetches the paper
        /// synchronously; success is visible only as a change of CurSelectedPaperInfo.
        /// </summary>
        private void AddPaper(Theme tem, string paperId, string share = null)
        {
            if (tem == null) return;
            tem.isPublished = "0";
            if (string.IsNullOrEmpty(paperId)) return;
            GetPaperInfo(paperId, tem.isPublished);
        }
        /// <summary>
        /// Fetches a paper by id through the JSON data service and stores the response only when
        /// the call succeeds and the list is non-empty; on failure nothing changes. The examStatus
        /// and callBack parameters are not read here.
        /// </summary>
        private void GetPaperInfo(string strPaperId, string examStatus, System.Action callBack = null)
        {
            GetPaperInfoReq req = new GetPaperInfoReq();
            req.paperId = strPaperId;
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPaperInfoReq, GetPaperInfoResp>();
            GetPaperInfoResp bankResp = new GetPaperInfoResp();
            string str = "";
            var result = service.GetJsonData(req, out bankResp, out str);
            if (result == true && bankResp.paperList != null && bankResp.paperList.Count > 0)
            {
                CurSelectedPaperInfo = bankResp;
            }
        }
        /// <summary>
        /// Saves a paper linked to the given theme. It validates the paper, and when
        /// TempQuestionList is non-empty it also validates, uploads and batch-saves those
        /// questions. It then creates the paper when paperId is empty, or modifies it otherwise,
        /// and reselects it through SwitchBook and SelectPaper. It returns true only when the
        /// create request succeeds; exceptions are logged rather than thrown.
        /// </summary>
        public bool SavePaper(PaperModel paper, Theme theme)
        {
            bool isOk = false;
            try
            {
                if (!PaperFactory.GetPaperService.Validate(paper, false, true))
                {
                    return false;
                }
                if (_viewModel == null)
                {
                    return false;
                }
                // TempQuestionList is a field holding the questions of the current template save;
                // it is cleared once that save finishes.
                if (TempQuestionList != null && TempQuestionList.Count > 0)
                {
                    foreach (var qs in TempQuestionList)
                    {
                        // Each question's error marker and tooltip are reset first, then rebuilt,
                        // with one line per validation message.
                        List<string> errorMsgs = PaperFactory.GetPaperService.QuestionDetailValidation(qs);
                        qs.ErrImageVisibility = Visibility.Hidden;
                        qs.ErrToolTip = "";
                        if (errorMsgs != null && errorMsgs.Count > 0)
                        {
                            qs.ErrImageVisibility = Visibility.Visible;
                            foreach (var errmsg in errorMsgs)
                            {
                                qs.ErrToolTip += errmsg + "\r\n";
                            }
                        }
                        // The first question with errors stops the whole save. The message names
                        // the level whose levelOrder equals the question's LevelId, or is a
                        // generic message when no level matches.
                        if (qs.ErrImageVisibility == Visibility.Visible)
                        {
                            var list = paper.paperLevelList.Where(o => o.levelOrder == qs.LevelId).ToList();
                            if (list.Count > 0)
                            {
                                if (paper.paperLevelList.Count >= 1 || (paper.paperLevelList.Count == 1 && !paper.paperLevelList[0].IsLoadAdd))
                                {
                                    MsgBoxService.ShowMsg(string.Format(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_QuestionHasErrors"), list[0].levelName), MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ShowCenter);
                                }
                            }
                            else
                                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_QuestionSomethingWrong"), MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ShowCenter);

                            return false;
                        }
                    }
                    foreach (var qs in TempQuestionList)
                    {
                        // Attachments are uploaded question by question, and any single failure
                        // abandons the save before the batch save.
                        var stateFlag = PaperFactory.GetPaperService.QuestionUploadFile(qs);//附件保存
                        if (stateFlag == false)
                            return false;
                    }
                    ///保存所有试题（新增的和修改原本的，批量）
                    List<string> resultstring = PaperFactory.GetPaperService.BatchQuestionSave(TempQuestionList);
                    // Exactly one id must come back per displayed question; for example, 5
                    // questions need 5 ids, and any other count, or none at all, fails the save.
                    if (resultstring == null || resultstring.Count <= 0 || resultstring.Count != paper.DisplayQuestions.Count)
                    {
                        return false;
                    }
                    // Ids are mapped by position: the i-th id goes to the LevelQuestions entry
                    // whose questioncode matches DisplayQuestions[i], so the result must follow
                    // DisplayQuestions order.
                    for (int i = 0; i < resultstring.Count; i++)
                    {
                        var question = paper.LevelQuestions.Where(o => o.questioncode == paper.DisplayQuestions[i].questioncode).ToList();
                        if (question.Count > 0)
                        {
                            question[0].questionid = resultstring[i];
                        }
                    }



                }
                paper.createUser = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;

                // An empty paperId means the paper has never been saved, so the create request is
                // used.
                if (string.IsNullOrEmpty(paper.paperId))//新建
                {
                    AddMyPapeReq reqTemp = PaperFactory.GetPaperService.GetSavePaper(paper, false);
                    // Id and code are cleared so the server assigns them, and the paper is linked
                    // only to this theme, with grade, subject, section and term taken from it.
                    reqTemp.paper.paperId = null;
                    reqTemp.paper.themeList = new List<ThemeInformation>();
                    ThemeInformation tempInf = new ThemeInformation();
                    tempInf.themeId = theme.themeId;
                    reqTemp.paper.themeList.Add(tempInf);
                    reqTemp.paper.paperCode = null;
                    reqTemp.paper.version = "";
                    reqTemp.paper.source = "1";
                    reqTemp.paper.type = "4";
                    reqTemp.paper.grade = theme.grade;
                    reqTemp.paper.subjectId = theme.subjectId;
                    reqTemp.paper.sectionId = theme.schoolSection;
                    reqTemp.paper.termId = theme.term;
                    // The request records the login account as creator, while paper.createUser
                    // above holds the user account.
                    reqTemp.paper.creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.loginAccount;
                    reqTemp.paper.createUser = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.loginAccount;

                    AddMyPaperResp exist;
                    // On failure the server's code and message are logged and false is returned
                    // without a prompt.
                    if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddMyPapeReq, AddMyPaperResp>().GetJsonData(reqTemp, out exist))
                    {
                        Log.Write(Log.LogType.Error, "试卷保存失败", string.Format("平台返回信息：code={0} message={1}", exist.serverResult.resultCode, exist.serverResult.resultMessage), "");
                        return false;
                    }
                    // The server-assigned id, code and word path are copied back onto the model so
                    // later saves take the modify path.
                    paper.paperId = exist.paperId;
                    paper.paperCode = exist.paperCode;
                    paper.wordPath = exist.wordPath;

                    isOk = true;
                    // SwitchBook(false) is followed by SelectPaper so the view reloads and lands
                    // on the saved paper.
                    _viewModel.SwitchBook(false);
                    _viewModel.SelectPaper(exist.paperId);
                }
                else//修改
                {
                    // In the modify path the theme is appended to whatever themeList the built
                    // request already carries, with a list created first when it is null.
                    ModifyMyPaperReq reqTemp = PaperFactory.GetPaperService.GetSaveModifyPaper(paper, false);
                    ThemeInformation tempInf = new ThemeInformation();
                    tempInf.themeId = theme.themeId;
                    if (reqTemp.paper.themeList == null)
                    {
                        reqTemp.paper.themeList = new List<ThemeInformation>();
                    }
                    reqTemp.paper.themeList.Add(tempInf);
                    ModifyMyPaperResp exist;
                    if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyMyPaperReq, ModifyMyPaperResp>().GetJsonData(reqTemp, out exist))
                    {
                        // Unlike the create path, a failed modify also shows the server's message
                        // to the user.
                        MsgBoxService.ShowMsg(exist.serverResult.resultMessage, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ShowCenter);
                        Log.Write(Log.LogType.Error, "试卷修改失败", string.Format("平台返回信息：code={0} message={1}", exist.serverResult.resultCode, exist.serverResult.resultMessage), "");
                        return false;
                    }
                    paper.paperId = exist.paperId;
                    paper.paperCode = exist.paperCode;
                    paper.wordPath = exist.wordPath;

                    _viewModel.SwitchBook(false);
                    _viewModel.SelectPaper(paper.paperId);
                }

            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "试卷保存失败", ex.Message, ex.ToString());
            }
            return isOk;
        }
        /// <summary>
        /// 删除按钮 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonDeletePaper_OnClick(object sender, RoutedEventArgs e)
        {
            if (_viewModel == null)
            {
                return;
            }
            var btn = sender as Button;
            if (btn == null)
            {
                return;
            }

            var item = btn.Tag as AsynTreeView2.MyObject;
            if (item == null) return;
            var theme = item.strTag as Theme;
            if (theme == null) return;
            bool bReturn = false;
            int count;
            // TryParse leaves count at 0 when paperCount is null or not a number, so the prompt
            // then shows 0.
            int.TryParse(theme.paperCount, out count);
            if (theme.isPaper != EnumUtils.EnumToString(BooleanEnum.True))
            {
                if (MsgBoxService.ShowMsg(string.Format(ExamCenter.Language.LanguageFactory.LanguageKeys.ExamCenter_DeletePaper, count)
                    , MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ShowCenter) != MsgResult.OK)
                {
                    return;
                }
                DeleteSmartThemeInfoReq deleteReq = new DeleteSmartThemeInfoReq();
                deleteReq.themeId = theme.themeId;
                DeleteSmartThemeInfoResp repDelete;
                bReturn = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteSmartThemeInfoReq, DeleteSmartThemeInfoResp>().GetJsonData(deleteReq, out repDelete);
            }
            else
            {
                if (MsgBoxService.ShowMsg(string.Format(ExamCenter.Language.LanguageFactory.LanguageKeys.ExamCenter_DeletePaper2, theme.themeName)
                    , MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ShowCenter) != MsgResult.OK)
                {
                    return;
                }
                DeleteMyContentReq deleteReq = new DeleteMyContentReq() { content = new JsonModel.ResourceOperate.deleteMyContent.content() };
                deleteReq.content.contentNo = theme.themeId;
                deleteReq.content.subContentType = EnumUtils.EnumToString(JsonModel.Public.Enum.SubContentTypeEnum.SmartPaper);
                deleteReq.content.shareRange = EnumUtils.EnumToString(JsonModel.Public.Enum.ShareRangeEnum.Private);
                DeleteMyContentResp repDelete;
                bReturn = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteMyContentReq, DeleteMyContentResp>().GetJsonData(deleteReq, out repDelete);
            }
            if (!bReturn)
            {
                return;
            }

            // A node with the same arguments and strId as those used when adding nodes is handed
            // to DeleteObject to remove the matching node from the tree.
            var tempItem = new AsynTreeView2.MyObject(theme.themeName, theme, "0", "", true)
            {
                strId = theme.themeId,
            };
            this.TeachingMaterialTree.DeleteObject(tempItem);
            _viewModel.update();
        }

        /// <summary>
        /// Releases the view model, detaches the DataContext and unregisters both messages; the
        /// handlers stay subscribed to Loaded and Unloaded.
        /// </summary>
        public void Dispose()
        {
            if (_viewModel != null)
            {
                _viewModel.Dispose();
            }
            this.DataContext = null;
            var message = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            message.UnRegister(ExamCenterMsg.MSG_REFRESH_EXAMCENTER_PUBLSH, this);
            message.UnRegister(ExamCenterMsg.MSG_REFRESHCATALOGLIST, this);
        }

        /// <summary>
        /// Renames the clicked chapter or paper. The dialog is prefilled with themeName and limited
        /// to 15 characters. When the entered name equals theme.BookName the method returns before
        /// checking the dialog status; otherwise a confirmed rename is sent to the server.
        /// </summary>
        private void ButtonModifyPaper_OnClick(object sender, RoutedEventArgs e)
        {
            if (_viewModel == null)
            {
                return;
            }
            var btn = sender as Button;
            if (btn == null)
            {
                return;
            }

            var item = btn.Tag as AsynTreeView2.MyObject;
            if (item == null) return;
            var theme = item.strTag as Theme;
            if (theme == null) return;
            SaveAsDialog dialog = new SaveAsDialog() { UserBtnVisible = Visibility.Collapsed };
            dialog.SetMaxLength(15);
            var result = dialog.ShowDialog(GlobalLanguage.LanguageFactory.GetStringByKey("ExamCenter_ModifyPapersOrDir"), theme.themeName, GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_MaxFontSize15"), GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_OK"));

            if (theme.BookName.Equals(result.Name))
            {
                return;
            }
            if (result.Status == SaveAsStatus.ConfirmOk)
            {
                // All fields except the name are copied from the existing theme, so the request
                // changes only the name.
                ModifySmartThemeInfoReq req = new ModifySmartThemeInfoReq();
                req.themeId = theme.themeId;
                req.themeName = result.Name;
                req.description = theme.description;
                req.schoolSection = theme.schoolSection;
                req.subjectId = theme.subjectId;
                req.parentThemeId = theme.parentThemeId;
                req.termId = theme.term;
                req.gradeId = theme.grade;
                req.logoPath = theme.logoPath;
                req.themeType = theme.themeType;
                req.status = theme.status;
                req.creator = theme.creator;
                req.orgId = theme.orgId;
                ModifySmartThemeInfoResp resp;
                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifySmartThemeInfoReq, ModifySmartThemeInfoResp>().GetJsonData(req, out resp))
                {
                    MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("ExamCenter_TipsOK"), GlobalLanguage.LanguageFactory.GetStringByKey("ExamCenter_TipsOK"), MessageImage.Warn);
                    // The local name is updated only after the server accepts the change, and the
                    // tree is not reloaded.
                    theme.themeName = req.themeName;
                }
                else
                {
                    MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("ExamCenter_TipsFail"), GlobalLanguage.LanguageFactory.GetStringByKey("ExamCenter_TipsFail"), MessageImage.Warn);
                }
            }
        }
    }
}
