/*
 * Creates and recognizes offline resource ids and codes, which are a fixed prefix followed by an
 * upper-case 36-character GUID, and rewrites them inside JSON text. A code is derived from an id
 * by keeping the GUID and swapping the prefix. The Contain and Filter methods scan JSON for these
 * prefixes and skip any id that directly follows a "clientCode":" key, so client codes are left as
 * they are. The FindResourceHandle callbacks map an id to a replacement value, and scanning stops
 * at the first id or code the callback cannot resolve.
 */
using System;

namespace RalmeNix.DBCommon.Resource
{
    //offline
    internal class LocalResourceUtils
    {
        public const string LocalResourceIdPrefix = "_#OFFLINE#_#ID#_";
        public const string LocalResourceCodePrefix = "_#OFFLINE#_#CODE#_";

        /// <summary>
        /// Length of Guid.ToString() in its default hyphenated form. The scanners take exactly this
        /// many characters after a prefix as the GUID.
        /// </summary>
        private const int GuidLength = 36;

        /// <summary>
        /// Text that comes just before a JSON string value keyed clientCode. An id that directly
        /// follows it counts as a client code, not as a resource reference.
        /// </summary>
        private const string ClientCode = "\"clientCode\":\"";

        public static string GetNewLocalResourceId()
        {
            return LocalResourceIdPrefix + Guid.NewGuid().ToString().ToUpper();
        }

        /// <summary>
        /// The GUID is copied from just after the id prefix. For example, the id prefix plus
        /// "0F3A...-...(36 chars)" gives the code prefix plus the same 36 characters, so an id and
        /// its code can be mapped back and forth.
        /// </summary>
        public static string GetNewLocalResourceCode(string localId)
        {
            var idx = localId.IndexOf(LocalResourceIdPrefix, StringComparison.Ordinal);
            var newCode = localId.Substring(idx+ LocalResourceIdPrefix.Length, GuidLength);
            return LocalResourceCodePrefix+ newCode;
        }

        public static bool IsLocalResource(string id)
        {
            return IsLocalResourceId(id)|| IsLocalResourceCode(id);
        }


        public static  bool IsLocalResourceId(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }
            if (id.StartsWith(LocalResourceIdPrefix))
            {
                return true;
            }
            return false;
        }

        public static bool IsLocalResourceCode(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return false;
            }
            if (id.StartsWith(LocalResourceCodePrefix))
            {
                return true;
            }
            return false;
        }

        public static bool ContainLocalResource(string json)
        {
            return ContainLocalIdResource(json) || ContainLocalCodeResource(json);
        }

        public static bool ContainLocalIdResource( string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }
            var idx = json.IndexOf(LocalResourceIdPrefix, StringComparison.Ordinal);
            while (idx >= 0)
            {
                // Only the text before this match is checked. The match counts as a reference
                // unless it is exactly the value of a clientCode field.
                var tempIdx = json.Substring(0, idx);
                if (!tempIdx.EndsWith(ClientCode))
                {
                    return true;
                }
                idx = json.IndexOf(LocalResourceIdPrefix, idx + 1, StringComparison.Ordinal);
            }
            return false;
        }

        public static bool ContainLocalCodeResource(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }
            var idx = json.IndexOf(LocalResourceCodePrefix, StringComparison.Ordinal);
            while (idx >= 0)
            {
                var tempIdx = json.Substring(0, idx);
                if (!tempIdx.EndsWith(ClientCode))
                {
                    return true;
                }
                idx = json.IndexOf(LocalResourceCodePrefix, idx + 1, StringComparison.Ordinal);
            }
            return false;
        }

        public static string FilterLocalResource(string json, FindResourceHandle findResource)
        {
            if (string.IsNullOrEmpty(json))
            {
                return json;
            }
            var idx = json.IndexOf(LocalResourceIdPrefix, StringComparison.Ordinal);
            while (idx >= 0)
            {
                // Takes the prefix plus 36 GUID characters, which is the whole id, as both the
                // lookup key and the text to replace.
                var resourceId = json.Substring(idx, LocalResourceIdPrefix.Length + GuidLength);
                var tempIdx = json.Substring(0, idx);
                if (!tempIdx.EndsWith(ClientCode))
                {
                    string filePath;
                    if (findResource(resourceId, out filePath))
                    {
                        // Replace rewrites every copy of this id in the JSON, not only the one at
                        // idx.
                        json = json.Replace(resourceId, filePath);
                    }
                    else
                    {
                        return json;
                    }
                }
                idx = json.IndexOf(LocalResourceIdPrefix, idx + 1, StringComparison.Ordinal);
            }
            return json;
        }

        /// <summary>
        /// Returns true as soon as one id that is not a clientCode value is found by the handle. It
        /// returns false when no such id resolves, and when the json is empty.
        /// </summary>
        public static bool IsDependResourceFaild(string json, FindResourceHandle findResource)
        {
            if (string.IsNullOrEmpty(json))
            {
                return false;
            }
            var idx = json.IndexOf(LocalResourceIdPrefix, StringComparison.Ordinal);
            while (idx >= 0)
            {
                var resourceId = json.Substring(idx, LocalResourceIdPrefix.Length + GuidLength);
                var tempIdx = json.Substring(0, idx);
                if (!tempIdx.EndsWith(ClientCode))
                {
                    string filePath;
                    if (findResource(resourceId, out filePath))
                    {
                        return true;
                    }
                }
                idx = json.IndexOf(LocalResourceIdPrefix, idx + 1, StringComparison.Ordinal);
            }
            return false;
        }

        public static string FilterLocalResourceCode(string json, FindResourceHandle findResource)
        {
            if (string.IsNullOrEmpty(json))
            {
                return json;
            }
            var idx = json.IndexOf(LocalResourceCodePrefix, StringComparison.Ordinal);
            while (idx >= 0)
            {
                var code = json.Substring(idx, LocalResourceCodePrefix.Length + GuidLength);
                string filePath;
                // The handle is keyed by ids, so the code's prefix is swapped back to the id
                // prefix before the lookup, while the code text itself is what gets replaced.
                var localId = code.Replace(LocalResourceCodePrefix, LocalResourceIdPrefix);
                if (findResource(localId, out filePath))
                {
                    json = json.Replace(code, filePath);
                }
                else
                {
                    return json;
                }
                idx = json.IndexOf(LocalResourceCodePrefix, idx + 1, StringComparison.Ordinal);
            }
            return json;
        }

        /// <summary>
        /// Replaces each offline code with the JSON literal null instead of resolving it.
        /// </summary>
        public static string FilterLocalResourceCode(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return json;
            }
            var idx = json.IndexOf(LocalResourceCodePrefix, StringComparison.Ordinal);
            while (idx >= 0)
            {
                // The substring starts one character before the prefix and ends one after the
                // GUID. For a quoted JSON value these are its quotes, so "k":"<code>" becomes
                // "k":null.
                var code = json.Substring(idx-1, LocalResourceCodePrefix.Length + GuidLength+2);
                json = json.Replace(code, "null");
                idx = json.IndexOf(LocalResourceCodePrefix, idx + 1, StringComparison.Ordinal);
            }
            return json;
        }
    }
}
