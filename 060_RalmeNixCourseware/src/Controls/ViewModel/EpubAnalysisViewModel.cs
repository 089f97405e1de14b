/*
 * Turns a local EPUB into a courseware resource. The file is checked and extracted in the
 * background, and the extracted folder is parsed into an add/modify request and a cached
 * catalog-and-page configuration. The EPUB and then its cover are uploaded, and the resource is
 * saved. The upload callback starts the second upload and the final save, using _isUploadComplete
 * and _isChangeCover to tell which phase it is in. objUploading, the Complete callback and
 * IsCancel are shared by every step. The text block and progress bar must be set before any step
 * reports progress, and AnalysisData must have run before an upload starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.FileUpload;
using AddinService.Interface.BusinessFramework;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.ResourceOperate.UpdateMyContent;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.Core;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows;
using MelroRex.LaunchUtils;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Book.GetBookAllPage;
using System.IO;
using System.Globalization;
using RalmeNix.UIResources.Enums;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.JsonModel.Content.UnzipContentServlete;
using RalmeNix.Courseware.Language;
using RalmeNix.Courseware.Service;
using RalmeNix.GlobalLanguage;
using static RalmeNix.Courseware.Language.LanguageFactory;
using PageInfo = RalmeNix.JsonModel.Book.GetAllBookList.PageInfo;
namespace RalmeNix.Courseware.Controls.ViewModel
{
    public class EpubAnalysisViewModel : ViewModelBase
    {              
        /// <summary>
        /// Upload service resolved once in the constructor. UploadFile rewires its OnDataComplete
        /// handler before each transfer, and StopUploadFile clears it.
        /// </summary>
        readonly IUpLoadService _upLoadService;
        /// <summary>
        /// Request shared by the whole flow. AnalysisData replaces it with the parsed content,
        /// upload_Complete swaps local paths in its file list for server paths, and
        /// SaveResourceInfo and GetUpdateMyContentReq send it or copy from it.
        /// </summary>
        AddAndModifyContentReq objUploading = new AddAndModifyContentReq();
        /// <summary>
        /// Worker handed to the extraction service. It is kept in a field so CancelAnalysis can
        /// request cancellation while it is busy.
        /// </summary>
        private BackgroundWorker _analysisBackWork;

        /// <summary>
        /// 1:导入 2：修改
        /// </summary>
        public int UploadType = 1;
        /// <summary>
        /// 电子书对象
        /// </summary>
        EpubBookModel book;
        /// <summary>
        /// 封面路径
        /// </summary>
        public string CoverPath = String.Empty;
        /// <summary>
        /// epub书本信息
        /// </summary>
        public CBookInfo _bookInfo;
        /// <summary>
        /// 修改的书本信息
        /// </summary>
        RalmeNix.JsonModel.Book.GetAllBookList.BookInfo _modifyBook;
        /// <summary>
        /// 是否取消
        /// </summary>
        public bool IsCancel;
        /// <summary>
        /// 此次是否上传完
        /// </summary>
        bool _isUploadComplete;
        /// <summary>
        /// epub文件路径
        /// </summary>
        String _filePath = String.Empty;
        /// <summary>
        /// 解压文件路径
        /// </summary>
        string _extractFilePath = String.Empty;
        /// <summary>
        /// 上传epub文件路径
        /// </summary>
        string _uploadEpubPath = String.Empty;
        /// <summary>
        /// 上传epub封面文件路径
        /// </summary>
        string _uploadEpubCoverPath = String.Empty;
        /// <summary>
        /// Status text target of SetProcess. It is written through its own Dispatcher, so
        /// SetProcess can be called from any thread, but it must be assigned before the first
        /// progress report.
        /// </summary>
        TextBlock _showMsg;

        /// <summary>
        /// Progress target of SetProcess, updated on every call, even after IsCancel is set.
        /// </summary>
        ProgressBar _process;
        /// <summary>
        /// Title and ShareType feed the request, the cache and the uploaded file name.
        /// SetExtractBookParam creates one with only the title set.
        /// </summary>
        UcUploadBookViewModel.EpubFile _file;
        /// <summary>
        /// 是否已更改封面
        /// </summary>
        bool _isChangeCover = false;
        /// <summary>
        /// 当前书本的缓存配置信息
        /// </summary>
        public GetBookAllPageResp _cacheBookPageResp;

        /// <summary>
        /// 共享范围
        /// </summary>
        public string ShareRange { set; get; }

        /// <summary>
        /// 目标学段
        /// </summary>
        public string Section { set; get; }

        /// <summary>
        /// 学科id
        /// </summary>
        public string Subject { set; get; }

        /// <summary>
        /// 年级
        /// </summary>
        public string Grade { set; get; }

        /// <summary>
        /// 学期
        /// </summary>
        public string Term { set; get; }


        /// <summary>
        /// Copied into the request by the three-argument UploadFile and into update requests by
        /// GetUpdateMyContentReq. AnalysisData does not set it, because it builds a fresh request.
        /// </summary>
        public string BookType { set; get; }

        public EpubAnalysisViewModel(AddinService.Interface.Context.IContext currentContext = null)
        {
            this._upLoadService = BusinessFactory.GetInstance().GetUpLoadService();
        }

        public bool UploadFile(string filePath, UcUploadBookViewModel.EpubFile _file, Action<bool> _Complete)
        {
            // Metadata is copied only when an EpubFile is passed and the request already has
            // content. The cover upload started from upload_Complete passes null, so the request
            // is left as it is between the two uploads.
            if (_file != null && objUploading.content != null)
            {
                SetProcess(LanguageKeys.CourseWare_UploadingToughly, 10);
                this._file = _file;
                objUploading.content.name = this._file.Title.Trim();
                objUploading.content.shareing = this._file.ShareType;
                objUploading.content.keyword = this._file.Title.Trim();
                objUploading.content.description = this._file.Title.Trim();
                objUploading.content.schoolSection = this.Section;
                objUploading.content.subjectId = this.Subject;
                objUploading.content.grade = this.Grade;
                objUploading.content.term = this.Term;
                objUploading.content.bookType = this.BookType;
            }
            // Whether metadata was copied or not, the transfer itself is delegated to the
            // two-argument overload, which does the cancel check.
            return UploadFile(filePath, _Complete);
        }

        /// <summary>
        /// Result callback shared by every step. Each entry method replaces it, and both failures
        /// and the final success are reported through it.
        /// </summary>
        Action<bool> Complete;
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="filePath"></param>
        public bool UploadFile(String filePath, Action<bool> _Complete)
        {
            // The callback is stored even if the method then returns false. When IsCancel is set,
            // no upload starts and the callback is not invoked.
            this.Complete = _Complete;
            if (IsCancel) return false;
            try
            {
                // Stopping any transfer in progress and setting OnDataComplete to null before
                // subscribing leaves exactly one handler. Without this, a second call for the
                // cover would make upload_Complete run once per subscription.
                _upLoadService.StopUpFile();
                _upLoadService.OnDataComplete = null;
                _upLoadService.OnDataComplete += upload_Complete;
                // Starts the transfer to the configured HTTP upload path. The result arrives later
                // in upload_Complete, so returning true here only means the upload began.
                _upLoadService.UpFile(RalmeNix.BusinessCommon.ServerConfig.ServerUriService.HttpUploadPath, filePath, true, false);
                return true;
            }
            catch (Exception ex)
            {
                // A failure to start is logged and reported through the callback at once, with the
                // progress bar at 60.
                Log.Write(Log.LogType.Error, LanguageKeys.CourseWare_UploadingFileFailed + filePath, ex.ToString(), "");
                SetProcess(LanguageKeys.CourseWare_UploadingFileFailed + ex.Message, 60);
                this.Complete(false);
                return false;
            }
        }
        /// <summary>
        /// 停止文件上传
        /// </summary>
        public void StopUploadFile()
        {
            // Clearing the handler after stopping means a late result from the stopped transfer no
            // longer reaches upload_Complete.
            _upLoadService.StopUpFile();
            _upLoadService.OnDataComplete = null;
        }
    
        /// <summary>
        /// 解析epub文件
        /// </summary>
        /// <param name="path"></param>
        public void AnalysisEpubFile(String path, TextBlock showText, ProgressBar process, UcUploadBookViewModel.EpubFile _file, Action<bool> _Complete)
        {

            // Entry point for a fresh import. Every field set here is read later by AnalysisData
            // and SetProcess, so the fields must be assigned before the first SetProcess call
            // below.
            _filePath = path;
            _process = process;
            this._file = _file;
            this._showMsg = showText;
            this.Complete = _Complete;
            // The extraction folder is derived from the file name without extension. For example,
            // a path ending in math.epub gives TEMP_DATA_PATH + "\epubdata\math\". The trailing
            // backslash is relied on when AnalysisData appends "EPUB\" and "META-INF\".
            _extractFilePath = SystemConstValue.TEMP_DATA_PATH + "\\epubdata\\" + FileUtils.GetFileNameNoneExt(path) + "\\";
            SetProcess(RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_Unzipping, 20);
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    BinaryReader br = new BinaryReader(fs);
                    br.BaseStream.Seek(0, SeekOrigin.Begin);

                    bool bValidData = true;
                    // Files of two bytes or fewer skip the check and count as valid. Longer files
                    // must begin with the two expected signature bytes, read one at a time from
                    // position 0. A mismatch on the first byte skips reading the second.
                    if (br.BaseStream.Length > 2)
                    {
                        if (br.BaseStream.ReadByte() != 0x50) bValidData = false;
                        else if (br.BaseStream.ReadByte() != 0x4B) bValidData = false;
                    }


                    if (bValidData == false)
                    {
                        fs.Close();
                        // The throw lands in the catch below. It logs the error, shows the unzip
                        // failure with the progress bar at 0, sets IsCancel so later steps stop,
                        // and reports false.
                        throw new Exception(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("Courseware_FileFormatError"));
                    }
                }
                // The extraction service reports through this worker. Its completion handler
                // continues to AfterExtract only when there is neither a Result nor an Error. A
                // worker that was cancelled stops silently; one that faulted calls Complete(false).
                _analysisBackWork = new BackgroundWorker();
                _analysisBackWork.RunWorkerCompleted += BkgrndOnRunWorkerCompleted;
                // Returns as soon as extraction is handed to the service. Parsing continues in
                // BkgrndOnRunWorkerCompleted.
                BusinessFactory.GetInstance().GetExExtractService().ExtractFileAsync(path, _extractFilePath, _analysisBackWork);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "epub文件数据无法解压" + _filePath, ex.ToString(), "");
                SetProcess(RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_UnzipFailed + ex.Message, 0);
                IsCancel = true;
                this.Complete(false);
            }
        }

        private void BkgrndOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled) return;
            var result = e.Result;
            // A completed worker with a non-null Result and no Error matches neither branch below,
            // so no progress is shown and Complete is never called.
            var error = e.Error;
            if (result == null && error == null)
            {
                SetProcess(RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_Unziped, 80);
                AfterExtract();
            }
            else if (error != null)
            {
                Log.Write(Log.LogType.Error, "epub文件数据无法解压" + _filePath, error.ToString(), "");
                SetProcess(RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_UnzipFailed + error.Message, 0);
                Complete(false);
            }
        }
        /// <summary>
        /// epub文件解压后回调
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ExtractComplete(object sender, MelroRex.LaunchUtils.Zipfile.CompleteEventArgs e)
        {
            // Completion handler for a zip extraction event. It is ignored after cancellation.
            // Success shows 80 percent and goes on to AfterExtract, and failure shows the returned
            // message and reports false.
            if (IsCancel) return;
            if (e.isSuccess)
            {
                SetProcess(RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_Unziped, 80);
                AfterExtract();
            }
            else
            {
                SetProcess(RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_UnzipFailed + e.returnMsg, 0);
                this.Complete(false);
            }
        }

        private void AfterExtract()
        {
            string errMsg = string.Empty;
            if (IsCancel) return;
            // Passing the field by ref lets AnalysisData replace objUploading with the new
            // request. AnalysisData reports through Complete itself, so a failure needs no further
            // handling here.
            bool isSuccess = AnalysisData(ref objUploading,ref errMsg);
            if (!isSuccess)
            {
                return;
            }

            if (IsCancel) return;
            // By this point AnalysisData has already called Complete(true). This only shows the
            // success text and resets the bar to 0.
            SetProcess(RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_AnalySuccess, 0);
        }

        public void SetExtractBookParam(String filePath, string extractFilePath,string bookName)
        {
            // A no-op callback lets AnalysisData call Complete safely when no caller is waiting
            // for a result.
            Complete = (b) => { };
            _filePath = filePath;
            _extractFilePath = extractFilePath;
            // Only Title is set, so ShareType stays at whatever default the type has. That default
            // is what AnalysisData copies into content.shareing.
            this._file = new UcUploadBookViewModel.EpubFile();
            _file.Title = bookName;
            // WPF controls are bound to the thread that creates them. These detached controls are
            // therefore created on the dispatcher thread, which gives SetProcess something to
            // write to when no view is attached.
            DispatcherUtils.Invoke(() =>
            {
                _showMsg = new TextBlock();
                _process = new ProgressBar();
            });
        }
        private string RecheckImageFormat(string strExt, string strRelatePath)
        {
            // Builds the absolute path inside the extraction folder. For example,
            // "EPUB/img/p1.jpg" becomes the extraction folder + "EPUB\img\p1.jpg".
            string strPath = _extractFilePath + strRelatePath.Replace("/", "\\");
            string tFileName = FileUtils.GetFileNameNoneExt(strPath);
            FileInfo fi = new FileInfo(strPath);
            // A path with no directory part cannot be listed, so an empty string is returned and
            // the caller keeps the original extension.
            if (fi.DirectoryName == null)
                return "";

            var fileList = Directory.GetFiles(fi.DirectoryName);
            // Only the first file whose name without extension matches is checked. Its whole path
            // is searched for upper-case PNG, JPG or JPEG. If found, the extension is returned
            // upper-cased; otherwise it is returned unchanged. No match returns an empty string.
            foreach (var fileName in fileList)
            {
                string curFileName = FileUtils.GetFileNameNoneExt(fileName);
                if(curFileName != tFileName)
                    continue;
                else
                {
                    //部分书中大写后缀找不到，图片格式全部写小写，重新配置
                    if (!(fileName.Contains("PNG") || fileName.Contains("JPG") || fileName.Contains("JPEG")))
                        return strExt;
                    else
                        return strExt.ToUpper();
                }
            }
            return "";
        }

        /// <summary>
        /// 分析epub文件
        /// </summary>
        /// <param name="objUploading"></param>
        /// <param name="errMsg"></param>
        public bool AnalysisData(ref AddAndModifyContentReq objUploading,ref string errMsg)
        {
            // Checks the EPUB itself, not the extraction folder. It fails with the file-missing
            // message and false before any parsing.
            if (!FileUtils.Exists(_filePath))
            {
                Log.Write(Log.LogType.Error, "epub文件不存在", _extractFilePath, "");
                SetProcess(RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_FileExistError, 0);
                Complete(false);
                return false;
            }
            String bookName = _file.Title;
            try
            {
                try
                {

                    // container.xml must exist in the extracted folder before the book model is
                    // built. Without it the folder is treated as damaged, with the bar at 45.
                    if (!File.Exists(_extractFilePath+"\\META-INF\\container.xml"))
                    {
                        errMsg += "epub文件数据已经被损坏,不存在\\META-INF\\container.xml";
                        Log.Write(Log.LogType.Error, errMsg, _extractFilePath, "");
                        SetProcess(LanguageKeys.CourseWare_FileExistError, 45);
                        Complete(false);
                        return false;
                    }
                    // The book model reads the extracted folder. _bookInfo supplies the cover,
                    // page images, HTML files and page size used for the rest of this method and
                    // by GenerateBookAllPageResp.
                    book = new EpubBookModel(_extractFilePath);
                    _bookInfo = book.GetBookInfo();
                    // Encrypted books are rejected here, after the model is built and before the
                    // cover lookup.
                    if (book.GetIsEncryption())
                    {
                        errMsg += LanguageKeys.CourseWare_CannotUploadEncryptedBook + _filePath;
                        SetProcess(errMsg,45);
                        Complete(false);
                        return false;
                    }
                    //find the book cover image path
                    if (String.IsNullOrEmpty(_bookInfo.CoverImg))
                    {
                        // With no cover declared, a fixed relative cover path is assumed and then
                        // searched for like a declared one.
                        _bookInfo.CoverImg = "ext/cover_originalSize.JPG";
                    }
                    // The cover is looked for under EPUB\ first and then under META-INF\, with
                    // forward slashes turned into backslashes. If it is in neither folder,
                    // analysis fails with the cover-missing message. A found cover leaves
                    // CoverPath set for the upload step.
                    CoverPath = _extractFilePath + "EPUB\\" + _bookInfo.CoverImg.Replace("/", "\\");
                    if (!FileUtils.Exists(CoverPath))
                    {
                        CoverPath = _extractFilePath + "META-INF\\" + _bookInfo.CoverImg.Replace("/", "\\");
                        if (!FileUtils.Exists(CoverPath))
                        {
                            Log.Write(Log.LogType.Error, "epub封面文件不存在", CoverPath, "");
                            SetProcess(LanguageKeys.CourseWare_CoverNotExist, 45);
                            Complete(false);
                            return false;
                        }
                    }
                    // In single (offline) mode only books whose epubType is "1" are accepted.
                    // Other types stop with the offline message and the bar at 100.
                    if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.SingleMode && book.epubType != "1")
                    {
                        SetProcess(RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse, 100);
                        Complete(false);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    errMsg += RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("Courseware_EpubFileDataError") + _filePath + ex.Message;
                    Log.Write(Log.LogType.Error, "epub文件数据已经被损坏" + _filePath, ex.ToString(), "");
                    SetProcess(RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_EpubDamaged, 45);
                    Complete(false);
                    return false;
                }

                // The ref parameter is replaced with a new request. In AfterExtract this overwrites
                // the field, discarding the metadata that the three-argument UploadFile may have
                // set.
                objUploading = new AddAndModifyContentReq();
                var fileList = new List<ContentFile>();
                Content content = new Content();
                try
                {
                    // The chapter tree is required: GenerateBookAllPageResp walks it, and update
                    // requests copy it. A failure to read it ends analysis at 55.
                    content.teachmaterialcataloglist = book.GetChapterTreeT();
                }
                catch (Exception ex)
                {
                    errMsg += RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("Courseware_EpubFileDataError") + _filePath + ex.Message;
                    Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "epub文件数据已经被损坏,电子书因没有教材目录配置文件" + _filePath, ex.ToString(), "");
                    SetProcess(LanguageKeys.CourseWare_EpubDamaged, 55);
                    Complete(false);
                    return false;
                }
                //设置书本页图片信息
                ContentFile tFile = null;
                if (_bookInfo.imgfile != null)
                {
                    // Each page image becomes a type "6" entry whose page number is its 1-based
                    // position in imgfile. The first image is page "1".
                    for (int i = 0; i < _bookInfo.imgfile.Length; i++)
                    {
                        tFile = new ContentFile();
                        tFile.type = "6";
                        tFile.pageNo = (i + 1).ToString(CultureInfo.InvariantCulture);
                        // Strips the extraction folder, written with forward slashes, from the
                        // image path, then trims the leading slash. For example,
                        // "C:/tmp/epubdata/math/EPUB/img/p1.jpg" becomes "EPUB/img/p1.jpg".
                        tFile.localPath = _bookInfo.imgfile[i].Replace(_extractFilePath.Replace("\\", "/"), "");
                        tFile.localPath = tFile.localPath.TrimStart('/');
                        tFile.format = FileHelper.GetFileExtNonePoint(tFile.localPath);
                        //部分书中大写后缀找不到，图片格式全部写小写，重新配置
                        string retExt = RecheckImageFormat(tFile.format, tFile.localPath);
                        // The extension is rewritten only when RecheckImageFormat returns a
                        // different, non-empty value. An empty result, meaning no matching file
                        // was found, keeps the path as listed.
                        if (retExt != tFile.format && !string.IsNullOrEmpty(retExt))
                        {
                            // Replace changes every occurrence of the old extension text in the
                            // path. For example, "EPUB/img/p1.jpg" with retExt "JPG" becomes
                            // "EPUB/img/p1.JPG".
                            tFile.localPath = tFile.localPath.Replace(tFile.format, retExt);
                            tFile.format = retExt;
                        }

                        tFile.fileName = FileHelper.GetFileName(tFile.localPath);
                        // The size is read from the rebuilt absolute path, so it reflects the file
                        // actually on disk under the possibly corrected name.
                        long size = FileHelper.GetFileSize(_extractFilePath.Replace("\\", "/") + "/" + tFile.localPath);
                        tFile.size = size.ToString(CultureInfo.InvariantCulture);
                        tFile.width = _bookInfo.bookWidth;
                        tFile.height = _bookInfo.bookHeight;
                        fileList.Add(tFile);
                    }
                }
                //设置html文件信息
                if (_bookInfo.htmlfile != null)
                {
                    // HTML files get type "5" entries with no page number or size hints, using the
                    // same prefix stripping as the images.
                    for (int i = 0; i < _bookInfo.htmlfile.Length; i++)
                    {
                        tFile = new ContentFile();
                        tFile.type = "5";  
                        tFile.localPath = _bookInfo.htmlfile[i].Replace(_extractFilePath.Replace("\\", "/"), "");
                        tFile.localPath = tFile.localPath.TrimStart('/');
                        tFile.format = FileHelper.GetFileExtNonePoint(tFile.localPath);
                        tFile.fileName = FileHelper.GetFileName(tFile.localPath);
                        long size = FileHelper.GetFileSize(_extractFilePath.Replace("\\", "/") + "/" + tFile.localPath);
                        tFile.size = size.ToString(CultureInfo.InvariantCulture);
                        fileList.Add(tFile);
                    }
                }

                //设置电子书的文件
                tFile = new ContentFile();
                tFile.type = "1";   // 文件类型：主文件
                // This local path is only a placeholder. After the EPUB upload, upload_Complete
                // overwrites the type "1" entry with the server path.
                tFile.localPath = _filePath.TrimStart('/'); //本地文件路径
                // The uploaded file is named after the book title rather than the file on disk.
                // For example, title "Math" and "x.epub" give "Math.epub".
                tFile.fileName = _file.Title + "." + FileHelper.GetFileExtNonePoint(_filePath);// fileName 文件名称
                tFile.format = FileHelper.GetFileExtNonePoint(_filePath);// 文件格式
                FileInfo fileInfo = new FileInfo(_filePath);
                tFile.size = fileInfo.Length.ToString(); // 文件长度
                tFile.width = _bookInfo.bookWidth;
                tFile.height = _bookInfo.bookHeight;
                fileList.Add(tFile);

                //设置封面图片path
                if (!string.IsNullOrEmpty(CoverPath))
                {
                    // The same cover file is listed three times, as types 2, 3 and 4, with the
                    // same path, name and size. upload_Complete rewrites all three once the cover
                    // has uploaded.
                    ContentFile tf = new ContentFile();
                    tf.type = "2";  // 文件类型：封面文件
                    tf.localPath = CoverPath.TrimStart('/'); //本地文件路径
                    string temPath = CoverPath.Trim();
                    tf.fileName = FileHelper.GetFileName(temPath);// fileName 文件名称
                    tf.format = FileHelper.GetFileExtNonePoint(temPath);// 文件格式
                    FileInfo fileInfo2 = new FileInfo(CoverPath);
                    tf.size = fileInfo2.Length.ToString(); // 文件长度
                    fileList.Add(tf);

                    tf = new ContentFile();
                    tf.type = "3";  // 文件类型：封面文件
                    tf.localPath = CoverPath.TrimStart('/'); //本地文件路径
                    temPath = CoverPath.Trim();
                    tf.fileName = FileHelper.GetFileName(temPath);// fileName 文件名称
                    tf.format = FileHelper.GetFileExtNonePoint(temPath);// 文件格式
                    tf.size = fileInfo2.Length.ToString(); // 文件长度
                    fileList.Add(tf);

                    tf = new ContentFile();
                    tf.type = "4";  // 文件类型：封面文件
                    tf.localPath = CoverPath.TrimStart('/'); //本地文件路径
                    temPath = CoverPath.Trim();
                    tf.fileName = FileHelper.GetFileName(temPath);// fileName 文件名称
                    tf.format = FileHelper.GetFileExtNonePoint(temPath);// 文件格式
                    tf.size = fileInfo2.Length.ToString(); // 文件长度
                    fileList.Add(tf);
                }

                if (fileList.Count > 0)
                {
                    var contentFiles = fileList.ToArray();
                    content.fileList = contentFiles.ToList();
                }

                // Share type and book name come from _file, while school section, subject, grade
                // and term come from the view-model properties at analysis time.
                content.shareing = _file.ShareType; // 共享范围，传code值
                content.epubType = book.epubType;
                content.status = null;
                content.name = bookName.Trim();
                content.contentType = "1"; // 内容类型 1 电子资源【耗材】 2 学习资源【成果资料】
                content.mediaformat = "APPLICATION"; // 媒体格式
                content.subContentType = "10001"; // 二级内容类型 ，将枚举值的code返回
                content.subMediaFormat = "7"; // 二级媒体格式 7：epub ,将枚举值的code返回
                content.keyword = bookName.Trim();
                content.description = bookName.Trim();
                content.author = string.Empty;
                content.authorCompany = string.Empty;
                content.schoolSection = Section;
                content.subjectId = Subject;
                content.grade = Grade;
                content.term = Term;
                content.languageId = string.Empty;
                content.publisherList = null;
                content.knowledgeList = null;
                content.objectList = new List<ObjectInfo>
                        {
                            new ObjectInfo { objectType = "STUDENT" },
                            new ObjectInfo { objectType = "TEACHER" },
                        };
                content.encryptStatus = "1";
                objUploading.content = content;
                // Must run after the content's catalog tree is set, because the cache's catalog
                // list is built from it.
                GenerateBookAllPageResp(content);
                // Success is reported only after both the request and the cache configuration
                // exist, which an upload and a save need.
                Complete(true);
                return true;
            }
            catch (Exception ex)
            {
                // Any other exception while building the file list or cache ends analysis as a
                // parse error at 55. The message is also appended to errMsg.
                errMsg += RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("Courseware_EpubFileParseError") + _filePath + ex.Message;
                Log.Write(Log.LogType.Error, "epub文件数据已经被损坏" + _filePath, ex.ToString(), "");
                SetProcess(LanguageKeys.CourseWare_EpubDamaged + ex.Message, 55);
                Complete(false);
                return false;
            }
        }


        /// <summary>
        /// 文件上传回调方法
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="resp"></param>
        /// <param name="exception"></param>
        void upload_Complete(Boolean isSuccess, FileUpRsp resp, Exception exception)
        {
            if (IsCancel)
                return;
            // A null response means the transfer produced no server reply. Only the exception
            // message is logged before reporting false.
            if (resp == null)
            {
                Log.Write(Log.LogType.Error, "文件上传失败:", exception.Message, "");
                SetProcess(LanguageKeys.CourseWare_UploadingFileFailed2, 60);
                Complete(false);
                return;
            }
            else if(!isSuccess)
            {
                Log.Write(Log.LogType.Error, "文件上传失败:" + resp.serverResult.resultMessage, "", "");
                SetProcess(RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_UploadingFileFailed2 + resp.serverResult.resultMessage, 60);
                Complete(false);
                return;
            }
            if (objUploading == null)
            {
                Log.Write(Log.LogType.Error, "文件上传失败:上传文件体对象为空。", "", "");
                SetProcess(LanguageKeys.CourseWare_UploadingFileFailed2 + resp.serverResult.resultMessage, 60);
                Complete(false);
                return;
            }
            // Result codes 0 and 1 are both treated as success. Any other code goes to the failure
            // branch at the end.
            if (resp.serverResult.resultCode == 0 || resp.serverResult.resultCode == 1)
            {
                // Even on a successful code, any failed file fails the whole upload with the
                // server's reason.
                if (resp.failFiles != null && resp.failFiles.Count > 0)
                {
                   SetProcess(LanguageKeys.CourseWare_UploadingFileFailed2 + resp.failReason, 60);
                    Log.Write(Log.LogType.Error, "文件上传失败:" + resp.failReason, "", "");
                    Complete(false);
                    return;
                }
                var dic = resp.succFiles;
                // _isUploadComplete is false during the EPUB phase. The uploaded file is found in
                // succFiles by its local file name, and its server path replaces the type "1"
                // entry's local path.
                if (!_isUploadComplete)
                {
                    string local = FileHelper.GetFileName(_filePath);
                    if (dic.ContainsKey(local))
                    {
                        _uploadEpubPath = dic[local];
                        for (int i = 0; i < objUploading.content.fileList.Count; i++)
                        {
                            if (objUploading.content.fileList[i].type == "1")
                            {
                                objUploading.content.fileList[i].localPath = _uploadEpubPath.TrimStart('/');
                                break;
                            }
                        }
                    }
                    SetProcess(LanguageKeys.CourseWare_FileImporting, 70);
                    if (IsCancel)
                        return;
                    // The flag is set before the cover upload starts, so the next callback takes
                    // the cover branch. With no cover on disk, control falls through and saves
                    // straight away.
                    _isUploadComplete = true;
                    if (File.Exists(CoverPath))
                    {
                        // Passing null for the EpubFile leaves the request's metadata unchanged.
                        // The same Complete callback carries over to the cover phase.
                        UploadFile(CoverPath, null, Complete);
                        return;
                    }

                }
                else
                {
                    SetProcess(LanguageKeys.CourseWare_FileImporting, 80);
                  
                    // The cover's server path is looked up by the cover's local file name. If it
                    // is missing from succFiles, the cover entries keep their local paths.
                    string local = FileHelper.GetFileName(CoverPath);
                    if (dic.ContainsKey(local))
                    {
                        _uploadEpubCoverPath = dic[local];
                        // The null check on content guards the loop, because in the cover-only
                        // modify path objUploading may not hold parsed content.
                        for (int i = 0; objUploading.content != null && i < objUploading.content.fileList.Count; i++)
                        {
                            //封面信息
                            if (objUploading.content.fileList[i].type == "2" || objUploading.content.fileList[i].type == "3" || objUploading.content.fileList[i].type == "4")
                            {
                                var cf = objUploading.content.fileList[i];
                                cf.localPath = _uploadEpubCoverPath.TrimStart('/');
                                string temPath = CoverPath.Trim();
                                cf.fileName = FileHelper.GetFileName(temPath);// fileName 文件名称
                                cf.format = FileHelper.GetFileExtNonePoint(temPath);// 文件格式
                                FileInfo fileInfo2 = new FileInfo(CoverPath);
                                cf.size = fileInfo2.Length.ToString(); // 文件长度
                            }
                        }
                    }
                }
            }
            else
            {
                SetProcess(LanguageKeys.CourseWare_UploadingFileFailed2 + resp.serverResult.resultMessage, 60);
                Log.Write(Log.LogType.Error, "文件上传失败:" + resp.serverResult.resultMessage, "", "");
                Complete(false);
                return;
            }
            // A normal import or a full modify saves the resource and reports true. The cover-only
            // modify path, where _isChangeCover is true, saves properties through
            // SavePropertiesAndTitle instead.
            if (_isUploadComplete&&!_isChangeCover)
            {
                if (IsCancel)
                    return;
                SetProcess(LanguageKeys.CourseWare_FileImporting, 90);
                if (!SaveResourceInfo())
                {
                    return;
                }
                SetProcess(LanguageKeys.CourseWare_UploadEpubSuccess, 100);
                Complete(true);
                // Resetting the phase flag lets a later upload with this instance start again from
                // the EPUB phase.
                _isUploadComplete = false;
            }
            else
            {
                if (SavePropertiesAndTitle())
                {
                    SetProcess(RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_FileImportSucceed, 100);
                }
            }
            // The modify-success message is sent after both save paths except a failed
            // SaveResourceInfo. It is sent even when SavePropertiesAndTitle returns false.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_MODIFYSUCCESS);
        }
        /// <summary>
        /// 从服务器返回数据中保存数据
        /// </summary>
        /// <returns></returns>
        bool SaveResourceInfo()
        {
            // IsCancel stops the save without calling Complete. upload_Complete then returns
            // without reporting.
            if (IsCancel) return false;

            if (1 == UploadType)//导入
            {
                //设置书本验证码
                string id = BookService.GetEpubLocalPath(_uploadEpubPath);
                // The id derived from the server EPUB path is stored in both the request and the
                // cache, so _cacheBookPageResp must already exist from AnalysisData.
                objUploading.content.Reserve = id;
                _cacheBookPageResp.Reserve = id;

                AddAndModifyContentResp retMyContent;
                string returnMsg;
                var jSonService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>();
                // In single mode the resource gets a new local id and the book is cached locally
                // before the save. The save result is returned directly, with no progress or
                // callback on failure.
                if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.SingleMode)
                {
                    objUploading.content.resourcesId = BusinessFactory.GetInstance().GetLocalResourceIdService().GetNewLocalResourceId();
                    // This uses the new resource id. Any catalog with
                    // an empty parent gets that same value.
                    UpdateRootCatalogParentId(objUploading.content.resourcesId);
                    BookService.LocalCacheBook(objUploading.content.resourcesId, _file.CoverPath, _extractFilePath, _bookInfo.imgfile, ref _cacheBookPageResp);
                    return jSonService.GetJsonData(objUploading, out retMyContent, out returnMsg, true);
                }
                else
                {
                    // In client-server mode a successful save still needs ServerUnZipEpub. A
                    // failure there reports false through the callback.
                    bool saved = jSonService.GetJsonData(objUploading, out retMyContent, out returnMsg, true);

                    if (saved)
                    {
                        if (ServerUnZipEpub(retMyContent.contentId, retMyContent.serverResult.resultMessage, returnMsg)) return true;
                        else return false;
                    }
                    else
                    {
                        // Even on failure this reads retMyContent.serverResult to show the
                        // platform's message.
                        SetProcess(LanguageKeys.CourseWare_ResourceSaveFailed + retMyContent.serverResult.resultMessage, 100);//保存资源失败
                        Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "资源保存失败:" + retMyContent.serverResult.resultMessage, returnMsg, "");
                        Complete(false);
                        return false;
                    }
                }
            }
            else//修改
            {
                //设置书本验证码
                string id = BookService.GetEpubLocalPath(_uploadEpubPath);
                objUploading.content.Reserve = id;
                _cacheBookPageResp.Reserve = id;

                UpdateMyContentResp retMyContent;
                string returnMsg;
                // The update request is built from the book being modified plus whatever
                // objUploading holds now, including server paths set during upload.
                var modifyData = GetUpdateMyContentReq(_modifyBook);
                var jSonService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdateMyContentReq, UpdateMyContentResp>();
                if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.SingleMode)
                {
                    objUploading.content.resourcesId = BusinessFactory.GetInstance().GetLocalResourceIdService().GetNewLocalResourceId();
                    // The local cache is keyed by the existing book's contentId, the value
                    // GetUpdateMyContentReq puts in modifyData.content.contentId.
                    UpdateRootCatalogParentId(modifyData.content.contentId);
                    BookService.LocalCacheBook(modifyData.content.contentId, _file.CoverPath, _extractFilePath, _bookInfo.imgfile, ref _cacheBookPageResp);
                    return jSonService.GetJsonData(modifyData, out retMyContent, out returnMsg, true);
                }
                else
                {
                    bool saved = jSonService.GetJsonData(modifyData, out retMyContent, out returnMsg, true);
                    if (!saved)
                    {
                        // A failed update shows an error box, logs the platform code and message,
                        // then reports false through the callback before updating the progress
                        // text.
                        RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SaveFailed"), RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.ICON_EXCLAMATION);

                        string errMsg = string.Format("平台返回信息：code={0} message={1}", retMyContent.serverResult.resultCode, retMyContent.serverResult.resultMessage);
                        Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "保存失败", errMsg, retMyContent.serverResult.resultMessage);
                        Complete(false);
                        SetProcess(RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_ResourceSaveFailed + retMyContent.serverResult.resultMessage, 100);//保存资源失败
                        return false;
                    }
                    // After a successful update the server may still need to unpack the EPUB. A
                    // success popup is shown only when that step also succeeds.
                    if (!ServerUnZipEpub(retMyContent.contentId, retMyContent.serverResult.resultMessage, returnMsg)) return false;
                    RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SaveSuccess"), true);
                    return true;
                }

            }

        }
        bool ServerUnZipEpub(string contentId, string resultMessage, string returnMsg)
        {
            // The portal type is compared with the HTTP and HTTPS values of the HBPORTAL type, so
            // either value counts as a portal login.
            var portalType = RalmeNix.BusinessCommon.ServerConfig.ServerUriService.protalLoginType;
            bool bPortal = portalType.Equals(EnumUtils.EnumToString(RalmeNix.BusinessCommon.ServerConfig.ServerUriService.PortalType.HBPORTALHTTP)) ||
                            portalType.Equals(EnumUtils.EnumToString(RalmeNix.BusinessCommon.ServerConfig.ServerUriService.PortalType.HBPORTALHTTPS));
            // The unzip request is sent only when not on that portal, in client-server run mode,
            // and when the system mode is LEC. In every other case this returns true without
            // contacting the server.
            if (!bPortal && ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.ClientServer && RalmeNix.BusinessCommon.ServerConfig.ServerUriService.CurrentSystemMode == EnumUtils.EnumToString(AddinService.Enum.BusinessFramework.CCESystemModeEnum.LEC))
            {
                UnzipContentServletReq tReq = new UnzipContentServletReq();
                tReq.contentno = contentId;
                // The server unpacks the EPUB at the path returned by the first upload, so
                // _uploadEpubPath must already be set.
                tReq.sourcePath = _uploadEpubPath;
                UnzipContentServletResp tResp;
                var jSonService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UnzipContentServletReq, UnzipContentServletResp>();

                if (!jSonService.GetJsonData(tReq, out tResp, true))
                {
                    SetProcess(LanguageKeys.CourseWare_SaveFailed + resultMessage, 100);//保存资源失败
                    Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "服务器解压书本失败:" + resultMessage, returnMsg, "");
                    Complete(false);
                    return false;
                }
            }
            return true;
        }

        void SetProcess(string msg, double process)
        {
            // The message is skipped once IsCancel is set, but the progress value is still
            // written. Invoke at Background priority blocks the caller until the UI thread has
            // applied the value.
            if (!IsCancel)
                _showMsg.Dispatcher.Invoke(new Action<DependencyProperty, object>(_showMsg.SetValue), System.Windows.Threading.DispatcherPriority.Background, TextBlock.TextProperty, msg);
            _process.Dispatcher.Invoke(new Action<DependencyProperty, object>(_process.SetValue), System.Windows.Threading.DispatcherPriority.Background, ProgressBar.ValueProperty, process);
        }

        /// <summary>
        /// 生成资源对应的缓存配置信息
        /// </summary>
        /// <param name="content"></param>
        private void GenerateBookAllPageResp(Content content)
        {
            // The cache mirrors the request content in the book-catalog format, with status "1"
            // and a localized status name. Its catalog list starts empty and is filled below.
            _cacheBookPageResp = new GetBookAllPageResp()
            {
                versionNum = "1.0",
                bookCatalog = new RalmeNix.JsonModel.Book.GetAllBookList.BookInfo()
                {
                    bookName = content.name,
                    epubType = content.epubType, //这两个值使用枚举描述地址，大小写字母敏感！
                    gradeId = content.grade,
                    paragraphId = content.schoolSection,
                    shareRange = content.shareing,
                    status = "1",
                    statusName =  RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Normal"),
                    subjectId = content.subjectId,
                    termId = content.term,
                    catalogList = new List<RalmeNix.JsonModel.Book.GetAllBookList.CatalogInfo>()
                }
            };

            //处理每一个目录
            foreach (var catalog in content.teachmaterialcataloglist)
                AddCatalogToResp(catalog, string.Empty);

            // Pages are handed out in flattened order. endPageNo carries over from one leaf to the
            // next, so each image page is assigned at most once.
            int itemsCount = _cacheBookPageResp.bookCatalog.catalogList.Count();
            //最后一个目录需要记下来并处理pageinfo
            int endPageNo = 1;
            for (int i = 0; i < itemsCount; i++)
            {
                // Entries with children get no pages. Only leaves own page ranges.
                if (_cacheBookPageResp.bookCatalog.catalogList[i].isLeaf == "0")
                    continue;

                //处理该目录下的pageinfo信息
                int nextCataStartPageNo;//下个节点起始页码
                // A leaf's range ends just before the next flattened entry's page number; the last
                // entry runs to the last image. For example, leaves at pages 1, 4 and 7 with 9
                // images get 1-3, 4-6 and 7-9. An unparsable page number yields 0, which gives no
                // pages.
                if (i < itemsCount - 1)
                    int.TryParse(_cacheBookPageResp.bookCatalog.catalogList[i + 1].pageNum, out nextCataStartPageNo);
                else
                    nextCataStartPageNo = _bookInfo.imgfile.Length + 1;
                // When the next entry starts at the current page, the leaf has no pages of its own
                // and is marked as a non-leaf ("0").
                if (endPageNo == nextCataStartPageNo)//如果下个节点页码不存在或者和现在节点页码一样
                {
                    _cacheBookPageResp.bookCatalog.catalogList[i].isLeaf = "0";
                }
                else
                {
                    // The loop does nothing when the next start is at or before endPageNo.
                    // Otherwise it adds one PageInfo per page, and hasNextPage is "0" only for the
                    // last image.
                    for (; endPageNo < nextCataStartPageNo; endPageNo++)
                    {
                        if (_cacheBookPageResp.bookCatalog.catalogList[i].pageInfoList == null)
                            _cacheBookPageResp.bookCatalog.catalogList[i].pageInfoList = new List<PageInfo>();

                        //这个节点下的页信息
                        PageInfo tPageInfo = new PageInfo()
                        {
                            pageNum = endPageNo.ToString(CultureInfo.InvariantCulture),
                            bookImg = _bookInfo.imgfile[endPageNo - 1],
                            hasNextPage = endPageNo < _bookInfo.imgfile.Length ? "1" : "0",
                            width = _bookInfo.bookWidth,
                            height = _bookInfo.bookHeight
                        };
                        // The page size is read from disk the same way AnalysisData does, by
                        // stripping the extraction-folder prefix and rejoining it.
                        string localPath = _bookInfo.imgfile[endPageNo - 1].Replace(_extractFilePath.Replace("\\", "/"), "");
                        localPath = localPath.TrimStart('/');
                        long size = FileHelper.GetFileSize(_extractFilePath.Replace("\\", "/") + "/" + localPath);
                        tPageInfo.size = size.ToString(CultureInfo.InvariantCulture);

                        int pageNo;
                        int.TryParse(tPageInfo.pageNum, out pageNo);
                        // The page number is padded to four digits for the XML path. For example,
                        // page 7 gives "\maga\contains\chap0007.xml".
                        var tPagNoStr = string.Format("{0:D4}", pageNo);
                        string ff =   "\\maga\\contains\\chap" + tPagNoStr + ".xml";
                        tPageInfo.xmlFileUrl = ff;
                        _cacheBookPageResp.bookCatalog.catalogList[i].pageInfoList.Add(tPageInfo);
                    }
                }
            }
        }

        /// <summary>
        /// 把一个目录信息转换为一个新目录信息并填入为resp对象
        /// </summary>
        /// <param name="teachCatalog"></param>
        /// <param name="parentCatalogId"></param>
        private void AddCatalogToResp(Teachmaterialcatalog teachCatalog, string parentCatalogId)
        {
            // A null node is skipped along with its whole subtree. Each kept node gets a fresh
            // local id that its children use as their parent id.
            if (teachCatalog == null)
                return;
            ILocalResourceId service = BusinessFactory.GetInstance().GetLocalResourceIdService();
            RalmeNix.JsonModel.Book.GetAllBookList.CatalogInfo tCatalogDat = new RalmeNix.JsonModel.Book.GetAllBookList.CatalogInfo()
            {
                catalogId = service.GetNewLocalResourceId(),
                catalogName = teachCatalog.catalogname,
                pageNum = teachCatalog.pagenum.ToString(CultureInfo.InvariantCulture),
                parentCatalogId = parentCatalogId
            };
            // A node with a null or empty child list becomes a leaf ("1"). Any other node is added
            // before its children, so parents always precede their descendants in catalogList.
            if (teachCatalog.childteachmaterialcataloglist == null || !teachCatalog.childteachmaterialcataloglist.Any())
            {
                tCatalogDat.isLeaf = "1";
                _cacheBookPageResp.bookCatalog.catalogList.Add(tCatalogDat);
            }
            else
            {
                tCatalogDat.isLeaf = "0";
                _cacheBookPageResp.bookCatalog.catalogList.Add(tCatalogDat);
                foreach (var t in teachCatalog.childteachmaterialcataloglist)
                    AddCatalogToResp(t, tCatalogDat.catalogId);
            }
        }

        /// <summary>
        /// 更新根目录的父级ID
        /// </summary>
        /// <param name="bookId"></param>
        private void UpdateRootCatalogParentId(string bookId)
        {
            // Both the resource id and the client code are set to the book id, so the cache refers
            // to the same id the save uses.
            _cacheBookPageResp.resourcesId = bookId;
            _cacheBookPageResp.clientCode = bookId;

            string pathTmp = BookConstValue.EPUBBOOK_PATH + bookId;
            // The cache metadata is refreshed from the current view-model properties and _file.
            // Values changed after analysis are picked up here.
            _cacheBookPageResp.bookCatalog.paragraphId = Section;
            _cacheBookPageResp.bookCatalog.subjectId = Subject;
            _cacheBookPageResp.bookCatalog.gradeId = Grade;
            _cacheBookPageResp.bookCatalog.termId = Term;
            _cacheBookPageResp.bookCatalog.shareRange = _file.ShareType;
            _cacheBookPageResp.resourcesName = _file.Title.Trim();
            foreach (var catalog in _cacheBookPageResp.bookCatalog.catalogList)
            {
                // Only entries with an empty parent, the top-level catalogs from AddCatalogToResp,
                // are attached to the book id.
                if (string.IsNullOrEmpty(catalog.parentCatalogId))
                    catalog.parentCatalogId = bookId;
            }
        }

        /// <summary>
        /// 修改书本属性
        /// </summary>
        /// <param name="book"></param>
        /// <param name="filePath"></param>
        /// <param name="epubFile"></param>
        /// <param name="complete">返回是否成功的回调</param>
        public void ModifyBookContentAndProperties(RalmeNix.JsonModel.Book.GetAllBookList.BookInfo book, string filePath,
            UcUploadBookViewModel.EpubFile epubFile, Action<bool> complete, 
            TextBlock showText, ProgressBar process)
        {
            // Once cancelled, the call returns without invoking complete.
            if (IsCancel)
                return;
            this._showMsg = showText;
            this._process = process;
            this._modifyBook = book;
            this._filePath = filePath;
            this._isChangeCover = false;
            // A new EPUB path takes the full upload route. The analysed objUploading supplies the
            // file list, and the save in upload_Complete runs through SaveResourceInfo.
            if (!string.IsNullOrEmpty(filePath))
            {
                UploadFile(filePath, epubFile, complete);
            }
            else if (string.IsNullOrEmpty(_filePath) && !string.IsNullOrEmpty(CoverPath))
            {
                // With no EPUB but a cover, the EPUB phase is skipped by marking it done.
                // _isChangeCover makes the callback save through SavePropertiesAndTitle after the
                // cover uploads.
                _isUploadComplete = true;
                _isChangeCover = true;
                DispatcherUtils.Invoke(() =>
                  {
                      bool isSuccess = UploadFile(CoverPath, epubFile, complete);
                      // complete(true) is called as soon as the cover upload has started, not when
                      // it finishes. The later save reports only through the progress text and
                      // popups.
                      if (isSuccess) complete(true);
                  });
              

            }
            else
            {
                // With neither a new file nor a cover, only the properties are saved,
                // synchronously, and the result goes straight to complete.
                bool isSucc = SavePropertiesAndTitle();
                complete(isSucc);
            }
        }

        bool SavePropertiesAndTitle()
        {
            UpdateMyContentResp retMyContent;
            string returnMsg;
            var modifyData = GetUpdateMyContentReq(_modifyBook);
            ContentFile coverFile = new ContentFile();
            // A cover entry is prepared only when no new EPUB was given and a cover path exists.
            // It uses the server path recorded by upload_Complete.
            if (string.IsNullOrEmpty(_filePath) && !string.IsNullOrEmpty(CoverPath))
            {
                FileInfo fileInfo = new FileInfo(CoverPath);
                coverFile.type = "2";   // 文件类型：封面文件
                coverFile.localPath = _uploadEpubCoverPath; //本地文件路径
                coverFile.fileName = FileUtils.GetFileName(_uploadEpubCoverPath);// fileName 文件名称
                coverFile.format = FileUtils.GetFileExtNonePoint(_uploadEpubCoverPath);// 文件格式
                coverFile.size = fileInfo.Length.ToString(); // 文件长度
                // The cover entry is added only when the update request has no file list. An
                // existing list from objUploading is sent as it is.
                if (modifyData.content.fileList == null)
                {
                    modifyData.content.fileList = new List<ContentFile>();
                    modifyData.content.fileList.Add(coverFile);
                }
            }
            var jSonService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdateMyContentReq, UpdateMyContentResp>();
            // A failed update shows an error box and logs the platform result, returning false
            // without touching the progress controls.
            bool bR = jSonService.GetJsonData(modifyData, out retMyContent, out returnMsg, true);
            if (!bR)
            {
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SaveFailed"), RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Error"), ShowModes.ICON_EXCLAMATION);

                string errMsg = string.Format("平台返回信息：code={0} message={1}", retMyContent.serverResult.resultCode, retMyContent.serverResult.resultMessage);
                Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, "保存失败", errMsg, retMyContent.serverResult.resultMessage);
                return false;
            }
            //修改后通知列表更新
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(IntelligenceLearnTestMsg.MSG_LEARNTEST_REFRESHLIST);
            RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(RalmeNix.GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_SaveSuccess"), true);
            _isChangeCover = false;
            return true;
        }

        /// <summary>
        /// 获得修改信息
        /// </summary>
        /// <param name="book"></param>
        /// <returns></returns>
        private UpdateMyContentReq GetUpdateMyContentReq(RalmeNix.JsonModel.Book.GetAllBookList.BookInfo book)
        {
            string bookName = "";
            string epubType = "";
            List<ContentFile> fileList = null;
            // Name, epubType, file list and catalog tree come from objUploading when it holds
            // content. Otherwise the name and epubType fall back to the existing book below, and
            // the list and tree stay null.
            if (objUploading != null&&objUploading.content!=null)
            {
                fileList = objUploading.content.fileList;
                bookName = objUploading.content.name;
                epubType = objUploading.content.epubType;
            }
            Teachmaterialcatalog[] teachmaterialcataloglist = null;
            if (objUploading != null && objUploading.content != null)
            {
                teachmaterialcataloglist = objUploading.content.teachmaterialcataloglist;
                if (teachmaterialcataloglist == null)
                    teachmaterialcataloglist = null;
            }
            // Identity fields come from the book being modified. School section, subject, grade,
            // term, share range and book type come from the view-model properties.
            UpdateMyContentReq modifyData = new UpdateMyContentReq()
            {
                content = new Content()
                {
                    shareRange = ShareRange,
                    status = book.status,//新状态（0：已删除，1：正常，2：加工中，3：待审核）   
                    contentNo = book.bookId,
                    name = string.IsNullOrEmpty(bookName) ? book.bookName : bookName,//不能为空
                    contentType = "1", //不能为空    资源类型
                    author = book.creatorId, //不能为空  创建者Id
                    authorCompany = string.Empty, //不能为空
                    schoolSection = Section,
                    subjectId = Subject,
                    catalogId = book.bookId,
                    grade = Grade,
                    term = Term,
                    languageId = string.Empty, //默认中文id，如果没有传递为空串
                    contentKey = book.contentKey, //Content键值（用于PC，PAD端Content之间的调用关系）
                    orgId = string.Empty, //本机构的orgId
                    catalogList = null, //该资源可以挂的目录集合
                    knowledgeList = null, //知识点
                    publisherList = null, //出版社
                    epubType = string.IsNullOrEmpty(epubType) ? book.epubType : epubType, //电子书 与平板端同步增加:1：重版式2：流式 3：图片式  
                    fileList = fileList,
                    resourceCode = book.bookId,
                    bookType = this.BookType,
                    objectList = new List<ObjectInfo>
                    {
                        new ObjectInfo { objectType = "STUDENT" },
                        new ObjectInfo { objectType = "TEACHER" },
                    },
                    teachmaterialcataloglist = teachmaterialcataloglist,
                   resourceVersion = book.versionNum,
                }
            };
            var getBookAllPageService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookAllPageReq, GetBookAllPageResp>();
             var bookAllPageReq = new GetBookAllPageReq { bookId = book.bookId };
            // These assignments run after the initializer, so contentType ends up as
            // book.contentType rather than "1". The resource id is the book's contentId.
            modifyData.content.mediaformat = book.mediaformat;
            modifyData.content.subContentType = book.subContentType;
            modifyData.content.subMediaFormat = book.subMediaFormat;
            modifyData.content.description = book.description;
            modifyData.content.encryptStatus = book.encryptStatus;
            modifyData.content.contentId = book.contentId;
            modifyData.content.contentType = book.contentType;
            modifyData.content.resourcesId = book.contentId;
            return modifyData;
        }

        /// <summary>
        /// 取消分析
        /// </summary>
        public void CancelAnalysis()
        {
            // The flag stops most later steps at their next check. Nothing in this class resets
            // it, so this instance will refuse further uploads.
            IsCancel = true;
            if (_analysisBackWork != null && _analysisBackWork.IsBusy)
            {
                // CancelAsync only requests cancellation. How the worker reacts is up to the
                // extraction service, and the completion handler returns early when it reports
                // Cancelled.
                _analysisBackWork.CancelAsync();
            }
        }


    }
}
