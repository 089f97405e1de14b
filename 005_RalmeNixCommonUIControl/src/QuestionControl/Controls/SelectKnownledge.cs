/*
 * Lets a user pick leaf knowledge points from a tree built from an XML file and collect them in a
 * list for the caller to read back. The XML root is loaded once per type and parsed into a static
 * list that all instances share. On Loaded, the tree view loads children on demand through
 * GetChildKnowledge. Typing in the search box rebuilds the tree from the matching leaves and their
 * ancestors through BuildSearchTree and RecuFindFather. Double-clicks and the add buttons copy
 * leaves into SelectedListView without duplicates, and Save copies that list into Knownledgelist,
 * StrIDs and StrNames, sets BSave and closes the popup.
 */
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.AsyncTreeView;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Question.QuestionManager.GetAllKnowledgeInformationList;
using RalmeNix.UIResources.Controls;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
namespace RalmeNix.CommonUIControl.QuestionControl.Controls {
  public partial class SelectKnownledge : UserControl {
    /// <summary>
    /// Resolved once, when the type is first used; _root is loaded from this path during the same
    /// static initialization.
    /// </summary>
    private static readonly string DataUrl = BusinessLaunchCommonFactory.GetInstance().GetKnowledgeService().GetKnowledgePath();
    /// <summary>
    /// Static cache shared by every instance, filled by the AllKnowledgeInformationList getter on
    /// first use.
    /// </summary>
    private static List<KnowledgeInformationList> _allKnowledgeInformationList = new List<KnowledgeInformationList>();
    private List<string> _strIDs = new List<string>();
    /// <summary>
    /// Holds the caller's list by reference once Knownledgelist is set, so the Clear and Add calls
    /// in SaveButton_Click change that same list.
    /// </summary>
    private List<MyKnownledge> _knownledgelist = new List<MyKnownledge>();
    private List<KnowledgeInformationList> _certainSubjectKnowledgeInformationList;
    private List<KnowledgeInformationList> _line;
    private string _txt = "";
    private readonly string _subjectId = "";
    /// <summary>
    /// Filled by SearchItem with one ancestor chain per matching leaf; each chain runs from the
    /// leaf up to its topmost ancestor.
    /// </summary>
    private readonly List<List<KnowledgeInformationList>> _lineLists = new List<List<KnowledgeInformationList>>();
    private List<KnowledgeInformationList> _list = new List<KnowledgeInformationList>();
    /// <summary>
    /// Nodes already placed in the search tree, seeded with the root, which RecuFindFather searches
    /// to find a node's existing parent.
    /// </summary>
    private List<TreeViewItem> searchedTreeItems = new List<TreeViewItem>();
    private bool isSearch = false;
    private static XElement _root = XElement.Load(DataUrl);
    public bool BSave {
      get;
      set;
    }
    public string StrNames {
      get;
      set;
    }
    public List<string> StrIDs {
      get {
        return this._strIDs;
      }
      set {
        this._strIDs = value;
      }
    }
    /// <summary>
    /// Setting this replaces the items in SelectedListView with the given entries; a null value
    /// leaves the list view empty.
    /// </summary>
    public List<MyKnownledge> Knownledgelist {
      get {
        return this._knownledgelist;
      }
      set {
        this._knownledgelist = value;
        this.SelectedListView.Items.Clear();
        if (this._knownledgelist == null)
          return;
        foreach (MyKnownledge y in this._knownledgelist) {
          MyKnownledge item = y;
          this.SelectedListView.Items.Add(item);
        }
      }
    }
    public static List<KnowledgeInformationList> AllKnowledgeInformationList {
      get {
        // The parse runs only while the cache is empty, so an XML file with no knowledgelist
        // elements is parsed again on each access. Each element must contain all five child
        // elements, because Element returns null for a missing one and reading .Value then throws.
        if (SelectKnownledge._allKnowledgeInformationList.Count == 0) {
          IEnumerable<KnowledgeInformationList> source = ((IEnumerable<XElement>)SelectKnownledge._root.Elements((XName)"knowledgelist")).Select<XElement, KnowledgeInformationList>(n => new KnowledgeInformationList() {
            parentknowledgeid = n.Element((XName)"parentknowledgeid").Value,
            knowledgeid = n.Element((XName)"knowledgeid").Value,
            name = n.Element((XName)"name").Value,
            isleaf = n.Element((XName)"isleaf").Value,
            subjectid = n.Element((XName)"subjectid").Value
          });
          SelectKnownledge._allKnowledgeInformationList = source.ToList<KnowledgeInformationList>();
        }
        return SelectKnownledge._allKnowledgeInformationList;
      }
    }
    /// <summary>
    /// Lazily creates an empty list so that callers never get null.
    /// </summary>
    public List<KnowledgeInformationList> CertainSubjectKnowledgeInformationList {
      get {
        return this._certainSubjectKnowledgeInformationList ?? (this._certainSubjectKnowledgeInformationList = new List<KnowledgeInformationList>());
      }
      set {
        this._certainSubjectKnowledgeInformationList = value;
      }
    }
    public SelectKnownledge() {
      this.InitializeComponent();
      this.Loaded += new RoutedEventHandler(this.SelectKnownledge_Loaded);
    }
    private void SelectKnownledge_Loaded(object sender, RoutedEventArgs e) {
      this.InitKnownledgeTree();
    }
    /// <summary>
    /// A non-empty subject id limits the tree and the search to entries with that subjectid.
    /// </summary>
    public SelectKnownledge(string subjectid) {
      this.InitializeComponent();
      this._subjectId = subjectid;
      this.Loaded += new RoutedEventHandler(this.SelectKnownledge_Loaded);
    }
    /// <summary>
    /// The root node has id "0", which is the parentknowledgeid of the top-level entries.
    /// </summary>
    private void InitKnownledgeTree() {
      TreeViewItem obj = new TreeViewItem();
      KnowledgeInformationList data = new KnowledgeInformationList() {
        knowledgeid = "0",
        name = LanguageFactory.GetStringByKey("GlobalLanguage_Knowledge"),
        isleaf = "0",
        subjectid = this._subjectId
      };
      obj.Header = data.name;
      obj.Tag = data;
      // Without a subject, the root item passed to the loader is the string "0"; with a subject,
      // it is the root record. GetChildKnowledge turns both into parent id "0".
      if (string.IsNullOrEmpty(this._subjectId))
        this.KnownledgeTreeView.StartItemLoading("0", new AsynTreeView2.DEL_GetItems(this.GetChildKnowledge), true);
      else
        this.KnownledgeTreeView.StartItemLoading("0", data, new AsynTreeView2.DEL_GetItems(this.GetChildKnowledge), LanguageFactory.GetStringByKey("GlobalLanguage_Knowledge"), true, false, false);
    }
    /// <summary>
    /// Builds a root tagged with the string "0". When there is no subject, the root gets a "*"
    /// child as a placeholder so it shows an expander.
    /// </summary>
    private void SearchKnownledgeTree() {
      this.KnownledgeTreeView.ResetTree();
      TreeViewItem treeViewItem1 = new TreeViewItem() {
        Header = "*",
        Tag = "*"
      };
      TreeViewItem treeViewItem2 = new TreeViewItem() {
        Header = LanguageFactory.GetStringByKey("GlobalLanguage_Knowledge"),
        Tag = "0"
      };
      if (this._subjectId == "")
        treeViewItem2.Items.Add(treeViewItem1);
      this.KnownledgeTreeView.asynTree.Items.Add(treeViewItem2);
    }
    /// <summary>
    /// Chooses the leaf entries to show from two conditions: whether the trimmed search text is
    /// non-empty (compared case-insensitively) and whether a subject id is set. For each leaf, it
    /// then builds the leaf-to-top ancestor chain that ReTreeExpanded draws.
    /// </summary>
    private void SearchItem() {
      this._txt = this.txtSearch.Text.Trim();
      if (this._txt != "" && this._subjectId != "")
        this._list = SelectKnownledge.AllKnowledgeInformationList.Where<KnowledgeInformationList>(o => o.isleaf == "1" && o.name.ToLower().Contains(this._txt.ToLower()) && o.subjectid == this._subjectId).ToList<KnowledgeInformationList>();
      else if (this._txt != "" && this._subjectId == "")
        this._list = SelectKnownledge.AllKnowledgeInformationList.Where<KnowledgeInformationList>(o => o.isleaf == "1" && o.name.ToLower().Contains(this._txt.ToLower()) && o.subjectid == this._subjectId).ToList<KnowledgeInformationList>();
      else if (this._txt == "" && this._subjectId != "")
        this._list = SelectKnownledge.AllKnowledgeInformationList.Where<KnowledgeInformationList>(o => o.isleaf == "1" && o.subjectid == this._subjectId).ToList<KnowledgeInformationList>();
      else
        this._list = SelectKnownledge.AllKnowledgeInformationList.Where<KnowledgeInformationList>(o => o.isleaf == "1").ToList<KnowledgeInformationList>();
      if (this._list == null || !this._list.Any<KnowledgeInformationList>())
        return;
      // A new chain is started per leaf, and FindPre appends ancestors to it through the _line
      // field. For example, leaf C under B under A gives the chain [C, B, A].
      foreach (KnowledgeInformationList knowledgeInformationList in this._list) {
        this._line = new List<KnowledgeInformationList>() {
          knowledgeInformationList
        };
        this.FindPre(knowledgeInformationList.parentknowledgeid);
        this._lineLists.Add(this._line);
      }
      this.ReTreeExpanded((IEnumerable<List<KnowledgeInformationList>>)this._lineLists);
    }
    /// <summary>
    /// Children are found by the parent id stored as a string Tag. Each non-leaf child gets a "*"
    /// placeholder child so that it can be expanded.
    /// </summary>
    private void GetChildNode(TreeViewItem item) {
      string KnowLedgeId = item.Tag as string;
      if (SelectKnownledge._root == null)
        SelectKnownledge._root = XElement.Load(SelectKnownledge.DataUrl);
      foreach (KnowledgeInformationList knowledgeInformationList in SelectKnownledge.AllKnowledgeInformationList.Where<KnowledgeInformationList>(o => o.parentknowledgeid == KnowLedgeId).ToList<KnowledgeInformationList>()) {
        TreeViewItem treeViewItem1 = new TreeViewItem() {
          Tag = knowledgeInformationList.knowledgeid,
          Header = knowledgeInformationList.name
        };
        if (knowledgeInformationList.isleaf == "0") {
          TreeViewItem treeViewItem2 = new TreeViewItem() {
            Header = "*",
            Tag = "*"
          };
          treeViewItem1.Items.Add(treeViewItem2);
        }
        item.Items.Add(treeViewItem1);
      }
    }
    /// <summary>
    /// Callback for the async tree. It returns the children of the given item as MyObject entries,
    /// or null when the item is null or has no children.
    /// </summary>
    public IEnumerable<AsynTreeView2.MyObject> GetChildKnowledge(object itemSelf) {
      if (itemSelf == null)
        return null;
      string fatherKnowledgeId = "";
      // The string form of the root item, passed by InitKnownledgeTree when there is no subject,
      // stands for parent id "0".
      if (itemSelf is string) {
        fatherKnowledgeId = "0";
      } else {
        KnowledgeInformationList parent = itemSelf as KnowledgeInformationList;
        if (parent != null)
          fatherKnowledgeId = parent.knowledgeid;
      }
      List<KnowledgeInformationList> children;
      if (string.IsNullOrEmpty(this._subjectId))
        children = SelectKnownledge.AllKnowledgeInformationList.Where<KnowledgeInformationList>(o => o.parentknowledgeid == fatherKnowledgeId).ToList<KnowledgeInformationList>();
      else
        children = SelectKnownledge.AllKnowledgeInformationList.Where<KnowledgeInformationList>(o => o.parentknowledgeid == fatherKnowledgeId && o.subjectid == this._subjectId).ToList<KnowledgeInformationList>();
      // Returns null rather than an empty sequence when a node has no children.
      if (!children.Any<KnowledgeInformationList>())
        return null;
      return children.Select<KnowledgeInformationList, AsynTreeView2.MyObject>(o => new AsynTreeView2.MyObject(o.name, o, o.isleaf, null, false));
    }
    /// <summary>
    /// Merges the ancestor chains into one tree under a fresh root. Nodes are reused by
    /// knowledgeid, so chains that share ancestors share nodes.
    /// </summary>
    private void ReTreeExpanded(IEnumerable<List<KnowledgeInformationList>> lineLists) {
      this.KnownledgeTreeView.ResetTree();
      TreeViewItem rootItem = new TreeViewItem() {
        Header = LanguageFactory.GetStringByKey("GlobalLanguage_Knowledge"),
        Tag = "0"
      };
      this.KnownledgeTreeView.asynTree.Items.Add(rootItem);
      this._txt = this.txtSearch.Text.Trim();
      TreeViewItem parentItem = null;
      TreeViewItem nodeItem = null;
      List<TreeViewItem> treeViewItemList = new List<TreeViewItem>();
      foreach (List<KnowledgeInformationList> source in lineLists) {
        // Walks each chain backwards, from its topmost ancestor down to the leaf, so that every
        // parent exists before its child is added.
        for (int index = source.Count - 1; index >= 0; --index) {
          KnowledgeInformationList knowledge = source[index];
          if (parentItem == null)
            parentItem = rootItem;
          bool isExisting = false;
          // Looks for a node already made for this id by an earlier chain. Each match in the scan
          // sets nodeItem.
          foreach (TreeViewItem treeViewItem3 in treeViewItemList) {
            KnowledgeInformationList tag = treeViewItem3.Tag as KnowledgeInformationList;
            if (tag != null && tag.knowledgeid == knowledge.knowledgeid) {
              nodeItem = treeViewItem3;
              isExisting = true;
            }
          }
          if (!isExisting) {
            var data = new {
              name = knowledge.name,
              knowledge = knowledge
            };
            nodeItem = new TreeViewItem() {
              Header = data.name,
              Tag = data.knowledge
            };
            parentItem.Items.Add(nodeItem);
            // With no search text, only the top two levels of a chain are expanded. For a chain of
            // 4, indexes 3 and 2 pass index > 1, and indexes 1 and 0 do not.
            if (this._txt != "" || index > source.Count - 3)
              parentItem.IsExpanded = true;
            treeViewItemList.Add(nodeItem);
          }
          // The node just found or created becomes the parent for the next, lower entry in the
          // chain.
          parentItem = nodeItem;
        }
        // Each chain starts again from the root.
        parentItem = rootItem;
      }
    }
    /// <summary>
    /// Recursively appends the ancestors of the given id to _line, stopping at the root id "0" or
    /// at an id with no record. Every record with a matching id is followed.
    /// </summary>
    private void FindPre(string id) {
      if (id.Equals("0"))
        return;
      List<KnowledgeInformationList> list = SelectKnownledge.AllKnowledgeInformationList.Where<KnowledgeInformationList>(o => o.knowledgeid == id).ToList<KnowledgeInformationList>();
      if (!list.Any<KnowledgeInformationList>())
        return;
      foreach (KnowledgeInformationList knowledgeInformationList in list) {
        this._line.Add(knowledgeInformationList);
        this.FindPre(knowledgeInformationList.parentknowledgeid);
      }
    }
    private void KnownledgeTreeView_Loaded(object sender, RoutedEventArgs e) {
      this.KnownledgeTreeView.FontFamily = new FontFamily("微软雅黑,宋体");
    }
    private void SelectedListView_Loaded(object sender, RoutedEventArgs e) {
      this.SelectedListView.FontFamily = new FontFamily("微软雅黑,宋体");
    }
    /// <summary>
    /// Each edit rebuilds the tree, and focus is then returned to the box.
    /// </summary>
    private void txtSearch_TextChanged(object sender, TextChangedEventArgs e) {
      this.BuildSearchTree();
      this.txtSearch.Focus();
    }
    /// <summary>
    /// Adds the double-clicked leaf to the selected list. Non-leaves, the root and entries already
    /// listed are ignored.
    /// </summary>
    private void KnownledgeTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
      Point position = e.GetPosition(this.KnownledgeTreeView);
      FrameworkElement frameworkElement = this.KnownledgeTreeView.InputHitTest(position) as FrameworkElement;
      // Goes on only when the hit test finds nothing or lands on an element whose DataContext is a
      // string; any other hit returns here.
      if (frameworkElement != null && !(frameworkElement.DataContext is string))
        return;
      KnowledgeInformationList tagAsEntity = this.KnownledgeTreeView.GetCurSelItemTag() as KnowledgeInformationList;
      if (tagAsEntity == null || tagAsEntity.isleaf == "0" || tagAsEntity.knowledgeid == "0")
        return;
      MyKnownledge knownledge = new MyKnownledge(tagAsEntity.name, tagAsEntity.knowledgeid);
      // Duplicates are detected by ID, and list items that are not MyKnownledge are skipped.
      if (this.SelectedListView.Items.Cast<object>().Select<object, MyKnownledge>(o => o as MyKnownledge).Any<MyKnownledge>(item => item != null && item.ID == knownledge.ID))
        return;
      this.SelectedListView.Items.Add(knownledge);
    }
    private void ButtonAdd_Click(object sender, RoutedEventArgs e) {
      KnowledgeInformationList tagAsEntity = this.KnownledgeTreeView.GetCurSelItemTag() as KnowledgeInformationList;
      if (tagAsEntity == null || tagAsEntity.isleaf == "0" || tagAsEntity.knowledgeid == "0")
        return;
      MyKnownledge knownledge = new MyKnownledge(tagAsEntity.name, tagAsEntity.knowledgeid);
      if (this.SelectedListView.Items.Cast<object>().Select<object, MyKnownledge>(o => o as MyKnownledge).Any<MyKnownledge>(item => item != null && item.ID == knownledge.ID))
        return;
      this.SelectedListView.Items.Add(knownledge);
    }
    private void DeleteSelected(object sender, RoutedEventArgs e) {
      // Runs backwards because removing an item from Items also drops it from SelectedItems, which
      // would shift the later indexes.
      for (int index = this.SelectedListView.SelectedItems.Count - 1; index >= 0; --index) {
        MyKnownledge myKnownledge = this.SelectedListView.SelectedItems[index] as MyKnownledge;
        this.SelectedListView.Items.Remove(myKnownledge);
      }
    }
    private void SelectedListView_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
      if (this.SelectedListView.SelectedItem == null)
        return;
      Point position = e.GetPosition(this.SelectedListView);
      FrameworkElement frameworkElement = this.SelectedListView.InputHitTest(position) as FrameworkElement;
      // Removes only when the double-click lands on a row bound to a MyKnownledge, not on empty
      // space.
      if (frameworkElement == null || !(frameworkElement.DataContext is MyKnownledge))
        return;
      this.SelectedListView.Items.Remove(this.SelectedListView.SelectedItem);
    }
    /// <summary>
    /// Empty search text restores the lazily loaded tree. Otherwise, every leaf of the subject is
    /// passed through RecuFindFather, which links matching leaves and ancestors under an expanded
    /// root. The name match is case-sensitive.
    /// </summary>
    private void BuildSearchTree() {
      this._txt = this.txtSearch.Text.Trim();
      if (string.IsNullOrEmpty(this._txt)) {
        this.InitKnownledgeTree();
      } else {
        // With an empty subject id, every entry passes this filter.
        this.CertainSubjectKnowledgeInformationList = SelectKnownledge.AllKnowledgeInformationList.Where<KnowledgeInformationList>(o => string.IsNullOrEmpty(this._subjectId) || o.subjectid == this._subjectId).ToList<KnowledgeInformationList>();
        this.KnownledgeTreeView.ResetTree();
        TreeViewItem treeViewItem1 = new TreeViewItem();
        KnowledgeInformationList data = new KnowledgeInformationList() {
          knowledgeid = "0",
          name = LanguageFactory.GetStringByKey("GlobalLanguage_Knowledge"),
          isleaf = "0",
          subjectid = this._subjectId
        };
        treeViewItem1.Header = data.name;
        treeViewItem1.Tag = data;
        treeViewItem1.IsExpanded = true;
        this.KnownledgeTreeView.asynTree.Items.Add(treeViewItem1);
        // The root is seeded so that top-level entries, whose parent id is "0", find it as their
        // parent.
        this.searchedTreeItems.Clear();
        this.searchedTreeItems.Add(treeViewItem1);
        foreach (KnowledgeInformationList knowledgeInformationList in ((IEnumerable<KnowledgeInformationList>)this.CertainSubjectKnowledgeInformationList).Where<KnowledgeInformationList>(o => o.isleaf == "1")) {
          System.Windows.Controls.TreeViewItem curItem = new System.Windows.Controls.TreeViewItem();
          curItem.Header = knowledgeInformationList.name;
          curItem.Tag = knowledgeInformationList;
          // Every leaf is visited, including leaves that do not match, because a leaf can still
          // bring in an ancestor whose own name matches.
          this.RecuFindFather(curItem, knowledgeInformationList.name.Contains(this._txt));
        }
      }
    }
    /// <summary>
    /// Attaches curItem to its parent, building missing parents upward. isContainKey means that
    /// curItem or one of its descendants matches the search text.
    /// </summary>
    private void RecuFindFather(TreeViewItem curItem, bool isContainKey) {
      // Registering the node lets later leaves with the same parent attach to it rather than build
      // a duplicate.
      if (isContainKey)
        this.searchedTreeItems.Add(curItem);
      KnowledgeInformationList tag = curItem.Tag as KnowledgeInformationList;
      if (tag == null)
        return;
      string fatherId = tag.parentknowledgeid;
      // Every registered node carries a KnowledgeInformationList tag, including the root, so the
      // cast here yields a record.
      TreeViewItem father = this.searchedTreeItems.Find((Predicate<TreeViewItem>)(o => (o.Tag as KnowledgeInformationList).knowledgeid == fatherId));
      // If the parent has not been built yet, it is created from the subject's records; if it is
      // not found there, the chain is dropped.
      if (father == null) {
        KnowledgeInformationList nodeTag = this.CertainSubjectKnowledgeInformationList.Find((Predicate<KnowledgeInformationList>)(o => o.knowledgeid == fatherId));
        if (nodeTag == null)
          return;
        TreeViewItem treeViewItem = new TreeViewItem() {
          Header = nodeTag.name,
          Tag = nodeTag
        };
        // A parent whose own name matches is handed to SetItemNotLoaded and passed upward as a
        // match. Its children are added only if they match.
        bool nameContainsKey = nodeTag.name.Contains(this._txt);
        if (isContainKey) {
          treeViewItem.Items.Add(curItem);
          treeViewItem.IsExpanded = true;
        }
        if (nameContainsKey)
          this.KnownledgeTreeView.SetItemNotLoaded(treeViewItem, false);
        this.RecuFindFather(treeViewItem, isContainKey | nameContainsKey);
      } else {
        TreeViewItem firstChild = father.Items.Count > 0 ? father.Items[0] as TreeViewItem : null;
        if (firstChild != null && firstChild.Tag == (object)"*")
          father.Items.Clear();
        KnowledgeInformationList tag1 = father.Tag as KnowledgeInformationList;
        // The child is added only when it matches and the existing parent's own name does not
        // match. Under a parent whose name matches, children are left out.
        if (tag1 == null || tag1.name.Contains(this._txt) || !isContainKey)
          return;
        father.Items.Add(curItem);
      }
    }
    /// <summary>
    /// Adds the selected tree item only if it has no child items. The root shows a prompt instead,
    /// and IDs already in the list are skipped.
    /// </summary>
    private void Button_Click(object sender, RoutedEventArgs e) {
      TreeViewItem selectedItem = (TreeViewItem)this.KnownledgeTreeView.asynTree.SelectedItem;
      if (selectedItem == null || selectedItem.Items.Count > 0)
        return;
      if (selectedItem.Tag is KnowledgeInformationList && (selectedItem.Tag as KnowledgeInformationList).knowledgeid == "0") {
        MsgBoxService.ShowPopupMsg(CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_NotSelectRootNode, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt);
      } else {
        MyKnownledge myKnownledge1 = new MyKnownledge((string)selectedItem.Header, ((KnowledgeInformationList)selectedItem.Tag).knowledgeid);
        foreach (MyKnownledge myKnownledge2 in (IEnumerable)this.SelectedListView.Items) {
          if (myKnownledge2.ID == myKnownledge1.ID)
            return;
        }
        this.SelectedListView.Items.Add(myKnownledge1);
      }
    }
    /// <summary>
    /// Writes the selection into the public properties and closes the popup. BSave marks that the
    /// user saved rather than quit.
    /// </summary>
    private void SaveButton_Click(object sender, RoutedEventArgs e) {
      // Emptied in place, so a list passed in through the Knownledgelist setter is overwritten.
      this.Knownledgelist.Clear();
      this.StrIDs.Clear();
      this.StrNames = "";
      MyKnownledge myKnownledge1 = null;
      StringBuilder stringBuilder = new StringBuilder();
      foreach (MyKnownledge myKnownledge2 in (IEnumerable)this.SelectedListView.Items) {
        myKnownledge1 = myKnownledge2;
        if (myKnownledge1 != null) {
          stringBuilder.Append(myKnownledge1.Name + ";");
          this.StrIDs.Add(myKnownledge1.ID);
          this.Knownledgelist.Add(myKnownledge1);
        }
      }
      if (stringBuilder.Length > 0)
        this.StrNames = stringBuilder.ToString().Trim(';');
      this.BSave = true;
      AiPopupWin.Close();
    }
    /// <summary>
    /// Clears the IDs, the names and the list view, but leaves Knownledgelist and BSave as they
    /// were.
    /// </summary>
    private void ClearButton_Click(object sender, RoutedEventArgs e) {
      this.StrIDs.Clear();
      this.StrNames = "";
      this.SelectedListView.Items.Clear();
    }
    private void QuitButton_Click(object sender, RoutedEventArgs e) {
      AiPopupWin.Close();
    }

        /// <summary>
        /// Rebuilds the search tree, and logs any exception instead of letting it propagate.
        /// </summary>
        private void btnClear_Click(object sender, RoutedEventArgs e) {
            try {
                var strTarget = txtSearch.Text.Trim();
                // Skips the rebuild when the trimmed text equals _txt, the text last used by
                // BuildSearchTree or ReTreeExpanded.
                if (strTarget.Equals(_txt))
                    return;
                BuildSearchTree();
            } catch (Exception ex) {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, ex.ToString(), "查询知识点失败", "");
            }
        }
  }
}
