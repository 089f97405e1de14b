/*
 * Opens PowerPoint courseware from lesson packages or from teaching-activity resource lists, and
 * sends the teacher's edits back to the server. An open builds a server URI and a local cache
 * path, and refuses any path already held in the static curOpenFile list. It reuses a cached copy
 * whose MD5 matches and otherwise downloads the file, after which OnDownloadComplete runs
 * DrmUnpackaged before the office document service opens it. When that service reports on a
 * watched document, OnEmployChange waits for the file to be released and compares its MD5 with the
 * stored baseline; a changed file is uploaded synchronously, followed by a preparation-log update
 * request. The static IsProgressing flag blocks new opens while an upload runs, and static helpers
 * also delete courseware after a confirmation dialog and queue a background download.
 */
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessCommon;
using AddinService.Interface.BusinessFramework;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.ActivitieResourceList;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.LessonPackage;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.PrepareLog.UpdatePreparelogInfo;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.LaunchMVVM.Model;
using MelroRex.LaunchUtils;
using RalmeNix.PrepareCenter.Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using RalmeNix.PrepareCenter.Models;

namespace RalmeNix.PrepareCenter.Utils
{
    public class PptHelper
    {
        /// <summary>
        /// Each instance takes its own office document service from the factory, and documents
        /// opened through this instance report back to OnEmployChange through it.
        /// </summary>
        private IOfficeDocService _officeDocService = BusinessFactory.GetInstance().GetOfficeDocService();
        /// <summary>
        /// Set only by the activity-resource overload of OpenPPT. OnEmployChange uses it to show
        /// and hide upload progress; if that overload was never called on this instance it is null
        /// and no progress is shown.
        /// </summary>
        private OutdatedCourseRecord currentCourseTaskRecordInfo;

        /// <summary>
        /// Points at OnEmployChange and is passed to every OpenDoc call, so all documents this
        /// instance opens share one watch handler that filters by path.
        /// </summary>
        private readonly Action<string, object, ReturnVal, bool> _callback;

        /// <summary>
        /// Static, so an upload started by any instance blocks opening on all instances until
        /// OnEmployChange clears it on the dispatcher thread.
        /// </summary>
        private static bool IsProgressing;

        /// <summary>
        /// Static list of PptLocalFilePath values (the downloaded path, before any .dcf suffix is
        /// stripped) that are open or being prepared; a second open of the same path is refused
        /// until its entry is removed.
        /// </summary>
        private static List<string> curOpenFile = new List<string>();
        /// <summary>
        /// Every constructed instance adds its service here, and OnEmployChange removes it once its
        /// document watch ends.
        /// </summary>
        private static List<IOfficeDocService> list = new List<IOfficeDocService>();

        public PptHelper()
        {
            list.Add(_officeDocService);
            _callback = OnEmployChange;
        }



        /// <summary>
        /// 打开课件包中的ppt课件
        /// </summary>
        /// <param name="package"></param>
        /// <param name="resourceInfo"></param>
        public void OpenPPT(LessonPackageInfo package, LessonResourceInfo resourceInfo)
        {
            if (resourceInfo == null)
                return;

            // Opening needs the server, so in offline mode the user gets a prompt and nothing else
            // happens.
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowPopup);
                return;
            }

            // While any instance is uploading edits, no new document may be opened.
            if (IsProgressing)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OfficeIsProgressingWait, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            // Example: a stored path a\b\c.ppt.dcf becomes a/b/c.ppt.dcf and, being relative, gets
            // ServerUriService.ApacheUrl prepended; fileName is then c.ppt.dcf, PptLocalFilePath
            // ends in Preparelog\c.ppt.dcf and OpenPptLocalFilePath in Preparelog\c.ppt.
            string fileUri = resourceInfo.file.filePath.Replace('\\', '/');

            // The prefix is added only for relative paths; a path that already starts with the
            // Apache base URL, or with the form returned by Remove80Port, is left as it is.
            if (!UriHelper.IsAbsoluteUri(resourceInfo.file.filePath) &&
                !resourceInfo.file.filePath.StartsWith(ServerUriService.ApacheUrl) &&
                !resourceInfo.file.filePath.StartsWith(ServerUriService.Remove80Port(ServerUriService.ApacheUrl)))
            {
                fileUri = (ServerUriService.ApacheUrl + fileUri);
            }

            // Everything after the last slash is the file name; with no slash, LastIndexOf gives
            // -1 and the whole string is used.
            int lastPoint = fileUri.LastIndexOf('/');
            string fileName = fileUri.Substring(lastPoint + 1);

            // All courseware shares one cache folder keyed by file name, so two resources with the
            // same file name map to the same local path and count as the same open file.
            string localPath = SystemConstValue.DATA_PATH + "\\Preparelog\\" + fileName;


            // Package opens fill the ...2 properties and the activity overload fills the other
            // pair; later code tells them apart by checking PptInfo for null.
            var packagePptInfo = new LessonPackagePptInfo();
            packagePptInfo.LessonPackageInfo2 = package;
            packagePptInfo.PptInfo2 = resourceInfo;
            packagePptInfo.PptLocalFilePath = localPath;
            packagePptInfo.OpenPptLocalFilePath = GetLocalPath(localPath);

