/*
 * Converts a mind-map detail response into an unencrypted Course ResourceInfo whose file is
 * flagged for download again, with the absolute URI and MD5 taken from the response. Input of any
 * other type yields null.
 */
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using RalmeNix.MindMap.Model;
using System;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessCommon;

namespace RalmeNix.MindMap.ResourceConvert
{
    /// <summary>
    /// 思维导图详细类转换类
    /// </summary>
    public class MindMapDetailConverter : IResourceInfoConverter, IResourcePart, IDisposable
    {
        #region IResourceInfoConverter 成员

        public AddinService.Model.Resource.ResourceInfo Convert(object value)
        {
            var msg = value as RalmeNix.JsonModel.MindMap.getMindMapDetail.GetMindMapDetailResp;
            if (msg == null) return null;

            var uri=ServerUriService.GetServerUriByRelativePathOrFileId(msg.sourceFilePath);//取得绝对路径

            ResourceInfo info = new ResourceInfo()
            {
                Id = msg.mindMapId,//思维导图ID
                EncryptInfo = new ResourceEncryptInfo() { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = msg.format,
                    TypeHot = HotType.Course,//思维导图类型
                    TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByPath(msg.sourceFilePath)//文件格式类型
                },
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = false,
                    Uri = uri,
                    NeedReDownLoad = true,
                    Md5Code = msg.mindMapMD5
                },
             
            };
            // An empty format from the server falls back to the extension that
            // GetFileExtNonePoint2 derives from sourceFilePath. A non-empty format is kept as
            // given.
            if (string.IsNullOrEmpty(info.TypeInfo.FileExtension))
            {
                 info.TypeInfo.FileExtension = MelroRex.LaunchUtils.FileUtils.GetFileExtNonePoint2(msg.sourceFilePath);
            }
            return info;
        }

        public Type GetBeforeConvertType()
        {
            // Names the response type that Convert accepts; an instance of any other type makes
            // Convert return null.
            return typeof(JsonModel.MindMap.getMindMapDetail.GetMindMapDetailResp);
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
           
        }
        #endregion
    }
}
