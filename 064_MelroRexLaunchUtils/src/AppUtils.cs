using System;

namespace MelroRex.LaunchUtils
{
    /// <summary>Where the program runs from.</summary>
    public static class AppUtils
    {
        /// <summary>The program's folder, ending in a separator.</summary>
        public static readonly string CURRENT_PATH = GetAppPath();

        /// <summary>The program's folder, ending in a separator.</summary>
        public static string GetAppPath()
        {
            return AppDomain.CurrentDomain.BaseDirectory;
        }
    }
}
