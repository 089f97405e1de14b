/*
 * Shows or hides all player windows and gives the top window's position through out values plus a
 * bool.
 */
namespace AddinService.Interface.ResourcePlayer.Service
{
    public interface IResourceWindowMangerService
    {
        void ShowAll();
        void HideAll();
        bool GetTopWindowPosition(out double left, out double top);
    }
}
