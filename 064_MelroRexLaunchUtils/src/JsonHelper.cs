namespace MelroRex.LaunchUtils
{
    /// <summary>Objects kept in UTF-8 JSON files, named by their path.</summary>
    public static class JsonHelper
    {
        /// <summary>The object the file holds; the type's default when the file is missing.</summary>
        public static T ReadObject<T>(this string filePath)
        {
            return JsonConvertUtils.JsonFileToObject<T>(filePath);
        }

        /// <summary>Writes the object to the file, making its folder when missing.</summary>
        public static void SaveObject(this string filePath, object obj)
        {
            JsonConvertUtils.ObjectToJsonFile(filePath, obj, false);
        }
    }
}