            // The check and the add happen before any download, so the entry also covers a
            // download still in progress; the failure paths in OnDownloadComplete remove it again.
            if (curOpenFile.Contains(packagePptInfo.PptLocalFilePath))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_CloseOfficeDocFirst, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            else
            {
                curOpenFile.Add(packagePptInfo.PptLocalFilePath);
            }

            // A file for which FileUtils.IsEmploy returns true is opened as it is. Otherwise it is
            // kept only if its MD5 equals the resource's fileMd5; if not, both the open copy and
            // the downloaded copy are deleted and the file is fetched again.
            var needDown = true;
            if (FileUtils.Exists(packagePptInfo.OpenPptLocalFilePath))
            {
                if (FileUtils.IsEmploy(packagePptInfo.OpenPptLocalFilePath))
                {
                    needDown = false;
                }
                else
                {
                    string tempMd5 = FileUtils.GetMd5HashFromFile(packagePptInfo.OpenPptLocalFilePath);

                    // After a decryption, DrmUnpackaged overwrites fileMd5 with the decrypted
                    // file's hash, so a cached decrypted copy matches here on a later open of the
                    // same resource object.
                    if (resourceInfo.file.fileMd5.Equals(tempMd5))
                    {
                        needDown = false;
                    }
                    else
                    {
                        FileUtils.DeleteFile(packagePptInfo.OpenPptLocalFilePath);
                        if (FileUtils.Exists(localPath))
                        {
                            FileUtils.DeleteFile(localPath);
                        }
                    }
                }
            }


