/*
 * Routed event data that adds a settable Url to the event and source given to RoutedEventArgs.
 */
using System.Windows;

namespace WpfWebControl.handler
{
    public class LoadedEventArgs : RoutedEventArgs
    {
        public LoadedEventArgs(RoutedEvent routedEvent, object obj)
            : base(routedEvent, obj)
        {
        }

        public string Url { get; set; }
    }
}
