/*
 * Base view model for pages that show one resource, letting the user edit, save, save as a new
 * item and push it. SetResourceInfo takes a ResourceInfo, caches its GetContentInfoResp content in
 * ResourceContent and sets the edit and visibility flags. Save and SaveAs run synchronously
 * through SaveSyn, InterPubSave and InterSave. InterSave builds an update or add request from the
 * cached content, sends it through a JSON data service, then UpdateResInfo patches the local
 * ResourceInfo and broadcasts refresh messages. SaveAsyn uploads a file first; its completion
 * handler resumes the same chain using fields stored before the upload. Closing prompts for
 * unsaved edits and, through IsClosing, closes the resource once a save succeeds.
 */
using System;
using System.Collections;
using System.Windows;
using System.Collections.ObjectModel;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.CustomControls.SaveAs;
using RalmeNix.GeneralFile.Model;
using RalmeNix.GeneralFile.Service;
using MelroRex.LaunchUtils;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.FileUpload;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.addMyContent;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.ResourceOperate.UpdateMyContent;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;
using AddinService;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Message;
using AddinService.Model.Resource;
using AddinService.EventHandler.Resource;
using AddinService.Interface.Resource.Other;
using AddinService.Interface.Resource.Panel;

namespace RalmeNix.GeneralFile.ViewModel.Public
{
    /// <summary>
    /// 课件包和课件包附件页面的基类。
    /// </summary>
    public abstract class PubViewModeBase : ViewModelBase, IResourceViewModel
    {
        /// <summary>
        /// Returned by MaxLength; subclasses can override MaxLength to use another limit.
        /// </summary>
        private const int DefaultMaxLength = 60;

        /// <summary>
        /// Backing list for the property panel: filled by SetProperty, built lazily by the
        /// Properties getter and replaced or cleared after a save as.
        /// </summary>
        private ObservableCollection<PropertyInfoModel> _properties;

        protected PubViewModeBase()
        {
            // Starts true; CanSaveExecute and CanSaveAsExecute both return false once a caller
            // clears it.
            isFileLoaded = true;
        }

        /// <summary>
        /// 资源信息。
        /// </summary>
        public ResourceInfo ResourceInfo { get; protected set; }

        /// <summary>
        /// 附件本地路径。
        /// </summary>
        public string Uri { get; set; }

        /// <summary>
        /// 是否修改。
        /// </summary>
        public bool HaveEdit { get; set; }

        /// <summary>
        /// 文件是否已加载，若遇危险文件时还未加载。
        /// </summary>
        public bool isFileLoaded { get; set; }

        /// <summary>
        /// Content taken from a GetContentInfoResp in SetResourceInfo; stays as it was when the
        /// details are of another type, and stays null when no such call has set it.
        /// </summary>
        protected Content ResourceContent { get; set; }

        /// <summary>
        /// Set by SaveAs before saving; GetTitle uses it only during a save as, and InterSave
        /// passes it to UpdateResInfo as the new title.
        /// </summary>
        protected string SaveAsTitle { get; set; }

        /// <summary>
        /// Set true only by SetPropertyStatus in its two TeacherActions cases; while false, Closing
        /// lets the window close without prompting.
        /// </summary>
        protected bool CanEdit { get; set; }

        #region 保存、另存

        /// <summary>
        /// Read by SaveSyn, GetTitle and the upload completion handler, so the save-as choice
        /// survives the asynchronous upload.
        /// </summary>
        private bool _isSaveAs;

        /// <summary>
        /// 当前是否是另存
        /// </summary>
        private bool IsSaveAs
        {
            set { _isSaveAs = value; }
            get { return _isSaveAs; }
        }

        /// <summary>
        /// Stored by SaveAsyn so the upload completion handler can pass the same share range on to
        /// InterPubSave.
        /// </summary>
        private string _saveAsshareRange;

        /// <summary>
        /// 当前其他共享范围
        /// </summary>
        private string SaveAsshareRange
        {
            set { _saveAsshareRange = value; }
            get { return _saveAsshareRange; }
        }

        /// <summary>
        /// Stored by SaveAsyn and called with the save result only after a successful upload that
        /// returns files.
        /// </summary>
        private Action<bool> _asynSaveCallback;

        /// <summary>
        /// Stored by SaveAsyn; when true, InterSave skips its success popups.
        /// </summary>
        private bool _isLocalDownload;

        /// <summary>
        /// 是否异步保存中
        /// </summary>
        private bool IsAsySaving { set; get; }

        /// <summary>
        /// Set by Closing when the user chooses to save; after a successful save, InterPubSave
        /// closes the resource; it is reset after every save attempt.
        /// </summary>
        private bool IsClosing { set; get; }

        /// <summary>
        /// Set just before the dispatched Close, so the Closing handler that Close raises returns
        /// at once instead of prompting again.
        /// </summary>
        private bool IsClosed { set; get; }

        private Visibility _saveAsState = Visibility.Collapsed;
        private Visibility _saveState = Visibility.Collapsed;

        /// <summary>
        /// Hook for subclasses that track edits in another way; Closing and Release call this
        /// rather than reading HaveEdit directly.
        /// </summary>
        protected virtual bool IsHaveEdit()
        {
            return this.HaveEdit;
        }

