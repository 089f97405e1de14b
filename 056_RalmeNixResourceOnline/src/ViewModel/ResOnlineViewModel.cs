/*
 * Edits, saves and publishes a resource whose content is a web address, which is held in OnlineUrl
 * and stored in the record's description field. SetResourceInfo either loads an existing record
 * from a GetContentInfoResp or starts a new one. Saving goes through AsynBeginSaveOnlineRes: it
 * checks the address against the Regex pattern, then runs AddOnlineContent through
 * AsyncInvokeUtils.Invoke when the record has no contentId yet, or ModifyOnlineContent when it
 * does. After a successful save, the completion step clears EditFlag, broadcasts a refresh message
 * and, when a courseware is open, an add or edit message. A record published by another account is
 * never updated in place; Closing and Release copy it instead, by clearing contentId so that the
 * add path creates a new record. Of the two subclasses, one adds pushing to an interactive
 * classroom and the other adds only contract attributes.
 */
namespace RalmeNix.ResourceOnline.ViewModel
{
    using System;
    using System.Windows;
    using System.Text.RegularExpressions;
    using System.Collections.ObjectModel;

    using AddinService.Attributes.Resource;
    using AddinService.Enum.Resource;
    using AddinService.Enum.ResourcePlayer;
    using AddinService.EventHandler.Resource;
    using AddinService.Interface.Resource.Other;
    using AddinService.Interface.Resource.Panel;
    using AddinService.Interface.ResourcePlayer.Base;
    using AddinService.Interface.ResourcePlayer.Component.Editor;
    using AddinService.Model.Resource;

    using CommonUIControl.PropertyControl;

    using CustomControls.SaveAs;

    using JsonModel.ResourceOperate;
    using JsonModel.ResourceOperate.addMyContent;
    using JsonModel.ResourceOperate.getContentInfo;
    using JsonModel.ResourceOperate.getResourceList;
    using JsonModel.ResourceOperate.UpdateMyContent;

    using LaunchMVVM.Model;
    using LaunchMVVM.ViewModel;

    using RalmeNix.Core;
    using RalmeNix.Core.Interface.Message;
    using RalmeNix.GlobalLanguage;
    using MelroRex.LaunchUtils;

    using UIResources.Enums;

    using BusinessCommon.MsgBoxService;

    using RalmeNix.ResourceOnline.Service;


    /// <summary>
    /// 在线资源ViewModel
    /// </summary>
    public class ResOnlineViewModel : ViewModelBase, IEditer, IResourceViewModel, IResourcePart, IDisposable, IRename, IResourceClose
    {
        // 资源关闭标志
        public bool CloseFlag = false;

        /// <summary>
        /// Backs CanClose. AsynBeginSaveOnlineRes and AddOnlineContent set it to false when the
        /// address fails the pattern check, and AddOnlineContent sets it back to true once the
        /// address passes.
        /// </summary>
        private bool _canClose = true;

        /// <summary>
        /// Cleared by the scope in AsynBeginSaveOnlineRes while a save request runs, so
        /// JudgeCanSave and CanSaveExecute report false until it is restored.
        /// </summary>
        private bool _canSave = true;

        /// <summary>
        /// 标题默认最大长度
        /// </summary>
        private const int DefaultMaxLength = 60;

        /// <summary>
        /// Backing field for RenameVisiable; SetResourceInfo collapses it in the classroom
        /// environment and for download-style display.
        /// </summary>
        private Visibility _renameVisiable;

        /// <summary>
        /// 正则表达式
        /// </summary>
        const string Regex = @"((http|ftp|https)://){1}(([a-zA-Z0-9\._-]+\.[a-zA-Z]{2,6})|([0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}))(:[0-9]{1,4})*(/[a-zA-Z0-9\&%_\./-~-]*)?";

        /// <summary>
        /// Set only by SaveAs and never cleared, so it is invoked after that save and after every
        /// later successful save, until another SaveAs replaces it.
        /// </summary>
        private Action<bool, ResourceInfo, string> _saveAsCompleted;

        /// <summary>
        /// Backing field for SaveAsState; SetResourceInfo changes it only in the classroom
        /// environment, where it is collapsed.
        /// </summary>
        private Visibility _saveAsState;

        /// <summary>
        /// Backing field for SaveState; SetResourceInfo collapses it only in the classroom
        /// environment.
        /// </summary>
        private Visibility _saveState;

