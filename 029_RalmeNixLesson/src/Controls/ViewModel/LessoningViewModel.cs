/*
 * Loads a lesson package's cloud resources from a JSON service into a list of folders, each
 * holding its own resources, and keeps running totals for paging plus an empty-state flag for the
 * view. InitData stores the package and navigation, initializes the two child view models and
 * makes the first GetResourceList call. The operation type that GetResourceList records is reused
 * by every later refresh. Handlers subscribed in Register either re-query the whole list, append a
 * further page, or re-query single folders and shift TotalCount and DefaultTotalCount by the
 * change in each folder's count. The two reference methods send an add request with a callback
 * and, on success, refresh the list and notify other colleagues through the messenger.
 */
using System;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using RalmeNix.Core;
using MelroRex.LaunchUtils;
using RalmeNix.GlobalLanguage;
using RalmeNix.UIResources.Enums;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Utils;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.MyCloudDisk.AddCloudResource;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.Lesson.Service;
using RalmeNix.Lesson.Interface;
using AddinService.Message;
using AddinService.Model.Resource;
using AddinService.Interface.BusinessFramework;

using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.BusinessCommon;
using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;

namespace RalmeNix.Lesson.Controls.ViewModel
{
    public class LessoningViewModel : ViewModelBase, ITaskInfoVmBase
    {
        #region 属性
        /// <summary>
        /// Created on first read by the FolderList getter, so the property never returns null.
        /// </summary>
        private ObservableCollection<Folder> _folderList;

        /// <summary>
        /// G焦点节点对象(用于资源备授课页面导航时，保存当前焦点是授课，备课)
        /// </summary>
        public TaskNavigation NavigationInfo { get; set; }

        /// <summary>
        /// 课包信息(云盘传授课)
        /// </summary>
        public LessonPackageInfo LessonPackageInfo { get; set; }

        /// <summary>
        /// Not created in this class; InitData calls into it, so it must be assigned before
        /// InitData runs.
        /// </summary>
        public PreparelogSetViewModel PsVm { get; set; }

        /// <summary>
        /// Also assigned from outside and used by InitData, which needs it set first.
        /// </summary>
        public TaskListViewModel TaskListViewModel { get; set; }
        private ObservableCollection<Resource> _resourceList;
        /// <summary>
        /// Overwritten by every GetResourceList call and read by all refresh paths. Only for "4"
        /// does the list hold folders returned by the server; any other value leaves a single
        /// built-in folder with id "0".
        /// </summary>
        private string _lastOpType = "4";

        /// <summary>
        /// 授课记录界面第几页
        /// </summary>
        public int CurPageIndex
        {
            // The refresh handlers multiply this by 50 to re-request every page loaded so far as
            // one page; with CurPageIndex 3 they ask for 150 items on page 1.
            get { return GetValue<int>("CurPageIndex"); }
            set
            {
                SetValue("CurPageIndex", value);
            }
        }

        /// <summary>
        /// 授课记录总条数
        /// </summary>
        public int TotalCount
        {
            get { return GetValue<int>("TotalCount"); }
            set
            {
                SetValue("TotalCount", value);
                // Also raises ResourceCount so that bindings which depend on the total update
                // together with it.
                RaisePropertyChanged("TotalCount");
                RaisePropertyChanged("ResourceCount");
            }
        }

        /// <summary>
        /// 默认授课记录条数
        /// </summary>
        public int DefaultTotalCount
        {
            // Tracks the count for the last folder in FolderList, which GetResourceList selects;
            // the refresh handlers adjust it only when they update that folder.
            get { return GetValue<int>("DefaultTotalCount"); }
            set
            {
                SetValue("DefaultTotalCount", value);
                RaisePropertyChanged("DefaultTotalCount");
            }
        }
        #endregion

        #region Public Function
        public LessoningViewModel()
        {
           
        }

