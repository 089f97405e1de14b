/*
 * Holds one file's state in a batch resource upload list and runs its media check and conversion,
 * raising property change notifications so bound views update. The caller runs CheckMediaInfo
 * first. It records the media type and duration in private fields and may set Status to
 * MediaNeedCoverttering. MediaConverter then reads those fields and converts or copies the file
 * into a temporary folder. It repoints FullName, FileSize and Md5Hash at the output and raises
 * CheckConverterCompleted. A progress conversion keeps a native context in a field that it shares
 * with Close under one lock, so either side can stop and free that context once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AddinService.Enum.ResourceUpload;
using System.Windows.Media;
using System.Windows;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.LaunchMVVM.Model;
using System.Windows.Input;
using RalmeNix.LaunchMVVM.Command;
using AddinService.Model.BusinessFramework;
using RalmeNix.GlobalLanguage;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List;
using RalmeNix.JsonModel.ResourceOperate.getContentListByMd5Req;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.WebSearch;

namespace RalmeNix.CommonUIControl.UpLoadResourceModel
{
    public class BatchResourceData : ModelBase
    {
        /// <summary>
        /// Raised, with no arguments, each time CheckFileCommand executes.
        /// </summary>
        public event Action CheckedEvent;


        #region private
        /// <summary>
        /// Type code returned by the conversion service in CheckMediaInfo, which MediaConverter
        /// switches on: 0 tries a direct conversion first, 1 and 2 do a plain copy, and -1 does a
        /// progress conversion. It stays 0 if CheckMediaInfo never probed the file.
        /// </summary>
        private int _mediaType;
        /// <summary>
        /// Duration string taken from the first stream, or from the container when the stream has
        /// none; ProgressConvert passes it to the service.
        /// </summary>
        private string _mediaDuration;
        /// <summary>
        /// Obtained in the constructor; every probe, conversion and context call goes through it.
        /// </summary>
        private IMediaConverterService ms;
        private bool _isWaitForUpload = false;
        private long _fileSize = 0;
        private string _fileType = "";
        private bool _isSelected = false;
        private string _name = string.Empty;
        private string _directoryName = string.Empty;
        private FileStatusEnum _status = FileStatusEnum.FileOk;
        private string _sourceFilePath;
        private string _sourceMd5Hash;
        private string _fullName;
        private string _md5Hash;
        private string _rate = string.Empty;
        private double _UpProcess = 0;
        private string _result = string.Empty;
        private bool _isRepeat = false;
        private string _ftpPath;
        private LinearGradientBrush _backColor;
        private ICommand _checkFileCommand;
        /// <summary>
        /// Raised at the end of MediaConverter with whether the file ended up selected, plus the
        /// current IsWaitForUpload value.
        /// </summary>
        public event Action<bool, bool> CheckConverterCompleted;
        /// <summary>
        /// Once true, CheckMediaInfo returns early, so the file is not probed again.
        /// </summary>
        private bool _isMediaConverterSucceed = false;//是一个转码成功  的标识
        private DateTime _fileModifyDateTime = DateTime.Now;


        #endregion
        /// <summary>
        /// Output folder for converted or copied media; each run writes a new GUID-named file here.
        /// </summary>
        string MediaConverDir = SystemConstValue.TEMP_DATA_PATH + @"\MediaConver";
        /// <summary>
        /// Native context of a progress conversion, or IntPtr.Zero when none is held; freeing it
        /// and resetting it to zero always happen under _convertLock.
        /// </summary>
        private IntPtr iConveterPtr = IntPtr.Zero;
        private readonly object _convertLock = new object();
        #region public


        /// <summary>
        ///是否是等待上传的文件。
        /// </summary>
        public bool IsWaitForUpload
        {
            get { return _isWaitForUpload; }
            set { _isWaitForUpload = value; base.RaisePropertyChanged("IsWaitForUpload"); }
        }
        /// <summary>
        /// 上传的文件类型，，，，
        /// </summary>
        public string format
        {
            get { return _fileType; }
            set { _fileType = value; base.RaisePropertyChanged("format"); }
        }
        /// <summary>
        /// 文件大小
        /// </summary>
        public long FileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; base.RaisePropertyChanged("FileSize"); }
        }

        /// <summary>
        /// 文件修改时间
        /// </summary>
        public DateTime FileModifyDateTime
        {
            get { return _fileModifyDateTime; }
            set { _fileModifyDateTime = value; base.RaisePropertyChanged("FileModifyDateTime"); }
        }

        /// <summary>
        /// 是否选择此文件
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; base.RaisePropertyChanged("IsSelected"); }
        }
        /// <summary>
        /// 文件名
        /// </summary>
        public string Name
        {
            get { return _name; }
            set {
                // Names longer than 60 characters are cut to their first 60. The value must not be
                // null, because its Length is read.
                if (value.Length > 60)
                {
                    _name = value.Substring(0, 60);
                }
                else
                {
                    _name = value;  
                }
                base.RaisePropertyChanged("Name"); }
        }

        /// <summary>
        /// 所在文件夹名
        /// </summary>
        public string DirectoryName
        {
            get { return _directoryName; }
            set { _directoryName = value; base.RaisePropertyChanged("DirectoryName"); }
        }
       

        /// <summary>
        /// 文件状态
        /// </summary>
        public FileStatusEnum Status
        {
            get { return _status; }
            set { _status = value; base.RaisePropertyChanged("Status"); }
        }

        /// <summary>
        /// 资源文件位置
        /// </summary>
        public string SourceFilePath
        {
            get { return _sourceFilePath; }
            set { _sourceFilePath = value; base.RaisePropertyChanged("SourceFilePath"); }
        }
        /// <summary>
        /// 资源文件md5
        /// </summary>
        public string SourceMd5Hash
        {
            get { return _sourceMd5Hash; }
            set { _sourceMd5Hash = value; base.RaisePropertyChanged("SourceMd5Hash"); }
        }


        /// <summary>
        /// 资源全路径
        /// </summary>
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; base.RaisePropertyChanged("FullName"); }
        }
        /// <summary>
        /// 资源文件md5
        /// </summary>
        public string Md5Hash
        {
            get { return _md5Hash; }
            set { _md5Hash = value; base.RaisePropertyChanged("Md5Hash"); }
        }

        /// <summary>
        /// 文件速率
        /// </summary>
        public string Rate
        {
            get { return _rate; }
            set { _rate = value; base.RaisePropertyChanged("Rate"); }
        }
        /// <summary>
        /// 上传进度
        /// </summary>
        public double UpProcess
        {
            get { return _UpProcess; }
            set { _UpProcess = value; base.RaisePropertyChanged("UpProcess"); }
        }
        /// <summary>
        /// 文件结果
        /// </summary>
        public string Result
        {
            get { return _result; }
            set { _result = value; base.RaisePropertyChanged("Result"); }
        }
        /// <summary>
        /// 是否重复
        /// </summary>
        public bool IsRepeat
        {
            get { return _isRepeat; }
            set { _isRepeat = value; base.RaisePropertyChanged("IsRepeat"); }
        }
        /// <summary>
        /// FTP远程地址
        /// </summary>
        public string FtpPath
        {
            get { return _ftpPath; }
            set { _ftpPath = value; base.RaisePropertyChanged("FtpPath"); }
        }
        /// <summary>
        /// 背景色
        /// </summary>
        public LinearGradientBrush BackColor
        {
            get
            {
                // Built lazily as a top-to-bottom gradient from white to white, so the default
                // looks like a plain white background.
                if (_backColor == null)
                {

                    _backColor = new LinearGradientBrush();//创建一个渐变色  
                    _backColor.StartPoint = new Point(0, 0);
                    _backColor.EndPoint = new Point(0, 1);
                    _backColor.GradientStops.Add(new GradientStop(Colors.White, 0));//渐变的起始色，第一个参数是颜色，第二个参数是Offset
                    _backColor.GradientStops.Add(new GradientStop(Colors.White, 1));//终止色就是渐变的终点颜色  


                }
                return _backColor;
            }
            set
            {
                // Notification fires only when the brush actually changes; assigning an equal
                // brush is ignored.
                if (_backColor == null || !_backColor.Equals(value))
                {
                    _backColor = value;
                    base.RaisePropertyChanged("BackColor");
                }
            }
        }

        /// <summary>
        /// 勾选文件命令
        /// </summary>
        public ICommand CheckFileCommand
        {
            get
            {
                // Created on first access, so every binding receives the same command instance.
                if (_checkFileCommand == null)
                {
                    _checkFileCommand = new RelayCommand(this.CheckFileCommand_Execute);
                }
                return _checkFileCommand;
            }
            set { _checkFileCommand = value; base.RaisePropertyChanged("CheckFileCommand"); }
        }

        public bool IsMediaConverterSucceed
        {
            get { return _isMediaConverterSucceed; }
            set { _isMediaConverterSucceed = value; base.RaisePropertyChanged("IsMediaConverterSucceed"); }
        }
        public void CheckFileCommand_Execute()
        {
            if (CheckedEvent != null)
            {
                CheckedEvent();
            }
        }

        public BatchResourceData()
        {
            _isSelected = false;
            _name = string.Empty;
            _directoryName = string.Empty;
            // Starts as invalid, replacing the FileOk field initializer, so CheckMediaInfo does
            // nothing until some other step sets the status to FileOk.
            _status = FileStatusEnum.FILE_STATUS_INVALID;
            _rate = string.Empty;
            _result = string.Empty;
            ms = BusinessFactory.GetInstance().GetmMediaConverterService();

        }

        #endregion

        #region Netsource

        private SearchApiResp _NetSourceItem;

        public SearchApiResp NetSourceItem
        {
            get { return _NetSourceItem; }
            set { _NetSourceItem = value; base.RaisePropertyChanged("NetSourceItem"); }
        }

        private bool _IsNetSource;

        public bool IsNetSource
        {
            get { return _IsNetSource; }
            set { _IsNetSource = value; base.RaisePropertyChanged("IsNetSource"); }
        }
        #endregion

        /// <summary>
        /// 转码
        /// </summary> 
        public void MediaConverter()
        {
            // Only files that CheckMediaInfo marked as needing conversion are processed; any other
            // status reports false at once.
            if (Status != AddinService.Enum.ResourceUpload.FileStatusEnum.MediaNeedCoverttering)
            {
                OnCheckConverterCompleted(false);
                return;
            }
            // Output extension is .mp3 for audio and .mp4 for video, with video winning if both
            // checks pass; it stays empty for neither.
            string ext = string.Empty;
            if (FileUtils.IsAudio(FullName))
            {
                ext = ".mp3";
            }
            if (FileUtils.IsVideo(FullName))
            {
                ext = ".mp4";
            }



            // A fresh GUID per run means a repeated conversion never overwrites earlier output,
            // for example MediaConver\<guid>.mp4 under the temp data path.
            string TmpName = Guid.NewGuid().ToString();
            string FileName = TmpName + ext;
            string detPath = MediaConverDir + "\\" + FileName;
            switch (_mediaType)
            {
                case 0://直接转码，失败时进度条转码
                    Result = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConvertering");
                    Status = FileStatusEnum.MediaConvertering;
                    // A false return from the direct conversion falls back to the progress
                    // conversion instead of failing.
                    if (ms.ConverMediaToStandard(FullName, detPath))
                    {
                        // A true return counts as success only when the output file exists and is
                        // larger than zero bytes.
                        if (System.IO.File.Exists(detPath) && FileUtils.GetFileSize(detPath) > 0)
                        {
                            Status = FileStatusEnum.FileOk;
                            IsMediaConverterSucceed = true;
                            // From here on the item describes the converted file, while
                            // SourceFilePath and SourceMd5Hash are left as they were.
                            FullName = detPath;
                            FileSize = FileUtils.GetFileSize(detPath);
                            IsSelected = true;
                            Md5Hash = FileUtils.GetMd5HashFromFile(detPath);
                            Result = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConverterSucceed");
                        }
                        else
                        {
                            Log.Write(Log.LogType.Error, FullName + "转码失败", "", "");
                            IsSelected = false;
                            Status = FileStatusEnum.FILE_STATUS_ERROR;
                            Result = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConverterFailed");
                        }
                    }
                    else
                    {
                        ProgressConvert(detPath, _mediaDuration);
                    }
                    break;
                case 1://仅产生json信息
                case 2://如果是模版则直接跳过
                    // These types are not transcoded. The file is copied to the temporary path and
                    // then gets the same FullName, size, hash and selection handling as a real
                    // conversion.
                    FileUtils.Copy(FullName, detPath);
                   
                    Status = FileStatusEnum.FileOk;
                    IsMediaConverterSucceed = true;
                    FullName = detPath;
                    FileSize = FileUtils.GetFileSize(detPath);
                    IsSelected = true;
                    Md5Hash = FileUtils.GetMd5HashFromFile(detPath);
                    Result = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConverterSucceed");
                    IsMediaConverterSucceed = true;
                    break;

                // Goes straight to the progress conversion, using the duration recorded by
                // CheckMediaInfo.
                case -1://需要转码
                    ProgressConvert(detPath, _mediaDuration);
                    break;
                default:
                    break;
            }
            // Reports IsSelected, which the success paths above set to true; the default case
            // leaves it as it was.
            OnCheckConverterCompleted(IsSelected);
        }

        /// <summary>
        /// 返回媒体类型
        /// </summary>
        public void CheckMediaInfo(out string realExt)
        {
            // realExt stays null unless a video's container format disagrees with its extension.
            realExt = null;
            if (Status != FileStatusEnum.FileOk)//没有通过大小检查
            {
                return;
            }
            // Only FileOk audio or video files that have not already been converted are probed.
            if (!(FileUtils.IsAudio(FullName) || FileUtils.IsVideo(FullName)))
            {
                return;
            }

            if (IsMediaConverterSucceed)//已经转码成功的不需要再次检测
            {
                return;
            }
            MediaDetailInfo md;
            // The probe fills md and returns the type code that MediaConverter later switches on.
            _mediaType = ms.GetMediaDetail(FullName, out md);
            // A file with no readable streams is marked invalid and deselected, not queued for
            // conversion.
            if (md == null || md.streams == null || !md.streams.Any())
            {
                Log.Write(Log.LogType.Error, "获取不到媒体格式信息", FullName);
                Result = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConverterFailed");
                Status = FileStatusEnum.FILE_STATUS_INVALID;
                IsSelected = false;
                return;
            }
            // Uses the first stream's duration and falls back to the container's. If both are
            // empty, the file is marked as an error, because progress conversion needs a duration.
            _mediaDuration = string.IsNullOrEmpty(md.streams[0].duration) ? md.format.duration : md.streams[0].duration;
            if (string.IsNullOrEmpty(_mediaDuration))
            {
                Result = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConverterFailed");
                Status = FileStatusEnum.FILE_STATUS_ERROR;
                IsSelected = false;
                return;
            }
            // Types 0 and -1 always queue conversion; other types are queued only when audio is
            // not mp3 or video is not mp4.
            if (_mediaType == -1 || _mediaType == 0)
            {
                Result = LanguageFactory.GetStringByKey("GlobalLanguage_WaitForConverter");
                IsSelected = false;
                Status = FileStatusEnum.MediaNeedCoverttering;
            }
            else
            {
                //如果是vedio或者是audio，必须要转码
                if (FileUtils.IsAudio(FullName) && FileUtils.GetFileExtNonePoint(FullName).ToLower() != "mp3")
                {
                    Result = LanguageFactory.GetStringByKey("GlobalLanguage_WaitForConverter");
                    IsSelected = false;
                    Status = FileStatusEnum.MediaNeedCoverttering;
                    return
;
                }
                if (FileUtils.IsVideo(FullName) && FileUtils.GetFileExtNonePoint(FullName).ToLower() != "mp4")
                {
                    Result = LanguageFactory.GetStringByKey("GlobalLanguage_WaitForConverter");
                    IsSelected = false;
                    Status = FileStatusEnum.MediaNeedCoverttering;
                    return
;
                }
                #region 对FLV伪装MP4格式的文件转码，增加的代码[2014-10-12]
                // A video reaching this point has the mp4 extension. When the container format
                // name does not contain that extension, realExt carries the actual format: "flv"
                // gives "flv", and "matroska,webm" gives its first part, "matroska". Exceptions
                // here are swallowed, leaving realExt as set so far.
                try
                {
                    if (FileUtils.IsVideo(FullName) && md.format!=null)
                    {
                        string fomatname = md.format.format_name;
                        if (!string.IsNullOrEmpty(fomatname) && !fomatname.ToLower().Contains(FileUtils.GetFileExtNonePoint(FullName).ToLower()))
                        {
                            if (fomatname.ToLower().Contains("mp4"))
                                realExt = "mp4";
                            else
                            {
                                if (fomatname.Contains(","))
                                {
                                    string[] strs = fomatname.Split(new string[] { "," }, StringSplitOptions.None);
                                    realExt = strs[0];
                                }
                                else
                                    realExt = fomatname;                               
                            }
                        }
                    }
                }
                catch (Exception)
                { }
                #endregion

                // Marks the file as ready, so later CheckMediaInfo calls return early. Status
                // stays FileOk, so MediaConverter would report false for this file.
                IsMediaConverterSucceed = true;// 到此则是视频文件，且格式正确，输出文件已生成，不需要进行视频转码。
            }
        }


        /// <summary>
        /// 进度条转码
        /// </summary> 
        private void ProgressConvert(string detPath, string duration)
        {
            // Stored in the field before the conversion call, so Close can stop this same
            // conversion.
            iConveterPtr = ms.GetIntPtrConvertContext();
            Result = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConvertering");
            Status = FileStatusEnum.MediaConvertering;
            // Progress arrives through ConverterMediaCallback during the conversion, measured
            // against the duration from CheckMediaInfo.
            if (ms.ConverMediaToStandard(FullName, detPath, duration, iConveterPtr, new AddinService.EventHandler.BusinessFramework.MediaConvertCallBackHandler(ConverterMediaCallback)))
            {
                // Freed under the lock and reset to zero because Close may already have freed it;
                // the zero check prevents a second free.
                lock (_convertLock)
                {
                    if (iConveterPtr != IntPtr.Zero)
                    {
                        ms.FreeConvertIntPtrContext(iConveterPtr);
                        iConveterPtr = IntPtr.Zero;
                    }
                }
                if (System.IO.File.Exists(detPath) && FileUtils.GetFileSize(detPath) > 0)
                {
                    Status = FileStatusEnum.FileOk;
                    FullName = detPath;
                    FileSize = FileUtils.GetFileSize(detPath);
                    Md5Hash = FileUtils.GetMd5HashFromFile(detPath);
                    IsSelected = true;
                    IsMediaConverterSucceed = true;
                    Result = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConverterSucceed");
                    
                }
                else
                {
                    Log.Write(Log.LogType.Error, FullName + "转码失败", "", "");
                    IsSelected = false;
                    Status = FileStatusEnum.FILE_STATUS_ERROR;
                    Result = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConverterFailed");
                }
            }
            else
            {
                lock (_convertLock)
                {
                    if (iConveterPtr != IntPtr.Zero)
                    {
                        ms.FreeConvertIntPtrContext(iConveterPtr);
                        iConveterPtr = IntPtr.Zero;
                    }
                }
                IsSelected = false;
                Status = FileStatusEnum.FILE_STATUS_ERROR;
                Result = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConverterFailed");
            }
        }

        /// <summary>
        /// 进度条转码回调
        /// </summary>
        private void ConverterMediaCallback(string pszfilefullpath, string pszcurduration, string pszcountduration, IntPtr ptag)
        {
            // Both times become seconds. For example, current "00:01:30.50" is 90 and total
            // "00:03:00" is 180, giving 90 / 180 * 100 = 50, which shows as the converting text
            // followed by ": 50%".
            double curDuration = TimeToDouble(pszcurduration);
            double countDuration = TimeToDouble(pszcountduration);

            string convertText = LanguageFactory.GetStringByKey("GlobalLanguage_MediaConvertering");
            string resultText = convertText + ": {0}%";
            // A zero total would divide by zero, and a zero current means no progress yet, so in
            // both cases Result keeps its previous text.
            if (Math.Abs(countDuration) < 1e-8)
            {
                return;
            }
            if (Math.Abs(curDuration) < 1e-8)
            {
                return;
            }
            // The cast truncates, so 99.9 percent shows as 99.
            int pro = (int)(curDuration / countDuration * 100);
            Result = string.Format(resultText, pro);
        }

        /// <summary>
        /// Asks the server for files matching SourceMd5Hash, which is the original file's hash
        /// rather than a converted one's. The first match copies its remote path and format into
        /// FtpPath and format and returns true. A failed request, an empty list or an exception
        /// returns false, and exceptions are logged.
        /// </summary>
        private bool CheckIsRepeat()
        {
            try
            {
                ResourceRequest resourceRequest = new ResourceRequest();
                RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List.GetFileInfoByMd5ListReq getFileInfoByMd5ListReq = new RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List.GetFileInfoByMd5ListReq();
                getFileInfoByMd5ListReq.fileMd5List = new List<string>();
                getFileInfoByMd5ListReq.fileMd5List.Add(SourceMd5Hash);
                getFileInfoByMd5ListReq.fileType = string.Empty;
                RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List.GetFileInfoByMd5ListRsp getFileInfoByMd5ListResp;
                if (resourceRequest.GetFileInfoByMd5List(getFileInfoByMd5ListReq, out getFileInfoByMd5ListResp))
                {
                    if (getFileInfoByMd5ListResp.fileInfoList != null)
                    {
                        if (getFileInfoByMd5ListResp.fileInfoList.Count > 0)
                        {
                            foreach (RalmeNix.JsonModel.ResourceOperate.getFileInfoByMd5List.GetFileInfoByMd5ListRsp.FileInfo fileInfo in getFileInfoByMd5ListResp.fileInfoList)
                            {
                                FtpPath = fileInfo.localpath;
                                format = fileInfo.format;
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "exception", ex.ToString(), "GetFileInfoByMd5List");
                return false;
            }
        }

        /// <summary>
        /// 把时间格式00:00:00:00格式转成秒
        /// </summary>
        private static double TimeToDouble(string time)
        {
            try
            {
                if (string.IsNullOrEmpty(time))
                    return 0;
                // Everything from the first dot onward, such as fractional seconds, is dropped
                // before splitting.
                var str = time.Contains('.') ? time.Substring(0, time.IndexOf('.')) : time;
                double result = 0;
                string[] arr = str.Split(new char[] { ':' });
                // Fewer than three colon-separated fields gives 0. With three or more, only the
                // first three count, as hours, minutes and seconds: "01:02:03.45" gives (1 * 60 +
                // 2) * 60 + 3 = 3723.
                if (arr.Length < 3)
                {
                    return 0;
                }
                for (int i = 0; i < 3; i++)
                {
                    result = result * 60 + Convert.ToInt32(arr[i]);
                }
                return result;
            }
            catch
            {
                Log.Write(Log.LogType.Error, time, "转码时间格式不正确");
                return 0;
            }
        }

        /// <summary>
        /// Stops a progress conversion in flight and frees its context. It holds the same lock as
        /// ProgressConvert, so the context is freed once whichever side gets there first, and the
        /// method does nothing when no context is held.
        /// </summary>
        public void Close()
        {
            lock (_convertLock)
            {
                if (iConveterPtr != IntPtr.Zero)
                {
                    if (!ms.StopIntPtrConvert(iConveterPtr))
                    {
                        Log.Write(Log.LogType.Error, "终止转码时进程结束异常");
                    }
                    // Waits 150 ms after the stop request before freeing the context. A failed
                    // stop is only logged, and the context is freed anyway.
                    System.Threading.Thread.Sleep(150);
                    ms.FreeConvertIntPtrContext(iConveterPtr);
                    iConveterPtr = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        ///  触发媒体检查完成事件
        /// </summary>
        protected virtual void OnCheckConverterCompleted(bool isSucceed)
        {
            // Handlers receive the outcome together with the current IsWaitForUpload value.
            if (CheckConverterCompleted != null)
                CheckConverterCompleted(isSucceed, IsWaitForUpload);
        }
    }
}
