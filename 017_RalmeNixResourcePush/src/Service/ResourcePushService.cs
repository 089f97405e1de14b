/*
 * Uploads a local file, registers it on the server as the user's own material, and pushes it to
 * the main window. PushLocalFile records the path and completion callback and derives the name,
 * extension and title. It then checks pad format support and the file limits in CheckFile before
 * DoUpload starts the upload. OnDataComplete receives the result, stores the MD5 and calls
 * AddContent, which builds the request through GetAddMyContentReq and CheckContentType, pushes the
 * new resource and submits a usage record. The file fields and _completeCallback are shared across
 * these steps, and the ending paths call the callback and then clear it.
 */
using System;
using AddinService.Interface.ResourcePush;
using System.Windows;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.UIResources.Enums;
using RalmeNix.GlobalLanguage;
using System.Globalization;
using RalmeNix.Utils;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Model.Resource;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using System.Collections.Generic;
using NorteTra.AiPlayer.AvCore;

namespace RalmeNix.ResourcePush.Service
{
    /// <summary>
    /// 推送资源
    /// </summary>
    public class ResourcePushService : IResourcePushService
    {
        #region 属性
        /// <summary>
        /// 文件路径
        /// </summary>
        public String FilePath { set; get; }
        /// <summary>
        /// 文件标题
        /// </summary>
        public String FileTitle { set; get; }
        /// <summary>
        /// 文件名称
        /// </summary>
        public String FileName { set; get; }
        /// <summary>
        /// 文件格式
        /// </summary>
        public String Format { set; get; }
        /// <summary>
        /// md5
        /// </summary>
        public String Md5 { set; get; }
        /// <summary>
        /// 推送结果状态
        /// </summary>
        public String PushResult { set; get; }
        #endregion
        
        /// <summary>
        /// 推送本地文件
        /// </summary>
        /// <param name="strFilePath">推送本地文件路径</param>
        /// <param name="progressCallback">上传进度回调(0 开始，100 结束)</param>
        /// <param name="completeCallback">上传完成回调</param>
        /// <returns>文件上传服务</returns>
        public IUpLoadService PushLocalFile(String strFilePath, Action<double> progressCallback, Action<bool> completeCallback)
        {
            // FilePath is set first because CheckFile, DoUpload and AddContent all read it, and
            // CheckFile may replace it with a compressed copy.
            FilePath = strFilePath;
            // A null callback leaves any earlier stored callback in place.
            if (completeCallback != null)
            {
                _completeCallback = completeCallback;
            }
            FileName = FileUtils.GetFileName(strFilePath);
            Format = FileUtils.GetFileExtNonePoint(strFilePath);
            FileTitle = FileUtils.GetFileNameNoneExt(strFilePath);
            // A title over 128 bytes falls back to the file name, extension included, cut to 128
            // characters. Substring counts characters, so the result can still exceed 128 bytes.
            // For a 200-character name, the title becomes its first 128 characters.
            if(StringUtils.GetBytesLength(FileTitle) > 128)
            {
                FileTitle = FileName.Substring(0, Math.Min(FileName.Length, 128));
            }

            // The pad format check runs before CheckFile and uses the extension without its dot.
            if (!BusinessFactory.GetInstance().GetPushResourceService().IsPadSupportFormat(Format))
            {
                // A rejected format ends the operation: the callback gets false once and is
                // cleared, and null tells the caller that no upload was started.
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourcePush_PushMeterialMsg3"),
                   MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                if (_completeCallback != null)
                {
                    _completeCallback(false);
                    _completeCallback = null;
                }
                return null;
            }

            // 2 文件限制
            if (CheckFile())
            {
                // On success the caller gets the running upload service; the outcome arrives later
                // through OnDataComplete.
                return DoUpload(progressCallback);
            }

            // CheckFile has already shown its own message for the failure, so only the callback is
            // reported here.
            if (_completeCallback != null)
            {
                _completeCallback(false);
                _completeCallback = null;
            }
            return null;
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure, showing a message and returning
        /// false: empty file, unsupported type, size over the configured limit, unreadable file.
        /// When all checks pass, a non-GIF image is compressed, and FilePath may then point to the
        /// compressed copy.
        /// </summary>
        private bool CheckFile()
        {
            string extension = FileUtils.GetFileExtNonePoint(FilePath).ToLower();

            // 文件大小限制
            if (FileUtils.GetFileSizeByKb(FilePath) <= 0)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourcePush_PushMeterialMsg5"), 
                    MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                return false;
            }

            // 文件类型限制
            if (!FileUtils.CanSupportFileType(FilePath))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourcePush_PushMeterialMsg3"), 
                    MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                return false;
            }
                
