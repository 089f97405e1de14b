/*
 * A templated WPF control that shows a list of book items. Callers supply the items, display
 * settings, paging numbers, empty-state hints and action commands through dependency properties,
 * and the theme style chosen by the default style key in the static constructor consumes them. The
 * control's own logic is the click command. It checks the clicked item, updates the items'
 * IsSelected flags according to the selection mode, then raises a bubbling SelectedBookChanged
 * routed event so ancestors can react. The event carries no old or new value; handlers read the
 * selection from the items in BookSources.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using RalmeNix.JsonModel.PublicInterface;
using RalmeNix.LaunchMVVM.Command;
using AddinService.Enum;

namespace RalmeNix.CommonUIControl.BookList
{
    /// <summary>
    /// 选项
    /// </summary>
    public class PrepareBookListControl : System.Windows.Controls.Control
    {
        #region 定义事件

        /// <summary>
        /// 定义选项发生改变事件
        /// </summary>
        public static readonly RoutedEvent SelectedBookChangedEvent = EventManager.RegisterRoutedEvent("SelectedBookChanged",
            RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<RoutedEventArgs>), typeof(PrepareBookListControl));

        /// <summary>
        /// 选项发生改变的事件
        /// </summary>
        [Description("选项发生改变")]
        public event RoutedPropertyChangedEventHandler<RoutedEventArgs> SelectedBookChanged
        {
            add { AddHandler(SelectedBookChangedEvent, value); }
            remove { RemoveHandler(SelectedBookChangedEvent, value); }
        }

        #endregion

        #region 依赖属性

        /// <summary>
        /// When unset, reads return the collection held in the registration metadata. Single-mode
        /// clicks walk whatever collection this property holds.
        /// </summary>
        public static readonly DependencyProperty BookSourcesProperty =
            DependencyProperty.Register("BookSources", typeof(ObservableCollection<IBookShowInfo>), typeof(PrepareBookListControl),
            new PropertyMetadata(new ObservableCollection<IBookShowInfo>(), OnBookSourcesChanged));
        /// <summary>
        /// 书本列表
        /// </summary>
        public ObservableCollection<IBookShowInfo> BookSources
        {
            get { return (ObservableCollection<IBookShowInfo>)GetValue(BookSourcesProperty); }
            set { SetValue(BookSourcesProperty, value); }
        }
        private static void OnBookSourcesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

        }

        public static readonly DependencyProperty LanguageTypeProperty =
            DependencyProperty.Register("LanguageType", typeof(LanguageType), typeof(PrepareBookListControl), new PropertyMetadata(LanguageType.zh_CN));
        /// <summary>
        /// 语言类型
        /// </summary>
        public LanguageType LanguageType
        {
            get { return (LanguageType)GetValue(LanguageTypeProperty); }
            set { SetValue(LanguageTypeProperty, value); }
        }

        /// <summary>
        /// TotalNumber and PageSize both default to 0. No method in this class reads them; they are
        /// values for bindings to consume.
        /// </summary>
        public static readonly DependencyProperty TotalNumberProperty =
            DependencyProperty.Register("TotalNumber", typeof(int), typeof(PrepareBookListControl), new PropertyMetadata(0));
        /// <summary>
        /// 总数
        /// </summary>
        public int TotalNumber
        {
            get { return (int)GetValue(TotalNumberProperty); }
            set { SetValue(TotalNumberProperty, value); }
        }

        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int), typeof(PrepareBookListControl), new PropertyMetadata(0));
        /// <summary>
        /// 单页加载数目
        /// </summary>
        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        /// <summary>
        /// Defaults to None. In that mode a click clears the clicked item's flag instead of keeping
        /// it, so a list meant to keep a selection must be set to Single or Multiple.
        /// </summary>
        public static readonly DependencyProperty SelectModelProperty =
            DependencyProperty.Register("SelectModel", typeof(BookSelectModel), typeof(PrepareBookListControl), new PropertyMetadata(BookSelectModel.None));
        /// <summary>
        /// 选择模式
        /// </summary>
        public BookSelectModel SelectModel
        {
            get { return (BookSelectModel)GetValue(SelectModelProperty); }
            set { SetValue(SelectModelProperty, value); }
        }

        public static readonly DependencyProperty ShowModelProperty =
            DependencyProperty.Register("ShowModel", typeof(BookShowModel), typeof(PrepareBookListControl), new PropertyMetadata(BookShowModel.Book));
        /// <summary>
        /// 显示模式
        /// </summary>
        public BookShowModel ShowModel
        {
            get { return (BookShowModel)GetValue(ShowModelProperty); }
            set { SetValue(ShowModelProperty, value); }
        }

        #region 暂无内容的UI提示

        /// <summary>
        /// The empty-state image path and tip text both default to an empty string.
        /// </summary>
        public static readonly DependencyProperty NoDateImagePathProperty =
            DependencyProperty.Register("NoDateImagePath", typeof(string), typeof(PrepareBookListControl), new PropertyMetadata(string.Empty));
        /// <summary>
        /// 暂无资料时的UI路径
        /// </summary>
        public string NoDateImagePath
        {
            get { return (string)GetValue(NoDateImagePathProperty); }
            set { SetValue(NoDateImagePathProperty, value); }
        }

        public static readonly DependencyProperty NoDateTipsProperty =
            DependencyProperty.Register("NoDateTips", typeof(string), typeof(PrepareBookListControl), new PropertyMetadata(string.Empty));
        /// <summary>
        /// 暂无资料时的提示文本
        /// </summary>
        public string NoDateTips
        {
            get { return (string)GetValue(NoDateTipsProperty); }
            set { SetValue(NoDateTipsProperty, value); }
        }

        #endregion

        #region 命令

        /// <summary>
        /// The command properties are registered without metadata, so each is null until a caller
        /// sets or binds it.
        /// </summary>
        public static readonly DependencyProperty DeleteCommandProperty =
            DependencyProperty.Register("DeleteCommand", typeof(ICommand), typeof(PrepareBookListControl));
        /// <summary>
        /// 删除课件命令
        /// </summary>
        public ICommand DeleteCommand
        {
            get { return (ICommand)GetValue(DeleteCommandProperty); }
            set { SetValue(DeleteCommandProperty, value); }
        }

        public static readonly DependencyProperty EditCommandProperty =
            DependencyProperty.Register("EditCommand", typeof(ICommand), typeof(PrepareBookListControl));
        /// <summary>
        /// 编辑课件命令
        /// </summary>
        public ICommand EditCommand
        {
            get { return (ICommand)GetValue(EditCommandProperty); }
            set { SetValue(EditCommandProperty, value); }
        }

        public static readonly DependencyProperty BrowserCommandProperty =
            DependencyProperty.Register("BrowserCommand", typeof(ICommand), typeof(PrepareBookListControl));
        /// <summary>
        /// 浏览课件命令
        /// </summary>
        public ICommand BrowserCommand
        {
            get { return (ICommand)GetValue(BrowserCommandProperty); }
            set { SetValue(BrowserCommandProperty, value); }
        }

        public static readonly DependencyProperty SyncCommandProperty =
            DependencyProperty.Register("SyncCommand", typeof(ICommand), typeof(PrepareBookListControl));
        /// <summary>
        /// 同步课件信息命令
        /// </summary>
        public ICommand SyncCommand
        {
            get { return (ICommand)GetValue(SyncCommandProperty); }
            set { SetValue(SyncCommandProperty, value); }
        }

        public static readonly DependencyProperty BookDoubleClickCommandProperty =
            DependencyProperty.Register("BookDoubleClickCommand", typeof(ICommand), typeof(PrepareBookListControl));
        /// <summary>
        /// 双击选项命令
        /// </summary>
        public ICommand BookDoubleClickCommand
        {
            get { return (ICommand)GetValue(BookDoubleClickCommandProperty); }
            set { SetValue(BookDoubleClickCommandProperty, value); }
        }

        public static readonly DependencyProperty LoadMoreCommandProperty =
            DependencyProperty.Register("LoadMoreCommand", typeof(ICommand), typeof(PrepareBookListControl));
        /// <summary>
        /// 加载更多命令
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }

        /// <summary>
        /// When true, clicking an item whose CanBeSelected is false forces it back to unselected,
        /// and no SelectedBookChanged event is raised for that click.
        /// </summary>
        public static readonly DependencyProperty IsIntelligenceTestSelecteBookProperty =
            DependencyProperty.Register("IsIntelligenceTestSelecteBook", typeof(bool), typeof(PrepareBookListControl), new PropertyMetadata(false));
        public bool IsIntelligenceTestSelecteBook
        {
            get { return (bool)GetValue(IsIntelligenceTestSelecteBookProperty); }
            set { SetValue(IsIntelligenceTestSelecteBookProperty, value); }
        }

        #endregion

        #endregion

        /// <summary>
        /// Makes WPF look up this control's style and template in theme resources under
        /// typeof(PrepareBookListControl) instead of under the base Control key.
        /// </summary>
        static PrepareBookListControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PrepareBookListControl), new FrameworkPropertyMetadata(typeof(PrepareBookListControl)));
        }

        #region 点击操作

        private ICommand _bookCommand;
        public ICommand BookCommand
        {
            get
            {
                // Created on the first read and cached, so every read returns the same
                // RelayCommand instance.
                return _bookCommand ??
                       (_bookCommand = new RelayCommand<object>(BookCommand_Execute));
            }
        }

        /// <summary>
        /// Handles a click on one item, which arrives as the command parameter. A null parameter,
        /// or one that is not IBookShowInfo, is ignored without raising the event. Otherwise
        /// IsSelected is adjusted according to SelectModel and SelectedBookChanged is raised once.
        /// </summary>
        private void BookCommand_Execute(object obj)
        {
            if (obj == null) return;
            var book = obj as IBookShowInfo;
            if (book == null) return;


            // This check runs before the mode switch, so a non-selectable item never triggers the
            // Single-mode clearing of the other items.
            if (IsIntelligenceTestSelecteBook)
            {
                //当前书本是灰色置灰的，则不可选中
                if (!book.CanBeSelected)
                {
                    book.IsSelected = false;
                    return;
                }
            }

            switch (SelectModel)
            {
                // In None mode the click only clears the clicked item's own flag.
                case BookSelectModel.None:
                    if (book.IsSelected)
                        book.IsSelected = false;
                    break;
                // Single mode acts only when the clicked item's IsSelected is true, and then
                // clears the other items. When it is false, nothing else changes.
                case BookSelectModel.Single:
                    if (book.IsSelected)
                    {
                        foreach (var item in BookSources)
                        {
                            // Items with a null or empty BookId are skipped, and so are items that
                            // share the clicked item's BookId. Example: A (BookId "1", selected),
                            // B ("2") and C ("", selected). Clicking B while B is selected clears
                            // A, and C stays selected.
                            if (!string.IsNullOrEmpty(item.BookId) && item.BookId != book.BookId)
                                //只有courseLessonTask为多个时集合中会有bookId为空的，需要过滤选择逻辑
                            {
                                item.IsSelected = false;
                            }
                        }
                    }
                    break;
                // Multiple mode leaves every flag as it is, so any number of items can stay
                // selected together.
                case BookSelectModel.Multiple:
                    break;
            }

            // The old and new values are both null. The event is raised for every mode, even when
            // no flag changed.
            var newEvent = new RoutedPropertyChangedEventArgs<RoutedEventArgs>(null, null, SelectedBookChangedEvent);
            RaiseEvent(newEvent);
        }

        #endregion
    }
}
