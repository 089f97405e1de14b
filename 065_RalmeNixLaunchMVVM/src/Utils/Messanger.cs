using System;
using System.Collections.Generic;
using System.Linq;

namespace RalmeNix.LaunchMVVM.Utils
{
    /// <summary>
    /// Mediator between colleagues that do not know each other: a colleague registers a callback
    /// under a message key together with its owner; NotifyColleagues calls every callback of the key
    /// on the calling thread, in the order of registration; UnRegister removes the owner's callbacks.
    /// </summary>
    public class Messanger : IMessanger
    {
        private readonly Dictionary<string, List<KeyValuePair<object, Action<object>>>> _colleagues =
            new Dictionary<string, List<KeyValuePair<object, Action<object>>>>();

        public void Register(string message, Action callback, object owner)
        {
            if (callback == null) throw new ArgumentNullException("callback");
            Add(message, o => callback(), owner);
        }

        /// <summary>
        /// The callback gets the notification's argument as T; a notification without one gives default(T).
        /// </summary>
        public void Register<T>(string message, Action<T> callback, object owner)
        {
            if (callback == null) throw new ArgumentNullException("callback");
            Add(message, o => callback(o == null ? default(T) : (T)o), owner);
        }

        private void Add(string message, Action<object> callback, object owner)
        {
            lock (_colleagues)
            {
                List<KeyValuePair<object, Action<object>>> list;
                if (!_colleagues.TryGetValue(message, out list))
                {
                    list = new List<KeyValuePair<object, Action<object>>>();
                    _colleagues.Add(message, list);
                }
                list.Add(new KeyValuePair<object, Action<object>>(owner, callback));
            }
        }

        public void UnRegister(string message, object owner)
        {
            lock (_colleagues)
            {
                List<KeyValuePair<object, Action<object>>> list;
                if (!_colleagues.TryGetValue(message, out list)) return;
                list.RemoveAll(p => ReferenceEquals(p.Key, owner));
                if (list.Count == 0) _colleagues.Remove(message);
            }
        }

        public void NotifyColleagues(string message)
        {
            NotifyColleagues(message, null);
        }

        public void NotifyColleagues(string message, object parameter)
        {
            NotifyColleagues<object>(message, parameter);
        }

        public void NotifyColleagues<T>(string message, T parameter)
        {
            Action<object>[] callbacks;
            lock (_colleagues)
            {
                List<KeyValuePair<object, Action<object>>> list;
                if (!_colleagues.TryGetValue(message, out list)) return;
                callbacks = list.Select(p => p.Value).ToArray();
            }
            foreach (var callback in callbacks)
            {
                callback(parameter);
            }
        }
    }
}
