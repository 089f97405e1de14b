/*
 * Turns a Resource wrapping a dropResource record into a ResourceInfo for the resource flow,
 * copying ids, title, encryption, type and URI details field by field. The hot type and file
 * format are resolved through the resource type service. ServerUriService builds the download URI,
 * choosing a stream URI or a record-download URI by the stream flag set earlier in the same
 * method. GetBeforeConvertType reports Resource as the input type Convert expects.
 */
using System;
using System.Windows;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessCommon;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using RalmeNix.Core;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using RalmeNix.Paper.Language;
using RalmeNix.Paper.ViewModel.StudentPaperResult;
using RalmeNix.JsonModel.Paper.MantainAutoGroup;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using AddinService.Model.Paper;
using RalmeNix.JsonModel.Enum;
using RalmeNix.UIResources.Enums;
using RalmeNix.UIResources;
using AddinService.Interface.ResourceFlow.Component;
namespace RalmeNix.Paper.ResourceConvert
{
    class FileInfoConvert : IResourceInfoConverter
    {
        #region IDisposable Members

        /// <summary>
        /// Empty: the converter holds no resources of its own.
        /// </summary>
        public void Dispose()
        {

        }

        #endregion

        #region IResourceInfoConverter Members

        /// <summary>
        /// The ResourceInfo is built in one initializer with ResourceDetails left null and an empty
        /// ResourceAddInfo; IsStream is true only when isStreamFile equals the string form of
        /// BooleanEnum.NotBoolean, and IsSynced is true when UnSyncTimes is zero or below.
        /// </summary>
        public AddinService.Model.Resource.ResourceInfo Convert(object value)
        {
            //定义需要用到的模板
            Resource resource = value as Resource;
            // Any other input type, a missing dropResource or a null subContentType yields null
            // instead of a ResourceInfo, since the hot type lookup below calls ToString on
            // subContentType.
            if (resource == null 
                || resource.dropResource == null 
                || resource.dropResource.subContentType == null)
            {
                return null;
            }
            //根据资源类型，获取热点类型。
            HotType tempHotType = BusinessFactory.GetInstance().
                        GetResourceTypeService().GetHotTypeBySubContentType(
                        resource.dropResource.subContentType.ToString(
                            System.Globalization.CultureInfo.InvariantCulture));
            //构建一个附加信息。
            ResourceAddInfo tempResourceAddInfo =
                    new ResourceAddInfo();
            //构建一个资源信息。
            ResourceInfo returnvalue = new ResourceInfo()
            {
                AuthorId = resource.dropResource.creator,
                Id = resource.dropResource.resourcesId,
                No = resource.dropResource.contentNo,
                //上面三个属性要进行包含到里面来
                AddInfo = tempResourceAddInfo,
                EncryptInfo = new ResourceEncryptInfo()
                {
                    EncryptState =
                        ResourceEncryptStatus.GetANewStatus(
                            resource.dropResource.isEncrypt),
                    //是否加密
                    ContentKey = resource.dropResource.contentKey
                    //加密串
                },
                ResourceDetails = null,
                Title = resource.dropResource.resourcesName,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = resource.dropResource.format,
                    TypeFile = BusinessFactory.GetInstance().
                    GetResourceTypeService().
                    GetFormatTypeByExt(resource.dropResource.format),
                    TypeHot = tempHotType

                },
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = resource.dropResource.isStreamFile
                    == EnumUtils.EnumToString(
                        BooleanEnum.NotBoolean),
                    //流资源标识
                    Md5Code = resource.dropResource.fileMd5
                    //md5码
                },
                SubContentType = resource.dropResource.subContentType,
                IsSynced = resource.dropResource.UnSyncTimes <= 0
            };
            //根据资源是否流资源设置uri
            if (returnvalue.UriInfo.IsStream)
            {
                // The format type is looked up again here from the same format string, for use in
                // the stream URI.
                FormatType formatResource = 
                    BusinessFactory.GetInstance().
                    GetResourceTypeService().GetFormatTypeByExt(
                    resource.dropResource.format);
                // Stream resources get their URI from fileId, streamUrl and the format type.
                returnvalue.UriInfo.Uri = RalmeNix.BusinessCommon.ServerConfig.
                    ServerUriService.GetStreamUri(
                    resource.dropResource.fileId,
                    resource.dropResource.streamUrl,
                    formatResource);
            }
            else
            {
                // Other resources get a URI from fileId and contentNo through
                // GetServerUriRecordDownloadTimers.
                returnvalue.UriInfo.Uri =
                    RalmeNix.BusinessCommon.ServerConfig.ServerUriService
                    .GetServerUriRecordDownloadTimers(
                    resource.dropResource.fileId,
                    resource.dropResource.contentNo);
            }
            //返回资源信息
            return returnvalue;
        }

        #endregion

        #region IResourcePart Members

        /// <summary>
        /// Tells the caller that Convert expects a Resource; other values make Convert return null.
        /// </summary>
        public Type GetBeforeConvertType()
        {
            return typeof(Resource);
        }

        #endregion

    }
}
