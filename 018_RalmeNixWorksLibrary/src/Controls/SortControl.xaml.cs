/*
 * A sort-order picker for works in which four radio buttons map to the four SortOrderEnums values.
 * The chosen value is exposed through the SortOrder dependency property, which defaults to
 * LastModifyTimeDesc. On Loaded the radio buttons are set from SortOrder. On OK the checked radio
 * is written back to SortOrder, the bubbling Submitted event is raised, and then SortOrderCommand
 * runs if it allows. Cancel raises Cancelled and leaves SortOrder unchanged.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RalmeNix.UIResources.Controls;
using RalmeNix.WorksLibrary.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.WorksLibrary.Controls
{
    /// <summary>
    /// SortControl.xaml 的交互逻辑
    /// </summary>
    public partial class SortControl
    {
        /// <summary>
        /// 排序方式依赖属性
        /// </summary>
        static readonly DependencyProperty SortOrderProperty =
            DependencyProperty.Register("SortOrder", typeof(SortOrderEnums), typeof(SortControl),
                new PropertyMetadata(SortOrderEnums.LastModifyTimeDesc));

        /// <summary>
        /// 排序方式的Command
        /// </summary>
        public static readonly DependencyProperty SortOrderCommandProperty =
            DependencyProperty.Register("SortOrderCommand", typeof(ICommand), typeof(SortControl),
                                         new PropertyMetadata(null));

        /// <summary>
        /// 确定事件
        /// </summary>
        public static readonly RoutedEvent SubmittedEvent =
            EventManager.RegisterRoutedEvent("Submitted", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<RoutedEventArgs>), typeof(SortControl));

        /// <summary>
        /// 取消事件
        /// </summary>
        public static readonly RoutedEvent CancelEvent =
            EventManager.RegisterRoutedEvent("Cancelled", RoutingStrategy.Bubble,
                typeof(RoutedPropertyChangedEventHandler<RoutedEventArgs>), typeof(SortControl));

        /// <summary>
        /// 排序方式
        /// </summary>
        public SortOrderEnums SortOrder
        {
            get
            {
                return (SortOrderEnums)GetValue(SortOrderProperty);
            }
            set
            {
                SetValue(SortOrderProperty, value);
            }
        }

        public ICommand SortOrderCommand
        {
            get { return (ICommand)GetValue(SortOrderCommandProperty); }
            set { SetValue(SortOrderCommandProperty, value); }
        }

        /// <summary>
        /// 确定选择事件
        /// </summary>
        [Description("选项发生改变")]
        public event RoutedPropertyChangedEventHandler<RoutedEventArgs> Submitted
        {
            add { AddHandler(SubmittedEvent, value); }
            remove { RemoveHandler(SubmittedEvent, value); }
        }

        /// <summary>
        /// 取消事件
        /// </summary>
        [Description("取消选择")]
        public event RoutedPropertyChangedEventHandler<RoutedEventArgs> Cancelled
        {
            add { AddHandler(CancelEvent, value); }
            remove { RemoveHandler(CancelEvent, value); }
        }

        public SortControl()
        {
            InitializeComponent();

        }

        /// <summary>
        /// 点击取消按钮，取消此次变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnMenuClose_OnClick(object sender, RoutedEventArgs e)
        {
            // Old and new values are both null, so handlers get no sort value from the args and
            // must read SortOrder. SortOrder stays untouched, but the radio buttons keep whatever
            // the user clicked, since only Loaded pushes SortOrder back into them.
            var cancelValue = new RoutedPropertyChangedEventArgs<RoutedEventArgs>(null, null, CancelEvent);
            RaiseEvent(cancelValue);
        }

        /// <summary>
        /// 点击确定按钮，确定此次变更
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            // SortOrder is updated before the event and the command fire so both observe the new
            // value. Example: with RadioCreatorDesc checked, SortOrder becomes CreatorDesc (2),
            // then Submitted is raised, then the command runs.
            SetSortOrderEnums();
            var okvalue = new RoutedPropertyChangedEventArgs<RoutedEventArgs>(null, null, SubmittedEvent);
            RaiseEvent(okvalue);
            // A null command, or one whose CanExecute(null) returns false, is skipped without
            // notice.
            if (SortOrderCommand != null && SortOrderCommand.CanExecute(null))
            {
                SortOrderCommand.Execute(null);
            }
        }

        private void SetSortButtonStatus()
        {
            // A SortOrder outside the four named values matches no case and leaves every radio
            // button as it is.
            switch (SortOrder)
            {
                case SortOrderEnums.CreatorAsc:
                    RadioCreatorAsc.IsChecked = true;
                    break;
                case SortOrderEnums.CreatorDesc:
                    RadioCreatorDesc.IsChecked = true;
                    break;
                case SortOrderEnums.LastModifyTimeAsc:
                    RadioLastModifyTimeAsc.IsChecked = true;
                    break;
                case SortOrderEnums.LastModifyTimeDesc:
                    RadioLastModifyTimeDesc.IsChecked = true;
                    break;
            }
        }


        /// <summary>
        /// 获得相应排序
        /// </summary>
        private void SetSortOrderEnums()
        {
            // Checks run in enum order and the first checked radio wins; if none is checked,
            // SortOrder keeps its previous value.
            if (RadioCreatorAsc.IsChecked == true)
                SortOrder = SortOrderEnums.CreatorAsc;
            else if (RadioCreatorDesc.IsChecked == true)
                SortOrder = SortOrderEnums.CreatorDesc;
            else if (RadioLastModifyTimeAsc.IsChecked == true)
                SortOrder = SortOrderEnums.LastModifyTimeAsc;
            else if (RadioLastModifyTimeDesc.IsChecked == true)
                SortOrder = SortOrderEnums.LastModifyTimeDesc;

        }

        /// <summary>
        /// This is the only place SortOrder is pushed into the radio buttons, so a SortOrder
        /// changed after loading is not shown until the control loads again.
        /// </summary>
        private void SortControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            SetSortButtonStatus();
        }
    }
}
