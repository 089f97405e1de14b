/*
 * Returns a child-task view chosen by task type, show type and usage environment together.
 */
using AddinService.Enum.TeachTask;
using AddinService.Interface.TeachTask;

namespace AddinService.Interface.TeachTaskPlayer.Service
{
    public interface ITeachTaskViewService
    {
        ITeachChildTaskView GetChildView(TeachTaskType teachTaskType, TeachTaskShowType teachTaskShowType,
            TeachTaskUsageEnvironment teachTaskUsageEnvironment);
    }
}