        public ObservableCollection<Folder> FolderList
        {
            // Lazily creates an empty collection, so callers can read Count without a null check.
            get { return _folderList ?? (_folderList = new ObservableCollection<Folder>()); }
            set
            {
                // Assigning the list recomputes EmptyResource: Visible when there are no folders,
                // or exactly one folder whose ResourceList is empty; two empty folders still give
                // Collapsed. Callers assign FolderList to itself after changing folders in place,
                // which reruns this check and raises the change notification.
                _folderList = value; 
                    if (_folderList.Count < 1 || (_folderList.Count == 1 && _folderList[_folderList.Count - 1].ResourceList.Count < 1))
                        EmptyResource = Visibility.Visible;
                    else
                        EmptyResource = Visibility.Collapsed;

                RaisePropertyChanged("FolderList");
            }
        }

        public ObservableCollection<Resource> ResourceList
        {
            // Same lazy creation as FolderList, so the getter never yields null.
            get { return _resourceList ?? (_resourceList = new ObservableCollection<Resource>()); }
            set
            {
                _resourceList = value;
                RaisePropertyChanged("ResourceList");
            }
        }

        /// <summary>
        /// Stays Collapsed until the first FolderList assignment computes it.
        /// </summary>
        private Visibility _emptyResource = Visibility.Collapsed;
        public Visibility EmptyResource
        { get { return _emptyResource; } set { _emptyResource = value; RaisePropertyChanged("EmptyResource"); } }
        #endregion 

        #region [事件消息处理]

        #region  注册，取消注册
        public void Register()
        {
            // Each message is first unregistered for this instance and then registered again, so
            // Register can be called repeatedly without adding a second handler per message.
            Messanger msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msg.UnRegister(CloudDiskMsg.MSG_REFRESHMYCLOUDDISK, this);
            msg.Register(CloudDiskMsg.MSG_REFRESHMYCLOUDDISK, RefreshMyCloudDisk, this);

            msg.UnRegister(CloudDiskMsg.MSG_REFRESHMYCLOUDDISKMORE, this);
            msg.Register(CloudDiskMsg.MSG_REFRESHMYCLOUDDISKMORE, GetMyCloudDiskMore, this);

            msg.UnRegister(CloudDiskMsg.MSG_RESOURCELIST, this);
            msg.Register(CloudDiskMsg.MSG_RESOURCELIST, ReResourceList, this);

            msg.UnRegister(CloudDiskMsg.MSG_CLOSEANDREFRESHFOLDER, this);
            // The two object-taking handlers receive a payload: a ResourceInfo for
            // close-and-refresh and a list of folder id strings for the folder refresh.
            msg.Register<object>(CloudDiskMsg.MSG_CLOSEANDREFRESHFOLDER, ReFolderInfo, this);

            msg.UnRegister(CloudDiskMsg.MSG_REFRESHFOLDERRESOURCE, this);
            msg.Register<object>(CloudDiskMsg.MSG_REFRESHFOLDERRESOURCE, RefreshFolderResource, this);
        }

        public void UnRegister()
        {
            // Removes the same five subscriptions that Register adds.
            Messanger msg = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
            msg.UnRegister(CloudDiskMsg.MSG_REFRESHMYCLOUDDISK, this);
            msg.UnRegister(CloudDiskMsg.MSG_REFRESHMYCLOUDDISKMORE, this);
            msg.UnRegister(CloudDiskMsg.MSG_RESOURCELIST, this);
            msg.UnRegister(CloudDiskMsg.MSG_CLOSEANDREFRESHFOLDER, this);
            msg.UnRegister(CloudDiskMsg.MSG_REFRESHFOLDERRESOURCE, this);
        }
        #endregion

        /// <summary>
        /// 重新取的资源库列表
        /// </summary>
        private void ReResourceList()
        {
            // Reloads everything shown so far as one page starting at page 1, with add false, so
            // the folder list is rebuilt rather than appended to.
            int numPage = this.CurPageIndex * 50;
            GetResourceList(_lastOpType, false, numPage, 1);
        }

