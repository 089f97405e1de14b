/*
 * Fetches details for a resource. When details come back, the result holds a fresh ResourceInfo
 * converted from them in place of the original. Any exception is written to the console and
 * reported as IsSuccess false; this includes a null conversion result, which throws on the first
 * property access.
 */
using System;
using AddinService.EventArgs.Resource;
using AddinService.Interface.ResourceFlow.Service;
using RalmeNix.ResourceFlow.Component;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.ResourceFlow.Services
{
    /// <summary>
    /// 资源详细信息服务
    /// </summary>
    internal class ResourceDetailsService : IResourceDetailsService
    {
        /// <summary>
        /// 资源详细信息服务
        /// </summary>
        public ResourceDetailsService()
        {
            ComponentRegister.Register();
        }

        /// <summary>
        /// 获取详细资源信息
        /// </summary>
        /// <param name="resource">转换好或者未转换好的资源实体</param>
        /// <returns>资源包装体</returns>
        public CompletedEventArgs RunSync(object resource)
        {
            var args=new CompletedEventArgs();
            try {
                var resourceInfo = ResourceInfoConverterStorage.ToResourceInfo(resource);
                string message;

                IRespBase resourceDetails;

                var success = ResourceDetailsStorage.GetResourceInfo(resourceInfo.TypeInfo.TypeHot, resourceInfo.ShowType, resourceInfo, out resourceDetails, out message);

                args.IsSuccess = success;
                resourceInfo.ResourceDetails = resourceDetails;
                // On failure, or when no details come back, args.ResourceInfo keeps the original
                // object with its ResourceDetails field set.
                if (success && resourceInfo.ResourceDetails != null)
                {
                    resourceInfo = ResourceInfoConverterStorage.ToResourceInfo(resourceInfo.ResourceDetails);
                }
                args.ResourceInfo = resourceInfo;
                args.ErrorMessage = message;
            }catch (Exception e) {
                Console.WriteLine(e.Message);
                // ResourceInfo and ErrorMessage stay unset on this path, so callers must check
                // IsSuccess before reading them.
                args.IsSuccess = false;
            }

            return args;
        }
    }
}
