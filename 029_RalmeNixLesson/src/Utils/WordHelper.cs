/*
 * Opens a teaching-plan document from the server in the Office document service and uploads it
 * back if its content changed. OpenWord builds the server URL and a local path under the data
 * folder, then opens the cached file or downloads it first, with OnDownloadComplete opening it
 * afterwards. A TeachPlanDataInfo travels as the tag through the download, open and close
 * callbacks. When the document service calls back for the file, OnEmployChange compares MD5
 * hashes, and a changed file goes to UploadFile, which uploads it and then creates or updates the
 * plan record. The static curOpenFile list, shared by all instances, blocks a second open of the
 * same local path until a failure, an unchanged file or an upload removes the entry.
 */
using System;
using System.Collections;
using AddinService;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.TeachPlan.addTeachingPlan;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.Lesson.Service;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.ConstValue;
using System.Windows;
using System.Collections.Generic;
using System.Threading;
using Log = MelroRex.LaunchUtils.Log;
using TeachingPlanInfo = RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan.TeachingPlanInfo;

namespace RalmeNix.Lesson.Utils
{
    public class WordHelper
    {
        /// <summary>
        /// Holds the state of one opened plan and is cast back from the tag in each callback.
        /// fileMd5 is the hash taken before editing, and isNeedSave decides whether a changed file
        /// is uploaded at all.
        /// </summary>
        public class TeachPlanDataInfo : ModelBase
        {
            private TeachingPlanInfo _currentTeachPlanInfo;
            public object sender { get; set; }
            public Action<object, PptHelperEx.StateEnum, int> OnStateChange { get; set; }
            public LessonPackageInfo CurLessonPackage { get; set; }
            public TeachingPlanInfo CurrenteachPlanInfo
            {
                get { return _currentTeachPlanInfo; }
                set
                {
                    _currentTeachPlanInfo = value;
                    // The notification passes the property name as a literal string, so renaming
                    // the property requires changing this string too.
                    RaisePropertyChanged("CurrenteachPlanInfo");
                }
            }

            public bool isNeedSave { get; set; }
            public string fileMd5 { get; set; }
            public string DownloadLocalPath { get; set; }
        }
        /// <summary>
        /// The delegate is created once in the constructor, so every OpenDoc call from this
        /// instance passes the same callback bound to this instance.
        /// </summary>
        private readonly Action<string, object, ReturnVal, bool> _callback;
        private IOfficeDocService _officeDocService = BusinessFactory.GetInstance().GetOfficeDocService();
        /// <summary>
        /// Shared by all instances: each constructor adds its service, and the entry is removed
        /// when the document is released or when a download fails to start.
        /// </summary>
        private static readonly List<IOfficeDocService> list = new List<IOfficeDocService>();
        public WordHelper()
        {
            list.Add(_officeDocService);
            _callback = OnEmployChange;
        }
        /// <summary>
        /// The keys are full local paths, not URLs or plan ids, and the list is shared across all
        /// WordHelper instances.
        /// </summary>
        private static readonly List<string> curOpenFile = new List<string>();
        public void OpenWord(TeachingPlanInfo tp, LessonPackageInfo curLessonPackage, object sender = null, Action<object, PptHelperEx.StateEnum, int> onStateChange = null, bool needSave = false)
        {
            // In offline mode the method only shows a message and returns, before any path is
            // recorded in curOpenFile.
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Information);
                return;
            }

            // Backslashes become slashes, and a relative URL gets the server prefix. For example,
            // "plan\a.doc" becomes ApacheUrl + "plan/a.doc". A URL that already starts with
            // ApacheUrl, with or without the port that Remove80Port strips, is left as is.
            string downloadPath = tp.fileUrl.Replace('\\', '/');
            bool isAbsoute = UriHelper.IsAbsoluteUri(tp.fileUrl);
            bool hasPort = tp.fileUrl.StartsWith(ServerUriService.ApacheUrl);
            bool remove80Port = tp.fileUrl.StartsWith(ServerUriService.Remove80Port(ServerUriService.ApacheUrl));
            if (!isAbsoute && !hasPort && !remove80Port)
                downloadPath = ServerUriService.ApacheUrl + downloadPath;

