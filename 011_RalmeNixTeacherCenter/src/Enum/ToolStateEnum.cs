/*
 * Three tool states. Normal is the first member, so it is the default value.
 */
namespace RalmeNix.TeacherCenter.Enum
{
    public enum ToolStateEnum
    {
        Normal,
        Working,
        Disable
    }
}
