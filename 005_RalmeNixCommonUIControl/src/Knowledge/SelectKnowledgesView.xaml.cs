/*
 * A popup control for picking knowledge points from a tree into a selection list. The tree loads
 * lazily through GetChildKnowledge, one level per node. A search word instead builds a fixed tree
 * that keeps each leaf whose name contains the word, found by walking up the parents from that
 * leaf. Double-click or the add button copies a leaf into SelectedListView, skipping duplicates.
 * Save copies the list into Knownledgelist, StrIDs and StrNames, sets BSave and closes the popup,
 * so callers read those properties after it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using AddinService.Interface.BusinessCommon;
using AddinService.Model.Knowledge;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.Language;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CommonUIControl.Knowledge
{
    /// <summary>
    /// SelectKnowledgesView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectKnowledgesView : UserControl
    {
        /// <summary>
        /// The subject id is stored once and passed to every knowledge service query. An empty
        /// value makes the tree load from "0" without a root model node.
        /// </summary>
        public SelectKnowledgesView(String subjectId = "")
        {
            InitializeComponent();
            _currentSubjectId = subjectId;//加载的课程节点知识点或聚焦知识点
            _knowledgeService = BusinessLaunchCommonFactory.GetInstance().GetKnowledgeService();
        }
        public bool BSave { get; set; }
        /// <summary>
        /// Save sets this to the selected names joined with ';' (for example "A;B"), and Clear sets
        /// it to empty.
        /// </summary>
        public string StrNames { get; set; }//通过名称分隔符@传递给外部控件
        public List<string> StrIDs
        {
            get { return _strIDs; }
            set { _strIDs = value; }
        }
        /// <summary>
        /// Setting this replaces the selection list's items with the given entries; null just
        /// empties the list. Save clears and refills this same list object.
        /// </summary>
        public List<KnowledgeDBInfo> Knownledgelist
        {
            get { return _knownledgelist; }
            set
            {
                _knownledgelist = value;
                SelectedListView.Items.Clear();
                if (_knownledgelist != null)
                {
                    foreach (var k in _knownledgelist)
                    {
                        SelectedListView.Items.Add(k);
                    }
                }
            }
        }
        /// <summary>
        /// 为知识点搜索功能而增加
        /// </summary>
        public List<KnowledgeDBInfo> CertainSubjectKnowledgeInformationList
        {
            // Created lazily so the Find calls in RecuFindFather never see null. BuildSearchTree
            // replaces it with all knowledge points of the subject.
            get { return _certainSubjectKnowledgeInformationList ?? (_certainSubjectKnowledgeInformationList = new List<KnowledgeDBInfo>()); }
            set { _certainSubjectKnowledgeInformationList = value; }
        }

        private readonly string _currentSubjectId;
        private readonly IKnowledgeService _knowledgeService;
        private List<string> _strIDs = new List<string>();
        private List<KnowledgeDBInfo> _knownledgelist = new List<KnowledgeDBInfo>();

        private List<KnowledgeDBInfo> _certainSubjectKnowledgeInformationList;
        private String _searchWord = "";
        /// <summary>
        /// Holds the search-tree nodes kept so far, starting with the root. RecuFindFather looks up
        /// parents here by KnowledgeId before it creates new ones.
        /// </summary>
        private List<TreeViewItem> searchedTreeItems = new List<TreeViewItem>();

        /// <summary>
        /// Restarts lazy loading from id "0". With a subject id, a root model labelled with the
        /// localized text is passed in; without one, loading starts straight from "0".
        /// </summary>
        private void InitKnownledgeTree()
        {
            var tn1 = new TreeViewItem();
            var model = new KnowledgeDBInfo { KnowledgeId = "0", KnowledgeName = LanguageFactory.LanguageKeys.CommonUIControl_KnowledgeNoDot, IsLeaf = "0", SubjectId = _currentSubjectId };
            tn1.Header = model.KnowledgeName;
            tn1.Tag = model;
            if (string.IsNullOrEmpty(_currentSubjectId))
            {
                KnownledgeTreeView.StartItemLoading("0", GetChildKnowledge, true);
            }
            else
            {
                KnownledgeTreeView.StartItemLoading("0", model, GetChildKnowledge, LanguageFactory.LanguageKeys.CommonUIControl_KnowledgeNoDot, true, false, false);
            }
        }

        //加载知识点树
        public IEnumerable<CommonUIControl.AsyncTreeView.AsynTreeView2.MyObject> GetChildKnowledge(object itemSelf)
        {
            if (itemSelf != null)
            {
                string id = "";
                // A string item stands for the root, so top-level points are queried with id "0".
                // A KnowledgeDBInfo queries its own children, and any other object queries with an
                // empty id.
                if (itemSelf is string)
                {
                    id = "0";
                }
                else
                {
                    var knowledge = itemSelf as KnowledgeDBInfo;
                    if (knowledge != null) id = knowledge.KnowledgeId;
                }

                var ds = _knowledgeService.GetKnowledgeInfos(id, _currentSubjectId);
                if (ds.Any())
                {
                    return (from o in ds select new RalmeNix.CommonUIControl.AsyncTreeView.AsynTreeView2.MyObject(o.KnowledgeName, o, o.IsLeaf));

                }
            }
            // Returns null, not an empty sequence, when itemSelf is null or no children are found.
            return null;
        }

        /// <summary>
        /// Walks from a node up through ParentKnowledgeId. isContainKey tells whether this node or
        /// anything below it contains the search word, and only then is the node kept and hung
        /// under its parent. A parent already in searchedTreeItems ends the walk. Otherwise a new
        /// parent node is built from CertainSubjectKnowledgeInformationList, and the walk recurses
        /// with the flag widened by the parent's own match. A parent missing from that list ends
        /// the walk.
        /// </summary>
        private void RecuFindFather(TreeViewItem curItem, bool isContainKey)//isContainKey判断是否有相关知识点
        {
            if (isContainKey)//把子树根节点存入 
            {
                searchedTreeItems.Add(curItem);//把最后一个子树根节点存进去
            }//此时树上只有一个节点就是本curItem，如果后面找到符合条件的，就把本节点以树的形式添加进去，否则清空searchTree即可
            var tag = curItem.Tag as KnowledgeDBInfo;
            if (null == tag) return;
            string fatherId = tag.ParentKnowledgeId;
            // The search root has KnowledgeId "0", so a point whose ParentKnowledgeId is "0"
            // attaches to it here.
            var fatherNode = searchedTreeItems.Find(o => ((KnowledgeDBInfo)o.Tag).KnowledgeId == fatherId);//先在树上找
            if (null == fatherNode)//在外部找
            {
                var fNode = CertainSubjectKnowledgeInformationList.Find(o => o.KnowledgeId == fatherId);//在外部知识点中找
                if (null == fNode)//为空表示已经到了最顶层父节点
                {
                    //知识点找不到父节点
                    return;
                }
                var fatherTreeViewItem = new TreeViewItem { Header = fNode.KnowledgeName, Tag = fNode };
                var isCurContainKey = fNode.KnowledgeName.Contains(_searchWord);//判断是否含有关键词
                if (isContainKey)
                {
                    fatherTreeViewItem.Items.Add(curItem);
                    fatherTreeViewItem.IsExpanded = true;//顺便讲对的那条枝的父节点展开
                }
                if (isCurContainKey)
                {
                    KnownledgeTreeView.SetItemNotLoaded(fatherTreeViewItem, false);//将children为1的TreeViewItem的Tag设置为true
                }//修改这个是因为在异步加载树中，展开节点是要用到Click事件，而在此处手动添加节点是并没有添加click事件的，需要setitemnotload方法添加
                // Example: leaf "a" matches and its parent "b" does not. "b" gets "a" as a child
                // and is expanded, and the recursion passes true, so "b" is stored in
                // searchedTreeItems on the next call.
                RecuFindFather(fatherTreeViewItem, isContainKey || isCurContainKey);
            }
            else//此时fatherNode存在并且不为空，在树上找到
            {
                TreeViewItem tagFirst = null;
                if (fatherNode.Items.Count > 0)
                {
                    tagFirst = fatherNode.Items[0] as TreeViewItem;
                }
                // A first child whose Tag prints as "*" causes all of the parent's existing
                // children to be cleared before the real ones are added.
                if (null != tagFirst && null != tagFirst.Tag && tagFirst.Tag.ToString() == "*")//把不满足条件的节点刷掉
                {
                    fatherNode.Items.Clear();
                }
                var tag2 = fatherNode.Tag as KnowledgeDBInfo;
                if (null != tag2)
                {
                    // A matching child is attached only when the parent's own name lacks the
                    // search word. The non-short-circuit & evaluates both sides.
                    if (!tag2.KnowledgeName.Contains(_searchWord) & isContainKey)
                    {
                        fatherNode.Items.Add(curItem);
                    }
                }
                return;
            }
        }

        /// <summary>
        /// Builds a filtered tree for the current search text, and an empty search goes back to the
        /// lazy tree. Otherwise it loads all points of the subject, resets the tree, adds a root
        /// node "0" and walks up from every leaf, meaning every point with IsLeaf "1".
        /// </summary>
        private void BuildSearchTree()//从数据库拿到本课程所有知识点          
        {
            _searchWord = txtSearch.Text.Trim();
            if (string.IsNullOrEmpty(_searchWord))
            {
                InitKnownledgeTree();
                return;
            }
            //加载整个课程的知识点
            CertainSubjectKnowledgeInformationList = _knowledgeService.GetKnowledgeInfos(string.Empty, _currentSubjectId);
            //重置树
            KnownledgeTreeView.ResetTree();
            var tn1 = new TreeViewItem();
            var model = new KnowledgeDBInfo { KnowledgeId = "0", KnowledgeName = LanguageFactory.LanguageKeys.CommonUIControl_KnowledgeNoDot, IsLeaf = "0", SubjectId = _currentSubjectId };
            tn1.Header = model.KnowledgeName;
            tn1.Tag = model;
            tn1.IsExpanded = true;
            KnownledgeTreeView.asynTree.Items.Add(tn1);
            //清楚树
            searchedTreeItems.Clear();
            // The root goes into searchedTreeItems first so that parent lookups can reach it.
            searchedTreeItems.Add(tn1);
            var leafKnowledgeList = CertainSubjectKnowledgeInformationList.Where(o => o.IsLeaf == "1");//本课程所有叶子节点
            foreach (var leafKnowledge in leafKnowledgeList)
            {
                var isContainKey = leafKnowledge.KnowledgeName.Contains(_searchWord);
                var item = new TreeViewItem();
                item.Header = leafKnowledge.KnowledgeName;
                item.Tag = leafKnowledge;
                //向上寻根
                RecuFindFather(item, isContainKey);
            }
        }

        private void SelectKnowledgesView_OnLoaded(object sender, RoutedEventArgs e)
        {
            InitKnownledgeTree();
        }

        private void KnownledgeTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // The comma-separated family list makes WPF use the second font when the first is
            // unavailable.
            KnownledgeTreeView.FontFamily = new FontFamily("微软雅黑,宋体");
        }

        private void SelectedListView_Loaded(object sender, RoutedEventArgs e)
        {
            SelectedListView.FontFamily = new FontFamily("微软雅黑,宋体");
        }

        /// <summary>
        /// 左侧树形结构，双击添加！
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void KnownledgeTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var mp = e.GetPosition(KnownledgeTreeView);
            var re = KnownledgeTreeView.InputHitTest(mp) as FrameworkElement;
            // The double-click goes on only when no element is hit or the hit element's
            // DataContext is a string.
            if (re != null && !(re.DataContext is string)) return;

            var db = KnownledgeTreeView.GetCurSelItemTag() as KnowledgeDBInfo;
            // Only leaves are added: items with IsLeaf "0", the root "0" and non-knowledge tags
            // are ignored.
            if (db == null || db.IsLeaf == "0")
            {
                return;//表示知识点未对应内容
            }
            else
            {
                if (db.KnowledgeId == "0")
                {
                    return;
                }
                // A copy holding only the parent id, id and name goes into the list, not the
                // tree's own object.
                var kd = new KnowledgeDBInfo { ParentKnowledgeId = db.ParentKnowledgeId, KnowledgeId = db.KnowledgeId, KnowledgeName = db.KnowledgeName };

                //存在则 返回
                if (SelectedListView.Items.Cast<object>().Select(o => o as KnowledgeDBInfo).Any(item => item != null && item.KnowledgeId == kd.KnowledgeId))
                {
                    return;
                }

                SelectedListView.Items.Add(kd);
            }
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            // Clear empties StrIDs and StrNames but leaves Knownledgelist and BSave alone; only
            // Save rebuilds them.
            StrIDs.Clear();
            StrNames = "";
            SelectedListView.Items.Clear();
        }

        private void QuitButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing here leaves BSave unchanged, so a caller that checks it can tell a cancel
            // from a save.
            AiPopupWin.Close();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            // Knownledgelist is cleared and refilled in place, so a list passed in through the
            // setter is changed by Save.
            if (_knownledgelist == null) _knownledgelist = new List<KnowledgeDBInfo>();
            Knownledgelist.Clear();
            StrIDs.Clear();
            StrNames = "";
            var sb = new StringBuilder();
            foreach (var o in SelectedListView.Items)
            {
                var ks = (KnowledgeDBInfo)o;
                if (ks != null)
                {
                    sb.Append(ks.KnowledgeName + ";");
                    StrIDs.Add(ks.KnowledgeId);
                    Knownledgelist.Add(ks);
                }
            }
            if (sb.Length > 0)
            {
                // The trailing separator is trimmed, so "A;B;" becomes "A;B".
                StrNames = sb.ToString().Trim(new[] { ';' });
            }

            BSave = true;
            AiPopupWin.Close();
        }

        private void BtnAdd_OnClick(object sender, RoutedEventArgs e)
        {
            var selectedItem = (TreeViewItem) KnownledgeTreeView.asynTree.SelectedItem;
            // Only a selected item with no child items can be added. The root "0" shows a prompt
            // instead.
            if (selectedItem == null || selectedItem.Items.Count > 0)
                return;
            //获取tag
            var db = selectedItem.Tag as KnowledgeDBInfo;
            if (null == db) return;
            if (db.KnowledgeId=="0")
            {
                MsgBoxService.ShowPopupMsg(LanguageFactory.LanguageKeys.CommonUIControl_NotSelectRootNode,
                    GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
                return;
            }
            var kd = new KnowledgeDBInfo { ParentKnowledgeId = db.ParentKnowledgeId, KnowledgeId = db.KnowledgeId, KnowledgeName = db.KnowledgeName };

            //存在则 返回
            foreach (var o in SelectedListView.Items)
            {
                var  item = (KnowledgeDBInfo) o;
                if (item.KnowledgeId == kd.KnowledgeId)
                {
                    return;
                }
            }

                SelectedListView.Items.Add(kd);
        }

        private void BtnDeleteSelected_OnClick(object sender, RoutedEventArgs e)
        {
            // Loops backwards because removing an entry from Items also drops it from
            // SelectedItems, which would shift the later indexes.
            for (var i = SelectedListView.SelectedItems.Count - 1; i >= 0; i--)
            {
                var asahUserInfo = SelectedListView.SelectedItems[i] as KnowledgeDBInfo;
              SelectedListView.Items.Remove(asahUserInfo);
            }
        }

        private void SelectedListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SelectedListView.SelectedItem == null) return;
            var mp = e.GetPosition(SelectedListView);
            var re = SelectedListView.InputHitTest(mp) as FrameworkElement;
            if (re != null)
            {
                // An item is removed only when the hit element is bound to a knowledge point, so
                // double-clicks on empty space do nothing.
                if (re.DataContext is KnowledgeDBInfo) SelectedListView.Items.Remove(SelectedListView.SelectedItem);
            }
        }

        private void BtnQuery_OnClick(object sender, RoutedEventArgs e)
        {
            var curSearchWord = txtSearch.Text.Trim();
            // Searching again for the same word does nothing. A changed word, including an empty
            // one, rebuilds the tree.
            if (curSearchWord.Equals(_searchWord))
            {
                return;
            }
            BuildSearchTree();
        }
    }
}
