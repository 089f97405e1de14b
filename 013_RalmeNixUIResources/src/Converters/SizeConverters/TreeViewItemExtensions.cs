using System.Windows.Controls;

namespace RalmeNix.UIResources.Converters.SizeConverters
{
    /// <summary>
    /// Tree helpers for the indent converters.
    /// </summary>
    public static class TreeViewItemExtensions
    {
        /// <summary>
        /// Level of the item in its tree: 0 for a root item, 1 for its children, and so on.
        /// </summary>
        public static int GetDepth(this TreeViewItem item)
        {
            var depth = 0;
            var parent = ItemsControl.ItemsControlFromItemContainer(item) as TreeViewItem;
            while (parent != null)
            {
                depth++;
                parent = ItemsControl.ItemsControlFromItemContainer(parent) as TreeViewItem;
            }
            return depth;
        }
    }
}
