/*
 * Routed event data that adds a settable ErrorCode and Url to the base routed event arguments.
 */
using System.Windows;

namespace WpfWebControl.handler
{
    public class FailLoadEventArgs : RoutedEventArgs
    {
        public FailLoadEventArgs(RoutedEvent routedEvent, object obj)
            : base(routedEvent, obj)
        {
        }

        public int ErrorCode { get; set; }
        public string Url { get; set; }
    }
}
