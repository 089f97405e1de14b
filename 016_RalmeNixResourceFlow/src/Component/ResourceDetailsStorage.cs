/*
 * Keeps a static registry that maps a hot-type/show-type key to an IResourceDetails class found in
 * add-in assemblies. Cache scans the add-ins for such classes marked with
 * ResourceContractAttribute and writes the list to a JSON file. Read loads that file into a
 * key-to-model table. GetResourceInfo resolves the type lazily, starting the owning add-in when
 * needed, and creates a new instance on every call. Read must run before any lookup, because
 * lookups lock and search the manifest meta list that Read stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.JsonModel.Interface;
using RalmeNix.ResourceFlow.Model;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceFlow.Component
{
    public class ResourceDetailsStorage
    {
        public const string ResourceDetailsInterfaceName = "IResourceDetails";
        public const string ResourceDetailsCacheFileName = "resourceDetailsStorage.rpc";
        /// <summary>
        /// Keys already resolved to a loaded Type; TryToCache fills it on demand.
        /// </summary>
        private static readonly Dictionary<int, Type> ResourceDetailsTable = new Dictionary<int, Type>();
        /// <summary>
        /// Starts with an empty list so Cache can append to it; Read replaces it with the file
        /// contents.
        /// </summary>
        private static ResourceDetailsConfig _resourceDetails=new ResourceDetailsConfig{ResourceDetailList = new List<ResourceDetailModel>()};
        private static bool _isRegister;
        /// <summary>
        /// Keys read from the cache file, each still naming its add-in and its type only by string.
        /// </summary>
        private static readonly Dictionary<int, ResourceDetailModel> ResourceDetailsConfig =
            new Dictionary<int, ResourceDetailModel>();
        private static Hashtable _manifestMetaList;
        public static bool IsRegister
        {
            get { return _isRegister; }
        }

        /// <summary>
        /// A key whose type has a public parameterless constructor and implements IResourceDetails
        /// gets a new instance to answer the request. An unknown key, a missing constructor or a
        /// type that does not implement the interface returns false with a null resp and an empty
        /// message.
        /// </summary>
        public static bool GetResourceInfo(HotType hotType, ResourceShowType showType, ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            int key = HotShowUnionKey.GetKey(hotType, showType);
            TryToCache(key);
            if (ResourceDetailsTable.ContainsKey(key))
            {
                var constructor = ResourceDetailsTable[key].GetConstructor(Type.EmptyTypes);

                if(constructor!=null)
                {
                    var resourceDetailtFactory = constructor.Invoke(null) as IResourceDetails;
                    if (resourceDetailtFactory != null) return resourceDetailtFactory.GetResourceInfo(resourceInfo, out resp, out errorMessage);
                }
            }
            resp = null;
            errorMessage = "";
            return false;
        }

        /// <summary>
        /// Runs only for keys that are in the config table but not yet resolved. Under the manifest
        /// list's lock, it starts the add-in if its assembly is not loaded and then looks up the
        /// type by full name in that assembly.
        /// </summary>
        private static void TryToCache(int key)
        {
            if (!ResourceDetailsTable.ContainsKey(key) && ResourceDetailsConfig.ContainsKey(key))
            {
                var config = ResourceDetailsConfig[key];
                lock (_manifestMetaList.SyncRoot)
                {
                    if (_manifestMetaList.ContainsKey(config.ServiceFactoryIntefaceName))
                    {
                        var manifestMeta = _manifestMetaList[config.ServiceFactoryIntefaceName] as IManifestMeta;
                        if (manifestMeta != null && manifestMeta.AddInAssembly == null)//按需启动，没有加载的启动加载
                            CoreFactory.GetInstance().GetAddinLoader().TryStartAddin(config.ServiceFactoryIntefaceName);
                        if (manifestMeta != null)
                        {
                            // AddInAssembly is read after the start attempt, so the assembly of a
                            // freshly started add-in is used.
                            Type resourceDetailDeriveType = manifestMeta.AddInAssembly.GetType(config.ResourceDetailType);
                            // If the type name is not found the key stays unresolved, and the next
                            // call tries again.
                            if (resourceDetailDeriveType != null)
                                TryToRegister(key, resourceDetailDeriveType);
                        }
                    }
                }
            }
        }

        private static void TryToRegister(int key, Type resourceDetailtDeriveClass)
        {
            if (!ResourceDetailsTable.ContainsKey(key))
            {
                ResourceDetailsTable.Add(key, resourceDetailtDeriveClass);
            }
        }

        private static string CachePath
        {
            get { return SystemConstValue.ResourcePlayerConfig + ResourceDetailsCacheFileName; }
        }

        /// <summary>
        /// Holds the list's lock while scanning and then writes the collected list to the cache
        /// file; entries are appended to the current list, which is not cleared here.
        /// </summary>
        public static void Cache(Hashtable manifestMetaList)
        {
            lock (manifestMetaList.SyncRoot)
            {
                foreach (var manifestMeta in manifestMetaList.Values)
                {
                    var manifestMeta1 = manifestMeta as IManifestMeta;
                    if(manifestMeta1!=null)
                        FindResourceDetailType(manifestMeta1);
                }
            }
            JsonConvertUtils.ObjectToJsonFile(CachePath, _resourceDetails, false);
        }

        private static void FindResourceDetailType(IManifestMeta manifestMeta)
        {
            if (manifestMeta == null) return;
            // GetTypes lists every type in the add-in assembly; matching is done by interface
            // name, not by type identity.
            foreach (var type in manifestMeta.AddInAssembly.GetTypes())
            {
                if (type.GetInterface(ResourceDetailsInterfaceName) != null && !type.IsAbstract)//是IResourceDetails的子类并且不是抽象类
                {
                    // One entry is added for each ResourceContractAttribute, so a class with
                    // several contracts serves several keys.
                    foreach (var att in Attribute.GetCustomAttributes(type))
                    {
                        var contractAttribute = att as ResourceContractAttribute;
                        if (contractAttribute != null)
                        {
                            var item = new ResourceDetailModel{ 
                                ServiceFactoryIntefaceName = manifestMeta.ServiceFactoryIntefaceName,
                                Key = HotShowUnionKey.GetKey(contractAttribute.TypeHot, contractAttribute.ShowType),
                                ResourceDetailType = type.FullName
                            };
                            _resourceDetails.ResourceDetailList.Add(item);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// IsRegister is set first, so a missing cache file, which throws a localized exception,
        /// still marks the storage as registered and ComponentRegister will not read it again.
        /// </summary>
        public static void Read(Hashtable manifestMetaList)
        {
            _isRegister = true;
            _manifestMetaList = manifestMetaList;
            if (!FileUtils.Exists(CachePath))
            {
                throw new Exception(GlobalLanguage.LanguageFactory.GetStringByKey("ResourceFlow_AppPlaySetNotExist"));
            }
            _resourceDetails = JsonConvertUtils.JsonFileToObject<ResourceDetailsConfig>(CachePath);
            foreach (ResourceDetailModel kp in _resourceDetails.ResourceDetailList)
            {
                try
                {
                    // Dictionary.Add throws on a repeated key; the exception is logged and the
                    // first entry for that key is kept.
                    ResourceDetailsConfig.Add(kp.Key, kp);
                }
                catch(Exception e)
                {
                    global::MelroRex.LaunchUtils.Log.Write(global::MelroRex.LaunchUtils.Log.LogType.Error, e.Message, "", "");
                }
            }
        }
    }
}
