/*
 * Border shapes for a subject frame, numbered from 1.
 */
namespace RalmeNix.MindMap.Enums
{
    public enum FrameStyle : int
    {
        RoundedRect = 1,
        Rect = 2,
        UnderLine = 3,
        DottedRect = 4
    }
}
