/*
 * Scan-capture panel that takes a picture, uploads it, registers it as content and pushes it.
 * DoCapture toggles between saving a JPEG in the temp folder under the resource title and
 * cancelling that capture. Each push command needs a captured picture and chooses how PushService
 * is called. It then starts UploadFile, which builds the add-content request from the local file
 * and begins the upload. When the upload completes, OnDataComplete passes the first uploaded path
 * to AddContent. AddContent sends the request, pushes the new resource and closes the panel. The
 * fields _isShowImage, _isUploading, _req and pushResource carry state between these steps, and
 * Closing clears the last two.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventHandler.Resource;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.GeneralFile;
using AddinService.Interface.Resource.Panel;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.GeneralFile.Service;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.PrepareLesson;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.Resource.Other;

namespace RalmeNix.GeneralFile.ViewModel.Public
{
    /// <summary>
    /// ScanCaptureViewModel
    /// </summary>
    [ResourceContract(TypeHot = HotType.ResourceScanCapture, UsageEnvironment = ResourceEnvironment.Player, ShowType = ResourceShowType.Panel)]
    [ResourceContract(TypeHot = HotType.ScanCapture, UsageEnvironment = ResourceEnvironment.Prepare, ShowType = ResourceShowType.Middle)]
    public class ScanCaptureViewModel : ViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// Signature of the push step that runs after the content has been added; it receives the
        /// ResourceInfo built from the add response.
        /// </summary>
        private delegate void delegatePushResource(ResourceInfo resInfo);
        /// <summary>
        /// Set by AllPushExec or AdvancePushExec just before uploading and cleared by Closing. When
        /// it is null, AddContent skips the push.
        /// </summary>
        private delegatePushResource pushResource;
        /// <summary>
        /// 文件后缀
        /// </summary>
        private static readonly string FileExt = ".jpg";

        //是否显示图片
        private bool _isShowImage;
        //是否在上传中
        private bool _isUploading;

        //拍照
        private string _scanActionContent = "";
        /// <summary>
        /// The loading overlay. UploadFile shows it, and it is hidden after the add request
        /// finishes or when the upload fails.
        /// </summary>
        private Visibility _loadBorderVisibility = Visibility.Collapsed;
        private ICommand _allPush = null;
        private ICommand _advancePush = null;
        private ICommand _closedCommand = null;
        /// <summary>
        /// Built by UploadFile before the upload starts and read by AddContent after the upload
        /// completes. It is null before the first upload and after Closing.
        /// </summary>
        AddAndModifyContentReq _req = null;
        /// <summary>
        /// 初始化
        /// </summary>
        public ScanCaptureViewModel()
        {
            // Starts in the capture state: no picture yet, and the button offers capture.
            _isShowImage = false;
            // Assigned through the property so a bound button gets the change notification.
            ScanActionContent = Language.LanguageFactory.LanguageKeys.GeneralFile_ScanCapture_Capture;
        }


        /// <summary>
        /// Text of the capture button. DoCapture switches it between the capture text and the
        /// cancel text.
        /// </summary>
        public string ScanActionContent
        {
            // Each set raises a change notification, even when the text is unchanged.
            get { return _scanActionContent; }
            set
            {
                _scanActionContent = value;
                RaisePropertyChanged("ScanActionContent");
            }
        }

        /// <summary>
        /// 加载框可见性
        /// </summary>
        public Visibility LoadBorderVisibility
        {
            // Returns the current overlay visibility, which starts as Collapsed.
            get { return _loadBorderVisibility; }
            set
            {
                _loadBorderVisibility = value;
                RaisePropertyChanged("LoadBorderVisibility");
            }
        }

        /// <summary>
        /// 所有推送命令
        /// </summary>
        public ICommand AllPushCommand
        {
            // Lazily created; each read after the first returns the same command.
            get { return _allPush ?? (_allPush = new RelayCommand(AllPushExec)); }
        }

        /// <summary>
        /// 推送命令
        /// </summary>
        public ICommand AdvancePushCommand
        {
            // Lazily created like AllPushCommand.
            get { return _advancePush ?? (_advancePush = new RelayCommand(AdvancePushExec)); }
        }


        /// <summary>
        /// 关闭命令
        /// </summary>
        public ICommand ClosedCommand
        {
            // ResourceInfo stays null until SetResourceInfo runs, so the close action checks it
            // before closing.
            get { return _closedCommand ?? (_closedCommand = new RelayCommand(() => 
            {
                if (ResourceInfo != null)
                {
                    ResourceInfo.Close();
                }
            })); }
        }

        /// <summary>
        /// Must only run after a capture. The save path is rebuilt from the current title with the
        /// same formula DoCapture uses, so it finds the captured file as long as the title has not
        /// changed in between.
        /// </summary>
        private void UploadFile()
        {
            LoadBorderVisibility = Visibility.Visible;
            string saveName = ResourceInfo.Title + FileExt;
            string savePath = SystemConstValue.TEMP_DATA_PATH + "\\" + saveName;

            //构造网盘添加文件请求
            GetAddMyContentReq(savePath);

            // OnDataComplete is subscribed to the service instance obtained here before the upload
            // starts, so the handler is in place when completion is reported.
            IUpLoadService upload = BusinessFactory.GetInstance().GetUpLoadService();
            string url = ServerUriService.HttpUploadPath;
            upload.OnDataComplete += OnDataComplete;
            // Set before the upload starts so that a second push click returns early.
            // OnDataComplete clears it on success and on failure.
            _isUploading = true;
            //上传拍摄照片
            upload.UpFile(url, savePath, true, true);
        }

        /// <summary>
        /// 获取网盘文件添加的请求
        /// </summary>
        private void GetAddMyContentReq(string filePath)
        {
            // Reads the file on disk for its size and MD5, so the captured file must exist when
            // this runs.
            string ext = FileUtils.GetFileExtNonePoint(filePath);
            string nameNoneExt = FileUtils.GetFileNameNoneExt(filePath);
            var dataObject = new ContentFile()
            {
                type = "1",
                format = ext,
                fileName = nameNoneExt,
                size = FileUtils.GetFileSize(filePath).ToString(CultureInfo.InvariantCulture),
                localPath = filePath,
                fileMd5 = FileUtils.GetMd5HashFromFile(filePath),
                
            };
            // The request carries a single file entry, two object entries (STUDENT and TEACHER),
            // and author data read from the current login user. Book, catalogue and teaching
            // fields stay null or unset unless the checks below fill them.
            _req = new AddAndModifyContentReq
            {
                bookId = null,
                catalogId = null,
                content = new Content
                {
                    encryptStatus = "1",
                    name = nameNoneExt,
                    status = "1",
                    contentType = "4",//扫描仪内容
                    subContentType = "40003",
                    subMediaFormat = "3",
                    mediaformat = "IMG",
                    shareing = "1",
                    keyword = nameNoneExt,
                    description = nameNoneExt,
                    languageId = null,
                    publisherList = null,
                    knowledgeList = null,
                    fileList = new List<ContentFile> { dataObject },
                    objectList = new List<ObjectInfo>
                    {
                        new ObjectInfo(){objectType="STUDENT"},
                        new ObjectInfo(){objectType="TEACHER"}
                    },
                    scheduleId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.scheduleId,
                    authorCompany = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.topOrgId,
                    author = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount
                }
            };

            // Ties the content to the open courseware's book and catalogue when there is one;
            // otherwise both stay null.
            if (ContextService.AddInDataCtx != null &&
                ContextService.AddInDataCtx.CurrentCourseware != null)
            {
                _req.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                _req.catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
            }
            // Copies subject, term and grade from the teaching info, and puts its paragraphid into
            // schoolSection.
            if (ContextService.AddInDataCtx.UserTeachingInfo != null)
            {
                _req.content.subjectId = ContextService.AddInDataCtx.UserTeachingInfo.subjectid;
                _req.content.term = ContextService.AddInDataCtx.UserTeachingInfo.term;
                _req.content.grade = ContextService.AddInDataCtx.UserTeachingInfo.grade;
                _req.content.schoolSection = ContextService.AddInDataCtx.UserTeachingInfo.paragraphid;
            }
        }

        private void AddContent(string ftpUrl)
        {
            // The panel was closed before the upload finished, so there is no request to add.
            if (_req == null)
            {
                LoadBorderVisibility = Visibility.Collapsed;
                return;
            }
            // Decided from the local path before that path is replaced with the uploaded one
            // below.
            var isStream = FileUtils.IsAudio(_req.content.fileList[0].localPath) ||
                           FileUtils.IsVideo(_req.content.fileList[0].localPath);

            //添加到网盘
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>();
            // The request then describes the uploaded file rather than the local copy.
            _req.content.fileList[0].localPath = ftpUrl;

            AddAndModifyContentResp rsp;
            string errorMsg;
            // Synchronous call. It runs on the dispatcher, because OnDataComplete invokes
            // AddContent through DispatcherUtils.
            bool result = service.GetJsonData(_req, out rsp, out errorMsg);
            // The overlay is hidden whether the add succeeded or failed.
            LoadBorderVisibility = Visibility.Collapsed;
            // When the add fails, no message is shown and no push happens; the panel still closes
            // below.
            if (result&&pushResource!=null)
            {
                // The pushed resource is typed ResourceImage. Its title is the request's keyword,
                // which is the file name without extension, and its Uri is the uploaded path.
                pushResource(new ResourceInfo
                {
                    Id = rsp.contentId,
                    No = rsp.contentNo,
                    AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                    TypeInfo = new ResourceTypeInfo
                    {
                        FileExtension = _req.content.fileList[0].format,
                        TypeHot = HotType.ResourceImage
                    },
                    Title = _req.content.keyword,
                    UriInfo = new ResourceUriInfo
                    {
                        IsStream = isStream,
                        Uri = ftpUrl
                    }
                });
            }
            //扫描拍照 推送之后自动关闭
            if (ResourceInfo != null)
            {
                // Closes after every add attempt, whether or not the add or the push succeeded.
                ResourceInfo.Close();
            }
        }

        /// <summary>
        /// 上传文件完成
        /// </summary>
        /// <param name="result">上传是否成功</param>
        /// <param name="fileUpRsp">上传结果集</param>
        /// <param name="errMsgException">错误信息</param>
        private void OnDataComplete(bool result, FileUpRsp fileUpRsp, Exception errMsgException)
        {
            // Cleared first on both outcomes, so after a failed upload the user can push again.
            _isUploading = false;
            if (result)//上传成功
            {
                // AddContent sets bound properties and closes the panel, so it runs through the
                // dispatcher.
                DispatcherUtils.Invoke(new Action(() =>
                {
                    //获取远程文件的路径
                    foreach (System.Collections.Generic.KeyValuePair<string, string> succFile in fileUpRsp.succFiles)
                    {
                        
                        // Only the first successful file is used, because the loop breaks after
                        // it. When succFiles is empty, AddContent is not called.
                        string path = succFile.Value.ToString();
                        AddContent(path);
                        break;
                    }
                }));
            }
            else
            {
                LoadBorderVisibility = Visibility.Collapsed;
                // The message is the localized failure text followed by the exception message, or
                // by nothing when there is no exception.
                string msg = errMsgException == null ? string.Empty : errMsgException.Message;
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey(
                        "GlobalLanguage_UploadFailMsgf") + msg, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                       ShowModes.OK);
            }
        }

        private void AllPushExec()
        {
            // This guard requires a capture first. _isShowImage is only true after DoCapture took
            // a picture and before it is cancelled.
            if (!_isShowImage)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GeneralFile_ScanCapture_PleaseTakePhoto"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                      ShowModes.OK);
                return;
            }

            // Clicks while an upload is running are ignored and leave the existing pushResource in
            // place.
            if (_isUploading)
            {
                return;
            }

            //上传文件到ftp服务器
            pushResource=new delegatePushResource((resInfo => new PushService().PushResource(resInfo, ContextService.AddInDataCtx, ResourceInfo.Owner, false, false)));
            
            
            // The only difference from AdvancePushExec is the fourth PushResource argument: false
            // here, true there.
            UploadFile();



        }

        private void AdvancePushExec()
        {
            // Same two guards as AllPushExec: a capture must exist and no upload may be running.
            if (!_isShowImage)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GeneralFile_ScanCapture_PleaseTakePhoto"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt,
                     ShowModes.OK);
                return;
            }

            if (_isUploading)
            {
                return;
            }

            //上传文件到ftp服务器
            pushResource = resInfo => new PushService().PushResource(resInfo, ContextService.AddInDataCtx, ResourceInfo.Owner, true, false);
            

            // The delegate is set before the upload starts, so AddContent finds it once the upload
            // completes.
            UploadFile();
        }

        #region 添加项目提供的方法和属性
        /// <summary>
        /// 资源信息
        /// </summary>
        public ResourceInfo ResourceInfo { get; set; }

        /// <summary>
        /// 关闭窗口时触发
        /// </summary>
        public void Closing(object sender, CancelEventArgs e)
        {
            // Dropping these means an upload that completes after closing skips the push.
            // AddContent then skips adding the content as well.
            _req = null;
            pushResource = null;
        }
#pragma warning disable CS0067
        /// <summary>
        /// 关闭事件
        /// </summary>
        public event CloseEventHandler CloseEvent;
#pragma warning restore CS0067
        /// <summary>
        /// 设置资源信息
        /// </summary>
        /// <param name="resourceInfo">资源信息</param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Replaces any incoming title with the pattern "{scan word}-{yyyyMMdd}-{HHmm}". The
            // title is precise only to the minute, so two resources opened in the same minute
            // share a title and therefore the same capture file path.
            resourceInfo.Title = string.Format("{0}-{1}-{2}", LanguageFactory.GetStringByKey("GlobalLanguage_ScanCapture"), DateTime.Now.ToString("yyyyMMdd"), DateTime.Now.ToString("HHmm"));
            // Stored after the title change, so DoCapture and UploadFile build their file name
            // from the generated title.
            ResourceInfo = resourceInfo;
        }

        /// <summary>
        /// 是否需要下载
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            // Nothing is downloaded before this panel opens.
            return false;
        }
        #endregion

        /// <summary>
        /// 拍照或取消拍照
        /// </summary>
        /// <returns>照片的保存路径，取消时为空</returns>
        public string DoCapture()
        {
            // A second call cancels the capture. It restores the capture text, clears the flag and
            // returns an empty string, but it does not delete the saved file.
            if (_isShowImage)
            {
                ScanActionContent = Language.LanguageFactory.LanguageKeys.GeneralFile_ScanCapture_Capture;
                _isShowImage = false;
                return string.Empty;
            }

            // Creates the temp folder if it is missing, so GetPicture has a folder to write into.
            DirectoryInfo tempDir = new DirectoryInfo(SystemConstValue.TEMP_DATA_PATH);
            if (!tempDir.Exists)
            {
                tempDir.Create();
            }

            string saveName = ResourceInfo.Title + FileExt;
            string savePath = SystemConstValue.TEMP_DATA_PATH + "\\" + saveName;
            // The result of GetPicture is not read here. The flag below is set once the call
            // returns.
            CoreFactory.GetInstance().GetServiceFactory<IGeneralFileServiceFactory>(null).ScanCaptureService.GetPicture(savePath, 100);
            // The button now offers cancel, and the push commands accept the capture from here on.
            ScanActionContent = LanguageFactory.LanguageKeys.GlobalLanguage_Cancel;
            _isShowImage = true;
            return savePath;
        }
    }
}
