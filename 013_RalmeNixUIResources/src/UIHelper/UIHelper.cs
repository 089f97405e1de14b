/*
 * Holds a shared main window size whose setter caps the height at the work area height; for
 * example, 1200 on a 1040-high work area is stored as 1040, and the width is kept as given.
 */
using System.Windows;

namespace RalmeNix.UIResources.UIHelper
{
    public static class UIHelper
    {
        private static Size _mainWinSize;
        /// <summary>
        /// 全局操作窗体的宽度
        /// </summary>
        public static Size MainWinSize
        {
            get
            {
                return _mainWinSize;
            }
            set
            {
                _mainWinSize = value;

                //不超过屏幕的高度
                if (_mainWinSize.Height > SystemParameters.WorkArea.Height)
                    _mainWinSize.Height = SystemParameters.WorkArea.Height;
            }
        }
    }
}
