/*
 * A list view item with its own default style; AiListView uses one as the container for each item.
 */
using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    public class AiListViewItem : ListViewItem
    {
        static AiListViewItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiListViewItem), new System.Windows.FrameworkPropertyMetadata(typeof(AiListViewItem)));
        }
    }
}
