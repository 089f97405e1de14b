/*
 * Keeps a paged, searchable list of practice themes, fetched from a JSON list service and shown
 * through the Themes collection, with commands to delete, edit, load more, or create a theme from
 * a chosen book. A new search resets _pageIndex to 1, clears Themes and sends one request.
 * SearchThemeListCallBack appends the returned page and sets TotalCount. GetSearchRequest builds
 * each request from the keyword, the page and the condition stored by SetQueryCondition. Loaded
 * must run first, because it registers the refresh message. The book-selection handlers are
 * registered one at a time by the reference commands, and Dispose removes all of them.
 */
using AddinService.EventArgs.CommonUIControl;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.IntelligenceLearnTest.DeleteIntelligenceLearnTest;
using RalmeNix.JsonModel.IntelligenceLearnTest.GetIntelligenceLearnTestList;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.PublicInterface;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.LearnToPractice.Service;
using RalmeNix.LearnToPractice.View;
using RalmeNix.UIResources.Controls;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.LearnToPractice.ViewModel
{
    /// <summary>
    /// 智能精准练 VIEW MODEL
    /// </summary>
    public class LearnToPracticeListViewModel : LaunchMVVM.ViewModel.ViewModelBase
    {

        #region Fields

        /// <summary>
        /// One-based page number sent as pageNo. Loaded, SearchCommand, RefreshList and ResetSearch
        /// reset it to 1, and LoadMoreCommand raises it by one so the next page is appended to
        /// Themes.
        /// </summary>
        private int _pageIndex;

        /// <summary>
        /// Sent as the numPerPage string, so every request asks for "12" items per page.
        /// </summary>
        private const int PageSize = 12;

        #endregion Fields

        #region Properties

        #region SearchKeyWord

        private string _seachKeyWord = null;

        public string SearchKeyWord
        {
            get { return _seachKeyWord; }
            set
            {
                _seachKeyWord = value;
                this.RaisePropertyChanged("SearchKeyWord");
            }
        }

        #endregion SearchKeyWord

        #region LanguageType

        private AddinService.Enum.LanguageType _languageType;

        public AddinService.Enum.LanguageType LanguageType
        {
            get
            { return _languageType; }
            set
            {
                _languageType = value;
                this.RaisePropertyChanged("LanguageType");
            }
        }

        #endregion LanguageType

        #region SelectedConditions

        private string _selectedConditions;

        public string SelectedConditions
        {
            get
            { return _selectedConditions; }
            set
            {
                _selectedConditions = value;
                this.RaisePropertyChanged("SelectedConditions");
            }
        }

        #endregion SelectedConditions

        #region Themes

        private ObservableCollection<IBookShowInfo> _themes = null;

        public ObservableCollection<IBookShowInfo> Themes
        {
            // Created on first read, so Clear, Remove and the callback's AddRange work even if the
            // setter was never used.
            get { return _themes ?? (_themes = new ObservableCollection<IBookShowInfo>()); }
            set
            {
                _themes = value;
                this.RaisePropertyChanged("Themes");
            }
        }

        #endregion Themes

        #region ResultNumber

        private int _totalCount;

        /// <summary>
        /// 搜索结果总个数
        /// </summary>
        public int TotalCount
        {
            // Holds the server's total from the last response's totalNum, lowered by one on each
            // successful delete. It is not derived from Themes.Count, which only counts the pages
            // loaded so far.
            get { return _totalCount; }
            set
            {
                _totalCount = value;
                this.RaisePropertyChanged("TotalCount");
            }
        }

        #endregion ResultNumber

        #endregion Properties

        #region Commands

        #region SearchCommand

        private ICommand _searchCommand;

        public ICommand SearchCommand
        {
            // Each command is created on first access and then cached, so bindings always get the
            // same instance.
            get { return _searchCommand ?? (_searchCommand = new LaunchMVVM.Command.RelayCommand(this.SearchCommand_Execute)); }
        }

        #endregion SearchCommand

        #region 参考资料 ReferenceMaterialsCommand

        private ICommand _referenceMaterialsCommand;

        /// <summary>
        /// 参考资料 ReferenceMaterialsCommand
        /// </summary>
        public ICommand ReferenceMaterialsCommand
        {
            get { return _referenceMaterialsCommand ?? (_referenceMaterialsCommand = new LaunchMVVM.Command.RelayCommand(this.ReferenceMaterialsCommand_Execute)); }
        }

        #endregion 参考资料 ReferenceMaterialsCommand

        #region 参考自定义资料 ReferenceCustomMaterialsCommand

        private ICommand _referenceCustomMaterialsCommand;

        /// <summary>
        /// 参考自定义资料 ReferenceCustomMaterialsCommand
        /// </summary>
        public ICommand ReferenceCustomMaterialsCommand
        {
            get { return _referenceCustomMaterialsCommand ?? (_referenceCustomMaterialsCommand = new LaunchMVVM.Command.RelayCommand(this.ReferenceCustomMaterialsCommand_Execute)); }
        }

        #endregion 参考自定义资料 ReferenceCustomMaterialsCommand

        #region DeleteThemeCommand

        private ICommand _deleteThemeCommand;

        public ICommand DeleteThemeCommand
        {
            // The command parameter must be a ThemeInformation, and any other object is ignored by
            // the execute method.
            get { return _deleteThemeCommand ?? (_deleteThemeCommand = new LaunchMVVM.Command.RelayCommand<object>(this.DeleteThemeCommand_Execute)); }
        }

        #endregion DeleteThemeCommand

        #region EditThemeCommand

        private ICommand _editThemeCommand;

        public ICommand EditThemeCommand
        {
            get { return _editThemeCommand ?? (_editThemeCommand = new LaunchMVVM.Command.RelayCommand<object>(this.EditThemeCommand_Execute)); }
        }

        #endregion EditThemeCommand

        private ICommand _loadMoreCommand;

        /// <summary>
        /// LoadMoreCommand
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get { return _loadMoreCommand ?? (_loadMoreCommand = new LaunchMVVM.Command.RelayCommand(this.LoadMoreCommand_Execute)); }
        }

        #endregion Commands

        #region Command Methods

        /// <summary>
        /// True while a search started by SearchCommand or RefreshList is waiting for its callback.
        /// Every return path of SearchThemeListCallBack sets it back to false.
        /// </summary>
        private bool _bSeaching = false;

        /// <summary>
        /// 搜索资源
        /// </summary>
        private void SearchCommand_Execute()
        {
            // Ignores repeated search clicks until the previous callback has cleared the flag.
            if (_bSeaching)
            {
                return;
            }
            _bSeaching = true;
            _pageIndex = 1;
            // Cleared before the request so page 1 replaces the old results instead of being
            // appended to them.
            Themes.Clear();
            this.SearchThemeList();//搜索条件
        }

        //添加参考资料
        private void ReferenceMaterialsCommand_Execute()
        {
            // Registers the handler before opening the popup so the selection message sent from it
            // reaches SelectedBook. That handler unregisters itself on its first call, so each
            // command invocation handles one selection.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<object>(IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTEDBOOK, this.SelectedBook, this);
            //载入选择参考教材的窗口
            UserControl usercontrol = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Courseware.ICourcewareServiceFactory>().GetBookService().GetSwitchBookView(null, true, _currentSearchCondition);
            AiPopupWin.Show(this.OwnWindowService.GetOwnWindow(), usercontrol, LanguageFactory.GetStringByKey("GlobalLanguage_PleaseSelectBook"), UIResources.Enums.ModelStatus.Normal, true);
        }

        //参考自定义资料
        private void ReferenceCustomMaterialsCommand_Execute()
        {
            // Same one-shot registration as the reference command, but for the custom-book
            // message, which is handled by SelectedCustomBook.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<object>(IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTEDCUSTOMBOOK, this.SelectedCustomBook, this);

            // The recent-books list from the shared catalog singleton seeds the custom-book view.
            UserControl usercontrol = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.Courseware.ICourcewareServiceFactory>().GetBookService().GetAddCustomizeBookView(CommonUIControl.BookCatalog.BookCatalogViewModel.GetInstance().RecentBooks, true, _currentSearchCondition);
            AiPopupWin.Show(this.OwnWindowService.GetOwnWindow(), usercontrol, LanguageFactory.GetStringByKey("GlobalLanguage_AddCustomTextbooks"), UIResources.Enums.ModelStatus.Normal, true);
        }

        //删除智能学练
        private void DeleteThemeCommand_Execute(object obj)
        {
            ThemeInformation theme = obj as ThemeInformation;
            if (theme == null) return;

            // Only an explicit Cancel aborts, and any other dialog result goes on to the delete
            // request.
            if (BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("LearnToPractice_DeleteIntelligenceLearnTestTip"), UIResources.Enums.MsgButton.OkCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), UIResources.Enums.ShowModes.ShowDialog) == UIResources.Enums.MsgResult.Cancel)
            {
                return;
            }

            DeleteIntelligenceLearnTestReq req = new DeleteIntelligenceLearnTestReq();
            req.themeId = theme.themeId;
            req.bookId = theme.bookId;
            DeleteIntelligenceLearnTestResp resp = null;
            string errmsg = null;
            // Synchronous overload: the response and error text come back through out parameters,
            // and the returned bool decides which branch runs.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteIntelligenceLearnTestReq, DeleteIntelligenceLearnTestResp>().GetJsonData(req, out resp, out errmsg, true))
            {
                // The list is adjusted locally instead of being reloaded, so loaded pages and the
                // total stay in step without a new request.
                TotalCount--;
                Themes.Remove(theme);
                BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("LearnToPractice_DeleteIntelligenceLearnTestSuccess"), true);
            }
            else
            {
                // On failure the theme stays in Themes and errmsg from the service is shown as it
                // is.
                BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(errmsg, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), UIResources.Enums.ShowModes.ShowDialog);
            }
        }

        //编辑智能学练
        private void EditThemeCommand_Execute(object obj)
        {
            ThemeInformation theme = obj as ThemeInformation;
            if (theme == null) return;
            // The edit view is filled from the clicked theme before it is shown.
            IntelligenceLearnTestEditView view = new IntelligenceLearnTestEditView();
            view.SetThemeInfo(theme);

            bool maximized = false;
            if (Application.Current.MainWindow != null)
            {
                // The dialog opens full screen only when the main window is maximized, and it
                // stays windowed if there is no main window.
                maximized = Application.Current.MainWindow.WindowState == System.Windows.WindowState.Maximized;
            }
            Window win = this.OwnWindowService.GetOwnWindow();

            PlayerFactory.GetResourceLoader(view, AddinService.Enum.ResourcePlayer.ResourceEnvironment.Panel, LanguageFactory.GetStringByKey("LearnToPractice_IntelligenceLearnTestBookManager")).ShowAsDialog(win, AddinService.Enum.ResourcePlayer.ResourceJoint.LessonPoint, AddinService.Enum.ResourcePlayer.ResourceLevel.Normal, isFullScreen: maximized);
        }

        /// <summary>
        /// 加载下一页数据
        /// </summary>
        private void LoadMoreCommand_Execute()
        {
            // For example, after two LoadMore calls pageNo is "3", and the callback appends that
            // page after the earlier ones.
            _pageIndex++;
            this.SearchThemeList();
        }

        #endregion Command Methods

        #region ThemeOperation

        /// <summary>
        /// 注册消息
        /// </summary>
        private void RegisterMsg()
        {
            Messanger msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // Removing any earlier registration first means repeated Loaded calls start from a
            // fresh registration for this recipient.
            msg.UnRegister(IntelligenceLearnTestMsg.MSG_LEARNTEST_REFRESHLIST, this);
            msg.Register(IntelligenceLearnTestMsg.MSG_LEARNTEST_REFRESHLIST, this.RefreshList, this);
        }

        /// <summary>
        /// 反注册消息
        /// </summary>
        private void UnRegisterMsg()
        {
            Messanger msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msg.UnRegister(IntelligenceLearnTestMsg.MSG_LEARNTEST_REFRESHLIST, this);
            // The two selection handlers stay registered until a selection message arrives, so
            // they are removed here as well.
            msg.UnRegister(IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTEDBOOK, this);
            msg.UnRegister(IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTEDCUSTOMBOOK, this);
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        private void RefreshList()
        {
            // Clearing goes through DispatcherUtils.Invoke, the same helper the callback uses to
            // add items.
            DispatcherUtils.Invoke(() =>
            {
                this.Themes.Clear();
            });
            // The flag is set without being checked, so a refresh always sends its request, and
            // search clicks made before its callback are ignored.
            _bSeaching = true;
            _pageIndex = 1;
            this.SearchThemeList();
        }

        /// <summary>
        /// 参考资料被选中
        /// </summary>
        /// <param name="bookObj"></param>
        private void OnBookSelected(object bookObj)
        {
            // Messages whose payload is not a BookInfo are dropped without opening anything.
            BookInfo bookInfo = bookObj as BookInfo;
            if (bookInfo == null) return;

            ThemeInformation themeInfo = new ThemeInformation();
            // The theme id comes from the book's IntelligenceThemeId, and both logoPath and
            // BookCoverUri take the book's cover URI.
            themeInfo.themeId = bookInfo.IntelligenceThemeId;
            themeInfo.bookId = bookInfo.bookId;
            themeInfo.themeName = bookInfo.bookName;
            themeInfo.subjectId = bookInfo.subjectId;
            themeInfo.subjectName = bookInfo.subjectName;
            themeInfo.logoPath = bookInfo.BookCoverUri;
            themeInfo.paragraphId = bookInfo.paragraphId;
            themeInfo.paragraphName = bookInfo.paragraphName;
            themeInfo.grade = bookInfo.gradeId;
            themeInfo.gradeName = bookInfo.gradeName;
            themeInfo.termId = bookInfo.termId;
            themeInfo.termName = bookInfo.termName;
            themeInfo.BookCoverUri = bookInfo.BookCoverUri;

            IntelligenceLearnTestEditView view = new IntelligenceLearnTestEditView();
            view.SetThemeInfo(themeInfo);

            bool maximized = false;
            // The list reload is requested before the edit dialog opens, independent of what the
            // dialog later does.
            this.RefreshList();
            if (Application.Current.MainWindow != null)
            {
                maximized = Application.Current.MainWindow.WindowState == System.Windows.WindowState.Maximized;
            }
            Window win = this.OwnWindowService.GetOwnWindow();

            PlayerFactory.GetResourceLoader(view, AddinService.Enum.ResourcePlayer.ResourceEnvironment.Panel, LanguageFactory.GetStringByKey("LearnToPractice_IntelligenceLearnTestBookManager")).ShowAsDialog(win, AddinService.Enum.ResourcePlayer.ResourceJoint.LessonPoint, AddinService.Enum.ResourcePlayer.ResourceLevel.Normal, isFullScreen: maximized);
        }

        /// <summary>
        /// 参考资料被选中
        /// </summary>
        /// <param name="obj"></param>
        private void SelectedBook(object obj)
        {
            // Unregisters before handling so this handler runs once per ReferenceMaterialsCommand
            // call.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTEDBOOK, this);
            this.OnBookSelected(obj);
        }

        /// <summary>
        /// 参考自定义资料被选中
        /// </summary>
        /// <param name="obj"></param>
        private void SelectedCustomBook(object obj)
        {
            // Same one-shot pattern for custom books, which end up in the same OnBookSelected
            // path.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTEDCUSTOMBOOK, this);
            this.OnBookSelected(obj);
        }
        #endregion ThemeOperation

        #region ThemeListOperation

        /// <summary>
        /// 获取搜索请求对象
        /// </summary>
        /// <returns></returns>
        private GetIntelligenceLearnTestListReq GetSearchRequest()
        {
            GetIntelligenceLearnTestListReq req = new GetIntelligenceLearnTestListReq();

            #region nameOrKeyword

            // A null or empty keyword leaves nameOrKeyword unset on the request.
            if (!string.IsNullOrEmpty(this.SearchKeyWord))
            {
                req.nameOrKeyword = this.SearchKeyWord;
            }

            #endregion nameOrKeyword

            #region pagination

            // Both values travel as strings: with _pageIndex 2 the request carries numPerPage "12"
            // and pageNo "2".
            Pagination pagination = new Pagination()
            {
                numPerPage = LearnToPracticeListViewModel.PageSize.ToString(),
                pageNo = this._pageIndex.ToString()
            };
            req.pagination = pagination;

            #endregion pagination

            #region searchConditionList

            // The list is always non-null and stays empty when SetQueryCondition has not supplied
            // a condition.
            req.searchConditionList = new List<SearchCondition>();
            if (this._currentSearchCondition != null)
            {
                //分享范围列表
                if (!CollectionUtils.IsEmpty(this._currentSearchCondition.ShareRangeList))
                {
                    // Each of the four lists adds one Equal condition only when it is non-empty,
                    // with its items joined into one value by the same helper used for sectionIds.
                    string shareRangeListValue = StringUtils.ListConvertString(this._currentSearchCondition.ShareRangeList);
                    //添加到查询条件中
                    req.searchConditionList.Add(new SearchCondition()
                    {
                        key = GetAllBookListReq.SearchKeyEnum.Sharerange.EnumToString(),
                        value = shareRangeListValue,
                        @operator = SearchCondition.OperatorEnum.Equal.EnumToString()
                    });
                }

                //学科列表
                if (!CollectionUtils.IsEmpty(this._currentSearchCondition.SubjectList))
                {
                    string subjectListValue = StringUtils.ListConvertString(this._currentSearchCondition.SubjectList);
                    //添加到查询条件中
                    req.searchConditionList.Add(new SearchCondition()
                    {
                        key = GetAllBookListReq.SearchKeyEnum.SubjectId.EnumToString(),
                        value = subjectListValue,
                        @operator = SearchCondition.OperatorEnum.Equal.EnumToString()
                    });
                }

                //年级
                if (!CollectionUtils.IsEmpty(this._currentSearchCondition.GradeList))
                {
                    string gradeListValue = StringUtils.ListConvertString(this._currentSearchCondition.GradeList);
                    //添加到查询条件中
                    req.searchConditionList.Add(new SearchCondition()
                    {
                        key = GetAllBookListReq.SearchKeyEnum.GradeId.EnumToString(),
                        value = gradeListValue,
                        @operator = SearchCondition.OperatorEnum.Equal.EnumToString()
                    });
                }
                //学期
                if (!CollectionUtils.IsEmpty(this._currentSearchCondition.TermList))
                {
                    string termListValue = StringUtils.ListConvertString(this._currentSearchCondition.TermList);
                    //添加到查询条件中
                    req.searchConditionList.Add(new SearchCondition()
                    {
                        key = GetAllBookListReq.SearchKeyEnum.TermId.EnumToString(),
                        value = termListValue,
                        @operator = SearchCondition.OperatorEnum.Equal.EnumToString()
                    });
                }

                //节id列表
                if (!CollectionUtils.IsEmpty(this._currentSearchCondition.SectionsList))
                {
                    // Section ids are not part of searchConditionList but go in their own
                    // sectionIds field.
                    req.sectionIds = StringUtils.ListConvertString(this._currentSearchCondition.SectionsList);//形如1,2，以逗号间隔的条件。
                }
            }

            #endregion searchConditionList

            return req;
        }

        /// <summary>
        /// 通过搜索条件查找智能学练列表
        /// </summary>
        private void SearchThemeList()
        {
            //封装请求数据
            GetIntelligenceLearnTestListReq req = GetSearchRequest();
            //发送请求
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetIntelligenceLearnTestListReq, GetIntelligenceLearnTestListResp>().GetJsonData(req, SearchThemeListCallBack, true);
        }

        /// <summary>
        /// 搜索智能学练列表回调方法
        /// </summary>
        /// <param name="result"></param>
        /// <param name="resp"></param>
        /// <param name="e"></param>
        private void SearchThemeListCallBack(bool result, GetIntelligenceLearnTestListResp resp, Exception e)
        {
            // Every request from SearchThemeList is answered here. On failure or a null response
            // only the flag is cleared, and Themes and TotalCount keep their previous values.
            if (!result)
            {
                _bSeaching = false;
                return;
            }

            if (resp == null)
            {
                _bSeaching = false;
                return;
            }

            if (resp.themeInformationList != null)
            {
                // The page is collected first and then added in one dispatcher call, so Themes
                // changes in a single step per page.
                ObservableCollection<IBookShowInfo> tempThems = new ObservableCollection<IBookShowInfo>();
                foreach (ThemeInformation theme in resp.themeInformationList)
                {
                    tempThems.Add(theme);
                }
                DispatcherUtils.Invoke(() =>
                {
                    CollectionUtils.AddRange(this.Themes, tempThems);
                });
            }

            //总个数
            DispatcherUtils.Invoke(() =>
            {
                if (!string.IsNullOrEmpty(resp.totalNum))
                {
                    int count = 0;
                    // For example, totalNum "37" gives 37, a non-numeric string gives 0, and a
                    // null or empty value takes the else branch and also gives 0.
                    this.TotalCount = int.TryParse(resp.totalNum, out count) ? count : 0;
                }
                else
                {
                    this.TotalCount = 0;
                }
            });

            // Cleared last, after both dispatcher updates have been issued, so a new search can
            // start.
            _bSeaching = false;
        }

        #endregion ThemeListOperation

        #region PublicMethod

        /// <summary>
        /// 窗口加载时调用的方法
        /// </summary>
        public void Loaded()
        {
            // Loaded reads the current language, resets to page 1, registers the refresh message
            // and sends the first search, without touching the search flag.
            this.LanguageType = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();

            this._pageIndex = 1;
            this.Themes.Clear();
            this.RegisterMsg();
            this.SearchThemeList();
        }

        #endregion PublicMethod

        /// <summary>
        /// 获得基本的默认查询条件
        /// </summary>
        /// <param name="bShareAreaSel"></param>
        /// <returns></returns>
        public StudyFactorChangedArgs GetStudyFactorData(bool bShareAreaSel)
        {
            // Collects the user's teaching info into one condition object, adding each section,
            // grade, term and subject id only once. For example, two entries with the same grade
            // and different subjects give one grade and two subjects.
            StudyFactorChangedArgs args = new StudyFactorChangedArgs();
            if (ContextService.AddInDataCtx.UserTeachingInfos != null)
            {
                foreach (JsonModel.Question.Public.GetUserInitInfo.UserInitInfo userInfo in ContextService.AddInDataCtx.UserTeachingInfos)
                {
                    if (!args.SectionsList.Contains(userInfo.paragraphId))
                    {
                        args.SectionsList.Add(userInfo.paragraphId);
                    }

                    if (!args.GradeList.Contains(userInfo.grade))
                    {
                        args.GradeList.Add(userInfo.grade);
                    }
                    if (!args.TermList.Contains(userInfo.term))
                    {
                        args.TermList.Add(userInfo.term);
                    }

                    if (!args.SubjectList.Contains(userInfo.subjectId))
                    {
                        args.SubjectList.Add(userInfo.subjectId);
                    }
                }

                // The share range is chosen by bShareAreaSel and added only when teaching info
                // exists. Otherwise the args are returned just as constructed.
                if (!bShareAreaSel)//资源中心
                {
                    args.ShareRangeList.Add("9");
                }
                else//教材习题
                {
                    args.ShareRangeList.Add("2");
                }
            }

            return args;
        }

        #region OnFactorChanged

        private StudyFactorChangedArgs _currentSearchCondition = null;

        /// <summary>
        /// 设置查询条件
        /// </summary>
        /// <param name="searchCondition"></param>
        public void SetQueryCondition(StudyFactorChangedArgs searchCondition)
        {
            // Only the reference is stored, and no search runs. The callers need ResetSearch to
            // apply it, and later requests read this object when GetSearchRequest builds them.
            this._currentSearchCondition = searchCondition;
        }

        /// <summary>
        /// 对服务搜索
        /// </summary>
        public void ResetSearch()
        {
            // Starts again from page 1 with the stored condition, and does not check or set the
            // search flag.
            this._pageIndex = 1;
            this.Themes.Clear();
            this.SearchThemeList();
        }

        #endregion OnFactorChanged

        #region IDisposable Members

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            // Unregisters all three messages so the messenger no longer calls this instance after
            // disposal.
            base.Dispose();
            this.UnRegisterMsg();
        }

        #endregion IDisposable Members
    }
}