        /// <summary>
        /// 保存。
        /// </summary>
        public virtual void Save(Action<bool> saveAsCompleted = null)
        {
            // Passes a null uri, so the update request keeps the content's existing local path;
            // the callback runs synchronously with the result.
            var isSaved = SaveSyn(null);
            if (saveAsCompleted != null) saveAsCompleted(isSaved);
        }

        public void Save()
        {
            Save(null);
        }

        /// <summary>
        /// 判断属性保存是否可用。
        /// </summary>
        /// <returns></returns>
        public virtual bool CanSaveExecute()
        {

            // The checks run in order: file loaded, then content key, then a resource to check,
            // then edit permission and authorship.
            if (!isFileLoaded)
            {
                return false;
            }
            // Blocks saving when contentKey is non-empty and not "1" after trimming; a null or
            // empty key passes. SetResourceInfo applies the same test to lock renaming.
            if ((ResourceContent != null && !string.IsNullOrEmpty(ResourceContent.contentKey)) &&
                !ResourceContent.contentKey.Trim().Equals("1"))
            {
                return false;
            }
            if (ResourceInfo == null)
            {
                return false;
            }
            // Account of the logged-in user, compared by ordinal, case-sensitive string equality
            // with the author.
            string curUserAccount = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            string resAuthorId = ResourceInfo.AuthorId;
            if (ResourceContent != null)
            {
                // A non-null creatorId on the content replaces ResourceInfo.AuthorId as the author
                // to match.
                if (ResourceContent.creatorId != null)
                {
                    resAuthorId = ResourceContent.creatorId;
                }


                // isAllowEdit equal to "0" blocks saving even for the author.
                if (ResourceContent.isAllowEdit == "0")
                {
                    return false;
                }
                // Example: account "u1" with creatorId "u2" gives false; with creatorId "u1" and
                // isAllowEdit "1" it gives true.
                if (!curUserAccount.Equals(resAuthorId))
                {
                    return false;
                }
                return true;
            }
            else
            {
                // Without cached content, authorship alone decides.
                if (curUserAccount.Equals(resAuthorId))
                {
                    return true;
                }
                return false;
            }
        }

        #endregion



        /// <summary>
        /// 打开另存为对话框。
        /// </summary>
        public virtual void SaveAs(string saveAsTitle, string saveAsShareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null)
        {
            // The title must be stored before SaveSyn, because GetTitle reads it while building
            // the add request.
            SaveAsTitle = saveAsTitle;
            var isSaved = SaveSyn(null, true, false, saveAsShareRange);
            // Clears the property list; the next read of Properties builds a fresh collection
            // through the getter.
            this.Properties = null;
            // On success, ResourceInfo passed here has already been updated by UpdateResInfo with
            // the new id and number.
            if (saveAsCompleted != null) saveAsCompleted(isSaved, ResourceInfo, saveAsTitle);
        }


        /// <summary>
        /// Unlike CanSaveExecute, this has no authorship check, so a user may save a copy of
        /// someone else's content if editing is allowed.
        /// </summary>
        public virtual bool CanSaveAsExecute()
        {
            if (!isFileLoaded)
            {
                return false;
            }
            if ((ResourceContent != null && !string.IsNullOrEmpty(ResourceContent.contentKey)) && !ResourceContent.contentKey.Trim().Equals("1"))
            {
                return false;
            }
            if (ResourceContent != null)
            {
                if (ResourceContent.isAllowEdit == "0")
                {
                    return false;
                }
                return true;
            }
            // Without cached content, save as is never offered.
            return false;
        }

        /// <summary>
        /// Example: title "Unit 1" gives "Unit 1-" followed by the localized counterpart text.
        /// </summary>
        public string GetSaveAsDefaultName()
        {

            return string.Format("{0}-{1}", ResourceInfo.Title,
                LanguageFactory.LanguageKeys.GlobalLanguage_Counterpart);

        }

        /// <summary>
        /// Uses the same format as GetSaveAsDefaultName but is virtual; Closing passes its result
        /// as the save-as title.
        /// </summary>
        public virtual string GetSaveAsDiagTitle()
        {
            return string.Format("{0}-{1}", ResourceInfo.Title,
                LanguageFactory.LanguageKeys.GlobalLanguage_Counterpart);
        }

        #region 按钮状态

        /// <summary>
        /// 另存为按钮状态。
        /// </summary>
        public Visibility SaveAsState
        {
            // Bound by the view; SetPropertyStatus sets it, and each set raises a change
            // notification.
            get
            {
                return _saveAsState;
            }
            set
            {
                _saveAsState = value;
                RaisePropertyChanged("SaveAsState");
            }
        }

        /// <summary>
        /// 保存按钮状态。
        /// </summary>
        public Visibility SaveState
        {
            // Same pattern as SaveAsState, for the save button.
            get
            {
                return _saveState;
            }
            set
            {
                _saveState = value;
                RaisePropertyChanged("SaveState");
            }
        }

        #endregion
     
