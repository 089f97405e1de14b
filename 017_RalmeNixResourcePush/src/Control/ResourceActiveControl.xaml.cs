/*
 * Turns a button click or a mouse press on a border into the direct routed event
 * QueryDetailRecord. The event's Source is set to the pressed element's DataContext rather than to
 * the element, so handlers can read the data item from e.Source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RalmeNix.ResourcePush.Control
{

    public partial class ResourceActiveControl
    {
        /// <summary>
        /// Direct routing means only handlers attached to this control receive the event, and it
        /// does not bubble. The field name differs from the registered name "QueryDetailRecord",
        /// which the CLR event below uses.
        /// </summary>
        public static readonly RoutedEvent QueryRecordEvent = EventManager.RegisterRoutedEvent(
            "QueryDetailRecord", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(ResourceActiveControl));

        // 提供CLR包装，以添加和移除事件
        public event RoutedEventHandler QueryDetailRecord
        {
            add { AddHandler(QueryRecordEvent, value); }
            remove { RemoveHandler(QueryRecordEvent, value); }
        }

        public ResourceActiveControl()
        {
            InitializeComponent();
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                Object obj = (sender as Button).DataContext;
                RoutedEventArgs newArgs = new RoutedEventArgs();
                newArgs.RoutedEvent = QueryRecordEvent;
                newArgs.Source = obj;
                RaiseEvent(newArgs);
            }
        }

        /// <summary>
        /// MouseDown fires for any mouse button, unlike the button's Click.
        /// </summary>
        private void Border_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Border)
            {
                Object obj = (sender as Border).DataContext;
                RoutedEventArgs newArgs = new RoutedEventArgs();
                newArgs.RoutedEvent = QueryRecordEvent;
                newArgs.Source = obj;
                RaiseEvent(newArgs);
            }
        }
    }
}
