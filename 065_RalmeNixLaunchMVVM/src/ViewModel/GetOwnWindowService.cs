using System.Windows;
using RalmeNix.LaunchMVVM.Interface;

namespace RalmeNix.LaunchMVVM.ViewModel
{
    /// <summary>
    /// Window lookup for a view: the window that holds the view at the time of the call.
    /// </summary>
    public class GetOwnWindowService : IGetOwnWindowService
    {
        private readonly DependencyObject _source;

        public GetOwnWindowService(DependencyObject source)
        {
            _source = source;
        }

        public Window GetOwnWindow()
        {
            return _source == null ? null : Window.GetWindow(_source);
        }

        public DependencyObject GetSource()
        {
            return _source;
        }
    }
}
