/*
 * A templated WPF control that pages data by "show more". It shows Content inside an
 * AiScrollViewerBase and moves PageIndex forward when the BtnShowMore button is clicked or when
 * the scroll viewer raises OnPageDown at its bottom. TotalNum and PageSize give a page count.
 * PageIndex is checked against that count to show or collapse the more control through
 * VisibilityType. Each advance raises EventPaging with the new page index so the owner can load
 * that page. PageCount stays 0 until TotalNum or PageSize changes.
 */
using System.Windows;
using System.Windows.Controls;
using RalmeNix.CommonUIControl.MoreDataScrollView.PrepareCenter;
using RalmeNix.GlobalLanguage;

namespace RalmeNix.CommonUIControl.MoreDataScrollView.TeacherCenter
{
    /// <summary>
    /// The template should name a Button "BtnShowMore" and an AiScrollViewerBase "svb". If either
    /// is missing, OnApplyTemplate skips its hookup. The ContentProperty attribute sends XAML child
    /// content into Content.
    /// </summary>
    [TemplatePart(Name = "BtnShowMore", Type = typeof(Button))]
    [TemplatePart(Name = "svb", Type = typeof(AiScrollViewerBase))]
    [System.Windows.Markup.ContentProperty("Content")]
    public class AiMoreDataControl : Control
    {
        /// <summary>
        /// Content 点击查看更多的内容
        /// </summary>
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register("Content", typeof(object), typeof(AiMoreDataControl));
        /// <summary>
        /// Content 点击查看更多的内容
        /// </summary>
        public object Content
        {
            get
            {
                return GetValue(ContentProperty);
            }
            set
            {
                SetValue(ContentProperty, value);
            }
        }
        /// <summary>
        /// 分页事件
        /// </summary>
        public event EventShowMoreHandler EventPaging;



        /// <summary>
        /// 来改变样式的
        /// </summary>
        public static readonly DependencyProperty PageIndexProperty = DependencyProperty.Register("PageIndex", typeof(int), typeof(AiMoreDataControl), new PropertyMetadata(1, PageIndexTrigger));
        /// <summary>
        ///  当前页数
        /// </summary>
        public int PageIndex
        {
            // PageIndex starts at 1, and its change callback is PageIndexTrigger, so every change
            // (including the increment in btnShowMore_Click) re-evaluates VisibilityType.
            get { return (int)GetValue(PageIndexProperty); }
            set
            {
                SetValue(PageIndexProperty, value);
            }
        }
        /// <summary>
        /// Runs after each change of PageIndex and updates visibility on the changed instance.
        /// </summary>
        private static void PageIndexTrigger(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var ShowMorepager = dependencyObject as AiMoreDataControl;
            if (ShowMorepager != null) ShowMorepager.PageIndexChanged(ShowMorepager);
        }
        
      
        /// <summary>
        /// 上一页和第几页
        /// </summary>
        public static readonly DependencyProperty PageIndexAndPageSumProperty = DependencyProperty.Register("PageIndexAndPageSum", typeof(string), typeof(AiMoreDataControl), new PropertyMetadata(LanguageFactory.LanguageKeys.GlobalLanguage_GetMore));
        /// <summary>
        ///  1/100
        /// </summary>
        public string PageIndexAndPageSum
        {
            // The default text comes from the GetMore language key until the owner sets its own
            // text.
            get { return (string)GetValue(PageIndexAndPageSumProperty); }
            set
            {
                SetValue(PageIndexAndPageSumProperty, value);
            }
        }
        /// <summary>
        /// 总的记录数
        /// </summary>
        public static readonly DependencyProperty totalNumProperty = DependencyProperty.Register("TotalNum", typeof(int), typeof(AiMoreDataControl), new UIPropertyMetadata(0, Target));
        /// <summary>
        /// 最大行数
        /// </summary>
        public int TotalNum
        {
            // TotalNum and PageSize both default to 0 and share the Target callback, so a change
            // to either one recomputes PageCount.
            get { return (int)GetValue(totalNumProperty); }
            set
            {
                SetValue(totalNumProperty, value);
            }
        }
        /// <summary>
        /// Change callback shared by TotalNum and PageSize. It passes the instance on to OnChanged.
        /// </summary>
        private static void Target(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs)
        {
            var ShowMorepager = dependencyObject as AiMoreDataControl;
            if (ShowMorepager != null) ShowMorepager.OnChanged(ShowMorepager);
        }

