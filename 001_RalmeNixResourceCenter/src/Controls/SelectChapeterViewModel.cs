/*
 * Loads a book's table of contents and lets the user pick one chapter from it. GetCatalogList asks
 * the service for every page of curBookId and turns the flat catalog list into a tree of BookNode
 * in Bind. Then, on the UI thread, it fills CatalogList, selects the node of curCatalogId and
 * remembers that choice. SelectChange moves CurCatalogInfo to the picked node, CancelSelect
 * returns it to the choice remembered at load time, and ClearSelect empties it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using RalmeNix.CommonUIControl.BookCatalog;

using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.Book.GetBookAllPage;
 

using RalmeNix.BusinessCommon;
using RalmeNix.BusinessLaunchCommon;


namespace RalmeNix.ResourceCenter.Controls
{
    public class SelectChapeterViewModel : ViewModelBase
    {
        ObservableCollection<BookNode> _catalogList;

        public ObservableCollection<BookNode> CatalogList { get { return _catalogList ?? (_catalogList = new ObservableCollection<BookNode>()); } set { _catalogList = value; RaisePropertyChanged("CatalogList"); } }
        /// <summary>
        /// Selection as it stood after the last load; CancelSelect restores it, and it is null
        /// until a load has finished.
        /// </summary>
        CatalogInfo curCatalogInfo_bak;
        /// <summary>
        /// Stored by name through the base class value store, then announced.
        /// </summary>
        public CatalogInfo CurCatalogInfo { get { return GetValue<CatalogInfo>("CurCatalogInfo"); } set { SetValue("CurCatalogInfo", value); RaisePropertyChanged("CurCatalogInfo"); } }

        string _bookName;
        public string BookName { get { return _bookName; } set { _bookName = value; RaisePropertyChanged("BookName"); } }

        string curBookId;
        string curCatalogId;
        public SelectChapeterViewModel(string curBookId, string curCatalogId)
        {
            this.curBookId = curBookId;
            this.curCatalogId = curCatalogId;
        }

        public void GetCatalogList()
        {
            GetBookAllPageReq req = new GetBookAllPageReq();
            req.bookId = curBookId;
            // The callback gets a success flag and the response. Only a successful call with
            // resultCode 0 builds the tree; every other path only logs.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookAllPageReq, GetBookAllPageResp>().GetJsonData(req, (b, rootObject, args) =>
                {
                    if (b)
                    {
                        if (rootObject.serverResult.resultCode == 0)
                        {
                            try
                            {
                                BookName = rootObject.bookCatalog.bookName;

                                List<BookNode> nodes = new List<BookNode>();
                                BookNode curNode = null;
                                if (rootObject.bookCatalog.catalogList != null)
                                {
                                    for (int i = 0; i < rootObject.bookCatalog.catalogList.Count; i++)
                                    {
                                        // Every node starts with IsLeaf Collapsed; Bind makes it
                                        // Visible once a child is attached.
                                        var node = new BookNode() { CatalogNode = rootObject.bookCatalog.catalogList[i], IsLeaf = System.Windows.Visibility.Collapsed };
                                        node.BookId = curBookId;
                                        // Top-level chapters name the book as their parent;
                                        // blanking that id makes Bind treat them as roots.
                                        if (node.CatalogNode.parentCatalogId == curBookId)
                                        {
                                            node.CatalogNode.parentCatalogId = "";
                                        }
                                        // Remembers the node of the chapter passed to the
                                        // constructor, so it can be selected after binding.
                                        if (node.CatalogNode.catalogId == curCatalogId)
                                        {
                                            curNode = node;
                                        }
                                        nodes.Add(node);
                                    }
                                }

                                // CatalogList is bound to the view, so it is changed on the UI
                                // thread.
                                DispatcherUtils.Invoke(() =>
                                {   
                                    CatalogList.Clear();
                                    if (CatalogList != null) { CollectionUtils.AddRange(CatalogList, Bind(nodes)); }

                                    // When the starting chapter isn't in the catalog, nothing is
                                    // selected and CurCatalogInfo becomes null.
                                    if(curNode!=null)
                                    {
                                        curNode.IsSelected = true;
                                        CurCatalogInfo = curNode.CatalogNode;
                                    }
                                    else
                                    {
                                        CurCatalogInfo = null;
                                    }

                                    curCatalogInfo_bak = CurCatalogInfo;
                                });
                            }
                            catch (Exception e)
                            {
                                Log.Write(Log.LogType.Error, e.Message);
                            }
                        }
                        else
                        {
                            Log.Write(Log.LogType.Error, string.Format("{0}:{1}!", "GetBookAllPage", rootObject.serverResult.resultMessage));
                        }
                    }
                    else
                    {
                        Log.Write(Log.LogType.Error, string.Format("{0}:{1}!", "GetBookAllPage", "发生异常"));
                    }
                }, true);
        }

        /// <summary>
        /// Single pass in list order. Nodes with no parent id become roots, and the rest are
        /// attached to the parent found by FindDownward. A node whose parent id matches no node is
        /// left out of the tree. For example, A with its parent blanked and B with parent A give
        /// one root A holding B, with A's IsLeaf set to Visible.
        /// </summary>
        private List<BookNode> Bind(List<BookNode> nodes)
        {
            List<BookNode> newCataLogTree = new List<BookNode>();
            for (int i = 0; i < nodes.Count; i++)
            {
                if (string.IsNullOrEmpty(nodes[i].CatalogNode.parentCatalogId))
                {
                    newCataLogTree.Add(nodes[i]);
                }
                else
                {
                    BookNode parentNode = FindDownward(nodes, nodes[i].CatalogNode.parentCatalogId);
                    if (parentNode != null)
                    {
                        //设置上级关系
                        nodes[i].Parent = parentNode;
                        parentNode.Nodes.Add(nodes[i]);
                        parentNode.IsLeaf = System.Windows.Visibility.Visible;
                    }
                }
            }

            return newCataLogTree;
        }

        /// <summary>
        /// Depth-first search for the first node whose catalogId equals id, checking each node
        /// before its children. A null list or no match returns null.
        /// </summary>
        private BookNode FindDownward(List<BookNode> nodes,string id)
        {
            if(nodes==null)
            {
                return null;
            }

            for (int i = 0; i < nodes.Count; i++)
            {
                if (nodes[i].CatalogNode.catalogId == id)
                {
                    return nodes[i];
                }
                var node=FindDownward(nodes[i].Nodes, id);
                if(node!=null)
                {
                    return node;
                }
            }
            return null;
        }

        public void SelectChange(object selectedItem)
        {
            // Anything that isn't a BookNode, including null, leaves the selection unchanged.
            var node = selectedItem as BookNode;

            if (node != null)
            {
                CurCatalogInfo = node.CatalogNode;
            }
        }

        internal void CancelSelect()
        {
            CurCatalogInfo = curCatalogInfo_bak;
        }
        public void ClearSelect()
        {
            CurCatalogInfo = null;
        }
    }
}
