/*
 * Attribute that tags request and response models with their portal call name and with settings
 * for caching, syncing, logging, rich text and non-MD5 files. The constructor fixes the defaults,
 * and named arguments in a usage are applied after it. A tag that names only ProtalName therefore
 * means no caching, the ResourceCache table, module Default, sync Update and None for resource and
 * operation type. The two static lookups read the attribute back from an instance or a type.
 */
using System;
using System.Linq;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.JsonModel.Attributes
{
    /// <summary>
    /// 接口地址
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] 
    public class PortalAttribute : Attribute
    {
        /// <summary>
        /// ProtalName
        /// </summary>
        public string ProtalName { get; set; }
        /// <summary>
        ///  是否过滤数据在预览授课模式下
        /// </summary>
        public bool IsFilterWhenPreviewTeach { get; set; }
        /// <summary>
        /// m模块 
        /// </summary>
        public ModuleEnum Module { get; set; }
        /// <summary>
        /// 是否需要缓存
        /// </summary>
        public bool IsNeedCache { get; set; }
        /// <summary>
        /// 缓存类型
        /// </summary>
        public CacheType CacheType { get; set; }
        /// <summary>
        /// 登录后同步
        /// </summary>
        public SyncType SyncType { get; set; }
        /// <summary>
        /// 返回的结构体内是否包含RTF
        /// </summary>
        public bool IsContainRichText { get; set; }

        /// <summary>
        /// 哪个属性需要缓存
        /// </summary>
        public string CachePropertyName { get; set; }
        /// <summary>
        /// 是否过滤输出请求Json日志
        /// </summary>
        public bool IsFilterJsonLog { get; set; }

        /// <summary>
        /// 是否为列表请求
        /// </summary>
        public bool IsList { get; set; }

        /// <summary>
        /// 资源操作类型
        /// </summary>
        public ResourceOperateType OperateType { get; set; }
        /// <summary>
        /// 资源类型
        /// </summary>
        public InterfaceResoureType ResoureType { get; set; }

        /// <summary>
        /// 资源中是否包含非MD5文件
        /// </summary>
        public bool IsContainNoneMd5File { get; set; }
        /// <summary>
        /// 非MD5文件属性名称
        /// </summary>
        public string ContainNoneMd5FileProperty { get; set; }
        /// <summary>
        /// 非MD5文件属性名称是否是List的
        /// </summary>
        public bool IsListNoneMd5FileProperty { get; set; }




        /// <summary>
        /// Example: the getActivitieResourceList tags set IsNeedCache = true, which replaces the
        /// false assigned here, while IsContainRichText stays false.
        /// </summary>
        public PortalAttribute()
        {
            Module = ModuleEnum.Default;
            IsFilterWhenPreviewTeach = false;
            IsNeedCache = false;
            CacheType = CacheType.ResourceCache;
            IsContainRichText = false;
            CachePropertyName = null;
            ResoureType = InterfaceResoureType.None;
            OperateType = ResourceOperateType.None;
            SyncType=SyncType.Update;
            IsList = false;
            IsContainNoneMd5File = false;
            IsListNoneMd5FileProperty = false;
            IsFilterJsonLog = false;
        }


        /// <summary>
        /// Returns null for a null response. Otherwise it looks up the runtime type, so an instance
        /// of a derived class is resolved against that class.
        /// </summary>
        public static PortalAttribute GetCachePropertyName(object resp)
        {
            if (resp == null)
            {
                return null;
            }
            return GetCachePropertyName(resp.GetType());
        }

        public static PortalAttribute GetCachePropertyName(Type type)
        {
            // Returns the whole attribute, not a name, and callers read CachePropertyName or other
            // settings from it. AllowMultiple lets a type carry several, but only the first
            // PortalAttribute in reflection's order is returned. The result is null when there is
            // none.
            Attribute[] attrs = Attribute.GetCustomAttributes(type);
            if (attrs.Length == 0)
            {
                return null;
            }
            else
            {
                return attrs.OfType<PortalAttribute>().FirstOrDefault();
            }
        }
    }


}
