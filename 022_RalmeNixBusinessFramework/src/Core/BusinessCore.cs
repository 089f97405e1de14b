/*
 * Builds two lookup tables by reflecting over the model assembly loaded from the application
 * directory. One maps request types to portal settings copied from their PortalAttribute; the
 * other maps resource types from OperateConverterAttribute to converter types. RegisterAll must
 * run before ReqTypes or OperateConverters is read, since both stay null until then; each call
 * replaces both dictionaries and refills the shared _types array that the two register methods
 * scan. Any type that throws while it is examined is logged and skipped, so the remaining types
 * still register.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AddinService.Model.BusinessFramework;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessFramework.Core
{
    /// <summary>
    /// 注册p协议中reqResource模型
    /// </summary>
    internal class BusinessCore
    {
        /// <summary>
        /// Interfaces are looked up by this name through Type.GetInterface, not by a type
        /// reference.
        /// </summary>
        const string ReqInterfaceName = "IReqBase";
        const string ModelDllName = "RalmeNix.JsonModel.dll";

        public static Dictionary<Type, ProtalInfo> ReqTypes { get; private set; }
        public static Dictionary<InterfaceResoureType, Type> OperateConverters { get; private set; }
        /// <summary>
        /// Set by RegisterAll from GetAssemblyTypes and read by both register methods, so it must
        /// be filled before they run.
        /// </summary>
        private static Type[] _types;

        public static void RegisterAll()
        {
            ReqTypes = new Dictionary<Type, ProtalInfo>();
            OperateConverters = new Dictionary<InterfaceResoureType, Type>();

            _types = GetAssemblyTypes();

            RegisterReqModel(ReqTypes);
            RegiseterAddDeleteModifyQueryConverter(OperateConverters);
        }

        /// <summary>
        /// 加载集合dll中的所有类型
        /// </summary>
        /// <returns></returns>
        private static Type[] GetAssemblyTypes()
        {
            // The file name is appended directly to AppUtils.GetAppPath(); if loading or GetTypes
            // throws, RegisterAll stops with both dictionaries created but empty.
            Assembly ass = System.Reflection.Assembly.LoadFile(AppUtils.GetAppPath() + ModelDllName);
            return ass.GetTypes();
        }

        /// <summary>
        /// 注册集合类的dll
        /// </summary>
        /// <param name="reqDictionary"></param>
        private static void RegisterReqModel(Dictionary<Type, ProtalInfo> reqDictionary)
        {
            foreach (Type type in _types)
            {
                try
                {
                    if (type.GetInterface(ReqInterfaceName) != null)
                    {
                        //请求实体未实现接口，不用继承特性
                        if (type.IsAbstract)
                        {
                            continue;
                        }

                        var arrts = Attribute.GetCustomAttributes(type);

                        var isAttr = false;
                        foreach (Attribute t in arrts)
                        {
                            var jsonAttr = t as PortalAttribute;
                            if (jsonAttr != null)
                            {
                                isAttr = true;
                                var portalInfo = new ProtalInfo
                                {
                                    IsFilterWhenPrviewTeach = jsonAttr.IsFilterWhenPreviewTeach,
                                    Module = jsonAttr.Module,
                                    PortalName = jsonAttr.ProtalName,
                                    IsNeedCache = jsonAttr.IsNeedCache,
                                    CacheType = jsonAttr.CacheType,
                                    SyncType = jsonAttr.SyncType,
                                    OperateType = jsonAttr.OperateType,
                                    ResoureType = jsonAttr.ResoureType,
                                    IsFilterJsonLog = jsonAttr.IsFilterJsonLog,
                                };
                                // The attribute's settings are copied into a ProtalInfo, so
                                // readers of ReqTypes never need the attribute itself.
                                reqDictionary.Add(type, portalInfo);
                            }
                        }
                        // A request type without a PortalAttribute is logged as an error and left
                        // out of ReqTypes.
                        if (!isAttr)
                        {
                            Log.Write(Log.LogType.Error, "模型.没有继承特性" + type, "BusinessCore.Register：" + ReqInterfaceName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex.StackTrace, "BusinessCore.Register：" + type);
                }
            }
        }

        const string ConverterInterfaceName = "IAddDeleteModifyQueryConverter";
        const string ConverterPrepareCataInterfaceName = "IAddDeleteModifyQueryPrepareCataConverter";
        const string ConverterPrepareHoInterfaceName = "IAddDeleteModifyQueryPrepareHotConverter";
        /// <summary>
        /// 注册转换类
        /// </summary>
        /// <param name="converterDictionary"></param>
        private static void RegiseterAddDeleteModifyQueryConverter(Dictionary<InterfaceResoureType, Type> converterDictionary)
        {
            foreach (Type type in _types)
            {
                try
                {
                    // A type qualifies if it implements any one of the three converter interfaces.
                    if (type.GetInterface(ConverterInterfaceName) != null || type.GetInterface(ConverterPrepareCataInterfaceName) != null || type.GetInterface(ConverterPrepareHoInterfaceName) != null)
                    {
                        //请求实体未实现接口，不用继承特性
                        if (type.IsAbstract)
                        {
                            continue;
                        }

                        var arrts = Attribute.GetCustomAttributes(type);

                        var isAttr = false;
                        foreach (Attribute t in arrts)
                        {
                            var jsonAttr = t as OperateConverterAttribute;
                            if (jsonAttr != null)
                            {
                                isAttr = true;
                                // Only the first OperateConverterAttribute counts. If a second
                                // type declares the same ResoureType, Add throws, the catch logs
                                // it, and the first type stays registered.
                                converterDictionary.Add(jsonAttr.ResoureType, type);
                                break;
                            }
                        }
                        if (!isAttr)
                        {
                            Log.Write(Log.LogType.Error, "模型.没有包含特性" + type, "BusinessCore.Register：" + ConverterInterfaceName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only the stack trace is logged, not the exception message.
                    Log.Write(Log.LogType.Error, ex.StackTrace, "BusinessCore.Register：" + type);
                }
            }
        }

    }
}