        /// <summary>
        /// Empty until Title is first read or assigned; the Title getter fills it from CreateTitle,
        /// and CreateTitle(true) may also seed it.
        /// </summary>
        private string _title;

        // 资源属性集合
        private ObservableCollection<PropertyInfoModel> _resOnlineProperties;

        // 在线资源详情实例
        private Content _curResDetails;

        /// <summary>
        /// The address the user typed. AddOnlineContent always copies it into
        /// CurResDetails.description, while ModifyOnlineContent copies it only while EditFlag is
        /// set.
        /// </summary>
        private string _onlineUrl;


        #region 实现 IResourceClose 接口
        /// <summary>
        /// 关闭资源事件
        /// </summary>
        public event CloseEventHandler CloseEvent;

        /// <summary>
        /// 显示关闭确认框
        /// </summary>
        /// <param name="sender">发送方</param>
        /// <param name="e">取消原因</param>
        public void Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 如果没有修改过
            if (!EditFlag)
            {
                // With no unsaved change, the view is disposed and e.Cancel is left untouched, so
                // the close goes ahead.
                Dispose();
                return;
            }

            // 如果修改过则提示保存至资源中心
            MsgResult msgResult = MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceOnline_SaveNetworkMsg"), MsgButton.YesNoCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Modal);
            // Cancel keeps the view open, No closes without saving, and any other answer falls to
            // the default branch, which saves before closing.
            switch (msgResult)
            {
                case MsgResult.Cancel:
                    {
                        e.Cancel = true;
                        return;
                    }
                case MsgResult.No:
                    {
                        // Closing proceeds and the unsaved edits are dropped.
                        return;
                    }
                default:
                    {
                        // The close is cancelled first, so every path that fails validation or
                        // leaves the dialog keeps the view open; only the two successful branches
                        // set it back to false.
                        e.Cancel = true;
                        // Default name for a copy: a title "Links" becomes "Links-" followed by
                        // the localized copy suffix.
                        string name = this.Title + "-" + LanguageFactory.GetStringByKey("GlobalLanguage_Counterpart");
                        // The publishing account is compared with the current login without regard
                        // to case; a record owned by someone else can only be saved as a copy.
                        if (null != this.CurResDetails
                            && !string.IsNullOrEmpty(this.CurResDetails.publishUserId)
                            && this.CurResDetails.publishUserId.ToLower() != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.ToLower())
                        {
                            var saveAsDialog = new SaveAsDialog();
                            saveAsDialog.SetMaxLength(this.MaxLength);
                            SaveAsResult saveAsResult = saveAsDialog.ShowDialog(LanguageFactory.GetStringByKey("GlobalLanguage_SaveAs"), name, null, null);
                            // Only a Default status proceeds; any other status returns with the
                            // close still cancelled.
                            if (saveAsResult.Status== SaveAsStatus.Default)
                            {
                                CloseFlag = true;
                                // SaveAs only starts the request, so the close and Dispose below
                                // go ahead without waiting for the server's answer.
                                this.SaveAs(saveAsResult.Name, saveAsResult.Share);
                                e.Cancel = false;
                                Dispose();
                                return;
                            }
                            return;
                        }

                        // With a missing or non-matching address, Save only shows the validation
                        // prompt, and e.Cancel stays true so the user can correct the address.
                        if (string.IsNullOrEmpty(OnlineUrl) || !System.Text.RegularExpressions.Regex.IsMatch(OnlineUrl, ResOnlineViewModel.Regex))
                        {
                            Save();
                            return;
                        }
                        CloseFlag = true;
                        // Save returns once the background work has started, so the view closes
                        // before the server answers.
                        Save();
                        e.Cancel = false;
                        Dispose();
                        break;
                    }
            }
        }
        #endregion

        #region 属性
        /// <summary>
        /// 最大长度
        /// </summary>
        public int MaxLength
        {
            get
            {
                // Always DefaultMaxLength, 60; the Title setter enforces the same bound, and
                // Closing hands it to the save-as dialog.
                return DefaultMaxLength;
            }
        }

        /// <summary>
        /// 修改资源名称
        /// </summary>
        /// <param name="newName"></param>
        public void Rename(string newName)
        {
            // EditFlag is raised only for a non-empty name that differs once both sides are
            // trimmed; for example, "Map " against "Map" marks nothing but still stores "Map ".
            if (!string.IsNullOrEmpty(newName) && (newName.Trim() != this.Title.Trim()))
            {
                this.EditFlag = true;
            }
            // Assigned even when empty or unchanged; the setter still refuses a name over 60
            // characters, and the old title then stays.
            this.Title = newName;
        }

