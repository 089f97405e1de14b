/*
 * Searches the WPF visual tree in both directions. One method climbs from an element to its
 * nearest ancestor of a given type. The other two walk down depth-first through VisualTreeHelper
 * children and return either the first descendant, or every descendant, of a type whose Name
 * matches. A null or empty name makes the type the only test. None of the three looks at the
 * starting object itself.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace RibbonControl
{
    static class Helper
    {
        public static T FindParentControl<T>(DependencyObject outerDepObj) where T : DependencyObject
        {
            DependencyObject dObjParent = VisualTreeHelper.GetParent(outerDepObj);
            if (dObjParent == null) return null;

            // Climbs one parent at a time and returns null as soon as the root is passed without
            // meeting a T.
            while (!(dObjParent is T))
            {
                dObjParent = VisualTreeHelper.GetParent(dObjParent);
                if (dObjParent == null) return null;
            }
            if (dObjParent is T) return dObjParent as T;
            return null;
        }

        #region GetChlidObjectByName
        public static T GetChildObject<T>(this DependencyObject obj, string name)
            where T : FrameworkElement
        {
            DependencyObject child = null;
            T grandChild = null;

            // The search is pre-order: a child is tested before its own subtree, and a
            // non-matching child's subtree is searched before the next sibling, so the first hit
            // in visual order wins.
            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T && (((T)child).Name == name | string.IsNullOrEmpty(name)))
                {
                    return (T)child;
                }
                else
                {
                    grandChild = GetChildObject<T>(child, name);
                    if (grandChild != null)
                        return grandChild;
                }
            }
            return null;
        }
        #endregion

        public static List<T> GetChildObjects<T>(this DependencyObject obj, string name) 
            where T : FrameworkElement
        {
            List<T> list = new List<T>();
            if (obj != null)
            {
                DependencyObject child = null;
                for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
                {
                    child = VisualTreeHelper.GetChild(obj, i);

                    if (child is T)
                    {
                        if (((T)child).Name == name || string.IsNullOrEmpty(name))
                        {
                            list.Add((T)child);
                        }
                    }
                    // This runs for every child, matched or not, so matches nested inside other
                    // matches are also collected, each one after its ancestor.
                    list.AddRange(GetChildObjects<T>(child, name));
                }
            }
            return list;
        }
    }
}
