using System.Windows.Controls;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// Content of a tool tip, styled by the theme.
    /// </summary>
    public class AiToolTipContent : ContentControl
    {
    }
}
