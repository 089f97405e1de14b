using System.Windows;

namespace RalmeNix.LaunchMVVM.Interface
{
    /// <summary>
    /// Gives a view model the window its view sits in (owner of dialogs and message boxes) and the
    /// view itself.
    /// </summary>
    public interface IGetOwnWindowService
    {
        Window GetOwnWindow();

        DependencyObject GetSource();
    }
}