            // The file name is the text after the last slash, so ".../plan/a.doc" gives "a.doc".
            // With no slash, LastIndexOf returns -1 and the whole string is used.
            int last = downloadPath.LastIndexOf('/');
            string fileName = downloadPath.Substring(last + 1);
            TeachPlanDataInfo tpData = new TeachPlanDataInfo
            {
                sender = sender,
                isNeedSave = needSave,
                CurrenteachPlanInfo = tp,
                OnStateChange = onStateChange,
                CurLessonPackage = curLessonPackage,
                DownloadLocalPath = SystemConstValue.DATA_PATH + "\\TeachPlan\\" + fileName
            };

            // Two plans whose URLs end in the same file name map to the same local path, so the
            // second is refused while the first is open.
            if (curOpenFile.Contains(tpData.DownloadLocalPath))
            {
                MsgBoxService.ShowPopupMsg("请先关闭已打开的office文档", LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                return;
            }

            // The path is recorded before opening or downloading, so the paths below that fail to
            // start must remove it again.
            curOpenFile.Add(tpData.DownloadLocalPath);
            // An existing local copy is opened without downloading. Its hash is taken first as the
            // baseline that OnEmployChange compares against.
            if (FileUtils.Exists(tpData.DownloadLocalPath))
            {
                tpData.fileMd5 = FileUtils.GetMd5HashFromFile(tpData.DownloadLocalPath);
                _officeDocService.OpenDoc(tpData.DownloadLocalPath, tpData, _callback);
            }
            else
            {
                IDownloadService downloadService = BusinessFactory.GetInstance().GetDownloadService();
                bool isSuccess = downloadService.DownFileAttachTag(downloadPath, tpData.DownloadLocalPath, tpData, OnDownloadComplete);
                // A false result from the download service means no completion callback will clean
                // up, so the path entry and this instance's service are released here.
                if (!isSuccess)
                {
                    curOpenFile.Remove(tpData.DownloadLocalPath);
                    list.Remove(_officeDocService);
                    _officeDocService = null;
                    string str = string.Format("打开教案（pk:{0},名称:{1}）,文件下载错误,l:{2}",
                        tp.teachingPlanId, tp.title, tp.fileUrl);
                    Log.Write(Log.LogType.Error, str, "教案下载出错");
                }
            }
        }

        private void OnDownloadComplete(object tag, bool isSuccess, string arg3, object arg4)
        {
            // Any tag that is not a TeachPlanDataInfo is ignored, so that download leaves its
            // curOpenFile entry in place.
            if (!(tag is TeachPlanDataInfo))
                return;
            TeachPlanDataInfo tpData = ((TeachPlanDataInfo)tag);
            // The hash is taken before isSuccess is checked, so it runs on whatever file exists at the
            // path even after a failed download.
            tpData.fileMd5 = FileUtils.GetMd5HashFromFile(tpData.DownloadLocalPath);
            // A failed download frees the path so the user can try again, and nothing is opened.
            if (!isSuccess)
            {
                curOpenFile.Remove(tpData.DownloadLocalPath);
                string str = string.Format("打开教案（pk:{0},名称:{1}）,文件下载错误,l:{2}",
                    tpData.CurrenteachPlanInfo.teachingPlanId,
                    tpData.CurrenteachPlanInfo.title,
                    tpData.CurrenteachPlanInfo.fileUrl);
                Log.Write(Log.LogType.Error, str, "教案下载出错");
                return;
            }

            // The same tag object is passed on, so the close callback receives the hash computed
            // above.
            _officeDocService.OpenDoc(tpData.DownloadLocalPath, tag, _callback);
        }

