/*
 * Edits one knowledge point of a theme: it loads the point's attachments and questions through
 * JSON data services, lets the user replace them through a resource picker and a question picker,
 * shows the questions one page at a time and sends the bindings back on save. SetThemeInfo has to
 * be called before SetKnowledgeInfo, because loading, the pickers and Save all read theme fields.
 * SetKnowledgeInfo then refills LearnTestResources and AllQuestions and clears the modified state.
 * AllQuestions is the full ordered list. DisplayQuestion renumbers it, rebuilds the summary text
 * and calls DisplayPage, which copies one slice into Questions and sends the total count over the
 * messenger. The edit paths set IsModified to true; inside this class it is cleared by a
 * successful Save and by SetKnowledgeInfo.
 */
using AddinService.Enum.Resource;
using static AddinService.Interface.CoreService;
using AddinService.Message;
using AddinService.Model.ResourceCenter;
using RalmeNix.BusinessCommon;
using MsgBoxService = RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Book.GetAllBookList;
using RalmeNix.JsonModel.IntelligenceLearnTest;
using RalmeNix.JsonModel.IntelligenceLearnTest.AddKnowledgeBindingChapter;
using RalmeNix.JsonModel.IntelligenceLearnTest.GetIntelligenceLearnTestList;
using RalmeNix.JsonModel.IntelligenceLearnTest.GetIntelligenceLearnTestResource;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Paper;
using RalmeNix.JsonModel.Public;
using static RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp;
using RalmeNix.JsonModel.ResourceOperate.getQuestionResourceList;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.LearnToPractice.Main;
using RalmeNix.LearnToPractice.Models;
using RalmeNix.LearnToPractice.Service;
using RalmeNix.LearnToPractice.Utils;
using RalmeNix.LearnToPractice.View;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Brush = System.Windows.Media.Brush;
using FontFamily = System.Windows.Media.FontFamily;
using GetPaperInfo = RalmeNix.JsonModel.Paper.GetPaperInfo;
using ChapterInfo = AddinService.Model.ResourceCenter.ChapterInfo;
using ThemeInformation = RalmeNix.JsonModel.IntelligenceLearnTest.GetIntelligenceLearnTestList.ThemeInformation;

namespace RalmeNix.LearnToPractice.ViewModel
{
    public class KnowledgeEditViewModel : LaunchMVVM.ViewModel.ViewModelBase
    {
         /// <summary>
         /// Knowledge point being edited; it is assigned only by SetKnowledgeInfo and only with a
         /// non-null value. Both add commands refuse to run while it is null, while InitRessourecs,
         /// InitQuestions, CreateCurrentLevels and Save read its catalog ids directly and so expect
         /// it to be set.
         /// </summary>
         private LearnTestCatalog _currentKnowledge = null;

        /// <summary>
        /// 当前主题
        /// </summary>
        private ThemeInformation _currenThemeInformation = null;

        /// <summary>
        /// 是否正在修改题目
        /// </summary>
        private bool _isEditingQuestion = false;

        /// <summary>
        /// 正在修改的题目编码
        /// </summary>
        private string _editingQuestionCode = null;

        /// <summary>
        /// 当前页
        /// </summary>
        private int _currentPageIndex = 1;

        /// <summary>
        /// 知识点对象信息是否改变
        /// </summary>
        private bool _isModified = false;

        /// <summary>
        /// 是否改变
        /// </summary>
        [JsonIgnore]
        public bool IsModified
        {
            get
            {
                // When the local flag is still false, EditFlag is read on the dispatcher and
                // adopted. Once a true value is stored here it stays true until the setter
                // receives false, so a single true EditFlag latches the modified state.
                if (!_isModified)
                {
                    MelroRex.LaunchUtils.DispatcherUtils.Invoke(() => { _isModified = EditFlag; });
                }
                return _isModified;
            }
            set
            {
                // Setting false also clears EditFlag, otherwise the getter's fallback would
                // restore true on the next read; setting true leaves EditFlag untouched.
                _isModified = value;
                if (!_isModified)
                {
                    EditFlag = false;
                }
            }
        }

        /// <summary>
        /// 每页最大显示试题数量
        /// </summary>
        [JsonIgnore]
        public int PageSize
        {
            // Number of questions per page, stored under its property name in the base class value
            // store. The constructor sets it to 10, and DisplayPage and RemoveQuestion divide the
            // question count by it to get the page count, so it must stay positive.
            get { return GetValue<int>("PageSize"); }
            set { SetValue("PageSize", value); }
        }

        /// <summary>
        /// 每页最大资源数量
        /// </summary>
        private int _maxResourceCount;

        /// <summary>
        /// 每页最大资源数量
        /// </summary>
        [JsonIgnore]
        public int MaxResourceCount
        {
            get { return _maxResourceCount; }
            set
            {
                _maxResourceCount = value;
                RaisePropertyChanged("MaxResourceCount");
            }
        }

