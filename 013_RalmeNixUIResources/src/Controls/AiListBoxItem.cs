/*
 * A list box item with its own default style; AiListBox creates one as the container for each row.
 */
using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    public class AiListBoxItem : ListBoxItem
    {
        static AiListBoxItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AiListBoxItem), new System.Windows.FrameworkPropertyMetadata(typeof(AiListBoxItem)));
        }
    }
}
