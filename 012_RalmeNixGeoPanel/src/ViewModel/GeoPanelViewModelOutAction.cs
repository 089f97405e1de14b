/*
 * Saves the open geometry sketch as a server resource and pushes a snapshot of it. Save checks the
 * share range, the title and the window, then GeoPanelSave sends the drawing window a menu command
 * to write Model.SavePath. SaveCore then uploads that file and a cropped window capture, builds
 * the Content record, and adds or updates it on the server, notifying an open courseware. Push
 * crops or captures an image, saves first when the resource has no identity, uploads the PNG and
 * hands it to PushService. Results go back through InvokeContext.SyncEnd, and SetGeoHandle and
 * SetGeoWidHeigh must be called before saving.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.Core.Model;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.GeoPanel.Language;
using RalmeNix.GeoPanel.Service;
using MelroRex.LaunchUtils;
using MelroRex.LaunchUtils.DllImportUtils;
using AddinService.Interface.BusinessFramework;
using RalmeNix.GeoPanel.Model;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.ResourceOperate.UpdateMyContent;
using RalmeNix.Utils;
using AddinService.Enum.ResourcePlayer;
using AddinService.Model.Resource;
using RalmeNix.Core.Interface.Message;

namespace RalmeNix.GeoPanel.ViewModel
{
    // 表示几何面板 VM 所有外部接口,所有操作都通过这个来调用外部
    public class GeoPanelViewModelOutAction
    {
        public SaveCominFlagEnum SaveCominFlag;

        public GeoPanelViewModelOutAction()
        {
        }

        /// <summary>
        /// Kinds of save or publish action that a caller can record in SaveCominFlag.
        /// </summary>
        public enum SaveCominFlagEnum
        {
            Save,
            SaveAs,
            Release,
            Push
        }

        /// <summary>
        /// Shared panel state read and written by the save and push steps: the drawing window
        /// handle, the save path, the resource identity and the lesson properties.
        /// </summary>
        public GeoPanelModel Model { get; set; }
        /// <summary>
        /// This is the window captured for the save thumbnail, and it is separate from Model.Hwnd,
        /// which receives the save command. It stays IntPtr.Zero until SetGeoHandle is called.
        /// </summary>
        private IntPtr _geoHostHandle { get; set; }

        /// <summary>
        /// Index 0 holds the width and index 1 the height. Both are set by SetGeoWidHeigh and
        /// truncated to int when the thumbnail is captured, e.g. 812.6 becomes 812.
        /// </summary>
        private double[] _heightWidth = new double[2];
        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="exception"></param>
        /// <param name="describe"></param>
        /// <param name="interfaceName"></param>
        internal void WriteErrorLog(Exception exception, string describe = "", string interfaceName = "")
        {
            // A null exception writes nothing.
            if (exception != null)
            {
                Log.Write(Log.LogType.Error, exception.Message, describe, interfaceName);
            }
        }

        /// <summary>
        /// 调出消息对话框
        /// </summary>
        /// <param name="message"></param>
        /// <param name="mainWindow"></param>
        internal void ShowMessageBox(string message, Window mainWindow)
        {
            // Null or empty text shows nothing.
            if (!string.IsNullOrEmpty(message))
            {
                MsgBoxService.ShowPopupMsg(message);
            }
        }

        /// <summary>
        /// 设置GEO宽度
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetGeoWidHeigh(double width, double height)
        {
            // The size is only stored here; SaveCore reads it later when it captures the
            // thumbnail.
            _heightWidth[0] = width;
            _heightWidth[1] = height;
        }

        /// <summary>
        /// 设置GEO窗口句柄
        /// </summary>
        /// <param name="geoHostHandle"></param>
        public void SetGeoHandle(IntPtr geoHostHandle)
        {
            _geoHostHandle = geoHostHandle;
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save(InvokeContext invoker, string saveAsTitle = "", string saveAsShareRange = "")
        {
            try
            {
                if (ContextService.AddInDataCtx == null)
                {
                    invoker.SyncEnd(LanguageFactory.LanguageKeys.GeoPanel_SaveFailure, new Exception(LanguageFactory.LanguageKeys.GeoPanel_ContextFree));
                    return;
                }
                string shareRange = "";
                // The share range arrives through the GetProperty callback. If the callback does
                // not run, shareRange stays empty and the save stops with a prompt.
                ResourcePropertyControl.GetProperty(Model.PrepareLessonProperties,
                    (string strShareRange, string strSection, string strGrade, string strTerm, string strSubject) =>
                    {
                        shareRange = strShareRange;
                    });
                if (string.IsNullOrEmpty(shareRange))
                {
                    invoker.SyncEnd(GlobalLanguage.LanguageFactory.GetStringByKey("GeoPanel_ShareIsNotNull"));
                    return;
                }
                if (string.IsNullOrEmpty(Model.ResourceInfo.Title))
                {
                    invoker.SyncEnd(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_TitleCanNotBeempty);
                    return;
                }
                // When there is no drawing window, a save failure is reported through SyncEnd.
                if (Model.Hwnd != IntPtr.Zero)
                {
                    // The temp folder under the program path also receives the PNGs written by
                    // Push, so it is created here when missing.
                    DirectoryInfo dir = new DirectoryInfo(SystemConstValue.CURRENT_PATH + "temp");
                    if (!dir.Exists)
                    {
                        dir.Create();
                        Thread.Sleep(10);
                    }
                    // For save-as, clearing Id and No makes SaveCore take the add path, so the
                    // server creates a new record under the new title instead of updating the old
                    // one.
                    if (!string.IsNullOrEmpty(saveAsTitle))
                    {
                        Model.ResourceInfo.Id = null;
                        Model.ResourceInfo.No = null;
                        Model.ResourceInfo.Title = saveAsTitle;
                    }

                    Log.Write(Log.LogType.Error, "Save", "", "");

                    // GeoPanelSave reports success or failure through the invoker itself; any
                    // exception it lets through is reported by the catch below.
                    GeoPanelSave(invoker, saveAsShareRange);
                }
                else
                {
                    invoker.SyncEnd(LanguageFactory.LanguageKeys.GeoPanel_SaveFailure,
                        new Exception(GlobalLanguage.LanguageFactory.GetStringByKey("GeoPanel_SaveasNoEffect")));
                }
            }
            catch (Exception exception)
            {
                invoker.SyncEnd(LanguageFactory.LanguageKeys.GeoPanel_SaveFailure, exception,
                    "SaveGeoPanel error");
            }
        }

        /// <summary>
        /// 保存几何源文件
        /// </summary>
        private void GeoPanelSave(InvokeContext invoker, string saveAsShareRange = "")
        {
            //几何画板只有激活后 菜单才能点击
            IntPtr geoWindowHandle = Model.Hwnd;

            #region 激活要保存的GEO窗口

            DispatcherUtils.Invoke(() =>
            {
                User32ImportUtils.SetActiveWindow(geoWindowHandle);
                // SetWindowPos with hWndInsertAfter 0 and flags 0x0003 (SWP_NOSIZE | SWP_NOMOVE)
                // keeps the window's size and position and only brings it to the top. This is so
                // that the WM_COMMAND (0x111) save command sent next reaches an active window.
                User32ImportUtils.SetWindowPos(geoWindowHandle, 0, 0, 0, 0, 0, 0x0003);
            });

            #endregion


            //执行几何画板菜单命令 文件->保存 （菜单中的位置需特别指定）
            //具体应该用如果通过spy工具获得几何画板菜单命令值：主菜单下的子菜单查找它的值就行 如：0xE123 这里不能用0XE322 会保存到文档目录下
            //CommandFile = 57475,ParentParentCommand = 32770,0XE123->E123->57603

            var ret = User32ImportUtils.SendMessage(geoWindowHandle, 0x111, (IntPtr)0xE123, IntPtr.Zero);

            // A zero result means the command was not handled: failure is reported through
            // SyncEnd, and the template file at the save path is not uploaded.
            if (ret == IntPtr.Zero)
            {
                invoker.SyncEnd(GlobalLanguage.LanguageFactory.GetStringByKey("GeoPanel_SaveFailure"),
                    new Exception(GlobalLanguage.LanguageFactory.GetStringByKey("GeoPanel_SaveasNoEffect")));
            }

            #region 判断保存是否成功(几何文件保存路径)

            // Model.SavePath must be the path the drawing program writes on its own save command,
            // because this existence check is the only confirmation that the write happened.
            var fInfo = new FileInfo(Model.SavePath);
            // The file's presence proves the save worked only when the command was handled. If it
            // is missing, nothing is uploaded and a failure is reported unless one was already
            // reported above.
            if (ret != IntPtr.Zero && fInfo.Exists)
            {
                //完成保存后清掉当前剪切板
                DispatcherUtils.Invoke(Clipboard.Clear);
                // SaveCore catches its own exceptions and reports them, so control returns here.
                SaveCore(invoker, saveAsShareRange);
            }
            else if (ret != IntPtr.Zero)
            {
                invoker.SyncEnd(GlobalLanguage.LanguageFactory.GetStringByKey("GeoPanel_SaveFailure"),
                    new Exception(GlobalLanguage.LanguageFactory.GetStringByKey("GeoPanel_SaveasNoEffect")));
            }

            #endregion

            // This is set after a success and after a reported failure alike, so CanSave is true
            // after every attempt that gets this far.
            Model.CanSave = true;
        }

        /// <summary>
        /// 保存核心方法
        /// </summary>
        private void SaveCore(InvokeContext invoker, string saveAsShareRange = "")
        {
            // Any exception from uploading, capturing, building the record or the server calls
            // lands in the catch below and becomes a save-failure result. Nothing done before the
            // failure is undone here.
            try
            {
                #region 上传GEO文件

                //上传geo原文件
                var geoFileLocalPath = Upload(Model.SavePath);

                #endregion

                if (geoFileLocalPath != null)
                {
                    #region 上传截图

                    // The path returned by Upload becomes the record's ftpUrl and the main file's
                    // localPath.
                    InsertResourceData resourceData = GetInsertResourceData(geoFileLocalPath);
                    // Replace swaps every "gsp" in the path, e.g. C:\app\temp\a.gsp becomes
                    // C:\app\temp\a.png, so the thumbnail sits next to the sketch file.
                    string capturePath = Model.SavePath.Replace("gsp", "png");
                    // Captures the window set by SetGeoHandle at the size from SetGeoWidHeigh; the
                    // cropping happens inside ScreenCapture.
                    ScreenCapture(_geoHostHandle, (int)_heightWidth[0], (int)_heightWidth[1],
                        capturePath);
                    // Upload throws on failure, so a thumbnail that cannot be uploaded aborts the
                    // save before any server record is written.
                    string captureLocalPath = Upload(capturePath);
                    Content content = SetContent(resourceData, capturePath, captureLocalPath);
                    // A save-as share range overrides the one read from the properties. The
                    // property list is rebuilt from the record's factors, but it replaces the
                    // model's list only when the model already has one.
                    if (!string.IsNullOrEmpty(saveAsShareRange))
                    {
                        content.shareRange = saveAsShareRange;
                        content.shareing = saveAsShareRange;
                        var prepareLessonProperties = new System.Collections.ObjectModel.ObservableCollection<PropertyInfoModel>();
                        ResourcePropertyControl.GenerateItemSourceByFactors(content.shareRange, content.schoolSection, content.grade, content.term, content.subjectId, ref prepareLessonProperties);
                        if (Model.PrepareLessonProperties != null)
                            Model.PrepareLessonProperties = prepareLessonProperties;
                    }
                    // No Id means a first save or a save-as, which creates a new record; otherwise
                    // the existing record is updated using Id and No.
                    if (Model.ResourceInfo.Id == null)
                    {
                        if (ContextService.AddInDataCtx.CurrentCourseware != null)
                        {
                            resourceData.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                            resourceData.catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
                        }
                        AddContent(resourceData, content);
                    }
                    else
                    {
                        ModifyInfo(resourceData, content);
                    }

                    #endregion
                    // "SCCUESS" is the success text passed to the invoker, used as it stands; Push
                    // sends the same text.
                    invoker.SyncEnd("SCCUESS");
                }
            }
            catch (Exception exception)
            {
                Log.Write(Log.LogType.Error, "SaveCore保存几何画板失败", "", "");

                invoker.SyncEnd(LanguageFactory.LanguageKeys.GeoPanel_SaveFailure, exception,
                    GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed);
            }
        }

        /// <summary>
        /// 将资源添加到课件中
        /// </summary>
        /// <param name="_resourceData"></param>
        /// <param name="contentNo"></param>
        private void AddResourceToCourseware(InsertResourceData _resourceData, string contentNo)
        {
            // Nothing is sent when no courseware is open.
            if (ContextService.AddInDataCtx.CurrentCourseware != null)
            {
                resource res = new resource();
                // AddContent has just set this Id from the server response, so the notification
                // carries the new id.
                res.resourcesId = Model.ResourceInfo.Id;
                res.resourcesName = _resourceData.Name;

                // A local resource without a number gets a locally generated code; otherwise the
                // given number is used, even when it is empty.
                if (BusinessFactory.GetInstance().GetLocalResourceIdService().IsLocalResource(res.resourcesId) && string.IsNullOrEmpty(contentNo))
                {
                    res.contentNo = BusinessFactory.GetInstance().GetLocalResourceIdService().GetNewLocalResourceCode(res.resourcesId);
                }
                else
                {
                    res.contentNo = contentNo;
                }

                res.subContentType = _resourceData.subContentType;

                IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
                try
                {
                    // BeginInvoke queues the notification on the UI dispatcher, so this catch sees
                    // errors in queuing it, not in how receivers handle MSG_ADDRESOURCE.
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        iMsgr.GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_ADDRESOURCE, res);
                    });
                }
                catch (Exception exception)
                {
                    Log.Write(Log.LogType.Error, exception.Message, "无法添加投票到课件资源列表中", "");
                }
            }
        }

        /// <summary>
        /// 重新添加资源到课件中
        /// </summary>
        /// <param name="_resourceData"></param>
        /// <param name="contentId"></param>
        /// <param name="contentNo"></param>
        private void RefreshResourceToCourseware(InsertResourceData _resourceData, string contentId, string contentNo)
        {
            // Sent after an update so that an open courseware refreshes the entry named by
            // contentId and contentNo. Unlike the add path, no local code is generated.
            if (ContextService.AddInDataCtx.CurrentCourseware != null)
            {
                resource res = new resource();
                res.contentNo = contentNo;
                res.resourcesId = contentId;
                res.resourcesName = _resourceData.Name;
                res.subContentType = _resourceData.subContentType;
                IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
                try
                {
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        iMsgr.GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_EDITRESOURCE, res);
                    });
                }
                catch (Exception exception)
                {
                    Log.Write(Log.LogType.Error, exception.Message, "无法添加投票到课件资源列表中", "");
                }
            }
        }

        /// <summary>
        /// 刷新集体备课已授课 教学
        /// </summary>
        public void RefreshResourceList()
        {
            // The list is refreshed only in the prepare centre.
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.PrepareCenter)
            {
                IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
                try
                {
                    // Queued on the UI dispatcher with no payload.
                    DispatcherUtils.BeginInvoke(() =>
                    {
                        iMsgr.GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_REFUSHRESOURCE);
                    });
                }
                catch (Exception exception)
                {
                    Log.Write(Log.LogType.Error, exception.StackTrace, "无法刷新资源列表", "");
                }
            }
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private string Upload(string path)
        {
            // Succeeds only when the upload call returns true, a response came back, its
            // resultCode is 0 or 1 and no file failed. In that case the value of the first
            // succFiles entry is returned. Every other case throws, with failReason appended when
            // a response was received.
            var frame = BusinessFactory.GetInstance().GetUpLoadService();
            FileUpRsp fileUpload;
            var failReason = "";
            if (frame.UpFileSync(BusinessCommon.ServerConfig.ServerUriService.HttpUploadPath, path, out fileUpload, true, true))
            {
                if (fileUpload != null)
                {
                    if (fileUpload.serverResult.resultCode == 0 || fileUpload.serverResult.resultCode == 1)
                    {
                        if (fileUpload.failFiles == null || fileUpload.failFiles.Count == 0)
                        {
                            // Only the first succFiles entry is read, since each call uploads one
                            // file.
                            System.Collections.IDictionaryEnumerator enumFile = (System.Collections.IDictionaryEnumerator)fileUpload.succFiles.GetEnumerator();
                            enumFile.MoveNext();
                            return enumFile.Entry.Value.ToString();
                        }
                    }
                    failReason = fileUpload.failReason;
                }
            }
            // Callers rely on this exception rather than a null return: SaveCore and Push report
            // it through their catch blocks.
            throw new Exception(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ImportFailed + " - " + failReason);
        }

        /// <summary>
        /// 组装插入服务器资源相关数据
        /// </summary>
        /// <returns></returns>
        private InsertResourceData GetInsertResourceData(string url)
        {
            // CurrentLoginUser and its UserInfo must be set, because they are dereferenced below
            // without checks.
            InsertResourceData resourceData = new InsertResourceData();
            resourceData.FileUrl = Model.SavePath;
            resourceData.Name = Model.ResourceInfo.Title;
            // The format is fixed to gsp here and overwritten from the file extension in
            // SetContent.
            resourceData.Format = "gsp";
            // The hash of the saved sketch file, later sent as the main file's fileMd5.
            resourceData.MD5 = FileUtils.GetMd5HashFromFile(resourceData.FileUrl);//取MD5
            if (ContextService.AddInDataCtx.CurrentCourseware != null)
            {
                resourceData.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                resourceData.catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
                resourceData.courseHourId = ContextService.AddInDataCtx.CurrentCourseware.courseHourId;
                resourceData.coursewareId = ContextService.AddInDataCtx.CurrentCourseware.preparelogId;
            }
            resourceData.userAccount = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            resourceData.userName = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userName;
            resourceData.schoolName = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.schoolName;
            resourceData.ftpUrl = url;
            // Fixed type and format codes sent with every resource saved here.
            resourceData.contentType = "7";
            resourceData.mediaFormat = "APPLICATION";
            resourceData.subMediaFormat = "9";
            resourceData.subContentType = "70002";
            // The lesson properties fill the share range, section, grade, term and subject through
            // the callback; these fields stay unset if it is not called.
            ResourcePropertyControl.GetProperty(Model.PrepareLessonProperties,
                                              (string shareRange, string strSection, string strGrade, string strTerm, string strSubject) =>
                                              {
                                                  resourceData.shareRange = shareRange;
                                                  resourceData.schoolSection = strSection;
                                                  resourceData.grade = strGrade;
                                                  resourceData.term = strTerm;
                                                  resourceData.subjectId = strSubject;
                                              });

            return resourceData;
        }

        /// <summary>
        /// 设置资源保存对象
        /// </summary>
        /// <param name="resourceData"></param>
        /// <param name="capturePath"></param>
        /// <param name="captureLocalPath"></param>
        private Content SetContent(InsertResourceData resourceData, string capturePath, string captureLocalPath)
        {
            #region 构建插入服务器的数据结构

            // encryptStatus and status are fixed to "1". shareing starts as "1" but is replaced
            // below by the share range.
            Content content = new Content()
            {
                encryptStatus = "1",
                shareing = "1",
                status = "1",
                contentType = resourceData.contentType,
                mediaformat = resourceData.mediaFormat,
                format = FileUtils.GetFileExtNonePoint(resourceData.FileUrl)
            };
            // The format comes from the file extension without its dot, e.g. a.gsp gives gsp.
            resourceData.Format = FileUtils.GetFileExtNonePoint(resourceData.FileUrl);
            content.catalogId = resourceData.catalogId;
            content.subMediaFormat = resourceData.subMediaFormat;
            content.subContentType = resourceData.subContentType;
            content.keyword = resourceData.Keyword;
            content.grade = resourceData.grade;
            content.subjectId = resourceData.subjectId;
            content.term = resourceData.term;
            content.bookId = resourceData.bookId;
            content.schoolSection = resourceData.schoolSection;
            content.description = resourceData.Description;
            content.name = resourceData.Name;
            content.createUserId = resourceData.userAccount;
            content.createUserName = resourceData.userName;
            content.fileList = new System.Collections.Generic.List<ContentFile>();
            content.author = resourceData.userName;
            content.authorCompany = resourceData.schoolName;
            content.shareRange = resourceData.shareRange;
            content.shareing = resourceData.shareRange;
            // The record carries two files, the sketch (type "1") and the thumbnail (type "4"),
            // each with its size and MD5 computed from the local file.
            ContentFile contentFile = new ContentFile()
            {
                fileName = resourceData.Name,
                localPath = resourceData.ftpUrl,
                type = "1",
                size = (FileUtils.GetFileSize(Model.SavePath)).ToString(),
                fileMd5 = resourceData.MD5,
                format = FileUtils.GetFileExtNonePoint(resourceData.FileUrl)
            };
            ContentFile thumbFile = new ContentFile()
            {
                fileName = resourceData.Name,
                localPath = captureLocalPath,
                type = "4",
                size = (FileUtils.GetFileSize(capturePath)).ToString(),
                fileMd5 = FileUtils.GetMd5HashFromFile(capturePath),
                format = FileUtils.GetFileExtNonePoint(capturePath)
            };

            content.fileList.Add(contentFile);
            content.fileList.Add(thumbFile);
            // The record's own localPath is the uploaded sketch path, the same value as the main
            // file's.
            content.localPath = resourceData.ftpUrl;

            #endregion

            return content;
        }

        /// <summary>
        /// 新增资源信息
        /// </summary>
        private void AddContent(InsertResourceData resourceData, Content content)
        {
            // bookId and catalogId come from the courseware, so both are null when none was open.
            AddAndModifyContentReq request = new AddAndModifyContentReq()
            {
                catalogId = resourceData.catalogId,
                bookId = resourceData.bookId,
                content = content
            };

            AddAndModifyContentResp response;
            // A failed call throws, using the server's resultMessage when there is one and the
            // localized add-failure text otherwise; SaveCore turns this into a save-failure
            // result.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>().GetJsonData(request, out response) == true)
            {
                // On success the model takes the new Id, so a later save updates this record
                // instead of adding another.
                Model.ResourceInfo.Id = response.contentId;
                Model.ResourceInfo.AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;

                // A local id without a server number gets a locally generated No.
                if (BusinessFactory.GetInstance().GetLocalResourceIdService().IsLocalResource(response.contentId) && string.IsNullOrEmpty(response.contentNo))
                {
                    Model.ResourceInfo.No = BusinessFactory.GetInstance().GetLocalResourceIdService().GetNewLocalResourceCode(response.contentId);
                }
                else
                {
                    Model.ResourceInfo.No = response.contentNo;
                }

                // Only the prepare centre with an open courseware is told about the new resource.
                // The raw response contentNo is passed on, so an empty one gets a local code there
                // when the id is local.
                if (ContextService.AddInDataCtx.CurrentCourseware != null && ContextService.AddInDataCtx.Environment == ResourceEnvironment.PrepareCenter)
                {
                    AddResourceToCourseware(resourceData, response.contentNo);
                }
            }
            else
            {
                string errMsg = response.serverResult == null ? "" : "addMyContent error :" + response.serverResult.resultMessage;
                if (string.IsNullOrEmpty(errMsg))
                {
                    errMsg = LanguageFactory.LanguageKeys.GeoPanel_AddResourceFailed;
                }
                throw new Exception(errMsg);
            }
        }

        /// <summary>
        /// 修改资源信息
        /// </summary>
        /// <param name="_resourceData"></param>
        /// <param name="content"></param>
        private void ModifyInfo(InsertResourceData _resourceData, Content content)
        {
            UpdateMyContentReq request = new UpdateMyContentReq();
            request.content = content;
            // The content built by SetContent is changed in place to carry the existing Id and No,
            // which identify the record to update.
            request.content.contentId = Model.ResourceInfo.Id;
            request.content.contentNo = Model.ResourceInfo.No;

            UpdateMyContentResp response;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<UpdateMyContentReq, UpdateMyContentResp>().GetJsonData(request, out response) == true)
            {
                // The response's contentId replaces the stored Id.
                Model.ResourceInfo.Id = response.contentId;

                if (ContextService.AddInDataCtx.CurrentCourseware != null && ContextService.AddInDataCtx.Environment == ResourceEnvironment.PrepareCenter)
                {
                    RefreshResourceToCourseware(_resourceData, response.contentId, request.content.contentNo);
                }
            }
            else
            {
                // Unlike the add path, the server message is used without a prefix.
                string errMsg = response.serverResult == null ? "" : response.serverResult.resultMessage;
                if (string.IsNullOrEmpty(errMsg))
                {
                    errMsg = LanguageFactory.LanguageKeys.GeoPanel_ModifyResourcesFailed;
                }
                throw new Exception(errMsg);
            }
        }

        /// <summary>
        /// 推送
        /// </summary>
        /// <param name="handle">几何画板激活时获得窗口句柄</param>
        /// <param name="width">宽</param>
        /// <param name="height">高</param>
        public void Push(InvokeContext invoker, IntPtr handle, double width, double height, Image img, bool needGroup)
        {
            if (ContextService.AddInDataCtx == null)
            {
                invoker.SyncEnd(LanguageFactory.LanguageKeys.GeoPanel_SaveFailure, new Exception(LanguageFactory.LanguageKeys.GeoPanel_ContextFree));
                return;
            }
            // Offline and preview modes show a prompt and return without calling SyncEnd.
            if (ContextService.AddInDataCtx.TeachModel == AddinService.Enum.TeachModel.OfflineTeach)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OffLineCanotUse, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.OK);
                return;
            }
            if (ContextService.AddInDataCtx.TeachModel == AddinService.Enum.TeachModel.Preview)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_CantPushPreview, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.OK);
                return;
            }
            try
            {
                string title = Model.ResourceInfo.Title;
                //문서의 제목을 여는 사람 전자 필기장 생성된 Guid 문서 이미지, 이미지 생성 된 Guid.png 경로 가져오기
                string path = SystemConstValue.CURRENT_PATH + "temp\\" + Guid.NewGuid() + ".png";
                // A supplied image is cropped from offset (57, 23) and made 74 narrower and 40
                // shorter, e.g. 900 by 700 gives 826 by 660. Without an image, the window is
                // captured and cropped by ScreenCapture.
                if (img != null)
                {
                    //几何画板有最大化时的时候 截图为白底空矩形
                    Image image = cutImage(img, new System.Drawing.Point(57, 23), (int)width - 74, (int)height - 40);
                    // The GUID in the name keeps each push image distinct in the temp folder.
                    image.Save(path, System.Drawing.Imaging.ImageFormat.Png);
                    image.Dispose();
                }
                else
                {
                    ScreenCapture(handle, (int)width, (int)height, path);
                }
                // A resource without an Id or a Uri is saved first, on the same invoker, and Save
                // reports its own outcome there. On a successful first save, AddContent sets the
                // Id that PushInternal sends.
                if (Model.ResourceInfo.Id == null || Model.ResourceInfo.UriInfo == null)
                {
                    Save(invoker, "", "");
                }
                // Upload throws on failure, so a failed upload is reported through the catch
                // below.
                var fileUrl = Upload(path);
                if (fileUrl != null)
                {
                    PushInternal(fileUrl, title, needGroup);
                    invoker.SyncEnd("SCCUESS");
                }
            }
            catch (Exception exception)
            {
                invoker.SyncEnd(LanguageFactory.LanguageKeys.GeoPanel_PushFailure, exception,
                    "GetCapturePic error");
            }
        }

        /// <summary>
        /// 截取几何画板图片
        /// </summary>
        /// <param name="handle">几何窗口句柄</param>
        /// <param name="width">几何窗口的宽度</param>
        /// <param name="height">几何窗口的高度</param>
        /// <param name="filename">截图全路径地址</param>
        private void ScreenCapture(IntPtr handle, int width, int height, string filename)
        {
            // 삭제 가이 물리 이미지 File.Exists dir.FullName의 i + png 형식 파일
            if (File.Exists(filename))
            {
                // The old file is deleted first, so a failed capture leaves no stale image at that
                // path.
                File.Delete(filename);
            }
            Image image = CaptureImageUtils.CaptureWindow(handle, width, height);
            if (image == null)
            {
                // When nothing was captured, no file is written and no error is raised.
                return;
            }
            // The crop starts at offset (57, 23) and takes 75 px off the width (78 in
            // PrepareResource) and 41 off the height. For example, 800 by 600 gives 725 by 559, or
            // 722 by 559 in PrepareResource.
            int widthV = width - 75;
            if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.PrepareResource)
            {
                widthV -= 3;
            }
            Image cutImageV = cutImage(image, new System.Drawing.Point(57, 23), widthV, height - 41);
            // The full capture is disposed once it is cropped; the cropped bitmap is disposed
            // after it is saved.
            image.Dispose();
            //裁剪图片后，保存物理路径下
            if (cutImageV != null)
            {
                cutImageV.Save(filename, System.Drawing.Imaging.ImageFormat.Png);
                cutImageV.Dispose();
            }
        }

        /// <summary>
        /// 裁剪图片
        /// </summary>
        /// <param name="SrcImage">目标图片</param>
        /// <param name="pos">裁剪位置</param>
        /// <param name="cutWidth">宽度</param>
        /// <param name="cutHeight">高度</param>
        /// <returns></returns>
        private Image cutImage(Image SrcImage, System.Drawing.Point pos, int cutWidth, int cutHeight)
        {
            // Copies the rectangle of the given size at pos into a new 32bpp bitmap at the origin,
            // and the caller owns and must dispose the result. A width or height of zero or less
            // makes the Bitmap constructor throw, e.g. a window 75 px wide or narrower in
            // ScreenCapture.
            Bitmap Mapimage = new Bitmap(cutWidth, cutHeight,
              System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            Graphics g = Graphics.FromImage(Mapimage);
            Rectangle cutRect = new Rectangle(pos.X, pos.Y, cutWidth, cutHeight);
            Rectangle destRect = new Rectangle(0, 0, cutWidth, cutHeight);
            g.DrawImage(SrcImage, destRect, cutRect, GraphicsUnit.Pixel);
            g.Dispose();

            return Mapimage;
        }

        /// <summary>
        /// 资源推送
        /// </summary>
        /// <param name="url"></param>
        /// <param name="filename"></param>
        /// <param name="needGroup"></param>
        private void PushInternal(string url, string filename, bool needGroup)
        {
            // The pushed resource keeps the saved Id and No but points its Uri at the uploaded
            // PNG. Model.ResourceInfo.TypeInfo must be set, because TypeHot is copied from it.
            ResourceInfo resource = new ResourceInfo()
            {
                Id = Model.ResourceInfo.Id,
                No = Model.ResourceInfo.No,
                UriInfo = new ResourceUriInfo() { Uri = url },
                EncryptInfo = new ResourceEncryptInfo(),
                Title = filename,
                TypeInfo = new ResourceTypeInfo()
                {
                    FileExtension = "png",
                    TypeHot = Model.ResourceInfo.TypeInfo.TypeHot
                }
            };
            resource.Owner = Model.ResourceInfo.Owner;
            var push = new PushService();
            // The usage environment comes from the shared context, and the same context object is
            // passed to the push service along with the main window.
            resource.UsageEnvironment = ContextService.AddInDataCtx.Environment;
            push.PushResource(resource, ContextService.AddInDataCtx, Application.Current.MainWindow, needGroup, false);
        }

    }
}
