using System;
using System.Runtime.InteropServices;

namespace MelroRex.LaunchUtils.DllImportUtils
{
    /// <summary>
    /// The native DRM library that unpacks encrypted textbook packages (.dcf) with their content
    /// key. It is a device library of its own: no stand-in is given.
    /// </summary>
    public static class DrmDllImportUtils
    {
        private const string DllName = "DcfUnpackage.dll";

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr GetIDcfUnpackage();

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        [return: MarshalAs(UnmanagedType.I1)]
        public static extern bool UnpackageDcf(IntPtr unpackage, string dcfFile, string key, string savePath);

        [DllImport(DllName, CallingConvention = CallingConvention.Cdecl)]
        public static extern void ReleaseIDcfUnpackage(IntPtr unpackage);
    }
}
