using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.CommonUIControl.ReleaseControl.ControlBase
{
    /// <summary>
    /// A list of the groups (or attachments) of a class, each shown by ItemTemplate.
    /// </summary>
    class GroupCollectionView : System.Windows.Controls.UserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(GroupCollectionView),
                                        new PropertyMetadata(null));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public static readonly DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate", typeof(DataTemplate), typeof(GroupCollectionView),
                                        new PropertyMetadata(null));

        /// <summary>
        /// The template of each item (the attachment views' check boxes).
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get { return (DataTemplate)GetValue(ItemTemplateProperty); }
            set { SetValue(ItemTemplateProperty, value); }
        }

        /// <summary>
        /// The items are shown by an ItemsControl bound to ItemsSource and ItemTemplate.
        /// </summary>
        public GroupCollectionView()
        {
            var items = new ItemsControl();
            items.SetBinding(ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding("ItemsSource") { Source = this });
            items.SetBinding(ItemsControl.ItemTemplateProperty, new System.Windows.Data.Binding("ItemTemplate") { Source = this });
            Content = items;
        }
    }
}
