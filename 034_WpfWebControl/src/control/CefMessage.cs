/*
 * Wraps a JObject as a message envelope with methodName, returnName and a typed content property.
 * Getters deserialize from the object on every read and setters serialize into it, so content that
 * has been read is a separate copy. Changes to that copy only reach the message when it is
 * assigned back. JObjectExtension reads a property as T and returns default(T) when the property
 * is missing.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WpfWebControl.control
{
    public class CefMessage<T>
    {
        private JObject jsonRecObj;

        public string methodName
        {
            get
            {
                return jsonRecObj.GetValue<string>("methodName");
            }
            set
            {
                // JToken.FromObject throws on null, so callers must not assign null to any of
                // these properties.
                jsonRecObj["methodName"] = JToken.FromObject(value);
            }
        }
        public string returnName
        {
            get
            {
                return jsonRecObj.GetValue<string>("returnName");
            }
            set
            {
                jsonRecObj["returnName"] = JToken.FromObject(value);
            }
        }

        public T content
        {
            get
            {
                return jsonRecObj.GetValue<T>("content");
            }
            set
            {
                jsonRecObj["content"] = JToken.FromObject(value);
            }
        }

        public CefMessage(string jsonStr = null)
        {

            // A null or empty string gives an empty object. Otherwise JObject.Parse throws if the
            // text is not valid JSON or its top level is not an object.
            if (string.IsNullOrEmpty(jsonStr))
            {
                jsonRecObj = new JObject();
            }
            else
            {
                jsonRecObj = JObject.Parse(jsonStr);
            }
        }

        public override string ToString()
        {
            // Formatting.None produces compact single-line JSON.
            return jsonRecObj.ToString(Formatting.None);
        }

        public void Reset()
        {
            // Drops every property, so only values set afterwards are serialized.
            jsonRecObj = new JObject();
        }
    }

    public static class JObjectExtension
    {
        public static T GetValue<T>(this JObject obj, string propname)
        {
            var token = obj[propname];
            if (token == null)
            {
                // A missing property yields default(T); for example, a message without
                // "returnName" reads back as null.
                return default(T);
            }
            return ToObject<T>(token);
        }

        public static T ToObject<T>(JToken token)
        {
            // A new default JsonSerializer is created for each call, so no custom serializer
            // settings apply.
            return ToObject<T>(new JsonSerializer(), token);
        }

        public static T ToObject<T>(JsonSerializer jsonSerializer, JToken token)
        {
            using (var reader = new JTokenReader(token))
            {
                return (T)jsonSerializer.Deserialize(reader, typeof(T));
            }
        }
    }

}
