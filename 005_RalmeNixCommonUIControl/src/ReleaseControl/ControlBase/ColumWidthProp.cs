using System.Windows;

namespace RalmeNix.CommonUIControl.ReleaseControl.ControlBase
{
    /// <summary>
    /// Fixed column widths for student and teacher layouts, in device-independent units.
    /// </summary>
    class ColumWidthProp : DependencyObject
    {
        /// <summary>
        /// 学生正常宽度
        /// </summary>
        public const double NomalWidth = 50;
        /// <summary>
        /// 学生正常图标宽度
        /// </summary>
        public const double NomalIcoWidth = 120;
        /// <summary>
        /// 老师正常宽度
        /// </summary>
        public const double TeacherWidth = 80;
        /// <summary>
        /// 正常老师图标宽度
        /// </summary>
        public const double TeacherIcoWidth = 140;
    }
}