        /// <summary>
        /// Only changes the title in memory and marks an edit; the new name reaches the server on
        /// the next save through GetTitle or ResourceInfo.Title.
        /// </summary>
        public virtual void Rename(string newName)
        {
            ResourceInfo.Title = newName;
            HaveEdit = true;
        }

        #region IResourcePanel接口

        public event CloseEventHandler CloseEvent;

        private Visibility _propertiesVisble = Visibility.Collapsed;
        private Visibility _renameVisiable = Visibility.Collapsed;
        private bool _propertiesCanEdit = true;

        #region IRename接口
        /// <summary>
        /// Unlike the other visibility properties here, setting this raises no change notification.
        /// </summary>
        public Visibility RenameVisiable
        {
            get { return _renameVisiable; }
            set
            {
                _renameVisiable = value;
            }
        }

        /// <summary>
        /// Default limit comes from DefaultMaxLength.
        /// </summary>
        public virtual int MaxLength
        {
            get { return DefaultMaxLength; }
        }
        #endregion

        #region IResourceClose接口

        /// <summary>
        /// The window may close without a prompt when it is already closed by a save, when it is
        /// not editable, when it has no edit, or when neither save path is allowed.
        /// </summary>
        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (IsClosed)
            {
                return;
            }
            if (this.CanEdit == false)
            {
                return;
            }
            if (!IsHaveEdit())
            {
                return;
            }
            if (CanSaveAsExecute() || CanSaveExecute())
            {
                // Three-button prompt; the result decides whether closing goes ahead, stops, or
                // stops while a save runs.
                MsgResult result = RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_SaveResourceTip, MsgButton.OkNoCancle, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                switch (result)
                {
                    // Button1 keeps the window open and saves nothing.
                    case MsgResult.Button1:
                        e.Cancel = true;
                        break;
                    // Cancel leaves e.Cancel untouched, so the window closes without saving.
                    case MsgResult.Cancel:
                        break;
                    default:
                        // Any other result cancels this close and saves; a successful save closes
                        // the resource later through InterPubSave.
                        IsClosing = true;
                        e.Cancel = true;
                        // A normal save is preferred; save as runs with an empty share range, so
                        // the share range comes from the property panel.
                        if (CanSaveExecute() == true)
                        {
                            Save();
                        }
                        else if (CanSaveAsExecute() == true)
                        {
                            SaveAs(GetSaveAsDiagTitle(), "", null);
                        }
                        break;
                }
            }

        }

        #endregion

        #region IResourceViewModel接口
        /// <summary>
        /// 设置资源数据。
        /// </summary>
        /// <param name="resourceInfo"></param>
        public virtual void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Must run before any save, since both request builders read
            // ResourceInfo.ResourceDetails.
            ResourceInfo = resourceInfo;
            if (ResourceInfo.ResourceDetails is GetContentInfoResp)
            {
                ResourceContent = (ResourceInfo.ResourceDetails as GetContentInfoResp).content;
                // A non-empty content name replaces the incoming title.
                if (!string.IsNullOrEmpty(ResourceContent.name))
                {
                    ResourceInfo.Title = ResourceContent.name;
                }
            }


            // Runs before the lockouts below, so these can collapse rename and disable properties
            // after SetPropertyStatus made them visible.
            SetPropertyStatus(resourceInfo);

