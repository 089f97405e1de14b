/*
 * Builds a comma-separated string of module ids from MouleIdEnum values using
 * EnumUtils.EnumToString.
 */
using System;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessFramework.Model
{
    public class MouleIdEnumUtils
    {
        public static string GetIds(params MouleIdEnum[] mouleIdEnums)
        {
            // Null or zero-length input throws ArgumentNullException. Two values give their
            // strings joined by a single comma, with no trailing comma.
            if (mouleIdEnums == null || mouleIdEnums.Length == 0)
            {
                throw new ArgumentNullException("mouleIdEnums", "mouleIdEnums is null");
            }
            string ids = string.Empty;
            for (int i = 0; i < mouleIdEnums.Length; i++)
            {
                if (i != 0)
                {
                    ids += ",";
                }
                ids += EnumUtils.EnumToString(mouleIdEnums[i]);

            }
            return ids;
        }

    }
}
