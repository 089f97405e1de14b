/*
 * View models for the getStorageResourcesList response: a root list of storage resources, a list
 * of catalogs that each hold their own resources, and the IResourceCache and IResourceKey members
 * as plain properties. The three classes derive from ModelBase and call RaisePropertyChanged with
 * the property name in selected setters, so only those members announce changes and the rest
 * change silently. The response's two collection properties and the one on StorageCatalog are
 * created empty on first read, so a getter never returns null, but that creation raises no
 * notification.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList
{
    [Portal(ProtalName = "getStorageResourcesList", IsNeedCache = true, OperateType = ResourceOperateType.Query, ResoureType = InterfaceResoureType.StorageResourcesList, CacheType = CacheType.ResourceCache)]
    public class GetStorageResourcesListResp : ModelBase, IRespBase, IResourceCache, IResourceKey
    {
        /// <summary>
        /// Stays whatever the server sent; nothing here derives it from the sizes of the lists.
        /// </summary>
        public String totalNum { get; set; }
        public String rootCatalogId { get; set; }
        private ObservableCollection<StorageResource> _rootStorageResourceList { get; set; }
        public ObservableCollection<StorageResource> rootStorageResourceList {
            get {
                // Lazily creates the list so that adding items works before any data arrives.
                if (this._rootStorageResourceList == null) {
                    this._rootStorageResourceList = new ObservableCollection<StorageResource>();
                }
                return this._rootStorageResourceList;
            }
            set { 
                // Replacing the whole collection raises a change, while adding to it relies on
                // ObservableCollection's own notifications.
                this._rootStorageResourceList = value;
                this.RaisePropertyChanged("rootStorageResourceList");
            }
        }
        private ObservableCollection<StorageCatalog> _storageCatalogList { get; set; }
        public ObservableCollection<StorageCatalog> storageCatalogList {
            get {
                // Same lazy creation as the root list; a null assigned here is replaced by a new
                // empty collection on the next read.
                if (this._storageCatalogList == null) {
                    this._storageCatalogList = new ObservableCollection<StorageCatalog>();
                }
                return this._storageCatalogList;
            }
            set {
                this._storageCatalogList = value;
                this.RaisePropertyChanged("storageCatalogList");
            }
        }
        public ServerResult serverResult { get; set; }
        public String resourcesId { get; set; }
        public String resourceVersion { get; set; }
        public String resourceCode { get; set; }
        public String resourcesName { get; set; }
        public String contentType { get; set; }
        public String subContentType { get; set; }
        public String format { get; set; }
        public String sectionId { get; set; }
        public String gradeId { get; set; }
        public String subjectId { get; set; }
        public String termId { get; set; }
        public String referTimes { get; set; }
        public int submitState { get; set; }
        public String shareRange { get; set; }
        public String questionType { get; set; }
        public String typeLevelLabelName { get; set; }
        public String clientCode { get; set; }
        public String lastUpdateTime { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public String jsonPath { get; set; }
        public String creatorId { get; set; }
        /// <summary>
        /// Always true; assignments are ignored.
        /// </summary>
        public bool isCanQuery
        {
            get { return true; }
            set {  }
        }

        [Newtonsoft.Json.JsonIgnore]
        public long UnSyncTimes { set; get; }

        [Newtonsoft.Json.JsonIgnore]
        public string Reserve { set; get; }

        public String CreatorName { get; set; }
    }

    /// <summary>
    /// A catalog node with its own resource list and two Visibility values, OpenVisible and
    /// CloseVisible.
    /// </summary>
    public class StorageCatalog : ModelBase
    {
        public StorageCatalog()
        {
            // Starts with OpenVisible shown and CloseVisible collapsed; the fields are set
            // directly, so construction raises no change.
            this._openVisible = Visibility.Visible;
            this._closeVisible = Visibility.Collapsed;
        }

        public String catalogId { get; set; }
        private String _catalogName;
        public String catalogName
        {
            get { return this._catalogName; }
            set 
            { 
                // Renaming a catalog raises a change, but catalogId, sortNo and totalNum change
                // silently.
                this._catalogName = value;
                this.RaisePropertyChanged("catalogName");
            }
        }
        public String sortNo { get; set; }
        public String totalNum { get; set; }
        private ObservableCollection<StorageResource> _storageResourceList;
        public ObservableCollection<StorageResource> storageResourceList
        {
            get
            {
                if (this._storageResourceList == null)
                {
                    this._storageResourceList = new ObservableCollection<StorageResource>();
                }
                return this._storageResourceList;
            }
            set 
            {
                this._storageResourceList = value;
                this.RaisePropertyChanged("storageResourceList");
            }
        }
        /// <summary>
        /// Plain property: toggling it does not call RaisePropertyChanged, so listeners are not
        /// told.
        /// </summary>
        public bool EditModel { get; set; }

        private Visibility _openVisible;
        /// <summary>
        /// OpenVisible and CloseVisible are independent, and setting one does not update the other,
        /// so callers set both to switch state.
        /// </summary>
        public Visibility OpenVisible
        {
            get
            {
                return this._openVisible;
            }
            set 
            {
                this._openVisible = value;
                this.RaisePropertyChanged("OpenVisible");
            }
        }

        private Visibility _closeVisible;
        public Visibility CloseVisible
        {
            get
            {
                return this._closeVisible;
            }
            set 
            {
                this._closeVisible = value;
                this.RaisePropertyChanged("CloseVisible");
            }
        }
    }

    /// <summary>
    /// One stored resource; only storageResourceName raises a change when set, so renames reach
    /// listeners while edits to other fields do not.
    /// </summary>
    public class StorageResource : ModelBase
    {
        public String catalogId { get; set; }
        public String clickTimes { get; set; }
        public String contentType { get; set; }
        public String courseHourId { get; set; }
        public String coursewareId { get; set; }
        public String createTime { get; set; }
        public String creatorId { get; set; }
        public String creatorName { get; set; }
        public String fileId { get; set; }
        public String format { get; set; }
        public String isEncrypt { get; set; }
        public String isStreamFile { get; set; }
        public String localPath { get; set; }
        public String mediaformat { get; set; }
        public String orderNo { get; set; }
        public String referTimes { get; set; }
        public String resourceType { get; set; }
        public String shareRange { get; set; }
        public String size { get; set; }
        public String storageResourceId { get; set; }
        private String _storageResourceName;
        public String storageResourceName { 
            get { return this._storageResourceName; }
            set 
            {
                this._storageResourceName = value;
                this.RaisePropertyChanged("storageResourceName");
            }
        }
        public String subContentType { get; set; }
        public String resourceCode { get; set; }
        public String subMediaFormat { get; set; }
        public String updateTimes { get; set; }
        public String contentKey { get; set; }
        /// <summary>
        /// IsNew is a plain flag with no notification; it has no JsonIgnore, so it is serialized
        /// like the other members.
        /// </summary>
        public bool IsNew { get; set; }
    }
}
