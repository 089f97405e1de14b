/*
 * Exposes one method returning the current view as an untyped object for callers to cast.
 */
namespace AddinService.Interface.Resource.Other
{
    public interface IAnswerView
    {
        object GetCurrentView();
    }
}
