/*
 * Lets a teacher pick textbooks from a paged, filtered catalog, in one of two modes: multiple
 * selection for lesson preparation, or a single book for an intelligent learn-practise-test
 * session. Filter values come from the QueryOptions delegate and a keyword, and UpdateBookData
 * sends them to the book list service. Its callback refills NewBookList on the UI thread and
 * starts cover image downloads. RefreshSelecteBookList copies the tick state of shown books into
 * CurSelectBookList, which ChooseTeachBook then submits. Upload, preview and CCE import open
 * dialogs or send requests, and a one-shot timer polls the download status of imported books until
 * each is done or has been tried too often.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.EventArgs.CommonUIControl;
using AddinService.Interface.LearnToPractice;
using AddinService.Model.ResourcePlayer;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.Core;
using RalmeNix.Core.Model;
using RalmeNix.Courseware.Controls.View;
using RalmeNix.Courseware.Controls.ViewModel;
using RalmeNix.Courseware.Language;
using RalmeNix.Courseware.Service;
using RalmeNix.JsonModel.PublicInterface;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.Core.Interface.Message;
using System.Timers;
using AddinService.Enum.ResourcePlayer;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using RalmeNix.JsonModel.IntelligenceLearnTest.NewIntelligenceBook;
using RalmeNix.JsonModel.IntelligenceLearnTest;
using RalmeNix.JsonModel.Dimension.GetSubjectList;
using AddinService.Interface.BusinessCommon;
using RalmeNix.JsonModel.ResourceOperate.RefreshDownloadStatus;

namespace RalmeNix.Courseware.ViewModel
{
    public class SwitchTextBookViewModel : ViewModelBase
    {
        /// <summary>
        /// Lazily creates a single RelayCommand that runs SearchBook, so every read after the first
        /// returns the same command instance.
        /// </summary>
        public  ICommand SearchCommand
        {
            get { return _searchCommand ?? (_searchCommand = new RelayCommand(SearchBook)); }
        }
        /// <summary>
        /// Set by the constructor to "Single" in intelligent-test mode and to "Multiple" otherwise.
        /// </summary>
        public string SelectModel
        {
            get { return GetValue<string>("SelectModel"); }
            set { SetValue("SelectModel", value); }
        }
        private ICommand _searchCommand;
        /// <summary>
        /// 语音语言类型
        /// </summary>
        private AddinService.Enum.LanguageType _languageType;
        /// <summary>
        /// Each read asks the language service for the current language and stores the answer in
        /// the backing field. The setter only stores the value and raises the change notice.
        /// </summary>
        public AddinService.Enum.LanguageType LanguageType
        {
            get
            {
                _languageType = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();
                return _languageType;
            }
            set { _languageType = value; RaisePropertyChanged("LanguageType"); }
        }

        /// <summary>
        /// 是否智能学练测章节选择
        /// </summary>
        public bool IsIntelligenceTestSelecteBook
        {
            get { return GetValue<bool>("IsIntelligenceTestSelecteBook"); }
            set { SetValue("IsIntelligenceTestSelecteBook", value); }
        }

        /// <summary>
        /// 选择教材类型
        /// </summary>
        public int PageNumber
        {
            get { return GetValue<int>("PageNumber"); }
            set { SetValue("PageNumber", value); }
        }

        /// <summary>
        /// 查询按钮状态
        /// </summary>
        public bool SearchEnabled
        {
            get { return GetValue<bool>("SearchEnabled"); }
            set { SetValue("SearchEnabled", value); }
        }

        /// <summary>
        /// 备课默认课本勾选状态
        /// </summary>
        public bool TeachChecked
        {
            get { return GetValue<bool>("TeachChecked"); }
            // Ticking or unticking also enables or disables the search button, because
            // SearchEnabled takes the same value.
            set { SetValue("TeachChecked", value); SearchEnabled = value; }
        }

        private ObservableCollection<PropertyInfoModel> _courseProperties;

        /// <summary>
        /// 属性绑定
        /// </summary>
        public ObservableCollection<PropertyInfoModel> CourseProperties
        {
            get { return _courseProperties; }
            set
            {
                // Notifies only when a different collection instance is assigned. Adding items to
                // the existing collection does not pass through this setter.
                if (_courseProperties != value)
                {
                    _courseProperties = value;
                    RaisePropertyChanged("CourseProperties");

                }
            }
        }
        /// <summary>
        /// 搜索条件
        /// </summary>
        public void SearchBook()
        {
            // A new search always starts again from page 1 and replaces the list (append is
            // false), so results from an earlier filter are not mixed in.
            CurPageIndex = 1;
            UpdateBookData(new InvokeContext(), false);
        }

        /// <summary>
        /// Supplies the current filter selections. Each of the filter properties below calls it
        /// again on every read, and all of them return null while it is unset.
        /// </summary>
        public Func<StudyFactorChangedArgs> QueryOptions { get; set; }

        /// <summary>
        /// Joins the non-null entries with commas. A null or empty list gives null, and a list
        /// holding only nulls gives "". Example: ["a", null, "b"] builds "a,b," and then drops the
        /// final comma to give "a,b".
        /// </summary>
        private string GetOptionValue(List<string> values)
        {
            if (values == null)
                return null;
            if (values.Count == 0)
                return null;
            
            string data = "";

            foreach (var ele in values)
            {
                if(ele==null)
                    continue;
                data += (ele + ",");
            }

            if (data.Length > 0)
                data = data.Remove(data.Length - 1);

            return data;
        }

        /// <summary>
        /// Keeps the share range value used by the latest UpdateBookData call.
        /// </summary>
        string _sharerange;
        /// <summary>
        /// 共享范围
        /// </summary>
        public string Sharerange
        {
            get
            {
                // Reads the share range list through QueryOptions, so the value matches the
                // selection at the moment of reading.
                return QueryOptions == null ? null : GetOptionValue(QueryOptions().ShareRangeList);
            }
        }

        /// <summary>
        /// Built from the same ShareRangeList as Sharerange, so both return the same joined string.
        /// </summary>
        public string SharerangeName
        {
            get
            {
                return QueryOptions == null ? null : GetOptionValue(QueryOptions().ShareRangeList);
            }
        }

        public string Section
        {
            get
            {
                return QueryOptions == null ? null : GetOptionValue(QueryOptions().SectionsList);
            }
        }
        public string Subject
        {
            get
            {
                return QueryOptions == null ? null : GetOptionValue(QueryOptions().SubjectList);
            }
        }
        public string Grade
        {
            get
            {
                return QueryOptions == null ? null : GetOptionValue(QueryOptions().GradeList);
            }
        }
        public string Term
        {
            get
            {
                return QueryOptions == null ? null : GetOptionValue(QueryOptions().TermList);
            }
        }

        /// <summary>
        /// 教材关键字查询
        /// </summary>
        public string SearchBookName
        {
            get { return GetValue<string>("SearchBookName"); }
            set { SetValue("SearchBookName", value); }
        }
        /// <summary>
        /// When true, UpdateBookData filters the IsUsed condition with "1". When false, it sends an
        /// empty value for that condition.
        /// </summary>
        public bool isUsed
        {
            get { return GetValue<bool>("isUsed"); }
            set { SetValue("isUsed", value); }
        }
        /// <summary>
        /// 判断是否为备课模式
        /// </summary>
        public bool IsPrepareEnvironment
        {
            get
            {
                // Lesson preparation mode is detected only by the add-in environment being
                // LoadView.
                return ContextService.AddInDataCtx.Environment == ResourceEnvironment.LoadView;
            }
        }
        /// <summary>
        /// 刷新状态
        /// </summary>
        public Visibility IsProgressVisable
        {
            get { return GetValue<Visibility>("IsProgressVisable"); }
            set { SetValue("IsProgressVisable", value); }
        }
        /// <summary>
        /// 教材总数
        /// </summary>
        public int TotalCount
        {
            get { return GetValue<int>("TotalCount"); }
            set { SetValue("TotalCount", value); }
        }
        /// <summary>
        /// 当前页码
        /// </summary>
        public int CurPageIndex
        {
            get { return GetValue<int>("CurPageIndex"); }
            set { SetValue("CurPageIndex", value); }
        }
        /// <summary>
        /// 数据集
        /// </summary>
        public ObservableCollection<BookInfo> BookList
        {
            get { return GetValue<ObservableCollection<BookInfo>>("BookList"); }
            set { SetValue("BookList", value); }
        }
        /// <summary>
        /// The list the view binds to. UpdateBookData fills it with the books of the current page,
        /// and RefreshSelecteBookList reads tick state from it.
        /// </summary>
        public ObservableCollection<IBookShowInfo> NewBookList
        {
            get { return GetValue<ObservableCollection<IBookShowInfo>>("NewBookList"); }
            set { SetValue("NewBookList", value); }
        }
        /// <summary>
        /// 每页条目
        /// </summary>
        public int PageSize
        {
            get { return GetValue<int>("PageSize"); }
            set { SetValue("PageSize", value); }
        }

        /// <summary>
        /// 当前备课默认选中教材
        /// </summary>
        public BookInfo CurSelectBook
        {
            get { return GetValue<BookInfo>("CurSelectBook"); }
            set { SetValue("CurSelectBook", value); }
        }

        /// <summary>
        /// 已选教材列表
        /// </summary>
        public ObservableCollection<BookInfo> CurSelectBookList
        {
            get { return GetValue<ObservableCollection<BookInfo>>("CurSelectBookList"); }
            set { SetValue("CurSelectBookList", value); }
        }
        /// <summary>
        /// 默认图片
        /// </summary>
        public string DefaultLogo
        {
            get { return GetValue<string>("DefaultLogo"); }
            set { SetValue("DefaultLogo", value); }
        }

        public AddinService.Model.Resource.ResourceInfo ResourceInfo
        {
            get { return GetValue<AddinService.Model.Resource.ResourceInfo>("ResourceInfo"); }
            set { SetValue("ResourceInfo", value); }
        }
        /// <summary>
        /// Search condition from the caller. ShowUploadView passes it to the upload view, and in
        /// intelligent-test mode it is the result handed back after an upload.
        /// </summary>
        public StudyFactorChangedArgs defaultStudyArgs;

        /// <summary>
        /// Sets up paging (12 per page, page 1) and preselects recent books. It then builds the
        /// course property list from the user's teaching info and fills in any missing section and
        /// subject defaults.
        /// </summary>
        public SwitchTextBookViewModel(ObservableCollection<BookInfo> RecentBooks,bool isIntelligenceTestSelecteBook = false, StudyFactorChangedArgs currentSearchCondition = null)
        {
            defaultStudyArgs = new StudyFactorChangedArgs();
            this.IsIntelligenceTestSelecteBook = isIntelligenceTestSelecteBook;
            // Intelligent-test mode allows one book only. Lesson preparation allows several.
            if (IsIntelligenceTestSelecteBook)
            {
                this.SelectModel = "Single";
            }
            else
            {
                this.SelectModel = "Multiple";
            }
            // Replaces the instance created above with the caller's condition, so this field holds
            // null when no condition was passed.
            defaultStudyArgs = currentSearchCondition;
            this.isUsed = false;
            this.SearchBookName = "";
            this.PageSize = 12;
            this.CurPageIndex = 1;
            // -1 marks that no search has run yet. Each search callback sets it to 0 or to the
            // server total.
            this.TotalCount = -1;
            this.BookList = new ObservableCollection<BookInfo>();
            this.NewBookList = new ObservableCollection<IBookShowInfo>();
            this.CurSelectBookList = new ObservableCollection<BookInfo>();
            // Only recent books whose isUserDefinedBook is "0" start out selected. All other
            // recent books are skipped.
            if (RecentBooks != null)
            {
                foreach (var t in RecentBooks)
                {
                    if ("0" == t.isUserDefinedBook)
                    {
                        this.CurSelectBookList.Add(t);
                    }
                }
            }
            this.SearchEnabled = true;
            this.PageNumber = 1;
            DefaultLogo = BookConstValue.DefaultBookLogo;
            CourseProperties = new ObservableCollection<PropertyInfoModel>();
            // Fills the backing field by reference, so the collection assigned just above is
            // filled in place from the user's teaching info.
            ResourcePropertyControl.GenerateItemSourceByUser(ContextService.AddInDataCtx.UserTeachingInfo, ref _courseProperties);
            this.SetPrepareDefault();
            // SetPrepareDefault can return before its own SwapProperties call when no subject is
            // found. This call puts the slots in order on that path as well.
            SwapProperties();
        }

        /// <summary>
        /// Moves the section factor to index 1, the term factor to index 2 and the grade factor to
        /// index 3, leaving index 0 alone. For each slot it searches from that index forward and
        /// swaps in the first match, so slots already filled are not disturbed. Example: [Content,
        /// Grade, Section, Term] becomes [Content, Section, Grade, Term] and then [Content,
        /// Section, Term, Grade].
        /// </summary>
        private void SwapProperties()
        {
            // With fewer than four properties, slots 1 to 3 cannot all exist, so the order is left
            // unchanged.
            if (CourseProperties.Count < 4)
                return;

            var needSwapDict = new Dictionary<int, PropertyFactorEnum>()
            {
                {1,PropertyFactorEnum.SectionFactor},
                {2,PropertyFactorEnum.TermFactor},
                {3,PropertyFactorEnum.GradeFactor}
            };

            foreach (var ele in needSwapDict)
            {
                for (int i = 0; i < CourseProperties.Count; i++)
                {
                    bool bSucceed = false;
                    // kills 0-level property, since the index 0 must be content-factor
                    if (i == ele.Key && CourseProperties[i].PropertyFactor != ele.Value)
                    {
                        // The search starts at i itself. If no later item has the wanted factor,
                        // nothing is swapped and that slot keeps its current item.
                        for(int j = i; j < CourseProperties.Count;j++)
                        {
                            var backModel = CourseProperties[j];
                            if (backModel.PropertyFactor != ele.Value)
                                continue;

                            var insertModel = CourseProperties[i];
                            CourseProperties[i] = backModel;
                            CourseProperties[j] = insertModel;
                            bSucceed = true;

                            break;
                        }
                    }

                    if (bSucceed)
                        break;
                }
            }
        }

        /// <summary>
        /// 设置备课模式下默认选中的学段
        /// </summary>
        public void SetPrepareDefault()
        {
            // Makes sure a section and a subject are selected, adding defaults when the user's
            // teaching info gave none. The selected section then decides which subject is chosen.
            string s = string.Empty;
            ResourcePropertyControl.GetProperty(CourseProperties, PropertyFactorEnum.SectionFactor, ref s);
            if (string.IsNullOrEmpty(s))
            {
                var sections = new List<RalmeNix.JsonModel.Other.GetDictItemList.DictInfo>();
                // The default section is the first school-section dictionary item whose parent is
                // "0", in the order the dictionary service returns them.
                sections = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null && o.parentDictId == "0").ToList();
                var info = new PropertyInfoModel
                {
                    PropertyFactor = PropertyFactorEnum.SectionFactor,
                    DictId = sections[0].dictId,
                    DictValue = sections[0].dictValue,
                    DictName = sections[0].dictName,
                    IsChecked = true
                };
                CourseProperties.Add(info);
                s = info.DictValue;
            }
            else
            {
                // A section is already selected, so its model is looked up to get the DictValue
                // that the subject match below compares against.
                var sectionModel = ResourcePropertyControl.GetPropertyInfoModel(s, PropertyFactorEnum.SectionFactor, null);
                s = sectionModel.DictValue;
            }

            var cache = string.Empty;
            ResourcePropertyControl.GetProperty(CourseProperties, PropertyFactorEnum.SubjectFactor, ref cache);
            if (string.IsNullOrEmpty(cache))
            {
                // No subject is selected yet, so a subject is taken from the section-subject table
                // for the section found above.
                var sectionSubjects = BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllSectionSubject().ToList();
                PropertyInfoModel model = null;
                foreach (var ele in sectionSubjects)
                {
                    if (ele == null)
                        continue;
                    // Only entries for the chosen section count. If several match, the last one in
                    // the loop wins, and it gives the first subject in its subjectList.
                    if (ele.sectionId != s)
                        continue;
                    model = new PropertyInfoModel
                    {
                        DictId = ele.subjectList[0].subjectId,
                        DictValue = ele.subjectList[0].subjectId,
                        DictName = ele.subjectList[0].subjectName,
                        PropertyFactor = PropertyFactorEnum.SubjectFactor,
                        IsChecked = true
                    };

                }

                // No subject is known for this section. The method returns without adding one and
                // skips its own swap.
                if (model == null)
                    return;

                CourseProperties.Add(model);
            }

            SwapProperties();
        }
        /// <summary>
        /// Shows the upload dialog as a modal popup, then reads the result from the dialog's view
        /// model. A successful upload searches for the new book by its title and hands filter
        /// arguments back through the invoker. Any failure, including an unsuccessful upload, is
        /// reported with the upload error key.
        /// </summary>
        internal void ShowUploadView(InvokeContext invoker, Window mainWindow, BookInfo book = null)
        {
            invoker.Begin();
            try
            {
                var uploadView = new UcUploadBook(book,IsIntelligenceTestSelecteBook,defaultStudyArgs);
                AiPopupWin.Show(mainWindow, uploadView, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_UploadBook,
                     ModelStatus.InitialModel, true, false, false, false, false, true, true);

                // The popup has closed by this point, so the view model holds the final upload
                // state. If the view model is missing, the method returns without ending the
                // invoker.
                var data = uploadView.DataContext as UcUploadBookViewModel;
                if (data == null)
                    return;
                if (data.UploadSuccess && data.AnalysisViewModel != null && data.epubFile != null)
                {
                    StudyFactorChangedArgs arg = new StudyFactorChangedArgs();
                    if (!string.IsNullOrEmpty(data.AnalysisViewModel.Section))
                        arg.SectionsList.Add(data.AnalysisViewModel.Section);
                    if (!string.IsNullOrEmpty(data.AnalysisViewModel.Grade))
                        arg.GradeList.Add(data.AnalysisViewModel.Grade);
                    if (!string.IsNullOrEmpty(data.AnalysisViewModel.Term))
                        arg.TermList.Add(data.AnalysisViewModel.Term);
                    if (!string.IsNullOrEmpty(data.AnalysisViewModel.Subject))
                        arg.SubjectList.Add(data.AnalysisViewModel.Subject);
                    if (!string.IsNullOrEmpty(data.epubFile.ShareType))
                        arg.ShareRangeList.Add(data.epubFile.ShareType);
                    SearchBookName = data.epubFile.Title;
                    // In intelligent-test mode the caller gets back the condition it passed in.
                    // Otherwise it gets the section, grade, term, subject and share type found by
                    // the upload analysis, each added only when not empty.
                    if (IsIntelligenceTestSelecteBook)
                        invoker.SyncEnd("SCCUESS", item1: defaultStudyArgs);
                    else
                        invoker.SyncEnd("SCCUESS", item1: arg);
                }
                else { throw new Exception("上传失败!"); }
            }
            catch (Exception e)
            {
                invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_UploadBookError, e);
            }
        }

        /// <summary>
        /// Opens the book as a prepare-log resource in zip show type and LoadView environment, as a
        /// modal navigation player at page level. Exceptions end the invoker with the preview error
        /// key.
        /// </summary>
        internal void BookPreview(BookInfo book, InvokeContext invoker, Window mainWindow)
        {
            invoker.Begin();
            try
            {
                var type = new ResourceMetaType()
                {
                    TypeHot = AddinService.Enum.Resource.HotType.Prepare,
                    ShowType = AddinService.Enum.Resource.ResourceShowType.Zip,
                    UageEnvironment = ResourceEnvironment.LoadView
                };

                var data = new PrepareLogInfo
                {
                    createUserName = book.creatorName,
                    bookName = book.bookName,
                    bookId = book.bookId,
                    preparelogType = "1"
                };

                PlayerFactory.GetResourceLoader(type, data)
                    .ShowAsDialog(mainWindow, AddinService.Enum.ResourcePlayer.ResourceJoint.Navigation,
                        AddinService.Enum.ResourcePlayer.ResourceLevel.Page, true);

                // After the player closes, a book of epubType "3" triggers a courseware refresh
                // broadcast to the other listeners.
                if(book.epubType=="3")
                {
                    IMessangerService service = CoreFactory.GetInstance().GetMessangerService();
                    service.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRECOURSEWARE);
                }
            }
            catch (Exception e)
            {
                invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_BookPreviewError, e);
            }
        }

        /// <summary>
        /// Broadcasts the hide-loading message to listeners through the messenger service.
        /// </summary>
        internal void HideLoading()
        {
            IMessangerService service = CoreFactory.GetInstance().GetMessangerService();
            service.GetMessanger().NotifyColleagues(SystemMsg.MSG_HIDELOADING);
        }
        /// <summary>
        /// Shows nothing for a null or empty message. Otherwise it adds a full-width exclamation
        /// mark and shows a close-only message box.
        /// </summary>
        internal void ShowMessageBox(string message, Window mainWindow,string alertTitle = null)
        {
            if (!string.IsNullOrEmpty(message))
                MsgBoxService.ShowMsg( message + "！", mainWindow, alertTitle,  RalmeNix.UIResources.Enums.ShowModes.CloseModel);
        }
        /// <summary>
        /// Writes to the error log only when an exception is given, using the exception's message
        /// text.
        /// </summary>
        internal void WriteErrorLog(Exception exception, string describe = "", string interfaceName = "")
        {
            if (exception != null)
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, exception.Message, describe, interfaceName);
        }
        /// <summary>
        /// Submits the current selection. In intelligent-test mode it creates a learn-practise-test
        /// session from the first selected book. Otherwise it saves every selected book for the
        /// user. An empty selection ends with a prompt asking the user to select first.
        /// </summary>
        public void ChooseTeachBook(InvokeContext invoker)
        {
            invoker.Begin();

            if(IsIntelligenceTestSelecteBook)
            {
                #region 选择智能测
                try
                {
                    if (CurSelectBookList.Count <= 0)
                    {
                        invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_SelectTeachPlanFirst, null, null, null, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return;
                    }

                    var service = RalmeNix.Core.CoreFactory.GetInstance().GetServiceFactory<ILearnToPracticeServiceFactory>();
                    if (service == null)
                        return;
                    ILearnToPracticeService learnToPracticeService = service.GetLearnToPracticeService();
                    //新建智能学练测
                    BookInfo book = CurSelectBookList[0];
                    NewIntelligenceBookResp newIntelligenceBookResp;
                    string message;
                    var flag = learnToPracticeService.CreateIntelligence(book, "0", out newIntelligenceBookResp, out message);
                    if (flag)
                    {
                        // The creation call counts as successful only when it returns both a book
                        // catalog and a theme id. Otherwise the server message is shown.
                        if (newIntelligenceBookResp.bookCatalog == null || string.IsNullOrEmpty(newIntelligenceBookResp.themeId))
                        {
                            invoker.SyncEnd("创建智能学练测失败:"+message, null, null, null, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                            return;
                        }
                        BookInfo curBook = newIntelligenceBookResp.bookCatalog;
                        curBook.IntelligenceThemeId = newIntelligenceBookResp.themeId;
                        // The invoker is ended before the selected book is broadcast, and the
                        // catalog book carries the new theme id to the listeners.
                        invoker.SyncEnd("SCCUESS");
                        IMessangerService mservice = CoreFactory.GetInstance().GetMessangerService();
                        mservice.GetMessanger().NotifyColleagues(IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTEDBOOK, curBook);
                    }
                    else
                    {
                        invoker.SyncEnd("创建智能学练测失败:" + message, null, null, null, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    }
                }
                catch (Exception e)
                {

                    invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_SwitchTextBookFailed, e, "ChooseTeachPlan");
                }
                #endregion

            }
            else
            {
                #region 备课
                try
                {
                    if (CurSelectBookList.Count <= 0)
                    {
                        invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_SelectTeachPlanFirst, null, null, null, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                        return;
                    }
                    // The request is asynchronous, so ModifyLastTeachmaterial's callback ends the
                    // invoker when it succeeds.
                    ModifyLastTeachmaterial(invoker);
                }
                catch (Exception e)
                {

                    invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_SwitchTextBookFailed, e, "ChooseTeachPlan");
                }
                #endregion
            }

        }
        /// <summary>
        /// Sends the ids of all selected books, with type "0", as the current user's book list. On
        /// success it records a CloseBookInteractive usage event with actionType "3", then ends the
        /// invoker with the response as item1.
        /// </summary>
        private void ModifyLastTeachmaterial(InvokeContext invoker)
        {
            var req = new RalmeNix.JsonModel.Book.SelectBookList.SelectBookListReq();
            req.bookIdList = new List<string>();
            req.userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            req.type = "0";
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RalmeNix.JsonModel.Book.SelectBookList.SelectBookListReq, RalmeNix.JsonModel.Book.SelectBookList.SelectBookListRsp>();
            for (int i = 0; i < CurSelectBookList.Count; i++)
            {
                req.bookIdList.Add(CurSelectBookList[i].bookId);
            }
            // A platform error code takes precedence over a transport exception. If neither is
            // present, the failed call ends without ending the invoker.
            service.GetJsonData(req, (b, o, ex) =>
            {
                try
                {
                    if (b == false)
                    {
                        if (o != null && o.serverResult.resultCode != 0)
                        {
                            invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_SwitchTextBookFailed, new Exception("platform:" + o.serverResult.resultMessage), "SelectBookList error");
                            return;
                        }
                        if (ex != null)
                            invoker.SyncEnd(LanguageFactory.LanguageKeys.CourseWare_SwitchTextBookFailed, ex, "SelectBookListReq error");
                        return;
                    }
                    // Only the first entry of the built usage record is changed before submission.
                    var bgi = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                    var rreq = bgi.GetReq(RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.CloseBookInteractive);
                    rreq.useRecordList[0].actionType = "3";
                    bgi.SubmitRecordCommon(RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.CloseBookInteractive, rreq);
                    invoker.SyncEnd("SCCUESS", item1: o);
                }
                catch (Exception e)
                {
                    invoker.SyncEnd("GetJsonData error", e);
                }
            }, true);
        }
        /// <summary>
        /// Static, so book list callbacks from every instance of this view model run one at a time.
        /// </summary>
        private static readonly object ObjLocked = new object();
        /// <summary>
        /// Requests one page of published books that match the current filters. With append false
        /// the shown list is cleared first. The callback keeps books with status "1" or "2", sets
        /// their selection and cover image, updates TotalCount and adds them to NewBookList on the
        /// UI thread.
        /// </summary>
        public void UpdateBookData(InvokeContext invoker, bool append)
        {
            invoker.Begin();

            // All filter values are read once into locals before the asynchronous call, so later
            // UI changes do not affect this request.
            int pageSize = PageSize;
            int pageNumber = CurPageIndex;
            string section = Section;
            string subject = Subject;
            string grade = Grade;
            string term = Term;
            string shareArea = Sharerange;
            string bookName = SearchBookName;
            string booklogo = DefaultLogo;
            string TeachIsUsed = isUsed ? "1" : "";

            // Keeps the share range used by this request.
            _sharerange = shareArea;

            var req = new RalmeNix.JsonModel.Book.GetAllBookList.GetAllBookListReq()
            {
                searchConditionList = new List<SearchCondition>(),
                pagination = new RalmeNix.JsonModel.Public.Pagination() { numPerPage = pageSize.ToString(), pageNo = System.Convert.ToString(pageNumber) },
                sectionIds = section,
                searchType = "1",
                IsUserDefined = "0"
            };
            // Sends the current lesson package's bookId as contentId, or null when no package is
            // open.
            if (ContextService.AddInDataCtx.CurrentLessonPackage != null)
            {
                req.contentId = ContextService.AddInDataCtx.CurrentLessonPackage.bookId;
            }
            else
            {
                req.contentId = null;
            }
            req.nameOrKeyword = bookName;
            req.searchConditionList.Add(new SearchCondition
            {
                key = MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.Book.GetAllBookList.GetAllBookListReq.SearchKeyEnum.IsUsed),
                value = TeachIsUsed,
                @operator = MelroRex.LaunchUtils.EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal)
            });
            if (!string.IsNullOrEmpty(subject))
                req.searchConditionList.Add(new SearchCondition
                {
                    key = MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.Book.GetAllBookList.GetAllBookListReq.SearchKeyEnum.SubjectId),
                    value = subject,
                    @operator = MelroRex.LaunchUtils.EnumUtils.EnumToString(SearchCondition.OperatorEnum.FuzzyMatch)
                });
            if (!string.IsNullOrEmpty(grade))
                req.searchConditionList.Add(new SearchCondition
                {
                    key = MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.Book.GetAllBookList.GetAllBookListReq.SearchKeyEnum.GradeId),
                    value = grade,
                    @operator = MelroRex.LaunchUtils.EnumUtils.EnumToString(SearchCondition.OperatorEnum.FuzzyMatch)
                });
            if (!string.IsNullOrEmpty(term))
                req.searchConditionList.Add(new SearchCondition
                {
                    key = MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.Book.GetAllBookList.GetAllBookListReq.SearchKeyEnum.TermId),
                    value = term,
                    @operator = MelroRex.LaunchUtils.EnumUtils.EnumToString(SearchCondition.OperatorEnum.FuzzyMatch)
                });
            // Share range values: "1" limits results to books created by the current user, "all"
            // adds no share condition, and any other value filters share type "9". Within that
            // last case "2" sets isQueryBaseBook to "0" and "9" sets it to "2". A joined
            // multi-value such as "1,2" falls into the share type branch with no isQueryBaseBook.
            if (!string.IsNullOrEmpty(shareArea))
            {
                if (shareArea == "1")
                {
                    req.searchConditionList.Add(new SearchCondition()
                    {
                        key = MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.Book.GetAllBookList.GetAllBookListReq.SearchKeyEnum.CreateId),
                        @operator = MelroRex.LaunchUtils.EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal),
                        value = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount
                    });
                }
                else if (shareArea != "all")
                {
                    req.searchConditionList.Add(new SearchCondition
                    {
                        key = MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.Book.GetAllBookList.GetAllBookListReq.SearchKeyEnum.ShareType),
                        @operator = MelroRex.LaunchUtils.EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal),
                        value = "9"
                    });
                    if (shareArea == "2")
                        req.isQueryBaseBook = "0";
                    else if (shareArea == "9")
                        req.isQueryBaseBook = "2";
                }
            }
            req.searchConditionList.Add(new SearchCondition
            {
                key = MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.Book.GetAllBookList.GetAllBookListReq.SearchKeyEnum.Status),
                @operator = MelroRex.LaunchUtils.EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal),
                value = "0"
            });           //状态为发布状态
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RalmeNix.JsonModel.Book.GetAllBookList.GetAllBookListReq, RalmeNix.JsonModel.Book.GetAllBookList.GetAllBookListRsp>();
            // The callback may run off the UI thread. Changes to the bound collections go through
            // DispatcherUtils.Invoke, but TotalCount and IsProgressVisable are set directly.
            service.GetJsonData(req, (b, o, arg3) =>
            {
                try
                {
                    lock (ObjLocked)
                    {
                        // Clearing happens before the success check, so even a failed non-append
                        // search leaves the list empty and TotalCount at 0.
                        if (!append)
                        {
                            DispatcherUtils.Invoke(new Action(() =>
                            {
                                BookList.Clear();
                                NewBookList.Clear();
                                if (IsPrepareEnvironment)
                                {
                                    CurSelectBook = null;
                                }

                                TotalCount = 0;
                            }));


                        }
                        // A platform error code is reported first. Otherwise an exception is
                        // reported if present, and the progress bar is hidden.
                        if (b == false)
                        {
                            if (o != null && o.serverResult.resultCode != 0)
                            {
                                invoker.SyncEnd("GetBookList platform error ", new Exception("platform:" + o.serverResult.resultMessage));
                                return;
                            }
                            if (arg3 != null)
                                invoker.SyncEnd("GetBookList abort error ", arg3);
                            IsProgressVisable = Visibility.Hidden;
                            return;
                        }
                        var tempBookList = new ObservableCollection<BookInfo>();
                        if (o.bookList != null)
                        {
                            foreach (var book in o.bookList)
                            {

                                // Selection state is set only outside intelligent-test mode. A
                                // book the server marks as used is always ticked, and any other
                                // book is ticked when its bookId is already in CurSelectBookList.
                                if (!IsIntelligenceTestSelecteBook)
                                {
                                    if (book.isUsed == MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.BooleanEnum.True))
                                    {
                                        book.IsSelected = true; //使用. 默认选中
                                    }
                                    else
                                    {
                                        book.IsSelected = CurSelectBookList.Any(t => !string.IsNullOrEmpty(t.bookId) && t.bookId == book.bookId);
                                    }

                                }
                                // Together these branches keep books whose status is "1" or "2".
                                // Books with any other status are not shown.
                                if (book.status == "1")
                                {
                                    tempBookList.Add(book);

                                }
                                else if (book.status == "1" || book.status == "2")
                                {
                                    tempBookList.Add(book);
                                }
                            }
                            foreach (var book in tempBookList)
                            {
                                book.HasLabel = true;
                                // Without a cover path the book shows the default logo and no
                                // download starts.
                                if (book.bookImage1 == null)
                                {
                                    book.bookImage2 = booklogo;
                                    continue;
                                }
                                var serviceDownFile = BusinessFactory.GetInstance().GetDownloadService();
                                // The local cover cache name is the logo folder plus bookId,
                                // versionNum and the image extension. Example: book "B1" with
                                // version "3" and a ".png" cover gives B1 followed by 3 and .png.
                                // A new version therefore downloads a new file.
                                var logoPath = SystemConstValue.BookLogoPath + "\\" +book.bookId + book.versionNum+ StringUtils.GetExt(book.bookImage1);
                                if (File.Exists(logoPath))
                                {
                                    book.bookImage2 = logoPath;
                                }
                                else if (!string.IsNullOrEmpty(book.bookImage1))
                                {
                                    // Shows the default logo at once and switches to the local
                                    // file only when the download succeeds and the file exists. A
                                    // failed download keeps the default logo and reports the error
                                    // through the invoker.
                                    var url = ServerUriService.GetServerUriByRelativePathOrFileId(book.bookImage1);
                                    book.bookImage2 = booklogo;
                                    serviceDownFile.OnReturnComplete = (result, msg, obj) =>
                                    {
                                        if (result)
                                        {
                                            if (!string.IsNullOrEmpty(logoPath) && FileUtils.Exists(logoPath))
                                                book.bookImage2 = logoPath;

                                        }
                                        else
                                        {
                                            book.bookImage2 = booklogo;
                                            invoker.SyncEnd("GetBookList download image error ", new Exception(msg));
                                        }
                                    };
                                    book.BookCoverUri = url;
                                    string category = "BookLogo_";
                                    serviceDownFile.DownFile(url, logoPath,  null, book.bookId, MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum.CoverImage), category,false);
                                }
                            }
                            // Uses the server's total number, not the size of this page. It parses
                            // with Convert.ToInt32, so a non-numeric value throws into the catch
                            // below.
                            TotalCount = System.Convert.ToInt32(o.totalNum);
                        }
                        else
                            TotalCount = 0;
                        // Books are appended to NewBookList on the UI thread. After a clear, this
                        // page replaces the list; with append true, it follows the earlier pages.
                        DispatcherUtils.Invoke(new Action(() =>
                        {
                            foreach (var bookInfo in tempBookList)
                            {
                                NewBookList.Add(bookInfo);
                            }
                        }));
                        invoker.SyncEnd("SCCUESS");
                    }
                }
                catch (Exception e)
                {
                    invoker.SyncEnd("GetBookList error", e);
                }
            }, true);
        }


        /// <summary>
        /// Copies tick state from the shown page into CurSelectBookList, matching on non-empty
        /// bookId. Ticked books are added once, and unticked ones are removed. Selected books not
        /// on the current page stay as they are.
        /// </summary>
        public void RefreshSelecteBookList()
        {
            foreach (var ele in NewBookList)
            {
                var book = ele as BookInfo;
                if (book == null)
                    continue;

                // Items that are not BookInfo were skipped above, so only book entries change the
                // selection.
                if (book.IsSelected == true)
                {
                    //添加教材
                    if (!CurSelectBookList.Any(t => !string.IsNullOrEmpty(t.bookId) && t.bookId == book.bookId))
                    {
                        CurSelectBookList.Add(book);
                    }
                }
                else
                {
                    //移除教材
                    var item = CurSelectBookList.FirstOrDefault(t => !string.IsNullOrEmpty(t.bookId) && t.bookId == book.bookId);
                    if (item != null)
                    {
                        CurSelectBookList.Remove(item);
                    }
                }
            }
        }
        /// <summary>
        /// Builds filter arguments from all of the user's teaching records, with duplicate
        /// sections, grades, terms and subjects removed. When there are no teaching records, it
        /// returns empty lists and no share range.
        /// </summary>
        public StudyFactorChangedArgs GetStudyFactorData(bool bShareAreaSel)
        {
            StudyFactorChangedArgs teachArgs = new StudyFactorChangedArgs();

            if (ContextService.AddInDataCtx.UserTeachingInfos != null)
            {
                foreach (UserInitInfo teachInfo in ContextService.AddInDataCtx.UserTeachingInfos)
                {
                    if (!teachArgs.SectionsList.Contains(teachInfo.paragraphId))
                    {
                        teachArgs.SectionsList.Add(teachInfo.paragraphId);
                    }
                    if (!teachArgs.GradeList.Contains(teachInfo.grade))
                    {
                        teachArgs.GradeList.Add(teachInfo.grade);
                    }
                    if (!teachArgs.TermList.Contains(teachInfo.term))
                    {
                        teachArgs.TermList.Add(teachInfo.term);
                    }
                    if (!teachArgs.SubjectList.Contains(teachInfo.subjectId))
                    {
                        teachArgs.SubjectList.Add(teachInfo.subjectId);
                    }
                }

                // The share range is "9" when bShareAreaSel is false and "2" when it is true.
                if (!bShareAreaSel)
                    teachArgs.ShareRangeList.Add("9");
                else
                    teachArgs.ShareRangeList.Add("2");
            }
            return teachArgs;
        }

        /// <summary>
        /// 从CCE导入教材
        /// </summary>
        public void ImportCceBook(InvokeContext invoke)
        {
            // Acts on CurSelectBook and works synchronously, ending the invoker itself. It starts
            // an import only when the book is marked as not downloaded.
            if (invoke != null)
                invoke.SyncBegin();
            var book = CurSelectBook;
            try
            {
                // Books marked with any other download state skip the import and go straight to
                // the success result.
                if (book.isDownload == MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.Book.GetAllBookList.DownloadTypeEnum.No))
                {
                    RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_WaitForTime, "", RalmeNix.UIResources.Enums.ShowModes.CloseModel);
                    IsProgressVisable = Visibility.Visible;
                    // The branch number config is sent as branchCode, or null when it is empty.
                    var code = RalmeNix.BusinessCommon.BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigOptionalValue(RalmeNix.JsonModel.Enum.ConfigKeyEnum.BranchNumber);
                    var reqCce = new RalmeNix.JsonModel.ResourceOperate.downloadCloud.DownloadCloudResReq()
                    {
                        fileUrl = book.url,
                        resourcesId = book.resourcesId,
                        contentNo = book.bookId,
                        resourcesType = "3",
                        branchCode = string.IsNullOrEmpty(code) ? null : code
                    };
                    RalmeNix.JsonModel.ResourceOperate.downloadCloud.DownloadCloudResRsp rspCce;
                    var serviceCce = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RalmeNix.JsonModel.ResourceOperate.downloadCloud.DownloadCloudResReq, RalmeNix.JsonModel.ResourceOperate.downloadCloud.DownloadCloudResRsp>();
                    serviceCce.GetJsonData(reqCce, out rspCce, true);
                        IsProgressVisable = Visibility.Visible;
                        // Only result code 9999 is treated as a failed import. Any other code
                        // queues the book for status polling.
                        if (rspCce.serverResult.resultCode == 9999)//未知失败
                        {
                            if (invoke != null)
                                invoke.SyncEnd("downloadCloudRes error", new Exception("调用接口downloadCloudRes将书籍导入到CCE失败!"));
                            return;
                        }
                        else
                        {
                            AddBookDown(book);
                        }
                }
            }
            catch (Exception ex)
            {
                if (invoke != null)
                    invoke.SyncEnd("ImportCCEBook error", ex);
            }
            if (invoke != null)
                invoke.SyncEnd("SCCUESS");
        }

        /// <summary>
        /// True while download polling is active. AddBookDown sets it, and the callback sets it
        /// again or clears it.
        /// </summary>
        private bool _isStartRefush;
        /// <summary>
        ///将下载任务添加到队列中
        /// </summary>
        private void AddBookDown(RalmeNix.JsonModel.Book.GetAllBookList.BookInfo book)
        {
            // "2" marks the book as downloading until polling changes it to downloaded, or to "3"
            // after too many tries.
            book.isDownload = "2";
            _isStartRefush = true;
            if (_refushDownStatusTimer == null)
            {
                // One-shot timer with a 5-second interval. It is created once per instance and
                // restarted for each new import. The poll list is created further down in this
                // same call, so it exists before the first tick reads it.
                _refushDownStatusTimer = new Timer { Interval = 5000, AutoReset = false };
                _refushDownStatusTimer.Elapsed += RefushDownStatusTimerOnElapsed;
                _refushDownStatusTimer.Start();
            }
            if (_isStartRefush)
                _refushDownStatusTimer.Start();

            if (_downLoadBookList == null)
            {
                _downLoadBookList = new ObservableCollection<RalmeNix.JsonModel.Book.GetAllBookList.BookInfo>();
            }
            // A book already queued, matched by resourcesId, is not added again and keeps its try
            // count.
            bool alreadyListed = _downLoadBookList.Any(o => o.resourcesId == book.resourcesId);
            if (!alreadyListed)
            {
                book.ReqDownStatusTime = 0;
                _downLoadBookList.Add(book);
            }
        }
        /// <summary>
        /// Books whose download status is still being polled. Timer ticks and the request callback
        /// change it off the UI thread.
        /// </summary>
        private ObservableCollection<RalmeNix.JsonModel.Book.GetAllBookList.BookInfo> _downLoadBookList;

        private Timer _refushDownStatusTimer;
        /// <summary>
        /// Runs on a System.Timers.Timer thread, not the UI thread. AutoReset is false, so each
        /// tick fires once; the poll continues only when RefreshDownLoadCallback restarts the timer
        /// after a non-empty server answer with books still pending.
        /// </summary>
        private void RefushDownStatusTimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            // An empty list ends polling, and the timer stays stopped until AddBookDown starts it.
            if (_downLoadBookList.Count == 0)
            {
                _isStartRefush = false;
                _downLoadBookList.Clear();
                _refushDownStatusTimer.Stop();
                return;
            }

            // Walks backwards so RemoveAt does not skip items. Each tick adds one try, and a book
            // over 20 tries is marked "3" and dropped. Starting from 0, that happens on its 22nd
            // tick, at least 110 seconds after queuing, since each restart waits for the server
            // reply.
            for (int i = _downLoadBookList.Count - 1; i >= 0; i--)
            {
                if (_downLoadBookList[i].ReqDownStatusTime > 20)
                {
                    _downLoadBookList[i].ReqDownStatusTime = 0;
                    _downLoadBookList[i].isDownload = "3";
                    _downLoadBookList.RemoveAt(i);
                }
                else
                {
                    _downLoadBookList[i].ReqDownStatusTime = _downLoadBookList[i].ReqDownStatusTime + 1;
                }
            }

            // Asks the server for the status of every book still queued, all with resource type
            // "3".
            var resourceList =
                _downLoadBookList.Select(
                    resource =>
                        new RefushResourceInfo { resourcesId = resource.resourcesId, resourcesType = "3" }).ToList();

            var req = new RalmeNix.JsonModel.ResourceOperate.RefreshDownloadStatus.RefreshDownloadStatusReq()
            {
                resourceList = resourceList

            };
            var service = RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RalmeNix.JsonModel.ResourceOperate.RefreshDownloadStatus.RefreshDownloadStatusReq, RalmeNix.JsonModel.ResourceOperate.RefreshDownloadStatus.RefreshDownloadStatusResp>();
            service.GetJsonData(req, RefreshDownLoadCallback, true);

        }

        private void RefreshDownLoadCallback(bool isSuccess, RefreshDownloadStatusResp resp, System.Exception arg3)
        {
            // Polling continues only when the server answered with a non-empty list. Any other
            // answer, or a failed call, goes straight to clearing the polling flag without
            // restarting the timer.
            if (isSuccess && resp != null && resp.resourceList != null && resp.resourceList.Count > 0)
            {
                // Books reported as downloaded are looked up in the poll list by resourcesId, marked
                // with the downloaded value and removed from it. When the lookup finds nothing,
                // Remove is passed null and the list is left as it is.
                for (int i = resp.resourceList.Count - 1; i > -1; i--)
                {
                    var resource = resp.resourceList[i];
                    if (resource.isDownloaded == MelroRex.LaunchUtils.EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.ResourceDownEnum.Downed))
                    {
                        var book = _downLoadBookList.FirstOrDefault(o => o.resourcesId == resource.resourcesId);
                        if (book != null)
                            book.isDownload = MelroRex.LaunchUtils.EnumUtils.EnumToString(
                                RalmeNix.JsonModel.Public.Enum.ResourceDownEnum.Downed);
                        _downLoadBookList.Remove(book);
                    }
                }
                // The timer is restarted only while books remain undownloaded. Otherwise the last
                // line clears the flag and polling stops.
                if (_downLoadBookList.Count > 0)
                {
                    _refushDownStatusTimer.Start();
                    _isStartRefush = true;
                    return;
                }
            }
            _isStartRefush = false;
        }
    }
}
