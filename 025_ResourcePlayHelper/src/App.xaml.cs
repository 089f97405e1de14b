/*
 * Acts only as a startup step: it loads add-ins from the Addin folder, makes sure every manifest
 * entry has its assembly loaded, fills several caches from the same manifest table, and then ends
 * the process. The assembly step comes first because the later scans call GetTypes on each entry's
 * AddInAssembly. The static Cache scans loaded add-ins for non-abstract types that implement a
 * resource part interface and carry a ResourceContractAttribute, collects one key per match into a
 * shared config object, and writes that object as JSON to CachePath.
 */
using System;
using System.Windows;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.ResourceFlow.Component;
using RalmeNix.ResourcePlayer.Component;
using RalmeNix.ResourcePlayer.Model;
using RalmeNix.TeachTaskPlayer.Component;
using ResourcePlayHelper.Competent;
using RalmeNix.BusinessCommon.ConstValue;
using MelroRex.LaunchUtils;

namespace ResourcePlayHelper
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App
    {
        /// <summary>
        /// Shared by all Cache calls; matches are appended to its list and never cleared here, so a
        /// second Cache call adds the same keys again before the file is rewritten.
        /// </summary>
        private static readonly ResourceDeriveClassConfig ResourceDeriveClass = new ResourceDeriveClassConfig();

        /// <summary>
        /// BaseDirectory normally ends with a path separator, so appending the folder name gives
        /// the Addin subfolder under the program directory.
        /// </summary>
        private readonly string _addinPath = AppDomain.CurrentDomain.BaseDirectory + @"Addin";

        private System.Collections.Hashtable _manifestMetaList;

        /// <summary>
        /// 资源派生类缓存路径
        /// </summary>
        private static string CachePath
        {
            get
            {
                // The file name is appended without a separator, so ResourcePlayerConfig must
                // already end with one.
                return SystemConstValue.ResourcePlayerConfig +
                    @"resourceDeriveClassStorage.rpc";
            }
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            CacheAssembly();
            // Ends the process right after caching, so base.OnStartup is never called and no
            // window is shown; an exception thrown in CacheAssembly escapes before this line runs.
            Environment.Exit(0);
        }

        /// <summary>
        /// 缓存加载的组件程序集
        /// </summary>
        private void CacheAssembly()
        {
            // Add-ins are loaded first so that the manifest list read next includes them; every
            // cache below reads that same table.
            CoreFactory.GetInstance().GetAddinLoader().LoadAddIn(_addinPath, true);
            _manifestMetaList = CoreFactory.GetInstance().ManifestMetaProvide().GetManifestMetaList();
            AssemblyCache.Cache(_manifestMetaList);
            CacheResourceConverter();
            CacheResourceDetails();
            CacheResourceDeriveClass();
            CacheTeachTaskDeriveClass();
        }

        /// <summary>
        /// 缓存资源数据转换器在资源信息
        /// </summary>
        private void CacheResourceConverter()
        {
            ResourceInfoConverterStorage.Cache(_manifestMetaList);
        }

        /// <summary>
        /// 缓存资源详细数据
        /// </summary>
        private void CacheResourceDetails()
        {
            ResourceDetailsStorage.Cache(_manifestMetaList);
        }

        /// <summary>
        /// 缓存资源派生类
        /// </summary>
        private void CacheResourceDeriveClass()
        {
            ResourceDeriveClassStorage.Cache(_manifestMetaList);
        }

        /// <summary>
        ///  缓存教学任务程序集派生类
        /// </summary>
        private void CacheTeachTaskDeriveClass()
        {
            TeachTaskDeriveClassStorage.Cache(_manifestMetaList);
        }

        /// <summary>
        /// 缓存资源派生类列表
        /// </summary>
        /// <param name="manifestMetaList">清单</param>
        public static void Cache(System.Collections.Hashtable manifestMetaList)
        {
            // The table's SyncRoot is held only while scanning; the JSON write below runs after
            // the lock is released.
            lock (manifestMetaList.SyncRoot)
            {
                foreach (var obj in manifestMetaList.Values)
                {
                    var referenceFactory = obj as IManifestMeta;

                    if (referenceFactory != null)
                    {
                        FindResourceDeriveClassType(referenceFactory);
                    }
                }
            }
            JsonConvertUtils.ObjectToJsonFile(CachePath,
                ResourceDeriveClass, false);
        }

        private static void FindResourceDeriveClassType(IManifestMeta manifestMeta, AddinService.Enum.Resource.ComposePartType partType)
        {
            foreach (var type in manifestMeta.AddInAssembly.GetTypes())
            {
                // GetInterface finds the interface by the name that EnumToString returns, so a
                // part type matches only when an implemented interface has exactly that name;
                // abstract types are skipped.
                if (type.GetInterface(partType.EnumToString()) != null && !type.IsAbstract)
                {
                    foreach (var attribute in Attribute.GetCustomAttributes(type))
                    {
                        var resourceContractAttribute = attribute as AddinService.Attributes.Resource.ResourceContractAttribute;
                        if (resourceContractAttribute != null)
                        {
                            // PartType is set on the attribute before the key is built from it, so
                            // the key is computed with this part type in place.
                            resourceContractAttribute.PartType = partType;

                            var resourceDeriveClassModel = new ResourceDeriveClassModel
                            {
                                Key = EnumUnionKey.GetKey(resourceContractAttribute)
                            };
                            // One model is added per matching attribute per part type, so a type
                            // that implements several of the listed interfaces is added once for
                            // each.
                            ResourceDeriveClass.ResourceDeriveClassList.Add(resourceDeriveClassModel);
                        }
                    }
                }
            }
        }
        private static void FindResourceDeriveClassType(IManifestMeta manifestMeta)
        {
            // The fourteen part types are checked in this fixed order, so within one manifest
            // entry the collected keys are grouped by part type in this sequence.
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.BoardResource);
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.BoardResourcePackage);
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.CourseWare);
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.CourseWarePackage);
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.MediaResource);
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.ExerciseResource);
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.ExercisePackage);
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.TeachApp);
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.TestPaper);
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.Document);
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.DocumentPackage);
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.StudyApp);
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.TeachTaskResource);
            FindResourceDeriveClassType(manifestMeta, AddinService.Enum.Resource.ComposePartType.TeachTaskPackage);
        }
    }
}
