/*
 * Detects whether a resource is handled by a third-party component and creates that component. The
 * lookup uses the ThirdPart part type with the resource's type info, show type and environment. A
 * non-null Type from IsThirdPart is then passed to GetThirdPartView, which builds it through its
 * parameterless constructor.
 */
using System;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourcePlayer.Component.Panel;
using AddinService.Model.Resource;

namespace RalmeNix.ResourcePlayer.Component
{
    /// <summary>
    /// 第三方辅助类
    /// </summary>
    class ThirdPartHelper
    {
        /// <summary>
        /// 资源播放组件的派生类的存储类
        /// </summary>
        private readonly ResourceDeriveClassStorage _deriveClassStorage = new ResourceDeriveClassStorage();

        /// <summary>
        /// 是否是第三方资源
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <returns></returns>
        public Type IsThirdPart(ResourceInfo resourceInfo)
        {
            string err;
            // Null TypeInfo short-circuits to null. Otherwise the result is the registered
            // ThirdPart type, or null when none matches either the exact or the Unknown-format
            // key.
            return resourceInfo.TypeInfo == null ? null : _deriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, ComposePartType.ThirdPart, resourceInfo.ShowType, resourceInfo.UsageEnvironment, out err);
        }

        public IThirdPart GetThirdPartView(Type viewType)
        {
            string errorMessage;
            // The cast yields null when creation failed or the type does not implement IThirdPart.
            return _deriveClassStorage.GetInstance(viewType, out errorMessage) as IThirdPart;
        }
    }
}
