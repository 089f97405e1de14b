using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MelroRex.LaunchUtils
{
    /// <summary>
    /// Finds elements up and down the WPF element tree, by type and, where given, by name (an
    /// empty name matches any element).
    /// </summary>
    public static class VisualTreeUtils
    {
        /// <summary>The nearest element above of the type; null when there is none.</summary>
        public static T GetAncestor<T>(this DependencyObject element) where T : DependencyObject
        {
            return GetParentObject<T>(element, string.Empty);
        }

        /// <summary>The nearest element above of the type and name; null when there is none.</summary>
        public static T GetParentObject<T>(this DependencyObject element, string name = "") where T : DependencyObject
        {
            var parent = Parent(element);
            while (parent != null)
            {
                var match = parent as T;
                if (match != null && NameMatches(parent, name))
                {
                    return match;
                }
                parent = Parent(parent);
            }
            return null;
        }

        /// <summary>The first element below (depth first) of the type and name; null when there is none.</summary>
        public static T GetChildObject<T>(this DependencyObject element, string name = "") where T : DependencyObject
        {
            if (element == null)
            {
                return null;
            }
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                var match = child as T;
                if (match != null && NameMatches(child, name))
                {
                    return match;
                }
                var deeper = GetChildObject<T>(child, name);
                if (deeper != null)
                {
                    return deeper;
                }
            }
            return null;
        }

        /// <summary>Every element below (depth first) of the type and name.</summary>
        public static List<T> GetChildObjects<T>(this DependencyObject element, string name = "") where T : DependencyObject
        {
            var found = new List<T>();
            Collect(element, name, found);
            return found;
        }

        private static void Collect<T>(DependencyObject element, string name, List<T> found) where T : DependencyObject
        {
            if (element == null)
            {
                return;
            }
            for (var i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                var match = child as T;
                if (match != null && NameMatches(child, name))
                {
                    found.Add(match);
                }
                Collect(child, name, found);
            }
        }

        /// <summary>The visual parent, else the logical one (elements in a popup or a flow document).</summary>
        private static DependencyObject Parent(DependencyObject element)
        {
            if (element == null)
            {
                return null;
            }
            var visual = element is Visual || element is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(element) : null;
            return visual ?? LogicalTreeHelper.GetParent(element);
        }

        private static bool NameMatches(DependencyObject element, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return true;
            }
            var framework = element as FrameworkElement;
            return framework != null && framework.Name == name;
        }
    }
}
