/*
 * The part of the spotlight outline a point hits: None, one side, or one corner, as returned by
 * SpotlightControl's hit tests.
 */
namespace RalmeNix.TeacherCenter.Enum
{
    public enum ImagePosition
    {
        None,
        Left,
        Right,
        Top,
        Bottom,
        LeftTop,
        RigthTop,
        LeftBottom,
        RightBottom
    }
}
