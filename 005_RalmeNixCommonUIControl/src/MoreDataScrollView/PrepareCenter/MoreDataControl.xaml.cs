/*
 * Implements a lookless "load more" pager. The template supplies a button named LoadBtn and a
 * ScrollViewerBase named svb, and both a button click and the viewer's OnPageDown event advance
 * PageIndex and raise EventPaging with the new page number. Any change to PageIndex, TotalNum or
 * PageSize recomputes PageCount and shows or collapses the more-data area through VisibilityType.
 * Scroll-triggered paging needs more than 500 ms since the previous scroll attempt. The template
 * parts are wired only in OnApplyTemplate, so neither trigger works until the template has been
 * applied.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter
{
    [TemplatePart(Name = LoadButtonName, Type = typeof(Button))]
    [TemplatePart(Name = InScrollViewer, Type = typeof(ScrollViewerBase))]
    [System.Windows.Markup.ContentProperty("Content")]
    public class MoreDataControl : Control
    {
        private const string LoadButtonName = "LoadBtn";
        private const string InScrollViewer = "svb";

        private Button _loadButton;
        /// <summary>
        /// Public and null until OnApplyTemplate finds a ScrollViewerBase named svb, which is why
        /// BackToTop checks it for null.
        /// </summary>
        public ScrollViewerBase _inScrollViewer;
        static MoreDataControl()
        {
            // Points the default style key at this type, so the control's look comes from the
            // theme style registered for MoreDataControl.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MoreDataControl), new FrameworkPropertyMetadata(typeof(MoreDataControl)));
        }


        public object Content
        {
            get { return GetValue(ContentProperty); }
            set { SetValue(ContentProperty, value); }
        }
        public static readonly DependencyProperty ContentProperty =
            DependencyProperty.Register("Content", typeof(object), typeof(MoreDataControl), new PropertyMetadata());
        public event EventShowMoreHandler EventPaging;
        /// <summary>
        /// Starts at 1, so the first page counts as already loaded and the first click requests
        /// page 2.
        /// </summary>
        public static readonly DependencyProperty PageIndexProperty =
            DependencyProperty.Register("PageIndex", typeof(int), typeof(MoreDataControl), new UIPropertyMetadata(1, Target));
        /// <summary>
        /// Set at construction, so a scroll-triggered request within 500 ms of creating the control
        /// is rejected by CheckTime.
        /// </summary>
        private DateTime _lastPagingTime = DateTime.Now;
        

        public int PageIndex
        {
            get { return (int)GetValue(PageIndexProperty); }
            set { SetValue(PageIndexProperty, value); }
        }

        public static readonly DependencyProperty totalNumProperty =
            DependencyProperty.Register("TotalNum", typeof(int), typeof(MoreDataControl), new UIPropertyMetadata(0, Target));

        public int TotalNum
        {
            get { return (int)GetValue(totalNumProperty); }
            set
            {
                SetValue(totalNumProperty, value);
            }
        }
        /// <summary>
        /// Shared change callback for PageIndex, TotalNum and PageSize; it recomputes the page
        /// count and visibility on the changed instance.
        /// </summary>
        static void Target(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            MoreDataControl ShowMorepager = (dependencyObject as MoreDataControl);
            if (ShowMorepager != null)
                ShowMorepager.OnChanged(ShowMorepager);
        }
        public static readonly DependencyProperty ShowCountVisibilityProperty =
            DependencyProperty.Register("ShowCountVisibility", typeof(Visibility), typeof(MoreDataControl), new PropertyMetadata(Visibility.Collapsed));

        public Visibility ShowCountVisibility
        {
            get
            {
                return (Visibility)GetValue(ShowCountVisibilityProperty);
            }
            set { SetValue(ShowCountVisibilityProperty, value); }
        }



        public static readonly DependencyProperty VisibilityTypeProperty =
            DependencyProperty.Register("VisibilityType", typeof(Visibility), typeof(MoreDataControl), new PropertyMetadata(Visibility.Visible));

        public Visibility VisibilityType
        {
            get
            {
                return (Visibility)GetValue(VisibilityTypeProperty);
            }
            set { SetValue(VisibilityTypeProperty, value); }
        }


        public static readonly DependencyProperty LoadDataVisibilityProperty =
            DependencyProperty.Register("LoadDataVisibility", typeof(Visibility), typeof(MoreDataControl), new PropertyMetadata(Visibility.Visible));

        public Visibility LoadDataVisibility
        {
            get
            {
                return (Visibility)GetValue(LoadDataVisibilityProperty);
            }
            set { SetValue(LoadDataVisibilityProperty, value); }
        }

        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register("PageSize", typeof(int), typeof(MoreDataControl), new PropertyMetadata(0,Target));


        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        public static readonly DependencyProperty IsProgressVisableProperty =
            DependencyProperty.Register("IsProgressVisable", typeof(Visibility), typeof(MoreDataControl), new PropertyMetadata(Visibility.Visible));


        public Visibility IsProgressVisable
        {
            get { return (Visibility)GetValue(IsProgressVisableProperty); }
            set { SetValue(IsProgressVisableProperty, value); }
        }

        /// <summary>
        /// The default is read from the language keys once, when this type's static fields
        /// initialize. A later language switch does not change the default; only an explicit set
        /// does.
        /// </summary>
        public static readonly DependencyProperty PageIndexAndPageSumProperty =
            DependencyProperty.Register("PageIndexAndPageSum", typeof(string), typeof(MoreDataControl), new PropertyMetadata(RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_GetMore));

        public string PageIndexAndPageSum
        {
            get { return (string)GetValue(PageIndexAndPageSumProperty); }
            set { SetValue(PageIndexAndPageSumProperty, value); }
        }

        /// <summary>
        /// Example: TotalNum 45 and PageSize 20 give PageCount 3. With PageIndex 1, both 1 &lt; 3
        /// and 45 &gt; 20 hold, so the area is Visible; at PageIndex 3 it collapses. When TotalNum
        /// is at most PageSize, the area stays collapsed whatever the index.
        /// </summary>
        private void OnChanged(MoreDataControl ShowMorepager)
        {
            GetPageCount();
            if (PageIndex < PageCount && ShowMorepager.TotalNum > PageSize)
                VisibilityType = Visibility.Visible;
            else
                VisibilityType = Visibility.Collapsed;
        }

        /// <summary>
        /// 返回顶部
        /// </summary>
        /// <param name="ShowMorepager"></param>
        public void BackToTop(MoreDataControl ShowMorepager)
        {
            if (ShowMorepager._inScrollViewer!=null)
            {
                ShowMorepager._inScrollViewer.ScrollToTop();
            }
        }

        /// <summary>
        /// 自动获取总页数
        /// </summary>
        private  void GetPageCount()
        {
            // Ceiling division: 40 items at 20 per page give 2 pages, and 41 give 3. A zero
            // TotalNum or PageSize yields 1 page, which also keeps the division away from zero.
            if (TotalNum != 0 && PageSize != 0)
            {
                if (TotalNum % PageSize == 0)
                    PageCount = TotalNum / PageSize;
                else
                    PageCount = (TotalNum / PageSize) + 1;
            }
            else
            {
                PageCount = 1;
            }
        }

        public MoreDataControl()
        {
            // PageCount stays 0 until one of the watched properties is set, because default values
            // do not fire the change callback. With 0 pages, scroll paging never fires, and a
            // click collapses the area right after asking for page 2.
            PageCount = 0;
        }

        /// <summary>
        /// 计算总页数
        /// </summary>
        public int PageCount { get; set; }

        private void btnShowMore_Click(object sender, RoutedEventArgs e)
        {
            LoadDataVisibility = Visibility.Visible;
            // Setting PageIndex runs the change callback, which already updates VisibilityType;
            // the check below repeats the last-page decision on the new index.
            PageIndex++;
            if (!(PageIndex < PageCount))
                VisibilityType = Visibility.Collapsed;
            // Only a Button sender updates dataContext. When the sender is not a Button, such as
            // when the scroll handler passes a null button, the previous value is sent again.
            if (sender is Button)
                dataContext = (sender as Button).Tag;
            if (EventPaging != null)
                EventPaging(new EventShowMoreArg(PageIndex, dataContext));
        }

        /// <summary>
        /// Keeps the last Tag seen, across calls; it starts null.
        /// </summary>
        private object dataContext;

        private void InScrollViewerOnOnPageDown(object sender, RoutedPropertyChangedEventArgs<ScrollViewerBase> routedPropertyChangedEventArgs)
        {
            // Pages only while pages remain and the throttle allows it, then reuses the click path
            // so both triggers raise the same event.
            if (PageIndex < PageCount && CheckTime())
            {
                Console.WriteLine(" -- Paging");
                this.btnShowMore_Click(this._loadButton, null);
            }
        }

        /// <summary>
        /// 检查时间
        /// </summary>
        /// <returns></returns>
        private bool CheckTime()
        {
            // The timestamp is updated on every call, even a rejected one. Example: after an
            // accepted page at 0 ms, attempts at 300, 600 and 900 ms are all rejected because each
            // gap is 300 ms; a pause of more than 500 ms is needed.
            var timeSpan = DateTime.Now - _lastPagingTime;
            _lastPagingTime = DateTime.Now;
            return timeSpan.TotalDays > 1 || timeSpan.TotalMilliseconds > 500;
        }

        public override void OnApplyTemplate()
        {
            _loadButton = GetTemplateChild(LoadButtonName) as Button;
            _inScrollViewer = GetTemplateChild(InScrollViewer) as ScrollViewerBase;
            // Without the button nothing is wired, not even the scroll viewer, because the method
            // returns here.
            if (_loadButton == null)
                return;
            // Removing the handler before adding it keeps repeated OnApplyTemplate calls on the
            // same part from stacking handlers.
            _loadButton.Click -= btnShowMore_Click;
            _loadButton.Click += btnShowMore_Click;

            if (_inScrollViewer == null)
                return;
            _inScrollViewer.OnPageDown -= InScrollViewerOnOnPageDown;
            _inScrollViewer.OnPageDown += InScrollViewerOnOnPageDown;
        }
    }

    /// <summary>
    /// Carries the page index after the increment and the button Tag captured when the page was
    /// requested.
    /// </summary>
    public class EventShowMoreArg : EventArgs
    {
        public int IntPageIndex { get; set; }
        public object DataContext { get; set; }

        /// <summary>
        /// Leaves DataContext null.
        /// </summary>
        public EventShowMoreArg(int pageIndex)
        {
            IntPageIndex = pageIndex;
        }

        public EventShowMoreArg(int pageIndex, object dataContext)
        {
            IntPageIndex = pageIndex;
            DataContext = dataContext;
        }
    }


}
