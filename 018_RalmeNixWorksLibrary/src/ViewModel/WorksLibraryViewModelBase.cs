/*
 * Base view model for the works-library lists: it keeps the loaded works, paging state, the class
 * id and a counter that moves a 30-day search window back in time. Derived classes override
 * SearchResource and OpenCatalog and call RestData before a fresh search, then
 * GetStartTimeAndEndTime once per page of older results. OpenWorks and the push command dispatch
 * on each work's ResourceType. PictureInfo items are converted into ResourceInfo objects and
 * passed to the teach-center service to open, or to a push service to send to the owner window.
 * Opening a picture also builds browser entries for every picture in WorksList so the viewer can
 * page through them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.BusinessCommon;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Pagination;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.PushManger;
using RalmeNix.Core;
using RalmeNix.JsonModel.WorksLibrary;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.WorksLibrary.Helper;
using RalmeNix.WorksLibrary.Service;
using RalmeNix.JsonModel.Public.Enum;
using MelroRex.LaunchUtils;

namespace RalmeNix.WorksLibrary.ViewModel
{
    /// <summary>
    /// 作品库视图基类
    /// </summary>
    public class WorksLibraryViewModelBase : ViewModelBase
    {


        /// <summary>
        /// The getter replaces a null field with a new empty list, so reads never return null. Only
        /// the setter raises a change; adding to the list does not.
        /// </summary>
        private List<IWorksModelBase> _worksList;

        /// <summary>
        /// 保存作品
        /// </summary>
        public List<IWorksModelBase> WorksList
        {
            get { return _worksList ?? (_worksList = new List<IWorksModelBase>()); }
            set
            {
                _worksList = value;
                RaisePropertyChanged(()=> WorksList);
            }
        }

        /// <summary>
        /// 班课ID
        /// </summary>
        private string _classId;
        public string ClassId
        {
            get
            {
                // The id is taken from the VNC info only while the field is null and the context
                // is Remote. Any explicit non-null value stops the lookup, and setting null brings
                // it back. The setter raises no change.
                if (_classId == null && ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.Environment == ResourceEnvironment.Remote)
                {
                    _classId = ContextService.AddInDataCtx.VncInfo.classId;
                }

                return _classId;
            }
            set
            {
                _classId = value;
            }
        }


        private AddinService.Model.Pagination.PaginationInfo _resourcePaperInfo;

        /// <summary>
        /// 分页信息
        /// </summary>
        public AddinService.Model.Pagination.PaginationInfo ResourcePaperInfo
        {
            // Same lazy pattern as WorksList: reading always yields an object, created with
            // default paging on first access.
            get { return _resourcePaperInfo ?? (_resourcePaperInfo = new AddinService.Model.Pagination.PaginationInfo()); }
            set
            {
                _resourcePaperInfo = value;
                this.RaisePropertyChanged(()=> ResourcePaperInfo);
            }
        }

        /// <summary>
        /// Only RestData in this class touches this counter, resetting it to zero; derived classes
        /// keep its count.
        /// </summary>
        protected int EmptyDataTimes;

        /// <summary>
        /// Number of 30-day windows already handed out by GetStartTimeAndEndTime; zero means the
        /// next window ends today.
        /// </summary>
        private int _times;

        /// <summary>
        /// 重置数据
        /// </summary>
        public void RestData()
        {
            // Page index 1 and both counters at zero make the next search start again from the
            // newest window.
            this.ResourcePaperInfo.PageIndex = 1;
            _times = 0;
            this.EmptyDataTimes = 0;
        }

        protected void GetStartTimeAndEndTime(out string startTime, out string endTime)
        {
            var time = DateTime.Now;
            // Example: first call with _times 0 gives end = today 23:59:59 and start = today minus
            // 30 days 00:00:00. The second call, with _times 1, gives end = today minus 30 days
            // 23:59:59 and start = today minus 60 days 00:00:00. The boundary day falls inside
            // both windows.
            var timeSpan = new TimeSpan(30 * _times, 0, 0, 0);
            var tempTime = time - timeSpan;
            // Local time is formatted as year-month-day, with month and day padded to two digits.
            endTime = string.Format("{0}-{1:D2}-{2:D2} 23:59:59", tempTime.Year, tempTime.Month, tempTime.Day);

            var timeSpan2 = new TimeSpan(30, 0, 0, 0);
            var tempTime2 = tempTime - timeSpan2;

            startTime = string.Format("{0}-{1:D2}-{2:D2} 00:00:00", tempTime2.Year, tempTime2.Month, tempTime2.Day);

            // The counter goes up only after both bounds are computed, so each call moves the
            // following window back one more step.
            _times++;
        }

        private ICommand _pushworksCommand;

        /// <summary>
        /// 推送
        /// </summary>
        public ICommand PushworksCommand
        {
            get
            {
                // The binding supplies a ClassWorkItem parameter. A null parameter does nothing.
                return _pushworksCommand ?? (_pushworksCommand = new RelayCommand<ClassWorkItem>(PushworksCommandExcule));
            }
        }

        private void PushworksCommandExcule(ClassWorkItem obj)
        {
            if (obj != null)
            {
                // The owner window is fetched before the type switch, so it is read even for types
                // that push nothing.
                var ownWindow = OwnWindowService.GetOwnWindow();
                // Stream and ShareMicroVideo share the generic PushWorks helper. Types with no
                // case, such as WorksCatalog, push nothing.
                switch (obj.ResourceType)
                {
                    case WorksFileTypes.Stream:
                    case WorksFileTypes.ShareMicroVideo:
                        {
                            var sourceInfo = obj;
                            CommonHelper.PushWorks(sourceInfo, ownWindow);
                            break;
                        }
                    case WorksFileTypes.PicturesFile:
                        {
                            var sourceInfo = obj;
                            CommonHelper.PushPicturesFile(sourceInfo, ownWindow);
                            break;
                        }
                    case WorksFileTypes.MadMap:
                        {
                            var sourceInfo = obj;
                            CommonHelper.PushMindMap(sourceInfo, ownWindow);
                            break;
                        }
                    case WorksFileTypes.MicroVideoFile:
                        {
                            var sourceInfo = obj;

                            CommonHelper.PushMicroVideo(sourceInfo, ownWindow);
                            break;
                        }

                }
            }
        }




        private ICommand _openworksCatalogCommand;
        public ICommand OpenworksCatalogCommand
        {
            get
            {
                return _openworksCatalogCommand ?? (_openworksCatalogCommand = new RelayCommand<WorksModel>(OpenworksCatalogCommandExcule));
            }
        }

        private void OpenworksCatalogCommandExcule(WorksModel obj)
        {
            // Only ClassPictureCatalog parameters reach OpenCatalog; any other WorksModel is
            // ignored.
            if (obj is ClassPictureCatalog catalog)
            {
                OpenCatalog(catalog);
            }
        }
        /// <summary>
        /// 推送视频
        /// </summary>
        /// <param name="pictureInfo"></param>
        public void PushMicroVideo(PictureInfo pictureInfo)
        {
            // Extension and RemoteUri both come from picUrl, playback uses streamUrl, and IsStream
            // is true only when isStreamFile is the string "1".
            var resourceInfo = new AddinService.Model.Resource.ResourceInfo()
            {
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = GetFileExtensionByUrl(pictureInfo.picUrl),
                    TypeHot = HotType.WPS
                },
                Title = pictureInfo.Name,
                UriInfo = new ResourceUriInfo
                {
                    IsStream = pictureInfo.isStreamFile == "1",
                    Uri = pictureInfo.streamUrl,
                    RemoteUri = pictureInfo.picUrl
                }
            };
            // Push is skipped without an owner window service. PushMindMap has no such check and
            // dereferences it directly.
            if (OwnWindowService != null)
            {
                var window = OwnWindowService.GetOwnWindow();
                new PushService().PushResource(resourceInfo, ContextService.AddInDataCtx, window, false);
            }
        }

        /// <summary>
        /// 推送
        /// </summary>
        /// <param name="pictureInfo"></param>
        public void PushWorks(PictureInfo pictureInfo)
        {
            // Unlike PushMicroVideo, the extension comes from SnapshotUrl and RemoteUri from
            // snapshotUrl; these two members are used as they stand.
            var resourceInfo = new AddinService.Model.Resource.ResourceInfo()
            {
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = GetFileExtensionByUrl(pictureInfo.SnapshotUrl),
                    TypeHot = HotType.WPS
                },
                Title = pictureInfo.Name,
                UriInfo = new ResourceUriInfo
                {
                    IsStream = pictureInfo.isStreamFile == "1",
                    Uri = pictureInfo.streamUrl,
                    RemoteUri = pictureInfo.snapshotUrl
                }
            };
            if (OwnWindowService != null)
            {
                var window = OwnWindowService.GetOwnWindow();
                new PushService().PushResource(resourceInfo, ContextService.AddInDataCtx, window, false);
            }
        }


        /// <summary>
        /// 推送心智地图
        /// </summary>
        /// <param name="pictureInfo"></param>
        public void PushMindMap(PictureInfo pictureInfo)
        {
            // Unlike the other two push methods, this one sets Id and a sub-content type, uses the
            // MindMap hot type with no file extension, and sends through the player factory's push
            // service without passing the data context.
            var resourceInfo = new AddinService.Model.Resource.ResourceInfo
            {
                Id = pictureInfo.picId,
                SubContentType = "70003",
                AuthorId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount,
                TypeInfo = new ResourceTypeInfo
                {
                    TypeHot = HotType.MindMap
                },
                Title = pictureInfo.Name,
                UriInfo = new ResourceUriInfo
                {
                    IsStream = pictureInfo.isStreamFile == "1",
                    Uri = pictureInfo.streamUrl,
                    RemoteUri = pictureInfo.snapshotUrl
                }
            };
            PlayerFactory.GetResourcePushService().PushResource(resourceInfo, OwnWindowService.GetOwnWindow(), false);
        }


        /// <summary>
        /// 搜索资源
        /// </summary>
        public virtual void SearchResource()
        {
        }

        private string GetFileExtensionByUrl(string url)
        {
            // Takes the text after the last '/', then the text after that segment's last '.'. For
            // example, "a/b/c.png" yields "png", and "a/b/readme" yields "readme", because a
            // segment with no dot is returned whole.
            var splitStr = url.Split('/');
            if (!splitStr.Any())
                return "";

            var fileName = splitStr[splitStr.Count() - 1];

            var extensions = fileName.Split('.');
            if (!extensions.Any())
                return "";

            return extensions[extensions.Count() - 1];
        }

        public void OpenWorks(IWorksModelBase works, object uc)
        {
            // Types without a case here, such as ShareMicroVideo, do nothing
            // when opened. A work whose runtime type does not match its case is also ignored.
            switch (works.ResourceType)
            {
                // Pictures and streams both go to OpenResource, which also passes the full picture
                // list for browsing.
                case WorksFileTypes.PicturesFile:
                case WorksFileTypes.Stream:
                    if (works is PictureInfo pictureInfo)
                    {
                        OpenResource(pictureInfo);
                    }

                    break;
                case WorksFileTypes.MadMap:
                    if (works is PictureInfo info)
                    {
                        OpenMadMap(info);
                    }

                    break;
                case WorksFileTypes.WorksCatalog:
                    if (works is ClassPictureCatalog catalog)
                    {
                        OpenCatalog(catalog);
                    }

                    break;
                case WorksFileTypes.MicroVideoFile:
                    if (works is PictureInfo video)
                    {
                        OpenVideoFile(video);
                    }

                    break;
            }
        }

        private ResourceInfo ConvertToResourceInfo(PictureInfo pictureInfo)
        {
            // PicturesFile takes its local URI, format and extension from SnapshotUrl. Every other
            // type uses picUrl, and its local URI is a stream URI only when isStreamFile equals
            // the string form of BooleanEnum.正常.
            var resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();
            string localUri;
            FormatType itemTypeFile;
            string itemFileExtension;
            if (pictureInfo.ResourceType == WorksFileTypes.PicturesFile)
            {
                localUri = ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.SnapshotUrl);
                itemTypeFile = resourceTypeService.GetFormatTypeByPath(pictureInfo.SnapshotUrl);
                itemFileExtension = GetFileExtensionByUrl(pictureInfo.SnapshotUrl);
            }
            else
            {
                localUri = pictureInfo.isStreamFile != EnumUtils.EnumToString(BooleanEnum.正常) ? ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.picUrl) : ServerUriService.GetStreamUri(pictureInfo.picId, pictureInfo.picUrl);
                itemTypeFile = resourceTypeService.GetFormatTypeByPath(pictureInfo.picUrl);
                itemFileExtension = GetFileExtensionByUrl(pictureInfo.picUrl);
            }

            // Micro-video files use picUrl as the remote URI; all other types use snapshotUrl.
            var remoteUri = pictureInfo.ResourceType == WorksFileTypes.MicroVideoFile ? ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.picUrl) : ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.snapshotUrl);

            // Every type except MadMap, pictures and streams included, gets the Video hot type.
            var hotType = HotType.Video;
            if (pictureInfo.ResourceType == WorksFileTypes.MadMap)
            {
                hotType = HotType.MindMap;
            }

            var resourceInfo = new AddinService.Model.Resource.ResourceInfo
            {
                Id = pictureInfo.picId,
                AuthorId = pictureInfo.creatorId,
                AuthorName = pictureInfo.creatorName,
                TypeInfo = new ResourceTypeInfo
                {
                    FileExtension = itemFileExtension,
                    TypeHot = hotType,
                    TypeFile = itemTypeFile
                },
                Title = pictureInfo.Name,
                UriInfo = new ResourceUriInfo
                {
                    IsStream = pictureInfo.isStreamFile == EnumUtils.EnumToString(BooleanEnum.正常),
                    Uri = localUri,
                    RemoteUri = remoteUri
                },
                EncryptInfo = new ResourceEncryptInfo
                {
                    EncryptState = ResourceEncryptStatus.GetNotDecryption()
                },
                AddInfo = new AddinService.Model.Resource.ResourceAddInfo()
                {
                    Reserve = pictureInfo
                }
            };
            return resourceInfo;
        }

        /// <summary>
        /// Builds one picture-browser entry. Local and remote URIs both come from the snapshot URL,
        /// the title comes from picName rather than Name, IsStream is always false, and the
        /// environment is Remote. Reserve holds the full ConvertToResourceInfo result for the same
        /// work.
        /// </summary>
        private ResourceInfo ConvertToPicBrowerResourceInfo(PictureInfo pictureInfo)
        {
            var resourceInfo = new AddinService.Model.Resource.ResourceInfo();
            var resourceTypeService = BusinessFactory.GetInstance().GetResourceTypeService();

            var localUri = ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.SnapshotUrl);
            var remoteUri = ServerUriService.GetServerUriByRelativePathOrFileId(pictureInfo.snapshotUrl);
            resourceInfo.Id = pictureInfo.picId;
            resourceInfo.Title = pictureInfo.picName;
            resourceInfo.AuthorId = pictureInfo.creatorId;
            resourceInfo.AuthorName = pictureInfo.creatorName;
            resourceInfo.EncryptInfo = new ResourceEncryptInfo
            {
                EncryptState = ResourceEncryptStatus.GetNotDecryption()
            };
            resourceInfo.UriInfo = new ResourceUriInfo
            {
                IsStream = false,
                Uri = localUri,
                RemoteUri = remoteUri
            };
            resourceInfo.UsageEnvironment = ResourceEnvironment.Remote;
            resourceInfo.TypeInfo = new ResourceTypeInfo
            {
                FileExtension = GetFileExtensionByUrl(pictureInfo.SnapshotUrl),
                TypeHot = HotType.WPS,
                TypeFile = resourceTypeService.GetFormatTypeByPath(pictureInfo.picUrl)
            };
            resourceInfo.AddInfo = new ResourceAddInfo();
            resourceInfo.AddInfo.Reserve = ConvertToResourceInfo(pictureInfo);
            return resourceInfo;
        }

        private void OpenVideoFile(PictureInfo pictureInfo)
        {
            var resource = ConvertToResourceInfo(pictureInfo);
            // Opens the converted video with the service's default show settings, with no list
            // attached.
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadJustFile(resource);
        }

        private List<ResourceInfo> GetPicList()
        {
            var list = new List<ResourceInfo>();
            // The WorksList getter never returns null, so in practice this returns early only when
            // the list is empty.
            if (WorksList == null || !WorksList.Any()) return list;
            foreach (var works in WorksList)
            {
                // Only PictureInfo works become entries, kept in list order; catalogs and other
                // models are skipped.
                if (works is PictureInfo pictureInfo)
                {
                    var resourceInfo = ConvertToPicBrowerResourceInfo(pictureInfo);
                    list.Add(resourceInfo);
                }
            }

            return list;
        }

        private void OpenResource(PictureInfo pictureInfo)
        {
            var resource = ConvertToResourceInfo(pictureInfo);
            var pictureInfos = GetPicList();
            foreach (var item in pictureInfos)
            {
                // Entries are matched by Id, so every entry sharing the opened work's Id is
                // selected, and none are selected if nothing matches. The opened resource itself
                // is a separate object from these entries.
                if (item.Id == resource.Id)
                {
                    item.IsSelected = true;
                }
            }

            // DefaultOrMult: the picture list opens in 063's picture browser, which reads the list.
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadJustFile(resource, ResourceShowType.DefaultOrMult, pictureInfos);
        }

        private void OpenMadMap(PictureInfo pictureInfo)
        {
            var resource = ConvertToResourceInfo(pictureInfo);
            // Mind maps open as media, centred, under the fixed key "WorksLibraryMindMap", instead
            // of through LoadJustFile.
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(resource, ResourceShowType.Center, "WorksLibraryMindMap");
        }

        /// <summary>
        /// 打开目录
        /// </summary>
        protected virtual void OpenCatalog(ClassPictureCatalog classPictureCatalog)
        {

        }

    }

    /// <summary>
    /// Holds the parameters of one works query. NumPerPage defaults to 12, ClassId to null and
    /// dateRange to "4"; the other members start at their type defaults (PageNum 0, IsPrivate
    /// false, strings null).
    /// </summary>
    public class SearchCondition
    {
        /// <summary>
        /// 页码
        /// </summary>
        public int PageNum { get; set; }

        /// <summary>
        /// 查询数量
        /// </summary>
        public int LoadCout { get; set; }

        /// <summary>
        /// 标识：公有还是私有
        /// true：私有
        /// flase：公有
        /// </summary>
        public bool IsPrivate { get; set; }

        /// <summary>
        /// 目录的ID
        /// </summary>
        public string CatalogId { get; set; }

        /// <summary>
        /// 资源类型
        /// </summary>
        public string ResxTypes { get; set; }

        /// <summary>
        /// 关键字
        /// </summary>
        public string KeyWord { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public string SortOrder { get; set; }

        /// <summary>
        /// 日期范围
        /// </summary>
        public string dateRange = "4";

        /// <summary>
        /// 每次加载数量
        /// </summary>
        public int NumPerPage = 12;

        /// <summary>
        /// 班课Id
        /// </summary>
        public string ClassId = null;
    }
}
