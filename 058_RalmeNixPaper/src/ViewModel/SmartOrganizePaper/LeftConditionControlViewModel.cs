/*
 * Keeps the check state of a book catalog tree and a knowledge tree, and the list of chosen
 * conditions (chips) shown beside them. Books are requested from a JSON service using the first
 * section, subject and grade, each book's catalog is loaded when it is expanded, and the knowledge
 * items come from an XML file loaded once for the type. Checking or unchecking a node pushes its
 * state down to its descendants and then walks up through its ancestors, keeping CurrentConditions
 * as the shortest list of nodes that covers the checks, so a fully checked parent stands in for
 * its children. Only one book can hold checks at a time. SetQueryParameters must run before Init,
 * which reads Subject[0]; GetConditions later turns tree state into id lists, and
 * SetConditionsForModifyMode rebuilds tree state from saved ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using AddinService.Message;
using AddinService.Model;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.GetAllBookList;
using static RalmeNix.CommonUIControl.AsyncTreeView.AsynTreeView2;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.Question.QuestionManager.CheckCatalogKnowledgeBgQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.GetAllKnowledgeInformationList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Paper.Function;
using MelroRex.LaunchUtils;
using System.Windows.Controls.Primitives;
using RalmeNix.Paper.Model;
using RalmeNix.UIResources.Enums;
using RalmeNix.Utils;


namespace RalmeNix.Paper.ViewModel.SmartOrganizePaper
{
    /// <summary>
    /// Tree nodes keep IsSelectedForAsncyTree as a nullable bool: true means the node and all its
    /// descendants are checked, false means unchecked, and null means partly checked. Tests written
    /// as !Equals(x, false) therefore match both checked and partial nodes, while x.Equals(true)
    /// matches only fully checked ones.
    /// </summary>
    public class LeftConditionControlViewModel : ViewModelBase
    {
        #region 全员变量与初始化

        /// <summary>
        /// Must run after SetQueryParameters: QueryBookData reads the first section, subject and
        /// grade, and the root knowledge node takes Subject[0], which throws if Subject is null or
        /// empty.
        /// </summary>
        public void Init()
        {
            // Each initialization starts with no chips.
            CurrentConditions = new ObservableCollection<ConditionItem>();
            QueryBookData();
            // Synthetic root of the knowledge tree. Items whose parentknowledgeid equals its id
            // "0" are treated as its children by every parent and child lookup below, and isleaf
            // "0" marks it as an inner node.
            RootKnowledge = new KnowledgeInformationList
            {
                knowledgeid = "0",
                name = LanguageFactory.GetStringByKey("GlobalLanguage_Knowledge"),
                isleaf = "0",
                subjectid = Subject[0],
                IsSelectedForAsncyTree = false
            };
        }

        /// <summary>
        /// Starts true, so GetConditions reads the catalog tree unless the view turns this option
        /// off.
        /// </summary>
        private bool _isCheckedRadCatalog=true;
        private List<string> _section;
        private List<string> _grade;
        private List<string> _subject;

        private string _selectSubjectAndGradeInfo;

        /// <summary>
        /// Resolved once, when the type is first used, from the knowledge service.
        /// </summary>
        private static readonly string DataUrl = BusinessLaunchCommonFactory.GetInstance().GetKnowledgeService().GetKnowledgePath();
        /// <summary>
        /// Loaded once for the type and shared by every instance; GetAllKnowledgeInformationList
        /// reads its knowledgelist elements each time it is called.
        /// </summary>
        private static XElement _root = XElement.Load(DataUrl);

        /// <summary>
        /// The code handles this root apart from KnowledgeInformations and reaches it by comparing
        /// ids with its knowledgeid.
        /// </summary>
        public KnowledgeInformationList RootKnowledge;

        #endregion

        #region 属性

        public List<string> Section
        {
            get { return _section; }
            set
            {
                _section = value;
                RaisePropertyChanged("Section");
            }
        }

        public List<string> Grade
        {
            get { return _grade; }
            set
            {
                _grade = value;
                RaisePropertyChanged("Grade");
            }
        }

        public List<string> Subject
        {
            get { return _subject; }
            set
            {
                _subject = value;
                RaisePropertyChanged("Subject");
            }
        }

        private bool _isCheckedKnownledgeTree;
        private System.Windows.Thickness _leftThickness = new Thickness(0);


        public string SelectSubjectAndGradeInfo
        {
            get { return _selectSubjectAndGradeInfo; }
            set
            {
                _selectSubjectAndGradeInfo = value;
                RaisePropertyChanged("SelectSubjectAndGradeInfo");
            }
        }
        /// <summary>
        /// Chips shown to the user: the smallest set of catalog and knowledge nodes that describes
        /// the current checks. Each item keeps its tree node in SourceObj, so deleting a chip can
        /// uncheck that node.
        /// </summary>
        public ObservableCollection<ConditionItem> CurrentConditions
        {
            get { return GetValue<ObservableCollection<ConditionItem>>("CurrentConditions"); }
            set
            {
                SetValue("CurrentConditions", value);
            }
        }

        /// <summary>
        /// Id of the book that last received a check, set when a book or one of its chapters
        /// becomes checked; unchecking does not reset it.
        /// </summary>
        public string CurrentBookId { get; set; }
        public BookInfo LastUsedBookInfo { get; set; }

        public bool IsCheckedKnownledgeTree
        {
            get { return _isCheckedKnownledgeTree; }
            set
            {
                _isCheckedKnownledgeTree = value;
                RaisePropertyChanged("IsCheckedKnownledgeTree");
            }
        }

        public bool IsCheckedRadCatalog
        {
            get { return _isCheckedRadCatalog; }
            set
            {
                _isCheckedRadCatalog = value;
                RaisePropertyChanged("IsCheckedRadCatalog");
            }
        }

        public Thickness LeftThickness
        {
            get { return _leftThickness; }
            set
            {
                _leftThickness = value;
                RaisePropertyChanged("LeftThickness");
            }
        }

        /// <summary>
        /// Wrappers handed to the async tree view, one per book, in the same order as
        /// TemplateCatalogList.
        /// </summary>
        private ObservableCollection<MyObject> _catalogList;

        public ObservableCollection<MyObject> CatalogList
        {
            get { return _catalogList; }
            set
            {
                _catalogList = value;
                RaisePropertyChanged("CatalogList");
            }
        }

        /// <summary>
        /// Root book nodes whose Nodes hold the loaded chapters; all catalog selection logic walks
        /// this list, not CatalogList.
        /// </summary>
        private ObservableCollection<BookCatalogNode> _templateCatalogList;

        public ObservableCollection<BookCatalogNode> TemplateCatalogList
        {
            get { return _templateCatalogList; }
            set
            {
                _templateCatalogList = value;
                RaisePropertyChanged("TemplateCatalogList");
            }
        }

        /// <summary>
        /// Flat list of knowledge items. Parent and child links exist only through
        /// parentknowledgeid, so every child lookup filters the whole list.
        /// </summary>
        private List<KnowledgeInformationList> _knowledgeInformations;

        public List<KnowledgeInformationList> KnowledgeInformations
        {
            get { return _knowledgeInformations; }
            set
            {
                _knowledgeInformations = value;
                RaisePropertyChanged("KnowledgeInformations");
            }
        }

        /// <summary>
        /// Filled by SaveQueryParameters in the order section, subject, grade; an entry is an empty
        /// string when its source list is null or empty.
        /// </summary>
        public List<string> QueryBookParameter { get; set; }
        public List<string> QueryKnownledgeParameter { get; set; }

        #endregion

        #region 命令

        ICommand _clearCurrentConditionsCmd;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICommand ClearCurrentConditionsCmd
        {
            get
            {
                return _clearCurrentConditionsCmd ?? (_clearCurrentConditionsCmd = new RelayCommand(ClearCurrentConditionsCmdExecute));
            }
        }

        ICommand _delConditionCmd;

        public ICommand DelConditionCmd
        {
            get { return _delConditionCmd ?? (_delConditionCmd = new RelayCommand<System.Windows.FrameworkElement>(DelConditionCmdExecute)); }
        }

        #endregion

        /// <summary>
        /// Invoked with a chip's element, whose DataContext supplies the condition. Rather than
        /// removing the chip directly, it unchecks the source node and reruns the normal selection
        /// handler, so descendants, ancestors and sibling chips are recomputed the same way as for
        /// a click in the tree.
        /// </summary>
        private void DelConditionCmdExecute(System.Windows.FrameworkElement obj)
        {
            ConditionItem item = obj.DataContext as ConditionItem;
            if (item == null) return;
            if (item.ConditionType == ConditionTypeEnum.Catalog)
            {
                BookCatalogNode catalogNode = item.SourceObj as BookCatalogNode;
                if (catalogNode != null)
                {
                    catalogNode.IsSelectedForAsncyTree = false;
                    CatalogTreeItemSelect(catalogNode);
                }
            }
            else if (item.ConditionType == ConditionTypeEnum.Knownledge)
            {
                KnowledgeInformationList knowledNode = item.SourceObj as KnowledgeInformationList;
                if (knowledNode != null)
                {
                    knowledNode.IsSelectedForAsncyTree = false;
                    KnowledgeTreeItemSelect(knowledNode);
                }
            }

            RaisePropertyChanged("CurrentConditions");
        }

        /// <summary>
        /// Unchecks every book that is checked or partly checked together with its loaded
        /// descendants, then the knowledge root and every knowledge item, and finally empties the
        /// chips. TemplateCatalogList must already be loaded.
        /// </summary>
        private void ClearCurrentConditionsCmdExecute()
        {
            var cBooks = TemplateCatalogList.Where(o => o.IsBook && !Equals(o.IsSelectedForAsncyTree, false));
            foreach (var cBook in cBooks)
            {
                cBook.IsSelectedForAsncyTree = false;
                SetChildCatalogNodeSelectedStatus(cBook, false);
            }
            // Knowledge state is reset only when the knowledge list has been loaded.
            if (KnowledgeInformations != null)
            {
                RootKnowledge.IsSelectedForAsncyTree = false;
                foreach (var info in KnowledgeInformations.Where(o => !Equals(o.IsSelectedForAsncyTree, false)))
                {
                    info.IsSelectedForAsncyTree = false;
                }
            }
            CurrentConditions.Clear();
            RaisePropertyChanged("CurrentConditions");
        }

        /// <summary>
        /// Tells the caller whether the node now selected belongs to a different book than the
        /// saved conditions or the other selected books. Example: conditions hold book A and the
        /// node is a chapter of book B, so no condition has BookId B and the result is true.
        /// </summary>
        internal bool IsBookChanged(BookCatalogNode cNode, ObservableCollection<SmartOrganizeConditionModel> conditions)
        {
            // An unchecked node never counts as a switch.
            if (Equals(cNode.IsSelectedForAsncyTree, false))
            {
                return false;
            }
            // A book's own catalogId is its book id; chapters carry it in BookId.
            string bookid = cNode.IsBook ? cNode.CatalogNode.catalogId : cNode.BookId;
            // With no saved conditions this test is skipped and the decision falls to the books
            // currently selected in the tree.
            if (conditions.IsNotEmpty() && !conditions.Any(o => o.BookId.Equals(bookid)))
            {
                return true;
            }
            // True when any other book is still checked or partly checked.
            if (!cNode.IsBook)
            {
                return TemplateCatalogList.Any(o => o.IsBook && !Equals(o.IsSelectedForAsncyTree, false) && !cNode.BookId.Equals(o.CatalogNode.catalogId));
            }
            return TemplateCatalogList.Any(o => o.IsBook && !Equals(o.IsSelectedForAsncyTree, false) && !cNode.CatalogNode.catalogId.Equals(o.CatalogNode.catalogId));
        }

        /// <summary>
        /// Handles a check-state change on a catalog node after the tree has set its
        /// IsSelectedForAsncyTree. The steps run in this order: push the state down to descendants,
        /// update the book's own chip or the ancestors, then drop the descendants' chips, because
        /// the node or an ancestor now stands for them.
        /// </summary>
        internal void CatalogTreeItemSelect(BookCatalogNode cNode)
        {
            // A partly checked node counts as unchecked here, so its descendants are cleared.
            var isTrue = cNode.IsSelectedForAsncyTree.Equals(true);

            // Ids of every descendant in pre-order, used at the end to remove their chips.
            List<string> ids = SetChildCatalogNodeSelectedStatus(cNode, isTrue);
            if (cNode.IsBook)
            {
                if (isTrue)
                {
                    // Only one book may hold checks: checking this book first clears the chips and
                    // checks of any other book.
                    UnselectElseBooks(cNode);
                    CurrentConditions.Add(new ConditionItem
                    {
                        ConditionId = cNode.CatalogNode.catalogId,
                        ConditionName = cNode.CatalogNode.catalogName,
                        ConditionType = ConditionTypeEnum.Catalog,
                        SourceObj = cNode
                    });
                    CurrentBookId = cNode.CatalogNode.catalogId;
                }
                else
                {
                    var item = CurrentConditions.FirstOrDefault(o => o.ConditionId.Equals(cNode.CatalogNode.catalogId) && o.ConditionType == ConditionTypeEnum.Catalog);
                    if (item != null)
                    {
                        CurrentConditions.Remove(item);
                    }
                }
            }
            else
            {
                // Enumerable.First throws if the owning book is not in TemplateCatalogList, so a
                // chapter must come from a book in the current list.
                var cBook = TemplateCatalogList.First(o => o.CatalogNode.catalogId.Equals(cNode.BookId));
                if (isTrue)
                {
                    UnselectElseBooks(cBook);
                    CurrentBookId = cNode.BookId;
                }
                // Recomputes every ancestor up to the book and adjusts their chips.
                SetParentCatalogNodeSelectedStatus(cNode);
            }

            // Chips of descendants would duplicate the node's own chip or its ancestor's, so each
            // one found is removed.
            foreach (string nodeId in ids)
            {
                var item =
                    CurrentConditions.FirstOrDefault(o => o.ConditionId.Equals(nodeId) && o.ConditionType == ConditionTypeEnum.Catalog);
                if (item != null)
                {
                    CurrentConditions.Remove(item);
                }
            }

            RaisePropertyChanged("CurrentConditions");
        }

        /// <summary>
        /// Clears every other book that is checked or partly checked. If any exists, all catalog
        /// chips are removed first, since only one book's chips can be present, and then those
        /// books and their loaded descendants are unchecked.
        /// </summary>
        private void UnselectElseBooks(BookCatalogNode cBook)
        {
            IEnumerable<BookCatalogNode> eBooks = TemplateCatalogList.Where(o => o.IsBook && !Equals(o.IsSelectedForAsncyTree, false) && !cBook.CatalogNode.catalogId.Equals(o.CatalogNode.catalogId));
            if (eBooks.Any())
            {
                // Ids are copied into a list first because removing from CurrentConditions while
                // enumerating it would fail.
                List<string> cIds = CurrentConditions.Where(a => a.ConditionType == ConditionTypeEnum.Catalog).Select(a => a.ConditionId).ToList();
                foreach (string id in cIds)
                {
                    var item = CurrentConditions.FirstOrDefault(o => o.ConditionId.Equals(id));
                    if (item != null)
                    {
                        CurrentConditions.Remove(item);
                    }
                }
                foreach (BookCatalogNode eBook in eBooks)
                {
                    eBook.IsSelectedForAsncyTree = false;
                    SetChildCatalogNodeSelectedStatus(eBook,false);
                }
            }
        }

        /// <summary>
        /// Walks from a changed catalog node up to its book, one level per recursive call,
        /// recomputing each parent's state from its children and keeping the chips minimal. A
        /// parent with no checked or partial child becomes unchecked, one with every child checked
        /// becomes checked, and any other parent becomes partial. The recursion ends when the node
        /// passed in is the book.
        /// </summary>
        private void SetParentCatalogNodeSelectedStatus(BookCatalogNode node)
        {
            if (node.IsBook)
            {
                return;
            }
            var cBook = TemplateCatalogList.First(o => o.CatalogNode.catalogId.Equals(node.BookId));
            // A chapter whose parentCatalogId is empty or equals the book id sits directly under
            // the book; deeper nodes are found by searching the book's loaded subtree.
            var parent = string.IsNullOrEmpty(node.CatalogNode.parentCatalogId) || node.CatalogNode.parentCatalogId.Equals(node.BookId) ? cBook : FindParentCatalogNode(cBook, node.CatalogNode.parentCatalogId);
            // A parent that cannot be found in the loaded subtree ends the walk without changes.
            if (parent == null)
            {
                return;
            }
            // any counts checked and partial children; all needs every child to be fully checked.
            var any = parent.Nodes.Any(o => o.IsSelectedForAsncyTree != false);
            var all = parent.Nodes.All(o => o.IsSelectedForAsncyTree == true);
            // Nothing below the parent is checked any more, so the parent and the changed node
            // both lose their chips.
            if (!any)
            {
                parent.IsSelectedForAsncyTree = false;
                var nodeCondition = CurrentConditions.FirstOrDefault(o => o.ConditionId.Equals(node.CatalogNode.catalogId));
                if (nodeCondition != null)
                {
                    CurrentConditions.Remove(nodeCondition);
                }
                var item = CurrentConditions.FirstOrDefault(o => o.ConditionId.Equals(parent.CatalogNode.catalogId));
                if (item != null)
                {
                    CurrentConditions.Remove(item);
                }
            }
            else
            {
                // Every child is checked, so the parent replaces its children's chips. A book adds
                // its own chip here because the walk stops at the book; a chapter's chip is added
                // one level up, when its own parent is examined.
                if (all)
                {
                    parent.IsSelectedForAsncyTree = true;
                    if (parent.IsBook)
                    {
                        CurrentConditions.Add(new ConditionItem
                        {
                            ConditionId = parent.CatalogNode.catalogId,
                            ConditionName = parent.CatalogNode.catalogName,
                            ConditionType = ConditionTypeEnum.Catalog,
                            SourceObj = parent
                        });
                    }
                    foreach (var item in
                        parent.Nodes.Select(
                            catalogNode =>
                                CurrentConditions.FirstOrDefault(
                                    o => o.ConditionId.Equals(catalogNode.CatalogNode.catalogId)))
                            .Where(item => item != null))
                    {
                        CurrentConditions.Remove(item);
                    }
                }
                else
                {
                    // A partly checked node adds or removes no chip itself; its checked
                    // descendants already have chips.
                    if (node.IsSelectedForAsncyTree != null)
                    {
                        // The parent was fully checked before this change, so it or an ancestor
                        // held the chip. That chip is split: walking upward, each fully checked
                        // ancestor is replaced by chips for its other children, until an ancestor
                        // that is not fully checked or the book is reached.
                        if (parent.IsSelectedForAsncyTree == true)
                        {
                            BookCatalogNode pNode = node;
                            // All sibling chips go in at this fixed position, so chips of higher
                            // levels land before those of lower levels. Example: book B is checked
                            // with chip B, chapter C1 has sections S1, S2 and S3, and S2 is
                            // unchecked; the first pass inserts S1 and S3, the second inserts B's
                            // other chapters ahead of them and removes chip B.
                            var index = CurrentConditions.Count;
                            do
                            {
                                var cId = pNode.CatalogNode.catalogId;
                                if (string.IsNullOrEmpty(pNode.CatalogNode.parentCatalogId) ||
                                    pNode.CatalogNode.parentCatalogId.Equals(node.BookId))
                                {
                                    pNode = TemplateCatalogList.First(o => o.CatalogNode.catalogId.Equals(pNode.BookId));
                                }
                                else
                                {
                                    pNode = FindParentCatalogNode(cBook, pNode.CatalogNode.parentCatalogId);
                                }
                                if (!pNode.IsSelectedForAsncyTree.Equals(true))
                                {
                                    break;
                                }
                                var pId = pNode.CatalogNode.catalogId;
                                // Reversed so that inserting each at the same index leaves the
                                // siblings in tree order.
                                foreach (BookCatalogNode catalogNode in pNode.Nodes.Where(o => !o.CatalogNode.catalogId.Equals(cId)).Reverse())
                                {
                                    CurrentConditions.Insert(index, new ConditionItem
                                    {
                                        ConditionId = catalogNode.CatalogNode.catalogId,
                                        ConditionName = catalogNode.CatalogNode.catalogName,
                                        ConditionType = ConditionTypeEnum.Catalog,
                                        SourceObj = catalogNode
                                    });
                                }
                                // The ancestor's own chip, if it held one, is now covered by the
                                // sibling chips.
                                var item =
                                    CurrentConditions.FirstOrDefault(o => o.ConditionId.Equals(pId));
                                if (item != null)
                                {
                                    CurrentConditions.Remove(item);
                                }
                            } while (!pNode.IsBook);
                        }
                        else if (parent.IsSelectedForAsncyTree == false)
                        {
                            // A parent that was unchecked had no chips beneath it, so the changed
                            // node gets the first one.
                            CurrentConditions.Add(new ConditionItem
                            {
                                ConditionId = node.CatalogNode.catalogId,
                                ConditionName = node.CatalogNode.catalogName,
                                ConditionType = ConditionTypeEnum.Catalog,
                                SourceObj = node
                            });
                        }
                        else
                        {
                            // The parent was already partial, so the changed node's chip simply
                            // follows its own state.
                            if (node.IsSelectedForAsncyTree.Equals(true))
                            {
                                CurrentConditions.Add(new ConditionItem
                                {
                                    ConditionId = node.CatalogNode.catalogId,
                                    ConditionName = node.CatalogNode.catalogName,
                                    ConditionType = ConditionTypeEnum.Catalog,
                                    SourceObj = node
                                });
                            }
                            else if (node.IsSelectedForAsncyTree.Equals(false))
                            {
                                var item =
                                    CurrentConditions.FirstOrDefault(o => o.ConditionId.Equals(node.CatalogNode.catalogId));
                                if (item != null)
                                {
                                    CurrentConditions.Remove(item);
                                }
                            }
                        }
                    }
                    // Assigned only after the branches above, which depend on the parent's
                    // previous state.
                    parent.IsSelectedForAsncyTree = null;
                }
            }
            // The parent's new state may change its own parent, so the walk continues one level
            // up.
            SetParentCatalogNodeSelectedStatus(parent);
        }

        /// <summary>
        /// Depth-first search below the given node for the node with that id, checking direct
        /// children before descending; returns null when none matches.
        /// </summary>
        private BookCatalogNode FindParentCatalogNode(BookCatalogNode parent, string parentCatalogId)
        {
            var node = parent.Nodes.FirstOrDefault(o => o.CatalogNode.catalogId.Equals(parentCatalogId));
            if (node != null)
            {
                return node;
            }
            foreach (BookCatalogNode catalogNode in parent.Nodes)
            {
                node = FindParentCatalogNode(catalogNode, parentCatalogId);
                if (node != null)
                {
                    return node;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets every loaded descendant to the given state and returns their ids in pre-order, each
        /// id ahead of its children's. A node with null or empty Nodes yields an empty list.
        /// </summary>
        private List<string> SetChildCatalogNodeSelectedStatus(BookCatalogNode node, bool status)
        {
            List<string> ids = new List<string>();
            if (node.Nodes == null || node.Nodes.Count == 0)
            {
                return ids;
            }
            foreach (BookCatalogNode catalogNode in node.Nodes)
            {
                catalogNode.IsSelectedForAsncyTree = status;
                ids.Add(catalogNode.CatalogNode.catalogId);
                ids.AddRange(SetChildCatalogNodeSelectedStatus(catalogNode, status));
            }
            return ids;
        }

        /// <summary>
        /// Rebuilds checks and chips from saved leaf ids, bottom up, for modify mode. Matching ids
        /// are removed from leafIds as they are used, so the caller passes a copy. A child whose
        /// children are all checked is collected as one chip instead of its leaves. The collected
        /// chips are added only when this node ends up partial; a fully checked book adds its own
        /// chip, and a fully checked chapter leaves its chip to its parent's collection.
        /// </summary>
        private void SetLeafNodesSelected(BookCatalogNode node, List<string> leafIds)
        {
            // Nothing below to restore, for example a book whose catalog has not been loaded.
            if (node.Nodes.IsEmpty())
            {
                return;
            }
            List<ConditionItem> leafList = new List<ConditionItem>();
            foreach (BookCatalogNode nd in node.Nodes)
            {
                if (nd.Nodes.IsEmpty())
                {
                    if (leafIds.Contains(nd.CatalogNode.catalogId))
                    {
                        nd.IsSelectedForAsncyTree = true;
                        // Each saved id is consumed by its first match.
                        leafIds.Remove(nd.CatalogNode.catalogId);
                        leafList.Add(new ConditionItem
                        {
                            ConditionId = nd.CatalogNode.catalogId,
                            ConditionName = nd.CatalogNode.catalogName,
                            ConditionType = ConditionTypeEnum.Catalog,
                            SourceObj = nd
                        });
                    }
                }
                else
                {
                    // The subtree is restored first so the All test below sees its final state; a
                    // partial child adds its own leaf chips inside this call.
                    SetLeafNodesSelected(nd, leafIds);
                    if (nd.Nodes.All(o => o.IsSelectedForAsncyTree == true))
                    {
                        leafList.Add(new ConditionItem
                        {
                            ConditionId = nd.CatalogNode.catalogId,
                            ConditionName = nd.CatalogNode.catalogName,
                            ConditionType = ConditionTypeEnum.Catalog,
                            SourceObj = nd
                        });
                    }
                }
            }
            var all = node.Nodes.All(o => o.IsSelectedForAsncyTree == true);
            var any = node.Nodes.Any(o => o.IsSelectedForAsncyTree != false);
            // Example: book B has chapter C1 (sections S1, S2) and chapter C2 (section S3),
            // restored from S1 and S2. C1 becomes checked and is collected, C2 stays as it was, B
            // becomes partial, and the only chip added is C1. When no child is checked the node is
            // left unchanged.
            if (all)
            {
                node.IsSelectedForAsncyTree = true;
                if (node.IsBook)
                {
                    CurrentConditions.Add(new ConditionItem
                    {
                        ConditionId = node.CatalogNode.catalogId,
                        ConditionName = node.CatalogNode.catalogName,
                        ConditionType = ConditionTypeEnum.Catalog,
                        SourceObj = node
                    });
                }
            }
            else if (any)
            {
                node.IsSelectedForAsncyTree = null;
                CurrentConditions.AddRange(leafList);
            }
        }

        /// <summary>
        /// Returns [id, name] pairs for leaf nodes under checked or partial branches, skipping
        /// unchecked branches. A node counts as a leaf when its IsLeaf visibility is Collapsed;
        /// branches whose children have not been loaded contribute nothing.
        /// </summary>
        private List<string[]> GetAllSelectedleafNodesForCatalog(BookCatalogNode node)
        {
            List<string[]> nodes = new List<string[]>();
            if (node.Nodes == null || node.Nodes.Count == 0)
            {
                return nodes;
            }
            foreach (BookCatalogNode catalogNode in node.Nodes.Where(o => !o.IsSelectedForAsncyTree.Equals(false)))
            {
                if (catalogNode.IsLeaf == Visibility.Collapsed)
                {
                    nodes.Add(new[] { catalogNode.CatalogNode.catalogId, catalogNode.CatalogNode.catalogName });
                }
                else
                {
                    nodes.AddRange(GetAllSelectedleafNodesForCatalog(catalogNode));
                }
            }
            return nodes;
        }

        /// <summary>
        /// Knowledge counterpart of CatalogTreeItemSelect, with the synthetic root in place of a
        /// book and no limit to one branch: push the state to descendants, update the root chip or
        /// the ancestors, then drop the descendants' chips.
        /// </summary>
        public void KnowledgeTreeItemSelect(KnowledgeInformationList kNode)
        {
            var isTrue = kNode.IsSelectedForAsncyTree.Equals(true);

            List<string> ids = SetChildKnowledgeNodeSelectedStatus(kNode, isTrue);
            // The root's chip uses a fixed label instead of the node's name.
            if (kNode.knowledgeid.Equals(RootKnowledge.knowledgeid))
            {
                if (isTrue)
                {
                    CurrentConditions.Add(new ConditionItem
                    {
                        ConditionId = kNode.knowledgeid,
                        ConditionName = "全部知识点",
                        ConditionType = ConditionTypeEnum.Knownledge,
                        SourceObj = kNode
                    });
                }
                else
                {
                    var item = CurrentConditions.FirstOrDefault(o => o.ConditionId.Equals(kNode.knowledgeid) && o.ConditionType == ConditionTypeEnum.Knownledge);
                    if (item != null)
                    {
                        CurrentConditions.Remove(item);
                    }
                }
            }
            else
            {
                SetParentKnowledgeNodeSelectedStatus(kNode);
            }

            // Only knowledge chips are matched, so catalog chips with equal ids are kept.
            foreach (string nodeId in ids)
            {
                var item =
                    CurrentConditions.FirstOrDefault(o => o.ConditionId.Equals(nodeId) && o.ConditionType == ConditionTypeEnum.Knownledge);
                if (item != null)
                {
                    CurrentConditions.Remove(item);
                }
            }

            RaisePropertyChanged("CurrentConditions");
        }

        /// <summary>
        /// Same upward walk as SetParentCatalogNodeSelectedStatus, except that children are found
        /// by filtering KnowledgeInformations on parentknowledgeid and the walk ends at
        /// RootKnowledge. FindParentKnowledgeNode throws when a parent id is neither the root's nor
        /// present in the list.
        /// </summary>
        private void SetParentKnowledgeNodeSelectedStatus(KnowledgeInformationList kNode)
        {
            if (kNode.knowledgeid.Equals(RootKnowledge.knowledgeid))
            {
                return;
            }
            var parent = kNode.parentknowledgeid.Equals(RootKnowledge.knowledgeid) ? RootKnowledge : FindParentKnowledgeNode(kNode.parentknowledgeid);
            if (parent == null)
            {
                return;
            }
            // Lazy query, evaluated afresh by each use below, so it sees state changes made in
            // between.
            var knowledNodes = KnowledgeInformations.Where(o => o.parentknowledgeid.Equals(parent.knowledgeid));
            var any = knowledNodes.Any(o => o.IsSelectedForAsncyTree != false);
            var all = knowledNodes.All(o => o.IsSelectedForAsncyTree == true);
            if (!any)
            {
                parent.IsSelectedForAsncyTree = false;
                var nodeCondition = CurrentConditions.FirstOrDefault(o => o.ConditionId.Equals(kNode.knowledgeid) && o.ConditionType == ConditionTypeEnum.Knownledge);
                if (nodeCondition != null)
                {
                    CurrentConditions.Remove(nodeCondition);
                }
                var item = CurrentConditions.FirstOrDefault(o => o.ConditionId.Equals(parent.knowledgeid) && o.ConditionType == ConditionTypeEnum.Knownledge);
                if (item != null)
                {
                    CurrentConditions.Remove(item);
                }
            }
            else
            {
                if (all)
                {
                    parent.IsSelectedForAsncyTree = true;
                    // When the root becomes fully checked every chip is cleared, catalog chips
                    // included, and a single root chip replaces them; nothing lies above the root,
                    // so the walk returns here.
                    if (parent.knowledgeid.Equals(RootKnowledge.knowledgeid))
                    {
                        CurrentConditions.Clear();
                        CurrentConditions.Add(new ConditionItem
                        {
                            ConditionId = parent.knowledgeid,
                            ConditionName = "全部知识点",
                            ConditionType = ConditionTypeEnum.Knownledge,
                            SourceObj = parent
                        });
                        return;
                    }
                    foreach (var item in
                        knowledNodes.Select(
                            knowledNode =>
                                CurrentConditions.FirstOrDefault(
                                    o => o.ConditionId.Equals(knowledNode.knowledgeid) && o.ConditionType == ConditionTypeEnum.Knownledge))
                            .Where(item => item != null))
                    {
                        CurrentConditions.Remove(item);
                    }
                }
                else
                {
                    if (kNode.IsSelectedForAsncyTree != null)
                    {
                        if (parent.IsSelectedForAsncyTree == true)
                        {
                            // Same splitting of a fully checked ancestor's chip as in the catalog
                            // walk, stopping at the root or at the first ancestor that is not
                            // fully checked.
                            KnowledgeInformationList pNode = kNode;
                            var index = CurrentConditions.Count;
                            do
                            {
                                var cId = pNode.knowledgeid;
                                pNode = pNode.parentknowledgeid.Equals(RootKnowledge.knowledgeid)
                                    ? RootKnowledge
                                    : FindParentKnowledgeNode(pNode.parentknowledgeid);
                                if (!pNode.IsSelectedForAsncyTree.Equals(true))
                                {
                                    break;
                                }
                                var pId = pNode.knowledgeid;
                                // Reversed so that inserts at the same index keep the list order.
                                foreach (
                                    KnowledgeInformationList knowledNode in KnowledgeInformations.Where(o => o.parentknowledgeid.Equals(pId) && !o.knowledgeid.Equals(cId)).Reverse())
                                {
                                    CurrentConditions.Insert(index, new ConditionItem
                                    {
                                        ConditionId = knowledNode.knowledgeid,
                                        ConditionName = knowledNode.name,
                                        ConditionType = ConditionTypeEnum.Knownledge,
                                        SourceObj = knowledNode
                                    });
                                }
                                var item =
                                    CurrentConditions.FirstOrDefault(o => o.ConditionId.Equals(pId) && o.ConditionType == ConditionTypeEnum.Knownledge);
                                if (item != null)
                                {
                                    CurrentConditions.Remove(item);
                                }
                            } while (!pNode.knowledgeid.Equals(RootKnowledge.knowledgeid));
                        }
                        else if (parent.IsSelectedForAsncyTree == false)
                        {
                            CurrentConditions.Add(new ConditionItem
                            {
                                ConditionId = kNode.knowledgeid,
                                ConditionName = kNode.name,
                                ConditionType = ConditionTypeEnum.Knownledge,
                                SourceObj = kNode
                            });
                        }
                        else
                        {
                            if (kNode.IsSelectedForAsncyTree.Equals(true))
                            {
                                CurrentConditions.Add(new ConditionItem
                                {
                                    ConditionId = kNode.knowledgeid,
                                    ConditionName = kNode.name,
                                    ConditionType = ConditionTypeEnum.Knownledge,
                                    SourceObj = kNode
                                });
                            }
                            else if (kNode.IsSelectedForAsncyTree.Equals(false))
                            {
                                var item =
                                   CurrentConditions.FirstOrDefault(o => o.ConditionId.Equals(kNode.knowledgeid));
                                if (item != null)
                                {
                                    CurrentConditions.Remove(item);
                                }
                            }
                        }
                    }
                    // Assigned after the branches, which test the parent's previous state.
                    parent.IsSelectedForAsncyTree = null;
                }
            }
            SetParentKnowledgeNodeSelectedStatus(parent);
        }

        /// <summary>
        /// Looks up a knowledge item by id; Enumerable.First throws InvalidOperationException when
        /// no item matches.
        /// </summary>
        private KnowledgeInformationList FindParentKnowledgeNode(string parentknowledgeid)
        {
            return KnowledgeInformations.First(o => o.knowledgeid.Equals(parentknowledgeid));
        }

        /// <summary>
        /// Sets every descendant of the node to the given state and returns their ids, each id
        /// ahead of its own descendants' ids.
        /// </summary>
        private List<string> SetChildKnowledgeNodeSelectedStatus(KnowledgeInformationList node, bool status)
        {
            List<string> ids = new List<string>();
            foreach (KnowledgeInformationList knowledNode in KnowledgeInformations.Where(o => o.parentknowledgeid == node.knowledgeid))
            {
                knowledNode.IsSelectedForAsncyTree = status;
                ids.Add(knowledNode.knowledgeid);
                ids.AddRange(SetChildKnowledgeNodeSelectedStatus(knowledNode, status));
            }
            return ids;
        }

        /// <summary>
        /// Returns [id, name] for every checked leaf below the node, visiting all branches whatever
        /// their state; an item is a leaf when no item names it as its parent.
        /// </summary>
        private List<string[]> GetAllSelectedleafNodesForKnowledge(KnowledgeInformationList node)
        {
            List<string[]> nodes = new List<string[]>();
            foreach (KnowledgeInformationList info in KnowledgeInformations.Where(o => o.parentknowledgeid == node.knowledgeid))
            {
                if (KnowledgeInformations.Any(o => o.parentknowledgeid == info.knowledgeid))
                {
                    nodes.AddRange(GetAllSelectedleafNodesForKnowledge(info));
                }
                else
                {
                    if (info.IsSelectedForAsncyTree.Equals(true))
                    {
                        nodes.Add(new[] { info.knowledgeid, info.name });
                    }
                }
            }
            return nodes;
        }

        /// <summary>
        /// Returns the smallest set of [id, name] pairs that covers the checks below the node: a
        /// fully checked inner item stands for its subtree, a partial one is descended into, a
        /// checked leaf is listed, and unchecked items are skipped. Example: under partial K, a
        /// fully checked K1 that has children is returned as K1 alone, while a partial K2 yields
        /// only its checked descendants.
        /// </summary>
        private List<string[]> GetAllSelectedNodesForKnowledge(KnowledgeInformationList node)
        {
            List<string[]> nodes = new List<string[]>();
            foreach (KnowledgeInformationList info in KnowledgeInformations.Where(o => o.parentknowledgeid == node.knowledgeid && !o.IsSelectedForAsncyTree.Equals(false)))
            {
                if (KnowledgeInformations.Any(o => o.parentknowledgeid == info.knowledgeid))
                {
                    if (info.IsSelectedForAsncyTree == true)
                    {
                        nodes.Add(new[] { info.knowledgeid, info.name });
                    }
                    else
                    {
                        nodes.AddRange(GetAllSelectedNodesForKnowledge(info));
                    }
                }
                else
                {
                    if (true.Equals(info.IsSelectedForAsncyTree))
                    {
                        nodes.Add(new[] { info.knowledgeid, info.name });
                    }
                }
            }
            return nodes;
        }

        /// <summary>
        /// Restores knowledge checks from saved ids for modify mode. Each matching item is checked
        /// and given a chip; then one item per distinct parent has its chip removed and runs the
        /// upward walk. Removing it first keeps the walk, which may add a chip for that item, from
        /// making a duplicate, and one call per parent is enough because all its saved siblings are
        /// already checked.
        /// </summary>
        private void SetLeafKnowledgeNodesSelected(List<string> leafIds)
        {
            List<KnowledgeInformationList> kNodes = new List<KnowledgeInformationList>();
            // Null items and items without an id are skipped.
            foreach (KnowledgeInformationList kNode in KnowledgeInformations.Where(o => o != null && o.knowledgeid != null && leafIds.Contains(o.knowledgeid)))
            {
                kNode.IsSelectedForAsncyTree = true;
                kNodes.Add(kNode);
                CurrentConditions.Add(new ConditionItem
                {
                    ConditionId = kNode.knowledgeid,
                    ConditionName = kNode.name,
                    ConditionType = ConditionTypeEnum.Knownledge,
                    SourceObj = kNode
                });
            }
            // Keeps the first item for each parent id.
            kNodes = kNodes.DistinctBy(o => o.parentknowledgeid).ToList();
            foreach (KnowledgeInformationList kNode in kNodes)
            {
                var item = CurrentConditions.FirstOrDefault(o => o != null && o.ConditionId == kNode.knowledgeid);
                if (item != null)
                {
                    CurrentConditions.Remove(item);
                }
                SetParentKnowledgeNodeSelectedStatus(kNode);
            }
        }

        #region 清空

        /// <summary>
        /// Stores the current section, grade and subject lists; the summary text is the grade name
        /// followed directly by the subject name, with no separator.
        /// </summary>
        public void SetQueryParameters(List<string> sections, List<string> grades, List<string> subjects, string gradeName, string subjectName)
        {
            Section = sections;
            Grade = grades;
            Subject = subjects;
            SelectSubjectAndGradeInfo = gradeName + subjectName;
        }

        /// <summary>
        /// Copies only the first entry of each list into the parameter list for the given tree, in
        /// the order section, subject, grade; missing lists give empty strings, which GetBookData
        /// treats as no filter.
        /// </summary>
        public void SaveQueryParameters(ConditionTypeEnum conditionType)
        {
            var section = "";
            var subject = "";
            var grade = "";
            if (Section != null && Section.Any())
            {
                section = Section[0];
            }
            if (Subject != null && Subject.Any())
            {
                subject = Subject[0];
            }
            if (Grade != null && Grade.Any())
            {
                grade = Grade[0];
            }
            if (conditionType == ConditionTypeEnum.Catalog)
            {
                QueryBookParameter = new List<string> { section, subject, grade };
            }
            else if (conditionType == ConditionTypeEnum.Knownledge)
            {
                QueryKnownledgeParameter = new List<string> { section, subject, grade };
            }
        }

        /// <summary>
        /// Turns tree state into the ids used as search conditions, or null when the requested tree
        /// is not enabled, not loaded, or has nothing checked. Catalog conditions are leaf ids of
        /// the one selected book; knowledge conditions use the minimal covering set, so a fully
        /// checked inner item is returned as its own id.
        /// </summary>
        public List<string> GetConditions(ConditionTypeEnum conditionType)
        {
            if (conditionType.Equals(ConditionTypeEnum.Catalog) && IsCheckedRadCatalog && TemplateCatalogList != null)
            {
                // Only one book can be checked or partial at a time, so the first match is the
                // selected one.
                var bookCatalog = TemplateCatalogList.FirstOrDefault(o => o.IsBook && !Equals(o.IsSelectedForAsncyTree, false));
                if (bookCatalog == null)
                {
                    return null;
                }
                // Example: chapter C1 checked with loaded leaf sections S1 and S2 gives
                // ["S1","S2"], not C1.
                var allSelectedleafNodes = GetAllSelectedleafNodesForCatalog(bookCatalog);
                if (!allSelectedleafNodes.Any())
                {
                    return null;
                }
                return allSelectedleafNodes.Select(o => o[0]).ToList();
            }
            if (conditionType.Equals(ConditionTypeEnum.Knownledge) && IsCheckedKnownledgeTree && KnowledgeInformations != null)
            {
                // The upward walk leaves the root unchecked only when nothing below it is checked.
                if (Equals(RootKnowledge.IsSelectedForAsncyTree, false))
                {
                    return null;
                }
                var allSelectedleafNodes = GetAllSelectedNodesForKnowledge(RootKnowledge);
                if (!allSelectedleafNodes.Any())
                {
                    return null;
                }
                return allSelectedleafNodes.Select(o => o[0]).ToList();
            }
            return null;
        }

        /// <summary>
        /// Chip names joined with commas, for example "C2,S1,S3"; an empty string when there are no
        /// chips.
        /// </summary>
        public string GetConditionsInfo()
        {
            return string.Join(",", CurrentConditions.Select(o => o.ConditionName).ToArray());
        }

        /// <summary>
        /// Rebuilds tree checks and chips from a saved condition, for editing. The catalog part
        /// only matches chapters already loaded under the saved book, and its id list is copied
        /// because SetLeafNodesSelected removes ids as it uses them.
        /// </summary>
        public void SetConditionsForModifyMode(SmartOrganizeConditionModel item)
        {
            if (item.chapterIdList.IsNotEmpty())
            {
                IsCheckedRadCatalog = true;
                var cBook = TemplateCatalogList.FirstOrDefault(o => o.IsBook && o.CatalogNode.catalogId.Equals(item.BookId));
                if (cBook != null)
                {
                    var list = item.chapterIdList.CopyObject();
                    SetLeafNodesSelected(cBook, list);
                }
            }
            if (item.knowledgeIdList.IsNotEmpty())
            {
                IsCheckedKnownledgeTree = true;
                var list = item.knowledgeIdList.CopyObject();
                SetLeafKnowledgeNodesSelected(list);
            }
            RaisePropertyChanged("CurrentConditions");
        }

        /// <summary>
        /// Asks the server which direct leaf children of a catalog or knowledge node have questions
        /// and marks the rest with HasNoneQuestion. Nothing is sent when the node is itself a leaf
        /// or has no leaf children. The request runs on a worker thread and the callback updates
        /// the nodes.
        /// </summary>
        public void CheckNodesHasQuestions(BookCatalogNode catalog, KnowledgeInformationList knowledge)
        {
            CheckCatalogKnowledgeBgQuestionReq req = new CheckCatalogKnowledgeBgQuestionReq();
            object target = null;
            if (catalog != null)
            {
                if (catalog.IsLeaf == Visibility.Collapsed || catalog.Nodes.IsEmpty())
                {
                    return;
                }
                // Only direct children with Collapsed IsLeaf, that is leaves, are sent; inner
                // children get their own check when GetBookCatalog loads them.
                var leafIds = catalog.Nodes.Where(o => o.IsLeaf == Visibility.Collapsed).Select(o => o.CatalogNode.catalogId).ToList();
                if (leafIds.IsEmpty())
                {
                    return;
                }
                target = catalog;
                req.catalogIdList = leafIds;
            }
            if (knowledge != null)
            {
                // A knowledge item counts as a leaf when its isleaf is "1".
                var kids = KnowledgeInformations.Where(o => o.parentknowledgeid == knowledge.knowledgeid
                                                       && "1".Equals(o.isleaf))
                                             .Select(o => o.knowledgeid).ToList();
                if ("1".Equals(knowledge.isleaf) || kids.IsEmpty())
                {
                    return;
                }
                target = knowledge;
                req.knowledgeIdList = kids;
            }
            // The target node travels with the request so the callback knows which kind of node to
            // update.
            AsyncGetJsonDataWithParam<CheckCatalogKnowledgeBgQuestionReq, CheckCatalogKnowledgeBgQuestionResp>(req, target, (b, resp, obj, msg) =>
            {
                if (!b)
                {
                    // The message box is shown through the dispatcher because the callback runs on
                    // the worker thread.
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(msg, MsgButton.OK, "", ShowModes.ControlUi));
                }
                else
                {
                    // any is false when the response is null or lists no ids; then every leaf
                    // child and the node itself are marked as having no questions.
                    var any = resp != null && resp.checkQuestionList.IsNotEmpty();
                    if (obj is BookCatalogNode)
                    {
                        BookCatalogNode catalogNode = obj as BookCatalogNode;
                        foreach (BookCatalogNode node in catalogNode.Nodes.Where(o => o.IsLeaf == Visibility.Collapsed))
                        {
                            // A leaf is marked unless its id appears in checkQuestionList.
                            node.HasNoneQuestion = !(any && resp.checkQuestionList.Contains(node.CatalogNode.catalogId));
                        }
                        if (!any)
                        {
                            catalogNode.HasNoneQuestion = true;
                        }
                    }
                    if (obj is KnowledgeInformationList)
                    {
                        KnowledgeInformationList item = obj as KnowledgeInformationList;
                        foreach (KnowledgeInformationList info in KnowledgeInformations.Where(o => o.parentknowledgeid == item.knowledgeid
                                                       && "1".Equals(o.isleaf)))
                        {
                            // Same rule as the catalog case, written as !any || !contains.
                            info.HasNoneQuestion = !any || !resp.checkQuestionList.Contains(info.knowledgeid);
                        }
                        if (!any)
                        {
                            item.HasNoneQuestion = true;
                        }
                    }
                }
            });
        }


        /// <summary>
        /// Refreshes the book list from the first section, subject and grade, read through
        /// SaveQueryParameters, which gives empty strings for missing lists.
        /// </summary>
        public void QueryBookData()
        {
            SaveQueryParameters(ConditionTypeEnum.Catalog);
            GetBookData(QueryBookParameter[0], QueryBookParameter[1], QueryBookParameter[2], "");
        }

        /// <summary>
        /// Requests every book matching the given filters in one call and rebuilds the book lists
        /// on the UI thread. An empty or null argument adds no filter; the book name is matched
        /// fuzzily, while subject and grade must match exactly.
        /// </summary>
        public void GetBookData(string sectionId, string subjectId, string gradeId, string bookName)
        {
            // A single page of up to 10000 books, so no paging is done here.
            GetAllBookListReq req = new GetAllBookListReq
            {
                searchConditionList = new List<SearchCondition>(),
                pagination = new Pagination
                {
                    numPerPage = "10000",
                    pageNo = "1"
                },
                searchType = "1"
            };
            // The section goes into its own field rather than into a search condition.
            if (!string.IsNullOrEmpty(sectionId))
            {
                req.sectionIds = sectionId;
            }
            if (!string.IsNullOrEmpty(subjectId))
            {
                req.searchConditionList.Add(new SearchCondition
                {
                    key =
                        GetAllBookListReq.SearchKeyEnum.SubjectId.EnumToString(),
                    @operator = SearchCondition.OperatorEnum.Equal.EnumToString(),
                    value = subjectId
                });
            }
            if (!string.IsNullOrEmpty(gradeId))
            {
                req.searchConditionList.Add(new SearchCondition
                {
                    key =
                        GetAllBookListReq.SearchKeyEnum.GradeId.EnumToString(),
                    @operator = SearchCondition.OperatorEnum.Equal.EnumToString(),
                    value = gradeId
                });
            }
            if (!string.IsNullOrEmpty(bookName))
            {
                req.searchConditionList.Add(new SearchCondition
                {
                    key =
                        GetAllBookListReq.SearchKeyEnum.BookName.EnumToString(),
                    @operator = SearchCondition.OperatorEnum.FuzzyMatch.EnumToString(),
                    value = bookName
                });
            }
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAllBookListReq, GetAllBookListRsp>()
                .GetJsonData(req, (b, resp, arg3) =>
                {
                    if (b)
                    {
                        // The book lists are bound to the view, so they are rebuilt on the UI
                        // thread.
                        DispatcherUtils.Invoke(() =>
                        {
                            try
                            {
                                if (resp != null)
                                {
                                    BookConvertNode(resp.bookList);
                                }
                                // Sent even when the response is null, so listeners refresh the
                                // catalog view after every successful call; an exception from the
                                // rebuild or the message is written to the log.
                                CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                                .NotifyColleagues(PaperMsg.MSG_REFRESHCATALOGLIST);
                            }
                            catch (Exception ex)
                            {
                                Log.Write(Log.LogType.Info, ex.ToString());
                            }
                        });
                    }
                    else
                    {
                        // On failure the server's result message is shown as a popup.
                        MsgBoxService.ShowPopupMsg(resp.serverResult.resultMessage, true);
                    }
                }, true);
        }

        /// <summary>
        /// Replaces both book lists with new ones, dropping all previous checks and loaded
        /// chapters. Each non-null book becomes a root BookCatalogNode (unchecked, not a leaf,
        /// empty parent id) plus a MyObject wrapper holding that node, so both lists keep the same
        /// order. A null or empty list leaves both lists empty.
        /// </summary>
        public void BookConvertNode(List<BookInfo> books)
        {
            CatalogList = new ObservableCollection<MyObject>();
            TemplateCatalogList = new ObservableCollection<BookCatalogNode>();
            if (books != null && books.Count > 0)
            {
                foreach (BookInfo bookInfo in books)
                {
                    if (bookInfo != null)
                    {
                        CatalogInfo catalogInfo = new CatalogInfo
                        {
                            parentCatalogId = "",
                            catalogName = bookInfo.bookName,
                            catalogId = bookInfo.bookId,
                            isLeaf = "0"
                        };
                        BookCatalogNode node = new BookCatalogNode
                        {
                            IsBook = true,
                            IsLeaf = Visibility.Visible,
                            IsSelectedForAsncyTree = false,
                            CatalogNode = catalogInfo
                        };
                        TemplateCatalogList.Add(node);
                        MyObject obj = new MyObject(bookInfo.bookName, node, "0", "", true)
                        {
                            strId = bookInfo.bookId
                        };
                        CatalogList.Add(obj);
                    }
                }
            }
        }

        /// <summary>
        /// Supplies the children shown when a catalog node is expanded. A book fetches its catalog
        /// through SelectBookHelp and stores it in Nodes, replacing any earlier load; a chapter
        /// uses the Nodes already there. Children are set checked when this node is fully checked
        /// and unchecked otherwise, and the question check runs for the node after the list is
        /// built.
        /// </summary>
        public List<MyObject> GetBookCatalog(BookCatalogNode selNode)
        {
            List<MyObject> list = new List<MyObject>();
            if (selNode == null)
            {
                return list;
            }

            if (selNode.IsBook)
            {
                List<BookCatalogNode> nodes = SelectBookHelp.GetBookCatalog(new BookInfo
                {
                    bookId = selNode.CatalogNode.catalogId
                });
                // An empty or missing catalog leaves Nodes as it was and returns an empty list.
                if (nodes == null || nodes.Count <= 0)
                {
                    return list;
                }
                selNode.Nodes = nodes;
                foreach (BookCatalogNode catalogNode in nodes)
                {
                    catalogNode.IsSelectedForAsncyTree = selNode.IsSelectedForAsncyTree == true ? true : false;
                    MyObject obj = new MyObject(catalogNode.CatalogNode.catalogName, catalogNode, catalogNode.CatalogNode.isLeaf, "", true);
                    list.Add(obj);
                }
                CheckNodesHasQuestions(selNode, null);
                return list;
            }

            // A chapter's Nodes must already be set, as they are for chapters loaded through their
            // book.
            foreach (BookCatalogNode catalogNode in selNode.Nodes)
            {
                catalogNode.IsSelectedForAsncyTree = selNode.IsSelectedForAsncyTree == true ? true : false;
                MyObject obj = new MyObject(catalogNode.CatalogNode.catalogName,
                    catalogNode, catalogNode.CatalogNode.isLeaf, "", true);
                list.Add(obj);
            }
            CheckNodesHasQuestions(selNode, null);
            return list;
        }

        #endregion
        /// <summary>
        /// Runs a synchronous JSON request on a BackgroundWorker and invokes the callback on that
        /// worker thread with the success flag, the response, the caller's param and the error
        /// message. Callers must marshal any UI work themselves.
        /// </summary>
        private static void AsyncGetJsonDataWithParam<TReq, TResp>(TReq req, object param, Action<bool, TResp, object, string>
callback) where TReq : IReqBase where TResp : class, IRespBase
        {
            BackgroundWorker worker = new BackgroundWorker();
            worker.DoWork += (sender, args) =>
            {
                TResp response;
                string errorMsg;
                var result = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<TReq, TResp>().GetJsonData(req, out response, out errorMsg, true);
                // Unpacked in the order built below: callback first, then param.
                object[] pams = args.Argument as object[];
                Action<bool, TResp, object, string> ac = pams[0] as Action<bool, TResp, object, string>;
                var p = pams[1];
                if (ac != null)
                {
                    ac(result, response, p, errorMsg);
                }
            };
            object[] para = { callback, param };
            worker.RunWorkerAsync(para);
        }

        /// <summary>
        /// Builds a new list from the knowledgelist elements of the shared XML, with every item
        /// unchecked and no subject filter. Each element needs parentknowledgeid, knowledgeid,
        /// name, isleaf and subjectid children, since Value is read on each of them.
        /// </summary>
        public List<KnowledgeInformationList> GetAllKnowledgeInformationList()
        {
            return _root.Elements("knowledgelist")
                .Select(n => new KnowledgeInformationList
                {
                    parentknowledgeid = n.Element("parentknowledgeid").Value,
                    knowledgeid = n.Element("knowledgeid").Value,
                    name = n.Element("name").Value,
                    isleaf = n.Element("isleaf").Value,
                    subjectid = n.Element("subjectid").Value,
                    IsSelectedForAsncyTree = false
                }).ToList();
        }
    }
}
