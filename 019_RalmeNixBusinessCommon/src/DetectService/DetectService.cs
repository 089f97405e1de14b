/*
 * Checks in the background whether this machine meets minimum CPU, memory, disk, OS and Office
 * requirements, and gathers device and installed-software details. StartDetect runs
 * BackgroundWorkerOnDoWork on a BackgroundWorker, which fills the five-slot result array and
 * DeviceAndSoftWareList, then hands the array to the caller's callback. Device details are read
 * first because every software record copies CurDeviceInfo.deviceId. Software versions come from
 * registry uninstall entries matched by display name; each found product is recorded and its major
 * version compared against a minimum.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AddinService.Interface.BusinessCommon;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitDeviceAndSoftWare;
using RalmeNix.JsonModel.DataAcquisition.SubmitDeviceInfo;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using Microsoft.Win32;
using System.IO;

namespace RalmeNix.BusinessCommon.DetectService
{
    class DetectService : IDetectService
    {
        #region 成员变量

        private const int NumofDetectItems = 5;

        private readonly BackgroundWorker _backgroundWorker = new BackgroundWorker { WorkerSupportsCancellation = true };

        private bool _isWin10;

        /// <summary>
        /// Pass/fail slots: 0 CPU, 1 memory, 2 disk, 3 OS, 4 Microsoft Office; 1 means met, 0 not
        /// met, and slot 4 is -1 when Office is not found.
        /// </summary>
        private int[] arrResult;

        private DeviceInfo _curDeviceInfo;
        public DeviceInfo CurDeviceInfo
        {
            get { return _curDeviceInfo ?? (_curDeviceInfo = new DeviceInfo()); }
            set { _curDeviceInfo = value; }
        }

        private List<DeviceAndSoftWare> _deviceAndSoftWareList;
        public List<DeviceAndSoftWare> DeviceAndSoftWareList
        {
            get { return _deviceAndSoftWareList ?? (_deviceAndSoftWareList = new List<DeviceAndSoftWare>()); }
            set { _deviceAndSoftWareList = value; }
        }

        #endregion

        public void StartDetect(Action<int[]> complete)
        {

            _backgroundWorker.DoWork += BackgroundWorkerOnDoWork;
            _backgroundWorker.RunWorkerCompleted += (b, e) =>
                {
                    if (complete != null)
                    {
                        // The callback runs asynchronously on a thread-pool thread, not the UI
                        // thread, so UI callers must marshal back themselves. A run that threw
                        // hands over no results, so a partly filled array is never shown.
                        complete.BeginInvoke(e.Error == null ? arrResult : null, null, null);
                    }
                };
            _backgroundWorker.RunWorkerAsync();
        }

        public void Stop()
        {
            _backgroundWorker.CancelAsync();
        }

        private void BackgroundWorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            // The array is created once and reused, so a second run overwrites the same slots.
            if (arrResult == null)
                arrResult = new int[NumofDetectItems];
            #region 获取信息

            GetDeviceInfo();

            arrResult[0] = GetCputInfo();

            arrResult[1] = GetMemoryInfo();

            arrResult[2] = GetDiskInfo();

            arrResult[3] = GetSystemInfo();
            #endregion

            #region 获取各应用信息
            arrResult[4] = InUninstallSoftList("Microsoft Office", 12, true);
            // These lookups only add records; with a minimum of 0 any parsed version passes, and
            // their results are discarded.
            InUninstallSoftList("WPS Office", 0);
            InUninstallSoftList("Chrome", 0);
            InUninstallSoftList("Firefox", 0);
            InUninstallSoftList("Opera", 0);
            InUninstallSoftList("Safari", 0);
            InUninstallSoftList("搜狗高速浏览器", 0);
            InUninstallSoftList("百度浏览器", 0);
            InUninstallSoftList("QQ浏览器", 0);
            InUninstallSoftList("Tencent Traveler", 0);
            InUninstallSoftList("360极速浏览器", 0);
            InUninstallSoftList("360安全浏览器", 0);
            InUninstallSoftList("傲游", 0);
            InUninstallSoftList("猎豹浏览器", 0);
            InUninstallSoftList("2345王牌浏览器", 0);
            GetIEVersion();
            // Environment.Version is the version of the runtime executing this code.
            SaveAndCheck(".NET Framework", Environment.Version.ToString(), 0);
            #endregion
        }

        private void GetDeviceInfo()
        {
            CurDeviceInfo.deviceId = ManagementUtils.GetManageInfo("Win32_Processor", "ProcessorId", false);
            CurDeviceInfo.deviceModel = ManagementUtils.GetManageInfo("Win32_computersystem", "Model", false);
            CurDeviceInfo.mac = ManagementUtils.GetManageInfo("Win32_NetworkAdapterConfiguration", "MacAddress", true);
            CurDeviceInfo.systemtype = EnumUtils.EnumToString(SystemType.Windows);
            CurDeviceInfo.systemversion = ManagementUtils.GetManageInfo("Win32_OperatingSystem", "Name", true);
        }

        private int GetCputInfo()
        {
            // Passes only with at least 2 cores and a maximum clock of at least 2000 MHz; a value
            // that fails to parse counts as 0 and fails, e.g. 4 cores at 1800 MHz gives 0.
            var res = 1;
            int coreCount;
            int.TryParse(ManagementUtils.GetManageInfo("Win32_Processor", "NumberOfCores", false), out coreCount);
            if (coreCount < 2)
                res = 0;
            int clockSpeed;
            int.TryParse(ManagementUtils.GetManageInfo("Win32_Processor", "MaxClockSpeed", false), out clockSpeed);
            if (clockSpeed < 2000)
                res = 0;
            return res;
        }

        private int GetMemoryInfo()
        {
            var res = 1;
            ulong memory;
            ulong.TryParse(ManagementUtils.GetManageInfo("Win32_ComputerSystem", "TotalPhysicalMemory", false), out memory);
            // TotalPhysicalMemory is in bytes and the limit is decimal, so 2 GiB (2147483648
            // bytes) passes while 1900000000 bytes fails; an unparsed value is 0 and fails.
            if (memory < 2000000000)
                res = 0;
            return res;
        }

        private int GetDiskInfo()
        {
            var res = 1;
            DirectoryInfo dir = new DirectoryInfo(Environment.CurrentDirectory);
            DirectoryInfo root = dir.Root;
            double memorySpace = 0;
            // Only the drive whose root matches the current directory's root is used; if none
            // matches, e.g. for a network path, the free space stays 0 and the check fails.
            foreach (DriveInfo drive in DriveInfo.GetDrives().Where(drive => drive.Name == root.Name))
            {
                // Bytes divided by 2^30 give GiB; at least 10.01 GiB free is needed, so exactly 10
                // GiB fails.
                memorySpace = drive.TotalFreeSpace / 1073741824.0;
            }
            if (memorySpace < 10.01)
                res = 0;
            return res;
        }

        private int GetSystemInfo()
        {
            // Compares the dotted OS version with 5.1.2600 part by part: a part greater than its
            // limit, a third part equal to 2600, or a fourth part gives 1. A smaller part does not
            // end the loop. For "10.0.19045" the first part 10 exceeds 5 and also sets _isWin10;
            // "5.1.2600" passes on the third part; "5.0.2195" ends the loop with 0.
            var res = 0;
            string osName = ManagementUtils.GetManageInfo("Win32_OperatingSystem", "Version", false);
            int[] versions = { 5, 1, 2600 };
            var strVersionArray = osName.Split('.');
            for (int i = 0; i < strVersionArray.Count(); i++)
            {
                if (i > 2)
                {
                    res = 1;
                    break;
                }
                int version;
                int.TryParse(strVersionArray[i], out version);
                if (i == 0 && version == 10)
                    _isWin10 = true;
                if (version > versions[i])
                {
                    res = 1;
                    break;
                }
                if (version == versions[i] && i == 2)
                {
                    res = 1; break;
                }
            }

            return res;
        }

        private int GetPdfInfo()
        {
            // Tries Adobe Reader, then Adobe Acrobat, against a minimum major version of 7,
            // returning the first found result or -1 when neither is installed.
            int adobeRead = InUninstallSoftList("Adobe Reader", 7);
            if (adobeRead != -1)
                return adobeRead;
            int adobeAcrobat = InUninstallSoftList("Adobe Acrobat", 7);
            if (adobeAcrobat != -1)
                return adobeAcrobat;
            return -1;
        }

        private string GetOfficeVersion(int iVersion)
        {
            // Maps an Office major version to its release year; below 10 gives an empty string,
            // and 10, 13 or anything past 16 gives the unknown-version text.
            if (iVersion < 10)
            {
                return string.Empty;
            }
            switch (iVersion)
            {
                case 11:
                    return "2003";
                case 12:
                    return "2007";
                case 14:
                    return "2010";
                case 15:
                    return "2013";
                case 16:
                    return "2016";
                default:
                    return LanguageFactory.LanguageKeys.GlobalLanguage_UnknownVersion;
            }
        }

        private string GetUninstallSoft(string strDisplayName, bool bUserRoot = false, bool bStartWith = false)
        {
            // On 64-bit Windows both the native and the Wow6432Node uninstall paths are searched,
            // first through RegistryUtils, which takes the hive by name, and then by plain key
            // enumeration.
            bool isx64 = WindowsVersion.IsPlatformX64();
            // bUserRoot picks HKEY_CURRENT_USER instead of HKEY_LOCAL_MACHINE for both lookups.
            RegistryKey hklm = bUserRoot ? Registry.CurrentUser : Registry.LocalMachine;
            List<string> strReged = new List<string>
            {
                @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall"
            };
            if (isx64)
            {
                strReged.Add(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall");
                string hklmKey = bUserRoot ? @"HKEY_CURRENT_USER" : @"HKEY_LOCAL_MACHINE";
                foreach (string strSubKey in strReged)
                {
                    string strGetValue = RegistryUtils.Get64BitRegistryValueByOtherKey(hklmKey, strSubKey, "DisplayName", strDisplayName, "DisplayVersion");
                    if (!string.IsNullOrEmpty(strGetValue))
                        return strGetValue;
                }
            }
            foreach (string str in strReged)
            {
                RegistryKey sk1 = hklm.OpenSubKey(str);
                if (sk1 == null)
                    continue;
                // The first subkey whose DisplayName matches wins; matching is case-sensitive, by
                // prefix when bStartWith is set and by substring otherwise, so "Chrome" matches
                // "Google Chrome".
                foreach (string skname in sk1.GetSubKeyNames())
                {
                    RegistryKey sk2 = sk1.OpenSubKey(skname);
                    if (sk2 == null)
                        continue;
                    object oDisplayName = sk2.GetValue("DisplayName");
                    if (oDisplayName == null)
                        continue;
                    if (bStartWith)
                    {
                        if (oDisplayName.ToString().StartsWith(strDisplayName))
                        {
                            // A matching entry without DisplayVersion reads as not found.
                            return Convert.ToString(sk2.GetValue("DisplayVersion"));
                        }
                    }
                    else
                    {
                        if (oDisplayName.ToString().Contains(strDisplayName))
                        {
                            return Convert.ToString(sk2.GetValue("DisplayVersion"));
                        }
                    }
                }
            }
            // An empty string means no matching entry in any searched path.
            return string.Empty;
        }

        private int InUninstallSoftList(string strDisplayName, int iStandardVersion, bool bOffice = false)
        {
            // The name may list alternatives separated by ';', tried in order; each is looked up
            // in HKEY_LOCAL_MACHINE before HKEY_CURRENT_USER.
            string[] strPath = strDisplayName.Split(';');
            if (!strPath.Any())
                return -1;
            foreach (string str in strPath)
            {
                // bOffice doubles as the prefix-match flag, so an Office name must start the
                // DisplayName, as "Microsoft Office" does in "Microsoft Office Professional".
                string ver = GetUninstallSoft(str, false, bOffice);
                if (!string.IsNullOrEmpty(ver))
                {
                    if (!bOffice)
                        return SaveAndCheck(str, ver, iStandardVersion);
                    return SaveAndCheckOffice(str, ver, iStandardVersion);
                }
                ver = GetUninstallSoft(str, true, bOffice);
                if (!string.IsNullOrEmpty(ver))
                {
                    if (!bOffice)
                        return SaveAndCheck(str, ver, iStandardVersion);
                    return SaveAndCheckOffice(str, ver, iStandardVersion);
                }
            }
            return -1;//表示没有找到相关软件
        }

        private void GetIEVersion()
        {
            // Without the Version Vector key nothing is recorded for Internet Explorer.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Internet Explorer\Version Vector\");
            if (key == null)
                return;
            string ver = key.GetValue("IE").ToString();
            SaveAndCheck("Internet Explorer", ver, 0);
        }

        private int SaveAndCheck(string softwareName, string version, int iStandardVersion)
        {
            // The raw version string is recorded before the check, so every found product is
            // listed whether it passes or not.
            DeviceAndSoftWareList.Add(new DeviceAndSoftWare
                                          {
                                              deviceId = CurDeviceInfo.deviceId,
                                              softName = softwareName,
                                              softVersion = version
                                          });
            // Only the part before the first '.' is compared: "11.0.5510" against 12 gives 0,
            // "12.0" against 12 gives 1, and a non-numeric major passes.
            int pos = version.IndexOf('.');
            if (-1 != pos)
            {
                version = version.Remove(pos);
            }
            int v;
            if (int.TryParse(version, out v))
            {
                if (v < iStandardVersion)
                    return 0;
            }
            return 1;
        }

        private int SaveAndCheckOffice(string softwareName, string version, int iStandardVersion)
        {
            var version2 = version;
            int pos = version2.IndexOf('.');
            if (-1 != pos)
            {
                version2 = version2.Remove(pos);
            }
            int v;
            bool isParsed = int.TryParse(version2, out v);
            // When the major version parses, the release year is stored instead of the raw string,
            // e.g. "16.0.4266" is recorded as "2016" and passes against 12; otherwise only the
            // major part is stored and the check passes.
            DeviceAndSoftWareList.Add(new DeviceAndSoftWare
            {
                deviceId = CurDeviceInfo.deviceId,
                softName = softwareName,
                softVersion = isParsed ? GetOfficeVersion(v) : version2
            });
            if (isParsed)
            {
                if (v < iStandardVersion)
                    return 0;
            }
            return 1;
        }
    }
}
