/*
 * Drives a popup control in which the user filters books (themes) by study factors, ticks one or
 * more of them, and saves the ticked set to the server for the current user. The view model is
 * created in the constructor but filled only on Loaded. Loaded passes in _selectedthemeId, seeds
 * the query control, gives the view model a delegate for reading query options and binds it as
 * DataContext. Filter changes, run-type messages and the used-books toggle all reload the list
 * through UpdateBookData with the SearchBegin/SearchEnded callbacks. Checkbox handlers keep
 * CurSelectBookList and CurSelectBook in step, and a successful save broadcasts a refresh message
 * before closing the enclosing popup; Unloaded disposes the view model and detaches handlers.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.Core.Model;
using RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy;
using RalmeNix.JsonModel.ExamCenter.selectThemeList;

namespace RalmeNix.ExamCenter.View
{
    using System.Collections.Generic;
    using RalmeNix.CommonUIControl.QueryControl;
    using RalmeNix.BusinessCommon.MsgBoxService;
    using RalmeNix.ExamCenter.ViewModel;
    using RalmeNix.GlobalLanguage;
    using RalmeNix.LaunchMVVM.Interface;
    using RalmeNix.LaunchMVVM.ViewModel;
    using RalmeNix.UIResources;
    using RalmeNix.UIResources.Controls;
    using RalmeNix.UIResources.Enums;
    using RalmeNix.Core;
    using RalmeNix.BusinessCommon;
    using RalmeNix.BusinessLaunchCommon;
    using RalmeNix.JsonModel.Public.Enum;
    using MelroRex.LaunchUtils;
    using static AddinService.Interface.CoreService;
    using AddinService.Interface.ResourcePlayer.Service;
    using AddinService.Model.ResourcePlayer;
    using AddinService.Message;
    using System.Windows.Input;
    using RalmeNix.ExamCenter.Service;
    using RalmeNix.LaunchMVVM.Model;

    /// <summary>
    /// SwitchTextBookView.xaml 的交互逻辑
    /// </summary>
    public partial class SwitchTextBookView : UserControl
    {
        #region 成员变量

        /// <summary>
        /// Created in AddEvent during construction and kept until Dispose; every handler below
        /// reads or writes selection and search state through it.
        /// </summary>
        private SwitchTextBookViewModel _viewModel;

        #endregion

        #region 属性
        
        /// <summary>
        /// Theme id set by the host before Loaded; InitFields receives it, and ButtonDelete_OnClick
        /// refuses to delete the theme whose id matches it.
        /// </summary>
        public string _selectedthemeId { get; set; }

        #endregion

        #region 构造函数

        public SwitchTextBookView()
        {
            // InitializeComponent must run before AddEvent, because AddEvent subscribes to btnSave
            // and btnCancel, which exist only after the XAML is loaded.
            InitializeComponent();
            AddEvent();
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<AddinService.Enum.RunType>(SystemMsg.MSG_RUNTYPE_CHANGED, RunTypeChanged, this);
        }

        /// <summary>
        /// The reload is queued through DispatcherUtils.BeginInvoke rather than run inside the
        /// message callback. It first copies the keyword from AtbBookName into SearchBookName so
        /// the reloaded list keeps the user's search text; unlike the filter handler, it leaves
        /// CurPageIndex unchanged.
        /// </summary>
        protected void RunTypeChanged(AddinService.Enum.RunType runType)
        {
            //重新刷新图书列表
            DispatcherUtils.BeginInvoke(() =>
            {
                this._viewModel.SearchBookName = this.AtbBookName.KeyWords;
                this._viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
            });
        }
        #endregion

        #region 添加事件
		/// <summary>
		/// 添加事件
		/// </summary>
		private void AddEvent()
		{
			// Because the view model exists from construction onward, handlers that fire before
			// Loaded find a non-null instance, although InitFields has not yet been called on it.
			_viewModel = new SwitchTextBookViewModel();
			Loaded += this.UcSwitchTextBookView_Loaded;			Unloaded += this.UcSwitchTextBookView_Unloaded;			btnSave.Click += this.btnSave_Click;			btnCancel.Click += this.btnCancel_Click;
			this._viewModel.PropertyChanged += this.Model_PropertyChanged;
		}

        #endregion

        #region 移除事件
		/// <summary>
		/// 移除事件
		/// </summary>
		private void RemoveEvent()
		{
			// Detaches exactly the delegates AddEvent attached, so the control and its view model
			// stop referencing each other through them.
			Loaded -= this.UcSwitchTextBookView_Loaded;            Unloaded -= this.UcSwitchTextBookView_Unloaded;            btnSave.Click -= this.btnSave_Click;            btnCancel.Click -= this.btnCancel_Click;
            this._viewModel.PropertyChanged -= this.Model_PropertyChanged;
		}

        #endregion

        /// <summary>
        /// Copies the display names of the factors chosen in bookQueryCtrl into the five summary
        /// text boxes and uses the same text as each tooltip. With no chosen factors, every box is
        /// cleared. Otherwise each box takes the first factor of its type, or empty text when that
        /// type is absent. For example, chosen section and subject factors fill txtSection and
        /// txtSubject and clear the area, grade and term boxes.
        /// </summary>
        private void SetBookSelectedPropertiesText()
        {
            var chosedFactor = bookQueryCtrl.GetChosedFactors();

            if (chosedFactor == null || chosedFactor.Count < 1)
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

            //地区
            var dictInfo = chosedFactor.FirstOrDefault(c => c.FactorModelType == FactorModel.ShareRangeFactor);
            this.txtArea.Text = dictInfo != null ? dictInfo.DictName : string.Empty;
            this.txtArea.ToolTip = dictInfo != null ? dictInfo.DictName : string.Empty;

            //学段
            dictInfo = chosedFactor.FirstOrDefault(c => c.FactorModelType == FactorModel.SectionFactor);
            this.txtSection.Text = dictInfo != null ? dictInfo.DictName : string.Empty;
            this.txtSection.ToolTip = dictInfo != null ? dictInfo.DictName : string.Empty;

            //年级
            dictInfo = chosedFactor.FirstOrDefault(c => c.FactorModelType == FactorModel.GradeFactor);
            this.txtGrade.Text = dictInfo != null ? dictInfo.DictName : string.Empty;
            this.txtGrade.ToolTip = dictInfo != null ? dictInfo.DictName : string.Empty;

            //学期
            dictInfo = chosedFactor.FirstOrDefault(c => c.FactorModelType == FactorModel.TermFactor);
            this.txtTerm.Text = dictInfo != null ? dictInfo.DictName : string.Empty;
            this.txtTerm.ToolTip = dictInfo != null ? dictInfo.DictName : string.Empty;

            dictInfo = chosedFactor.FirstOrDefault(c => c.FactorModelType == FactorModel.SubjectFactor);
            this.txtSubject.Text = dictInfo != null ? dictInfo.DictName : string.Empty;
            this.txtSubject.ToolTip = dictInfo != null ? dictInfo.DictName : string.Empty;
        }

		/// <summary>
		/// Called from Unloaded. It disposes the view model, drops bindings by clearing DataContext
		/// and removes the handlers from AddEvent; because the Loaded handler is removed too, a
		/// later Loaded event would not run the loading logic.
		/// </summary>
		internal void Dispose()
		{
            _viewModel.Dispose();
            DataContext = null;
			RemoveEvent();
		}
		
		/// <summary>
		/// Refreshes the summary text boxes first, then resets to page 1 before reloading, since a
		/// new filter can produce fewer pages than the page currently shown.
		/// </summary>
		private void bookQueryCtrl_StudyFactorChanged(object sender, RoutedPropertyChangedEventArgs<AddinService.EventArgs.CommonUIControl.StudyFactorChangedArgs> e)
        {
            this.SetBookSelectedPropertiesText();
			
			this._viewModel.CurPageIndex = 1;
            this._viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
        }
		
        #region 界面事件处理
        #region 加载

        private void UcSwitchTextBookView_Loaded(object sender, RoutedEventArgs e)
        {
            // InitFields and SetPrepareDefault run before GetStudyFactorData(true), whose result
            // seeds bookQueryCtrl; the summary text is then built from that control's chosen
            // factors.
            this._viewModel.InitFields(_selectedthemeId);
            this._viewModel.SetPrepareDefault();
            bookQueryCtrl.SetData(this._viewModel.GetStudyFactorData(true));
            this.SetBookSelectedPropertiesText();
            // QueryOptions is a delegate rather than a stored value, so each later search reads
            // the query control's options as they are at that moment.
            this._viewModel.QueryOptions = () =>
            {
                return this.bookQueryCtrl.GetOptions();
            };
            // OwnWindowService and DataContext are both set before the first UpdateBookData call,
            // so the initial load runs with the bindings already in place.
            this._viewModel.OwnWindowService = new GetOwnWindowService(this);
            this.DataContext = this._viewModel;
            this._viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
        }
        #endregion

        #region 卸载
        private void UcSwitchTextBookView_Unloaded(object sender, RoutedEventArgs e)
        {
            this.Dispose();
        }
        #endregion
        #region 取消按钮的点击处理
        /// <summary>
        /// 取消按钮的点击处理
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Walks up the visual tree to the AiPopWin hosting this control and closes it; nothing
            // is sent to the server.
            var popWin = VisualTreeUtils.GetParentObject<AiPopWin>(this);
            popWin.Close();
        }
        #endregion
        #region 保存按钮的点击处理
        /// <summary>
        /// 保存按钮的点击处理
        /// </summary>
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // RefreshSelecteBookList runs first so CurSelectBookList matches the current ticks
            // before its theme ids are copied into the request. An empty list still sends a
            // request, with an empty themeIdList.
            this._viewModel.RefreshSelecteBookList();
            var reqServer = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<SelectThemeListReq, SelectThemeListResp>();
            var reqData = new SelectThemeListReq();
            reqData.userId = ExamCenter.Service.ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            reqData.themeIdList = new List<string>();
            foreach (var item in this._viewModel.CurSelectBookList)
            {
                reqData.themeIdList.Add(item.themeId);
            }
            SelectThemeListResp respData;
            // On success, other listeners are told to refresh through
            // MSG_REFRESH_EXAMCENTER_PUBLSH and the popup closes. On failure, the popup stays open
            // and the server message from the out response is shown.
            if (reqServer.GetJsonData(reqData, out respData))
            {                
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(ExamCenterMsg.MSG_REFRESH_EXAMCENTER_PUBLSH);
                var popWin = VisualTreeUtils.GetParentObject<AiPopWin>(this);
                popWin.Close();
            }
            else
            {
                MsgBoxService.ShowMsg(respData.serverResult.resultMessage, MsgButton.OK);
            }
        }
        #endregion
        #region 复选框的
        /// <summary>
        /// 复选框
        /// </summary>
        private void MyCheckBox_OnChecked(object sender, RoutedEventArgs e)
        {
            // The checkbox's DataContext is the Theme of its row. The ticked theme becomes
            // CurSelectBook and is appended to CurSelectBookList only when no entry with the same
            // themeId is present, so ticking the same theme twice leaves a single entry.
            var box = sender as CheckBox;
            if (box != null)
            {
                this._viewModel.CurSelectBook = box.DataContext as Theme;

                if (this._viewModel.CurSelectBookList.FirstOrDefault(item => item.themeId.Equals(this._viewModel.CurSelectBook.themeId)) == null)
                {
                    this._viewModel.CurSelectBookList.Add(this._viewModel.CurSelectBook);
                }
            }
        }

        /// <summary>
        /// Removes the row's theme from CurSelectBookList. If that theme was CurSelectBook, the
        /// selection falls back to the last remaining entry, or to null when the list is empty. For
        /// example, with list A, B, C and C current, unticking C leaves A, B and makes B current.
        /// </summary>
        private void MyCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            var box = sender as CheckBox;
            var theme = box.DataContext as Theme;
            if (box != null)
            {
                this._viewModel.CurSelectBookList.Remove(theme);
                if (this._viewModel.CurSelectBook.themeId == theme.themeId)
                {
                    if (this._viewModel.CurSelectBookList.Count > 0)
                    {
                        this._viewModel.CurSelectBook = this._viewModel.CurSelectBookList.Last();
                    }
                    else
                    {
                        this._viewModel.CurSelectBook = null;
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 双击预览
        /// </summary>
        private void MyCheckBox_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts only when the sender is a RadioButton, and passes that button's DataContext on
            // to BookPreview.
            var textBookData = sender as RadioButton;
            if (textBookData != null)
            {
                this.BookPreview(textBookData.DataContext);
            }
        }

        private void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        private void BookPreview_OnClick(object sender, RoutedEventArgs e)
        {
            // When offline, BookPreview shows the offline prompt and nothing else happens. When
            // online, GetCurrentBook ticks the row and opens the preview player; the BookPreview
            // call that follows does nothing further in that case.
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Offline)
            {
                this.BookPreview(this._viewModel.CurSelectBook);
                return;
            }
            this.GetCurrentBook(sender);
            this.BookPreview(this._viewModel.CurSelectBook);
        }

        #region 搜索
        private void SearchBegin(InvokeArg arg)
        {
        }
        /// <summary>
        /// Only guards and logs: a null argument returns early, and the search result is not
        /// otherwise inspected here.
        /// </summary>
        private void SearchEnded(InvokeArg arg)
        {
            try
            {
                if (arg == null)
                {
                    return;
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.Message, ex.StackTrace);
            }
        }
        #endregion
        #region 试教使用

        /// <summary>
        /// 教材预览(教材封面)
        /// </summary>
        private void BookPreview(object obj)
        {
            // Offline use shows a prompt and returns; when online, this method does nothing more,
            // because the online preview is opened by GetCurrentBook.
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
        }

        /// <summary>
        /// 获取当前按钮所处行的数据
        /// </summary>
        private void GetCurrentBook(object obj)
        {
            // Walks from the clicked AiButton up to its row's CheckBox and ticks it, so the
            // previewed theme also becomes part of the selection.
            var checkBox = VisualTreeUtils.GetAncestor<CheckBox>(obj as AiButton);
            checkBox.IsChecked = true;
            var textBookData = checkBox.DataContext as Theme;

            if (textBookData != null)
            {
                // Describes the resource as a try-teach book shown in preview mode; PlayerFactory
                // receives these three values together with the theme to choose a loader.
                ResourceMetaType resType = new ResourceMetaType()
                {
                    TypeHot = AddinService.Enum.Resource.HotType.SwitchTryReadBook,//试教图书            
                    UageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.TryTeach,
                    ShowType = AddinService.Enum.Resource.ResourceShowType.Preview
                };
                Window curWin = null;
                curWin = Window.GetWindow(this);

                IResourcePlayerService resLoader = PlayerFactory.GetResourceLoader(resType, textBookData);
                // Shown as a dialog owned by the window that hosts this control.
                resLoader.ShowAsDialog(curWin, AddinService.Enum.ResourcePlayer.ResourceJoint.Theme, AddinService.Enum.ResourcePlayer.ResourceLevel.Center, true);
            }
        }
        #endregion
        #region 删除图搜与文档资料所在的行的数据

        /// <summary>
        /// Asks for confirmation first, and answering No returns false with no request sent.
        /// Otherwise subContentType is kept when it parses as SubContentTypeEnum, or is derived
        /// from resourcesType through the resource type service. True is returned only when the
        /// call succeeds and the result code is 0; a null content also yields false.
        /// </summary>
        private bool DeleteSelectedBook(JsonModel.ResourceOperate.getResourceList.resource content, string bookId)
        {
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("CourseWare_ConfirmDeleteBook"), MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.No)
            {
                return false;
            }

            SubContentTypeEnum subTypeEnum = new SubContentTypeEnum();
            if (content != null)
            {
                var subContentType = content.subContentType;
                if (!EnumUtils.StringToEnum<SubContentTypeEnum>(content.subContentType, ref subTypeEnum))
                {
                    subContentType = BusinessFactory.GetInstance().GetResourceTypeService().ResourcesTypeToSubContentType(content.resourcesType, content.subContentType);
                }

                var serverData = new JsonModel.ResourceOperate.deleteMyContent.DeleteMyContentReq()
                {
                    content = new JsonModel.ResourceOperate.deleteMyContent.content()
                    {
                        contentNo = content.resourcesId,
                        subContentType = subContentType,
                        shareRange = content.shareRange,
                        resourcesName = content.resourcesName,
                        bookId = bookId
                    }
                };

                JsonModel.ResourceOperate.deleteMyContent.DeleteMyContentResp respData;

                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.ResourceOperate.deleteMyContent.DeleteMyContentReq, JsonModel.ResourceOperate.deleteMyContent.DeleteMyContentResp>().GetJsonData(serverData, out respData))
                {
                    if (respData != null)
                    {
                        if (respData.serverResult.resultCode.Equals(0))
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DelSuccess"));
                            return true;

                        }
                    }
                }
                else if (respData.serverResult != null)
                {
                    // A failed call shows a retry prompt and logs the platform's result code and
                    // message.
                    MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteFailRetry"));
                    var text = string.Format("平台返回信息：code={0} message={1}", respData.serverResult.resultCode, respData.serverResult.resultMessage);
                    Log.Write(Log.LogType.Error, "删除失败", text, respData.serverResult.resultMessage);
                }
            }
            return false;
        }
        #endregion

        #region 保存按钮
        /// <summary>
        /// Disables saving while an operation runs; EnableImport sets the button to whatever state
        /// it is given.
        /// </summary>
        private void SaveBegin(InvokeArg arg)
        {
            this.btnSave.IsEnabled = false;
        }
        private void EnableImport(bool isEnabled)
        {
            this.btnSave.IsEnabled = isEnabled;
        }
        #endregion

        /// <summary>
        ///  是否显示我添加的图书
        /// </summary>       
        private void isUsed_Checked(object sender, RoutedEventArgs e)
        {
            // Reloads with the current filter and keeps the current page index.
            this._viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
        }

        /// <summary>
        /// 新增图书
        /// </summary>
        private void NewBookBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // Opens the add-book form in a popup owned by the window that hosts this control.
            AddUserBookView bookView = new AddUserBookView();
            AiPopupWin.Show(Window.GetWindow(this), bookView, ExamCenter.Language.LanguageFactory.LanguageKeys.ExamCenter_NewBook, ModelStatus.None, true);
        }

        /// <summary>
        /// delete button
        /// </summary>
        private void ButtonDelete_OnClick(object sender, RoutedEventArgs e)
        {
            // Ticks the row first, as GetCurrentBook does, before checking it. The theme passed in
            // as _selectedthemeId cannot be deleted and only produces a prompt.
            var checkBox = VisualTreeUtils.GetAncestor<CheckBox>(sender as AiButton);
            checkBox.IsChecked = true;
            var deleteBook = checkBox.DataContext as Theme;

            if (deleteBook == null)
            {
                return;
            }

            if (this._selectedthemeId == deleteBook.themeId)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ReferenceBookIsUsing"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            int paperCount;
            // paperCount stays 0 when the text is not a number. A theme whose parentThemeId is
            // empty or "0" is named a reference book, and any other theme a catalog. For example,
            // parentThemeId "0" with paperCount "12" asks about deleting a reference book holding
            // 12 papers.
            Int32.TryParse(deleteBook.paperCount, out paperCount);
            var bookType = LanguageFactory.GetStringByKey("GlobalLanguage_Catalogs");
            if (string.IsNullOrEmpty(deleteBook.parentThemeId) || "0".Equals(deleteBook.parentThemeId))
            {
                bookType = LanguageFactory.GetStringByKey("GlobalLanguage_ReferenceBook");
            }

            if (MsgBoxService.ShowMsg(string.Format(ExamCenter.Language.LanguageFactory.LanguageKeys.ExamCenter_DeletePaper3, bookType, paperCount),
               MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.Yes)
            {
                var reqSmt = new JsonModel.ExamCenter.deleteSmartThemeInfo.DeleteSmartThemeInfoReq()
                {
                    themeId = deleteBook.themeId
                };

                JsonModel.ExamCenter.deleteSmartThemeInfo.DeleteSmartThemeInfoResp repSmt;
                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.ExamCenter.deleteSmartThemeInfo.DeleteSmartThemeInfoReq, JsonModel.ExamCenter.deleteSmartThemeInfo.DeleteSmartThemeInfoResp>().GetJsonData(reqSmt, out repSmt))
                {
                    MsgBoxService.ShowMsg(ExamCenter.Language.LanguageFactory.LanguageKeys.ExamCenter_DeleteSuccess, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);

                    //判断正在编辑的主题是否与删除的主题一致
                    if (CollectionUtils.IsNotEmpty(this._viewModel.CurSelectBookList))
                    {
                        // After a successful delete, the theme is removed from CurSelectBookList
                        // by themeId so a later save does not send it, and SearchCommand then
                        // reloads the list.
                        Theme curSelectedTheme = this._viewModel.CurSelectBookList.FirstOrDefault(o => object.Equals(o.themeId, deleteBook.themeId));
                        if (curSelectedTheme != null)
                        {
                            this._viewModel.CurSelectBookList.Remove(curSelectedTheme);
                        }
                    }
                    //刷新列表
                    this._viewModel.SearchCommand.Execute(null);
                }
                else
                {
                    // Shows the server's message and leaves the selection and list unchanged.
                    MsgBoxService.ShowMsg(repSmt.serverResult.resultMessage, MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                }
            }
        }

        #endregion

        private void PrepareBookListControl_OnSelectedBookChanged(object sender, RoutedPropertyChangedEventArgs<RoutedEventArgs> e)
        {
            // Rebuilds CurSelectBookList whenever the list control reports a change of selected
            // book.
            this._viewModel.RefreshSelecteBookList();
        }
        
    }
}
