/*
 * View model for one node of a cloud disk catalog tree, exposing its fields as properties that
 * raise change notifications for binding. GetChild clears the children and asks the JSON data
 * service for the whole catalog list of this node's type. The callback then builds the tree on the
 * dispatcher, and for personal catalogs the root entry's data goes onto this node. GetCalogById
 * does the depth first lookup the tree builder uses to find each parent, and GetFileList requests
 * the files for this node with a callback supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AddinService.Model;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.CloudFile.getCatalogList;
using RalmeNix.JsonModel.CloudFile.getFileList;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using RalmeNix.ResourceCenter.Language;


namespace RalmeNix.ResourceCenter.ViewModel.CloudFile
{
    /// <summary>
    /// 目录信息
    /// </summary>
    public class CloudCatalogInfo : ViewModelBase
    {
        /// <summary>
        /// 目录Id
        /// </summary>
        private string _id;
        public string Id
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }

        /// <summary>
        /// 目录名称
        /// </summary>
        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// 是否是目录
        /// </summary>
        private bool _isDirectory;
        public bool IsDirectory
        {
            get { return _isDirectory; }
            set
            {
                _isDirectory = value;
                RaisePropertyChanged(() => IsDirectory);
            }
        }

        /// <summary>
        /// 目录类型 1:个人目录,2:共享目录
        /// </summary>
        private string _catalogType;
        /// <summary>
        /// Compared against the strings "1" and "2" in GetCatalogCallBack, GetFileList and the tree
        /// builder; any other value loads no catalogs.
        /// </summary>
        public string CatalogType
        {
            get { return _catalogType; }
            set
            {
                _catalogType = value;
                RaisePropertyChanged(() => CatalogType);
            }
        }

        /// <summary>
        /// 父等级目录Id
        /// </summary>
        private string _parentCatalogId;
        public string ParentCatalogId
        {
            get { return _parentCatalogId; }
            set
            {
                _parentCatalogId = value;
                RaisePropertyChanged(() => ParentCatalogId);
            }
        }

        /// <summary>
        /// 文件大小
        /// </summary>
        private string _fileSize;
        public string FileSize
        {
            get { return _fileSize; }
            set
            {
                _fileSize = value;
                RaisePropertyChanged(() => FileSize);
            }
        }

        /// <summary>
        /// 文件相对路径
        /// </summary>
        private string _filePath;
        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                RaisePropertyChanged(() => FilePath);
            }
        }

        /// <summary>
        /// 文件格式
        /// </summary>
        private string _format;
        public string Format
        {
            get { return _format; }
            set
            {
                _format = value;
                RaisePropertyChanged(() => Format);
            }
        }

        /// <summary>
        /// 创建人签名
        /// </summary>
        private string _creatorName;
        public string CreatorName
        {
            get { return _creatorName; }
            set
            {
                _creatorName = value;
                RaisePropertyChanged(() => CreatorName);
            }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        private string _createTime;
        public string CreateTime
        {
            get { return _createTime; }
            set
            {
                _createTime = value;
                RaisePropertyChanged(() => CreateTime);
            }
        }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        private string _lastUpdateTime;
        public string LastUpdateTime
        {
            get { return _lastUpdateTime; }
            set
            {
                _lastUpdateTime = value;
                RaisePropertyChanged(() => LastUpdateTime);
            }
        }

        /// <summary>
        /// 文件MD5,格式（1：课件包 2：课件；）
        /// </summary>
        private string _fileMd5;
        public string FileMd5
        {
            get { return _fileMd5; }
            set
            {
                _fileMd5 = value;
                RaisePropertyChanged(() => FileMd5);
            }
        }

        /// <summary>
        /// 是否共享
        /// </summary>
        private string _isShare;
        public string IsShare
        {
            get { return _isShare; }
            set
            {
                _isShare = value;
                RaisePropertyChanged(() => IsShare);
            }
        }

        /// <summary>
        /// 本地路径
        /// </summary>
        private string _localPath;
        public string LocalPath
        {
            get { return _localPath; }
            set
            {
                _localPath = value;
                RaisePropertyChanged(() => LocalPath);
            }
        }

        /// <summary>
        /// 溯源ID （ContentID）
        /// </summary>
        private string _twContentId;
        public string TwContentId
        {
            get { return _twContentId; }
            set
            {
                _twContentId = value;
                RaisePropertyChanged(() => TwContentId);
            }
        }



        #region Mvvm
        /// <summary>
        /// 是否上一个状态被扩展(前使用)
        /// </summary>
        private bool _isLastExpanded;
        public bool IsLastExpanded
        {
            get { return _isLastExpanded; }
            set
            {
                _isLastExpanded = value;
                RaisePropertyChanged(() => IsLastExpanded);
            }
        }
        /// <summary>
        /// 是否被扩展
        /// </summary>
        private bool _expanded;
        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                _expanded = value;
                RaisePropertyChanged(() => Expanded);
            }
        }

        /// <summary>
        /// 子类
        /// </summary>
        private ObservableCollection<CloudCatalogInfo> _children;
        /// <summary>
        /// Created on first read, so Children is never null, but reading it on a leaf allocates an
        /// empty collection.
        /// </summary>
        public ObservableCollection<CloudCatalogInfo> Children
        {
            get { return _children ?? (_children = new ObservableCollection<CloudCatalogInfo>()); }
            set
            {
                _children = value;
                RaisePropertyChanged(() => Children);
            }
        }

        /// <summary>
        /// 是否第一个节点
        /// </summary>
        private bool _isRoot;
        public bool IsRoot
        {
            get { return _isRoot; }
            set
            {
                _isRoot = value;
                RaisePropertyChanged(() => IsRoot);
            }
        }
        #endregion Mvvm

        #region public method

        /// <summary>
        /// 获取子目录
        /// </summary>
        public void GetChild()
        {
            // The old children are cleared before the request is sent, so the tree stays empty
            // until the callback has rebuilt it.
            DispatcherInvoke(() =>
            {
                Children.Clear();
            });

            var req = new GetCatalogListReq();
            req.catalogName = "";
            req.catalogType = this.CatalogType;

            req.creator = "";
            req.catalogId = "";

            // 一次性将目录相关信息(包括子目录)全部加载
            req.queryChild = "0";
            // The result comes back in GetCatalogCallBack; this method returns before the tree is
            // built.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetCatalogListReq, GetCatalogListResp>().GetJsonData(req, GetCatalogCallBack);
        }

        /// <summary>
        /// 获取目录回调
        /// </summary>
        /// <param name="result"></param>
        /// <param name="resp"></param>
        /// <param name="ex"></param>
        private void GetCatalogCallBack(bool result, GetCatalogListResp resp, Exception ex)
        {
            // A failed call returns without logging, and the exception argument is not used.
            if (!result)
                return;

            // A result code of 0 is success; any other code is only logged with the server
            // message.
            if (resp.serverResult.resultCode.Equals(0))
            {
                // Personal catalogs ("1") come from catalogList and shared ones ("2") from
                // shareCatalogList; a null list builds nothing.
                if (CatalogType == "1")
                {
                    if (resp.catalogList != null)
                    {
                        DispatcherInvoke(() => TranformCatalogListToTree(resp.catalogList));
                    }
                }
                else if (CatalogType == "2" && resp.shareCatalogList != null)
                {
                    DispatcherInvoke(() => TranformCatalogListToTree(resp.shareCatalogList));
                }
            }
            else
            {
                Log.Write(Log.LogType.Error, LanguageFactory.LanguageKeys.ResourceCenter_GetRunCatalogFaile, resp.serverResult.resultMessage, "");
            }
        }

        public void GetFileList(Action<bool, GetFileListResp, Exception> callback)
        {
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetFileListReq, GetFileListResp>();
            // Only personal catalogs send this node's Id; shared ones send an empty catalog id,
            // and queryChild is "1" here, unlike in GetChild.
            var req = new GetFileListReq
                          {
                              catalogId = (CatalogType == "1" ? Id : ""),
                              catalogType = CatalogType,
                              formatList = CloudDiskManager.Formats,
                              queryChild = "1",
                              fileName=""
                          };

            service.GetJsonData(req, callback);
        }

        /// <summary>
        /// 转换目录列表为树形化结构
        /// </summary>
        /// <param name="catalogs"></param>
        private void TranformCatalogListToTree(List<Catalog> catalogs)
        {
            // The flags written below are stored on the Catalog objects from the response, marking
            // which entries are already placed.
            if (catalogs == null)
                return;


            //已添加的目录数
            var addedCount = 0; 

            // 控制多级目录形成死循环写死最大嵌套目录数
            long maxCount = 0;
            // Caps the number of passes at n squared so entries whose parent never appears cannot
            // loop forever; with 5 catalogs at most 25 passes run and unplaced entries are
            // dropped.
            long otherCount = catalogs.Count*catalogs.Count;
            // For personal catalogs the first entry whose parent is "0" becomes this node itself:
            // its Id, parent id and times are copied, but not its name. Shared catalogs skip this,
            // so each of their top level entries becomes a child.
            if(CatalogType == "1")
            {
                // 根目录处理
                foreach (var catalog in catalogs)
                {
                    if (catalog.parentCatalogId == "0")
                    {
                        DispatcherInvoke(() =>
                                             {
                                                 Id = catalog.catalogId;

                                                 ParentCatalogId = catalog.parentCatalogId;
                                                 CreateTime = catalog.createTime;
                                                 LastUpdateTime = catalog.lastUpdateTime;
                                             });
                        catalog.IsAdded = true;
                        addedCount++;
                        // Only the first root entry is absorbed; later entries whose parent is "0"
                        // are added as children in the loop below.
                        break;
                    }
                }
            }
            // Each pass scans every unplaced entry and attaches those whose parent is already in
            // the tree, so deeper levels land in later passes. Example with shared entries C
            // (parent B), B (parent A), A (parent "0"): pass 1 places A, pass 2 places B under A,
            // pass 3 places C under B, and the loop ends at 3 of 3.
            while (addedCount < catalogs.Count)
            {
                // 控制多级目录形成死循环写死最大嵌套目录数
                maxCount ++;
                if(maxCount > otherCount) break;

                foreach (var catalog in catalogs)
                {
                    if (catalog.IsAdded) continue;
                    
                    if (catalog.parentCatalogId == "0")
                    {
                        Children.Add(new CloudCatalogInfo
                        {
                            Id = catalog.catalogId,
                            Name = catalog.catalogName,
                            CatalogType = this.CatalogType,
                            ParentCatalogId = catalog.parentCatalogId,
                            CreateTime = catalog.createTime,
                            LastUpdateTime = catalog.lastUpdateTime,
                            IsDirectory = true
                        });
                        catalog.IsAdded = true;
                        addedCount++;
                        continue;
                    }

                    // The search starts from this node, so the absorbed personal root's Id also
                    // matches and its children attach directly here.
                    var parent = GetCalogById(catalog.parentCatalogId);
                    
                    // A parent not yet placed is skipped for now and tried again in the next pass.
                    if (parent == null) continue;

                    parent.Children.Add(new CloudCatalogInfo
                    {
                        Id = catalog.catalogId,
                        Name = catalog.catalogName,
                        CatalogType = this.CatalogType,
                        ParentCatalogId = catalog.parentCatalogId,
                        CreateTime = catalog.createTime,
                        LastUpdateTime = catalog.lastUpdateTime,
                        IsDirectory = true
                    });
                    catalog.IsAdded = true;
                    addedCount++;
                }
            }
        }

        /// <summary>
        /// 根据ID找目录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public CloudCatalogInfo GetCalogById(string id)
        {
            // This node only matches when it is flagged as a directory, which the absorbed
            // personal root is not unless set elsewhere.
            if (IsDirectory && Id == id)
                return this;

            foreach (var childReq in Children)
            {
                // Depth first: each child is tested, then its subtree is searched before moving
                // on, and the first directory with a matching Id is returned, or null if none
                // matches.
                if (childReq.Id == id && childReq.IsDirectory)
                {
                    return childReq;
                }

                var calog = childReq.GetCalogById(id);
                if (calog != null)
                    return calog;
            }

            return null;
        }

        #endregion public method
    }
}