        /// <summary>
        /// 名称栏控件是否可见。
        /// </summary>
        public Visibility RenameVisiable
        {
            get
            {
                return _renameVisiable;
            }
            set
            {
                _renameVisiable = value;
                RaisePropertyChanged("RenameVisiable");
            }
        }

        /// <summary>
        /// 保存资源
        /// </summary>
        public void Save()
        {
            // Passes an empty share range, so AddOnlineContent keeps the share range chosen in the
            // property panel.
            AsynBeginSaveOnlineRes();
        }

        /// <summary>
        /// 判断是否可以执行保存操作
        /// </summary>
        /// <returns></returns>
        public bool CanSaveExecute()
        {
            return this.JudgeCanSave();
        }

        /// <summary>
        /// 保存到素材中心
        /// </summary>
        public void SaveAs(string saveAsTitle, string shareRange, Action<bool, ResourceInfo, string> saveAsCompleted = null)
        {
            // Checks CurResDetails.name, which the Title getter keeps in step with the title, and
            // the stored address in description.
            if (!CheckSaveAsData())
                return;
            // With contentId cleared, AsynBeginSaveOnlineRes takes the add path, so the server
            // creates a new record and the original stays unchanged.
            this.CurResDetails.contentId = null;
            this.CurResDetails.contentNo = "";
            // A name over 60 characters is refused by the setter, and the copy then keeps the
            // current title.
            this.Title = saveAsTitle;
            _saveAsCompleted = saveAsCompleted;
            // A non-empty share range here overrides the property panel's value in
            // AddOnlineContent.
            this.AsynBeginSaveOnlineRes(shareRange);
        }

