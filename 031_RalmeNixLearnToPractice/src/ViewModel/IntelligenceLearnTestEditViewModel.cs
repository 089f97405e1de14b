/*
 * Loads a book's chapter catalog from the server and builds it into a tree of LearnTestCatalog
 * nodes, with knowledge points as leaves under their chapters; the user can attach, delete and
 * select knowledge points per chapter. SetThemeInfo must run before Loaded, because Loaded reads
 * the book id and theme that SetThemeInfo stores. The current selection lives in
 * _currentSelectedCatalogKnowledge, which selection, deletion, adding and the changing/closing
 * checks all read. The child KnowledgeEditViewModel edits the selected knowledge point, and its
 * IsModified flag decides whether switching or closing prompts to save. Adding and deleting
 * bindings call the server synchronously and change the local tree only when the call succeeds.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService.Enum;
using RalmeNix.BusinessCommon;
using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.QuestionControl.Controls;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.GetBookAllPage;
using RalmeNix.JsonModel.IntelligenceLearnTest;
using RalmeNix.JsonModel.IntelligenceLearnTest.AddKnowledgeBindingChapter;
using RalmeNix.JsonModel.IntelligenceLearnTest.DeleteKnowledgeBindingChapter;
using RalmeNix.JsonModel.IntelligenceLearnTest.GetIntelligenceLearnTestList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.LearnToPractice.Models;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;

namespace RalmeNix.LearnToPractice.ViewModel
{
    /// <summary>
    /// 创建智能巩固练习
    /// </summary>
    public class IntelligenceLearnTestEditViewModel:ViewModelBase
    {
        /// <summary>
        /// 当前创建智能巩固练习主题信息
        /// </summary>
        private ThemeInformation _currenThemeInformation;

        /// <summary>
        /// 课本Id
        /// </summary>
        private string _currentBookId;

        /// <summary>
        /// 当前选中的知识点
        /// </summary>
        private LearnTestCatalog _currentSelectedCatalogKnowledge;

        /// <summary>
        /// 智能巩固练习封面
        /// </summary>
        private string _bookCoverUri;

        /// <summary>
        /// 智能巩固练习封
        /// </summary>
        public string BookCoverUri
        {
            get { return _bookCoverUri; }
            set
            {
                _bookCoverUri = value;
                // The name passed must match the bound property name exactly, because
                // INotifyPropertyChanged listeners match on that string.
                RaisePropertyChanged("BookCoverUri");
            }
        }
        /// <summary>
        /// 科目Id
        /// </summary>
        private string _subjectId;

        /// <summary>
        /// 科目Id
        /// </summary>
        public string SubjectId
        {
            get { return _subjectId; }
            set
            {
                _subjectId = value;
                RaisePropertyChanged("SubjectId");
            }
        }

        /// <summary>
        /// 语言
        /// </summary>
        private LanguageType _languageType;

        /// <summary>
        /// 语言
        /// </summary>
        public LanguageType LanguageType
        {
            get { return _languageType; }
            set
            {
                _languageType = value;
                RaisePropertyChanged("LanguageType");
            }
        }

        /// <summary>
        /// 智能巩固练习名称
        /// </summary>
        private string _themeName;

        /// <summary>
        /// 智能巩固练习名称
        /// </summary>
        public string ThemeName
        {
            get { return _themeName; }
            set
            {
                _themeName = value;
                RaisePropertyChanged("ThemeName");
            }
        }

        /// <summary>
        /// 教程知识点信息
        /// </summary>
        private ObservableCollection<LearnTestCatalog> _learnTestCatalogs;
        /// <summary>
        /// 教程知识点信息
        /// </summary>
        public ObservableCollection<LearnTestCatalog> LearnTestCatalogs
        {
            get
            {
                // Created lazily so bindings never see null before the catalog loads;
                // InitBookCatalogCallback replaces the whole collection through the setter rather
                // than filling this one.
                return _learnTestCatalogs ?? (_learnTestCatalogs = new ObservableCollection<LearnTestCatalog>());
            }
            set
            {
                _learnTestCatalogs = value;
                RaisePropertyChanged("LearnTestCatalogs");
            }
        }

        /// <summary>
        /// 无数据显示的视图
        /// </summary>
        private Visibility _nodataVisibility=Visibility.Collapsed;
        /// <summary>
        /// 无数据显示的视图
        /// </summary>
        public Visibility NoDataVisibility
        {
            // Starts collapsed; InitBookCatalogCallback and KnowledgeSelectedChanged switch it
            // between the placeholder and the editor.
            get { return _nodataVisibility; }
            set
            {
                _nodataVisibility = value;
                RaisePropertyChanged("NoDataVisibility");
            }
        }

        /// <summary>
        /// 提示可添加智能巩固练习Tips
        /// </summary>
        private Visibility _canBeTipsVisibility=Visibility.Collapsed;
        /// <summary>
        /// 提示可添加智能巩固练习Tips
        /// </summary>
        public Visibility CanBeTipsVisibility
        {
            // Starts collapsed and is shown only when the loaded catalog has no chapter below the
            // top level.
            get { return _canBeTipsVisibility; }
            set
            {
                _canBeTipsVisibility = value;
                RaisePropertyChanged("CanBeTipsVisibility");
            }
        }

        /// <summary>
        /// 加载动画显示
        /// </summary>
        private Visibility _loadingVisibility;
        /// <summary>
        /// 加载动画显示
        /// </summary>
        public Visibility LoadingVisibility
        {
            // The backing field starts at Visibility.Visible, the enum's default value, so the
            // loading animation shows from construction until InitBookCatalogCallback collapses
            // it; nothing here sets it back to Visible.
            get { return _loadingVisibility; }
            set
            {
                _loadingVisibility = value;
                RaisePropertyChanged("LoadingVisibility");
            }
        }

        /// <summary>
        /// 知识点编辑ViewModel
        /// </summary>
        private KnowledgeEditViewModel _knowledgeEditViewModel;

        /// <summary>
        /// 知识点编辑ViewModel
        /// </summary>
        public KnowledgeEditViewModel KnowledgeEditViewModel
        {
            get
            {
                // Created on first access and kept for the life of this view model; the same
                // instance receives the theme in Loaded and each newly selected knowledge point in
                // KnowledgeSelectedChanged.
                return _knowledgeEditViewModel ?? (_knowledgeEditViewModel = new KnowledgeEditViewModel());
            }
        }

        /// <summary>
        /// 当前知识点是否根据试卷或考试生成的智能巩固练习
        /// </summary>
        public bool CanbeIntelligenceLearnTest
        {
            // Stored through the base class's named value store instead of a backing field;
            // InitBookCatalogCallback resets it to false before each build, and
            // InitLearnToTestCatalog sets it to true whenever it builds a node below level 1.
            get { return GetValue<bool>("CanbeIntelligenceLearnTest"); }
            set { SetValue("CanbeIntelligenceLearnTest", value); }
        }

        /// <summary>
        /// 保存命令
        /// </summary>
        private ICommand _saveCommand;

        /// <summary>
        /// 保存命令
        /// </summary>
        public ICommand SaveCommand
        {
            // Built once on first access with only an execute delegate, so the check for pending
            // changes lives in SaveCommand_Execute.
            get { return _saveCommand ?? (_saveCommand = new RelayCommand(SaveCommand_Execute)); }
        }

        /// <summary>
        /// 保存命令执行
        /// </summary>
        private void SaveCommand_Execute()
        {
            //是否是有改动
            if (KnowledgeEditViewModel.IsModified)
            {
                // The bool returned by Save is not used here, unlike in OnSelectedKnowledgChanging
                // and Closeing, where a failed save keeps the user on the current knowledge point.
                KnowledgeEditViewModel.Save();
            }
        }

        /// <summary>
        /// 初始化加载课本知识点目录
        /// </summary>
        private void InitBookCatalog()
        {
            // Without a book id there is nothing to request, so the method returns without sending
            // anything.
            if(string.IsNullOrEmpty(_currentBookId))return;
            var req = new GetBookAllPageReq{bookId = _currentBookId};
            // The response is handled in InitBookCatalogCallback rather than returned here, so the
            // tree is built only when that callback runs.
            BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetBookAllPageReq, GetBookAllPageResp>().GetJsonData(req,InitBookCatalogCallback,true);
        }

        /// <summary>
        /// 加载课本目录回调
        /// </summary>
        /// <param name="result"></param>
        /// <param name="resp"></param>
        /// <param name="e"></param>
        private void InitBookCatalogCallback(bool result, GetBookAllPageResp resp, Exception e)
        {
            // A failed request and a response without a catalog end the same way: the loading
            // animation is hidden and the existing tree is left as it was.
            if(!result)
            {
                LoadingVisibility =Visibility.Collapsed;
                return;
            }
            if(resp==null||resp.bookCatalog==null)
            {
                LoadingVisibility = Visibility.Collapsed;
                return;
            }

            // Reset before building, because InitLearnToTestCatalog only ever sets the flag to
            // true; without the reset, a previous load could leave it set.
            CanbeIntelligenceLearnTest = false;
            // Level 1 starts the recursion at the chapters whose parent is empty or is the book
            // itself.
            LearnTestCatalogs = InitLearnToTestCatalog(resp.bookCatalog.catalogList, 1);
            // The placeholder is shown first and stays visible only when a knowledge point gets
            // selected below; with sub-chapters but no knowledge point it is collapsed, and with
            // no sub-chapters at all the add-tips banner replaces it.
            NoDataVisibility = Visibility.Visible;
            if (CanbeIntelligenceLearnTest)
            {
                CanBeTipsVisibility = Visibility.Collapsed;
                //默认选择第一个知识点
                if(!SelecteFirstKnowledge(LearnTestCatalogs))
                {
                    NoDataVisibility = Visibility.Collapsed;
                }
            }
            else
            {
                CanBeTipsVisibility = Visibility.Visible;
                NoDataVisibility = Visibility.Collapsed;
            }
            LoadingVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 初始化智能巩固练习目录信息
        /// </summary>
        /// <param name="catalogInfos"></param>
        /// <param name="level"></param>
        /// <returns></returns>
        private ObservableCollection<LearnTestCatalog> InitLearnToTestCatalog(System.Collections.Generic.List<RalmeNix.JsonModel.Book.GetAllBookList.CatalogInfo> catalogInfos,int level,string parentId="",string parentName="")
        {
            // Builds one level of the tree by rescanning the whole flat list for entries whose
            // parent matches, then recursing with level + 1 for each match. For example, with A
            // (parent = book id), B (parent = A) and C (parent = B), the level 1 call keeps A, the
            // call for A keeps B at level 2, and the call for B keeps C at level 3; B and C both
            // set the flag.
            var observableCollection = new ObservableCollection<LearnTestCatalog>();
            // A null list yields an empty, non-null collection, so callers can assign the result
            // to ChildrenLearnTestCatalogs and then call Clear or Add on it.
            if (catalogInfos == null)
            {
                return observableCollection;
            }
            foreach (var catalogInfo in catalogInfos)
            {
                // This branch runs only on the top call, since deeper calls never pass level 1. At
                // level 1 parentId is empty, so the else branch cannot match there, and top-level
                // entries are added only here.
                if (level == 1 && IsLevelOneNode(catalogInfo.parentCatalogId))
                {
                    var learnTestCatalog = new LearnTestCatalog();
                    learnTestCatalog.ParentCatalogId = parentId;
                    learnTestCatalog.ParentCatalogName = parentName;
                    learnTestCatalog.CatalogId = catalogInfo.catalogId;
                    learnTestCatalog.CatalogName = catalogInfo.catalogName;
                    learnTestCatalog.Level = level;
                    // Sub-chapters are built before the knowledge check and cleared just below if
                    // the chapter has knowledge points, so a chapter ends up showing either its
                    // sub-chapters or its knowledge points, never both.
                    learnTestCatalog.ChildrenLearnTestCatalogs = InitLearnToTestCatalog(catalogInfos, level + 1, catalogInfo.catalogId, catalogInfo.catalogName);
                    // isLeaf arrives as a string and counts as a leaf only when it equals "1";
                    // null, empty or any other value gives false.
                    learnTestCatalog.IsLeaf = !string.IsNullOrEmpty(catalogInfo.isLeaf) && catalogInfo.isLeaf == "1";
                    if(!CollectionUtils.IsEmpty(catalogInfo.knowledgeInfoList))
                    {
                        learnTestCatalog.HasKnowledge = true;
                        learnTestCatalog.ChildrenLearnTestCatalogs.Clear();
                        foreach (var knowledgeInfo in catalogInfo.knowledgeInfoList)
                        {
                            // Knowledge nodes take the chapter as their parent, and IsKnowledge
                            // marks them as the only nodes that DeleteCatalog and
                            // KnowledgeSelectedChanged act on.
                            var knowledge = new LearnTestCatalog
                            {
                                ParentCatalogId = catalogInfo.catalogId,
                                ParentCatalogName = catalogInfo.catalogName,
                                CatalogId = knowledgeInfo.knowledgeId,
                                CatalogName = knowledgeInfo.knowledgeName,
                                IsKnowledge = true
                            };
                            learnTestCatalog.ChildrenLearnTestCatalogs.Add(knowledge);
                        }
                    }

                    observableCollection.Add(learnTestCatalog);
                }
                else if(!string.IsNullOrEmpty(catalogInfo.parentCatalogId)&&catalogInfo.parentCatalogId==parentId)
                {
                    var learnTestCatalog = new LearnTestCatalog();
                    learnTestCatalog.ParentCatalogId = parentId;
                    learnTestCatalog.ParentCatalogName = parentName;
                    learnTestCatalog.CatalogId = catalogInfo.catalogId;
                    learnTestCatalog.CatalogName = catalogInfo.catalogName;
                    learnTestCatalog.Level = level;
                    // Same recursion as for top-level chapters, so this node's own sub-chapters
                    // are built from the full list with this chapter as their parent.
                    learnTestCatalog.ChildrenLearnTestCatalogs = InitLearnToTestCatalog(catalogInfos, level + 1, catalogInfo.catalogId, catalogInfo.catalogName);
                    learnTestCatalog.IsLeaf = !string.IsNullOrEmpty(catalogInfo.isLeaf) && catalogInfo.isLeaf == "1";
                    if (!CollectionUtils.IsEmpty(catalogInfo.knowledgeInfoList))
                    {
                        learnTestCatalog.HasKnowledge = true;
                        // Knowledge points replace the sub-chapters built above, so any deeper
                        // chapters under this one are dropped from the tree.
                        learnTestCatalog.ChildrenLearnTestCatalogs.Clear();
                        foreach (var knowledgeInfo in catalogInfo.knowledgeInfoList)
                        {
                            var knowledge = new LearnTestCatalog
                            {
                                ParentCatalogId = catalogInfo.catalogId,
                                ParentCatalogName = catalogInfo.catalogName,
                                CatalogId = knowledgeInfo.knowledgeId,
                                CatalogName = knowledgeInfo.knowledgeName,
                                IsKnowledge = true
                            };
                            learnTestCatalog.ChildrenLearnTestCatalogs.Add(knowledge);
                        }
                    }

                    // Any chapter built below the top level enables the knowledge list instead of
                    // the add-tips banner; the flag is set here even if a parent chapter later
                    // clears this node because the parent has knowledge points.
                    if (learnTestCatalog.Level > 1)
                    {
                        CanbeIntelligenceLearnTest = true;
                    }
                    observableCollection.Add(learnTestCatalog);
                }
            }

            return observableCollection;
        }

        /// <summary>
        /// 是否是第一级节点
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        private bool IsLevelOneNode(string parentId)
        {
            // Chapters hung directly on the book and chapters with no parent both become roots of
            // the tree.
            if(string.IsNullOrEmpty(parentId))return true;
            if (parentId == _currentBookId) return true;
            return false;
        }

        /// <summary>
        /// 默认选中第一个知识点
        /// </summary>
        /// <param name="learnTestCatalogs"></param>
        private bool SelecteFirstKnowledge(ObservableCollection<LearnTestCatalog> learnTestCatalogs)
        {
            // Depth-first search that checks each list for a knowledge node before descending, so
            // a knowledge point directly in a list wins over deeper ones. An empty or null list
            // returns false.
            if (CollectionUtils.IsEmpty(learnTestCatalogs)) return false;
            var firstKnowledge = learnTestCatalogs.FirstOrDefault(c => c.IsKnowledge);
            if (firstKnowledge != null)
            {
                firstKnowledge.IsSelected = true;
                return true;
            }

            // Any stops at the first child whose subtree yields a selection, and each ancestor on
            // that path is expanded on the way back. For example, chapter A without knowledge,
            // holding chapter B with knowledge K1: the root list has no knowledge, the search into
            // A and then into B selects K1, and B and then A are expanded.
            return learnTestCatalogs.Any(learnTestCatalog =>
                                     {
                                         if (SelecteFirstKnowledge(learnTestCatalog.ChildrenLearnTestCatalogs))
                                         {
                                             learnTestCatalog.IsExpanded = true;
                                             return true;
                                         }
                                         return false;
                                     });
        }

        /// <summary>
        /// 删除指定知识点同级的数据
        /// </summary>
        /// <param name="learnTestCatalogs"></param>
        /// <param name="catalog"></param>
        private void DeleteTreeNode(ObservableCollection<LearnTestCatalog> learnTestCatalogs, LearnTestCatalog catalog)
        {
            // Searches depth-first for the chapter whose id equals the deleted node's parent id,
            // then removes from it the child with the same id.
            if (CollectionUtils.IsEmpty(learnTestCatalogs)) return;
            foreach (var learnTestCatalog in learnTestCatalogs)
            {
                if (!string.IsNullOrEmpty(learnTestCatalog.CatalogId) && learnTestCatalog.CatalogId == catalog.ParentCatalogId)
                {
                    //在子结点里面查找知识点 
                    var childdCatalog =learnTestCatalog.ChildrenLearnTestCatalogs.FirstOrDefault(c => !string.IsNullOrEmpty(c.CatalogId) && c.CatalogId == catalog.CatalogId);
                    if (childdCatalog != null)
                    {
                        // The node is removed before the selection check, so the sibling chosen
                        // below never refers to the deleted node.
                        learnTestCatalog.ChildrenLearnTestCatalogs.Remove(childdCatalog);

                        //是否是选中的知识点
                        if (_currentSelectedCatalogKnowledge != null && _currentSelectedCatalogKnowledge.CatalogId == childdCatalog.CatalogId && _currentSelectedCatalogKnowledge.ParentCatalogId == childdCatalog.ParentCatalogId)
                        {
                            // Clearing the stored selection means a later KnowledgeSelectedChanged
                            // call for the sibling cannot be skipped as the same knowledge point;
                            // if no sibling remains, nothing is selected.
                            _currentSelectedCatalogKnowledge = null;
                            if (learnTestCatalog.ChildrenLearnTestCatalogs.Any())
                            {
                                // Index 0 is whichever child is now first in this chapter.
                                learnTestCatalog.ChildrenLearnTestCatalogs[0].IsSelected = true;
                            }
                        }
                    }
                    // The break ends only this list's loop, whether or not the child was found;
                    // chapters before it were already searched recursively, and outer recursion
                    // levels carry on with their own later siblings.
                    break;
                }
                DeleteTreeNode(learnTestCatalog.ChildrenLearnTestCatalogs, catalog);
            }
        }

        /// <summary>
        /// 查找指定知识点父标题下的目录，选中此知识点
        /// </summary>
        /// <param name="learnTestCatalogParent"></param>
        /// <param name="catalog"></param>
        /// <returns></returns>
        private bool SelectedCatalogInCatalog(LearnTestCatalog learnTestCatalogParent, LearnTestCatalog catalog)
        {
            // Returns true as soon as the parent chapter of the given knowledge point is reached,
            // even if no child with its id remains there, so the Any below stops searching other
            // branches.
            if (learnTestCatalogParent == null || CollectionUtils.IsEmpty(learnTestCatalogParent.ChildrenLearnTestCatalogs)) return false;
            if (catalog == null) return false;
            if (catalog.ParentCatalogId == learnTestCatalogParent.CatalogId)
            {
                // The match is by CatalogId only, because the parent is already fixed by the check
                // above.
                var findCatalog = learnTestCatalogParent.ChildrenLearnTestCatalogs.FirstOrDefault(c => c.CatalogId == catalog.CatalogId);
                if (findCatalog != null)
                {
                    findCatalog.IsSelected = true;
                }
                return true;
            }
            return learnTestCatalogParent.ChildrenLearnTestCatalogs.Any(childrenLearnTestCatalog => SelectedCatalogInCatalog(childrenLearnTestCatalog, catalog));
        }

        /// <summary>
        /// 加载
        /// </summary>
        public void Loaded()
        {
            // SetThemeInfo must have run earlier, since the catalog request and the editor both
            // use the book id and theme it stored; with no theme set, no request is sent and the
            // editor receives null.
            LanguageType = BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType();
            //初始化课本目录信息
            InitBookCatalog();
            KnowledgeEditViewModel.SetThemeInfo(_currenThemeInformation);
        }

        /// <summary>
        /// 设置智能巩固练习信息
        /// </summary>
        /// <param name="theme"></param>
        public void SetThemeInfo(ThemeInformation theme)
        {
            // A null theme is ignored, so the previous theme, book id and displayed fields stay as
            // they were.
            if(theme==null)return;
            _currenThemeInformation = theme;
            _currentBookId = theme.bookId;
            // The stored cover value is resolved to a full server address before it is bound to
            // the view.
            BookCoverUri = ServerUriService.GetServerUriByRelativePathOrFileId(theme.BookCoverUri, null);
            ThemeName = theme.themeName;
            SubjectId = theme.subjectId;
        }

        #region 事件处理

        /// <summary>
        /// 删除知识点
        /// </summary>
        /// <param name="learnTestCatalog"></param>
        public void DeleteCatalog(LearnTestCatalog learnTestCatalog)
        {
            //删除节点信息
            if(!learnTestCatalog.IsKnowledge) return;
            // Any answer other than Yes aborts here.
            if (MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("LearnToPractice_DeleteKnowledgeTips"), MsgButton.YesNo, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.System) != MsgResult.Yes) return;
            // catalogId is the owning chapter and knowledgeId is the knowledge point, because a
            // knowledge node's ParentCatalogId is set to its chapter both when the tree is built
            // and when knowledge is added.
            var req = new DeleteKnowledgeBindingChapterReq();
            req.catalogId = learnTestCatalog.ParentCatalogId;
            req.knowledgeId = learnTestCatalog.CatalogId;
            DeleteKnowledgeBindingChapterResp resp;
            string err;
            // The request is synchronous; only on success is the node removed locally, so the tree
            // matches the server. On failure the service's error text is shown and the tree is
            // untouched.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<DeleteKnowledgeBindingChapterReq, DeleteKnowledgeBindingChapterResp>().GetJsonData(req, out resp,out err,true))
            {
                DeleteTreeNode(LearnTestCatalogs, learnTestCatalog);
                MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("LearnToPractice_DeleteKnowledgeSuccess"), true);
            }
            else
            {
                MsgBoxService.MsgBoxService.ShowMsg(err, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.System);
            }
        }

        /// <summary>
        /// 知识点目录选中状态改变
        /// </summary>
        /// <param name="learnTestCatalog"></param>
        public void KnowledgeSelectedChanged(LearnTestCatalog learnTestCatalog)
        {
            // A null selection or a chapter node shows the no-data placeholder instead of the
            // editor, and the editor keeps whatever it last loaded.
            if(learnTestCatalog==null)
            {
                NoDataVisibility = Visibility.Visible;
                return;
            }
            if(!learnTestCatalog.IsKnowledge)
            {
                NoDataVisibility = Visibility.Visible;
                return;
            }
            //相同知识点
            if (_currentSelectedCatalogKnowledge != null && _currentSelectedCatalogKnowledge.CatalogId ==learnTestCatalog.CatalogId && _currentSelectedCatalogKnowledge.ParentCatalogId == learnTestCatalog.ParentCatalogId)
            {
                // The same knowledge point can be bound to several chapters, so both the knowledge
                // id and the chapter id must match before the reload is skipped.
                NoDataVisibility = Visibility.Collapsed;
                return;
            }
            NoDataVisibility = Visibility.Collapsed;
            // Recorded before loading, so deletion, adding and the changing and closing checks all
            // see the new selection.
            _currentSelectedCatalogKnowledge = learnTestCatalog;
            KnowledgeEditViewModel.SetKnowledgeInfo(learnTestCatalog);
        }

        /// <summary>
        /// 添加知识点
        /// </summary>
        /// <param name="learnTestCatalog"> </param>
        public void SelectKnowledge(LearnTestCatalog learnTestCatalog)
        {
            RalmeNix.CommonUIControl.QuestionControl.Controls.SelectKnownledge sk;
            try
            {
                // The picker is limited to the subject of the current theme, which SetThemeInfo
                // stored.
                sk = new SelectKnownledge(SubjectId);
                var window= OwnWindowService.GetOwnWindow();
                sk.Width = 750;
                sk.Height = 550;
                // BSave and the picked lists are read only after Show returns.
                UIResources.Controls.AiPopupWin.Show(window,sk, LanguageFactory.LanguageKeys.GlobalLanguage_SelectKnowledge);

                // Leaving the picker without saving changes neither the tree nor the server.
                if (!sk.BSave)
                    return;

                // The method continues only when the picker reports names and at least one id; the
                // new nodes themselves are built from Knownledgelist.
                if (!string.IsNullOrEmpty(sk.StrNames) && sk.StrIDs != null && sk.StrIDs.Count > 0)
                {
                    var strKnowsAll = new ObservableCollection<LearnTestCatalog>();
                    foreach (var item in sk.Knownledgelist)
                    {
                        //已经添加的则不再添加
                        if (learnTestCatalog.ChildrenLearnTestCatalogs.Any(c => !string.IsNullOrEmpty(c.CatalogId) && c.CatalogId == item.ID))
                        {
                            // A knowledge point already under this chapter is skipped by id, so
                            // picking it again sends no duplicate binding.
                            continue;
                        }

                        // New nodes sit one level below the chapter and are marked as leaves.
                        var knowledge = new LearnTestCatalog
                        {
                            ParentCatalogId = learnTestCatalog.CatalogId,
                            ParentCatalogName = learnTestCatalog.CatalogName,
                            CatalogId = item.ID,
                            CatalogName = item.Name,
                            IsKnowledge=true,
                            Level = learnTestCatalog.Level+1,
                            IsLeaf = true
                        };
                        strKnowsAll.Add(knowledge);
                    }

                    // If every pick was already attached, nothing is sent.
                    if (strKnowsAll.Count == 0) return;

                    // One request binds all new ids to this chapter of the current book at once.
                    var req = new AddKnowledgeBindingChapterReq();
                    var catalog = new IntelligenceLearnTestCatalog();
                    catalog.bookId = _currentBookId;
                    catalog.catalogId = learnTestCatalog.CatalogId;
                    catalog.knowledgeList = new System.Collections.Generic.List<IntelligenceLearnTestKnowledge>();

                    foreach (var item in strKnowsAll)
                    {
                        catalog.knowledgeList.Add(new IntelligenceLearnTestKnowledge{knowledgeId = item.CatalogId});
                    }
                    req.catalogInfo = catalog;
                    string err;
                    AddKnowledgeBindingChapterResp resp;
                    if(BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddKnowledgeBindingChapterReq, AddKnowledgeBindingChapterResp>().GetJsonData(req, out resp, out err,true))
                    {
                        // Nodes are added locally only after the server accepts the binding, and
                        // the chapter is expanded so they are visible.
                        learnTestCatalog.ChildrenLearnTestCatalogs.AddRange(strKnowsAll);
                        learnTestCatalog.IsExpanded = true;
                        // Only when nothing is selected does the chapter's first child become
                        // selected; if the chapter already had knowledge points, that first child
                        // is an older one, not a new one.
                        if(_currentSelectedCatalogKnowledge==null)
                            learnTestCatalog.ChildrenLearnTestCatalogs[0].IsSelected = true;
                    }
                    else
                    {
                        MsgBoxService.MsgBoxService.ShowMsg(err, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.System);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the block, from building the picker through the server request,
                // is logged with its stack trace and reported with the same
                // restart-to-get-knowledge message.
                Log.Write(Log.LogType.Error, "知识点文件丢失", "堆栈信息：" + ex);
                MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("CommonUIControl_RestartToGetKnowledge"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.System);
            }
        }

        /// <summary>
        /// 知识点选择项改变中
        /// </summary>
        /// <returns></returns>
        public bool OnSelectedKnowledgChanging(LearnTestCatalog selectingCatalog)
        {
            //第一次加载
            if (_currentSelectedCatalogKnowledge == null) return true;

            //相同知识点目录
            if (selectingCatalog.CatalogId == _currentSelectedCatalogKnowledge.CatalogId && selectingCatalog.ParentCatalogId == _currentSelectedCatalogKnowledge.ParentCatalogId)
            {
                // Returning true lets the selection change go ahead, and choosing the current
                // knowledge point again never prompts.
                return true;
            }

            // Unsaved edits prompt Yes/No/Cancel: Yes saves and proceeds only if Save succeeds, No
            // proceeds and drops the edits, and Cancel keeps the current selection. Any other
            // result falls through to true.
            if (_knowledgeEditViewModel.IsModified)
            {
                switch (MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("LearnToPractice_CloseEditTips"), MsgButton.YesNoCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.System))
                {
                    case MsgResult.Yes:
                        if (KnowledgeEditViewModel.Save())
                        {
                            return true;
                        }
                        return false;
                    case MsgResult.No:
                        return true;
                    case MsgResult.Cancel:
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 关闭
        /// </summary>
        /// <returns></returns>
        public bool Closeing()
        {
            // Same prompt as OnSelectedKnowledgChanging but without the same-node check; if no
            // knowledge point was ever selected, the editor is not consulted and closing proceeds.
            if (_currentSelectedCatalogKnowledge == null) return true;
            if (_knowledgeEditViewModel.IsModified)
            {
                switch (MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("LearnToPractice_CloseEditTips"), MsgButton.YesNoCancel, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.System))
                {
                    case MsgResult.Yes:
                        if (KnowledgeEditViewModel.Save())
                        {
                            return true;
                        }
                        return false;
                    case MsgResult.No:
                        return true;
                    case MsgResult.Cancel:
                        return false;

                }
            }
            return true;
        }

        /// <summary>
        /// 滚动到选中的节点,调用子目录的信息滚动到指定课本目录
        /// </summary>
        /// <param name="catalog"></param>
        public void CollapsedCatalog(LearnTestCatalog catalog)
        {
            // Does nothing for a chapter without children or when no knowledge point is selected.
            if(catalog==null||CollectionUtils.IsEmpty(catalog.ChildrenLearnTestCatalogs))return;
            if (_currentSelectedCatalogKnowledge == null) return;
            // Marks the current knowledge point selected again if it lies under this chapter; the
            // bool result is not used.
            SelectedCatalogInCatalog(catalog,_currentSelectedCatalogKnowledge);
        }

        #endregion
    }
}
