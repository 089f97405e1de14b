/*
 * Four named states. Running is the first member, so it is the default value.
 */
namespace RalmeNix.TeacherCenter.Enum
{
    public enum RandomNameStateEnum
    {
        Running,
        Init,
        RunnedOnce,
        RunnedAll
    }
}