            // 文件大小限制
            int limitedSize = BusinessFactory.GetInstance().GetUploadFileSizeConfigService().GetLimitedSize(extension, false);
            // The limit is compared in megabytes: with a configured limit of 20, a 25 MB file
            // fails and the message shows 20.
            if(FileUtils.GetFileSizeByMb(FilePath) > limitedSize)
            {
                MsgBoxService.ShowMsg(String.Format(LanguageFactory.GetStringByKey("ResourcePush_PushMeterialMsg4"), limitedSize),
                    MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                return false;
            }
            
            // FullName turns a relative path into an absolute one before the readability check.
            string strPath = new System.IO.FileInfo(FilePath).FullName;
            if (!FileUtils.IsCanRead(strPath))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_FileOccupied"), 
                    MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                return false;
            }

            // 图片压缩
            ImageCompressUtils.ImageType imageType = ImageCompressUtils.GetImageType(extension);
            // GIFs and non-image files are left as they are. For other images the size limit is
            // passed to the compressor, and FilePath changes only when compression reports
            // success, so Format and FileName still describe the original file.
            if (imageType != ImageCompressUtils.ImageType.Gif && imageType != ImageCompressUtils.ImageType.None)
            {
                string compressPath = null;
                string saveDir = SystemConstValue.CURRENT_PATH + "temp";
                if (ImageCompressUtils.CompressImage(FilePath, imageType, limitedSize, saveDir, ref compressPath))
                {
                    FilePath = compressPath;
                }
            }

            return true;
        }

        /// <summary>
        /// Both callbacks are hooked before UpFile is called, so they are in place when the upload
        /// starts.
        /// </summary>
        private IUpLoadService DoUpload(Action<double> progressCallback)
        {
            // 上传路径
            string uploadPath = ServerUriService.HttpUploadPath;
            // 开始上传
            IUpLoadService upLoadService = BusinessFactory.GetInstance().GetUpLoadService();
            //回调注册
            upLoadService.OnDataComplete = OnDataComplete;
            //进度条回调注册
            upLoadService.OnDataProcess = delegate(float f, long s, long e)
            {
                // Only the float argument is forwarded, widened to double; the two long arguments
                // are ignored.
                if (progressCallback != null)
                {
                    progressCallback(f);
                }
            };
            //开始上传
            upLoadService.UpFile(uploadPath, FilePath, true, true);

            return upLoadService;
        }

        /// <summary>
        /// 上传回调
        /// </summary>
        /// <param name="result">上传结果</param>
        /// <param name="fileUpRsp">返回响应模型</param>
        /// <param name="errMsgException">错误消息模型</param>
        private void OnDataComplete(bool result, FileUpRsp fileUpRsp, Exception errMsgException)
        {
            // Success needs a true result and a non-null succFiles map; anything else takes the
            // failure branch.
            if (result && fileUpRsp != null && fileUpRsp.succFiles != null)
            {
                //更新界面操作
                DispatcherUtils.Invoke(() =>
                {
                    // PushResult and Md5 are set before AddContent is called, because
                    // GetAddMyContentReq copies Md5 into the request's file entry.
                    PushResult = LanguageFactory.GetStringByKey("ResourcePush_UploadSuccess");
                    // md5值
                    Md5 = fileUpRsp.fileMd5;

                    // The break means only the first uploaded file is registered. With an empty
                    // succFiles the loop body does not run, so AddContent and its callback call
                    // are skipped.
                    foreach (string succFileName in fileUpRsp.succFiles.Values)
                    {
                        // 添加到我的素材
                        result = AddContent(succFileName);
                        break;
                    }
                    // The popup shows the upload-success text whatever AddContent returned.
                    MsgBoxService.ShowPopupMsg(PushResult, true);
                });
            }
            else
            {
                // On failure the callback gets false once, then the import-failed text is shown
                // followed by the exception message, or by nothing extra when there is no
                // exception.
                if (_completeCallback != null)
                {
                    _completeCallback(false);
                    _completeCallback = null;
                }
                //上传失败
                string strErrorMsg = errMsgException == null ? string.Empty : errMsgException.Message;

                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ImportFailed") + strErrorMsg,
                    MsgButton.OK, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
            }
        }

