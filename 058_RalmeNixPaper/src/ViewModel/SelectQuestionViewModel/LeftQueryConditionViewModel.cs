/*
 * Backs the left-hand query panel that picks books or themes for question selection: the view
 * binds the section, grade and subject lists, the search key and the mode radios, and
 * QueryResource turns them into server requests. In book mode QueryBookData reduces each filter to
 * its first value, and GetBookData's callback has BookConvertNode rebuild CatalogList and
 * TemplateCatalogList on the UI thread before a catalog refresh message is broadcast.
 * GetBookCatalog then fills a book node's children on demand. In theme mode GetThemePaper makes a
 * blocking request and fills the theme lists flat or nested by parent id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Resources;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Core;
using RalmeNix.JsonModel;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Book.GetAllBookList;
using AddinService.Message;
using RalmeNix.BusinessCommon.MsgBoxService;
using AddinService.Model;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.AsyncTreeView;
using MelroRex.LaunchUtils;
using MyObject = RalmeNix.CommonUIControl.AsyncTreeView.AsynTreeView2.MyObject;
namespace RalmeNix.Paper.ViewModel.SelectQuestionViewModel
{
    /// <summary>
    /// 左侧查询界面VM
    /// </summary>
    public class LeftQueryConditionViewModel : ViewModelBase
    {
        /// <summary>
        /// 学段
        /// </summary>
        private List<string> _section;
        /// <summary>
        ///  年级
        /// </summary>
        private List<string> _grade;
        /// <summary>
        /// 科目
        /// </summary>
        private List<string> _subject;
        /// <summary>
        /// 搜索
        /// </summary>
        private string _searchKey;
        /// <summary>
        /// 左侧查询条件框左上框图显示
        /// </summary>
        private String _selectSubjectAndGradeInfo;
        /// <summary>
        ///  目录列表
        /// </summary>
        private ObservableCollection<MyObject> _catalogList;
        /// <summary>
        ///  目录列表
        /// </summary>
        private ObservableCollection<BookCatalogNode> _templateCatalogList;
        /// <summary>
        /// 左侧距离屏幕的宽边描述
        /// </summary>
        private Thickness _leftThickness = new Thickness(0);
        /// <summary>
        /// 目录原型radio是否被选中
        /// </summary>
        private bool _isCheckedRadCatalog;
        /// <summary>
        ///专题radio是否被选中
        /// </summary>
        private bool _isCheckedRadThemePaper;
        /// <summary>
        /// 是否是订正元素资源
        /// 1：是 0：不是
        /// </summary>
        private bool _isQueryPaper;
        /// <summary>
        /// 是否是递归查询专题
        /// 0：不是 1：是
        /// </summary>
        private bool _isGetChildTheme;

        /// <summary>
        /// 专题列表
        /// </summary>
        private ObservableCollection<RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy.Theme> _themeList;
        /// <summary>
        /// 专题列表
        /// </summary>
        private ObservableCollection<RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy.Theme> _templatethemeList;
        /// <summary>
        /// 专题id
        /// </summary>
        private string _themeId = "0";

        private string _knowledgeId;

        /// <summary>
        /// 智能原型radio是否被选中
        /// </summary>
        private bool _isCheckedRadApp;

        /// <summary>
        /// 智能组卷专题列表
        /// </summary>
        private ObservableCollection<RalmeNix.JsonModel.Paper.GetIntellectualList.IntellectualTheme> _themeAppList;

        /// <summary>
        /// 智能组卷专题列表
        /// </summary>
        private ObservableCollection<RalmeNix.JsonModel.Paper.GetIntellectualList.IntellectualTheme> _templatetApphemeList;


        /// <summary>
        /// 学段
        /// </summary>
        public List<string> Section
        {
            // QueryBookData reads only the first entry of this list, while GetThemePaper copies
            // every entry into its request; a null list is treated as no filter in both.
            get { return _section; }
            set
            {
                // Every setter in this class raises PropertyChanged even when the value is
                // unchanged, and list setters store the caller's reference, so later edits to that
                // list are seen here without a notification.
                _section = value;
                RaisePropertyChanged("Section");
            }
        }

        /// <summary>
        /// 年级
        /// </summary>
        public List<string> Grade
        {
            get { return _grade; }
            set
            {
                _grade = value;
                RaisePropertyChanged("Grade");
            }
        }

        /// <summary>
        /// 科目Id
        /// </summary>
        public List<string> Subject
        {
            get { return _subject; }
            set
            {
                _subject = value;
                RaisePropertyChanged("Subject");
            }
        }

        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string SearchKey
        {
            // Sent as-is, possibly null, as the fuzzy EditionId condition for books and as the
            // theme name filter; it is the fourth entry of both QueryBookParameter and
            // QueryThemePaperParameter.
            get { return _searchKey; }
            set
            {
                _searchKey = value;
                RaisePropertyChanged("SearchKey");
            }
        }

        /// <summary>
        /// 左侧查询条件框左上框图显示
        /// </summary>
        public String SelectSubjectAndGradeInfo
        {
            get { return _selectSubjectAndGradeInfo; }
            set
            {
                _selectSubjectAndGradeInfo = value;
                RaisePropertyChanged("SelectSubjectAndGradeInfo");
            }
        }

        /// <summary>
        /// 上一次选择教材信息
        /// </summary>
        public BookInfo LastUsedBookInfo { get; set; }

        /// <summary>
        /// 知识点信息
        /// </summary>
        public JsonModel.Book.GetAllBookList.KnowledgeInfo Knowledge { get; set; }

        /// <summary>
        /// 目录列表
        /// </summary>
        public ObservableCollection<MyObject> CatalogList
        {
            // BookConvertNode replaces this collection with a new instance on every book query, so
            // views learn of the reset through PropertyChanged rather than through collection
            // change events.
            get { return _catalogList; }
            set
            {
                _catalogList = value;
                RaisePropertyChanged("CatalogList");
            }
        }

        /// <summary>
        /// 模板目录列表
        /// </summary>
        public ObservableCollection<BookCatalogNode> TemplateCatalogList
        {
            // Holds one book root node per book, in the same order as CatalogList; GetBookCatalog
            // attaches a book's catalog tree to the matching node here.
            get { return _templateCatalogList; }
            set
            {
                _templateCatalogList = value;
                RaisePropertyChanged("TemplateCatalogList");
            }
        }

        /// <summary>
        /// 左侧距离屏幕的宽边描述
        /// </summary>
        public Thickness LeftThickness
        {
            get
            {
                return _leftThickness;
            }

            set
            {
                _leftThickness = value;
                RaisePropertyChanged("LeftThickness");
            }
        }

        /// <summary>
        /// 是否选中教材类型
        /// </summary>
        public bool IsCheckedRadCatalog
        {
            // True after construction, so QueryResource runs the book query by default;
            // QueryResource checks this and IsCheckedThemePaper independently, not as exclusive
            // choices.
            get { return _isCheckedRadCatalog; }
            set
            {
                _isCheckedRadCatalog = value;
                RaisePropertyChanged("IsCheckedRadCatalog");
            }
        }

        /// <summary>
        /// 是否选中专题类型
        /// </summary>
        public bool IsCheckedThemePaper
        {
            get { return _isCheckedRadThemePaper; }
            set
            {
                // The field and property names differ; the notification uses the property name
                // IsCheckedThemePaper, which is the name bindings must use.
                _isCheckedRadThemePaper = value;
                RaisePropertyChanged("IsCheckedThemePaper");
            }
        }

        /// <summary>
        /// 专题id
        /// </summary>
        public string ThemeId
        {
            // GetThemePaper sends the section, subject, grade and name filters only when this is
            // exactly "0", its initial value; any other id, including null or empty, is sent
            // without those filters.
            get { return _themeId; }
            set
            {
                _themeId = value;
                RaisePropertyChanged("ThemeId");
            }
        }

        /// <summary>
        /// 是否是订正元素资源
        /// 1：是 0：不是
        /// </summary>
        public bool IsQueryPaper
        {
            // Copied into the theme request's isQueryPaper field on every GetThemePaper call.
            get { return _isQueryPaper; }
            set
            {
                _isQueryPaper = value;
                RaisePropertyChanged("IsQueryPaper");
            }
        }
        /// <summary>
        /// 是否递归查询下级专题
        /// 0：不递归下级 1：递归下级
        /// </summary>
        public bool IsGetChildTheme
        {
            // Chooses how GetThemePaper places returned themes: false appends each to ThemeList at
            // top level, true attaches each under the node in ThemeList's tree whose themeId
            // equals its parentThemeId.
            get { return _isGetChildTheme; }
            set
            {
                _isGetChildTheme = value;
                RaisePropertyChanged("IsGetChildTheme");
            }
        }

        /// <summary>
        /// 专题列表
        /// </summary>
        public ObservableCollection<RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy.Theme> ThemeList
        {
            // GetThemePaper never clears this collection, so results build up across calls; its
            // nested mode needs the parent themes to be present already from an earlier call.
            get { return _themeList; }
            set
            {
                _themeList = value;
                RaisePropertyChanged("ThemeList");
            }
        }

        /// <summary>
        /// 专题列表
        /// </summary>
        public ObservableCollection<RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy.Theme> TemplateThemeList
        {
            // Cleared and refilled with the flat list of every non-null returned theme on each
            // successful GetThemePaper call, whatever IsGetChildTheme is.
            get { return _templatethemeList; }
            set
            {
                _templatethemeList = value;
                RaisePropertyChanged("TemplateThemeList");
            }
        }

        /// <summary>
        /// 知识点id
        /// </summary>
        public string KnowledgeId
        {
            get { return _knowledgeId; }
            set
            {
                _knowledgeId = value;
                RaisePropertyChanged("KnowledgeId");
            }
        }

        /// <summary>
        /// 是否选中智能组卷类型
        /// </summary>
        public bool IsCheckedRadApp
        {
            // QueryResource does not read this flag; only the catalog and theme radios start a
            // query there.
            get { return _isCheckedRadApp; }
            set
            {
                _isCheckedRadApp = value;
                RaisePropertyChanged("IsCheckedRadApp");
            }
        }

        /// <summary>
        /// 智能组卷专题list
        /// </summary>
        public ObservableCollection<RalmeNix.JsonModel.Paper.GetIntellectualList.IntellectualTheme> ThemeAppList
        {
            // The constructor does not create this collection, so it stays null until assigned
            // from outside.
            get { return _themeAppList; }
            set
            {
                _themeAppList = value;
                RaisePropertyChanged("ThemeAppList");
            }
        }

        /// <summary>
        /// 智能组卷专题list
        /// </summary>
        public ObservableCollection<RalmeNix.JsonModel.Paper.GetIntellectualList.IntellectualTheme> TemplateAppThemeList
        {
            get { return _templatetApphemeList; }
            set
            {
                _templatetApphemeList = value;
                RaisePropertyChanged("TemplateAppThemeList");
            }
        }

        /// <summary>
        /// 教材查询条件
        /// </summary>
        public List<string> QueryBookParameter { get; set; }
        /// <summary>
        /// 智能组卷专题查询条件
        /// </summary>
        public List<string> QueryAppParameter { get; set; }
        /// <summary>
        /// 专题查询条件
        /// </summary>
        public List<string> QueryThemePaperParameter { get; set; }

        /// <summary>
        /// 查询资源执行
        /// </summary>
        public ICommand QueryResourceCommand { get; set; } 

        /// <summary>
        /// Creates the book collections and ThemeList up front so bindings and GetThemePaper see
        /// non-null lists; TemplateThemeList and the intellectual-theme lists stay null. Selecting
        /// the catalog radio makes book mode the default, and the command is bound to
        /// SearchQueryResource.
        /// </summary>
        public LeftQueryConditionViewModel()
        {
            TemplateCatalogList = new ObservableCollection<BookCatalogNode>();
            CatalogList = new ObservableCollection<MyObject>();
            ThemeList = new ObservableCollection<RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy.Theme>();
            IsCheckedRadCatalog = true;
            QueryResourceCommand = new RelayCommand(SearchQueryResource);
        }

        /// <summary>
        /// 查询资源
        /// </summary>
        public void QueryResource()
        {
            // Both checks run, so with both radios set the book request is started first and the
            // blocking theme query then runs on the calling thread.
            if (IsCheckedRadCatalog)
            {
                QueryBookData();
            }
            if (IsCheckedThemePaper)
            {
                GetThemePaper();
            }
        }
        public void SearchQueryResource()
        {
           
        }

       
        /// <summary>
        /// 查询教材
        /// </summary>
        public void QueryBookData()
        {
            // Each filter defaults to an empty string, which GetBookData treats as no condition.
            string strSection = "";
            string strSubject = "";
            string strGrade = "";
            // Only the first selected value of each list is used: for Section ["s1","s2"] the
            // request gets "s1" alone.
            if (Section != null && Section.Any())
            {
                strSection = Section[0];
            }
            if (Subject != null && Subject.Any())
            {
                strSubject = Subject[0];
            }
            if (Grade != null && Grade.Any())
            {
                strGrade = Grade[0];
            }
            // Rebuilt before the request is sent, always in the order section, subject, grade,
            // search key; the key may be null because SearchKey is copied unchecked.
            QueryBookParameter = new List<string>();
            QueryBookParameter.Add(strSection);
            QueryBookParameter.Add(strSubject);
            QueryBookParameter.Add(strGrade);
            QueryBookParameter.Add(SearchKey);
            // _searchKey holds the same value as SearchKey; GetBookData treats null or empty as no
            // name filter.
            GetBookData(strSection, strSubject, strGrade, this._searchKey);
        }


        /// <summary>
        /// 获取教材信息
        /// </summary>
        /// <param name="sectionId"></param>
        /// <param name="subjectId"></param>
        /// <param name="gradeId"></param>
        /// <param name="bookName"></param>
        public void GetBookData(string sectionId, string subjectId, string gradeId, string bookName)
        {
            // Asks for page 1 with up to 10000 books per page so the result arrives in one
            // response; conditions are added below only for non-empty arguments.
            JsonModel.Book.GetAllBookList.GetAllBookListReq req = new JsonModel.Book.GetAllBookList.GetAllBookListReq()
            {
                searchConditionList = new List<JsonModel.Public.SearchCondition>(),
                pagination = new JsonModel.Public.Pagination()
                {
                    numPerPage = "10000",
                    pageNo = "1"
                },
                searchType = "1"
            };
            // The section goes into its own sectionIds field rather than into the condition list.
            if (!string.IsNullOrEmpty(sectionId))
            {
              req.sectionIds = sectionId;                 
            }
            
            // Subject and grade become exact-match conditions: for subjectId "S1", gradeId "" and
            // bookName "Math" the list holds a SubjectId Equal "S1" condition and an EditionId
            // fuzzy "Math" condition, and no grade condition.
            if (!string.IsNullOrEmpty(subjectId))
            {
                req.searchConditionList.Add(
                    new JsonModel.Public.SearchCondition()
                    {
                        key = JsonModel.Book.GetAllBookList.GetAllBookListReq.SearchKeyEnum.SubjectId.EnumToString(),
                        @operator = JsonModel.Public.SearchCondition.OperatorEnum.Equal.EnumToString(),
                        value = subjectId
                    }
                    );
            }
            if (!string.IsNullOrEmpty(gradeId))
            {
                req.searchConditionList.Add(
                    new JsonModel.Public.SearchCondition()
                    {
                        key = JsonModel.Book.GetAllBookList.GetAllBookListReq.SearchKeyEnum.GradeId.EnumToString(),
                        @operator = JsonModel.Public.SearchCondition.OperatorEnum.Equal.EnumToString(),
                        value = gradeId
                    });
            }
            // The search text is matched fuzzily against the EditionId key, not against a name
            // key.
            if (!string.IsNullOrEmpty(bookName))
            {
                req.searchConditionList.Add(
                    new JsonModel.Public.SearchCondition()
                    {
                        key = JsonModel.Book.GetAllBookList.GetAllBookListReq.SearchKeyEnum.EditionId.EnumToString(),
                        @operator = JsonModel.Public.SearchCondition.OperatorEnum.FuzzyMatch.EnumToString(),
                        value = bookName
                    });
            }
            // Results come back through the callback, which takes a success flag, the response and
            // an exception; the bound collections are only touched inside the dispatcher call
            // below.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService
                <
                    GetAllBookListReq,
                    GetAllBookListRsp
                >().GetJsonData(req, new Action<bool, GetAllBookListRsp, Exception>((b, resp, arg3) =>
                    {
                        if (b)
                        {
                            // Collection replacement and the refresh message both happen inside
                            // this UI-thread call, in that order, so views handling
                            // MSG_REFRESHCATALOGLIST already see the new CatalogList.
                            DispatcherUtils.Invoke(() =>
                            {
                                try
                                {
                                    // A successful call with no response skips conversion but
                                    // still sends the refresh message, leaving the previous lists
                                    // in place.
                                    if (resp != null)
                                    {
                                        BookConvertNode(resp.bookList);
                                    }
                                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_REFRESHCATALOGLIST);
                                }
                                catch (Exception ex)
                                {
                                    // Errors from conversion or from message handlers are logged
                                    // and swallowed, so nothing is thrown back out of the
                                    // callback.
                                    Log.Write(Log.LogType.Info, ex.ToString(), "AAAAAAA", "");
                                }
                            });
                        }
                        else
                        {
                            // On failure the message is read from resp; the service always passes
                            // one with serverResult, a network failure as its 10010 reply.
                            MsgBoxService.ShowPopupMsg(resp.serverResult.resultMessage);
                        }
                    }
                ), true
            );
        }


        /// <summary>
        /// 教材转化为可使用的结构
        /// </summary>
        /// <param name="books"></param>
        public void BookConvertNode(List<RalmeNix.JsonModel.Book.GetAllBookList.BookInfo> books)
        {
            // Both collections are replaced before the input check, so a null or empty book list
            // clears the panel instead of keeping old results.
            CatalogList = new ObservableCollection<MyObject>();
            TemplateCatalogList = new ObservableCollection<BookCatalogNode>();
            if (books == null || books.Count <= 0)
            {
                return;
            }
            foreach (RalmeNix.JsonModel.Book.GetAllBookList.BookInfo book in books)
            {
                // Null entries are skipped in both lists together, keeping CatalogList and
                // TemplateCatalogList index-aligned.
                if (book != null)
                {
                    //教材列表
                    MyObject myObject = new MyObject(book.bookName, book, "0", "", true);
                    // strId carries the book id alongside the display name.
                    myObject.strId = book.bookId;
                    CatalogList.Add(myObject);
                    //模板教材+目录列表
                    BookCatalogNode bookCatalogNode = new BookCatalogNode();
                    bookCatalogNode.IsBook = true;
                    bookCatalogNode.IsLeaf = Visibility.Visible;
                    JsonModel.Book.GetAllBookList.CatalogInfo catalogInfo = new JsonModel.Book.GetAllBookList.CatalogInfo();
                    catalogInfo.parentCatalogId = "";
                    catalogInfo.catalogName = book.bookName;
                    catalogInfo.catalogId = book.bookId;
                    catalogInfo.isLeaf = "0";
                    bookCatalogNode.CatalogNode = catalogInfo;
                    TemplateCatalogList.Add(bookCatalogNode);
                }
            }
        }


        /// <summary>
        /// 获取教材目录
        /// </summary>
        /// <param name="selNode"></param>
        public void GetBookCatalog(BookCatalogNode selNode)
        {
            // Only book root nodes load anything; a null or non-book node returns without change.
            if (selNode == null)
            {
                return;
            }
            if (selNode.IsBook)
            {
                // The node's catalogId is the book id set in BookConvertNode, so it is passed as
                // bookId to fetch that book's catalog tree.
                List<BookCatalogNode> selNodeBookCatalog = Paper.Function.SelectBookHelp.GetBookCatalog(new BookInfo() {bookId = selNode.CatalogNode.catalogId});
                // An empty or missing catalog leaves the node's existing Nodes untouched.
                if (selNodeBookCatalog == null || selNodeBookCatalog.Count <= 0)
                {
                    return;
                }
                // The target is found by id in TemplateCatalogList, so selNode may be another
                // instance with the same catalogId; only the first match receives the tree, and
                // nothing is stored if the book is no longer listed.
                var catalogList = TemplateCatalogList.Where(o => o.CatalogNode != null && o.CatalogNode.catalogId == selNode.CatalogNode.catalogId).ToList();
                if (catalogList.Count > 0)
                {
                    catalogList[0].Nodes = selNodeBookCatalog;
                }
           } 
           
        }

        /// <summary>
        /// 查询专题资源
        /// </summary>
        public void GetThemePaper()
        {
            var reqApp = new JsonModel.ExamCenter.GetThemePaperHierarchy.GetThemePaperHierarchyReq();
            // The filters and QueryThemePaperParameter are built only for the top-level query with
            // ThemeId "0"; for any other id the request carries just themeId and isQueryPaper, and
            // QueryThemePaperParameter keeps its previous value.
            if (!string.IsNullOrEmpty(ThemeId) && ThemeId == "0")
            {
                reqApp.searchThemeName = SearchKey;
                reqApp.schoolSectionList = new List<string>();
                // Unlike the book query, every selected section, subject and grade is sent; a null
                // source list yields an empty request list.
                if (Section != null)
                {
                    reqApp.schoolSectionList.AddRange(Section);
                }
                reqApp.subjectIdList = new List<string>();
                if (Subject != null)
                {
                    reqApp.subjectIdList.AddRange(Subject);
                }
                reqApp.gradeIdList = new List<string>();
                if (Grade != null)
                {
                    reqApp.gradeIdList.AddRange(Grade);
                }
                reqApp.searchThemeName = SearchKey;

                // Same layout as QueryBookParameter: first section, subject and grade or "" for
                // each, then the name; Section null, Subject ["m"], Grade ["g1","g2"] and key "x"
                // give ["", "m", "g1", "x"].
                QueryThemePaperParameter = new List<string>();
                if (reqApp.schoolSectionList != null && reqApp.schoolSectionList.Count > 0)
                {
                    QueryThemePaperParameter.Add(reqApp.schoolSectionList[0]);
                }
                else
                {
                    QueryThemePaperParameter.Add("");
                }
                if (reqApp.subjectIdList != null && reqApp.subjectIdList.Count > 0)
                {
                    QueryThemePaperParameter.Add(reqApp.subjectIdList[0]);
                }
                else
                {
                    QueryThemePaperParameter.Add("");
                }
                if (reqApp.gradeIdList != null && reqApp.gradeIdList.Count > 0)
                {
                    QueryThemePaperParameter.Add(reqApp.gradeIdList[0]);
                }
                else
                {
                    QueryThemePaperParameter.Add("");
                }
                QueryThemePaperParameter.Add(reqApp.searchThemeName);
            }
            // Set for every ThemeId, including the filtered top-level case.
            reqApp.isQueryPaper = IsQueryPaper;
            reqApp.themeId = ThemeId;
            JsonModel.ExamCenter.GetThemePaperHierarchy.GetThemePaperHierarchyResp respApp;
            string url;
            // This overload returns through out parameters, so it finishes before returning;
            // results are used only when it returns true, a response exists and its resultCode is
            // 0, otherwise both lists stay as they were.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.ExamCenter.GetThemePaperHierarchy.GetThemePaperHierarchyReq, JsonModel.ExamCenter.GetThemePaperHierarchy.GetThemePaperHierarchyResp>().
               GetJsonData(reqApp, out respApp, out url, true) && respApp != null && respApp.serverResult.resultCode == 0)
            {
                // Recreated only if something has set the list to null since construction.
                if (ThemeList == null)
                {
                    ThemeList = new ObservableCollection<JsonModel.ExamCenter.GetThemePaperHierarchy.Theme>();
                }
                if (TemplateThemeList == null)
                {
                    TemplateThemeList = new ObservableCollection<JsonModel.ExamCenter.GetThemePaperHierarchy.Theme>();
                }
                // Only the template list is cleared; ThemeList keeps its earlier entries.
                TemplateThemeList.Clear();
                if (respApp.ThemePaperHierarchyList != null)
                {
                    foreach (RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy.Theme theme in respApp.ThemePaperHierarchyList)
                    {
                        if (theme != null)
                        {
                            // logoPath is rewritten in place to a server URI, so the same Theme
                            // objects placed in both lists share the resolved path.
                            var uri = ServerUriService.GetServerUriByRelativePathOrFileId(theme.logoPath);
                            theme.logoPath = uri;
                            TemplateThemeList.Add(theme);
                            // Flat mode adds every theme at top level, so a second call without
                            // reassigning ThemeList lists the same themes again.
                            if (!IsGetChildTheme)
                            {                       
                                ThemeList.Add(theme);
                            }
                            else
                            {
                                // Nested mode searches the whole ThemeList tree for the theme
                                // whose themeId equals this theme's parentThemeId; a theme whose
                                // parent is not found stays in TemplateThemeList but is left out
                                // of ThemeList.
                                var objParent = GetParentTheme(ThemeList, theme.parentThemeId);
                                if (objParent != null)
                                {
                                    // The parent's ChildList is created on first use, before the
                                    // first child is appended.
                                    if (objParent.ChildList == null)
                                    {
                                        objParent.ChildList = new ObservableCollection<JsonModel.ExamCenter.GetThemePaperHierarchy.Theme>();
                                    }
                                    objParent.ChildList.Add(theme);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 查询父节点theme
        /// </summary>
        /// <param name="themeList"></param>
        /// <param name="themeId"></param>
        /// <returns></returns>
        public RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy.Theme GetParentTheme(ObservableCollection<RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy.Theme> themeList, string themeId)
        {
            // Depth-first, pre-order search that returns the first theme whose themeId equals the
            // given id, checking a node before its children and earlier siblings before later
            // ones; it returns the matching node itself, which is the parent only because
            // GetThemePaper passes a parentThemeId. No match gives null.
            foreach (var item in themeList)
            {
                if (item.themeId ==themeId)
                {
                    return item;
                }
                if (item.ChildList != null && item.ChildList.Count > 0)
                {
                    // A miss inside one branch returns null from the recursion and the loop moves
                    // on to the next sibling.
                    var obj = GetParentTheme(item.ChildList,themeId);
                    if (obj != null)
                    {
                        return obj;
                    }
                }
            }
            return null;
        }

      

        /// <summary>
        /// 遍历子节点并且翻转子节点的isleaf
        /// </summary>
        /// <param name="intellectualTheme"></param>
        private void SetChildThemeIsLeaf(RalmeNix.JsonModel.Paper.GetIntellectualList.IntellectualTheme intellectualTheme)
        {
            // Flips isLeaf on every descendant but not on the node passed in: "0" becomes "1" and
            // any other value, including "1" or null, becomes "0"; a null or empty ChildList ends
            // the recursion.
            if (intellectualTheme.ChildList != null && intellectualTheme.ChildList.Count > 0)
            {
                foreach (var item in intellectualTheme.ChildList)
                {
                    item.isLeaf = ((item.isLeaf != "0") ? "0" : "1");
                    // Each child is flipped before its own children are visited, so a child "1"
                    // with a grandchild "0" ends as "0" and "1".
                    SetChildThemeIsLeaf(item);
                }
            }
        }

        /// <summary>
        /// 查询父节点appTheme
        /// </summary>
        /// <param name="themeList"></param>
        /// <param name="themeId"></param>
        /// <returns></returns>
        public RalmeNix.JsonModel.Paper.GetIntellectualList.IntellectualTheme GetParentAppTheme(ObservableCollection<RalmeNix.JsonModel.Paper.GetIntellectualList.IntellectualTheme> themeList, string themeId)
        {
            // Same depth-first, first-match search as GetParentTheme, over intellectual themes: it
            // returns the node whose themeId matches, or null when none does.
            foreach (var item in themeList)
            {
                if (item.themeId == themeId)
                {
                    return item;
                }
                if (item.ChildList != null && item.ChildList.Count > 0)
                {
                    var obj = GetParentAppTheme(item.ChildList, themeId);
                    if (obj != null)
                    {
                        return obj;
                    }
                }
            }
            return null;
        }
    }
}
