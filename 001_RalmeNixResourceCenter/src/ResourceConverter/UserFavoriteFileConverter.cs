/*
 * Converts a user favorite entry into a ResourceInfo with encryption and type details but no
 * usable URI: IsStream is false and Uri is empty. Input that is not a UserFavoriteFile gives null,
 * and so does a favorite without a subContentType. No stream or server URI lookup is made.
 */
using System;
using System.CodeDom.Compiler;
using System.Globalization;
using AddinService.Enum.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.ResourceOperate.getFavoriteContentList;

namespace RalmeNix.ResourceCenter.ResourceConverter
{
    ///<summary>
    ///云教室课这里的平台与ls之间的转换器
    ///</summary>
    public class UserFavoriteFileConverter : IResourceInfoConverter
    {
        public ResourceInfo Convert(object value)
        {
            UserFavoriteFile favoriteFile = value as UserFavoriteFile;

            if (favoriteFile == null || favoriteFile.subContentType == null)
            {
                return null;
            }
            // The hot type comes from subContentType in invariant string form.
            var subContentType = BusinessFactory.GetInstance().GetResourceTypeService().GetHotTypeBySubContentType(favoriteFile.subContentType.ToString(CultureInfo.InvariantCulture));

            var addInfo = new ResourceAddInfo();
            // Id comes from objectcode. FileExtension is taken from mediaformat, while TypeFile is
            // looked up from contenttype, so the two come from different fields.
            return new ResourceInfo
            {
                AuthorId = favoriteFile.creator,
                Id = favoriteFile.objectcode,
                No = favoriteFile.contentNo,
                AddInfo = addInfo,
                EncryptInfo = new ResourceEncryptInfo() { EncryptState = ResourceEncryptStatus.GetANewStatus(favoriteFile.isEncrypt), ContentKey = favoriteFile.contentKey },
                ResourceDetails = null,
                Title = favoriteFile.title,
                TypeInfo = new ResourceTypeInfo() { FileExtension = favoriteFile.mediaformat, TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(favoriteFile.contenttype), TypeHot = subContentType },
                UriInfo = new ResourceUriInfo() { IsStream = false, Uri = "" },
                SubContentType = favoriteFile.subContentType,
            };
        }

        /// <summary>
        /// Reports UserFavoriteFile as the input type this converter accepts.
        /// </summary>
        public Type GetBeforeConvertType()
        {
            return typeof(UserFavoriteFile);
        }

        public void Dispose()
        {
        }
    }
}
