/*
 * Fills an AsynTreeView2 with WPF TreeViewItems built from a theme hierarchy. One public entry
 * point handles IntellectualTheme lists and one handles Theme lists, each backed by its own
 * recursive CreateTreeViewItem overload. Each item shows the node's themeName as its header and
 * keeps the node itself in Tag. A node's whole subtree is built before the node is attached to its
 * parent. Items with children are expanded, while leaves are collapsed and passed to
 * SetItemNotLoaded with false.
 */
using System;
using System.Linq;
using RalmeNix.CommonUIControl.AsyncTreeView;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.Paper.GetIntellectualList;
using RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy;

namespace RalmeNix.Paper.Function
{
    /// <summary>
    /// Keeps no state; each call appends to the tree's root items without clearing those already
    /// there.
    /// </summary>
    public class TreeViewLoadDataHelpcs
    {
        /// <summary>
        /// 递归遍历树
        /// </summary>
        /// <param name="ansTreeView"></param>
        /// <param name="templateIntellectualThemeList"></param>
        public static void RecuFindChild(AsynTreeView2 ansTreeView, ObservableCollection<IntellectualTheme> templateIntellectualThemeList)
        {
            // A null list adds nothing to the tree.
            if (templateIntellectualThemeList != null)
            {
                //第一级目录
                foreach (IntellectualTheme treeNode in templateIntellectualThemeList)
                {
                    TreeViewItem treeViewItem = new TreeViewItem();
                    treeViewItem.Header = treeNode.themeName;
                    treeViewItem.Tag = treeNode;
                    // The whole subtree is built first, then this item is added to the tree
                    // control's root items.
                    CreateTreeViewItem(ansTreeView, treeViewItem, treeNode);
                    ansTreeView.asynTree.Items.Add(treeViewItem);
                    // Expanded by default; a node whose ChildList is null or empty is collapsed
                    // again and reported to the tree view through SetItemNotLoaded with false.
                    treeViewItem.IsExpanded = true;
                    if (treeNode.ChildList == null || treeNode.ChildList.Count <= 0)
                    {
                        treeViewItem.IsExpanded = false;
                        ansTreeView.SetItemNotLoaded(treeViewItem, false);
                    }
                }

            }
        }

        /// <summary>
        /// 用递归的方法把treeview写出来
        /// </summary>
        /// <param name="treeViewItem"></param>
        /// <param name="intellectualTheme"></param>
        private static void CreateTreeViewItem(AsynTreeView2 ansTreeView, TreeViewItem treeViewItem, IntellectualTheme intellectualTheme)
        {
            // Recursion depth equals the depth of the hierarchy, which must not contain cycles, or
            // a node reachable from its own ChildList would recurse without end.
            if (intellectualTheme.ChildList != null)
            {
                foreach (IntellectualTheme treeNode in intellectualTheme.ChildList)
                {
                    TreeViewItem childTreeViewItem = new TreeViewItem();
                    childTreeViewItem.Header = treeNode.themeName;
                    childTreeViewItem.Tag = treeNode;
                    CreateTreeViewItem(ansTreeView, childTreeViewItem, treeNode);
                    // Children keep the order of ChildList.
                    treeViewItem.Items.Add(childTreeViewItem);
                    childTreeViewItem.IsExpanded = true;
                    if (treeNode.ChildList == null || treeNode.ChildList.Count <= 0)
                    {
                        childTreeViewItem.IsExpanded = false;
                        // Leaf children get the same SetItemNotLoaded call as root leaves.
                        ansTreeView.SetItemNotLoaded(childTreeViewItem, false);
                    }
                }
            }
        }

        /// <summary>
        /// 递归遍历树
        /// </summary>
        /// <param name="ansTreeView"></param>
        /// <param name="templateIntellectualThemeList"></param>
        public static void RecuFindThemePaperChild(AsynTreeView2 ansTreeView, ObservableCollection<Theme> templateIntellectualThemeList)
        {
            // Same steps as RecuFindChild but for Theme nodes; the node type decides which
            // CreateTreeViewItem overload runs.
            if (templateIntellectualThemeList != null)
            {
                //第一级目录
                foreach (Theme treeNode in templateIntellectualThemeList)
                {
                    TreeViewItem treeViewItem = new TreeViewItem();
                    treeViewItem.Header = treeNode.themeName;
                    treeViewItem.Tag = treeNode;
                    CreateTreeViewItem(ansTreeView, treeViewItem, treeNode);
                    ansTreeView.asynTree.Items.Add(treeViewItem);
                    treeViewItem.IsExpanded = true;
                    if (treeNode.ChildList == null || treeNode.ChildList.Count <= 0)
                    {
                        treeViewItem.IsExpanded = false;
                        ansTreeView.SetItemNotLoaded(treeViewItem, false);
                    }
                }

            }
        }

        /// <summary>
        /// 用递归的方法把treeview写出来
        /// </summary>
        /// <param name="treeViewItem"></param>
        /// <param name="themePaper"></param>
        private static void CreateTreeViewItem(AsynTreeView2 ansTreeView, TreeViewItem treeViewItem, Theme themePaper)
        {
            // Walks Theme.ChildList exactly as the IntellectualTheme overload walks its own
            // children.
            if (themePaper.ChildList != null)
            {
                foreach (Theme treeNode in themePaper.ChildList)
                {
                    TreeViewItem childTreeViewItem = new TreeViewItem();
                    childTreeViewItem.Header = treeNode.themeName;
                    childTreeViewItem.Tag = treeNode;
                    CreateTreeViewItem(ansTreeView, childTreeViewItem, treeNode);
                    treeViewItem.Items.Add(childTreeViewItem);
                    childTreeViewItem.IsExpanded = true;
                    if (treeNode.ChildList == null || treeNode.ChildList.Count <= 0)
                    {
                        childTreeViewItem.IsExpanded = false;
                        ansTreeView.SetItemNotLoaded(childTreeViewItem, false);
                    }
                }
            }
        }
    }
}