            if (!needDown)
            {
                // packagePptInfo is the tag that comes back to OnEmployChange as its second
                // argument.
                _officeDocService.OpenDoc(packagePptInfo.OpenPptLocalFilePath, packagePptInfo, _callback, false);
            }
            else
            {
                // packagePptInfo is attached as the tag and handed back to OnDownloadComplete,
                // which decrypts and then opens the file.
                var isOutCall = BusinessFactory.GetInstance().GetDownloadService().DownFileAttachTag(fileUri, localPath, packagePptInfo, OnDownloadComplete);

                if (!isOutCall)
                {
                    Log.Write(Log.LogType.Debug, "PPT下载出错");
                }
            }
        }

        /// <summary>
        /// 打开ppt课件
        /// </summary>
        /// <param name="currentResourceInfo">打开ppt课件对应教学活动准备资源列表内容</param>
        /// <param name="currentCourseTaskRecordInfo">教学活动准备资源列表中的ppt课件元素</param>
        public void OpenPPT(ActivitieResourceInfo currentResourceInfo, OutdatedCourseRecord currentCourseTaskRecordInfo)
        {
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowPopup);
                return;
            }

            if (IsProgressing)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OfficeIsProgressingWait, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }

            // Unlike the package overload, the null check runs after the offline and progress
            // prompts.
            if (currentResourceInfo == null || currentCourseTaskRecordInfo == null)
                return;

            string fileUri = currentCourseTaskRecordInfo.filePath.Replace('\\', '/');
            if (!UriHelper.IsAbsoluteUri(currentCourseTaskRecordInfo.filePath) &&
                !currentCourseTaskRecordInfo.filePath.StartsWith(ServerUriService.ApacheUrl) &&
                !currentCourseTaskRecordInfo.filePath.StartsWith(ServerUriService.Remove80Port(ServerUriService.ApacheUrl)))
            {
                fileUri = (ServerUriService.ApacheUrl + fileUri);
            }

            int lastPoint = fileUri.LastIndexOf('/');
            string fileName = fileUri.Substring(lastPoint + 1);

            string localPath = SystemConstValue.DATA_PATH + "\\Preparelog\\" + fileName;


            var packagePptInfo = new LessonPackagePptInfo();
            // Kept for OnEmployChange's progress display; a later call on the same instance
            // replaces it.
            this.currentCourseTaskRecordInfo = currentCourseTaskRecordInfo;
            packagePptInfo.LessonPackageInfo = currentResourceInfo;
            packagePptInfo.PptInfo = currentCourseTaskRecordInfo;
            packagePptInfo.PptLocalFilePath = localPath;
            packagePptInfo.OpenPptLocalFilePath = GetLocalPath(localPath);

            if (curOpenFile.Contains(packagePptInfo.PptLocalFilePath))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_CloseOfficeDocFirst, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            else
            {
                curOpenFile.Add(packagePptInfo.PptLocalFilePath);
            }

            var needDown = true;
            if (FileUtils.Exists(packagePptInfo.OpenPptLocalFilePath))
            {
                if (FileUtils.IsEmploy(packagePptInfo.OpenPptLocalFilePath))
                {
                    needDown = false;
                }
                else
                {
                    string tempMd5 = FileUtils.GetMd5HashFromFile(packagePptInfo.OpenPptLocalFilePath);

                    // fileMd5 is null-checked here, and a null baseline forces the cached copy to
                    // be deleted and downloaded again.
                    if (packagePptInfo.PptInfo != null && packagePptInfo.PptInfo.fileMd5 != null && packagePptInfo.PptInfo.fileMd5.Equals(tempMd5))
                    {
                        needDown = false;
                    }
                    else
                    {
                        FileUtils.DeleteFile(packagePptInfo.OpenPptLocalFilePath);
                        if(FileUtils.Exists(localPath))
                        {
                            FileUtils.DeleteFile(localPath);
                        }
                    }
                }
            }

            if(!needDown)
            {
                _officeDocService.OpenDoc(packagePptInfo.OpenPptLocalFilePath, packagePptInfo, _callback, false);
            }
            else
            {
                var isOutCall = BusinessFactory.GetInstance().GetDownloadService().DownFileAttachTag(fileUri, localPath, packagePptInfo, OnDownloadComplete);

                // The download error is logged only when the record has a courseRecordId.
                if (!isOutCall && !string.IsNullOrEmpty(currentCourseTaskRecordInfo.courseRecordId))
                {
                    string debugStr = string.Format("打开ppt课件（pk:{0},ppt:{1}）,文件下载错误,s:{2},l:{3}", currentResourceInfo.resourcesId, currentCourseTaskRecordInfo.courseRecordId, fileUri, fileUri);
                    Log.Write(Log.LogType.Debug, debugStr, "PPT下载出错");
                }
            }
        }

        /// <summary>
        /// Download callback: o is the tag passed to DownFileAttachTag, and anything else is
        /// ignored. When the download or the decryption fails, the path is removed from curOpenFile
        /// so the same file can be opened again; on success the file is opened with the shared
        /// watch callback.
        /// </summary>
        private void OnDownloadComplete(object o, bool isSuccess, string arg3, object arg4)
        {
            if (!(o is LessonPackagePptInfo))
            {
                return;
            }

            var pptInfo = o as LessonPackagePptInfo;

            // Which pair is filled depends on the OpenPPT overload: the activity overload sets
            // LessonPackageInfo and PptInfo, the package overload sets the ...2 pair. These ids
            // are used only in log text.
            string pk = pptInfo.LessonPackageInfo != null ? pptInfo.LessonPackageInfo.resourcesId : pptInfo.LessonPackageInfo2.lessonPackageId;
            string record = pptInfo.PptInfo != null ? pptInfo.PptInfo.courseRecordId : pptInfo.PptInfo2.resourceId;

            if (!isSuccess)
            {
                curOpenFile.Remove(pptInfo.PptLocalFilePath);

                string debugStr = string.Format("打开ppt课件（pk:{0},ppt:{1}）,文件下载错误,l:{2}", pk, record, pptInfo.PptLocalFilePath);
                Log.Write(Log.LogType.Debug, debugStr, "PPT下载出错");

                return;
            }

            var unPackagedBool = DrmUnpackaged(pptInfo);
            if (!unPackagedBool)
            {
                curOpenFile.Remove(pptInfo.PptLocalFilePath);

                string debugStr = string.Format("打开ppt课件（pk:{0},ppt:{1}）,文件解密错误,l:{2}", pk, record, pptInfo.PptLocalFilePath);
                Log.Write(Log.LogType.Debug, debugStr, "PPT解密出错");

                return;
            }

            _officeDocService.OpenDoc(pptInfo.OpenPptLocalFilePath, o, _callback, false);
        }

        /// <summary>
        /// Decrypts PptLocalFilePath into OpenPptLocalFilePath only when the resource is marked
        /// encrypted and has a content key. The MD5 of the decrypted file becomes the baseline that
        /// OnEmployChange compares against to detect edits. The result is false only when decryption
        /// fails, so an unencrypted file opens directly.
        /// </summary>
        private bool DrmUnpackaged(LessonPackagePptInfo pptInfo)
        {
            LessonPackagePptInfo packagePptInfo = pptInfo;

            // For activity opens the LessonResourceInfo comes from PptInfo.primaryObject; if that
            // is not a LessonResourceInfo the cast gives null and no decryption is attempted.
            LessonResourceInfo pptInfoResourceInfo2 = pptInfo.PptInfo != null ? packagePptInfo.PptInfo.primaryObject as LessonResourceInfo : packagePptInfo.PptInfo2;

            if ((pptInfoResourceInfo2 != null) && (pptInfoResourceInfo2.isEncrypt == EnumUtils.EnumToString(EncryptStateEnum.TypeEncrypted)) &&
                !string.IsNullOrEmpty(pptInfoResourceInfo2.contentKey))
            {
                if (BusinessFactory.GetInstance().GetDrmService().DrmUnpackaged(pptInfo.PptLocalFilePath, pptInfo.OpenPptLocalFilePath, pptInfoResourceInfo2.contentKey))
                {
                    if (pptInfo.PptInfo != null)
                    {
                        // The baseline is written where the open check and OnEmployChange read it:
                        // PptInfo.fileMd5 for activity opens, PptInfo2.file.fileMd5 for package
                        // opens.
                        pptInfo.PptInfo.fileMd5 = FileUtils.GetMd5HashFromFile(pptInfo.OpenPptLocalFilePath);
                    }
                    else
                    {
                        packagePptInfo.PptInfo2.file.fileMd5 = FileUtils.GetMd5HashFromFile(pptInfo.OpenPptLocalFilePath);
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 截取本地后缀
        /// </summary>
        /// <returns></returns>
        private string GetLocalPath(string sourceFilePath)
        {
            // A null or empty path gives an empty string.
            if (string.IsNullOrEmpty(sourceFilePath))
                return "";
            // The comparison lowercases the path, so .DCF is stripped as well. For x.ppt.dcf the
            // result is x.ppt, and any other name is returned unchanged, which makes both stored
            // paths equal.
            if (sourceFilePath.ToLower().EndsWith(".dcf"))
                return sourceFilePath.Substring(0, sourceFilePath.Length - ".dcf".Length);
            else
                return sourceFilePath;
        }

        /// <summary>
        /// Watch callback from the office document service: s is the watched path, o the tag given
        /// to OpenDoc, and isSameLastModify a flag supplied by the service. Every branch after the
        /// path filter removes the curOpenFile entry, whether or not an upload happens.
        /// </summary>
        private void OnEmployChange(string s, object o, ReturnVal isOk, bool isSameLastModify)
        {
            if (!(o is LessonPackagePptInfo))
            {
                return;
            }

            var packagePptInfo = o as LessonPackagePptInfo;

            // One callback serves every document of this instance, so calls for other paths are
            // ignored.
            if (packagePptInfo.OpenPptLocalFilePath != s)
            {
                return;
            }

            // The watch ends here, so each open produces at most one upload. Afterwards this
            // instance's service is unregistered but kept, so a later open can use it again.
            _officeDocService.FreeWatchDoc(packagePptInfo.OpenPptLocalFilePath);
            if (list.Contains(_officeDocService))
            {
                list.Remove(_officeDocService);
            }

            // Operator precedence groups this as (PptInfo set and isNeedSave false) or (PptInfo2
            // set and isNeedSave false); in either case nothing is uploaded.
            if (packagePptInfo.PptInfo != null && !packagePptInfo.PptInfo.isNeedSave || packagePptInfo.PptInfo2 != null && !packagePptInfo.PptInfo2.isNeedSave)
            {
                curOpenFile.Remove(packagePptInfo.PptLocalFilePath);
                Log.Write(Log.LogType.Info, "isNeedSave");
                return;
            }

            // Cleared before the upload, so a repeated callback for the same object takes the
            // early return above.
            if (packagePptInfo.PptInfo != null)
            {
                packagePptInfo.PptInfo.isNeedSave = false;
            }
            else
            {
                packagePptInfo.PptInfo2.isNeedSave = false;
            }

            // Polls FileUtils.IsEmploy on the downloaded path up to 48 times (i from 2 to 49),
            // about 100 ms apart, and stops once it returns false; i below 50 means the loop ended
            // early.
            int i;
            for (i = 2; i < 50; i++)
            {
                if (!FileUtils.IsEmploy(packagePptInfo.PptLocalFilePath))
                {
                    break;
                }

                Log.Write(Log.LogType.Info, "FileUtils.IsEmploy=false");
                System.Threading.Thread.CurrentThread.Join(100);
            }
            if (i < 50)
            {
                Log.Write(Log.LogType.Info, "FileUtils.IsEmploy=true" + ":" + i);
            }


            /**
             如果MD5相同则文件未修改，取消更新，或者如果ppt的状态为确定保存（isNeedSave为false）也取消更新
             **/
            var tempMd5 = FileUtils.GetMd5HashFromFile(packagePptInfo.OpenPptLocalFilePath);
            // The baseline is the MD5 recorded by the cache check or by DrmUnpackaged. An equal
            // hash means the content did not change, and no upload happens.
            var resourcesMd5 = packagePptInfo.PptInfo != null ? packagePptInfo.PptInfo.fileMd5 : packagePptInfo.PptInfo2.file.fileMd5;
            if (string.Equals(resourcesMd5, tempMd5))
            {
                curOpenFile.Remove(packagePptInfo.PptLocalFilePath);
                Log.Write(Log.LogType.Info, "tempMd5");
                return;
            }

            // Even with a different hash, a true isSameLastModify from the service ends the
            // handler without an upload.
            if (isSameLastModify)
            {
                curOpenFile.Remove(packagePptInfo.PptLocalFilePath);
                Log.Write(Log.LogType.Info, "isSameLastModify");
                return;
            }

            string tempUri = packagePptInfo.PptInfo != null ? packagePptInfo.PptInfo.filePath : packagePptInfo.PptInfo2.file.filePath;
            string tempString = string.Format("###   packagePptInfo.PptInfo:fileMd5='{0}',path='{1}'  local:md5='{2}',path='{3}'",
                                            resourcesMd5,tempUri, tempMd5, packagePptInfo.OpenPptLocalFilePath);
            Log.Write(Log.LogType.Info, tempString);

            // Shared flags are changed on the dispatcher thread. From here until the upload ends,
            // OpenPPT on any instance shows the wait prompt.
            DispatcherUtils.Invoke(() =>
            {
                IsProgressing = true;
                if (currentCourseTaskRecordInfo != null)
                {
                    currentCourseTaskRecordInfo.IsShowProcess = true;
                }
            });


            /**
             文件解除占用操作，最多等待9秒
             **/
            for (i = 2; i < 90; i++)
            {
                // Up to 88 tries about 100 ms apart, roughly 8.8 seconds, waiting until
                // FileUtils.IsCanRead succeeds on the open copy.
                if (FileUtils.IsCanRead(packagePptInfo.OpenPptLocalFilePath))
                {
                    break;
                }

                System.Threading.Thread.CurrentThread.Join(100);
            }

            // Checked again after the loop because the loop exits the same way on success and on
            // timeout. A still-unreadable file aborts the upload and clears the curOpenFile entry
            // and both progress flags.
            if (!FileUtils.IsCanRead(packagePptInfo.OpenPptLocalFilePath))
            {
                Log.Write(Log.LogType.Info, "文件被占用");
                curOpenFile.Remove(packagePptInfo.PptLocalFilePath);
                DispatcherUtils.Invoke(() =>
                {
                    IsProgressing = false;
                    if (currentCourseTaskRecordInfo != null)
                    {
                        currentCourseTaskRecordInfo.IsShowProcess = false;
                    }
                });
                return;
            }

            /**
             文件上传操作
             **/
            var uploadService = BusinessFactory.GetInstance().GetUpLoadService();
            // Progress values reach the record's Process property through the dispatcher; nothing
            // is shown when currentCourseTaskRecordInfo is null.
            uploadService.OnDataProcess += (float dataProcess, long currentSize, long fileSize) =>
            {
                DispatcherUtils.Invoke(() =>
                {
                    if(currentCourseTaskRecordInfo!=null)
                    {
                        currentCourseTaskRecordInfo.Process = dataProcess;
                    }
                });
            };

            FileUpRsp fileUpRsp;
            string lessonPackageId = packagePptInfo.LessonPackageInfo != null ? packagePptInfo.LessonPackageInfo.resourcesId : packagePptInfo.LessonPackageInfo2.lessonPackageId;
            string courseRecordId = packagePptInfo.PptInfo != null ? packagePptInfo.PptInfo.courseRecordId : packagePptInfo.PptInfo2.resourceId;
            // UpFileSync blocks until the upload ends and fills fileUpRsp. The curOpenFile entry
            // and the progress flags are cleared right after it, whatever the result.
            bool bo = uploadService.UpFileSync(ServerUriService.HttpUploadPath, packagePptInfo.OpenPptLocalFilePath, out fileUpRsp);
            curOpenFile.Remove(packagePptInfo.PptLocalFilePath);

            DispatcherUtils.Invoke(() =>
            {
                IsProgressing = false;
                if(currentCourseTaskRecordInfo!=null)
                {
                    currentCourseTaskRecordInfo.IsShowProcess = false;
                }
            });

            if (!bo)
            {
                var debugStr = string.Format("打开ppt课件（pk:{0},ppt:{1}）,文件上传错误,l:{2}",lessonPackageId, courseRecordId, packagePptInfo.PptLocalFilePath);
                Log.Write(Log.LogType.Debug, debugStr, "PPT上传出错");
 
                return;
            }

            // The request builder needs the underlying LessonPackageInfo and LessonResourceInfo;
            // for activity opens they come from primaryObject casts and are null when a cast
            // fails.
            var lessonPackageInfo = packagePptInfo.LessonPackageInfo != null ? packagePptInfo.LessonPackageInfo.primaryObject as LessonPackageInfo : packagePptInfo.LessonPackageInfo2;
            var lessonResourceInfo = packagePptInfo.PptInfo != null ? packagePptInfo.PptInfo.primaryObject as LessonResourceInfo : packagePptInfo.PptInfo2;

            // The uploaded hash becomes the new baseline, so a later callback or reopen with
            // unchanged content skips the upload.
            if (packagePptInfo.PptInfo != null)
            {
                packagePptInfo.PptInfo.fileMd5 = tempMd5;
            }
            else
            {
                packagePptInfo.PptInfo2.file.fileMd5 = tempMd5;
            }

            // The server-side value from the upload reply is sent as pptUrl; it is empty when the
            // reply has no entries.
            string ftpPath = GetFtpPath(fileUpRsp);

            var reqUpdatePreparelogInfo = BuildUpdatePreparelogInfoReq(PptOperateTypeEnum.Update, lessonPackageInfo, lessonResourceInfo, tempMd5, ftpPath);

            // catalogId is set only when the package carries one.
            if (lessonPackageInfo != null && lessonPackageInfo.catalogId != null)
            {
                reqUpdatePreparelogInfo.catalogId = lessonPackageInfo.catalogId;
            }

            // A failed call is only logged. On success it submits a TeacherEditLessonPackagePPT
            // usage record, setting actionType on its first list entry, and then broadcasts
            // MSG_REFUSHRECATALOG asynchronously on the dispatcher.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdatePreparelogInfoReq, UpdatePreparelogInfoResp>().GetJsonData(reqUpdatePreparelogInfo, (b, resp, arg3) =>
            {
                if (!b)
                {
                    if (resp != null && resp.serverResult.resultCode != 0)
                    {
                        Log.Write(Log.LogType.Debug, "ppt保存后课件信息更新出错!" + resp.serverResult.resultMessage, "UpdatePreparelogInfoReq");
                    }
                    if (arg3 != null)
                    {
                        Log.Write(Log.LogType.Debug, "异常了!", "UpdatePreparelogInfoReq err", arg3.ToString());
                    }
                    return;
                }

              
                var recordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                var studentPackageRecordReq = recordCommonService.GetReq(RecordCommonType.TeacherEditLessonPackagePPT) as SubmitUseRecordCommonReq;
                studentPackageRecordReq.useRecordList[0].actionType = "4";
                recordCommonService.SubmitRecordCommon(RecordCommonType.TeacherEditLessonPackagePPT, studentPackageRecordReq);

                DispatcherUtils.BeginInvoke(() =>
                {
                    CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRECATALOG);
                });

            }, true);
        }

        /// <summary>
        /// Shared between the activity DeletePPT overload and DeletePPTCallBack, where true selects
        /// the delete-success message and both outcomes reset it to false. The local-package
        /// overload also sets it, but its own callback does not read it.
        /// </summary>
        public static bool _isMyPPT = false;

        /// <summary>
        /// 删除ppt课件
        /// </summary>
        /// <param name="currentResourceInfo"></param>
        /// <param name="currentCourseTaskRecordInfo"></param>
        public static void DeletePPT(ActivitieResourceInfo currentResourceInfo, OutdatedCourseRecord currentCourseTaskRecordInfo)
        {
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse, UIResources.Enums.MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowPopup);
            }
            else
            {
                // Any dialog result other than Cancel goes ahead with the deletion.
                if (MsgBoxService.ShowMsg(string.Format(LanguageFactory.LanguageKeys.PrepareCenter_DeletePPT, currentCourseTaskRecordInfo.courseRecordName), UIResources.Enums.MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowPopup) != UIResources.Enums.MsgResult.Cancel)
                {
                    var lessonPackageInfo = currentResourceInfo.primaryObject as LessonPackageInfo;
                    var lessonResourceInfo = currentCourseTaskRecordInfo.primaryObject as LessonResourceInfo;
                    // Builds an update request with the Delete operation type and no MD5 or URL;
                    // isMyLessonPackage is "1" only when the package's createUserId equals the
                    // logged-in account.
                    var req = BuildUpdatePreparelogInfoReq(PptOperateTypeEnum.Delete, lessonPackageInfo, lessonResourceInfo);

                    req.catalogId = lessonPackageInfo.catalogId;

                    // For the user's own package, the entry is removed from the displayed list on
                    // the UI thread before the server answers, and the flag selects the
                    // delete-success message; otherwise the list is not touched here and the
                    // callback shows the SuccessSaveAs message.
                    if (req.isMyLessonPackage == "1")
                    {
                        _isMyPPT = true;
                        DispatcherUtils.Invoke(() =>
                        {
                            currentResourceInfo.courseRecordOfTeacherList.Remove(currentCourseTaskRecordInfo);
                        });
                    }
                    BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdatePreparelogInfoReq, UpdatePreparelogInfoResp>().GetJsonData(req, DeletePPTCallBack, true);
                }
            }
        }

        /// <summary>
        /// Deletes an attachment of a local lesson package model. After confirmation it removes the
        /// attachment and its resource from the local lists on the UI thread, then sends a
        /// RemovePPTBookContent request with the resource and package ids. A failed request is only
        /// logged, and the removed items stay removed; success shows a popup and runs callBack if
        /// one was given.
        /// </summary>
        public static void DeletePPT(LocalLessonPackageModel lessonPackage, LocalLessonPackageAttachment attachment, Action callBack)
        {
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse, UIResources.Enums.MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowPopup);
            }
            else
            {
                if (MsgBoxService.ShowMsg(string.Format(LanguageFactory.LanguageKeys.PrepareCenter_DeletePPT, attachment.courseRecordName), UIResources.Enums.MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowPopup) != UIResources.Enums.MsgResult.Cancel)
                {
                    var lessonPackageInfo = lessonPackage.PrimaryObject as LessonPackageInfo;
                    var lessonResourceInfo = attachment.PrimaryObject as LessonResourceInfo;
                    var req = new JsonModel.LessonPackage.RemovePPTBookContent.RemovePPTBookContentReq { pptBookId = lessonResourceInfo.resourceId, lessonPackageId = lessonPackageInfo.lessonPackageId };
                    _isMyPPT = true;
                    DispatcherUtils.Invoke(() =>
                    {
                        lessonPackage.courseRecordOfTeacherList.Remove(attachment);
                        lessonPackageInfo.resourceList.Remove(lessonResourceInfo);
                        lessonPackage.PrimaryObject = lessonPackageInfo;
                    });

                    BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<JsonModel.LessonPackage.RemovePPTBookContent.RemovePPTBookContentReq, JsonModel.LessonPackage.RemovePPTBookContent.RemovePPTBookContentResp>().GetJsonData(req, (isSucceed, resp, exception) =>
                    {
                        if (!isSucceed)
                        {
                            if (exception != null)
                            {
                                Log.Write(Log.LogType.Debug, "删除ppt，异常了！", exception.ToString());
                            }

                            if (resp != null && resp.serverResult.resultCode != 0)
                            {
                                Log.Write(Log.LogType.Debug, "删除ppt", resp.serverResult.resultMessage);
                            }
                        }
                        else
                        {
                            MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_DeletePPTSuccess, true);
                            if (callBack != null)
                            {
                                callBack();
                            }
                        }
                    }, true);
                }
            }
        }

        /// <summary>
        /// Result handler for the delete request. On failure, when a response exists, its
        /// resultMessage is logged and shown as a warning, and any exception is logged. On success
        /// the message shown depends on _isMyPPT and the catalog refresh is broadcast
        /// asynchronously; _isMyPPT is reset on both paths.
        /// </summary>
        private static void DeletePPTCallBack(bool isSucceed, UpdatePreparelogInfoResp resp, Exception exception)
        {
            if (!isSucceed)
            {
                if (resp != null && resp.serverResult.resultMessage != "0")
                {
                    Log.Write(Log.LogType.Debug, "删除ppt错误", resp.serverResult.resultMessage);
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage, LanguageFactory.LanguageKeys.GlobalLanguage_Warning, UIResources.Enums.ShowModes.ShowPopup);
                }
                if (exception != null)
                {
                    Log.Write(Log.LogType.Debug, "删除ppt错误,异常了！", exception.ToString());
                }
                _isMyPPT = false;
            }
            else
            {
                if (_isMyPPT)
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_DeletePPTSuccess, true);
                }
                else
                {
                    MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SuccessSaveAs, true);
                }
                DispatcherUtils.BeginInvoke(() =>
                {
                   // 修改备课日志ppt节点，需要刷新目录，所以请求目录
                   CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRECATALOG);
                });
                _isMyPPT = false;
            }
        }


        /// <summary>
        /// 继续下载
        /// </summary>
        /// <param name="pptResource"></param>
        public static void DownloadPPT(LessonResourceInfo pptResource)
        {
            // Does not download anything itself: it builds a ResourceInfo and broadcasts
            // MSG_ADDLOCALDOWNLOADTASK, and the listener for that message carries out the
            // download.
            if (ContextService.AddInDataCtx.RunType == RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.ShowPopup);
                return;
            }

            if (pptResource == null)
            {
                return;
            }

            if (pptResource.file == null)
            {
                return;
            }

            // The resource id fills both Id and No.
            var model = new AddinService.Model.Resource.ResourceInfo();
            model.Id = pptResource.resourceId;
            model.No = pptResource.resourceId;
            model.Title = pptResource.resourceName;
            // The extension comes from file.format when set; otherwise
            // FileUtils.GetFileExtNonePoint derives it from filePath. The same value then selects
            // the format type.
            var ext = string.IsNullOrEmpty(pptResource.file.format) ?
                                                   FileUtils.GetFileExtNonePoint(pptResource.file.filePath) :
                                                   pptResource.file.format;
            model.SubContentType = BusinessFactory.GetInstance().GetResourceTypeService().GetSubContentTypeByHotType(HotType.Courseware);
            model.TypeInfo = new ResourceTypeInfo();
            model.TypeInfo.FileExtension = ext;
            model.TypeInfo.TypeHot = HotType.Courseware;
            model.TypeInfo.TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(ext);
            model.UriInfo = new ResourceUriInfo();
            model.UriInfo.IsStream = false;
            model.UriInfo.RemoteUri = ServerUriService.GetServerUriByRelativePathOrFileId(pptResource.file.filePath, null);
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues<ResourceInfo>(LocalDownloadMsg.MSG_ADDLOCALDOWNLOADTASK, model);
        }

        #region 更新备课日志

        /// <summary>
        /// 获取ftp路径
        /// &lt;succFiles>
        ///   &lt;fol7fdd45f636b49fb9c67ed2390495dc4/ppt/9e57036e-d686-4f55-9893-8bc8c8ca9958.ppt>1499258464000&lt;/fol7fdd45f636b49fb9c67ed2390495dc4/ppt/9e57036e-d686-4f55-9893-8bc8c8ca9958.ppt>
        /// &lt;/succFiles>
        /// </summary>
        /// <param name="fileUpRsp"></param>
        /// <returns></returns>
        private static string GetFtpPath(FileUpRsp fileUpRsp)
        {
            // Returns the Value of the first succFiles entry as a string, read through a
            // non-generic dictionary enumerator. The result is empty for a null reply, for missing
            // or empty succFiles, and for any exception, such as an enumerator that is not an
            // IDictionaryEnumerator.
            try
            {
                if (fileUpRsp == null || fileUpRsp.succFiles == null || fileUpRsp.succFiles.Count == 0)
                {
                    return string.Empty;
                }

                var enumerator = (IDictionaryEnumerator)fileUpRsp.succFiles.GetEnumerator();

                enumerator.MoveNext();

                return enumerator.Entry.Value.ToString();
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// 构建更新备课日志请求实体
        /// </summary>
        /// <param name="operateType"></param>
        /// <param name="lessonPackageInfo"></param>
        /// <param name="lessonResourceInfo"></param>
        /// <param name="pptMD5"></param>
        /// <param name="pptUrl"></param>
        /// <returns></returns>
        private static UpdatePreparelogInfoReq BuildUpdatePreparelogInfoReq(PptOperateTypeEnum operateType, LessonPackageInfo lessonPackageInfo, LessonResourceInfo lessonResourceInfo, string pptMD5 = "", string pptUrl = "")
        {
            // Returns null unless both the package and the resource are given.
            if (lessonPackageInfo != null && lessonResourceInfo != null)
            {
                string userAccount = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                string lessonPackageCheck = "1";
                string pptCheck = "1";

                // Ownership flags are strings: "1" only when createUserId is non-empty and equals
                // the current account exactly (case-sensitive), otherwise "0".
                if (string.IsNullOrEmpty(lessonPackageInfo.createUserId) || !lessonPackageInfo.createUserId.Equals(userAccount))
                {
                    lessonPackageCheck = "0";
                }

                if (string.IsNullOrEmpty(lessonResourceInfo.createUserId) || !lessonResourceInfo.createUserId.Equals(userAccount))
                {
                    pptCheck = "0";
                }
                // The share range comes from the package, while school section, subject, term and
                // grade come from the courseware currently selected in the add-in context, not
                // from the package.
                var prepareLogInfo = new PrepareLogInfo();
                prepareLogInfo.shareRange = lessonPackageInfo.shareRange;
                prepareLogInfo.schoolSection = ContextService.AddInDataCtx.CurrentCourseware.schoolSection;
                prepareLogInfo.subjectId = ContextService.AddInDataCtx.CurrentCourseware.subjectId;
                prepareLogInfo.termId = ContextService.AddInDataCtx.CurrentCourseware.termId;
                prepareLogInfo.gradeId = ContextService.AddInDataCtx.CurrentCourseware.gradeId;
                // operateType is sent as the enum's numeric value in text form.
                return new UpdatePreparelogInfoReq
                {
                    operateType = ((int)operateType).ToString(),//更新PPT节点
                    chapterId = lessonPackageInfo.catalogId,
                    lessonPackageId = lessonPackageInfo.lessonPackageId,
                    isMyLessonPackage = lessonPackageCheck,
                    isMyPpt = pptCheck,
                    preparelogId = lessonResourceInfo.resourceId,
                    preparelogName = lessonResourceInfo.resourceName,
                    pptMD5 = pptMD5,
                    pptUrl = pptUrl,
                    prepareLogInfo = prepareLogInfo
                };
            }

            return null;
        }


        #endregion

        /// <summary>
        /// Tag object for one open: it travels through the download service and the office document
        /// service and returns to OnDownloadComplete and OnEmployChange. Each OpenPPT overload
        /// fills one pair, (LessonPackageInfo, PptInfo) or (LessonPackageInfo2, PptInfo2), and
        /// readers test PptInfo or LessonPackageInfo for null to pick it.
        /// </summary>
        private class LessonPackagePptInfo : ModelBase
        {
            private ActivitieResourceInfo _lessonPackageInfo;
            private OutdatedCourseRecord _pptInfo;
            private LessonPackageInfo _lessonPackageInfo2;
            private LessonResourceInfo _pptInfo2;

            public ActivitieResourceInfo LessonPackageInfo
            {
                get { return _lessonPackageInfo; }
                set
                {
                    _lessonPackageInfo = value;
                    RaisePropertyChanged("LessonPackageInfo");
                }
            }

            public OutdatedCourseRecord PptInfo
            {
                get { return _pptInfo; }
                set
                {
                    _pptInfo = value;
                    RaisePropertyChanged("PptInfo");
                }
            }

            public LessonPackageInfo LessonPackageInfo2
            {
                get { return _lessonPackageInfo2; }
                set
                {
                    _lessonPackageInfo2 = value;
                    RaisePropertyChanged("LessonPackageInfo2");
                }
            }

            public LessonResourceInfo PptInfo2
            {
                get { return _pptInfo2; }
                set
                {
                    _pptInfo2 = value;
                    RaisePropertyChanged("PptInfo2");
                }
            }

            /// <summary>
            /// The two paths differ only when the download ends in .dcf: PptLocalFilePath is the
            /// downloaded file, and OpenPptLocalFilePath, the name without that suffix, is the file
            /// opened and hashed. Unlike the four properties above, these raise no change
            /// notification.
            /// </summary>
            public string PptLocalFilePath { get; set; }

            public string OpenPptLocalFilePath { get; set; }
        }
    }
}
