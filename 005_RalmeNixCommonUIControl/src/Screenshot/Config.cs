using System.Windows.Media;
using System.Windows;

namespace RalmeNix.CommonUIControl.Screenshot
{
    /// <summary>
    /// 全局配置
    /// </summary>
    static class Config
    {
        /// <summary>
        /// 选择框的边框颜色
        /// </summary>
        public static Brush SelectionBorderBrush = new SolidColorBrush(Color.FromArgb(255, 49, 106, 196));

        /// <summary>
        /// 选择框的边框厚度
        /// </summary>
        public static Thickness SelectionBorderThickness = new Thickness(1);

        /// <summary>
        /// 主窗口背景色
        /// </summary>
        public static Brush MaskWindowBlack = new SolidColorBrush(Color.FromArgb(0x4c, 0, 0, 0));

    }
}