        private void OnEmployChange(string filePath, object tag, ReturnVal isOk, bool isSameLastModify)
        {
            if (!(tag is TeachPlanDataInfo))
                return;
            TeachPlanDataInfo tpData = ((TeachPlanDataInfo)tag);
            // A callback for a different file is ignored, and this helper keeps watching its own
            // document.
            if (tpData.DownloadLocalPath != filePath)
                return;

            // Watching stops and this instance's service is dropped from the shared list. After
            // this point _officeDocService is null.
            _officeDocService.FreeWatchDoc(tpData.DownloadLocalPath);
            if (list.Contains(_officeDocService))
            {
                list.Remove(_officeDocService);
                _officeDocService = null;
            }

            // When no save was requested, the edited file is never uploaded; only the open-file
            // entry is released.
            if (!tpData.isNeedSave)
            {
                curOpenFile.Remove(tpData.DownloadLocalPath);
                Log.Write(Log.LogType.Info, "isNeedSave");
                return;
            }

            // The counter starts at 1 and is pre-incremented, so the body runs for i = 2 to 49.
            // That is 48 checks with 100 ms pauses, about 4.8 seconds at most, before the hash is
            // taken anyway.
            for (var i = 1; ++i < 50; )
            {
                if (FileUtils.IsEmploy(tpData.DownloadLocalPath))
                {
                    Log.Write(Log.LogType.Info, "FileUtils.IsEmploy=false");
                    Thread.CurrentThread.Join(100);
                }
                else
                {
                    Log.Write(Log.LogType.Info, "FileUtils.IsEmploy=true:" + i);
                    break;
                }
            }

            // The flag is cleared so that a later callback with the same tag takes the no-save
            // branch above.
            tpData.isNeedSave = false;
            string strNewMd5 = FileUtils.GetMd5HashFromFile(tpData.DownloadLocalPath);
            // Equal hashes mean the content did not change. The path is released and nothing is
            // uploaded or sent to the server.
            if (tpData.fileMd5.Equals(strNewMd5))
            {
                curOpenFile.Remove(tpData.DownloadLocalPath);
                string s2 = "### tempMd5 err  -   ";
                s2 = s2 + "LocalSrcMD5:" + tpData.fileMd5;
                s2 = s2 + ",LocalNewMD5:" + strNewMd5;
                s2 = s2 + ",tpData.DownloadLocalPath:" + tpData.DownloadLocalPath;
                Log.Write(Log.LogType.Info, s2);
                return;
            }

            string str =
                string.Format("###   tpData:fileMd5='{0}',path='{1}' \r\n local:md5='{2}',path='{3}'", tpData.fileMd5, tpData.CurrenteachPlanInfo.fileUrl, strNewMd5, tpData.DownloadLocalPath);
            Log.Write(Log.LogType.Info, str);

            // Same counting as the first loop: i = 2 to 88, so up to 88 checks, or about 8.8
            // seconds, waiting for the file to become readable.
            for (var i = 1; ++i < 90;)
            {
                if (!FileUtils.IsCanRead(tpData.DownloadLocalPath))
                    Thread.CurrentThread.Join(100);
                else
                    break;
            }

            // After the wait, a file that is still unreadable is given up on: the entry is freed
            // and no upload happens.
            if (!FileUtils.IsCanRead(tpData.DownloadLocalPath))
            {
                curOpenFile.Remove(tpData.DownloadLocalPath);
                Log.Write(Log.LogType.Info, "文件被占用");
                return;
            }

            UploadFile(tpData, tpData.DownloadLocalPath);
        }

