/*
 * Maps resource-type keys built by EnumUnionKey to the player component types that handle them, in
 * tables that are static and so shared by every instance. Types come from two sources: Register
 * adds them directly, while Read loads a JSON cache listing type names per key. That cache is
 * written by Cache after scanning add-in assemblies, and Read runs a helper program to produce it
 * when the file is missing. GetDeriveClass fills the table lazily from that cache, starting the
 * owning add-in if needed. It then tries the exact key first and falls back to the key with format
 * Unknown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.ResourcePlayer.Model;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourcePlayer.Component
{
    /// <summary>
    /// 资源播放组件的派生类的存储类
    /// </summary>
    public class ResourceDeriveClassStorage
    {
        #region 初始化资源播放组件派生类的存储器

        /// <summary>
        /// File name of the JSON cache, joined to the resource player config directory by
        /// CachePath.
        /// </summary>
        public const string ResourceDeriveClassCacheFileName = "resourceDeriveClassStorage.rpc";

        /// <summary>
        /// 资源类型key与资源播放派生类型的表
        /// </summary>
        static readonly Dictionary<long, Type> ResourceTable = new Dictionary<long, Type>();

        /// <summary>
        /// Starts as an empty list so Cache can append to it. Read replaces it with the
        /// deserialized cache, which can be null.
        /// </summary>
        private static ResourceDeriveClassConfig _resourceDeriveClass = new ResourceDeriveClassConfig { ResourceDeriveClassList = new List<ResourceDeriveClassModel>() };
        /// <summary>
        /// Add-in manifests keyed by service factory interface name. It is set by Read before
        /// ResourceDeriveConfig is filled, so TryToCache finds it assigned whenever a cached entry
        /// matches.
        /// </summary>
        private static Hashtable _manifestMetaList;

        /// <summary>
        /// Cached type descriptions by key, filled by Read. On duplicate keys the first entry in
        /// the file is kept.
        /// </summary>
        static readonly Dictionary<long, ResourceDeriveClassModel> ResourceDeriveConfig = new Dictionary<long, ResourceDeriveClassModel>();

        #endregion 初始化资源播放组件派生类的存储器

        #region Private Methods

        /// <summary>
        /// 验证资源使用环境是否有效
        /// </summary>
        /// <param name="resourceTypeInfo">资源类型</param>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>是否有效</returns>
        private bool VerifyResourceTypeInfo(ResourceContractAttribute resourceTypeInfo, out string errorMessage)
        {
            errorMessage = null;
            // A null contract is the only case that logs. The all-None case below returns false
            // with errorMessage still null.
            if (resourceTypeInfo == null)
            {
                errorMessage = "resourceTypeInfo is null ";
                Log.Write(Log.LogType.Error, StackTraceUtils.GetStackTrace(), errorMessage);
                return false;
            }
            // A contract with neither a format nor a hot type cannot form a meaningful key and is
            // rejected.
            if (resourceTypeInfo.TypeFile == FormatType.None && resourceTypeInfo.TypeHot == HotType.None)
            {
                return false;
            }
            errorMessage = "";

            return true;
        }

        /// <summary>
        /// 验证资源使用环境是否有效
        /// </summary>
        /// <param name="resourceEnvironment">资源使用环境</param>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>是否有效</returns>
        private bool VerifyResourceEnvironment(ResourceEnvironment resourceEnvironment, out string errorMessage)
        {
            // Only Register checks the environment. Lookups accept None and build a key from it.
            if (resourceEnvironment == ResourceEnvironment.None)
            {
                errorMessage = "resourceEnvironment is none";
                Log.Write(Log.LogType.Error, StackTraceUtils.GetStackTrace(), errorMessage);
                return false;
            }
            errorMessage = "";

            return true;
        }

        /// <summary>
        /// 获取特定类型的无参构造函数
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>特定类型的无参构造函数</returns>
        private ConstructorInfo GetConstructorInfo(Type type, out string errorMessage)
        {
            if (type == null)
            {
                errorMessage = "type is null";
                Log.Write(Log.LogType.Info, "", errorMessage);
                return null;
            }
            // GetConstructor with Type.EmptyTypes finds only a public parameterless instance
            // constructor and returns null when there is none.
            var constructorInfo = type.GetConstructor(Type.EmptyTypes);

            errorMessage = "";

            return constructorInfo;
        }

        /// <summary>
        /// 根据资源类型信息查找资源播放派生类
        /// </summary>
        /// <param name="resourceTypeInfo">资源类型</param>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>是否有效</returns>
        private Type GetDeriveClass(ResourceContractAttribute resourceTypeInfo, out string errorMessage)
        {
            if (!VerifyResourceTypeInfo(resourceTypeInfo, out errorMessage))
            {
                return null;
            }
            // Only exact keys are looked up here, with no Unknown-format fallback and no lazy
            // loading from the cache.
            var key = EnumUnionKey.GetKey(resourceTypeInfo);

            if (ResourceTable.ContainsKey(key))
            {
                return ResourceTable[key];
            }
            errorMessage = "unknow error ";
            Log.Write(Log.LogType.Error, StackTraceUtils.GetStackTrace(), errorMessage);

            return null;
        }

        #endregion Private Methods

        #region Public Methods

        /// <summary>
        /// 注册资源播放派生类型
        /// </summary>
        /// <param name="resourceTypeInfo">资源类型</param>
        /// <param name="deriveClass">派生类</param>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>是否成功</returns>
        public bool Register(ResourceContractAttribute resourceTypeInfo,
                             Type deriveClass, out string errorMessage)
        {
            if (!VerifyResourceTypeInfo(resourceTypeInfo, out errorMessage))
            {
                return false;
            }
            if (!VerifyResourceEnvironment(resourceTypeInfo.UsageEnvironment, out errorMessage))
            {
                return false;
            }
            // A contract whose format is Unknown registers the class for every format value,
            // including Unknown itself, which the fallback lookup in GetDeriveClass uses.
            if (resourceTypeInfo.TypeFile == FormatType.Unknown)
            {
                RegisterAllFormat(resourceTypeInfo, deriveClass, out errorMessage);
            }
            else
            {
                var key = EnumUnionKey.GetKey(resourceTypeInfo);
                // The first registration for a key wins. A duplicate returns false and leaves the
                // existing entry in place.
                if (!ResourceTable.ContainsKey(key))
                {
                    ResourceTable.Add(key, deriveClass);
                }
                else
                {
                    errorMessage = deriveClass + "is already in the map";
                    Log.Write(Log.LogType.Error, "可以忽略的异常:", errorMessage);

                    return false;
                }
            }
            // In the all-format branch this resets errorMessage, so Register reports success even
            // when some formats were already taken.
            errorMessage = "";
            return true;
        }

        /// <summary>
        /// 注册所有的格式类型 ，这样当某种类型没有实现的时候可以使用这个兼容所有格式的派生类
        /// <param name="resourceTypeInfo">资源类型</param>
        /// <param name="deriveClass">派生类</param>
        /// <param name="errorMessage">错误信息</param>
        /// </summary>
        private void RegisterAllFormat(ResourceContractAttribute resourceTypeInfo,
                                       Type deriveClass, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Iterates every defined FormatType value, None and Unknown included.
            Array types = Enum.GetValues(typeof(FormatType));
            foreach (FormatType type in types)
            {
                // Overwrites TypeFile on the caller's attribute. After the loop it holds the last
                // enumerated format, not Unknown.
                resourceTypeInfo.TypeFile = type;
                var key = EnumUnionKey.GetKey(resourceTypeInfo);
                if (!ResourceTable.ContainsKey(key))
                {
                    ResourceTable.Add(key, deriveClass);
                }
                else
                {
                    // Already-taken formats are logged and skipped, and the loop carries on with
                    // the rest.
                    errorMessage = deriveClass + "is already in the map";
                    Log.Write(Log.LogType.Error, "可以忽略的异常:", errorMessage);
                }
            }
        }

        /// <summary>
        /// 反注册
        /// </summary>
        /// <param name="resourceTypeInfo">资源类型信息</param>
        /// <param name="errorMessage">错误信息</param>
        /// <returns></returns>
        public bool UnRegister(ResourceContractAttribute resourceTypeInfo, out string errorMessage)
        {
            if (!VerifyResourceTypeInfo(resourceTypeInfo, out errorMessage))
            {
                return false;
            }
            // Removes only this one key, so a class registered under every format through Unknown
            // keeps its other entries.
            var key = EnumUnionKey.GetKey(resourceTypeInfo);

            if (ResourceTable.ContainsKey(key))
            {
                ResourceTable.Remove(key);
            }
            else
            {
                errorMessage = "this type is not  in the map";
                Log.Write(Log.LogType.Error, StackTraceUtils.GetStackTrace(), errorMessage);

                return false;
            }
            errorMessage = "";

            return true;
        }

        /// <summary>
        /// 利用反射创建一个特定资源播放组件派生类的实例
        /// </summary>
        /// <param name="type">类型</param>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>派生类的实例</returns>
        public object GetInstance(Type type, out string errorMessage)
        {
            var constructorInfo = GetConstructorInfo(type, out errorMessage);
            if (constructorInfo == null)
            {
                errorMessage = "Get default constructor failed";
                Log.Write(Log.LogType.Error, StackTraceUtils.GetStackTrace(), errorMessage);
                return null;
            }
            // Passing null is valid for a parameterless constructor. An exception thrown by that
            // constructor propagates to the caller wrapped in TargetInvocationException.
            var instance = constructorInfo.Invoke(null);

            // An instance is returned even when errorMessage is set, so callers test the result
            // for null.
            errorMessage = instance == null ? "Create instacne faild" : "";

            return instance;
        }

        /// <summary>
        /// 根资源的类型获取资源播放组件的实现类
        /// </summary>
        /// <param name="resourceTypeInfo"></param>
        /// <param name="composePartType"></param>
        /// <param name="showType"></param>
        /// <param name="resourceEnvironment"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public Type GetDeriveClass(ResourceTypeInfo resourceTypeInfo, ComposePartType composePartType,
                                   ResourceShowType showType,
                                   ResourceEnvironment resourceEnvironment, out string errorMessage)
        {
            // A fresh attribute is built so that the TypeFile changes made below never touch the
            // caller's ResourceTypeInfo.
            var resourceContract = new ResourceContractAttribute
                {
                    PartType = composePartType,
                    ShowType = showType,
                    TypeFile = resourceTypeInfo.TypeFile,
                    TypeHot = resourceTypeInfo.TypeHot,
                    UsageEnvironment = resourceEnvironment
                };
            if (!VerifyResourceTypeInfo(resourceContract, out errorMessage))
            {
                return null;
            }
            //首先查找内部存储是否有这些信息
            var key = EnumUnionKey.GetKey(resourceContract);
            // The exact key was computed just above, before this call, because TryToCache sets
            // TypeFile to Unknown on the same object. Calling it first would make the exact key
            // equal the fallback key.
            TryToCache(resourceContract);

            // Lookup order is exact format first, then the Unknown-format entry registered for the
            // same hot type, environment, show type and part type.
            if (ResourceTable.ContainsKey(key))
            {
                return ResourceTable[key];
            }
            resourceContract.TypeFile = FormatType.Unknown;
            //再查询自定义格式的类型
            var specialKey = EnumUnionKey.GetKey(resourceContract);
            if (ResourceTable.ContainsKey(specialKey))
            {
                return ResourceTable[specialKey];
            }

            // Null means neither a direct registration nor a cached entry exists for either key.
            return null;
        }

        /// <summary>
        /// 尝试从外部添加组件注册信息
        /// </summary>
        /// <param name="resourceContract">资源特性</param>
        private void TryToCache(ResourceContractAttribute resourceContract)
        {
            var key = EnumUnionKey.GetKey(resourceContract);
            TryToCache(key);
            // Loads the Unknown-format entry as well, so the fallback lookup in GetDeriveClass can
            // succeed in the same call.
            if (resourceContract.TypeFile != FormatType.Unknown)
            {
                resourceContract.TypeFile = FormatType.Unknown;
                key = EnumUnionKey.GetKey(resourceContract);
                TryToCache(key);
            }
        }

        private void TryToCache(long key)
        {
            // Does nothing when the key is already registered or the cache has no entry for it, so
            // each cached entry is resolved at most once.
            if (!ResourceTable.ContainsKey(key) && ResourceDeriveConfig.ContainsKey(key))
            {
                var model = ResourceDeriveConfig[key];
                // Locks the shared manifest table so the add-in start and assembly read are not
                // interleaved with Cache, which locks the same SyncRoot.
                lock (_manifestMetaList.SyncRoot)
                {
                    if (_manifestMetaList.ContainsKey(model.ServiceFactoryIntefaceName))
                    {
                        var metaInfo = _manifestMetaList[model.ServiceFactoryIntefaceName] as IManifestMeta;
                        // An add-in whose assembly is not loaded yet is started through the add-in
                        // loader. AddInAssembly is then read again below.
                        if (metaInfo != null && metaInfo.AddInAssembly == null)
                        {
                            //正常情况下加载程序集
                            CoreFactory.GetInstance().GetAddinLoader().TryStartAddin(model.ServiceFactoryIntefaceName);
                        }
                        if (metaInfo != null)
                        {
                            // Resolves the type by the full name stored in the cache from the
                            // add-in's loaded assembly.
                            var viewType = metaInfo.AddInAssembly.GetType(model.ResourceDeriveTypeFullName);
                            TryToRegister(key, viewType);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 尝试注册
        /// </summary>
        /// <param name="key">键</param>
        /// <param name="deriveClass">类型</param>
        private void TryToRegister(long key, Type deriveClass)
        {
            // Keeps any existing registration, so an explicit Register made earlier takes
            // precedence over the cache.
            if (!ResourceTable.ContainsKey(key))
            {
                ResourceTable.Add(key, deriveClass);
            }
        }

        #region cache

        private static string CachePath
        {
            // Plain string concatenation, so SystemConstValue.ResourcePlayerConfig has to end with
            // a path separator.
            get { return SystemConstValue.ResourcePlayerConfig + ResourceDeriveClassCacheFileName; }
        }

        /// <summary>
        /// Scans every IManifestMeta in the table under its SyncRoot lock and appends the matches
        /// to the in-memory list. It then writes the whole list to CachePath. Entries loaded by an
        /// earlier Read stay in that list.
        /// </summary>
        public static void Cache(Hashtable manifestMetaList)
        {
            lock (manifestMetaList.SyncRoot)
            {
                foreach (var r in manifestMetaList.Values)
                {
                    var m = r as IManifestMeta;
                    if (m != null)
                        FindResourceDeriveClassType(m);

                }
            }
            JsonConvertUtils.ObjectToJsonFile(CachePath, _resourceDeriveClass, false);
        }

        private static void FindResourceDeriveClassType(IManifestMeta manifestMeta, ComposePartType partType)
        {
            foreach (var viewType in manifestMeta.AddInAssembly.GetTypes())
            {
                // A type qualifies when it is not abstract and implements the interface named for
                // this part type. The interface is matched by name only.
                if (viewType.GetInterface(EnumUtils.EnumToString(partType)) != null && !viewType.IsAbstract)
                {
                    // Each ResourceContractAttribute on the type becomes its own cache entry, so
                    // one class can serve several keys.
                    foreach (var t in Attribute.GetCustomAttributes(viewType))
                    {
                        var pChk = t as ResourceContractAttribute;
                        if (pChk != null)
                        {
                            // The part type being scanned replaces the attribute's own value
                            // before the key is built. A class implementing several part
                            // interfaces therefore gets a separate key for each.
                            pChk.PartType = partType;
                            // A DefaultShowSet part marked NonPush is not recorded.
                            if (ComposePartType.DefaultShowSet == pChk.PartType && pChk.NonPush)
                                continue;
                            // Only the key, the type's full name and the add-in's service
                            // interface name are stored. TryToCache later uses the interface name
                            // to find the add-in and the full name to load the type.
                            var m = new ResourceDeriveClassModel
                            {
                                Key = EnumUnionKey.GetKey(pChk),
                                ResourceDeriveTypeFullName = viewType.FullName,
                                ServiceFactoryIntefaceName = manifestMeta.ServiceFactoryIntefaceName
                            };
                            _resourceDeriveClass.ResourceDeriveClassList.Add(m);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each part type the player looks up is scanned in turn; the interface GetInterface looks
        /// for is the part type's description (e.g. View: IResourceView).
        /// </summary>
        private static void FindResourceDeriveClassType(IManifestMeta manifestMeta)
        {
            FindResourceDeriveClassType(manifestMeta, ComposePartType.View);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.ViewModel);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.Editer);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.LocalDownload);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.Rename);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.Preview);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.Close);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.TitleAction);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.TitleView);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.TitleViewModel);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.PushResource);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.PushVisible);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.BookView);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.Release);
            FindResourceDeriveClassType(manifestMeta, ComposePartType.ThirdPart);
        }

        /// <summary>
        /// The helper program beside the main program that scans the add-ins and writes the caches
        /// (025).
        /// </summary>
        public const string ResourcePlayHelperFileName = "ResourcePlayHelper.exe";

        /// <summary>
        /// Without a cache (first start after installing), the helper is run once, hidden, and
        /// waited for, so the cache is read from what it writes.
        /// </summary>
        private static void RunResourcePlayHelper()
        {
            // The helper is run only when the cache file does not exist, so a stale cache is read
            // as it is.
            if (!File.Exists(CachePath))
            {
                ProcessUtils.RunHiddenAndWait(AppDomain.CurrentDomain.BaseDirectory + ResourcePlayHelperFileName);
            }
        }

        public static void Read(Hashtable manifestMetaList)
        {
            // Must be assigned before any lookup reaches TryToCache, which locks and reads this
            // table.
            _manifestMetaList = manifestMetaList;
            RunResourcePlayHelper();

            // A missing or unreadable cache gives null. Lookups then find only types added through
            // Register.
            _resourceDeriveClass = JsonConvertUtils.JsonFileToObject<ResourceDeriveClassConfig>(CachePath);
            if (_resourceDeriveClass == null)
            {
                Log.Write(Log.LogType.Info, "未注册打开此类资源的组件，请尝试重新运行ResourcePlayHelper.exe生成组件注册配置！", "", "");
                return;
            }
            foreach (var m in _resourceDeriveClass.ResourceDeriveClassList)
            {
                // Duplicate keys in the file keep the first entry and drop the later ones.
                if (!ResourceDeriveConfig.ContainsKey(m.Key))
                {
                    ResourceDeriveConfig.Add(m.Key, m);
                }
            }
        }

        #endregion cache

        #endregion Public Methods
    }
}
