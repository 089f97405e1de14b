/*
 * Converts a pushed mind-map message into an unencrypted Course ResourceInfo that is flagged for
 * download again and titled with the map name. Unlike the detail converter, it uses sourceFilePath
 * as the Uri without resolving it to a server address, and it sets no MD5 or file format type.
 */
using System;
using AddinService.Interface.Resource.Other;
using RalmeNix.MindMap.Model;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using AddinService.Enum.Resource;
using AddinService.Model.Xmpp;

namespace RalmeNix.MindMap.ResourceConvert
{
    /// <summary>
    /// 思维导图推送消息转换类
    /// </summary>
    public class MindMapMessageConverter : IResourceInfoConverter, IResourcePart, IDisposable
    {
        #region IResourceInfoConverter 成员

        public void Dispose()
        {
            
        }

        public ResourceInfo Convert(object value)
        {
            MindMapMessage msg = value as MindMapMessage;
            // Any input that is not a MindMapMessage, including null, yields null.
            if (msg == null) return null;
            return new ResourceInfo()
            {
                Id = msg.mindMapId,//思维导图ID
                EncryptInfo = new ResourceEncryptInfo() { EncryptState = ResourceEncryptStatus.GetNotDecryption() },
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = (MelroRex.LaunchUtils.FileUtils.GetFileExtNonePoint(msg.sourceFilePath)),
                    TypeHot = HotType.Course//思维导图类型
                },
                UriInfo = new ResourceUriInfo()
                {
                    IsStream = false,
                    Uri = msg.sourceFilePath,
                    NeedReDownLoad = true
                },
                Title = msg.mindMapName
            };
        }

        public Type GetBeforeConvertType()
        {
            // This type must match the cast in Convert; otherwise inputs routed here would convert
            // to null.
            return typeof(MindMapMessage);
        }

        #endregion
    }
}