        /// <summary>
        /// 添加到我的素材
        /// </summary>
        /// <param name="ftpUrl"></param>
        /// <returns>是否上传成功</returns>
        private bool AddContent(string ftpUrl)
        {
            // An empty FilePath returns false before the service call and without calling the
            // completion callback.
            if (String.IsNullOrEmpty(FilePath))
            {
                return false;
            }

            bool result = false;
            // Audio and video files are marked as streams on the pushed resource.
            bool isStreamFile = FileUtils.IsAudio(FilePath) || FileUtils.IsVideo(FilePath);
            // 调用服务接口
            IService<AddAndModifyContentReq, AddAndModifyContentResp> addContentService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>();
            AddAndModifyContentResp addMyContentResp;
            string strErrMsg;
            AddAndModifyContentReq addMyContentReq = GetAddMyContentReq(ftpUrl);
            // Only a successful GetJsonData builds and pushes the resource; on failure result
            // stays false and the callback still receives it.
            if (addContentService.GetJsonData(addMyContentReq, out addMyContentResp, out strErrMsg, true))
            {
                // The new resource takes its id and number from the server response, its extension
                // and title from the request just sent, and its Uri from the uploaded file's
                // address.
                ResourceInfo resourceInfo = new ResourceInfo()
                {
                    Id = addMyContentResp.contentId,
                    No = addMyContentResp.contentNo,
                    AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,

                    TypeInfo = new ResourceTypeInfo()
                    {
                        FileExtension = addMyContentReq.content.fileList[0].format,
                        TypeHot = HotType.Diy,
                    },
                    Title = addMyContentReq.content.keyword,
                    UriInfo = new ResourceUriInfo()
                    {
                        IsStream = isStreamFile,
                        Uri = ftpUrl,
                    },
                };
                // 推送UI界面
                new CommonUIControl.PushManger.PushService().PushResource(resourceInfo, ContextService.AddInDataCtx, Application.Current.MainWindow, true, false);

                //添加推送资源使用记录
                IRecordCommonService service = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                // The usage record request comes prefilled from the service; its first entry gets
                // the new content id and resource type "5".
                var useRecordCommonReq = service.GetReq(JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.PushResource);
                useRecordCommonReq.useRecordList[0].resourceId = addMyContentResp.contentId;
                useRecordCommonReq.useRecordList[0].resourceType = "5";//功能:我的素材
                service.SubmitRecordCommon(JsonModel.DataAcquisition.SubmitUseRecordCommon.RecordCommonType.PushResource, useRecordCommonReq);

                result = true;
            }

            // The callback receives the final result once and is then cleared, so a later push has
            // no callback unless a new one is passed.
            if (_completeCallback != null)
            {
                _completeCallback(result);
                _completeCallback = null;
            }
            return result;
        }

        /// <summary>
        /// rc中，更新状态，推送后完成回调
        /// </summary>
        private Action<bool> _completeCallback;

