/*
 * View model for a horizontal percent bar that exposes a list of PercentItem entries, each
 * carrying a width, text, colour and a free Tag.
 */
namespace RalmeNix.TaskRecord.Controls.ViewModel
{
    using System.Collections.ObjectModel;
    using System.Windows.Media;
    using RalmeNix.LaunchMVVM.Model;
    using RalmeNix.LaunchMVVM.ViewModel;

    public class HorizontalPercentBarViewModel : ViewModelBase
    {
        private ObservableCollection<PercentItem> _itemlist;

        public ObservableCollection<PercentItem> ItemList
        {
            set
            {
                // Assigning the same instance again raises no PropertyChanged.
                if (value != this._itemlist)
                {
                    this._itemlist = value;
                    this.RaisePropertyChanged("ItemList");
                }
            }
            get
            {
                // Never returns null, because the first read creates an empty list without raising
                // a change.
                return this._itemlist ?? (this._itemlist = new ObservableCollection<PercentItem>());
            }
        }
    }

    /// <summary>
    ///     百分比柱状图中每项对应的数据类
    /// </summary>
    public class PercentItem
    {
        /// <summary>
        ///     每项的宽度
        /// </summary>
        public int ItemWidth
        {
            // PercentItem raises no change notification, so an item already shown must be
            // replaced, in the item itself or in the list, for edits to appear.
            get;
            set;
        }

        /// <summary>
        ///     每项的显示文字
        /// </summary>
        public string ItemText
        {
            get;
            set;
        }

        /// <summary>
        ///     每项的关联数据
        /// </summary>
        public object Tag
        {
            get;
            set;
        }

        /// <summary>
        ///     每项的颜色
        /// </summary>
        public SolidColorBrush ItemColor
        {
            get;
            set;
        }
    }
}
