using System;
using System.Collections.Generic;
using System.Reflection;

namespace RalmeNix.BusinessFramework.Services
{
    /// <summary>
    /// An event's handlers held weakly: a subscriber that is no longer used elsewhere can be
    /// collected and is then dropped. Raise calls each live handler with (sender, e).
    /// </summary>
    internal class WeakEventManager<TDelegate> where TDelegate : class
    {
        private readonly List<KeyValuePair<WeakReference, MethodInfo>> _handlers = new List<KeyValuePair<WeakReference, MethodInfo>>();
        private readonly List<Delegate> _staticHandlers = new List<Delegate>();

        public void Add(TDelegate handler)
        {
            var d = handler as Delegate;
            if (d == null) return;
            lock (_handlers)
            {
                if (d.Target == null)
                    _staticHandlers.Add(d);
                else
                    _handlers.Add(new KeyValuePair<WeakReference, MethodInfo>(new WeakReference(d.Target), d.Method));
            }
        }

        public void Remove(TDelegate handler)
        {
            var d = handler as Delegate;
            if (d == null) return;
            lock (_handlers)
            {
                _staticHandlers.Remove(d);
                _handlers.RemoveAll(h => !h.Key.IsAlive || (h.Key.Target == d.Target && h.Value == d.Method));
            }
        }

        public void Raise(object sender, EventArgs e)
        {
            var calls = new List<Action>();
            lock (_handlers)
            {
                _handlers.RemoveAll(h => !h.Key.IsAlive);
                foreach (var h in _handlers)
                {
                    var target = h.Key.Target;
                    var method = h.Value;
                    if (target != null) calls.Add(() => method.Invoke(target, new[] { sender, e }));
                }
                foreach (var d in _staticHandlers)
                {
                    var handler = d;
                    calls.Add(() => handler.DynamicInvoke(sender, e));
                }
            }
            foreach (var call in calls) call();
        }
    }
}
