/*
 * Builds the list's own ItemsSource from DataSource instead of showing it directly. While
 * collapsed, only the first MaxNumberOnCollapsed items are kept, followed by an ExpanderData entry
 * whose text carries the number of hidden items. While expanded, every item is shown, and the
 * entry is kept only when NeedCollapsedBtn is true. Changes to DataSource, IsCollapsed or
 * MaxNumberOnCollapsed, and each template application, call the static Update, which overwrites
 * ItemsSource, so the data must be supplied through DataSource. A preview mouse-down handler also
 * closes any open popup in the control's visual tree whose StaysOpen is false when the press lands
 * outside its content.
 */
namespace RalmeNix.CommonUIControl.CollapsibleListBox
{
    using System.Collections;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using RalmeNix.CommonUIControl.MainItemsControl;
    using RalmeNix.GlobalLanguage;
    using RalmeNix.LaunchMVVM.Model;
    using MelroRex.LaunchUtils;

    /// <summary>
    /// 可伸缩ListBox控件
    /// </summary>
    public class CollapsibleListBox : ListBox
    {
        /// <summary>
        /// 使用场景
        /// </summary>
        public static readonly DependencyProperty UsageEnvironmentProperty =
            DependencyProperty.Register(
                "UsageEnvironment",
                typeof(UsageEnvironmentEnum),
                typeof(CollapsibleListBox),
                new PropertyMetadata(UsageEnvironmentEnum.None));

        /// <summary>
        /// 伸缩状态下显示的条数
        /// </summary>
        public static readonly DependencyProperty MaxNumberOnCollapsedProperty =
            DependencyProperty.Register(
                "MaxNumberOnCollapsed",
                typeof(int),
                typeof(CollapsibleListBox),
                new PropertyMetadata(1, OnMaxNumberChanged));

        public UsageEnvironmentEnum UsageEnvironment
        {
            get { return (UsageEnvironmentEnum)GetValue(UsageEnvironmentProperty); }
            set { this.SetValue(UsageEnvironmentProperty, value); }
        }
        /// <summary>
        /// Number of source items kept while collapsed (default 1), and also the threshold above
        /// which Update appends the expander entry.
        /// </summary>
        public int MaxNumberOnCollapsed
        {
            get
            {
                return (int)this.GetValue(MaxNumberOnCollapsedProperty);
            }

            set
            {
                this.SetValue(MaxNumberOnCollapsedProperty, value);
            }
        }