        /// <summary>
        /// 是否显示附件列表
        /// </summary>
        [JsonIgnore]
        public bool IsResourceExpander
        {
            get { return GetValue<bool>("IsResourceExpander"); }
            set { SetValue("IsResourceExpander", value); }
        }

        /// <summary>
        /// 知识点名称
        /// </summary>
        private string _knowledgeName = null;

        /// <summary>
        /// 知识点名称
        /// </summary>
        [JsonIgnore]
        public string KnowledgeName
        {
            get { return _knowledgeName; }
            set
            {
                _knowledgeName = value;
                RaisePropertyChanged("KnowledgeName");
            }
        }

        /// <summary>
        /// 知识点附件列表
        /// </summary>
        private ObservableCollection<LearnTestResource> _learnTestResources = null;

        /// <summary>
        ///知识点附件列表
        /// </summary>
        public ObservableCollection<LearnTestResource> LearnTestResources
        {
            // Created lazily, so the getter never returns null, even after null is assigned.
            // InitRessourecs and OnResourceSelected replace the whole instance through the setter,
            // which is why the change notification is raised there.
            get { return _learnTestResources ?? (_learnTestResources = new ObservableCollection<LearnTestResource>()); }
            set
            {
                _learnTestResources = value;
                RaisePropertyChanged("LearnTestResources");
            }
        }

        /// <summary>
        /// 知识点下试题列表
        /// </summary>
        private ObservableCollection<Question> _questions = new ObservableCollection<Question>();

        /// <summary>
        ///当前显示满足条件的试题列表
        /// </summary>
        public ObservableCollection<Question> Questions
        {
            // Holds only the questions of the current page; DisplayPage clears it and refills it
            // from AllQuestions.
            get { return _questions ?? (_questions = new ObservableCollection<Question>()); }
            set
            {
                _questions = value;
                RaisePropertyChanged("DisplayQuestions");
            }
        }

        /// <summary>
        /// 知识点下所有试题列表
        /// </summary>
        private ObservableCollection<Question> _allQuestions = null;

        /// <summary>
        ///知识点下所有试题列表
        /// </summary>
        public ObservableCollection<Question> AllQuestions
        {
            // Full question list of the knowledge point. Its order drives the questionsequence
            // numbers written by UpDataQuestionSequence and the slices taken by DisplayPage.
            get { return _allQuestions ?? (_allQuestions = new ObservableCollection<Question>()); }
            set
            {
                _allQuestions = value;
                RaisePropertyChanged("AllQuestions");
            }
        }

        /// <summary>
        /// 知识点下的试题类型列表
        /// </summary>
        private List<string> QuestionTypeList = new List<string>();

        /// <summary>
        /// 试题描述信息
        /// </summary>
        private UIElement _questionInfoTxt;

        /// <summary>
        /// 试题描述信息
        /// </summary>
        public UIElement QuetionInfoTxt
        {
            get { return _questionInfoTxt; }
            set
            {
                _questionInfoTxt = value;
                RaisePropertyChanged("QuetionInfoTxt");
            }
        }

        /// <summary>
        /// 分页控件可视度
        /// </summary>
        private Visibility _pageCtrVisibility;

        /// <summary>
        /// 分页控件可视度
        /// </summary>
        [JsonIgnore]
        public Visibility PageCtrVisibility
        {
            get { return _pageCtrVisibility; }
            set
            {
                _pageCtrVisibility = value;
                RaisePropertyChanged("PageCtrVisibility");
            }
        }

        /// <summary>
        /// 删除资源列表命令
        /// </summary>
        private ICommand _deleteResourceCommand;

        /// <summary>
        /// 删除资源列表命令
        /// </summary>
        public ICommand DeleteResourceCommand
        {
            get
            {
                // Each command is created on first access and then cached, so the view always
                // binds to the same instance.
                return _deleteResourceCommand ??
                       (_deleteResourceCommand = new RelayCommand<object>(DeleteResourceCommand_Execute));
            }
        }

        /// <summary>
        /// 打开资源命令
        /// </summary>
        private ICommand _openResourceCommand;

        /// <summary>
        /// 打开资源命令
        /// </summary>
        public ICommand OpenResourceCommand
        {
            get { return _openResourceCommand ?? (_openResourceCommand = new RelayCommand<object>(OpenResourceCommand_Execute)); }
        }

        /// <summary>
        /// 附件列表显示命令
        /// </summary>
        private ICommand _addResourceCommand;

        /// <summary>
        /// 附件列表显示命令
        /// </summary>
        public ICommand AddResourceCommand
        {
            get { return _addResourceCommand ?? (_addResourceCommand = new RelayCommand(AddResourceCommand_Execute)); }
        }

        /// <summary>
        /// 添加试题命令
        /// </summary>
        private ICommand _addQuestionCommand;

        /// <summary>
        /// 添加试题命令
        /// </summary>
        public ICommand AddQuestionCommand
        {
            get { return _addQuestionCommand ?? (_addQuestionCommand = new RelayCommand(AddQuestionCommand_Execute)); }
        }

