/*
 * Drives the left-hand filter panel of a question picker, which has three query modes: by book
 * catalog, by theme paper and by knowledge point. Each mode has a lazily loaded AsynTreeView.
 * GetChildChapter, GetChildThemes and GetChildKnowledge act as the child providers passed to
 * StartItemLoading. Clicks and searches either send MSG_QUERYQUESTION through the messenger or
 * call SearchQuestion on the QueryQuestionViewModel of the enclosing QueryQuestionCtrl, which is
 * found by walking up the visual tree. Knowledge points come from one XML file that is parsed into
 * static state shared by all instances. On the first load, isFirstLoad and _parents drive a
 * restore of the last used book and catalog, which expands one tree level per load event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;
using System.Xml.Linq;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.AsyncTreeView;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.JsonModel.Question.QuestionManager.GetAllKnowledgeInformationList;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.Paper.Function;
using RalmeNix.Paper.Model;
using RalmeNix.Paper.ResourceConvert;
using RalmeNix.Paper.Service;
using RalmeNix.Paper.ViewModel.SelectQuestionViewModel;
using MelroRex.LaunchUtils;
using AddinService.Message;
using AddinService.Interface.BusinessFramework;
using AddinService.Model;
using AddinService.Model.Paper;
using AddinService.Enum;

namespace RalmeNix.Paper.View.SelectQuestion
{
    /// <summary>
    /// LeftQueryConditionControl.xaml 的交互逻辑
    /// </summary>
    public partial class LeftQueryConditionControl : UserControl
    {
        /// <summary>
        /// Static initializers run in textual order, so this path is set before _root below reads
        /// it during type initialization.
        /// </summary>
        private readonly static string DataUrl = BusinessLaunchCommonFactory.GetInstance().GetKnowledgeService().GetKnowledgePath();
        /// <summary>
        /// The whole knowledge document is read once per process and shared by every instance. A
        /// failure here, such as a missing file, surfaces as a type initialization error the first
        /// time the class is used.
        /// </summary>
        private static XElement _root = LoadKnowledgeXml(DataUrl);
        /// <summary>
        /// Cache filled on first read of AllKnowledgeInformationList. An empty list means it has
        /// not been filled yet, so a document with no entries is re-queried on every read.
        /// </summary>
        private static List<KnowledgeInformationList> _allKnowledgeInformationList = new List<KnowledgeInformationList>();
        /// <summary>
        /// Set in every Loaded. It stays true until SetCurrentCatalog reaches the target catalog,
        /// or until GetChildChapter finds no books. While true, the AfterLoaded handlers keep
        /// trying to restore the last used selection.
        /// </summary>
        private bool isFirstLoad = false;

        /// <summary>
        /// Catalog ids on the path from the book down to the target catalog, outermost first and
        /// including the target itself. FindParentId fills it, and SetCurrentCatalog clears it once
        /// the target is selected.
        /// </summary>
        private List<string> _parents;
        /// <summary>
        /// The catalog node currently chosen in the book tree. Clicking a node with the same
        /// catalogId again deselects it.
        /// </summary>
        private BookCatalogNode _node;
        /// <summary>
        /// The last knowledge point selected by a single click. A second click on the same id
        /// clears the selection.
        /// </summary>
        private KnowledgeInformationList _oldSelectKnowledge;
        /// <summary>
        /// Set by ThemeAppTree_OnMouseDoubleClick so that the mouse-up after a double click only
        /// records the item and does not toggle it or search.
        /// </summary>
        private bool _isDoubleClick;
        /// <summary>
        /// Set only when SetCurrentBook finds the book and never reset here. After a successful
        /// restore, later Loaded events therefore skip the root-level book lookup.
        /// </summary>
        private bool isBookFinded = false;

        /// <summary>
        /// Assigned in Loaded from DataContext. Most handlers read it without a null check, so they
        /// depend on Loaded having run first.
        /// </summary>
        public LeftQueryConditionViewModel LeftQueryConditionVm { get; set; }
        public LeftQueryConditionControl()
        {
            InitializeComponent();
            Loaded += LeftQueryConditionControl_Loaded;
            // The constructor wires Loaded and Unloaded. The run-type registration lives for the
            // instance, because Unloaded does not remove it.
            Unloaded += LeftQueryConditionControl_Unloaded;

            // These registrations are keyed to this instance. The catalog registration is made
            // in Loaded and removed in Unloaded, while the run-type registration stays in place.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<RunType>(SystemMsg.MSG_RUNTYPE_CHANGED, this.SetTreeViewEnable, this);
        }

        /// <summary>
        /// Parses with whitespace ignored. DTDs are processed, but with a null XmlResolver no
        /// external resources are fetched while reading.
        /// </summary>
        private static XElement LoadKnowledgeXml(string path)
        {
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null, IgnoreWhitespace = true };
            using (XmlReader reader = XmlReader.Create(path, settings))
            {
                return XElement.Load(reader);
            }
        }

        /// <summary>
        /// The order matters here. The refresh registration and view model come first.
        /// LastUsedBookInfo is defaulted to the current lesson package's book and catalog so the
        /// restore has a target. Resources are then queried, and finally the current run type is
        /// applied.
        /// </summary>
        private void LeftQueryConditionControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Re-arms the first-load restore each time the control is loaded again.
            isFirstLoad = true;
            // A fresh path list, so a path from an earlier load is not reused.
            _parents = new List<string>();
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register(PaperMsg.MSG_REFRESHCATALOGLIST, RefreshCatalogList, this);
            if (DataContext is LeftQueryConditionViewModel)
            {
                LeftQueryConditionVm = DataContext as LeftQueryConditionViewModel;
            }
            // With no last used resource, for example when creating a new question, the restore
            // target falls back to the lesson package's book and catalog ids.
            if (LeftQueryConditionVm.LastUsedBookInfo == null)//(新建试题时)使用资源不存在
            {
                LeftQueryConditionVm.LastUsedBookInfo = new BookInfo { bookId = ContextService.AddInDataCtx.CurrentLessonPackage.bookId, catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId };
            }
            LeftQueryConditionVm.QueryResource();

            // The run-type message only reports later changes, so the current value is applied
            // once here.
            SetTreeViewEnable(ContextService.AddInDataCtx.RunType);
        }

        
        /// <summary>
        /// Marshalled through DispatcherUtils.Invoke so it can run both from the messenger callback
        /// and from Loaded. RUNTYPE_MINI disables the search box, the search button, the three mode
        /// radios and the three trees. Any other run type enables them all.
        /// </summary>
        public void SetTreeViewEnable(RunType runType)
        {
            DispatcherUtils.Invoke(() =>
            {
                if (runType == AddinService.Enum.RunType.RUNTYPE_MINI)
                {
                    AiTxtBlock.IsEnabled = false;
                    AiBtnSearch.IsEnabled = false;
                    AiRadThemePaper.IsEnabled = false;
                    AiRadCatalog.IsEnabled = false;
                    AiRadApp.IsEnabled = false;
                    AiBtnSearch.IsEnabled = false;
                    BookCatalogTree.IsEnabled = false;
                    ThemeAppTree.IsEnabled = false;
                    ThemePaperTree.IsEnabled = false;
                }
                else
                {
                    AiTxtBlock.IsEnabled = true;
                    AiBtnSearch.IsEnabled = true;
                    AiRadThemePaper.IsEnabled = true;
                    AiRadApp.IsEnabled = true;
                    AiRadCatalog.IsEnabled = true;
                    AiBtnSearch.IsEnabled = true;
                    BookCatalogTree.IsEnabled = true;
                    ThemeAppTree.IsEnabled = true;
                    ThemePaperTree.IsEnabled = true;
                }
            });
        }

        /// <summary>
        /// Clears the explicit styles on the search button and the mode radios. It also drops the
        /// catalog-refresh registration, so a detached control no longer rebuilds its tree. The
        /// run-type registration from the constructor remains.
        /// </summary>
        private void LeftQueryConditionControl_Unloaded(object sender, RoutedEventArgs e)
        {
            AiBtnSearch.Style = null;
            AiRadThemePaper.Style = null;
            AiRadCatalog.Style = null;
            AiRadApp.Style = null;
            IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
            messangerService.GetMessanger().UnRegister(PaperMsg.MSG_REFRESHCATALOGLIST,this);
            messangerService.GetMessanger().UnRegister(PaperMsg.MSG_REFRESHTHEMEPAPERLIST, this);
        }

        /// <summary>
        /// 点击搜索 左边的筛选柜  变色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Drops the bottom border width to 0 (Thickness 1,1,1,0) and shows the chapter
            // conditions on the QueryQuestionViewModel held in Tag. Either step is skipped when
            // the type does not match.
            if (DataContext is LeftQueryConditionViewModel)
            {
                (DataContext as LeftQueryConditionViewModel).LeftThickness = new Thickness(1, 1, 1, 0);
            }
            if (Tag is QueryQuestionViewModel)
            {
                (Tag as QueryQuestionViewModel).ChapterConditionVisibility = Visibility.Visible;
            }
            // Outside a QueryQuestionCtrl nothing is focused. Otherwise the parent's border is
            // made focusable and focused, so its lost-focus handling can fire later.
            QueryQuestionControl queryQuestionControl = VisualTreeUtils.GetParentObject<QueryQuestionControl>(this, "QueryQuestionCtrl");
            if (queryQuestionControl == null) { return; }
            queryQuestionControl.BdLeftConditionCtrl.Focusable = true;
            queryQuestionControl.BdLeftConditionCtrl.Focus();//添加Focus，确保控件失去焦点时触发containerControl_OnPreviewLostKeyboardFocus事件
            queryQuestionControl.BdLeftConditionCtrl.Loaded += new RoutedEventHandler(BdLeftConditionCtrl_Loaded);
        }

        void BdLeftConditionCtrl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        #region 左侧按钮的点击事件
        /// <summary>
        /// 按章节查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiRadCatalog_OnClick(object sender, RoutedEventArgs e)
        {
            // Switches the panel into catalog mode first. QueryResource runs again only when the
            // filters differ from the snapshot stored for catalog mode.
            SetQueryParameterStatus(QueryTypeEnum.CatalogEnum);
            if (ValidQueryParameterEdit(QueryTypeEnum.CatalogEnum))
            {
                LeftQueryConditionVm.QueryResource();
            }
            // Re-announces the selected catalog so the question list matches the tree. A selected
            // book node, or no selection, sends null instead.
            TreeViewItem tvitemTemp = BookCatalogTree.asynTree.SelectedItem as TreeViewItem;
            if (tvitemTemp != null && tvitemTemp.Tag is BookCatalogNode)
            {
                BookCatalogNode node = tvitemTemp.Tag as BookCatalogNode;
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUERYQUESTION,
                        new QuestionChapterParam() { BookId = node.BookId, CatalogId = node.CatalogNode.catalogId });
            }
            else
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUERYQUESTION,
                        null);
            }
        }

        /// <summary>
        /// 按专题试卷查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiRadThemePaper_OnClick(object sender, RoutedEventArgs e)
        {
            // When the filters have changed, the theme tree is emptied, so the check below
            // rebuilds it from root "0". Otherwise the existing tree is kept and the selected
            // paper is reloaded.
            QueryQuestionViewModel queryQuestionViewModel = GetQueryQuestionViewModel();
            if (queryQuestionViewModel == null) { return; }
            SetQueryParameterStatus(QueryTypeEnum.ThemePaperEnum);
            if (ValidQueryParameterEdit(QueryTypeEnum.ThemePaperEnum))
            {
                ThemePaperTree.asynTree.Items.Clear();
            }
            if (DataContext is LeftQueryConditionViewModel)
            {
                // The count is zero either because the tree was just cleared above or because it
                // was never loaded.
                if (ThemePaperTree.asynTree.Items.Count <= 0)
                {
                    ThemePaperTree.ResetTree();
                    ThemePaperTree.StartItemLoading("0", "", GetChildThemes, "", false);
                }
                else
                {
                    TreeViewItem tvitemTemp = ThemePaperTree.asynTree.SelectedItem as TreeViewItem;
                    if (tvitemTemp == null) { return; }
                    if (tvitemTemp.Tag is Theme)
                    {
                        Theme theme = tvitemTemp.Tag as Theme;
                        // isLeaf and isPaper both "1" mark a paper node, the same test used in
                        // ThemePaperTree_OnMouseLeftButtonUp. Folder nodes leave the question list
                        // unchanged.
                        if (theme.isLeaf == "1" && theme.isPaper == "1")
                        {
                            // Resumes at the page index kept for theme papers, whereas a fresh
                            // click on a paper starts at page 1.
                            queryQuestionViewModel.QuestionPaperInfo.PageIndex = queryQuestionViewModel.ThemePaperPageIndex;
                            queryQuestionViewModel.RefreshThemePaperQuestion(theme.themeId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 按知识点查询
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiRadApp_OnClick(object sender, RoutedEventArgs e)
        {
            // When the filters have changed, the chosen knowledge id and the toggle state are
            // reset and the tree is emptied for a rebuild. Otherwise the selected point's id is
            // applied again. SearchQuestion runs in every case that reaches the end.
            QueryQuestionViewModel queryquestionviewmodel = GetQueryQuestionViewModel();
            if (queryquestionviewmodel == null)
            {
                return;
            }
            SetQueryParameterStatus(QueryTypeEnum.AppEnum);
            if (ValidQueryParameterEdit(QueryTypeEnum.AppEnum))
            {
                LeftQueryConditionVm.KnowledgeId = string.Empty;
                _oldSelectKnowledge = null;
                ThemeAppTree.asynTree.Items.Clear();
            }
            if (DataContext is LeftQueryConditionViewModel)
            {
                if (ThemeAppTree.asynTree.Items.Count <= 0)
                {
                    // An empty tree is rebuilt with the current search key ignored, because
                    // RefreshAppThemesList defaults to the unfiltered tree.
                    RefreshAppThemesList();
                }
                else
                {
                    TreeViewItem tvitemTemp = ThemeAppTree.asynTree.SelectedItem as TreeViewItem;
                    if (tvitemTemp != null && tvitemTemp.Tag is KnowledgeInformationList)
                    {
                        KnowledgeInformationList knowledgeInformationList = tvitemTemp.Tag as KnowledgeInformationList;
                        queryquestionviewmodel.LeftQuesryConditionVm.KnowledgeId = knowledgeInformationList.knowledgeid;
                    }
                }
            }
            queryquestionviewmodel.SearchQuestion();
        }

        /// <summary>
        /// Returns null when the control is not inside a QueryQuestionCtrl or when that control's
        /// DataContext is not a QueryQuestionViewModel. Callers that check for null simply return.
        /// </summary>
        public QueryQuestionViewModel GetQueryQuestionViewModel()
        {
            QueryQuestionControl queryQuestionControl = VisualTreeUtils.GetParentObject<QueryQuestionControl>(this, "QueryQuestionCtrl");
            if (queryQuestionControl == null) { return null; }
            QueryQuestionViewModel queryQuestionViewModel = queryQuestionControl.DataContext as QueryQuestionViewModel;
            if (queryQuestionViewModel == null) { return null; }
            return queryQuestionViewModel;
        }

        #endregion

        /// <summary>
        /// 设置查询参数状态，隐藏确定/取消按钮，设置查询参数的可用性
        /// </summary>
        /// <param name="queryTypeEnum"></param>
        public void SetQueryParameterStatus(QueryTypeEnum queryTypeEnum)
        {
            // Hides the OK/Cancel controls first. Catalog and knowledge modes set their two radio
            // flags exclusively, clear the theme paper flag, and enable search, error-question and
            // boutique options. Theme paper mode turns those options off and resets counts, paging
            // and the displayed questions.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_HIDEOKANDCANCELCTRL);
            QueryQuestionViewModel queryquestionviewmodel = GetQueryQuestionViewModel();
            if (queryTypeEnum == QueryTypeEnum.CatalogEnum || queryTypeEnum == QueryTypeEnum.AppEnum)
            {
                if (queryTypeEnum == QueryTypeEnum.CatalogEnum)
                {
                    queryquestionviewmodel.LeftQuesryConditionVm.IsCheckedRadCatalog = true;
                    queryquestionviewmodel.LeftQuesryConditionVm.IsCheckedRadApp = false;
                }
                else
                {
                    queryquestionviewmodel.LeftQuesryConditionVm.IsCheckedRadCatalog = false;
                    queryquestionviewmodel.LeftQuesryConditionVm.IsCheckedRadApp = true;
                }
                queryquestionviewmodel.IsAiBtnSearchQuestionEnabled = true;
                queryquestionviewmodel.LeftQuesryConditionVm.IsCheckedThemePaper = false;
                queryquestionviewmodel.IsErrorQuestionEnabled = true;
                queryquestionviewmodel.IsSearchBoutiqueEnabled = true;
                queryquestionviewmodel.IsThemePaperQuestion = false;
            }
            else if (queryTypeEnum == QueryTypeEnum.ThemePaperEnum)
            {
                queryquestionviewmodel.IsAiBtnSearchQuestionEnabled = false;
                queryquestionviewmodel.LeftQuesryConditionVm.IsCheckedRadCatalog = false;
                queryquestionviewmodel.LeftQuesryConditionVm.IsCheckedRadApp = false;
                queryquestionviewmodel.LeftQuesryConditionVm.IsCheckedThemePaper = true;
                queryquestionviewmodel.IsErrorQuestionEnabled = false;
                queryquestionviewmodel.IsSearchBoutiqueEnabled = false;
                if (queryquestionviewmodel.QuestionTypeList != null)
                {
                    foreach (ResourceTypeCustom resourceTypeCust in queryquestionviewmodel.QuestionTypeList)
                    {
                        resourceTypeCust.Num = 0;
                        // Every type's count is shown as zero. For example, a TypeName of "Choice"
                        // becomes "Choice(0)".
                        resourceTypeCust.DisplayTypeName = resourceTypeCust.TypeName + "(" + resourceTypeCust.Num + ")";
                    }
                }
                QueryQuestionControl queryQuestionControl = VisualTreeUtils.GetParentObject<QueryQuestionControl>(this, "QueryQuestionCtrl");
                // Returning here also skips the range-list reset below, so without a pager control
                // the range checkboxes keep their previous state.
                if (queryQuestionControl == null) { return; }
                queryQuestionControl.PagerCtrl.PageIndex = 1;
                queryQuestionControl.PagerCtrl.PageCount = 0;
                queryQuestionControl.PagerCtrl.PagingProcess(0);
                queryquestionviewmodel.ThemePaperId = "";
                queryquestionviewmodel.IsThemePaperQuestion = true;
                queryquestionviewmodel.DisplayQuestions = new System.Collections.ObjectModel.ObservableCollection<Question>();
            }
            // All range checkboxes are cleared. Only in catalog mode is the entry whose TypeId
            // equals the current Range checked again. The range list is editable only in catalog
            // mode.
            if (queryquestionviewmodel.RangeList != null && queryquestionviewmodel.RangeList.Count > 0)
            {
                foreach (ResourceTypeCustom rangeTemp in queryquestionviewmodel.RangeList)
                {
                    rangeTemp.IsChecked = false;
                    if (queryTypeEnum == QueryTypeEnum.CatalogEnum && rangeTemp.TypeId != null && rangeTemp.TypeId.Equals(queryquestionviewmodel.Range))
                    {
                        rangeTemp.IsChecked = true;
                    }
                }
            }
            queryquestionviewmodel.RangeListEnable = queryTypeEnum == QueryTypeEnum.CatalogEnum;
        }
        /// <summary>
        /// 验证查询参数是否修改
        /// Key 索引以哪种方式索引
        /// Value对应筛选条件
        /// </summary>
        public bool ValidQueryParameterEdit(QueryTypeEnum queryTypeEnum)
        {
            // Compares the snapshot stored for the given mode with the current filters, pairing
            // Section[0] with index 0, Subject[0] with index 1, Grade[0] with index 2 and
            // SearchKey with index 3. A snapshot that is null or shorter than four entries counts
            // as all empty.
            string oldSubjectId = "";
            string oldGradeId = "";
            string searchKeyOld = "";
            string oldRadioButtonType = "";
            switch (queryTypeEnum)
            {
                case QueryTypeEnum.CatalogEnum:
                    if (LeftQueryConditionVm.QueryBookParameter != null && LeftQueryConditionVm.QueryBookParameter.Count >= 4)
                    {
                        oldSubjectId = LeftQueryConditionVm.QueryBookParameter[0];
                        oldGradeId = LeftQueryConditionVm.QueryBookParameter[1];
                        searchKeyOld = LeftQueryConditionVm.QueryBookParameter[3];
                        oldRadioButtonType = LeftQueryConditionVm.QueryBookParameter[2];
                    }
                    break;
                case QueryTypeEnum.AppEnum:
                    if (LeftQueryConditionVm.QueryAppParameter != null && LeftQueryConditionVm.QueryAppParameter.Count >= 4)
                    {
                        oldSubjectId = LeftQueryConditionVm.QueryAppParameter[0];
                        oldGradeId = LeftQueryConditionVm.QueryAppParameter[1];
                        searchKeyOld = LeftQueryConditionVm.QueryAppParameter[3];
                        oldRadioButtonType = LeftQueryConditionVm.QueryAppParameter[2];
                    }
                    break;
                case QueryTypeEnum.ThemePaperEnum:
                    if (LeftQueryConditionVm.QueryThemePaperParameter != null && LeftQueryConditionVm.QueryThemePaperParameter.Count >= 4)
                    {
                        oldSubjectId = LeftQueryConditionVm.QueryThemePaperParameter[0];
                        oldGradeId = LeftQueryConditionVm.QueryThemePaperParameter[1];
                        searchKeyOld = LeftQueryConditionVm.QueryThemePaperParameter[3];
                        oldRadioButtonType = LeftQueryConditionVm.QueryThemePaperParameter[2];
                    }
                    break;
            }
            // Normalises null to "", so a null entry in the snapshot compares equal to an empty
            // current value.
            if (String.IsNullOrEmpty(oldSubjectId))
            {
                oldSubjectId = "";
            }
            if (String.IsNullOrEmpty(oldGradeId))
            {
                oldGradeId = "";
            }
            if (String.IsNullOrEmpty(searchKeyOld))
            {
                searchKeyOld = "";
            }
            if (String.IsNullOrEmpty(oldRadioButtonType))
            {
                oldRadioButtonType = "";
            }
            string newSubjectId = "";
            string newGradeId = "";
            string searchKeyNew = "";
            string newRadioButtonType = "";
            // Only the first element of each list is compared. A null or missing first element
            // counts as "".
            if (LeftQueryConditionVm.Section != null && LeftQueryConditionVm.Section.Any() && LeftQueryConditionVm.Section[0] != null)
            {
                newSubjectId = LeftQueryConditionVm.Section[0];
            }
            if (LeftQueryConditionVm.Subject != null && LeftQueryConditionVm.Subject.Any() && LeftQueryConditionVm.Subject[0] != null)
            {
                newGradeId = LeftQueryConditionVm.Subject[0];
            }
            if (LeftQueryConditionVm.Grade != null && LeftQueryConditionVm.Grade.Any() && LeftQueryConditionVm.Grade[0] != null)
            {
                newRadioButtonType = LeftQueryConditionVm.Grade[0];
            }
            if (LeftQueryConditionVm.SearchKey != null)
            {
                searchKeyNew = LeftQueryConditionVm.SearchKey;
            }
            // Any single difference reports a change. For example, snapshot ["1","2","3","abc"]
            // against Section ["1"], Subject ["2"], Grade ["3"] and SearchKey "abd" returns true
            // because of the key alone.
            if (!newSubjectId.Equals(oldSubjectId) || !newGradeId.Equals(oldGradeId) || !newRadioButtonType.Equals(oldRadioButtonType) || !searchKeyNew.Equals(searchKeyOld))
            {
                return true;
            }
            return false;
        }

        #region 查询目录树相关事件
        /// <summary>
        /// A book node clears the current choice. Clicking the already chosen catalog deselects it
        /// and sends null. Any other catalog becomes the choice and is sent as BookId and
        /// CatalogId.
        /// </summary>
        private void BookCatalogTree_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem tvitemTemp = BookCatalogTree.asynTree.SelectedItem as TreeViewItem;
            if (tvitemTemp == null) { return; }
            if (tvitemTemp.Tag is BookInfo)
            {
                _node = null;
                return;
            }
            BookCatalogNode node = tvitemTemp.Tag as BookCatalogNode;
            if (node == null) { return; }
            if (node.CatalogNode == null) { return; }
            // Matching is by catalogId rather than by reference, so a node rebuilt after a tree
            // refresh still toggles off when it has the same id.
            if (_node != null && _node.CatalogNode != null && node.CatalogNode.catalogId.Equals(_node.CatalogNode.catalogId))
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUERYQUESTION,
                        null);
                _node = null;//取消选择章节
                tvitemTemp.IsSelected = false;
                node.CatalogNode.IsChecked = false;
            }
            else if (_node == null || _node.CatalogNode == null || _node != null && _node.CatalogNode != null
                && !node.CatalogNode.catalogId.Equals(_node.CatalogNode.catalogId))
            {
                // This branch is reached in every case the first branch rejects: no current
                // choice, a choice without a CatalogNode, or a different catalogId.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUERYQUESTION,
                        new QuestionChapterParam() { BookId = node.BookId, CatalogId = node.CatalogNode.catalogId });
                _node = node;
                tvitemTemp.IsSelected = true;
                node.CatalogNode.IsChecked = true;
            }
        }

        private void BookCatalogTree_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double clicks are marked handled so they stop routing past the tree.
            e.Handled = true;
        }

        /// <summary>
        /// Child provider for the book tree. Root "0" returns CatalogList, the book items. A
        /// BookInfo finds its template node, where the book id sits in catalogId with IsBook set,
        /// loads that node's catalog and wraps its children. A BookCatalogNode wraps its own
        /// children. Null is returned when there are no children.
        /// </summary>
        public IEnumerable<AsynTreeView2.MyObject> GetChildChapter(object fatherTheme)
        {
            if ("0".Equals(fatherTheme))//最外层
            {
                // On the first root load with no books, a single null query clears the question
                // list. The first-load restore also ends, since there is nothing to restore.
                if(isFirstLoad && (LeftQueryConditionVm.CatalogList == null || LeftQueryConditionVm.CatalogList.Count == 0))
                {
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUERYQUESTION,
                        null);
                    isFirstLoad = false;
                }
                return LeftQueryConditionVm.CatalogList;
            }
            if (fatherTheme is BookInfo)//第一层
            {
                BookInfo book = fatherTheme as BookInfo;
                var catalogNode = LeftQueryConditionVm.TemplateCatalogList.Where(o => o.CatalogNode.catalogId == book.bookId && o.IsBook).ToList();
                if (catalogNode.Any())
                {
                    // GetBookCatalog runs on the first match before its Nodes are read, so the
                    // children come from the loaded catalog.
                    LeftQueryConditionVm.GetBookCatalog(catalogNode[0]);
                }
                if (catalogNode.Any() && catalogNode[0].Nodes != null && catalogNode[0].Nodes.Count > 0)
                {
                    System.Collections.ObjectModel.ObservableCollection<AsynTreeView2.MyObject> tempChapterList = new System.Collections.ObjectModel.ObservableCollection<AsynTreeView2.MyObject>();
                    foreach (BookCatalogNode chapter in catalogNode[0].Nodes)
                    {
                        // Each item carries the catalog name, the node itself as its tag, and the
                        // node's isLeaf flag.
                        tempChapterList.Add(new AsynTreeView2.MyObject(chapter.CatalogNode.catalogName, chapter, chapter.CatalogNode.isLeaf));
                    }
                    return tempChapterList;
                }
            }
            else if (fatherTheme is BookCatalogNode) //其它
            {
                BookCatalogNode node = fatherTheme as BookCatalogNode;
                if (node.Nodes != null && node.Nodes.Count > 0)
                {
                    System.Collections.ObjectModel.ObservableCollection<AsynTreeView2.MyObject> tempChapterList = new System.Collections.ObjectModel.ObservableCollection<AsynTreeView2.MyObject>();
                    foreach (BookCatalogNode chapter in node.Nodes)
                    {
                        tempChapterList.Add(new AsynTreeView2.MyObject(chapter.CatalogNode.catalogName, chapter, chapter.CatalogNode.isLeaf));
                    }
                    return tempChapterList;
                }
            }
            return null;
        }
        /// <summary>
        /// Message handler for MSG_REFRESHCATALOGLIST. It rebuilds the book tree from root "0" on
        /// the UI thread, which raises the AfterLoaded events that drive the restore.
        /// </summary>
        public void RefreshCatalogList()
        {
            DispatcherUtils.Invoke(() =>
            {
                BookCatalogTree.ResetTree();
                BookCatalogTree.StartItemLoading("0", "", GetChildChapter, "", false);
            });
        }
        #endregion

        #region 习题试卷的相关事件
        private void ThemePaperTree_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double clicks are marked handled so they stop routing past the theme tree.
            e.Handled = true;
        }

        /// <summary>
        /// A paper node switches to theme paper questions and loads page 1 of that paper. A folder
        /// node resets the pager, paper id, page index, displayed questions and type counts. Any
        /// exception is logged and the loading indicator is hidden.
        /// </summary>
        private void ThemePaperTree_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem tvitemTemp = ThemePaperTree.asynTree.SelectedItem as TreeViewItem;
                if (tvitemTemp != null)
                {
                    Theme theme = tvitemTemp.Tag as Theme;
                    if (theme != null)
                    {
                        QueryQuestionViewModel queryQuestionViewModel = GetQueryQuestionViewModel();
                        QueryQuestionControl queryQuestionControl = VisualTreeUtils.GetParentObject<QueryQuestionControl>(this, "QueryQuestionCtrl");
                        if (queryQuestionControl == null) { return; }
                        if (theme.isLeaf == "1" && theme.isPaper == "1")//试卷
                        {
                            queryQuestionViewModel.IsThemePaperQuestion = true;
                            queryQuestionViewModel.QuestionPaperInfo.PageIndex = 1;
                            queryQuestionViewModel.RefreshThemePaperQuestion(theme.themeId);
                        }
                        else
                        {
                            queryQuestionControl.PagerCtrl.PageIndex = 1;
                            queryQuestionControl.PagerCtrl.PageCount = 0;
                            queryQuestionControl.PagerCtrl.PagingProcess(0);
                            queryQuestionViewModel.ThemePaperId = "";
                            queryQuestionViewModel.ThemePaperPageIndex = 1;
                            queryQuestionViewModel.DisplayQuestions = new System.Collections.ObjectModel.ObservableCollection<Question>();
                            // This is the last step of the branch, so returning on a null type
                            // list skips nothing else.
                            if (queryQuestionViewModel.QuestionTypeList == null) { return; }
                            foreach (ResourceTypeCustom resourceTypeCust in queryQuestionViewModel.QuestionTypeList)
                            {
                                resourceTypeCust.Num = 0;
                                resourceTypeCust.DisplayTypeName = resourceTypeCust.TypeName + "(" + resourceTypeCust.Num + ")";
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace, "打开精品试卷失败");
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            }
        }

        /// <summary>
        /// 重新载入精品试卷
        /// </summary>
        public void ResetThemePaperTree(bool isSearchKey = false)
        {
            // Empties the parent's theme question list and reconverts it, so questions from an
            // earlier paper disappear before the tree is rebuilt.
            LeftQueryConditionVm.IsQueryPaper = false;
            QueryQuestionControl queryQuestionControl = VisualTreeUtils.GetParentObject<QueryQuestionControl>(this, "QueryQuestionCtrl");
            if (queryQuestionControl != null)
            {
                QueryQuestionViewModel queryQuestionViewModel = queryQuestionControl.DataContext as QueryQuestionViewModel;
                if (queryQuestionViewModel != null)
                {
                    queryQuestionViewModel.ThemeQuestionList = new List<Question>();
                    queryQuestionViewModel.ThemePaperQuestionConvert();
                }
            }
            ThemePaperTree.ResetTree();
            // A search loads the children of root "0" and builds the whole filtered tree at once
            // through RecuFindThemePaperChild, instead of loading levels lazily.
            if (isSearchKey)//查询
            {
                LeftQueryConditionVm.ThemeId = "0";
                LeftQueryConditionVm.GetThemePaper();
                TreeViewLoadDataHelpcs.RecuFindThemePaperChild(ThemePaperTree, LeftQueryConditionVm.TemplateThemeList);
                return;
            }
            ThemePaperTree.StartItemLoading("0", "", GetChildThemes, "", false);
        }
        /// <summary>
        /// Child provider for the theme tree. A string parent, the root "0", becomes ThemeId. A
        /// Theme parent sets ThemeId to its themeId and sets IsQueryPaper only for a leaf that is
        /// not a paper. Any other parent keeps the previous ThemeId. GetThemePaper then fills
        /// TemplateThemeList, which is wrapped. The result is null for a null parent or an empty
        /// list.
        /// </summary>
        public IEnumerable<AsynTreeView2.MyObject> GetChildThemes(object fatherTheme)
        {
            if (fatherTheme != null)
            {
                LeftQueryConditionVm.IsQueryPaper = false;
                if (fatherTheme is string)//最外层
                {
                    LeftQueryConditionVm.ThemeId = fatherTheme.ToString();
                }
                else if (fatherTheme is Theme)//其它
                {
                    Theme theme = fatherTheme as Theme;
                    if (theme != null)
                    {
                        LeftQueryConditionVm.ThemeId = theme.themeId;
                        LeftQueryConditionVm.IsQueryPaper = false;
                        if (theme.isPaper == "0" && theme.isLeaf == "1")
                        {
                            LeftQueryConditionVm.IsQueryPaper = true;
                        }
                    }
                }
                if (!String.IsNullOrEmpty(LeftQueryConditionVm.ThemeId) && LeftQueryConditionVm != null)
                {
                    LeftQueryConditionVm.IsGetChildTheme = true;
                    LeftQueryConditionVm.GetThemePaper();
                    if (LeftQueryConditionVm.TemplateThemeList != null && LeftQueryConditionVm.TemplateThemeList.Count > 0)
                    {
                        System.Collections.ObjectModel.ObservableCollection<AsynTreeView2.MyObject> tempThemeList = new System.Collections.ObjectModel.ObservableCollection<AsynTreeView2.MyObject>();
                        foreach (Theme chapter in LeftQueryConditionVm.TemplateThemeList)
                        {
                            // The third argument here is isPaper, whereas the catalog tree passes
                            // isLeaf.
                            tempThemeList.Add(new AsynTreeView2.MyObject(chapter.themeName, chapter, chapter.isPaper));
                        }
                        return tempThemeList;
                    }
                }
            }
            return null;
        }
        #endregion

        #region 按知识点查询的相关事件

        /// <summary>
        /// After a double click, only the clicked point is recorded and the flag is cleared.
        /// Otherwise a click on the point chosen last clears KnowledgeId and deselects it, and any
        /// other point is selected. Either way, the search runs afterwards.
        /// </summary>
        private void ThemeAppTree_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem selectedKnowledge = ThemeAppTree.asynTree.SelectedItem as TreeViewItem;
                if (selectedKnowledge == null)
                {
                    return;
                }
                if (!(selectedKnowledge.Tag is KnowledgeInformationList))
                {
                    return;
                }
                KnowledgeInformationList knowledgeInformation = selectedKnowledge.Tag as KnowledgeInformationList;
                // The mouse-up that follows a double click sees the flag set by
                // ThemeAppTree_OnMouseDoubleClick.
                if (_isDoubleClick)
                {
                    _oldSelectKnowledge = knowledgeInformation;
                    _isDoubleClick = false;
                    return;
                }
                LeftQueryConditionVm.KnowledgeId = knowledgeInformation.knowledgeid;
                if (_oldSelectKnowledge != null && _oldSelectKnowledge.knowledgeid == knowledgeInformation.knowledgeid
                    && _isDoubleClick == false)//单击取消选中知识点
                {
                    LeftQueryConditionVm.KnowledgeId = string.Empty;
                    selectedKnowledge.IsSelected = false;
                    _oldSelectKnowledge = null;
                }
                else
                {
                    selectedKnowledge.IsSelected = true;
                    _oldSelectKnowledge = knowledgeInformation;
                }
                // Blocks the UI thread for 500 ms before the search starts.
                System.Threading.Thread.Sleep(500);
                GetAppQuestionList();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace, "打开知识点失败");
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUESTIONHIDELOADING);
            }
            // Leaves the event unhandled so it keeps routing after this handler.
            e.Handled = false;
        }

        private void ThemeAppTree_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Records the double click for the next mouse-up and stops the event from routing
            // further.
            _isDoubleClick = true;
            e.Handled = true;
        }
        /// <summary>
        /// 获得按知识点查询的question列表
        /// </summary>
        private void GetAppQuestionList()
        {
            // Does nothing when the control is not inside a QueryQuestionCtrl.
            QueryQuestionViewModel queryquestionviewmodel = GetQueryQuestionViewModel();
            if (queryquestionviewmodel != null)
            {
                queryquestionviewmodel.SearchQuestion();
            }
        }

        /// <summary>
        /// Runs on the UI thread. It clears the knowledge tree, then builds either the filtered
        /// tree for SearchKey or the lazily loaded tree.
        /// </summary>
        public void RefreshAppThemesList(bool isSearchKey = false)
        {
            DispatcherUtils.Invoke(() =>
             {
                 ThemeAppTree.ResetTree();
                 if (isSearchKey)
                 {
                     BuildSearchTree(LeftQueryConditionVm.SearchKey);
                 }
                 else
                 {
                     InitKnowledges();
                 }
             });
        }

        /// <summary>
        /// 从knowledge.xml文档读取所有知识点数据
        /// </summary>
        public static List<KnowledgeInformationList> AllKnowledgeInformationList
        {
            // Parses the knowledgelist elements of _root once. Each needs all five child elements,
            // because Element returns null for a missing one and reading its Value then throws.
            get
            {
                if (_allKnowledgeInformationList.Count == 0)
                    _allKnowledgeInformationList = (from n in _root.Elements("knowledgelist")
                                                    select new KnowledgeInformationList
                                                    {
                                                        parentknowledgeid = n.Element("parentknowledgeid").Value,
                                                        knowledgeid = n.Element("knowledgeid").Value,
                                                        name = n.Element("name").Value,
                                                        isleaf = n.Element("isleaf").Value,
                                                        subjectid = n.Element("subjectid").Value,
                                                    }).ToList();
                return _allKnowledgeInformationList;
            }
        }
        /// <summary>
        /// 查询知识点用的集合，随当前选中科目改变而改变
        /// </summary>
        private List<KnowledgeInformationList> _certainSubjectKnowledgeInformationList;
        public List<KnowledgeInformationList> CertainSubjectKnowledgeInformationList
        {
            // Never returns null. An empty list is created on first read.
            get { return _certainSubjectKnowledgeInformationList ?? (_certainSubjectKnowledgeInformationList = new List<KnowledgeInformationList>()); }
            set { _certainSubjectKnowledgeInformationList = value; }
        }

        /// <summary>
        /// 知识点树的初始化方法
        /// </summary>
        private void InitKnowledges()
        {
            // The subject id is the first entry of Subject, or "" when the list is empty.
            string subjectId = LeftQueryConditionVm.Subject.IsEmpty() ? "" : LeftQueryConditionVm.Subject[0];
            TreeViewItem KnowledgeTreeItem = new TreeViewItem();
            KnowledgeInformationList knowledgeInformationList = new KnowledgeInformationList()
            {
                knowledgeid = "0",
                name = LanguageFactory.GetStringByKey("GlobalLanguage_Knowledge"),
                isleaf = "0",
                subjectid = subjectId
            };
            KnowledgeTreeItem.Header = knowledgeInformationList.name;
            KnowledgeTreeItem.Tag = knowledgeInformationList;
            // With no subject, loading starts without a root item and shows every top-level point.
            // With a subject, a root item labelled with the localized knowledge text carries a
            // synthetic entry with id "0".
            if (string.IsNullOrEmpty(subjectId))
            {
                ThemeAppTree.StartItemLoading("0", GetChildKnowledge, true);
            }
            else
            {
                ThemeAppTree.StartItemLoading("0", knowledgeInformationList, GetChildKnowledge, LanguageFactory.GetStringByKey("GlobalLanguage_Knowledge"), true);
            }
        }
        /// <summary>
        /// 传值给知识点树
        /// </summary>
        /// <param name="itemSelf">当前所在的知识点</param>
        /// <returns></returns>
        public IEnumerable<AsynTreeView2.MyObject> GetChildKnowledge(object itemSelf)
        {
            // The parent id is "0" for the string root and the point's own id for a knowledge
            // entry. Any other object leaves it "", which matches entries whose parentknowledgeid
            // is "". For example, parent "0" with subject "7" yields the entries whose parent is
            // "0" and whose subjectid is "7".
            if (itemSelf != null)
            {
                string strFatherKnowledgeId = "";
                if (itemSelf is string)//最外层
                {
                    strFatherKnowledgeId = "0";
                }
                else
                {
                    KnowledgeInformationList knowledgeInformation1 = itemSelf as KnowledgeInformationList;
                    if (knowledgeInformation1 != null)
                    {
                        strFatherKnowledgeId = knowledgeInformation1.knowledgeid;
                    }
                }
                string subjectId = LeftQueryConditionVm.Subject.IsEmpty() ? "" : LeftQueryConditionVm.Subject[0];
                List<KnowledgeInformationList> dataSource;
                if (string.IsNullOrEmpty(subjectId))
                {
                    dataSource = AllKnowledgeInformationList
                       .Where(o => o.parentknowledgeid == strFatherKnowledgeId).ToList();//一级知识点
                }
                else
                {
                    dataSource = AllKnowledgeInformationList
                       .Where(o => o.parentknowledgeid == strFatherKnowledgeId && o.subjectid == subjectId).ToList();//一级知识点
                }
                if (dataSource.Any())
                {
                    // The projection is deferred, but dataSource is already a list, so items are
                    // built from this snapshot when the tree enumerates them.
                    return dataSource.Select(o => new AsynTreeView2.MyObject(o.name, o, o.isleaf));
                }
            }
            return null;
        }

        /// <summary>
        /// 创建带有搜索关键字的树
        /// </summary>
        /// <param name="searchKey"></param>
        private void BuildSearchTree(string searchKey)
        {
            // An empty key falls back to the normal tree. Otherwise only the current subject's
            // points are kept. With an empty subject id, this keeps only entries whose subjectid
            // is "", unlike GetChildKnowledge, which shows all subjects in that case.
            if (String.IsNullOrEmpty(searchKey))//判断输入框是否有值
            {
                InitKnowledges();
                return;
            }
            string subjectId = LeftQueryConditionVm.Subject.IsEmpty() ? "" : LeftQueryConditionVm.Subject[0];//获取当前科目id值
            CertainSubjectKnowledgeInformationList = AllKnowledgeInformationList.Where(o => o.subjectid == subjectId).ToList();//当前科目的知识点列表
            ThemeAppTree.ResetTree();//清空知识点树
            TreeViewItem KnowledgeTreeItem = new TreeViewItem();
            KnowledgeInformationList knowledgeInformationList = new KnowledgeInformationList()
            {

                knowledgeid = "0",
                name = LanguageFactory.GetStringByKey("GlobalLanguage_Knowledge"),
                isleaf = "0",
                subjectid = subjectId
            };
            KnowledgeTreeItem.Header = knowledgeInformationList.name;
            KnowledgeTreeItem.Tag = knowledgeInformationList;
            KnowledgeTreeItem.IsExpanded = true;
            ThemeAppTree.asynTree.Items.Add(KnowledgeTreeItem);

            // searchedTreeItems holds the items already placed in this search tree. It is reset on
            // every build and seeded with the expanded root item, whose id is "0".
            searchedTreeItems.Clear();
            searchedTreeItems.Add(KnowledgeTreeItem);

            foreach (KnowledgeInformationList childKnowledge in CertainSubjectKnowledgeInformationList.Where(o => o.isleaf == "1"))
            {
                // string.Contains is ordinal and case-sensitive, so only exact-case matches count.
                bool isContainKey = childKnowledge.name.Contains(searchKey);
                TreeViewItem childKnowledgeItem = new TreeViewItem();
                childKnowledgeItem.Header = childKnowledge.name;
                childKnowledgeItem.Tag = childKnowledge;
                // Each leaf starts its own upward walk. A leaf is shown only when it or one of its
                // ancestors contains the key.
                RecuFindFather(childKnowledgeItem, isContainKey, searchKey);//递归查找知识点的父级项    
            }
        }

        private List<TreeViewItem> searchedTreeItems = new List<TreeViewItem>();

        /// <summary>
        /// 递归查找知识点的父级项
        /// </summary>
        /// <param name="curItem"></param>
        /// <param name="isContainKey"></param>
        /// <param name="searchKey"></param>
        private void RecuFindFather(TreeViewItem curItem, bool isContainKey, string searchKey)
        {
            // Walks one leaf towards the root. Matching items join searchedTreeItems so later
            // leaves can hang under them. If the parent is already placed, a matching item is
            // attached unless the parent's own name matches. If not, the parent item is created,
            // the matching child is attached, and the walk repeats from the parent.
            if (isContainKey)
            {
                searchedTreeItems.Add(curItem);
            }
            // An item without a knowledge tag ends the walk here.
            KnowledgeInformationList curKnowledgeInformation = curItem.Tag as KnowledgeInformationList;
            if (curKnowledgeInformation == null)
            {
                return;
            }
            string fatherId = curKnowledgeInformation.parentknowledgeid;
            // The walk stops at the first already placed ancestor, which for top-level chains is
            // the root item with id "0".
            TreeViewItem fatherItem = searchedTreeItems.Find(o => (o.Tag as KnowledgeInformationList).knowledgeid == fatherId);//在知识点树中取得当前知识点的父级项
            if (fatherItem == null)//父级项为空时
            {
                // A parent id that is missing from the subject's list ends the walk. The chain
                // built so far then stays detached and never appears.
                KnowledgeInformationList FatherKnowledgeInformation = CertainSubjectKnowledgeInformationList.Find(o => o.knowledgeid == fatherId);//根据父级项的父级id继续查找!!!
                if (FatherKnowledgeInformation == null) { return; }
                TreeViewItem tvFather = new TreeViewItem { Header = FatherKnowledgeInformation.name, Tag = FatherKnowledgeInformation };
                bool existKey = FatherKnowledgeInformation.name.Contains(searchKey);//父级项是否存在关键字
                // Example: leaf L matches, its parent P is new, and P's parent is "0". L goes
                // under a new P item, and the recursion with true adds P to the placed items and
                // attaches it under the root.
                if (isContainKey)//子项存在关键字
                {
                    tvFather.Items.Add(curItem);//该节点加入父级项（正确！！）
                    tvFather.IsExpanded = true;//父级项展开
                }
                // When the parent's own name matches, it is passed to SetItemNotLoaded and the
                // walk continues treating it as matching, so it gets placed in the tree.
                if (existKey)//子项不存在关键字，父级项存在关键字
                {
                    //父级节点正常加载子节点
                    ThemeAppTree.SetItemNotLoaded(tvFather, false);
                }
                RecuFindFather(tvFather, isContainKey || existKey, searchKey);//保险：知识点树父级项为空时重新运行该方法
            }
            else//父级项不为空时
            {
                TreeViewItem childTemp = null;
                if (fatherItem.Items.Count > 0)
                {
                    childTemp = fatherItem.Items[0] as TreeViewItem;
                }
                // When the placed parent's first child is tagged "*", all its children are cleared
                // before matches are attached.
                if (childTemp != null && childTemp.Tag == "*")//知识点Item父级Item包含*却不包含关键字，Remove当前知识点下的item
                {
                    fatherItem.Items.Clear();
                }
                KnowledgeInformationList fatherInfo = fatherItem.Tag as KnowledgeInformationList;
                // A parent whose own name matches is skipped, so matching children are not
                // attached to it here.
                if (fatherInfo != null && (!fatherInfo.name.Contains(searchKey)) && isContainKey)//添加
                {
                    fatherItem.Items.Add(curItem);//当前知识点加入父级项（正确！！）
                }
            }
        }

        /// <summary>
        /// 根据试卷id获得试卷的详细信息
        /// </summary>
        /// <param name="paperId">试卷id</param>
        /// <returns></returns>
        public List<Question> GetPaperDetail(string paperId)
        {
            // Requests the paper by id and returns null when the call fails or the response has no
            // papers. Otherwise it converts the first paper's questions, first from its
            // paperChapterList and then from each level's chapter lists, in that order. A paper
            // with no chapters gives an empty list.
            IService<GetPaperInfoReq, GetPaperInfoResp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPaperInfoReq, GetPaperInfoResp>();
            GetPaperInfoReq req = new GetPaperInfoReq { paperId = paperId };
            GetPaperInfoResp resp;
            string errMsg;
            bool isResponsed = service.GetJsonData(req, out resp, out errMsg, true);
            if (isResponsed)
            {
                GetPaperInfoResp tempQuestionInfo = resp;
                List<Question> GetJsonDataTemp = new List<Question>();
                if (tempQuestionInfo != null && tempQuestionInfo.paperList != null && tempQuestionInfo.paperList.Count > 0)
                {
                    if (tempQuestionInfo.paperList[0].paperChapterList != null && tempQuestionInfo.paperList[0].paperChapterList.Count > 0)
                    {
                        foreach (PaperChapterList paperChapterList in tempQuestionInfo.paperList[0].paperChapterList)
                        {
                            if (paperChapterList.paperQuestionList != null && paperChapterList.paperQuestionList.Count > 0)
                            {
                                foreach (PaperQuestionList paperQuestionList in paperChapterList.paperQuestionList)
                                {
                                    Question question = PublishPaperViewConverter.ConvertQuestion(paperQuestionList);
                                    GetJsonDataTemp.Add(question);
                                }
                            }
                        }
                    }
                    if (tempQuestionInfo.paperList[0].paperLevelList != null && tempQuestionInfo.paperList[0].paperLevelList.Count > 0)
                    {
                        foreach (PaperLevel paperLevel in tempQuestionInfo.paperList[0].paperLevelList)
                        {
                            if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                            {
                                foreach (PaperChapterList paperChapterList in paperLevel.paperChapterList)
                                {
                                    if (paperChapterList.paperQuestionList != null && paperChapterList.paperQuestionList.Count > 0)
                                    {
                                        foreach (PaperQuestionList paperQuestionList in paperChapterList.paperQuestionList)
                                        {
                                            Question question = PublishPaperViewConverter.ConvertQuestion(paperQuestionList);
                                            GetJsonDataTemp.Add(question);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    return null;
                }
                return GetJsonDataTemp;
            }
            return null;
        }

        #endregion

        /// <summary>
        /// 当搜索按钮点击时
        /// </summary>
        private void AiBtnSearch_OnClick(object sender, RoutedEventArgs e)
        {
            // The search button and the Enter key both go through GetTreeViewData.
            GetTreeViewData();
        }
        /// <summary>
        /// 获取树形结构的数据 
        /// </summary>
        public void GetTreeViewData()
        {
            // Each checked mode is handled independently in the order catalog, theme paper,
            // knowledge. Catalog announces MSG_REFRESHCATALOGID and requeries. Theme paper
            // rebuilds its filtered tree and requeries. Knowledge rebuilds its tree, filtered when
            // a key is set, resets ThemeId to "0" and searches.
            if (LeftQueryConditionVm != null)
            {
                if (LeftQueryConditionVm.IsCheckedRadCatalog == true)
                {
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHCATALOGID);
                    LeftQueryConditionVm.QueryResource();
                }
                if (LeftQueryConditionVm.IsCheckedThemePaper == true)
                {
                    LeftQueryConditionVm.IsQueryPaper = false;
                    ResetThemePaperTree(true);
                    LeftQueryConditionVm.QueryResource();
                }
                if (LeftQueryConditionVm.IsCheckedRadApp == true)
                {
                    if (string.IsNullOrEmpty(LeftQueryConditionVm.SearchKey))
                    {
                        RefreshAppThemesList(false);
                    }
                    else
                    {
                        RefreshAppThemesList(true);
                    }
                    LeftQueryConditionVm.ThemeId = "0";
                    QueryQuestionViewModel queryquestionviewmodel = GetQueryQuestionViewModel();
                    if (queryquestionviewmodel != null)
                    {
                        queryquestionviewmodel.SearchQuestion();
                    }
                }
            }
        }

        private void AiTxtBlock_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the search box runs the same search as the button.
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                GetTreeViewData();
            }
        }

        /// <summary>
        /// During the first load, this expands the last used book after the root items appear. Its
        /// children can then load, and BookCatalogTree_OnAfterLoadedSub continues the restore. When
        /// the book is absent, a null query clears the question list.
        /// </summary>
        private void BookCatalogTree_OnAfterLoadedRoot(object sender, RoutedPropertyChangedEventArgs<AsynTreeView2> e)
        {
            //load schoolbook
            if (isFirstLoad && !isBookFinded)
            {
                string idTemp = LeftQueryConditionVm.LastUsedBookInfo.bookId;
                SetCurrentBook(idTemp);
                if (!isBookFinded)
                {
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(
                            PaperMsg.MSG_QUERYQUESTION, null);
                }
            }
        }

        private void BookCatalogTree_OnAfterLoadedSub(object sender, RoutedPropertyChangedEventArgs<AsynTreeView2> e)
        {
            //load schoolbook catalog
            if (!isFirstLoad) { return; }
            // Each sub-level load moves the restore one step deeper. The book item is found among
            // the top-level items, and the path is computed only while _parents is empty.
            string catalogId = LeftQueryConditionVm.LastUsedBookInfo.catalogId;
            string bookId = LeftQueryConditionVm.LastUsedBookInfo.bookId;
            foreach (var item in BookCatalogTree.asynTree.Items)
            {
                TreeViewItem treeViewItem = item as TreeViewItem;
                if (treeViewItem != null && treeViewItem.Tag is BookInfo && (treeViewItem.Tag as BookInfo).bookId.Equals(bookId))
                {
                    if (_parents.Count == 0)
                    {
                        // The book's template node carries the book id in catalogId, as in
                        // GetChildChapter.
                        var node = LeftQueryConditionVm.TemplateCatalogList.First(o => o.CatalogNode.catalogId.Equals(bookId));
                        // Example: book B has chapter C1 containing target S1. FindParentId
                        // inserts S1 and then C1 at the front, leaving _parents as [C1, S1].
                        FindParentId(node, catalogId);
                    }

                    // Only the first matching book is used, hence the break.
                    SetCurrentCatalog(treeViewItem, catalogId);
                    break;
                }
            }
        }
        /// <summary>
        /// 设置当前选中的教材
        /// </summary>
        /// <param name="bookid"></param>
        private void SetCurrentBook(string bookid)
        {
            // Only top-level items are compared. The first item whose BookInfo id matches is
            // expanded and marks the book as found.
            foreach (var item in BookCatalogTree.asynTree.Items)
            {
                TreeViewItem treeViewItem = item as TreeViewItem;
                if (treeViewItem != null && treeViewItem.Tag is BookInfo && (treeViewItem.Tag as BookInfo).bookId.Equals(bookid))
                {
                    treeViewItem.IsExpanded = true;
                    isBookFinded = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Takes the deepest loaded item on the path. If it is the target, it is selected and the
        /// restore ends. Otherwise it is expanded, so its children load and the next sub-load event
        /// repeats this check one level lower.
        /// </summary>
        private void SetCurrentCatalog(TreeViewItem parentItem, string catalogId)
        {
            // 判断parentItem是否有子节点
            if (parentItem.Items != null)
            {
                // 找到最后一个展开的子节点，该项一定为选中的节点
                var selectedItem = FindLastExpandedItem(parentItem);

                // Nothing on the path is loaded yet, so the next load event retries.
                if (selectedItem == null)
                    return;

                // 判断该项Tag值是否是想要的，如果是则设为选中，否则，设置为展开，等到其子节点加载完后再重复上述判断
                var node = selectedItem.Tag as BookCatalogNode;
                if (node.CatalogNode.catalogId.Equals(catalogId))
                {
                    // Clearing isFirstLoad and _parents ends the restore. Later AfterLoadedSub
                    // events then skip the restore.
                    isFirstLoad = false;
                    selectedItem.IsSelected = true;
                    node.IsSelected = true;
                    node.CatalogNode.IsSelected = true;
                    // Recording the node means a later click on this catalog deselects it, as in
                    // BookCatalogTree_OnMouseLeftButtonUp.
                    _node = node;
                    _parents.Clear();//设置完毕，清空
                    //触发树的鼠标点击事件
                    selectedItem.RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
                    { RoutedEvent = MouseLeftButtonDownEvent });
                    // After simulating a left-button press on the item, the restored chapter is
                    // announced so the question list loads for it.
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_QUERYQUESTION,
               new QuestionChapterParam() { BookId = node.BookId, CatalogId = node.CatalogNode.catalogId });
                }
                else
                {
                    selectedItem.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// 查找最后一个展开的子树
        /// </summary>
        /// <param name="parentItem">当前树</param>
        /// <returns></returns>
        private TreeViewItem FindLastExpandedItem(TreeViewItem parentItem)
        {
            //判断parentItem是否有子节点
            if (parentItem.Items != null)
            {
                // Descends through children whose catalogId is in _parents and returns the deepest
                // such loaded item. An item on the path whose children are not loaded returns
                // itself. With [C1, S1], it returns C1 until C1's children load, and S1 after
                // that.
                foreach (var obj in parentItem.Items)
                {
                    var item = obj as TreeViewItem;
                    if (item != null && item.Tag is BookCatalogNode)
                    {
                        var node = item.Tag as BookCatalogNode;
                        if (_parents.Contains(node.CatalogNode.catalogId))
                        {
                            return FindLastExpandedItem(item) ?? item;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 找到父级id
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="catalogId"></param>
        /// <returns></returns>
        private bool FindParentId(BookCatalogNode parentNode, string catalogId)
        {
            // Depth-first search. A null or childless node returns false.
            if (parentNode == null || parentNode.Nodes == null || parentNode.Nodes.Count == 0)
            {
                return false;
            }
            //循环每个节点
            foreach (var node in parentNode.Nodes)
            {
                //判断子节点是否为我们想要的，或者子节点的子节点是否为我们想要的
                if (node.CatalogNode.catalogId.Equals(catalogId) || FindParentId(node, catalogId))
                {
                    // Inserting at the front as the recursion unwinds leaves the ids ordered from
                    // outermost to innermost, ending with the target.
                    _parents.Insert(0, node.CatalogNode.catalogId);
                    return true;
                }
            }
            return false;
        }
    }
}