        private void ReFolderInfo(object obj)
        {
            // Any payload that is not a ResourceInfo is ignored.
            ResourceInfo info = obj as ResourceInfo;
            if (info == null) return;
            string tempId = info.FolderId;
            // 刷新我的云盘
            QueryCloudResourceReq req = new QueryCloudResourceReq();

            // Only operation type "4" narrows the query to the message's folder; for other types
            // folderId stays unset. Lesson ids come from LessonPackageInfo, which InitData sets.
            if (_lastOpType.Equals("4")) req.folderId = tempId;
            req.isQueryFolder = "0";
            req.lessonId = LessonPackageInfo.lessonPackageId;
            req.catalogId = LessonPackageInfo.catalogId;
            req.requestType = "1";
            req.operationType = _lastOpType;
            req.resourceType = "all";
            req.userid = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            // Uses the same enlarged single page as ReResourceList, so one request returns every
            // item loaded so far.
            req.pagination = new Pagination()
            {
                numPerPage = (this.CurPageIndex * 50).ToString(),
                pageNo = "1"
            };
            IService<QueryCloudResourceReq, QueryCloudResourceRsp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryCloudResourceReq, QueryCloudResourceRsp>();
            QueryCloudResourceRsp rsp;
            // Synchronous overload; when it fails or the result code is nonzero, nothing in the
            // list changes, but the second query below still runs.
            if (service.GetJsonData(req, out rsp, true))
            {
                if (rsp.serverResult.resultCode == 0)
                {
                    // The break below means only the first matching folder is updated.
                    foreach (var folder in FolderList)
                    {
                        // folderId "0" is the single folder that GetResourceList builds itself
                        // when the operation type is not "4". It matches whatever folder id came
                        // in the message.
                        if (folder.folderId == tempId || folder.folderId.Equals("0"))
                        {
                            // A folder with no list yet is filled for the first time; its
                            // folderTotal becomes the number of items returned and the totals are
                            // left untouched.
                            if (folder.ResourceList == null)
                            {
                                folder.ResourceList = new ObservableCollection<Resource>(rsp.resourceList);
                                folder.folderTotal = rsp.resourceList.Count.ToString();
                                FolderList = FolderList;
                            }
                            else
                            {
                                // Totals move by the difference between the server's new total and
                                // the folder's previous folderTotal: with folderTotal "10" and
                                // totalNum "12", TotalCount gains 2, and so does DefaultTotalCount
                                // when this is the last folder.
                                if (folder == FolderList[FolderList.Count - 1])
                                {
                                    DefaultTotalCount += StringUtils.ToInt(rsp.totalNum) - StringUtils.ToInt(folder.folderTotal);
                                }
                                TotalCount += StringUtils.ToInt(rsp.totalNum) - StringUtils.ToInt(folder.folderTotal);
                                // The old collection is emptied before a new one replaces it, so
                                // anything still bound to the old instance sees it cleared.
                                folder.ResourceList.Clear();
                                folder.ResourceList = new ObservableCollection<Resource>(rsp.resourceList);
                                // folderTotal is reset to totalNum, so the next delta is measured
                                // against the server total.
                                folder.folderTotal = rsp.totalNum;
                                FolderList = FolderList;
                            }
                            break;
                        }
                    }
                }
            }

            //g获取最后选中项
            if (tempId == FolderList[FolderList.Count - 1].folderId || FolderList[FolderList.Count - 1].folderId.Equals("0")) return;
            // A second query refreshes the last, selected folder as well, reusing the same request
            // with only folderId changed. It is skipped when that folder was the one just
            // refreshed or is the built-in "0" folder.
            req.folderId = FolderList[FolderList.Count - 1].folderId;
            // Applies the same first-load or delta update as the loop above to the last folder.
            if (service.GetJsonData(req, out rsp, true))
            {
                if (rsp.serverResult.resultCode == 0)
                {
                    var folder = FolderList[FolderList.Count - 1];
                    if (folder.ResourceList == null)
                    {
                        folder.ResourceList = new ObservableCollection<Resource>(rsp.resourceList);
                        folder.folderTotal = rsp.resourceList.Count.ToString();
                        FolderList = FolderList;
                    }
                    else
                    {
                        if (folder == FolderList[FolderList.Count - 1])
                        {
                            DefaultTotalCount += StringUtils.ToInt(rsp.totalNum) - StringUtils.ToInt(folder.folderTotal);
                        }
                        TotalCount += StringUtils.ToInt(rsp.totalNum) - StringUtils.ToInt(folder.folderTotal);
                        folder.ResourceList.Clear();
                        folder.ResourceList = new ObservableCollection<Resource>(rsp.resourceList);
                        folder.folderTotal = rsp.totalNum;
                        FolderList = FolderList;
                    }
                }
            }
        }