        /// <summary>
        /// Defaults: ten questions per page, a resource limit of twenty, and the attachment list
        /// expanded.
        /// </summary>
        public KnowledgeEditViewModel()
        {
            PageSize = 10;
            MaxResourceCount = 20;
            IsResourceExpander = true;
        }

        /// <summary>
        /// 删除资源列表命令执行
        /// </summary>
        /// <param name="obj"></param>
        private void DeleteResourceCommand_Execute(object obj)
        {
            // Parameters that are not a LearnTestResource are ignored.
            LearnTestResource learnTestResource = obj as LearnTestResource;
            if (learnTestResource == null)
            {
                return;
            }

            // If the item is not found, nothing is removed, but IsModified is still set to true on
            // the next line.
            LearnTestResources.Remove(learnTestResource);
            IsModified = true;
        }

        /// <summary>
        /// 打开资源命令执行
        /// </summary>
        /// <param name="obj"></param>
        private void OpenResourceCommand_Execute(object obj)
        {
            LearnTestResource res = obj as LearnTestResource;
            if (res == null)
            {
                return;
            }

            // The resource is looked up in the current list by resourceId, so a parameter whose id
            // is not in LearnTestResources opens nothing.
            LearnTestResource learnTestResource =
                LearnTestResources.FirstOrDefault(f => (f.resourceId == res.resourceId));
            if (learnTestResource != null)
            {
                // Resources open in an internal window by default; a subContentType that maps to
                // the homework hot type opens externally instead.
                var resourceShowtype = ResourceShowType.InternalWin;
                var type = BusinessCommon.BusinessFactory.GetInstance()
                    .GetResourceTypeService()
                    .GetHotTypeBySubContentType(learnTestResource.subContentType);
                if (type == HotType.Resource_Homework)
                {
                    resourceShowtype = ResourceShowType.External;
                }
                // 加载资源
                var resLoader = PlayerFactory.GetResourceLoader(res, ContextService.AddInDataCtx.Environment, resourceShowtype, null, AddinService.Enum.ResourceFlow.ResourceFlowEnum.非流程化);
                var parent = OwnWindowService.GetOwnWindow();
                resLoader.ShowAsDialog(parent, AddinService.Enum.ResourcePlayer.ResourceJoint.ResourceCenter, AddinService.Enum.ResourcePlayer.ResourceLevel.PrimaryLevel);
            }
        }

        /// <summary>
        /// 附件列表显示命令执行
        /// </summary>
        private void AddResourceCommand_Execute()
        {
            // Needs a knowledge point because the picker's chapter is the point's parent catalog;
            // the theme fields are also read below, so SetThemeInfo must already have been called.
            if (_currentKnowledge == null)
            {
                MsgBoxService.MsgBoxService.ShowMsg("请先添加知识点", "", ShowModes.Normal);
                return;
            }
            // Subscribes to the selected-resources message before the picker opens.
            // OnResourceSelected removes the subscription when the message arrives, so each use of
            // this command sets up a one-shot listener.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().Register<object>(IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTED_RESOURCES, OnResourceSelected, this);
            var addAttachControl = new AddAttachControl(new ChapterInfo
            {
                BookId = _currenThemeInformation.bookId,
                BookName = _currenThemeInformation.BookName,
                ChapterId = _currentKnowledge.ParentCatalogId,
                ChapterName = _currentKnowledge.ParentCatalogName,
                ParaGraphId = _currenThemeInformation.paragraphId,
                GradeId = _currenThemeInformation.grade,
                TermId = _currenThemeInformation.termId,
                SubjectId = _currenThemeInformation.SubjectId,
            });
            // The picker gets the result of CopyObject on LearnTestResources, not the live
            // instance. The live list changes only when OnResourceSelected handles the returned
            // selection.
            addAttachControl.SelectedResources = MelroRex.LaunchUtils.JsonConvertUtils.CopyObject<ObservableCollection<LearnTestResource>>(LearnTestResources);
            var parent = OwnWindowService.GetOwnWindow();
            PlayerFactory.GetResourceLoader(addAttachControl, AddinService.Enum.ResourcePlayer.ResourceEnvironment.Teacher).ShowAsDialog(parent, AddinService.Enum.ResourcePlayer.ResourceJoint.班级群, AddinService.Enum.ResourcePlayer.ResourceLevel.PrimaryLevel);
        }

