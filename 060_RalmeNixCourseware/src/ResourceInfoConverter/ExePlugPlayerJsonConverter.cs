/*
 * Turns an exePlugPlayerJson object into a ResourceInfo that a player can open. The file extension
 * and format are derived from the path, rtmp paths are marked as streams, and encryption is set to
 * need no decryption. For epub entries the path is read as a semicolon-separated list: each item
 * becomes a PictureInfo stored in AddInfo.Reserve, and the first item becomes the main URI.
 * GetBeforeConvertType reports the input type this converter accepts.
 */
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.BusinessModel;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;
using System;
using System.Collections.Generic;
using WpfWebControl.model;
using System.Windows;
using AddinService.Model.BusinessModel.HotPointFile;
using HotFileInfo = AddinService.Model.BusinessModel.HotPointFile.HotFileInfo;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.Courseware.ResourceInfoConverter
{
    /// <summary>
    /// 数据转换:外部播放器数据转换为资源信息
    /// </summary>
    public class ExePlugPlayerJsonConverter : IResourceInfoConverter , IDisposable
    {
        public void Dispose()
        {
          
        }

        /// <summary>
        /// Returns null when value is not an exePlugPlayerJson. filePath must be non-null, because
        /// ToLower is called on it below.
        /// </summary>
        public ResourceInfo Convert(object value)
        {
            var exeObj = value as exePlugPlayerJson;

            if (exeObj == null)
            {
                return null;
            }

            string fileUrl = exeObj.filePath;

            // The http check ignores case. For such paths the extension and format come from the
            // filePath query value rather than from the page address, so a query value of a/b.mp4
            // yields mp4. Uri still keeps the full original string.
            if (exeObj.filePath.ToLower().StartsWith("http"))
                fileUrl = UriHelper.GetQueryString(exeObj.filePath)["filePath"];

            var resourceInfo = new ResourceInfo()
            {
                ResourceDetails = null,
                Title = exeObj.fileName,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = FileUtils.GetFileExtNonePoint(fileUrl),
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(FileUtils.GetFileExtNonePoint(fileUrl)),
                    TypeHot = AddinService.Enum.Resource.HotType.OpenExUrl
                },
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = exeObj.filePath.StartsWith("rtmp"),
                    Uri = exeObj.filePath
                },
                EncryptInfo = new ResourceEncryptInfo() { EncryptState = ResourceEncryptStatus.GetNotDecryption() }
            };

            // Epub entries join several picture paths with ';' in filePath. For example,
            // 'a.png;b.png' gives two PictureInfo entries, each with a fresh Guid-named local path
            // under the temp data folder, and Uri becomes 'a.png'.
            if (exeObj.type == EpubResourceType.epub)
            {
                resourceInfo.TypeInfo.TypeFile = FormatType.Epub;
                var picLocalList = exeObj.filePath.Split(';');
                var pictureList = new List<PictureInfo>();
                foreach (var picLocal in picLocalList)
                {
                    pictureList.Add(new PictureInfo() { RemoteUrl = picLocal, PictureUri = RalmeNix.BusinessCommon.ConstValue.SystemConstValue.TEMP_DATA_PATH + @"/" + Guid.NewGuid() });
                }
                if (picLocalList.Length > 0)
                {
                    resourceInfo.UriInfo.Uri = picLocalList[0];
                }
                resourceInfo.AddInfo = new ResourceAddInfo();
                resourceInfo.AddInfo.Reserve = pictureList;
            }

            return resourceInfo;
        }


        public Type GetBeforeConvertType()
        {
            return typeof(exePlugPlayerJson);
        }
    }
}
