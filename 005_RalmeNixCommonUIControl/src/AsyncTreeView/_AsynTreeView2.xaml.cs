/*
 * Builds a WPF tree whose nodes are fetched lazily on background threads. A caller starts a load
 * with a root id and a fetch delegate. LoadRootItems or LoadSubItems runs through delegate
 * BeginInvoke and posts each returned MyObject back through the Dispatcher to AddRootObject or
 * AddSubItem, which build the TreeViewItems. Nodes that may have children get a null placeholder
 * child and an Expanded handler, so expanding one starts another background load with the stored
 * _getItems. A lock-guarded dictionary of per-node cancel flags is shared by the UI and worker
 * threads, and ResetTree also bumps a version counter so queued root additions from an older load
 * are dropped. When a worker ends, its callback calls EndInvoke and raises AfterLoadedRoot or
 * AfterLoadedSub.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.Diagnostics;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.AsyncTreeView
{
    /// <summary>
    /// AsynTreeView2.xaml 的交互逻辑
    /// </summary>
    public partial class AsynTreeView2 : UserControl
    {
        #region 构造函数
        /// <summary>
        /// Pause before each item in the worker loops. TimeSpan.FromSeconds(0.05).Milliseconds
        /// gives 50, so each item waits 50 ms. Only the millisecond component is taken, so 1.05
        /// would also give 50.
        /// </summary>
        private static double itemDelayInSeconds = 0.05;

        //定义托付。
        public delegate IEnumerable<MyObject> DEL_GetItems(object selfItem);

        /// <summary>
        /// Matches LoadSubItems so it can run through BeginInvoke. The same delegate instance is
        /// passed as AsyncState so ProcessEndInvoke can call EndInvoke on it.
        /// </summary>
        private delegate void DEL_Loader(TreeViewItem tviLoad, object selfItem, DEL_GetItems actGetItems,
                                         DEL_AddSubItem actAddSubItem);

        /// <summary>
        /// Matches LoadRootItems and is passed as its own AsyncState in the same way, for
        /// ProcessEndRootLoaderInvoke.
        /// </summary>
        private delegate void DEL_RootLoader(string strID, DEL_GetItems actGetItems, DEL_AddRootItem actAddRootItem);

        /// <summary>
        /// Runs on the UI thread through Dispatcher.BeginInvoke, once per fetched root item.
        /// </summary>
        private delegate void DEL_AddRootItem(MyObject item);

        /// <summary>
        /// Runs on the UI thread once per fetched child, with the node being filled as the parent.
        /// </summary>
        private delegate void DEL_AddSubItem(TreeViewItem tviParent, MyObject item);

        /// <summary>
        /// (root)loaded完
        /// </summary>
        public static readonly RoutedEvent AfterLoadedRootEvent = EventManager.RegisterRoutedEvent("AfterLoadedRoot",
                                                                                                    RoutingStrategy.Bubble,
                                                                                                    typeof(
                                                                                                        RoutedPropertyChangedEventHandler
                                                                                                            <
                                                                                                            AsynTreeView2
                                                                                                            >),
                                                                                                    typeof(
                                                                                                        AsynTreeView2));

        /// <summary>
        /// Only loads the XAML. asynTree comes from the markup, and all tree state starts from the
        /// field initializers.
        /// </summary>
        public AsynTreeView2()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// (root)loaded完
        /// </summary>
        public event RoutedPropertyChangedEventHandler<AsynTreeView2> AfterLoadedRoot
        {
            // Raised by LoadRootEvent after the root worker returns, whether it finished, was
            // cancelled or threw, because the async callback runs in every case. Old and new
            // values are null.
            add { AddHandler(AfterLoadedRootEvent, value); }
            remove { RemoveHandler(AfterLoadedRootEvent, value); }
        }
        /// <summary>
        /// (sub)loaded完
        /// </summary>
        public static readonly RoutedEvent AfterLoadedSubEvent = EventManager.RegisterRoutedEvent("AfterLoadedSub",
                                                                                                    RoutingStrategy.Bubble,
                                                                                                    typeof(
                                                                                                        RoutedPropertyChangedEventHandler
                                                                                                            <
                                                                                                            AsynTreeView2
                                                                                                            >),
                                                                                                    typeof(
                                                                                                        AsynTreeView2));
        /// <summary>
        /// (sub)loaded完
        /// </summary>
        public event RoutedPropertyChangedEventHandler<AsynTreeView2> AfterLoadedSub
        {
            // Raised by LoadSubItemEvent after each sub-node worker returns, with null old and new
            // values. It says nothing about which node was loaded.
            add { AddHandler(AfterLoadedSubEvent, value); }
            remove { RemoveHandler(AfterLoadedSubEvent, value); }
        }

        /// <summary>
        /// 添加了第一个根节点
        /// </summary>
        public static readonly RoutedEvent AddFirstRootEvent = EventManager.RegisterRoutedEvent("AddFirstRoot",
                                                                                                    RoutingStrategy.Bubble,
                                                                                                    typeof(
                                                                                                        RoutedPropertyChangedEventHandler
                                                                                                            <
                                                                                                            AsynTreeView2
                                                                                                            >),
                                                                                                    typeof(
                                                                                                        AsynTreeView2));

        /// <summary>
        /// 添加了第一个根节点
        /// </summary>
        public event RoutedPropertyChangedEventHandler<AsynTreeView2> AddFirstRoot
        {
            add { AddHandler(AddFirstRootEvent, value); }
            remove { RemoveHandler(AddFirstRootEvent, value); }
        }
        private void AsynTreeView_OnLoaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 开始加载树
        /// </summary>
        /// <param name="strRootId">根节点id</param>
        /// <param name="actGetItems">获取根和子节点的委托</param>
        public void StartItemLoading(string strRootId, DEL_GetItems actGetItems, bool isThemeSearch)
        {
            // An existing tree is cleared first, and in-flight loads are flagged as cancelled,
            // before the wait below.
            if (asynTree.Items.Count > 0)
            {
                this.ResetTree();
            }
            // Blocks the calling thread in 100 ms steps until every worker has removed its entry
            // from dicItemsExecuting in its finally block. Workers post UI work with BeginInvoke
            // and never wait on it, so they can still reach that finally block while this thread
            // sleeps.
            bool bWaited = false;
            while (dicItemsExecuting.Count > 0)
            {
                Thread.Sleep(100);
                // Give the other thread a chance to finish.
                bWaited = true;
            }
            // The extra 100 ms is paid only when a wait actually happened.
            if (bWaited)
            {
                Thread.Sleep(100);
            }

            // _getItems is set only while it is still null. So the first delegate given to any
            // overload keeps serving node expansion, and later calls' delegates fetch only the
            // roots.
            if (_getItems == null)
            {
                _getItems = actGetItems;
            }
            // This overload always puts the roots directly into the TreeView.
            _isRootItemVisible = false;
            _searchTheme = isThemeSearch;

            // Registers _itemRoot with a false cancel flag before the worker starts. The wait loop
            // and ResetTree see this entry, and LoadRootItems removes it in its finally block.
            SetCancelState(_itemRoot, false);
            _itemRoot.Items.Clear();
            AsynTreeViewItemProps.SetIsCanceled(_itemRoot, false);
            AsynTreeViewItemProps.SetIsLoaded(_itemRoot, true);
            AsynTreeViewItemProps.SetIsLoading(_itemRoot, true);
            DEL_RootLoader actLoadRootItems = new DEL_RootLoader(LoadRootItems);
            DEL_AddRootItem actAddRootItems = new DEL_AddRootItem(AddRootObject);
            // LoadRootItems runs on a thread-pool thread, and ProcessAsyncLoadRootCallback runs
            // there when it returns or throws.
            actLoadRootItems.BeginInvoke(strRootId, actGetItems, actAddRootItems, new AsyncCallback(ProcessAsyncLoadRootCallback),
                    actLoadRootItems);
        }
        /// <summary>
        /// When isRootItemVisible is true, a fresh _itemRoot is created each call with rootObj as
        /// Tag. Otherwise the previous _itemRoot instance is kept and serves only as the cancel and
        /// loading key.
        /// </summary>
        public void StartItemLoading(string strRootId, object rootObj, DEL_GetItems actGetItems, string rootItemName, bool isRootItemVisible, bool isSearchTheme = false, bool isOpendFirstNode = false)
        {
            if (asynTree.Items.Count > 0)
            {
                this.ResetTree();
            }
            bool bWaited = false;
            while (dicItemsExecuting.Count > 0)
            {
                Thread.Sleep(100);
                // Give the other thread a chance to finish.
                bWaited = true;
            }
            if (bWaited)
            {
                Thread.Sleep(100);
            }

            if (_getItems == null)
            {
                _getItems = actGetItems;
            }
            // The visible root carries rootObj as its Tag. _isRootItemVisible follows each load.
            if (isRootItemVisible)
            {
                _itemRoot = new TreeViewItem();
                _itemRoot.Header = rootItemName;
                _itemRoot.Tag = rootObj;
            }
            _isRootItemVisible = isRootItemVisible;

            _searchTheme = isSearchTheme;
            // Only a true value re-arms first-node expansion. A false value leaves
            // _expandFirstNode as an earlier call (or outside code, since the field is public)
            // left it.
            if (isOpendFirstNode)
            {
                _opendRootNode = true;
                _opendChildNode = true;
                _expandFirstNode = isOpendFirstNode;
            }
            SetCancelState(_itemRoot, false);
            _itemRoot.Items.Clear();
            AsynTreeViewItemProps.SetIsCanceled(_itemRoot, false);
            AsynTreeViewItemProps.SetIsLoaded(_itemRoot, true);
            AsynTreeViewItemProps.SetIsLoading(_itemRoot, true);
            DEL_RootLoader actLoadRootItems = new DEL_RootLoader(LoadRootItems);
            DEL_AddRootItem actAddRootItems = new DEL_AddRootItem(AddRootObject);
            IAsyncResult iarRootLoaderAsyncResult = actLoadRootItems.BeginInvoke(strRootId, actGetItems, actAddRootItems, new AsyncCallback(ProcessAsyncLoadRootCallback),
                    actLoadRootItems);
        }

        /// <summary>
        /// actGetItems fetches the roots. actSubGetItems is kept for node expansion, but only if no
        /// fetch delegate was stored before. The visible root built here has no Tag.
        /// </summary>
        public void StartItemLoading(string strRootId, DEL_GetItems actGetItems, DEL_GetItems actSubGetItems, string rootItemName, bool isRootItemVisible)
        {
            if (asynTree.Items.Count > 0)
            {
                this.ResetTree();
            }
            bool bWaited = false;
            while (dicItemsExecuting.Count > 0)
            {
                Thread.Sleep(100);
                // Give the other thread a chance to finish.
                bWaited = true;
            }
            if (bWaited)
            {
                Thread.Sleep(100);
            }

            if (_getItems == null)
            {
                _getItems = actSubGetItems;
            }
            if (isRootItemVisible)
            {
                _itemRoot = new TreeViewItem();
                _itemRoot.Header = rootItemName;
            }
            _isRootItemVisible = isRootItemVisible;
            SetCancelState(_itemRoot, false);
            _itemRoot.Items.Clear();
            AsynTreeViewItemProps.SetIsCanceled(_itemRoot, false);
            AsynTreeViewItemProps.SetIsLoaded(_itemRoot, true);
            AsynTreeViewItemProps.SetIsLoading(_itemRoot, true);
            DEL_RootLoader actLoadRootItems = new DEL_RootLoader(LoadRootItems);
            DEL_AddRootItem actAddRootItems = new DEL_AddRootItem(AddRootObject);
            actLoadRootItems.BeginInvoke(strRootId, actGetItems, actAddRootItems, new AsyncCallback(ProcessAsyncLoadRootCallback),
                    actLoadRootItems);
        }
        /// <summary>
        /// Clearing Items removes the placeholder. Setting IsLoaded before the worker starts keeps
        /// a second expansion from starting a duplicate load. The node's Tag is what the fetch
        /// delegate receives.
        /// </summary>
        public void StartItemLoading(TreeViewItem tviSender, DEL_GetItems actGetItems)
        {
            SetCancelState(tviSender, false);
            tviSender.Items.Clear();
            AsynTreeViewItemProps.SetIsCanceled(tviSender, false);
            AsynTreeViewItemProps.SetIsLoaded(tviSender, true);
            AsynTreeViewItemProps.SetIsLoading(tviSender, true);
            DEL_Loader actLoadSubItems = new DEL_Loader(LoadSubItems);
            DEL_AddSubItem actAddSubItems = new DEL_AddSubItem(AddSubItem);
            actLoadSubItems.BeginInvoke(tviSender, tviSender.Tag, actGetItems, actAddSubItems, new AsyncCallback(ProcessAsyncCallback),
                    actLoadSubItems);
        }




        //扩展浏览，用于停止动态生成获取子节点。
        public void ResetTree()
        {
            // Keys are copied to a list so the dictionary is not enumerated while its values are
            // written and while workers remove entries.
            List<TreeViewItem> lstKeySelector = dicItemsExecuting.Select(pair => pair.Key).ToList();
            foreach (TreeViewItem dicKey in lstKeySelector)
            {
                // Only nodes still marked IsLoading are flagged. Their worker checks the flag
                // before each item and stops.
                if (AsynTreeViewItemProps.GetIsLoading(dicKey))
                {
                    AsynTreeViewItemProps.SetIsCanceled(dicKey, true);
                    lock (this.dicItemsExecuting)
                    {
                        // Rechecked under the lock because the worker may have removed the entry
                        // since the snapshot. The indexer would otherwise add it back, and nothing
                        // would remove it, so StartItemLoading's wait loop would never end.
                        if (dicItemsExecuting.ContainsKey(dicKey))
                        {
                            dicItemsExecuting[dicKey] = true;
                        }
                    }
                }
            }
            // Root additions already queued on the Dispatcher compare their captured version with
            // this one and skip themselves. Sub-item additions have no such check.
            _rootLoadVersion++;
            asynTree.Items.Clear();
        }
        /// <summary>
        /// 获取当前选择节点的数据
        /// </summary>
        /// <returns></returns>
        public object GetCurSelItemTag()
        {
            // Null when nothing is selected or the selection is not a TreeViewItem.
            TreeViewItem tvItem = asynTree.SelectedItem as TreeViewItem;
            if (tvItem == null)
            {
                return null;
            }
            else
            {
                // For nodes built here the Tag is MyObject.strTag. For a visible root from the
                // rootObj overload it is rootObj.
                return tvItem.Tag;
            }
        }




        /// <summary>
        /// A null child makes a TreeViewItem show its expander before its children are known.
        /// Loading replaces it through Items.Clear.
        /// </summary>
        private readonly object dummyNode = null;




        //定义变量。
        private DEL_GetItems _getItems;
        //声明该字典是为了释放时不报错。
        private Dictionary<TreeViewItem, bool> dicItemsExecuting = new Dictionary<TreeViewItem, bool>();
        /// <summary>
        /// Cancel and loading key for root loads. When the root is visible, it is also the single
        /// top item that holds every root node.
        /// </summary>
        private TreeViewItem _itemRoot = new TreeViewItem();
        private bool _isRootItemVisible = false;
        // Root additions queued by a load started before the last ResetTree are dropped.
        private int _rootLoadVersion = 0;

        /// <summary>
        /// When true, root items whose isLeaf is not "0" get no placeholder. When false, every root
        /// gets one whatever its isLeaf.
        /// </summary>
        private bool _searchTheme = false;

        /// <summary>
        /// Turns on automatic expansion of the first root and of the first child in AddSubItem.
        /// </summary>
        public bool _expandFirstNode = false;

        /// <summary>
        /// Cleared once the first root has been expanded, so later roots stay collapsed.
        /// </summary>
        private bool _opendRootNode = true;
        private bool _opendChildNode = true;

        /// <summary>
        /// Child count of the most recent LoadSubItems. _childSeq counts AddSubItem calls against
        /// it. Both are shared fields, so overlapping sub loads share them.
        /// </summary>
        private int _childNum = 0;

        private int _childSeq = 0;

        //临时方案
        private TreeViewItem _tempFirstChild = null;





        /// <summary>
        /// 判断子节点是否已经被加载过，已经加载过的话返回false;
        /// </summary>
        /// <param name="tviSender"></param><returns></returns>
        private bool IsItemNotLoaded(TreeViewItem tviSender)
        {
            // A null node counts as loaded, so nothing starts.
            if (tviSender != null)
            {
                return !AsynTreeViewItemProps.GetIsLoaded(tviSender);
            }
            return false;
        }
        /// <summary>
        /// 置节点下是否加载标志。
        /// </summary>
        /// <param name="tviSender"></param>
        /// <param name="isLoaded"></param>
        public void SetItemNotLoaded(TreeViewItem tviSender,bool isLoaded)
        {
            if (tviSender != null)
            {
                // Collapses the node, puts the placeholder back and subscribes OnNode_Expanded, so
                // the next expansion refetches. Repeated subscriptions still start one load,
                // because the first handler marks the node loaded.
                if (!isLoaded)
                {
                    tviSender.IsExpanded = false;
                    tviSender.Items.Clear();
                    tviSender.Items.Add(dummyNode);
                    tviSender.Expanded += OnNode_Expanded;
                }
                AsynTreeViewItemProps.SetIsLoaded(tviSender, isLoaded);
            }
        }
        /// <summary>
        /// 设置取消状态。
        /// </summary>
        /// <param name="tviSender"></param>
        /// <param name="bState"></param>
        public void SetCancelState(TreeViewItem tviSender, bool bState)
        {
            lock (dicItemsExecuting)
            {
                // The indexer adds the key or overwrites its flag.
                dicItemsExecuting[tviSender] = bState;
            }
        }
        /// <summary>
        /// 取得取消状态。
        /// </summary>
        /// <param name="tviSender"></param>
        /// <returns></returns>
        private bool GetCancelState(TreeViewItem tviSender)
        {
            lock (dicItemsExecuting)
            {
                bool bSelected = false;
                // A missing key leaves false, so finished or never-started nodes read as not
                // cancelled.
                dicItemsExecuting.TryGetValue(tviSender, out bSelected);
                return bSelected;
            }
        }
        private void RemoveCancel(TreeViewItem tviSender)
        {
            lock (dicItemsExecuting)
            {
                if (dicItemsExecuting.ContainsKey(tviSender))
                {
                    dicItemsExecuting.Remove(tviSender);
                }
            }
        }
        //恢复成今始状态。
        private void ResetTreeItem(TreeViewItem tviIn, bool bClear)
        {
            // With bClear true (after an exception) the node goes back to a collapsed placeholder
            // state. With false (after a cancel) the children added so far stay. In both cases
            // IsLoaded is reset, so a later expansion reloads it.
            if (bClear)
            {
                tviIn.Items.Clear();
                tviIn.Items.Add(dummyNode);
                tviIn.IsExpanded = false;
            }
            AsynTreeViewItemProps.SetIsLoaded(tviIn, false);
        }
        private void ResetRootTreeItem()
        {
            // Only the loaded flag is reset. The root's items are left as they are.
            AsynTreeViewItemProps.SetIsLoaded(_itemRoot, false);
        }


        /// <summary>
        /// 扩展时触发的事件(异步)
        /// </summary>
        /// <param name="sender"></param><param name="e"></param>
        private void OnNode_Expanded(object sender, RoutedEventArgs e)
        {

            // Expanded bubbles, so a node's handler also sees its descendants' expansions.
            // OriginalSource picks the node actually expanded, and Handled stops ancestors from
            // handling it again.
            if (e.OriginalSource is TreeViewItem tviExpanded)
            {
                if (this.IsItemNotLoaded(tviExpanded))
                {
                    //停止引发路由事件。
                    e.Handled = true;
                    try
                    {
                        StartItemLoading(tviExpanded, _getItems);
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                }
            }
        }


        //添加加载进来的节点的子项。
        public void AddSubItem(TreeViewItem tviParent, MyObject item)
        {
            // Tag gets strTag for the fetch delegate, and DataContext keeps the whole MyObject so
            // RemoveItem can match on strId.
            TreeViewItem tviSub = new TreeViewItem() { Header = item.strName, Tag = item.strTag, DataContext = item };
            // Only the string "0" marks a node with children. Any other value, including null,
            // makes it a leaf without an expander.
            if (item.isLeaf == "0")
            {
                tviSub.Items.Add(dummyNode);
                tviSub.Expanded += OnNode_Expanded;
            }
            if (item.strImage != null)
            {
                AsynTreeViewItemProps.SetItemImageName(tviSub, item.strImage);
            }
            AsynTreeViewItemProps.SetIsLoading(tviSub, false);
            tviParent.Items.Add(tviSub);

            // Example: with three children, the first is stored when _childSeq is 0 and expanded
            // when _childSeq reaches 2. With a single child it is expanded at once. The early
            // return also skips the _childSeq increment.
            if (_expandFirstNode)
            {
                //如果有根节点，且第一节点没有checked,则退出。
                if (asynTree.Items.Count > 1)
                {
                    if (asynTree.SelectedItem != asynTree.Items[0])
                        return;
                }
                if (_childNum == 1)
                {
                    tviSub.IsExpanded = true;
                }
                if (_childSeq == 0)
                {
                    _tempFirstChild = tviSub;
                }
                else if (_childSeq == _childNum - 1)
                {
                    _tempFirstChild.IsExpanded = true;
                }
                _childSeq++;
            }
        }
        /// <summary>
        /// 添加树根对象
        /// </summary> 
        /// <param name="item"></param>
        public void AddRootObject(MyObject item)
        {
            TreeViewItem tviSub = new TreeViewItem() { Header = item.strName, Tag = item.strTag, DataContext = item };
            // Example: with _searchTheme false, an item with isLeaf "1" still gets a placeholder
            // and becomes expandable. With it true, the same item shows as a leaf.
            if (item.isLeaf == "0" || !_searchTheme)
            {
                tviSub.Items.Add(dummyNode);
                tviSub.Expanded += OnNode_Expanded;
            }
            if (item.strImage != null)
            {
                AsynTreeViewItemProps.SetItemImageName(tviSub, item.strImage);
            }
            
            AsynTreeViewItemProps.SetIsLoading(tviSub, false);
            if (_isRootItemVisible)
            {
                // _itemRoot is added lazily with the first root object, and every later root is
                // nested under Items[0].
                if (asynTree.Items.Count == 0)
                {
                    asynTree.Items.Add(_itemRoot);
                }
                TreeViewItem tiNew = asynTree.Items[0] as TreeViewItem;
                tiNew.Items.Add(tviSub);
            }
            else
            {
                asynTree.Items.Add(tviSub);
            }

            if (_expandFirstNode)
            {
                //第一根节点展开
                if (_opendRootNode)
                {
                    tviSub.IsExpanded = true;
                    _opendRootNode = false;
                }
            }

            
        }
        //删除树节点对象
        public void DeleteObject(MyObject item)
        {
            TreeViewItem tviSub = new TreeViewItem() { Header = item.strName, Tag = item.strTag, DataContext = item };

            AsynTreeViewItemProps.SetIsLoading(tviSub, false);

            // An empty tree returns. Otherwise the match is made on strId, not on the node object.
            if (asynTree.Items.Count == 0)
            {
                return;
            }
            else
            {
                RemoveItem(asynTree, item);
            }
        }
        /// <summary>
        /// 删除树节点
        /// </summary>
        /// <param name="asynTree"></param>
        /// <param name="item"></param>
        private void RemoveItem(AiTreeView asynTree,MyObject item)
        {
            // Depth-first. A top-level match is removed and ends the search. A match found inside
            // a subtree ends only that subtree's loop, so the scan goes on through later top-level
            // items. Two null strIds compare equal.
            foreach (TreeViewItem o in asynTree.Items)
            {
                // Items without a MyObject DataContext, such as a visible root, are still searched
                // through.
                if (o.DataContext is MyObject)
                {
                    MyObject itemData = o.DataContext as MyObject;
                    if (itemData.strId == item.strId)
                    {
                        asynTree.Items.Remove(o);
                        return;
                    }
                    this.RemoveItem(o, item);
                }
                else
                {
                    this.RemoveItem(o, item);
                }
              
               
            }
        }
        /// <summary>
        /// 删除树节点
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="item"></param>
        private void RemoveItem(TreeViewItem parent, MyObject item)
        {
            foreach (TreeViewItem o in parent.Items)
            {
                // A null placeholder ends the scan of this level. A node not yet loaded holds only
                // that placeholder.
                if (o == null)
                    return;
                if (o.DataContext is MyObject)
                {
                    MyObject itemData = o.DataContext as MyObject;
                    if (itemData.strId == item.strId)
                    {
                        parent.Items.Remove(o);
                        return;
                    }
                    this.RemoveItem(o, item);
                }
                else
                {
                    continue;
                }
            }
        }

        //自定义数据类型。
        public class MyObject
        {
            /// <summary>
            /// strId is not set here. It must be assigned through its property for DeleteObject to
            /// find the node.
            /// </summary>
            public MyObject(string _strName, object _strTag, string _isLeaf,string _strImage = null,bool isBookId=false)
            {
                strName = _strName;
                strTag = _strTag;
                isLeaf = _isLeaf;
                strImage = _strImage;
                IsBookID = isBookId;
            }
            public string strName
            {
                get; set;
            }
            public object strTag
            {
                get; set;
            }
            /// <summary>
            /// A string, not a bool. "0" means the item can have children.
            /// </summary>
            public string isLeaf
            {
                get; set;
            }
            public string strImage
            {
                get; set;
            }

            public string strId { get; set; }
            public bool IsBookID { get; set; }
        }
        /// <summary>
        /// 载入树根型线程
        /// </summary>
        /// <param name="strID"></param>
        /// <param name="actGetItems"></param>
        /// <param name="actAddRootItem"></param>
        private void LoadRootItems(string strID, DEL_GetItems actGetItems,
                                DEL_AddRootItem actAddRootItem)
        {
            try
            {
                // Version captured before fetching. Each queued addition compares it on the UI
                // thread, so additions from before a ResetTree are ignored.
                int loadVersion = _rootLoadVersion;
                IEnumerable<MyObject> items = actGetItems(strID);
                // ToArray enumerates the sequence once for this check, and the foreach enumerates
                // it again.
                if (items == null||items.ToArray().Length==0)
                {
                    return;
                }
                foreach (var i in items)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(itemDelayInSeconds).Milliseconds);
                    // Read before each item. On cancel the root is marked not loaded and no
                    // further items are queued.
                    if (GetCancelState(_itemRoot))
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                                    new Action(() => ResetRootTreeItem()));
                        break;
                    }
                    // Each item is queued separately. A foreach variable is fresh per iteration,
                    // so each lambda adds its own item.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        if (loadVersion == _rootLoadVersion)
                        {
                            actAddRootItem(i);
                        }
                    }));
                    
                }
                
            }
            catch (Exception e)
            {
                // After queuing the reset, the rethrown exception ends this call. EndInvoke raises
                // it again in ProcessEndRootLoaderInvoke, whose empty catch discards it.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                            new Action(() => ResetRootTreeItem()));

                throw e;
            }
            finally
            {
                // Runs on every exit, including the early return for no items. Removing the entry
                // lets StartItemLoading's wait loop exit, and IsLoading is cleared on the UI
                // thread.
                this.RemoveCancel(_itemRoot);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                            new Action(
                                                () => AsynTreeViewItemProps.SetIsLoading(_itemRoot, false)));
            }
        }



        /// <summary>
        /// 载入节点型线程
        /// </summary>
        /// <param name="tviParent"></param>
        /// <param name="selfItem"></param>
        /// <param name="actGetItems"></param>
        /// <param name="actAddSubItem"></param>
        private void LoadSubItems(TreeViewItem tviParent, object selfItem, DEL_GetItems actGetItems,
                                  DEL_AddSubItem actAddSubItem)
        {
            try
            {
                IEnumerable<MyObject> items = actGetItems(selfItem);
                if (items == null|| items.ToArray().Length==0)
                {
                    return;
                }
                // Count enumerates the sequence again, and the value feeds AddSubItem's
                // first-child expansion.
                _childNum = items.Count();
                _childSeq = 0;
                foreach (var i in items)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(itemDelayInSeconds).Milliseconds);
                    // Reads the flag ResetTree sets for this parent. On cancel, the children added
                    // so far stay and the node is marked not loaded.
                    if (GetCancelState(tviParent))
                    {
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                                    new Action(() => ResetTreeItem(tviParent, false)));
                        break;
                    }
                    // Queues AddSubItem with the parent and the item as arguments.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, actAddSubItem, tviParent, i);
                }
                
            }
            catch (Exception e)
            {
                // After a failure the node goes back to a collapsed placeholder so the user can
                // expand it again.
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                            new Action(() => ResetTreeItem(tviParent, true)));

                throw e;
            }
            finally
            {
                // Same cleanup as the root worker, keyed by this parent.
                this.RemoveCancel(tviParent);
                this.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                                            new Action(
                                                () => AsynTreeViewItemProps.SetIsLoading(tviParent, false)));
            }
        }
        /// <summary>
        /// 调用加载完后执行。(子节点)
        /// </summary>
        /// <param name="iAR"></param>
        private void ProcessAsyncCallback(IAsyncResult iAR)
        {
            // Runs on the worker thread. Both calls are queued at the same priority, so EndInvoke
            // runs before the event is raised.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => ProcessEndInvoke(iAR)));

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => LoadSubItemEvent()));
        }
        private void LoadSubItemEvent()
        {
            // Bubbles from this control, so containers can handle it.
            this.RaiseEvent(new RoutedPropertyChangedEventArgs<AsynTreeView2>(null,
                                                                      null,
                                                                      AfterLoadedSubEvent));
        }
        private void ProcessAsyncLoadRootCallback(IAsyncResult iAR)
        {
            // Same pairing for root loads: EndInvoke first, then AfterLoadedRoot.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => ProcessEndRootLoaderInvoke(iAR)));

            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => LoadRootEvent()));
        }
        private void LoadRootEvent()
        {
            this.RaiseEvent(new RoutedPropertyChangedEventArgs<AsynTreeView2>(null,
                                                                      null,
                                                                      AfterLoadedRootEvent));
        }

        //执行加载完毕的作业。
        private void ProcessEndInvoke(IAsyncResult iAR)
        {
            // EndInvoke completes the async call and rethrows any worker exception, which the
            // empty catch discards. A failed fetch shows only as the reset queued by the worker.
            try
            {
                Debug.WriteLine("执行done");
                // Accepts either loader type, choosing by the delegate stored as AsyncState.
                if (iAR.AsyncState is DEL_Loader)
                {
                    DEL_Loader actLoader = iAR.AsyncState as DEL_Loader;
                    actLoader.EndInvoke(iAR);
                }
                else if (iAR.AsyncState is DEL_RootLoader)
                {
                    DEL_RootLoader actRootLoader = iAR.AsyncState as DEL_RootLoader;
                    actRootLoader.EndInvoke(iAR);
                }
            }
            catch (Exception)
            {

            }
        }
        private void ProcessEndRootLoaderInvoke(IAsyncResult iAR)
        {
            try
            {
                Debug.WriteLine("执行done");
                // Handles only the root loader. Any other AsyncState is ignored.
                if (iAR.AsyncState is DEL_RootLoader)
                {
                    DEL_RootLoader actRootLoader = iAR.AsyncState as DEL_RootLoader;
                    actRootLoader.EndInvoke(iAR);
                }
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
