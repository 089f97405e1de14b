using System.Windows;
using System.Windows.Media;

namespace MelroRex.LaunchUtils
{
    public static class VisualHelperUtils
    {
        /// <summary>The direct child of the container that lies under the point (in the container's coordinates); null for none.</summary>
        public static FrameworkElement GetElementFromPoint(UIElement container, Point point)
        {
            var hit = container.InputHitTest(point) as DependencyObject;
            while (hit != null)
            {
                var parent = VisualTreeHelper.GetParent(hit);
                if (ReferenceEquals(parent, container))
                {
                    return hit as FrameworkElement;
                }
                hit = parent;
            }
            return null;
        }
    }
}
