namespace AddinService.Interface.Resource.Other
{
    /// <summary>
    /// Marks a resource component (view, view model, converter) that a resource player or flow loads.
    /// </summary>
    public interface IResourcePart
    {
    }
}
