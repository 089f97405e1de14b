/*
 * Adds an extension that walks up the visual tree from an element's parent to the nearest ancestor
 * of type T with a given name.
 */
using System.Windows;
using System.Windows.Media;

namespace RalmeNix.UIResources.Controls
{
    /// <summary>
    /// 方便转化使用
    /// </summary>
    public static class VisualHelp
    {
        /// <summary>
        /// 父对象查找指定name的对象
        /// </summary>
        public static T GetParentObject<T>(this DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {
                // A null or empty name matches the first ancestor of type T; the element itself is
                // never tested, and null comes back once the root is passed without a match.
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