        /// <summary>
        /// 添加到我的素材时候的请求体
        /// </summary>
        /// <param name="ftpFileUrl">素材的上传后的FTP地址</param>
        /// <returns></returns>
        private AddAndModifyContentReq GetAddMyContentReq(string ftpFileUrl)
        {
            // bookId and catalogId stay null unless a current courseware exists.
            AddAndModifyContentReq contentReq = new AddAndModifyContentReq()
            {
                content = new Content()
                {
                    encryptStatus = "1",
                    status = "1",
                },
                bookId = null,
                catalogId = null
            };

            // AddInDataCtx is never null, so this test depends only on CurrentCourseware; each
            // read of AddInDataCtx also refreshes it from the host context.
            if (ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.CurrentCourseware != null)
            {
                contentReq.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                contentReq.catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
            }

            //检查文件类型
            string fileformat;
            string contentType;
            string subContentType;
            string subMediaFormat;
            // CheckContentType works from Format, the original extension, not from the possibly
            // compressed FilePath.
            CheckContentType(Format, out contentType, out fileformat, out subContentType, out subMediaFormat);
            contentReq.content.contentType = contentType;
            contentReq.content.subContentType = subContentType;
            contentReq.content.subMediaFormat = subMediaFormat;
            contentReq.content.mediaformat = fileformat;
            contentReq.content.shareing = "1";//暂时默认为1（分享）
            contentReq.content.keyword = FileTitle;
            contentReq.content.description = FileTitle;
            contentReq.content.name = FileTitle;
            contentReq.content.status = null;
            contentReq.content.languageId = null;
            contentReq.content.publisherList = null;
            contentReq.content.knowledgeList = null;
            // The content is marked for both student and teacher objects.
            contentReq.content.objectList = new List<ObjectInfo>()
            {
                new ObjectInfo() { objectType = "STUDENT" },
                new ObjectInfo() { objectType = "TEACHER" },
            };
            contentReq.content.encryptStatus = "1";
            if (ContextService.AddInDataCtx != null)
            {
                // author and authorCompany come from the logged-in user; the teaching fields are
                // filled only when UserTeachingInfo is present.
                contentReq.content.author = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                contentReq.content.authorCompany = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.topOrgId;

                if (ContextService.AddInDataCtx.UserTeachingInfo != null)
                {
                    contentReq.content.subjectId = ContextService.AddInDataCtx.UserTeachingInfo.subjectid;
                    contentReq.content.term = ContextService.AddInDataCtx.UserTeachingInfo.term;
                    contentReq.content.grade = ContextService.AddInDataCtx.UserTeachingInfo.grade;
                    contentReq.content.schoolSection = ContextService.AddInDataCtx.UserTeachingInfo.paragraphid;
                }
                contentReq.content.scheduleId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.scheduleId;
            }

            // size is read from FilePath, so after image compression it is the compressed file's
            // size, written with invariant culture; localPath carries the uploaded file's address.
            ContentFile contentFile = new ContentFile()
            {
                type = "1",
                format = Format,
                fileName = FileTitle,
                size = FileUtils.GetFileSize(FilePath).ToString(CultureInfo.InvariantCulture),
                localPath = ftpFileUrl,//上传时候，本地路径传成素材的FTP路径了
                fileMd5 = Md5
            };

            //音视频添加时长
            if (FileUtils.IsAudio(FileName) || FileUtils.IsVideo(FileName))
            {
                // The audio or video length is read by opening the file in AvImpl; the type test
                // uses FileName, while the player opens FilePath.
                AvImpl av = new AvImpl();
                av.Open(FilePath, 0, 0);
                double duration = av.GetDuration();
                av.Close(1);
                // Convert.ToInt32 rounds to the nearest whole number, with halves going to the
                // even one: 12.5 becomes 12 and 13.5 becomes 14; negative results are stored as 0.
                int tempDuration = Convert.ToInt32(duration);
                tempDuration = tempDuration < 0 ? 0 : tempDuration;
                contentFile.duration = tempDuration.ToString(CultureInfo.InvariantCulture);
            }

            contentReq.content.fileList = new List<ContentFile>() { contentFile };
            return contentReq;
        }
        /// <summary>
        /// Maps an extension, ignoring case, to the request's content type, media format,
        /// sub-content type and sub-media format codes. For example, "PNG" becomes "png" and yields
        /// "4", "IMG", "40003" and "3". ppt, pptx, xls, xlsx, zip and pdf all share the APPLICATION
        /// codes. Unknown or empty extensions get contentType "4" and empty strings for the rest.
        /// </summary>
        private void CheckContentType(string fileformat, out string contentType, out string mediaformat, out string subContentType, out string subMediaFormat)
        {
            if (!String.IsNullOrEmpty(fileformat))
            {
                switch (fileformat.ToLower())
                {
                    case "txt":
                    case "doc":
                    case "docx":
                        contentType = "4";
                        subContentType = "40001";
                        subMediaFormat = "2";
                        mediaformat = "TEXT";
                        break;
                    case "jpg":
                    case "png":
                    case "bmp":
                    case "gif":
                    case "jpeg":
                        contentType = "4";
                        subContentType = "40003";
                        subMediaFormat = "3";
                        mediaformat = "IMG";
                        break;
                    case "ppt":
                    case "pptx":
                        contentType = "2";
                        subContentType = "20001";
                        subMediaFormat = "8";
                        mediaformat = "APPLICATION";
                        break;
                    case "swf":
                    case "zhtml":
                        contentType = "4";
                        subContentType = "40008";
                        subMediaFormat = "4";
                        mediaformat = "ANIMATION";
                        break;
                    case "mp3":
                        contentType = "4";
                        subContentType = "40011";
                        subMediaFormat = "5";
                        mediaformat = "AUDIO";
                        break;
                    case "mp4":
                    case "flv":
                    case "3gp":
                        contentType = "4";
                        subContentType = "40012";
                        subMediaFormat = "6";
                        mediaformat = "VIDEO";
                        break;
                    case "xls":
                    case "xlsx":
                    case "zip":
                    case "pdf":
                        contentType = "2";
                        subContentType = "20001";
                        subMediaFormat = "8";
                        mediaformat = "APPLICATION";
                        break;
                    default:
                        contentType = "4";
                        subContentType = string.Empty;
                        subMediaFormat = string.Empty;
                        mediaformat = string.Empty;
                        break;
                }
            }
            else
            {
                contentType = "4";
                subContentType = string.Empty;
                subMediaFormat = string.Empty;
                mediaformat = string.Empty;
            }
        }
    }
}
