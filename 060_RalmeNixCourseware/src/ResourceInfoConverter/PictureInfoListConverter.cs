/*
 * Converts a list of PictureInfo items into one ResourceInfo describing the selected picture. The
 * whole list is kept in AddInfo.Reserve beside it. Returns null when the input is not such a list
 * or when no item is selected.
 */
using System;
using System.Collections.Generic;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;
using System.Windows.Threading;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon.ServerConfig;
using AddinService.Model;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Enum.Resource;
using AddinService.Model.Resource;
using AddinService.Model.BusinessModel;


namespace RalmeNix.Courseware.ResourceInfoConverter
{
    /// <summary>
    /// 图片列表转换器
    /// </summary>
    public class PictureInfoListConverter : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            var pictures = value as List<PictureInfo>;
            if (pictures == null) return null;

            PictureInfo resourceDetails = null;
            // The loop does not stop at the first match, so when several items are selected the
            // last one wins. Null items are skipped.
            foreach (var item in pictures)
            {
                if (item == null) continue;
                if (!item.IsSelected) continue;

                resourceDetails = item;
            }

            if (resourceDetails == null) return null;


            // When EncryptStates is null, encryption falls back to no decryption. TypeFile is
            // always PNG whatever Format says. An empty RemoteUrl gives an empty Uri instead of a
            // server lookup, so no server call is made for it.
            var resourceInfo = new ResourceInfo()
            {
                EncryptInfo = new ResourceEncryptInfo() { ContentKey = resourceDetails.ContentKey, EncryptState = ((resourceDetails.EncryptStates == null ? ResourceEncryptStatus.GetNotDecryption() : ResourceEncryptStatus.GetANewStatus(resourceDetails.EncryptStates)))},
                Title = resourceDetails.PictureTitle,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = resourceDetails.Format,
                    TypeFile = FormatType.PNG,
                    TypeHot = resourceDetails.HotType,
                },
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = false,
                    Uri = string.IsNullOrEmpty(resourceDetails.RemoteUrl) ? string.Empty : ServerUriService.GetServerUriByRelativePathOrFileId(resourceDetails.RemoteUrl)
                },
                Id = resourceDetails.ContentID,
                No = resourceDetails.ContentNo,
                AddInfo = new ResourceAddInfo()
                {
                    Reserve = pictures
                },                
            };

            resourceInfo.SubContentType = resourceDetails.SubContentType;

            return resourceInfo;
        }

        public Type GetBeforeConvertType()
        {
            return typeof(List<PictureInfo>);
        }

        public void Dispose()
        {
        }
    }
}