        /// <summary>
        /// 显示或隐藏是否显示
        /// </summary>
        public static readonly DependencyProperty VisibilityTypeProperty = DependencyProperty.Register("VisibilityType", typeof(Visibility), typeof(AiMoreDataControl), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        /// 显示或隐藏
        /// </summary>
        public Visibility VisibilityType
        {
            get { return ((Visibility)GetValue(VisibilityTypeProperty)); }
            set { SetValue(VisibilityTypeProperty, value); }
        }

        /// <summary>
        /// 加载更多数据可见性
        /// </summary>
        public static readonly DependencyProperty LoadDataVisibilityProperty = DependencyProperty.Register("LoadDataVisibility", typeof(Visibility), typeof(AiMoreDataControl), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        ///  加载更多数据可见性
        /// </summary>
        public Visibility LoadDataVisibility
        {
            get { return (Visibility)GetValue(LoadDataVisibilityProperty); }
            set { SetValue(LoadDataVisibilityProperty, value); }
        }

        /// <summary>
        /// 每页显示的页数
        /// </summary>
        public static readonly DependencyProperty PageSizeProperty = DependencyProperty.Register("PageSize", typeof(int), typeof(AiMoreDataControl), new PropertyMetadata(0, Target));
        /// <summary>
        /// 每页显示的页数
        /// </summary>
        public int PageSize
        {
            get { return ((int)GetValue(PageSizeProperty)); }
            set { SetValue(PageSizeProperty, value); }
        }
        /// <summary>
        /// 进度条是否显示
        /// </summary>
        public static readonly DependencyProperty IsProgressVisableProperty = DependencyProperty.Register("IsProgressVisable", typeof(Visibility), typeof(AiMoreDataControl), new PropertyMetadata(Visibility.Visible));
        /// <summary>
        ///  进度条是否显示
        /// </summary>
        public Visibility IsProgressVisable
        {
            get { return ((Visibility)GetValue(IsProgressVisableProperty)); }
            set { SetValue(IsProgressVisableProperty, value); }
        }
        /// <summary>
        /// Uses whatever PageCount was last computed. If PageIndex changes before TotalNum or
        /// PageSize is set, PageCount is still 0, so the control collapses until OnChanged runs.
        /// </summary>
        private void PageIndexChanged(AiMoreDataControl ShowMorepager)
        {

            if (PageIndex < PageCount)
                VisibilityType = Visibility.Visible;
            else
                VisibilityType = Visibility.Collapsed;
        }
        private void OnChanged(AiMoreDataControl ShowMorepager)
        {
           
            // PageCount must be refreshed before the comparison, because it only changes here.
            GetPageCount();
            // Example: TotalNum 25, PageSize 10, PageIndex 1 gives PageCount 3, and both tests
            // pass, so it is Visible. With TotalNum 8 the PageCount is 1, so it is Collapsed.
            if (PageIndex < PageCount && ShowMorepager.TotalNum > PageSize)
                VisibilityType = Visibility.Visible;
            else
                VisibilityType = Visibility.Collapsed;
        }
        private void GetPageCount()
        {
            // A zero on either side yields a single page. Example: TotalNum 20, PageSize 10 gives
            // 2 pages. TotalNum 25 leaves remainder 5, so 25 / 10 + 1 = 3 pages.
            if (TotalNum != 0 && PageSize != 0)
            {
                if (TotalNum % PageSize == 0)
                    PageCount = TotalNum / PageSize;
                else
                {
                    PageCount = TotalNum / PageSize + 1;
                }
            }
            else
                PageCount = 1;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public AiMoreDataControl()
        {
            PageCount = 0;
        }
        /// <summary>
        /// A plain property with no change notification and no callback. Setting it directly does
        /// not re-evaluate VisibilityType.
        /// </summary>
        public int PageCount { get; set; }
        void btnShowMore_Click(object sender, RoutedEventArgs e)
        {
            // Makes the load area visible before the owner fetches the next page.
            LoadDataVisibility = Visibility.Visible;
            // This increment also fires PageIndexTrigger, which applies the same rule as the check
            // below.
            PageIndex++;

            if (!(PageIndex < PageCount))
                VisibilityType = Visibility.Collapsed;
            // Runs after PageIndex has advanced, so subscribers receive the page that is to be
            // loaded.
            Bind();
        }
        /// <summary>
        /// Raises EventPaging with the current PageIndex and does nothing when there are no
        /// subscribers. It is public, so the owner can also reload the current page.
        /// </summary>
        public void Bind()
        {
            if (EventPaging != null)
                EventPaging(new EventShowMoreArg(PageIndex));
        }
        const string BtnShowMoreName = "BtnShowMore";
        private Button _btnShowMore;
        const string InScrollViewer = "svb";
        private AiScrollViewerBase _inScrollViewer;
        /// <summary>
        /// The guard keeps a wheel at the bottom on the last page from going past PageCount. The
        /// click handler does not read its arguments, so null is passed.
        /// </summary>
        private void InScrollViewerOnOnPageDown(object sender, RoutedPropertyChangedEventArgs<AiScrollViewerBase> routedPropertyChangedEventArgs)
        {
            if (PageIndex < PageCount)
            {
                btnShowMore_Click(_btnShowMore, null);
            }
        }
        public override void OnApplyTemplate()
        {
            _btnShowMore = GetTemplateChild(BtnShowMoreName) as Button;
            if (_btnShowMore != null)
                _btnShowMore.Click += btnShowMore_Click;
            _inScrollViewer = GetTemplateChild(InScrollViewer) as AiScrollViewerBase;
            if (_inScrollViewer == null) return;
            // Removing the handler first leaves exactly one subscription if the template is
            // applied again.
            _inScrollViewer.OnPageDown -= InScrollViewerOnOnPageDown;
            _inScrollViewer.OnPageDown += InScrollViewerOnOnPageDown;
        }
        static AiMoreDataControl()
        {
            // Makes the control look up the theme style keyed by its own type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiMoreDataControl), new FrameworkPropertyMetadata(typeof(AiMoreDataControl)));
        }

    }

}
