/*
 * Loads a book's catalogue and pages for a prepare-log record and shows them in an epub control,
 * keeping the catalogue tree's selection and the shown page in step. SetResourceInfo takes the
 * record from the resource's AddInfo.Reserve and requests all of the book's pages.
 * GetBookCatalogCallBack stores the response, builds the catalogue tree from the flat list,
 * creates an epub2 or epub3 control bound to this view model, and picks a start page. Each change
 * of CurrentPageNum, from the control's two-way binding or a catalogue click, checks the catalogue
 * owning that page and expands its ancestors. _bookResInfo and prepareLogInfo are read by the
 * tree, page and save helpers, so the book callback must have succeeded before those run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Courseware.Controls.View;
using RalmeNix.Courseware.Controls.ViewModel;
using RalmeNix.Courseware.Language;
using RalmeNix.Courseware.Service;
using RalmeNix.JsonModel.Book.GetBookAllPage;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.UpdateMyContent;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.PrepareLog.AddPreparelogInfo;
using RalmeNix.JsonModel.PrepareLog.Enums;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using System.Windows.Data;
using PrepareLogInfo = RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo;
using CatalogInfo = RalmeNix.JsonModel.Book.GetAllBookList.CatalogInfo;
using PageInfo = RalmeNix.JsonModel.Book.GetAllBookList.PageInfo;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.Courseware.ViewModel
{
    /// <summary>
    /// 课本类型资源显示
    /// </summary>
    // The book a courseware or a textbook is built on: the editors' book button (epub2, epub3), the
    // textbook preview of the switch-textbook dialog and the catalogue browser of the prepare centre.
    [ResourceContract(TypeHot = HotType.Courseware, ShowType = ResourceShowType.Dialog, UsageEnvironment = ResourceEnvironment.Editor)]
    [ResourceContract(TypeHot = HotType.StudyBook, ShowType = ResourceShowType.ExShow, UsageEnvironment = ResourceEnvironment.Review)]
    [ResourceContract(TypeHot = HotType.Prepare, ShowType = ResourceShowType.Zip, UsageEnvironment = ResourceEnvironment.LoadView)]
    [ResourceContract(TypeHot = HotType.Normal, ShowType = ResourceShowType.CatalogBrowse, UsageEnvironment = ResourceEnvironment.PrepareNow)]
    public class BrowseCatalogViewModel : ViewModelBase, IResourceViewModel
    {
        #region 字段

        /// <summary>
        /// 课本资源信息
        /// </summary>
        private GetBookAllPageResp _bookResInfo;

        /// <summary>
        /// 备课记录信息
        /// </summary>
        private PrepareLogInfo prepareLogInfo;
        
        #endregion
        #region IResource成员

        /// <summary>
        /// 资源信息
        /// </summary>
        public ResourceInfo ResourceInfo { get; private set; }

        #endregion

        #region 属性

        /// <summary>
        /// Set in the book callback to the book name, followed by " - " and the record's creator
        /// name when that name is not empty.
        /// </summary>
        private string _title;
        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        /// <summary>
        /// 加载画面是否显示
        /// </summary>
        private Visibility _isActive;
        /// <summary>
        /// Set to Visible in SetResourceInfo before the book request and set to Collapsed on the
        /// dispatcher at the start of SetCatalogOpen, so it stays visible until the first catalogue
        /// is opened.
        /// </summary>
        public Visibility IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                RaisePropertyChanged("IsActive");
            }
        }

        /// <summary>
        /// Starts collapsed, and SetResourceInfo only sets it to Collapsed again.
        /// </summary>
        private Visibility _propertyCtrlVisible = Visibility.Collapsed;
        public Visibility PropertyCtrlVisible
        {
            get { return _propertyCtrlVisible; }
            set
            {
                _propertyCtrlVisible = value;
                RaisePropertyChanged("PropertyCtrlVisible");
            }
        }

        /// <summary>
        /// 保存按钮是否可用
        /// </summary>
        private bool _saveButtonEnable;
        /// <summary>
        /// Cleared by SetResourceInfo and by a successful save. The close command asks whether to
        /// save only while this is true. Nothing in this class sets it to true.
        /// </summary>
        public bool SaveButtonEnable
        {
            get { return _saveButtonEnable; }
            set
            {
                _saveButtonEnable = value;
                RaisePropertyChanged("SaveButtonEnable");
            }
        }
        /// <summary>
        /// Shown only when the opened record equals the current courseware and has a catalogue id;
        /// see SetResourceInfo.
        /// </summary>
        private Visibility _newCoursewareVisibility = Visibility.Collapsed;
        public Visibility NewCoursewareVisibility
        {
            get { return _newCoursewareVisibility; }
            set
            {
                _newCoursewareVisibility = value;
                RaisePropertyChanged("NewCoursewareVisibility");
            }
        }

        /// <summary>
        /// 课件目录
        /// </summary>
        private ObservableCollection<CatalogInfo> _catalogList;
        /// <summary>
        /// Holds only the top-level catalogues; deeper ones are reached through each item's
        /// ChildrenList. The getter creates an empty collection on first use, so the tree helpers
        /// can enumerate it before the book loads. SetCatalogTree fills this collection in place,
        /// so no property change is raised for the fill.
        /// </summary>
        public ObservableCollection<CatalogInfo> CatalogList
        {
            get {return _catalogList ?? (_catalogList = new ObservableCollection<CatalogInfo>());}
            set
            {
                _catalogList = value;
                RaisePropertyChanged("CatalogList");
            }
        }

        /// <summary>
        /// 当前显示内容
        /// </summary>
        private UserControl _epubControl;
        /// <summary>
        /// Replaced on the dispatcher in SetOpenBook by an Epub2Book or an Epub3PageView, and set
        /// to null in Dispose.
        /// </summary>
        public UserControl EpubControl
        {
            get { return _epubControl; }
            set
            {
                _epubControl = value;
                RaisePropertyChanged("EpubControl");
            }
        }

        private string _contentKey;
        /// <summary>
        /// Copied from the response's bookCatalog.contentKey in BuildBookData, and bound only into
        /// the epub2 control.
        /// </summary>
        public string ContentKey
        {
            get { return _contentKey; }
            set
            {
                _contentKey = value;
                RaisePropertyChanged("ContentKey");
            }
        }

        private int _currentPageNum;
        /// <summary>
        /// The page shown by the epub control, numbered from 1 as in BuildBookData. It is written
        /// by the control through a two-way binding, by catalogue clicks and by the book callback.
        /// </summary>
        public int CurrentPageNum
        {
            get { return _currentPageNum; }
            set
            {
                // The equality check keeps a value that the two-way binding writes back from
                // opening the catalogue tree a second time.
                if (_currentPageNum == value)
                    return;

                // The new value is stored before the lookup. When no catalogue lists this page,
                // the value is kept but PropertyChanged is not raised and the tree is left as it
                // was. Example: setting 12 when a section's pageInfoList holds "12" checks that
                // section, expands its ancestors, then notifies.
                _currentPageNum = value;

                CatalogInfo catalog = FindCatalogByPageId(CatalogList, _currentPageNum);
                if (null == catalog)
                {
                    return;
                }
                SetCatalogOpen(catalog);
                RaisePropertyChanged("CurrentPageNum");
            }
        }

        private ObservableCollection<BookPageViewModel> _bookPageViewList;
        /// <summary>
        /// Page view models for the epub2 control, padded to an even count in BuildBookData.
        /// Assigning the same collection instance raises nothing.
        /// </summary>
        public ObservableCollection<BookPageViewModel> BookPageViewList
        {
            get { return _bookPageViewList ?? (_bookPageViewList = new ObservableCollection<BookPageViewModel>()); }
            set { 
                if(_bookPageViewList == value)
                {
                    return;
                }
                _bookPageViewList = value;
                RaisePropertyChanged("BookPageViewList");
                 }
        }

        private ObservableCollection<BookPageViewModel> _bookPageList;
        /// <summary>
        /// Page view models for the epub3 control, one for each page with no padding.
        /// </summary>
        public ObservableCollection<BookPageViewModel> BookPageList
        {
            get { return _bookPageList ?? (_bookPageList = new ObservableCollection<BookPageViewModel>()); }
            set {
                 if(_bookPageList == value)
                {
                    return;
                }
                _bookPageList = value;
                RaisePropertyChanged("BookPageList");
            }
        }

        private ICommand _closeCommand;
        /// <summary>
        /// 关闭
        /// </summary>
        public ICommand CloseCommand { get { return _closeCommand ?? (_closeCommand = new RelayCommand(CloseCommandExecute)); } }
        /// <summary>
        /// When there are unsaved changes the user is asked first. OK starts the save and returns
        /// without closing the resource. Cancel, or no pending changes, falls through and closes
        /// the resource when one is set.
        /// </summary>
        private void CloseCommandExecute()
        {
            if (SaveButtonEnable)
            {
                MsgResult msgResult = MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_ConfirmUpdateBook, MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ShowDlg);
                if (msgResult == MsgResult.OK)
                {
                    SaveBookCommandExecute();
                    return;
                }
            }
            if (null != this.ResourceInfo)
                this.ResourceInfo.Close();
        }

        private ICommand _saveBookCommand;
        public ICommand SaveBookCommand { get { return _saveBookCommand ?? (_saveBookCommand = new RelayCommand(SaveBookCommandExecute)); } }
        /// <summary>
        /// Sends the update request built from the loaded book. On success it reports the result
        /// and disables the save button. On failure it reports the failure and leaves the button
        /// enabled, so closing will ask again.
        /// </summary>
        private void SaveBookCommandExecute()
        {
            var jsonService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdateMyContentReq, UpdateMyContentResp>();
            jsonService.GetJsonData(GetUpdateBookReq(), (b, resp, arg3) =>
            {
                if (!b)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_UpdateBookFail, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ShowDlg);
                }
                else
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_UpdateBookSuccess, MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.ShowDlg);
                    SaveButtonEnable = false;
                }
            }, true);
        }

        private ICommand _addPrepareLogCommand;
        public ICommand AddPrepareLogCommand { get { return _addPrepareLogCommand ?? (_addPrepareLogCommand = new RelayCommand(AddPrepareLogCommandExecute)); } }
        /// <summary>
        /// Adds a prepare log for the current page. A failed request returns silently. On success a
        /// usage record is submitted and a resource-list refresh message is posted to the
        /// dispatcher. Exceptions raised anywhere in the callback are logged and not rethrown.
        /// </summary>
        private void AddPrepareLogCommandExecute()
        {
            var jsonService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddPreparelogInfoReq, AddPreparelogInfoResp>();
            jsonService.GetJsonData(GetAddPrepareReq(), (b, resp, arg3) =>
            {
                try
                {
                    if (!b)
                    {
                        return;
                    }
                    else
                    {
                        IRecordCommonService service = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                        SubmitUseRecordCommonReq req = service.GetReq(RecordCommonType.BankDuJvensi);//有书读点击新建（+）按钮
                        // First() needs GetReq to return at least one usage record. Otherwise the
                        // exception is caught and logged by the outer handler, and no refresh
                        // message is sent.
                        req.useRecordList.First().actionType = "3";
                        service.SubmitRecordCommon(RecordCommonType.BankDuJvensi, req);//有书读点击新建（+）按钮

                        IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
                        try
                        {
                            // The inner catch covers only the posting of the refresh message, so a
                            // failure there is logged with its stack trace and the rest of the
                            // callback still counts as having run.
                            DispatcherUtils.BeginInvoke(() => iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE));
                        }
                        catch (Exception ex)
                        {
                            Log.Write(Log.LogType.Error, ex.StackTrace, "无法刷新资源列表", "");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex, "AddPrepareLogCommandExecute", "");
                }
            }, true);
        }


        /// <summary>
        /// 鼠标单击目录项命令
        /// </summary>
        private ICommand _itemClickCommand;
        public ICommand ItemClickCommand { get { return _itemClickCommand ?? (_itemClickCommand = new RelayCommand<CatalogInfo>(ItemClickCommandExecute)); } }
        /// <summary>
        /// Items with no page number, or with one that is not an integer, are ignored. The
        /// catalogue that is opened is the one found by page, which can differ from the clicked
        /// item when several catalogues share a page.
        /// </summary>
        private void ItemClickCommandExecute(CatalogInfo selItem)
        {
            if (selItem == null || selItem.pageNum == null)
                return;
            int pageNum;
            if (!int.TryParse(selItem.pageNum, out pageNum))
            {
                return;
            }

            CatalogInfo catalog = FindCatalogByPageId(CatalogList, pageNum);
            if (null == catalog)
            {
                return;
            }

            // Example: page 5 is showing and section A's pageInfoList holds "5". Clicking item B,
            // whose pageNum is "5", finds A again, so A is re-checked and the tree snaps back to
            // A. When the page differs, setting CurrentPageNum does the opening. Clicking A itself
            // on page 5 does nothing.
            if (catalog.catalogId != selItem.catalogId && Object.Equals(CurrentPageNum, pageNum))
            {
                //当前页面没发生变化，却发生了选中了其它目录的结果。
                SetCatalogOpen(catalog);
                RaisePropertyChanged("CurrentPageNum");
            }
            else if (!Object.Equals(CurrentPageNum, pageNum))
                CurrentPageNum = pageNum;
        }

        /// <summary>
        /// 设置资源信息
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Stored before the checks, so the close command can still close a resource that has
            // no prepare-log record. Without such a record, no book is requested and the view
            // stays empty.
            ResourceInfo = resourceInfo;
            if (resourceInfo == null
                || resourceInfo.AddInfo == null)
                return;

            // Any Reserve object that is not a PrepareLogInfo gives null here and ends setup.
            prepareLogInfo = resourceInfo.AddInfo.Reserve as PrepareLogInfo;

            if (prepareLogInfo == null)
                return;
            SaveButtonEnable = false;
            IsActive = Visibility.Visible;
            PropertyCtrlVisible = Visibility.Collapsed;

            //课件在列表中的第一个，且课件id有值则显示新建课件的按钮。
            bool bLib = prepareLogInfo.Equals(ContextService.AddInDataCtx.CurrentCourseware);
            // The catalogue id test only decides the new-courseware button; the page lookup in the
            // callback also copes with an empty id.
            bool bNew =  !string.IsNullOrEmpty(prepareLogInfo.catalogId);
            if (bLib && bNew)
                NewCoursewareVisibility = Visibility.Visible;
            else
                NewCoursewareVisibility = Visibility.Collapsed;

            //根据书ID获取相应书信息。
            var bookReq = new GetBookAllPageReq { bookId = prepareLogInfo.bookId };
            var jsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookAllPageReq, GetBookAllPageResp>();
            // The response is handled by GetBookCatalogCallBack, which builds the tree, the
            // control and the start page.
            jsonDataService.GetJsonData(bookReq, GetBookCatalogCallBack, true);
        }

        /// <summary>
        /// 获取图书分页内容
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="resp"></param>
        /// <param name="arg3"></param>
        private void GetBookCatalogCallBack(bool isSuccess, GetBookAllPageResp resp, Exception arg3)
        {
            // On failure, any server message is shown and the resource is closed, so the view is
            // never left with a null _bookResInfo after a failed load.
            if (!isSuccess)
            {
                if (resp != null)
                {
                    if (resp.serverResult != null && !string.IsNullOrEmpty(resp.serverResult.resultMessage))
                    {
                        string msgTitle = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt;
                        MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.OK, msgTitle, ShowModes.ShowDlg);
                    }
                }
                if (null != ResourceInfo)
                {
                    ResourceInfo.Close();
                }
                return;
            }
            _bookResInfo = resp;
            // prepareLogInfo was set by SetResourceInfo before this request was made.
            if (!string.IsNullOrEmpty(prepareLogInfo.createUserName))
            {
                Title = String.Format("{0} - {1}", _bookResInfo.bookCatalog.bookName, prepareLogInfo.createUserName);
            }
            else
            {
                Title = _bookResInfo.bookCatalog.bookName;
            }
            
            IRecordCommonService service = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            // Records that the book was opened; a null request is passed for this record type.
            service.SubmitRecordCommon(RecordCommonType.OpenBook, null);

            //给目录树赋值
            DispatcherUtils.Invoke(SetCatalogTree);

            // Runs after the tree is built, because the page selection below needs CatalogList and
            // the control must exist for the page binding.
            SetOpenBook(resp);

            // Blocks the thread running this callback for two seconds between creating the control
            // and setting the start page.
            Thread.Sleep(2000);


            //给课件页面赋值
            //根据课件主页ID得到显示的课件页(找本课件的主页)
            string pageNum = FindPageNumByCatalogId(CatalogList, prepareLogInfo.catalogId);
            // The starting page is the page of the record's catalog. Without one, the first
            // top-level catalog, or its first descendant that has pages, is used. An empty tree
            // sets no page, and int.Parse throws if pageNum is not numeric.
            if (!string.IsNullOrEmpty(pageNum))
                CurrentPageNum = int.Parse(pageNum);
            else if (CatalogList.Count > 0)
            {
                // Example: when the first chapter has no pages, GetSelectCatalog moves to its
                // first child, and then down again, until it reaches a catalogue that has pages or
                // has no children. Its pageNum then becomes the start page.
                CatalogInfo catalogInfoTemp = CatalogList[0];
                GetSelectCatalog(ref catalogInfoTemp);
                CurrentPageNum = int.Parse(catalogInfoTemp.pageNum);
            }
        }

        /// <summary>
        /// 设置左侧的目录树
        /// </summary>
        private void SetCatalogTree()
        {
            // Runs on the dispatcher because CatalogList is bound to the view. A catalogue is
            // top-level when its parent id is empty or equals the book id. Every other catalogue
            // is appended to the ChildrenList of its parent, which is searched only in the tree
            // built so far, so each parent must come before its children in catalogList.
            if (!(_bookResInfo.bookCatalog != null
                && _bookResInfo.bookCatalog.catalogList != null
                && _bookResInfo.bookCatalog.catalogList.Count > 0))
                return;

            // The catalogue that matches the current courseware's catalogue id gets its task-page
            // marker shown.
            foreach (CatalogInfo catalog in _bookResInfo.bookCatalog.catalogList)
            {
                //本课件
                if (ContextService.AddInDataCtx.CurrentCourseware != null && !string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.catalogId)
                    && ContextService.AddInDataCtx.CurrentCourseware.catalogId == catalog.catalogId)
                    catalog.IsTaskpageVisibility = Visibility.Visible;
                if (string.IsNullOrEmpty(catalog.parentCatalogId) || _bookResInfo.bookCatalog.bookId.Equals(catalog.parentCatalogId))
                {
                    CatalogList.Add(catalog);
                }
                else
                {
                    CatalogInfo parentCatalog = FindParentCatalog(CatalogList, catalog.parentCatalogId);
                    parentCatalog.ChildrenList.Add(catalog);
                }
            }
        }

        /// <summary>
        /// 按照级等关系查询目录，把查出来的父对象返回
        /// </summary>
        /// <param name="catalogTree"></param>
        /// <param name="parentCatalogId"></param>
        /// <returns></returns>
        private CatalogInfo FindParentCatalog(ObservableCollection<CatalogInfo> catalogTree, string parentCatalogId)
        {
            // Depth-first and pre-order: each catalogue is compared before its children are
            // searched, and the first match in tree order is returned. Null is returned for an
            // empty tree, an empty id or an id that is not found.
            if (catalogTree == null || catalogTree.Count <= 0)
                return null;

            if (string.IsNullOrEmpty(parentCatalogId))
                return null;

            foreach (CatalogInfo catalog in catalogTree)
            {
                if (catalog.catalogId == parentCatalogId)
                    return catalog;

                CatalogInfo parentCatalog = FindParentCatalog(catalog.ChildrenList, parentCatalogId);
                if (parentCatalog != null)
                    return parentCatalog;
            }
            return null;
        }

        /// <summary>
        /// 打开书本
        /// </summary>
        /// <param name="resp"></param>
        private void SetOpenBook(GetBookAllPageResp resp)
        {
            //打开电子书
            var epubType = _bookResInfo.bookCatalog.epubType;

            // epubType "1" builds the page list with blank-page padding for the flipping epub2
            // control. "3" builds the plain list for the epub3 view. Any other value creates no
            // control.
            if (epubType.Equals("1"))//Epub2静态翻书形式
            {
                BuildBookData(true, resp);

                //主线程加载
                DispatcherUtils.Invoke(() =>
                {
                    EpubControl = new Epub2Book { Name = "epub2Book" };
                    // The bindings give only a path and no source, so they resolve against the
                    // control's DataContext.
                    var dataBind = new Binding("BookPageViewList");
                    BindingOperations.SetBinding(EpubControl, Epub2Book.DataListProperty, dataBind);
                    var contentKeyBind = new Binding("ContentKey");
                    BindingOperations.SetBinding(EpubControl, Epub2Book.ContentKeyProperty, contentKeyBind);
                    // Two-way, so page turns inside the control write CurrentPageNum back and move
                    // the catalogue selection with them.
                    var currentPageBind = new Binding("CurrentPageNum") { Mode = BindingMode.TwoWay };
                    BindingOperations.SetBinding(EpubControl, Epub2Book.CurrentPageNumProperty, currentPageBind);
                });
            }
            else if (epubType.Equals("3"))//静态图片形式
            {
                BuildBookData(false, resp);

                //主线程加载
                DispatcherUtils.Invoke(() =>
                {
                    EpubControl = new Epub3PageView { Name = "epub3View" };
                    var dataBind = new Binding("BookPageList");
                    BindingOperations.SetBinding(EpubControl, Epub3PageView.PageDataListProperty, dataBind);
                    // Two-way for the same reason as in the epub2 branch.
                    var currentPageBind = new Binding("CurrentPageNum") { Mode = BindingMode.TwoWay };
                    BindingOperations.SetBinding(EpubControl, Epub3PageView.CurrentPageNumProperty, currentPageBind);
                });
            }
        }
        /// <summary>
        /// 校验列表中是否有资源需要下载（课程表留此方法  后续未重构框架之前均返回false，不作下载校验）
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            // Always false, so no download check is made for this resource.
            return false;
        }

        #endregion
        /// <summary>
        /// Runs base cleanup first, then drops the epub control. For a loaded book that is not
        /// epub2, it broadcasts a courseware refresh message. Epub2 books and books that never
        /// loaded send nothing.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();

            EpubControl = null;
            if (_bookResInfo != null && _bookResInfo.bookCatalog != null)
            {
                var epubType = _bookResInfo.bookCatalog.epubType;
                if (epubType.Equals("1"))//Epub2静态翻书形式
                    return;

                var iMsgr = CoreFactory.GetInstance().GetMessangerService();
                iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRECOURSEWARE);
            }
        }

        /// <summary>
        /// 根据书本分页内容生成翻页对象集合
        /// </summary>
        /// <param name="isEpub2"></param>
        /// <param name="resp"></param>
        private void BuildBookData(bool isEpub2, GetBookAllPageResp resp)
        {
            // Without a book id on the record, neither page list nor ContentKey is set.
            string bookId = prepareLogInfo.bookId;
            if (string.IsNullOrEmpty(bookId))
                return;
            // BookService.GetPages turns the response into an ordered page list, and positions in
            // that list give the page numbers.
            List<PageInfo> pageInfoList = BookService.GetPages(bookId, resp);

            ContentKey = resp.bookCatalog.contentKey;

            var viewList = new List<BookPageViewModel>();
            if (isEpub2)
            {
                string preparelogTypeStr = EnumUtils.EnumToString(PreparelogTypeEnum.epub2);
                // Page view models are numbered from 1 by their position in the list, so number i
                // holds pageInfoList[i - 1].
                for (int i = 1; i <= pageInfoList.Count; i++)
                {
                    var pageViewModel = new BookPageViewModel(i, bookId, preparelogTypeStr) { CurPageInfo = pageInfoList[i - 1] };
                    viewList.Add(pageViewModel);
                }
                // An odd page count gets one extra blank page marked IsFake, so the pages always
                // fill whole spreads. Example: 7 pages give 8 view models, and number 8 is the
                // blank one.
                if (pageInfoList.Count % 2 == 1)
                {
                    var fakePageViewModel = new BookPageViewModel(viewList.Count + 1, bookId, preparelogTypeStr) { IsFake = true };//补了一个空白页
                    viewList.Add(fakePageViewModel);
                }

                BookPageViewList = viewList.ToObservableCollection();
            }
            else
            {
                var preparelogTypeStr = EnumUtils.EnumToString(PreparelogTypeEnum.epub3);
                for (int i = 1; i <= pageInfoList.Count; i++)
                {
                    var pageViewModel = new BookPageViewModel(i, bookId, preparelogTypeStr) { CurPageInfo = pageInfoList[i - 1] };
                    viewList.Add(pageViewModel);
                }

                BookPageList = viewList.ToObservableCollection();
            }
        }

        /// <summary>
        /// 选中指定的目录并打开本目录包含的所有页面
        /// </summary>
        /// <param name="catalog"></param>
        private void SetCatalogOpen(CatalogInfo catalog)
        {
            // Hides the loading indicator, picks the catalogue to show, then collects that
            // catalogue and its ancestors. Every check and expansion in the tree is cleared before
            // the path to the chosen catalogue is opened again.
            DispatcherUtils.Invoke(() =>
            {
                IsActive = Visibility.Collapsed;
            });

            CatalogInfo tempObj = catalog;
            GetSelectCatalog(ref tempObj);

            // The list begins with the chosen catalogue and ancestors are appended after it, so
            // the last element is the top-level ancestor. OpenCatalog reads the list from that
            // end.
            List<CatalogInfo> catalogList = new List<CatalogInfo> { tempObj };
            FindParentCatalog(tempObj.parentCatalogId, ref catalogList);
            //清空目录树
            CloseCatalog(CatalogList);
            OpenCatalog(CatalogList, ref catalogList);
        }

        private void GetSelectCatalog(ref CatalogInfo catalog)
        {
            // A top-level catalogue, or one with no id, is kept when it has pages. A catalogue
            // with no pages but with children is replaced by its first child, and the test repeats
            // there. Every other case leaves the catalogue unchanged. Example: chapter C has no
            // pages and its first section S has pages, so S is chosen.
            bool isCanEmptyPage = string.IsNullOrEmpty(catalog.catalogId) || catalog.parentCatalogId == _bookResInfo.bookCatalog.bookId;
            if (isCanEmptyPage && catalog.pageInfoList != null && catalog.pageInfoList.Count > 0)
                return;

            if (catalog.pageInfoList == null || catalog.pageInfoList.Count <= 0)
            {
                if (catalog.ChildrenList != null && catalog.ChildrenList.Count > 0)
                {
                    catalog = catalog.ChildrenList[0];
                    GetSelectCatalog(ref catalog);
                }
            }
        }

        /// <summary>
        /// Walks the flat catalogue list upward by parent id, appending each ancestor, until the id
        /// is empty, equals the book id or is not in the list. Example: section S whose parent is
        /// C, whose parent is the book, gives [S, C].
        /// </summary>
        private void FindParentCatalog(string catalogId, ref List<CatalogInfo> list)
        {
            if (string.IsNullOrEmpty(catalogId) || catalogId == _bookResInfo.bookCatalog.bookId)
                return;
            //验证目录表中是否有catalogId
            var hasId = _bookResInfo.bookCatalog.catalogList.Any(catalogInfo => catalogInfo.catalogId == catalogId);
            if (!hasId)
                return;//没有catalogId的数据

            foreach (CatalogInfo catalog in _bookResInfo.bookCatalog.catalogList)
            {
                if (catalog.catalogId == catalogId)
                {
                    list.Add(catalog);
                    FindParentCatalog(catalog.parentCatalogId, ref list);
                }
            }
        }

        /// <summary>
        /// 关闭所有目录
        /// </summary>
        /// <param name="catalogTree"></param>
        private void CloseCatalog(ICollection<CatalogInfo> catalogTree)
        {
            // Clears the check mark and the expansion on every catalogue at every depth.
            if (catalogTree == null || catalogTree.Count <= 0)
                return;

            foreach (CatalogInfo catalog in catalogTree)
            {
                catalog.IsChecked = false;
                catalog.IsExpanded = false;
                CloseCatalog(catalog.ChildrenList);
            }
        }

        /// <summary>
        /// 打开指定目录
        /// </summary>
        /// <param name="catalogTree"></param>
        /// <param name="list"></param>
        private void OpenCatalog(ICollection<CatalogInfo> catalogTree, ref List<CatalogInfo> list)
        {
            // Matches the last element of the list among this level's catalogues and removes it.
            // The final element to be matched is checked, and each one before it is expanded. The
            // search then continues among the matched catalogue's children. Example: with [S, C],
            // C is found at the top level and expanded, then S is found among C's children and
            // checked.
            if (catalogTree == null || catalogTree.Count <= 0)
                return;

            if (list == null || list.Count <= 0)
                return;

            CatalogInfo firstCatalog = list[list.Count - 1];
            foreach (CatalogInfo catalog in catalogTree)
            {
                if (catalog.catalogId == firstCatalog.catalogId)
                {
                    list.Remove(firstCatalog);
                    if (list == null || (list.Count <= 0))
                    {
                        catalog.IsChecked = true;
                    }
                    else
                    {
                        catalog.IsExpanded = true;
                    }
                    OpenCatalog(catalog.ChildrenList, ref list);
                }
            }
        }

        /// <summary>
        /// 按照级等关系查询目录，把查出来的最小的子目录返回
        /// </summary>
        /// <param name="catalogTree"></param>
        /// <param name="pageId"></param>
        /// <param name="bCanEmptyPage">能否用空白页面</param>
        /// <returns></returns>
        private CatalogInfo FindCatalogByPageId(ICollection<CatalogInfo> catalogTree, int pageId, bool bCanEmptyPage = false)
        {
            // Pre-order search that returns the first catalogue whose pageInfoList holds the page
            // number as an invariant-culture string. A parent listing the page wins over its
            // children. With bCanEmptyPage, a catalogue's own pageNum also counts. Every call in
            // this class uses false.
            if (catalogTree == null || catalogTree.Count <= 0)
                return null;

            foreach (CatalogInfo catalog in catalogTree)
            {
                if (bCanEmptyPage && catalog.pageNum == pageId.ToString(CultureInfo.InvariantCulture))
                    return catalog;

                if (catalog.pageInfoList != null)
                {
                    foreach (PageInfo pageInfo in catalog.pageInfoList)
                    {
                        if (pageInfo.pageNum == pageId.ToString(CultureInfo.InvariantCulture))
                            return catalog;
                    }
                }
                if (catalog.ChildrenList != null)
                {
                    CatalogInfo childrenCatalog = FindCatalogByPageId(catalog.ChildrenList, pageId, bCanEmptyPage);
                    if (childrenCatalog != null)
                        return childrenCatalog;
                }
            }
            return null;
        }

        /// <summary>
        /// 按照级等关系查询目录，把查出来的最小的子目录的PageNum返回
        /// </summary>
        /// <param name="catalogTree"></param>
        /// <param name="catalogId"></param>
        /// <returns></returns>
        private string FindPageNumByCatalogId(ObservableCollection<CatalogInfo> catalogTree, string catalogId)
        {
            // Returns the pageNum of the first catalogue in depth-first order with this id. The
            // result is null when the tree is empty, the id is empty or nothing matches, and it
            // may also be null or empty when the matched catalogue has no page number.
            if (catalogTree == null || catalogTree.Count <= 0)
                return null;
            if (string.IsNullOrEmpty(catalogId))
                return null;

            foreach (CatalogInfo catalog in catalogTree)
            {
                if (catalog.catalogId == catalogId.ToString(CultureInfo.InvariantCulture))
                {
                    return catalog.pageNum;
                }
                string pageNum = FindPageNumByCatalogId(catalog.ChildrenList, catalogId);
                if (pageNum != null)
                    return pageNum;
            }
            return null;
        }

        /// <summary>
        /// 获取学课表名称
        /// </summary>
        /// <returns></returns>
        string GetPreparelogName()
        {
            // The name is the teach-type text, then "-" and the current page's catalogue name when
            // one is found, then "-" and the current time as HHmm. Names over 50 characters have
            // the catalogue name shortened to fit. Example: a 4-character prefix and a
            // 60-character catalogue name give 70 characters, 10 without the catalogue name, so it
            // is cut to 40 and the result is 50 characters.
            string name = LanguageFactory.LanguageKeys.CourseWare_TeachType;
            CatalogInfo catalog = FindCatalogByPageId(CatalogList, CurrentPageNum);
            name += (catalog != null ? "-" + catalog.catalogName : "");
            name = name + "-" + DateTime.Now.ToString("HHmm");
            if (name.Length > 50 && catalog != null)
            {
                string catalogName = catalog.catalogName;
                string nameWithoutCatalog = name.Replace(catalogName, "");

                int maxCatalogName = 50 - nameWithoutCatalog.Length;
                catalogName = catalogName.Substring(0, maxCatalogName);
                name = name.Replace(catalog.catalogName, catalogName);
            }
            return name;
        }

        /// <summary>
        /// 获取添加备课记录请求协议
        /// </summary>
        /// <returns></returns>
        AddPreparelogInfoReq GetAddPrepareReq()
        {
            // Copies book, school section, subject, grade, term and share range from the current
            // courseware. The catalogue comes from the page now showing, and is "" when no
            // catalogue owns that page. A courseware epubType of "2" gives the epub3 log type, and
            // any other value gives epub2.
            PrepareLogInfo curCourseware = ContextService.AddInDataCtx.CurrentCourseware;
            var req = new AddPreparelogInfoReq();
            req.prepareLogInfo = new RalmeNix.JsonModel.PrepareLog.AddPreparelogInfo.PrepareLogInfo();
            req.prepareLogInfo.bookId = curCourseware.bookId;
            CatalogInfo catalog = FindCatalogByPageId(CatalogList, CurrentPageNum, false);
            req.prepareLogInfo.catalogId = catalog != null ? catalog.catalogId : "";
            req.prepareLogInfo.schoolSection = curCourseware.schoolSection;
            req.prepareLogInfo.subjectId = curCourseware.subjectId;
            req.prepareLogInfo.gradeId = curCourseware.gradeId;
            req.prepareLogInfo.termId = curCourseware.termId;
            req.prepareLogInfo.preparelogName = GetPreparelogName();
            req.prepareLogInfo.preparelogType = curCourseware.epubType=="2"?EnumUtils.EnumToString(PreparelogTypeEnum.epub3) : EnumUtils.EnumToString(PreparelogTypeEnum.epub2) ;
            req.prepareLogInfo.shareRange = curCourseware.shareRange;
            
            return req;
        }

        /// <summary>
        /// 获取修改课件请求协议
        /// </summary>
        /// <returns></returns>
        UpdateMyContentReq GetUpdateBookReq()
        {
            // Built entirely from the loaded book response, so it needs a successful
            // GetBookCatalogCallBack. contentNo receives the book id, author the creator id and
            // schoolSection the catalogue's paragraphId.
            var req = new UpdateMyContentReq();
            req.content = new Content();
            req.content.contentNo = _bookResInfo.bookCatalog.bookId;
            req.content.contentId = _bookResInfo.bookCatalog.contentId;
            req.content.name = _bookResInfo.resourcesName;
            req.content.shareRange = _bookResInfo.shareRange;
            req.content.encryptStatus = _bookResInfo.bookCatalog.encryptStatus;
            req.content.status = _bookResInfo.bookCatalog.status;
            req.content.contentType = _bookResInfo.contentType;
            req.content.subContentType = _bookResInfo.subContentType;
            req.content.mediaformat = _bookResInfo.bookCatalog.mediaformat;
            req.content.subMediaFormat = _bookResInfo.bookCatalog.subMediaFormat;
            req.content.description = _bookResInfo.bookCatalog.description;
            req.content.author = _bookResInfo.creatorId;
            req.content.epubType = _bookResInfo.bookCatalog.epubType;
            req.content.schoolSection = _bookResInfo.bookCatalog.paragraphId;
            req.content.subjectId = _bookResInfo.bookCatalog.subjectId;
            req.content.grade = _bookResInfo.bookCatalog.gradeId;
            req.content.term = _bookResInfo.bookCatalog.termId;

            return req;
        }
    }
}
