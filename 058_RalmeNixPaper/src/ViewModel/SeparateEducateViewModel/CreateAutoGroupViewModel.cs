/*
 * Backs the view for score-band grouping rules attached to a test paper. SetResourceInfo fills
 * GroupRecordInfo in one of two ways: a fresh record holding one catch-all band (orderNo 99), or
 * the bands and resources of an existing record taken from a GetAutoGroupResp. CreateGroup adds
 * bands ahead of the last entry, ValidationData checks names, score ranges and pairwise overlaps,
 * and SaveGroupRecord sends the record asynchronously. AutoGroupId is the shared state: empty
 * means the record is unsaved, it picks the success message after a save, gates the delete command
 * and is cleared after a delete. A successful save, a successful delete and the close command each
 * close ResourceDetail when it is set.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Resource.Panel;
using AddinService.Interface.ResourcePlayer.Component.Editor;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Paper.MantainAutoGroup;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.UIResources.Enums;

namespace RalmeNix.Paper.ViewModel.SeparateEducateViewModel
{
    /// <summary>
    /// Registered for test-paper resources shown in the main resource panel in default display
    /// mode.
    /// </summary>
    [ResourceContract(TypeHot = HotType.TestPaper, UsageEnvironment = ResourceEnvironment.MainResourcePanel, ShowType = ResourceShowType.Default)]
    public class CreateAutoGroupViewModel : ViewModelBase, IResourceViewModel, IRename
    {
        /// <summary>
        /// Fixed bound exposed through MaxLength as part of the IRename contract.
        /// </summary>
        private const int DefaultMaxLength = 50;

        private Visibility _renameVisiable;

        /// <summary>
        /// The record edited in the view and sent on save. SetResourceInfo replaces it with a new
        /// instance, and CreateGroup and Rename create it on demand when it is null.
        /// </summary>
        public GroupRecord GroupRecordInfo { get; set; }


        /// <summary>
        /// Host resource passed to SetResourceInfo. When it is set, a successful save, a successful
        /// delete and the close command all call its Close, and save success popups appear only
        /// when it is set.
        /// </summary>
        public ResourceInfo ResourceDetail { get; set; }

        public string ResourceCode { get; set; }

        public string ResourceType { get; set; }

        /// <summary>
        /// Server id of the saved record; null or empty means not yet saved. It is copied into the
        /// record on save, refreshed from the save response and cleared to an empty string after
        /// delete.
        /// </summary>
        public string AutoGroupId { get; set; }

        public ICommand CreatGroupCommand { get; set; }
        public ICommand SaveGroupRecordCommand { get; set; }
        public ICommand DeleteGroupRecordCommand { get; set; }
        public ICommand CloseGroupRecordCommand { get; set; }
        
        public CreateAutoGroupViewModel()
        {
            CreatGroupCommand = new RelayCommand(CreateGroup);
            SaveGroupRecordCommand= new RelayCommand(SaveGroupRecord);
            // Delete is the only command with a CanExecute check, and that check depends only on
            // AutoGroupId.
            DeleteGroupRecordCommand = new RelayCommand(DeleteGroupRecord, CanDeleteGroupRecordExecute);
            CloseGroupRecordCommand = new RelayCommand(CloseGroupRecord);
        }

        /// <summary>
        /// Adds an empty band with TmeplateStatus "1" and an empty resource list, creating the
        /// record and list first if needed.
        /// </summary>
        public void CreateGroup()
        {
            if (GroupRecordInfo == null)
            {
                GroupRecordInfo=new GroupRecord();
            }

            if (GroupRecordInfo.settingList == null)
            {
                GroupRecordInfo.settingList = new ObservableCollection<SettingInfo>();
            }
            // The cap of five counts every entry, including the catch-all orderNo 99 band, so a
            // fresh record accepts four more bands.
            if (GroupRecordInfo.settingList.Count>=5)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg129"), MsgButton.OK,LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                return;
            }
            SettingInfo item=new SettingInfo();
            item.settingResourceList = new ObservableCollection<Resource>();
            item.TmeplateStatus = "1";
            // orderNo follows the current count: with three entries the new band gets 2, and with
            // one entry it gets 1. With an empty list orderNo is not assigned and keeps the
            // SettingInfo default.
            if (GroupRecordInfo.settingList.Count>1)
            {
                item.orderNo = GroupRecordInfo.settingList.Count-1;
            }
            else if (GroupRecordInfo.settingList.Count==1)
            {
                item.orderNo = 1;
            }
            // Inserting at Count-1 keeps the existing last entry, the catch-all band in a fresh
            // record, at the end. With three entries the new band lands at index 2; with an empty
            // list it goes to index 0.
            GroupRecordInfo.settingList.Insert(Math.Max(GroupRecordInfo.settingList.Count-1, 0),item);
        }

        public void SaveGroupRecord()
        {
            if (GroupRecordInfo == null)
            {
                return;
            }

            // ValidationData shows its own warning, so a failed check just stops here without
            // sending anything.
            if (!ValidationData())
            {
                return;
            }
            GetMantainAutoGroupReq req = new GetMantainAutoGroupReq();
            // For an unsaved record AutoGroupId is null or empty, so the server gets no id; the
            // reply supplies one in the callback.
            GroupRecordInfo.autoGroupId = AutoGroupId;
            req.groupRecord = GroupRecordInfo;
            // The call is asynchronous: this method returns before the server answers, and all
            // result handling happens in SaveAutoGroupCallBack.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetMantainAutoGroupReq, GetMantainAutoGroupResp>().GetJsonData(req, SaveAutoGroupCallBack);
        }

        private void SaveAutoGroupCallBack(bool result, GetMantainAutoGroupResp obj, Exception ex)
        {
            if (result)
            {
                if (ResourceDetail != null)
                {
                    // This is checked before AutoGroupId is overwritten below, so an empty id here
                    // means this save created the record and a non-empty id means it modified an
                    // existing one.
                    if (string.IsNullOrEmpty(AutoGroupId))
                    {
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SaveHierarchicalRulesSuccess"), LanguageFactory.GetStringByKey("GlobalLanguage_SaveHierarchicalRulesSuccess"), MessageImage.Success);
                    }
                    else
                    {
                        MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Paper_ModifyHierarchicalRulesSuccess"), LanguageFactory.GetStringByKey("Paper_ModifyHierarchicalRulesSuccess"), MessageImage.Success);
                    }
                }
                if (obj!=null && obj.groupRecord!=null)
                {
                    AutoGroupId = obj.groupRecord.autoGroupId;
                }
                if (ResourceDetail!=null)
                {
                    ResourceDetail.Close();
                }
            }
            else
            {
                // A failure prefers the server's own resultMessage and falls back to the exception
                // text otherwise.
                if (obj != null && obj.serverResult != null && !string.IsNullOrEmpty(obj.serverResult.resultMessage))
                {
                    MsgBoxService.ShowMsg(obj.serverResult.resultMessage, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                }
                else
                {
                    MsgBoxService.ShowMsg(ex.Message, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                }
                
            }
        }

        /// <summary>
        /// Returns false at the first broken rule after showing a warning that names the offending
        /// band. Bands with orderNo 99 are skipped throughout.
        /// </summary>
        public bool ValidationData()
        {
            if (GroupRecordInfo==null || GroupRecordInfo.settingList ==null || GroupRecordInfo.settingList.Count<=0)
            {
                MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg106"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                return false;
            }
            // count numbers only the bands that are checked, so the position shown in the
            // missing-name warning leaves out the orderNo 99 band.
            int count = 1;
            foreach (SettingInfo info in GroupRecordInfo.settingList)
            {
                if (info.orderNo!=99 )
                {
                    if (string.IsNullOrEmpty(info.settingName))
                    {
                        MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("Paper_AlertMsg108"),count), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                        return false;
                    }

                    // Both bounds must lie in (0, 100]. A minScore of 0 fails here; a minScore of
                    // 100 passes this check but then fails the strict min < max test below.
                    if (info.minScore <=0 || info.minScore >100)
                    {
                        MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("Paper_AlertMsg111"), info.settingName), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                        return false;
                    }

                    if (info.maxScore <=0 || info.maxScore >100)
                    {
                        MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("Paper_AlertMsg112"), info.settingName), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                        return false;
                    }

                    if (info.minScore >= info.maxScore )
                    {
                        MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("Paper_AlertMsg113"), info.settingName), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                        return false;
                    }
                    count++;
                }
            }

            // Every ordered pair of distinct checked bands is compared, and a band fails if its
            // min or max falls inside the other's inclusive range. For example, 60–80 against
            // 80–100 fails because 80 is shared. In 10–90 against 20–30, the outer band's bounds
            // fall inside neither range, but the reversed pair catches it because 20 lies within
            // 10–90.
            foreach (SettingInfo info in GroupRecordInfo.settingList)
            {
                foreach (SettingInfo subInfo in GroupRecordInfo.settingList)
                {
                    if (info!=subInfo && info.orderNo!=99 && subInfo.orderNo!=99)
                    {
                        if (info.minScore >= subInfo.minScore && info.minScore <= subInfo.maxScore)
                        {
                            MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("Paper_AlertMsg114"), info.settingName,subInfo.settingName), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                            return false;
                        }
                        else if (info.maxScore >= subInfo.minScore && info.maxScore <= subInfo.maxScore)
                        {
                            MsgBoxService.ShowMsg(string.Format(LanguageFactory.GetStringByKey("Paper_AlertMsg127"), info.settingName, subInfo.settingName), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Warning);
                            return false;
                        }
                        
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Asks for confirmation, then sends an asynchronous delete request for AutoGroupId and
        /// leaves the outcome to DeleteAutoGroupCallBack.
        /// </summary>
        private void DeleteGroupRecord()
        {
            if (MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Paper_AlertMsg124"), MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) == MsgResult.OK)
            {
                // An unsaved record has no server copy, so confirming only returns here;
                // CanDeleteGroupRecordExecute also requires an id for the command.
                if (string.IsNullOrEmpty(AutoGroupId))
                {
                    return;
                }
                RalmeNix.JsonModel.Paper.DeleteAutoGroup.DeleteAutoGroupReq req =new RalmeNix.JsonModel.Paper.DeleteAutoGroup.DeleteAutoGroupReq();
                req.autoGroupId = AutoGroupId;
                BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<RalmeNix.JsonModel.Paper.DeleteAutoGroup.DeleteAutoGroupReq, RalmeNix.JsonModel.Paper.DeleteAutoGroup.DeleteAutoGroupResp>().GetJsonData(req, DeleteAutoGroupCallBack);
            }
        }

        private void DeleteAutoGroupCallBack(bool result, RalmeNix.JsonModel.Paper.DeleteAutoGroup.DeleteAutoGroupResp obj, Exception ex)
        {
            if (result)
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_DeleteHierarchicalRulesSuccess"), LanguageFactory.GetStringByKey("GlobalLanguage_DeleteHierarchicalRulesSuccess"), MessageImage.Success);
                // Clearing the id makes CanDeleteGroupRecordExecute return false afterwards.
                AutoGroupId = "";
                if (ResourceDetail!=null)
                {
                    ResourceDetail.Close();
                }
                
            }
            else
            {
                if (obj != null && obj.serverResult != null && !string.IsNullOrEmpty(obj.serverResult.resultMessage))
                {
                    MsgBoxService.ShowMsg(obj.serverResult.resultMessage, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                }
                else
                {
                    MsgBoxService.ShowMsg(ex.Message, MsgButton.OkCancel, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                }
                
            }
        }

        public bool CanDeleteGroupRecordExecute()
        {
            return !string.IsNullOrEmpty(AutoGroupId);
        }

        private void CloseGroupRecord()
        {
            if (ResourceDetail!=null)
            {
                ResourceDetail.Close();
            }
        }

        /// <summary>
        /// Builds a new GroupRecordInfo from the host resource. It either starts a new record with
        /// a generated title, or loads an existing record's name, ids, bands and resources. The
        /// title ends up as the record's autoGroupName.
        /// </summary>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            bool isNew = false;
            ResourceDetail = resourceInfo;
            GroupRecordInfo = new GroupRecord();
            if (resourceInfo.ResourceDetails!=null && resourceInfo.ResourceDetails is RalmeNix.JsonModel.Paper.GetAutoGroup.GetAutoGroupResp)
            {
                RalmeNix.JsonModel.Paper.GetAutoGroup.GetAutoGroupResp resp = resourceInfo.ResourceDetails as RalmeNix.JsonModel.Paper.GetAutoGroup.GetAutoGroupResp;
                // isNew is true only when the response carries a group record with an autoGroupId,
                // and that case takes the loading branch below.
                isNew = resp.groupRecord != null && !string.IsNullOrEmpty(resp.groupRecord.autoGroupId);
                if (resp.groupRecord!=null && resp.groupRecord.paperInfo!=null)
                {
                    GroupRecordInfo.questionCount = resp.groupRecord.paperInfo.questionCount;
                    GroupRecordInfo.totalScore = resp.groupRecord.paperInfo.totalScore;
                    if (resp.groupRecord.paperInfo.levelList!=null)
                    {
                        foreach (RalmeNix.JsonModel.Paper.GetAutoGroup.Level level in resp.groupRecord.paperInfo.levelList)
                        {
                            // Appends one "name：count" entry per level, followed by a localized
                            // suffix and three spaces. Levels X with 3 and Y with 5 give "X：3…
                            // Y：5…   ".
                            GroupRecordInfo.selectQuestionInfo += level.levelName + "：" + level.count + LanguageFactory.GetStringByKey("GlobalLanguage_Question1s3") + "   ";
                        }
                    }
                }
            }
            if (!isNew)
            {
                // Generated title has the form "<localized name>-yyyyMMdd-HHmm", taken from the
                // local clock.
                resourceInfo.Title = LanguageFactory.GetStringByKey("Paper_GroupTeaching") + "-" + DateTime.Now.ToString("yyyyMMdd") + "-" + DateTime.Now.ToString("HHmm");
                if (resourceInfo.AddInfo!=null)
                {
                    ResourceType = "2";
                    GroupRecordInfo.resourceType = ResourceType;
                    // The resource code comes from whichever of the two known types Reserve holds;
                    // with any other type the code is not set.
                    if (resourceInfo.AddInfo.Reserve is RalmeNix.JsonModel.Teach.GetBookHotList.BookHot)
                    {
                        RalmeNix.JsonModel.Teach.GetBookHotList.BookHot hot =resourceInfo.AddInfo.Reserve as RalmeNix.JsonModel.Teach.GetBookHotList.BookHot;
                        ResourceCode = hot.resourceCode;
                        GroupRecordInfo.resourceCode = hot.resourceCode;
                    }
                    else if (resourceInfo.AddInfo.Reserve is RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList.StorageResource)
                    {
                        RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList.StorageResource resource=resourceInfo.AddInfo.Reserve as RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList.StorageResource;
                        ResourceCode = resource.resourceCode;
                        GroupRecordInfo.resourceCode = resource.resourceCode;
                    }
                    
                }
                // The single catch-all band (orderNo 99, TmeplateStatus "2") is exempt from
                // validation and, as the last entry, stays at the end when CreateGroup inserts
                // bands.
                GroupRecordInfo.settingList = new ObservableCollection<SettingInfo>();
                SettingInfo settingInfo = new SettingInfo();
                settingInfo.settingName = LanguageFactory.GetStringByKey("Paper_Other8");
                settingInfo.settingResourceList = new ObservableCollection<Resource>();
                settingInfo.orderNo = 99;
                settingInfo.TmeplateStatus = "2";
                GroupRecordInfo.settingList.Add(settingInfo);
                
            }
            else
            {
                // Returning early skips the final Rename.
                if (resourceInfo.ResourceDetails is RalmeNix.JsonModel.Paper.GetAutoGroup.GetAutoGroupResp == false)
                {
                    return;
                }
                RalmeNix.JsonModel.Paper.GetAutoGroup.GetAutoGroupResp resp = resourceInfo.ResourceDetails as RalmeNix.JsonModel.Paper.GetAutoGroup.GetAutoGroupResp;
                if (resp.groupRecord == null)
                {
                    return;
                }

                ResourceType = "2";
                ResourceCode = resp.groupRecord.resourceCode;
                AutoGroupId = resp.groupRecord.autoGroupId;
                resourceInfo.Title = resp.groupRecord.autoGroupName;
                GroupRecordInfo.resourceCode = resp.groupRecord.resourceCode;
                GroupRecordInfo.resourceType = resp.groupRecord.resourceType;
                GroupRecordInfo.autoGroupId = resp.groupRecord.autoGroupId;
                GroupRecordInfo.autoGroupName = resp.groupRecord.autoGroupName;
                GroupRecordInfo.settingList = new ObservableCollection<SettingInfo>();
                // Returning here leaves an empty band list and skips the final Rename.
                // autoGroupName has already been copied above, so the name is still set.
                if (resp.groupRecord.settingList ==null || resp.groupRecord.settingList.Count<=0)
                {
                    return;
                }
                foreach (RalmeNix.JsonModel.Paper.GetAutoGroup.SettingInfo info in resp.groupRecord.settingList)
                {
                    SettingInfo settingInfo = new SettingInfo();
                    settingInfo.settingName = info.settingName;
                    settingInfo.maxScore = info.maxScore;
                    settingInfo.minScore = info.minScore;
                    settingInfo.orderNo = info.orderNo;
                    settingInfo.TmeplateStatus = "1";
                    // The orderNo 99 band gets TmeplateStatus "2", matching the catch-all band
                    // built for a new record.
                    if (info.orderNo == 99)
                    {
                        settingInfo.TmeplateStatus = "2";
                    }
                    // Resources are copied only when the band has some. Otherwise
                    // settingResourceList is not assigned in this method, and the visibility flags
                    // keep their defaults.
                    if (info.settingResourceList!=null && info.settingResourceList.Count>0)
                    {
                        settingInfo.DropResourceToolTipVisibility=Visibility.Collapsed;
                        settingInfo.ResourceListControlVisibility=Visibility.Visible;
                        settingInfo.settingResourceList = new ObservableCollection<Resource>();
                        foreach (RalmeNix.JsonModel.Paper.GetAutoGroup.Resource source in info.settingResourceList)
                        {
                            Resource target = new Resource();
                            target.resourceId = source.resourceId;
                            target.resourceType = source.resourceType;
                            target.orderNo = source.orderNo;
                            target.contentName = source.resourceName;
                            target.encryptStatus = source.encryptStates;
                            // Only the first file's path is used, both here and for dropResource
                            // below.
                            if (source.fileList != null && source.fileList.Count > 0)
                            {
                                target.fileUrl = source.fileList[0].filePath;
                            }
                            // dropResource repeats the same server fields in the ResourceOperate
                            // resource shape. The server's resourceNo becomes its resourceCode.
                            target.dropResource = new RalmeNix.JsonModel.ResourceOperate.getResourceList.resource();
                            target.dropResource.resourcesId = source.resourceId;
                            target.dropResource.resourcesType = source.resourceType;
                            target.dropResource.resourcesName = source.resourceName;
                            target.dropResource.resourceCode = source.resourceNo;
                            target.dropResource.subContentType = source.subContentType;
                            target.dropResource.format = source.format;
                            target.dropResource.contentKey = source.contentKey;
                            target.dropResource.isEncrypt = source.encryptStates;
                            if (source.fileList!=null && source.fileList.Count>0)
                            {
                                target.dropResource.fileUrl = source.fileList[0].filePath;
                            }
                            settingInfo.settingResourceList.Add(target);
                        }
                    }
                    GroupRecordInfo.settingList.Add(settingInfo);
                }
            }
            // Copies the title, generated or loaded, into the record's autoGroupName.
            Rename(resourceInfo.Title);
        }

        public bool IsNeedDownload()
        {
            return false;
        }

        /// <summary>
        /// Sets the record's autoGroupName, creating an empty record first if none exists.
        /// </summary>
        public void Rename(string newName)
        {
            if (GroupRecordInfo==null)
            {
                GroupRecordInfo=new GroupRecord();
            }
            GroupRecordInfo.autoGroupName = newName;
        }

        public Visibility RenameVisiable
        {
            get { return this._renameVisiable; }
            set
            {
                this._renameVisiable = value;
                // Raises change notification so bound views pick up the new visibility.
                this.RaisePropertyChanged("RenameVisiable");
            }
        }

        public int MaxLength
        {
            get { return DefaultMaxLength;}
        }
    }
}
