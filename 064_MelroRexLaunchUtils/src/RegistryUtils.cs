using System;
using Microsoft.Win32;

namespace MelroRex.LaunchUtils
{
    public static class RegistryUtils
    {
        /// <summary>
        /// Looks through the subkeys of <paramref name="subKey"/> in the 64-bit view of the hive
        /// ("HKEY_LOCAL_MACHINE" or "HKEY_CURRENT_USER") for the one whose value
        /// <paramref name="matchName"/> is <paramref name="matchValue"/>, and gives that key's value
        /// <paramref name="valueName"/>; empty when none matches.
        /// </summary>
        public static string Get64BitRegistryValueByOtherKey(string hive, string subKey, string matchName, string matchValue, string valueName)
        {
            var root = string.Equals(hive, "HKEY_CURRENT_USER", StringComparison.OrdinalIgnoreCase) ? RegistryHive.CurrentUser : RegistryHive.LocalMachine;
            using (var baseKey = RegistryKey.OpenBaseKey(root, RegistryView.Registry64))
            using (var parent = baseKey.OpenSubKey(subKey))
            {
                if (parent == null)
                {
                    return string.Empty;
                }
                foreach (var name in parent.GetSubKeyNames())
                {
                    using (var child = parent.OpenSubKey(name))
                    {
                        if (child != null && string.Equals(Convert.ToString(child.GetValue(matchName)), matchValue, StringComparison.Ordinal))
                        {
                            return Convert.ToString(child.GetValue(valueName));
                        }
                    }
                }
            }
            return string.Empty;
        }
    }
}
