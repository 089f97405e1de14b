/*
 * Turns a GetQuestionAddReq.NoteFileList item into a ResourceInfo that describes an unencrypted
 * resource shown as 视频 with hot type 音视频. GetBeforeConvertType names the input type the converter
 * accepts. When the item has a stream path and the run type is not 演示版, Convert builds a stream
 * URI from that path and the format type of the file's extension. Otherwise it resolves the item's
 * local path into a server URI. Any input that is not a NoteFileList yields null.
 */
using System;
using AddinService.Interface.ResourceFlow.Component;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using AddinService.Interface.Resource.Other;
using AddinService.Model.Resource;
using RalmeNix.Question.Service;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using AddinService.Enum.Resource;
using MelroRex.LaunchUtils;

namespace RalmeNix.Question.ResourceConvert
{
    public class NoteFileListConverter : IResourceInfoConverter
    {
        /// <summary>
        /// The converter holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
                
        }

        public ResourceInfo Convert(object value)
        {
            var item = value as GetQuestionAddReq.NoteFileList;
            if (item == null)
            {
                return null;
            }
            string uri;
            var isStream = false;
            // Both conditions must hold for streaming; in 演示版 a stream path is ignored and the
            // local path is used instead.
            if (!string.IsNullOrEmpty(item.streamPath) && ContextService.AddInDataCtx.RunType != AddinService.Enum.RunType.演示版)
            {
                isStream = true;
                // Unlike the file-name fallback further down, an empty extension is passed
                // unchanged to the format lookup here.
                var ext = FileUtils.GetFileExtNonePoint2(item.filename);
                var fileType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext);
                uri = ServerUriService.GetStreamUri(null, item.streamPath, fileType);
            }
            else
            {
                uri = ServerUriService.GetServerUriByRelativePathOrFileId(item.localpath);
            }
            // The extension is read again for FileExtension, which falls back to "mp4" when it is
            // null or empty, so a file name without an extension is still labelled as mp4.
            var extName = FileUtils.GetFileExtNonePoint2(item.filename);
            return new ResourceInfo()
            {
                UriInfo = new ResourceUriInfo() { IsStream = isStream, Uri = uri }
                , EncryptInfo = new ResourceEncryptInfo() { EncryptState = ResourceEncryptStatus.GetNotDecryption() }
                , ShowType = ResourceShowType.视频
                , TypeInfo = new ResourceTypeInfo()
                {
                    TypeHot = HotType.音视频
                    ,
                    TypeFile =
                        BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByPath(item.filename)
                    ,
                    FileExtension = string.IsNullOrEmpty(extName) ? "mp4" : extName
                },
                Title=item.filename
            };
        }

        public Type GetBeforeConvertType()
        {
            return typeof(GetQuestionAddReq.NoteFileList);
        }
    }
}
