/*
 * Supplies the cloud-disk panel with data from two server queries. One is a paged resource query
 * filtered either by resource type or by textbook chapter. The other is a textbook list whose flat
 * chapter records are assembled into a tree per book. Both run asynchronously, marshal onto the UI
 * dispatcher before touching bound collections, and on success broadcast a messenger notification
 * so other views can refresh. Callers set RequestType, ResourceType and ChapterId before calling
 * GetResourceList, which reads them when it is called.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using AddinService.Interface.BusinessFramework;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.BookCatalog;
using RalmeNix.Core;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Book.GetLastTeachmaterial;
using RalmeNix.JsonModel.MyCloudDisk.QueryCloudResource;
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using AddinService.Message;
using RalmeNix.JsonModel.MyCloudDisk.TreeAndResource;

namespace RalmeNix.CommonUIControl.MyCloudDisk
{
    public class ResourceTypeOrCatalogViewModel : ViewModelBase
    {

        #region 变量
        private ObservableCollection<RalmeNix.CommonUIControl.BookCatalog.BookNode> _bookList;
        public ObservableCollection<RalmeNix.CommonUIControl.BookCatalog.BookNode> BookList
        {
            // The collection getters create an empty collection lazily, so bindings and loops
            // never receive null even before the constructor assigns one.
            get { return _bookList ?? (_bookList = new ObservableCollection<RalmeNix.CommonUIControl.BookCatalog.BookNode>()); }
            set { _bookList = value; this.RaisePropertyChanged("BookList"); }
        }

        private ObservableCollection<ResourceType> _resourceTypeList;
        public ObservableCollection<ResourceType> ResourceTypeList
        {
            get { return _resourceTypeList ?? (_resourceTypeList = new ObservableCollection<ResourceType>()); }
            set { _resourceTypeList = value; this.RaisePropertyChanged("ResourceTypeList"); }
        }

        private ObservableCollection<Resource> _resourceList;
        public ObservableCollection<Resource> ResourceList
        {
            get { return _resourceList ?? (_resourceList = new ObservableCollection<Resource>()); }
            set { _resourceList = value; this.RaisePropertyChanged("ResourceList"); }
        }
        public int TotalCount
        {
            // TotalCount is stored through the base class's keyed value store rather than a
            // backing field.
            get { return this.GetValue<int>("TotalCount"); }
            set { this.SetValue("TotalCount", value); }
        }
       
        public string ChapterId { get; set; }

        public string LessonId { get; set; }

        public string OperationType { get; set; }

        public string ResourceName { get; set; }
        /*requestType:0类型，1按教材*/
        public string RequestType { get; set; }
       
        public string _resourceType;
        public string ResourceType
        {
            // Reading the property turns a null value into an empty string.
            get { return _resourceType ?? (_resourceType = ""); }
            set { _resourceType = value; this.RaisePropertyChanged("ResourceType"); }
        }

        /// <summary>
        /// Image path used for a book with no cover, and shown while a cover download is pending or
        /// after it fails.
        /// </summary>
        private string DefaultLogo = RalmeNix.BusinessCommon.ConstValue.BookConstValue.DefaultBookLogo;
      
        private readonly bool _isLoaded = false;
        #endregion

        #region 构造函数
        public ResourceTypeOrCatalogViewModel()
        {
            if (!_isLoaded)
            {
                _isLoaded = true;
            }

            // The type list starts empty, so per-type counts are only filled after the view
            // supplies types through its change message.
            ResourceTypeList = new ObservableCollection<ResourceType>();
            ResourceList = new ObservableCollection<Resource>();
            BookList = new ObservableCollection<BookNode>();

            RequestType = "0";
            ResourceType = "CNBJTW0100000000005";
            OperationType = "4";
            // The first query starts during construction. It runs by type with a fixed type code
            // and operation type "4".
            GetResourceList();     
        }
        #endregion

        #region 查询我的资源
        /// <summary>
        /// 查询我的资源
        /// </summary>
        public void GetResourceList()
        {
            
            var req = new QueryCloudResourceReq();
            req.requestType = RequestType;
            req.operationType = OperationType;
            req.resourceName = ResourceName;
            req.resourceType = ResourceType;
            req.userid = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            //按教材查询
            if(!RequestType.Equals("0"))
            {
                // The chapter filter is only sent for textbook queries; a type query ignores
                // ChapterId.
                req.catalogId = ChapterId;
            }
            
            // Always asks for the first page of 10 items, so TotalCount may exceed the number of
            // items listed.
            var pagination = new RalmeNix.JsonModel.Public.Pagination()
            {
                numPerPage="10",
                pageNo="1"
            }; 
            req.pagination=pagination;
            
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<QueryCloudResourceReq, QueryCloudResourceRsp>();
            // The callback's second argument is the parsed response. The true argument is passed
            // through to the service unchanged.
            service.GetJsonData(req, (b, resp, arg3) =>
            {
                try
                {
                    // Only result code 0 updates the lists; any other code just resets TotalCount
                    // to 0 on the callback thread.
                    if(resp.serverResult.resultCode==0)
                    {
                     DispatcherUtils.Invoke(()=>
                     {
                         // The existing collection is cleared and refilled rather than replaced,
                         // so bindings and message models holding this instance see the new items.
                         ResourceList.Clear();
                         CollectionUtils.AddRange(ResourceList, resp.resourceList);
                         
                         //按类型
                         if("0".Equals(req.requestType))
                         {
                             // Counts are copied only onto types already listed and matched by
                             // resourceType. Listed types missing from the response keep their
                             // previous count.
                             if(ResourceTypeList!=null)
                             foreach(var res in ResourceTypeList)
                             {
                                 ResourceType count=resp.resourceTypeList.Find(x=>x.resourceType==res.resourceType);
                                 if (count != null)
                                     res.resourceTypeCount=count.resourceTypeCount;
                             }
                         }
                         // totalNum arrives as a string and is converted with StringUtils.ToInt.
                         TotalCount = StringUtils.ToInt(resp.totalNum);
                        // The broadcast model carries the current fields at callback time,
                        // together with the shared ResourceList instance.
                        var model = new TreeAndResource();
                        model.chapterId = ChapterId;
                        model.resourceList = ResourceList;
                        model.requestType = RequestType;
                        model.resourceType=ResourceType;
                        model.totalCount = TotalCount;
                        var messanger = CoreFactory.GetInstance().GetMessangerService();
                        messanger.GetMessanger().NotifyColleagues(AddinService.Message.CloudDiskMsg.MSG_CHANAGERESOURCE, model);                       
               
                     });
                    }
                    else
                        TotalCount = 0;
                }
                catch(Exception e)
                {
                    // A failure inside the callback is only logged with its stack trace, so
                    // TotalCount and the lists keep their earlier values.
                    Log.Write(Log.LogType.Debug, e.StackTrace.ToString(), "getMyCloudResource", "");
                }
            }, true);
        }

        #endregion

        #region 教材章节目录

        #region 查找子节点
        /// <summary>
        /// 查找子节点
        /// </summary>
        /// <param name="nodes"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private BookNode FindDownward(List<BookNode> nodes, string id)
        {
            // Depth-first search: each node is checked before its descendants, then the next
            // sibling. The first node whose catalogId matches is returned, and null is returned
            // when none does.
            if (nodes == null) return null;
            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].CatalogNode.catalogId == id)
                    return nodes[i];
                var node = FindDownward(nodes[i].Nodes, id);
                if (node != null)
                    return node;
            }
            return null;
        }
        #endregion

        #region 节点赋值
        /// <summary>
        /// 节点赋值（将一级节点初始化）
        /// </summary>
        /// <param name="nodes">节点集</param>
        /// <param name="book"></param>
        /// <returns>未被绑定的节点</returns>
        private List<BookNode> Bind(List<BookNode> nodes, BookInfo book)
        {
            // Collects the chapters whose parent is the book itself; these become the book's
            // first-level children.
            var treeNodeType = new List<BookNode>();
            for (int i = 0; i < nodes.Count; i++)
            {
                // The book id is compared with each chapter's parent id. Matching chapters go to
                // the top level and are not attached under any other chapter.
                if (book.bookId.Equals(nodes[i].CatalogNode.parentCatalogId))
                {
                    treeNodeType.Add(nodes[i]);
                      
                    continue;
                }
                // The search runs over the full flat list, so a parent is found even when it
                // appears later than its child. For example, with book B, chapter A under B,
                // chapter C under A and chapter D under C, A is returned, C ends up under A and D
                // under C. A chapter whose parent id matches neither the book nor any chapter is
                // dropped.
                var node = FindDownward(nodes, nodes[i].CatalogNode.parentCatalogId);
                if (node != null)
                {
                    nodes[i].Parent = node;
                    node.Nodes.Add(nodes[i]);
                    // A node that gains a child is marked as expandable.
                    node.IsLeaf = Visibility.Visible;
                }
            }
            // Only the first-level nodes are returned; deeper nodes stay reachable through their
            // parents' Nodes lists.
            return treeNodeType;
        }

        #endregion

        #region 查询我的资源目录树
        /// <summary>
        /// 查询我的资源目录树
        /// </summary>
        public void GetCatalogList()
        {
            var req = new GetLastTeachmaterialReq();
            // Asks the server for the teacher's textbooks together with their cloud chapter data,
            // keyed by the logged-in user's account.
            req.needCloud = "1";
            req.teacherId = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetLastTeachmaterialReq, GetLastTeachmaterialRsp>();
            service.GetJsonData(req, (b, resp, arg3) =>
            {
                try
                {

                    if (resp.serverResult.resultCode == 0)
                    {
                        DispatcherUtils.Invoke(() =>
                        {
                            // The book list is rebuilt from scratch on every successful response.
                            this.BookList.Clear();
                            // The counter follows BookList positions. After Clear, the book added
                            // in each pass sits at index i, so BookList[i] is that book's node.
                            int i = 0;
                            foreach (var book in resp.bookList)
                            {
                                //绑定图书信息
                                var newOne = new BookNode();

                                newOne.IsBook = true;
                                newOne.BookName = book.bookName;
                                newOne.BookId = book.bookId;
                                // A book shows an expander only when it has at least one chapter.
                                newOne.IsLeaf = book.catalogList != null && book.catalogList.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
                                if (book.bookImage1 == null)
                                {
                                    newOne.BookImage = DefaultLogo;
                                }
                                else
                                {
                                    var service1 = BusinessFactory.GetInstance().GetDownloadService();
                                    // The cached cover file name is the book id followed by the
                                    // version number and the extension of the cover path.
                                    string logoPath = SystemConstValue.BookLogoPath + "\\" + book.bookId + book.versionNum + StringUtils.GetExt(book.bookImage1);
                                    // A cover cached from an earlier run is used directly, without
                                    // downloading.
                                    if (System.IO.File.Exists(logoPath))
                                    {
                                        newOne.BookImage = logoPath;
                                    }
                                    else
                                    {
                                        if (!string.IsNullOrEmpty(book.bookImage1))
                                        {
                                            string  fileUrl = ServerUriService.GetServerUriByRelativePathOrFileId(book.bookImage1,null);
                                            // The default logo is shown until the download
                                            // callback replaces it.
                                            newOne.BookImage = DefaultLogo;

                                            // The completion callback is assigned to the shared
                                            // download service before DownFile. The cover is
                                            // switched only when the download reports success and
                                            // the file exists; otherwise it stays on the default
                                            // logo.
                                            service1.OnReturnComplete = (result, msg, obj) =>
                                            {
                                                if (result)
                                                {
                                                    if (!String.IsNullOrEmpty(logoPath) && FileUtils.Exists(logoPath))
                                                        newOne.BookImage = logoPath;
                                                }
                                                else
                                                {
                                                    newOne.BookImage = DefaultLogo;
                                                }
                                            };
                                            service1.DownFile(fileUrl, logoPath, null, book.bookId, EnumUtils.EnumToString(RalmeNix.JsonModel.Public.Enum.SubContentTypeEnum.CoverImage), "BookLogo_", false);
                                        }
                                    }
                                }
                                this.BookList.Add(newOne);
                                //绑定目录树
                                var catalogNodes = new List<BookNode>();
                                if (book.catalogList != null)
                                {
                                  
                                    for (int j = 0; j < book.catalogList.Count; j++)
                                    {
          
                                        // IsExistCloudResource is true only when the server field
                                        // is exactly "0". Chapters start collapsed, and Bind marks
                                        // them expandable when they gain children.
                                        var catalogNode = new BookNode
                                        {
                                            CatalogNode = book.catalogList[j],
                                            IsExistCloudResource = (book.catalogList[j].isExistCloudResource == "0" ? true : false),
                                            IsLeaf = Visibility.Collapsed,
                                        
                                           
                                        };
                                        // Each chapter node carries its book's id and name
                                        // alongside the catalog record.
                                        catalogNode.BookId = book.bookId;
                                        catalogNode.BookName = book.bookName;
                                        
                                        catalogNodes.Add(catalogNode);
                                       
                                    }
                                   
                                }
                            
                                // Bind nests the chapters and returns only the top level, which is
                                // attached under this book's node.
                                this.BookList[i].Nodes.AddRange(Bind(catalogNodes, book));
                                i++;
                            }

                            var messanger = CoreFactory.GetInstance().GetMessangerService();
                            // Sent after every book is built, with no payload.
                            messanger.GetMessanger().NotifyColleagues(CloudDiskMsg.MSG_RESOURCELIST);
                        });
                    }
                    else
                    {
                        // Any non-zero result code is logged with the server's message, and
                        // BookList is left unchanged.
                        Log.Write(Log.LogType.Debug, string.Format("GetLastTeachmaterial:{0}!", resp.serverResult.resultMessage), "", "");
                    }
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Debug, e.StackTrace.ToString(), "getLastTeachmaterial", "");
                }

            }, true);
        }
        #endregion

        #endregion
    }
}
