/*
 * Hosts a teaching plan as a Word document and syncs it with the server. On init it checks whether
 * the current user owns the lesson package. It then either downloads the plan file named in the
 * response passed to SetTeachPlanInfo, or copies a language-specific template and fills it through
 * Word interop. Saving writes a fresh local copy, uploads it, and then adds or modifies the plan
 * record depending on whether TeachingPlanId is set. Import, export and regenerate replace or
 * write the file behind FileLocalPath. SetOffice and SetTeachPlanInfo have to run before the init
 * command, because the later steps use the loading border, the Office host, the DsoWord wrapper
 * and the stored response. Opening the file in the hosted control is requested by sending
 * MSG_OPENTEACHERPLANWORD through the messenger, not done directly here.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessCommon;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.TeachPlan.addTeachingPlan;
using RalmeNix.JsonModel.TeachPlan.getTeachingPlanByPrepareLogId;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.TeachPlanIn.Service;
using RalmeNix.Utils;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using WinFormLib;
using Microsoft.Office.Interop.Word;
using RalmeNix.JsonModel.Public;
using RalmeNix.BusinessCommon.ServerConfig;
using FileUtils = MelroRex.LaunchUtils.FileUtils;
using TeachingPlanInfo = RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan.TeachingPlanInfo;
using TeachPlanLanguageFactory = RalmeNix.TeachPlanIn.Language.LanguageFactory;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Controls;

namespace RalmeNix.TeachPlanIn.ViewModel
{
    /// <summary>
    /// 教案控制器
    /// </summary>
    public class TeachPlanControlViewModel : ViewModelBase
    {
        #region Field
        /// <summary>
        /// 是否是本人
        /// </summary>
        private bool isOwn = true;
        /// <summary>
        /// 教案查询响应对象
        /// </summary>
        private GetTeachingPlanByPrepareLogIdResp _teachResp;
        /// <summary>
        /// 教案文件系统
        /// </summary>
        private DsoWord _dsoWord;
        /// <summary>
        /// 教案Id
        /// </summary>
        private string TeachingPlanId;
        /// <summary>
        /// 教案本地文件路径
        /// </summary>
        public string FileLocalPath;
        /// <summary>
        /// 是否修改状态
        /// </summary>
        public bool IsModify;
        /// <summary>
        /// 加载中控件
        /// </summary>
        private System.Windows.Controls.Border _loading;
        /// <summary>
        /// Office控件
        /// </summary>
        private WindowsFormsHost _officeContent;
        #endregion


        /// <summary>
        /// 是否是本人
        /// </summary>
        public bool IsOwn {
            get { return isOwn; }
            set
            {
                // The change notification is raised on every set, even when the value is
                // unchanged; ExecuteInit assigns it on each run, and CreateTeachReq reads it to
                // pick the creator fields.
                isOwn = value;
                RaisePropertyChanged("IsOwn");
            }
        }

        /// <summary>
        /// 课时包信息
        /// </summary>
        public LessonPackageInfo LessonPackageInfo { get; set; }

        /// <summary>
        /// 界面初始化命令
        /// </summary>
        public ICommand OnInitCommand { get; set; }
        /// <summary>
        /// 保存命令
        /// </summary>
        public ICommand OnSaveCommand { get; set; }
        /// <summary>
        /// 导入命令
        /// </summary>
        public ICommand OnImportCommand { get; set; }
        /// <summary>
        /// 导出命令
        /// </summary>
        public ICommand OnExportCommand { get; set; }
        /// <summary>
        /// 生成命令
        /// </summary>
        public ICommand OnGenerateCommand { get; set; }

        /// <summary>
        /// 教案控制器构造函数
        /// </summary>
        public TeachPlanControlViewModel()
        {
            // Each command maps to one private handler; none of them has a can-execute check, so
            // the view stays enabled whatever the current state is.
            OnInitCommand = new RelayCommand(ExecuteInit);
            // Calls ExecuteSaveCommand with its default bSaveAs = true, so every save from the UI
            // first writes the open document to a new GUID-named file before uploading it.
            OnSaveCommand = new RelayCommand(() =>
            {
                ExecuteSaveCommand();
            });
            OnImportCommand = new RelayCommand(ExecuteImportCommand);
            OnExportCommand = new RelayCommand(ExecuteExportCommand);
            OnGenerateCommand = new RelayCommand(ExecuteGenerateCommand);
        }
        /// <summary>
        /// 设置Office
        /// </summary>
        /// <param name="dsoWord"></param>
        /// <param name="loading"></param>
        /// <param name="officeContent"></param>
        public void SetOffice(DsoWord dsoWord, System.Windows.Controls.Border loading, WindowsFormsHost officeContent)
        {
            // The loading border and the Office host are always toggled as a pair: loading is
            // shown while work runs, and the host is shown again when it finishes or fails.
            _officeContent = officeContent;
            _loading = loading;
            _dsoWord = dsoWord;
        }

        /// <summary>
        /// 初始化执行
        /// </summary>
        private void ExecuteInit()
        {
            // Without a lesson package or a prepare log id, init stops here, and IsOwn keeps its
            // previous value (true for a new instance).
            if (LessonPackageInfo == null || string.IsNullOrEmpty(LessonPackageInfo.prepareLog.preparelogId)) return;//没有msglog
            // Ownership is decided by comparing the package's createUserId with the logged-in
            // user's account string.
            if (null != LessonPackageInfo && LessonPackageInfo.createUserId == ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount)
            {
                IsOwn = true;
            }
            else
            {
                IsOwn = false;
            }
            GetRecentTechPlan();
        }


        /// <summary>
        /// 获取最近的教案
        /// </summary>
        private void GetRecentTechPlan()
        {
            // Cleared first so that an id left from an earlier load cannot make the next save call
            // modify instead of add; it is set again only when the response carries an existing
            // plan.
            TeachingPlanId = null;
            //直接获取备课的教案详情
            if (_teachResp != null && _teachResp.serverResult.resultCode != 0)
            {
                Log.Write(Log.LogType.Error, "教案查询出错!",
                    "GetTeachingPlanByPrepareLogIdReq err", _teachResp.serverResult.resultMessage);
                DispatcherUtils.Invoke(() =>
                {
                    System.Windows.Forms.MessageBox.Show(_teachResp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                });
                _loading.Visibility = Visibility.Hidden;
                _officeContent.Visibility = Visibility.Visible;
                return;
            }
            if (_teachResp != null && _teachResp.serverResult != null
                    && _teachResp.serverResult.resultCode == 0)
            {
                if (_teachResp.teachingPlan != null)
                {
                    // The id is stored before the download starts because DownloadFile passes
                    // TeachingPlanId to the download service.
                    TeachingPlanId = _teachResp.teachingPlan.teachingPlanId;
                    DownloadFile(_teachResp.teachingPlan.fileUrl);
                }
                else
                {
                    try
                    {
                        // With no existing plan, a new template copy is created and then filled.
                        // FileLocalPath is set before generation, so the open message and later
                        // saves refer to this file.
                        FileLocalPath = BuildTemplateFile();

                        DispatcherUtils.Invoke(delegate
                        {
                            // Generation and the open request run inside the same Invoke, so the
                            // hosted control is asked to open the file only after Word has saved
                            // and closed it.
                            GeneratePlanFile(FileLocalPath);
                            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeacherPlanMsg.MSG_OPENTEACHERPLANWORD);
                        });
                    }
                    catch (Exception ex)
                    {
                        // On failure only the views are restored and the error is logged;
                        // FileLocalPath may still point at a copied but unfilled template.
                        _loading.Visibility = Visibility.Hidden;
                        _officeContent.Visibility = Visibility.Visible;
                        Log.Write(Log.LogType.Error, "自动生成教案数据失败了", ex.ToString(), "");
                    }
                }
            }
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="planRemoteFile"></param>
        /// <returns></returns>
        public void DownloadFile(string planRemoteFile)
        {
            // An empty URL ends the method without a download or an open request.
            if (string.IsNullOrEmpty(planRemoteFile)) return;
            // Backslashes are normalised so the last '/' marks the file name. For example,
            // "files\\x\\a.docx" becomes "files/x/a.docx", giving fileName "a.docx" and a local
            // path of DATA_PATH + "TeacherPlan\\a.docx". With no slash at all, index is -1 and the
            // whole string is kept.
            planRemoteFile = planRemoteFile.Replace('\\', '/');
            int index = planRemoteFile.LastIndexOf('/');
            string fileName = planRemoteFile.Substring(index + 1);
            FileLocalPath = SystemConstValue.DATA_PATH + "TeacherPlan\\" + fileName;
            // The relative path or file id is turned into a full server URI only after the local
            // file name has been taken from it.
            planRemoteFile = ServerUriService.GetServerUriByRelativePathOrFileId(planRemoteFile);
            var downloadService = BusinessFactory.GetInstance().GetDownloadService();
            // The error message is shown only when the result is false, the reported path is
            // non-empty and no file exists there. Every other outcome, including a false result
            // with an empty path, falls through to the open request.
            downloadService.OnReturnComplete += (b, s, arg3) =>
                {
                    if (!b && !string.IsNullOrEmpty(s) && !FileUtils.Exists(s))
                    {
                        Log.Write(Log.LogType.Error, "OnDownTemplateComplete error",
                             "下载Word文件失败", "");
                        MsgBoxService.MsgBoxService.ShowMsg(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_DownloadWordFail,
                           LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
                        return;
                    }
                    //打开文件
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeacherPlanMsg.MSG_OPENTEACHERPLANWORD);
                };
            // The plan id and the TEACHINGPLAN sub-content type are passed along with the source
            // and target paths.
            downloadService.DownFile(planRemoteFile, FileLocalPath, null, TeachingPlanId, EnumUtils.EnumToString(SubContentTypeEnum.TEACHINGPLAN));
        }

        /// <summary>
        /// 保存执行
        /// </summary>
        private void ExecuteSaveCommand(bool bSaveAs = true)
        {
            // Writes the open document to DATA_PATH\\TeacherPlan\\<new guid> with the current
            // file's extension, so each save uploads a distinct local file. For example,
            // "...\\a.docx" becomes "...\\TeacherPlan\\<guid>.docx".
            if (bSaveAs)
            {
                FileLocalPath = SystemConstValue.DATA_PATH + "TeacherPlan\\"
                                                    + Guid.NewGuid() + FileUtils.GetFileExt(FileLocalPath);
                _dsoWord.SaveAs(FileLocalPath);
            }
            var fileImageService = BusinessFactory.GetInstance().GetUpLoadService();
            // Upload completion continues in OnUploadDataComplete, which creates or updates the
            // server record with the returned file URL.
            fileImageService.OnDataComplete += OnUploadDataComplete;
            string httpUri = ServerUriService.HttpUploadPath;
            fileImageService.UpFile(httpUri, FileLocalPath, true, true);
        }
        /// <summary>
        /// 上传完成
        /// </summary>
        /// <param name="isSuccess"></param>
        /// <param name="resp"></param>
        /// <param name="ex"></param>
        private void OnUploadDataComplete(bool isSuccess, FileUpRsp resp, Exception ex = null)
        {
            // On failure the views are restored. The server message is logged only when a response
            // exists with an empty succFiles; otherwise the exception, if any, is logged.
            if (!isSuccess)
            {
                _loading.Visibility = Visibility.Hidden;
                _officeContent.Visibility = Visibility.Visible;
                if (resp != null && resp.succFiles != null && resp.succFiles.Count <= 0)
                {
                    string err = resp.serverResult.resultMessage;
                    Log.Write(Log.LogType.Error, "UpFile error", err, "");
                }
                else if (ex != null)
                {
                    Log.Write(Log.LogType.Error, "异常了!",
                       "UpFile error", ex.ToString());
                }
                return;
            }
            // A reported success with no uploaded files ends here with the views restored and no
            // plan record written.
            if (resp.succFiles == null || resp.succFiles.Count == 0)
            {
                _loading.Visibility =  Visibility.Hidden;
                _officeContent.Visibility = Visibility.Visible;
                return;
            }
            // Only the first entry of succFiles is read. Its value, converted to a string, becomes
            // the plan's fileUrl, and any further entries are ignored.
            var ie = (IDictionaryEnumerator)resp.succFiles.GetEnumerator();
            ie.MoveNext();
            var value = ie.Entry;
            string fileUrl = value.Value.ToString();
            // An empty TeachingPlanId means no record exists yet, so a new one is added. Otherwise
            // the existing record is updated. AddTeachPlan stores the returned id, so a second
            // save in the same session takes the modify path.
            if (string.IsNullOrEmpty(TeachingPlanId))
            {
                //新增课件物料
                var addTeachPlanReq = new AddTeachingPlanReq
                {
                    teachingPlan = CreateTeachReq()
                };
                addTeachPlanReq.teachingPlan.fileUrl = fileUrl;
                AddTeachPlan(addTeachPlanReq);
            }
            else
            {
                //修改课件物料
                var modifyTeacherPlanReq = new ModifyTeachingPlanReq()
                {
                    teachingPlan = CreateTeachReq(),
                };
                modifyTeacherPlanReq.teachingPlan.teachingPlanId = TeachingPlanId;
                modifyTeacherPlanReq.teachingPlan.fileUrl = fileUrl;
                ModifyTeacherPlan(modifyTeacherPlanReq);
            }
        }

        /// <summary>
        /// 创建保存课件物料请求
        /// </summary>
        /// <returns></returns>
        private TeachingPlanInfo CreateTeachReq()
        {
            // With no lesson package, an empty TeachingPlanInfo is returned and only fileUrl (and
            // the id on modify) get filled in by the caller.
            TeachingPlanInfo sourceReq = new TeachingPlanInfo();
            if (LessonPackageInfo == null)
            {
                return sourceReq;
            }
            // Section fallback order: the package's schoolSection, then the first section of the
            // logged-in user's sectionList, then an empty string.
            var sectionId = LessonPackageInfo.schoolSection == null ? string.Empty : LessonPackageInfo.schoolSection;
            if (string.IsNullOrEmpty(sectionId))
            {
                List<RalmeNix.JsonModel.Other.PrepareLogin.Section> lstSection = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.sectionList;
                if (lstSection != null && lstSection.Count > 0)
                {
                    sectionId = lstSection[0].sectionId;
                }
            }
            sourceReq.shareRange = LessonPackageInfo.shareRange;
            // Title and file name are both the localized "teaching plan" word, a hyphen and the
            // prepare log name, e.g. "<word>-Lesson 3".
            sourceReq.title = LanguageFactory.LanguageKeys.GlobalLanguage_TeachingPlan + "-" + LessonPackageInfo.prepareLog.name;
            sourceReq.fileName = sourceReq.title;
            sourceReq.teachingtype = "0";
            sourceReq.bookId = LessonPackageInfo.bookId;
            sourceReq.schoolSection = sectionId;
            sourceReq.subjectId = LessonPackageInfo.subjectId;
            sourceReq.gradeId = LessonPackageInfo.gradeId;
            sourceReq.termId = LessonPackageInfo.termId;
            sourceReq.catalogId = LessonPackageInfo.catalogId;
            // Both timestamps use the current local time in 24-hour "yyyy-MM-dd HH:mm:ss" format,
            // so an add and a modify each stamp the save time as both creation and modification
            // time.
            sourceReq.createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            sourceReq.lastModifyTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // courseHourId and coursewareId use the same package and prepare-log ids that
            // InsertReWriteContent queries resources with.
            sourceReq.courseHourId = LessonPackageInfo.lessonPackageId;
            sourceReq.coursewareId = LessonPackageInfo.prepareLog.preparelogId;
            // When the current user is not the owner, the package creator's id and name are sent,
            // so the plan keeps its original creator.
            sourceReq.createUserId = IsOwn == true ? ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount : LessonPackageInfo.createUserId;
            sourceReq.createUserName = IsOwn == true ? ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userName : LessonPackageInfo.createUserName;

            return sourceReq;
        }
        /// <summary>
        /// 添加教案
        /// </summary>
        /// <param name="req"></param>
        private void AddTeachPlan(AddTeachingPlanReq req)
        {
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddTeachingPlanReq, AddTeachingPlanResp>().GetJsonData(req,
                new Action<bool, AddTeachingPlanResp, Exception>((b, resp, arg3) =>
                {
                    // On failure, the server error and the exception are both logged if present,
                    // and the server message is shown when a response exists; the loading views
                    // are left as they are.
                    if (!b)
                    {
                        if (resp != null && resp.serverResult.resultCode != 0)
                        {
                            Log.Write(Log.LogType.Error, "新增教案出错!",
                                "AddTeachingPlanReq err", resp.serverResult.resultMessage);
                        }
                        if (arg3 != null)
                        {
                            Log.Write(Log.LogType.Error, "异常了!",
                                "AddTeachingPlanReq err", arg3.ToString());
                        }
	                    if(resp!=null)
	                    {
                            MsgBoxService.MsgBoxService.ShowMsg(resp.serverResult.resultMessage, string.Empty, ShowModes.Modal);
	                    }
                        return;
                    }
                    // A success flag with no response restores the views and skips the id update,
                    // so a later save would add again.
                    if (resp == null)
                    {
                        _loading.Visibility = Visibility.Hidden;
                        _officeContent.Visibility = Visibility.Visible;
                        return;
                    }
                    // Clearing IsModify marks the document as saved; storing the returned id makes
                    // later saves go through ModifyTeacherPlan.
                    IsModify = false;
                    TeachingPlanId = resp.teachingPlanId;
                    MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SaveSuccess")
                          , LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
	                // ReSharper disable RedundantNameQualifier
                    IMessangerService msgService = RalmeNix.Core.CoreFactory.GetInstance().GetMessangerService();
	                // ReSharper restore RedundantNameQualifier
                    TeachingPlanInfo teachingPlanInfo = new TeachingPlanInfo(){teachingPlanId = TeachingPlanId,
                        bookId = req.teachingPlan.bookId,
                        catalogId = req.teachingPlan.catalogId,
                        courseHourId = req.teachingPlan.courseHourId,
                        coursewareId = req.teachingPlan.coursewareId,
                        teachingtype = req.teachingPlan.teachingtype,
                        lastModifyTime = req.teachingPlan.lastModifyTime,
                        title = req.teachingPlan.title
                    };
                    msgService.GetMessanger().NotifyColleagues(TeacherPlanMsg.MSG_NEWPLANSUCCESS, teachingPlanInfo);
                }), isSynced: true);
        }

        /// <summary>
        /// 修改教案
        /// </summary>
        /// <param name="req"></param>
        private void ModifyTeacherPlan(ModifyTeachingPlanReq req)
        {
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<ModifyTeachingPlanReq,
                ModifyTeachingPlanResp>().GetJsonData(
                    req, (b, resp, arg3) =>
                    {
                        // A failed modify is only logged; nothing is shown to the user, and
                        // IsModify stays as it was.
                        if (!b)
                        {
                            if (resp != null && resp.serverResult.resultCode != 0)
                            {
                                Log.Write(Log.LogType.Error, "修改教案出错!",
                                    "ModifyTeachingPlanReq err", resp.serverResult.resultMessage);
                            }
                            if (arg3 != null)
                            {
                                Log.Write(Log.LogType.Error, "异常了!",
                                    "ModifyTeachingPlanReq err", arg3.ToString());
                            }
                            return;
                        }
                        // Only a successful modify clears the unsaved flag and shows the popup.
                        IsModify = false;
                        MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SaveSuccess
                        ,LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    }, isSynced: true);
        }

        /// <summary>
        /// 导入执行
        /// </summary>
        private void ExecuteImportCommand()
        {
            // The dialog filter allows only .doc and .docx files; only the first returned path is
            // used.
            List<string> files = CommonDlgUtils.SelectFile(LanguageFactory.LanguageKeys.GlobalLanguage_WordDoc + " (*.doc, *.docx)|*.doc;*.docx",
                LanguageFactory.LanguageKeys.GlobalLanguage_OpenFile, 1, null, "", false);
            string filePath = string.Empty;
            if (files.Any())
            {
                filePath = files[0];
            }
            // Cancelling the dialog leaves filePath empty, so nothing changes.
            if (string.IsNullOrEmpty(filePath))//无有效路径，则直接返回
            {
                return;
            }
            // The extension is taken after the last dot and compared in lower case. For example,
            // "C:\\x\\Plan.DOCX" gives "DOCX", which becomes "docx" and passes. A path without a
            // dot yields the whole path and is rejected.
            var fileExt = filePath.Substring(filePath.LastIndexOf(".", StringComparison.Ordinal) + 1);
            if (fileExt.ToLower() != "doc" && fileExt.ToLower() != "docx")
            {
                MsgBoxService.MsgBoxService.ShowMsg(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_FileError,
                           string.Empty, ShowModes.Modal);
                return;
            }
            // The user must confirm replacing the current document; any answer other than Yes
            // leaves it untouched.
            if (MsgBoxService.MsgBoxService.ShowMsg(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_ConfirmFile,
                           MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal) != MsgResult.Yes)//将未保存的文件删除
            {
                return;
            }
            _officeContent.Visibility = Visibility.Hidden;
            _loading.Visibility = Visibility.Visible;

            // The file being replaced is queued once in OfficeFileManager.NeedDeleteFileList
            // before FileLocalPath moves to the new copy.
            if (!OfficeFileManager.NeedDeleteFileList.Contains(FileLocalPath))
                OfficeFileManager.NeedDeleteFileList.Add(FileLocalPath);
            // The import is copied to a new GUID name with the original extension, so the user's
            // source file is never opened or changed. TeachingPlanId is kept, so saving updates
            // the existing plan record.
            FileLocalPath = SystemConstValue.DATA_PATH + "TeacherPlan\\"
                                                 + Guid.NewGuid() + "." + fileExt;
            var fileInfo = new FileInfo(FileLocalPath);
            if (fileInfo.Directory != null && !fileInfo.Directory.Exists)
            {
                fileInfo.Directory.Create();
            }
            System.IO.File.Copy(filePath, FileLocalPath);
            // After the copy, an IMPORT_PLAN usage record is submitted, the control is asked to
            // open the file, and IsModify marks it as unsaved.
            BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService().SubmitRecordCommon(RecordCommonType.IMPORT_PLAN);
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeacherPlanMsg.MSG_OPENTEACHERPLANWORD);
            IsModify = true;
        }

        /// <summary>
        /// 导出执行
        /// </summary>
        private void ExecuteExportCommand()
        {
            var dlg = new SaveFileDialog();
            dlg.Filter =LanguageFactory.LanguageKeys.GlobalLanguage_WordDoc+ "  (*.doc, *.docx)|*.doc;*.docx;";
            dlg.Title = LanguageFactory.LanguageKeys.GlobalLanguage_TeachingPlan;
            // The default export name is the existing plan's title, else the prepare log name,
            // else the lesson package name.
            if (_teachResp != null && _teachResp.teachingPlan != null)
            {
                dlg.FileName = _teachResp.teachingPlan.title;
            }
            else
            {
                if (LessonPackageInfo != null && LessonPackageInfo.prepareLog != null)
                {
                    dlg.FileName = LessonPackageInfo.prepareLog.name;
                }
                else if (LessonPackageInfo != null)
                {
                    dlg.FileName = LessonPackageInfo.lessonPackageName;
                }
            }
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string saveFileName = dlg.FileName;
                // FileLocalPath takes whatever path SaveAs returns, so the next save uses the
                // exported file's extension for its GUID copy.
                FileLocalPath = _dsoWord.SaveAs(saveFileName);
                MsgBoxService.MsgBoxService.ShowPopupMsg(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_ExportSuccess
                     , LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
        }


        /// <summary>
        /// 生成执行
        /// </summary>
        private void ExecuteGenerateCommand()
        {
            // Regenerating replaces the current content, so it needs a Yes answer before the
            // loading border is shown.
            if (MsgBoxService.MsgBoxService.ShowMsg(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_ConfirmFile2,
                          MsgButton.YesNo, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal) != MsgResult.Yes)
            {
                return;
            }
            _officeContent.Visibility = Visibility.Hidden;
            _loading.Visibility = Visibility.Visible;

            // A one-shot 100 ms System.Timers.Timer runs the Word work on a thread-pool thread,
            // after the UI has had a chance to show the loading border.
            System.Timers.Timer tm = new System.Timers.Timer(100);
            tm.Elapsed += (sender, args) =>
            {
                // The handler ignores events from any sender other than this timer and stops it at
                // once.
                if (sender != tm) return;
                tm.Stop();
                try
                {
                    // Each run copies a fresh template to a new GUID file; the previous
                    // FileLocalPath is not deleted here.
                    FileLocalPath = BuildTemplateFile(true);
                    GeneratePlanFile(FileLocalPath);
                    // Visibility changes, the open request and the usage record are done through
                    // DispatcherUtils.Invoke after the file is written.
                    DispatcherUtils.Invoke(delegate
                    {
                        _officeContent.Visibility = Visibility.Visible;
                        _loading.Visibility = Visibility.Hidden;
                        CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(TeacherPlanMsg.MSG_OPENTEACHERPLANWORD);
                        IRecordCommonService recordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                        // The first record of the request is stamped with the current
                        // TeachingPlanId, which is null if no plan has been saved yet.
                        var req = recordCommonService.GetReq(RecordCommonType.GENERATE_PLAN_TEAM_COMFIRM);
                        if (req.useRecordList != null && req.useRecordList.Count > 0)
                        {
                            req.useRecordList[0].resourceId = TeachingPlanId;
                            req.useRecordList[0].resourceType = "10";//教案
                            req.useRecordList[0].actionType = "15";//生成教案
                        }
                        recordCommonService.SubmitRecordCommon(RecordCommonType.GENERATE_PLAN_TEAM_COMFIRM, req);
                    });
                }
                catch (Exception ex)
                {
                    DispatcherUtils.Invoke(() =>
                    {
                        _officeContent.Visibility = Visibility.Visible;
                        _loading.Visibility = Visibility.Hidden;
                    });
                    Log.Write(Log.LogType.Error, "自动生成教案数据失败了", ex.ToString(), "");
                }
                // IsModify is set after both success and failure, so the document counts as
                // unsaved either way.
                IsModify = true;
            };
            // AutoReset = false makes the timer fire once; setting Enabled starts it.
            tm.AutoReset = false;
            tm.Enabled = true;
        }
        /// <summary>
        /// 创建教案模板
        /// </summary>
        /// <param name="CopyTemplate"></param>
        /// <returns></returns>
        private string BuildTemplateFile(bool CopyTemplate = true)
        {
            string templateFile;
            // Only en_US selects the File\\en template; every other language type uses File\\cn.
            // Both read template.docx under CURRENT_PATH.
            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
            {
                templateFile = SystemConstValue.CURRENT_PATH + "\\File\\en\\";
            }
            else
            {
                templateFile = SystemConstValue.CURRENT_PATH + "\\File\\cn\\";
            }
            templateFile += "template.docx";
            // The result is DATA_PATH\\TeacherPlan\\<guid>.docx, and its directory is created when
            // it is missing.
            string localWord = SystemConstValue.DATA_PATH + "TeacherPlan\\"
                + Guid.NewGuid() + ".docx";
            var fileInfo = new FileInfo(localWord);
            if (fileInfo.Directory != null && !fileInfo.Directory.Exists)
            {
                fileInfo.Directory.Create();
            }
            // The template is copied only when CopyTemplate is true; both callers here use true,
            // so the returned path always names an existing copy.
            if (CopyTemplate)
            {
                System.IO.File.Copy(templateFile, localWord);
            }
            return localWord;
        }
        /// <summary>
        /// 生成教案文件
        /// </summary>
        /// <param name="localWord"></param>
        private void GeneratePlanFile(string localWord)
        {
            // A separate Word instance is started through interop, separate from the hosted
            // DsoWord control, and quit at the end of the method.
            Microsoft.Office.Interop.Word.Application application = new ApplicationClass();

            // Cell text is read through each cell's Range, but all writing goes through the
            // application's Selection, which moves only via MoveDownLine. The number of moves per
            // visited cell must match the template's layout for values to land in the intended
            // cells.
            Microsoft.Office.Interop.Word.Document doc = application.Documents.Open(localWord, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                   Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                   Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);//待编辑的文档
            foreach (Table table in doc.Content.Tables)
            {
                // Word tables are 1-based. The row loop covers every row, while the column loop
                // stops before the last column.
                int r = table.Rows.Count;//设计的先行后列
                int c = table.Columns.Count;
                for (int i = 1; i <= r; i++)
                {
                    for (int j = 1; j < c; j++)
                    {
                        Range cellRange = table.Cell(i, j).Range;
                        // "\r\a" is Word's end-of-cell marker, so a cell whose Text equals it is
                        // empty.
                        var invalidText = "\r\a";
                        if (!string.IsNullOrEmpty(cellRange.Text) && cellRange.Text != invalidText)
                        {
                            // Section heading cells are not filled; the selection just moves down
                            // one line.
                            if (cellRange.Text.StartsWith(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_BookInformation) ||
                                cellRange.Text.StartsWith(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_TeachInformation) ||
                                cellRange.Text.StartsWith(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_TeachProcess) ||
                                cellRange.Text.StartsWith(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_BlackboardDesign) ||
                                cellRange.Text.StartsWith(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_Reflection))
                            {
                                MoveDownLine(application);
                            }
                            else
                            {
                                // Any other non-empty cell is treated as a label.
                                // WriteCourseWareProperties writes the matching value at the
                                // selection and then moves down.
                                WriteCourseWareProperties(application, cellRange.Text);
                            }
                        }
                        else if (cellRange.Text == invalidText)
                        {
                            MoveDownLine(application);
                            if (table.Cell(i - 1, j).Range.Text.StartsWith(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_TeachProcess))
                            {
                                MoveDownLine(application, -1);
                                InsertReWriteContent(application);
                            }
                        }
                    }
                }
                // Only the first table in the document is processed.
                break;
            }

            // The document is saved before it is closed, and both Close and Quit get Missing for
            // their optional arguments.
            doc.Save();
            object missingObj = Type.Missing;
            doc.Close(ref missingObj, ref missingObj, ref missingObj);
            application.Quit(ref missingObj, ref missingObj, ref missingObj);
        }

        /// <summary>
        /// 向下移动光标
        /// </summary>
        private void MoveDownLine(Microsoft.Office.Interop.Word.Application wordApp,int row = 1)
        {
            try
            {
                if (null == wordApp)
                    return;
                // row is the number of lines to move: 1 moves down one line, and -1 (used before
                // inserting resources) moves back up. Errors are logged and swallowed, so
                // generation continues.
                object Count = row;
                object MissingOne = System.Reflection.Missing.Value;
                object Unit = WdUnits.wdLine;
                wordApp.Selection.MoveDown(ref Unit, ref Count, ref MissingOne);
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "word插入新行失败", "堆栈信息：" + ex, "");
            }
        }

        /// <summary>
        /// 写入课件属性
        /// </summary>
        /// <param name="application"></param>
        /// <param name="preContent"></param>
        private void WriteCourseWareProperties(Microsoft.Office.Interop.Word.Application application, string preContent)
        {
            // A label matches only when the cell text is exactly the label followed by the cell
            // marker. For example, "Book name\r\a" matches, while "Book name: x\r\a" does not and
            // gets no value.
            if (preContent.StartsWith(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_BookName +"\r\a"))
            {
                AppendTextToWord(application, HotType.None, LessonPackageInfo.bookName);
            }
            else if (preContent.StartsWith(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_UnitName + "\r\a"))
            {
                AppendTextToWord(application, HotType.None, LessonPackageInfo.catalogName);
            }
            else if (preContent.StartsWith(LanguageFactory.LanguageKeys.GlobalLanguage_Subject +"\r\a"))
            {
                AppendTextToWord(application, HotType.None, LessonPackageInfo.subjectName);
            }
            else if (preContent.StartsWith(LanguageFactory.LanguageKeys.GlobalLanguage_Grade + "\r\a"))
            {
                // The grade name comes from SCHOOL_SECTION dictionary entries that have a parent,
                // matched on dictValue equal to gradeId. With no match, nothing is written.
                DictInfo dictInfo = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(
                o => o.dictTypeId == "SCHOOL_SECTION" && o.parentDictId != null).FirstOrDefault(o => o.dictValue == LessonPackageInfo.gradeId);
                if (dictInfo != null)
                {
                    AppendTextToWord(application, HotType.None, dictInfo.dictName);
                }
            }
            else if (preContent.StartsWith(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_TermName + "\r\a"))
            {
                AppendTextToWord(application, HotType.None, LessonPackageInfo.termName);
            }
            // The selection moves down after every label cell, matched or not, which keeps it in
            // step with the cell loop.
            MoveDownLine(application);
        }
	    /// <summary>
        /// 在Word文档结尾添加文本
        /// </summary>
	    /// <param name="application">Word应用实例</param>
	    /// <param name="type">热门类型</param>
        /// <param name="content">文本</param>
        public void AppendTextToWord(Microsoft.Office.Interop.Word.Application application, HotType type, string content)
        {
            string txt;
	        string header;
            // Typed content gets a "【header:】" prefix. Subject uses a full-width colon, Vote
            // strips HTML from the content, and None or any unlisted type writes the content
            // unchanged, which is the case for every call in this class.
            switch (type)
            {
                case HotType.Preview:
                    header = LanguageFactory.LanguageKeys.GlobalLanguage_Preview;
                    txt = "【" + header + ":】" + content;
                    break;
                case HotType.Exercise:
                    header = LanguageFactory.LanguageKeys.GlobalLanguage_TestPaper;
                    txt = "【" + header + ":】" + content;
                    break;
                case HotType.Questions:
                    header = LanguageFactory.LanguageKeys.GlobalLanguage_Question;
                    txt = "【" + header + ":】" + content;
                    break;
                case HotType.Vote:
                    header = LanguageFactory.LanguageKeys.GlobalLanguage_Vote;
                    txt = "【" + header + ":】" + StringUtils.LostHTML(content);
                    break;
                case HotType.Subject:
                    header = LanguageFactory.GetStringByKey("GlobalLanguage_CommonResources");
                    txt = "【" + header + "：】" + content;
                    break;
                case HotType.Exchange:
                    header = LanguageFactory.LanguageKeys.GlobalLanguage_TopicDiscussion;
                    txt = "【" + header + ":】" + content;
                    break;
                case HotType.Game:
                    header = LanguageFactory.LanguageKeys.GlobalLanguage_GameExercise;
                    txt = "【" + header + ":】" + content;
                    break;
                case HotType.Unknown:
                    header = LanguageFactory.LanguageKeys.GlobalLanguage_NetResource;
                    txt = "【" + header + ":】" + content;
                    break;
                default:
                    txt = content;
                    break;
            }
            var text = txt;
            try
            {
                // Setting Selection.Range.Text replaces whatever is selected, or inserts at the
                // cursor when the selection is collapsed. A Word error is logged, not thrown.
                application.Selection.Range.Text = text;
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "word插入失败", "堆栈信息：" + ex, "");
            }
        }
        /// <summary>
        /// 插入备课资源
        /// </summary>
        /// <param name="application"></param>
        public void InsertReWriteContent(Microsoft.Office.Interop.Word.Application application)
        {
            //根据备课ID查询所有的归档资源 
            GetStorageResourcesListReq req = new GetStorageResourcesListReq()
            {
                courseHourId = LessonPackageInfo.lessonPackageId,
                coursewareId = LessonPackageInfo.prepareLog.preparelogId
            };
            // The request is made synchronously with an out response; a false result leaves the
            // document unchanged.
            GetStorageResourcesListResp resp;
            //请求服务器
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetStorageResourcesListReq, GetStorageResourcesListResp>().
                GetJsonData(req, out resp, true))
            {
                return;
            }
            GetStorageResourcesListResp GetStorageResourcesListResp = resp;
            if (GetStorageResourcesListResp != null)
            {
                StringBuilder sb = new StringBuilder();
                // The preparation heading appears only when root resources exist, followed by one
                // blank line either way. Each catalog gets a numbered line, its name, and then its
                // resource names. For example, root [A] and one catalog "Unit" holding [B, C] give
                // "heading：", "", "A", "<catalog word>1:", "Unit", "B", "C".
                if (GetStorageResourcesListResp.rootStorageResourceList.Count > 0)
                {
                    sb.AppendLine(TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_TeachPrepare + "：");
                }
                sb.AppendLine("");
                foreach (var resource in GetStorageResourcesListResp.rootStorageResourceList)
                {
                    sb.AppendLine(resource.storageResourceName);
                }
                if (GetStorageResourcesListResp.storageCatalogList != null
                    && GetStorageResourcesListResp.storageCatalogList.Count > 0)
                {
                    string workName = TeachPlanLanguageFactory.LanguageKeys.TeachPlanIn_CatalogName;
                    int i = 1;
                    foreach (var o in GetStorageResourcesListResp.storageCatalogList)
                    {
                        sb.AppendLine(workName + i + ":");
                        i++;
                        sb.AppendLine(o.catalogName);
                        if (o.storageResourceList != null)
                        {
                            foreach (var sc in o.storageResourceList)
                            {
                                sb.AppendLine(sc.storageResourceName);
                            }
                        }
                    }
                }
                // The whole list goes in as one block at the selection; AppendLine's line breaks
                // become Word paragraph breaks.
                AppendTextToWord(application, HotType.None, sb.ToString());
                MoveDownLine(application);
            }
        }

        /// <summary>
        /// 设置教案信息
        /// </summary>
        /// <param name="resp"></param>
        public void SetTeachPlanInfo(GetTeachingPlanByPrepareLogIdResp resp)
        {
            // Only stores the response; GetRecentTechPlan reads it when init runs, so this must be
            // called before the init command.
            _teachResp = resp;
        }
    }
}
