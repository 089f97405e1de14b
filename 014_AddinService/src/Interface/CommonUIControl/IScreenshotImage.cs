/*
 * Declares a screenshot image contract that raises AfterStateChanged and sets its start location.
 */
namespace AddinService.Interface.CommonUIControl
{
    public interface IScreenshotImage
    {
        event System.EventHandler AfterStateChanged;

        void SetStartLocation();
    }
}
