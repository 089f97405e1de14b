/*
 * Code-behind for a pager that turns a total item count into a page count, a page-info text,
 * prev/next enable states and a window of up to four page-number radio buttons. Setting TotalNum
 * runs PagingProcess through its change callback. Bind reparses TotalNum, refreshes the view and
 * raises EventPaging with the page index and size. Page clicks, prev/next and page-size changes
 * all end in that refresh and event. The Total setter recomputes PageCount from the current
 * PageSize, so the page size must be set before the total for the count to match.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using AddinService.Message;
using RalmeNix.Core;
using static RalmeNix.CustomControls.Language.LanguageFactory;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Controls;


namespace RalmeNix.CustomControls.Paper
{
    /// <summary>
    /// Pager 的交互逻辑
    /// </summary>
    public partial class Pager
    {
        /// <summary>
        /// Read once when PageSizeProperty's metadata is built during static initialization, so
        /// assigning it later does not change that default.
        /// </summary>
        public static int DefaultPageSize = 10;

        /// <summary>
        /// SelectValue
        /// </summary>
        public static readonly DependencyProperty SelectValueProperty =
            DependencyProperty.Register("SelectValue", typeof(int), typeof(Pager),
                new UIPropertyMetadata(0));
        public int SelectValue
        {
            get { return (int)GetValue(SelectValueProperty); }
            set { SetValue(SelectValueProperty, value); }
        }
        /// <summary>
        /// TotalNum
        /// </summary>
        public static readonly DependencyProperty totalNumProperty =
            DependencyProperty.Register("TotalNum", typeof(string), typeof(Pager),
                new UIPropertyMetadata(null, Target));
        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int), typeof(Pager), new PropertyMetadata(DefaultPageSize));
        public static readonly DependencyProperty PageIndexProperty =
            DependencyProperty.Register("PageIndex", typeof(int), typeof(Pager), new PropertyMetadata(1));
        public string TotalNum
        {
            get { return (string) GetValue(totalNumProperty); }
            set { SetValue(totalNumProperty, value); }
        }
        /// <summary>
        /// Change callback for TotalNum: a non-empty new value is paged at once.
        /// </summary>
        private static void Target(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var pager = dependencyObject as Pager;
            if (pager != null)
            {
                pager.OnChanged(pager);
            }
        }
        private void OnChanged(Pager pager)
        {
            // A null or empty string skips paging; any other value must be numeric, or
            // Convert.ToInt32 throws.
            if (!String.IsNullOrEmpty(pager.TotalNum))
                PagingProcess(Convert.ToInt32(pager.TotalNum));
        }
        /// <summary>
        /// Total
        /// </summary>
        private int _total;
        public int Total
        {
            get { return _total; }
            set
            {
                _total = value;
                GetPageCount();
            }
        }

        /// <summary>
        /// PageCount
        /// </summary>
        private int _pageCount;
        public int PageCount
        {
            get { return _pageCount; }
            set { _pageCount = value; }
        }

        /// <summary>
        /// PageSize
        /// </summary>
        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        /// <summary>
        /// PageIndex
        /// </summary>
        public int PageIndex
        {
            get { return (int)GetValue(PageIndexProperty); }
            set { SetValue(PageIndexProperty, value); }
        }

        /// <summary>
        /// PageNumberList
        /// </summary>
        private ObservableCollection<PageNumberInfo> _pageNumberList =
            new ObservableCollection<PageNumberInfo>();
        public Pager()
        {
            InitializeComponent();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
        }

        public event EventPagingHandler EventPaging;

        /// <summary>
        /// 计算总页数
        /// </summary>
        private void GetPageCount()
        {
            if (Total > 0)
            {
                // Rounds up, for example Total 25 and PageSize 10 give 2.5, so 3 pages. A total of
                // zero or less still counts as one page.
                PageCount = Convert.ToInt32(Math.Ceiling(Total.ToDouble() / PageSize.ToDouble()));
            }
            else
            {
                PageCount = 1;
            }
        }

        /// <summary>
        /// 数据绑定
        /// </summary>
        public void Bind()
        {
            // Convert.ToInt32 returns 0 for a null string, so Bind with no TotalNum pages over
            // zero items.
            PagingProcess(Convert.ToInt32(TotalNum));
            if (EventPaging != null)
                EventPaging(new EventPagingArg(PageIndex, PageSize));
        }

        /// <summary>
        /// 分页处理
        /// </summary>
        /// <param name="total">总数</param>
        public void PagingProcess(int total)
        {
            Total = total;
            TotalNum = total.ToString();
            // Keeps PageIndex within 1..PageCount when the total shrinks: page 5 with 3 pages
            // moves to 3.
            if (PageIndex > PageCount)
            {
                PageIndex = PageCount;
            }
            if (PageCount == 1)
            {
                PageIndex = 1;
            }

            // Shows the number of items up to the end of the current page, capped at Total: with
            // Total 25 and size 10, page 2 shows 20/25 and page 3 shows 25/25.
            if (PageIndex * PageSize > Total)
            {
                AiTxtPageInfo.Text = string.Format(LanguageKeys.CustomControls_TotalQuestion, Total + "/" + Total.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                AiTxtPageInfo.Text = string.Format(LanguageKeys.CustomControls_TotalQuestion, (PageIndex * PageSize) + "/" + Total.ToString(CultureInfo.InvariantCulture));
            }

            if (PageIndex == 1)
            {
                btnPrev.IsEnabled = false;
            }
            else
            {
                btnPrev.IsEnabled = true;
            }
            if (PageIndex == PageCount)
            {
                btnNext.IsEnabled = false;
            }
            else
            {
                btnNext.IsEnabled = true;
            }

            // An empty list disables both buttons, overriding the first- and last-page checks
            // above.
            if (Total == 0)
            {
                btnNext.IsEnabled = false;
                btnPrev.IsEnabled = false;
            }
            BindPageNumber();
        }

        private void PageNumberRadio_OnChecked(object sender, RoutedEventArgs e)
        {
            var radioBtn = sender as RadioButton;
            // Both buttons are enabled first; a page change then resets them through Bind and
            // PagingProcess.
            btnPrev.IsEnabled = true;
            btnNext.IsEnabled = true;
            if (radioBtn != null)
            {
                // Checking the radio of the page already shown returns before Bind, so marking the
                // current page while rebuilding the list does not page again.
                if (radioBtn.Content.ToString() == PageIndex.ToString())
                {
                    return;
                }
                var index = Int32.Parse(radioBtn.Content.ToString());
                PageIndex = index;
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(PaperMsg.MSG_HIDEOKANDCANCELCTRL);
            }
            Bind();
        }

        /// <summary>
        /// 获取页码临街的4个
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private ObservableCollection<PageNumberInfo> GetNextPageNumberList(int index)
        {
            // Used for pages in the upper half. With 10 pages, page 7 gives 6 to 9; page 9 cannot
            // fit two pages after it, so the last four, 7 to 10, are shown. With fewer than four
            // pages, the list starts at page 1.
            _pageNumberList.Clear();
            if (index + 2 <= PageCount)
            {
                for (int i = index - 1; i <= index + 2; i++)
                {
                    if (i <= PageCount)
                        _pageNumberList.Add(new PageNumberInfo()
                        {
                            Index = i
                        });
                }
            }
            else
            {
                int i = PageCount - 4;
                i = i < 0 ? 1 : i + 1;
                for (int j = i; j <= PageCount; j++)
                {
                    _pageNumberList.Add(new PageNumberInfo()
                    {
                        Index = j
                    });
                }
            }
            return _pageNumberList;
        }

        /// <summary>
        /// 获取页码临街的4个
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        private ObservableCollection<PageNumberInfo> GetPreviewPageNumberList(int index)
        {
            // Used for pages in the lower half. Page 1 gives the first four pages, or all of them
            // if there are fewer. Any later page gives the page before it and up to two after it,
            // limited to PageCount.
            _pageNumberList.Clear();
            if (index - 1 >= 1)
            {
                for (int i = index - 1; i <= index + 2; i++)
                {
                    if (i <= PageCount)
                        _pageNumberList.Add(new PageNumberInfo()
                        {
                            Index = i
                        });
                }
            }
            else
            {
                if (PageCount < 4)
                {
                    for (int i = 1; i <= PageCount; i++)
                    {
                        _pageNumberList.Add(new PageNumberInfo()
                        {
                            Index = i
                        });
                    }
                }
                else
                {
                    for (int i = 1; i <= 4; i++)
                    {
                        _pageNumberList.Add(new PageNumberInfo()
                        {
                            Index = i
                        });
                    }
                }
            }
            return _pageNumberList;
        }

        private void BindPageNumber()
        {
            _pageNumberList.Clear();
            // Midpoint that picks the window: with 10 pages, lazyNum is 6, so pages 7 and higher
            // use GetNextPageNumberList.
            var lazyNum = (PageCount / 2) + 1;
            if (PageIndex > lazyNum)
            {
                _pageNumberList = GetNextPageNumberList(PageIndex);
            }
            else
            {
                _pageNumberList = GetPreviewPageNumberList(PageIndex);
            }
            // Marks the radio of the current page; on page 1 the first entry is marked.
            if (String.IsNullOrEmpty(PageIndex.ToString()) || PageIndex == 1)
            {
                _pageNumberList[0].IsCheck = true;
            }
            else
            {
                foreach (var pageNumberInfo in _pageNumberList)
                {
                    if (pageNumberInfo.Index == PageIndex)
                    {
                        pageNumberInfo.IsCheck = true;
                    }
                }
            }
            // Both helpers clear and refill the same collection instance that is reassigned here.
            PageNumber.ItemsSource = _pageNumberList;
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            PageIndex += 1;
            // Clamps at the last page before Bind refreshes the view and raises EventPaging.
            if (PageIndex > PageCount)
            {
                PageIndex = PageCount;
            }
            Bind();
        }

        private void btnPrev_Click(object sender, RoutedEventArgs e)
        {
            PageIndex -= 1;
            // Clamps at page 1 before Bind refreshes the view and raises EventPaging.
            if (PageIndex <= 0)
            {
                PageIndex = 1;
            }
            Bind();
        }

        private void CmbPageSize_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cmb = sender as AiComboBox;
            if (cmb == null || cmb.SelectedItem == null)
            {
                return;
            }
            var select = cmb.SelectedItem as AiComboBoxItem;

            if (select == null) return;

            object tag = select.Tag;

            try
            {
                // The size comes from the selected item's Tag; a Tag that cannot be converted is
                // caught and logged below.
                var selectSize = Convert.ToInt32(tag);
                // Choosing the size already in use does nothing. Otherwise paging restarts at page
                // 1, the page count is recomputed, and the event is raised here directly instead
                // of through Bind.
                if (PageSize != selectSize)
                {
                    PageSize = selectSize;
                    PageIndex = 1;
                    GetPageCount();
                    PagingProcess(Total);
                    EventPagingArg arg = new EventPagingArg(PageIndex, PageSize);
                    if (EventPaging != null)
                        EventPaging(arg);
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "每页题量切换异常");
            }
        }
    }
    /// <summary>
    /// 分页插件参数 
    /// </summary>
    public class EventPagingArg : EventArgs
    {
        /// <summary>
        /// Page number, counted from 1, and page size passed to EventPaging subscribers for loading
        /// that page.
        /// </summary>
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
        public EventPagingArg(int pageIndex, int pageSize)
        {
            PageIndex = pageIndex;
            PageSize = pageSize;
        }
    }

    /// <summary>
    /// 分页事件
    /// </summary>
    public delegate void EventPagingHandler(EventPagingArg e);
}
