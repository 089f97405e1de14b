/*
 * Converts a service-specific resource object into a ResourceInfo through
 * ResourceInfoConverterStorage.
 */
using System;
using AddinService.Interface.ResourceFlow.Service;
using RalmeNix.ResourceFlow.Component;
using AddinService.Model.Resource;

namespace RalmeNix.ResourceFlow.Services
{
    /// <summary>
    /// 资源信息服务
    /// </summary>
    internal class ResourceInfoService : IResourceInfoService
    {
        /// <summary>
        /// 资源信息服务
        /// </summary>
        public ResourceInfoService()
        {
            // Creating a ResourceFlowServiceImpl runs its constructor, which calls
            // ComponentRegister.Register; the instance itself is not kept.
            new ResourceFlowServiceImpl();
        }

        /// <summary>
        /// 转换成资源信息
        /// </summary>
        /// <param name="resourceMode">资源类型实体</param>
        /// <returns>资源信息</returns>
        public ResourceInfo Convert(object resourceMode)
        {
            return ResourceInfoConverterStorage.ToResourceInfo(resourceMode);
        }
    }
}
