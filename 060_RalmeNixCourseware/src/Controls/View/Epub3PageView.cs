using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using RalmeNix.Courseware.Controls.ViewModel;
using WpfWebControl;

namespace RalmeNix.Courseware.Controls.View
{
    /// <summary>
    /// epub3 书页视图：在网页控件 Webkit 中显示当前页（CurrentPageNum 从 1 起），
    /// 翻页改变 CurrentPageNum。
    /// </summary>
    public class Epub3PageView : UserControl
    {
        public static readonly DependencyProperty PageDataListProperty =
            DependencyProperty.Register("PageDataList", typeof(ObservableCollection<BookPageViewModel>), typeof(Epub3PageView),
                                        new PropertyMetadata(null, OnPageChanged));

        public static readonly DependencyProperty CurrentPageNumProperty =
            DependencyProperty.Register("CurrentPageNum", typeof(int), typeof(Epub3PageView),
                                        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnPageChanged));

        public Epub3PageView()
        {
            Webkit = new WpfWebkit();
            Content = Webkit;
        }

        /// <summary>
        /// 显示书页的网页控件
        /// </summary>
        public WpfWebkit Webkit { get; private set; }

        public ObservableCollection<BookPageViewModel> PageDataList
        {
            get { return (ObservableCollection<BookPageViewModel>)GetValue(PageDataListProperty); }
            set { SetValue(PageDataListProperty, value); }
        }

        public int CurrentPageNum
        {
            get { return (int)GetValue(CurrentPageNumProperty); }
            set { SetValue(CurrentPageNumProperty, value); }
        }

        /// <summary>
        /// 翻页："-1" 上一页，"1" 下一页，其他值忽略
        /// </summary>
        public void TurnPage(string turnPageFlag)
        {
            int count = PageDataList == null ? 0 : PageDataList.Count;
            if (turnPageFlag == "-1" && CurrentPageNum > 1)
                CurrentPageNum--;
            else if (turnPageFlag == "1" && CurrentPageNum < count)
                CurrentPageNum++;
        }

        private static void OnPageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Epub3PageView)d).ShowPage();
        }

        private void ShowPage()
        {
            var pages = PageDataList;
            if (pages == null || CurrentPageNum < 1 || CurrentPageNum > pages.Count) return;
            var page = pages[CurrentPageNum - 1];
            page.PageBindCommand.Execute(null);
            Webkit.RemovePlayer();
            if (!string.IsNullOrEmpty(page.PageImage)) Webkit.Url = page.PageImage;
        }
    }
}
