using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MelroRex.LaunchUtils
{
    /// <summary>
    /// Values of INI files ([section] then key=value lines). Section and key names ignore
    /// letter case, as Windows' profile functions do; files are written as UTF-8.
    /// </summary>
    public static class IniUtils
    {
        /// <summary>The value of the key in the section; empty when the file, section or key is missing.</summary>
        public static string Read(string filePath, string section, string key)
        {
            if (!File.Exists(filePath))
            {
                return string.Empty;
            }
            var inSection = false;
            foreach (var raw in File.ReadAllLines(filePath, Encoding.UTF8))
            {
                var line = raw.Trim();
                string name;
                if (IsSection(line, out name))
                {
                    inSection = string.Equals(name, section, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                string value;
                if (inSection && IsKey(line, key, out value))
                {
                    return value;
                }
            }
            return string.Empty;
        }

        /// <summary>Sets the key in the section, adding the section, the key or the file when missing.</summary>
        public static void Write(string filePath, string section, string key, string value)
        {
            var lines = File.Exists(filePath) ? new List<string>(File.ReadAllLines(filePath, Encoding.UTF8)) : new List<string>();
            var sectionAt = -1;
            var insertAt = -1;
            for (var i = 0; i < lines.Count; i++)
            {
                var line = lines[i].Trim();
                string name;
                if (IsSection(line, out name))
                {
                    if (sectionAt >= 0)
                    {
                        break;
                    }
                    if (string.Equals(name, section, StringComparison.OrdinalIgnoreCase))
                    {
                        sectionAt = i;
                        insertAt = i + 1;
                    }
                    continue;
                }
                string old;
                if (sectionAt >= 0 && IsKey(line, key, out old))
                {
                    lines[i] = key + "=" + value;
                    Save(filePath, lines);
                    return;
                }
                if (sectionAt >= 0 && line.Length > 0)
                {
                    insertAt = i + 1;
                }
            }
            if (sectionAt < 0)
            {
                lines.Add("[" + section + "]");
                insertAt = lines.Count;
            }
            lines.Insert(insertAt, key + "=" + value);
            Save(filePath, lines);
        }

        private static void Save(string filePath, List<string> lines)
        {
            var folder = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllLines(filePath, lines, new UTF8Encoding(false));
        }

        private static bool IsSection(string line, out string name)
        {
            name = null;
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                name = line.Substring(1, line.Length - 2).Trim();
                return true;
            }
            return false;
        }

        private static bool IsKey(string line, string key, out string value)
        {
            value = null;
            var eq = line.IndexOf('=');
            if (eq <= 0 || line.StartsWith(";"))
            {
                return false;
            }
            if (!string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            value = line.Substring(eq + 1).Trim();
            return true;
        }
    }
}
