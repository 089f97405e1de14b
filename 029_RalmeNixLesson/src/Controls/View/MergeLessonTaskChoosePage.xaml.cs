/*
 * Declares the ReferType enumeration of integer codes.
 */
using System.Windows.Controls;

namespace RalmeNix.Lesson.Controls.View
{
    public enum ReferType
    {
        Null,
        ReferLesson = 1,
        CopyLesson = 0x4,
        /// <summary>
        /// Value 5 equals ReferLesson (1) bitwise-OR CopyLesson (4).
        /// </summary>
        MergeLesson = 0x5
    }

}
