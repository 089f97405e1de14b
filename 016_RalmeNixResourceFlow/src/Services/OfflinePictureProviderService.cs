/*
 * Looks up a locally cached file for a resource whose format is Code. RunSync converts the input
 * to a ResourceInfo, rejects anything that is not Code, and fetches details through
 * ResourceDetailsStorage. For a Web hot type with details, it swaps in the referenced resource's
 * location, type, encryption and author. Only a resource whose encryption state matches the
 * not-decryption status goes on to DownLoad. DownLoad asks the cache service by MD5 or remote path
 * and returns the local path if that file exists; it starts no transfer. Every failure path
 * returns an empty string.
 */
using System;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.EventArgs.Resource;
using AddinService.Interface.ResourceFlow.Service;
using AddinService.Model.Resource;

using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.ResourceFlow.Component;
using MelroRex.LaunchUtils;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.ResourceFlow.Services
{
    /// <summary>
    ///     离线图片下载服务。
    /// </summary>
    internal class OfflinePictureProviderService : IOfflinePictureProvider
    {
        /// <summary>
        ///     离线图片下载服务构造函数。
        /// </summary>
        public OfflinePictureProviderService()
        {
            // Runs when the provider is created, before RunSync uses the converter and detail
            // storages.
            ComponentRegister.Register();
        }

        /// <summary>
        ///     下载和获取离线图片资源。
        /// </summary>
        /// <param name = "resource">资源信息</param>
        /// <returns>下载好的离线图片文件路径</returns>
        public string RunSync(object resource)
        {
            var resourceInfo = ResourceInfoConverterStorage.ToResourceInfo(resource);
            if (resourceInfo == null)
            {
                return string.Empty;
            }

            // A resource is rejected when its type is missing or its format is not Code; only a
            // Code resource carries on to the detail lookup.
            if (resourceInfo.TypeInfo == null || BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(resourceInfo.TypeInfo.FileExtension)!=FormatType.Code) {
                return string.Empty;
            }

            // GetResourceDetails also stores the fetched details on resourceInfo, so
            // args.ResourceInfo is the same object that the code below reads and changes.
            var args = GetResourceDetails(resourceInfo);
            if (!args.IsSuccess) {
                return string.Empty;
            }
            //由于142和141是通过web阅读获取的。所以类型不是真是类型。所以需要获取分析后资源类型
            if (args.ResourceInfo.ResourceDetails != null && args.ResourceInfo.TypeInfo.TypeHot == HotType.Web)
            {
                var referResourceInfo = ResourceInfoConverterStorage.ToResourceInfo(args.ResourceInfo.ResourceDetails);
                if (referResourceInfo != null)
                {
                    // These writes go to the same object as args.ResourceInfo. The encryption
                    // check and DownLoad that follow therefore use the referenced resource's
                    // values.
                    resourceInfo.UriInfo = referResourceInfo.UriInfo;
                    resourceInfo.TypeInfo = referResourceInfo.TypeInfo;
                    resourceInfo.EncryptInfo = referResourceInfo.EncryptInfo;
                    resourceInfo.AuthorId = referResourceInfo.AuthorId;
                }
            }
            // Both sides are turned into strings before comparing, so the check matches the states
            // by their textual names.
            if (resourceInfo.EncryptInfo.EncryptState.ToString() !=ResourceEncryptStatus.GetNotDecryption().ToString()) {
                return string.Empty;
            }
            return DownLoad(resourceInfo);
        }

        /// <summary>
        /// 获取详细资源信息
        /// </summary>
        /// <param name="resourceInfo">资源信息</param>
        /// <returns>资源包装体</returns>
        private CompletedEventArgs GetResourceDetails(ResourceInfo resourceInfo)
        {
            var newEventArgs = new CompletedEventArgs();
            string message;

            IRespBase resourceDetails;

            // The lookup is keyed by hot type and show type. Details and message always come back
            // through the out parameters, whether or not the lookup succeeds.
            var success = ResourceDetailsStorage.GetResourceInfo(resourceInfo.TypeInfo.TypeHot, resourceInfo.ShowType, resourceInfo, out resourceDetails, out message);

            newEventArgs.IsSuccess = success;
            resourceInfo.ResourceDetails = resourceDetails;
            newEventArgs.ResourceInfo = resourceInfo;
            newEventArgs.ErrorMessage = message;
            return newEventArgs;
        }

        /// <summary>
        /// 下载资源
        /// </summary>
        /// <param name="resourceInfo">资源信息</param>
        /// <returns>资源地址</returns>
        private string DownLoad(ResourceInfo resourceInfo)
        {
            string relativePath;
            // The URI is split into a server path and, through the out parameter, a relative path.
            // Both of these, together with the MD5 code, feed the cache lookup.
            string ftpPath = BusinessFactory.GetInstance().GetDownloadService().GetRelativePath(resourceInfo.UriInfo.Uri, out relativePath);
            var cacheFile = BusinessFactory.GetInstance().GetCacheFileService().GetCacheFileByMd5CodeOrRemotePath(resourceInfo.UriInfo.Md5Code, ftpPath, relativePath);
            if (cacheFile != null && FileUtils.Exists(cacheFile.LocalPath))
            {
                return cacheFile.LocalPath;
            }

            return string.Empty;
        }
    }
}