            //非云资源（无文件、文件未下载）不能重命名,设置属性
            if ((ResourceContent != null && !string.IsNullOrEmpty(ResourceContent.contentKey)) && !ResourceContent.contentKey.Trim().Equals("1"))
            {
                PropertiesCanEdit = false;
                RenameVisiable = Visibility.Collapsed;
            }
            else if (ResourceContent != null && ResourceContent.isAllowEdit == "0")
            {
                PropertiesCanEdit = false;
                RenameVisiable = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// 判断是否需要检测文件状态
        /// </summary>
        /// <returns></returns>
        public virtual bool IsNeedDownload()
        {
            // Always true here; subclasses may override it.
            return true;
        }

        /// <summary>
        /// 属性信息是否可编辑。
        /// </summary>
        public bool PropertiesCanEdit
        {
            get
            {
                return _propertiesCanEdit;
            }
            set
            {
                _propertiesCanEdit = value;
                RaisePropertyChanged("PropertiesCanEdit");
            }
        }

        /// <summary>
        /// 属性控件显示状态。
        /// </summary>
        public Visibility PropertiesVisble
        {
            get
            {
                return _propertiesVisble;
            }
            set
            {
                _propertiesVisble = value;
                RaisePropertyChanged("PropertiesVisble");
            }
        }


        /// <summary>
        /// 属性控件数据源。
        /// </summary>
        public ObservableCollection<PropertyInfoModel> Properties
        {
            get
            {
                // The first read creates the collection and fills it with the teacher-actions
                // defaults; later reads return the cached list unchanged.
                if (_properties == null)
                    _properties = new ObservableCollection<PropertyInfoModel>();
                else
                    return _properties;
                ResourcePropertyControl.GenerateTeacherActionsItemSource(ContextService.AddInDataCtx, ref _properties);

                return _properties;
            }
            set
            {
                // A change notification is raised only when the reference changes, so setting null
                // twice notifies once.
                if (_properties != value)
                {
                    _properties = value;
                    RaisePropertyChanged("Properties");
                }
            }
        }
        #endregion

        /// <summary>
        /// 根据传递过来数据内容设置按钮状态
        /// </summary>
        /// <param name="resourceInfo"></param>
        private void SetPropertyStatus(ResourceInfo resourceInfo)
        {
            // A null argument throws at once.
            if (resourceInfo == null)
            {
                throw (new Exception("ResourceInfo is empty in PubViewModeBase!"));
            }

            // 编辑资源
            if (resourceInfo.UsageEnvironment == ResourceEnvironment.TeacherActions)
            {
                // A linked package shown as a resource gets every control visible and its
                // properties loaded from the content.
                if (resourceInfo.TypeInfo.TypeHot == HotType.关联课件包 && resourceInfo.ShowType == ResourceShowType.Resource)
                {
                    CanEdit = true;
                    PropertiesVisble = Visibility.Visible;
                    RenameVisiable = Visibility.Visible;
                    SaveState = Visibility.Visible;
                    SaveAsState = Visibility.Visible;
                    SetProperty();
                    return;
                }
                // An attachment shown as a resource may be saved but gets no property panel,
                // rename or save as.
                if (resourceInfo.TypeInfo.TypeHot == HotType.课件包附件 && resourceInfo.ShowType == ResourceShowType.Resource)
                {
                    CanEdit = true;
                    PropertiesVisble = Visibility.Collapsed;
                    RenameVisiable = Visibility.Collapsed;
                    SaveState = Visibility.Visible;
                    SaveAsState = Visibility.Collapsed;
                    return;
                }
            }
            //非编辑资源情况
            PropertiesVisble = Visibility.Collapsed;
        }

        /// <summary>
        /// 设置课件属性
        /// </summary> 
        protected void SetProperty()
        {

            // Needs ResourceContent to be set; fills _properties by reference from the content's
            // share range, section, grade, term and subject.
            ResourcePropertyControl.GenerateItemSourceByFactors(ResourceContent.shareRange, ResourceContent.schoolSection,
                ResourceContent.gradeId, ResourceContent.termId, ResourceContent.subjectId, ref _properties);
        }

        /// <summary>
        /// 保存课件属性
        /// </summary> 
        /// <param name="content"></param>
        protected void SaveProperties(Content content)
        {

            // Reading Properties may build the default list first; the callback writes the chosen
            // values back into the request content.
            ResourcePropertyControl.GetProperty(Properties,
                (string shareRange,
                    string strSection,
                    string strGrade,
                    string strTerm,
                    string strSubject) =>
                {
                    content.shareRange = shareRange;
                    // The share range goes into both shareRange and shareing, so the two fields
                    // stay equal.
                    content.shareing = shareRange;
                    content.schoolSection = strSection;
                    content.gradeId = strGrade;
                    content.termId = strTerm;
                    content.subjectId = strSubject;
                });
        }

        /// <summary>
        /// 异步保存
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="isSaveAs"></param>
        /// <param name="isLocalDownload"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        protected void SaveAsyn(string uri, bool isSaveAs = false, bool isLocalDownload = false,
            Action<bool> callback = null, string saveAsshareRange = "")
        {
            // 云文件不上传，只保存
            if ((ResourceContent != null) && (ResourceContent.encryptStatus != "1"))
            {
                return;
            }
            // A call made while an upload is running is dropped along with its callback.
            if (IsAsySaving)
            {
                return;
            }
            // These fields carry the request's options across the upload, since the completion
            // handler receives only the upload result.
            _asynSaveCallback = callback;
            _isLocalDownload = isLocalDownload;
            IsAsySaving = true;
            IsSaveAs = isSaveAs;
            SaveAsshareRange = saveAsshareRange;
            var upHelp = BusinessFactory.GetInstance().GetUpLoadService();
            string path = ServerUriService.HttpUploadPath;
            // The handler is attached to the upload service each time before the file is sent.
            upHelp.OnDataComplete += OnUpdateDataComplete;
            upHelp.UpFile(path, uri);
        }

        /// <summary>
        /// 同步保存
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="isSaveAs"></param>
        /// <param name="isLocalDownload"></param>
        /// <returns></returns>
        protected virtual bool SaveSyn(string uri, bool isSaveAs = false, bool isLocalDownload = false, string saveAsshareRange = "")
        {
            // Sets the flag first so GetTitle, which reads _isSaveAs, sees the save-as choice.
            IsSaveAs = isSaveAs;

            return InterPubSave(uri, _isSaveAs, isLocalDownload, saveAsshareRange);
        }

        private bool InterPubSave(string uri, bool isSaveAs = false, bool isLocalDownload = false, string saveAsshareRange = "")
        {
            try
            {
                // On success the edit flag is cleared, so Closing and Release no longer treat the
                // resource as modified.
                if (InterSave(uri, isSaveAs, isLocalDownload, saveAsshareRange))
                {
                    HaveEdit = false;
                    if (IsClosing)
                    {
                        IsClosed = true;
                        // Close is queued on the dispatcher so it runs after the current Closing
                        // handler returns; IsClosed is set first so that re-entry returns early.
                        DispatcherUtils.BeginInvoke(() => ResourceInfo.Close());
                    }

                    return true;
                }

            }
            catch (Exception ex)
            {
                // Exceptions are only logged; the method then returns false.
                Log.Write(Log.LogType.Error, ex.ToString(), "PubViewModeBase-InterPubSave");
            }
            finally
            {
                // These reset after every attempt, so a failed save during close leaves the window
                // open and a later close prompts again.
                IsAsySaving = false;
                IsClosing = false;
            }

            return false;
        }

