/*
 * Static helpers for converting a 32-bit integer to four bytes and back, for UTF-8 encoding, for a
 * generic swap, and for sizing projection tiles from a parent element or from the primary screen's
 * working area.
 */
using System.Text;
using System.Windows;
using System.Windows.Forms;
using MelroRex.LaunchUtils;

namespace RalmeNix.Projection.Utils
{
    public class DataUtils
    {
        private const int TitleBarHeight = 54;
        /// <summary>
        /// Puts the most significant byte at index 0, so 0x01020304 becomes {0x01, 0x02, 0x03,
        /// 0x04}. Negative values keep their two's-complement bits.
        /// </summary>
        public static byte[] Int32ToBytesLitterEnd(int value)
        {
            var arr = new byte[4];
            arr[3] = (byte)(value & 0xff);
            arr[2] = (byte)((value >> 8) & 0xff);
            arr[1] = (byte)((value >> 16) & 0xff);
            arr[0] = (byte)((value >> 24) & 0xff);
            return arr;
        }

        /// <summary>
        /// Reverses Int32ToBytesLitterEnd. It reads only indexes 0 to 3, so the array needs at
        /// least four bytes; {0x01, 0x02, 0x03, 0x04} gives 0x01020304.
        /// </summary>
        public static int BytesToInt32LitterEnd(byte[] bytes)
        {
            return bytes[3] | (bytes[2] << 8) | (bytes[1] << 16) | (bytes[0] << 24);
        }

        public static byte[] StringToBytes(string value)
        {
            return Encoding.UTF8.GetBytes(value);
        }

        /// <summary>
        /// Gives the size of one tile when tiles share the area two by two: half the parent minus
        /// 2, so a 1000x600 parent gives 498x298. A dimension still at 0 falls back to half the
        /// working area, with TitleBarHeight taken off the height.
        /// </summary>
        public static Size GetZoomOutSize(FrameworkElement parentControl)
        {
            var height = Screen.PrimaryScreen.WorkingArea.Height - TitleBarHeight;
            var width = Screen.PrimaryScreen.WorkingArea.Width;

            if (parentControl == null)
            {
                Log.Write(Log.LogType.Info, "DataUtils GetZoomOutSize parentControl is null ", "", "");
                return new Size(width / 2 - 5, height / 2 - 5);
            }

            var actualWidth = parentControl.ActualWidth > 0 ? parentControl.ActualWidth / 2 - 2 : width / 2 - 2;
            var actualHeight = parentControl.ActualHeight > 0 ? parentControl.ActualHeight / 2 - 2 : height / 2 - 2;
            return new Size(actualWidth, actualHeight);
        }

        /// <summary>
        /// Gives the size of a single enlarged tile: the parent minus 2, or the working area less
        /// TitleBarHeight when the parent has no measured size. A null parent gets the working area
        /// with nothing taken off.
        /// </summary>
        public static Size GetZoomInSize(FrameworkElement parentControl)
        {
            var height = Screen.PrimaryScreen.WorkingArea.Height - TitleBarHeight;
            var width = Screen.PrimaryScreen.WorkingArea.Width;

            if (parentControl == null)
            {
                Log.Write(Log.LogType.Info, "DataUtils GetZoomOutSize parentControl is null ", "", "");
                return new Size(width, height);
            }
            var actualWidth = parentControl.ActualWidth > 0 ? parentControl.ActualWidth - 2 : width - 2;
            var actualHeight = parentControl.ActualHeight > 0 ? parentControl.ActualHeight - 2 : height - 2;
            return new Size(actualWidth, actualHeight);
        }

        public static void Swap<T>(ref T a, ref T b)
        {
            var temp = a;
            a = b;
            b = temp;
        }
    } 
}
