/*
 * Opens a teaching plan's document through the office service and, after it is closed, uploads an
 * edited copy and records it on the server as a new or modified plan. OpenWord builds the download
 * URL and a local path, then opens an existing local copy or downloads it first, with
 * OnDownloadComplete opening it afterward. The office service reports the close through
 * OnEmployChange, which detects edits by comparing MD5 hashes and hands changed files to
 * UploadFile, which then calls AddTeachPlan or ModifyTeacherPlan. Two static lists are shared by
 * every instance: one holds registered office services and the other holds local paths currently
 * open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AddinService.Interface.BusinessFramework;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.TeachPlan.addTeachingPlan;
using RalmeNix.JsonModel.TeachPlan.modifyTeachingPlan;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.TeachPlanIn.Service;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.ServerConfig;

namespace RalmeNix.TeachPlanIn.Utils
{
    public class WordHelper
    {
        /// <summary>
        /// State carried through the download, open and close callbacks for one document. It is
        /// passed as the user-state object and recovered by a type check in each callback.
        /// </summary>
        public class TeachPlanDataInfo : ModelBase
        {
            public object sender { get; set; }
            /// <summary>
            /// Optional progress callback. During upload it is invoked on the dispatcher with the
            /// sender, a state and a percentage.
            /// </summary>
            public Action<object, StateEnum, int> OnStateChange { get; set; }
            public LessonPackageInfo CurLessonPackage { get; set; }

            private TeachingPlanInfo _currentTeachPlanInfo;

            public TeachingPlanInfo CurrenteachPlanInfo
            {
                get { return _currentTeachPlanInfo; }
                set
                {
                    _currentTeachPlanInfo = value;
                    RaisePropertyChanged("CurrenteachPlanInfo");
                }
            }

            /// <summary>
            /// Closing the document leads to an upload only when this is true. OnEmployChange
            /// clears it before uploading.
            /// </summary>
            public bool isNeedSave { get; set; }
            /// <summary>
            /// MD5 of the local file taken when it was opened. This is the baseline that the closed
            /// file is compared against to detect edits.
            /// </summary>
            public string fileMd5 { get; set; }
            public string DownloadLocalPath { get; set; }
        }

        /// <summary>
        /// Cached delegate for OnEmployChange, passed to every OpenDoc call.
        /// </summary>
        private readonly Action<string, object, ReturnVal, bool> _callback;

        private IOfficeDocService _officeDocService = BusinessFactory.GetInstance().GetOfficeDocService();
        /// <summary>
        /// Static, so it is shared by all instances. Each constructor registers its office service
        /// here. The service is removed when its document closes or when a download fails to start.
        /// </summary>
        private static readonly List<IOfficeDocService> list = new List<IOfficeDocService>();
        /// <summary>
        /// Local paths of documents that are open or being opened. A path stays listed from
        /// OpenWord until close, upload or failure, and while it is listed OpenWord refuses that
        /// file.
        /// </summary>
        static readonly List<string > curOpenFile = new List<string>();
        public WordHelper()
        {
            list.Add(_officeDocService);
            _callback = OnEmployChange;
        }

        /// <summary>
        /// 打开word
        /// </summary>
        public void OpenWord(TeachingPlanInfo tp, LessonPackageInfo curLessonPackage, object sender = null, Action<object, StateEnum, int> onStateChange = null, bool needSave=false
            )
        {
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), UIResources.Enums.ShowModes.OkShow);
                return;
            }


            // Backslashes become slashes. A URL that UriHelper does not report as absolute, and
            // that does not already start with the file server base in either its plain or its
            // port-80-removed form, gets the base prefixed. For example, "plans\a.docx" becomes
            // base + "plans/a.docx", which gives the name "a.docx" and the local path
            // DATA_PATH\TeachPlan\a.docx.
            string downLoadUrl = tp.fileUrl.Replace('\\', '/');
            if (!UriHelper.IsAbsoluteUri(tp.fileUrl) && !tp.fileUrl.StartsWith(ServerUriService.ApacheUrl) && !tp.fileUrl.StartsWith(ServerUriService.Remove80Port(ServerUriService.ApacheUrl)))
            {
                downLoadUrl = ServerUriService.ApacheUrl + downLoadUrl;
            }
            // Only the text after the last slash is kept, so files with the same name in different
            // server folders map to one local path.
            int startIndex = downLoadUrl.LastIndexOf('/');
            //获取fileName
            var pptName = downLoadUrl.Substring(startIndex + 1);
            TeachPlanDataInfo data = new TeachPlanDataInfo() { sender = sender , isNeedSave = needSave , CurrenteachPlanInfo = tp , OnStateChange = onStateChange , CurLessonPackage = curLessonPackage,
                DownloadLocalPath = SystemConstValue.DATA_PATH + "\\TeachPlan\\" + pptName };
            if (curOpenFile.Contains(data.DownloadLocalPath))
            {
                MsgBoxService.ShowPopupMsg("请先关闭已打开的office文档", LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                return;
            }
            // The path is registered before the local check and the download, so a second call
            // made during a slow download is also refused.
            curOpenFile.Add(data.DownloadLocalPath);
            // An existing local copy is opened without downloading, and its current hash becomes
            // the baseline.
            if (FileUtils.Exists(data.DownloadLocalPath))
            {
                data.fileMd5 = FileUtils.GetMd5HashFromFile(data.DownloadLocalPath);
                _officeDocService.OpenDoc(data.DownloadLocalPath, data, _callback, false);
                return;
            }
            // The download runs with data as its tag, and OnDownloadComplete opens the file later.
            // A false return means the download did not start, so the path and this helper's
            // service are released at once.
            bool downSuccess=BusinessFactory.GetInstance().GetDownloadService().DownFileAttachTag(downLoadUrl, data.DownloadLocalPath, data, OnDownloadComplete);
            if (!downSuccess)
            {
                curOpenFile.Remove(data.DownloadLocalPath);
                list.Remove(_officeDocService);
                _officeDocService = null;
                string message = string.Format("打开教案（pk:{0},名称:{1}）,文件下载错误,l:{2}", tp.teachingPlanId, tp.title, tp.fileUrl);
                Log.Write(Log.LogType.Error, message, "教案下载出错");
            }
        }

        /// <summary>
        /// Download callback. It ignores tags of any other type, releases the path and logs on
        /// failure, and otherwise opens the file with the change callback.
        /// </summary>
        private void OnDownloadComplete(object oO, bool isSuccess, string arg3, object arg4)
        {
            if (!(oO is TeachPlanDataInfo))
            {
                return;
            }
            var data = (TeachPlanDataInfo)oO;
            // The hash taken here is the baseline for change detection when the document closes.
            data.fileMd5 = FileUtils.GetMd5HashFromFile(data.DownloadLocalPath);
            if (!isSuccess)
            {
                curOpenFile.Remove(data.DownloadLocalPath);
                string message = string.Format("打开教案（pk:{0},名称:{1}）,文件下载错误,l:{2}", data.CurrenteachPlanInfo.teachingPlanId, data.CurrenteachPlanInfo.title, data.CurrenteachPlanInfo.fileUrl);
                Log.Write(Log.LogType.Error, message, "教案下载出错");
                return;
            }
            _officeDocService.OpenDoc(data.DownloadLocalPath, data, _callback, false);
        }
        /// <summary>
        /// Called by the office service with s as the document path; callbacks for any other path
        /// are ignored. Watching stops, and this helper's service is unregistered and dropped,
        /// before any save work begins.
        /// </summary>
        private void OnEmployChange(string s, object oO, ReturnVal isOk, bool isSameLastModify)
        {
            if (!(oO is TeachPlanDataInfo))
            {
                return;
            }
            var data = (TeachPlanDataInfo)oO;
            if (data.DownloadLocalPath != s)
            {
                return;
            }
            _officeDocService.FreeWatchDoc(data.DownloadLocalPath);
            if (list.Contains(_officeDocService))
            {
                list.Remove(_officeDocService);
                _officeDocService = null;
            }

            if (!data.isNeedSave)
            {
                curOpenFile.Remove(data.DownloadLocalPath);
                Log.Write(Log.LogType.Info, "isNeedSave");
                return;
            }
            data.isNeedSave = false;

            // Waits while the file is still in use. i runs from 2 to 49, so there are at most 48
            // pauses of 100 ms, about 4.8 seconds. If i is below 50 afterwards, the file became
            // free in time.
            int i = 1;
            while (++i < 50 && FileUtils.IsEmploy(data.DownloadLocalPath))
            {
                Log.Write(Log.LogType.Info, "FileUtils.IsEmploy=false");
                // Joining the current thread with a timeout simply blocks it for 100 ms.
                System.Threading.Thread.CurrentThread.Join(100);
            }
            if (i < 50)
            {
                Log.Write(Log.LogType.Info, "FileUtils.IsEmploy=true:" + i);
            }

            string tempMd5 = FileUtils.GetMd5HashFromFile(data.DownloadLocalPath);

            // A hash equal to the one taken at open means there were no edits, so nothing is
            // uploaded.
            if (data.fileMd5.Equals(tempMd5))
            {
                curOpenFile.Remove(data.DownloadLocalPath);
                Log.Write(Log.LogType.Info, "tempMd5");
                return;
            }
            string  message = string.Format("###   packagePptInfo.PptInfo:fileMd5='{0}',path='{1}'  local:md5='{2}',path='{3}'", data.fileMd5, data.CurrenteachPlanInfo.fileUrl, tempMd5, data.DownloadLocalPath);
            Log.Write(Log.LogType.Info, message);

            // A second wait, this time for the file to become readable. It allows up to 88 pauses
            // of 100 ms, about 8.8 seconds, and stops early once the file is readable.
            i = 1;
            while (++i < 90)
            {
                if (FileUtils.IsCanRead(data.DownloadLocalPath))
                {
                    break;
                }
                System.Threading.Thread.CurrentThread.Join(100);
            }

            //判断再次读取是否可以读取
            if (!FileUtils.IsCanRead(data.DownloadLocalPath))
            {
                // Reached when the final read check after the loop fails. The edit is not uploaded
                // and the path is released.
                curOpenFile.Remove(data.DownloadLocalPath);
                Log.Write(Log.LogType.Info, "文件被占用");
                return;
            }
            UploadFile(data, data.DownloadLocalPath);
        }

        /// <summary>
        /// Uploads the local file synchronously and then records its server location. A plan
        /// without an id is added as new. Otherwise the plan is modified: its id and new file URL
        /// are set on a request whose other fields come from the lesson package.
        /// </summary>
        public void UploadFile(TeachPlanDataInfo tp,string s)
        {

            IUpLoadService upLoadService = BusinessFactory.GetInstance().GetUpLoadService();
            // A handler is added on every call. Progress is cast to int and forwarded on the
            // dispatcher only when a callback was given.
            upLoadService.OnDataProcess += ((dataProcess, currentSize, fileSize) => DispatcherUtils.Invoke(() => { if (tp.OnStateChange!=null) tp.OnStateChange(tp.sender,StateEnum.Progress, (int)dataProcess);}));
            FileUpRsp fileUpRsp;
            bool upOk = upLoadService.UpFileSync(ServerUriService.HttpUploadPath, s, out fileUpRsp, false, true, false, false);
            // The path is released whether or not the upload succeeded, but only when plan info is
            // present.
            if (tp.CurrenteachPlanInfo!=null && curOpenFile.Contains(tp.DownloadLocalPath))
            {
                curOpenFile.Remove(tp.DownloadLocalPath);
            }
            if (!upOk)
            {
                Log.Write(Log.LogType.Error, "教案上传出错:" + s);
                return;
            }
            DispatcherUtils.Invoke(() => { if (tp.OnStateChange != null) tp.OnStateChange(tp.sender, StateEnum.Progress, 100); });
            // Server path of the stored file, or empty when the response lists no files.
            string fileUrl = GetFtpPath(fileUpRsp);
            if (tp.CurrenteachPlanInfo == null || string.IsNullOrEmpty(tp.CurrenteachPlanInfo.teachingPlanId))
            {
                AddTeachingPlanReq AddTeachingPlanReq = new AddTeachingPlanReq
                {
                    teachingPlan = CreateTeachReq(tp.CurLessonPackage)
                };
                AddTeachingPlanReq.teachingPlan.fileUrl = fileUrl;
                AddTeachPlan(AddTeachingPlanReq);
            }
            else
            {
                ModifyTeachingPlanReq ModifyTeacherPlanReq = new ModifyTeachingPlanReq()
                {
                    teachingPlan = CreateTeachReq(tp.CurLessonPackage)
                };
                ModifyTeacherPlanReq.teachingPlan.teachingPlanId = tp.CurrenteachPlanInfo.teachingPlanId;
                ModifyTeacherPlanReq.teachingPlan.fileUrl = fileUrl;
                ModifyTeacherPlan(ModifyTeacherPlanReq);
            }
        }


        /// <summary>
        /// Returns the value of the first entry in the response's successful-files dictionary. It
        /// returns an empty string when there is no entry or when reading it throws.
        /// </summary>
        static string GetFtpPath(FileUpRsp fileUpRsp)
        {
            try
            {
                if (fileUpRsp == null || fileUpRsp.succFiles == null || fileUpRsp.succFiles.Count == 0)
                {
                    return String.Empty;
                }
                IDictionaryEnumerator enumerator = fileUpRsp.succFiles.GetEnumerator();
                enumerator.MoveNext();
                return enumerator.Entry.Value.ToString();
            }
            catch (Exception )
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Builds plan fields from the lesson package, and a null package yields an empty plan.
        /// When the package has no section, the first section of the logged-in user is used. The
        /// title is the localized teaching-plan label, a hyphen and the prepare log's name, and it
        /// doubles as the file name. Both timestamps use the current local time as yyyy-MM-dd
        /// HH:mm:ss.
        /// </summary>
        private TeachingPlanInfo CreateTeachReq(LessonPackageInfo LessonPackageInfo)
        {
            TeachingPlanInfo teachingPlanInfo = new TeachingPlanInfo();
            if (LessonPackageInfo == null)
            {
                return teachingPlanInfo;
            }

            string sectionId = LessonPackageInfo.schoolSection == null
                ? string.Empty
                : LessonPackageInfo.schoolSection;
            if (string.IsNullOrEmpty(sectionId))
            {
                List<RalmeNix.JsonModel.Other.PrepareLogin.Section> sectionList =
                           ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.sectionList;
                if (sectionList != null && sectionList.Count > 0)
                {
                    sectionId = sectionList[0].sectionId;
                }
            }
            teachingPlanInfo.shareRange = LessonPackageInfo.shareRange;
            teachingPlanInfo.title = LanguageFactory.LanguageKeys.GlobalLanguage_TeachingPlan + "-" + LessonPackageInfo.prepareLog.name;
            teachingPlanInfo.fileName = teachingPlanInfo.title;
            teachingPlanInfo.teachingtype = "0";
            teachingPlanInfo.bookId = LessonPackageInfo.bookId;
            teachingPlanInfo.schoolSection = sectionId;
            teachingPlanInfo.subjectId = LessonPackageInfo.subjectId;
            teachingPlanInfo.gradeId = LessonPackageInfo.gradeId;
            teachingPlanInfo.termId = LessonPackageInfo.termId;
            teachingPlanInfo.catalogId = LessonPackageInfo.catalogId;
            teachingPlanInfo.createDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            teachingPlanInfo.lastModifyTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            teachingPlanInfo.courseHourId = LessonPackageInfo.lessonPackageId;
            teachingPlanInfo.coursewareId = LessonPackageInfo.prepareLog.preparelogId;
            teachingPlanInfo.createUserId = LessonPackageInfo.createUserId;
            teachingPlanInfo.createUserName = LessonPackageInfo.createUserName;

            return teachingPlanInfo;
        }

        /// <summary>
        /// Sends the add request asynchronously. On failure it logs the server message and any
        /// exception, and shows the server message if a response came back. On success it shows a
        /// popup and broadcasts MSG_NEWPLANSUCCESS with a summary plan built from the returned id
        /// and the request's fields.
        /// </summary>
        private void AddTeachPlan(AddTeachingPlanReq req)
        {
            BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<AddTeachingPlanReq, AddTeachingPlanResp>().GetJsonData(req,
                delegate (bool isSuccess, AddTeachingPlanResp resp, Exception arg3)
                {
                    if (!isSuccess)
                    {
                        if (resp != null && resp.serverResult.resultCode != 0)
                        {
                            Log.Write(Log.LogType.Error, "新增教案出错!", "AddTeachingPlanReq err",
                                resp.serverResult.resultMessage);
                        }
                        if (arg3 != null)
                        {
                            Log.Write(Log.LogType.Error, "异常了!", "AddTeachingPlanReq err",
                                arg3.ToString());
                        }
                        if (resp != null)
                        {
                            MsgBoxService.ShowMsg(resp.serverResult.resultMessage, "", UIResources.Enums.ShowModes.OkShow);
                        }
                        return;
                    }
                    MsgBoxService.ShowPopupMsg("保存成功", LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                    IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
                    var data = new TeachingPlanInfo()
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
                    messangerService.GetMessanger().NotifyColleagues(TeacherPlanMsg.MSG_NEWPLANSUCCESS, data);
                }, true);
        }

        /// <summary>
        /// Follows the AddTeachPlan flow for a modify request, except that failures are only logged
        /// and no popup appears on success. The broadcast uses the same MSG_NEWPLANSUCCESS message.
        /// </summary>
        private void ModifyTeacherPlan(ModifyTeachingPlanReq req)
        {
            BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<ModifyTeachingPlanReq, ModifyTeachingPlanResp>().GetJsonData(req,
                delegate (bool isSuccess, ModifyTeachingPlanResp resp, Exception arg3)
                {
                    if (!isSuccess)
                    {
                        if (resp != null && resp.serverResult.resultCode != 0)
                        {
                            Log.Write(Log.LogType.Error, "修改教案出错!",
                                "ModifyTeachingPlanReq err",
                                resp.serverResult.resultMessage);
                        }
                        if (arg3 != null)
                        {
                            Log.Write(Log.LogType.Error, "异常了!",
                                "ModifyTeachingPlanReq err",
                                arg3.ToString());
                        }
                        return;
                    }

                    IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
                    var data = new TeachingPlanInfo()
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
                    messangerService.GetMessanger().NotifyColleagues(TeacherPlanMsg.MSG_NEWPLANSUCCESS, data);
                }, true);
        }
    }
}