        /// <summary>
        /// 添加试题命令执行
        /// </summary>
        private void AddQuestionCommand_Execute()
        {
            // While a question edit is pending, no questions may be added. The flag is set through
            // SetEditQuestionStatus and cleared by SetQuestionSaved.
            if (_isEditingQuestion)
            {
                MsgBoxService.MsgBoxService.ShowMsg(LanguageFactory.GetStringByKey("GlobalLanguage_EditQuestionNeedSave"), MsgButton.OK, LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.Normal);
                return;
            }
            if (_currentKnowledge == null)
            {
                MsgBoxService.MsgBoxService.ShowMsg("请先添加知识点", "", ShowModes.Normal);
                return;
            }
            // Context for the question picker: the theme's book, grade, term, paragraph and
            // subject, with a catalog list of exactly one entry, the knowledge point's parent
            // chapter.
            BookInfo bookInfo = new BookInfo();
            bookInfo.bookId = _currenThemeInformation.bookId;
            bookInfo.catalogId = _currentKnowledge.ParentCatalogId;
            bookInfo.catalogList = new List<CatalogInfo>();
            bookInfo.catalogList.Add(new CatalogInfo() { catalogId = _currentKnowledge.ParentCatalogId, catalogName = _currentKnowledge.ParentCatalogName });
            bookInfo.subjectId = _currenThemeInformation.subjectId;
            bookInfo.paragraphId = _currenThemeInformation.paragraphId;
            bookInfo.termId = _currenThemeInformation.termId;
            bookInfo.gradeId = _currenThemeInformation.grade;
            KnowledgeInfo knowledgeInfo = new KnowledgeInfo();
            knowledgeInfo.knowledgeId = _currentKnowledge.CatalogId;
            knowledgeInfo.knowledgeName = _currentKnowledge.CatalogName;
            // The picker gets the single-level structure from CreateCurrentLevels and the current
            // AllQuestions, so it starts from the questions already bound.
            var levels = CreateCurrentLevels();
            var pagePanelControl = PaperFactory.GetPaperService.ShowQuestionSelectCtrl(true, levels, AllQuestions, true, bookInfo, knowledgeInfo);
            // Popup size: the screen width minus 60 and the work-area height minus 30, trimmed
            // only at or above 1024 by 768. For example, 1920 and 1040 give 1860 by 1010, while
            // 800 by 600 is used unchanged.
            var width = SystemParameters.PrimaryScreenWidth;
            var height = SystemParameters.WorkArea.Height;

            if (width >= 1024)
            {
                width = width - 60;
            }
            if (height >= 768)
            {
                height = height - 30;
            }
            var size = new Size(width, height);
            AiPopupWin.Show(OwnWindowService.GetOwnWindow(), pagePanelControl, size, new Thickness(0, 0, 0, 0), LanguageFactory.GetStringByKey("GlobalLanguage_SelectQuestion"), ModelStatus.HiddenTaskbar);
            // The result is read from the control right after Show returns. Only a Uid of "Save"
            // with a PaperLevel collection in Tag counts as confirmation; any other outcome leaves
            // the list untouched.
            if (pagePanelControl.Uid != null && pagePanelControl.Uid == "Save" && pagePanelControl.Tag is ObservableCollection<PaperLevel>)
            {
                var selectPaperLevel = pagePanelControl.Tag as ObservableCollection<PaperLevel>;
                // An empty selection returns early, before anything is cleared, so the existing
                // questions are kept.
                if (selectPaperLevel.Count <= 0)
                {
                    return;
                }
                // The selection replaces the list. Questions are appended in level order, then
                // chapter order, then each chapter's DisplayQuestions order, and that order
                // becomes the new numbering.
                AllQuestions.Clear();
                foreach (var paperLevel in selectPaperLevel)
                {
                    if (paperLevel.paperChapterList != null && paperLevel.paperChapterList.Count > 0)
                    {
                        foreach (var paperChapter in paperLevel.paperChapterList)
                        {
                            if (paperChapter.DisplayQuestions != null && paperChapter.DisplayQuestions.Count > 0)
                            {
                                foreach (var question in paperChapter.DisplayQuestions)
                                {
                                    AllQuestions.Add(question);
                                }
                            }
                        }
                        IsModified = true;
                    }
                }
                // Resets to page one, because the old page index may not exist in the new list.
                DisplayQuestion(true);
                IsModified = true;
            }
        }

        /// <summary>
        /// 为添加试题创建试卷结构
        /// </summary>
        /// <returns></returns>
        private ObservableCollection<GetPaperInfo.PaperLevel> CreateCurrentLevels()
        {
            // Builds one level whose name, accuracy, order and response rate are fixed strings. It
            // holds one chapter, the knowledge point's parent catalog, which is the shape of
            // structure the question picker receives.
            ObservableCollection<GetPaperInfo.PaperLevel> levels = new ObservableCollection<GetPaperInfo.PaperLevel>();
            var paperLevel = new GetPaperInfo.PaperLevel();
            paperLevel.levelName = "基础题";
            paperLevel.accuracy = "100";
            paperLevel.levelOrder = "1";
            paperLevel.responseRate = "100";
            paperLevel.paperChapterList = new List<GetPaperInfo.PaperChapterList>();
            var paperchapter = new GetPaperInfo.PaperChapterList();
            paperchapter.chapterId = _currentKnowledge.ParentCatalogId;
            paperLevel.paperChapterList.Add(paperchapter);
            levels.Add(paperLevel);
            return levels;
        }

