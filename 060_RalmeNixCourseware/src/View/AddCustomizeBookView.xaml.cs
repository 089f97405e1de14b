/*
 * Code-behind for a popup where the user filters books by study factors, selects one or more of
 * them, creates or edits their own books, and reorders catalog nodes by drag and drop. Every
 * handler works through the single view model in _viewModel. Each filter or publisher change
 * follows the same path: refresh the factor labels, reset paging to page 1, then call
 * UpdateBookData with SearchBegin and SearchEnded as callbacks. Messenger registrations are made
 * in the Loaded handler and removed in the Unloaded handler, so messages reach this instance only
 * while it is in the visual tree. A successful save closes the hosting AiPopWin and broadcasts a
 * book tree refresh.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Core.Model;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.LaunchMVVM.Interface;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.Core;
using RalmeNix.Courseware.Service;
using RalmeNix.Courseware.ViewModel;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;
using AddinService.Message;

#endregion

namespace RalmeNix.Courseware.View
{
	/// <summary>
	///     AddCustomizeBookView.xaml 的交互逻辑
	/// </summary>
	public partial class AddCustomizeBookView
	{
		/// <summary>
		/// The view model is built from the recent books, the selection mode flag and the starting
		/// search condition. It is assigned to DataContext before Init wires the events, so the
		/// XAML bindings and the handlers share one instance.
		/// </summary>
		public AddCustomizeBookView(ObservableCollection<BookInfo> RecentBooks, bool isIntelligenceTestSelecteBook = false, StudyFactorChangedArgs currentSearchCondition = null)

		{
			InitializeComponent();
			_viewModel = new AddCustomizeBookViewModel(RecentBooks, isIntelligenceTestSelecteBook, currentSearchCondition);
			DataContext = _viewModel;
			Init();
		}
		#region 属性
		/// <summary>
		/// The only view model instance. It holds the query state, the publisher flags (isAll,
		/// isUsed, isMy) and CurSelectBookList, which the check and radio handlers edit directly.
		/// </summary>
		private readonly AddCustomizeBookViewModel _viewModel;
		/// <summary>
		/// Holds the most recent payload delivered by the MSG_RESOURCEREF message while the view is
		/// loaded.
		/// </summary>
		private object _objRef;
		/// <summary>
		/// Starts false and becomes true on the first Loaded, then stays true. Until then
		/// isAll_Checked only updates flags and does not query, because the Loaded handler issues
		/// the first query itself.
		/// </summary>
		private bool isFirstLoad;
		private bool isModify;
		#endregion

		#region 初始化

		/// <summary>
		/// Pairs Loaded with Unloaded so each messenger registration made on load is undone when
		/// the view leaves the tree. The three footer buttons are wired here rather than in XAML.
		/// </summary>
		private void Init()
		{
			Loaded += AddCustomizeBookView_Loaded;
			Unloaded += AddCustomizeBookView_Unloaded;
            btnUpload.Click += btnUpload_Click;
            btnSave.Click += btnSave_Click;
            btnCancel.Click += btnCancel_Click;
		}

        /// <summary>
        /// Both registrations are keyed on this instance. Without these calls, EditComplete would
        /// keep firing for a popup that has already closed.
        /// </summary>
        private void AddCustomizeBookView_Unloaded(object sender, RoutedEventArgs e)
        {
            var messeger = CoreFactory.GetInstance().GetMessangerService();
            messeger.GetMessanger().UnRegister(SystemMsg.MSG_RESOURCEREF, this);
            messeger.GetMessanger().UnRegister(SystemMsg.MSG_EDITCOMPLETE, this);
        }
            
        /// <summary>
        /// The edited box's DataContext decides what gets renamed. A BookInfo takes the new text as
        /// its book name. A CatalogInfo takes it as its catalog name, and its ParentBook is what
        /// gets saved, because editUserDefinedBook accepts a whole book. Any other DataContext is
        /// ignored.
        /// </summary>
        private void EditComplete(AiPlainTextBox obj)
        {
            if (obj.DataContext is BookInfo)
            {
                var book = obj.DataContext as BookInfo;
                book.bookName = obj.Text;
                _viewModel.editUserDefinedBook(book);
            }
            else if (obj.DataContext is CatalogInfo)
            {
                var catalog = obj.DataContext as CatalogInfo;
                catalog.catalogName = obj.Text;
                BookInfo book = catalog.ParentBook;
                _viewModel.editUserDefinedBook(book);
            }
        }
         
		public void Dispose()
		{
		
		}

		/// <summary>
		/// Runs on every Loaded, and the Unloaded handler balances the registrations. The order
		/// matters: register messages, set defaults, seed the query control, fill the labels from
		/// the chosen factors, hand the view model its option delegate and window service, then run
		/// the first query.
		/// </summary>
		private void AddCustomizeBookView_Loaded(object sender, RoutedEventArgs e)
		{
			var messeger = CoreFactory.GetInstance().GetMessangerService();
			messeger.GetMessanger().Register<object>(SystemMsg.MSG_RESOURCEREF, (obj) =>
			{
				_objRef = obj;
			}, this);
            messeger.GetMessanger().Register<AiPlainTextBox>(SystemMsg.MSG_EDITCOMPLETE, EditComplete, this);
			if (!isFirstLoad)
				isFirstLoad = true;
			_viewModel.SetPrepareDefault();
			// In intelligence-test mode the query control starts from the view model's
			// defaultStudyArgs. Otherwise it starts from the factor data that
			// GetStudyFactorData(true) returns.
			if (_viewModel.IsIntelligenceTestSelecteBook)
				bookQueryCtrl.SetData(_viewModel.defaultStudyArgs);
			else
				bookQueryCtrl.SetData(_viewModel.GetStudyFactorData(true));
			SetBookSelectedPropertiesText();
			// A delegate rather than a snapshot, so each query reads the control's options at the
			// moment it runs.
			_viewModel.QueryOptions = () => bookQueryCtrl.GetOptions();
			_viewModel.OwnWindowService = new GetOwnWindowService(this);
			// false is passed wherever paging has been reset to page 1. Only sv_OnEventPaging
			// passes true.
			_viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
		}
		#endregion

		#region 事件处理

		/// <summary>
		/// Resets paging before the create dialog opens, owned by this window. CreateBookEnded
		/// handles the result.
		/// </summary>
		private void btnUpload_Click(object sender, RoutedEventArgs e)
		{
			PeriodScrollView.PageIndex = 1;
			_viewModel.ShowCreateView(new InvokeContext(null, CreateBookEnded), Window.GetWindow(this));
		}
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the hosting popup. In intelligence-test mode it also broadcasts the
            // selected-custom-book message with a null payload.
            var popwin = this.GetParentObject<AiPopWin>();
            popwin.Close();
            if(_viewModel != null && _viewModel.IsIntelligenceTestSelecteBook)
            {
               CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTEDCUSTOMBOOK, null);
            }
        }
		private void btnSave_Click(object sender, RoutedEventArgs e)
		{
			// SaveBegin disables Save while ChooseTeachBook runs, so repeated clicks cannot start
			// a second save. SaveEnded re-enables it on every outcome.
			_viewModel.ChooseTeachBook(new InvokeContext(SaveBegin, SaveEnded));
		}

		private void SaveBegin(InvokeArg arg)
		{
			btnSave.IsEnabled = false;
		}

		/// <summary>
		/// Three outcomes: a null arg is only logged; the success message closes the popup and
		/// requests a tree refresh; anything else is logged and shown to the user.
		/// </summary>
		private void SaveEnded(InvokeArg arg)
		{
			btnSave.IsEnabled = true;
			if (arg == null)
			{
				_viewModel.WriteErrorLog(new Exception("SaveEnded arg is null"), "new Course error");
			}
			else if (arg.Message == "SCCUESS")
			{
				var popwin = this.GetParentObject<AiPopWin>();
				popwin.Close();
                var iMsgr = CoreFactory.GetInstance().GetMessangerService(); 
                try
                {
                    // The refresh is posted to the dispatcher after the popup has closed. If
                    // posting throws, only the stack trace is logged and the save still counts as
                    // done.
                    DispatcherUtils.BeginInvoke(() => iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHREBOOKTREE));
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex.StackTrace, "无法刷新教材树");
                }
                
			}
			else
			{
                _viewModel.HideLoading();
				// Item1, when present, is appended to the log entry as extra detail.
				_viewModel.WriteErrorLog(arg.Exception, "new Course error", arg.Item1 == null ? "" : arg.Item1.ToString());
				// Item3 supplies the message box caption. Without it the localized global error
				// text is used.
				var str = arg.Item3 == null ? LanguageFactory.LanguageKeys.GlobalLanguage_Error : arg.Item3.ToString();
				_viewModel.ShowMessageBox(arg.Message, Window.GetWindow(this), str);
			}
		}

		/// <summary>
		/// On success Item1 carries the new book's StudyFactorChangedArgs. The query control is
		/// reset to them and the list is reloaded, so the filters match the book just created.
		/// </summary>
		private void CreateBookEnded(InvokeArg arg)
		{
			if (arg == null)
			{
				_viewModel.WriteErrorLog(new Exception("UploadBookEnded arg is null"), "Upload Book error");
			}
			else if (arg.Message == "SCCUESS")
			{
				bookQueryCtrl.SetData(arg.Item1 as StudyFactorChangedArgs);
				SetBookSelectedPropertiesText();
				_viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
                isModify = true;
			}
			else
			{
				_viewModel.WriteErrorLog(arg.Exception, "Upload Book error");
			}
		}

		/// <summary>
		/// Fills the five read-only factor boxes, and their tooltips, from the query control's
		/// chosen factors. An empty or null result clears all five. Otherwise each box takes the
		/// DictName of the first factor of its type and stays blank when that type is absent. For
		/// example, if only section and subject are chosen, area, grade and term are left blank.
		/// </summary>
		private void SetBookSelectedPropertiesText()
		{
			ObservableCollection<DictInfoViewModel> data = bookQueryCtrl.GetChosedFactors();
			if (data == null || data.Count < 1)
			{
				txtArea.Text = "";
				txtArea.ToolTip = "";
				txtSection.Text = "";
				txtSection.ToolTip = "";
				txtTerm.Text = "";
				txtTerm.ToolTip = "";
				txtGrade.Text = "";
				txtGrade.ToolTip = "";
				txtSubject.Text = "";
				txtSubject.ToolTip = "";
				return;
			}
			var area = data.FirstOrDefault(c => c.FactorModelType == FactorModel.ShareRangeFactor);
			txtArea.Text = area != null ? area.DictName : string.Empty;
			txtArea.ToolTip = area != null ? area.DictName : string.Empty;
			var section = data.FirstOrDefault(c => c.FactorModelType == FactorModel.SectionFactor);
			txtSection.Text = section != null ? section.DictName : string.Empty;
			txtSection.ToolTip = section != null ? section.DictName : string.Empty;
			var grade = data.FirstOrDefault(c => c.FactorModelType == FactorModel.GradeFactor);
			txtGrade.Text = grade != null ? grade.DictName : string.Empty;
			txtGrade.ToolTip = grade != null ? grade.DictName : string.Empty;
			var term = data.FirstOrDefault(c => c.FactorModelType == FactorModel.TermFactor);
			txtTerm.Text = term != null ? term.DictName : string.Empty;
			txtTerm.ToolTip = term != null ? term.DictName : string.Empty;
			var subject = data.FirstOrDefault(c => c.FactorModelType == FactorModel.SubjectFactor);
			txtSubject.Text = subject != null ? subject.DictName : string.Empty;
			txtSubject.ToolTip = subject != null ? subject.DictName : string.Empty;
		}

		private void SearchBegin(InvokeArg arg)
		{
			// Turns the progress indicator on. SearchEnded turns it off again.
			_viewModel.IsProgressVisable = Visibility.Visible;
		}
		
		/// <summary>
		/// Hides progress first so it is cleared on every path. A TotalCount of -1 or 0 collapses
		/// the scroll view, and the filter handlers set it back to Visible before their next query.
		/// Exceptions are logged and never rethrown to the UI thread.
		/// </summary>
		private void SearchEnded(InvokeArg arg)
		{
			try
			{
				_viewModel.IsProgressVisable = Visibility.Hidden;
				if (_viewModel.TotalCount == -1 || _viewModel.TotalCount == 0)
					PeriodScrollView.VisibilityType = Visibility.Collapsed;
				if (arg == null)
				{
					_viewModel.WriteErrorLog(new Exception("SearchEnded arg is null"), "Search Course error");
					return;
				}
				// Any reply other than the success marker is logged, with Item1 as detail, and
				// shown to no one.
				if (arg.Message != "SCCUESS")
				{
					_viewModel.WriteErrorLog(arg.Exception, "Search Course error", arg.Item1 == null ? "" : arg.Item1.ToString());
				}
			}
			catch (Exception err)
			{
				Log.Write(Log.LogType.Error, err.Message, err.StackTrace);
			}
		}

		/// <summary>
		/// Same sequence as the other filter paths: refresh labels, go back to page 1, make the
		/// list visible, then reload from scratch.
		/// </summary>
		private void bookQueryCtrl_StudyFactorChanged(object sender, RoutedPropertyChangedEventArgs<StudyFactorChangedArgs> e)
		{
			SetBookSelectedPropertiesText();
			PeriodScrollView.PageIndex = 1;
			PeriodScrollView.VisibilityType = Visibility.Visible;
			_viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
		}

		/// <summary>
		/// A click anywhere on a book row toggles that row's expander.
		/// </summary>
		private void OnMouseLeftButtonUpBook(object sender, MouseButtonEventArgs e)
		{
			var grid = sender as Grid;
			if (grid == null)
				return;
			SetBtnState(grid);
		}

		/// <summary>
		/// FindName searches the name scope of the row's template. The row must contain both the
		/// CatalogList tree and the Expander toggle, or nothing happens. Negating a bool? leaves
		/// null as null, so an indeterminate toggle stays indeterminate.
		/// </summary>
		private void SetBtnState(Grid pGrid)
		{
			var catalogList = pGrid.FindName("CatalogList");                      
			var spBook = pGrid.FindName("Expander");
			if (catalogList == null || spBook == null)
				return;
			var tb = spBook as ToggleButton;
			var list = catalogList as AiTreeView;
			if (list == null || tb == null)
				return;
			tb.IsChecked = !tb.IsChecked;
		}

		/// <summary>
		/// The open and close buttons both climb to the enclosing Grid named BookInfo and toggle
		/// its expander. Which one was clicked makes no difference.
		/// </summary>
		private void Open_OnClick(object sender, RoutedEventArgs e)
		{
			var img = sender as AiButton;
			if (img == null)
				return;
			var grid = VisualTreeUtils.GetParentObject<Grid>(img, "BookInfo");
			if (grid == null)
				return;
			SetBtnState(grid);
		}

		private void Close_OnClick(object sender, RoutedEventArgs e)
		{
			var img = sender as AiButton;
			if (img == null)
				return;
			var grid = VisualTreeUtils.GetParentObject<Grid>(img, "BookInfo");
			if (grid == null)
				return;
			SetBtnState(grid);
		}

		/// <summary>
		/// Flips the book's IsExpanded and then toggles the row's expander, so a click on the name
		/// works like a click on the arrow.
		/// </summary>
		private void Edit_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var tb = sender as AiPlainTextBox;
			if (tb == null)
				return;
			var book = tb.DataContext as BookInfo;
			book.IsExpanded = !book.IsExpanded;
			var grid = VisualTreeUtils.GetParentObject<Grid>(tb, "BookInfo");
			if (grid == null)
				return;
			SetBtnState(grid);
		}
		/// <summary>
		/// A drag starts only while the catalog's edit box is visible, not in edit mode, and the
		/// left button is held. The grid's Tag is the drag payload. DoDragDrop blocks until the
		/// drop finishes.
		/// </summary>
		private void Catalog_OnMouseMove(object sender, MouseEventArgs e)
		{
			var grid = sender as Grid;
			if (grid == null)
				return;
			var text = grid.FindName("edit1") as AiPlainTextBox;
			if (text != null && text.Visibility== Visibility.Visible && !text.EditModel)
			{
				if (e.LeftButton == MouseButtonState.Pressed)
				{
					DragDrop.DoDragDrop(grid, grid.Tag, DragDropEffects.Move);
				}
			}
		}
		/// <summary>
		/// The payload must be a CatalogInfo. The target item must belong to a book whose creatorId
		/// equals the current user's account, so nodes can only be dropped into the user's own
		/// books.
		/// </summary>
		private void OnEndDrop(object sender, DragEventArgs e)
		{
			object pData = e.Data.GetData(typeof(CatalogInfo));
                if (pData == null)
                    return; 
			var source = sender as TreeViewItem;
			if (source == null)
				return;
			var treeViewItem = source.DataContext as CatalogInfo;
			if (treeViewItem == null ||
			    treeViewItem.ParentBook.creatorId != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
				return; 
			DragResource(pData,treeViewItem); 
			(sender as TreeViewItem).BorderThickness=new Thickness(0);
		}
		/// <summary>
		/// Sections (IsSon) can move only within the same book and not onto themselves; these moves
		/// pass false. Chapters can move only among siblings that share the same Parent; these
		/// moves pass true.
		/// </summary>
		private void DragResource(object eData, CatalogInfo dstCatalog)
		{
			var dragCatalog = eData as CatalogInfo;
			if (dragCatalog == null)
				return;
			if (dragCatalog.IsSon)      //节点移动
			{
				if (dragCatalog.ParentBook == null)
					return;
				if (dstCatalog == null)
					return;                
				if (dragCatalog.ParentBook.Equals(dstCatalog.ParentBook) &&dragCatalog!=dstCatalog)
				{ 
					_viewModel.DoMove(dragCatalog, dstCatalog, false);
				}	         
			}
			else       //章移动
			{ 
				if (dragCatalog.Parent == null)
					return;
				if (dstCatalog == null)
					return;
				if (dragCatalog.Parent.Equals(dstCatalog.Parent))
				{ 
					_viewModel.DoMove(dragCatalog, dstCatalog,true);
				}
			}
		}
		/// <summary>
		///     查找拖动的是否是Item节点
		/// </summary>
		private int GetElementFromPoint(ItemsControl itemsControl, Point point)
		{
			IInputElement element = itemsControl.InputHitTest(point);
			var uiE = element as UIElement;
			while (uiE != null)
			{
				if (uiE.Equals(itemsControl))
				{
					return -1;

				}
				object testObj = itemsControl.ItemContainerGenerator.ItemFromContainer(uiE);
				if (!testObj.Equals(DependencyProperty.UnsetValue))
					return itemsControl.ItemContainerGenerator.IndexFromContainer(uiE);
				uiE = (UIElement)VisualTreeHelper.GetParent(uiE);
			}
			return -1;
		}

		/// <summary>
		/// A one-pixel top border marks the item under the drag as the insertion point.
		/// Catalog_OnDragLeave and OnEndDrop remove it.
		/// </summary>
		private void Catalog_OnDragEnter(object sender, DragEventArgs e)
		{
			var ob = sender as TreeViewItem;
			if (ob == null)
				return; 
			ob.BorderThickness = new Thickness(0, 1, 0, 0);

		}

		private void Catalog_OnDragLeave(object sender, DragEventArgs e)
		{
			var ob = sender as TreeViewItem;
			if (ob == null)
				return;
			ob.BorderThickness = new Thickness(0, 0, 0, 0);
		}
		/// <summary>
		/// The settings panel and the edit affordance appear only on books the current user
		/// created. Other books show nothing on hover.
		/// </summary>
		private void BookInfo_OnMouseEnter(object sender, MouseEventArgs e)
		{
			var grid = sender as Grid;
			if (grid == null)
				return;
			var text = grid.FindName("edit") as AiPlainTextBox;
			if (text == null)
				return;
			StackPanel helpPanel = grid.FindName("BookSet") as StackPanel;
			if (helpPanel == null)
				return;
			var book = grid.DataContext as BookInfo;
			if (book == null)
				return;
			if (book.creatorId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
			{
				helpPanel.Visibility = Visibility.Visible;
                text.EditVisible = Visibility.Visible;
				text.ButtonColor = TryFindResource("MainClickGrayBrush") as Brush;
			}
		}
		/// <summary>
		/// Hides the panel and the edit affordance without checking ownership, which undoes
		/// whatever mouse enter showed.
		/// </summary>
		private void BookInfo_MouseLeave(object sender, MouseEventArgs e)
		{
			var grid = sender as Grid;
			if (grid == null)
				return;
            var text = grid.FindName("edit") as AiPlainTextBox;
            if (text == null)
                return;
            StackPanel helpPanel = grid.FindName("BookSet") as StackPanel;
			if (helpPanel == null)
				return;
            helpPanel.Visibility = Visibility.Collapsed;
            text.ButtonColor = null;
            text.EditVisible =Visibility.Collapsed;
		}

		/// <summary>
		/// The panel and the edit button are shown only for the owner's books, but the button
		/// states are computed for every row. The code assumes operateArea has at least four
		/// children.
		/// </summary>
		private void CatalogInfo_OnMouseEnter(object sender, MouseEventArgs e)
		{
			var grid = sender as Grid;
			if (grid == null)
				return;
            var text = grid.FindName("edit1") as AiPlainTextBox;
            if (text == null)
                return;
            StackPanel helpPanel = grid.FindName("operateArea") as StackPanel;
			if (helpPanel == null)
				return;
            var catalog = grid.DataContext as CatalogInfo;
			if (catalog == null)
				return;
			BookInfo tmp = catalog.ParentBook;
			if (tmp.creatorId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
			{ 
				text.EditVisible = Visibility.Visible;
				text.ButtonColor = TryFindResource("MainClickGrayBrush") as Brush;
				helpPanel.Visibility = Visibility.Visible;
			}
			// Starting state: Children[1] enabled, Children[2] and [3] disabled. The branches
			// below enable them by position.
			helpPanel.Children[0].Visibility = Visibility.Visible;
			helpPanel.Children[1].IsEnabled = true;
			helpPanel.Children[2].IsEnabled = false;
			helpPanel.Children[3].IsEnabled = false;
			var tagCatalog = grid.Tag as CatalogInfo;
			if (tagCatalog == null || tagCatalog.Parent == null)
				return;
			// Chapter node: Children[2] is enabled unless the node is first among its siblings,
			// and Children[3] unless it is last. With three siblings, index 0 gets [3] only, index
			// 2 gets [2] only, and index 1 gets both.
			if (!tagCatalog.IsSon)
			{
				CatalogInfo tmpCatalog = tagCatalog.Parent;
				// Children[1] is turned off when the parent has its own Parent with a non-null
				// catalogName.
				if (tmpCatalog.Parent.catalogName!=null)
					helpPanel.Children[1].IsEnabled = false;
				if (tmpCatalog.childTeachMaterialCatalogList.IndexOf(tagCatalog) != 0)
				{
					helpPanel.Children[2].IsEnabled = true;
				}
				if (!(tmpCatalog.childTeachMaterialCatalogList.IndexOf(tagCatalog)==tmpCatalog.childTeachMaterialCatalogList.Count-1))
				{
					helpPanel.Children[3].IsEnabled = true;
				}
			}
			else
			{
				// Section node: the same first and last test runs against the book's top-level
				// teachMaterialCatalogList.
				BookInfo book = tagCatalog.ParentBook;
				helpPanel.Children[1].IsEnabled = true;      //可以新建节
				//这里小节属于内嵌结构
				if (book.teachMaterialCatalogList.IndexOf(tagCatalog) != 0)
				{
					helpPanel.Children[2].IsEnabled = true;
				}
				if (book.teachMaterialCatalogList.IndexOf(tagCatalog) != book.teachMaterialCatalogList.Count - 1)
				{
					helpPanel.Children[3].IsEnabled = true;
				}
			}
			// A catalog flagged "1" for isHaveCourseHour always has Children[1] disabled, whatever
			// the branches above set.
			if (tagCatalog.isHaveCourseHour == "1")
				helpPanel.Children[1].IsEnabled = false;
		}

		/// <summary>
		/// Collapses the panel and clears the edit affordance on every row, without checking
		/// ownership.
		/// </summary>
		private void CatalogInfo_OnMouseLeave(object sender, MouseEventArgs e)
		{
			var grid = sender as Grid;
			if (grid == null)
				return;
			StackPanel helpPanel = grid.FindName("operateArea") as StackPanel;
		    var text = grid.FindName("edit1") as AiPlainTextBox;
            if (helpPanel == null || text == null)
				return;
            text.ButtonColor = null;
			helpPanel.Visibility = Visibility.Collapsed;
            text.EditVisible = Visibility.Collapsed;
		}
		/// <summary>
		/// The up button passes true and the down button takes the default false.
		/// Catalog_clickChange acts only when the row's item is a direct item of the book's
		/// CatalogList tree.
		/// </summary>
		private void Catalog_OnClickUp(object sender, RoutedEventArgs e)
		{
			Catalog_clickChange(sender, true);
		}

		private void Catalog_OnClickDn(object sender, RoutedEventArgs e)
		{
			Catalog_clickChange(sender);
		}
		private void Catalog_clickChange(object sender, bool bDnClick = false)
		{
			var img = sender as AiButton;
			if (img == null)
				return;
			var helpPanel = VisualTreeUtils.GetParentObject<StackPanel>(img, "operateArea");
			if (helpPanel == null)
				return;
			var content = VisualTreeUtils.GetParentObject<Grid>(img, "GdContent");
			var bookNameNode = VisualTreeUtils.GetParentObject<Grid>(img, "BookNameNode");
			var list = bookNameNode.GetChildObject<AiTreeView>("CatalogList");
			var bookList = bookNameNode.GetChildObject<AiListBox>("CatalogBookList");
			if (list.Items.Contains(content.DataContext))
				ChangeState(list, bDnClick, content, helpPanel);
		}
		private bool ChangeState(AiTreeView list, bool bDnClick, Grid pItem, StackPanel pStackPanel)
		{
			int index = list.Items.IndexOf(pItem.DataContext);
			index = bDnClick ? index - 1 : index + 1;
			object pNextpItem = list.Items[index];
			List<Grid> pstuffList = list.GetChildObjects<Grid>("GdContent");
			foreach (Grid dr in pstuffList)
			{
				if (dr.DataContext != pNextpItem)
					continue;
				var pdata = dr.DataContext as CatalogInfo;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Selects and expands the catalog whose edit box was clicked.
		/// </summary>
		private void Edit1_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			var tb = sender as AiPlainTextBox;
			DependencyObject tt = tb.Parent;
			var catalog = tb.DataContext as CatalogInfo;
			catalog.IsSelected = true;
			catalog.IsExpanded = true;
		}
		/// <summary>
		/// The only caller that passes true: it loads the next page instead of restarting the
		/// query.
		/// </summary>
		private void sv_OnEventPaging(EventShowMoreArg e)
		{
			_viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), true);
		}
		private void PeriodScrollView_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			if (_viewModel == null)
				return;
		}
		#endregion

		#region 图书List的选择
		/// <summary>
		/// Adds the row's bookId at most once, and only outside intelligence-test mode, where
		/// RadioImg_Checked handles selection instead.
		/// </summary>
		private void CheckImg_Checked(object sender, RoutedEventArgs e)
		{
			var checkbox = sender as AiCheckBox;
			if (checkbox == null)
				return;
			var grid = checkbox.Parent as Grid;
			if (grid == null)
				return;
			var book = grid.DataContext as BookInfo;
			var selectedBook = _viewModel.CurSelectBookList.FirstOrDefault(c => book.bookId == c);
			if (selectedBook == null && !_viewModel.IsIntelligenceTestSelecteBook)
			{
				_viewModel.CurSelectBookList.Add(book.bookId);
			}
		}

		/// <summary>
		/// Removes the row's bookId only when it is present in the selection list.
		/// </summary>
		private void CheckImg_Unchecked(object sender, RoutedEventArgs e)
		{
			var checkbox = sender as AiCheckBox;
			if (checkbox == null)
				return;
			var grid = checkbox.Parent as Grid;

			if (grid == null)
				return;
			var book = grid.DataContext as BookInfo;
			var selectedBook = _viewModel.CurSelectBookList.FirstOrDefault(c => book.bookId == c);
			if (selectedBook != null)
			{
				_viewModel.CurSelectBookList.Remove(book.bookId);
			}
		}
		#endregion

		#region 发布者Radio
		/// <summary>
		/// Choosing "used" clears isAll and reloads from page 1.
		/// </summary>
		private void isUsed_Checked(object sender, RoutedEventArgs e)
		{
			PeriodScrollView.PageIndex = 1;
			PeriodScrollView.VisibilityType = Visibility.Visible;
			_viewModel.isAll = false;
			_viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
		}

		/// <summary>
		/// If "my" is not set either, this falls back to isAll without querying here. Otherwise it
		/// reloads with the remaining flag.
		/// </summary>
		private void isUsed_UnChecked(object sender, RoutedEventArgs e)
		{
			PeriodScrollView.PageIndex = 1;
			PeriodScrollView.VisibilityType = Visibility.Visible;
			if (!_viewModel.isMy)
			{
				_viewModel.isAll = true;
			}
			else
				_viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
		}

		/// <summary>
		/// Selecting "all" clears the other two flags. The reload is skipped before the first load;
		/// see isFirstLoad.
		/// </summary>
		private void isAll_Checked(object sender, RoutedEventArgs e)
		{
			PeriodScrollView.PageIndex = 1;
			PeriodScrollView.VisibilityType = Visibility.Visible;
			_viewModel.isUsed = false;
			_viewModel.isMy = false;
			_viewModel.isAll = true;
			if (isFirstLoad)
				_viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
		}

		/// <summary>
		/// Forces isAll back on when no other publisher flag is set, so the query always has a
		/// publisher filter.
		/// </summary>
		private void isAll_Unchecked(object sender, RoutedEventArgs e)
		{
			PeriodScrollView.PageIndex = 1;
			PeriodScrollView.VisibilityType = Visibility.Visible;
			if (!_viewModel.isMy && !_viewModel.isUsed)
				_viewModel.isAll = true;
		}

		/// <summary>
		/// Choosing "my" clears isAll and reloads from page 1.
		/// </summary>
		private void isMy_Checked(object sender, RoutedEventArgs e)
		{
			PeriodScrollView.PageIndex = 1;
			PeriodScrollView.VisibilityType = Visibility.Visible;
			_viewModel.isAll = false;
			_viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
		}

		/// <summary>
		/// Mirrors isUsed_UnChecked: falls back to isAll when "used" is not set, otherwise reloads.
		/// </summary>
		private void isMy_Unchecked(object sender, RoutedEventArgs e)
		{
			PeriodScrollView.PageIndex = 1;
			PeriodScrollView.VisibilityType = Visibility.Visible;
			if (!_viewModel.isUsed)
			{
				_viewModel.isAll = true;
			}
			else
				_viewModel.UpdateBookData(new InvokeContext(SearchBegin, SearchEnded), false);
		}
		#endregion

		private void AddCataBtn_Click(object sender, RoutedEventArgs e)
		{
			var content = sender as AiButton;
            BookInfo book = (content.DataContext as CatalogInfo).ParentBook;
		}

		private void AddSubCataBtn_Click(object sender, RoutedEventArgs e)
		{
			var content = sender as AiButton;
            BookInfo book = (content.DataContext as CatalogInfo).ParentBook;
		}
		/// <summary>
		/// Opens the settings dialog for the row's book, owned by this window. SetBookEnded applies
		/// the result.
		/// </summary>
		private void SetBtn_Click(object sender, RoutedEventArgs e)
		{
			var content = sender as AiButton;
            var book = content.DataContext as BookInfo;
            _viewModel.ShowSetView(new InvokeContext(null, SetBookEnded), Window.GetWindow(this),book);
		}

		/// <summary>
		/// On success, Item1 holds the chosen IDs, Item2 the chosen factors and Item3 the book.
		/// Each field takes the first ID of its list, and the name of the first factor of the
		/// matching type. For example, GradeList [7] gives gradeId 7. This needs every list to be
		/// non-empty and every factor type to be present; the book is then saved.
		/// </summary>
		private void SetBookEnded(InvokeArg obj)
		{
			if (obj.Message == "SCCUESS")
			{
				StudyFactorChangedArgs studyFactor = obj.Item1 as StudyFactorChangedArgs;
				ObservableCollection<DictInfoViewModel> chosedFactors = obj.Item2 as ObservableCollection<DictInfoViewModel>;
				BookInfo book = obj.Item3 as BookInfo;
				book.shareRange = studyFactor.ShareRangeList[0];
				book.shareRangeName = chosedFactors.FirstOrDefault(c => c.FactorModelType == FactorModel.ShareRangeFactor).DictName;
				book.paragraphId = studyFactor.SectionsList[0];
				book.paragraphName = chosedFactors.FirstOrDefault(c => c.FactorModelType == FactorModel.SectionFactor).DictName;
                book.gradeId = studyFactor.GradeList[0];
				book.gradeName = chosedFactors.FirstOrDefault(c => c.FactorModelType == FactorModel.GradeFactor).DictName;
				book.termId = studyFactor.TermList[0];
				book.termName = chosedFactors.FirstOrDefault(c => c.FactorModelType == FactorModel.TermFactor).DictName;
				book.subjectId = studyFactor.SubjectList[0];
				book.subjectName = chosedFactors.FirstOrDefault(c => c.FactorModelType == FactorModel.SubjectFactor).DictName; 				
				_viewModel.editUserDefinedBook(book);
			}
		}
                 
     

        /// <summary>
        /// The checked and unchecked handlers mirror the toggle onto IsExpanded, but only when the
        /// toggle's context is a CatalogInfo.
        /// </summary>
        private void Expander_Checked(object sender, RoutedEventArgs e)
		{
			var tg = sender as ToggleButton;
			if(tg == null)
				return;
			var catalog = tg.DataContext as CatalogInfo;
			if(catalog!=null)
				catalog.IsExpanded = true;
		}

		private void Expander_Unchecked(object sender, RoutedEventArgs e)
		{
			var tg = sender as ToggleButton;
			if (tg == null)
				return;
			var catalog = tg.DataContext as CatalogInfo;
			if (catalog != null)
				catalog.IsExpanded = false;
		}

        /// <summary>
        /// Single-select path: clears the selection list, then adds the chosen book, so the list
        /// never holds more than one ID.
        /// </summary>
        private void RadioImg_Checked(object sender, RoutedEventArgs e)
        {
            var radioBtn = sender as AiRadioButton;
            if (radioBtn == null)
                return;
            var grid = radioBtn.Parent as Grid;
            if (grid == null)
                return;
            var book = grid.DataContext as BookInfo;
            _viewModel.CurSelectBookList.Clear();
            _viewModel.CurSelectBookList.Add(book.bookId); 
        }

        /// <summary>
        /// Calls the view model's Loaded hook. This is a separate handler from
        /// AddCustomizeBookView_Loaded, which Init attaches.
        /// </summary>
        private void AddCustomizeBookView_OnLoaded(object sender, RoutedEventArgs e)
        {
            _viewModel.Loaded();
        }
    }
}
