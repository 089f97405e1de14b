/*
 * Builds a two-level resource tree for a courseware panel from one of two server queries, and
 * opens a chosen resource in a preview. UpdateCourseResource fetches the storage box contents of
 * the current courseware, and UpdateChapterResource fetches the resources of its chapter. Each
 * reply callback turns catalogs and resources into ResourceTreeViewItem nodes through the
 * SortTreeViewItem and CreateResouceTreeViewItem overloads, ordering siblings by sortNo with
 * GetIndex breaking ties and counting the leaves, then replaces Items and nCount on the
 * dispatcher. PushedEnabled and the pad format check decide whether each leaf shows a push action.
 * OpenResouce reads the current Items to find the clicked node's group and builds the picture list
 * handed to the preview.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.Courseware.Language;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Courseware.Model;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Enum;
using RalmeNix.Core;
using RalmeNix.JsonModel.PushResource;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Courseware.Service;
using AddinService.Model.BusinessModel;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using RalmeNix.JsonModel.ResourceOperate.getPreparationResource;
using RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using System.Windows;
using RalmeNix.JsonModel.PrepareLog;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.JsonModel.Public;
using AddinService.Model.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using static AddinService.Interface.CoreService;
using AddinService.Enum.Business;
using AddinService.Enum.ResourcePlayer;
using MelroRex.LaunchUtils;
using AddinService.Interface.TeachCenter;

namespace RalmeNix.Courseware.ViewModel
{
    /// <summary>
    /// Each bindable property below keeps its value through ModelBase's GetValue and SetValue under
    /// a string key equal to its own name.
    /// </summary>
    public class UcTeachResourceViewModel : ModelBase
    {

        // 公用写日志
        internal void WriteErrorLog(Exception exception, string describe = "",string interfaceName="")
        {
            // Only the exception's message and stack trace are written, tagged with interfaceName;
            // describe is accepted but not logged, and a null exception writes nothing.
            if (exception != null)
                Log.Write(Log.LogType.Error, exception.Message, exception.StackTrace, interfaceName);
        }

        /// <summary>
        /// 更新目录右侧视图展示的列表
        /// </summary>
        public ObservableCollection<ResourceTreeViewItem> Items
        {
            // The update callbacks assign a new collection here rather than filling the old one,
            // and the update methods check it for null before clearing.
            get { return GetValue<ObservableCollection<ResourceTreeViewItem>>("Items"); }
            set { SetValue("Items", value); }
        }

        public int nCount
        {
            // Number of leaf resources in the current tree, summed from each resource list's
            // Count; catalog nodes are not counted.
            get { return GetValue<int>("nCount"); }
            set { SetValue("nCount", value); }
        }

        /// <summary>
        /// 空状态提示
        /// </summary>
        public Visibility EmptyTipsVisibility
        {
            get { return GetValue<Visibility>("EmptyTipsVisibility"); }
            set { SetValue("EmptyTipsVisibility", value); }
        }

        /// <summary>
        /// 加载状态
        /// </summary>
        public Visibility LoadingVisibility
        {
            get { return GetValue<Visibility>("LoadingVisibility"); }
            set { SetValue("LoadingVisibility", value); }
        }

        /// <summary>
        /// 更新收纳盒资源列表
        /// </summary>
        public void UpdateCourseResource()
        {
            // The spinner shows from here until the reply callback hides it as its first step.
            EmptyTipsVisibility = Visibility.Collapsed;
            LoadingVisibility = Visibility.Visible;
            // Clearing the old collection empties the view at once, before the asynchronous reply
            // assigns a new one.
            if (Items != null)
            {
                nCount = 0;
                Items.Clear();
            }

            PrepareLogInfo curCourseWareInfo = ContextService.AddInDataCtx.CurrentCourseware;
            if (curCourseWareInfo == null)
            {
                // With no current courseware, Preview mode throws to the caller; other modes
                // return with the list empty and LoadingVisibility still Visible.
                if(ContextService.AddInDataCtx.TeachModel == TeachModel.Preview)
                {
                    throw new Exception("curCourseWareInfo is null");
                }
                return;
            }


            // The storage query is keyed by the course hour, by preparelogId sent as coursewareId,
            // and by the courseware's sub content type.
            GetStorageResourcesListReq req = new GetStorageResourcesListReq() { courseHourId = curCourseWareInfo.courseHourId, coursewareId = curCourseWareInfo.preparelogId, subContentType = curCourseWareInfo.subContentType };

            //加载收纳盒资源
            BusinessLaunchCommonFactory bildr = BusinessLaunchCommonFactory.GetInstance();
            var devicelistService = bildr.GetJsonDataService<GetStorageResourcesListReq, GetStorageResourcesListResp>();
            // The callback receives a success flag, the response and any exception, and routes
            // every property change through DispatcherUtils.Invoke.
            devicelistService.GetJsonData(req, (r, resp, ex) =>
            {
                try
                {

                    DispatcherUtils.Invoke(() =>
                    {
                        LoadingVisibility = Visibility.Collapsed;
                    });

                    // A failed call is logged from the server result code and any exception, but
                    // processing goes on, so a response that is present is still turned into a
                    // tree below.
                    if (!r)
                    {
                        if (resp != null && resp.serverResult.resultCode != 0)
                            WriteErrorLog(new Exception(resp.serverResult.resultMessage), "查询收纳盒中的资源出错!", "GetStorageResourcesListReq err");
                        if (ex != null)
                            WriteErrorLog(ex, "异常了!", "GetStorageResourcesListReq err");

                        DispatcherUtils.Invoke(() =>
                        {
                            EmptyTipsVisibility = Visibility.Visible;
                        });
                    }

                    // With no response there is nothing to build; the empty tip shows and Items
                    // stays as cleared.
                    if (resp == null)
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            EmptyTipsVisibility = Visibility.Visible;
                        });
                        return;
                    }

                    ObservableCollection<ResourceTreeViewItem> itemList = new ObservableCollection<ResourceTreeViewItem>();
                    int count = 0;
                    // Resources that sit directly in the box, outside any catalog, go under one
                    // hidden root node with sortNo 0 that is placed first in the list.
                    if (resp.rootStorageResourceList != null)
                    {
                        ObservableCollection<StorageResource> resList = resp.rootStorageResourceList;
                        ResourceTreeViewItem rootCatalogs = new ResourceTreeViewItem();
                        rootCatalogs.sortNo = 0;
                        rootCatalogs.visible = Visibility.Collapsed;
                        rootCatalogs.Resources = new ObservableCollection<ResourceTreeViewItem>();

                        // The third argument gives these loose resources TreeDepth 0, whereas
                        // resources inside catalogs get depth 1.
                        if (resList.Count > 0) rootCatalogs.Resources.AddRange(SortTreeViewItem(resList, ref count, 0));

                        itemList.Add(rootCatalogs);
                    }

                    if (resp.storageCatalogList != null)
                    {
                        ObservableCollection<StorageCatalog> tmp = resp.storageCatalogList;
                        // Catalogs follow the root node, and only their resources add to count.
                        itemList.AddRange(SortTreeViewItem(tmp, ref count));
                    }

                    // A tree with no leaves shows the empty tip even when catalogs exist.
                    DispatcherUtils.Invoke(() =>
                    {
                        nCount = count;
                        Items = itemList;
                        if (nCount == 0)
                        {
                            EmptyTipsVisibility = Visibility.Visible;
                        }
                    });
                }
                catch (Exception exp)
                {
                    // An exception while building the tree is only logged; Items keeps its cleared
                    // state and no empty tip is set.
                    WriteErrorLog(exp, "更新资源展示出现错误!", "UpdateTeachResource");
                }
            }, true);
        }

        /// <summary>
        /// Turns catalogs into top-level nodes ordered by sortNo, each holding its resources sorted
        /// at depth 1; count grows by the size of every non-null resource list.
        /// </summary>
        protected IList<ResourceTreeViewItem> SortTreeViewItem(ObservableCollection<StorageCatalog> list, ref int count)
        {
            SortedList<float, ResourceTreeViewItem> sortList = new SortedList<float, ResourceTreeViewItem>();
            foreach (StorageCatalog tmp in list)
            {
                ResourceTreeViewItem item = CreateResouceTreeViewItem(tmp);
                item.TreeDepth = 0;
                ObservableCollection<StorageResource> resList = tmp.storageResourceList;
                if (resList != null)
                {
                    item.Resources.AddRange(SortTreeViewItem(resList, ref count, 1));
                }

                // GetIndex moves a repeated sortNo to the next free float key so both entries
                // survive, because SortedList.Add throws on a key it already holds.
                float key = GetIndex(sortList, item.sortNo);
                sortList.Add(key, item);
            }
            // Values come back in ascending key order, so ties keep arrival order: the first of
            // two catalogs with sortNo 2 gets key 2 and the second gets 2.1.
            return sortList.Values;
        }

        /// <summary>
        /// Builds leaf nodes at the given depth and adds list.Count to count; orderNo values 1, 1,
        /// 0 get keys 1, 1.1 and 0 and come out in the order 0, 1, 1.1.
        /// </summary>
        protected IList<ResourceTreeViewItem> SortTreeViewItem(ObservableCollection<StorageResource> list, ref int count, int treeDeep = 0)
        {
            SortedList<float, ResourceTreeViewItem> sortList = new SortedList<float, ResourceTreeViewItem>();
            foreach (StorageResource item in list)
            {
                ResourceTreeViewItem retItem = CreateResouceTreeViewItem(item);
                retItem.TreeDepth = treeDeep;
                float key = GetIndex(sortList, retItem.sortNo);
                sortList.Add(key, retItem);
            }
            count = count + list.Count;
            return sortList.Values;
        }

        private ResourceTreeViewItem CreateResouceTreeViewItem(StorageResource resItem)
        {
            ResourceTreeViewItem retItem = new ResourceTreeViewItem();
            retItem.isResouce = true;
            retItem.subContentType = resItem.subContentType;
            retItem.contentType = resItem.contentType;
            retItem.PushEnabled = PushedEnabled(resItem.subMediaFormat, resItem.subContentType);
            retItem.IsEnabled = true;
            retItem.format = resItem.format;
            retItem.FileSize = resItem.size;
            retItem.LocalPath = resItem.localPath;
            retItem.storageResourceName = resItem.storageResourceName;
            // System.Convert.ToInt32 throws on a non-numeric orderNo and the whole load fails into the
            // catch; null gives 0.
            retItem.sortNo = System.Convert.ToInt32(resItem.orderNo);
            retItem.tag = resItem;
            retItem.IsStreamFile = resItem.isStreamFile;
            // For a visible push action on a file that is not a stream, the pad format check may
            // hide it; a size that is not a positive integer skips the check and keeps the action
            // visible.
            if (retItem.PushEnabled == Visibility.Visible && resItem.isStreamFile != EnumUtils.EnumToString(StreamFileEnum.Stream))
            {
                int FileSize = 0;
                if (int.TryParse(resItem.size, out FileSize) && FileSize > 0)
                    retItem.PushEnabled = BusinessFactory.GetInstance().GetPushResourceService().IsPadSupportFormat(resItem.format, FileSize) == PushSupport.Ok ? Visibility.Visible : Visibility.Collapsed;
            }
            return retItem;
        }

        private ResourceTreeViewItem CreateResouceTreeViewItem(StorageCatalog catalog)
        {
            ResourceTreeViewItem retItem = new ResourceTreeViewItem();
            retItem.isResouce = false;
            // Catalog order comes from the catalog's own sortNo, which takes the same conversion
            // as a resource's orderNo.
            retItem.sortNo = System.Convert.ToInt32(catalog.sortNo);
            retItem.tag = catalog;
            // Label shows the resource count, e.g. "Unit 1 ( 3 )"; storageResourceList is never
            // null, as the model creates it on first read.
            retItem.catalogName = string.Format("{0} ( {1} )", catalog.catalogName, catalog.storageResourceList.Count);
            retItem.Resources = new ObservableCollection<ResourceTreeViewItem>();
            return retItem;
        }

        /// <summary>
        /// Works like UpdateCourseResource for the chapter's prepared resources, but it changes
        /// neither LoadingVisibility nor EmptyTipsVisibility.
        /// </summary>
        public void UpdateChapterResource()
        {
            if (Items != null)
            {
                nCount = 0;
                Items.Clear();
            }

            PrepareLogInfo curCourseWareInfo = ContextService.AddInDataCtx.CurrentCourseware;
            if (curCourseWareInfo == null)
            {
                if (ContextService.AddInDataCtx.TeachModel == TeachModel.Preview)
                {
                    throw new Exception("curCourseWareInfo is null");
                }
                return;
            }

            // A courseware with no chapter id is handled like a missing courseware: Preview mode
            // throws and other modes return with the list cleared.
            if (string.IsNullOrEmpty(curCourseWareInfo.catalogId))
            {
                if (ContextService.AddInDataCtx.TeachModel == TeachModel.Preview)
                {
                    throw new Exception("curCourseWareInfo.catalogId is null");
                }
                return;
            }

            // Only the first page of up to 400 resources is requested, with no search conditions,
            // and no further page is fetched.
            GetPreResourceReq req = new GetPreResourceReq()
            {
                chapterId = curCourseWareInfo.catalogId,
                searchConditionList = new List<SearchCondition>(),
                pagination = new Pagination()
                {
                    numPerPage = "400",
                    pageNo = "1",
                }
            };

            //加载章节资源
            BusinessLaunchCommonFactory bildr = BusinessLaunchCommonFactory.GetInstance();
            var devicelistService = bildr.GetJsonDataService<GetPreResourceReq, GetPreResourceResp>();
            devicelistService.GetJsonData(req, (r, resp, ex) =>
            {
                try
                {
                    if (!r)
                    {
                        if (resp != null && resp.serverResult.resultCode != 0)
                            WriteErrorLog(new Exception(resp.serverResult.resultMessage), "查询收纳盒中的资源出错!", "getPreResource err");
                        if (ex != null)
                            WriteErrorLog(ex, "异常了!", "getPreResource err");
                    }

                    // A null response leaves the tree cleared and shows no tip.
                    if (resp == null)
                    {
                        return;
                    }

                    ObservableCollection<ResourceTreeViewItem> itemList = new ObservableCollection<ResourceTreeViewItem>();
                    int count = 0;
                    // The extra category is appended only when the response has at least one
                    // format category; it takes the theme resources and is added to the response's
                    // own collection before sorting.
                    if (resp.presourceFormatContents != null && resp.presourceFormatContents.Count > 0)
                    {
                        //添加附加资源目录
                        PresourceFormatContent specialResCat = new PresourceFormatContent();
                        specialResCat.sortNo = 0;
                        specialResCat.presourceFormat = "-1";
                        specialResCat.presourceFormatName = RalmeNix.Courseware.Language.LanguageFactory.LanguageKeys.CourseWare_SpecialResource;
                        specialResCat.resourceList = resp.themeResourcesList;
                        resp.presourceFormatContents.Add(specialResCat);
                        ObservableCollection<PresourceFormatContent> tmp = resp.presourceFormatContents;
                        // With sortNo 0, the appended category lands before every category with a
                        // positive sortNo, and after an existing sortNo 0 category, which it
                        // follows at key 0.1.
                        itemList.AddRange(SortTreeViewItem(tmp, ref count));
                    }
                    DispatcherUtils.Invoke(() =>
                    {
                        nCount = count;
                        Items = itemList;
                    });
                }
                catch (Exception exp)
                {
                    WriteErrorLog(exp, "更新资源展示出现错误!", "UpdateTeachResource");
                }
            }, true);
        }

        /// <summary>
        /// Chapter resources carry no order field, so every leaf gets sortNo 0 and GetIndex keeps
        /// them in response order as keys 0, 0.1, 0.2 and so on.
        /// </summary>
        private ResourceTreeViewItem CreateResouceTreeViewItem(resource resItem)
        {
            ResourceTreeViewItem retItem = new ResourceTreeViewItem();
            retItem.isResouce = true;
            retItem.subContentType = resItem.subContentType;
            retItem.PushEnabled = PushedEnabled(resItem.subMediaFormat, resItem.subContentType);
            retItem.IsEnabled = true;
            retItem.format = resItem.format;
            retItem.FileSize = resItem.fileSize;
            // For chapter resources, LocalPath is filled from the file URL.
            retItem.LocalPath = resItem.fileUrl;
            retItem.storageResourceName = resItem.resourcesName;
            retItem.sortNo = 0;
            retItem.tag = resItem;
            retItem.IsStreamFile = resItem.isStreamFile;
            if (retItem.PushEnabled == Visibility.Visible && resItem.isStreamFile != EnumUtils.EnumToString(StreamFileEnum.Stream))
            {
                int FileSize = 0;
                if (int.TryParse(resItem.fileSize, out FileSize) && FileSize > 0)
                    retItem.PushEnabled = BusinessFactory.GetInstance().GetPushResourceService().IsPadSupportFormat(resItem.format, FileSize) == PushSupport.Ok ? Visibility.Visible : Visibility.Collapsed;
            }

            return retItem;
        }

        private ResourceTreeViewItem CreateResouceTreeViewItem(PresourceFormatContent catalog)
        {
            ResourceTreeViewItem retItem = new ResourceTreeViewItem();
            retItem.isResouce = false;
            retItem.sortNo = System.Convert.ToInt32(catalog.sortNo);
            retItem.tag = catalog;
            // A null resourceList, as the sorter allows (for the extra category a null
            // themeResourcesList), counts as 0.
            retItem.catalogName = string.Format("{0} ( {1} )", catalog.presourceFormatName, catalog.resourceList == null ? 0 : catalog.resourceList.Count);
            retItem.Resources = new ObservableCollection<ResourceTreeViewItem>();
            return retItem;
        }

        /// <summary>
        /// Unlike the storage version, this sets no TreeDepth on the category nodes or their
        /// leaves.
        /// </summary>
        protected IList<ResourceTreeViewItem> SortTreeViewItem(ObservableCollection<PresourceFormatContent> list, ref int count)
        {
            SortedList<float, ResourceTreeViewItem> sortList = new SortedList<float, ResourceTreeViewItem>();
            foreach (PresourceFormatContent tmp in list)
            {
                var item = CreateResouceTreeViewItem(tmp);
                ObservableCollection<resource> resList = tmp.resourceList;
                if (resList != null)
                {
                    item.Resources.AddRange(SortTreeViewItem(resList, ref count));
                }

                float key = GetIndex(sortList, item.sortNo);
                sortList.Add(key, item);
            }
            return sortList.Values;
        }

        protected IList<ResourceTreeViewItem> SortTreeViewItem(ObservableCollection<resource> list, ref int count)
        {
            SortedList<float, ResourceTreeViewItem> sortList = new SortedList<float, ResourceTreeViewItem>();
            foreach (resource item in list)
            {
                ResourceTreeViewItem retItem = CreateResouceTreeViewItem(item);
                float key = GetIndex(sortList, retItem.sortNo);
                sortList.Add(key, retItem);
            }
            count = count + list.Count;
            return sortList.Values;
        }

        /// <summary>
        /// Adds 0.1 and recurses until a free key turns up: with keys 3 and 3.1 taken, a new sortNo
        /// 3 gets 3.2; the first entry with a given value keeps that value as its key.
        /// </summary>
        private static float GetIndex(SortedList<float, ResourceTreeViewItem> sortList, float beginIndex)
        {
            float returnIndex = beginIndex;
            if (sortList.ContainsKey(returnIndex))
            {
                returnIndex = returnIndex + 0.1f;
                returnIndex = GetIndex(sortList, returnIndex);
            }
            return returnIndex;
        }

        //操作函数

        //发布资源
        public void PublishResouce(object storage,Window own)
        {
            // Hands the item and owner window to the player's resource push service, passing false
            // as the third argument.
            AddinService.Interface.CoreService.PlayerFactory.GetResourcePushService().PushResource(storage, own, false);
        }

        //是否可以推送
        public Visibility PushedEnabled(string subMediaFormat, string subContentType)
        {
            //添加平台类型过滤
            string type = ServerUriService.protalLoginType;

            // The push action is Hidden for the teacher and basic portal login types and Visible
            // for any other; Hidden also makes CreateResouceTreeViewItem skip the pad format
            // check.
            bool isRalmenix = type.Equals(EnumUtils.EnumToString(ServerUriService.PortalType.Teacher)) //教师备课
                        || type.Equals(EnumUtils.EnumToString(ServerUriService.PortalType.Basic)); //基础平台
            if (isRalmenix)
            {
                return Visibility.Hidden;
            }
            return Visibility.Visible;
        }

        public void ShowMessageBox(string message)
        {
            // An empty or null message shows no box.
            if (!string.IsNullOrEmpty(message))
                MsgBoxService.ShowMsg(message, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
        }

        /// <summary>
        /// Finds the top-level group that directly holds the clicked node, falls back to group 0
        /// when none does, and offers every image in that group to the preview with the clicked one
        /// selected.
        /// </summary>
        public void OpenResouce(object resource)
        {
            int index = 0;
            ResourceTreeViewItem ri = resource as ResourceTreeViewItem;
            if (ri == null) return;
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Resources.Contains(ri))
                {
                    index = i;
                    break;
                }
            }
            //设置图片浏览器需要的图片协议头
            string path = AppUtils.GetAppPath() + @"data\resourcePath\";
            List<PictureInfo> pics = new List<PictureInfo>();
            ResourceInfo rii = AddinService.Interface.CoreService.FlowFactory.ResourceInfoService().Convert(ri.tag);
            // Null nodes and nodes without a tag are skipped; each remaining node's tag is
            // converted to read its type, id and addresses.
            foreach (var item in Items[index].Resources.Where(item => item != null && item.tag != null))
            {
                ResourceInfo ri1 = AddinService.Interface.CoreService.FlowFactory.ResourceInfoService().Convert(item.tag);
                // Offline, the picture path comes from the offline picture provider; online, it is
                // the resourcePath folder under the app directory followed by the resource id.
                if (ri1.TypeInfo.FileExtension != null && FileUtils.IsImage(ri1.TypeInfo.FileExtension))
                {
                    //离线状态
                    string pictureUri = ContextService.AddInDataCtx.RunType == RunType.Offline
                        ? FlowFactory.GetOfflinePictureProvider().RunSync(ri1)
                        : path + ri1.Id;

                    // A leading dot is added only when the extension lacks one, so both ".png" and
                    // "png" give a path ending in "<id>.png".
                    if (!string.IsNullOrEmpty(ri1.TypeInfo.FileExtension) && ri1.TypeInfo.FileExtension.StartsWith("."))
                    {
                        pictureUri += ri1.TypeInfo.FileExtension;
                    }
                    else
                    {
                        pictureUri = pictureUri + "." + ri1.TypeInfo.FileExtension;
                    }
                    // The selected picture is the one whose id matches the clicked resource, and
                    // RemoteUrl falls back to Uri when RemoteUri is empty.
                    PictureInfo info = new PictureInfo
                    {
                        ContentID = ri1.Id,
                        ContentNo = ri1.No,
                        PictureTitle = ri1.Title,
                        IsSelected = ri1.Id.Equals(rii.Id),
                        RemoteUrl = string.IsNullOrEmpty(ri1.UriInfo.RemoteUri) ? ri1.UriInfo.Uri : ri1.UriInfo.RemoteUri,
                        PictureUri = pictureUri,
                        HotType = HotType.PhotoFromUser,
                    };
                    // Encryption state and content key are copied only when the resource has
                    // encryption info.
                    if (ri1.EncryptInfo != null)
                    {
                        info.EncryptStates = ri1.EncryptInfo.EncryptState.ToString();
                        info.ContentKey = ri1.EncryptInfo.ContentKey;
                    }
                    pics.Add(info);
                }
            }

            ResourceInfo currentRi = AddinService.Interface.CoreService.FlowFactory.ResourceInfoService().Convert(ri.tag);
            // Hyperlinks open without a picture list; every other type passes pics, which is empty
            // when the group holds no images.
            if (currentRi.TypeInfo.TypeHot == HotType.HyperLink)
            {
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>(null).LoadMedia(ri.tag
    , ResourceShowType.Preview, null, ResourceJoint.Prelective, ResourceLevel.Course);
            }
            else
            {
                CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>(null).LoadMedia(ri.tag
                    , ResourceShowType.Preview, pics, ResourceJoint.Prelective, ResourceLevel.Course);
            }
        }
    }
}
