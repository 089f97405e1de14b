// Stand-in for GeckoFX (Gecko.Xpcom and Gecko.GeckoPreferences): no engine to start; preferences are
// kept in memory.
using System.Collections.Generic;

namespace Gecko
{
    public static class Xpcom
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }

    public class GeckoPreferences
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static GeckoPreferences User { get; } = new GeckoPreferences();

        public object this[string name]
        {
            get { object value; return _values.TryGetValue(name, out value) ? value : null; }
            set { _values[name] = value; }
        }
    }
}