        /// <summary>
        /// The upload itself is synchronous. After a successful upload, the plan record is created
        /// when there is no teachingPlanId and modified otherwise; the server request is
        /// asynchronous.
        /// </summary>
        public void UploadFile(TeachPlanDataInfo tpData, string s)
        {
            IUpLoadService upLoadService = BusinessFactory.GetInstance().GetUpLoadService();
            // A new handler is attached to the service obtained on each call. It forwards the
            // percentage to OnStateChange on the dispatcher, so callers receive progress on the UI
            // thread.
            upLoadService.OnDataProcess += (dataProcess, currentSize, fileSize) =>
            {
                DispatcherUtils.Invoke(() =>
                {
                    if (tpData.OnStateChange != null)
                        tpData.OnStateChange(tpData.sender, PptHelperEx.StateEnum.Progress, (int)dataProcess);
                });
            };
            FileUpRsp fileUpRsp;
            bool isSuccess = upLoadService.UpFileSync(ServerUriService.HttpUploadPath, s, out fileUpRsp, false, true);
            // The open-file entry is released whether or not the upload succeeded, but only when
            // CurrenteachPlanInfo is set.
            if (tpData.CurrenteachPlanInfo != null && curOpenFile.Contains(tpData.DownloadLocalPath))
                curOpenFile.Remove(tpData.DownloadLocalPath);
            if (!isSuccess)
            {
                Log.Write(Log.LogType.Error, "教案上传出错:" + s);
                return;
            }
            string title = string.Empty;
            DispatcherUtils.Invoke(() =>
            {
                // The title is taken from the sender's Tag when it holds the path of an existing
                // file, for example "D:\x\Unit1.doc" gives "Unit1". Otherwise the title stays
                // empty.
                FrameworkElement sender = tpData.sender as FrameworkElement;
                if (sender != null && sender.Tag != null)
                {
                    var temppath = sender.Tag.ToString();
                    if (FileUtils.Exists(temppath))
                        title = FileUtils.GetFileNameNoneExt(temppath);
                }
                // Progress is forced to 100 before the completion state, so the listener ends on a
                // full bar.
                if (tpData.OnStateChange != null)
                {
                    tpData.OnStateChange(tpData.sender, PptHelperEx.StateEnum.Progress, 100);
                    tpData.OnStateChange(tpData.sender, PptHelperEx.StateEnum.Compelete, 0);
                }
            });
            // An empty string comes back when the response lists no stored files, and that empty
            // value is still sent as fileUrl.
            string ftpPath = GetFtpPath(fileUpRsp);
            // A plan without an id, or with no plan info at all, is created as new; one with an id
            // is updated.
            if (tpData.CurrenteachPlanInfo == null || string.IsNullOrEmpty(tpData.CurrenteachPlanInfo.teachingPlanId))
            {
                AddTeachingPlanReq req = new AddTeachingPlanReq { teachingPlan = CreateTeachReq(tpData.CurLessonPackage, title) };
                req.teachingPlan.fileUrl = ftpPath;
                AddTeachPlan(req);
            }
            else
            {
                // For an update, an empty title falls back to the plan's existing title before
                // CreateTeachReq applies its own default.
                if (string.IsNullOrEmpty(title) && tpData.CurrenteachPlanInfo != null && !string.IsNullOrEmpty(tpData.CurrenteachPlanInfo.title))
                    title = tpData.CurrenteachPlanInfo.title;
                ModifyTeachingPlanReq req = new ModifyTeachingPlanReq { teachingPlan = CreateTeachReq(tpData.CurLessonPackage, title) };
                req.teachingPlan.teachingPlanId = tpData.CurrenteachPlanInfo.teachingPlanId;
                req.teachingPlan.fileUrl = ftpPath;
                ModifyTeacherPlan(req);
            }
        }

