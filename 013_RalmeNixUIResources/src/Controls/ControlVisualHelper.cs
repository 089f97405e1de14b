/*
 * An extension method that walks the visual tree depth-first and gathers every descendant of type
 * T whose Name matches, or all of them when the name is null or empty.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace RalmeNix.UIResources.Controls
{
    static class ControlVisualHelper
    {
        /// <summary> 获得子控件集合 </summary>
        /// <param name="obj">要找子控件的父对象</param>
        /// <param name="name">可选,子控件的控件名,NULL返回全部集合</param>
        public static List<T> GetChildObjects<T>(this DependencyObject obj, string name) where T : FrameworkElement
        {
            DependencyObject child = null;
            List<T> childList = new List<T>();
            if (obj != null)
            {
                // Each child is tested and then searched recursively even when it matched, so
                // results come in pre-order. A null obj yields an empty list, never null.
                for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
                {
                    child = VisualTreeHelper.GetChild(obj, i);
                    if (child is T)
                    {
                        if (((T)child).Name == name || (string.IsNullOrEmpty(name)))
                        {
                            childList.Add(child as T);
                        }
                    }
                    childList.AddRange(GetChildObjects<T>(child, name));
                }
            }
            return childList;
        }
    }
}