        /// <summary>
        /// 资源被选中事件
        /// </summary>
        /// <param name="obj"></param>
        private void OnResourceSelected(object obj)
        {
            // Unsubscribes first, so later selected-resource messages are ignored until
            // AddResourceCommand registers again. This happens even when the payload turns out to
            // be unusable.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(IntelligenceLearnTestMsg.MSG_LEARNTEST_SELECTED_RESOURCES, this);
            if (obj == null)
            {
                return;
            }
            // A null payload or any type other than a LearnTestResource collection is ignored, and
            // the current list is kept.
            var conAttach = obj as ObservableCollection<LearnTestResource>;
            if (conAttach == null)
            {
                return;
            }
            // The old instance is cleared, so anything still holding it sees it empty. The setter
            // then swaps in the CopyObject result and raises the change notification.
            LearnTestResources.Clear();
            LearnTestResources = MelroRex.LaunchUtils.JsonConvertUtils.CopyObject<ObservableCollection<LearnTestResource>>(conAttach);
            IsModified = true;
        }

        /// <summary>
        /// 初始知识点下的资源列表
        /// </summary>
        private void InitRessourecs()
        {
            // Loads attachments by parent catalog id and knowledge id. SetKnowledgeInfo clears the
            // list beforehand, so a failed call or an empty response leaves it empty.
            GetIntelligenceLearnTestResourceReq req = new GetIntelligenceLearnTestResourceReq();
            req.catalogId = _currentKnowledge.ParentCatalogId;
            req.knowledgeId = _currentKnowledge.CatalogId;
            GetIntelligenceLearnTestResourceResp resp;
            string errcode;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetIntelligenceLearnTestResourceReq, GetIntelligenceLearnTestResourceResp>().GetJsonData(req, out resp, out errcode, true))
            {
                if (resp == null || resp.resourceList.IsEmpty())
                {
                    return;
                }
                LearnTestResources = resp.resourceList.ToObservableCollection();
            }
        }