        /// <summary>
        /// 当伸缩状态下显示条数的属性发生改变时
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnMaxNumberChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CollapsibleListBox)
            {
                var me = d as CollapsibleListBox;
                if (me.DataSource != null)
                {
                    // Values below 1 are reset to 1. The nested set re-enters this callback with
                    // 1, which runs Update, and then the outer call runs Update again. No clamp
                    // happens while DataSource is null, so a value below 1 is stored as given.
                    if ((int)e.NewValue < 1)
                    {
                        me.MaxNumberOnCollapsed = 1;
                    }

                    Update(me);
                }
            }
        }

        /// <summary>
        /// The default is built once, when the type registers the property: the
        /// "GlobalLanguage_More" string found at that moment plus "({0})". Update fills {0} with
        /// the number of hidden items.
        /// </summary>
        public static readonly DependencyProperty MoreTextFormatProperty =
            DependencyProperty.Register(
                "MoreTextFormat",
                typeof(string),
                typeof(CollapsibleListBox),
                new PropertyMetadata(LanguageFactory.GetStringByKey("GlobalLanguage_More")+"({0})"));

        public string MoreTextFormat
        {
            get
            {
                return (string)this.GetValue(MoreTextFormatProperty);
            }

            set
            {
                this.SetValue(MoreTextFormatProperty, value);
            }
        }

        /// <summary>
        /// When true, the expander entry stays in the list after expanding, as long as the source
        /// holds more than MaxNumberOnCollapsed items. When false, the entry appears only while
        /// collapsed.
        /// </summary>
        public static readonly DependencyProperty NeedCollapsedBtnProperty =
            DependencyProperty.Register("NeedCollapsedBtn", typeof(bool), typeof(CollapsibleListBox), new PropertyMetadata(true));

        public bool NeedCollapsedBtn
        {
            get
            {
                return (bool)this.GetValue(NeedCollapsedBtnProperty);
            }

            set
            {
                this.SetValue(NeedCollapsedBtnProperty, value);
            }
        }

        /// <summary>
        /// Defaults to true, so a new control starts collapsed.
        /// </summary>
        public static readonly DependencyProperty IsCollapsedProperty =
            DependencyProperty.Register(
                "IsCollapsed",
                typeof(bool),
                typeof(CollapsibleListBox),
                new PropertyMetadata(true, OnCollapsedStatusChanged));

        public bool IsCollapsed
        {
            get
            {
                return (bool)this.GetValue(IsCollapsedProperty);
            }

            set
            {
                this.SetValue(IsCollapsedProperty, value);
            }
        }

        /// <summary>
        /// 当伸缩状态发生改变时
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnCollapsedStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is CollapsibleListBox)
            {
                var me = d as CollapsibleListBox;
                if (me.DataSource != null)
                {
                    Update(me);
                }
            }
        }

        /// <summary>
        /// Expected to hold an IEnumerable. Null or any other value makes Update set ItemsSource to
        /// null.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register(
                "DataSource",
                typeof(object),
                typeof(CollapsibleListBox),
                new FrameworkPropertyMetadata((object)null, OnDataSourceChanged));

        /// <summary>
        /// 数据源
        /// </summary>
        public object DataSource
        {
            get
            {
                return this.GetValue(DataSourceProperty);
            }

            set
            {
                this.SetValue(DataSourceProperty, value);
            }
        }

        /// <summary>
        /// 当数据源发生改变时
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnDataSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Unlike the other callbacks, this one rebuilds even when the new value is null, which
            // is what clears ItemsSource.
            var obj = d as CollapsibleListBox;
            Update(obj);
        }

        static CollapsibleListBox()
        {
            // Makes the control look up a default style keyed to its own type rather than
            // ListBox's.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(
                typeof(CollapsibleListBox), new FrameworkPropertyMetadata(typeof(CollapsibleListBox)));
        }

        public override void OnApplyTemplate()
        {
            // Rebuilds again when the template is applied. The handler is removed before it is
            // added, so repeated template applications leave a single subscription.
            if (this.DataSource != null)
            {
                Update(this);
            }

            base.OnApplyTemplate();

            this.PreviewMouseDown -= this.CollapsibleListBox_PreviewMouseDown;
            this.PreviewMouseDown += this.CollapsibleListBox_PreviewMouseDown;
        }

        // 鼠标点击事件
        private void CollapsibleListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Gathers every Popup in the control's visual tree through VisualTreeUtils; only the
            // open ones are tested.
            var popups = VisualTreeUtils.GetChildObjects<Popup>(this);
            foreach (
                var popup in
                    popups.Where(o => o.IsOpen))
            {
                var contentElement = popup.Child as FrameworkElement;
                if (contentElement != null)
                {
                    // The point is taken relative to the popup content, so negative coordinates or
                    // ones beyond ActualWidth/ActualHeight mean outside. Example: with 200x100
                    // content, a press at (250, 40) has X > 200 and closes the popup. The event is
                    // not marked handled, so the press still reaches the list.
                    Point mousePoint = e.GetPosition(contentElement);
                    if (!popup.StaysOpen
                        && ((mousePoint.X < 0
                             || mousePoint.Y < 0
                             || mousePoint.X > contentElement.ActualWidth)
                            || mousePoint.Y > contentElement.ActualHeight))
                    {
                        popup.IsOpen = false;
                    }
                }
            }
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="obj"></param>
        private static void Update(CollapsibleListBox obj)
        {
            if (obj != null)
            {
                var items = obj.DataSource as IEnumerable;
                if (items != null)
                {
                    // count tallies every source item, even while collapsed, because the collapsed
                    // loop keeps enumerating after the limit and only stops adding.
                    int count = 0;
                    var lstBox = new ArrayList();
                    var itor = items.GetEnumerator();
                    if (obj.IsCollapsed)
                    {
                        while (itor.MoveNext())
                        {
                            count++;
                            if (count <= obj.MaxNumberOnCollapsed)
                            {
                                lstBox.Add(itor.Current); 
                            }
                        }
                    }
                    else
                    {
                        while (itor.MoveNext())
                        {
                            lstBox.Add(itor.Current);
                        }
                        count = lstBox.Count;
                    }

                    // Example with 7 items and MaxNumberOnCollapsed 3: collapsed gives items 1 to
                    // 3 plus an entry formatted with 4. Expanded gives all 7, plus the same entry
                    // only if NeedCollapsedBtn is true. With 3 or fewer items, no entry is added
                    // in either state.
                    if (count > obj.MaxNumberOnCollapsed && (obj.IsCollapsed || obj.NeedCollapsedBtn))
                    {
                        lstBox.Add(new ExpanderData { ItemsCount = string.Format(obj.MoreTextFormat, (count - obj.MaxNumberOnCollapsed)) });
                    }

                    // A new ArrayList is assigned on every rebuild. Changes inside the source
                    // collection are not followed; only the property callbacks above trigger a
                    // rebuild.
                    obj.ItemsSource = lstBox;
                }
                else
                {
                    obj.ItemsSource = null;
                }
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new ListBoxItem();
        }

        /// <summary>
        /// Items that are already ListBoxItem are used as their own containers. Every other item,
        /// including the ExpanderData entry, gets a plain ListBoxItem from
        /// GetContainerForItemOverride.
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is ListBoxItem;
        }
    }

    /// <summary>
    /// 控件模型
    /// </summary>
    public class ExpanderData : ModelBase
    {
        /// <summary>
        /// Backing field for ItemsCount, which holds the fully formatted "more" text rather than a
        /// number. The setter raises change notification through ModelBase's RaisePropertyChanged.
        /// </summary>
        private string _itemsCount;
        /// <summary>
        /// 条数
        /// </summary>
        public string ItemsCount
        {
            get
            {
                return this._itemsCount;
            }

            set
            {
                this._itemsCount = value;
                this.RaisePropertyChanged("ItemsCount");
            }
        }
    }
}
