/*
 * Four single sides plus two combined choices, LeftOrRight and TopOrBottom, for a docking
 * position.
 */
namespace RalmeNix.TeacherCenter.Enum
{
    public enum DockPositionEnum
    {
        Left,
        Top,
        Right,
        Bottom,
        LeftOrRight,
        TopOrBottom
    }
}
