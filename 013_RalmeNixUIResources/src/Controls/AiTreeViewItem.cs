/*
 * A TreeViewItem that differs only in taking its default style from resources keyed by
 * AiTreeViewItem.
 */
using System.Windows;

namespace RalmeNix.UIResources.Controls
{
    public class AiTreeViewItem : System.Windows.Controls.TreeViewItem
    {
        static AiTreeViewItem()
        {
           
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiTreeViewItem), new FrameworkPropertyMetadata(typeof(AiTreeViewItem)));
        }
    }
}
