/*
 * Helpers for the mind-map importers: turn a native byte buffer into a string, measure font
 * metrics with WPF text layout, and test whether a file name is an accepted image.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Media;
using MelroRex.LaunchUtils;
using System.Collections.Generic;

namespace RalmeNix.MindMap.Utils
{
    class IntPtrUtils
    {
        public static string IntPtrToString(IntPtr pStr, int len)
        {

                // A zero pointer throws ArgumentNullException; otherwise exactly len bytes are
                // copied and decoded with Encoding.Default, the same encoding the importers use
                // for byte counts.
                if (IntPtr.Zero == pStr)
            {
                throw new System.ArgumentNullException("pStr");
            }
            byte[] byteArray = new byte[len];
            Marshal.Copy(pStr, byteArray, 0, len);
            return System.Text.Encoding.Default.GetString(byteArray);
        }
        private static Size Measure(string text, double fontSize, string typeFace)
        {
            var ft = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(typeFace), fontSize, Brushes.Black);

            return new Size(ft.Width, ft.Height);
        }
        /// <summary>
        /// 得到半角宽度
        /// </summary>
        /// <returns></returns>
        public static float GetHalfWidth()
        {
            // Width of the single character "a" at size 16 in a fixed typeface, used as the
            // half-width unit; the importers double it for full width.
            return (float)Measure("a", 16, "新宋体").Width;
        }
        /// <summary>
        /// 得到行高
        /// </summary>
        /// <returns></returns>
        public static float GetHeight()
        {
            return (float)Measure("a", 16, "新宋体").Height;
        }

        /// <summary>
        /// 判断是否可识别的附件资源
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool CanBeAttachment(string fileName)
        {
            if (string.IsNullOrEmpty(fileName)) return false;
            // The extension is lowercased first, so "photo.JPG" passes, while "photo.gif" and null
            // or empty names do not.
            string extName = FileUtils.GetFileExtNonePoint(fileName).ToLower();
            List<string> filters = new List<string>() { "jpg", "png", "jpeg" };
            if (filters.Contains(extName)) return true;
            return false;
        }
    }
}
