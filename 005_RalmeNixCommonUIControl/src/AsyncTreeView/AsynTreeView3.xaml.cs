/*
 * Fills a WPF tree in the background. A caller-supplied DEL_GetItems delegate runs on a
 * thread-pool thread through delegate BeginInvoke, and each MyObject it returns is sent back
 * through the Dispatcher, after a 50 ms pause, to become a TreeViewItem. Expandable nodes carry a
 * null placeholder child, and expanding one loads the children for that node's Tag in the same
 * way. dicItemsExecuting is the state the UI thread and the loader threads share: a node has an
 * entry while it is loading, and the entry's value is the cancel flag that loaders check between
 * items. ResetTree sets those flags and bumps _rootLoadVersion, and each root StartItemLoading
 * overload waits until the dictionary is empty before it starts a new load.
 */
namespace RalmeNix.CommonUIControl.AsyncTreeView
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;

    public partial class AsynTreeView3 : UserControl
    {
        /// <summary>
        /// Bubbling routed event raised by the blocking StartItemLoading overload once its root
        /// loader has returned; both its old and new values are null.
        /// </summary>
        public static readonly RoutedEvent AfterLoadedRootEvent = 
            EventManager.RegisterRoutedEvent("AfterLoadedRoot", 
            RoutingStrategy.Bubble, 
            typeof(RoutedPropertyChangedEventHandler<AsynTreeView3>), 
            typeof(AsynTreeView3));

        /// <summary>
        /// Bubbling routed event with the same handler type, exposed through the AddFirstRoot CLR
        /// event below.
        /// </summary>
        public static readonly RoutedEvent AddFirstRootEvent =
            EventManager.RegisterRoutedEvent("AddFirstRoot",
            RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<AsynTreeView3>),
            typeof(AsynTreeView3));

        /// <summary>
        /// Routed-event wrapper: handlers are kept by AddHandler on this element rather than in a
        /// delegate field, so RaiseEvent with the matching RoutedEvent reaches them.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<AsynTreeView3> AfterLoadedRoot
        {
            add { AddHandler(AfterLoadedRootEvent, value); }
            remove { RemoveHandler(AfterLoadedRootEvent, value); }
        }
        public event RoutedPropertyChangedEventHandler<AsynTreeView3> AddFirstRoot
        {
            add { AddHandler(AddFirstRootEvent, value); }
            remove { RemoveHandler(AddFirstRootEvent, value); }
        }

        /// <summary>
        /// Supplies the children of a node. It is called with the root id string for top-level
        /// entries, or with a node's Tag for sub-items. It runs on a thread-pool thread, so an
        /// implementation must not touch UI elements. For root loading, a null or empty result is
        /// treated as a failure.
        /// </summary>
        public delegate IEnumerable<MyObject> DEL_GetItems(object selfItem);
        /// <summary>
        /// Delegate used for every node expansion; each root StartItemLoading call replaces it.
        /// </summary>
        private DEL_GetItems _getItems;

        /// <summary>
        /// Placeholder child: a null entry gives a node an expander arrow before its real children
        /// are known, and StartItemLoading clears it before loading those children.
        /// </summary>
        readonly object dummyNode = null;
        /// <summary>
        /// Per-node load state shared by the UI thread and the loader threads. A key is present
        /// only while that node is loading, and its value is the cancel flag. Writes are done under
        /// a lock on the dictionary itself.
        /// </summary>
        private Dictionary<TreeViewItem, bool> dicItemsExecuting = new Dictionary<TreeViewItem, bool>();

        /// <summary>
        /// Pause before each item is queued; the Milliseconds component of
        /// TimeSpan.FromSeconds(0.05) is 50, so Thread.Sleep gets 50 ms.
        /// </summary>
        private static double itemDelayInSeconds = 0.05;
        /// <summary>
        /// Header node shown as the single top-level item when _isRootItemVisible is true. Whether
        /// it is shown or not, it is also the dictionary key that holds the root load's cancel
        /// flag.
        /// </summary>
        private TreeViewItem _itemRoot = new TreeViewItem();
        private Boolean _isRootItemVisible = false;
        // Root additions queued by a load started before the last ResetTree are dropped.
        private int _rootLoadVersion = 0;
        /// <summary>
        /// When true, AddRootObject gives an expander only to entries whose isLeaf is "0"; when
        /// false, every top-level entry can be expanded.
        /// </summary>
        private Boolean _searchTheme = false;
        /// <summary>
        /// 展开第一个节点
        /// </summary>
        public Boolean _expandFirstNode = false;

        /// <summary>
        /// Lets only the first top-level entry added be expanded automatically; AddRootObject
        /// clears it, and only the overload taking isOpendFirstNode sets it back to true.
        /// </summary>
        private bool _opendRootNode = true;
        private bool _opendChildNode = true;

        /// <summary>
        /// Child count and running index of the most recent LoadSubItems call. They are written on
        /// its loader thread and read by AddSubItem on the UI thread, and all expansions share
        /// them.
        /// </summary>
        private int _childNum = 0;
        private int _childSeq = 0;
        /// <summary>
        /// First child added in the current sub-load; it is expanded when the last child arrives.
        /// </summary>
        private TreeViewItem _tempFirstChild = null;


        /// <summary>
        /// Item description returned by DEL_GetItems. isLeaf is compared as a string: "0" gives the
        /// node a placeholder so it can be expanded, and "1" marks a leaf that the expand-first
        /// logic may select. strTag becomes both the Tag and the DataContext of the node, and that
        /// Tag is what is passed back to DEL_GetItems on expansion.
        /// </summary>
        public class MyObject
        {
            public MyObject(string _strName, object _strTag, string _isLeaf, string _strImage,bool isBookId=false)
            {
                this.strName = _strName;
                this.strTag = _strTag;
                this.isLeaf = _isLeaf;
                this.strImage = _strImage;
                this.IsBookID = isBookId;
            }

            public string strName { get; set; }
            public object strTag { get; set; }
            public string isLeaf { get; set; }
            public string strImage { get; set; }
            /// <summary>
            /// Not set by the constructor and not read in this control.
            /// </summary>
            public string strId { get; set; }

            /// <summary>
            /// 是否是电子书ID和名称
            /// </summary>
            public bool IsBookID { get; set; }
        }


        /// <summary>
        /// 异步调用的方法
        /// </summary>
        private delegate void DEL_AddRootItem(MyObject item);
        /// <summary>
        /// Loader delegates run on the thread pool through BeginInvoke; the add delegates are sent
        /// back to the UI thread through the Dispatcher.
        /// </summary>
        private delegate void DEL_AddSubItem(TreeViewItem tviParent, MyObject item);
        private delegate void DEL_Loader(TreeViewItem tviLoad, object selfItem, DEL_GetItems actGetItems, DEL_AddSubItem actAddSubItem);
        private delegate void DEL_RootLoader(string strID, DEL_GetItems actGetItems,DEL_AddRootItem actAddRootItem);

        public AsynTreeView3()
        {
            InitializeComponent();
        }

        private void AsynTreeView_OnLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 开始树节点的加载,根节点的加载是以strRootId为层级开始
        /// </summary>
        public void StartItemLoading(string strRootId, DEL_GetItems actGetItems, Boolean isThemeSearch)
        {
            // Clearing first raises the cancel flags of running loads, so the loaders stop at
            // their next item and the wait below ends sooner.
            if (asynTree.Items.Count > 0)
            {
                ResetTree();
            }

            bool bReset = false;
            // Blocks the calling thread in 100 ms steps until every loader has run its finally
            // block and removed its entry. Loaders remove their entry without going through the
            // Dispatcher, so the loop can end while this thread sleeps.
            while (dicItemsExecuting.Count > 0)
            {
                Thread.Sleep(100);
                bReset = true;
            }
            //等待线程默认执行完毕


            if (bReset)
            {
                // An extra 100 ms, only when an earlier load had to be waited for.
                Thread.Sleep(100);
            }

            // The delegate supplied here is kept for expanding sub-nodes. Later calls with a
            // different delegate replace it.
            if (_getItems != actGetItems)
            {
                _getItems = actGetItems;
            }

            _searchTheme = isThemeSearch;

            // Registers the root load with a clear cancel flag; the finally block of LoadRootItems
            // removes it. IsLoaded and IsLoading are both true while the root is busy.
            SetCancelState(_itemRoot, false);
            _itemRoot.Items.Clear();
            AsynTreeViewItemProps.SetIsCanceled(_itemRoot, false);
            AsynTreeViewItemProps.SetIsLoaded(_itemRoot, true);
            AsynTreeViewItemProps.SetIsLoading(_itemRoot, true);

            DEL_RootLoader del = new DEL_RootLoader(LoadRootItems);
            DEL_AddRootItem del1 = new DEL_AddRootItem(AddRootObject);

            // Returns at once. AddRootObject is handed to the loader so it can be queued once per
            // item, and the loader delegate is passed as the async state so the callback can call
            // EndInvoke.
            del.BeginInvoke(strRootId, actGetItems, del1, ProcessAsyncLoadRootCallback, del);
        }

        public void StartItemLoading(string strRootId, object rootObj, DEL_GetItems actGetItems, string rootItemName, Boolean isRootItemVisible, Boolean isSearchTheme = false, bool isOpendFirstNode=false)
        {
            if (asynTree.Items.Count > 0)
            {
                ResetTree();
            }

            bool bReset = false;
            while (dicItemsExecuting.Count > 0)
            {
                Thread.Sleep(100);
                bReset = true;
            }
            //等待线程默认执行完毕


            if (bReset)
            {
                Thread.Sleep(100);
            }

            if (_getItems != actGetItems)
            {
                _getItems = actGetItems;
            }

            // A visible root gets a new TreeViewItem carrying the header and Tag. When the root is
            // hidden, the earlier _itemRoot object is kept as the cancel key.
            if (isRootItemVisible)
            {
                _itemRoot = new TreeViewItem();
                _itemRoot.Header = rootItemName;
                _itemRoot.Tag = rootObj;
            }
            _isRootItemVisible = isRootItemVisible;
            _searchTheme = isSearchTheme;
            // When false, the public _expandFirstNode keeps whatever value it had before.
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

            DEL_RootLoader del = new DEL_RootLoader(LoadRootItems);
            DEL_AddRootItem del1 = new DEL_AddRootItem(AddRootObject);

            IAsyncResult result = del.BeginInvoke(strRootId, actGetItems, del1, ProcessAsyncLoadRootCallback, del);

            // Blocks until LoadRootItems returns. The root entries are queued with
            // Dispatcher.BeginInvoke, so when this runs on the UI thread, AfterLoadedRoot handlers
            // run before those queued entries are added to the tree.
            while (!result.IsCompleted) { Thread.Sleep(100); }

            //添加加载完成事件
            var arg = new RoutedPropertyChangedEventArgs<AsynTreeView3>(null, null, AfterLoadedRootEvent);
            RaiseEvent(arg);
        }

        public void StartItemLoading(string strRootId, DEL_GetItems actGetItems, DEL_GetItems actSubGetItems, string rootItemName, Boolean isRootItemVisible)
        {
            if (asynTree.Items.Count > 0)
            {
                ResetTree();
            }

            bool bReset = false;
            while (dicItemsExecuting.Count > 0)
            {
                Thread.Sleep(100);
                bReset = true;
            }
            //等待线程默认执行完毕

            if (bReset)
            {
                Thread.Sleep(100);
            }

            if (_getItems != actSubGetItems)
            {
                // Top-level entries come from actGetItems, while expanded sub-nodes use
                // actSubGetItems.
                _getItems = actSubGetItems;
            }

            // Unlike the overload above, the visible root gets no Tag, and _searchTheme keeps its
            // previous value.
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

            DEL_RootLoader del = new DEL_RootLoader(LoadRootItems);
            DEL_AddRootItem del1 = new DEL_AddRootItem(AddRootObject);

            // Returns as soon as the root loader has started.
            del.BeginInvoke(strRootId, actGetItems, del1, ProcessAsyncLoadRootCallback, del);
        }

        /// <summary>
        /// 开始树节点的加载
        /// </summary>
        /// <param name="tviSender"></param>
        public void StartItemLoading(TreeViewItem tviSender, DEL_GetItems actGetItems)
        {
            // Loads one node without waiting for other loads. Items.Clear removes the placeholder,
            // and setting IsLoaded to true stops later expansions from starting a second load of
            // the same node.
            SetCancelState(tviSender, false);
            tviSender.Items.Clear();
            AsynTreeViewItemProps.SetIsCanceled(tviSender, false);
            AsynTreeViewItemProps.SetIsLoaded(tviSender, true);
            AsynTreeViewItemProps.SetIsLoading(tviSender, true);

            var del = new DEL_Loader(LoadSubItems);
            var del1 = new DEL_AddSubItem(AddSubItem);

            // The node's Tag is what DEL_GetItems receives; ProcessAsyncCallback ends the call on
            // the UI thread.
            del.BeginInvoke(tviSender, tviSender.Tag, actGetItems, del1, ProcessAsyncCallback, del);

        }

        /// <summary>
        /// 重置树的内容，自动取消异步要素并重新初始化
        /// </summary>
        public void ResetTree()
        {
            // The keys are copied first because the loop below writes into the dictionary.
            var lst = this.dicItemsExecuting.Select(pair => pair.Key).ToList();
            foreach (TreeViewItem tviI in lst)
            {
                // Only nodes still marked IsLoading get the cancel flag, which their loaders read
                // before each item.
                if (AsynTreeViewItemProps.GetIsLoading(tviI))
                {
                    AsynTreeViewItemProps.SetIsCanceled(tviI, true);
                    lock (dicItemsExecuting)
                    {
                        // Checked under the lock because the loader may already have removed its
                        // entry. Setting through the indexer would add the entry back, and the
                        // wait loop in StartItemLoading would then never see an empty dictionary.
                        if (dicItemsExecuting.ContainsKey(tviI))
                        {
                            dicItemsExecuting[tviI] = true;
                        }
                    }
                }
            }

            // Root entries already queued on the Dispatcher compare their version with this one
            // and are dropped. Queued sub-items are still added, but to nodes that the Clear below
            // removes from the tree.
            _rootLoadVersion++;
            this.asynTree.Items.Clear();
        }

        /// <summary>
        /// 获得当前所选Item的Tag值
        /// </summary>
        /// <returns></returns>
        public object GetCurSelItemTag()
        {
            // Returns null when nothing is selected. The tree holds TreeViewItem objects directly,
            // so the selection is the node itself.
            var temTviSelected = this.asynTree.SelectedItem as TreeViewItem;
            if (temTviSelected == null) return null;
            return temTviSelected.Tag;
        }

        /// <summary>
        /// 判定本级节点是否需要继续加载
        /// </summary>
        /// <param name="tviSender"></param>
        /// <returns></returns>
        private bool IsItemNotLoaded(TreeViewItem tviSender)
        {
            // A null sender, such as an Expanded event whose source is not a TreeViewItem, counts
            // as loaded, so no load starts.
            if (tviSender != null)
            {
                return !AsynTreeViewItemProps.GetIsLoaded(tviSender);
            }
            return false;
        }

        /// <summary>
        /// Passing false turns the node back into a collapsed, unloaded node with only the
        /// placeholder, so its next expansion reloads it. Passing true only sets the flag.
        /// </summary>
        public void SetItemNotLoaded(TreeViewItem tviSender,bool isLoaded)
        {
            if (tviSender != null)
            {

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
        /// 设置取消标记
        /// </summary>
        /// <param name="tviSender"></param>
        /// <param name="bState"></param>
        public void SetCancelState(TreeViewItem tviSender,bool bState)
        {
            lock (dicItemsExecuting)
            {
                // The indexer adds a missing key, so this call also registers the node as loading.
                dicItemsExecuting[tviSender] = bState;
            }
        }

        private bool GetCancelState(TreeViewItem tviSender)
        {
            lock (dicItemsExecuting)
            {
                bool bRes;
                // A node without an entry reads as not cancelled, because TryGetValue leaves bRes
                // false.
                dicItemsExecuting.TryGetValue(tviSender, out bRes);

                return bRes;
            }
        }

        private void RemoveCancel(TreeViewItem tviSender)
        {
            lock (dicItemsExecuting)
            {
                // Removing the entry is what lets the wait loops in StartItemLoading finish.
                if (dicItemsExecuting.ContainsKey(tviSender))
                {
                    dicItemsExecuting.Remove(tviSender);
                }
            }
        }

        private void ResetTreeItem(TreeViewItem tviIn,bool bClear)
        {
            // With bClear, the node goes back to a collapsed placeholder state; without it, the
            // children added so far stay. In both cases IsLoaded is cleared, so the next expansion
            // reloads the node.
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
            // Clears only the loaded flag; the root's children are left as they are.
            AsynTreeViewItemProps.SetIsLoaded(this._itemRoot, false);
        }

        private void OnNode_Expanded(object sender, RoutedEventArgs e)
        {

            // Expanded bubbles, and this handler is attached to many nodes, so OriginalSource
            // names the node that actually expanded. A parent that receives a child's event finds
            // the child loaded and does nothing.
            var tviSender = e.OriginalSource as TreeViewItem;
            if (IsItemNotLoaded(tviSender))
            {
                // Marking the event handled keeps ancestor handlers from seeing it once a load has
                // started.
                e.Handled = true;
                try
                {
                    StartItemLoading(tviSender, _getItems);
                }
                catch(Exception ex)
                {
                    throw ex;
                }
                
            }
        }

        /// <summary>
        /// 添加子节点
        /// </summary>
        /// <param name="tviParent"></param>
        /// <param name="item"></param>
        private void AddSubItem(TreeViewItem tviParent, MyObject item)
        {
            // Tag carries strTag. The string header set here is then replaced by a TextBlock with
            // the same text.
            var newTreeItem = new TreeViewItem() { Header = item.strName, Tag = item.strTag };
            TextBlock textItem = new TextBlock();
            textItem.Text = item.strName;
            newTreeItem.Header = textItem;

            newTreeItem.DataContext = item.strTag;
            if (item.isLeaf == "0")
            {
                newTreeItem.Items.Add(dummyNode);
                newTreeItem.Expanded += OnNode_Expanded;
            }
            if (item.strImage != null)
            {
                AsynTreeViewItemProps.SetItemImageName(newTreeItem, item.strImage);
            }
            AsynTreeViewItemProps.SetIsLoading(newTreeItem, false);
            tviParent.Items.Add(newTreeItem);


            //导学
            if (_expandFirstNode)
            {
                // With more than one top-level item, this logic applies only while the first
                // top-level item is selected. The new node has already been added either way.
                if (asynTree.Items.Count > 1)
                {
                    if (asynTree.SelectedItem != asynTree.Items[0]) return;
                }
                // Trace with three children: index 0 is stored as _tempFirstChild and selected if
                // it is a leaf; index 1 does nothing; index 2 equals _childNum - 1, so it expands
                // _tempFirstChild and selects it if this last child is a leaf. With a single
                // child, that child is expanded at once.
                if (_childNum == 1)
                {
                    newTreeItem.IsExpanded = true;
                }
                if (_childSeq == 0)
                {
                    _tempFirstChild = newTreeItem;
                    if (item.isLeaf == "1")
                    {
                        _tempFirstChild.IsSelected = true;
                    }
                }
                else if ((_childSeq == (_childNum - 1)))
                {
                    _tempFirstChild.IsExpanded = true;
                    if (item.isLeaf == "1")
                    {
                        _tempFirstChild.IsSelected = true;
                    }
                }
                _childSeq++;
            }

        }

        /// <summary>
        /// 添加根节点
        /// </summary>
        /// <param name="item"></param>
        private void AddRootObject(MyObject item)
        {
            var newTreeItem = new TreeViewItem();
            newTreeItem.Header = item.strName;
            newTreeItem.Tag = item.strTag;

            newTreeItem.DataContext = item.strTag;

            // Outside search mode every top-level entry can be expanded; in search mode, only
            // entries with isLeaf "0" can.
            if (item.isLeaf == "0" || !_searchTheme)
            {
                newTreeItem.Items.Add(dummyNode);
                newTreeItem.Expanded += OnNode_Expanded;
            }
            if (item.strImage != null)
            {
                AsynTreeViewItemProps.SetItemImageName(newTreeItem, item.strImage);
            }
            AsynTreeViewItemProps.SetIsLoading(newTreeItem, false);
            if (_isRootItemVisible)
            {
                //增加Item根节点
                if (asynTree.Items.Count == 0)
                {
                    // The first entry added puts _itemRoot into the tree, and each entry then goes
                    // under asynTree.Items[0].
                    asynTree.Items.Add(_itemRoot);
                }
                TreeViewItem itemParent = asynTree.Items[0] as TreeViewItem;
                itemParent.Items.Add(newTreeItem);
            }
            else
            {
                asynTree.Items.Add(newTreeItem);
            }


            if (_expandFirstNode)
            {
                if (_opendRootNode)
                {
                    // Expanding this entry fires OnNode_Expanded, which starts loading its
                    // children. Clearing the flag keeps later entries collapsed.
                    newTreeItem.IsExpanded = true;
                    _opendRootNode = false;
                }
            }
        }

        /// <summary>
        /// 加载根节点内容到树中
        /// </summary>
        /// <param name="strID"></param>
        /// <param name="actGetItems"></param>
        /// <param name="actAddRootItem"></param>
        private  void LoadRootItems(string strID,  DEL_GetItems actGetItems, DEL_AddRootItem actAddRootItem)
        {
            
            try
            {
                // Captured before fetching, so entries queued by this run can be told apart from
                // those of a run started after ResetTree.
                int loadVersion = _rootLoadVersion;
                var temItems = actGetItems(strID);
                // The sequence is enumerated here for the emptiness test and again by the foreach.
                // A null or empty result goes to the throw below.
                if (temItems != null && temItems.ToArray().Length > 0)
                {
                    foreach (MyObject item in temItems)
                    {
                        // Pauses 50 ms, then checks the root's cancel flag before each item is
                        // queued.
                        Thread.Sleep(TimeSpan.FromSeconds(itemDelayInSeconds).Milliseconds);
                        if (GetCancelState(_itemRoot))
                        {
                            // Entries already queued are dropped by the version check. Only the
                            // loaded flag is cleared here, so loading can start again.
                            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => ResetRootTreeItem()));
                            break;
                        }
                        // Each iteration has its own item variable, so each queued action adds its
                        // own entry. Normal-priority operations run in the order they were queued,
                        // so entries keep the source order.
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                        {
                            if (loadVersion == _rootLoadVersion)
                            {
                                actAddRootItem(item);
                            }
                        }));
                    }
                }
                else
                {

                    // An empty result is reported as an exception, which reaches EndInvoke in
                    // ProcessEndRootLoaderInvoke.
                    Exception ex = new Exception("AsynTreeView can't get items!");
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                {

                    // Clears the root's loaded flag on the UI thread before the exception is
                    // thrown on to EndInvoke.
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => ResetRootTreeItem()));

                }
                throw ex;
            }
            finally
            {
                // Runs on success, cancellation or failure. Removing the entry lets waiting
                // StartItemLoading calls go on, and IsLoading is queued because it must be set on
                // the UI thread.
                RemoveCancel(_itemRoot);
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => AsynTreeViewItemProps.SetIsLoading(_itemRoot, false)));
            }
        }

        /// <summary>
        /// 加载子节点内容到子集中
        /// </summary>
        /// <param name="tviParent"></param>
        /// <param name="selfItem"></param>
        /// <param name="actGetItems"></param>
        /// <param name="actAddSubItem"></param>
        private void LoadSubItems(TreeViewItem tviParent,object selfItem, DEL_GetItems actGetItems, DEL_AddSubItem actAddSubItem)
        {
            
            try
            {
                // Unlike the root loader, a null or empty result just leaves the node without
                // children.
                var temItems = actGetItems(selfItem);
                if (temItems != null)
                {
                    MyObject[] arr = temItems.ToArray();
                    if(arr.Length>0)
                    {
                        // Count() enumerates the sequence once more. With 4 items, _childNum is 4
                        // and AddSubItem sees _childSeq go from 0 to 3.
                        _childNum = temItems.Count();
                        _childSeq = 0;
                        foreach (MyObject item in temItems)
                        {
                            Thread.Sleep(TimeSpan.FromSeconds(itemDelayInSeconds).Milliseconds);
                            if (GetCancelState(tviParent))
                            {
                                // Keeps the children already added but clears IsLoaded, so the
                                // next expansion starts over; StartItemLoading clears the node
                                // first.
                                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => ResetTreeItem(tviParent,false)));
                                break;
                            }
                            // Passes tviParent and item as the two arguments of AddSubItem.
                            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, actAddSubItem, tviParent, new object[] { item });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                {
                    // On failure the node goes back to a collapsed placeholder state, and the
                    // exception is thrown on to EndInvoke.
                    this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => ResetTreeItem(tviParent, true)));
                }
                throw ex;
            }
            finally
            {
                // Removing the entry unblocks waiting root loads; IsLoading is cleared on the UI
                // thread.
                RemoveCancel(tviParent);
                this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => AsynTreeViewItemProps.SetIsLoading(tviParent, false)));
            }

        }
        /// <summary>
        /// Runs on a pool thread when LoadSubItems returns, and moves EndInvoke to the UI thread.
        /// </summary>
        private void ProcessAsyncCallback(IAsyncResult iAR)
        {
            //处理子节点的结束异步方法
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => ProcessEndInvoke(iAR)));
        }

        private void ProcessAsyncLoadRootCallback(IAsyncResult iAR)
        {
            //处理根节点的结束异步方法
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() => ProcessEndRootLoaderInvoke(iAR)));
        }

        /// <summary>
        /// AsyncState is the loader delegate passed as the last BeginInvoke argument. EndInvoke
        /// throws again any exception the loader threw, and the empty catch discards it.
        /// </summary>
        private void ProcessEndInvoke(IAsyncResult iAR)
        {
            try
            {
                if (iAR.AsyncState is DEL_Loader)
                {
                    var s = iAR.AsyncState as DEL_Loader;
                    s.EndInvoke(iAR);
                }
                else if (iAR.AsyncState is DEL_RootLoader)
                {
                    var s = iAR.AsyncState as DEL_RootLoader;
                    s.EndInvoke(iAR);
                }
            }
            catch(Exception)
            {

            }
        }

        /// <summary>
        /// Same as ProcessEndInvoke, but only for the root loader, whose empty-result exception is
        /// discarded here.
        /// </summary>
        private void ProcessEndRootLoaderInvoke(IAsyncResult iAR)
        {
            try
            {
                if (iAR.AsyncState is DEL_RootLoader)
                {
                    var s = iAR.AsyncState as DEL_RootLoader;
                    s.EndInvoke(iAR);
                }
            }
            catch(Exception)
            {

            }
        }
    }
}
