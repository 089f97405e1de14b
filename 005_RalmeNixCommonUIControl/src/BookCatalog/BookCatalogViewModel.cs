/*
 * Holds the catalog state for the teaching material in use. It fetches the user's recent books
 * from the server, selects the first one, builds a tree of catalog nodes for it, and reports the
 * chosen catalog back. Control runs GetCatalogList → SelectedInRecentBook → UpdateBookInfo, then
 * to the book's own catalog, a cached one or GetBookPages, then SetCatalogNodes → Bind and
 * CheckChildNode → ModifyCatalog. BookId marks the current book, and asynchronous responses
 * compare against it before touching the tree. One instance is shared through GetInstance, and it
 * reloads whenever the book-tree refresh message arrives.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService;

using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Book.GetLastTeachmaterial;
using RalmeNix.JsonModel.Book.GetBookAllPage;
using RalmeNix.JsonModel.Book.UnselectBookList;
using RalmeNix.JsonModel.Book.ModifyLastTeachmaterial;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.LaunchMVVM.Command;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using AddinService.Interface.BusinessFramework;
using AddinService.Message;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core.Interface.Message;
using AddinService.Interface.Courseware;
using AddinService.Interface.Courseware.Service;
using AddinService.Enum;


namespace RalmeNix.CommonUIControl.BookCatalog
{
    public class BookCatalogViewModel : ViewModelBase
    {
        /// <summary>
        /// Shared instance; it is created lazily by GetInstance and cleared by Dispose, so the next
        /// GetInstance after a dispose builds a fresh view model and reloads the catalog.
        /// </summary>
        private static BookCatalogViewModel _factory;

        public static BookCatalogViewModel GetInstance()
        {
            return _factory ?? (_factory = new BookCatalogViewModel());
        }

        /// <summary>
        /// Does nothing when no instance has been created yet.
        /// </summary>
        public static void DisposeInstance()
        {
            if (_factory != null)
                _factory.Dispose();
        }

        public override void Dispose()
        {
            // This drops the shared reference and removes this instance from the messenger.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(SystemMsg.MSG_REFUSHREBOOKTREE, this);
            _factory = null;
        }

        /// <summary>
        /// Each new instance starts with this false, so the constructor's registration block runs
        /// on every construction.
        /// </summary>
        private readonly bool _isLoaded;
        /// <summary>
        /// Id of the book whose catalog is shown. GetCatalogList sets it to empty at the start of a
        /// reload, and UpdateBookInfo sets it to the selected book; GetBookPages uses it to discard
        /// responses for a book that is no longer current.
        /// </summary>
        public string BookId;
        public BookInfo CurrentBook
        {
            get
            {
                // Returns null while RecentBooks is unset or when no recent book carries BookId,
                // for example right after GetCatalogList empties BookId.
                return RecentBooks == null
                    ? null
                    : RecentBooks.FirstOrDefault(o => o.bookId.Equals(BookId));
            }
        }

        #region parameters
        private ObservableCollection<BookNode> _catalogList;
        public ObservableCollection<BookNode> CatalogList
        {
            // Created on first read, so callers such as UpdateBookInfo can Clear it without a null
            // check.
            get { return _catalogList ?? (_catalogList = new ObservableCollection<BookNode>()); }
            set
            {
                _catalogList = value;
                RaisePropertyChanged("CatalogList");
            }
        }

        /// <summary>
        /// Catalog entry chosen by SetCatalogNodes; ModifyCatalog sends its id to the server and to
        /// the context manager.
        /// </summary>
        public CatalogInfo CurCatalogInfo
        {
            get { return GetValue<CatalogInfo>("CurCatalogInfo"); }
            set { SetValue("CurCatalogInfo", value); }
        }

        private ObservableCollection<BookInfo> _recentBooks;
        public ObservableCollection<BookInfo> RecentBooks
        {
            get { return _recentBooks; }
            set
            {
                _recentBooks = value;
                RaisePropertyChanged("RecentBooks");
            }
        }

        private BookInfo _selectedInRecentBook;
        public BookInfo SelectedInRecentBook
        {
            get { return _selectedInRecentBook; }
            set
            {
                _selectedInRecentBook = value;
                RaisePropertyChanged("SelectedInRecentBook");
                // Every assignment, including the one in GetCatalogList, rebuilds the tree through
                // UpdateBookInfo on the UI dispatcher; assigning null only raises the property
                // change.
                DispatcherInvoke(() => UpdateBookInfo(value));
            }
        }

        private bool _isShowRecentBooks;
        public bool IsShowRecentBooks
        {
            get { return _isShowRecentBooks; }
            set
            {
                _isShowRecentBooks = value;
                RaisePropertyChanged("IsShowRecentBooks");
            }
        }

        private string _bookName;
        public string BookName
        {
            get { return _bookName; }
            set
            {
                _bookName = value;
                RaisePropertyChanged("BookName");
            }
        }

        private string _bookCover;
        public string BookCover
        {
            get { return _bookCover; }
            set
            {
                _bookCover = value;
                RaisePropertyChanged("BookCover");
            }
        }

        private string _subjectId;
        public string SubjectId
        {
            get { return _subjectId; }
            set
            {
                _subjectId = value;
                RaisePropertyChanged("SubjectId");
            }
        }

        private LanguageType _languageType;
        public LanguageType LanguageType
        {
            get { return _languageType; }
            set
            {
                _languageType = value;
                RaisePropertyChanged("LanguageType");
            }
        }

        #endregion
        #region commands


        private ICommand _deleteBookFromRecentCommand;
        public ICommand DeleteBookFromRecentCommand
        {
            get
            {
                // The command parameter must be a book id string; see
                // DeleteBookFromRecentCommand_execute.
                return _deleteBookFromRecentCommand ??
                        (_deleteBookFromRecentCommand = new RelayCommand<object>(DeleteBookFromRecentCommand_execute));
            }
        }

        private ICommand _selectBookCommand;
        public ICommand SelectBookCommand
        {
            get
            {
                return _selectBookCommand ??
                       (_selectBookCommand = new RelayCommand(SelectBookCommand_execute));
            }
        }

        private ICommand _selectCustomBookCommand;
        public ICommand SelectCustomBookCommand
        {
            get
            {
                return _selectCustomBookCommand ??
                       (_selectCustomBookCommand = new RelayCommand(SelectCustomBookCommand_execute));
            }
        }

        #endregion
        private BookCatalogViewModel()
        {
            // Listening to the book-tree refresh message is set up before the first load, so later
            // refresh messages rerun GetCatalogList on this instance.
            if (!_isLoaded)
            {
                _isLoaded = true;
                RegisteMsg();
            }
            GetCatalogList();
            // The language type is read once here and again in Loaded.
            LanguageType = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();
        }

        private void RegisteMsg()
        {
            IMessangerService msgService = CoreFactory.GetInstance().GetMessangerService();
            // Unregistering first keeps this instance from holding two subscriptions to the same
            // message.
            msgService.GetMessanger().UnRegister(SystemMsg.MSG_REFUSHREBOOKTREE, this);
            msgService.GetMessanger().Register(SystemMsg.MSG_REFUSHREBOOKTREE, GetCatalogList, this);
        }

        private void GetCatalogList()
        {
            GetLastTeachmaterialReq req = new GetLastTeachmaterialReq();
            IService<GetLastTeachmaterialReq, GetLastTeachmaterialRsp> lastMaterialService =
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetLastTeachmaterialReq, GetLastTeachmaterialRsp>();
            // Cleared before the request, so CurrentBook is null and any late GetBookPages
            // response is ignored until a book is selected again.
            BookId = string.Empty;
            lastMaterialService.GetJsonData(req, (eventSuccess, resp, ex) =>
            {
                if (eventSuccess)
                {
                    if (resp.serverResult.resultCode == 0)
                    {
                        // Only a successful call with result code 0 and at least one book takes
                        // the normal path; the return skips the catalog notification below.
                        if (resp.bookList != null && resp.bookList.Count > 0)
                        {
                            RecentBooks = new ObservableCollection<BookInfo>(resp.bookList);
                            // The first returned book becomes the selection; its setter triggers
                            // UpdateBookInfo, which builds the tree.
                            SelectedInRecentBook = resp.bookList[0];
                            return; //正常逻辑，普通教材
                        }
                    }
                    else
                    {
                        Log.Write(Log.LogType.Error, string.Format("GetLastTeachmaterial:{0}!", resp.serverResult.resultMessage));
                    }
                }
                // Reached on transport failure, a nonzero result code or an empty book list, so
                // listeners are still told to refresh even though no book was loaded.
                DispatcherUtils.Invoke(() => CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRECATALOG));
            }, true);
        }

        /// <summary>
        /// Resets the displayed book and rebuilds its catalog from one of three sources; null
        /// leaves everything unchanged.
        /// </summary>
        private void UpdateBookInfo(BookInfo book)
        {
            if (book == null)
                return;
            IsShowRecentBooks = false;
            CatalogList.Clear();
            BookId = book.bookId;
            BookName = book.bookName;
            BookCover = book.BookCoverUri;
            SubjectId = book.subjectId;

            // User-defined books carry their catalog inline; without one the tree stays empty and
            // ModifyCatalog is not called.
            if (book.isUserDefinedBook == 1.ToString())
            {
                if (book.catalogList == null)
                {
                    Log.Write(Log.LogType.Error, "自定义书本目录信息为空");
                    return;
                }
                else
                    SetCatalogNodes(book.catalogList, book.catalogId);
            }
            else
            {
                //现先检查缓存中是否已经存在书本目录，有则不重新请求
                BookInfo _book = GetValue<BookInfo>(BookId);
                // Entries are stored under the book id by GetBookPages, so a book opened before
                // reuses its catalog without another request.
                if (_book != null)
                {
                    SetCatalogNodes(_book.catalogList, book.catalogId);
                }
                else
                {
                    GetBookPages(book.bookId, book.catalogId);
                }
            }
        }

        /// <summary>
        /// Loads a book's full catalog asynchronously, caches it under bookId, and builds the tree
        /// only if that book is still current.
        /// </summary>
        private void GetBookPages(string bookId, string catalogId)
        {
            GetBookAllPageReq req = new GetBookAllPageReq() { bookId = bookId };
            IService<GetBookAllPageReq, GetBookAllPageResp> service =
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookAllPageReq, GetBookAllPageResp>();
            service.GetJsonData(req, (eventSuccess, rootObject, args) =>
            {
                if (eventSuccess)
                {
                    if (rootObject.serverResult.resultCode == 0)
                    {
                        try
                        {
                            // Cached before the staleness check, so even a response for a book the
                            // user has already left is kept for the next time it is opened.
                            SetValue(bookId, rootObject.bookCatalog);
                            // Another book was selected while this request was in flight; building
                            // nodes now would mix its catalog into the newer book's tree.
                            if (bookId != BookId)
                                return;
                            SetCatalogNodes(rootObject.bookCatalog.catalogList, catalogId);
                        }
                        catch (Exception e)
                        {
                            // Errors while caching or building nodes are only logged, and the tree
                            // stays empty.
                            Log.Write(Log.LogType.Error, e.Message);
                        }
                    }
                    else
                    {
                        Log.Write(Log.LogType.Error, string.Format("GetBookAllPage:{0}!", rootObject.serverResult.resultMessage));
                    }
                }
                else
                {
                    Log.Write(Log.LogType.Error, "GetBookAllPage:发生异常!");
                }
            }, true);
        }

        /// <summary>
        /// Turns the flat catalog list into BookNode objects, hands them to Bind to form the tree,
        /// selects the node matching catalogId or else the first root, then reports the selection
        /// through ModifyCatalog.
        /// </summary>
        private void SetCatalogNodes(List<CatalogInfo> catalogList, string catalogId)
        {
            List<BookNode> nodes = new List<BookNode>();
            BookNode curNode = null;
            if (catalogList != null)
            {
                for (int i = 0; i < catalogList.Count; i++)
                {
                    BookNode node = new BookNode() { CatalogNode = catalogList[i], IsLeaf = Visibility.Collapsed };
                    // Entries whose parent is the book itself get an empty parent id, which makes
                    // Bind treat them as roots; this changes the CatalogInfo objects, so the
                    // cached catalog is changed too.
                    node.BookId = BookId;
                    //检查书本下级目录是否存在直接子目录，若不存在，置为空
                    if (node.CatalogNode.parentCatalogId == BookId)
                        node.CatalogNode.parentCatalogId = "";
                    // If several entries share this id, the last one in list order is kept.
                    if (node.CatalogNode.catalogId == catalogId)
                    {
                        curNode = node;
                    }
                    nodes.Add(node);
                }
            }

            // Tree changes and selection run on the UI dispatcher because CatalogList and the node
            // flags are bound to the view.
            DispatcherUtils.Invoke(() =>
            {
                if (CatalogList != null)
                {
                    CollectionUtils.AddRange(CatalogList, Bind(nodes));
                }

                if (curNode != null)
                {
                    CurCatalogInfo = CheckChildNode(ref curNode).CatalogNode;
                }
                else
                {
                    // When catalogId is not found (for example null on a first visit), the first
                    // root is used; with no nodes at all CurCatalogInfo keeps its previous value.
                    if (CatalogList != null && CatalogList.Count > 0)
                    {
                        BookNode node = CatalogList[0];

                        CurCatalogInfo = CheckChildNode(ref node).CatalogNode;
                    }
                }
            });
            // ModifyCatalog reports CurCatalogInfo, which the dispatched block above assigns.
            ModifyCatalog();
        }

        /// <summary>
        /// 递归检查下级是否存在章节（跳过只有分册的情况）
        /// </summary>
        /// <param name="node"></param>
        private BookNode CheckChildNode(ref BookNode node)
        {
            // A node without children is the deepest level, so it is selected.
            if (node.Nodes == null || node.Nodes.Count <= 0)
            {
                node.IsExpanded = true;
                node.IsSelected = true;
                return node;
            }
            else
            {
                // A child starting on a different page means this node has content of its own, so
                // it is selected rather than descended into.
                if (node.CatalogNode.pageNum != node.Nodes[0].CatalogNode.pageNum)
                {
                    node.IsExpanded = true;
                    node.IsSelected = true;
                    return node;
                }
                else
                {
                    // Same page as the first child, e.g. a volume on page 5 whose first chapter is
                    // also on page 5: expand it, deselect it, and continue with the chapter; if
                    // the chapter's first section starts on page 7, the chapter is selected.
                    // Through the ref parameter the caller's variable ends up on the selected
                    // node.
                    node.IsExpanded = true;
                    node.IsSelected = false;
                    //检查第一个子节点是否有子节点
                    node = node.Nodes[0];
                    return CheckChildNode(ref node);
                }
            }
        }

        private void DeleteBookFromRecentCommand_execute(object obj)
        {
            string id = (string)obj;
            // The book currently shown cannot be removed; the user gets an error box and nothing
            // is sent.
            if (id.Equals(BookId))
            {
                MsgBoxService.ShowMsg("教材正在使用，不能删除。", "", ShowModes.Error);
                return;
            }
            // Removed locally before the server call; First throws if the id is not in
            // RecentBooks.
            RecentBooks.Remove(RecentBooks.First(o => id.Equals(o.bookId)));
            List<string> bookIdList = new List<string>() { id };
            //发送到服务器
            UnselectBookListReq req = new UnselectBookListReq() { bookIdList = bookIdList, userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount };
            IService<UnselectBookListReq, UnselectBookListRsp> service =
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UnselectBookListReq, UnselectBookListRsp>();
            // The server reply is only logged, and only when the call reports failure with a
            // nonzero result code; the local removal is never rolled back.
            service.GetJsonData(req, (b, o, ex) =>
            {
                if (!b)
                {
                    if (o != null && o.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Error, string.Format("SelectBookList:{0}!", o.serverResult.resultMessage));
                    }
                }
            }, true);
        }

        private void SelectBookCommand_execute()
        {
            var factory = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>(null);
            IBookService bookService = factory.GetBookService();
            // The popup is given RecentBooks, which the book service receives along with its view.
            UserControl uc = bookService.GetSwitchBookView(RecentBooks, false, (StudyFactorChangedArgs)null);
            AiPopupWin.Show(Application.Current.MainWindow, uc, "请选择教材", ModelStatus.ModelUnFreeze, true, false, false, false, false, true, true);
        }

        private void SelectCustomBookCommand_execute()
        {
            var factory = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>(null);
            IBookService bookService = factory.GetBookService();
            UserControl uc = bookService.GetAddCustomizeBookView(RecentBooks, false, (StudyFactorChangedArgs)null);
            // Same flow as SelectBookCommand_execute, but with the add-custom-book view and a
            // localized title.
            AiPopupWin.Show(Application.Current.MainWindow, uc, LanguageFactory.GetStringByKey("GlobalLanguage_AddCustomTextbooks"), ModelStatus.ModelUnFreeze, true, false, false, false, false, true, true);
        }


        /// <summary>
        /// Saves the current catalog as the teacher's last-used position, updates the shared
        /// context, and notifies listeners; it is public, so the view can call it after changing
        /// CurCatalogInfo.
        /// </summary>
        public void ModifyCatalog()
        {
            ModifyLastTeachmaterialReq req = new ModifyLastTeachmaterialReq();
            if (CurCatalogInfo != null)
            {
                req.catalogId = CurCatalogInfo.catalogId;
                if (CurrentBook != null)
                {
                    // The recent-book entry remembers the catalog, so selecting this book again
                    // from RecentBooks starts at the same place.
                    CurrentBook.catalogId = CurCatalogInfo.catalogId;
                }
            }
            else
            {
                // With no catalog selected, the request still goes out with a null catalog id for
                // the current book.
                req.catalogId = null;
            }
            req.teachmaterialId = BookId;

            req.teacherId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            IService<ModifyLastTeachmaterialReq, ModifyLastTeachmaterialRsp> service =
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyLastTeachmaterialReq, ModifyLastTeachmaterialRsp>();
            // Sent without waiting for the reply; the context update and notification below do not
            // depend on the server result.
            service.GetJsonData(req, (b, o, ex) =>
             {
                 if (!b)
                 {
                     if (o != null && o.serverResult.resultCode != 0)
                     {
                         Log.Write(Log.LogType.Error, string.Format("ModifyLastTeachmaterial:{0}!", o.serverResult.resultMessage));
                     }
                 }
             }, true);
            BusinessLaunchCommonFactory.GetInstance().GetContextManager().UpdateCurrentCatalog(CurrentBook, CurCatalogInfo);
            //发送消息通知课件编辑活动
            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                // Posted to the dispatcher rather than invoked, so listeners run after the current
                // UI work finishes; failures to post are only logged.
                DispatcherUtils.BeginInvoke(() => iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRECATALOG));
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, e.StackTrace, "无法发送修改章节消息");
            }
        }

        /// <summary>
        /// Links the flat node list into a tree and returns only the roots. Example: A (no parent),
        /// B (parent A) and C (parent B) give [A] with A.Nodes = [B] and B.Nodes = [C], and A and B
        /// get IsLeaf Visible.
        /// </summary>
        private List<BookNode> Bind(List<BookNode> nodes)
        {
            List<BookNode> resultNodes = new List<BookNode>();
            for (int t = 0; t < nodes.Count; t++)
            {
                if (string.IsNullOrEmpty(nodes[t].CatalogNode.parentCatalogId))
                    resultNodes.Add(nodes[t]);
                else
                {
                    // The search covers the whole flat list, so a parent is found even when it
                    // appears after its child.
                    BookNode parentNode = FindDownward(nodes, nodes[t].CatalogNode.parentCatalogId);
                    // A node whose parent id matches no entry is dropped from the tree without a
                    // log entry.
                    if (parentNode == null)
                        continue;

                    nodes[t].Parent = parentNode;
                    parentNode.Nodes.Add(nodes[t]);
                    // IsLeaf is set to Visible on nodes that gain a child.
                    parentNode.IsLeaf = Visibility.Visible;
                }
            }

            return resultNodes;
        }

        /// <summary>
        /// Depth-first search by catalog id through the list and each node's children; returns the
        /// first match or null.
        /// </summary>
        private BookNode FindDownward(List<BookNode> nodes, string id)
        {
            if (nodes == null) return null;
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].CatalogNode.catalogId == id) return nodes[i];
                BookNode node = FindDownward(nodes[i].Nodes, id);
                if (node != null) return node;
            }
            return null;
        }

        /// <summary>
        /// Re-reads the current language from the language service, as the constructor does once.
        /// </summary>
        public void Loaded()
        {
            LanguageType = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();
        }
    }
}
