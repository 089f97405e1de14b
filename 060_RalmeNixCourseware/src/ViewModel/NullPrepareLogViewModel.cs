/*
 * Keeps an editable box of stored resources for the current courseware: resources at root level
 * plus up to 15 named catalogs, each with its own ordered resources. ExecuteInitData loads the box
 * from the server into StorageResourcesList. The catalog and resource commands, ExecuteAddResource
 * and the drag helpers then edit that tree in memory, renumbering the sortNo and orderNo strings
 * and setting two edit flags. Saving sends the whole tree in one batch request and reloads it. A
 * counter on the parent view model, SaveCallBackIndex, must reach 2 before SaveComplete reports
 * the result, and a timer resets the counter if it stalls. Save-as builds a separate request from
 * the same tree plus hotspots, then switches the context to the new courseware.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using AddinService.Interface.BusinessFramework;
using AddinService.Interface.Context;
using AddinService.Interface.Courseware;
using AddinService.Interface.Courseware.Service;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.Courseware.Interface;
using RalmeNix.Courseware.Service;
using RalmeNix.JsonModel.CloudFile.getFileList;
using RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources;
using RalmeNix.JsonModel.PrepareLog.Enums;
using RalmeNix.JsonModel.PrepareLog.GetPreparelogDetailInfo;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.Teach.GetBookHotList;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using SearchApiResp = RalmeNix.JsonModel.WebSearch.SearchApiResp;
using Timer = System.Timers.Timer;
using System.Timers;
using StorageResource = RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList.StorageResource;
using StorageCatalog = RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList.StorageCatalog;
using BookHot = RalmeNix.JsonModel.Teach.GetBookHotList.BookHot;
using PrepareLogInfo = RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo;
using SaveAsPreparelog = RalmeNix.JsonModel.PrepareLog.SaveAsPreparelog;
using BatchAddStorageResources = RalmeNix.JsonModel.PrepareLog.BatchAddStorageResources;
using static RalmeNix.Courseware.Language.LanguageFactory;
using GlobalLanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;

namespace RalmeNix.Courseware.ViewModel
{
    /// <summary>
    /// View model behind the resource box. The parent passed to the constructor holds the save
    /// state this class shares, so each instance works on behalf of one parent view model.
    /// </summary>
    public class NullPrepareLogViewModel: ModelBase
    {
        /// <summary>
        /// _isCataEdit and _isResEdit record unsaved catalog and resource edits. The edit methods
        /// set them, and ClearData and a successful batch save clear them. ExecuteSaveCourseWare
        /// skips the server request when both are false, and NeedSaveCatalog and NeedSaveRes report
        /// them to callers.
        /// </summary>
        private bool _isCataEdit;
        private bool _isResEdit;
        /// <summary>
        /// Parent view model. This class reads and writes its SaveCallBackIndex, CloseAuto,
        /// ResourceInfo, OnInitCommand, SaveAsState and SaveState, so save progress is state shared
        /// between the two objects.
        /// </summary>
        private EpubPrepareLogViewModelBase ePubViewModel;

        public ICommand OnInitCommand { get; set; }
        public ICommand OnViewResourceCommand { get; set; }
        public ICommand OnAddCataLogCommand { get; set; }
        public ICommand OnAddCataLogSubmitCommand { get; set; }
        public ICommand OnEditCataLogSubmitCommand { get; set; }
        public ICommand OnUpCataLogCommand { get; set; }
        public ICommand OnDnCataLogCommand { get; set; }
        public ICommand OnDeleteCatalogCommand { get; set; }
        public ICommand OnUpResourceCommand { get; set; }
        public ICommand OnDnResourceCommand { get; set; }
        public ICommand OnDeleteResourceCommand { get; set; }
        public ICommand OnSaveCourseWareCommand { get; set; }
        public ICommand OnSaveAsCourseWareCommand { get; set; }

        private GetStorageResourcesListResp _storageResourcesList;

        public GetStorageResourcesListResp StorageResourcesList
        {
            get { return _storageResourcesList; }
            set
            {
                // Reference comparison: assigning the same response object raises nothing.
                // In-place edits to its lists must therefore raise StorageResourcesList
                // themselves, as DoEditCatalog and DoMove do. ResourceCount is raised as well
                // because it is computed from this object.
                if (_storageResourcesList == value) return;
                _storageResourcesList = value;
                RaisePropertyChanged("ResourceCount");
                RaisePropertyChanged("StorageResourcesList");
            }
        }

        /// <summary>
        /// Counts root resources plus the resources of every catalog, and treats a missing list as
        /// zero. For example, 2 root resources and catalogs holding 3 and 0 resources give 5.
        /// Catalogs themselves are not counted.
        /// </summary>
        public int ResourceCount
        {
            get
            {
                if (_storageResourcesList == null) return 0;
                int iCount = 0;
                if (_storageResourcesList.rootStorageResourceList != null)
                {
                    iCount += _storageResourcesList.rootStorageResourceList.Count;
                }
                if (_storageResourcesList.storageCatalogList != null)
                {
                    foreach (var catalogListModel in _storageResourcesList.storageCatalogList)
                    {
                        if (catalogListModel.storageResourceList != null)
                        {
                            iCount += catalogListModel.storageResourceList.Count;
                        }
                    }
                }
                return iCount;
            }
        }

        public List<StorageResource> StorageResourcesListBuf { get; set; }

        private Visibility _closeButtonVisible;
        public Visibility CloseButtonVisible
        {
            get
            {
                return _closeButtonVisible;
            }
            set
            {
                _closeButtonVisible = value;
                RaisePropertyChanged("CloseButtonVisible");
            }
        }

        private Visibility _datalistVisible;
        public Visibility DatalistVisible
        {
            get
            {
                return _datalistVisible;
            }
            set
            {
                _datalistVisible = value;
                RaisePropertyChanged("DatalistVisible");
            }
        }

        private bool _addCatalogButtonEnable;
        public bool AddCatalogButtonEnable
        {
            get { return _addCatalogButtonEnable; }
            set
            {
                _addCatalogButtonEnable = value;
                RaisePropertyChanged("AddCatalogButtonEnable");
            }
        }

        /// <summary>
        /// Wires the commands and creates an empty response object. ClearData, SetNullVisible and
        /// the edit commands can then dereference StorageResourcesList before the first load has
        /// finished.
        /// </summary>
        public NullPrepareLogViewModel(EpubPrepareLogViewModelBase parentObj)
        {
            ePubViewModel = parentObj;
            AddCatalogButtonEnable = true;
            CloseButtonVisible = Visibility.Visible;
            OnInitCommand = new RelayCommand(ExecuteInitData);
            OnViewResourceCommand = new RelayCommand<StorageResource>(ExecuteViewResource);
            OnAddCataLogCommand = new RelayCommand(ExecuteAddCatalog);
            OnAddCataLogSubmitCommand = new RelayCommand<StorageCatalog>(ExecuteAddCatalogSubmit);
            OnEditCataLogSubmitCommand = new RelayCommand<StorageCatalog>(ExecuteEditCatalogSubmit);
            OnUpCataLogCommand = new RelayCommand<StorageCatalog>(ExecuteUpCatalogSubmit);
            OnDnCataLogCommand = new RelayCommand<StorageCatalog>(ExecuteDnCatalogSubmit);
            OnDeleteCatalogCommand = new RelayCommand<StorageCatalog>(ExecuteDeleteCatalog);
            OnUpResourceCommand = new RelayCommand<StorageResource>(ExecuteUpResource);
            OnDnResourceCommand = new RelayCommand<StorageResource>(ExecuteDnResource);
            OnDeleteResourceCommand = new RelayCommand<StorageResource>(ExecuteDeleteResource);
            OnSaveCourseWareCommand = new RelayCommand(ExecuteSaveCourseWare);
            _storageResourcesList = new GetStorageResourcesListResp();
            StorageResourcesListBuf = new List<StorageResource>();
        }

        /// <summary>
        /// Empties the current lists in place instead of replacing the response object, so bindings
        /// keep the same collections. rootCatalogId becomes null until the next load sets it. The
        /// add-catalog button and both edit flags return to their starting state, which discards
        /// any unsaved edits.
        /// </summary>
        private void ClearData()
        {
            if (StorageResourcesList.rootStorageResourceList != null)
                StorageResourcesList.rootStorageResourceList.Clear();
            if (StorageResourcesList.storageCatalogList != null)
                StorageResourcesList.storageCatalogList.Clear();
            StorageResourcesListBuf.Clear();
            StorageResourcesList.rootCatalogId = null;
            AddCatalogButtonEnable = true;
            _isCataEdit = false;
            _isResEdit = false;
            SetNullVisible();
        }

        /// <summary>
        /// The list area is shown when the root list or the catalog list has at least one entry. A
        /// box holding only empty catalogs still counts as having data; only a box with neither
        /// collapses to the empty view.
        /// </summary>
        private void SetNullVisible()
        {
            if (StorageResourcesList != null && StorageResourcesList.rootStorageResourceList != null && StorageResourcesList.rootStorageResourceList.Count > 0)
            {
                DatalistVisible = Visibility.Visible;
            }
            else if (StorageResourcesList != null && StorageResourcesList.storageCatalogList != null && StorageResourcesList.storageCatalogList.Count > 0)
            {
                DatalistVisible = Visibility.Visible;
            }
            else
                DatalistVisible = Visibility.Collapsed;
        }


        /// <summary>
        /// Clears first so stale entries don't stay visible during the asynchronous load. Without a
        /// current courseware the box stays empty and no request is sent.
        /// </summary>
        private void ExecuteInitData()
        {
            ClearData();
            var prepareLog = ContextService.AddInDataCtx.CurrentCourseware;
            if (prepareLog == null) return;
            var gsrlReq = new GetStorageResourcesListReq
            {
                courseHourId = prepareLog.courseHourId,
                coursewareId = prepareLog.preparelogId,
                subContentType = prepareLog.subContentType,
            };
            var svc = BusinessLaunchCommonFactory.GetInstance();
            IService<GetStorageResourcesListReq, GetStorageResourcesListResp> gsrlSrv;
            gsrlSrv = svc.GetJsonDataService<GetStorageResourcesListReq, GetStorageResourcesListResp>();
            // The response is handled in a callback. Only the final assignment is pushed through
            // the dispatcher, so the sorting below works on the response before any binding sees
            // it.
            gsrlSrv.GetJsonData(gsrlReq, (isSuccessful, resp, arg3) =>
            {
                // On failure the courseware service is first given a null list. The server message
                // is logged unless the result code is 0 or -1, and any exception argument is
                // logged too. A non-null response with a code other than -1 ends here, while a
                // null response or code -1 falls through to the checks below.
                if (isSuccessful == false)
                {
                    var storageResourceSvc = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>(null).GetCourcewareService();
                    storageResourceSvc.RefreshStorageResourceList(null);
                    if (resp != null && resp.serverResult.resultCode != 0 && resp.serverResult.resultCode != -1)
                        Log.Write(Log.LogType.Error, "查询收纳盒中的资源出错!", "GetStorageResourcesListReq err", resp.serverResult.resultMessage);
                    if (arg3 != null)
                        Log.Write(Log.LogType.Error, "异常了!", "GetStorageResourcesListReq err", arg3.ToString());
                    if (resp != null && resp.serverResult.resultCode != -1)
                        return;
                }
                // A result code of -1, whether or not the call reported success, is handled as an
                // empty box whose root catalog id is "0". A null response stops here and leaves
                // the cleared box in place.
                if (resp != null && resp.serverResult != null && resp.serverResult.resultCode == -1)
                {
                    resp.rootCatalogId = "0";
                }
                else if (resp == null) return;
                // The server lists are sorted by their orderNo and sortNo strings before
                // publishing. The up and down commands rely on list position matching that numeric
                // order.
                if (resp.rootStorageResourceList != null)
                {
                    var rootStorageResList = resp.rootStorageResourceList;
                    SortRes(ref rootStorageResList);
                }
                if (resp.storageCatalogList != null)
                {
                    var catalogList = resp.storageCatalogList;
                    SortCatalog(ref catalogList, true);
                }

                // On the UI thread the response replaces the bound object, the empty view is
                // updated, and the courseware service receives the same object, so later in-place
                // edits are seen through it as well.
                DispatcherUtils.Invoke(() =>
                {
                    StorageResourcesList = resp;
                    SetNullVisible();
                    var storageResourceSvc = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>(null).GetCourcewareService();
                    storageResourceSvc.RefreshStorageResourceList(StorageResourcesList);
                });
            }, true);
        }
        /// <summary>
        /// Appends a new catalog in edit mode named with the new-catalog text; the user then
        /// submits it through ExecuteAddCatalogSubmit or cancels it through
        /// ExecuteCancelCatalogSubmit.
        /// </summary>
        private void ExecuteAddCatalog()
        {
            // Fifteen catalogs is the limit. At 15 or more a popup is shown and nothing is added.
            if (StorageResourcesList != null && StorageResourcesList.storageCatalogList != null && StorageResourcesList.storageCatalogList.Count >= 15)
            {
                MsgBoxService.ShowPopupMsg(LanguageKeys.CourseWare_CatalogMaxNumber, true);
                return;
            }
            // The button stays disabled until submit or cancel re-enables it, so this button can't
            // start a second catalog while one has no id yet.
            AddCatalogButtonEnable = false;
            if (StorageResourcesList == null)
                StorageResourcesList = new GetStorageResourcesListResp();
            if (StorageResourcesList.storageCatalogList == null)
            {
                StorageResourcesList.storageCatalogList = new ObservableCollection<StorageCatalog>()
                {
                    new StorageCatalog{ catalogName = LanguageKeys.CourseWare_NewCatalog,sortNo = "1",EditModel = true},
                };
            }
            else
            {
                // The new sortNo is one past the highest existing one; the appended 0 keeps Max
                // from throwing on an empty list. For sortNos "1", "3" and "2" the maximum is 3,
                // so the new catalog gets "4". An empty list gives "1". Convert.ToInt32 turns a
                // null sortNo into 0 and throws on non-numeric text.
                var maxIndx = StorageResourcesList.storageCatalogList.Select(catalog=>System.Convert.ToInt32(catalog.sortNo)).Concat(new[] { 0 }).Max();
                maxIndx ++;
                StorageResourcesList.storageCatalogList.Add(new StorageCatalog
                {
                    catalogName = LanguageKeys.CourseWare_NewCatalog,
                    sortNo = "" + maxIndx,
                    EditModel = true
                });
            }
            SetNullVisible();
        }

        /// <summary>
        /// A fresh GUID gives the catalog its id. Having an id is what separates a submitted
        /// catalog from the pending one that ExecuteCancelCatalogSubmit removes.
        /// </summary>
        private void ExecuteAddCatalogSubmit(StorageCatalog oCatalog)
        {
            oCatalog.catalogId = Guid.NewGuid().ToString();
            _isCataEdit = true;
            AddCatalogButtonEnable = true;
        }

        /// <summary>
        /// Removes the first catalog without an id, which is the unsubmitted one added by
        /// ExecuteAddCatalog, then re-enables the add button.
        /// </summary>
        public void ExecuteCancelCatalogSubmit()
        {
            if (StorageResourcesList != null && StorageResourcesList.storageCatalogList != null && StorageResourcesList.storageCatalogList.Count > 0)
            {
                // The break is required: removing from the collection while enumerating it would
                // make the next step of the enumeration throw.
                foreach (var catalog in StorageResourcesList.storageCatalogList.Where(catalog => string.IsNullOrEmpty(catalog.catalogId)))
                {
                    StorageResourcesList.storageCatalogList.Remove(catalog);
                    break;
                }
            }
            AddCatalogButtonEnable = true;
            SetNullVisible();
        }

        private void ExecuteEditCatalogSubmit(StorageCatalog oCatalog)
        {
            _isCataEdit = true;
        }

        /// <summary>
        /// Swaps sortNo with the catalog one position above, then DoEditCatalog re-sorts. With
        /// sortNos 1, 2, 3, moving the third up gives 1, 3, 2 in list order, and sorting then
        /// exchanges the two positions. The first catalog is left where it is.
        /// </summary>
        private void ExecuteUpCatalogSubmit(StorageCatalog oCatalog)
        {
            if (oCatalog == StorageResourcesList.storageCatalogList[0])
                return;
            var index = StorageResourcesList.storageCatalogList.IndexOf(oCatalog);
            var upItem = StorageResourcesList.storageCatalogList[index - 1];
            var sortNo = oCatalog.sortNo;
            oCatalog.sortNo = upItem.sortNo;
            upItem.sortNo = sortNo;
            DoEditCatalog();
        }

        /// <summary>
        /// Mirror of the move up: swaps sortNo with the next catalog and re-sorts. The last catalog
        /// is left where it is.
        /// </summary>
        private void ExecuteDnCatalogSubmit(StorageCatalog oCatalog)
        {
            var iCount = StorageResourcesList.storageCatalogList.Count;
            if (oCatalog == StorageResourcesList.storageCatalogList[iCount - 1])
                return;
            var index = StorageResourcesList.storageCatalogList.IndexOf(oCatalog);
            var dnItem = StorageResourcesList.storageCatalogList[index + 1];
            var sortNo = oCatalog.sortNo;
            oCatalog.sortNo = dnItem.sortNo;
            dnItem.sortNo = sortNo;
            DoEditCatalog();
        }

        /// <summary>
        /// Re-sorts catalogs by sortNo without touching their resource lists, then raises
        /// StorageResourcesList because the object reference itself has not changed.
        /// </summary>
        private void DoEditCatalog()
        {
            _isCataEdit = true;
            if (StorageResourcesList.storageCatalogList != null)
            {
                var listTmp = StorageResourcesList.storageCatalogList;
                SortCatalog(ref listTmp, false);
            }
            RaisePropertyChanged("StorageResourcesList");
        }

        /// <summary>
        /// Asks for confirmation only when the catalog holds resources; an empty catalog is removed
        /// at once. On Cancel nothing changes and no edit flag is set.
        /// </summary>
        private void ExecuteDeleteCatalog(StorageCatalog oCatalog)
        {
            if (oCatalog.storageResourceList != null && oCatalog.storageResourceList.Count > 0)
            {
                var msgStatus = MsgBoxService.ShowMsg(LanguageKeys.CourseWare_ConfirmDeleteCatalog, MsgButton.OkCancel, GlobalLanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                if (msgStatus != MsgResult.OK)
                    return;
            }
            _isCataEdit = true;
            StorageResourcesList.storageCatalogList.Remove(oCatalog);
            RaisePropertyChanged("StorageResourcesList");
            RaisePropertyChanged("ResourceCount");
            SetNullVisible();
        }

        private void ExecuteViewResource(StorageResource storageResource)
        {

        }

        /// <summary>
        /// Adds a resource-center item to the box, either at root level (dataContext null) or into
        /// the catalog passed as dataContext. indx -1, or any index past the end, appends;
        /// otherwise the item is inserted at indx and later items are renumbered. Duplicates are
        /// refused with a popup before anything changes.
        /// </summary>
        public void ExecuteAddResource(int indx, resource resSrc, object dataContext = null)
        {
            PrepareLogInfo oPrepareLogInfo = ContextService.AddInDataCtx.CurrentCourseware;
            string resourceType = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(resSrc.subContentType);
            // Builds the box entry from the source item. courseHourId and coursewareId come from
            // the current courseware, and isEncrypt becomes "1" only when the source value equals
            // the Encrypted enum string, otherwise "0".
            StorageResource storageResource = new StorageResource
            {
                clickTimes = resSrc.clickTimes,
                contentType = resSrc.resourcesType,
                courseHourId = oPrepareLogInfo.courseHourId,
                coursewareId = oPrepareLogInfo.preparelogId,
                createTime = "",
                creatorId = resSrc.creator,
                creatorName = resSrc.createName,
                fileId = resSrc.fileId,
                format = resSrc.format,
                isEncrypt = resSrc.isEncrypt == EnumUtils.EnumToString(EncryptStateEnum.Encrypted) ? "1" : "0",
                isStreamFile = resSrc.isStreamFile,
                localPath = resSrc.fileUrl,
                mediaformat = resSrc.mediaformat,
                referTimes = resSrc.referTimes,
                resourceCode = resSrc.contentNo,
                resourceType = resourceType,
                shareRange = resSrc.shareRange,
                size = resSrc.fileSize,
                storageResourceId = resSrc.resourcesId,
                storageResourceName = resSrc.resourcesName,
                subContentType = resSrc.subContentType,
                subMediaFormat = resSrc.subMediaFormat,
                updateTimes = resSrc.lastUpdateTime
            };
            // Root placement. The duplicate check below passes a temporary catalog carrying
            // rootCatalogId with bIsRoot true, so only root entries are compared; the same item
            // may still sit inside a catalog.
            if (dataContext == null)
            {
                if (HasRes(resSrc, new StorageCatalog { catalogId = StorageResourcesList.rootCatalogId }, true))
                {
                    MsgBoxService.ShowPopupMsg(LanguageKeys.CourseWare_ResourceCantRepeat, true);
                    return;
                }
                // Append case: orderNo is one past the highest root orderNo. With root orderNos 1,
                // 2, 5 the new entry gets "6". With an empty list Max sees only the appended 0, so
                // the entry gets "1".
                if (indx == -1 || StorageResourcesList.rootStorageResourceList.Count <= 0 || indx >= StorageResourcesList.rootStorageResourceList.Count)
                {
                    var maxIndx = StorageResourcesList.rootStorageResourceList.Select(resource => System.Convert.ToInt32(resource.orderNo)).Concat(new[] { 0 }).Max();
                    storageResource.catalogId = StorageResourcesList.rootCatalogId;
                    storageResource.orderNo = "" + (maxIndx + 1);
                    _isResEdit = true;
                    StorageResourcesList.rootStorageResourceList.Add(storageResource);
                    var storageResourceSvc = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>(null).GetCourcewareService();
                    storageResourceSvc.RefreshStorageResourceList(StorageResourcesList);
                }
                else
                {
                    // Insert case, walking from the end backwards: each visited entry's orderNo
                    // grows by one, and at i == indx the new entry takes that entry's old number
                    // and is inserted there. With orderNos 1, 2, 3 and indx 1: 3 becomes 4, 2
                    // becomes 3, the new entry gets "2", and the list reads 1, 2, 3, 4.
                    var itemCount = StorageResourcesList.rootStorageResourceList.Count - 1;
                    for (var i = itemCount; i >= 0; i--)
                    {
                        var existingResource = StorageResourcesList.rootStorageResourceList[i];
                        var number = int.Parse(existingResource.orderNo);
                        existingResource.orderNo = "" + (number + 1);
                        if (i <= indx)
                        {
                            storageResource.catalogId = StorageResourcesList.rootCatalogId;
                            storageResource.orderNo = "" + number;
                            _isResEdit = true;
                            StorageResourcesList.rootStorageResourceList.Insert(indx, storageResource);
                            var storageResourceSvc = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>(null).GetCourcewareService();
                            storageResourceSvc.RefreshStorageResourceList(StorageResourcesList);
                            break;
                        }
                    }
                }
            }
            else
            {
                // Catalog placement. A dataContext that is not a StorageCatalog ends the method
                // without any change or popup.
                var catalog = dataContext as StorageCatalog;
                if (catalog == null) return;
                // The target catalog is expanded before the duplicate check, so it shows as open
                // even when the add is then refused.
                if (catalog.CloseVisible != Visibility.Visible)
                {
                    catalog.CloseVisible = Visibility.Visible;
                    catalog.OpenVisible = Visibility.Collapsed;
                }
                if (HasRes(resSrc, catalog))
                {
                    MsgBoxService.ShowPopupMsg(LanguageKeys.CourseWare_ResourceCantRepeat, true);
                    return;
                }

                // The target is matched by Equals against the bound catalogs, and the same append
                // and insert numbering as the root case runs on that catalog's own list.
                foreach (var cat in StorageResourcesList.storageCatalogList)
                {
                    if (!cat.Equals(catalog))
                        continue;
                    if (indx == -1 || cat.storageResourceList.Count <= 0 || indx >= cat.storageResourceList.Count)
                    {
                        var maxIndx = cat.storageResourceList.Select(resource => System.Convert.ToInt32(resource.orderNo)).Concat(new[] { 0 }).Max();
                        storageResource.catalogId = cat.catalogId;
                        storageResource.orderNo = "" + (maxIndx + 1);
                        _isResEdit = true;
                        cat.storageResourceList.Add(storageResource);
                        var storageResourceSvc = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>(null).GetCourcewareService();
                        storageResourceSvc.RefreshStorageResourceList(StorageResourcesList);
                        break;
                    }
                    else
                    {
                        var itemCount = cat.storageResourceList.Count - 1;
                        for (var i = itemCount; i >= 0; i--)
                        {
                            var existingResource = cat.storageResourceList[i];
                            var number = int.Parse(existingResource.orderNo);
                            existingResource.orderNo = "" + (number + 1);
                            if (i <= indx)
                            {
                                storageResource.catalogId = cat.catalogId;
                                storageResource.orderNo = "" + number;
                                _isResEdit = true;
                                cat.storageResourceList.Insert(indx, storageResource);
                                var storageResourceSvc = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>(null).GetCourcewareService();
                                storageResourceSvc.RefreshStorageResourceList(StorageResourcesList);
                                break;
                            }
                        }
                    }
                }
            }

            // The format check ignores case and surrounding spaces. It runs after the entry has
            // been added, so the popup is only a notice and does not undo the add.
            if (!string.IsNullOrEmpty(storageResource.format) && storageResource.format.ToLower().Trim() == "swf")
            {
                MsgBoxService.ShowPopupMsg(GlobalLanguageFactory.GetStringByKey("GlobalLanguage_IOSNotSupportted"), true);
            }
            RaisePropertyChanged("ResourceCount");
            SetNullVisible();
        }

        /// <summary>
        /// Resources whose catalogId matches rootCatalogId, or is empty, move within the root list.
        /// Otherwise the first catalog containing the resource by Equals is used. DoMove swaps
        /// orderNo with the neighbour and re-sorts.
        /// </summary>
        private void ExecuteUpResource(StorageResource storageResource)
        {
            if (storageResource.catalogId == StorageResourcesList.rootCatalogId || string.IsNullOrEmpty(storageResource.catalogId))
            {
                var resList = StorageResourcesList.rootStorageResourceList;
                DoMove(ref storageResource, ref resList, true);
            }
            else
            {
                foreach (var catalog in StorageResourcesList.storageCatalogList)
                {
                    if (!catalog.storageResourceList.Any(resource => resource.Equals(storageResource)))
                        continue;
                    var resList = catalog.storageResourceList;
                    DoMove(ref storageResource, ref resList, true);
                    break;
                }
            }
        }

        /// <summary>
        /// Same lookup as ExecuteUpResource, but moves the resource one place down.
        /// </summary>
        private void ExecuteDnResource(StorageResource storageResource)
        {
            if (storageResource.catalogId == StorageResourcesList.rootCatalogId || string.IsNullOrEmpty(storageResource.catalogId))
            {
                var resList = StorageResourcesList.rootStorageResourceList;
                DoMove(ref storageResource, ref resList, false);
            }
            else
            {
                foreach (var catalog in StorageResourcesList.storageCatalogList)
                {
                    if (!catalog.storageResourceList.Any(resource => resource.Equals(storageResource)))
                        continue;
                    var resList = catalog.storageResourceList;
                    DoMove(ref storageResource, ref resList, false);
                    break;
                }
            }
        }

        /// <summary>
        /// Root entries are recognised by rootCatalogId or the literal "0". Catalog entries are
        /// looked up by catalogId and removed by object identity, so an equal-looking copy is not
        /// removed.
        /// </summary>
        private void ExecuteDeleteResource(StorageResource storageResource)
        {
            if (storageResource.catalogId == StorageResourcesList.rootCatalogId || storageResource.catalogId == "0")
            {
                foreach (var res in StorageResourcesList.rootStorageResourceList)
                {
                    // ReferenceEquals means only the very object shown in the list is removed. The
                    // break after Remove keeps the enumeration from continuing over the modified
                    // collection.
                    if (!ReferenceEquals(res, storageResource))
                        continue;
                    _isResEdit = true;
                    StorageResourcesList.rootStorageResourceList.Remove(res);
                    var storageResourceSvc = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>(null).GetCourcewareService();
                    storageResourceSvc.RefreshStorageResourceList(StorageResourcesList);
                    RaisePropertyChanged("storageResourceList");
                    break;
                }
            }
            else
            {
                foreach (var catalog in StorageResourcesList.storageCatalogList)
                {
                    if (catalog.catalogId != storageResource.catalogId)
                        continue;
                    foreach (var res in catalog.storageResourceList)
                    {
                        if (!ReferenceEquals(res, storageResource))
                            continue;
                        _isResEdit = true;
                        catalog.storageResourceList.Remove(res);
                        var storageResourceSvc = CoreFactory.GetInstance().GetServiceFactory<ICourcewareServiceFactory>(null).GetCourcewareService();
                        storageResourceSvc.RefreshStorageResourceList(StorageResourcesList);
                        RaisePropertyChanged("storageResourceList");
                        break;
                    }
                }
            }
            RaisePropertyChanged("ResourceCount");
            SetNullVisible();
        }

        /// <summary>
        /// With no pending edits no request is sent; the method only counts its save step as
        /// described below. Otherwise an education package shows the loading overlay, the timeout
        /// watcher starts, and the batch request is sent.
        /// </summary>
        private void ExecuteSaveCourseWare()
        {
            var prepareLog = ContextService.AddInDataCtx.CurrentCourseware;
            var saveNum = EnumUtils.EnumToString(PreparelogTypeEnum.EducationPackage);
            if (!_isCataEdit && !_isResEdit)
            {
                // SaveCallBackIndex counts finished save steps toward 2. This box is one step, for
                // an education package too, and the hotspot step of the caller
                // (EpubPrepareLogViewModelBase.ExecuteSaveCourseWare), which counts after it, is the
                // other; the save completes when the second step counts.
                if (++ePubViewModel.SaveCallBackIndex == 2)
                    SaveComplete(true);
                return;
            }
            if (prepareLog.preparelogType == saveNum)
            {
                var iMsgr = CoreFactory.GetInstance().GetMessangerService();
                iMsgr.GetMessanger().NotifyColleagues("ShowLoading", LanguageKeys.CourseWare_CourseWareSaving);
            }
            TimeOutSet();
            SubmitStrageResource();
        }

        /// <summary>
        /// Watches the shared save counter from a one-shot timer thread. It checks the counter,
        /// then waits a second, and gives up on the 15th check, which is about 14 seconds after
        /// starting. If the counter is then non-zero it is reset to 0 and the loading overlay is
        /// hidden; at 0 it just stops.
        /// </summary>
        private void TimeOutSet()
        {
            var tm = new Timer(1);
            tm.Elapsed += delegate (object sender, ElapsedEventArgs args)
            {
                // The handler belongs to this timer only; AutoReset false below makes it run once.
                if (sender != tm) return;
                tm.Stop();
                int iCount = 0;
                while (ePubViewModel.SaveCallBackIndex < 2)
                {
                    if (++iCount >= 15)
                    {
                        if (ePubViewModel.SaveCallBackIndex != 0)
                        {
                            ePubViewModel.SaveCallBackIndex = 0;
                            var iMsgr = CoreFactory.GetInstance().GetMessangerService();
                            iMsgr.GetMessanger().NotifyColleagues("HideLoading");
                            return;
                        }
                        return;
                    }
                    // Joining the current thread with a timeout simply blocks the timer thread for
                    // one second before the next check.
                    Thread.CurrentThread.Join(1000);
                }
            };
            tm.AutoReset = false;
            tm.Enabled = true;
        }

        /// <summary>
        /// Flattens the box into one batch request: root resources first, then each catalog's
        /// resources tagged with their catalog. The catalog list carries name, sortNo and id
        /// separately. isSyn is the BooleanEnum.False string, and the courseware name becomes
        /// resourcesName.
        /// </summary>
        protected void SubmitStrageResource()
        {
            var prepareLog = ContextService.AddInDataCtx.CurrentCourseware;
            BatchAddStorageResourcesReq req = new BatchAddStorageResourcesReq
            {
                courseHourId = prepareLog.courseHourId,
                coursewareId = prepareLog.preparelogId,
                isSyn = EnumUtils.EnumToString(BooleanEnum.False),
                resourcesName = prepareLog.preparelogName,
            };
            List<BatchAddStorageResources.StorageResource> storageResourcesList = new List<BatchAddStorageResources.StorageResource>();
            List<Catalog> catalogs = new List<Catalog>();

            if (StorageResourcesList.rootStorageResourceList != null)
            {
                foreach (var resource in StorageResourcesList.rootStorageResourceList)
                {
                    var sr = ResourceToModifyResource(resource, true, null);
                    storageResourcesList.Add(sr);
                }
            }
            if (StorageResourcesList.storageCatalogList != null)
            {
                foreach (var catalog in StorageResourcesList.storageCatalogList)
                {
                    var ca = new Catalog
                    {
                        catalogName = catalog.catalogName,
                        sortNo = catalog.sortNo,
                        catalogId = catalog.catalogId
                    };
                    catalogs.Add(ca);
                    if (catalog.storageResourceList != null)
                    {
                        foreach (var resource in catalog.storageResourceList)
                        {
                            var sr = ResourceToModifyResource(resource, false, catalog);
                            storageResourcesList.Add(sr);
                        }
                    }
                }
                req.storageResourcesList = storageResourcesList;
                req.catalogList = catalogs;
                AddStorageResources(req);
            }
        }

        /// <summary>
        /// Maps a box entry to the batch-request shape. resourceType falls back to the type derived
        /// from subContentType and is empty when both are empty. Root entries get "0" for
        /// catalogId, catalogName and sortNo; catalog entries copy them from the catalog, which
        /// must not be null then.
        /// </summary>
        private BatchAddStorageResources.StorageResource ResourceToModifyResource(StorageResource resource, bool isRootCatlog, StorageCatalog catalog)
        {
            string resourceType = string.Empty;
            if (!string.IsNullOrEmpty(resource.resourceType))
                resourceType = resource.resourceType;
            else if (!string.IsNullOrEmpty(resource.subContentType))
                resourceType =
                    BusinessFactory.GetInstance()
                        .GetResourceTypeService()
                        .SubContentTypeToResourceType(resource.subContentType);
            var prepareLog = ContextService.AddInDataCtx.CurrentCourseware;
            return new BatchAddStorageResources.StorageResource
            {
                courseHourId = prepareLog.courseHourId,
                coursewareId = prepareLog.preparelogId,
                coursewareType = "2",
                storageResourceId = resource.storageResourceId,
                catalogId = isRootCatlog ? "0" : catalog.catalogId,
                orderNo = resource.orderNo,
                resourceType = resourceType,
                catalogName = isRootCatlog ? "0" : catalog.catalogName,
                format = resource.format,
                isEncrypt = resource.isEncrypt,
                sortNo = isRootCatlog ? "0" : catalog.sortNo,
                storageResourceName = resource.storageResourceName,
                subContentType = resource.subContentType,
                resourceCode = resource.resourceCode,
            };
        }

        /// <summary>
        /// Acts only when the shared counter is exactly 2 and resets it to 0 first, so a second
        /// call for the same save does nothing. Hides the loading overlay, then shows the success
        /// or failure popup on the UI thread. On success it closes ResourceInfo when the parent's
        /// CloseAuto is set.
        /// </summary>
        public void SaveComplete(bool bSuccess)
        {
            if (ePubViewModel.SaveCallBackIndex != 2) return;
            ePubViewModel.SaveCallBackIndex = 0;
            var iMsgr = CoreFactory.GetInstance().GetMessangerService();
            iMsgr.GetMessanger().NotifyColleagues("HideLoading");
            if (!bSuccess)
            {
                DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(LanguageKeys.CourseWare_CourseWareSaveFail, true));
            }
            else
            {
                DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(LanguageKeys.CourseWare_CourseWareSaveSuccess, true));
                if (ePubViewModel.CloseAuto)
                    ePubViewModel.ResourceInfo.Close();
            }
        }

        /// <summary>
        /// Sends the batch request. The callback counts this step on the shared counter before
        /// looking at the result, so success and failure both advance the save.
        /// </summary>
        protected void AddStorageResources(BatchAddStorageResourcesReq req)
        {
            var svc = BusinessLaunchCommonFactory.GetInstance();
            var gsrlSrv = svc.GetJsonDataService<BatchAddStorageResourcesReq, BatchAddStorageResourcesResp>();
            gsrlSrv.GetJsonData(req, (isSuccessful, resp, arg3) =>
            {
                var prepareLog = ContextService.AddInDataCtx.CurrentCourseware;
                var saveNum = EnumUtils.EnumToString(PreparelogTypeEnum.EducationPackage);
                // The counter goes up by one, or by two for an education package. Starting from 0,
                // an education package therefore reaches 2 from this callback alone.
                ++ePubViewModel.SaveCallBackIndex;
                if (prepareLog.preparelogType == saveNum)
                    ++ePubViewModel.SaveCallBackIndex;
                // On failure SaveComplete(false) runs only if the counter reached 2. Otherwise the
                // counter is left for the other step or for TimeOutSet to reset. The edit flags
                // stay set, so the edits still count as unsaved.
                if (isSuccessful == false)
                {
                    if (ePubViewModel.SaveCallBackIndex == 2)
                        SaveComplete(false);
                    if (resp != null && resp.serverResult.resultCode != 0)
                        Log.Write(Log.LogType.Error, "新增收纳盒资源热点出错!", "BatchAddStorageResourcesReq err", resp.serverResult.resultMessage);
                    if (arg3 != null)
                        Log.Write(Log.LogType.Error, "异常了!", "BatchAddStorageResourcesReq err", arg3.ToString());
                    return;
                }
                // After success the flags are cleared and the box reloads from the server on the
                // UI thread; ExecuteInitData clears the in-memory lists before fetching.
                // SaveComplete then reports success if the counter is at 2.
                _isCataEdit = false;
                _isResEdit = false;
                DispatcherUtils.Invoke(ExecuteInitData);
                SaveComplete(true);
            }, true);
        }

        /// <summary>
        /// Creates a new courseware from the current one, titled with the given text, carrying the
        /// box contents and the optional hotspot list. On success the context switches to the new
        /// courseware through Reload.
        /// </summary>
        public void ExecuteSaveAsCourseWare(string title, List<BookHot> hotList = null)
        {
            var prepareLog = ContextService.AddInDataCtx.CurrentCourseware;
            List<SaveAsPreparelog.BookHot> bookHotList = new List<SaveAsPreparelog.BookHot>();
            List<SaveAsPreparelog.StorageResource> storageResources = new List<SaveAsPreparelog.StorageResource>();
            List<SaveAsPreparelog.StorageCatalog> storageCatalogs = new List<SaveAsPreparelog.StorageCatalog>();
            GetSaveAsRes(hotList, ref bookHotList, ref storageResources, ref storageCatalogs);

            var titletmp = title;
            // Titles longer than 50 characters are cut to their first 50; a 60-character title
            // keeps characters 0 to 49. Titles of 50 or fewer pass unchanged.
            if (titletmp.Length >= 50)
                titletmp = titletmp.Substring(0, 50);
            var saveAs = new SaveAsPreparelog.SaveAsPreparelogReq
            {
                lessonPackageId = ContextService.AddInDataCtx.CurrentCourseware.courseHourId,
                prepareLogInfo = new SaveAsPreparelog.PrepareLogInfo
                {
                    pptMD5 = ContextService.AddInDataCtx.CurrentCourseware.pptMD5,
                    pptURL = ContextService.AddInDataCtx.CurrentCourseware.pptURL,
                    oldPreparelogId = ContextService.AddInDataCtx.CurrentCourseware.preparelogId,
                    bookId = prepareLog.bookId,
                    gradeId = prepareLog.gradeId,
                    catalogId = prepareLog.catalogId,
                    subjectId = prepareLog.subjectId,
                    termId = prepareLog.semesterId,
                    preparelogType = prepareLog.preparelogType,
                    schoolSection = prepareLog.schoolSection,
                    preparelogName = titletmp,
                    storageResourcesList = storageResources,
                    storageCatalogList = storageCatalogs,
                    bookHotList = bookHotList
                }
            };
            var svc = BusinessLaunchCommonFactory.GetInstance();
            var jsonLogSrv = svc.GetJsonDataService<SaveAsPreparelog.SaveAsPreparelogReq, SaveAsPreparelog.SaveAsPreparelogResp>();
            // The loading overlay is hidden before the result is checked, so it closes on both
            // success and failure. Popups go through the dispatcher because the callback need not
            // run on the UI thread.
            jsonLogSrv.GetJsonData(saveAs, (isSuccessful, resp, arg3) =>
            {
                var iMsgr = CoreFactory.GetInstance().GetMessangerService();
                iMsgr.GetMessanger().NotifyColleagues("HideLoading");
                if (isSuccessful == false)
                {
                    DispatcherUtils.Invoke(new Action(delegate ()
                    {
                        MsgBoxService.ShowPopupMsg(LanguageKeys.CourseWare_CourseWareSaveAsFail, true);
                    }));
                    if (resp != null && resp.serverResult.resultCode != 0)
                        Log.Write(Log.LogType.Error, "另存课件出错!", "SaveAsPreparelogReq err", resp.serverResult.resultMessage);
                    if (arg3 != null)
                        Log.Write(Log.LogType.Error, "异常了!", "SaveAsPreparelogReq err", arg3.ToString());
                    return;
                }
                try
                {
                    // BeginInvoke queues the catalog refresh message without waiting for it. The
                    // catch only covers errors raised while queuing, not errors inside the queued
                    // delegate.
                    DispatcherUtils.BeginInvoke(new Action(delegate ()
                    {
                        iMsgr.GetMessanger().NotifyColleagues(SystemMsg.MSG_REFUSHRECATALOG);
                    }));
                }
                catch (Exception)
                {
                    Log.Write(Log.LogType.Error, "课件另存刷新课例包出错", "", "");
                }
                DispatcherUtils.Invoke(new Action(delegate ()
                {
                    MsgBoxService.ShowPopupMsg(LanguageKeys.CourseWare_CourseWareSaveAsSuccess, true);
                }));
                // Loads the new courseware by the ids the server returned.
                Reload(resp.prepareLogId, resp.courseHourId);
            }, true);
        }

        /// <summary>
        /// Fetches the detail of the saved-as courseware. On failure it shows the data-error popup,
        /// logs, and leaves the current context alone.
        /// </summary>
        private void Reload(string preparelogId, string courseHourId)
        {
            var svc = BusinessLaunchCommonFactory.GetInstance();
            var getReq = new GetPreparelogDetailInfoReq
            {
                prepareId = preparelogId,
                courseHourId = courseHourId
            };
            var jsonSrv = svc.GetJsonDataService<GetPreparelogDetailInfoReq, GetPreparelogDetailInfoResp>();
            jsonSrv.GetJsonData(getReq, (isSuccessful, resp, arg3) =>
            {
                if (isSuccessful == false)
                {
                    var str = LanguageKeys.CourseWare_CourseWareDataError;
                    DispatcherUtils.Invoke(new Action(delegate ()
                    {
                        MsgBoxService.ShowPopupMsg(str, true);
                    }));
                    Log.Write(Log.LogType.Error, "获取课件信息错误", "", "");
                    return;
                }
                // The old id must be read before CurrentCourseware is replaced, because the
                // context manager is told about the switch from old to new. The parent's init then
                // runs against the new courseware, and its buttons switch from save-as to save.
                var oldPreparelogId = ContextService.AddInDataCtx.CurrentCourseware.preparelogId;
                var ctxMgr = BusinessLaunchCommonFactory.GetInstance().GetContextManager();
                ctxMgr.CoursewareSyncCompleted(resp.prepareLogInfo, oldPreparelogId);
                ContextService.AddInDataCtx.CurrentCourseware = resp.prepareLogInfo;
                ePubViewModel.OnInitCommand.Execute(null);
                ePubViewModel.SaveAsState = Visibility.Collapsed;
                ePubViewModel.SaveState = Visibility.Visible;
            }, true);
        }

        /// <summary>
        /// Fills the three output lists that the caller created; the ref parameters are only
        /// appended to, never reassigned. For hotspots and resources, resourceType falls back to
        /// the type derived from subContentType when it is empty.
        /// </summary>
        private void GetSaveAsRes(IEnumerable<BookHot> inHotList, ref List<SaveAsPreparelog.BookHot> outHotList, ref List<SaveAsPreparelog.StorageResource> outStorageResource, ref List<SaveAsPreparelog.StorageCatalog> outStorageCatalogList)
        {
            if (inHotList != null)
            {
                foreach (var bookHot in inHotList)
                {
                    var resourceType = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(bookHot.subContentType);
                    // Hotspot numbers become strings by concatenation. left, top, right and bottom
                    // are sent as startWidth, startHeight, endWidth and endHeight, and the hot's
                    // courseWareId becomes contentId.
                    var hot = new SaveAsPreparelog.BookHot
                    {
                        type = string.IsNullOrEmpty(bookHot.resourceType) ? resourceType : bookHot.resourceType,
                        pageNum = "" + bookHot.pageNum,
                        contentId = bookHot.courseWareId,
                        startWidth = "" + bookHot.left,
                        startHeight = "" + bookHot.top,
                        endWidth = "" + bookHot.right,
                        endHeight = "" + bookHot.bottom,
                    };
                    outHotList.Add(hot);
                }
            }
            if (StorageResourcesList.rootStorageResourceList != null)
            {
                foreach (var rootStorageResource in StorageResourcesList.rootStorageResourceList)
                {
                    var resourceType = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(rootStorageResource.subContentType);
                    var sr = new SaveAsPreparelog.StorageResource
                    {
                        storageResourceId = rootStorageResource.storageResourceId,
                        resourceType = string.IsNullOrEmpty(rootStorageResource.resourceType) ? resourceType : rootStorageResource.resourceType,
                        catalogId = rootStorageResource.catalogId,
                        orderNo = rootStorageResource.orderNo,
                    };
                    outStorageResource.Add(sr);
                }
            }
            if (StorageResourcesList.storageCatalogList != null)
            {
                foreach (var sc in StorageResourcesList.storageCatalogList)
                {
                    // Save-as catalogs carry sortNo, name and their resources, but no catalogId. A
                    // catalog with a null resource list is sent with a null list rather than an
                    // empty one.
                    var ssc = new SaveAsPreparelog.StorageCatalog();
                    if (sc.storageResourceList != null)
                    {
                        ssc.storageResourcesList = new List<SaveAsPreparelog.StorageResource>();
                        foreach (var rootStorageResource in sc.storageResourceList)
                        {
                            var resourceType = BusinessFactory.GetInstance().GetResourceTypeService().SubContentTypeToResourceType(rootStorageResource.subContentType);
                            var sr = new SaveAsPreparelog.StorageResource
                            {
                                storageResourceId = rootStorageResource.storageResourceId,
                                resourceType = string.IsNullOrEmpty(rootStorageResource.resourceType) ? resourceType : rootStorageResource.resourceType,
                                catalogId = rootStorageResource.catalogId,
                                orderNo = rootStorageResource.orderNo,
                            };
                            ssc.storageResourcesList.Add(sr);
                        }
                    }
                    ssc.sortNo = sc.sortNo;
                    ssc.catalogName = sc.catalogName;
                    outStorageCatalogList.Add(ssc);
                }
            }
        }

        /// <summary>
        /// Sorts ascending by the numeric value of orderNo by exchanging elements in place: for
        /// each position i it swaps in any later entry with a smaller number. For orderNos 3, 1, 2:
        /// i=0 swaps 3 and 1, giving 1, 3, 2; i=1 swaps 3 and 2, giving 1, 2, 3. Each swap raises a
        /// replace notification on the collection. A null orderNo counts as 0, and non-numeric text
        /// throws.
        /// </summary>
        private void SortRes(ref ObservableCollection<StorageResource> list)
        {
            var count = list.Count;
            for (var i = 0; i < count; i++)
            {
                for (var j = i; j < count; j++)
                {
                    var fir = System.Convert.ToInt32(list[i].orderNo);
                    var sec = System.Convert.ToInt32(list[j].orderNo);
                    if (fir <= sec)
                        continue;
                    var storageResource = list[i];
                    list[i] = list[j];
                    list[j] = storageResource;
                }
            }
        }

        /// <summary>
        /// Same exchange sort by sortNo. With bSortRes set, SortRes is also called on the resource
        /// list of the catalog that sits at position i during each inner pass.
        /// </summary>
        private void SortCatalog(ref ObservableCollection<StorageCatalog> list, bool bSortRes = false)
        {
            var count = list.Count;
            for (var i = 0; i < count; i++)
            {
                for (var j = i; j < count; j++)
                {
                    if (bSortRes && list[i].storageResourceList != null)
                    {
                        var resourceList = list[i].storageResourceList;
                        SortRes(ref resourceList);
                    }
                    var fir = System.Convert.ToInt32(list[i].sortNo);
                    var sec = System.Convert.ToInt32(list[j].sortNo);
                    if (fir <= sec)
                        continue;
                    var catalog = list[i];
                    list[i] = list[j];
                    list[j] = catalog;
                }
            }
        }

        /// <summary>
        /// Moves a resource one step by swapping its orderNo with the neighbour and re-sorting, so
        /// list position follows the numbers. For orderNos 1, 2, 3, moving the third up gives it 2
        /// and the second 3. A resource already at the top or bottom, or not in the list, is left
        /// alone.
        /// </summary>
        private void DoMove(ref StorageResource oResource, ref ObservableCollection<StorageResource> oList, bool up)
        {
            if (oResource == null || oList == null) return;
            var count = oList.Count;
            var indx = oList.IndexOf(oResource);
            if (indx == -1) return;
            StorageResource other;
            if (up)
            {
                if (indx == 0) return;
                other = oList[indx - 1];
            }
            else
            {
                if (indx == count - 1) return;
                other = oList[indx + 1];
            }
            var orderNo = oResource.orderNo;
            oResource.orderNo = other.orderNo;
            other.orderNo = orderNo;
            _isResEdit = true;
            SortRes(ref oList);
            RaisePropertyChanged("StorageResourcesList");
        }

        /// <summary>
        /// Moves a resource to a target index, as used for drag reordering, then renumbers the
        /// affected range so each orderNo is one more than its predecessor's, starting at 1 for
        /// index 0. An unknown resource, a negative index, or the same index does nothing.
        /// </summary>
        public void DoMove(StorageResource oResource, ObservableCollection<StorageResource> oList, int indx)
        {
            if (!oList.Contains(oResource)) return;
            var curIndx = oList.IndexOf(oResource);
            if (indx == curIndx || indx < 0) return;
            if (curIndx > indx)
            {
                _isResEdit = true;
                oList.Move(curIndx, indx);
                // Moving up. With orderNos a1, b2, c3, d4 and d moved from 3 to 1, the list
                // becomes a, d, b, c, and indexes 1 to 3 are renumbered to d2, b3, c4.
                for (; indx <= curIndx; ++indx)
                {
                    var dependence = indx <= 0 ? "0" : oList[indx - 1].orderNo;
                    oList[indx].orderNo = "" + (int.Parse(dependence) + 1);
                }
            }
            else
            {
                _isResEdit = true;
                oList.Move(curIndx, indx);
                // Moving down. With a1, b2, c3, d4 and a moved from 0 to 2, the list becomes b, c,
                // a, d. Indexes 0 to 2 become b1, c2, a3, and d keeps 4.
                for (; curIndx <= indx; ++curIndx)
                {
                    var dependence = curIndx <= 0 ? "0" : oList[curIndx - 1].orderNo;
                    oList[curIndx].orderNo = "" + (int.Parse(dependence) + 1);
                }
            }
        }

        /// <summary>
        /// Drag payloads in WinForms form are checked in order: a resource-center item, a hotspot,
        /// a box entry, and finally a file drop. A file drop is accepted only as a single file that
        /// passes CheckFileTypeAndEmploy and is returned as a CloudFileInfo. bReturnBreak reports
        /// whether a popup was already shown.
        /// </summary>
        public object GetDragData(System.Windows.Forms.IDataObject data, out bool bReturnBreak)
        {
            bReturnBreak = false;
            var source = data.GetData(typeof(resource));
            if (source != null)
                return source;
            var res = data.GetData(typeof(BookHot));
            if (res != null)
                return res;
            var storageRes = data.GetData(typeof(StorageResource));
            if (storageRes != null)
                return storageRes;
            if (!data.GetDataPresent(DataFormats.FileDrop)) return null;
            var fileDropData = data.GetData(DataFormats.FileDrop);
            var objs = fileDropData as string[];
            if (objs == null || objs.Length == 0) return null;
            if (!CheckFileTypeAndEmploy(objs, out bReturnBreak)) return null;
            return new CloudFileInfo
            {
                filePath = objs[0],
                fileName = FileUtils.GetFileName(objs[0]),
                format = FileUtils.GetFileExtNonePoint(objs[0])
            };
        }

        /// <summary>
        /// WPF counterpart of the method above with the same payload order. An accepted file comes
        /// back as a SearchApiResp holding its path and name, and a rejected file also gets the
        /// can't-open popup here.
        /// </summary>
        public object GetDragData(System.Windows.IDataObject data, out bool bReturnBreak)
        {
            bReturnBreak = false;
            var source = data.GetData(typeof(resource));
            if (source != null)
                return source;
            var res = data.GetData(typeof(BookHot));
            if (res != null)
                return res;
            var storageRes = data.GetData(typeof(StorageResource));
            if (storageRes != null)
                return storageRes;
            if (!data.GetDataPresent(System.Windows.DataFormats.FileDrop)) return null;
            var fileDropData = data.GetData(System.Windows.DataFormats.FileDrop);
            var objs = fileDropData as string[];
            if (objs == null || objs.Length == 0) return null;
            if (!CheckFileTypeAndEmploy(objs, out bReturnBreak))
            {
                DispatcherUtils.Invoke(new Action(delegate ()
                {
                    MsgBoxService.ShowPopupMsg(LanguageKeys.CourseWare_FileCantOpen, true);
                }));
                return null;
            }
            return new SearchApiResp
            {
                twLocalPath = objs[0],
                twTitle = FileUtils.GetFileName(objs[0])
            };
        }

        /// <summary>
        /// Accepts exactly one non-empty file with a listed extension. The checks for multiple
        /// files, FileUtils.IsEmploy and zero size each show their own popup and set bReturnBreak.
        /// An unlisted extension returns false with bReturnBreak still false, so callers can tell
        /// that no popup was shown yet.
        /// </summary>
        private static bool CheckFileTypeAndEmploy(IList<string> obj, out bool bReturnBreak)
        {
            bReturnBreak = false;
            if (obj.Count > 1)
            {
                MsgBoxService.ShowPopupMsg(LanguageKeys.CourseWare_FileCantOpen, true);
                bReturnBreak = true;
                return false;
            }
            var path = obj[0];
            if (FileUtils.IsEmploy(path))
            {
                MsgBoxService.ShowPopupMsg(LanguageKeys.CourseWare_FileCantOpen2, true);
                bReturnBreak = true;
                return false;
            }
            if (FileUtils.GetFileSize(path) <= 0)
            {
                DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(LanguageKeys.CourseWare_FileIsNull, true));
                bReturnBreak = true;
                return false;
            }
            // The extension is compared in lower case, so "MP4" and "mp4" are both accepted.
            switch (FileUtils.GetFileExtNonePoint(path).ToLower())
            {
                case "txt":
                case "doc":
                case "docx":
                case "jpg":
                case "png":
                case "swf":
                case "mp3":
                case "mp4":
                case "flv":
                case "ppt":
                case "pptx":
                case "xls":
                case "xlsx":
                case "zip":
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Reports unsaved resource edits only when the current user's account equals the
        /// courseware's creatorId; for any other user it returns false even after edits.
        /// </summary>
        public bool NeedSaveRes()
        {
            var global = ContextService.AddInDataCtx;
            if (global.CurrentCourseware.creatorId != global.CurrentLoginUser.UserInfo.userAccount) return false;
            return _isResEdit;
        }
        /// <summary>
        /// Same owner check as NeedSaveRes, for catalog edits.
        /// </summary>
        public bool NeedSaveCatalog()
        {
            var global = ContextService.AddInDataCtx;
            if (global.CurrentCourseware.creatorId != global.CurrentLoginUser.UserInfo.userAccount) return false;
            return _isCataEdit;
        }

        /// <summary>
        /// Decides whether a resource-center item matches a box entry. For the four listed
        /// subContentType values the ids alone decide; for any other value the ids and
        /// subContentType must both match.
        /// </summary>
        private bool IsSameId(resource res, StorageResource resource)
        {
            var subc = res.subContentType;
            if (subc != "60002" && subc != "60004" && subc != "60005" && subc != "60006")
            {
                if (res.resourcesId == resource.storageResourceId && res.subContentType == resource.subContentType)
                    return true;
                return false;
            }
            return res.resourcesId == resource.storageResourceId;
        }

        /// <summary>
        /// Duplicate check. With no target catalog, a match anywhere in the box counts. With
        /// bIsRoot, only root matches count, and only when the target's id equals rootCatalogId.
        /// Otherwise only matches inside the catalog with the target's id count. Root entries are
        /// compared with IsSameId, while catalog entries always compare both id and subContentType.
        /// </summary>
        public bool HasRes(resource res, StorageCatalog dstCatalog = null, bool bIsRoot = false)
        {
            if (StorageResourcesList == null) return false;
            if (StorageResourcesList.rootStorageResourceList != null)
            {
                foreach (var resource in StorageResourcesList.rootStorageResourceList)
                {
                    if (!IsSameId(res, resource)) continue;
                    if (dstCatalog == null) return true;
                    if (bIsRoot && dstCatalog.catalogId == StorageResourcesList.rootCatalogId) return true;
                }
            }
            if (StorageResourcesList.storageCatalogList != null)
            {
                foreach (var catalog in StorageResourcesList.storageCatalogList)
                {
                    if (catalog.storageResourceList != null)
                    {
                        foreach (var resource in catalog.storageResourceList)
                        {
                            if (res.resourcesId != resource.storageResourceId || res.subContentType != resource.subContentType) continue;
                            if (dstCatalog == null) return true;
                            if (!bIsRoot && dstCatalog.catalogId == catalog.catalogId) return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Reverse of the mapping in ExecuteAddResource, turning a box entry back into a
        /// resource-center item. Fields the box does not keep are set to empty strings. isEncrypt
        /// is copied as stored, that is as the "1"/"0" form, not as the Encrypted enum string.
        /// </summary>
        public static resource ConvertStrongResourceToResCenterObj(StorageResource resSrc)
        {
            return new resource
            {
                clickTimes = resSrc.clickTimes,
                resourcesType = resSrc.contentType,
                creator = resSrc.creatorId,
                createName = resSrc.creatorName,
                fileId = resSrc.fileId,
                format = resSrc.format,
                isEncrypt = resSrc.isEncrypt,
                isStreamFile = resSrc.isStreamFile,
                fileUrl = resSrc.localPath,
                mediaformat = resSrc.mediaformat,
                referTimes = resSrc.referTimes,
                shareRange = resSrc.shareRange,
                fileSize = resSrc.size,
                contentNo = resSrc.resourceCode,
                resourcesId = resSrc.storageResourceId,
                resourcesName = resSrc.storageResourceName,
                subContentType = resSrc.subContentType,
                subMediaFormat = resSrc.subMediaFormat,
                lastUpdateTime = resSrc.updateTimes,
                chapterId = "",
                contentKey = "",
                downTimes = "",
                grade = "",
                gradeName = "",
                isRecommend = "",
                mediaformatName = "",
                createTime = "",
                publisher = "",
                resourcesTypeName = "",
                schoolSection = "",
                schoolSectionName = "",
                shareRangeName = "",
                status = "",
                statusName = "",
                subjectId = "",
                subjectName = ""
            };
        }

        /// <summary>
        /// Turns a hotspot into a resource-center item. courseWareId becomes resourcesId, so HasRes
        /// compares it against storageResourceId. Fields a hotspot does not have are set to empty
        /// strings.
        /// </summary>
        public resource ConvertBookHotToResCenterObj(BookHot hot)
        {
            return new resource
            {
                resourcesType = hot.contentType,
                creator = hot.createrId,
                isEncrypt = hot.encryptStates,
                format = hot.format,
                shareRange = hot.shareRange,
                contentNo = hot.resourceCode,
                resourcesId = hot.courseWareId,
                resourcesName = hot.title,
                subContentType = hot.subContentType,
                contentKey = hot.contentKey,
                chapterId = "",
                downTimes = "",
                grade = "",
                gradeName = "",
                isRecommend = "",
                mediaformatName = "",
                createTime = "",
                publisher = "",
                resourcesTypeName = "",
                schoolSection = "",
                schoolSectionName = "",
                shareRangeName = "",
                status = "",
                statusName = "",
                subjectId = "",
                subjectName = ""
            };
        }
    }
}
