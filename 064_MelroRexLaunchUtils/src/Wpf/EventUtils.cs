using System;
using System.Reflection;
using System.Windows;

namespace MelroRex.LaunchUtils
{
    public static class EventUtils
    {
        /// <summary>
        /// Takes every handler off the element's event of that name: a routed event (the
        /// "&lt;name&gt;Event" field of its class) or else a plain event backed by a field.
        /// </summary>
        public static void ClearEvents(UIElement element, string eventName)
        {
            var routedField = FindField(element.GetType(), eventName + "Event", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy);
            var routedEvent = routedField == null ? null : routedField.GetValue(null) as RoutedEvent;
            if (routedEvent != null)
            {
                var storeProperty = typeof(UIElement).GetProperty("EventHandlersStore", BindingFlags.Instance | BindingFlags.NonPublic);
                var store = storeProperty == null ? null : storeProperty.GetValue(element, null);
                if (store == null)
                {
                    return;
                }
                var getHandlers = store.GetType().GetMethod("GetRoutedEventHandlers", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                var handlers = getHandlers == null ? null : getHandlers.Invoke(store, new object[] { routedEvent }) as RoutedEventHandlerInfo[];
                if (handlers == null)
                {
                    return;
                }
                foreach (var handler in handlers)
                {
                    element.RemoveHandler(routedEvent, handler.Handler);
                }
                return;
            }
            var eventField = FindField(element.GetType(), eventName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (eventField != null && typeof(Delegate).IsAssignableFrom(eventField.FieldType))
            {
                eventField.SetValue(element, null);
            }
        }

        private static FieldInfo FindField(Type type, string name, BindingFlags flags)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var field = current.GetField(name, flags | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field;
                }
            }
            return null;
        }
    }
}
