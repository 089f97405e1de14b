/*
 * Left-hand condition panel for building a paper, where the user picks conditions from a book
 * catalog tree or a knowledge-point tree, chosen by two radio buttons. It takes its
 * LeftConditionControlViewModel from the DataContext on load, and may find an outer
 * SmartOrganizeConditionsViewModel in Tag, whose condition list is cleared with the local one on
 * mode or book switches. Both trees load lazily: they call back into GetChildChapter and
 * GetChildKnowledge for each level. Section, subject and grade choices are compared with the
 * values saved for the active mode, and a tree reloads only when they differ. Clicking a tree item
 * passes the node to the view model and raises the bubbling OnConditionChanged event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessLaunchCommon;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.CommonUIControl.AsyncTreeView;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.LaunchMVVM;
using RalmeNix.Paper.Service;
using RalmeNix.Paper.ViewModel.SmartOrganizePaper;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using RalmeNix.Paper.Model;
using RalmeNix.JsonModel.Book.GetAllBookList;
using GetAllKnowledgeInformationList = RalmeNix.JsonModel.Question.QuestionManager.GetAllKnowledgeInformationList;

using AddinService.Model;
using AddinService.Message;
using RalmeNix.Utils;
using AddinService.Enum;

namespace RalmeNix.Paper.View.SmartOrganizePaper
{
    /// <summary>左侧条件组件
    /// LeftConditionControl.xaml 的交互逻辑
    /// </summary>
    public partial class LeftConditionControl : UserControl
    {
        #region 路由事件

        /// <summary>
        /// 条件变更事件
        /// </summary>
        public static readonly RoutedEvent OnConditionChangedEvent = EventManager.RegisterRoutedEvent("OnConditionChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<LeftConditionControl>), typeof(LeftConditionControl));

        /// <summary>
        /// 条件变更事件
        /// </summary>
        public event RoutedPropertyChangedEventHandler<LeftConditionControl> OnConditionChanged
        {
            // Handlers go through the routed event system, so parents can listen via the bubbling
            // event raised at the end of ItemOnClick.
            add { AddHandler(OnConditionChangedEvent, value); }
            remove { RemoveHandler(OnConditionChangedEvent, value); }
        }

        #endregion

        /// <summary>
        /// Set true on each load; cleared when the root catalog list comes back empty, or when
        /// SetCurrentCatalog reaches the target catalog.
        /// </summary>
        private bool isFirstLoad;
        /// <summary>
        /// Catalog ids on the path from a top-level node down to a target catalog, built by
        /// FindParentId and followed by FindLastExpandedItem.
        /// </summary>
        private List<string> _parents;
        /// <summary>
        /// Set in OnLoaded; most members below read it directly, so they expect the control to have
        /// loaded first.
        /// </summary>
        private LeftConditionControlViewModel _vm;

        public LeftConditionControl()
        {
            InitializeComponent();

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            // Registered in Loaded and removed in Unloaded, so a control loaded again keeps
            // receiving catalog refresh messages.
            
        }

        /// <summary>
        /// 控件初始化，数据默认刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="routedEventArgs"></param>
        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            //目录树、知识点树未加载状态
            isFirstLoad = true;
            // A fresh path list on every load, so nothing left from an earlier load carries over.
            _parents = new List<string>();
            // The control itself is passed as recipient, which lets OnUnloaded remove this
            // registration by recipient alone.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register( PaperMsg.MSG_REFRESHCATALOGLIST, RefreshCatalogList,this);

            // Everything after this block reads _vm, so the control expects its DataContext to be
            // a LeftConditionControlViewModel by the time it loads.
            if (this.DataContext is LeftConditionControlViewModel)
            {
                _vm = this.DataContext as LeftConditionControlViewModel;
                _vm.Init();
            }

            //一旦反查导致添加窗口打开时，第一次LeftcontorlView加载不能确定当前章节选择状态的问题。
            // 上次使用的书和目录，添加反查是要同书本（不能另外的区域生成）
            if (_vm.LastUsedBookInfo == null)
            {
                // With no remembered book, the current lesson package's book and catalog become
                // the starting point.
                _vm.LastUsedBookInfo = new JsonModel.Book.GetAllBookList.BookInfo()
                {
                    bookId = ContextService.AddInDataCtx.CurrentLessonPackage.bookId,
                    catalogId = ContextService.AddInDataCtx.CurrentLessonPackage.catalogId
                };
            }

            //套锦添加
            SetTreeViewEnable(ContextService.AddInDataCtx.RunType);


        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // Removes every MSG_REFRESHCATALOGLIST handler registered with this control as
            // recipient.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(PaperMsg.MSG_REFRESHCATALOGLIST, this);
        }

        /// <summary>
        /// 点击左上角重新选择学段、学科、年级
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SubjectAndGradeOnMouseDown(object sender, MouseButtonEventArgs e)
        {
          
            // The border is changed even when no enclosing conditions control is found below.
            _vm.LeftThickness =new Thickness(1, 1, 1,0);

            // Looks up the enclosing SmartOrganizeConditions ancestor named "ConditionsCtrl";
            // without it the click has no further effect.
            var smartOrganizeConditions = VisualTreeUtils.GetParentObject<SmartOrganizeConditions>(this, "ConditionsCtrl");
            if (smartOrganizeConditions == null)
            {
                return;
            }

        

            smartOrganizeConditions.ShowLeftconditionCtrl();
        }

        /// <summary>
        /// 点击知识点树触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiRadKnownledge_OnClick(object sender, RoutedEventArgs e)
        {
            // Tag may hold the outer conditions view model; when it doesn't, only this control's
            // own conditions are checked and cleared.
            SmartOrganizeConditionsViewModel vm = this.Tag as SmartOrganizeConditionsViewModel;

            //若切换组卷方式，提示当前有条件，切换组卷方式会清空
            if (_vm.CurrentConditions.IsNotEmpty() || (vm != null && vm.ConditionList.IsNotEmpty()))
            {
                var result = MsgBoxService.ShowMsg("切换组卷方式将清空你的当前设置，是否继续", MsgButton.OkCancel, "提示");
                if (result == MsgResult.Cancel)
                {
                    // On Cancel, both radio buttons are put back so the catalog mode stays
                    // selected.
                    AiRadKnownledge.IsChecked = false;
                    AiRadCatalog.IsChecked = true;
                    return;
                }
            }

            if (vm != null)
            {
                vm.ClearAllConditions();
            }
            else
            {
                //清空已选择条件
                _vm.ClearCurrentConditionsCmd.Execute(null);
            }

            // Only the switch to knowledge mode clears the current book id.
            _vm.CurrentBookId = string.Empty;

            // Reloads only if section, subject or grade differ from those saved for knowledge
            // mode; e.g. with nothing saved, all three compare as "", so any non-empty selection
            // reloads.
            if (ValidQueryParameterEdit(ConditionTypeEnum.Knownledge))
            {
                RefreshKnownledgeList();
            }
        }

        /// <summary>
        /// 点击目录树触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AiRadCatalog_OnClick(object sender, RoutedEventArgs e)
        {
            SmartOrganizeConditionsViewModel vm = this.Tag as SmartOrganizeConditionsViewModel;

            //若切换组卷方式，提示当前有条件，切换组卷方式会清空
            if (_vm.CurrentConditions.IsNotEmpty() || (vm != null && vm.ConditionList.IsNotEmpty()))
            {
                var result = MsgBoxService.ShowMsg("切换组卷方式将清空你的当前设置，是否继续", MsgButton.OkCancel, "提示");
                if (result == MsgResult.Cancel)
                {
                    // Mirror of the knowledge handler: Cancel restores the knowledge radio button.
                    AiRadCatalog.IsChecked = false;
                    AiRadKnownledge.IsChecked = true;
                    return;
                }
            }

            if (vm != null)
            {
                vm.ClearAllConditions();
            }
            else
            {
                //清空已选择条件
                _vm.ClearCurrentConditionsCmd.Execute(null);
            }

            if (ValidQueryParameterEdit(ConditionTypeEnum.Catalog))
            {
                _vm.QueryBookData();
            }
        }

        /// <summary>
        /// 获取当前查询参数
        /// </summary>
        /// <returns></returns>
        public List<string> GetCurrentQueryParameters()
        {
            if (_vm == null)
            {
                return null;
            }

            // Catalog mode wins when both flags are set, and a list is returned only when it holds
            // at least section, subject and grade; the view model's own list instance is returned.
            if (_vm.IsCheckedRadCatalog && _vm.QueryBookParameter != null && _vm.QueryBookParameter.Count >= 3)
            {
                return _vm.QueryBookParameter;
            }

            if (_vm.IsCheckedKnownledgeTree && _vm.QueryKnownledgeParameter != null && _vm.QueryKnownledgeParameter.Count >= 3)
            {
                return _vm.QueryKnownledgeParameter;
            }

            return null;
        }

        /// <summary>
        /// 更新当前查询参数
        /// </summary>
        /// <param name="sections">学段</param>
        /// <param name="grades">年级</param>
        /// <param name="subjects">学科</param>
        /// <param name="gradeName">年级名称</param>
        /// <param name="subjectName">学科名称</param>
        /// <returns></returns>
        public bool UpdateQueryParameters(List<string> sections, List<string> grades, List<string> subjects,string gradeName,string subjectName)
        {
            // False means either the control has not loaded or, below, the new parameters matched
            // the saved ones so no tree reload was needed.
            if (_vm == null)
            {
                return false;
            }

            //刷新视图数据
            _vm.SetQueryParameters(sections, grades, subjects, gradeName, subjectName);

            //更新树
            if (_vm.IsCheckedRadCatalog)
            {
                if (!ValidQueryParameterEdit(ConditionTypeEnum.Catalog))
                {
                    return false;
                }

                _vm.QueryBookData();
            }
            else if (_vm.IsCheckedKnownledgeTree)
            {
                if (!ValidQueryParameterEdit(ConditionTypeEnum.Knownledge))
                {
                    return false;
                }

                RefreshKnownledgeList();
            }

            // Also reached when neither mode is checked, in which case no tree is touched.
            return true;
        }

      
        #region 目录树

        private void RefreshCatalogList()
        {
            // Runs on the UI thread because this is a messenger callback; the tree is emptied and
            // rooted again at key "0" with GetChildChapter as loader.
            DispatcherUtils.Invoke(() =>
            {
                BookCatalogTree.ResetTree();
                BookCatalogTree.StartItemLoading("0","",GetChildChapter,"",false,false,false);
            });
           
        }

        private IEnumerable<AsynTreeView2.MyObject> GetChildChapter(object fatherTheme)
        {
            // Key "0" stands for the root, which takes the view model's top-level catalog list; an
            // empty list on first load ends the first-load state.
            if ("0".Equals(fatherTheme))
            {
                if (isFirstLoad && (_vm.CatalogList == null || _vm.CatalogList.Count == 0))
                {
                    isFirstLoad = false;
                }
                return _vm.CatalogList;
            }
            if (fatherTheme is BookCatalogNode)
            {
                var node = fatherTheme as BookCatalogNode;
                // Child chapters of a book or chapter node come from the view model; any other key
                // yields null.
                return _vm.GetBookCatalog(node);
            }
            return null;
        }

       

        #endregion


        #region 知识点树

        private void RefreshKnownledgeList()
        {
            DispatcherUtils.Invoke(() =>
            {
                // After clearing, the count check always passes, so the tree is rebuilt whenever
                // _vm is set.
                KnownledgeTree.asynTree.Items.Clear();
                if (_vm != null && KnownledgeTree.asynTree.Items.Count <= 0)
                {
                    InitKnownledgeTree();
                }
            });
           
        }

        private void InitKnownledgeTree()
        {
            // Saving here makes later ValidQueryParameterEdit calls compare against the parameters
            // used for this build.
            _vm.SaveQueryParameters(ConditionTypeEnum.Knownledge);

            List<GetAllKnowledgeInformationList.KnowledgeInformationList> knowledgeInformationLists = _vm.GetAllKnowledgeInformationList();

            //若学科为全部，不筛选学科
            if (string.IsNullOrEmpty(_vm.Subject[0]))
            {
                _vm.KnowledgeInformations = knowledgeInformationLists;
                KnownledgeTree.StartItemLoading(_vm.RootKnowledge.knowledgeid, GetChildKnowledge, true);
            }
            else
            {
                // With a subject chosen, only that subject's knowledge points are kept, and the
                // root is shown with the localized knowledge label instead.
                _vm.KnowledgeInformations = knowledgeInformationLists.Where(o => o.subjectid == _vm.Subject[0]).ToList();
                //不显示根节点，知识点显示
                KnownledgeTree.StartItemLoading(_vm.RootKnowledge.knowledgeid, _vm.RootKnowledge, GetChildKnowledge, LanguageFactory.GetStringByKey("GlobalLanguage_Knowledge"), true, false, false);
            }
        }

        private IEnumerable<AsynTreeView2.MyObject> GetChildKnowledge(object itemSelf)
        {
            if (itemSelf != null)
            {
                string strFatherKnowledgeId = "";
                GetAllKnowledgeInformationList.KnowledgeInformationList fatherKnowledge;
                // A string item is the root key passed to StartItemLoading, so it maps to the root
                // knowledge node.
                if (itemSelf is string)
                {
                    fatherKnowledge = _vm.RootKnowledge;
                    strFatherKnowledgeId = _vm.RootKnowledge.knowledgeid;
                }
                else
                {
                    fatherKnowledge = itemSelf as GetAllKnowledgeInformationList.KnowledgeInformationList;
                    // Items of any other type leave the parent id as "", which matches entries
                    // whose parentknowledgeid is "".
                    if (fatherKnowledge != null)
                        strFatherKnowledgeId = fatherKnowledge.knowledgeid;
                }

                // Children are the loaded knowledge points pointing at this parent; question
                // counts are checked only for parents that have children.
                var result = _vm.KnowledgeInformations.Where(o => o.parentknowledgeid == strFatherKnowledgeId).ToList();
                if (result.Any())
                {
                    _vm.CheckNodesHasQuestions(null, fatherKnowledge);
                    return result.Select(o => new AsynTreeView2.MyObject(o.name, o, o.isleaf));
                }
            }

            // No children, or a null item, yields null rather than an empty sequence.
            return null;
        }

        #endregion

        /// <summary>
        /// 按钮状态更改时触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ItemOnClick(object sender, RoutedEventArgs e)
        {
            // Only AiCheckBox senders are handled; anything else returns without raising the
            // change event.
            var checkbox = sender as AiCheckBox;
            if (checkbox == null)
            {
                return;
            }

            if (checkbox.DataContext is BookCatalogNode)
            {
                var node = checkbox.DataContext as BookCatalogNode;

                SmartOrganizeConditionsViewModel vm = this.Tag as SmartOrganizeConditionsViewModel;
                //与上次选择的书不一致，且存在选择的题   弹窗提示用户选择是否清空上次选择的条件 草稿箱没有记录此位置
                if(vm != null && _vm.IsBookChanged(node,vm.ConditionList))
                {
                    var result = MsgBoxService.ShowMsg("切换书本将清空你的当前设置，是否继续", MsgButton.OkCancel, "提示");
                    if (result == MsgResult.Cancel)
                    {
                        // On Cancel the node is unchecked again and the event is not raised, so
                        // listeners see no change.
                        node.IsSelectedForAsncyTree = false;
                        return;
                    }
                    
                    vm.ClearAllConditions();
                    node.IsSelectedForAsncyTree = true;
                }

                

              

                // A book whose chapters were never expanded gets its catalog loaded before
                // selection, so the selection can act on its chapters.
                if (node.IsBook && node.Nodes.IsEmpty())
                {
                    _vm.GetBookCatalog(node);
                }

                _vm.CatalogTreeItemSelect(node);
            }
            else if (checkbox.DataContext is GetAllKnowledgeInformationList.KnowledgeInformationList)
            {
                // Knowledge nodes skip any confirmation and go straight to the view model.
                _vm.KnowledgeTreeItemSelect(checkbox.DataContext as GetAllKnowledgeInformationList.KnowledgeInformationList);
            }

            //CheckBox状态改变
            RaiseEvent(new RoutedPropertyChangedEventArgs<LeftConditionControl>(null, null, OnConditionChangedEvent));
        }

        private void SetTreeViewEnable(RunType runType)
        {
            DispatcherUtils.Invoke(() =>
            {
                // In the QuestionDirector run type both mode switches and both trees are disabled;
                // every other run type enables them.
                if (runType == RunType.QuestionDirector)
                {
                    this.AiRadCatalog.IsEnabled = false;
                    this.AiRadKnownledge.IsEnabled = false;
                    this.BookCatalogTree.IsEnabled = false;
                    this.KnownledgeTree.IsEnabled = false;
                }
                else
                {
                    AiRadKnownledge.IsEnabled = true;
                    AiRadCatalog.IsEnabled = true;
                    BookCatalogTree.IsEnabled = true;
                    KnownledgeTree.IsEnabled = true;
                }
            });
            
        }

        /// <summary>
        /// Returns true when any of section, subject or grade differs from the saved list for the
        /// given mode, whose order is section, subject, grade; only the first element of each
        /// argument list counts. Example: saved ["s1","m1","g1"] with sections ["s1"], grades
        /// ["g2"], subjects ["m1"] gives true because the grade differs.
        /// </summary>
        private bool ValidQueryParameterEdit(List<string> sections, List<string> grades, List<string> subjects, ConditionTypeEnum queryTypeEnum)
        {
            var querySection = "";
            var querySubject = "";
            var queryGrade = "";
            switch (queryTypeEnum)
            {
                case ConditionTypeEnum.Catalog:
                    if (_vm.QueryBookParameter != null && _vm.QueryBookParameter.Count >= 3)
                    {
                        querySection = _vm.QueryBookParameter[0];
                        querySubject = _vm.QueryBookParameter[1];
                        queryGrade = _vm.QueryBookParameter[2];
                    }
                    break;
                case ConditionTypeEnum.Knownledge:
                    if (_vm.QueryKnownledgeParameter != null && _vm.QueryKnownledgeParameter.Count >= 3)
                    {
                        querySection = _vm.QueryKnownledgeParameter[0];
                        querySubject = _vm.QueryKnownledgeParameter[1];
                        queryGrade = _vm.QueryKnownledgeParameter[2];
                    }
                    break;
            }

            // Null saved values become "", so a null entry and an empty one compare equal and
            // Equals is never called on null.
            if (string.IsNullOrEmpty(querySection))
            {
                querySection = "";
            }

            if (string.IsNullOrEmpty(querySubject))
            {
                querySubject = "";
            }

            if (string.IsNullOrEmpty(queryGrade))
            {
                queryGrade = "";
            }

            var newQuerySection = "";
            var newQuerySubject = "";
            var newQueryGrade = "";
            // A missing or null first element also counts as "", matching the normalization above.
            if (CollectionUtils.IsNotEmpty(sections) && sections[0] != null)
            {
                newQuerySection = sections[0];
            }

            if (CollectionUtils.IsNotEmpty(subjects) && subjects[0] != null)
            {
                newQuerySubject = subjects[0];
            }

            if (CollectionUtils.IsNotEmpty(grades) && grades[0] != null)
            {
                newQueryGrade = grades[0];
            }

            if (!newQuerySection.Equals(querySection) || !newQuerySubject.Equals(querySubject) || !newQueryGrade.Equals(queryGrade))
            {
                return true;
            }

            return false;
        }

        private bool ValidQueryParameterEdit(ConditionTypeEnum queryTypeEnum)
        {
            // Compares the view model's current selections with the values saved for the given
            // mode.
            return ValidQueryParameterEdit(_vm.Section, _vm.Grade, _vm.Subject, queryTypeEnum);
        }

        /// <summary>
        /// Public form used from outside: picks the mode from the checked radio button, and returns
        /// false when neither is checked.
        /// </summary>
        public bool ValidQueryParameterEdit(List<string> sections, List<string> grades, List<string> subjects)
        {
            if (_vm.IsCheckedRadCatalog)
            {
                return ValidQueryParameterEdit(sections, grades, subjects, ConditionTypeEnum.Catalog);
            }

            if (_vm.IsCheckedKnownledgeTree)
            {
                return ValidQueryParameterEdit(sections, grades, subjects, ConditionTypeEnum.Knownledge);
            }

            return false;
        }

        private void BookCatalogTree_OnAfterLoadedRoot(object sender, RoutedPropertyChangedEventArgs<AsynTreeView2> e)
        {
        }


        /// <summary>
        /// Set to true by SetCurrentBook once a matching top-level item is found.
        /// </summary>
        private bool isBookFinded = false;
        /// <summary>
        /// 设置当前书本
        /// </summary>
        /// <param name="bookid"></param>
        private void SetCurrentBook(string bookid)
        {
            // Scans only top-level items whose Tag is a BookCatalogNode, matching the book id
            // against its catalogId; the first match is expanded and the scan stops.
            foreach (var item in this.BookCatalogTree.asynTree.Items)
            {
                TreeViewItem tvi = item as TreeViewItem;
                if (tvi != null)
                {
                    if (tvi.Tag is BookCatalogNode && (tvi.Tag as BookCatalogNode).CatalogNode.catalogId.Equals(bookid))
                    {
                        tvi.IsExpanded = true;
                        isBookFinded = true;
                        return;
                    }
                }
            }
        }

        private void BookCatalogTree_OnAfterLoadedSub(object sender, RoutedPropertyChangedEventArgs<AsynTreeView2> e)
        {
        }

        /// <summary>
        /// 设置当前目录
        /// </summary>
        /// <param name="parentItem"></param>
        /// <param name="catalogId"></param>
        private void SetCurrentCatalog(TreeViewItem parentItem, string catalogId) 
        {
            // Follows _parents to the deepest tree item already present; if that is the target
            // catalog the path is done and first load ends, otherwise that item is expanded one
            // level further.
            if (parentItem.Items != null)
            {
                TreeViewItem lastExpandedItem = FindLastExpandedItem(parentItem);
                if (lastExpandedItem == null)//没有获取到TreeViewItem时返回
                {
                    return;
                }

                if ((lastExpandedItem.Tag as BookCatalogNode).CatalogNode.catalogId.Equals(catalogId))
                {
                    isFirstLoad = false;
                    _parents.Clear();
                    return;
                }
                else
                {
                    lastExpandedItem.IsExpanded = true;
                }
            }
        }

        /// <summary>
        /// 递归查找 可能存在的最后展开的TreeviewItem
        /// </summary>
        /// <param name="parentItem"></param>
        private TreeViewItem FindLastExpandedItem(TreeViewItem parentItem)
        {
            // Depth-first along children whose catalog id is in _parents, returning the deepest
            // match. Example: with _parents ["A","B"], if A's item holds B's item, B's item is
            // returned; if B's item is not there yet, A's is.
            if (parentItem.Items != null)
            {
                foreach (var item in parentItem.Items)
                {
                    TreeViewItem i = item as TreeViewItem;
                    if (i != null)
                    {
                        if (i.Tag is BookCatalogNode)
                        {
                            var node = i.Tag as BookCatalogNode;
                            if (_parents.Contains(node.CatalogNode.catalogId)) // 如果 是查找目录的父母节点
                            {
                                return FindLastExpandedItem(i)??i;
                            }
                        }
                    }
                }
            }

            return null;
        }

        private bool FindParentId(BookCatalogNode parentNode, string catalogId)
        {
            // Leaf or null nodes end the search with false and leave _parents untouched.
            if (parentNode == null || parentNode.Nodes == null || parentNode.Nodes.Count == 0)
            {
                return false;
            }

            foreach (var subNode in parentNode.Nodes)
            {
                // Ids are inserted at the front while the recursion unwinds, so the path reads
                // top-down and ends with the target. Example: P→A→B with target B adds "B", then
                // "A" at index 0, giving ["A","B"]; P itself is not added, and _parents is not
                // cleared first.
                if (subNode.CatalogNode.catalogId.Equals(catalogId) || FindParentId(subNode, catalogId))
                {
                    _parents.Insert(0, subNode.CatalogNode.catalogId);
                    return true;
                }
            }

            return false;
        }
    }
}
