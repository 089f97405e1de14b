/*
 * Keeps a static map from resource detail types to converters that turn a detail object into a
 * ResourceInfo. Cache scans each loaded add-in assembly for concrete converter types, records the
 * add-in, the source type name and the converter type name, and writes that list to a JSON file.
 * Read loads the file back and indexes it by source type name. ToResourceInfo resolves converters
 * lazily: on first use of a detail type it finds the recorded add-in, starts it if its assembly is
 * not loaded, builds the converter by reflection and registers it. Read must run before that lazy
 * path, since it supplies the add-in table the path locks on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Reflection;
using AddinService.Interface.ResourceFlow.Component;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Interface;
using RalmeNix.ResourceFlow.Model;
using RalmeNix.ResourceFlow.Services;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceFlow.Component
{
	/// <summary>
    /// 资源详情转换器存储
	/// </summary>
	public class ResourceInfoConverterStorage
	{
		#region 常量定义

		/// <summary>
		/// 资源详情转换器接口名称
		/// </summary>
		public const string ResourceInfoConvertInterfaceName = "IResourceInfoConverter";
		/// <summary>
		/// 资源详情转换缓存文件名
		/// </summary>
		public const string ResourceInfoConvertCacheFileName = "resourceInfoConverter.rpc";
		//store the resourceinfo converter
        private static readonly Dictionary<Type, IResourceInfoConverter> ResourceInfoConverterTable = new Dictionary<Type, IResourceInfoConverter>();
        /// <summary>
        /// Starts empty. Cache appends to it and Read replaces it with the list loaded from the
        /// file, so a Cache after a Read also writes back the loaded entries.
        /// </summary>
        private static ResourceConvertConfig _resourceConvert = new ResourceConvertConfig
        {
            ResourceConverterList=new List<ResourceConvertModel>()

        };
		/// <summary>
		/// 资源解析类型
		/// </summary>
		private static readonly Dictionary<string, ResourceConvertModel> ResourceConvertConfig = new Dictionary<string, ResourceConvertModel>();
		#endregion

		#region 转换器是否被注册
		/// <summary>
		/// 转换器是否被注册
		/// </summary>
		private static bool _isRegister;

		/// <summary>
		/// 转换器是否被注册
		/// </summary>
		public static bool IsRegister
		{
			get
			{
				// Shows only whether Read has been called, whether or not it succeeded; converters
				// are still registered lazily later.
				return _isRegister;
			}
		}
		#endregion

		#region 注册转换器
		/// <summary>
		/// 注册转换器
		/// </summary>
		public static bool Register(Type resourceType,IResourceInfoConverter converter)
		{
            // A second registration for the same type is ignored, so the first converter stays;
            // the result is always true.
            if (!ResourceInfoConverterTable.ContainsKey(resourceType))
            {
                ResourceInfoConverterTable.Add(resourceType, converter); 
            }
            return true;
		}
		#endregion

		#region 反注册转换器
		/// <summary>
		/// 反注册转换器
		/// </summary>
		public static void UnRegister(Type resourceType)
		{
            if (ResourceInfoConverterTable.ContainsKey(resourceType))
            {
                ResourceInfoConverterTable.Remove(resourceType);
            }
		}

        #endregion

        #region 将资源详情转为资源信息
        /// <summary>
        /// 将资源详情转为资源信息
        /// </summary>
        public static AddinService.Model.Resource.ResourceInfo ToResourceInfo(object resource)
        {
            // A ResourceInfo is returned as is, without any conversion.
            if (resource is AddinService.Model.Resource.ResourceInfo)
            {
                return resource as AddinService.Model.Resource.ResourceInfo;
            }
            // A null argument fails with NullReferenceException when TryToCache calls GetType on
            // it.
            TryToCache(resource);
            // If TryToCache could not register a converter for this exact runtime type, the call
            // throws ArgumentException.
            if (ResourceInfoConverterTable.ContainsKey(resource.GetType()))
            {
                try
                {
                    return ResourceInfoConverterTable[resource.GetType()].Convert(resource);
                }
                catch (Exception ex)
                {
                    // Converter errors are logged with their message only and turn into a null
                    // result, which callers such as DownLoad check for.
                    Log.Write(Log.LogType.Error,ex.Message,string.Empty,string.Empty);
                }
            }
            else
            {
                throw new ArgumentException("this resource is not support");
            }
            return null;
        }

        /// <summary>
        /// 尝试缓存
        /// </summary>
        /// <param name="resource"></param>
        private static void TryToCache(object resource)
        {
           
            // Work happens only while no converter is registered for the type, so a type that
            // fails to register is tried again on every call.
            if (!ResourceInfoConverterTable.ContainsKey(resource.GetType()))
            {
                var resourceType = resource.GetType().FullName;
                // ResourceConvertConfig is filled only by Read, keyed by full type name, and Read
                // also sets _manifestMetaList, so the lock below is reached only after Read.
                if (ResourceConvertConfig.ContainsKey(resourceType))
                {
                    var cachaModel = ResourceConvertConfig[resourceType];
                    lock(_manifestMetaList.SyncRoot)
                    {
                        if (_manifestMetaList.ContainsKey(cachaModel.ServiceFactoryIntefaceName))
                        {
                            var manifestMeta = _manifestMetaList[cachaModel.ServiceFactoryIntefaceName] as IManifestMeta;
                            if (manifestMeta != null && manifestMeta.AddInAssembly == null)
                            {
                                // AddInAssembly is read again after this start attempt; if it is
                                // still null, nothing is registered and ToResourceInfo then
                                // throws.
                                CoreFactory.GetInstance().GetAddinLoader().TryStartAddin(cachaModel.ServiceFactoryIntefaceName);
                            }
                            if (manifestMeta != null)
                            {
                                //查找实现接口的类型
                                var converterType = manifestMeta.AddInAssembly == null
                                    ? null
                                    : manifestMeta.AddInAssembly.GetType(cachaModel.ConverterType);
                                // The converter type needs a public parameterless constructor;
                                // without one, nothing is registered and nothing is logged here.
                                var converterClass = converterType == null
                                    ? null
                                    : converterType.GetConstructor(Type.EmptyTypes);
                                if (converterClass != null)
                                {

                                    var converter = converterClass.Invoke(null) as IResourceInfoConverter;
                                    if (converter != null)
                                    {
                                        // The converter is registered under its own source type,
                                        // while ToResourceInfo looks up the resource's runtime
                                        // type, so the two must be the same for the conversion to
                                        // go ahead.
                                        Register(converter.GetBeforeConvertType(), converter);
                                    }
                                    else
                                    {
                                        Log.Write(Log.LogType.Error, "ResourceInfoConverterStorage.TryToCache：构造IResourceInfoConverter 对象失败", string.Empty, string.Empty);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 转换器缓存文件路径
        /// </summary>
        /// <returns></returns>
        static string CachePath
        {
            get
            {
                // Plain string concatenation: no path separator is inserted between the folder
                // value and the file name.
                return SystemConstValue.ResourcePlayerConfig + ResourceInfoConvertCacheFileName;
            }
        }

        /// <summary>
        /// 上传资源列表的信息到配置文件
        /// </summary>
        public static void Cache(Hashtable manifestMetaList)
        {
            //遍历加载的插件类型，找出实现ResourceInfoConvertInterfaceName的接口
            lock (manifestMetaList.SyncRoot)
            { 
                // The list is only added to; a source type already in the list is skipped.
                foreach (var item in manifestMetaList.Values)
                {
                    //查找基础信息
                    var manifestMeta = item as IManifestMeta;
                    // Values that are not IManifestMeta are skipped.
                    if (manifestMeta != null)
                    {
                        FindResourceDetailType(manifestMeta);
                    }
                } 
     
            }
           
            //上传资源列表的信息到配置文件
            JsonConvertUtils.ObjectToJsonFile(CachePath, _resourceConvert,false);
        }

        /// <summary>
        /// 查找资源详情类型
        /// </summary>
        /// <param name="manifestMeta"></param>
        private static void FindResourceDetailType(IManifestMeta manifestMeta)
        {
            if (manifestMeta == null)
                return;
            // Each converter is created only to ask for its source type and is then dropped;
            // TryToCache builds a new one when it is needed. A null AddInAssembly throws
            // NullReferenceException, which the catch below does not handle.
            try
            {
                //查找类型
                foreach (Type type in manifestMeta.AddInAssembly.GetTypes())
                {
                    //查找实现接口的类型
                    if ((type.GetInterface(ResourceInfoConvertInterfaceName) != null)&&(!type.IsAbstract))
                    {
                        // Types are matched by the interface's simple name, and only concrete ones
                        // with a public parameterless constructor are recorded; a missing
                        // constructor is logged and the type skipped.
                        var converterClass = type.GetConstructor(Type.EmptyTypes);
                        if (converterClass != null)
                        {  
                            var converter = converterClass.Invoke(null) as IResourceInfoConverter;
                            if (converter != null)
                            {
                                //查找原始类型

                                var resourceDetaiType = new ResourceConvertModel
                                    {
                                       ServiceFactoryIntefaceName = manifestMeta.ServiceFactoryIntefaceName,
                                       BeforeConvertType = converter.GetBeforeConvertType().FullName,
                                       ConverterType = type.FullName 
                                    };
                                // Entries are unique by source type name; when two converters
                                // handle the same type, the first one found is kept.
                                if (!_resourceConvert.ResourceConverterList.Exists(m => m.BeforeConvertType == resourceDetaiType.BeforeConvertType))
                                {
                                    _resourceConvert.ResourceConverterList.Add(resourceDetaiType);
                                }
                            }
                            else
                            {
                                Log.Write(Log.LogType.Error, "ResourceConverterCache.FindResourceDetailType：构造IResourceInfoConverter 对象失败", string.Empty, string.Empty);
                            }
                        }
                        else
                        {
                            Log.Write(Log.LogType.Error, "ResourceConverterCache.FindResourceDetailType：获取IResourceConverter 构造函数失败", string.Empty, string.Empty);
                        }
                    }
                }
            }
            catch (ReflectionTypeLoadException ex)
            {  
                // Each loader exception is logged separately, then a generic exception with a
                // localized message is thrown, which leaves Cache before it writes the file.
                if (ex.LoaderExceptions != null && ex.LoaderExceptions.Length > 0)
                {
                    foreach (var exception in ex.LoaderExceptions)
                    {
                        Log.Write(Log.LogType.Error, exception, "程序集加载异常", string.Empty);
                    }
                }
                throw new Exception(LanguageFactory.GetStringByKey("ResourceFlow_AssemblyLoadError"));
            }
        }

        /// <summary>
        /// Set only by Read; TryToCache uses it both to find add-ins and as the source of its lock
        /// object.
        /// </summary>
        private static Hashtable _manifestMetaList;
        /// <summary>
        /// 从缓存的文件中读取信息
        /// </summary>
        public static void Read(Hashtable manifestMetaList)
        {
            // The table and the flag are set before the existence check, so they stay set even
            // when that check throws.
            _manifestMetaList = manifestMetaList;
            _isRegister = true;
            //判断配置文件是否存在
           
            if (!FileUtils.Exists(CachePath))
            {
                throw new Exception(LanguageFactory.GetStringByKey("ResourceFlow_AppPlaySetNotExist"));
            }

            // The loaded list replaces any entries Cache had collected in memory.
            _resourceConvert = JsonConvertUtils.JsonFileToObject<ResourceConvertConfig>(CachePath);
            foreach (var item in _resourceConvert.ResourceConverterList)
            {
                // The indexer overwrites, so when the file lists a source type twice the last
                // entry wins; entries from an earlier Read are not removed from the dictionary.
                ResourceConvertConfig[item.BeforeConvertType] = item;
            }
        }

           #endregion
		}
}
