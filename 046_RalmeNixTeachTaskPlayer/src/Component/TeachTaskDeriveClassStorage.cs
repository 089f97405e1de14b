/*
 * Maps a task's type, show type, show model and usage environment to a class in an add-in
 * assembly, and creates instances of it. Cache scans loaded add-in assemblies for non-abstract
 * types marked with TeachTaskContractAttribute and writes their keys and type names to a JSON
 * file. Read loads that file into TeachTaskDeriveConfig and keeps the add-in table. GetDeriveClass
 * resolves a key to a Type on first request and keeps it in TeachTaskTable. All this state is
 * static and shared by every instance, and Read must run before GetDeriveClass, whose lookup locks
 * the table Read stores.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using AddinService.Attributes.TeachTask;
using AddinService.Enum.TeachTask;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.TeachTaskPlayer.Args;
using RalmeNix.TeachTaskPlayer.Enum;
using RalmeNix.TeachTaskPlayer.Utils;
using MelroRex.LaunchUtils;
using AddinService.Model.TeachTask;

namespace RalmeNix.TeachTaskPlayer.Component
{
	/// <summary>
	///  教学任务对应的派生类存储
	/// </summary>
	public class TeachTaskDeriveClassStorage
	{
		/// <summary>
		/// 派生类缓存文件名
		/// </summary>
		private const string ResourceDeriveClassCacheFileName = "teachTaskDeriveClassStorage.rpc";
		/// <summary>
		/// key -> 写入资源类型 及 使用模式的Key
		/// value -> 派生类的type
		/// 本类实现kv-cache
		/// </summary>
		static readonly Dictionary<long, Type> TeachTaskTable = new Dictionary<long, Type>();
		/// <summary>
		/// key -> 写入资源类型 及 使用模式的Key
		/// value -> 派生类的配置
		/// 本类实现kv-cache
		/// </summary>
		static readonly Dictionary<long, Model.TeachTaskDeriveClassModel> TeachTaskDeriveConfig = new Dictionary<long, Model.TeachTaskDeriveClassModel>();
		/// <summary>
		/// 教学任务派生类配置表
		/// </summary>
		static Model.TeachTaskDeriveClassConfig _teachTaskDeriveClass = new Model. TeachTaskDeriveClassConfig() { TeachTaskDeriveClassList = new List<Model.TeachTaskDeriveClassModel>() };
        /// <summary>
        /// 教学任务派生类配置表共享数据缓存路径
        /// </summary>
		private static string CachePath { get { return SystemConstValue.ResourcePlayerConfig + ResourceDeriveClassCacheFileName; } }
		/// <summary>
		/// 所有addin插件配置类
		/// </summary>
		private static Hashtable _manifestMetaList;

		#region 私有方法
		/// <summary>
		/// 验证资源信息
		/// </summary>
		/// <param name="teachTaskContract">任务信息</param>
		/// <param name="errorMessage">错误信息</param>
		/// <returns>验证结果, 失败 -> false</returns>
		private bool VerifyTeachTaskInfo(TeachTaskContractAttribute teachTaskContract, out string errorMessage)
		{
			errorMessage = null;
			if (teachTaskContract == null)
			{
				errorMessage = "teachTaskContract is null ";
				Log.Write(Log.LogType.Error, StackTraceUtils.GetStackTrace(), errorMessage);
				return false;
			}
            // An unknown task type fails without a log entry and with errorMessage still null.
            if (teachTaskContract.TeachTaskType == TeachTaskType.未知)
			{
				return false;
			}
			errorMessage = "";
			return true;
		}

		/// <summary>
		/// 获取某个类型默认构造函数  ->  默认构造函数必须为无参 或 默认构造函数
		/// </summary>
		/// <param name="type">type</param>
		/// <param name="errorMessage">错误信息</param>
		/// <returns>构造函数信息, 获取失败 -> null</returns>
		private ConstructorInfo GetConstructorInfo(Type type, out string errorMessage)
		{
			if (type == null)
			{
				errorMessage = "type is null";
				Log.Write(Log.LogType.Info, "", errorMessage);
				return null;
			}
			// Type.EmptyTypes matches only a public parameterless instance constructor, and null
			// comes back when there is none; GetInstance then supplies the failure text.
			var constructorInfo = type.GetConstructor(Type.EmptyTypes);
			errorMessage = "";
			return constructorInfo;
		}
		


		/// <summary>
		/// 动态缓存派生类
		/// </summary>
		/// <param name="teachTaskContract">任务派生类属性</param>
		private void TryToCache(TeachTaskContractAttribute teachTaskContract)
		{
			var key = TeachTaskEnumUnionKey.GetKey(teachTaskContract);
			TryToCache(key);
		}

		/// <summary>
		/// 动态缓存派生类
		/// </summary>
		/// <param name="key">example -> (long)TaskType+ ShowType + ShowModel + UsageEnvironment</param>
		private void TryToCache(long key)
		{
			// Resolution happens once per key: once a key is in TeachTaskTable, later calls skip
			// the config and add-in lookups.
			if (!TeachTaskTable.ContainsKey(key))
			{
				// Keys missing from the configuration loaded by Read stay unregistered, so
				// GetDeriveClass returns null for them.
				if (TeachTaskDeriveConfig.ContainsKey(key))
				{
					var config = TeachTaskDeriveConfig[key];
					lock (_manifestMetaList.SyncRoot)
					{
						if (_manifestMetaList.ContainsKey(config.ServiceFactoryIntefaceName))
						{
							var manifestMeta = _manifestMetaList[config.ServiceFactoryIntefaceName] as IManifestMeta;
							// An add-in whose assembly is not loaded is started first; the next
							// check reads AddInAssembly again on the same meta object to see
							// whether the start loaded it.
							if (manifestMeta != null && manifestMeta.AddInAssembly == null)
							{
								//开启插件程序集
								CoreFactory.GetInstance().GetAddinLoader().TryStartAddin(config.ServiceFactoryIntefaceName);
							}
							if (manifestMeta != null && manifestMeta.AddInAssembly != null)
							{
								var type = manifestMeta.AddInAssembly.GetType(config.TeachTaskDeriveTypeFullName);
								TryToRegister(key, type);
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// 动态注册派生类
		/// </summary>
		/// <param name="key">example -> (long)TaskType+ ShowType + ShowModel + UsageEnvironment</param>
		/// <param name="deriveClass">派生类</param>
		private void TryToRegister(long key, Type deriveClass)
		{
			// The first type registered for a key wins; later registrations for that key are
			// ignored.
			if (!TeachTaskTable.ContainsKey(key))
			{
				TeachTaskTable.Add(key, deriveClass);
			}
		}
		#endregion

		#region 公有方法
		/// <summary>
		/// 获取某个派生类的实例
		/// </summary>
		/// <param name="type">派生类的type类型</param>
		/// <param name="errorMessage">错误信息</param>
		/// <returns>派生类实例</returns>
		public object GetInstance(Type type, out string errorMessage)
		{
			// The message from GetConstructorInfo is replaced, so a null type and a type without a
			// public parameterless constructor report the same text.
			var constructorInfo = GetConstructorInfo(type, out errorMessage);
			if (constructorInfo == null)
			{
				errorMessage = "Get default constructor failed";
				Log.Write(Log.LogType.Error, StackTraceUtils.GetStackTrace(), errorMessage);
				return null;
			}
			var instance = constructorInfo.Invoke(null);
			errorMessage = instance == null ? "Create instacne faild" : "";
			return instance;
		}

		/// <summary>
		/// 获取任务对应的派生类
		/// </summary>
		/// <param name="teachTaskInfo">任务信息</param>
		/// <param name="errorMessage">错误信息</param>
		/// <returns>任务对应的派生类 ， 获取失败 -> null</returns>
		public Type GetDeriveClass(TeachTaskInfo teachTaskInfo, out string errorMessage)
		{
			// teachTaskInfo must not be null, since its properties are read before any check; only
			// these four values form the key.
			var teachTaskContract = new TeachTaskContractAttribute
			{
				TeachTaskType = teachTaskInfo.TeachTaskType,
				TeachTaskShowType = teachTaskInfo.TeachTaskShowType,
				TeachTaskShowModel = teachTaskInfo.TeachTaskShowModel,
				TeachTaskUsageEnvironment = teachTaskInfo.TeachTaskUsageEnvironment
			};
			if (!VerifyTeachTaskInfo(teachTaskContract, out errorMessage))
			{
				return null;
			}
			var key = TeachTaskEnumUnionKey.GetKey(teachTaskContract);
			// TryToCache fills TeachTaskTable under this same key when the configuration knows it;
			// otherwise the lookup below returns null.
			TryToCache(teachTaskContract);
			return TeachTaskTable.ContainsKey(key) ? TeachTaskTable[key] : null;
		}
		#endregion

		static void FindTeachTaskDeriveClassType(IManifestMeta manifestMeta)
		{
			// AddInAssembly must already be loaded, since GetTypes is called on it directly.
			var types = manifestMeta.AddInAssembly.GetTypes();
			foreach (var type in types)
			{
				if (!type.IsAbstract)
				{
					var attributes = Attribute.GetCustomAttributes(type);
					foreach (var attribute in attributes)
					{
						// A type carrying several contract attributes yields one entry per
						// attribute, each with its own key and the same type name.
						var teachTaskAttribute = attribute as TeachTaskContractAttribute;
						if (teachTaskAttribute != null)
						{
							var teachTaskDeriveClass = new Model.TeachTaskDeriveClassModel
							{
								Key = TeachTaskEnumUnionKey.GetKey(teachTaskAttribute),
								TeachTaskDeriveTypeFullName = type.FullName,
								ServiceFactoryIntefaceName = manifestMeta.ServiceFactoryIntefaceName
							};
							// Entries are appended to the in-memory list; Read keeps only the
							// first entry for each key.
							_teachTaskDeriveClass.TeachTaskDeriveClassList.Add(teachTaskDeriveClass);
						}
					}
				}
			}
		}

		public static void Cache(Hashtable manifestMetaList)
		{
			lock (manifestMetaList.SyncRoot)
			{
				foreach (var manifestMetaObj in manifestMetaList.Values)
				{
					var manifestMeta = manifestMetaObj as IManifestMeta;
					if (manifestMeta != null)
					{
						FindTeachTaskDeriveClassType(manifestMeta);
					}
				}
			}
			JsonConvertUtils.ObjectToJsonFile(CachePath, _teachTaskDeriveClass, false);
		}

		/// <summary>
		/// 读资源能力配置
		/// </summary>		
		public static void Read( Hashtable manifestMetaList)
		{
			_manifestMetaList = manifestMetaList;
			// Without the cache, 025's helper beside the main program writes it (and the resource
			// player's), whichever factory is built first.
			if (!File.Exists(CachePath))
			{
				// The helper is awaited, so the file read below sees what it wrote.
				ProcessUtils.RunHiddenAndWait(AppDomain.CurrentDomain.BaseDirectory + "ResourcePlayHelper.exe");
			}
			_teachTaskDeriveClass = JsonConvertUtils.JsonFileToObject<Model.TeachTaskDeriveClassConfig>(CachePath);
			// When loading yields null, TeachTaskDeriveConfig stays as it was, so GetDeriveClass
			// finds only keys loaded earlier.
			if (_teachTaskDeriveClass == null)
			{
				Log.Write(Log.LogType.Info, "未注册打开此类任务的组件，请尝试重新运行ResourcePlayHelper.exe生成组件注册配置！", "");
				return;
			}
			foreach (var teachTaskDeriveClassModel in _teachTaskDeriveClass.TeachTaskDeriveClassList)
			{
				// Duplicate keys keep the first entry, and entries from an earlier Read stay in
				// place.
				if (!TeachTaskDeriveConfig.ContainsKey(teachTaskDeriveClassModel.Key))
				{
					TeachTaskDeriveConfig.Add(teachTaskDeriveClassModel.Key, teachTaskDeriveClassModel);
				}
			}
		}
	}
}
