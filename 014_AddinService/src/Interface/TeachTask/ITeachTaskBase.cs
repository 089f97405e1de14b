namespace AddinService.Interface.TeachTask
{
    /// <summary>
    /// Marks a teach-task view (task, child task, panel).
    /// </summary>
    public interface ITeachTaskBase
    {
    }
}
