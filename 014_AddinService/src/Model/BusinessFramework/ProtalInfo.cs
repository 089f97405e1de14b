/*
 * Value-type record combining a name string, a ModuleEnum, three flags and cache, sync, operate
 * and resource enums; some sit in public fields, others behind properties over private fields,
 * with no added logic.
 */
using RalmeNix.JsonModel.Enum;

namespace AddinService.Model.BusinessFramework
{
    /// <summary>
    /// Being a struct, it is copied on assignment and when passed by value, so setting a property
    /// on a copy leaves the original unchanged; the default has a null name, false flags and zero
    /// enums.
    /// </summary>
    public struct ProtalInfo
    {
        public string PortalName;//portal标识名称
        public ModuleEnum Module;//具体模块Module
        public bool IsFilterWhenPrviewTeach;
        public bool IsNeedCache;//是否是缓存
        private bool isFilterJsonLog;
        public bool IsFilterJsonLog { get { return isFilterJsonLog; } set { isFilterJsonLog = value; } }
        public CacheType CacheType;

        private SyncType syncType;
        public SyncType SyncType { get { return syncType; } set { syncType = value; } }

        private ResourceOperateType operateType;
        public ResourceOperateType OperateType { get { return operateType; } set { operateType = value; } }

        private InterfaceResoureType resoureType;
        public InterfaceResoureType ResoureType { get { return resoureType; } set { resoureType = value; } }
    }
}
