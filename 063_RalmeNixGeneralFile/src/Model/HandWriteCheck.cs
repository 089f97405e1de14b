/*
 * Reports whether two registry entries are present. First it reads the AppID value under the
 * SapiSvr.exe AppID key in HKEY_LOCAL_MACHINE and compares it with the expected constant. Only if
 * that matches does it test that a second AppID key exists under HKEY_CLASSES_ROOT. Any exception
 * thrown while opening a key is logged and counts as absent, so the result is true only when both
 * steps succeed.
 */
using MelroRex.LaunchUtils;
using Microsoft.Win32;

namespace RalmeNix.GeneralFile.Model
{
    public class HandWriteCheck: AddinService.Interface.Resource.Other.IEnvironmentCheck
    {
        private const string WindowsSpeechAppID = "{C945AD06-534F-460C-8CB4-17C33099AF81}";

        #region IEnvironmentCheck 成员

        public bool CheckEnvironment()
        {
            return CheckReg();
        }

        #endregion
        private static bool CheckReg()
        {
            bool is64 = WindowsVersion.IsPlatformX64();
            RegistryKey localMachineKey = Registry.LocalMachine;
            RegistryKey keyChkParam = Registry.ClassesRoot;
            // On a 64-bit OS the path goes through Wow6432Node, the branch used by 32-bit
            // registrations.
            string app8KeyName = is64
                         ? @"SOFTWARE\Wow6432Node\Classes\AppID\SapiSvr.exe"
                         : @"SOFTWARE\Classes\AppID\SapiSvr.exe";
            RegistryKey key;
            try
            {
                key = localMachineKey.OpenSubKey(app8KeyName, false);
            }
            catch (System.Exception  ex)
            {
                Log.Write(Log.LogType.Error, ex.Message, "语音识别注册表","");
                key = null;
            }
            if (key != null)
            {
                // A missing value gives null, which fails the comparison below and leads to false.
                object obj = key.GetValue("AppID");
                // The first key is closed before the variable is reused for the second lookup.
                key.Close();
                if ((string)obj == WindowsSpeechAppID)
                {
                    try
                    {
                        // Only whether this key exists matters; none of its values are read.
                        key = keyChkParam.OpenSubKey(@"AppID\{36938566-B1AA-4E77-9B3F-730CF4E996AB}", false);
                        if (key != null)
                        {
                            key.Close();
                            return true;
                        }
                    }
                    catch (System.Exception  ex)
                    {
                        Log.Write(Log.LogType.Error, ex.Message, "手写识别注册表", "");
                    }
                }
            }
            return false;
        }
    }
}
