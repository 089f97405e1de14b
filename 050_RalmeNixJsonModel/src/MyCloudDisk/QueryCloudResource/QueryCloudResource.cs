/*
 * Models for the "getMyCloudResource" query and the bindable folder, resource and type-count items
 * it returns. The request filters by catalog, folder, lesson, resource name, resource type and
 * request type, and can carry pagination. Folder and Resource derive from ModelBase and raise
 * notices for the values the view changes: names, sort numbers, selection, edit mode, visibility
 * and download state. Fields that only identify or describe an item are plain auto-properties.
 * Resource also derives display values: an empty download state reads as "1", DownloadedStatus
 * maps that state to text, and LastUpdateTime reformats the raw update time.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.ObjectModel;
using System.Windows;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource
{
    /// <summary>
    /// Every filter is a string, and pagination has no initializer, so it is null unless the caller
    /// sets it.
    /// </summary>
    [Portal(ProtalName = "getMyCloudResource")]
    public class QueryCloudResourceReq:IReqBase
    {
        /// <summary>
        /// 教材id
        /// </summary>
        public string catalogId { set; get; }

        /// <summary>
        /// 文件夹ID
        /// </summary>
        public string folderId { set; get; }

        /// <summary>
        /// 是否查询文件夹，1：是，0:不查
        /// </summary>
        public string isQueryFolder { set; get; }

        /// <summary>
        /// 课时Id,查全部课时，则为空
        /// </summary>
        public string lessonId { set; get; }

        /// <summary>
        /// operationType,可扩展字段
        /// </summary>
        public string operationType { set; get; }

        /// <summary>
        /// 分页
        /// </summary>
        public Pagination pagination { set; get; }

        /// <summary>
        /// 请求类型，全部的Id,组件点击请求的Id,搜索请求的Id
        /// </summary>
        public string requestType { set; get; }

        /// <summary>
        /// 资源名称，按这个字段搜索
        /// </summary>
        public string resourceName { set; get; }

        /// <summary>
        /// 资源类型
        /// </summary>
        public string resourceType { set; get; }

        /// <summary>
        /// 标识
        /// </summary>
        public string userid { set; get; }
    }

    /// <summary>
    /// Only FolderList raises a notice. resourceList, resourceTypeList and totalNum are plain, so
    /// replacing them after binding does not refresh the view.
    /// </summary>
    [Portal(ProtalName = "getMyCloudResource")]
    public class QueryCloudResourceRsp : ModelBase, IRespBase
    {
        /// <summary>
        /// 文件夹列表
        /// </summary>
        private ObservableCollection<Folder> _folderList;
        /// <summary>
        /// Uses an ObservableCollection so the view sees folders being added or removed, not only
        /// the whole list being replaced.
        /// </summary>
        public ObservableCollection<Folder> FolderList
        {
            set
            {
                _folderList = value;
                RaisePropertyChanged("FolderList");
            }
            get {
                // The getter creates an empty collection on first read, so it never returns null.
                // If null is assigned, a notice is raised, and the next read creates a new
                // collection without a second notice.
                return _folderList ?? (_folderList = new ObservableCollection<Folder>());
            }
        }

        /// <summary>
        /// 文件列表
        /// </summary>
        public List<Resource> resourceList
        {
            // This is a plain List, so adding or removing items is not seen by bindings.
            // TreeAndResource holds the same items in an ObservableCollection.
            set; get;
        }

        /// <summary>
        /// 文件类型统计列表
        /// </summary>
        public List<ResourceType> resourceTypeList
        {
            set; get;
        }

        /// <summary>
        /// 总数
        /// </summary>
        public string totalNum
        {
            // The total is kept as text, so code that does arithmetic or paging with it must parse
            // it first.
            set; get;
        }
        public ServerResult serverResult { set; get; }
    }

    /// <summary>
    /// Mixes view state (EditModel, IsSelected, FolderVisibility) with the folder data the server
    /// returns. Each notifying setter raises its notice under the property's own name.
    /// </summary>
    public class Folder : ModelBase
    {
        /// <summary>
        /// 编辑模式，true:编辑模式，false：浏览模式
        /// </summary>
        private bool _editModel;
        public bool EditModel
        {
            set
            {
                _editModel = value;
                RaisePropertyChanged("EditModel");
            }
            get
            {
                return _editModel;
            }
        }
        /// <summary>
        /// 被选中
        /// </summary>
        private bool _isSelected;
        public bool IsSelected
        {
            set
            {
                _isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
            get
            {
                return _isSelected;
            }
        }

        /// <summary>
        /// 文件资源列表
        /// </summary>
        public ObservableCollection<Resource> _resourceList = new ObservableCollection<Resource>();

        /// <summary>
        /// _resourceList is a public field. Code that assigns the field directly skips the
        /// ResourceList notice, and the getter still replaces a null field with a new empty
        /// collection.
        /// </summary>
        public ObservableCollection<Resource> ResourceList
        {
            set
            {
                _resourceList = value;
                RaisePropertyChanged("ResourceList");
            }
            get {
                return _resourceList ?? (_resourceList = new ObservableCollection<Resource>());
            }
        }

        /// <summary>
        /// 文件夹视图是否可见
        /// </summary>
        private Visibility _folderVisibility;
        /// <summary>
        /// Visibility is a WPF enum whose default member is Visible, so a new Folder is shown until
        /// this is set otherwise.
        /// </summary>
        public Visibility FolderVisibility
        {
            set
            {
                _folderVisibility = value;
                RaisePropertyChanged("FolderVisibility");
            }
            get {
                return _folderVisibility;
            }
        }

        /// <summary>
        /// 文件夹Id
        /// </summary>
        public string folderId
        {
            // Plain auto-property, so changing the id after binding raises no notice.
            get;
            set;
        }

        /// <summary>
        /// 文件夹名称
        /// </summary>
        private string _folderName;
        public string folderName
        {
            get { return _folderName; }
            set {
                _folderName = value;
                RaisePropertyChanged("folderName");
            }
        }

        /// <summary>
        /// 文件夹排序号,升序排列
        /// </summary>
        private string _folderSort;
        /// <summary>
        /// The sort number is stored as text, so ordering by it numerically needs a parse.
        /// </summary>
        public string folderSort
        {
            get { return _folderSort; }
            set
            {
                _folderSort = value;
                RaisePropertyChanged("folderSort");
            }
        }

        /// <summary>
        /// 文件夹下的文件数量
        /// </summary>
        private string _folderTotal;
        /// <summary>
        /// The file count is also text, and setting it raises a notice so a displayed count can
        /// update.
        /// </summary>
        public string folderTotal
        {
            get { return _folderTotal; }
            set
            {
                _folderTotal = value;
                RaisePropertyChanged("folderTotal");
            }
        }

        /// <summary>
        /// 文件类型
        /// </summary>
        public string folderType
        {
            get;
            set;
        }

    }

    /// <summary>
    /// Nearly all fields are server strings with no notice. Only sort, isDownloaded, LastUpdateTime
    /// and DownloadedStatus (through isDownloaded) tell bindings about changes.
    /// </summary>
    public class Resource : ModelBase
    {
        /// <summary>
        /// 所在文件夹Id
        /// </summary>
        public string folderId { set; get; }

        /// <summary>
        /// 云盘资源的排序号
        /// </summary>
        private string _sort;
        /// <summary>
        /// Notifies, so a view sorted or labelled by this value can refresh after it is reassigned.
        /// </summary>
        public string sort
        {
            get { return _sort; }
            set
            {
                _sort = value;
                RaisePropertyChanged("sort");
            }
        }

        /// <summary>
        /// 课时Id
        /// </summary>
        public string courseHourId
        {
            set;
            get;
        }

        /// <summary>
        /// 文件是否可以流化，0：不可流化，1：可流化
        /// </summary>
        public string isStreamFile
        {
            set;
            get;
        }

        /// <summary>
        /// 文件Md5码
        /// </summary>
        public string fileMd5
        {
            set;
            get;
        }

        /// <summary>
        /// 是否可以删除，0.不可以，1.可以
        /// </summary>
        public string isNotDelete
        {
            get;
            set;
        }

        /// <summary>
        /// 教材ID(若有,可在下次同步获取资源目录时使用)
        /// </summary>
        public string catalogId
        {
            get;
            set;
        }

        /// <summary>
        /// 教材名称
        /// </summary>
        public string catalogName
        {
            get;
            set;
        }

        /// <summary>
        /// 内容
        /// </summary>
        public string contentKey
        {
            get;
            set;
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createTime
        {
            get;
            set;
        }

        /// <summary>
        /// 地址
        /// </summary>
        public string fileUrl
        {
            get;
            set;
        }

        /// <summary>
        /// 文件Id
        /// </summary>
        public string fileId
        {
            get;
            set;
        }

        /// <summary>
        /// 文件大小(StorageClient的StorageFileInfo中直接获取)
        /// </summary>
        public string fileSize
        {
            get;
            set;
        }

        /// <summary>
        /// 文件类型
        /// </summary>
        public string format
        {
            get;
            set;
        }

        /// <summary>
        /// 是否推荐精品推荐：0为否，1是精品，2是推荐如果是转组件就传2，
        /// </summary>
        public string isRecommend
        {
            get;
            set;
        }

        public string isBoutique
        {
            get;
            set;
        }

        /// <summary>
        /// 操作类型：0、add_content 添加云上内容1、delete_content 删除云上内容
        /// </summary>
        public string operationType
        {
            get;
            set;
        }

        /// <summary>
        /// 内容Id
        /// </summary>
        public string contentNo
        {
            get;
            set;
        }

        /// <summary>
        /// 资源Id
        /// </summary>
        public string resourceId
        {
            get;
            set;
        }

        /// <summary>
        /// 资源名称
        /// </summary>
        public string resourceName
        {
            get;
            set;
        }

        /// <summary>
        /// 资源类型
        /// </summary>
        public string resourceType
        {
            get;
            set;
        }

        /// <summary>
        /// 是否加密
        /// </summary>
        public string isEncrypt
        {
            get;
            set;
        }

        /// <summary>
        /// 下载状态
        /// 0：我还在云上，点同步拉我下来吧，
        /// 1:已下载
        /// 2:正在赶来的路上
        /// 3:未知错误
        /// </summary>
        private string _isDownloaded;
        /// <summary>
        /// The setter raises notices for both isDownloaded and DownloadedStatus, because
        /// DownloadedStatus is computed from this value and would otherwise show stale text.
        /// </summary>
        public string isDownloaded
        {
            set { _isDownloaded = value;
            RaisePropertyChanged("isDownloaded");
            RaisePropertyChanged("DownloadedStatus");
            }
            get
            {
                // A null or empty state reads back as "1", so a resource the server sent without a
                // download state counts as downloaded.
                if (string.IsNullOrEmpty(_isDownloaded))
                {
                    return "1";
                }

                return _isDownloaded;
            }
        }

        /// <summary>
        /// JsonIgnore keeps this computed text out of JSON, both when writing and when reading.
        /// </summary>
        [JsonIgnore]
        public string DownloadedStatus
        {
            get {
                // Works from the getter, not the field. A null state becomes "1" and shows the
                // downloaded text, "0" and "2" get their own messages, and "3" or any other value
                // falls to the download-failed text.
                switch (isDownloaded)
                {
                    case "0":
                        return "我还在云上,点击同步,拉我下来吧";
                    case "1":
                        return "已下载";
                    case "2":
                        return "我正在赶来的路上,请稍等!";
                    default:
                        return "下载失败";
                }
            }
        }

        /// <summary>
        /// 流化地址
        /// </summary>
        public string streamUrl
        {
            set;
            get;
        }

        /// <summary>
        /// 02子类型
        /// </summary>
        public string subContentType
        {
            set;
            get;
        }

        /// <summary>
        /// 内容类型
        /// </summary>
        public string contentType
        {
            get;
            set;
        }

        /// <summary>
        /// 子媒体类型
        /// </summary>
        public string subMediaFormat
        {
            get;
            set;
        }

        /// <summary>
        /// 共享级别
        /// </summary>
        public string shareRange
        {
            get;
            set;
        }

        /// <summary>
        /// 资源包路径
        /// </summary>
        public string respackagepath
        {
            get;
            set;
        }

        /// <summary>
        /// 创建者Id
        /// </summary>
        public string creatorId
        {
            get;
            set;
        }

        /// <summary>
        /// 创建者名称
        /// </summary>
        public string createName
        {
            get;
            set;
        }

        public string realName
        {
            set; get;
        }

        /// <summary>
        /// 原始最近更新时间
        /// </summary>
        public string lastUpdateTime { set; get; }

        /// <summary>
        /// 方法获取最近时间
        /// </summary>
        public string LastUpdateTime
        {
            // The setter writes the raw lastUpdateTime and raises a notice only for
            // LastUpdateTime. Assigning lastUpdateTime directly raises no notice.
            set
            {
                lastUpdateTime = value;
                RaisePropertyChanged("LastUpdateTime");
            }
            get {
                // Parses the raw text with the current culture and keeps only month, day, hour and
                // minute. A null raw value yields DateTime.MinValue formatted this way, and text
                // that cannot be parsed makes Convert.ToDateTime throw FormatException.
                return Convert.ToDateTime(lastUpdateTime).ToString("MM-dd HH:mm");
            }
        }

        /// <summary>
        /// 请求服务器端获取下载状态的时间间隔
        /// </summary>
        [JsonIgnore]
        public int ReqDownStatusTime { set; get; }

        /// <summary>
        /// 请求服务器端获取下载状态的时间
        /// </summary>
        [JsonIgnore]
        public long UnSyncTimes { set; get; }

        /// <summary>
        /// 保留字段
        /// </summary>
        [JsonIgnore]
        public string Reserve { set; get; }

        public string isFromEcp { set; get; }
    }

    /// <summary>
    /// One row of the per-type statistics. Only the count notifies, so a changed count refreshes
    /// while the type stays fixed.
    /// </summary>
    public class ResourceType : ModelBase
    {
        
        public string resourceType
        {
            set;
            get;
        }

        /// <summary>
        /// The count is kept as text, like the other server numbers in this file.
        /// </summary>
        private string _resourceTypeCount;
        public string resourceTypeCount
        {
            set {
                _resourceTypeCount = value;
                RaisePropertyChanged("resourceTypeCount");
            }
            get {
                return _resourceTypeCount;
            }
        }
    }
}
