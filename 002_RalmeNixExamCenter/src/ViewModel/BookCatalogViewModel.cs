/*
 * Backs a view that lists the current user's recently used books (themes) and shows the catalog
 * tree of the selected one. Init or the refresh command loads the recent list from the JSON data
 * service unless in preview mode, then selects its first entry. Assigning SelectedInRecentBook
 * drives SwitchBook, which updates cover and name, rebuilds CatalogList through two hierarchy
 * queries, records the book on the server as the last one used, and can select the first paper.
 * Paper choices are broadcast through the core messenger with MSG_CHANGEXAMCENTERPAPER, and each
 * rebuilt catalog is announced with MSG_REFRESHCATALOGLIST.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum;
using AddinService.Interface.BusinessFramework;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using static RalmeNix.CommonUIControl.AsyncTreeView.AsynTreeView2;
using RalmeNix.ExamCenter.Language;
using RalmeNix.ExamCenter.Service;
using RalmeNix.JsonModel.ExamCenter.getSelectedThemes;
using RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy;
using RalmeNix.JsonModel.ExamCenter.modifyLastTheme;
using RalmeNix.JsonModel.ExamCenter.unselectThemeList;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.LaunchMVVM.Command;
using MelroRex.LaunchUtils;

namespace RalmeNix.ExamCenter.ViewModel
{
    public class BookCatalogViewModel : ViewModelBase
    {
        /// <summary>
        /// Starts collapsed; GetLastBookList shows it when the request fails or returns no books,
        /// and SwitchBook collapses it again once a book is chosen.
        /// </summary>
        private Visibility _nullTipVisble = Visibility.Collapsed;
        /// <summary>
        /// When true, Init and refresh skip loading the recent list, GetBookCatalog leaves the
        /// cover path unresolved, and the new-catalog entry stays hidden.
        /// </summary>
        private bool _isPreview;
        private Visibility _newBookCatlogVisibility;
        private string _bookCover;
        private string _subjectId;
        private LanguageType _languageType;
        private ObservableCollection<MyObject> _catalogList = new ObservableCollection<MyObject>();
        private ICommand _refreshCommand;
        private ICommand _deleteBookFromRecentCommand;
        /// <summary>
        /// Holds the themeId of the paper chosen by SelectFirstPaper or SelectPaper;
        /// SelectFirstPaper empties it first, so an empty value afterwards means no paper was
        /// found.
        /// </summary>
        public string SelectedPaperId { get; set; }

        public bool IsPreview
        {
            get { return _isPreview; }
            set
            {
                _isPreview = value;
                RaisePropertyChanged("IsPreview");
            }
        }

        public Visibility NullTipVisble
        {
            get { return _nullTipVisble; }
            set
            {
                _nullTipVisble = value;
                RaisePropertyChanged("NullTipVisble");
            }
        }

        public Visibility NewBookCatlogVisibility
        {
            get { return _newBookCatlogVisibility; }
            set
            {
                _newBookCatlogVisibility = value;
                RaisePropertyChanged("NewBookCatlogVisibility");
            }
        }

        public string BookCover
        {
            get { return _bookCover; }
            set
            {
                _bookCover = value;
                RaisePropertyChanged("BookCover");
            }
        }

        public string SubjectId
        {
            get { return _subjectId; }
            set
            {
                _subjectId = value;
                RaisePropertyChanged("SubjectId");
            }
        }

        public LanguageType LanguageType
        {
            get { return _languageType; }
            set
            {
                _languageType = value;
                RaisePropertyChanged("LanguageType");
            }
        }

        /// <summary>
        /// BookName and CurSelectBookList keep their values in the base class's keyed
        /// GetValue/SetValue store rather than in backing fields.
        /// </summary>
        public string BookName
        {
            get { return GetValue<string>("BookName"); }
            set { SetValue("BookName", value); }
        }

        public ObservableCollection<MyObject> CatalogList
        {
            get { return _catalogList; }
            set
            {
                _catalogList = value;
                RaisePropertyChanged("CatalogList");
            }
        }

        public ObservableCollection<Theme> CurSelectBookList
        {
            get { return GetValue<ObservableCollection<Theme>>("CurSelectBookList"); }
            set { SetValue("CurSelectBookList", value); }
        }

        public Theme SelectedInRecentBook
        {
            // The value is stored before anything else, so the getter reads the new book in the
            // lines below; null stops here without switching.
            set
            {
                SetValue("SelectedInRecentBook", value);
                if (SelectedInRecentBook == null)
                    return;

                BookName = SelectedInRecentBook.themeName;
                // The new-catalog entry is shown only when the book's creator is the logged-in
                // user's account and the view is not in preview.
                if (SelectedInRecentBook.creator == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount && !IsPreview)
                {
                    NewBookCatlogVisibility = Visibility.Visible;
                }
                else
                {
                    NewBookCatlogVisibility = Visibility.Collapsed;
                }
                // Every non-null assignment, including the one in GetLastBookList, runs a full
                // switch: catalog reload, server update of the last book and first-paper
                // selection.
                SwitchBook();
            }
            get { return GetValue<Theme>("SelectedInRecentBook"); }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand ??
                    (_refreshCommand = new RelayCommand(RefreshCommand_Excute));
            }
        }

        public ICommand DeleteBookFromRecentCommand
        {
            get
            {
                return _deleteBookFromRecentCommand ??
                    (_deleteBookFromRecentCommand = new RelayCommand<string>(DeleteBookFromRecentCommand_Excute));
            }
        }

        /// <summary>
        /// Does what Init does and then re-reads the current language type, so bound text can
        /// follow a language change.
        /// </summary>
        private void RefreshCommand_Excute()
        {
            if (!IsPreview)
            {
                GetLastBookList();
            }

            // In preview mode no list is loaded, so this copies the subject of whichever book is
            // already selected.
            if (SelectedInRecentBook != null)
            {
                SubjectId = SelectedInRecentBook.subjectId;
            }

            LanguageType = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();
        }

        public void Init()
        {
            if (!IsPreview)
            {
                GetLastBookList();
            }

            if (SelectedInRecentBook != null)
            {
                SubjectId = SelectedInRecentBook.subjectId;
            }
        }

        /// <summary>
        /// Requests the logged-in user's selected themes. On a failed request or an empty result it
        /// only shows the empty tip, leaving CurSelectBookList and the selection as they were;
        /// otherwise it replaces the list and selects the first book, which through the setter runs
        /// SwitchBook.
        /// </summary>
        private void GetLastBookList()
        {
            GetSelectedThemesReq contextModel = new GetSelectedThemesReq();
            contextModel.userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;

            IService<GetSelectedThemesReq, GetSelectedThemesResp> service =
                    BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetSelectedThemesReq, GetSelectedThemesResp>();
            GetSelectedThemesResp resp;
            if (!service.GetJsonData(contextModel, out resp))
            {
                NullTipVisble = Visibility.Visible;
                return;
            }
            if (resp.ThemePaperHierarchyList == null || resp.ThemePaperHierarchyList.Count == 0)
            {
                NullTipVisble = Visibility.Visible;
                return;
            }
            CurSelectBookList = CollectionUtils.ToObservableCollection<Theme>(resp.ThemePaperHierarchyList);
            if (CurSelectBookList.Count > 0)
            {
                SelectedInRecentBook = CurSelectBookList[0];
            }
        }

        /// <summary>
        /// needSelectFirstPaper is passed on to GetBookCatalog; with false the catalog is rebuilt
        /// but no paper is selected or broadcast.
        /// </summary>
        public void SwitchBook(bool needSelectFirstPaper = true)
        {
            if (SelectedInRecentBook == null)
            {
                return;
            }

            NullTipVisble = Visibility.Collapsed;

            // Sets the raw logo path first; outside preview GetBookCatalog then overwrites
            // BookCover with the URI resolved by ServerUriService.
            UpdateBookCover(SelectedInRecentBook);
            if (SelectedInRecentBook != null)
            {
                BookName = SelectedInRecentBook.themeName;
            }

            GetBookCatalog(needSelectFirstPaper);

            //换书之后，最近使用的书改变了，所以需要更新
            ModifyLastThemeReq request = new ModifyLastThemeReq();
            request.themeId = SelectedInRecentBook.themeId;
            request.userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            ModifyLastThemeResp response;
            // The result of the last-theme update is not checked, so a failed call leaves the
            // switch that already happened in place.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyLastThemeReq, ModifyLastThemeResp>()
                .GetJsonData(request, out response);
        }

        /// <summary>
        /// A null theme or an empty logo path clears the cover to null; otherwise the path is used
        /// as stored on the theme.
        /// </summary>
        private void UpdateBookCover(Theme theme)
        {
            if (theme == null || string.IsNullOrEmpty(theme.logoPath))
            {
                BookCover = null;
                return;
            }

            BookCover = theme.logoPath;
        }

        /// <summary>
        /// Does nothing without a selected book. The new CatalogList is assigned and
        /// MSG_REFRESHCATALOGLIST sent before SelectFirstPaper, so listeners get the refreshed list
        /// ahead of the paper-change message.
        /// </summary>
        public void GetBookCatalog(bool needSelectFirstPaper = true)
        {
            if (SelectedInRecentBook != null)
            {
                SubjectId = SelectedInRecentBook.subjectId;
                if (!IsPreview)
                {
                    BookCover = ServerUriService.GetServerUriByRelativePathOrFileId(SelectedInRecentBook.logoPath);
                }
                CatalogList = GetSomeOneLevelNode(SelectedInRecentBook.themeId, SelectedInRecentBook.isLeaf);
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ExamCenterMsg.MSG_REFRESHCATALOGLIST);
                if (needSelectFirstPaper)
                {
                    SelectFirstPaper();
                }
            }
        }

        /// <summary>
        /// Walks top-level nodes whose strTag is a List&lt;Theme&gt;. For each second-level theme
        /// its children are checked first, and the first child whose isPaper equals the
        /// BooleanEnum.True string is selected and its parent expanded; only if no child is a paper
        /// is the second-level theme itself tested. Example: A has children [chapter, paper P], so
        /// P is selected and A expanded; if A had no paper children but B is a paper, B is selected
        /// and nothing is expanded.
        /// </summary>
        private void SelectFirstPaper()
        {
            SelectedPaperId = string.Empty;
            foreach (MyObject item in CatalogList)
            {
                bool bIsBreak = false;
                // Nodes whose tag is not a List<Theme> are skipped entirely.
                List<Theme> themeL2 = item.strTag as List<Theme>;
                if (themeL2 != null)
                {
                    foreach (Theme second in themeL2)
                    {
                        bool foundPaper = false;
                        if (second.ChildList != null)
                        {
                            foreach (Theme third in second.ChildList)
                            {
                                if (third.isPaper == EnumUtils.EnumToString(BooleanEnum.True))
                                {
                                    third.IsSelected = true;
                                    SelectedPaperId = third.themeId;
                                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_CHANGEXAMCENTERPAPER, third);
                                    foundPaper = true;
                                    break;
                                }
                            }
                        }
                        if (foundPaper)
                        {
                            second.IsExpanded = true;
                            bIsBreak = true;
                            break;
                        }
                        else
                        {
                            if (second.isPaper == EnumUtils.EnumToString(BooleanEnum.True))
                            {
                                second.IsSelected = true;
                                SelectedPaperId = second.themeId;
                                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_CHANGEXAMCENTERPAPER, second);
                                bIsBreak = true;
                                break;
                            }
                        }
                    }
                }
                if (bIsBreak)
                {
                    break;
                }
            }

            // With no paper found, a null payload is broadcast so listeners can show that nothing
            // is selected.
            if (string.IsNullOrEmpty(SelectedPaperId))
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_CHANGEXAMCENTERPAPER, null);
            }
        }

        /// <summary>
        /// Issues two requests with one request object: sub-themes first (isQueryPaper false), then
        /// papers. Nodes from both are appended in that order, sub-themes before papers, with a
        /// page size of 1000 per query. A returned theme with a paperCount above zero gets isLeaf
        /// "0" so the tree treats it as expandable.
        /// </summary>
        public ObservableCollection<MyObject> GetSomeOneLevelNode(string themeId, string isLeaf)
        {
            ObservableCollection<MyObject> someOneLevelNodeList = new ObservableCollection<MyObject>();

            GetThemePaperHierarchyReq request = new GetThemePaperHierarchyReq();
            request.scene = "1";
            request.isQueryPaper = false;
            request.pagination = new Pagination();
            request.pagination.numPerPage = "1000";
            request.themeId = themeId;
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetThemePaperHierarchyReq, GetThemePaperHierarchyResp>();
            GetThemePaperHierarchyResp response;

            // The leaf test comes first, so no sub-theme request is sent for a book marked as a
            // leaf; papers are still queried below.
            if (isLeaf != EnumUtils.EnumToString(BooleanEnum.True) && service.GetJsonData(request, out response))
            {
                foreach (Theme theme in response.ThemePaperHierarchyList)
                {
                    if (StringUtils.ToInt(theme.paperCount) > 0)
                    {
                        theme.isLeaf = "0";
                    }
                    // Node text comes from BookName and its id from BookId.
                    MyObject node = new MyObject(theme.BookName, theme, theme.isLeaf, "", true);
                    node.strId = theme.BookId;
                    someOneLevelNodeList.Add(node);
                }
            }

            // Only the flag changes; scene, pagination and themeId carry over from the first
            // request.
            request.isQueryPaper = true;
            if (service.GetJsonData(request, out response))
            {
                foreach (Theme theme in response.ThemePaperHierarchyList)
                {
                    if (StringUtils.ToInt(theme.paperCount) > 0)
                    {
                        theme.isLeaf = "0";
                    }
                    MyObject node = new MyObject(theme.BookName, theme, theme.isLeaf, "", true);
                    node.strId = theme.BookId;
                    someOneLevelNodeList.Add(node);
                }
            }
            return someOneLevelNodeList;
        }

        /// <summary>
        /// Refuses to remove the book that is currently open and shows a popup instead. Otherwise
        /// the server is asked to unselect it, and only on success is the matching entry removed
        /// from CurSelectBookList; a failed call changes nothing and shows no message.
        /// </summary>
        private void DeleteBookFromRecentCommand_Excute(string themeId)
        {
            if (SelectedInRecentBook != null && SelectedInRecentBook.themeId == themeId)
            {
                MsgBoxService.ShowPopupTopCenterMsg(LanguageFactory.LanguageKeys.ExamCenter_CantDeleteUsingBook);
                return;
            }
            UnselectThemeListReq req = new UnselectThemeListReq();
            req.userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            req.themeIdList = new List<string>();
            req.themeIdList.Add(themeId);
            UnselectThemeListResp resp;
            var service =
               BusinessLaunchCommonFactory.GetInstance()
                   .GetJsonDataService<UnselectThemeListReq, UnselectThemeListResp>();
            if (!service.GetJsonData(req, out resp))
            {
                return;
            }
            // Removes only the first book with that themeId; the break is needed because
            // continuing a foreach over a collection just modified would throw.
            foreach (var bookInList in CurSelectBookList)
            {
                if (bookInList.themeId == req.themeIdList[0])
                {

                    CurSelectBookList.Remove(bookInList);
                    break;
                }
            }

        }

        /// <summary>
        /// Marks the selected book as non-leaf, so the next GetBookCatalog call passes "0" to
        /// GetSomeOneLevelNode and sub-themes are queried instead of skipped.
        /// </summary>
        public void SetNotLeaf()
        {
            if (SelectedInRecentBook != null)
            {
                SelectedInRecentBook.isLeaf = "0";
            }
        }

        /// <summary>
        /// Raises a change for CatalogList without replacing the collection, so bindings re-read
        /// the same instance.
        /// </summary>
        public void update()
        {
            RaisePropertyChanged("CatalogList");
        }

        /// <summary>
        /// Same walk as SelectFirstPaper but matches on themeId instead of the paper flag. Unlike
        /// it, SelectedPaperId is not cleared first and nothing is broadcast when no theme matches,
        /// so the previous selection remains.
        /// </summary>
        public void SelectPaper(string themeId)
        {
            foreach (MyObject item in CatalogList)
            {
                bool bIsBreak = false;
                List<Theme> themeL2 = item.strTag as List<Theme>;
                if (themeL2 != null)
                {
                    foreach (Theme second in themeL2)
                    {
                        bool foundPaper = false;
                        if (second.ChildList != null)
                        {
                            foreach (Theme third in second.ChildList)
                            {
                                if (third.themeId == themeId)
                                {
                                    third.IsSelected = true;
                                    SelectedPaperId = third.themeId;
                                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_CHANGEXAMCENTERPAPER, third);
                                    foundPaper = true;
                                    break;
                                }
                            }
                        }
                        if (foundPaper)
                        {
                            second.IsExpanded = true;
                            bIsBreak = true;
                            break;
                        }
                        else
                        {
                            if (second.themeId == themeId)
                            {
                                second.IsSelected = true;
                                SelectedPaperId = second.themeId;
                                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_CHANGEXAMCENTERPAPER, second);
                                bIsBreak = true;
                                break;
                            }
                        }
                    }
                }
                if (bIsBreak)
                {
                    break;
                }
            }
        }
    }
}