        /// <summary>
        /// 实际的保存逻辑
        /// </summary>
        /// <param name="strRemotePath"></param>
        /// <param name="isSaveAs"></param>
        /// <param name="isLocalDown"></param>
        /// <returns></returns>
        private bool InterSave(string strRemotePath, bool isSaveAs, bool isLocalDown = false, string saveAsShareRange = "")
        {
            BusinessLaunchCommonFactory ci = BusinessLaunchCommonFactory.GetInstance();

            // A plain save sends an update for the existing content; a save as sends an add
            // request for a new content item.
            if (!isSaveAs)
            {
                var sever = ci.GetJsonDataService<UpdateMyContentReq, UpdateMyContentResp>();
                UpdateMyContentReq req = GetUpdateMyContentReq(strRemotePath);
                // With no GetContentInfoResp details or content there is nothing to send; this
                // counts as success and the caller clears HaveEdit.
                if (req == null)
                {
                    return true;
                }

                UpdateMyContentResp jsonResult;
                bool success = sever.GetJsonData(req, out jsonResult);
                if (!success)
                {
                    RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SaveFailed"),
                        LanguageFactory.GetStringByKey("GlobalLanguage_Error"));
                    // The server's result code and message go into the error log along with the
                    // failure message shown to the user.
                    string err =
                        string.Format("平台返回信息：code={0} message={1}",
                            jsonResult.serverResult.resultCode,
                            jsonResult.serverResult.resultMessage);
                    Log.Write(Log.LogType.Error, "保存失败", err, jsonResult.serverResult.resultMessage);
                    return false;
                }

                // Passes no title, so UpdateResInfo also sends the edit-resource message with the
                // returned contentId.
                UpdateResInfo(strRemotePath, jsonResult.contentId);
                if (!isLocalDown)
                {
                    RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SaveSuccess"));
                }
            }
            else
            {
                var sever = ci.GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>();
                // The share range passed in overrides the one chosen in the property panel when it
                // is non-empty.
                AddAndModifyContentReq req = GetAddMyContentReq(strRemotePath, saveAsShareRange);
                AddAndModifyContentResp jsonResult;
                bool success = sever.GetJsonData(req, out jsonResult);
                if (!success)
                {
                    RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GeneralFile_SaveAsFailed"),
                        LanguageFactory.GetStringByKey("GlobalLanguage_Error"));
                    string err =
                        string.Format("平台返回信息：code={0} message={1}",
                            jsonResult.serverResult.resultCode,
                            jsonResult.serverResult.resultMessage);
                    Log.Write(Log.LogType.Error, "另存失败", err, jsonResult.serverResult.resultMessage);
                    return false;
                }

                // A non-empty SaveAsTitle renames the local resource and suppresses the
                // edit-resource message; a null title leaves the name as it was.
                UpdateResInfo(strRemotePath, jsonResult.contentId, SaveAsTitle, jsonResult.contentNo);

