using System;
using System.IO;
using System.Text;
using System.Xml;
using Newtonsoft.Json;

namespace MelroRex.LaunchUtils
{
    /// <summary>JSON text, files and copies of objects, through Newtonsoft.Json.</summary>
    public static class JsonConvertUtils
    {
        /// <summary>The object the JSON text holds; the type's default for empty text.</summary>
        public static T JsonToObject<T>(this string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return default(T);
            }
            return JsonConvert.DeserializeObject<T>(json);
        }

        public static object JsonToObject(string json, Type type)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return null;
            }
            return JsonConvert.DeserializeObject(json, type);
        }

        /// <summary>The object as JSON text, indented when asked.</summary>
        public static string ObjToJson(this object obj, bool indented = false)
        {
            return JsonConvert.SerializeObject(obj, indented ? Newtonsoft.Json.Formatting.Indented : Newtonsoft.Json.Formatting.None);
        }

        /// <summary>A deep copy made by a JSON round trip: only what serializes is copied.</summary>
        public static T CopyObject<T>(this T obj)
        {
            if (obj == null)
            {
                return default(T);
            }
            return JsonToObject<T>(ObjToJson(obj));
        }

        /// <summary>The object a UTF-8 JSON file holds; the type's default when the file is missing.</summary>
        public static T JsonFileToObject<T>(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return default(T);
            }
            return JsonToObject<T>(File.ReadAllText(filePath, Encoding.UTF8));
        }

        /// <summary>Writes the object to a UTF-8 JSON file, making its folder when missing.</summary>
        public static void ObjectToJsonFile(string filePath, object obj, bool indented)
        {
            var folder = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(filePath, ObjToJson(obj, indented), Encoding.UTF8);
        }

        /// <summary>The JSON text as an XML document under the given root element.</summary>
        public static XmlDocument JsonToXml(string json, string rootName, bool writeArrayAttribute)
        {
            return JsonConvert.DeserializeXmlNode(json, rootName, writeArrayAttribute);
        }
    }
}
