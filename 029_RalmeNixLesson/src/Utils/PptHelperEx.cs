/*
 * Opens a courseware PowerPoint from a lesson package for editing and pushes any saved changes
 * back to the server; it can also delete a courseware entry or queue one for local download.
 * OpenPPT works out the server URL and a local cache path. It reuses the cached copy when its MD5
 * matches, and otherwise downloads the file, DRM-decrypts it in OnDownloadComplete and hands it to
 * the office document service. When that service reports the file released, OnEmployChange waits
 * for the file to be free, compares its MD5, uploads it and sends an Update request built by
 * BuildUpdatePreparelogInfoReq. Static state ties the calls together: curOpenFile holds claimed
 * local paths from opening until release, IsProgressing blocks new opens during an upload, and
 * _isMyPPT carries ownership from DeletePPT to its callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessFramework;
using AddinService.Message;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.Lesson.Service;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.PrepareLog;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.PrepareLog.UpdatePreparelogInfo;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.JsonModel.ActivitieResourceList;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.BusinessCommon;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources;
using DispatcherUtils = MelroRex.LaunchUtils.DispatcherUtils;
using EnumUtils = MelroRex.LaunchUtils.EnumUtils;
using FileUtils = MelroRex.LaunchUtils.FileUtils;
using Log = MelroRex.LaunchUtils.Log;
using UriHelper = MelroRex.LaunchUtils.UriHelper;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.Lesson.Utils
{
    /// <summary>
    /// Each instance owns one office document service, obtained when the instance is created.
    /// Open-file claims, the upload busy flag and the delete ownership flag are static, so they are
    /// shared across all instances.
    /// </summary>
    public class PptHelperEx
    {
        /// <summary>
        /// The numeric value is sent to the server as a string in operateType. For example, Update
        /// becomes "2".
        /// </summary>
        public enum PptOperateTypeEnum
        {
            /// <summary>
            /// 新增教案
            /// </summary>
            Add = 1,
            /// <summary>
            /// 更新教案信息
            /// </summary>
            Update = 2,
            /// <summary>
            /// 删除教案
            /// </summary>
            Delete = 3,
        }
        /// <summary>
        /// Passed to the caller's OnStateChange callback. With Progress the int argument is a
        /// percentage from 0 to 100. With Compelete the code always passes 1.
        /// </summary>
        public enum StateEnum
        {
            /// <summary>
            /// 上传保存进度
            /// </summary>
            Progress = 0,
            /// <summary>
            /// 上传保存完成 更新进度条
            /// </summary>
            Compelete = 1,
        }

        #region 打开课件 批量修改 保存副本

        /// <summary>
        /// The same delegate instance is handed to every OpenDoc call, so the document service
        /// reports back to OnEmployChange on this instance.
        /// </summary>
        private readonly Action<string, object, ReturnVal, bool> _callback;
        /// <summary>
        /// Static, so one upload in any instance blocks OpenPPT everywhere. It is set and cleared
        /// only inside dispatcher invocations in OnEmployChange.
        /// </summary>
        private static bool IsProgressing;
        
        public PptHelperEx()
        {
            // The field initializer for _officeDocService has already run when this body executes,
            // so the service registered here is this instance's own. OnEmployChange later removes
            // it and clears the field.
            list.Add(_officeDocService);
            _callback = OnEmployChange;
        }

        #region 打开课件编辑

        /// <summary>
        ///     打开课件编辑
        /// </summary>
        /// <param name="currentResourceInfo">课件包</param>
        /// <param name="currentCourseTaskRecordInfo">课件</param>
        /// <param name="sender">发送者sender</param>
        /// <param name="onStateChange">状态回调</param>
        public void OpenPPT(ActivitieResourceInfo currentResourceInfo, OutdatedCourseRecord currentCourseTaskRecordInfo,
            object sender = null,
            Action<object, StateEnum, int> onStateChange = null)
        {
            // 离线不能使用此功能
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                return;
            }
            // 如果有课件正在编辑中，不予开启编辑
            if (IsProgressing)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OfficeIsProgressingWait"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                return;
            }

            // Offline mode and a running upload have already been reported to the user; missing
            // arguments return silently.
            if (currentResourceInfo == null || currentCourseTaskRecordInfo == null)
                return;
            // The check below tests the original filePath, while the prefix is applied to the
            // slash-normalised copy. For example, a relative "a\b\x.ppt.dcf" becomes ApacheUrl +
            // "a/b/x.ppt.dcf". Paths that are already absolute, or that start with ApacheUrl with
            // or without the port-80 form, are left as they are.
            var s = currentCourseTaskRecordInfo.filePath.Replace('\\', '/');
            if (!UriHelper.IsAbsoluteUri(currentCourseTaskRecordInfo.filePath) &&
                !currentCourseTaskRecordInfo.filePath.StartsWith(ServerUriService.ApacheUrl) &&
                !currentCourseTaskRecordInfo.filePath.StartsWith(ServerUriService.Remove80Port(ServerUriService.ApacheUrl)))
                s = ServerUriService.ApacheUrl + s;
            //下载ppt
            var i = s.LastIndexOf('/');
            // Continuing the example, pptName is "x.ppt.dcf", the download target is
            // DATA_PATH\Preparelog\x.ppt.dcf, and GetLocalPath turns the open path into
            // DATA_PATH\Preparelog\x.ppt.
            var pptName = s.Substring(i + 1);
            var pptLocalFilePath = SystemConstValue.DATA_PATH + "\\Preparelog\\" + pptName;
            //如果另存过文件，打开另存文件,不需要重新下载文件
            var pptInfo = new LessonPackagePptInfo()
            {
                sender = sender,
                OnStateChange = onStateChange,
                CurrentResourceInfo = currentResourceInfo,
                CurrentCourseTaskRecordInfo = currentCourseTaskRecordInfo,
                PptLocalFilePath = pptLocalFilePath,
                OpenPptLocalFilePath = GetLocalPath(pptLocalFilePath),//设置为本地文件
            };
            //解决文件被打开多次 修改
            if (curOpenFile.Contains(pptInfo.PptLocalFilePath))
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_CloseOfficeFileFirst"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                return;
            }
            // The claim is keyed on the download path, not the opened path. It is released in
            // OnDownloadComplete on failure, or in OnEmployChange once editing ends.
            curOpenFile.Add(pptInfo.PptLocalFilePath);

            //检查检查本地文件
            bool isNeedDownLoad = true;//需要下载文件
            // Only the decrypted or opened copy is inspected; the downloaded .dcf file alone does
            // not prevent a download.
            if (FileUtils.Exists(pptInfo.OpenPptLocalFilePath))
            {
                //如果文件打开中 不需要重新下载
                if (FileUtils.IsEmploy(pptInfo.OpenPptLocalFilePath))
                {
                    // A file that is still in use is assumed to be the one already open in Office,
                    // so it is reopened as is, without hashing or deleting.
                    isNeedDownLoad = false;
                }
                else
                {
                    // fileMd5 holds the hash the server reported, or the hash of the decrypted
                    // copy after DrmUnpackaged. Either way it is compared against the local opened
                    // copy.
                    var localFileMd5Hash = FileUtils.GetMd5HashFromFile(pptInfo.OpenPptLocalFilePath);
                    //如果本地有文件，ap中的文件有相同MD5 打开本地文件
                    if (pptInfo.CurrentCourseTaskRecordInfo != null && pptInfo.CurrentCourseTaskRecordInfo.fileMd5 != null &&
                        pptInfo.CurrentCourseTaskRecordInfo.fileMd5.Equals(localFileMd5Hash))
                        isNeedDownLoad = false;
                    else
                    {
                        //下载服务端最新文件
                        FileUtils.DeleteFile(pptInfo.OpenPptLocalFilePath);
                        // Both the opened copy and the downloaded original are removed, so the
                        // fresh download and decryption start without stale files.
                        if (FileUtils.Exists(pptLocalFilePath))
                        {
                            FileUtils.DeleteFile(pptLocalFilePath);
                        }
                    }

                }
            }
            if (!isNeedDownLoad)
            {
                // The trailing false is passed straight to the document service. Its result comes
                // back through _callback into OnEmployChange.
                _officeDocService.OpenDoc(pptInfo.OpenPptLocalFilePath, pptInfo, _callback,false);
                return;
            }

            //下载/打开文件
            var downloadService = BusinessFactory.GetInstance().GetDownloadService();
            // pptInfo travels with the download as its tag and comes back as the first argument of
            // OnDownloadComplete.
            bool result = downloadService.DownFileAttachTag(s, pptLocalFilePath, pptInfo, OnDownloadComplete);
            //如果下载队列正在下载文件、不需要下载 错误处理已加入
            if (!result)
            {
                // A false result is only logged here, and only when the record has an id. Any
                // user-facing handling is left to the download service.
                if (!string.IsNullOrEmpty(currentCourseTaskRecordInfo.courseRecordId))
                {
                    string messageStr =String.Format("打开ppt课件（pk:{0},ppt:{1}）,文件下载错误,s:{2},l:{3}", 
                        currentResourceInfo.resourcesId, currentCourseTaskRecordInfo.courseRecordId, s, pptLocalFilePath);
                    Log.Write(Log.LogType.Error, messageStr, "PPT下载出错", "");
                }
            }
        }

        /// <summary>
        /// ppt下载的回调
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="isSuccess"></param>
        /// <param name="arg3"></param>
        /// <param name="arg4"></param>
        private void OnDownloadComplete(object obj, bool isSuccess, string arg3, object arg4)
        {
            // Anything other than this helper's own state object is ignored, since the tag is the
            // only link back to the request.
            if (!(obj is LessonPackagePptInfo)) return;

            var pptInfo = obj as LessonPackagePptInfo;
            if (!isSuccess)
            {
                // Releasing the claim lets the user retry the same file after a failed download.
                curOpenFile.Remove(pptInfo.PptLocalFilePath);
                string messageStr = String.Format("打开ppt课件（pk:{0},ppt:{1}）,文件下载错误,l:{2}",
                    pptInfo.CurrentResourceInfo.resourcesId, pptInfo.CurrentCourseTaskRecordInfo.courseRecordId,
                    pptInfo.PptLocalFilePath);
                Log.Write(Log.LogType.Error, messageStr, "PPT下载出错", "");
            }
            else if (!DrmUnpackaged(pptInfo))
            {
                curOpenFile.Remove(pptInfo.PptLocalFilePath);
                string messageStr = String.Format("打开ppt课件（pk:{0},ppt:{1}）,文件解密错误,l:{2}",
                    pptInfo.CurrentResourceInfo.resourcesId, pptInfo.CurrentCourseTaskRecordInfo.courseRecordId,
                    pptInfo.PptLocalFilePath);
                Log.Write(Log.LogType.Error, messageStr, "PPT解密出错", "");
            }
            else _officeDocService.OpenDoc(pptInfo.OpenPptLocalFilePath, obj, _callback,false);
        }

        /// <summary>
        /// DRM解密
        /// </summary>
        /// <param name="pptInfo"></param>
        /// <returns></returns>
        private bool DrmUnpackaged(LessonPackagePptInfo pptInfo)
        {
            //获取教师信息
            LessonPackagePptInfo temp = pptInfo;
            // Decryption needs both details as these concrete types. If either cast fails, the
            // method reports success without touching the files.
            LessonPackageInfo lessonPackageInfo = temp.CurrentResourceInfo.primaryObject as LessonPackageInfo;
            LessonResourceInfo lessonResourceInfo = temp.CurrentCourseTaskRecordInfo.primaryObject as LessonResourceInfo;
            if (lessonPackageInfo != null && lessonResourceInfo != null)
            {
                //进行解密
                if (lessonResourceInfo.isEncrypt == EnumUtils.EnumToString(EncryptStateEnum.Always)
                    && !string.IsNullOrEmpty(lessonResourceInfo.contentKey))
                {
                    IDrmUnEncryptService drmUnEncryptService = BusinessFactory.GetInstance().GetDrmService();
                    // Reads the downloaded file and writes the decrypted result to the open path.
                    bool b = drmUnEncryptService.DrmUnpackaged(pptInfo.PptLocalFilePath, pptInfo.OpenPptLocalFilePath,
                       lessonResourceInfo.contentKey);
                    //更新MD5
                    if (b) pptInfo.CurrentCourseTaskRecordInfo.fileMd5 = FileUtils.GetMd5HashFromFile(pptInfo.OpenPptLocalFilePath);
                    else return false;
                }
            }
            return true;
        }
        #endregion
        #region 共享、保存副本、创建课堂包、批量 详细信息


        /// <summary>
        /// Removes a trailing ".dcf", matched case-insensitively, to get the name of the decrypted
        /// copy. For example, "x.PPT.DCF" becomes "x.PPT". A null or empty input gives "".
        /// </summary>
        private string GetLocalPath(string sourceFilePath)
        {
            if (string.IsNullOrEmpty(sourceFilePath))
                return "";
            if (sourceFilePath.ToLower().EndsWith(".dcf"))
                return sourceFilePath.Substring(0, sourceFilePath.Length - ".dcf".Length);
            return sourceFilePath;
        }
        /// <summary>
        /// 文件是否被修改
        /// 重新上传 并且更新课件统计表
        /// </summary>
        /// <param name="s"></param>
        /// <param name="o"></param>
        /// <param name="isOk"></param>
        /// <param name="isSameLastModify"></param>
        private void OnEmployChange(string s, object o, ReturnVal isOk, bool isSameLastModify)
        {
            //1 判断课件是否被修改、是否是课件打开关闭
            //2重新上传文件  
            //3更新课件统计表
           
            if (!(o is LessonPackagePptInfo)) return;
            // The service may report on any watched document, so events for other paths or other
            // state objects are ignored.
            var packagePptInfo = o as LessonPackagePptInfo;
            if (packagePptInfo.OpenPptLocalFilePath != s) return;
           
            //释放自动监测
            _officeDocService.FreeWatchDoc(packagePptInfo.OpenPptLocalFilePath);
            // After this the instance no longer has a document service, and any later OpenPPT call
            // on it would use the null field.
            if (list.Contains(_officeDocService))
            {
                list.Remove(_officeDocService);
                _officeDocService = null;
            }
          
            //文件无修改处理 并且文件已被另存
            if (!packagePptInfo.CurrentCourseTaskRecordInfo.isNeedSave)
            {
                // Nothing was saved, so only the open claim is released. No upload happens and no
                // busy state is set.
                curOpenFile.Remove(packagePptInfo.PptLocalFilePath);
                Log.Write(Log.LogType.Debug, "isNeedSave", "", "");
                return;
            }
            // Cleared before the upload so that a repeated release event does not upload the same
            // change twice.
            packagePptInfo.CurrentCourseTaskRecordInfo.isNeedSave = false;

            // count starts at 1 and is pre-incremented, so the loop checks at counts 2 through 49.
            // That is at most 48 in-use checks with 100 ms waits, about 4.8 seconds, before moving
            // on regardless.
            int count= 1;
            while (true)
            {
                //判断文件是否被使用
                if ((++count) >= 50)
                {
                    break;
                }
                else
                {
                    if (FileUtils.IsEmploy(packagePptInfo.PptLocalFilePath))
                    {
                        Log.Write(Log.LogType.Debug, "FileUtils.IsEmploy=false", "", "");
                        // Joining the current thread with a timeout simply blocks this thread for
                        // about 100 ms.
                        System.Threading.Thread.CurrentThread.Join(100);
                        continue;
                    }
                    Log.Write(Log.LogType.Debug, "FileUtils.IsEmploy=true:" + count, "", "");
                    break;
                }
            }
            // Hashes the opened copy, the file that was edited, and compares it with the hash
            // recorded at open or decrypt time.
            var tempMd5 = FileUtils.GetMd5HashFromFile(packagePptInfo.OpenPptLocalFilePath);
            
            //文件没被修改 什么都不要做
            if (string.Equals(packagePptInfo.CurrentCourseTaskRecordInfo.fileMd5, tempMd5))
            {
                curOpenFile.Remove(packagePptInfo.PptLocalFilePath);
                Log.Write(Log.LogType.Debug, "tempMd5", "", "");
                return;
            }
            var str =
                string.Format(
                    "###   packagePptInfo.PptInfo:fileMd5='{0}',path='{1}'  local:md5='{2}',path='{3}'",
                    packagePptInfo.CurrentCourseTaskRecordInfo.fileMd5,
                    packagePptInfo.CurrentCourseTaskRecordInfo.filePath,
                    tempMd5, packagePptInfo.OpenPptLocalFilePath);
            Log.Write(Log.LogType.Debug, str, "", "");
            // The flags are UI-bound, so they are changed through the dispatcher. IsProgressing
            // stays true until the upload ends or is abandoned.
            DispatcherUtils.Invoke((Action) (() =>
            {
                IsProgressing = true;
                packagePptInfo.CurrentCourseTaskRecordInfo.IsShowProcess = true;

            }));
            var upLoadService = BusinessFactory.GetInstance().GetUpLoadService();

            // The handler is added to the shared upload service with Delegate.Combine and is never
            // removed in this method. Each saved edit adds another subscriber.
            upLoadService.OnDataProcess = (Action<float, long, long>)Delegate.Combine(upLoadService.OnDataProcess, new Action<float, long, long>((dataProcess, currentSize, fileSize) =>
            {
                DispatcherUtils.Invoke((Action)(() =>
                {
                    packagePptInfo.CurrentCourseTaskRecordInfo.Process = dataProcess;
                    if (packagePptInfo.OnStateChange != null)
                        packagePptInfo.OnStateChange(packagePptInfo.sender, StateEnum.Progress, (int)dataProcess);
                }));
            }));
            //更新文件
            count= 1;
            // Same counting as the first loop, but with a limit of 90: up to 88 readability
            // checks, about 8.8 seconds of waiting.
            while (true)
            {
                //判断文件是否被使用
                if ((++count) >= 90)
                {
                    break;
                }
                else
                {
                    if (!FileUtils.IsCanRead(packagePptInfo.OpenPptLocalFilePath))
                        System.Threading.Thread.CurrentThread.Join(100);
                    else
                        break;
                }
            }
            // If the file is still unreadable, the upload is abandoned; the open claim and the busy
            // state are released.
            if (!FileUtils.IsCanRead(packagePptInfo.OpenPptLocalFilePath))
            {
                Log.Write(Log.LogType.Debug, "文件被占用", "", "");
                curOpenFile.Remove(packagePptInfo.PptLocalFilePath);
                DispatcherUtils.Invoke((Action)(() =>
                {
                    packagePptInfo.CurrentCourseTaskRecordInfo.IsShowProcess = false;
                    IsProgressing = false;
                }));
                return;
            }
            FileUpRsp fileUpRsp;
            // A synchronous upload, so this callback blocks until the server answers. The boolean
            // flags are passed straight to the upload service.
            bool result = upLoadService.UpFileSync(ServerUriService.HttpUploadPath, packagePptInfo.OpenPptLocalFilePath,
                 out fileUpRsp, false, true, false, false);
            // The claim is released whether the upload succeeded or not, so the file can be opened
            // again at once.
            curOpenFile.Remove(packagePptInfo.PptLocalFilePath);
            // The final 100% progress report and the clearing of the busy flags happen even when
            // the upload failed.
            DispatcherUtils.Invoke((Action)(() =>
            {
                //回调
                if (packagePptInfo.OnStateChange != null)
                    packagePptInfo.OnStateChange(packagePptInfo.sender, StateEnum.Progress, 100);
                //revert

                packagePptInfo.CurrentCourseTaskRecordInfo.IsShowProcess = false;
                IsProgressing = false;
            }));

            //判断文件状态
            if (!result)
            {
                string messageStr = String.Format("打开ppt课件（pk:{0},ppt:{1}）,文件上传错误,l:{2}",
                    packagePptInfo.CurrentResourceInfo.resourcesId,
                    packagePptInfo.CurrentCourseTaskRecordInfo.courseRecordId, packagePptInfo.PptLocalFilePath);
                Log.Write(Log.LogType.Error, messageStr, "PPT上传出错", "");
                return;
            }
            
            var lessonPackageInfo = packagePptInfo.CurrentResourceInfo.primaryObject as LessonPackageInfo;
            var currentCwd = packagePptInfo.CurrentCourseTaskRecordInfo.primaryObject as LessonResourceInfo;
            // The new hash is recorded only after a successful upload, so a failed upload is
            // retried on the next saved change.
            packagePptInfo.CurrentCourseTaskRecordInfo.fileMd5 = tempMd5;
            
            // The server's stored path for the uploaded file goes into pptUrl of the Update
            // request.
            var ftp = GetFtpPath(fileUpRsp);
            //获取课件详情用于更新课件统计信息
            var updatePreparelogInfoReq = BuildUpdatePreparelogInfoReq(PptOperateTypeEnum.Update, lessonPackageInfo, currentCwd,
                tempMd5, ftp);
            //课件更新  课件包详情也更新。课件封面 以课件包为优先
            if (lessonPackageInfo != null && lessonPackageInfo.catalogId != null)
            {
                // The lesson package's catalog overrides whatever catalogId the request carried.
                updatePreparelogInfoReq.catalogId = lessonPackageInfo.catalogId;
            }
            var jsonDataService =
              BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdatePreparelogInfoReq, UpdatePreparelogInfoResp>();
            // The state callback reports Compelete as soon as the server answers, even if the
            // update failed.
            jsonDataService.GetJsonData(updatePreparelogInfoReq, (b, resp, arg3) =>
            {
                DispatcherUtils.BeginInvoke((Action) (() =>
                {
                    if (packagePptInfo.OnStateChange != null)
                        packagePptInfo.OnStateChange(packagePptInfo.sender, StateEnum.Compelete, 1);
                }));
                // On failure the server message and any exception are logged. No usage record is
                // submitted and no catalog refresh is sent.
                if (!b)
                {
                    if (resp != null && resp.serverResult.resultCode != 0)
                        Log.Write(Log.LogType.Error, "ppt保存后课件信息更新出错!" + resp.serverResult.resultMessage, "UpdatePreparelogInfoReq", "");
                    if (arg3 != null)
                        Log.Write(Log.LogType.Error, "异常了!", "UpdatePreparelogInfoReq err", arg3.ToString());
                    return;
                }
                //上报ppt编辑
                var recordCommonService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
                var submitUseRecordCommonReq = recordCommonService.GetReq(RecordCommonType.COURSE_ACTION);
                // Marks the submitted course-action record as a courseware edit. Only the first
                // entry of the list prepared by GetReq is changed.
                submitUseRecordCommonReq.useRecordList[0].actionType = "4";
                recordCommonService.SubmitRecordCommon(RecordCommonType.COURSE_ACTION, submitUseRecordCommonReq);
                DispatcherUtils.BeginInvoke((Action) (() =>
                {
                    IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
                    // Broadcasts a catalog refresh so other views reload the updated courseware
                    // details.
                    messangerService.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRECATALOG);
                }));
            }, true);
        }
        #endregion


        #endregion

        #region 删除课件
        /// <summary>
        /// Static; needs no instance and no document service. The confirmation dialog shows the
        /// record name in the localized delete message.
        /// </summary>
        public static void DeletePPT(ActivitieResourceInfo currentResourceInfo,
            OutdatedCourseRecord currentCourseTaskRecordInfo)
        {
            // 离线不能使用此功能
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"),
                    MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            MsgResult result = MsgBoxService.ShowMsg(
                string.Format(LanguageFactory.GetStringByKey("PrepareCenter_DeletePPT"),
                currentCourseTaskRecordInfo.courseRecordName), MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            if (result == MsgResult.Cancel)
                return;
         
            var lessonPackageInfo = currentResourceInfo.primaryObject as LessonPackageInfo;
            var currentCwd = currentCourseTaskRecordInfo.primaryObject as LessonResourceInfo;
            var updatePreparelogInfoReq = BuildUpdatePreparelogInfoReq(PptOperateTypeEnum.Delete, lessonPackageInfo, currentCwd);
            // 删除ppt以后，要刷新目录信息。若是共享的课件，则修改的是共享者的目录信息
            updatePreparelogInfoReq.catalogId = lessonPackageInfo.catalogId;
            // Only the user's own package gets the record removed from the local list, and that
            // happens before the server answers. Either way the flag and the Delete request decide
            // which message DeletePPTCallBack shows.
            if (updatePreparelogInfoReq.isMyLessonPackage == "1")
            {
                _isMyPPT = true;
                DispatcherUtils.Invoke((Action)(() =>
                {
                    currentResourceInfo.courseRecordOfTeacherList.Remove(currentCourseTaskRecordInfo);
                }));
            }
            var jsonDataService =
               BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdatePreparelogInfoReq, UpdatePreparelogInfoResp>();
            jsonDataService.GetJsonData(updatePreparelogInfoReq, DeletePPTCallBack, true);
        }

        /// <summary>
        /// Reads the static _isMyPPT set by DeletePPT, so overlapping delete requests share one
        /// flag. The flag is reset on every path.
        /// </summary>
        private static void DeletePPTCallBack(bool isSucceed, UpdatePreparelogInfoResp resp, Exception exception)
        {
            if (!isSucceed)
            {
                // Shows the server's message to the user; an exception is only logged.
                if (resp != null && resp.serverResult.resultMessage != "0")
                {
                    Log.Write(Log.LogType.Error, "删除ppt错误",resp.serverResult.resultMessage,"");
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage,
                        LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                }
                if (exception != null)
                {
                    Log.Write(Log.LogType.Error, "删除ppt错误,异常了！",exception.ToString(),"");
                   
                }
                _isMyPPT = false;
                return;
            }
            // For the user's own package the message reports deletion. Otherwise the save-as
            // success text is shown.
            if(_isMyPPT)
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeletePPTSuccess"),true); 
            else
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SuccessSaveAs"),true);
            // A catalog refresh is broadcast only after a successful delete.
            DispatcherUtils.BeginInvoke((Action)(() =>
            {
                IMessangerService messangerService = CoreFactory.GetInstance().GetMessangerService();
                messangerService.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRECATALOG);
            }));
            _isMyPPT = false;
        }
        #endregion

        #region 下载课件包
        /// <summary>
        ///     课件包 ppt下载
        /// </summary>
        /// <param name="pptResource"></param>
        public static void DownloadPPT(LessonResourceInfo pptResource)
        {
            // 离线不能使用此功能
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Offline)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OffLineCanotUse"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"));
                return;
            }
            
            if (pptResource == null)
                return;
            if (pptResource.file == null)
                return;

            var resourceInfo = new ResourceInfo();
            resourceInfo.Id = pptResource.resourceId;
            // Both Id and No carry the resource id.
            resourceInfo.No = pptResource.resourceId;
            resourceInfo.Title = pptResource.resourceName;
            // The declared format wins. Without one, the extension of the file path without its
            // dot is used, e.g. "pptx" from "a/b.pptx".
            var format = String.IsNullOrEmpty(pptResource.file.format)
                ? FileUtils.GetFileExtNonePoint(pptResource.file.filePath)
                : pptResource.file.format;
            resourceInfo.SubContentType = BusinessFactory.GetInstance().GetResourceTypeService().GetSubContentTypeByHotType(HotType.LessonPlan);
            resourceInfo.TypeInfo = new ResourceTypeInfo();
            resourceInfo.TypeInfo.FileExtension = format;
            resourceInfo.TypeInfo.TypeHot = HotType.LessonPlan;
            resourceInfo.TypeInfo.TypeFile = BusinessFactory.GetInstance().GetResourceTypeService().GetFormatTypeByExt(format);
            resourceInfo.UriInfo = new ResourceUriInfo();
            resourceInfo.UriInfo.IsStream = false;
            // filePath may be a relative path or a file id; the server URI service resolves it to
            // a remote address.
            resourceInfo.UriInfo.RemoteUri = ServerUriService.GetServerUriByRelativePathOrFileId(pptResource.file.filePath);

            var messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            // The download task is queued by a listener of this message.
            messanger.NotifyColleagues(LocalDownloadMsg.MSG_ADDLOCALDOWNLOADTASK, resourceInfo);
        }
        #endregion
        #region helpers
        /// <summary>
        /// Returns the value of the first succFiles entry the enumerator gives, as a string. It
        /// returns "" when the response or its entries are null or empty, and when anything in the
        /// read throws.
        /// </summary>
        private static string GetFtpPath(FileUpRsp fileUpRsp)
        {
            try
            {
                if (fileUpRsp == null || fileUpRsp.succFiles == null || fileUpRsp.succFiles.Count == 0) return string.Empty;
                // The cast assumes succFiles enumerates dictionary entries; a different enumerator
                // throws and falls into the catch.
                var enumerator = (IDictionaryEnumerator)fileUpRsp.succFiles.GetEnumerator();
                enumerator.MoveNext();
                return enumerator.Entry.Value.ToString();
            }
            catch (Exception e)
            {
                return string.Empty;
            }

        }

        // 打开ppt
        private static readonly List<IOfficeDocService> list = new List<IOfficeDocService>();
        /// <summary>
        /// Local download paths currently opened or being uploaded. OpenPPT refuses a path found
        /// here, which stops two edits of the same file.
        /// </summary>
        private static readonly List<string> curOpenFile = new List<string>();

        /// <summary>
        /// State object passed as the tag through the download callback and the document service
        /// callback. It carries the caller's sender and progress callback plus both local paths.
        /// </summary>
        private class LessonPackagePptInfo : ModelBase
        {
            /// <summary>
            /// Property changes are raised through ModelBase, so bound views see the records
            /// replaced.
            /// </summary>
            private ActivitieResourceInfo _currentResourceInfo;
            private OutdatedCourseRecord _currentCourseTaskRecordInfo;

            public object sender { get; set; }

            public Action<object, StateEnum, int> OnStateChange { get; set; }

            public ActivitieResourceInfo CurrentResourceInfo
            {
                get { return _currentResourceInfo; }
                set
                {
                    _currentResourceInfo = value;
                    RaisePropertyChanged("CurrentResourceInfo");
                }
            }

            public OutdatedCourseRecord CurrentCourseTaskRecordInfo
            {
                get { return _currentCourseTaskRecordInfo; }
                set
                {
                    _currentCourseTaskRecordInfo = value;
                    RaisePropertyChanged("CurrentCourseTaskRecordInfo");
                }
            }

            /// <summary>
            /// PptLocalFilePath is where the download lands and is the key in curOpenFile.
            /// OpenPptLocalFilePath is the same path with any trailing .dcf removed, and is the
            /// file actually opened, hashed and uploaded.
            /// </summary>
            public string PptLocalFilePath { get; set; }
            public string OpenPptLocalFilePath { get; set; }
        }

        /// <summary>
        /// Obtained once per instance when it is constructed, before the constructor body runs.
        /// </summary>
        private IOfficeDocService _officeDocService = BusinessFactory.GetInstance().GetOfficeDocService();

        #endregion

        #region helper

        /// <summary>
        /// Public and static. Set only by DeletePPT and read and reset by DeletePPTCallBack.
        /// </summary>
        public static bool _isMyPPT = false;

        #region 服务平台

        /// <summary>
        /// 构建请求参数 /课件统计
        /// </summary>
        /// <param name="pptOperateType">ppt操作类型</param>
        /// <param name="lessonPackageInfo">课件包详情</param>
        /// <param name="lessonResourceInfo">课件详情</param>
        /// <param name="pptMD5">文件MD5</param>
        /// <param name="pptUrl">ftp</param>
        /// <returns></returns>
        private static UpdatePreparelogInfoReq BuildUpdatePreparelogInfoReq(PptOperateTypeEnum pptOperateType,
            LessonPackageInfo lessonPackageInfo, LessonResourceInfo lessonResourceInfo, string pptMD5 = "",
            string pptUrl = "")
        {
            if (lessonPackageInfo != null && lessonResourceInfo != null)
            {
                string userId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;

                string isPackage = "1";
                string isPpt = "1";

                // Ownership is an exact, case-sensitive match of createUserId against the
                // logged-in account. A missing or different creator gives "0", the current user's
                // own gives "1".
                if (string.IsNullOrEmpty(lessonPackageInfo.createUserId) ||
                    !lessonPackageInfo.createUserId.Equals(userId))
                    isPackage = "0";
                if (string.IsNullOrEmpty(lessonResourceInfo.createUserId) ||
                    !lessonResourceInfo.createUserId.Equals(userId))
                    isPpt = "0";


                var prepareInfo = new PrepareLogInfo();
                prepareInfo.shareRange = lessonPackageInfo.shareRange;

                // Section, subject, term and grade come from the currently open courseware in the
                // shared context, not from the package.
                prepareInfo.schoolSection = ContextService.AddInDataCtx.CurrentCourseware.schoolSection;
                prepareInfo.subjectId = ContextService.AddInDataCtx.CurrentCourseware.subjectId;
                prepareInfo.termId = ContextService.AddInDataCtx.CurrentCourseware.termId;
                prepareInfo.gradeId = ContextService.AddInDataCtx.CurrentCourseware.gradeId;

                var updatePreparelogInfoReq = new UpdatePreparelogInfoReq()
                {
                    operateType = ((int)pptOperateType).ToString(),
                    chapterId = lessonPackageInfo.catalogId,
                    lessonPackageId = lessonPackageInfo.lessonPackageId,
                    isMyLessonPackage = isPackage,
                    isMyPpt = isPpt,
                    preparelogId = lessonResourceInfo.resourceId,
                    preparelogName = lessonResourceInfo.resourceName,
                    pptMD5 = pptMD5,
                    pptUrl = pptUrl,
                    prepareLogInfo = prepareInfo
                };
                return updatePreparelogInfoReq;
            }
            return null;
        }
        #endregion

        #endregion
    }
}
