/*
 * Routed event data that adds a settable Url to the event and source passed to RoutedEventArgs.
 */
using System.Windows;

namespace WpfWebControl.handler
{
    public class BrowserForbidPopupEventArgs : RoutedEventArgs
    {
        public BrowserForbidPopupEventArgs(RoutedEvent routedEvent, object obj)
            : base(routedEvent, obj)
        {
        }

        public string Url { get; set; }
    }
}
