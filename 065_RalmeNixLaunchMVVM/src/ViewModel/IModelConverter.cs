namespace RalmeNix.LaunchMVVM.ViewModel
{
    /// <summary>
    /// Marks a view-side model that wraps a JSON model.
    /// </summary>
    public interface IModelConverter
    {
    }
}
