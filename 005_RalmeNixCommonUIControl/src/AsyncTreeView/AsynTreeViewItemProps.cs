using System.Windows;

namespace RalmeNix.CommonUIControl.AsyncTreeView
{
    /// <summary>
    /// The loading state the lazy trees (AsynTreeView2/3) keep on each TreeViewItem: whether its
    /// children were loaded, are loading or their loading was cancelled, and the name of the
    /// item's image (a template can bind to it).
    /// </summary>
    public static class AsynTreeViewItemProps
    {
        public static readonly DependencyProperty IsLoadedProperty =
            DependencyProperty.RegisterAttached("IsLoaded", typeof(bool), typeof(AsynTreeViewItemProps), new PropertyMetadata(false));

        public static readonly DependencyProperty IsLoadingProperty =
            DependencyProperty.RegisterAttached("IsLoading", typeof(bool), typeof(AsynTreeViewItemProps), new PropertyMetadata(false));

        public static readonly DependencyProperty IsCanceledProperty =
            DependencyProperty.RegisterAttached("IsCanceled", typeof(bool), typeof(AsynTreeViewItemProps), new PropertyMetadata(false));

        public static readonly DependencyProperty ItemImageNameProperty =
            DependencyProperty.RegisterAttached("ItemImageName", typeof(string), typeof(AsynTreeViewItemProps), new PropertyMetadata(null));

        public static bool GetIsLoaded(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsLoadedProperty);
        }

        public static void SetIsLoaded(DependencyObject obj, bool value)
        {
            obj.SetValue(IsLoadedProperty, value);
        }

        public static bool GetIsLoading(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsLoadingProperty);
        }

        public static void SetIsLoading(DependencyObject obj, bool value)
        {
            obj.SetValue(IsLoadingProperty, value);
        }

        public static bool GetIsCanceled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsCanceledProperty);
        }

        public static void SetIsCanceled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsCanceledProperty, value);
        }

        public static string GetItemImageName(DependencyObject obj)
        {
            return (string)obj.GetValue(ItemImageNameProperty);
        }

        public static void SetItemImageName(DependencyObject obj, string value)
        {
            obj.SetValue(ItemImageNameProperty, value);
        }
    }
}
