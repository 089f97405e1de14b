/*
 * A ListView that uses its own default style and wraps each item in an AiListViewItem container,
 * unless the item already is one.
 */
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    public class AiListView : ListView
    {
        static AiListView()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiListView), new FrameworkPropertyMetadata(typeof(AiListView)));
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            base.GetContainerForItemOverride();
            return new AiListViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            base.IsItemItsOwnContainerOverride(item);
            // Only AiListViewItem instances serve as their own containers; every other item gets a
            // new one.
            return item is AiListViewItem;
        }
    }
}
