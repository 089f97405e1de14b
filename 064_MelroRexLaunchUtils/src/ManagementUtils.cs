using System.Collections.Generic;
using System.Management;

namespace MelroRex.LaunchUtils
{
    /// <summary>Machine facts read through WMI (Windows only).</summary>
    public static class ManagementUtils
    {
        /// <summary>
        /// The property of the WMI class's instances: the first value found, or, when
        /// <paramref name="joinAll"/> is set, all values found joined with commas.
        /// </summary>
        public static string GetManageInfo(string className, string propertyName, bool joinAll)
        {
            var values = new List<string>();
            using (var searcher = new ManagementObjectSearcher("SELECT " + propertyName + " FROM " + className))
            {
                foreach (ManagementObject item in searcher.Get())
                {
                    var value = item[propertyName];
                    if (value == null || value.ToString().Length == 0)
                    {
                        continue;
                    }
                    values.Add(value.ToString());
                    if (!joinAll)
                    {
                        break;
                    }
                }
            }
            return string.Join(",", values);
        }
    }
}
