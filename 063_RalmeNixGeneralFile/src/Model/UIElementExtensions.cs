using System.Windows;
using System.Windows.Input;

namespace RalmeNix.GeneralFile.Model
{
    /// <summary>
    /// Mouse tests on elements.
    /// </summary>
    public static class UIElementExtensions
    {
        /// <summary>
        /// Whether the mouse is inside the element's rendered area (false for a hidden element).
        /// </summary>
        public static bool IsContainMouse(this UIElement element)
        {
            if (element == null || !element.IsVisible)
            {
                return false;
            }
            var position = Mouse.GetPosition(element);
            return position.X >= 0 && position.Y >= 0 && position.X <= element.RenderSize.Width && position.Y <= element.RenderSize.Height;
        }
    }
}
