/*
 * Turns a MessageReport answer into a ResourceInfo that the resource framework can open, and
 * reports MessageReport as the type it accepts. Convert takes the file extension from the report's
 * userAnswer, asks the resource type service for its format, and builds the type, encryption and
 * URI details. It keeps the original report in AddInfo.Reserve and fills in a server URI from
 * UserAnswer when that value is present. Dispose has nothing to release.
 */
using System;
using AddinService.Enum.Resource;
using RalmeNix.BusinessCommon;
using AddinService.Interface.Resource.Other;
using RalmeNix.BusinessCommon.ServerConfig;
using MelroRex.LaunchUtils;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.JsonModel.PushResource.GetContentPutAnswer;


namespace RalmeNix.ResourcePush.ResourceConverter
{
    /// <summary>
    /// MessageReport转ResourceInfo
    /// </summary>
    public class MessageReportConverter : IResourceInfoConverter, IResourcePart
    {
        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        { }

        /// <summary>
        /// 转化值
        /// </summary>
        /// <param name="value">消息类</param>
        /// <returns>转化后</returns>
        public ResourceInfo Convert(object value)
        {
            var userAnswer = value as MessageReport;
            // Anything that is not a MessageReport, or one without userAnswer, gives null instead
            // of a resource.
            if (userAnswer == null || userAnswer.userAnswer == null)
            {
                return null;
            }
            //文件类型
            string fileExt = FileUtils.GetFileExtNonePoint(userAnswer.userAnswer);
            FormatType formatType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(fileExt);
            // Text formats become StudentText and every other format becomes StudentFile; the
            // title is the file name from userAnswer without its extension.
            ResourceInfo resourceInfo =
                new ResourceInfo
                {
                    TypeInfo =
                        new ResourceTypeInfo
                        {
                            TypeHot = formatType == FormatType.Text ? HotType.StudentText : HotType.StudentFile,
                            FileExtension = fileExt,
                            TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(fileExt)
                        },
                    //附加字段
                    AddInfo = new ResourceAddInfo
                    {
                        Reserve = userAnswer
                    },
                    //加密信息
                    EncryptInfo = new ResourceEncryptInfo
                    {
                        EncryptState = ResourceEncryptStatus.GetNotDecryption()
                    },
                    UriInfo = new ResourceUriInfo()
                    {
                        IsStream = false,
                    },
                    Title = FileUtils.GetFileNameNoneExt(userAnswer.userAnswer)
                };

            // The URI is set only when UserAnswer has text; otherwise UriInfo has no Uri and stays
            // marked as non-stream.
            if (!string.IsNullOrEmpty(userAnswer.UserAnswer))
            {
                resourceInfo.UriInfo.Uri = ServerUriService.GetServerUriByRelativePathOrFileId(userAnswer.UserAnswer);
            }


            return resourceInfo;
        }

        /// <summary>
        /// 获取资源转化之前的类型
        /// </summary>
        /// <returns>类型</returns>
        public Type GetBeforeConvertType()
        {
            return typeof(MessageReport);

        }

    }
}
