using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AddinService.Model.TeachTask;
using RalmeNix.GlobalLanguage;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using RalmeNix.JsonModel.TaskRecord;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.CommonUIControl.Task
{
    /// <summary>
    /// 创建行号排名
    /// </summary>
    public partial class TaskRankingView : UserControl
    {
        /// <summary>
        /// 创建排名的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void RankingItemSelectHandler(object sender, RankingItemSelectArgs e);

        /// <summary>
        /// 排名选中的自定义事件
        /// </summary>
        public static readonly RoutedEvent RankingItemSelectedEvent =
            EventManager.RegisterRoutedEvent("RankingItemSelected", RoutingStrategy.Bubble,
                                             typeof (RankingItemSelectHandler), typeof (TaskRankingView));

        /// <summary>
        /// 排名选中事件
        /// </summary>
        public event RankingItemSelectHandler RankingItemSelected
        {
            // The view itself is the event source, so handlers attached here or on any ancestor
            // receive the click through bubbling.
            add { AddHandler(RankingItemSelectedEvent, value); }
            remove { RemoveHandler(RankingItemSelectedEvent, value); }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TaskRankingView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskRankingView_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Only a TaskRankingViewModel context triggers anything; any other or null DataContext
            // leaves the view empty and unloaded.
            var viewModel = DataContext as TaskRankingViewModel;
            if (viewModel != null)
            {
                //如果是提问排序直接加载同学回答排序
                if (viewModel.RankingMode == RankingModeEnum.Question)
                {
                    // In question mode no Load call is made here; the student score column is
                    // checked instead, so ranking data comes from whatever reacts to that
                    // selection.
                    CbEvaluate.IsChecked = false;
                    RbTeacherScoreTitle.IsChecked = false;
                    RbStudentScoreTitle.IsChecked = true;
                }
                else
                {
                    //Load排名信息
                    viewModel.Load();
                }
            }
        }

        /// <summary>
        /// A column title checked (by a click, or by OnLoaded for a question's ranking) asks the
        /// ranking again sorted by its field, the title's Tag: 0 teacher score, 1 student score,
        /// 2 self score, 3 post count.
        /// </summary>
        private void RankTitle_OnChecked(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as TaskRankingViewModel;
            if (viewModel != null)
            {
                viewModel.GetRankListCommand.Execute(((FrameworkElement)sender).Tag);
            }
        }

        /// <summary>
        /// 是否用于测评跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbEvaluate_OnClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is nullable; only an explicit true reloads, so unchecking keeps the
            // current ranking as it is.
            if (CbEvaluate.IsChecked != null && CbEvaluate.IsChecked.Value)
            {
                var viewModel = DataContext as TaskRankingViewModel;
                if (viewModel != null)
                {
                    //Load排名信息
                    viewModel.Load();
                }
            }
        }

        /// <summary>
        /// 排名项点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        private void RankItem_OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs arg)
        {
            // The handler is attached to the Border in the item template; the check guards against
            // it being wired to any other element.
            if (!(sender is Border))
                return;

            // Tag is bound to the item itself; anything that is not a RankResultItem yields a null
            // ResultItem, and the event is still raised.
            var rankItem = (sender as Border).Tag as RankResultItem;

            var args = new RankingItemSelectArgs(RankingItemSelectedEvent, this)
            {
                ResultItem = rankItem,
            };
            // Raised on the preview mouse-up, so the click is reported even if the list box would
            // handle it later.
            RaiseEvent(args);
        }
    }

    /// <summary>
    /// 排名选中的事件参数定义
    /// </summary>
    public class RankingItemSelectArgs : RoutedEventArgs
    {
        /// <summary>
        /// 排名项
        /// </summary>
        public RankResultItem ResultItem { get; set; }

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="routedEvent"></param>
        /// <param name="obj"></param>
        public RankingItemSelectArgs(RoutedEvent routedEvent, object obj) : base(routedEvent, obj)
        {
        }
    }
}
