using System;

namespace MelroRex.LaunchUtils
{
    public static class WindowsVersion
    {
        /// <summary>Whether the system is Windows Vista (6.0) or later.</summary>
        public static bool IsAboveVista
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6; }
        }

        public static bool IsPlatformX64()
        {
            return Environment.Is64BitOperatingSystem;
        }

        /// <summary>The system and its word size, e.g. "Microsoft Windows NT 6.1.7601 Service Pack 1 x64".</summary>
        public static string GetWindowsVersionStr()
        {
            return Environment.OSVersion.VersionString + (IsPlatformX64() ? " x64" : " x86");
        }
    }
}
