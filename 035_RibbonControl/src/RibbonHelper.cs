/*
 * Used by ribbon controls to reach an enclosing element of a known type, optionally also matching
 * its Name, by walking up VisualTreeHelper parents.
 */
using System.Windows;
using System.Windows.Media;

namespace RibbonControl
{
    /// <summary>
    /// 获得节点的上级节点
    /// </summary>
    internal static class RibbonHelper
    {
        public static T GetParentObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {
                // A null or empty name matches any ancestor of type T; the start object itself is
                // never tested.
                if (parent is T && (((T)parent).Name == name | string.IsNullOrEmpty(name)))
                {
                    return (T)parent;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }
    }
}
