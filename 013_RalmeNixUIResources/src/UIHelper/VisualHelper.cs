/*
 * Static helpers for visual-tree searches and for screen and DPI geometry. They test whether a
 * screen point falls inside an element, find a named ancestor or all descendants of a type, read
 * the system DPI scale and primary screen resolution, and convert an element's desired size to
 * device pixels. The only state they share is the cached DPI scale.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using static System.Math;
using MelroRex.LaunchUtils.DllImportUtils;

namespace RalmeNix.UIResources.UIHelper
{
    public static class VisualHelper
    {
        /// <summary>
        /// 极小值
        /// </summary>
        private const double Infinitesimal = 0.0000001;
        /// <summary>
        /// 系统dpi倍数
        /// </summary>
        private static double systemDpiSize = 0;

        /// <summary>
        /// 屏幕的点是否在传入的元素中
        /// </summary>
        /// <param name="element"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        public static bool ScreenPointIsInVisualElement(FrameworkElement element, User32ImportUtils.Win32Point point)
        {
            // Null, hidden or collapsed elements count as outside, and so do elements whose width
            // or height is zero within Infinitesimal.
            if (element is null || element.Visibility != Visibility.Visible || Abs(element.ActualHeight - 0) < Infinitesimal || Abs(element.ActualWidth - 0) < Infinitesimal)
                return false;

            Point scPoint;
            Point scEnd;
            try
            {
                // PointToScreen throws when the element is not connected to a presentation source;
                // the catch below reports that case as outside.
                scPoint = element.PointToScreen(new Point(0, 0));
                scEnd = element.PointToScreen(new Point(element.ActualWidth, element.ActualHeight));
            }
            catch (Exception)
            {
                return false;
            }


            // Compares screen pixels with the screen positions of the element's top-left and
            // bottom-right corners, both converted to screen pixels.
            if (point.X >= scPoint.X
                && point.X <= scEnd.X && point.Y >= scPoint.Y
                && point.Y <= scEnd.Y)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 获取父类对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static T GetParentObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            // The search starts at the parent, so obj itself is never returned even if it matches.
            DependencyObject parent = VisualTreeHelper.GetParent(obj);

            while (parent != null)
            {
                // The | binds tighter than &&, so a parent must be a T and either carry the given
                // name or the name must be null or empty, in which case the first ancestor of type
                // T is returned.
                if (parent is T && ((T)parent).Name == name | string.IsNullOrEmpty(name))
                {
                    return (T)parent;
                }

                parent = VisualTreeHelper.GetParent(parent);
            }

            // Null when the root is reached without a match.
            return null;
        }

        /// <summary>
        /// 获取所有的子类对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static List<T> GetChildObjects<T>(this DependencyObject obj) where T : FrameworkElement
        {
            DependencyObject child = null;
            var childList1 = new List<T>();

            if (obj != null)
            {
                // Depth-first, with each match added before its descendants in child order.
                // Recursion also goes below matching children, so nested matches are returned too;
                // a null obj gives an empty list.
                for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
                {
                    child = VisualTreeHelper.GetChild(obj, i);
                    if (child is T)
                    {
                        childList1.Add((T)child);
                    }
                    childList1.AddRange(GetChildObjects<T>(child));
                }
            }

            return childList1;
        }


        /// <summary>
        /// 系统dip
        /// </summary>
        public static double SystemDpiSize
        {
            get
            {
                // Computed once and cached when the scale is 1 or more. A failure returns 1
                // without caching, so the next read tries again, and a scale below 1 is recomputed
                // on every read.
                if (systemDpiSize < 1)
                {
                    int dpi;
                    try
                    {
                        // A Graphics for the null window handle reads the screen's horizontal DPI.
                        using (var g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
                        {
                            dpi = (int)g.DpiX;
                        }
                    }
                    catch (Exception)
                    {
                        return 1;
                    }

                    // 96 DPI is scale 1; for example, 144 DPI gives 1.5.
                    systemDpiSize = dpi / 96.0;
                }

                return systemDpiSize;
            }
        }

        /// <summary>
        /// 获取桌面的分辨率
        /// </summary>
        public static Size ScreenResolution
        {
            get
            {
                // Pixel size of the primary display from GetSystemMetrics, not converted to
                // device-independent units.
                int width = User32ImportUtils.GetSystemMetrics(User32ImportUtils.SystemMetric.SM_CXSCREEN);
                int height = User32ImportUtils.GetSystemMetrics(User32ImportUtils.SystemMetric.SM_CYSCREEN);
                return new Size(width, height);
            }
        }

        /// <summary>
        /// 获取element的像素实际大小
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static Size GetElementPixelSize(UIElement element)
        {
            // new Matrix() is the identity, so when no composition target is found the size is
            // returned unscaled.
            Matrix m = new Matrix();
            var source = PresentationSource.FromVisual(element);
            if (source != null && source.CompositionTarget != null)
                m = source.CompositionTarget.TransformToDevice;
            else
            {
                // When the element has no source of its own, a temporary HwndSource supplies the
                // device transform and is disposed right after.
                using (HwndSource helper = new HwndSource(new HwndSourceParameters()))
                {
                    if (helper.CompositionTarget != null)
                    {
                        m = helper.CompositionTarget.TransformToDevice;
                    }
                }
            }

            // An element that has not been measured yet is measured with unlimited space, so
            // DesiredSize reports its natural size.
            if (element.DesiredSize == new Size(0, 0))
            {
                //保证可以获取到实际的大小
                element.Measure(new Size(System.Double.PositiveInfinity, System.Double.PositiveInfinity));
            }

            // Transforming a Vector ignores translation, so only scaling applies; for example, 100
            // by 50 at scale 1.5 gives 150 by 75.
            return (Size)m.Transform((Vector)element.DesiredSize);
        }
    }
}