                if (!isLocalDown)
                {
                    // Rebuilds the panel from the values actually sent, including any share range
                    // override, so it shows what was saved.
                    if (req.content != null)
                    {
                        var properties = new ObservableCollection<PropertyInfoModel>();

                        ResourcePropertyControl.GenerateItemSourceByFactors(req.content.shareRange,
                            req.content.schoolSection, req.content.gradeId, req.content.termId,
                            req.content.subjectId, ref properties);
                        if (Properties != null)
                        {
                            Properties = properties;
                        }
                    }
                   
                    RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SuccessSaveAs"));
                }
            }
            return true;
        }

        /// <summary>
        /// Upload completion: on failure it reports and logs; on success it resumes InterPubSave
        /// with the options stored by SaveAsyn.
        /// </summary>
        private void OnUpdateDataComplete(bool isSuccess, FileUpRsp rsp, Exception arg3)
        {
            if (!isSuccess)
            {
                // Clears the busy flag so a later upload can start; the stored callback is not
                // invoked on failure.
                IsAsySaving = false;
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GeneralFile_UploadFileFailed"),
                    LanguageFactory.GetStringByKey("GlobalLanguage_Error"));
                // Logs the most specific detail available: the response as JSON, then the
                // exception, then a generic message.
                if (rsp != null)
                {
                    string err = JsonConvertUtils.ObjToJson(rsp);
                    Log.Write(Log.LogType.Error, "UpFile error", err);
                }
                else if (arg3 != null)
                {
                    Log.Write(Log.LogType.Error, "异常", "UpFile error", arg3.ToString());
                }
                else
                {
                    Log.Write(Log.LogType.Error, "错误", "UpFile error");
                }
            }
            else
            {
                if (rsp.succFiles == null)
                {
                    Log.Write(Log.LogType.Error, "", "UpFile error", rsp.failReason);
                }
                else
                {
                    // Only the first entry's value in succFiles is used, as the remote path of the
                    // uploaded file.
                    IDictionaryEnumerator enu = (IDictionaryEnumerator)rsp.succFiles.GetEnumerator();
                    enu.MoveNext();
                    string uri = enu.Entry.Value.ToString();
                    // InterPubSave clears IsAsySaving and, if a close was pending, closes the
                    // resource.
                    var isSaved = InterPubSave(uri, _isSaveAs, _isLocalDownload, SaveAsshareRange);
                    if (_asynSaveCallback != null)
                    {
                        _asynSaveCallback(isSaved);
                    }
                }
            }
        }

        private string GetTitle()
        {
            // Example: a save as with SaveAsTitle "Copy" gives "Copy"; a save as with a null
            // title, as Release makes, gives the current title.
            if (_isSaveAs && !string.IsNullOrEmpty(SaveAsTitle))
            {
                return SaveAsTitle;
            }

            return this.ResourceInfo.Title;
        }

        private void UpdateResInfo(string strRemotePath, string contentId, string saveAsTitle = null,
            string contentNo = "")
        {
            if (!string.IsNullOrEmpty(saveAsTitle))
            {
                ResourceInfo.Title = saveAsTitle;
            }
            // The current user becomes author and the returned id replaces the old one, so a saved
            // copy then passes CanSaveExecute's authorship check.
            ResourceInfo.AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            ResourceInfo.Id = contentId;
            GetContentInfoResp detail = ResourceInfo.ResourceDetails as GetContentInfoResp;
            // Without GetContentInfoResp details, only title, author and id change and no messages
            // are sent.
            if (detail == null)
            {
                return;
            }

            detail.content.createUserId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            detail.content.creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            detail.content.publishUserId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            detail.content.publishUser = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userName;
            detail.content.contentId = contentId;
            // Only a save as returns a content number; a plain save leaves the existing one.
            if (!string.IsNullOrEmpty(contentNo))
            {
                detail.content.contentNo = contentNo;
                ResourceInfo.No = contentNo;
            }
            if (!string.IsNullOrEmpty(saveAsTitle))
            {
                detail.content.name = saveAsTitle;
            }
            // A remote path is written to UriInfo and the first file entry, so fileList must have
            // at least one entry here.
            if (!string.IsNullOrEmpty(strRemotePath))
            {
                ResourceInfo.UriInfo.Uri = strRemotePath;
                detail.content.fileList[0].localPath = strRemotePath;
            }

            var iMsgr = CoreFactory.GetInstance().GetMessangerService();
            // The edit-resource message goes out only when no new title was given; it carries the
            // id, current title, resource code and path.
            if (string.IsNullOrEmpty(saveAsTitle))
            {
                try
                {

                    var res = new resource()
                    {
                        resourcesId = contentId,
                        resourcesName = ResourceInfo.Title,
                        contentNo = detail.content.resourceCode,
                        fileUrl = strRemotePath
                    };//添加到课件资源列表中
                    DispatcherUtils.BeginInvoke(() =>
                        iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_EDITRESOURCE, res));//如果不是另存为，则直接刷新本地的资源
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex.StackTrace, "无法添加公式到课件资源列表中");
                }
            }
            // The refresh message is sent on every path that reaches this point, after any edit
            // message queued above.
            DispatcherUtils.BeginInvoke(() =>
                iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE));
        }

        /// <summary>
        /// 获取添加页面的请求体。
        /// </summary>
        /// <param name="strRemotePath"></param>
        /// <param name="saveAsshareRange"></param>
        /// <returns></returns>
        private AddAndModifyContentReq GetAddMyContentReq(string strRemotePath, string saveAsshareRange)
        {
            // Returns null when the resource has no GetContentInfoResp details or no content.
            GetContentInfoResp detail = ResourceInfo.ResourceDetails as GetContentInfoResp;
            if (detail == null)
            {
                return null;
            }

            JsonModel.ResourceOperate.Content content = detail.content;
            if (content == null)
            {
                return null;
            }

            // Book and catalog come from the current courseware and are null when there is none;
            // the creator and publisher fields are set to the logged-in user.
            var req = new AddAndModifyContentReq()
            {
                bookId = ContextService.AddInDataCtx.CurrentCourseware == null
                    ? null
                    : ContextService.AddInDataCtx.CurrentCourseware.bookId,
                catalogId = ContextService.AddInDataCtx.CurrentCourseware == null
                    ? null
                    : ContextService.AddInDataCtx.CurrentCourseware.catalogId,
                content = new JsonModel.ResourceOperate.Content()
                {
                    name = GetTitle(),
                    catalogId = content.catalogId,
                    format = content.format,
                    clikcTimes = content.clikcTimes,
                    referTimes = content.referTimes,
                    downTimes = content.downTimes,
                    status = content.status,
                    statusName = content.statusName,
                    createUserName = content.createUserName,

                    isFavority = content.isFavority,
                    isNeedEncrypt = content.isNeedEncrypt,
                    contentKey = content.contentKey,
                    keyword = content.keyword,
                    description = content.description,
                    author = content.author,
                    authorCompany = content.authorCompany,
                    schoolSection = content.schoolSection,
                    subjectId = content.subjectId,
                    grade = content.grade,
                    term = content.term,
                    sourceId = content.sourceId,
                    languageId = content.languageId,
                    bookId = content.bookId,
                    type = content.type,
                    parentId = content.parentId,
                    readRangeId = content.readRangeId,
                    readRangeName = content.readRangeName,
                    encryptStatus = "1",//加密状态默认为未加密
                    subContentType = content.subContentType,
                    subMediaFormat = content.subMediaFormat,
                    contentTypeName = content.contentTypeName,
                    mediaformat = content.mediaformat,
                    mediaformaName = content.mediaformaName,
                    publishDate = content.publishDate,
                    quoteNum = content.quoteNum,
                    borwerNum = content.borwerNum,
                    downloadNum = content.downloadNum,
                    isEncrypt = "1",//设置为未加密
                    schoolCection = content.schoolCection,
                    contentType = content.contentType,
                    fileList = content.fileList,
                    knowledgeList = content.knowledgeList,
                    catalogList = content.catalogList,
                    publisherList = content.publisherList,
                    objectList = content.objectList,
                    createUserId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                    creatorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                    publishUserId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                    publishUser = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userName
                }
            };
            // 不用判断是否上传，字段没有此内容直接等于null,和未上传没有区别
            if (!string.IsNullOrEmpty(strRemotePath))
            {
                req.content.localPath = strRemotePath;
                if (req.content.fileList != null)
                {
                    req.content.fileList[0].fileMd5 = FileUtils.GetMd5HashFromFile(Uri);
                    req.content.fileList[0].localPath = strRemotePath;
                    req.content.fileList[0].fileName = GetTitle();
                }
            }
            else if (ResourceContent != null)
            {
                req.content.localPath = ResourceContent.localPath;
                if (req.content.fileList != null)
                {
                    req.content.fileList[0].fileMd5 = FileUtils.GetMd5HashFromFile(Uri);
                    if (ResourceContent.fileList != null)
                    {
                        req.content.fileList[0].localPath = ResourceContent.fileList[0].localPath;
                        req.content.fileList[0].fileName = GetTitle();
                    }
                }
            }

            //属性
            SaveProperties(req.content);
            if (!string.IsNullOrEmpty(saveAsshareRange))
            {
                req.content.shareRange = saveAsshareRange;
                req.content.shareing = saveAsshareRange;
                Properties = null;
            }
            return req;
        }

        /// <summary>
        /// 获取修改页面的请求体。
        /// </summary>
        /// <param name="strRemotePath"></param>
        /// <returns></returns>
        private UpdateMyContentReq GetUpdateMyContentReq(string strRemotePath)
        {
            // Returns null under the same conditions as GetAddMyContentReq; InterSave treats that
            // as a successful no-op.
            GetContentInfoResp detail = ResourceInfo.ResourceDetails as GetContentInfoResp;
            if (detail == null)
            {
                return null;
            }

            JsonModel.ResourceOperate.Content content = detail.content;
            if (content == null)
            {
                return null;
            }

            // Unlike the add request, this keeps the existing contentId, contentNo and original
            // creator and publisher fields.
            var req = new UpdateMyContentReq()
            {
                content = new JsonModel.ResourceOperate.Content()
                {
                    name = GetTitle(),
                    catalogId = content.catalogId,
                    subContentType = content.subContentType,
                    type = content.type,
                    bookId = content.bookId,
                    format = content.format,
                    grade = content.grade,
                    author = content.author,
                    createUserName = content.createUserName,
                    contentType = content.contentType,
                    contentNo = content.contentNo,
                    authorCompany = content.authorCompany,
                    borwerNum = content.borwerNum,
                    term = content.term,
                    subjectId = content.subjectId,
                    subMediaFormat = content.subMediaFormat,
                    statusName = content.statusName,
                    status = content.status,
                    sourceId = content.sourceId,
                    shareing = content.shareing,
                    schoolSection = content.schoolSection,
                    schoolCection = content.schoolCection,
                    referTimes = content.referTimes,
                    readRangeName = content.readRangeName,
                    readRangeId = content.readRangeId,
                    quoteNum = content.quoteNum,
                    publishUserId = content.publishUserId,
                    publishUser = content.publishUser,
                    publishDate = content.publishDate,
                    parentId = content.parentId,
                    mediaformat = content.mediaformat,
                    mediaformaName = content.mediaformaName,
                    languageId = content.languageId,
                    keyword = content.keyword,
                    isNeedEncrypt = content.isNeedEncrypt,
                    isFavority = content.isFavority,
                    isEncrypt = content.isEncrypt,
                    encryptStatus =
                        content.encryptStatus != "1" ? "2" : "1",//如果原来的加密状态不是未加密，则设置为加密状态就认为是加密，否则是未加密
                    downloadNum = content.downloadNum,
                    downTimes = content.downTimes,
                    description = content.description,
                    createUserId = content.createUserId,
                    contentTypeName = content.contentTypeName,
                    contentKey = content.contentKey,
                    contentId = content.contentId,
                    clikcTimes = content.clikcTimes,
                    publisherList = content.publisherList,
                    objectList = content.objectList,
                    knowledgeList = content.knowledgeList,
                    catalogList = content.catalogList,
                    fileList = content.fileList
                }

            };
            // 不用判断是否上传，字段没有此内容直接等于null,和未上传没有区别
            if (!string.IsNullOrEmpty(strRemotePath))
            {
                req.content.localPath = strRemotePath;
                if (req.content.fileList != null)
                {
                    req.content.fileList[0].fileMd5 = FileUtils.GetMd5HashFromFile(Uri);
                    req.content.fileList[0].localPath = strRemotePath;
                    // Uses ResourceInfo.Title rather than GetTitle, so a pending SaveAsTitle never
                    // renames the file on a plain save.
                    req.content.fileList[0].fileName = ResourceInfo.Title;
                }
            }
            else if (ResourceContent != null)
            {
                req.content.localPath = ResourceContent.localPath;
                if (req.content.fileList != null)
                {
                    req.content.fileList[0].fileMd5 = FileUtils.GetMd5HashFromFile(Uri);
                    if (ResourceContent.fileList != null)
                    {
                        req.content.fileList[0].localPath = ResourceContent.fileList[0].localPath;
                        req.content.fileList[0].fileName = ResourceInfo.Title;
                    }
                }
            }

            //属性
            SaveProperties(req.content);
            return req;
        }


        /// <summary>
        /// 获取共享范围列表
        /// </summary>
        /// <returns></returns>
        public void InitShareRange(out ObservableCollection<ShareInfo> rangeList)
        {
            // Personal is always the first option and is unchecked.
            rangeList = new ObservableCollection<ShareInfo>();

            UserInfo user = BusinessLaunchCommonFactory.GetInstance().GetCceLoginService().GetCurrentLoginUser();
            rangeList.Add(new ShareInfo()
            {
                DictName = LanguageFactory.LanguageKeys.GlobalLanguage_Personal,
                DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.Private),
                DictId = EnumUtils.EnumToString(AddResourceShareingEnum.Private),
                IsChecked = false
            });
            // School is offered to users whose orgType is not Personal, and is pre-checked when
            // orgType is School.
            if (
                !user.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.Personal)))
            {
                rangeList.Add(new ShareInfo()
                {
                    DictName = LanguageFactory.LanguageKeys.GlobalLanguage_School,
                    DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.School),
                    DictId = EnumUtils.EnumToString(AddResourceShareingEnum.School),
                    IsChecked =
                        user.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.School))
                });
            }

            if (user != null && !string.IsNullOrEmpty(user.orgType))
            {
                string ALLOW_DISTRICT_SHARE = BusinessFactory.GetInstance().GetAppConfigService().GetAppConfigNecessaryValue(ConfigKeyEnum.allowManageSchoolSection);
                // District is offered when the parent organisation is a district or the config
                // value equals "1"; it is pre-checked for Personal users.
                if (user.isParentOrgTypeDistrict || (!string.IsNullOrEmpty(ALLOW_DISTRICT_SHARE) && ALLOW_DISTRICT_SHARE.Equals("1")))
                {
                    rangeList.Add(new ShareInfo()
                    {
                        DictName = LanguageFactory.LanguageKeys.GlobalLanguage_District,
                        DictValue = EnumUtils.EnumToString(AddResourceShareingEnum.District),
                        DictId = EnumUtils.EnumToString(AddResourceShareingEnum.District),
                        IsChecked = user.orgType.Equals(EnumUtils.EnumToString(OrganizationTypeEnum.Personal))
                    });
                }
            }
        }

        /// <summary>
        /// 课件包推送。
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void Release(ResourceInfo resourceInfo)
        {
            // Offline runs only show a message and push nothing.
            if (ContextService.AddInDataCtx.RunType == RunType.PersonOffLine)
            {
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.GlobalLanguage_OfflineCantPush, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
            }
            else
            {

                GeneralFilePush releService = new GeneralFilePush();
                // When the resource is edited and can be saved, the push runs on the dispatcher
                // only after the save succeeds; the return prevents a second push.
                if (CanSaveExecute() && IsHaveEdit())
                {


                    //课件保存成功后再推送
                    Save((re) =>
                    {
                        if (re)
                        {
                            DispatcherUtils.Invoke(() =>
                            {
                                releService.Push(resourceInfo, true);
                            });
                        }
                    });
                    return;
                }

                if (CanSaveAsExecute() && IsHaveEdit())
                {
                    // A null title makes GetTitle fall back to the current title, and a null share
                    // range leaves the panel's share range in place.
                    SaveAs(null, null, (i, re, str) =>
                    {
                        if (i)
                        {
                            DispatcherUtils.Invoke(() =>
                            {
                                releService.Push(resourceInfo, true);
                            });
                        }
                    });
                }
                else
                {
                    // Without pending edits, or when neither save path is allowed, the resource is
                    // pushed as it is.
                    releService.Push(resourceInfo, true);

                }
            }
        }
        #endregion
    }
}
