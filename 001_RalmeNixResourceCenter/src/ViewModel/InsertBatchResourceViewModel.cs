/*
 * Runs a batch import of local files into the resource center, or into the class picture library
 * when built with isWorkLib. A file dialog hands the chosen paths to a background scan thread,
 * which turns each new file into an UpLoadTaskModel in InsertLocalFiles and sets its status. A
 * converter thread then works through tasks in the Voice status one at a time, each finished
 * conversion triggering the next. Uploads run one task at a time, each completion starting the
 * next waiting task. InsertLocalFiles, IsUploading and _isMediaConverting are shared by the UI,
 * scan and converter threads, and Close stops all three and deletes the temporary folders.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using AddinService.Enum;
using AddinService.Enum.ResourceUpload;
using AddinService.EventArgs.CommonUIControl;
using AddinService.Interface.ResourceCenter;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ResourceOperate.deleteMyContent;
using RalmeNix.JsonModel.WorksLibrary.deleteClassPicture;
using RalmeNix.JsonModel.WorksLibrary.modifyClassPicture;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.ResourceOperate.UpdateMyContent;
using RalmeNix.ResourceCenter.Model;
using RalmeNix.ResourceCenter.Service;
using RalmeNix.ResourceCenter.View;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.Utils;

namespace RalmeNix.ResourceCenter.ViewModel
{
    /// <summary>
    /// 资源批量导入视图
    /// </summary>
    public class InsertBatchResourceViewModel : PartBase, AddinService.Interface.Runtime.ILoginOutPart, AddinService.Interface.Runtime.IPart, IDisposable
    {
        /// <summary>
        /// Used by ScanFiles for the per-file status check and the real-type check;
        /// SelectFilesCommand_Execute builds its own instance just for the extension lists.
        /// </summary>
        private readonly IUpLoadFileCheckService _upLoadFileCheckService;
        /// <summary>
        /// WriteError appends failed uploads to this text file, OpenError opens it with the shell,
        /// and Close deletes it.
        /// </summary>
        private readonly string _strErrorLogPath;
        /// <summary>
        /// Set as the last state change in Close; Task_UpLoadCompleted reads it so that no further
        /// task is started once the window has closed.
        /// </summary>
        private bool _bClose = false; //窗口是否关闭
        /// <summary>
        /// Created on first call to Loaded; ImportCommand hands the upload to it, its IsCanUpload
        /// decides whether that command is enabled, and Close disposes it.
        /// </summary>
        public AddinService.Interface.ResourceOnline.IHyperlinkResource _hyperlinkView;
        /// <summary>
        /// IsHyperlink：externalSource:1,为超媒体资源
        /// </summary>
        public bool IsHyperlink = false;

        /// <summary>
        /// Stored by SetProperties and copied into OptionsArgs of each task built by ScanFiles, so
        /// only files scanned after the call receive it.
        /// </summary>
        private AddinService.EventArgs.CommonUIControl.StudyFactorChangedArgs _propertiesArgs;
        #region 资源扫描

        /// <summary>
        /// Runs ScanFiles for one file selection; StopScanFile aborts it when the window closes.
        /// </summary>
        private Thread _threadScan;
        /// <summary>
        /// Set when ScanFiles starts; StopScanFile only tries to abort the scan thread while this
        /// is true.
        /// </summary>
        private bool _isScaning;
        /// <summary>
        /// Compared with the number of tasks already listed before the file dialog opens; once the
        /// list holds 1000 or more, no new selection is accepted.
        /// </summary>
        private const int MaxFileCount = 1000;       // 最大导入文件的数量

        #endregion

        #region 转码

        /// <summary>
        /// Set on the converter thread by CheckCodeConvert and cleared by CodeConvert when the
        /// queue is empty or a stop was requested; UpLoadFinish holds back the summary while it is
        /// true.
        /// </summary>
        private bool _isMediaConverting = false;    // 是否正在转码
        /// <summary>
        /// Set only by StopCodeConvert and not cleared anywhere in this class, so after Close every
        /// later CodeConvert call ends at once.
        /// </summary>
        private bool _isBreakCodeConvert = false;    // 是否中断转码
        /// <summary>
        /// Runs CheckCodeConvert; StartCodeConvert and StopCodeConvert abort any live instance
        /// before replacing or stopping it.
        /// </summary>
        private Thread _threadMediaConverter;       // 转码线程

        #endregion

        #region 上传

        /// <summary>
        /// With a limit of 1, StartUpLoad refuses to start while any task is Uploading, so files
        /// are uploaded strictly one after another.
        /// </summary>
        private const int MAX_UPLOADINGTASK_COUNT = 1;  // 最大上传任务数
        /// <summary>
        /// 当前目录id
        /// </summary>
        public string CatalogId = string.Empty;

        #endregion 上传

        #region  属性

        #region Dependency Property 
        /// <summary>
        /// 获取或当前导入是否正在上传
        /// </summary>
        public bool IsUploading
        {
            // Set true by StartUpLoad and false by UpLoadFinish; while true, new file selection is
            // refused and StartUpLoad returns without starting anything.
            get { return GetValue<bool>("IsUploading"); }
            set { this.SetValue<bool>("IsUploading", value); }
        }
        /// <summary>
        /// 获取或当前导入页面是否课件库资源导入页面
        /// </summary>
        public bool WorkLibraryIsVisibity
        {
            // Chooses picture-only extensions in the dialog, the class-picture delete path in
            // DeleteCommand, and is copied into each task as IsWorks.
            get { return GetValue<bool>("WorkLibraryIsVisibity"); }
            set { this.SetValue<bool>("WorkLibraryIsVisibity", value); }
        }
        /// <summary>
        /// 获取或设置进度条是否显示
        /// </summary>
        public bool FlowerIsVisibity
        {
            // Shown by ShowLoading while a scan runs and hidden by HideLoading, UpLoadFinish,
            // SendRestoreMessage and MinimizeWin.
            get { return GetValue<bool>("FlowerIsVisibity"); }
            set { this.SetValue<bool>("FlowerIsVisibity", value); }
        }
        /// <summary>
        /// 获取或设置提示消息
        /// </summary>
        public string FlowerMessage
        {
            get { return GetValue<string>("FlowerMessage"); }
            set { this.SetValue<string>("FlowerMessage", value); }
        }
        /// <summary>
        /// 获取或设置待上传，上传失败中列表中重新上传列可用性
        /// </summary>
        public bool ReUpLoadEnable
        {
            // False in the traditional-class run type; kept in step by RunTypeChanged after each
            // run-type message.
            get { return GetValue<bool>("ReUpLoadEnable"); }
            set { this.SetValue<bool>("ReUpLoadEnable", value); }
        }

        /// <summary>
        /// Holds the view control that Loaded obtains from the hyperlink resource.
        /// </summary>
        public System.Windows.Controls.UserControl UploadOnlineView
        {
            get { return GetValue<System.Windows.Controls.UserControl>("UploadOnlineView"); }
            set { SetValue<System.Windows.Controls.UserControl>("UploadOnlineView", value); }
        }
        #endregion

        /// <summary>
        /// Read from the scan, converter and upload threads, while additions go through the
        /// dispatcher; some removals lock on the collection itself.
        /// </summary>
        private ObservableCollection<UpLoadTaskModel> _insertLocalFiles;

        public ObservableCollection<UpLoadTaskModel> InsertLocalFiles
        {
            // Created on first read, so callers never see null unless the setter is given null.
            get { return _insertLocalFiles ?? (_insertLocalFiles = new ObservableCollection<UpLoadTaskModel>()); }
            set
            {
                _insertLocalFiles = value;
                RaisePropertyChanged("InsertLocalFiles");
            }
        }
        /// <summary>
        /// Cleared by StartUpLoad and restored by UpLoadFinish; OpenResource does nothing while it
        /// is false.
        /// </summary>
        public bool ScanEnable
        {
            get { return GetValue<bool>("ScanEnable"); }
            set { SetValue("ScanEnable", value); }
        }
        /// <summary>
        /// Serializes StartUpLoad, which can be called from the scan thread, the converter thread
        /// and the UI thread at once.
        /// </summary>
        private object _lockObj = new object();
        #endregion

        /// <summary>
        /// Deleted with all its contents by Close.
        /// </summary>
        private readonly string CompressFileDir = SystemConstValue.TEMP_DATA_PATH + "\\CompressImage";
        /// <summary>
        /// Created by StartCodeConvert when missing and deleted by Close.
        /// </summary>
        private readonly string MediaConverDir = SystemConstValue.TEMP_DATA_PATH + "\\MediaConver";

        /// <summary>
        /// The run-type registration made here is removed in Close, so each instance that is shown
        /// must be closed or logged out to stop receiving the message.
        /// </summary>
        public InsertBatchResourceViewModel(bool isWorkLib = false, string catalogId = "")
        {
            CatalogId = catalogId;
            WorkLibraryIsVisibity = isWorkLib;
            _isMediaConverting = false;
            ScanEnable = true;
            var currentPath = SystemConstValue.CURRENT_PATH;
            // The path is joined by plain concatenation, so CURRENT_PATH has to end with a
            // directory separator for the file to land in its temp folder.
            _strErrorLogPath = currentPath + "temp\\importErr.txt";
            _upLoadFileCheckService = new UpLoadFileCheckService();
            RegisterMessage();
            ReUpLoadEnable=ContextService.AddInDataCtx.RunType != RunType.TraditionalClassRunType;

        }

        #region 命令

        private ICommand _selectFilesCommand;

        /// <summary>
        /// 获取一个命令用以请求选择资源
        /// </summary>
        public ICommand SelectFilesCommand
        {
            // Each command is built on first read and then reused.
            get { return _selectFilesCommand ?? (_selectFilesCommand = new RelayCommand(SelectFilesCommand_Execute)); }
        }
        private ICommand _importCommand;
        public ICommand ImportCommand
        {
            // The second delegate keeps the import button disabled until the hyperlink view exists
            // and reports that it can upload; FinishScan and UpLoadFinish force WPF to ask again.
            get { return _importCommand ?? (_importCommand = new RelayCommand(ImportCommand_Execute, ImportCommandCanExec)); }
        }
        private ICommand _deleteCommand;
        /// <summary>
        /// 获取一个命令用以请求删除任务
        /// </summary>
        public ICommand DeleteCommand
        {
            // Takes the row's UpLoadTaskModel as an untyped parameter; other values are ignored by
            // the handler.
            get { return _deleteCommand ?? (_deleteCommand = new RelayCommand<Object>(DeleteCommand_Execute)); }
        }
        private bool ImportCommandCanExec()
        {
            // A null hyperlink view, for example before Loaded has run, makes the command
            // unavailable.
            return _hyperlinkView != null && _hyperlinkView.IsCanUpload();
        }
        /// <summary>
        /// Shows a file dialog limited to supported extensions and hands the chosen paths to a new
        /// scan thread, after refusing when the list is full or an upload is running.
        /// </summary>
        private void SelectFilesCommand_Execute()
        {
            // The limit applies to the tasks already listed before this selection.
            if (InsertLocalFiles.Count >= MaxFileCount)
            {
                MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("ResourceCenter_ScanFileToUpLoadIsOutOfLimit"), MaxFileCount), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
                return;
            }

            // Adding files is refused during an upload rather than queued.
            if (IsUploading)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_FileImporting"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
                return;
            }


            //导入配置的格式的文件
            UpLoadFileCheckService uploadService = new UpLoadFileCheckService();
            // The general list applies to the resource center; the library page swaps in the works
            // list.
            List<string> allSupportExts = uploadService.GetSystemSupportFileTypes();
            if (WorkLibraryIsVisibity)//如果是课件库页面
            {
                allSupportExts = uploadService.GetWorksSupportFileTypes();//只允许上传图片
            }
            // For extensions jpg and png this builds "*.jpg;*.png", and the filter becomes
            // "(*.jpg;*.png)|*.jpg;*.png", so the dialog shows and accepts only those patterns.
            var exts = allSupportExts.Select(ext => "*." + ext).ToArray();
            var filterExt = string.Join(";", exts);
            var files = CommonDlgUtils.SelectFile(string.Format("({0})|{1}", filterExt, filterExt), LanguageFactory.GetStringByKey("ResourceCenter_UploadRes"), -1, null, Environment.SpecialFolder.Desktop.ToString(), true);

            // 文件选择完毕，扫描列表。
            if (CollectionUtils.IsEmpty(files))
            {
                return;
            }

            Log.Write(Log.LogType.console, "###   begin upload ");
            // A background thread does not keep the process alive; ScanFiles receives the
            // selection as object and returns at once unless it is a List<string>.
            _threadScan = new Thread(ScanFiles)
            {
                Name = "InsertResourceScan",
                Priority = System.Threading.ThreadPriority.Highest,
                IsBackground = true
            };
            _threadScan.Start(files);

            // Shown after the thread starts; the scan thread hides it again through FinishScan
            // when the loop ends.
            ShowLoading();


        }

        /// <summary>
        /// All work is handed to the hyperlink view; nothing in InsertLocalFiles is touched here.
        /// </summary>
        private void ImportCommand_Execute()
        {
            if (_hyperlinkView != null) 
            {
                _hyperlinkView.Upload();
            }
        }

        /// <summary>
        /// The action depends on the task's status: a running upload is stopped and a running
        /// conversion cancelled, both leaving the row in place; a finished upload is first deleted
        /// on the server; anything else is only removed from the list.
        /// </summary>
        private void DeleteCommand_Execute(Object obj)
        {
            var data = obj as UpLoadTaskModel;
            if (data == null) return;

            if (data.Status == UpLoadStatus.Uploading)
            {
                data.StopUpload();
                return;
            }
            if (data.Status == UpLoadStatus.MediaConvertering)
            {
                data.CancelConvering();
                return;
            }
            // Resource center case: the uploaded content is deleted on the server, and the row is
            // removed only when that call succeeds.
            if (data.Status == UpLoadStatus.UploadSucceed && !WorkLibraryIsVisibity)
            {
                // With no server record the row is just dropped locally.
                if (data.ContentInfo == null)
                {
                    InsertLocalFiles.Remove(data);
                    return;
                }
                var req = new DeleteMyContentReq
                {
                    content = new content()
                    {
                        contentNo = data.ContentInfo.contentId,
                        subContentType = data.ContentInfo.subContentType,
                        shareRange = data.ContentInfo.shareRange,
                        resourcesName = data.ContentInfo.resourcesName
                    }
                };
                DeleteMyContentResp resp;
                var isSuccess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteMyContentReq, DeleteMyContentResp>().GetJsonData(req, out resp, true);
                if (isSuccess)
                {
                    lock (InsertLocalFiles)
                    {
                        InsertLocalFiles.Remove(data);
                    }
                }
                else
                {
                    // On failure the row stays, and the server's message is shown only when the
                    // response carries one.
                    if (resp.serverResult != null)
                    {
                        MsgBoxService.ShowMsg(resp.serverResult.resultMessage, MsgButton.OK,
                            LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Modal);
                    }
                    return;
                }
            }
            else if (data.Status == UpLoadStatus.UploadSucceed && WorkLibraryIsVisibity)
            {
                // A row without saved picture information has nothing on the server to delete.
                if (data.SavePictureInfo == null)
                {
                    InsertLocalFiles.Remove(data);
                    return;
                }
                var req = new DeleteClassPictureReq();
                var tempPictureInfo = new RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog.Catalog2Picture();
                tempPictureInfo.picId = data.SavePictureInfo.picId;
                tempPictureInfo.resourceType = data.SavePictureInfo.resourceType;
                req.catalog2PictureList = new List<RalmeNix.JsonModel.WorksLibrary.savePictureToClassCatalog.Catalog2Picture>()
                    {
                        tempPictureInfo
                    };
                RalmeNix.JsonModel.WorksLibrary.Evaluate.deletePictureCommentResp resp;
                string msg;
                var isSuccess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteClassPictureReq, RalmeNix.JsonModel.WorksLibrary.Evaluate.deletePictureCommentResp>().GetJsonData(req, out resp, out msg, true);
                if (isSuccess)
                {
                    lock (InsertLocalFiles)
                    {
                        InsertLocalFiles.Remove(data);
                    }

                    // Tells the works library to reload so the deleted picture disappears there
                    // too.
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(WorksLibraryMsg.MSG_RefleshMsg);
                }
                else
                {
                    MsgBoxService.ShowMsg(msg, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
                    return;
                }
            }
            else
            {
                // Waiting, failed or rejected rows exist only locally, so removing them needs no
                // server call.
                lock (InsertLocalFiles)
                {
                    InsertLocalFiles.Remove(data);
                }
            }
        }

        #endregion 命令    
        #region private Method
        private void ShowLoading()
        {
            FlowerIsVisibity = true;
            FlowerMessage = LanguageFactory.GetStringByKey("ResourceCenter_ScaningFile");
        }
        private void HideLoading()
        {
            FlowerIsVisibity = false;
            FlowerMessage = string.Empty;
        }
        /// <summary>
        /// Multiplies the 16 GUID bytes, each plus one, in a long, which wraps silently in the
        /// default unchecked context, then subtracts the current tick count and formats the result
        /// as lowercase hex; if all bytes were zero the product would be 1. The string becomes a
        /// task's SessionId, which the completion handlers use with FirstOrDefault to find their
        /// task.
        /// </summary>
        private string GuidTo16String()
        {
            long i = 1;
            foreach (byte b in Guid.NewGuid().ToByteArray())
                i *= (b + 1);
            return string.Format("{0:x}", i - DateTime.Now.Ticks);
        }
        /// <summary>
        /// 获取文件图标对应的笔刷
        /// </summary>
        /// <param name="fullName"></param>
        /// <returns></returns>
        private Brush GetIconBrush(string fullName)
        {
            // Null or empty paths give no brush; otherwise the brush starts as the theme resource
            // named after the file's format type.
            if (string.IsNullOrEmpty(fullName))
            {
                return null;
            }
            var ext = FileUtils.GetFileExtNonePoint(fullName);
            var keyException = EnumUtils.EnumToString(BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext.ToLower()));
            // A new, parentless FrameworkElement makes TryFindResource search only application and
            // theme resources, and the cast yields null when no brush of that name exists.
            var rs = new FrameworkElement();
            var brush = (Brush)rs.TryFindResource(keyException);
            // Images that still exist on disk get a 40 by 40 thumbnail instead; this creates WPF
            // objects, so ScanFiles calls it through the dispatcher.
            if (FileUtils.IsImage(ext) && System.IO.File.Exists(fullName))
            {
                System.Drawing.Image image = null;
                try
                {
                    image = System.Drawing.Image.FromFile(fullName);
                    var resizeImg = ImageHelper.ResizeImage(image, 40, 40);
                    brush = new ImageBrush { ImageSource = resizeImg };
                }
                catch (Exception ex)
                {
                    // A damaged image is only logged and keeps the format brush.
                    Log.Write(Log.LogType.Error, ex.StackTrace, ex.Message, "图片加载失败");
                }
                finally
                {
                    // The System.Drawing image holds the file open until disposed, so it is
                    // released on every path.
                    if (image != null)
                    {
                        image.Dispose();
                    }
                }
            }
            return brush;
        }
        #region Message
        private void RegisterMessage()
        {
            // Keeps ReUpLoadEnable in step with later run-type changes; UnRegisterMessage in Close
            // removes it.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<RunType>(SystemMsg.MSG_RUNTYPE_CHANGED, RunTypeChanged, this);
        }

        /// <summary>
        /// Writes three lines for each failure to the given file: the upload path, the cause and
        /// the current time. It creates the file on first use and appends after that. Nothing is
        /// written when the cause or the file name is null, and I/O errors are only logged, never
        /// passed to the caller.
        /// </summary>
        private void WriteError(string fileFullname, string uploadFilePath, string cause)
        {
            try
            {
                if (cause != null && fileFullname != null)
                {
                    var fileInfo = new FileInfo(fileFullname);
                    if (!fileInfo.Exists)
                    {
                        using (StreamWriter sw = fileInfo.CreateText())
                        {
                            sw.WriteLine(uploadFilePath + ":\n" + cause + ":\n" + DateTime.Now);
                            sw.Flush();
                            sw.Close();
                        }
                    }
                    else
                    {
                        using (StreamWriter sw = fileInfo.AppendText())
                        {
                            sw.WriteLine(uploadFilePath + ":\n" + cause + "\n" + DateTime.Now);
                            sw.Flush();
                            sw.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "exception", ex.ToString(), "UpLoad Error");
            }
        }
        private void UnRegisterMessage()
        {
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(SystemMsg.MSG_RUNTYPE_CHANGED, this);
        }
        private void RunTypeChanged(RunType runType)
        {
            // The reupload column is disabled in the traditional-class run type.
            ReUpLoadEnable = runType != RunType.TraditionalClassRunType;
        }
        #endregion

        #endregion
        #region 资源扫描
        /// <summary>
        /// Runs on the scan thread. Each path not yet listed becomes a task, is checked on the UI
        /// thread and added to the list, then has its real type taken from its content. Files that
        /// pass and are in Init are marked waiting. Afterwards the loading indicator is hidden,
        /// conversion is started and uploading begins.
        /// </summary>
        private void ScanFiles(object param)
        {
            var selectedFileFullnames = param as List<string>;
            if (selectedFileFullnames == null) return;
            _isScaning = true;
            Log.Write(Log.LogType.console, "###   begin upload ScanFiles:" + selectedFileFullnames.Count);
            foreach (var filepath in selectedFileFullnames)
            {
                var fi = new FileInfo(filepath);
                // Duplicates are matched by full source path, so the same content under another
                // path is added again; CodeConvert later reuses a finished conversion by MD5 for
                // such copies.
                if (!InsertLocalFiles.Any(f => f.SourceFilePath == fi.FullName))
                {
                    // Any exception for one file is logged and the loop moves on to the next file.
                    try
                    {
                        //添加一个上传任务
                        var uploadTask = new UpLoadTaskModel
                        {
                            IsWorks = WorkLibraryIsVisibity,
                            CatalogId = CatalogId,
                            SessionId = GuidTo16String(),
                            Name = fi.Name.GetFileNameNoneExt(),
                            SourceFilePath = fi.FullName,
                            SourceMd5Hash = FileUtils.GetMd5HashFromFile(fi.FullName),
                            DirectoryName = fi.DirectoryName,
                            FullName = fi.FullName,
                            Md5Hash = FileUtils.GetMd5HashFromFile(fi.FullName),
                            FileSize = fi.Length,
                            FileModifyDateTime = fi.LastWriteTime,
                            Format = fi.FullName.GetFileExtNonePoint(),
                            CreateTime = DateTime.Now,
                            OptionsArgs = _propertiesArgs
                        };
                        // Checked straight after construction, before this method sets a status,
                        // so it reflects what the model itself reports; such files are skipped and
                        // never listed.
                        if (uploadTask.Status == UpLoadStatus.RepeatUpload)
                        {
                            continue;
                        }

                        //设置主线程加载图片
                        DispatcherUtils.Invoke(() =>
                        {
                            uploadTask.IconBrush = GetIconBrush(uploadTask.FullName);
                            string newPath;
                            // When the checker returns a new path, FullName points at it while
                            // SourceFilePath keeps the file the user chose.
                            uploadTask.Status = _upLoadFileCheckService.CheckFileUpLoadStatus(filepath, out newPath, WorkLibraryIsVisibity);
                            if (!string.IsNullOrEmpty(newPath))
                            {
                                uploadTask.FullName = newPath;
                                // The name is measured in bytes; when that exceeds 128 it is cut
                                // to its first 128 characters, and only when a new path was
                                // returned.
                                if(uploadTask.Name.GetBytesLength() > 128)
                                {
                                    uploadTask.Name = uploadTask.Name.Substring(0, 128);
                                }
                            }

                            // Only these four statuses get a localized tip; other statuses keep
                            // ErrorTip unchanged.
                            if (uploadTask.Status == UpLoadStatus.SizeError)
                            {
                                uploadTask.ErrorTip = LanguageFactory.GetStringByKey("GlobalLanguage_FileUp_SizeError");
                            }
                            else if (uploadTask.Status == UpLoadStatus.NullFile)
                            {
                                uploadTask.ErrorTip = LanguageFactory.GetStringByKey("GlobalLanguage_NullFile");
                            }
                            else if (uploadTask.Status == UpLoadStatus.Encryption)
                            {
                                uploadTask.ErrorTip = LanguageFactory.GetStringByKey("GlobalLanguage_FileProtection");
                            }
                            else if (uploadTask.Status == UpLoadStatus.FromFsFlag)
                            {
                                uploadTask.ErrorTip = LanguageFactory.GetStringByKey("GlobalLanguage_FileStatusOccupyErr");
                            }
                            Log.Write(Log.LogType.console, "###  add upload file task");
                            // Rejected files are listed too, so the user sees them with their tip
                            // instead of them vanishing.
                            InsertLocalFiles.Add(uploadTask);
                        });

                        string realExt;
                        // Gives the extension taken from the file's content, which may differ from
                        // the name on disk.
                        uploadTask.CheckMediaInfo(out realExt);

                        var isContinue = _upLoadFileCheckService.CheckFileRealType(realExt);
                        if (isContinue)
                        {
                            //根据文件头修改后缀
                            if (!string.IsNullOrEmpty(realExt) && uploadTask.FullName.Exists())
                            {
                                var newPath = SystemConstValue.TEMP_DATA_PATH + "\\" + uploadTask.FullName.GetFileNameNoneExt() + "." + realExt;
                                FileUtils.Copy(uploadTask.FullName, newPath);
                                uploadTask.FullName = newPath;
                            }
                        }
                        else
                        {
                            // Content of an unsupported type overrides whatever status the earlier
                            // check set.
                            uploadTask.Status = UpLoadStatus.Restricted;
                            uploadTask.ErrorTip = "文件类型不支持";
                        }

                        // Only tasks still in Init join the upload queue; error statuses and the
                        // Voice status that CodeConvert looks for stay as they are.
                        if (uploadTask.Status == UpLoadStatus.Init)
                        {
                            uploadTask.Status = UpLoadStatus.UploadWating;
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Error, ex, ex.ToString(), "上传资源出错");
                    }
                }
            }
            // 扫描文件完成
            FinishScan();
            // 开始转码
            StartCodeConvert();
            // StartCodeConvert already waited once before starting its thread; this second pause
            // gives that thread time to set _isMediaConverting, which UpLoadFinish reads before
            // deciding to show the summary.
            Thread.Sleep(200);
            // If conversion is still running when the waiting tasks run out, the summary is held
            // back and CodeConvert calls StartUpLoad again when it finishes.
            StartUpLoad();
        }

        /// <summary>
        /// 停止扫描文件
        /// </summary>
        private void StopScanFile()
        {
            // Aborts the scan thread and waits up to 10 ms for it to end; files not yet scanned
            // are not added.
            if (_isScaning)
            {
                if (_threadScan != null && _threadScan.IsAlive)
                {
                    _threadScan.Abort();
                    _threadScan.Join(10);
                }
            }
        }

        private void FinishScan()
        {
            HideLoading();
            // Makes WPF query ImportCommand's CanExecute again now that scanning is over.
            CommandManager.InvalidateRequerySuggested();
        }
        #endregion 资源扫描
        #region 音频转码

        private void StartCodeConvert()
        {
            // Runs on the calling thread, including the scan thread, before the running check.
            Thread.Sleep(200);
            // A conversion already in progress picks up new Voice tasks by itself, so no second
            // thread is started.
            if (_isMediaConverting)
            {
                return;
            }
            //开始之前终止转换转码线程
            if (_threadMediaConverter != null && _threadMediaConverter.IsAlive)
            {
                _threadMediaConverter.Abort();
                _threadMediaConverter.Join(10);
            }
            if (!Directory.Exists(MediaConverDir))
            {
                Directory.CreateDirectory(MediaConverDir);
            }
            // The thread runs only CheckCodeConvert; later steps run on whichever thread raises a
            // task's CheckConverterCompleted event.
            _threadMediaConverter = new Thread(CheckCodeConvert)
            {
                Name = "InsertResourceMediaConverter",
                IsBackground = true
            };
            _threadMediaConverter.Start();
        }

        private void StopCodeConvert()
        {
            // Setting the flag first makes the next CodeConvert step, wherever it runs, end the
            // chain instead of starting another conversion.
            _isBreakCodeConvert = true;
            foreach (var localFile in InsertLocalFiles)
            {
                // Each task is closed whatever its status, before the converter thread is aborted.
                localFile.Close();
            }
            if (_threadMediaConverter != null && _threadMediaConverter.IsAlive)
            {
                _threadMediaConverter.Abort();
                _threadMediaConverter.Join(10);
            }
        }
        /// <summary>
        /// 查找转码
        /// </summary>
        private void CheckCodeConvert()
        {
            // The flag is set only after this check, on the converter thread.
            if (_isMediaConverting)
            {
                return;
            }
            _isMediaConverting = true;
            CodeConvert();
        }

        /// <summary>
        /// Removes this handler from the task whose SessionId matches, then continues with the next
        /// Voice task and refreshes command states on the UI thread.
        /// </summary>
        private void BatchResourceData_CheckConverterCompleted(bool isSucceed, string sessionId)
        {
            var findResult = InsertLocalFiles.FirstOrDefault(t => t.SessionId == sessionId);
            if (findResult != null)
            {
                findResult.CheckConverterCompleted -= BatchResourceData_CheckConverterCompleted;
            }
            CodeConvert();
            DispatcherUtils.Invoke(CommandManager.InvalidateRequerySuggested);
        }
        /// <summary>
        /// 转码
        /// </summary>
        private void CodeConvert()
        {
            // Processes one Voice task per call and continues through the completion event, or by
            // calling itself for reused results, until no Voice task is left or a stop was
            // requested.
            if (_isBreakCodeConvert)
            {
                _isMediaConverting = false;
                return;
            }
            // Tasks are taken in list order, the first Voice task each time.
            var batchResourceData = InsertLocalFiles.FirstOrDefault(t => t.Status == UpLoadStatus.Voice);
            // The queue is empty: the running flag is cleared, the upload button is restored,
            // converted tasks are queued, and uploading starts or, with nothing waiting, finishes
            // and shows the summary.
            if (batchResourceData == null)
            {
                //所有需要转码的资源已经完成转码
                _isMediaConverting = false;
                SendRestoreMessage();
                // A converted file is back in Init, as the scan leaves a good file: it waits for upload too.
                foreach (var converted in InsertLocalFiles.Where(t => t.Status == UpLoadStatus.Init))
                {
                    converted.Status = UpLoadStatus.UploadWating;
                }
                StartUpLoad();
                return;
            }
            //获取是否存在一个相同的資源已经完成轉碼
            var sameResource = InsertLocalFiles.FirstOrDefault(f => f.SourceFilePath != batchResourceData.SourceFilePath && !string.IsNullOrEmpty(f.SourceMd5Hash) && f.SourceMd5Hash == batchResourceData.SourceMd5Hash && f.IsMediaConverterSucceed);
            if (sameResource != null)
            {
                // The duplicate takes over the other task's current status, output file, hash and
                // size, then the next Voice task is handled straight away by recursion.
                batchResourceData.Status = sameResource.Status;
                batchResourceData.FullName = sameResource.FullName;
                batchResourceData.Md5Hash = sameResource.Md5Hash;
                batchResourceData.FileSize = sameResource.FileSize;
                batchResourceData.IsMediaConverterSucceed = true;
                CodeConvert();
                return;
            }
            // Subscribing before starting means a conversion that finishes quickly still raises
            // the handler that continues the chain.
            batchResourceData.CheckConverterCompleted += BatchResourceData_CheckConverterCompleted;
            Thread.Sleep(100);
            batchResourceData.MediaConverter();

        }

        /// <summary>
        /// 发送上传错误消息
        /// </summary>
        private void SendUploadErrorMsg()
        {
            try
            {
                // Errors while notifying are only logged, so a failed upload still gets its log
                // entry and popup.
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_UPLOADERROR);
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, e.StackTrace, "无法刷新上传按钮", "");
            }
        }
        #endregion

        #region 批量导入资源上传方法
        /// <summary>
        /// 获取正在上传的数量
        /// </summary>
        /// <returns></returns>
        private int GetUpLoadingCount()
        {
            // Counts tasks in the Uploading status at the time of the call.
            return InsertLocalFiles.Where(t => t.Status == UpLoadStatus.Uploading).ToList().Count;
        }

        /// <summary>
        /// 开始上传
        /// </summary>
        private void StartUpLoad()
        {
            // Under the lock it starts the first waiting task unless an upload is already running,
            // or calls UpLoadFinish when nothing is waiting. Later tasks are started by
            // Task_UpLoadCompleted, not by this method.
            Log.Write(Log.LogType.console, "###  StartUpLoad");
            lock (_lockObj)
            {
                if (GetUpLoadingCount() >= MAX_UPLOADINGTASK_COUNT)
                {
                    return;
                }
                if (IsUploading)
                {
                    return;
                }
                // The first waiting task in list order goes first, so uploads follow the order of
                // the list.
                var waittingTask = InsertLocalFiles.FirstOrDefault(t => t.Status == UpLoadStatus.UploadWating);
                if (waittingTask == null)
                {
                    UpLoadFinish();
                    return;
                }
                // These flags are set before the upload begins, so a second call from another
                // thread returns even before the task's status change is seen.
                IsUploading = true;

                ScanEnable = false;
                waittingTask.Status = UpLoadStatus.Uploading;
                waittingTask.IsWorks = WorkLibraryIsVisibity;
                waittingTask.CatalogId = CatalogId;
                // Subscribed before StartUpload so the completion that starts the next task is not
                // missed.
                waittingTask.UpLoadCompleted += Task_UpLoadCompleted;
                waittingTask.StartUpload();
            }
        }

        /// <summary>
        /// 上传完成消息
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="result"></param>
        /// <param name="message"></param>
        private void Task_UpLoadCompleted(string sessionId, bool result, string message)
        {
            // The finished task is found by SessionId; a row already deleted from the list skips
            // straight to the next task.
            var task = InsertLocalFiles.FirstOrDefault(t => t.SessionId == sessionId);
            if (task != null)
            {
                if (!result)
                {
                    // The notification, log entry and popup run on the UI thread because this
                    // handler can run on the upload's own thread.
                    DispatcherUtils.Invoke(() =>
                     {
                         //发送消息通知资源中心主界面
                         SendUploadErrorMsg();
                         //写入错误日志
                         WriteError(_strErrorLogPath, task.FullName, message);
                         MsgBoxService.ShowPopupTopCenterMsg(message);
                     });
                }
                task.UpLoadCompleted -= Task_UpLoadCompleted;
            }

            // After Close, nothing new is started and UpLoadFinish is not called again here.
            if (_bClose) return;

            // IsUploading is still true here, so the next task is started directly rather than
            // through StartUpLoad, which would refuse.
            var newTask = InsertLocalFiles.FirstOrDefault(t => t.Status == UpLoadStatus.UploadWating);
            if (newTask != null)
            {
                newTask.IsWorks = WorkLibraryIsVisibity;
                newTask.CatalogId = CatalogId;
                newTask.Status = UpLoadStatus.Uploading;
                newTask.UpLoadCompleted += Task_UpLoadCompleted;
                newTask.StartUpload();
            }
            else
            {
                UpLoadFinish();
            }
        }

        

        /// <summary>
        /// 上传完成通知界面
        /// </summary>
        private void NotifyUploadFinish()
        {
            // Queued, not awaited: StartUpLoad may call this while holding _lockObj, and a retry
            // in the summary dialog calls StartUpLoad on the UI thread.
            DispatcherUtils.BeginInvoke(() =>
            {
                // Without an owner window no summary is shown; a hidden owner is shown first so
                // the dialog has a visible parent.
                var owner = OwnWindowService.GetOwnWindow();
                if (owner == null)
                {
                    return;
                }

                if (owner.Visibility != Visibility.Visible)
                {
                    owner.Show();
                }
                // Failed conversions and failed uploads count as errors; for 3 successes, 1 failed
                // upload and 1 failed conversion the dialog receives 3 and 2.
                var uploadErrorCount = InsertLocalFiles.Where(t => t.Status == UpLoadStatus.MediaConverterFailed || t.Status == UpLoadStatus.UploadFailed).ToArray().Length;
                var uploadSucceedCount = InsertLocalFiles.Where(t => t.Status == UpLoadStatus.UploadSucceed).ToArray().Length;
                // When nothing succeeded or failed, for example every file was rejected during the
                // scan, no message appears.
                if (uploadSucceedCount == 0 && uploadErrorCount == 0)
                {
                    return;
                }
                if (uploadErrorCount == 0)
                {
                    MsgBoxService.ShowPopupTopCenterMsg(LanguageFactory.GetStringByKey("GlobalLanguage_FileImportSucceed"));
                }
                else
                {
                    var win = new InsertResourceTipWin(uploadSucceedCount, uploadErrorCount);
                    // ShowDialog returns a nullable bool; true means the user asked to retry the
                    // failed files.
                    if (win.ShowDialog().Value)
                    {
                        foreach (var item in InsertLocalFiles)
                        {
                            // Failed uploads are queued again, and failed conversions go back to
                            // Voice so that they are converted before uploading.
                            if (item.Status == UpLoadStatus.UploadFailed)
                            {
                                item.Status = UpLoadStatus.UploadWating;
                            }
                            else if (item.Status == UpLoadStatus.MediaConverterFailed)
                            {
                                item.Status = UpLoadStatus.Voice;
                            }
                        }
                        // 重新上传后需要重新转码和上传。
                        if (InsertLocalFiles.Any(t => t.Status == UpLoadStatus.UploadWating))
                        {
                            // When both kinds are retried, uploads start first; the retried
                            // conversions end in Init and are queued and uploaded after that.
                            StartUpLoad();
                        }
                        if (InsertLocalFiles.Any(t => t.Status == UpLoadStatus.Voice))
                        {
                            StartCodeConvert();
                        }
                    }
                }
            });
        }

        #region Message
        /// <summary>
        /// 刷新资源列表
        /// </summary>
        private void RefreshResourceList()
        {
            // Other parts reload their resource list from this message.
            DispatcherUtils.Invoke(() => CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE));
        }
        #endregion Message
        /// <summary>
        /// 上传完成
        /// </summary>
        /// <param name="bClose"></param>
        private void UpLoadFinish(bool bClose = false)
        {
            // Resets the upload state, restores the upload button and refreshes the list; the
            // summary is shown only when not closing and no conversion is running, so it appears
            // once both queues are done.
            IsUploading = false;
            ScanEnable = true;
            FlowerIsVisibity = false;
            SendRestoreMessage();
            RefreshResourceList();
            if (!bClose && !_isMediaConverting)
            {
                NotifyUploadFinish();
            }
            CommandManager.InvalidateRequerySuggested();
        }


        /// <summary>
        /// 停止上传
        /// </summary>
        private void StopUpLoad()
        {
            // StopUpload is called on every task whatever its status.
            foreach (var task in InsertLocalFiles)
            {
                task.StopUpload();
            }
        }

        #endregion

        #region 关闭窗口

        /// <summary>
        /// Asks for confirmation when closing would interrupt an upload or a live conversion, or
        /// leave tasks in Init; returns false when the user cancels, so the window stays open, and
        /// true after Close.
        /// </summary>
        private bool DoClose()
        {

            //1.提示正在上传
            if (IsUploading || (_threadMediaConverter != null && _threadMediaConverter.IsAlive))
            {
                var result = MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_InsertDoing"), MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
                if (result != MsgResult.OK) return false;
                Close();
                return true;
            }

            //2.等待上传
            if (InsertLocalFiles.Any(f => f.Status == UpLoadStatus.Init))
            {
                var result = MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceCenter_InsertWaiting"), MsgButton.OkCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Modal);
                if (result != MsgResult.OK) return false;
                Close();
                return true;
            }
            Close();
            return true;
        }

        public bool CloseWin()
        {
            return DoClose();
        }
        #endregion

        #region 打开本地资源
        /// <summary>
        /// 打开上传错误日志
        /// </summary>
        public void OpenError()
        {
            // Opens the error log with its default program, and does nothing when the log was
            // never written.
            if (string.IsNullOrEmpty(_strErrorLogPath)) return;
            var fi = new FileInfo(_strErrorLogPath);
            if (!fi.Exists) return;
            Process.Start(new ProcessStartInfo(_strErrorLogPath));
        }
        /// <summary>
        /// 打开资源
        /// </summary>
        /// <param name="data">上传任务</param>
        public void OpenResource(UpLoadTaskModel data)
        {
            // Blocked during uploads; FullName may point at the renamed copy in the temp folder
            // rather than the chosen file.
            if (!ScanEnable) return;
            var path = data.FullName;
            if (!File.Exists(path)) return;
            OpenFile(path);
        }
        /// <summary>
        /// 通过进程打开文件
        /// </summary>
        /// <param name="fullName">文件全路径</param>
        private static void OpenFile(string fullName)
        {
            // Starts the file's associated program through the shell.
            try
            {
                Process.Start(fullName);
            }
            catch (Win32Exception)
            {
                MsgBoxService.ShowMsg(
                    LanguageFactory.GetStringByKey(
                        "GlobalLanguage_NoFindFile"),
                    LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
            }
        }
        #endregion 打开本地资源
        #region 界面按钮事件
        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        /// <returns></returns>
        public bool Close()
        {
            //复原界面，避免由于界面销毁事件导致某些事件无法执行
            SendRestoreMessage(true);
            // All four stop steps share one try, so a throw in any step skips the steps after it
            // and is only logged.
            try
            {
                UnRegisterMessage();
                StopCodeConvert();
                StopScanFile();
                StopUpLoad();

            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, e, "", "");
            }
            RefreshResourceList();
            // Passing true resets the flags and refreshes without showing the upload summary.
            UpLoadFinish(true);

            //清除目录
            if (System.IO.Directory.Exists(CompressFileDir))
            {
                System.IO.Directory.Delete(CompressFileDir, true);
            }
            //删除错误日志
            if (!string.IsNullOrEmpty(_strErrorLogPath))
            {
                var fi = new FileInfo(_strErrorLogPath);
                if (fi.Exists)
                {
                    fi.Delete();
                }
            }
            if (Directory.Exists(MediaConverDir))
            {
                FileUtils.DeleteWholeDir(MediaConverDir);
            }
            // Set after StopUpLoad, so completion callbacks that arrive later do not start another
            // task.
            _bClose = true;
            Log.Write(Log.LogType.console, "删除音频转码目录");

            if (_hyperlinkView != null)
            {
                 // Releases the hyperlink view created in Loaded.
                 _hyperlinkView.Dispose();
            }

            return true;
        }

        /// <summary>
        /// 最小化界面
        /// </summary>
        public void MinimizeWin()
        {
            // Work keeps running after minimizing; while an upload or conversion is active, the
            // loading indicator is hidden and other parts are told to refresh the upload button.
            if (IsUploading || (_threadMediaConverter != null && _threadMediaConverter.IsAlive))
            {
                var iMsgr = CoreFactory.GetInstance().GetMessangerService();
                try
                {
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        FlowerIsVisibity = false;
                        iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFLUSHUPLOADBTN);
                    });
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, e.StackTrace, "无法刷新上传按钮", "");
                }

            }
            // Refreshes the resource list whether or not work is still running.
            RefreshResourceList();
        }
        /// <summary>
        /// 发送还原界面消息
        /// </summary>
        /// <param name="isClose">是否关闭界面</param>
        private void SendRestoreMessage(bool isClose = false)
        {
            // Posted to the dispatcher without waiting, so callers on any thread return at once;
            // isClose is passed through to the receivers.
            var iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                DispatcherUtils.BeginInvoke(() =>
                {
                    FlowerIsVisibity = false;
                    iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_RESTOREUPLOADBTN, isClose);
                });
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, e.StackTrace, "无法还原上传按钮", "");
            }
        }

        public void Loaded()
        {
            // Runs only once per instance; when the service returns no hyperlink view,
            // UploadOnlineView stays empty and ImportCommand stays disabled.
            if (_hyperlinkView == null)
            {
                var resourceOnlineService = CoreFactory.GetInstance().GetServiceFactory<AddinService.Interface.ResourceOnline.IResourceOnlineServiceFactory>().GetResOnlineService();
                _hyperlinkView = resourceOnlineService.GetHyperlinkResource();
                if (_hyperlinkView != null)
                {
                    UploadOnlineView = _hyperlinkView.GetView();
                }
            }
        }

        public void SetProperties(AddinService.EventArgs.CommonUIControl.StudyFactorChangedArgs args)
        {
            // Affects only files scanned after this call; tasks already listed keep the arguments
            // they were given.
            _propertiesArgs = args;
        }

        public void ReUpLoad(UpLoadTaskModel task)
        {
            // Only failed tasks react; other statuses are left as they are.
            if (task == null) return;
            if (task.Status == UpLoadStatus.UploadFailed)
            {
                task.Status = UpLoadStatus.UploadWating;
                // If another upload is running, this returns without action and the completion
                // chain picks the task up later.
                StartUpLoad();
            }
            else if (task.Status == UpLoadStatus.MediaConverterFailed)
            {
                task.Status = UpLoadStatus.Voice;
                // A running conversion reaches the re-queued Voice task by itself on its next
                // step.
                if (!_isMediaConverting)
                {
                    StartCodeConvert();
                }
            }
        }

        public void ReNamePicture(UpLoadTaskModel task)
        {
            var req = new ModifyClassPictureReq();
            req.pictureInfo = new JsonModel.WorksLibrary.PictureInfo();
            // The request carries the task's own picture information object, with its name set to
            // the task's current name.
            req.pictureInfo = task.SavePictureInfo;
            req.pictureInfo.picName = task.Name;
            ModifyClassPictureResp resp;
            string msg;
            var isSuccess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyClassPictureReq, ModifyClassPictureResp>().GetJsonData(req, out resp, out msg, true);
            // On success the works library is told to reload; on failure the server's message is
            // shown.
            if (isSuccess)
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(WorksLibraryMsg.MSG_RefleshMsg);
            }
            else
            {
                MsgBoxService.ShowMsg(msg, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
                return;
            }
        }

        public void ReNameResource(UpLoadTaskModel task)
        {
            // Only tasks with a server record can be renamed; others are ignored.
            if (task == null || task.ContentInfo == null) return;
            //修改资源名称
            var updateContent = task.ContentInfo;
            // Every field of the stored record is sent back unchanged except the name and
            // encryptStatus: "1" stays "1", and any other value, including null, is sent as "2".
            var req = new UpdateMyContentReq()
            {
                content = new JsonModel.ResourceOperate.Content
                {
                    name = task.Name,
                    catalogId = updateContent.catalogId,
                    subContentType = updateContent.subContentType,
                    type = updateContent.type,
                    bookId = updateContent.bookId,
                    format = updateContent.format,
                    grade = updateContent.grade,
                    author = updateContent.author,
                    createUserName = updateContent.createUserName,
                    contentType = updateContent.contentType,
                    contentNo = updateContent.contentNo,
                    authorCompany = updateContent.authorCompany,
                    borwerNum = updateContent.borwerNum,
                    term = updateContent.term,
                    subjectId = updateContent.subjectId,
                    subMediaFormat = updateContent.subMediaFormat,
                    statusName = updateContent.statusName,
                    status = updateContent.status,
                    sourceId = updateContent.sourceId,
                    shareRange = updateContent.shareRange,
                    shareing = updateContent.shareing,
                    schoolSection = updateContent.schoolSection,
                    schoolCection = updateContent.schoolCection,
                    gradeId = updateContent.gradeId,
                    termId = updateContent.termId,
                    referTimes = updateContent.referTimes,
                    readRangeName = updateContent.readRangeName,
                    readRangeId = updateContent.readRangeId,
                    quoteNum = updateContent.quoteNum,
                    publishUserId = updateContent.publishUserId,
                    publishUser = updateContent.publishUser,
                    publishDate = updateContent.publishDate,
                    parentId = updateContent.parentId,
                    mediaformat = updateContent.mediaformat,
                    mediaformaName = updateContent.mediaformaName,
                    languageId = updateContent.languageId,
                    keyword = updateContent.keyword,
                    isNeedEncrypt = updateContent.isNeedEncrypt,
                    isFavority = updateContent.isFavority,
                    isEncrypt = updateContent.isEncrypt,
                    encryptStatus = updateContent.encryptStatus != "1" ? "2" : "1",
                    downloadNum = updateContent.downloadNum,
                    downTimes = updateContent.downTimes,
                    description = updateContent.description,
                    createUserId = updateContent.createUserId,
                    contentTypeName = updateContent.contentTypeName,
                    contentKey = updateContent.contentKey,
                    contentId = updateContent.contentId,
                    clikcTimes = updateContent.clikcTimes,
                    publisherList = updateContent.publisherList,
                    objectList = updateContent.objectList,
                    knowledgeList = updateContent.knowledgeList,
                    catalogList = updateContent.catalogList,
                    fileList = updateContent.fileList
                }
            };

            UpdateMyContentResp resp;
            var isSuccess = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdateMyContentReq, UpdateMyContentResp>().GetJsonData(req, out resp, true);
            if (!isSuccess)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceCenter_UpdateResourceNameFailed"), "", ShowModes.Modal);
                // When the update fails, the name shown in the list goes back to the name last
                // stored on the server.
                task.Name = task.ContentInfo.resourcesName;
                return;
            }
            RefreshResourceList();
            //编辑成功
            DispatcherUtils.Invoke(() =>
            {
                task.ContentInfo.resourcesName = task.Name;
                var editResource = new resource
                {
                    resourcesId = resp.contentId,
                    contentNo = task.ContentInfo.contentNo,
                    resourcesName = task.ContentInfo.resourcesName,
                    subContentType = task.ContentInfo.subContentType,
                };
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_EDITRESOURCE, editResource);
            });
        }
        #endregion
        #region 注销

        /// <summary>
        /// 获取登出优先级
        /// </summary>
        public AddinService.Enum.JobsPriority LoginOutPriority { get; set; }
        /// <summary>
        /// 退出登录
        /// </summary>
        /// <param name="context"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool PartLoginOut(AddinService.Interface.Context.IContext context, out string errorMessage)
        {
            errorMessage = string.Empty;
            // Logging out calls Close directly, so running uploads are stopped without the prompt
            // that CloseWin would show.
            Close();
            return true;
        }


        #endregion
    }
}
