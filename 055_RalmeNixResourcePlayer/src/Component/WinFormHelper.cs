/*
 * Decides whether a resource's view type is marked for WinForm hosting, that is, whether it
 * carries at least one WinformAttribute. The view type is taken from the caller when supplied, or
 * else looked up with the View part type.
 */
using System;
using System.Linq;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Model.Resource;

namespace RalmeNix.ResourcePlayer.Component
{
    /// <summary>
    /// WinForm辅助类
    /// </summary>
    public class WinFormHelper
    {
        /// <summary>
        /// 判断资源是否是可托管资源
        /// </summary>
        /// <param name="resourceInfo">资源信息</param>
        /// <param name="viewType">视图类型</param>
        /// <returns>资源是否是可托管资源</returns>
        public bool IsWinFormHostable(ResourceInfo resourceInfo, ref Type viewType)
        {
            if (resourceInfo.TypeInfo == null)
            {
                return false;
            }
            // A caller that already knows the view type skips the lookup. A type found here is
            // written back through ref, even when the method then returns false.
            if (viewType == null)
            {
                string errorMessage;
                var deriveClassStorage = new ResourceDeriveClassStorage();
                // A new storage instance is enough because its registration tables are static and
                // shared.
                viewType = deriveClassStorage.GetDeriveClass(resourceInfo.TypeInfo, ComposePartType.View, resourceInfo.ShowType,resourceInfo.UsageEnvironment, out errorMessage);
            }
            if (viewType == null)
            {
                return false;
            }
            // Any number of WinformAttribute instances counts. Attributes inherited from base
            // classes are included by this Attribute.GetCustomAttributes overload.
            var winformAttributes =
                Attribute.GetCustomAttributes(viewType).OfType<WinformAttribute>();
            if (winformAttributes.Any())
            {
                return true;
            }

            return false;
        }
    }
}
