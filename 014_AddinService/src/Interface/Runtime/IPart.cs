namespace AddinService.Interface.Runtime
{
    /// <summary>
    /// Marks a run-time part; the process controls sort it by the stage interfaces it implements.
    /// </summary>
    public interface IPart
    {
    }
}