        /// <summary>
        /// 判断是否可以执行另存为操作
        /// </summary>
        /// <returns></returns>
        public bool CanSaveAsExecute()
        {
            // Save-as is offered only for a record that already has a server id.
            return (null != this.CurResDetails) && (!string.IsNullOrEmpty(this.CurResDetails.contentId));
        }
        public string GetSaveAsDefaultName()
        {
            // Returns the current title plus the localized copy suffix, first seeding the title
            // with a generated one if none exists.
            return CreateTitle(true);
        }
        public string GetSaveAsDiagTitle()
        {
            // Returns the same text as GetSaveAsDefaultName.
            return CreateTitle(true);
        }
        /// <summary>
        /// 另存为状态
        /// </summary>
        public Visibility SaveAsState
        {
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
        /// 保存按钮状态
        /// </summary>
        public Visibility SaveState
        {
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

        /// <summary>
        /// 资源信息
        /// </summary>
        public ResourceInfo ResourceInfo { get; set; }

        /// <summary>
        /// 资源标题
        /// </summary>
        public string Title
        {
            get
            {
                // Reading Title on an untitled resource generates the default title and fixes its
                // timestamp at the moment of that first read.
                if (string.IsNullOrEmpty(_title))
                    _title = CreateTitle();
                if (null != CurResDetails)
                {
                    // Every read overwrites the record's name with the current title, which keeps
                    // the name that CheckSaveAsData tests in step with renames.
                    CurResDetails.name = _title;
                }
                return _title;
            }
            set
            {
                // A 61-character value is refused with a prompt and raises no change notification,
                // while 60 characters pass.
                if (value.Length > DefaultMaxLength)
                {
                    MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceOnline_TitleLengthTip"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Modal);
                    return;
                }
                _title = value;
                this.RaisePropertyChanged("Title");
            }
        }

        private string CreateTitle(bool saveAs = false)
        {
            // The generated title has the form "<localized hyperlink label>-yyyyMMdd-HHmm" and
            // uses the local clock.
            string title = string.Format("{0}-{1}-{2}", LanguageFactory.GetStringByKey("GlobalLanguage_HyperlinkedResources"), DateTime.Now.ToString("yyyyMMdd"), DateTime.Now.ToString("HHmm"));
            // For save-as, the copy suffix is appended to the existing title; an empty title is
            // first seeded with the generated one, without a change notification.
            if (saveAs)
            {
                if (string.IsNullOrEmpty(_title))
                    _title = title;
                return _title + "-" + LanguageFactory.GetStringByKey("GlobalLanguage_Counterpart");
            }
            return title;
        }

        #endregion

        #region IResourceViewModel

        /// <summary>
        /// 设置资源信息
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // The classroom environment hides the name bar and the save-as and save controls.
            if (ContextService.AddInDataCtx.Environment == AddinService.Enum.ResourcePlayer.ResourceEnvironment.Classroom)
            {
                RenameVisiable = Visibility.Collapsed;
                SaveAsState = Visibility.Collapsed;
                SaveState = Visibility.Collapsed;
            }
            ResourceInfo = resourceInfo;
            // No details means a brand-new resource: it gets a default title and, through
            // AddOnlineRes, EditFlag set to true. It returns before EditFlag is cleared, so it
            // still counts as unsaved.
            if (null == resourceInfo.ResourceDetails)
            {
                resourceInfo.Title = this.Title;
                AddOnlineRes(resourceInfo.Title);
                return;
            }
            else
            {
                // Details of another type, or a response without content, leave CurResDetails
                // unset.
                GetContentInfoResp retResp = resourceInfo.ResourceDetails as GetContentInfoResp;
                if (null != retResp && null != retResp.content)
                {
                    CurResDetails = retResp.content;
                    // ModifyOnlineContent sends this whole record, so the creator fields are
                    // filled from the publisher fields.
                    CurResDetails.createUserId = retResp.content.publishUserId;
                    CurResDetails.createUserName = retResp.content.publishUser;
                    CurResDetails.encryptStatus = "1";
                    // FirstContentId is replaced after each successful add;
                    // AddResourceToCourseware prefers it over contentId for add messages.
                    FirstContentId = retResp.content.contentId;
                    Title = retResp.content.name;
                    // An online resource keeps its address in the record's description.
                    OnlineUrl = CurResDetails.description;
                    // Rebuilds the property panel from the record's share range, section, grade,
                    // term and subject.
                    GetProperties(CurResDetails);
                }
                if (ResourceInfo.ShowType == ResourceShowType.Download)
                {
                    // Download-style display hides the name bar.
                    RenameVisiable = Visibility.Collapsed;
                }
            }
            // The loaded state is the baseline: EditFlag is cleared last, after all the
            // assignments above.
            EditFlag = false;
        }

        /// <summary>
        /// 判断是否需要下载
        /// </summary>
        /// <returns></returns>
        public bool IsNeedDownload()
        {
            // The content is only an address, so nothing is downloaded.
            return false;
        }

        public bool CanClose
        {
            get { return _canClose; }
            set
            {
                _canClose = value; RaisePropertyChanged("CanClose");
            }
        }

        /// <summary>
        /// 资源属性集合
        /// </summary>
        public ObservableCollection<PropertyInfoModel> ResOnlineProperties
        {
            get
            {
                // The collection is built lazily on first read with the teacher's option lists, so
                // this getter never returns null.
                if (null != this._resOnlineProperties)
                {
                    return this._resOnlineProperties;
                }
                else
                {
                    _resOnlineProperties = new ObservableCollection<PropertyInfoModel>();

                    // The field is passed by ref, so the helper can fill or replace it without
                    // going through the setter.
                    RalmeNix.CommonUIControl.PropertyControl.ResourcePropertyControl.GenerateTeacherActionsItemSource(ContextService.AddInDataCtx, ref _resOnlineProperties);

                    return _resOnlineProperties;
                }
            }
            set
            {
                // Assigning the same instance raises no notification.
                if (this._resOnlineProperties != value)
                {
                    this._resOnlineProperties = value;
                    this.RaisePropertyChanged("ResOnlineProperties");
                }
            }
        }

        /// <summary>
        /// 在线资源实例
        /// </summary>
        public Content CurResDetails
        {
            get
            {
                return _curResDetails;
            }
            set
            {
                _curResDetails = value;
                this.RaisePropertyChanged("CurResDetails");
            }
        }

        /// <summary>
        /// 输入的Url值
        /// </summary>
        public string OnlineUrl
        {
            get
            {
                return _onlineUrl;
            }
            set
            {
                _onlineUrl = value;
                this.RaisePropertyChanged("OnlineUrl");
            }
        }

        /// <summary>
        /// 记录第一次:资源Id
        /// </summary>
        private string FirstContentId { get; set; }

        #endregion

        #region 方法

        /// <summary>
        /// 添加在线资源
        /// </summary>
        public void AddOnlineRes(string title)
        {
            // The resource is marked edited even when the early return below creates no record.
            this.EditFlag = true;
            // Outside courseware creation, an existing ResourceInfo leaves CurResDetails null;
            // AddOnlineContent then creates the record at save time.
            if (null != this.ResourceInfo && this.ResourceInfo.UsageEnvironment != ResourceEnvironment.COURSEWARE_CREATION)
            {
                return;
            }

            // The subContentType and subMediaFormat set here are the same values that
            // AddOnlineContent writes later, and AddResourceToCourseware reuses the same
            // subContentType.
            Content content = new Content
            {
                subContentType = MelroRex.LaunchUtils.EnumUtils.EnumToString((RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum)18),
                subMediaFormat = "16",
                name = title
            };
            this.CurResDetails = content;
        }

        /// <summary>
        /// 判断资源是否可以保存
        /// </summary>
        /// <returns>True:可以保存，False:不能保存</returns>
        public bool JudgeCanSave()
        {
            // A record published by someone else is never saveable in place (accounts compared
            // without regard to case); Closing and Release offer a copy instead.
            if (this.CurResDetails != null && !string.IsNullOrEmpty(this.CurResDetails.publishUserId)
                && (this.CurResDetails.publishUserId.ToLower() != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.ToLower()))
            {
                return false;
            }
            // Returns false while a save request is still running.
            if (!_canSave) return false;
            return this.IsEdit();
        }

        /// <summary>
        /// 异步保存在线资源
        /// </summary>
        public void AsynBeginSaveOnlineRes(string saveAsShareRange = "", Action back = null)
        {
            // An empty address only prompts, and CanClose keeps its current value.
            if (string.IsNullOrEmpty(OnlineUrl))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceOnline_InternetIsNullMsg"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Modal);
                return;
            }
            if (!System.Text.RegularExpressions.Regex.IsMatch(OnlineUrl, ResOnlineViewModel.Regex))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceOnline_ImportInternetOfTopMsg"), LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Modal);
                CanClose = false;
                return;
            }
            // Decided before the background work starts: with no record or no server id the record
            // is created, otherwise it is updated.
            bool isAdd = null == CurResDetails || string.IsNullOrEmpty(CurResDetails.contentId);
            bool ret = false;
            AsyncInvokeUtils.Invoke(() => 
            {
                // The scope clears _canSave for the duration of the request and restores it
                // afterwards, so JudgeCanSave stays false while the request runs.
                using (var sp = new Utils.ScopedUtils(() => _canSave = false, () => _canSave = true))
                {
                    ret = isAdd ? AddOnlineContent(saveAsShareRange) : ModifyOnlineContent();
                }
            }, (ex) =>
                {
                    // The completion callback ignores its exception argument. A failed or false
                    // result skips every follow-up step below, including the back callback.
                    if (!ret) return;
                    // 修改为已经保存
                    this.EditFlag = false;
                    
                    // 上面“ret”已经返回成功，说明网络资源已保存成功。
                    RefushResource();
                    // The courseware list hears only about records that have a server id; isAdd
                    // chooses between the add and edit messages.
                    if (null != ContextService.AddInDataCtx.CurrentCourseware && !string.IsNullOrEmpty(CurResDetails.contentId))
                    {
                        AddResourceToCourseware(isAdd);
                    }
                    if (null != this.ResourceInfo)
                    {
                        // The host's ResourceInfo is pointed at the saved record and its id.
                        this.ResourceInfo.ResourceDetails = this.CurResDetails;
                        this.ResourceInfo.Id = this.CurResDetails.contentId;
                    }
                    if (null != _saveAsCompleted)
                    {
                        _saveAsCompleted(ret,ResourceInfo, this.Title);
                    }
                    // back runs last, after the record's ids are stored, so Release can read the
                    // new contentId.
                    if (null != back)
                        back();
                });
        }

        /// <summary>
        /// 添加在线资源
        /// </summary>
        /// <returns>True:保存成功，False:保存失败</returns>
        private  bool AddOnlineContent(string saveAsShareRange="")
        {
            // 检查地址
            if (!System.Text.RegularExpressions.Regex.IsMatch(this.OnlineUrl, ResOnlineViewModel.Regex))
            {
                // The address is checked again here, inside the background work; a mismatch blocks
                // closing and reports failure.
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceOnline_ImportInternetOfTopMsg"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
                CanClose = false;
                return false;
            }
            CanClose = true;

            this.EditFlag = true;
            if (null == this.CurResDetails)
            {
                // A record created only at save time starts with the current title.
                this.CurResDetails = new Content { name = this.Title };
            }
            // These are fixed values for a new online link. SaveProperties below overwrites
            // shareing with the panel's share range, and a non-empty saveAsShareRange then
            // overwrites both again.
            this.CurResDetails.shareing = "2";
            this.CurResDetails.contentType = "4";
            this.CurResDetails.subContentType = MelroRex.LaunchUtils.EnumUtils.EnumToString((RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum)18);
            this.CurResDetails.subMediaFormat = "16";
            this.CurResDetails.mediaformat = "APPLICATION";
            this.CurResDetails.description = this.OnlineUrl;
            // A new record is owned by the logged-in account.
            this.CurResDetails.createUserId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            this.CurResDetails.createUserName = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userName;
            this.SaveProperties(this.CurResDetails);
            
            if (!string.IsNullOrEmpty(saveAsShareRange))
            {
                this.CurResDetails.shareRange = saveAsShareRange;
                this.CurResDetails.shareing = saveAsShareRange;
            }
            
            var req = new AddAndModifyContentReq();

            // The request carries a new Content copied field by field rather than CurResDetails
            // itself; status and encryptStatus are fixed at "1", and the name is read from Title.
            Content content = new Content
            {
                status = "1",
                encryptStatus = "1",
                shareing = this._curResDetails.shareing,
                contentType = _curResDetails.contentType,
                subContentType = this._curResDetails.subContentType,
                subMediaFormat = this._curResDetails.subMediaFormat,
                mediaformat = _curResDetails.mediaformat,
                description = _curResDetails.description,
                publishUser = _curResDetails.createUserName,
                publishUserId = _curResDetails.createUserId,
                author = _curResDetails.createUserName,
                name = this.Title,
                schoolSection = _curResDetails.sectionId,
                subjectId = _curResDetails.subjectId,
                term = _curResDetails.termId,
                grade = _curResDetails.gradeId
            };
            req.content = content;
            if (null != ContextService.AddInDataCtx.CurrentCourseware)
            {
                req.catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
                req.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                
                // The open courseware's book and catalog go on both the request and its content.
                content.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                content.catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
            }
            
            // The request runs synchronously on the background work; the response and the server
            // message come back through out parameters.
            bool res = BusinessCommon.BusinessLaunchCommonFactory.GetInstance().
                GetJsonDataService<AddAndModifyContentReq, AddAndModifyContentResp>().GetJsonData(req, out var resp, out var retMsg, true);
            if (res)
            {
                // The server ids are written back so the next save takes the update path, and
                // publishUserId marks the current user as owner, which satisfies the ownership
                // check in JudgeCanSave.
                this.CurResDetails.contentNo = resp.contentNo;
                this.CurResDetails.contentId = resp.contentId;
                this.CurResDetails.publishUserId = content.publishUserId;
                this.FirstContentId = resp.contentId;
                this.EditFlag = false;
                if (null != this.CurResDetails)
                {
                    // The property panel is rebuilt from the values just saved and replaces the
                    // current collection.
                    ObservableCollection<PropertyInfoModel> ps = new ObservableCollection<PropertyInfoModel>();
                    RalmeNix.CommonUIControl.PropertyControl.ResourcePropertyControl.GenerateItemSourceByFactors(
                        CurResDetails.shareRange, CurResDetails.schoolSection, CurResDetails.gradeId, CurResDetails.termId, CurResDetails.subjectId,
                        ref ps);
                    if (this.ResOnlineProperties != null)
                    {
                        this.ResOnlineProperties = ps;
                    }
                }

                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SaveAndAddToResourceCenter"), true);
                return res;
            }

            // On failure, the server's message is shown only if one came back; the completion step
            // is skipped either way.
            if (!string.IsNullOrEmpty(retMsg))
            {
                MsgBoxService.ShowMsg(retMsg, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
            }

            return res;
        }

        /// <summary>
        /// 保存修改在线资源
        /// </summary>
        /// <returns>True:保存成功，False:保存失败</returns>
        private bool ModifyOnlineContent()
        {
            // The update path leaves book and catalog untouched and refreshes only the share range
            // and classification from the panel.
            SaveProperties(CurResDetails,true);
            // The address is copied only while unsaved edits exist; otherwise the stored
            // description is kept.
            if (this.EditFlag)
            {
                this.CurResDetails.description = this.OnlineUrl;
            }
            this.CurResDetails.name = this.Title;
            // Unlike the add path, this sends the live record itself.
            var req = new UpdateMyContentReq { content = this.CurResDetails };
            bool ret = BusinessCommon.BusinessLaunchCommonFactory.
                GetInstance().GetJsonDataService<UpdateMyContentReq, UpdateMyContentResp>().GetJsonData(req, out var retResp, out var retMsg, true);
            if (!ret)
            {
                if (!string.IsNullOrEmpty(retMsg))
                {
                    MsgBoxService.ShowMsg(retMsg, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
                }
                return ret;
            }
            // retResp is read only after a successful request.
            CurResDetails.contentId = retResp.contentId;
            MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SaveSuccess"), true);
            return ret;
        }

        private void SaveProperties(Content localContent,bool isUpdate=false)
        {
            // Only new records are attached to the open courseware's book and catalog.
            if ((!isUpdate) && (null != ContextService.AddInDataCtx.CurrentCourseware))
            {
                localContent.bookId = ContextService.AddInDataCtx.CurrentCourseware.bookId;
                localContent.catalogId = ContextService.AddInDataCtx.CurrentCourseware.catalogId;
            }
            // The panel callback supplies share range, section, grade, term and subject in that
            // order, and the share range fills both shareRange and shareing.
            ResourcePropertyControl.GetProperty(ResOnlineProperties, (shareRange, strSection, strGrade, strTerm, strSubject) =>
            {
                localContent.shareRange = shareRange;
                localContent.shareing = shareRange;
                localContent.schoolSection = strSection;
                localContent.gradeId = strGrade;
                localContent.termId = strTerm;
                localContent.subjectId = strSubject;
            });
        }

        private void GetProperties(Content retContent)
        {
            if (null == retContent) return;
            // Returns at once for a null record; otherwise it reads the five classification
            // factors from the record.
            string shareRange = retContent.shareRange, section = retContent.sectionId, grade = retContent.gradeId, term = retContent.termId, subject = retContent.subjectId;

            // The items are regenerated through the field, so the ResOnlineProperties setter and
            // its notification are not used.
            ResourcePropertyControl.GenerateItemSourceByFactors(shareRange, section, grade, term, subject, ref _resOnlineProperties);
        }

        private void RefushResource()
        {
            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                // The refresh message is posted through the dispatcher; a failure while posting it
                // is logged at Fatal level and is not rethrown.
                MelroRex.LaunchUtils.DispatcherUtils.BeginInvoke(() =>
                {
                    iMsgr.GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_REFUSHRESOURCE);
                });

            }
            catch (Exception e)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Fatal,e.StackTrace,"无法刷新资源列表", "");
            }
        }

        /// <summary>
        /// 将网络资源添加到课件资源列表
        /// </summary>
        /// <param name="isAdd"></param>
        private void AddResourceToCourseware(bool isAdd)
        {
            // Returns without a message when the record has no server id.
            if (string.IsNullOrEmpty(CurResDetails.contentId)) return;

            // Entry sent to the courseware list; resourcesId prefers FirstContentId, which
            // AddOnlineContent sets to the newest id after each add.
            resource res = new resource()
            {
                resourcesId = string.IsNullOrEmpty(this.FirstContentId) ? this.CurResDetails.contentId : this.FirstContentId,
                resourcesName= this.CurResDetails.name,
                contentNo = this.CurResDetails.contentNo,
                resourcesType = "3",
                subContentType = MelroRex.LaunchUtils.EnumUtils.EnumToString((RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum)18)
            };

            IMessangerService iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                // A new record sends an add message; an update sends an edit message keyed by the
                // current contentId.
                if (isAdd)
                {
                    MelroRex.LaunchUtils.DispatcherUtils.BeginInvoke(() =>
                    {
                        iMsgr.GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_ADDRESOURCE, res);
                    });
                }
                else
                {
                    res.resourcesId = this.CurResDetails.contentId;
                    MelroRex.LaunchUtils.DispatcherUtils.BeginInvoke(() =>
                    {
                        iMsgr.GetMessanger().NotifyColleagues(AddinService.Message.SystemMsg.MSG_EDITRESOURCE, res);
                    });
                }
            }
            catch (Exception e)
            {
                // A failure while posting either message is logged at Fatal level and is not
                // rethrown.
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Fatal, e.StackTrace,"网络资源到课件资源列表中出错", "");
            }
        }

        #endregion

        /// <summary>
        /// 检查另存为资料，避免标题为空保存没有标题的资源到资源中心
        /// </summary>
        /// <returns></returns>
        protected bool CheckSaveAsData()
        {
            // CurResDetails must be non-null here. The copy is refused when the record has no
            // name.
            if (string.IsNullOrEmpty(this.CurResDetails.name))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_TitleCanNotBeempty"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
                return false;
            }
            // The address is checked in description, not in OnlineUrl, so an address that was
            // typed but never stored in the record does not count.
            if (string.IsNullOrEmpty(this.CurResDetails.description))
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("ResourceOnline_InvalidNetWorkAddress"), LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Modal);
                return false;
            }
            return true;
        }

        #region IDispose

        /// <summary>
        /// An explicit interface implementation that releases nothing; the unqualified Dispose
        /// calls in Closing cannot bind to it.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #endregion
    }

    /// <summary>
    /// 互动环境发布资源
    /// </summary>
    [ResourceContract(TypeHot = HotType.JavaScript, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.COURSEWARE_CREATION)]
    public class ResOnlineReleaseVm : ResOnlineViewModel, IRelease
    {
        /// <summary>
        /// 互动环境发布更新在线资源
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void Release(ResourceInfo resourceInfo)
        {
            //离线不允许推送到互动课堂
            if (ContextService.AddInDataCtx.RunType == AddinService.Enum.RunType.Offline)
            {
                // Pushing needs an online connection, so offline runs only show a prompt.
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_OfflineCantPush"),
                    LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, UIResources.Enums.ShowModes.Modal);
                return;
            }
            //1.如果已经点击保存则直接推送到互动课堂
            //2.如果未点击保存，则保存后再推送到互动课堂

            if (CanSaveExecute())
            {
                // For an own, edited record with no save running, the record is saved first and
                // pushed from the completion callback so the push carries the saved id; a failed
                // or rejected save pushes nothing.
                AsynBeginSaveOnlineRes(null, () =>
                {
                    // The pushed resource takes the saved id only when one exists.
                    if (CurResDetails.contentId != null)
                    {
                        resourceInfo.Id = CurResDetails.contentId;
                    }
                    new FunctionClass.PushOnlineRes().Push(resourceInfo,true);
                });
            }
            else
            {
                // Someone else's saved record is copied to a new record before pushing, without
                // the save-as dialog or a title change; the null share range leaves the panel's
                // share range in place.
                if (CanSaveAsExecute()
                   && !string.IsNullOrEmpty(CurResDetails.publishUserId)
                   && CurResDetails.publishUserId.ToLower() != ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.ToLower())
                {
                    //另存为
                    if (!CheckSaveAsData())
                        return;
                    // Clearing the ids sends the save down the add path, as SaveAs does.
                    this.CurResDetails.contentId = null;
                    this.CurResDetails.contentNo = "";
                    this.AsynBeginSaveOnlineRes(null, () =>
                    {
                        new FunctionClass.PushOnlineRes().Push(resourceInfo, true);
                    });
                }
                else
                {
                    // Otherwise, for example for an unedited own record, the resource is pushed as
                    // it is.
                    new FunctionClass.PushOnlineRes().Push(resourceInfo, true);
                }
            }
        }
    }

    /// <summary>
    /// 课件制作态编辑、在线资源类型:activity。素材中心在线资源
    /// </summary>
    [ResourceContract(TypeHot = HotType.JavaScript, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Classroom, ShowType = ResourceShowType.Download)]
    [ResourceContract(TypeHot = HotType.JavaScript, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.COURSEWARE_CREATION, ShowType = ResourceShowType.Download)]
    [ResourceContract(TypeHot = HotType.JavaScript, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Classroom, ShowType = ResourceShowType.HTMLPage)]
    [ResourceContract(TypeHot = HotType.OnlineResource, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.PrepareCenter, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.OnlineResource, UsageEnvironment = AddinService.Enum.ResourcePlayer.ResourceEnvironment.Prepare, ShowType = ResourceShowType.Video)]
    public class ResOnlineOtherVm : ResOnlineViewModel
    {
        
    }
}