        /// <summary>
        /// Returns the value of the first entry in succFiles in enumeration order. A null or empty
        /// response, or any exception, gives an empty string.
        /// </summary>
        private static string GetFtpPath(FileUpRsp fileUpRsp)
        {
            try
            {
                if (fileUpRsp == null || fileUpRsp.succFiles == null || fileUpRsp.succFiles.Count == 0)
                    return string.Empty;
                IDictionaryEnumerator enumerator = fileUpRsp.succFiles.GetEnumerator();
                enumerator.MoveNext();
                return enumerator.Entry.Value.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Builds a plan request from the lesson package. A null package yields a plan with every
        /// field unset.
        /// </summary>
        private TeachingPlanInfo CreateTeachReq(LessonPackageInfo lessonPackageInfo, string title)
        {
            TeachingPlanInfo teachingPlan = new TeachingPlanInfo();
            if (lessonPackageInfo == null)
                return teachingPlan;
            string sectionId = lessonPackageInfo.schoolSection == null ? string.Empty : lessonPackageInfo.schoolSection;
            // An empty section falls back to the first section of the logged-in user. With no
            // sections, the value stays empty.
            if (string.IsNullOrEmpty(sectionId))
            {
                var list = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.sectionList;
                if (list != null && list.Count > 0)
                    sectionId = list[0].sectionId;
            }
            teachingPlan.shareRange = lessonPackageInfo.shareRange;
            // Without a title, the name is the localized teaching-plan text, a dash and the
            // courseware name, for example "<text>-Unit 1". The file name is set to the same
            // value.
            teachingPlan.title = !string.IsNullOrEmpty(title) ? title : LanguageFactory.LanguageKeys.GlobalLanguage_TeachingPlan + "-" + lessonPackageInfo.prepareLog.name;
            teachingPlan.fileName = teachingPlan.title;
            teachingPlan.teachingtype = "0";
            teachingPlan.bookId = lessonPackageInfo.bookId;
            teachingPlan.schoolSection = sectionId;
            teachingPlan.subjectId = lessonPackageInfo.subjectId;
            teachingPlan.gradeId = lessonPackageInfo.gradeId;
            teachingPlan.termId = lessonPackageInfo.termId;
            teachingPlan.catalogId = lessonPackageInfo.catalogId;
            // Both timestamps use local time in "yyyy-MM-dd HH:mm:ss" format and are read
            // separately, so they can differ across a second boundary.
            teachingPlan.createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            teachingPlan.lastModifyTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            teachingPlan.courseHourId = lessonPackageInfo.lessonPackageId;
            teachingPlan.coursewareId = lessonPackageInfo.prepareLog.preparelogId;
            teachingPlan.createUserId = lessonPackageInfo.createUserId;
            teachingPlan.createUserName = lessonPackageInfo.createUserName;
            return teachingPlan;
        }

        /// <summary>
        /// On failure, the server message and any exception are logged, and the message is shown
        /// when a response exists. On success, a popup appears and the new plan is broadcast.
        /// </summary>
        private void AddTeachPlan(AddTeachingPlanReq req)
        {
            BusinessLaunchCommonFactory factory = BusinessLaunchCommonFactory.GetInstance();
            var service = factory.GetJsonDataService<AddTeachingPlanReq, AddTeachingPlanResp>();
            service.GetJsonData(req, (b, resp, arg3) =>
            {
                if (!b)
                {
                    if (resp != null && resp.serverResult.resultCode != 0)
                        Log.Write(Log.LogType.Error, "新增教案出错!", "AddTeachingPlanReq err", resp.serverResult.resultMessage);
                    if (arg3 != null)
                        Log.Write(Log.LogType.Error, "异常了!", "AddTeachingPlanReq err", arg3.ToString());
                    if (resp != null) MsgBoxService.ShowMsg(resp.serverResult.resultMessage, string.Empty, ShowModes.Information);
                }
                else
                {
                    MsgBoxService.ShowPopupMsg("保存成功", LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
                    // The broadcast plan takes its id from the response and its other fields from
                    // the request, because the response is not shown to carry them.
                    TeachingPlanInfo tplan = new TeachingPlanInfo
                    {
                        teachingPlanId = resp.teachingPlanId,
                        bookId = req.teachingPlan.bookId,
                        catalogId = req.teachingPlan.catalogId,
                        courseHourId = req.teachingPlan.courseHourId,
                        coursewareId = req.teachingPlan.coursewareId,
                        teachingtype = req.teachingPlan.teachingtype,
                        lastModifyTime = req.teachingPlan.lastModifyTime,
                        title = req.teachingPlan.title
                    };
                    messangerService.GetMessanger().NotifyColleagues(AddinService.Message.TeacherPlanMsg.MSG_NEWPLANSUCCESS, tplan);
                }
            }, true);

        }
        /// <summary>
        /// Mirrors AddTeachPlan but shows no message box on either outcome; failures are only
        /// logged.
        /// </summary>
        private void ModifyTeacherPlan(ModifyTeachingPlanReq req)
        {
            BusinessLaunchCommonFactory factory = BusinessLaunchCommonFactory.GetInstance();
            var service = factory.GetJsonDataService<ModifyTeachingPlanReq, ModifyTeachingPlanResp>();
            service.GetJsonData(req, (b, resp, arg3) =>
            {
                if (!b)
                {
                    if (resp != null && resp.serverResult.resultCode != 0)
                        Log.Write(Log.LogType.Error, "修改教案出错!", "ModifyTeachingPlanReq err", resp.serverResult.resultMessage);
                    if (arg3 != null)
                        Log.Write(Log.LogType.Error, "异常了!", "ModifyTeachingPlanReq err", arg3.ToString());
                }
                else
                {
                    IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
                    TeachingPlanInfo tplan = new TeachingPlanInfo
                    {
                        teachingPlanId = resp.teachingPlanId,
                        bookId = req.teachingPlan.bookId,
                        catalogId = req.teachingPlan.catalogId,
                        courseHourId = req.teachingPlan.courseHourId,
                        coursewareId = req.teachingPlan.coursewareId,
                        teachingtype = req.teachingPlan.teachingtype,
                        lastModifyTime = req.teachingPlan.lastModifyTime,
                        title = req.teachingPlan.title
                    };
                    // An update is broadcast with the same message id used for a new plan, so
                    // listeners cannot tell the two cases apart by message.
                    messangerService.GetMessanger().NotifyColleagues(AddinService.Message.TeacherPlanMsg.MSG_NEWPLANSUCCESS, tplan);
                }
            }, true);
        }
    }
}