        /// <summary>
        /// 初始化试题列表
        /// </summary>
        private void InitQuestions()
        {
            // Without a theme this returns before DisplayQuestion, so the page and the summary
            // text are not refreshed.
            if (_currenThemeInformation == null)
            {
                return;
            }
            GetQuestionResourceListReq req = new GetQuestionResourceListReq();
            req.themeId = _currenThemeInformation.themeId;
            req.chapterId = _currentKnowledge.ParentCatalogId;
            req.searchConditionList = new List<SearchCondition>();
            // Filters the theme's questions in the parent chapter to those whose knowledgeid
            // equals the point's catalog id, sorted by updatetime in ascending order.
            req.searchConditionList.Add(new SearchCondition()
            { key = "knowledgeid", value = _currentKnowledge.CatalogId, @operator = SearchCondition.OperatorEnum.Equal.EnumToString() });
            req.orderMethodList = new List<OrderMethod>();
            req.orderMethodList.Add(new OrderMethod() { field = "updatetime", Method = OrderMethod.MethodEnum.Asc.EnumToString() });
            GetQuestionResourceListResp resp;
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetQuestionResourceListReq, GetQuestionResourceListResp>().GetJsonData(req, out resp, true) && resp != null && !resp.questionList.IsEmpty())
            {
                foreach (var question in resp.questionList)
                {
                    // Each result is converted to a Question and marked selected. Its LevelId is
                    // "1", the same string that CreateCurrentLevels uses as levelOrder. The
                    // results are appended, so AllQuestions must be cleared before this runs.
                    var tempQuestion = Utils.QuestionInfoUtils.QuestionResourceConvertQuestionDetail(question);
                    tempQuestion.IsSelect = true;
                    tempQuestion.LevelId = "1";
                    AllQuestions.Add(tempQuestion);
                }
            }
            // Runs even when the request fails or returns nothing, so the empty state and the
            // hidden pager are still shown.
            DisplayQuestion(true);
        }

        /// <summary>
        /// 得到问题类型列表
        /// </summary>
        /// <param name="questions">问题列表</param>
        private void GetQuestionTypeList(ObservableCollection<Question> questions)
        {
            // Collects distinct typelevel values in first-seen order, from the top-level questions
            // and one level of child questions. It appends to the existing list, so the caller
            // resets QuestionTypeList first.
            foreach (var question in questions)
            {
                if (!QuestionTypeList.Contains(question.typelevel))
                {
                    QuestionTypeList.Add(question.typelevel);
                }
                if (question.childquestionlist != null)
                {
                    foreach (var question1 in question.childquestionlist)
                    {
                        if (!QuestionTypeList.Contains(question1.typelevel))
                        {
                            QuestionTypeList.Add(question1.typelevel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置试题描述信息
        /// </summary>
        public void SetQuestionInfoTips()
        {
            // Builds the summary as a TextBlock. Counts are set in a separate Run with the tip
            // colour, between localized text pieces.
            TextBlock text = new TextBlock();
            text.FontSize = 14;
            FontFamily fontFamily = new FontFamily("微软雅黑");
            text.FontFamily = fontFamily;
            text.TextWrapping = TextWrapping.Wrap;
            System.Windows.Media.Color tipColor = System.Windows.Media.Color.FromRgb(202, 99, 51);
            ObservableCollection<Question> questionList = new ObservableCollection<Question>();
            int total;
            // With no questions, the summary shows a total of 0 followed by the end text, and no
            // per-type breakdown.
            if (AllQuestions == null || AllQuestions.Count == 0)
            {
                total = 0;
                text.Inlines.Add(LanguageFactory.GetStringByKey("LearnToPractice_KnowledgeQuetionTotalTips"));
                text.Inlines.Add(new Run() { Text = total.ToString(), Foreground = new SolidColorBrush(tipColor) });
                text.Inlines.Add(LanguageFactory.GetStringByKey("LearnToPractice_KnowledgeDaoTiEndTips"));
                QuetionInfoTxt = text;
                return;
            }
            foreach (var question in AllQuestions)
            {
                questionList.Add(question);
            }
            // The type list is rebuilt from scratch on every call, because GetQuestionTypeList
            // only appends.
            QuestionTypeList = new List<string>();
            GetQuestionTypeList(questionList);
            if (QuestionTypeList == null)
            {
                total = AllQuestions.Count;
                text.Inlines.Add(LanguageFactory.GetStringByKey("LearnToPractice_KnowledgeQuetionTotalTips"));
                text.Inlines.Add(new Run() { Text = total.ToString(), Foreground = new SolidColorBrush(tipColor) });
                text.Inlines.Add(LanguageFactory.GetStringByKey("LearnToPractice_KnowledgeDaoTiEndTips"));
                QuetionInfoTxt = text;
                return;
            }
            total = AllQuestions.Count;
            text.Inlines.Add(LanguageFactory.GetStringByKey("LearnToPractice_KnowledgeQuetionTotalTips"));
            text.Inlines.Add(new Run() { Text = total.ToString(), Foreground = new SolidColorBrush(tipColor) });
            text.Inlines.Add(LanguageFactory.GetStringByKey("LearnToPractice_KnowledgeDaoTiTips"));
            var questionTypes = new ObservableCollection<SelectQuestionInfo>();
            foreach (var type in QuestionTypeList)
            {
                // The display name comes from the first dictionary entry of type
                // QUESTION_TYPE_LEVEL whose value equals the type code.
                var dicts = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "QUESTION_TYPE_LEVEL" && o.dictValue == type).ToList();
                // Only top-level questions are counted. A type that appears only in child
                // questions gives a count of zero and is left out of the breakdown.
                var qlist = questionList.Where(o => o.typelevel == type).ToList();
                if (qlist.Count > 0)
                {
                    SelectQuestionInfo info = new SelectQuestionInfo();
                    info.QuestionTypeId = type;
                    info.QuestionTypeName = dicts[0].dictName;
                    info.OtherInfo = LanguageFactory.GetStringByKey("LearnToPractice_KnowledgeDaoTips");
                    info.FenInfo = LanguageFactory.LanguageKeys.GlobalLanguage_Score + ";";
                    info.QuestionNum = qlist.Count;
                    questionTypes.Add(info);
                }
            }
            // Writes name, count, suffix and separator for each type; the last entry gets the end
            // text instead of the separator. For example, types A, A, B give a total of 3, then "A
            // 2 …;" and "B 1 …" followed by the end text.
            for (int i = 0; i < questionTypes.Count; i++)
            {
                text.Inlines.Add(questionTypes[i].QuestionTypeName + " ");
                text.Inlines.Add(new Run() { Text = questionTypes[i].QuestionNum + " ", Foreground = new SolidColorBrush(tipColor) });
                text.Inlines.Add(questionTypes[i].OtherInfo);
                text.Inlines.Add((i == questionTypes.Count - 1) ? LanguageFactory.GetStringByKey("LearnToPractice_End") : LanguageFactory.GetStringByKey("LearnToPractice_Semicolon"));
            }
            QuetionInfoTxt = text;
        }

        /// <summary>
        /// 得到资源ID列表
        /// </summary>
        /// <returns></returns>
        private List<string> GetResourceList()
        {
            // Returns null rather than an empty list when there are no resources, so the save
            // request carries null. Empty ids and repeated ids are skipped, and the first-seen
            // order is kept.
            if (LearnTestResources.IsEmpty())
            {
                return null;
            }
            List<string> ResourceList = new List<string>();
            foreach (var resource in LearnTestResources)
            {
                if (!string.IsNullOrEmpty(resource.resourceId) && !ResourceList.Contains(resource.resourceId))
                {
                    ResourceList.Add(resource.resourceId);
                }
            }
            return ResourceList;
        }

        /// <summary>
        /// 得到试题ID列表
        /// </summary>
        /// <returns></returns>
        private List<string> GetQuestions()
        {
            // Same rules as GetResourceList, applied to questionid: null when there are no
            // questions, with empty and repeated ids dropped.
            if (AllQuestions.IsEmpty())
            {
                return null;
            }
            List<string> QuestionsList = new List<string>();
            foreach (var question in AllQuestions)
            {
                if (!string.IsNullOrEmpty(question.questionid) && !QuestionsList.Contains(question.questionid))
                {
                    QuestionsList.Add(question.questionid);
                }
            }
            return QuestionsList;
        }

        /// <summary>
        /// 设置主题信息
        /// </summary>
        /// <param name="themeInformation">主题的详细信息</param>
        public void SetThemeInfo(ThemeInformation themeInformation)
        {
            // Not checked for null; the loaders, the pickers and Save read its fields later.
            _currenThemeInformation = themeInformation;
        }

        /// <summary>
        /// 设置知识点信息
        /// </summary>
        /// <param name="learnTestCatalog">知识点对象</param>
        public void SetKnowledgeInfo(LearnTestCatalog learnTestCatalog)
        {
            // A null argument is ignored, and the previously loaded point stays in place.
            if (learnTestCatalog == null)
            {
                return;
            }
            // The point has to be stored before the loaders run, because they read its catalog
            // ids.
            this._currentKnowledge = learnTestCatalog;
            KnowledgeName = learnTestCatalog.CatalogName;
            IsResourceExpander = true;
            // Both lists are cleared before loading. InitQuestions only appends, and
            // InitRessourecs leaves the list alone when the response is empty.
            LearnTestResources.Clear();
            InitRessourecs();
            AllQuestions.Clear();
            InitQuestions();
            // Cleared last, so the freshly loaded lists count as unmodified; through the setter
            // this also resets EditFlag.
            IsModified = false;
        }

        /// <summary>
        /// 设置或取消试题编辑状态
        /// </summary>
        /// <param name="editStatus">编辑状态</param>
        /// <param name="editQuestionCode">试题编码</param>
        public void SetEditQuestionStatus(bool editStatus, string editQuestionCode)
        {
            // While editStatus is true, AddQuestionCommand refuses to open the picker.
            // SetQuestionSaved later uses the stored code to find the original question if the
            // edited one carries a new code.
            _isEditingQuestion = editStatus;
            _editingQuestionCode = editQuestionCode;
        }

        /// <summary>
        /// 更改当前显示的题目顺序
        /// </summary>
        private void UpDataQuestionSequence()
        {
            // Writes 1-based sequence strings from list position; for example, the third question
            // gets "3". It runs on every DisplayQuestion, so numbering follows removals and
            // inserts.
            for (int i = 0; i < AllQuestions.Count; i++)
            {
                AllQuestions[i].questionsequence = (i + 1).ToString();
            }
        }

        /// <summary>
        /// 保存知识点对象信息
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            // Sends the complete current state: one catalog, the parent chapter in the theme's
            // book, holding one knowledge entry with its resource and question id lists. Either
            // list is null when empty.
            var req = new AddKnowledgeBindingChapterReq();
            IntelligenceLearnTestCatalog intelligenceLearnTestCatalog = new IntelligenceLearnTestCatalog();
            intelligenceLearnTestCatalog.bookId = _currenThemeInformation.bookId;
            intelligenceLearnTestCatalog.catalogId = _currentKnowledge.ParentCatalogId;
            intelligenceLearnTestCatalog.knowledgeList = new List<IntelligenceLearnTestKnowledge>();
            IntelligenceLearnTestKnowledge knowledge = new IntelligenceLearnTestKnowledge();
            knowledge.knowledgeId = _currentKnowledge.CatalogId;
            knowledge.resourceList = GetResourceList();
            knowledge.questionList = GetQuestions();
            intelligenceLearnTestCatalog.knowledgeList.Add(knowledge);
            req.catalogInfo = intelligenceLearnTestCatalog;
            AddKnowledgeBindingChapterResp resp;
            string errorInfo;
            // On success the modified state is cleared and a popup is shown. On failure the
            // service's error text is shown, IsModified is left unchanged and false is returned.
            if (BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddKnowledgeBindingChapterReq, AddKnowledgeBindingChapterResp>().GetJsonData(req, out resp, out errorInfo, true))
            {
                IsModified = false;
                MsgBoxService.MsgBoxService.ShowPopupMsg(LanguageFactory.GetStringByKey("GlobalLanguage_SaveSuccess"), true);
                return true;
            }
            MsgBoxService.MsgBoxService.ShowMsg(errorInfo, LanguageFactory.GetStringByKey("GlobalLanguage_Prompt"), ShowModes.Normal);
            return false;
        }

        /// <summary>
        /// 删除试题
        /// </summary>
        /// <param name="questionDetail">问题类对象</param>
        public void RemoveQuestion(Question questionDetail)
        {
            // Matches by questionid when the argument has one, otherwise by questioncode. Every
            // match is removed, so duplicates go in one call.
            var questionDetails = !string.IsNullOrEmpty(questionDetail.questionid) ? AllQuestions.Where(o => o.questionid == questionDetail.questionid).ToList() : AllQuestions.Where(o => o.questioncode == questionDetail.questioncode).ToList();
            if (questionDetails.Any())
            {
                foreach (var question in questionDetails)
                {
                    AllQuestions.Remove(question);
                }
            }
            // Clamps the page after removal. For example, with 21 questions on page 3 and a page
            // size of 10, one removal leaves 20 questions, 2 pages, and page 2; an empty list
            // gives 0 pages, and Max moves the index back to 1.
            int pageCount = (int)Math.Ceiling((double)AllQuestions.Count / PageSize);
            if (_currentPageIndex > pageCount)
            {
                _currentPageIndex = Math.Max(pageCount, 1);
            }
            // Passes false so the clamped page is kept instead of jumping to page one.
            DisplayQuestion(false);
            // With no questions, DisplayPage returns before its own notification, because page 1
            // exceeds a page count of 0. This sends the zero count in its place.
            if (AllQuestions.Count == 0)
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(IntelligenceLearnTestMsg.MSG_LEARNTEST_QUESTIONPAGEINFO_CHANGED, 0);
            }
            IsModified = true;
        }

        /// <summary>
        /// 显示问题
        /// </summary>
        /// <param name="reset">复位</param>
        public void DisplayQuestion(bool reset = false)
        {
            // Renumbering comes first so the summary and the page show the current order. The
            // pager is hidden when the list is empty. Reset starts from page one; otherwise the
            // current page is redrawn.
            UpDataQuestionSequence();
            SetQuestionInfoTips();
            PageCtrVisibility = AllQuestions.IsEmpty() ? Visibility.Collapsed : Visibility.Visible;
            DisplayPage(reset ? 1 : _currentPageIndex);
        }

        /// <summary>
        /// 设置问题保存
        /// </summary>
        /// <param name="questionDetail">问题类对象</param>
        /// <param name="isNeedDelete">对象是否需要删除</param>
        public void SetQuestionSaved(Question questionDetail, bool isNeedDelete)
        {
            if (questionDetail == null)
            {
                return;
            }
            // The editing flag is cleared before the lookup, so it is cleared even when no
            // original is found; that early return leaves _editingQuestionCode unchanged.
            _isEditingQuestion = false;
            // Looks up by the saved question's code first, then by the code recorded when editing
            // began, for the case where saving produced a different code.
            var orgquestion = AllQuestions.FirstOrDefault(q => (q.questioncode == questionDetail.questioncode)) ?? AllQuestions.FirstOrDefault(q => (q.questioncode == _editingQuestionCode));
            if (orgquestion == null)
            {
                return;
            }
            questionDetail.IsSelect = true;
            // The saved question is inserted at the original's index, so it keeps its position and
            // sequence number.
            int idx = AllQuestions.IndexOf(orgquestion);
            AllQuestions.Remove(orgquestion);
            if (!isNeedDelete)
            {
                AllQuestions.Insert(idx, questionDetail);
                DisplayQuestion();
                IsModified = true;
            }
            else
            {
                // In the delete path the question is removed and saved at once. A successful Save
                // clears IsModified instead of setting it.
                DisplayQuestion();
                Save();
            }
            // Reset only after the original was found and handled.
            _editingQuestionCode = string.Empty;
        }

        /// <summary>
        /// 分页显示
        /// </summary>
        /// <param name="pageIndex">页索引</param>
        public void DisplayPage(int pageIndex)
        {
            // The page is cleared and the index is stored before the range check. A page beyond
            // the last one leaves Questions empty and sends no notification.
            Questions.Clear();
            _currentPageIndex = pageIndex;
            int count = AllQuestions.Count;
            int pageCount = (int)Math.Ceiling((double)count / PageSize);
            if (pageIndex > pageCount)
            {
                return;
            }
            // Slice bounds. For example, 23 questions with a page size of 10 give 3 pages; page 2
            // covers indexes 10 to 19, and page 3 covers 20 to 22, because the last page ends at
            // Count.
            int beginIndex = (pageIndex - 1) * PageSize;
            int endIndex = 0;
            if (pageCount == pageIndex)
            {
                endIndex = AllQuestions.Count;
            }
            else
            {
                endIndex = pageIndex * PageSize;
            }
            if (AllQuestions.Count < endIndex)
            {
                endIndex = AllQuestions.Count;
            }

            for (int i = beginIndex; i < endIndex; i++)
            {
                Questions.Add(AllQuestions[i]);
            }

            // The message carries the total question count, not the page's count.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(IntelligenceLearnTestMsg.MSG_LEARNTEST_QUESTIONPAGEINFO_CHANGED, count);
        }
    }
}
