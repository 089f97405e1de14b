/*
 * Discovers addins by reading a manifest file from each direct subfolder of the addin directory
 * and adding the parsed result to the shared ManifestStorage. Only manifests marked Immediately
 * have their assembly loaded at once. In background mode the scan is handed to
 * AsyncInvokeUtils.Invoke along with a completion handler, which starts a thread that fills the
 * service factory cache and then creates and starts each Immediately addin. The synchronous path
 * only scans and stores, so it neither caches nor starts anything. The directory is kept in a
 * field because the scan method takes no arguments.
 */
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Core.Model.Addin;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace RalmeNix.Core.Services.Addin
{
    internal class ManifestMetaLoadService : IManifestMetaLoadService
    {
        private string _addinDirectory;
        private const string ManifestFile = "Manifest.ATConfig";

        #region Loader

        public void LoadManifestMetaList(string addinDirectory, bool isSync = false)
        {
            _addinDirectory = addinDirectory;

            if (!isSync)
            {
                AsyncInvokeUtils.Invoke(GetManifestMetaList, GetManifestMetaListCompleted);
                return;
            }
            GetManifestMetaList();
        }

        /// <summary>
        /// A missing or empty directory makes GetManifestFileList return null, and the scan then
        /// stops. Manifests that fail to parse are skipped, and ManifestStorage keeps the first
        /// manifest for each interface name.
        /// </summary>
        private void GetManifestMetaList()
        {
            var files = GetManifestFileList(_addinDirectory);
            if (files == null)
            {
                return;
            }

            //其实算是一个预加载
            foreach (var file in files)
            {
                var manifestMeta = GetManifestMeta(file.FullName, _addinDirectory);
                if (manifestMeta == null)
                    continue;

                ManifestStorage.ManifestMetaAdd(manifestMeta);
            }
        }

        /// <summary>
        /// Runs on its own thread so the completion callback returns at once. LoadImmediatelyCache
        /// fills the cache before any Immediately addin's Start is called.
        /// </summary>
        private void GetManifestMetaListCompleted(Exception baseException)
        {
            var thread = new Thread(() =>
            {
                try
                {
                    ServiceFactoryStorage.LoadImmediatelyCache(ManifestStorage.GetManifestList());
                    lock (ManifestStorage.GetManifestList().SyncRoot)
                    {
                        foreach (var i in ManifestStorage.GetManifestList().Values)
                        {
                            var manifestMeta = i as IManifestMeta;
                            if (manifestMeta == null)
                                continue;

                            if (manifestMeta.LoadMode == AssemblyLoadMode.Lazy)
                                continue;

                            // GetManifestMeta sets AddInAssembly for each Immediately manifest it
                            // returns, since a failed load makes it return null. CreateInstance
                            // gives null when AddinClass names no type in the assembly, and the
                            // as-cast gives null when the type is not an IAddIn; in either case
                            // the addin is skipped.
                            var addin = manifestMeta.AddInAssembly.CreateInstance(manifestMeta.AddinClass) as IAddIn;

                            if (addin != null)
                            {
                                addin.Start();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Debug, ex.StackTrace);
                }
            }) { Priority = ThreadPriority.Normal };


            thread.Start();
        }

       /// <summary>
       /// Looks only one level down: each direct subfolder is searched for a file named exactly
       /// Manifest.ATConfig, compared ordinally and case-sensitively. Files in the addin directory
       /// itself or in deeper folders are ignored.
       /// </summary>
       private IEnumerable<FileInfo> GetManifestFileList(string addinDirPath)
        {
            if (string.IsNullOrEmpty(addinDirPath) || !Directory.Exists(addinDirPath))
            {
                return null;
            }
            var fileList = new List<FileInfo>();

            var addinDir = new DirectoryInfo(addinDirPath);

            foreach (var dir in addinDir.GetDirectories())
            {
                fileList.AddRange(dir.GetFiles().Where(fileInfo => fileInfo.Name == ManifestFile));
            }

            return fileList;
        }
        #endregion


        #region Other function
        /// <summary>
        /// 解析ManifestFile
        /// </summary>
        private IManifestMeta GetManifestMeta(string manifestPath, string addinDirectory)
        {
            if (string.IsNullOrEmpty(manifestPath) || !File.Exists(manifestPath))
                return null;

            try
            {
                var manifestMeta = new ManifestMeta();
                XElement manifestfileElement = XElement.Load(manifestPath);

                manifestMeta.Name = GetElementString(manifestfileElement.Element("Name"));
                manifestMeta.DllName = GetElementString(manifestfileElement.Element("DllName"));
                manifestMeta.Path = GetElementString(manifestfileElement.Element("Path"));
                manifestMeta.Version = GetElementString(manifestfileElement.Element("Version"));
                manifestMeta.AssemblyName = GetElementString(manifestfileElement.Element("AssemblyName"));
                manifestMeta.AddinClass = GetElementString(manifestfileElement.Element("Addin"));
                // AssemblyName is assigned before this line because this setter falls back to
                // AssemblyName when the element is empty.
                manifestMeta.ServiceFactoryIntefaceName = GetElementString(manifestfileElement.Element("ServiceFactoryIntefaceName"));

                var immediately = GetElementString(manifestfileElement.Element("Immediately"));
                // Any value other than the text EnumUtils.EnumToString gives for Immediately,
                // including a missing element, means Lazy.
                manifestMeta.LoadMode = EnumUtils.EnumToString(AssemblyLoadMode.Immediately) == immediately ? AssemblyLoadMode.Immediately : AssemblyLoadMode.Lazy;

                // This is plain concatenation with no separator between addinDirectory and Path,
                // so one of them must end with a backslash. For example, directory "Addins\" plus
                // Path "Sub" and DllName "A.dll" gives "Addins\Sub\A.dll".
                string fullPath = addinDirectory + manifestMeta.Path + @"\" + manifestMeta.DllName;
                manifestMeta.FullPath = fullPath;

                if (manifestMeta.LoadMode == AssemblyLoadMode.Immediately)
                {
                    manifestMeta.AddInAssembly = Assembly.LoadFile(fullPath);
                }
                return manifestMeta;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Debug, ex, "记载插件失败" + manifestPath);
                return null;
            }
        }

        private string GetElementString(XElement element)
        {
            if (element == null)
            {
                return string.Empty;
            }
            return element.Value;
        }
        #endregion
    }
}