        /// <summary>
        /// 在刷新授课记录，默认目录列表时
        /// </summary>
        /// <param name="obj"></param>
        private void RefreshFolderResource(object obj)
        {
            // Runs only while the last operation type is "4"; the payload is a list of folder ids
            // to re-query.
            if (!_lastOpType.Equals("4")) return;
            List<string> objResourceInfo = obj as List<string>;
            QueryCloudResourceReq req = new QueryCloudResourceReq();
            req.isQueryFolder = "0";
            // Unlike the other queries, lesson ids here come from the context's current lesson
            // package rather than from LessonPackageInfo.
            req.lessonId = ContextService.AddInDataCtx.CurrentLessonPackage.lessonPackageId;
            req.catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId;
            req.requestType = "1";
            req.operationType = "4";
            req.resourceType = "all";
            req.userid = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            req.pagination = new Pagination()
            {
                numPerPage = (this.CurPageIndex * 50).ToString(),
                pageNo = "1"
            };
            // Sends one request per folder id, reusing the same request object with folderId
            // replaced each time.
            foreach (var folderId in objResourceInfo)
            {
                req.folderId = folderId;
                IService<QueryCloudResourceReq, QueryCloudResourceRsp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryCloudResourceReq, QueryCloudResourceRsp>();
                QueryCloudResourceRsp rsp;
                if (service.GetJsonData(req, out rsp, true))
                {
                    if (rsp.serverResult.resultCode == 0)
                    {
                        foreach (var folder in FolderList)
                        {
                            // An empty folder id stands for the last folder in the list.
                            if (folder.folderId == req.folderId || (req.folderId == "" && folder == FolderList[FolderList.Count - 1]))
                            {
                                if (folder.ResourceList == null)
                                {
                                    // On a first load, DefaultTotalCount is set to the number of
                                    // items returned rather than to the server total, while
                                    // TotalCount still moves by totalNum minus the old
                                    // folderTotal. folderTotal then ends as the item count.
                                    if (folder == FolderList[FolderList.Count - 1])
                                    {
                                        DefaultTotalCount = rsp.resourceList.Count;
                                    }
                                    TotalCount += StringUtils.ToInt(rsp.totalNum) - StringUtils.ToInt(folder.folderTotal);
                                    folder.folderTotal = rsp.resourceList.Count.ToString();
                                    folder.ResourceList = new ObservableCollection<Resource>(rsp.resourceList);
                                    folder.folderTotal = folder.ResourceList.Count.ToString();
                                    FolderList = FolderList;
                                }
                                else
                                {
                                    // For an already loaded last folder, DefaultTotalCount is set
                                    // outright to the server total instead of being shifted by a
                                    // delta. With folderTotal "5" and totalNum "7", TotalCount
                                    // gains 2 and DefaultTotalCount becomes 7.
                                    if (folder == FolderList[FolderList.Count - 1])
                                    {
                                        DefaultTotalCount = StringUtils.ToInt(rsp.totalNum);
                                    }
                                    TotalCount += StringUtils.ToInt(rsp.totalNum) - StringUtils.ToInt(folder.folderTotal);
                                    folder.ResourceList.Clear();
                                    folder.ResourceList = new ObservableCollection<Resource>(rsp.resourceList);
                                    folder.folderTotal = rsp.totalNum;
                                    FolderList = FolderList;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region [公共成员方法]

        #region 界面入口 InitData

        /// <summary>
        /// The fields are set before the child view models and the query use them. The first load
        /// asks for page 1 explicitly, and CurPageIndex is set to 1 only after it.
        /// </summary>
        public void InitData(LessonPackageInfo lessonPackage, TaskNavigation navigation)
        {
            LessonPackageInfo = lessonPackage;
            NavigationInfo = navigation;
            PsVm.InitData(LessonPackageInfo,false);
            this.TaskListViewModel.InitData(lessonPackage, NavigationInfo);
            GetResourceList("4", false, 50, 1);
            CurPageIndex = 1;
        }
        #endregion

        /// <summary>
        /// 获取审批列表 收藏，备授课，野教案列表
        /// </summary>
        /// <param name="opType"></param>
        /// <param name="add"></param>
        /// <param name="numPage"></param>
        /// <param name="curIndex">如果curIndex 0则用CurPageIndex传递</param>
        public void GetResourceList(string opType, bool add = false, int numPage = 50, int curIndex = 0)
        {
            // Recorded before the request is sent, so it keeps the new type even when the query
            // fails.
            _lastOpType = opType;
            QueryCloudResourceReq req = new QueryCloudResourceReq();

            // Only operation type "4" asks the server to return folders as well.
            if (_lastOpType == "4")
                req.isQueryFolder = "1";
            else
                req.isQueryFolder = "0";
            req.lessonId = LessonPackageInfo.lessonPackageId;
            req.catalogId = LessonPackageInfo.catalogId;
            req.requestType = "1";
            req.operationType = opType;
            req.resourceType = "all";
            req.userid = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            // A curIndex of 0 falls back to CurPageIndex: GetMyCloudDiskMore passes 0 and follows
            // the current page, while ReResourceList passes 1.
            int pageIndex = curIndex == 0 ? CurPageIndex : curIndex;
            Pagination pageination = new Pagination()
            {
                numPerPage = numPage.ToString(),
                pageNo = pageIndex.ToString()
            };
            req.pagination = pageination;
            IService<QueryCloudResourceReq, QueryCloudResourceRsp> service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryCloudResourceReq, QueryCloudResourceRsp>();
            QueryCloudResourceRsp rsp;
            if (service.GetJsonData(req, out rsp, true))
            {
                if (rsp.serverResult.resultCode == 0)
                {
                    // Without add, the folder list is rebuilt from the response; with add, the new
                    // page is appended to the last folder.
                    if (!add)
                    {
                        if (rsp.FolderList != null)
                            FolderList = new ObservableCollection<Folder>(rsp.FolderList);
                        else
                            FolderList = new ObservableCollection<Folder>();

                        // For type "4" with folders, the last folder is hidden, selected and given
                        // the response's top-level resource list; its folderTotal keeps the value
                        // the server sent.
                        if (_lastOpType == "4" && FolderList.Count > 0)
                        {
                            FolderList[FolderList.Count - 1].FolderVisibility = Visibility.Collapsed;
                            FolderList[FolderList.Count - 1].IsSelected = true;
                            FolderList[FolderList.Count - 1].ResourceList = new ObservableCollection<Resource>(rsp.resourceList);
                        }
                        else
                        {
                            // Otherwise one built-in folder with id "0" holds all resources, and
                            // its folderTotal is the response total. Type "4" with no folders also
                            // lands here.
                            Folder fd = new Folder();
                            fd.folderId = "0";
                            fd.folderName = "默认";
                            fd.IsSelected = true;
                            fd.folderTotal = rsp.totalNum;
                            fd.FolderVisibility = Visibility.Collapsed;
                            fd.ResourceList = new ObservableCollection<Resource>(rsp.resourceList);
                            FolderList.Add(fd);
                        }
                        // Add changes the collection without going through the setter, so this
                        // self-assignment recomputes EmptyResource and raises the change.
                        FolderList = FolderList;
                    }
                    else
                    {
                        // Appending leaves the folder list itself unchanged, so EmptyResource is
                        // not recomputed on this path.
                        CollectionUtils.AddRange(FolderList[FolderList.Count - 1].ResourceList, rsp.resourceList);
                    }
                    // DefaultTotalCount is taken from the last folder's folderTotal, and
                    // TotalCount from the response total.
                    DefaultTotalCount = StringUtils.ToInt(FolderList[FolderList.Count - 1].folderTotal);
                    TotalCount = StringUtils.ToInt(rsp.totalNum);
                }
                else
                {
                    // A nonzero result code zeroes both counts and, when a server result is
                    // present, shows its message through the dispatcher. A failed call leaves
                    // everything as it was.
                    DefaultTotalCount = 0;
                    TotalCount = 0;
                    string alert = LanguageFactory.GetStringByKey("GlobalLanguage_Prompt");
                    if (rsp.serverResult != null)
                    {
                        string err = rsp.serverResult.resultMessage;
                        DispatcherUtils.Invoke(() => MsgBoxService.MsgBoxService.ShowPopupMsg(err, alert));
                    }
                }
            }
        }

        /// <summary>
        /// 云盘引用
        /// </summary>
        /// <param name="objRefCpy"></param>
        /// <param name="folderId"></param>
        public void CloudDiskOnResourceRef(Object objRefCpy, string folderId)
        {
            // Only a resource object can be referenced; anything else gets the not-supported
            // message and no request is sent.
            string strTitle = LanguageFactory.GetStringByKey("GlobalLanguage_Prompt");
            resource res = objRefCpy as resource;
            if (res == null)
            {
                DispatcherUtils.Invoke(() => MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ResourceTypeNotSupported"), strTitle, ShowModes.OK));
                return;
            }
            // Adds the resource into the given folder using operation type "3" and the current
            // lesson package id.
            AddMyCloudResourceReq req = new AddMyCloudResourceReq()
            {
                folderId = folderId,
                operationType = "3",
                resourceId = res.resourcesId,
                subcontentType = res.subContentType,
                lessonId = LessonPackageInfo.lessonPackageId
            };
            BusinessLaunchCommonFactory service = BusinessLaunchCommonFactory.GetInstance();
            IService<AddMyCloudResourceReq, AddMyCloudResourceRsp> serv = service.GetJsonDataService<AddMyCloudResourceReq, AddMyCloudResourceRsp>();
            // Asynchronous overload with a callback; all UI work inside the callback goes through
            // DispatcherUtils.Invoke.
            serv.GetJsonData(req, (b, rsp, ex) =>
            {
                // On failure, the exception and any server message are logged. Only the two listed
                // result codes show a message, under the matching language key; other codes are
                // only logged.
                if (!b)
                {
                    if (ex != null)
                    {
                        Log.Write(Log.LogType.Error, "添加云盘资源出错，异常了！", ex.ToString(), "");
                    }
                    if (rsp != null)
                    {
                        if (rsp.serverResult.resultCode != 0)
                        {
                            Log.Write(Log.LogType.Error, "添加云盘资源出错", rsp.serverResult.resultMessage, "");
                        }
                    }
                    if (rsp == null) return;
                    switch (rsp.serverResult.resultCode)
                    {
                        case 102305: DispatcherUtils.Invoke(() => MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Lesson_RefResourceIsExists"), strTitle, ShowModes.OK)); break;
                        case 111706: DispatcherUtils.Invoke(() => MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ResourceTypeNotSupported"), strTitle, ShowModes.OK)); break;
                    }
                }
                else
                {
                    // After a success, type "3" reloads the whole list from page 1, type "4"
                    // re-queries only the target folder through RefreshFolderResource, and any
                    // other type reloads nothing.
                    if (_lastOpType.Equals("3"))
                    {
                        DispatcherUtils.Invoke(() => RefreshMyCloudDisk());
                    }
                    else if (_lastOpType.Equals("4"))
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            List<string> objResourceInfo = new List<string>();
                            objResourceInfo.Add(folderId);
                            RefreshFolderResource(objResourceInfo);
                        });
                    }
                    // Colleagues receive the referenced object itself, and then the success popup
                    // is shown.
                    DispatcherUtils.Invoke(() =>
                    {
                        Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                        messanger.NotifyColleagues(SystemMsg.MSG_QUOTEREFUSHRESOURCE, objRefCpy);
                    });
                    DispatcherUtils.Invoke(() => MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Lesson_ResourceReferSuccess"), strTitle));
                }
            }, true);
        }

        /// <summary>
        /// 1.3  引用资源
        /// </summary>
        public void OnMelrilinCloudDiskRef(object objRefCpy)
        {
            // Same flow as CloudDiskOnResourceRef, but the request carries no folderId.
            string strTitle = LanguageFactory.GetStringByKey("GlobalLanguage_Prompt");
            resource res = objRefCpy as resource;
            if (res == null)
            {
                DispatcherUtils.Invoke(() => MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ResourceTypeNotSupported"), strTitle, ShowModes.OK));
                return;
            }
            AddMyCloudResourceReq req = new AddMyCloudResourceReq()
            {
                operationType = "3",
                resourceId = res.resourcesId,
                subcontentType = res.subContentType,
                lessonId = LessonPackageInfo.lessonPackageId
            };
            BusinessLaunchCommonFactory service = BusinessLaunchCommonFactory.GetInstance();
            IService<AddMyCloudResourceReq, AddMyCloudResourceRsp> serv = service.GetJsonDataService<AddMyCloudResourceReq, AddMyCloudResourceRsp>();
            serv.GetJsonData(req, (b, rsp, ex) =>
            {
                if (!b)
                {
                    if (ex != null)
                    {
                        Log.Write(Log.LogType.Error, "引用天闻云盘资源出错，异常了！", ex.ToString(), "");
                    }
                    if (rsp != null)
                    {
                        if (rsp.serverResult.resultCode != 0)
                        {
                            Log.Write(Log.LogType.Error, "添加云盘资源出错", rsp.serverResult.resultMessage, "");
                        }
                    }
                    if (rsp == null) return;
                    switch (rsp.serverResult.resultCode)
                    {
                        case 102305: DispatcherUtils.Invoke(() => MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("Lesson_RefResourceIsExists"), strTitle, ShowModes.OK)); break;
                        case 111706: DispatcherUtils.Invoke(() => MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_ResourceTypeNotSupported"), strTitle, ShowModes.OK)); break;
                    }
                }
                else
                {
                    // Operation types "2", "3" and "4" all reload the whole list from page 1; no
                    // single-folder refresh happens here.
                    if (_lastOpType.Equals("2") || _lastOpType.Equals("4") || _lastOpType.Equals("3"))
                    {
                        DispatcherUtils.Invoke(() => RefreshMyCloudDisk());
                    }

                    Messanger messanger = CoreFactory.GetInstance().GetMessangerService().GetMessanger();
                    //Refresh resouce in task page after refresh mycloud disk ans close refer resource popup
                    messanger.NotifyColleagues(SystemMsg.MSG_REFUSHRESOURCE);
                    DispatcherUtils.Invoke(() => MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("Lesson_ResourceReferSuccess"), strTitle));
                }
            }, true);
        }

        /// <summary>
        /// 刷新我的教案列表
        /// </summary>
        private void RefreshMyCloudDisk()
        {
            // Resets to page 1 first, so the curIndex of 0 below resolves to page 1 with 50 items
            // and rebuilds the list.
            CurPageIndex = 1;
            GetResourceList(_lastOpType, false, 50, 0);
        }

        /// <summary>
        /// 标准资源的更多列表
        /// </summary>
        private void GetMyCloudDiskMore()
        {
            // Appends page CurPageIndex, 50 items, to the last folder. CurPageIndex is not
            // advanced here, so it must be moved before this runs to fetch a new page.
            GetResourceList(_lastOpType, true, 50, 0);
        }
        #endregion

    }
}
