/*
 * Lets the user pick textbooks in a popup, using a study-factor query control to filter a paged
 * book list held by SwitchTextBookViewModel. The constructor builds the view model, but the
 * DataContext, query data and first load are only set in the Loaded handler; the Unloaded handler
 * disposes everything. Most list reloads go through UpdateBookData with the
 * SearchBegin/SearchEnded pair, which shows and hides the progress indicator. Checkbox handlers
 * keep CurSelectBook and CurSelectBookList in step, and the preview, edit, delete and sync
 * commands act on the row's BookInfo. Save calls ChooseTeachBook and, on success, closes the host
 * AiPopWin and asks for the textbook tree to be refreshed.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AddinService;
using AddinService.EventArgs.CommonUIControl;
using AddinService.Enum;
using AddinService.Message;
using AddinService.Interface.BusinessFramework;
using RalmeNix.Core;
using RalmeNix.Core.Model;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.CommonUIControl.BookList;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Courseware.ViewModel;
using RalmeNix.JsonModel.Book.GetBookAllPage;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.UIResources.Controls;
using RalmeNix.Courseware.Service;
using RalmeNix.Courseware.Language;
using RalmeNix.JsonModel.ResourceOperate.deleteMyContent;
using RalmeNix.JsonModel.Public.Enum;

#endregion

namespace RalmeNix.Courseware.View
{
    public partial class SwitchTextBookView
    {
        #region Field

        /// <summary>
        /// Created once in AddEvent during construction, and read by every handler. After Dispose
        /// it holds a disposed view model whose PropertyChanged handler has already been removed.
        /// </summary>
        private SwitchTextBookViewModel _viewModel;
        /// <summary>
        /// Backing fields for the command properties below. Each is created the first time its
        /// property is read and then reused.
        /// </summary>
        private ICommand _browserBookCommand;
        private ICommand _editBookCommand;
        private ICommand _deleteBookCommand;
        private ICommand _loadMoreCommand;
        private ICommand _syncBookCommand;

        #endregion

        #region Constructr

        /// <summary>
        ///     构造函数
        /// </summary>
        public SwitchTextBookView(ObservableCollection<BookInfo> RecentBooks, bool isIntelligenceTestSelecteBook = false,
            StudyFactorChangedArgs currentSearchCondition = null)
        {
            // Must run before AddEvent, which attaches Click handlers to btnUpload, btnSave and
            // btnCancel; those named elements exist only after InitializeComponent.
            InitializeComponent();
            // Passes all three constructor arguments through to build the view model.
            this.AddEvent(RecentBooks, isIntelligenceTestSelecteBook, currentSearchCondition);
            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            // Subscribes to run-type change messages with this view as the recipient, so a mode
            // switch reloads the list through RunTypeChanged.
            iMsgr.GetMessanger().Register<RunType>(SystemMsg.MSG_RUNTYPE_CHANGED, RunTypeChanged, this);
        }

        /// <summary>
        ///     运行模式改变消息
        /// </summary>
        /// <param name="runType"></param>
        protected void RunTypeChanged(RunType runType)
        {
            // Runs the reload through DispatcherUtils.BeginInvoke rather than inline in the
            // message callback.
            DispatcherUtils.BeginInvoke(
                () =>
                {
                    // Copies the current keyword into the view model first, so the reload keeps
                    // the search text. Passing false matches every reload except
                    // LoadMoreCommand_Execute, the only caller that passes true, which it does
                    // after advancing CurPageIndex.
                    _viewModel.SearchBookName = this.AtbBookName.KeyWords;
                    _viewModel.UpdateBookData(
                                new InvokeContext(SearchBegin, SearchEnded)
                                , false);
                });
        }
        #endregion

        #region Method

        /// <summary>
        /// Creates the view model and attaches handlers. RemoveEvent detaches the same set (Loaded,
        /// Unloaded, three button clicks, PropertyChanged), so a handler added here must also be
        /// removed there.
        /// </summary>
        private void AddEvent(ObservableCollection<BookInfo> RecentBooks, bool isIntelligenceTestSelecteBook = false,
            StudyFactorChangedArgs currentSearchCondition = null)
        {
            _viewModel = new SwitchTextBookViewModel(RecentBooks, isIntelligenceTestSelecteBook, currentSearchCondition);
            this.Loaded += this.UcSwitchTextBookView_Loaded;
            this.Unloaded += this.UcSwitchTextBookView_Unloaded;
            btnUpload.Click += btnUpload_Click;
            btnSave.Click += btnSave_Click;
            btnCancel.Click += btnCancel_Click;

            // Routes view-model property changes to Model_PropertyChanged, which shows or hides
            // the save button.
            _viewModel.PropertyChanged += this.Model_PropertyChanged;
        }

        /// <summary>
        /// Mirrors AddEvent; it is called last in Dispose, after the view model has been disposed.
        /// </summary>
        private void RemoveEvent()
        {
            this.Loaded -= this.UcSwitchTextBookView_Loaded;
            this.Unloaded -= this.UcSwitchTextBookView_Unloaded;

            btnUpload.Click -= this.btnUpload_Click;
            btnSave.Click -= this.btnSave_Click;
            btnCancel.Click -= this.btnCancel_Click;

            _viewModel.PropertyChanged -= this.Model_PropertyChanged;
        }

        /// <summary>
        /// 设置textblock的文本为已选课本信息
        /// </summary>
        private void SetBookSelectedPropertiesText()
        {
            // Reads the factors currently chosen in the query control. A null or empty result
            // clears both Text and ToolTip on all five summary text blocks.
            var dictList = this.bookQueryCtrl.GetChosedFactors();
            if (dictList == null || dictList.Count < 1)
            {
                this.txtArea.Text = "";
                this.txtArea.ToolTip = "";
                this.txtSection.Text = "";
                this.txtSection.ToolTip = "";
                this.txtTerm.Text = "";
                this.txtTerm.ToolTip = "";
                this.txtGrade.Text = "";
                this.txtGrade.ToolTip = "";
                this.txtSubject.Text = "";
                this.txtSubject.ToolTip = "";
                return;
            }
            else
            {
                // Each factor type is looked up separately with FirstOrDefault. If two entries
                // share a type, only the first is shown; a missing type gives an empty string.
                // Example: a list holding only a grade factor and a subject factor fills txtGrade
                // and txtSubject and blanks area, section and term.
                var area = dictList.FirstOrDefault(c => c.FactorModelType == FactorModel.ShareRangeFactor);
                this.txtArea.Text = area != null ? area.DictName : string.Empty;
                this.txtArea.ToolTip = area != null ? area.DictName : string.Empty;
                var section = dictList.FirstOrDefault(c => c.FactorModelType == FactorModel.SectionFactor);
                this.txtSection.Text = section != null ? section.DictName : string.Empty;
                this.txtSection.ToolTip = section != null ? section.DictName : string.Empty;
                var grade = dictList.FirstOrDefault(c => c.FactorModelType == FactorModel.GradeFactor);
                this.txtGrade.Text = grade != null ? grade.DictName : string.Empty;
                this.txtGrade.ToolTip = grade != null ? grade.DictName : string.Empty;
                var term = dictList.FirstOrDefault(c => c.FactorModelType == FactorModel.TermFactor);
                this.txtTerm.Text = term != null ? term.DictName : string.Empty;
                this.txtTerm.ToolTip = term != null ? term.DictName : string.Empty;
                var subject = dictList.FirstOrDefault(c => c.FactorModelType == FactorModel.SubjectFactor);
                this.txtSubject.Text = subject != null ? subject.DictName : string.Empty;
                this.txtSubject.ToolTip = subject != null ? subject.DictName : string.Empty;
            }
        }


        /// <summary>
        /// Reached from the Unloaded handler. It disposes the view model, clears DataContext so
        /// bindings let go of it, and then removes the handlers, including the Unloaded handler
        /// that called it.
        /// </summary>
        internal void Dispose()
        {
            _viewModel.Dispose();
            this.DataContext = null;
            this.RemoveEvent();
        }

        /// <summary>
        /// Refreshes the summary text from the control before reloading, so the text blocks match
        /// the filters used for the new query.
        /// </summary>
        private void bookQueryCtrl_StudyFactorChanged(object sender,
            RoutedPropertyChangedEventArgs<StudyFactorChangedArgs> e)
        {
            SetBookSelectedPropertiesText();
            _viewModel.UpdateBookData(
                                new InvokeContext(SearchBegin, SearchEnded)
                                , false);
        }

        /// <summary>
        /// Order matters here. SetPrepareDefault runs before the factor data is read. SetData must
        /// precede SetBookSelectedPropertiesText, which reads the chosen factors back from the
        /// control. QueryOptions and OwnWindowService are set before the first UpdateBookData so
        /// the view model can use them during the load.
        /// </summary>
        private void UcSwitchTextBookView_Loaded(object sender, RoutedEventArgs e)
        {
            _viewModel.SetPrepareDefault();
            //如果是智能备课测试选课，则使用默认条件
            if (!this._viewModel.IsIntelligenceTestSelecteBook)
                this.bookQueryCtrl.SetData(this._viewModel.GetStudyFactorData(true));
            else
                this.bookQueryCtrl.SetData(this._viewModel.defaultStudyArgs);
            this.SetBookSelectedPropertiesText();
            // A delegate rather than a value, so the view model reads the query control's current
            // options each time it asks, not a snapshot taken at load.
            this._viewModel.QueryOptions = () => this.bookQueryCtrl.GetOptions();
            this._viewModel.OwnWindowService = new GetOwnWindowService(this);
            this.DataContext = _viewModel;
            _viewModel.UpdateBookData(
                                new InvokeContext(SearchBegin, SearchEnded)
                                , false);
        }

        private void UcSwitchTextBookView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Dispose();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null && _viewModel.IsIntelligenceTestSelecteBook)
            {
                /* 智能备课测试选课，按取消后，不再发送选课消息，避免默认显示的课本生成教材树（会得出数据差异！） */
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTEDBOOK);
            }
            // 关闭窗口
            AiPopWin window = VisualTreeUtils.GetParentObject<AiPopWin>(this);
            // Closing the host window unloads this view, which fires Unloaded and so Dispose.
            window.Close();
        }

        /// <summary>
        /// SaveBegin disables the save button and SaveEnded re-enables it and acts on the result.
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            //new book save invoke
            this._viewModel.ChooseTeachBook(new InvokeContext(this.SaveBegin, this.SaveEnded));
        }

        private void btnUpload_Click(object sender, RoutedEventArgs e)
        {
            // No begin callback is given. UploadBookEnded handles the result, and the owning
            // window is passed to the upload view.
            _viewModel.ShowUploadView(new InvokeContext(null, UploadBookEnded),Window.GetWindow(this));
        }

        /// <summary>
        /// Shared by upload and both edit paths. On the success message, Item1 is cast to
        /// StudyFactorChangedArgs and pushed into the query control, then the summary text and list
        /// are refreshed. A null arg, or any other message, is only logged.
        /// </summary>
        private void UploadBookEnded(InvokeArg arg)
        {
            if (arg == null)
            {
                _viewModel.WriteErrorLog(new Exception("UploadBookEnded arg is null"), "Upload Book error");
            }
            else if (arg.Message == "SCCUESS")
            {
                this.bookQueryCtrl.SetData(arg.Item1 as StudyFactorChangedArgs);
                SetBookSelectedPropertiesText();
                this._viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
            }
            else
            {
                _viewModel.WriteErrorLog(arg.Exception, "Upload Book error");
            }

        }

        /// <summary>
        /// The checked row becomes CurSelectBook. It is appended to CurSelectBookList only if no
        /// entry has the same bookId, so the list stays unique by bookId.
        /// </summary>
        private void MyCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null)
            {
                _viewModel.CurSelectBook = checkBox.DataContext as BookInfo;
                if (_viewModel.CurSelectBookList.FirstOrDefault(item => item.bookId.Equals(_viewModel.CurSelectBook.bookId)) == null)
                    _viewModel.CurSelectBookList.Add(_viewModel.CurSelectBook);
            }
        }

        /// <summary>
        /// Removes the entry with the row's bookId; if none is found, nothing changes. When the
        /// removed book was the current one, or no book is current, the current book falls back to
        /// the last remaining entry, or null if none remain. Example: list A,B,C with C current;
        /// unchecking C leaves A,B with B current, while unchecking A instead leaves C current.
        /// </summary>
        private void MyCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            BookInfo selectBook = checkBox.DataContext as BookInfo;
            if (checkBox != null)
            {
                var ct = _viewModel.CurSelectBookList.FirstOrDefault(item => item.bookId.Equals(selectBook.bookId));
                if (ct == null)
                    return;
                _viewModel.CurSelectBookList.Remove(ct);
                if (_viewModel.CurSelectBook == null || _viewModel.CurSelectBook.bookId == ct.bookId)
                {
                    if (_viewModel.CurSelectBookList.Count > 0)
                        _viewModel.CurSelectBook = _viewModel.CurSelectBookList.Last();
                    else _viewModel.CurSelectBook = null;
                }
            }
        }

        /// <summary>
        /// Acts only when the sender is a RadioButton. BookPreview then ignores any DataContext
        /// that is not a BookInfo.
        /// </summary>
        private void MyCheckBox_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            RadioButton chooseRadioButton = sender as RadioButton;
            if (chooseRadioButton != null)
            {
                this.BookPreview(chooseRadioButton.DataContext);
            }
        }

        /// <summary>
        /// The save button is hidden while TeachChecked is true and shown otherwise; every other
        /// property name is ignored.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TeachChecked")
            {
                btnSave.Visibility = _viewModel.TeachChecked
                                        ? Visibility.Collapsed
                                        : Visibility.Visible;
            }
        }

        #region Right Menu Operater

        /// <summary>
        /// 刷新
        /// </summary>
        private void SyncBookCommand_Execute(object obj)
        {
            // The parameter becomes the current book, or null if it is not a BookInfo. The import
            // is queued, and its Begin/End callbacks disable and then re-enable the upload and
            // save buttons.
            _viewModel.CurSelectBook = obj as BookInfo;
            DispatcherUtils.BeginInvoke(
                () => _viewModel.ImportCceBook(new InvokeContext(this.ImportCceBookBegin, this.ImportCceBookEnd)));
        }
        
        /// <summary>
        /// 浏览
        /// </summary>
        private void BrowserBookCommand_Execute(object obj)
        {

            // Offline mode shows a prompt and stops. BookPreview repeats the same check.
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                //离线模式不支持
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.POP);
                return;
            }
            
            BookInfo book = obj as BookInfo;
            if (book != null)
            {
                _viewModel.CurSelectBook = book;
                BookPreview(_viewModel.CurSelectBook);
            }
            
        }

        /// <summary>
        /// 编辑
        /// </summary>
        private void EditBookCommand_Execute(object obj)
        {
            // Same offline guard. It then opens the upload view with the book passed in for
            // editing, and the result comes back through UploadBookEnded.
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                //离线模式不支持
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.POP);
                return;
            }
            
            BookInfo book = obj as BookInfo;
            if (book != null)
            {
                _viewModel.CurSelectBook = book;
                _viewModel.ShowUploadView(new InvokeContext(null, UploadBookEnded),Window.GetWindow(this), _viewModel.CurSelectBook);
            }
            
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="obj"></param>
        private void DeleteBookCommand_Execute(object obj)
        {
            // Same flow as BookDelete_OnClick, except that the book comes from the command
            // parameter and there is an offline guard first.
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                //离线模式不支持
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.POP);
                return;
            }
            
            BookInfo book = obj as BookInfo;
            if (book != null)
            {
                _viewModel.CurSelectBook = book;

                // A book whose isUsed is "1" cannot be removed; the user is told and nothing is
                // sent.
                if (book.isUsed.Equals("1"))
                {
                    MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_CantRemoveUsedBook,
                        RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                        RalmeNix.UIResources.Enums.ShowModes.POP);
                    return;
                }

                // Fetches the book's page data to get the contentId, subContentType, shareRange
                // and resourcesName that the delete request needs. If this call fails, no delete
                // is attempted.
                var service = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<GetBookAllPageReq, GetBookAllPageResp>();

                GetBookAllPageReq getTeachBookMessage = new GetBookAllPageReq();
                getTeachBookMessage.bookId = book.bookId;

                GetBookAllPageResp resp;
                string msg;

                if (service.GetJsonData(getTeachBookMessage, out resp, out msg, true))
                {

                    // Builds the resource record that DeleteSelectedBook turns into the delete
                    // request, with the fixed resourcesType "21". That field is used there only
                    // when subContentType does not parse.
                    var content = new RalmeNix.JsonModel.ResourceOperate.getResourceList.resource()
                    {
                        resourcesId = resp.contentId,
                        resourcesType = "21",
                        subContentType = resp.subContentType,
                        shareRange = resp.shareRange,
                        resourcesName = resp.resourcesName
                    };

                    // The local list changes only after the user confirms and the server accepts
                    // the delete. TotalCount is decremented only when the book was found in
                    // NewBookList, so the count follows the local list.
                    if (this.DeleteSelectedBook(content, book.bookId))
                    {

                        //从当前列表中删除
                        var currentBook = _viewModel.NewBookList.FirstOrDefault(item => item.BookId.Equals(book.bookId));
                        if (currentBook != null)
                        {
                            _viewModel.NewBookList.Remove(currentBook);
                            _viewModel.TotalCount--;
                        }

                        // Clears the current selection even if the book was not in the loaded
                        // list.
                        _viewModel.CurSelectBook = null;
                    }

                }

            }
            
        }

        #endregion

        /// <summary>
        /// Advances the page index before requesting data with true, the only reload that passes
        /// true.
        /// </summary>
        private void LoadMoreCommand_Execute()
        {
            _viewModel.CurPageIndex++;
            _viewModel.UpdateBookData(
                                new InvokeContext(SearchBegin, SearchEnded)
                                , true);
        }

        #endregion

        #region Rigut MenClick Events

        #region Property

        /// <summary>
        ///     浏览选中的课本
        /// </summary>
        public ICommand BrowserBookCommand
        {
            // Created once with the parameterised RelayCommand. The parameter reaches
            // BrowserBookCommand_Execute unchanged.
            get
            {
                return _browserBookCommand ?? (_browserBookCommand = new RelayCommand<object>(BrowserBookCommand_Execute));
            }
        }

        /// <summary>
        ///     编辑模板
        /// </summary>
        public ICommand EditBookCommand
        {
            get { return _editBookCommand ?? (_editBookCommand = new RelayCommand<object>(EditBookCommand_Execute)); }
        }

        /// <summary>
        ///     删除模板
        /// </summary>
        public ICommand DeleteBookCommand
        {
            get
            {
                return _deleteBookCommand ?? (_deleteBookCommand = new RelayCommand<object>(DeleteBookCommand_Execute));
            }
        }

        /// <summary>
        /// 加载更多
        /// </summary>
        public ICommand LoadMoreCommand
        {
            // Uses the non-generic RelayCommand because LoadMoreCommand_Execute takes no
            // parameter.
            get { return _loadMoreCommand ?? (_loadMoreCommand = new RelayCommand(LoadMoreCommand_Execute)); }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        public ICommand SyncBookCommand
        {
            get { return _syncBookCommand ?? (_syncBookCommand = new RelayCommand<object>(SyncBookCommand_Execute)); }
        }

        #endregion

        #region Event

        /// <summary>
        /// GetCurrentBook checks the row's checkbox and sets CurSelectBook from the button, so the
        /// preview uses that row's book.
        /// </summary>
        private void BookPreview_OnClick(object sender, RoutedEventArgs e)
        {
            this.GetCurrentBook(sender);
            this.BookPreview(_viewModel.CurSelectBook);
        }

        /// <summary>
        /// Selects the clicked row's book, then opens the upload view in edit mode with the same
        /// UploadBookEnded callback.
        /// </summary>
        private void BookEdit_OnClick(object sender, RoutedEventArgs e)
        {
            this.GetCurrentBook(sender);
            _viewModel.ShowUploadView(new InvokeContext(null, UploadBookEnded),Window.GetWindow(this), _viewModel.CurSelectBook);
        }

        /// <summary>
        /// Same request sequence as DeleteBookCommand_Execute, with the book taken from the clicked
        /// button's row. A null book stops early.
        /// </summary>
        private void BookDelete_OnClick(object sender, RoutedEventArgs e)
        {
            this.GetCurrentBook(sender);
            var book = _viewModel.CurSelectBook;
            if (book == null)
                return;

            if (book.isUsed.Equals("1"))
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.CourseWare_CantRemoveUsedBook,
                    RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                    RalmeNix.UIResources.Enums.ShowModes.POP);
                return;
            }

            var service = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<GetBookAllPageReq, GetBookAllPageResp>();

            GetBookAllPageReq getTeachBookMessage = new GetBookAllPageReq();
            getTeachBookMessage.bookId = book.bookId;

            GetBookAllPageResp resp;
            string msg;

            if (service.GetJsonData(getTeachBookMessage, out resp, out msg, true))
            {

                var content = new RalmeNix.JsonModel.ResourceOperate.getResourceList.resource()
                {
                    resourcesId = resp.contentId,
                    resourcesType = "21",
                    subContentType = resp.subContentType,
                    shareRange = resp.shareRange,
                    resourcesName = resp.resourcesName
                };

                if (this.DeleteSelectedBook(content, book.bookId))
                {

                    //从当前列表中删除
                    var currentBook = _viewModel.NewBookList.FirstOrDefault(item => item.BookId.Equals(book.bookId));
                    if (currentBook != null)
                    {
                        _viewModel.NewBookList.Remove(currentBook);
                        _viewModel.TotalCount--;
                    }

                    _viewModel.CurSelectBook = null;
                }

            }
        }

        /// <summary>
        ///     搜索课本的开始事件
        /// </summary>
        /// <param name="arg"></param>
        private void SearchBegin(InvokeArg arg)
        {
            // Shown here and hidden in SearchEnded whatever the outcome.
            _viewModel.IsProgressVisable = Visibility.Visible;
        }

        /// <summary>
        ///     搜索课本的结束事件
        /// </summary>
        /// <param name="arg"></param>
        private void SearchEnded(InvokeArg arg)
        {
            // Hides progress before any check, so a null arg still clears it. Any exception raised
            // while handling the result is caught and written to Log. A non-success result logs
            // Item1's text as extra detail.
            try
            {
                _viewModel.IsProgressVisable = Visibility.Hidden;
                if (arg == null)
                {
                    _viewModel.WriteErrorLog(new Exception("SearchEnded arg is null"), "Search Course error");
                    return;
                }
                if (arg.Message != "SCCUESS")
                {
                    _viewModel.WriteErrorLog(arg.Exception, "Search Course error", arg.Item1 == null ? "" : arg.Item1.ToString());
                }

            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Offline mode shows a prompt and stops. A book whose isDownload equals the string form of
        /// DownloadTypeEnum.No first starts ImportCceBook. The view model's BookPreview is then
        /// called as soon as ImportCceBook returns, not from ImportCceBookEnd.
        /// </summary>
        private void BookPreview(object obj)
        {
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                //离线模式不支持
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.POP);
                return;
            }
            BookInfo book = obj as BookInfo;

            if (book != null)
            {
                _viewModel.CurSelectBook = book;

                if (_viewModel.CurSelectBook != null && _viewModel.CurSelectBook.isDownload == EnumUtils.EnumToString(DownloadTypeEnum.No))
                {
                    _viewModel.ImportCceBook(new InvokeContext(this.ImportCceBookBegin, this.ImportCceBookEnd)); //预览前从平台下载
                } 

                _viewModel.BookPreview(_viewModel.CurSelectBook, new InvokeContext(), Window.GetWindow(this));
            }
        }
        
        /// <summary>
        /// 根据按钮获取循环对应条目的教材信息
        /// </summary>
        /// <param name="obj"></param>
        private void GetCurrentBook(object obj)
        {
            // Finds the nearest CheckBox ancestor of the clicked button and sets it checked; in
            // WPF that raises the CheckBox's Checked event if it was unchecked. The current book
            // is then set directly from the button's DataContext.
            AiButton aiButton = obj as AiButton;
            CheckBox tempCheckBox = VisualTreeUtils.GetAncestor<CheckBox>(aiButton);
            tempCheckBox.IsChecked = true;
            BookInfo book = aiButton.DataContext as BookInfo;
            _viewModel.CurSelectBook = book;
        }

        /// <summary>
        /// 删除选中
        /// </summary>
        /// <param name="bookId"></param>
        private bool DeleteSelectedBook(RalmeNix.JsonModel.ResourceOperate.getResourceList.resource content, string bookId)
        {
            // The user is asked to confirm first, and Cancel returns false before any request is
            // built. typeEnum only receives the parse result.
            var result = MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("CourseWare_ConfirmDeleteBook"), RalmeNix.UIResources.Enums.MsgButton.OkCancel, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.POP);
            SubContentTypeEnum typeEnum = default(SubContentTypeEnum);
            if (result == RalmeNix.UIResources.Enums.MsgResult.Cancel)
                return false;

            if (content != null)
            {
                string subType = content.subContentType;
                // If subContentType does not parse as SubContentTypeEnum, the resource type
                // service maps resourcesType and the raw subtype to the value sent. Otherwise the
                // raw string is sent unchanged.
                if(!EnumUtils.StringToEnum<SubContentTypeEnum>(content.subContentType,ref typeEnum))
                {
                    subType = BusinessFactory.GetInstance().GetResourceTypeService().ResourcesTypeToSubContentType(content.resourcesType, content.subContentType);
                }

                DeleteMyContentReq req = new DeleteMyContentReq()
                {
                    content = new RalmeNix.JsonModel.ResourceOperate.deleteMyContent.content()
                    {
                        contentNo = content.resourcesId,
                        subContentType = subType,
                        shareRange = content.shareRange,
                        resourcesName = content.resourcesName,
                        bookId = bookId
                    }
                };

                DeleteMyContentResp resp;
                var jsonService = BusinessLaunchCommonFactory.GetInstance()
                    .GetJsonDataService<DeleteMyContentReq, DeleteMyContentResp>();

                // Returns true only when the call succeeds and resp carries resultCode 0. In that
                // case it broadcasts MSG_LEARNTEST_REFRESHLIST and shows a success popup. A
                // successful call with any other result code falls through to false without a
                // popup.
                if (jsonService.GetJsonData(req, out resp, true))
                {
                    if (resp != null && resp.serverResult.resultCode.Equals(0))
                    {
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(AddinService.Message.IntelligenceLearnTestMsg.MSG_LEARNTEST_REFRESHLIST);
                        MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_DelSuccess"), true);
                        return true;
                    }
                }
                else
                {
                    // On a failed call, the failure popup and log entry appear only when a
                    // response with serverResult came back. The log entry records the code and
                    // message.
                    if (resp != null && resp.serverResult != null)
                    {
                        MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_DeleteFail"), true);
                        string strLog = string.Format("平台返回信息：code={0} message={1}", resp.serverResult.resultCode, resp.serverResult.resultMessage);
                        Log.Write(Log.LogType.Error, "删除失败", strLog, resp.serverResult.resultMessage);
                    }
                }
            }

            // Reached for null content, a nonzero result code or a failed call.
            return false;
        }


        /// <summary>
        /// Keeps the user from starting a second save while one is running.
        /// </summary>
        private void SaveBegin(InvokeArg arg)
        {
            this.btnSave.IsEnabled = false;
        }

        /// <summary>
        /// Re-enables the save button before looking at the result, so it is available again on
        /// every outcome.
        /// </summary>
        private void SaveEnded(InvokeArg arg)
        {
            this.btnSave.IsEnabled = true;
            if (arg == null)
            {
                _viewModel.WriteErrorLog(new Exception("SaveEnded arg is null"), "new Course error");
            }
            else if (arg.Message == "SCCUESS")
            {
                // On success the host popup closes. Outside intelligence-test mode, a
                // textbook-tree refresh message is then queued on the dispatcher.
                AiPopWin parentWindow = VisualTreeUtils.GetParentObject<AiPopWin>(this);
                parentWindow.Close();

                //备课窗口课本切换
                if (_viewModel != null && !_viewModel.IsIntelligenceTestSelecteBook)
                {
                    //刷新教材树
                    var iMsgr = CoreFactory.GetInstance().GetMessangerService();
                    // The try block covers only the queuing call; it does not cover the message
                    // handlers run later.
                    try
                    {
                        DispatcherUtils.BeginInvoke(() => iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHREBOOKTREE));
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Error, ex.StackTrace, "无法刷新教材树");
                    }
                } 
            }
            else
            {
                // On failure the loading state is hidden and the error logged with Item1's text.
                _viewModel.HideLoading();
                if (_viewModel != null)
                {
                    _viewModel.WriteErrorLog(arg.Exception, "new Course error",
                        arg.Item1 == null ? "" : arg.Item1.ToString());
                    // Uses Item3 as the message box caption when present, otherwise the default
                    // error caption key.
                    string caption = arg.Item3 == null
                        ? GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Error
                        : arg.Item3.ToString();

                    _viewModel.ShowMessageBox(arg.Message, Window.GetWindow(this), caption);
                }
            }
        }

        /// <summary>
        /// Disables upload and save while an import runs; ImportCceBookEnd enables both again.
        /// </summary>
        private void ImportCceBookBegin(InvokeArg arg)
        {
            this.EnableImport(false);
        }

        private void ImportCceBookEnd(InvokeArg arg)
        {
            if (arg == null)
            {
                _viewModel.WriteErrorLog(new Exception("ImportCCEBookEnd arg is null"), "Import CCEBook error");
            }
            else
            {
                // Success needs no extra action beyond re-enabling the buttons below. Failure logs
                // with Item1's text and shows arg.Message to the user.
                if (arg.Message == "SCCUESS")
                {
                }
                else
                {
                    _viewModel.WriteErrorLog(arg.Exception, "Import CCEBook error",
                        arg.Item1 == null ? "" : arg.Item1.ToString());
                    _viewModel.ShowMessageBox(arg.Message, Window.GetWindow(this));
                }
                this.EnableImport(true);
            }
        }

        /// <summary>
        /// 开启排斥选项
        /// </summary>
        /// <param name="isEnabled"></param>
        private void EnableImport(bool isEnabled)
        {
            // Save and import share btnSave, so SaveBegin/SaveEnded and the import callbacks all
            // set its IsEnabled, and the last call wins.
            this.btnUpload.IsEnabled = isEnabled;
            this.btnSave.IsEnabled = isEnabled;
        }

        #endregion

        #region Event

        /// <summary>
        /// 显示教材发布选中全部课本事件
        /// </summary>
        private void isUsed_Checked(object sender, RoutedEventArgs e)
        {
            // Reloads the list with false, matching the filter-change reloads.
            _viewModel.UpdateBookData(
                                    new InvokeContext(SearchBegin, SearchEnded)
                                    , false); ;
        }

        /// <summary>
        /// 点击同步，同步教材数据
        /// </summary>
        private void Clicked_ToSyncResource(object sender, MouseButtonEventArgs e)
        {
            // The sender is a Border whose DataContext is the row's book. The import is queued the
            // same way as in SyncBookCommand_Execute.
            Border img = sender as Border;
            _viewModel.CurSelectBook = img.DataContext as BookInfo;
            DispatcherUtils.BeginInvoke(
                () => _viewModel.ImportCceBook(new InvokeContext(this.ImportCceBookBegin, this.ImportCceBookEnd)));
        }

        /// <summary>
        /// 刷新底部“已选课本”发生变化
        /// </summary>
        private void PrepareBookListControl_OnSelectedBookChanged(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            // Rebuilds the bottom "selected books" list from the view model whenever the list
            // control reports a change.
            _viewModel.RefreshSelecteBookList();
        }

        private void AtbBookName_OnAiBtnClear(object sender, RoutedEventArgs e)
        {
            // Clears the keyword and calls SearchBook instead of UpdateBookData, so this path does
            // not pass through SearchBegin/SearchEnded here.
            _viewModel.SearchBookName = "";
            _viewModel.SearchBook();
        } 

        #endregion
        #endregion
    }
}
