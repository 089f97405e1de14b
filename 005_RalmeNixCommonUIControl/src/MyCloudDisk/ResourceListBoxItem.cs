/*
 * A ListBoxItem subclass for cloud-disk resource entries that adds three dependency properties (a
 * Visibility and two ints) for templates to bind to. It replaces the inherited default style key
 * so its own style applies, and it attaches a double-click handler whenever a template is applied.
 */
using RalmeNix.CommonUIControl.BookCatalog;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.CommonUIControl.MyCloudDisk
{
    public class ResourceListBoxItem : ListBoxItem
    {
        /// <summary>
        /// 自动移上去出现的上架按钮的属性
        /// </summary>
        public static readonly DependencyProperty AiReMoveVisibilityProperty;
        /// <summary>
        /// 资源总量
        /// </summary>
        public static readonly DependencyProperty ResourceTotalNumProperty;
        /// <summary>
        /// 资源分页索引
        /// </summary>
        public static readonly DependencyProperty ResourcePageIndexProperty;
        static ResourceListBoxItem()
        {
            // Defaults to Visible when nothing sets the property.
            AiReMoveVisibilityProperty = DependencyProperty.Register("AiReMoveVisibilityProperty",
                typeof(Visibility), typeof(ResourceListBoxItem),new PropertyMetadata(Visibility.Visible));
        // No metadata is given, so ResourceTotalNum and ResourcePageIndex default to 0.
        ResourceTotalNumProperty = DependencyProperty.Register("ResourceTotalNum", typeof(int), typeof(ResourceListBoxItem));
        ResourcePageIndexProperty = DependencyProperty.Register("ResourcePageIndex", typeof(int), typeof(ResourceListBoxItem));
        // Makes WPF look up an implicit style keyed by this type instead of the ListBoxItem style.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ResourceListBoxItem), new FrameworkPropertyMetadata(typeof(ResourceListBoxItem)));
        }
        public Visibility AiReMoveVisibility
        {
            get { return (Visibility)GetValue(AiReMoveVisibilityProperty); }
            set { SetValue(AiReMoveVisibilityProperty, value); }
        }
        public int ResourceTotalNum
        {
            get { return (int)GetValue(ResourceTotalNumProperty); }
            set { SetValue(ResourceTotalNumProperty, value); }
        }
        public int ResourcePageIndex
        {
            get { return (int)GetValue(ResourcePageIndexProperty); }
            set { SetValue(ResourcePageIndexProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            // Removing the handler before adding it keeps one subscription even when the template
            // is applied more than once.
            this.MouseDoubleClick -= MouseDouble_Click;
            this.MouseDoubleClick += MouseDouble_Click;
        }

        private void MouseDouble_Click(object sender, MouseButtonEventArgs e)
        {
           
        }
      
    }
}
