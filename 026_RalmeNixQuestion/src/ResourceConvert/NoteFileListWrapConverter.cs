/*
 * Converts a NoteFileListWrap, which is a note file plus its owning question id and
 * SubContentType, into a video ResourceInfo for the resource flow. It follows the same path as the
 * plain note-file converter: stream URI or server URI, unencrypted state, 视频 show type and 音视频 hot
 * type. It also copies QuestionId into Id and carries SubContentType through, so the resource can
 * be traced back to its question. A null wrap, or a wrap whose NoteFileList is null, yields null.
 */
using System;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Interface.Resource.Other;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.Question.Service;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.BusinessCommon;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.ServerConfig;
using AddinService.Enum.Resource;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Enum;

namespace RalmeNix.Question.ResourceConvert
{
    public class NoteFileListWrapConverter : IResourceInfoConverter
    {
        /// <summary>
        /// The converter owns nothing disposable, so this is empty.
        /// </summary>
        public void Dispose()
        {
                
        }

        public ResourceInfo Convert(object value)
        {
            var item = value as NoteFileListWrap;
            // Both checks come before any member access; everything below reads through
            // item.NoteFileList.
            if (item == null||item.NoteFileList==null)
            {
                return null;
            }
            string uri;
            var isStream = false;
            // Streaming needs a non-empty stream path and a run type other than 演示版; otherwise the
            // local path or file id is resolved to a server URI.
            if (!string.IsNullOrEmpty(item.NoteFileList.streamPath)&& ContextService.AddInDataCtx.RunType!=AddinService.Enum.RunType.演示版)
            {
                isStream = true;
                var ext = FileUtils.GetFileExtNonePoint2(item.NoteFileList.filename);
                // For streaming, an extension-less file name is looked up as "mp4". For example, a
                // file named "lesson" gets format type GetFormatTypeByExt("mp4") instead of a
                // lookup on an empty string.
                if (string.IsNullOrEmpty(ext))
                {
                    ext = "mp4";
                }
                var fileType = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext);
                uri = ServerUriService.GetStreamUri(null, item.NoteFileList.streamPath, fileType);
            }
            else
            {
                uri = ServerUriService.GetServerUriByRelativePathOrFileId(item.NoteFileList.localpath);
            }
            // The extension is taken again from the raw file name, so FileExtension applies its
            // own "mp4" fallback independently of the stream branch above.
            var extName = FileUtils.GetFileExtNonePoint2(item.NoteFileList.filename);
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
                        BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByPath(item.NoteFileList.filename)
                    ,
                    FileExtension = string.IsNullOrEmpty(extName)?"mp4":extName
                },
                Title = item.NoteFileList.filename
                , Id = item.QuestionId
                , SubContentType = item.SubContentType,
            };
        }

        public Type GetBeforeConvertType()
        {
            return typeof(NoteFileListWrap);
        }
    }
}
