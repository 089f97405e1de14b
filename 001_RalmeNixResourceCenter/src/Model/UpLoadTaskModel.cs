/*
 * Carries one local file through an optional media-conversion step, an upload and registration on
 * the server, and exposes its progress as bindable properties. In the usual order, CheckMediaInfo
 * inspects audio or video and sets Status to MediaConvertering when the file must be converted.
 * MediaConverter then writes a new file under the temp MediaConver folder and points FullName,
 * FileSize and Md5Hash at it. StartUpload looks up the MD5 on the server and either registers the
 * existing server file at once, or uploads through the upload service, whose completion callback
 * registers it through AddContent or SavePicture depending on IsWorks. Results leave through the
 * CheckConverterCompleted and UpLoadCompleted events, both tagged with SessionId, while
 * iConveterPtr is the native conversion context shared by ProgressConvert, CancelConvering and
 * Close.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using AddinService.Enum;
using AddinService.Enum.BusinessFramework;
using AddinService.Enum.ResourceUpload;
using AddinService.EventArgs.CommonUIControl;
using AddinService.EventHandler.BusinessFramework;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.ResourceCenter;
using AddinService.Message;
using AddinService.Model.BusinessFramework;
using NorteTra.AiPlayer.AvCore;
using RalmeNix.BusinessCommon;
using RalmeNix.CommonUIControl.UpLoadResourceModel;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.JsonModel.WorksLibrary.SavePicture;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using RalmeNix.ResourceCenter.Service;
using RalmeNix.Utils;
using System.Threading;

namespace RalmeNix.ResourceCenter.Model
{
    /// <summary>
    /// Most properties are stored through the base class's GetValue/SetValue, keyed by the property
    /// name, while Name keeps its own field and raises its change notice itself.
    /// </summary>
    public class UpLoadTaskModel : ModelBase
    {
        /// <summary>
        /// Used only by AddContent to turn a file format into the content type, media format and
        /// their sub-values sent to the server.
        /// </summary>
        private readonly IUpLoadFileCheckService _upLoadFileCheckService;
        /// <summary>
        /// Kept after StartUpload so that StopUpload, or a later StartUpload, can stop the running
        /// transfer; it stays null when the file was found already on the server.
        /// </summary>
        private IUpLoadService _fileUp;
        /// <summary>
        /// Value returned by GetMediaDetail in CheckMediaInfo; MediaConverter branches on it: 0
        /// tries the plain conversion and falls back to ProgressConvert, 1 and 2 copy the file
        /// unchanged, -1 goes straight to ProgressConvert, and any other value converts nothing.
        /// </summary>
        private int _mediaType;
        /// <summary>
        /// Duration string from the media info (stream first, then container), handed to the
        /// progress-reporting conversion.
        /// </summary>
        private string _mediaDuration;
        private readonly IMediaConverterService ms;
        /// <summary>
        /// Playback length measured in StartUpload; AddContent rounds it into the file record's
        /// duration.
        /// </summary>
        private double _audioOrVideoDuration;
        /// <summary>
        /// Tolerance for recognising the -1 that GetSpeed returns when no time has passed.
        /// </summary>
        private const double Epsilon = 0.000001;
        /// <summary>
        /// Non-zero only between ProgressConvert obtaining the context and one of the release
        /// paths; each release sets it back to IntPtr.Zero so the zero check stops a second free.
        /// </summary>
        private IntPtr iConveterPtr = IntPtr.Zero;
        private readonly object _convertLock = new object();
        /// <summary>
        /// Target folder for converted or copied media; the file name inside it is a new GUID plus
        /// .mp3 or .mp4.
        /// </summary>
        private readonly string MediaConverDir = BusinessCommon.ConstValue.SystemConstValue.TEMP_DATA_PATH + "\\MediaConver";
        /// <summary>
        /// Time of the last speed sample; it starts at the default DateTime, so the first GetSpeed
        /// call divides by a huge elapsed time and reports a speed near 0.
        /// </summary>
        private DateTime _currentTime;
        /// <summary>
        /// Byte count of the previous speed sample.
        /// </summary>
        private double _currentSize1;
        /// <summary>
        /// Byte count of the latest speed sample.
        /// </summary>
        private double _currentSize2;
        /// <summary>
        /// Set by CancelConvering and read once by OnCheckConverterCompleted, which clears it when
        /// turning a failed conversion into the canceled state.
        /// </summary>
        private bool _isCancelConverter;
        private string _name;
        /// <summary>
        /// Catalog placed on the picture record in SavePicture; in AddContent it replaces the
        /// lesson package's catalog unless it equals the empty string.
        /// </summary>
        public string CatalogId;

        /// <summary>
        /// Passed back in both completion events so a listener holding several tasks can tell which
        /// one finished.
        /// </summary>
        public string SessionId
        {
            get { return GetValue<string>("SessionId"); }
            set { SetValue("SessionId", value); }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                // Keeps at most 60 characters, so a 75-character name becomes its first 60; a null
                // value throws here because Length is read.
                _name = value.Length > 60 ? value.Substring(0, 60) : value;
                RaisePropertyChanged("Name");
            }
        }

        public string Format
        {
            get { return GetValue<string>("Format"); }
            set { SetValue("Format", value); }
        }

        public Brush IconBrush
        {
            get { return GetValue<Brush>("IconBrush"); }
            set { SetValue("IconBrush", value); }
        }

        public long FileSize
        {
            get { return GetValue<long>("FileSize"); }
            set { SetValue("FileSize", value); }
        }

        public string DirectoryName
        {
            get { return GetValue<string>("DirectoryName"); }
            set { SetValue("DirectoryName", value); }
        }

        public DateTime CreateTime
        {
            get { return GetValue<DateTime>("CreateTime"); }
            set { SetValue("CreateTime", value); }
        }

        /// <summary>
        /// Moves through the conversion states (MediaConvertering, MediaConvertOK,
        /// MediaConverterFailed, MediaConverterCanceled) and the upload states (NotStart,
        /// Uploading, UploadSucceed, UploadFailed, StopFromUpload).
        /// </summary>
        public UpLoadStatus Status
        {
            get { return GetValue<UpLoadStatus>("Status"); }
            set { SetValue("Status", value); }
        }

        /// <summary>
        /// Read only in UpLoadComplete: true sends the uploaded file to SavePicture, false to
        /// AddContent; the already-on-server path in StartUpload always uses AddContent.
        /// </summary>
        public bool IsWorks
        {
            get { return GetValue<bool>("IsWorks"); }
            set { SetValue("IsWorks", value); }
        }

        public DateTime FileModifyDateTime
        {
            get { return GetValue<DateTime>("FileModifyDateTime"); }
            set { SetValue("FileModifyDateTime", value); }
        }

        public string SourceFilePath
        {
            get { return GetValue<string>("SourceFilePath"); }
            set { SetValue("SourceFilePath", value); }
        }

        public string SourceMd5Hash
        {
            get { return GetValue<string>("SourceMd5Hash"); }
            set { SetValue("SourceMd5Hash", value); }
        }

        /// <summary>
        /// Path of the file that is actually uploaded; after a successful conversion or copy it
        /// points to the new file under MediaConver.
        /// </summary>
        public string FullName
        {
            get { return GetValue<string>("FullName"); }
            set { SetValue("FullName", value); }
        }

        /// <summary>
        /// MD5 of FullName's content, used for the server duplicate check and written into the
        /// content and picture records; recomputed whenever FullName is replaced.
        /// </summary>
        public string Md5Hash
        {
            get { return GetValue<string>("Md5Hash"); }
            set { SetValue("Md5Hash", value); }
        }

        /// <summary>
        /// Text shown during upload, e.g. "25%(120KB/S)".
        /// </summary>
        public string Rate
        {
            get { return GetValue<string>("Rate"); }
            set { SetValue("Rate", value); }
        }

        /// <summary>
        /// Progress from 0 to 100, shared by conversion and upload; both phases reset it to 0
        /// before starting.
        /// </summary>
        public double UpProcess
        {
            get { return GetValue<double>("UpProcess"); }
            set { SetValue("UpProcess", value); }
        }

        public string ProgressTip
        {
            get { return GetValue<string>("ProgressTip"); }
            set { SetValue("ProgressTip", value); }
        }

        public string ErrorTip
        {
            get { return GetValue<string>("ErrorTip"); }
            set { SetValue("ErrorTip", value); }
        }

        /// <summary>
        /// True when CheckIsRepeat found a server file with the same MD5, in which case no transfer
        /// is made.
        /// </summary>
        public bool IsRepeat
        {
            get { return GetValue<bool>("IsRepeat"); }
            set { SetValue("IsRepeat", value); }
        }

        /// <summary>
        /// Server path of the duplicate found by CheckIsRepeat, registered in place of a new
        /// upload.
        /// </summary>
        public string FtpPath
        {
            get { return GetValue<string>("FtpPath"); }
            set { SetValue("FtpPath", value); }
        }

        /// <summary>
        /// True once the file is ready to upload; CheckMediaInfo returns early when it is set, and
        /// AddContent marks audio or video as a stream file only when it is set.
        /// </summary>
        public bool IsMediaConverterSucceed
        {
            get { return GetValue<bool>("IsMediaConverterSucceed"); }
            set { SetValue("IsMediaConverterSucceed", value); }
        }

        /// <summary>
        /// The first entry of each list becomes the subject, term, section, grade and sharing of
        /// the content record; a null value leaves them empty.
        /// </summary>
        public StudyFactorChangedArgs OptionsArgs
        {
            get { return GetValue<StudyFactorChangedArgs>("OptionsArgs"); }
            set { SetValue("OptionsArgs", value); }
        }

        //添加到内容里面去
        public Content ContentInfo { get; set; }

        //添加到作品库里面去
        public PictureInfo SavePictureInfo { get; set; }

        /// <summary>
        /// Raised by OnCheckConverterCompleted with the success flag and SessionId.
        /// </summary>
        public event Action<bool, string> CheckConverterCompleted;

        /// <summary>
        /// Raised by OnUpLoadCompleted with SessionId, the success flag and a message that may be
        /// empty.
        /// </summary>
        public event Action<string, bool, string> UpLoadCompleted;

        /// <summary>
        /// The media converter service is fetched once here and used by every conversion,
        /// inspection and cancel call.
        /// </summary>
        public UpLoadTaskModel()
        {
            _upLoadFileCheckService = new UpLoadFileCheckService();
            _name = string.Empty;
            ms = BusinessFactory.GetInstance().GetmMediaConverterService();
        }

        /// <summary>
        /// 转置
        /// </summary>
        private void ProgressConvert(string detPath,string duration)
        {
            // Gets a fresh native context, which CancelConvering and Close can stop while
            // ConverMediaToStandard is still running.
            iConveterPtr = ms.GetIntPtrConvertContext();
            ProgressTip = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConvertering");
            Status = UpLoadStatus.MediaConvertering;
            // 看转码是否成功,并且判断大小是否为0
            if (ms.ConverMediaToStandard(FullName, detPath,duration, iConveterPtr, ConverterMediaCallback))
            {
                // The context is freed before the output is checked, so it is released on both
                // outcomes.
                lock (_convertLock)
                if (iConveterPtr != IntPtr.Zero)
                {
                    ms.FreeConvertIntPtrContext(iConveterPtr);
                    iConveterPtr = IntPtr.Zero;
                }
                // A successful return is not enough: the output must exist and be non-empty, and
                // then size and MD5 are recomputed so the duplicate check and the records describe
                // the converted file.
                if (File.Exists(detPath) && FileUtils.GetFileSize(detPath) > 0)
                {
                    Status = UpLoadStatus.NotStart;
                    FullName = detPath;
                    FileSize = FileUtils.GetFileSize(detPath);
                    Md5Hash = FileUtils.GetMd5HashFromFile(detPath);
                    IsMediaConverterSucceed = true;
                }
                else
                {
                    Log.Write(Log.LogType.Error, FullName + "转码失败", "", "");
                    Status = UpLoadStatus.MediaConverterFailed;
                }
            }
            else
            {
                // Same release as the success branch, after which the conversion is reported as
                // failed.
                lock (_convertLock)
                if (iConveterPtr != IntPtr.Zero)
                {
                    ms.FreeConvertIntPtrContext(iConveterPtr);
                    iConveterPtr = IntPtr.Zero;
                }
                Status = UpLoadStatus.MediaConverterFailed;
            }
        }

        /// <summary>
        /// Progress callback from the native conversion: both times are turned into whole seconds,
        /// e.g. "00:01:30" of "00:03:00" gives 90 / 180 = 50%.
        /// </summary>
        private void ConverterMediaCallback(string pszfilefullpath, string pszcurduration, string pszcountduration, IntPtr ptag)
        {
            double current = TimeToDouble(pszcurduration);
            double count = TimeToDouble(pszcountduration);
            string tips = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConvertering")+ ": {0}%";
            // A zero total is skipped, so there is never a division by zero.
            if(Math.Abs(count)<0.00000001)
            {
                return;
            }

            // A zero position is also skipped, so progress stays as it was until the converter
            // reports a real time.
            if (Math.Abs(current) < 0.00000001)
            {
                return;
            }
 
            int percent = (int)((current / count)*100);
            UpProcess = percent;
            ProgressTip = string.Format(tips, percent);
        }

        /// <summary>
        /// Asks the server for files with this MD5; the first entry's path and format are taken and
        /// it returns true, while an empty list, a failed request or an exception returns false, so
        /// the caller goes on to a normal upload.
        /// </summary>
        private bool CheckIsRepeat()
        {
            try
            {
                ResourceRequest resourceRequest = new ResourceRequest();
                GetFileInfoByMd5ListReq getFileInfoByMd5ListReq = new GetFileInfoByMd5ListReq();
                getFileInfoByMd5ListReq.fileMd5List = new List<string> { Md5Hash };
                // An empty type is sent, so the lookup is by MD5 alone.
                getFileInfoByMd5ListReq.fileType = string.Empty;

                GetFileInfoByMd5ListRsp getFileInfoByMd5ListRsp;
                if (resourceRequest.GetFileInfoByMd5List(getFileInfoByMd5ListReq, out getFileInfoByMd5ListRsp) 
                    && getFileInfoByMd5ListRsp.fileInfoList != null 
                    && getFileInfoByMd5ListRsp.fileInfoList.Count != 0)
                {
                    // The loop returns on its first pass, so only the first match is ever used.
                    foreach (GetFileInfoByMd5ListRsp.FileInfo fileInfo in getFileInfoByMd5ListRsp.fileInfoList)
                    {
                        FtpPath = fileInfo.localpath;
                        Format = fileInfo.format;
                        return true;
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "exception", ex.ToString(), "GetFileInfoByMd5List");
                return false;
            }
        }
       
        /// <summary>
        /// Parses "hh:mm:ss" with an optional fraction into whole seconds, e.g. "01:02:03.50"
        /// becomes "01:02:03" and then (1*60+2)*60+3 = 3723.
        /// </summary>
        private double TimeToDouble(string time)
        {
            try
            {
                // Empty or null input counts as 0, which the progress callback then ignores.
                if (string.IsNullOrEmpty(time))
                {
                    return 0;
                }
                string datetime = time.Contains('.') ? time.Substring(0, time.IndexOf('.')) : time;
                double result = 0;                
                string[] times = datetime.Split(':');
                // Fewer than three fields give 0; fields after the third are ignored.
                if(times.Length < 3)
                {
                    return 0;
                }
                for (int i = 0; i < 3; i++)
                {
                    // A field that is not an integer throws, which the catch logs and turns into
                    // 0.
                    result = result * 60 + Convert.ToInt32(times[i]);
                }
                return result;
            }
            catch
            {
                Log.Write(Log.LogType.Error, time, "转码时间格式不正确", "");
                return 0;
            }
        }

        /// <summary>
        /// 取得上传速度
        /// </summary>
        private double GetSpeed(double curentSize)
        {
            // Returns bytes per second between this sample and the last one, e.g. going from
            // 1,048,576 to 2,097,152 bytes in 0.5 s gives 2,097,152.
            TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - _currentTime.Ticks);
            // With no elapsed time it only stores the new size and returns -1, which
            // OnUpFileDataProcess treats as "do not update".
            if (ts.TotalSeconds > 0)
            {
                _currentSize1 = _currentSize2;
                _currentSize2 = curentSize;
                double speed = (_currentSize2 - _currentSize1) / ts.TotalSeconds;
                _currentTime = DateTime.Now;
                return speed;
            }
            else
            {
                _currentSize2 = curentSize;
                return -1;
            }           
        }

        /// <summary>
        /// Callback of the asynchronous upload; on failure it picks the best message available, the
        /// server's result message first, then an empty message, then a fixed text.
        /// </summary>
        private void UpLoadComplete(bool result, FileUpRsp fileUpRsp, Exception e)
        {
            Log.Write(Log.LogType.Info, "###  upLoad UpLoadComplete", "", "");
            if (!result)
            {
                if (fileUpRsp != null && fileUpRsp.serverResult != null)
                {
                    OnUpLoadCompleted(false, fileUpRsp.serverResult.resultMessage);
                }
                else if (fileUpRsp != null && fileUpRsp.succFiles != null && fileUpRsp.succFiles.Count <= 0)
                {
                    string message = string.Empty;
                    if (fileUpRsp.serverResult != null)
                    {
                        message = fileUpRsp.serverResult.resultMessage;
                        Log.Write(Log.LogType.Error, "UpFile error", message, "");
                    }
                    OnUpLoadCompleted(false, message);
                }
                else
                {
                    OnUpLoadCompleted(false, "文件上传失败");
                }
                return;
            }
            // A success flag with no file map is still a failure, reported with the response's
            // failReason.
            if (fileUpRsp.succFiles == null)
            {
                OnUpLoadCompleted(false, fileUpRsp.failReason);
                return;
            }

            Log.Write(Log.LogType.Info, "###  upLoad UpLoadComplete to AddContent or SavePicture", "", "");
            // The transfer is complete, so progress is set to 100 before the server record is
            // created.
            UpProcess = 100;
            // One record is made for each uploaded file, and each one raises its own completion.
            foreach (string ftpPath in fileUpRsp.succFiles.Values)
            {
                if (!IsWorks)
                {
                    AddContent(ftpPath, Name);
                }
                else
                {
                    SavePicture(ftpPath, Name);
                }
            }
        }

        /// <summary>
        /// Maps a file extension, in any letter case, to the resource type code sent with picture
        /// records, e.g. "MOV" gives "3"; unknown or empty extensions give "4".
        /// </summary>
        private string SuffixGetResourceType(string fileformat)
        {
            if (!string.IsNullOrEmpty(fileformat))
            {
                switch (fileformat.ToLower())
                {
                    case "mp4":
                    case "mov":
                    case "flv":
                    case "avi":
                        return "3";
                    case "jpg":
                    case "png":
                    case "gif":
                        return "4";
                    case "mp3":
                    case "aac":
                    case "wav":
                    case "wma":
                        return "5";
                    case "doc":
                    case "docx":
                    case "ppt":
                    case "pptx":
                    case "xls":
                    case "xlsx":
                    case "txt":
                    case "pdf":
                    case "zip":
                        return "6";
                    default:
                        return "4";
                }
            }
            return "4";
        }

        /// <summary>
        /// Grabs the frame at 1 second, or at the end for clips shorter than that, and saves it as
        /// a PNG with a GUID name in the temp folder under the application's base directory; the
        /// caller uploads it.
        /// </summary>
        private string GetVideoSnapshot(string file)
        { 
            FFmpegUtils videoInfo = new FFmpegUtils(file);
            double durtion = videoInfo.Duration.TotalSeconds;
            TimeSpan time = TimeSpan.FromSeconds(durtion >= 1 ? 1 : durtion);
            string fullName;
            using (System.Drawing.Bitmap bitmap = videoInfo.GetSnapshot(time))
            {
                fullName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory + "temp\\", Guid.NewGuid().ToString() + ".png");
                bitmap.Save(fullName, System.Drawing.Imaging.ImageFormat.Png);
            }
            return fullName;
        }

        /// <summary>
        /// Registers the uploaded file in the works library; the type decides which snapshot image
        /// goes with it.
        /// </summary>
        private void SavePicture(string ftpUrl, string filename)
        {
            // The extension comes from the server path, except in the ModalClass run type, where
            // Format is used instead.
            string ext = FileUtils.GetFileExtNonePoint(ftpUrl);
            if (ContextService.AddInDataCtx.RunType == RunType.ModalClass)
            {
                ext = Format;
            }
            SavePictureReq savePictureReq = new SavePictureReq();
            // A new record replaces any earlier one, placed in CatalogId under the given file
            // name.
            SavePictureInfo = new PictureInfo { pictureCatalogList = new List<PicCatalog> { new PicCatalog { catalogId = CatalogId, picName = filename } } };
            SavePictureInfo.resourceType = SuffixGetResourceType(ext);
            // Creator fields are only filled when a logged-in user with user info exists.
            if (ContextService.AddInDataCtx.CurrentLoginUser != null &&
                ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null)
            {
                SavePictureInfo.creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                SavePictureInfo.creatorType = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userType;
            }
            SavePictureInfo.fileMd5 = Md5Hash;
            SavePictureInfo.picUrl = ftpUrl;

            SavePictureInfo.picUrl.Substring(0, SavePictureInfo.picUrl.LastIndexOf(".", StringComparison.Ordinal));

            // Document types get a fixed placeholder image picked by extension, with txt.png for
            // any other.
            if (SavePictureInfo.resourceType.Equals("6"))
            {
                switch (ext.ToLower())
                {
                    case "doc":
                    case "docx":
                        SavePictureInfo.snapshotUrl = "EvaluatePic/word.png";
                        break;
                    case "xls":
                    case "xlsx":
                        SavePictureInfo.snapshotUrl = "EvaluatePic/excel.png";
                        break;
                    case "ppt":
                    case "pptx":
                        SavePictureInfo.snapshotUrl = "EvaluatePic/ppt.png";
                        break;
                    case "txt":
                        SavePictureInfo.snapshotUrl = "EvaluatePic/txt.png";
                        break;
                    case "pdf":
                        SavePictureInfo.snapshotUrl = "EvaluatePic/pdf.png";
                        break;
                    default:
                        SavePictureInfo.snapshotUrl = "EvaluatePic/txt.png";
                        break;
                }
            }
            else if (SavePictureInfo.resourceType.Equals("3"))
            {
                // Video snapshots are made from the local file and uploaded synchronously; result
                // codes 0 or 1 take the server path stored under the snapshot's file name, other
                // codes use the video placeholder.
                string localUrl = GetVideoSnapshot(FullName);
                FileUpRsp upRsp;
                if (BusinessFactory.GetInstance().GetUpLoadService().UpFileSync(BusinessCommon.ServerConfig.ServerUriService.HttpUploadPath, localUrl, out upRsp))
                {
                    if (upRsp != null && (upRsp.serverResult.resultCode == 0 || upRsp.serverResult.resultCode == 1))
                    {
                        localUrl = upRsp.succFiles[FileHelper.GetFileName(localUrl)];
                    }
                    else
                    {
                        localUrl = "EvaluatePic/video.png";
                    }
                }
                // If the synchronous upload itself returns false, the local snapshot path is
                // stored unchanged.
                SavePictureInfo.snapshotUrl = localUrl;
            }
            else if (SavePictureInfo.resourceType.Equals("5"))
            {
                SavePictureInfo.snapshotUrl = "EvaluatePic/audio.png";
            }
            else
            {
                // Any other type, images included, uses the uploaded file itself as its snapshot.
                SavePictureInfo.snapshotUrl = ftpUrl;
            }
            savePictureReq.pictureInfo = SavePictureInfo;
            SavePictureResp savePictureResp;
            // On failure the server message is reported when present, otherwise an empty message.
            if (!BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<SavePictureReq, SavePictureResp>().GetJsonData(savePictureReq, out savePictureResp))
            {
                OnUpLoadCompleted(false, savePictureResp != null && savePictureResp.serverResult != null ? savePictureResp.serverResult.resultMessage : string.Empty);
                return;
            }
            // The new id is kept on SavePictureInfo, the works library is told to refresh on the
            // UI dispatcher, and only then is success reported.
            SavePictureInfo.picId = savePictureResp.pictureId;
            IMessangerService iMsgr = Core.CoreFactory.GetInstance().GetMessangerService();
            DispatcherUtils.Invoke(() => { iMsgr.GetMessanger().NotifyColleagues(WorksLibraryMsg.MSG_RefleshMsg); });
            OnUpLoadCompleted(true, string.Empty);
        }

        //文件上传回调进度事件
        private void OnUpFileDataProcess(float dataProcess, long currentSize, long fileSize)
        {
            // Both counts are made double so the ratio is not integer division, e.g. 512,000 of
            // 2,048,000 bytes gives 0.25 and so 25%.
            double current = StringUtils.ToDouble(currentSize);
            double size = StringUtils.ToDouble(fileSize);
            double pnt = (current / size);

            double speed = GetSpeed(currentSize);
            // Rate and progress are left alone when GetSpeed returned -1 (no time passed since the
            // last sample).
            if (Math.Abs(speed +1)> Epsilon)
            {//需要计算进度条
                Rate = string.Format("{0}%({1}KB/S)", Convert.ToInt32(pnt * 100), Convert.ToInt32(speed / 1024));
                UpProcess = (int) (pnt*100);
            }
        }

        /// <summary>
        /// 开始上传
        /// </summary>
        public void StartUpload()
        {
            // Order: stop any earlier transfer, check the file can be read, measure media length,
            // then check for a server duplicate before uploading anything.
            Log.Write(Log.LogType.Info, "###  StartUpLoad.....", "", "");
            // A task restarted while a transfer is running stops that transfer first.
            if (_fileUp != null)
            {
                _fileUp.StopUpFile();
            }
            // A missing or locked file fails at once with a localized message, and the status
            // becomes UploadFailed.
            if (!File.Exists(FullName))
            {
                OnUpLoadCompleted(false, LanguageFactory.LanguageKeys.GlobalLanguage_LocalDirFileNotExist);
                return;
            }
            if (!FileUtils.IsCanRead(FullName))
            {
                OnUpLoadCompleted(false, LanguageFactory.LanguageKeys.GlobalLanguage_FileOccupied);
                return;
            }
            // The length is read here for AddContent; the player is opened, queried and closed
            // straight away.
            if (FileUtils.IsAudio(FullName) || FileUtils.IsVideo(FullName))
            {
                // 暂时取视频和音频的播放时长
                AvImpl av = new AvImpl();
                av.Open(FullName, 0, 0);
                _audioOrVideoDuration = av.GetDuration();
                av.Close(1);
            }
            Status = UpLoadStatus.Uploading;
            UpProcess = 0;
            // The MD5 lookup decides whether any bytes are sent at all.
            IsRepeat = CheckIsRepeat();
            Log.Write(Log.LogType.Info, "###  StartUpLoad check IsRepeat:" + IsRepeat, "", "");
            if (IsRepeat)
            {
                // A duplicate is registered using the server path found by CheckIsRepeat, so the
                // local file is never sent.
                UpProcess = 100;
                AddContent(FtpPath, Name);
            }
            else
            {
                // Both handlers are attached before UpFile starts the transfer; completion then
                // continues in UpLoadComplete.
                _fileUp = BusinessFactory.GetInstance().GetUpLoadService();
                _fileUp.OnDataComplete += UpLoadComplete;
                _fileUp.OnDataProcess += OnUpFileDataProcess;
                _fileUp.UpFile(BusinessCommon.ServerConfig.ServerUriService.HttpUploadPath, FullName);
            }
        }

        /// <summary>
        /// Builds the content record for a file on the server and sends it asynchronously; any
        /// exception while building it, such as no logged-in user, is logged and reported as an
        /// upload failure.
        /// </summary>
        private void AddContent(string ftpPath, string fileviewName = "")
        {
            Log.Write(Log.LogType.Info, "###  upLoad AddContent", "", "");
            try
            {
                ResourceRequest resourceRequest = new ResourceRequest();
                AddAndModifyContentReq req = new AddAndModifyContentReq();
                LoginResp tmpresp = ContextService.AddInDataCtx.CurrentLoginUser;

                // 根据后缀获取资源类型
                string fileFormat = FileUtils.GetFileExtNonePoint(ftpPath);
                // As in SavePicture, the ModalClass run type takes the format from Format rather
                // than the server path.
                if (ContextService.AddInDataCtx.RunType == RunType.ModalClass)
                {
                    fileFormat = Format;
                }
                string contentType, mediaformat, subContentType, subMediaFormat;
                // The service turns the format into the four type values written into the record.
                _upLoadFileCheckService.CheckContentType(fileFormat, out contentType, out mediaformat, out subContentType,
                    out subMediaFormat);
                StudyFactorChangedArgs param = OptionsArgs;
                req.content = new Content
                {
                    subjectId = param == null ? "" : param.SubjectList.Count > 0 ? param.SubjectList[0] : "",
                    term = param == null ? "" : param.TermList.Count > 0 ? param.TermList[0] : "",
                    schoolSection = param == null ? "" : param.SectionsList.Count > 0 ? param.SectionsList[0] : "",
                    grade = param == null ? "" : param.GradeList.Count > 0 ? param.GradeList[0] : "",
                    shareing = param == null ? "" : param.ShareRangeList.Count > 0 ? param.ShareRangeList[0] : "",
                    description = string.Empty,
                    encryptStatus = "1",
                    status = "1",
                    name = string.IsNullOrEmpty(fileviewName) ? FileUtils.GetFileNameNoneExt(FullName) : fileviewName,
                    createUserId = tmpresp.loginId,
                    createUserName = tmpresp.UserInfo.userName,
                    author = tmpresp.UserInfo.userName,
                    authorCompany = tmpresp.UserInfo.schoolName,
                    format = fileFormat,
                    contentType = contentType,
                    subContentType = subContentType,
                    mediaformat = mediaformat,
                    subMediaFormat = subMediaFormat,
                    localPath = ftpPath,
                    fileList = new List<ContentFile>()
                };
                // Lesson package, book and catalog are only set while a lesson package is current.
                if (ContextService.AddInDataCtx.CurrentLessonPackage != null)
                {
                    req.lessonPackageId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId;
                    req.bookId = ContextService.AddInDataCtx.CurrentLessonPackage.bookId;
                    if (CatalogId != "")
                        req.catalogId = CatalogId;
                    else
                        req.catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId;
                }
                // The size is read from disk again; when that gives "-1", the stored FileSize is
                // used.
                string SFile = FileUtils.GetFileSize(FullName).ToString();
                ContentFile contentFile = new ContentFile
                {
                    fileName = string.IsNullOrEmpty(fileviewName) ? FileUtils.GetFileName(FullName) : fileviewName,
                    localPath = ftpPath,
                    type = "1",
                    format = fileFormat,
                    fileMd5 = Md5Hash,
                    size =SFile =="-1"?FileSize.ToString():SFile
                };
                // Only converted audio or video is marked as a stream file ("1"); everything else
                // gets "0".
                if (IsMediaConverterSucceed)
                {
                    if (FileUtils.IsAudio(FullName) || FileUtils.IsVideo(FullName))
                    {
                        contentFile.isStreamFile = "1";
                    }
                    else
                    {
                        contentFile.isStreamFile = "0";
                    }
                }
                else
                {
                    contentFile.isStreamFile = "0";
                }
                if (FileUtils.IsAudio(FullName) || FileUtils.IsVideo(FullName))
                {
                    // Convert.ToInt32 rounds half to even, so 12.5 s gives 12 and 13.5 s gives 14;
                    // negative values become 0.
                    int duration = Convert.ToInt32(_audioOrVideoDuration);
                    duration = duration < 0 ? 0 : duration;
                    contentFile.duration = duration.ToString();
                }
                req.content.fileList.Add(contentFile);
            
                // The result arrives later in AddContentCallBack, which raises the completion
                // event.
                resourceRequest.AddMyContent(req, AddContentCallBack);
            }
            catch (Exception exception)
            {
                Log.Write(Log.LogType.Error, "AddContentError", exception.ToString(), "AddMyContent");
                OnUpLoadCompleted(false, exception.Message);
            }
        }

        /// <summary>
        /// On success it records an upload use record, reads the new content back, reports success,
        /// and then broadcasts a resource built from that content.
        /// </summary>
        private void AddContentCallBack(bool bOk, AddAndModifyContentResp resp, Exception ex, string subContentType)
        {
            Log.Write(Log.LogType.Info, "###  upLoad AddContentCallBack", "", "");
            if (bOk)
            {
                // The local resource use record is submitted with every entry's action set to
                // upload.
                IRecordCommonService service = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();

                SubmitUseRecordCommonReq useRecordReq = service.GetReq(RecordCommonType.LocalResourceUseRecord);
                foreach (UseRecord useRecord in useRecordReq.useRecordList)
                {
                    useRecord.actionType = "3"; // 上传 
                }
                service.SubmitRecordCommon(RecordCommonType.LocalResourceUseRecord, useRecordReq);

                // The content is read back by its new id to get the server-side fields for the
                // broadcast resource.
                GetContentInfoReq getContentInfoReq = new GetContentInfoReq();
                getContentInfoReq.contentId = resp.contentId;
                GetContentInfoResp getContentInfoResp;
                if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentInfoReq, GetContentInfoResp>().GetJsonData(getContentInfoReq, out getContentInfoResp)
                    && getContentInfoResp != null)
                {
                    ContentInfo = getContentInfoResp.content;
                }

                // Completion is raised before the resource is built. If the content read-back
                // above failed, ContentInfo can be null here, and no resource is broadcast.
                OnUpLoadCompleted(true, string.Empty);
                if (ContentInfo == null)
                    return;

                // contentType falls back to the type mapped from subContentType when empty, and
                // the first file, if any, supplies the name, URL, MD5 and stream flag.
                resource res = new resource();
                string resourceType = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(ContentInfo.subContentType);
                res.resourcesId = ContentInfo.resourcesId;
                res.contentNo = ContentInfo.resourceCode;
                res.resourcesName = ContentInfo.resourcesName;
                res.contentKey = ContentInfo.contentKey;
                res.contentType = string.IsNullOrEmpty(ContentInfo.contentType) ? resourceType : ContentInfo.contentType;
                res.isEncrypt = "1";
                res.format = ContentInfo.format;
                res.subContentType = ContentInfo.subContentType;
                var file = ContentInfo.fileList.FirstOrDefault();
                if (file != null)
                {
                    res.isStreamFile = file.isStreamFile;
                    res.resourcesName = file.fileName;
                    res.fileUrl = file.localPath;
                    res.fileMd5 = file.fileMd5;
                }
                // The broadcast is queued on the UI dispatcher and does not wait for listeners.
                DispatcherUtils.BeginInvoke(() => CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_ADDRESOURCE, res));
            }
            else
            {
                // A failed add reports the server's message when present, otherwise an empty one.
                string message = string.Empty;
                if (resp != null && resp.serverResult != null)
                {
                    message = resp.serverResult.resultMessage;
                }
                OnUpLoadCompleted(false, message);
            }
        }

        /// <summary>
        /// 停止上传、
        /// </summary>
        public void StopUpload()
        {
            // The status is set to StopFromUpload even when no transfer was started.
            if (_fileUp != null)
            {
                _fileUp.StopUpFile();
            }
            Status = UpLoadStatus.StopFromUpload;
        }

        /// <summary>
        /// 开始准备转置
        /// </summary>
        public void MediaConverter()
        {
            // Progress restarts at 0 for the conversion phase.
            UpProcess = 0;
            // Only runs when CheckMediaInfo left the task in MediaConvertering; otherwise it
            // reports failure at once.
            if (Status != UpLoadStatus.MediaConvertering)
            {
                OnCheckConverterCompleted(false);
                return;
            }
            // Audio gets .mp3 and video gets .mp4; the video check runs second, so it wins when
            // both are true.
            string strfilemp3Ext = string.Empty;
            if (FileUtils.IsAudio(FullName))
            {
                strfilemp3Ext = ".mp3";
            }
            if (FileUtils.IsVideo(FullName))
            {
                strfilemp3Ext = ".mp4";
            }
            string sFileWatchGuid = Guid.NewGuid().ToString() + strfilemp3Ext;

            string fileNewPath = MediaConverDir + "\\" + sFileWatchGuid;
            switch (_mediaType)
            {
                case 0:
                    Status = UpLoadStatus.MediaConvertering;
                    // The plain two-argument conversion is tried first; if it returns false, the
                    // progress-reporting conversion is used on the same target path.
                    if (ms.ConverMediaToStandard(FullName, fileNewPath))
                    {
                        if (File.Exists(fileNewPath) && FileUtils.GetFileSize(fileNewPath) > 0)
                        {
                            Status = UpLoadStatus.NotStart;
                            IsMediaConverterSucceed = true;
                            FullName = fileNewPath;
                            FileSize = FileUtils.GetFileSize(fileNewPath);
                            Md5Hash = FileUtils.GetMd5HashFromFile(fileNewPath);
                        }
                        else
                        {
                            Log.Write(Log.LogType.Error, FullName + "转码失败", "", "");
                            Status = UpLoadStatus.MediaConverterFailed;
                        }
                    }
                    else
                    {
                        ProgressConvert(fileNewPath, _mediaDuration);
                    }
                    break;
                case 1:
                case 2:
                    // These media types need no conversion: the file is copied under MediaConver
                    // and then treated like a converted file.
                    FileUtils.Copy(FullName, fileNewPath);
                    Status = UpLoadStatus.NotStart;
                    IsMediaConverterSucceed = true;
                    FullName = fileNewPath;
                    FileSize = FileUtils.GetFileSize(fileNewPath);
                    Md5Hash = FileUtils.GetMd5HashFromFile(fileNewPath);
                    IsMediaConverterSucceed = true;
                    break;
                case -1:
                    ProgressConvert(fileNewPath, _mediaDuration);
                    break;
            }
            // Reports the result; on failure the status already set by ProgressConvert or the
            // checks above is kept unless a cancel was requested.
            OnCheckConverterCompleted(IsMediaConverterSucceed);
        }

        /// <summary>
        ///  检查媒体信息
        /// </summary>
        public void CheckMediaInfo(out string realExt)
        {
            // realExt stays null unless a video's container name does not match its extension.
            realExt = null;
            // Only untouched, unconverted audio or video is inspected; every other case returns
            // with no change.
            if (Status != UpLoadStatus.NotStart)
            {
                return;
            }

            if (!FileUtils.IsAudio(FullName) && !FileUtils.IsVideo(FullName))
            {
                return;
            }
            if (IsMediaConverterSucceed)
            {
                return;
            }

            MediaDetailInfo media;
            // The returned value decides the conversion path later taken in MediaConverter.
            _mediaType = ms.GetMediaDetail(FullName, out media);
            // No stream information means the file cannot be handled, so the task is marked
            // OptionError.
            if (media == null || media.streams == null || !media.streams.Any())
            {
                Log.Write(Log.LogType.Error, "获取不到媒体格式信息", FullName, "");
                Status = UpLoadStatus.OptionError;
                return;
            }
            // 有些视频有数据流长度跟原视频的长度不一样
            _mediaDuration = string.IsNullOrEmpty(media.streams[0].duration) ? media.format.duration : media.streams[0].duration;
            if (string.IsNullOrEmpty(_mediaDuration))
            {
                Status = UpLoadStatus.MediaConverterFailed;
                return;
            }
            // Values -1 and 0 always require conversion.
            if (_mediaType == -1 || _mediaType == 0)
            {
                Status = UpLoadStatus.MediaConvertering;
                return;
            }
            // Audio that is not .mp3 and video that is not .mp4 are also converted.
            if (FileUtils.IsAudio(FullName) && FileUtils.GetFileExtNonePoint(FullName).ToLower() != "mp3")
            {
                Status = UpLoadStatus.MediaConvertering;
                return;
            }
            if (FileUtils.IsVideo(FullName) && FileUtils.GetFileExtNonePoint(FullName).ToLower() != "mp4")
            {
                Status = UpLoadStatus.MediaConvertering;
                return;
            }

            // 如果是视频且视频格式是真实的就改变视频的实际格式
            try
            {
                // Only reached for .mp4 video: if the container name lacks "mp4", the first listed
                // name is reported, e.g. "matroska,webm" gives "matroska"; any exception here is
                // ignored.
                if (FileUtils.IsVideo(FullName) && media.format != null)
                {
                    string formatName = media.format.format_name;
                    if (!string.IsNullOrEmpty(formatName) && !formatName.ToLower().Contains(FileUtils.GetFileExtNonePoint(FullName).ToLower()))
                    {
                        if (formatName.ToLower().Contains("mp4"))
                        {
                            realExt = "mp4";
                        }
                        else if (formatName.Contains(","))
                        {
                            string[] arr = formatName.Split(new[] { "," }, StringSplitOptions.None);
                            realExt = arr[0];
                        }
                        else
                        {
                            realExt = formatName;
                        }
                    }
                }


            }
            catch (Exception)
            {
            }
            // The file needs no conversion and is marked ready to upload as it is.
            IsMediaConverterSucceed = true;
        }  

        /// <summary>
        /// Stops a running conversion and frees its context, waiting 150 ms in between so the
        /// native side can finish before the context is released.
        /// </summary>
        public void Close()
        {
            //  当iConveterPtr有效时
            if (iConveterPtr != IntPtr.Zero)
            {
                // 添加转码线程退出函数
                if (!ms.StopIntPtrConvert(iConveterPtr))
                {
                    Log.Write(Log.LogType.Error, "终止转码时进程结束异常", "", "");
                }
                Thread.Sleep(150);
                ms.FreeConvertIntPtrContext(iConveterPtr);
                iConveterPtr = IntPtr.Zero;
            }
        }

        /// <summary>
        /// 取消转码
        /// </summary>
        public void CancelConvering()
        {
            // The flag is set before stopping, so the failure that the stopped conversion reports
            // is turned into the canceled state by OnCheckConverterCompleted.
            _isCancelConverter = true;
            //  当iConveterPtr有效时
            lock (_convertLock)
            if (iConveterPtr != IntPtr.Zero)
            {
                // 添加转码线程退出函数
                if (!ms.StopIntPtrConvert(iConveterPtr))
                {
                    Log.Write(Log.LogType.Error, "终止转码时进程结束异常", "", "");
                }
                Thread.Sleep(150);
                ms.FreeConvertIntPtrContext(iConveterPtr);
                iConveterPtr = IntPtr.Zero;
            }
            // The status is set to canceled even when no conversion was running.
            Status = UpLoadStatus.MediaConverterCanceled;
        }

        /// <summary>
        /// Progress is reset, success becomes MediaConvertOK, and a failure after a cancel becomes
        /// MediaConverterCanceled with the flag cleared before listeners are told.
        /// </summary>
        protected void OnCheckConverterCompleted(bool isSucceed)
        {
            UpProcess = 0;
            if (isSucceed)
            {
                Status = UpLoadStatus.MediaConvertOK;
            }
            else if (_isCancelConverter)
            {
                _isCancelConverter = false;
                Status = UpLoadStatus.MediaConverterCanceled;
            }
            if (CheckConverterCompleted != null)
                CheckConverterCompleted(isSucceed, SessionId);
        }

        /// <summary>
        /// Every upload outcome passes through here, so the final status is always UploadSucceed or
        /// UploadFailed before the event fires.
        /// </summary>
        protected virtual void OnUpLoadCompleted(bool isSucceed, string message)
        {
            Status = isSucceed ? UpLoadStatus.UploadSucceed : UpLoadStatus.UploadFailed;
            if (UpLoadCompleted != null)
                UpLoadCompleted(SessionId, isSucceed, message);
        }

    }
}
