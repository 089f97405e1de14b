using System;
using Newtonsoft.Json;

namespace MelroRex.LaunchUtils
{
    /// <summary>Copies of objects and null checks.</summary>
    public static class ObjectUtils
    {
        /// <summary>A deep copy of the object, of its own run-time type, made by a JSON round trip.</summary>
        public static T Copy<T>(this T obj)
        {
            if (obj == null)
            {
                return default(T);
            }
            return (T)JsonConvert.DeserializeObject(JsonConvert.SerializeObject(obj), obj.GetType());
        }

        /// <summary>The object made again as a <typeparamref name="T"/> by a JSON round trip.</summary>
        public static T ConvertToObject<T>(object obj)
        {
            if (obj == null)
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(obj));
        }

        public static bool IsNull(this object obj)
        {
            return obj == null;
        }

        public static bool IsNotNull(this object obj)
        {
            return obj != null;
        }
    }
}
