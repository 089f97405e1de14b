/*
 * Backs the panel that adds a new question or edits an existing one, keeping the editable question
 * in ThisQuestion and its classification in PropertyInfoList. Each constructor picks a mode
 * through QsType: None builds type lists from the dictionary and a blank model, edit loads a
 * question detail through ModifyQuestionInit, and SetResourceInfo does the same when the panel is
 * opened as a resource. The section and subject chosen in PropertyInfoList feed
 * GetQuestionTypeLevelInfo, whose labels fill the type-label combo lists of the question and its
 * child questions. Submitting runs PrepareSave, which builds SaveQs from ThisQuestion, copies the
 * properties onto it, validates it, sums child scores and hands it to QuestionUploadFileComplete.
 * Save then attaches knowledge and chapter lists to SaveQs and sends it to AddQuestionSave or
 * ModifyQuestionSave, chosen by QsType and by whether the current user created the question.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using AddinService;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.BusinessFramework;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.Core;
using RalmeNix.Question.Service;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.JsonModel.Other.GetDictItemList;
using RalmeNix.JsonModel.Question;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.ModifyQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using RalmeNix.LaunchMVVM.Command;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;
using RalmeNix.Question.Function;
using static RalmeNix.Question.Language.LanguageFactory;
using QuestionRule = RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule;
using Questionlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist;
using Childquestionlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Childquestionlist;
using TeachingMaterialInfo = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.TeachingMaterialInfo;
using ChapterInfo = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.ChapterInfo;
using RalmeNix.Question.Model;
using AddinService.Enum.Question;
using System.ComponentModel;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.BusinessCommon.HtmlService;
using RalmeNix.CommonUIControl;
using AddinService.Message;
using RalmeNix.JsonModel.Question.QuestionManager.GetTypeLevelLabelInfo;
using AddinService.Enum.ResourcePlayer;
using RalmeNix.JsonModel.Book.GetAllBookList;


namespace RalmeNix.Question.ViewModel
{
    /// <summary>
    /// 发布试题ViewModel类，导入，修改快捷试题调用
    /// </summary>
    [ResourceContract(TypeHot = HotType.PublishQuestionContent, UsageEnvironment = ResourceEnvironment.SearchResult, ShowType = ResourceShowType.None)]
    public class PublishQuestionViewModel : ViewModelBase, AddinService.Interface.Resource.Panel.IResourceViewModel
    {


        #region 试题属性

        //当前试题
        private RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist _thisQuestion = null;
        /// <summary>
        /// Raises a change only when the reference is replaced, so edits to the current question's
        /// own fields do not notify through this property. Several methods here use it without a
        /// null check, so CreateAddQuestionModel or ModifyQuestionInit must have set it before they
        /// run.
        /// </summary>
        public RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist ThisQuestion
        {
            get { return _thisQuestion; }
            set
            {
                if (_thisQuestion != value)
                {
                    _thisQuestion = value;
                    RaisePropertyChanged("ThisQuestion");
                }
            }
        }

        /// <summary>
        /// 是从备课库打开的，还是学科游戏打开的 游戏好手动添加的试题，有一些地方不能编辑修改
        /// </summary>
        public bool IsGamePaperAddQuestion = false;


        /// <summary>
        /// Filled by GetChildQuestionTypeLevel with every dictionary type level except the three
        /// composite kinds, so it offers the types a child question may take. It is a plain field,
        /// replaced as a whole on each fill, and raises no change notification.
        /// </summary>
        public ObservableCollection<ComboBoxItemcs> QuestionTypelevelList;

        /// <summary>
        /// 试题类型列表
        /// </summary>
        public List<TypeInfo> TypeInfoList { get; set; }

        /// <summary>
        /// 试题类型
        /// </summary>
        public QuestionType QsType = QuestionType.None;

        //每道题目的规则
        public List<QuestionRule> QuestionRuleList = new List<QuestionRule>();

        //试题Id
        public string QuestionId { get; set; }

        /// <summary>
        /// Set only by ModifyQuestionInit, from the type level and label ids and names of the
        /// loaded question detail.
        /// </summary>
        public TypeInfo ModifyTypeInfo { get; set; }

        /// <summary>
        /// Built by PrepareSave and read by Save, AddQuestionSave and ModifyQuestionSave, so
        /// PrepareSave must run before any of them.
        /// </summary>
        public Questionlist SaveQs;

        /// <summary>
        /// 是否提交或继续，false表示提交，true表示继续
        /// </summary>
        public bool IsSubmitOrContinue = false;

        /// <summary>
        /// 是否在导入，修改快捷中显示属性框
        /// </summary>
        private Visibility _propertyControlVisibility;
        /// <summary>
        /// Visible for the add constructor (type None) and for SetResourceInfo, Collapsed for the
        /// edit constructor.
        /// </summary>
        public Visibility PropertyControlVisibility
        {
            get { return _propertyControlVisibility; }
            set
            {
                if (_propertyControlVisibility != value)
                {
                    _propertyControlVisibility = value;
                    RaisePropertyChanged("PropertyControlVisibility");
                }
            }
        }



        /// <summary>
        /// The section and subject of the most recent GetQuestionTypeLevelInfo call, plus the
        /// question type level recorded by ChangeQuestionTypeLevel; IsChangeQuestionTypeLevel
        /// compares the current values against these to decide whether labels must be reloaded.
        /// </summary>
        private string _paragraphid = "";
        private string _subjectid = "";
        private string _typeLevel = "";

        /// <summary>
        /// Read through the property below, which creates it lazily, while the init methods write
        /// the field directly.
        /// </summary>
        private ObservableCollection<PropertyInfoModel> _propertyInfoList;
        /// <summary>
        /// 试题属性信息集合
        /// </summary>
        public ObservableCollection<PropertyInfoModel> PropertyInfoList
        {
            get
            {
                // The first read with no collection builds a default list from the add-in context.
                // Init methods that create the field themselves therefore skip that default
                // generation.
                if (_propertyInfoList != null)
                {
                    return _propertyInfoList;
                }
                _propertyInfoList = new ObservableCollection<PropertyInfoModel>();
                // Passed by ref, so the helper fills the new collection or may hand back another
                // instance.
                ResourcePropertyControl.GenerateTeacherActionsItemSource(ContextService.AddInDataCtx, ref _propertyInfoList);
                return _propertyInfoList;
            }
            // Only this setter raises a change for the list; the init methods that fill or replace
            // _propertyInfoList directly raise none.
            set
            {
                if (_propertyInfoList != value)
                {
                    _propertyInfoList = value;
                    RaisePropertyChanged("PropertyInfoList");
                }
            }
        }

        /// <summary>
        /// 答案编辑控件资源信息
        /// </summary>
        public ResourceInfo Resource { get; set; }
        /// <summary>
        /// 试题详情
        /// </summary>
        public GetQuestionDetailResp QuestionDetail { get; set; }

        /// <summary>
        /// 是否组卷修改试题跳转
        /// </summary>
        public Boolean IsExamModifyQuestion { get; set; }

        /// <summary>
        /// 是否为英语完形填空
        /// </summary>
        public bool IsEnglishComposite { get; set; }
        //是否是智能搜索试题修改
        public bool IsIntelligenceLearnTest;
        //智能练习-组合试题修改-的参数
        public BookInfo BookInfo { get; set; }
        public KnowledgeInfo KnowledgeInfo { get; set; }

        /// <summary>
        /// 保存试题成功后调用
        /// </summary>
        public Action<string> SaveQuestionComplete { get; set; }


        //上传文件成功后调用保存
        public Action<Questionlist> QuestionUploadFileComplete { get; set; }

        /// <summary>
        /// 是否保存成功
        /// </summary>
        public bool IsSaveSuccess { get; set; }

        #endregion

        #region 命令属性

        //提交命令
        public ICommand SaveCommand { get; set; }

        //继续添加同级试题命令
        public ICommand SubmitAndContinueCommand { get; set; }


        #endregion


        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        public PublishQuestionViewModel()
        {
            // This constructor creates only SaveCommand, so SubmitAndContinueCommand stays null.
            SaveCommand = new RelayCommand(SubmitQuestion);

            // Drops any subscription of this instance to the upload-file and refresh-question
            // messages.
            var msgr = Core.CoreFactory.GetInstance().GetMessangerService();
            msgr.GetMessanger().UnRegister(QuestionMessage.MSG_QUESTIONUPLOADFILE, this);
            msgr.GetMessanger().UnRegister(ResourceSearchMsg.MSG_REFUSHQUESTION, this);
        }
        /// <summary>
        ///1、老试题类型向新试题类型试题导入使用
        ///2、备课，学科快捷添加试题调用
        /// </summary> 
        public PublishQuestionViewModel(QuestionType type, bool isGamePaperAddQuestion, List<QuestionRule> questionRuleList)
        {
            // The game flag and rule list must be stored before AddQuestionInit, because
            // InitQuestionTypelevel filters the type list by them.
            IsGamePaperAddQuestion = isGamePaperAddQuestion;
            QuestionRuleList = questionRuleList;
            QsType = type;
            // Only type None runs add initialization. For any other type ThisQuestion stays null
            // until the caller initializes it.
            if (type == QuestionType.None)
            {
                PropertyControlVisibility = Visibility.Visible;
                //添加试题初始化
                AddQuestionInit();
            }

            SaveCommand = new RelayCommand(SubmitQuestion);
            // Both commands run SubmitQuestion. Submit and continue-adding differ only through
            // IsSubmitOrContinue, which neither command sets.
            SubmitAndContinueCommand = new RelayCommand(SubmitQuestion);
            // Only the upload-file message is dropped here, not the refresh message dropped by the
            // default constructor.
            CoreFactory.GetInstance().GetMessangerService().GetMessanger().UnRegister(QuestionMessage.MSG_QUESTIONUPLOADFILE, this);
        }

        /// <summary>
        /// 修改试题详情
        /// </summary>
        public PublishQuestionViewModel(QuestionType type, GetQuestionDetailResp.Question questionDetail, bool isGamePaperAddQuestion, List<QuestionRule> questionRuleList, bool isModifyImportQuestion = false)
        {
            // This constructor creates no commands, so SaveCommand and SubmitAndContinueCommand
            // stay null unless the caller assigns them.
            IsGamePaperAddQuestion = isGamePaperAddQuestion;
            QuestionRuleList = questionRuleList;
            QsType = type;
            //修改导入试题时候，需要加载小题试题类型
            if (isModifyImportQuestion)
            {
                // Fills TypeInfoList before the detail is loaded, so an edited import question has
                // its type list ready.
                InitQuestionTypelevel();
            }
            // Only edit loads the detail. ModifyQuestionInit then switches QsType to Normal when
            // the detail is not null, so after this constructor QsType reads Normal, and Save
            // picks modify or add from the creator.
            if (type == QuestionType.edit)
            {
                PropertyControlVisibility = Visibility.Collapsed;
                ModifyQuestionInit(questionDetail);
            }

        }

        #endregion

        #region 页面资源(添加、编辑)试题初始化

        /// <summary>
        /// 添加试题初始化
        /// </summary>
        public void AddQuestionInit()
        {
            //初始化试题类型
            InitQuestionTypelevel();
            //初始化试题二级类型
            GetChildQuestionTypeLevel();
            //创建添加试题模型
            CreateAddQuestionModel();
        }

        /// <summary>
        /// 初始化试题类型
        /// </summary>
        public void InitQuestionTypelevel()
        {
            // In game mode the list has one dictionary entry per rule, in rule order. A rule whose
            // questionType has no entry is skipped, and a type repeated across rules appears once
            // per rule.
            List<DictInfo> lstDictInfo;
            if (IsGamePaperAddQuestion && QuestionRuleList != null && QuestionRuleList.Count > 0)
            {
                lstDictInfo = new List<DictInfo>();
                foreach (QuestionRule item in QuestionRuleList)
                {
                    // The whole dictionary is queried again for each rule, filtered to the
                    // type-level dictionary and this rule's type value.
                    List<DictInfo> questions = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "QUESTION_TYPE_LEVEL" && o.dictValue == item.questionType).ToList();
                    if (questions.Count > 0)
                    {
                        // Only the first matching entry is taken for a rule, even if the
                        // dictionary holds more.
                        lstDictInfo.Add(questions[0]);
                    }
                }
            }
            else
            {
                // Outside game mode, or with no rules, every type-level entry in the dictionary is
                // offered.
                lstDictInfo = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "QUESTION_TYPE_LEVEL").ToList();
            }
            // Rebuilt from scratch. The label name is copied from the type name, the label id is
            // left unset, and IsChecked is not set, unlike in ModifyQuestionTypelevel.
            TypeInfoList = new List<TypeInfo>();
            foreach (var questionTypeLevel in lstDictInfo)
            {
                var typeInfo = new TypeInfo()
                {
                    TypeLevelId = questionTypeLevel.dictValue,
                    TypeLevelName = questionTypeLevel.dictName,
                    TypeLevelLabelName = questionTypeLevel.dictName,
                };
                TypeInfoList.Add(typeInfo);
            }
        }


        /// <summary>
        /// 获取小题类型
        /// </summary>
        public void GetChildQuestionTypeLevel()
        {
            QuestionTypelevelList = new ObservableCollection<ComboBoxItemcs>();
            // Keeps every type level except total-multilevel, multi-stage and combination, so a
            // child question cannot itself be given a composite type.
            var lstDictInfo = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "QUESTION_TYPE_LEVEL").ToList().Where(
                t => t.dictValue != EnumUtils.EnumToString(QuestionTypeLevelEnum.TotalMultilevelQuestions) &&
                     t.dictValue != EnumUtils.EnumToString(QuestionTypeLevelEnum.MultiStageQuestions) &&
                     t.dictValue != EnumUtils.EnumToString(QuestionTypeLevelEnum.CombinationQuestions)).ToList();
            foreach (var questiontypelevel in lstDictInfo)
            {
                // Each combo item carries the display name, the type value and the source
                // dictionary entry.
                QuestionTypelevelList.Add(new ComboBoxItemcs(questiontypelevel.dictName, questiontypelevel.dictValue, questiontypelevel));
            }
        }

        /// <summary>
        /// 设置试题属性信息
        /// </summary>
        public void SetPropertyInfo()
        {
            //收藏夹直接打开智能那边打开的试题。不需要下面赋值属性
            if (IsIntelligenceLearnTest)
            {
                // Questions from intelligent learning take their properties from BookInfo and
                // KnowledgeInfo instead of the current courseware.
                SetIntelligenceLearnTestPropertyInfo();
                return;
            }
            // Without a courseware that has both a book id and a catalog id, neither the property
            // list nor ThisQuestion is touched.
            if (ContextService.AddInDataCtx == null || ContextService.AddInDataCtx.CurrentCourseware == null || string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.bookId) || string.IsNullOrEmpty(ContextService.AddInDataCtx.CurrentCourseware.catalogId))
            {
                return;
            }
            // Created directly so that the getter's default list generation does not run here.
            if (_propertyInfoList == null)
            {
                _propertyInfoList = new ObservableCollection<PropertyInfoModel>();
            }
            var paragraphId = ContextService.AddInDataCtx.CurrentCourseware.schoolSection;
            var subjectId = ContextService.AddInDataCtx.CurrentCourseware.subjectId;
            string itemParagraphId_Old = "";
            // Reads the section and subject already chosen in the list, to compare them with the
            // courseware's.
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SectionFactor, ref itemParagraphId_Old);
            string itemSubjectId_Old = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SubjectFactor, ref itemSubjectId_Old);
            // Knowledge items are added only when the list's section and subject are non-empty and
            // equal the courseware's. If the list holds subject Y but the courseware is subject Z,
            // knowledge is skipped, but chapters below are still added.
            if (!string.IsNullOrEmpty(paragraphId) && !string.IsNullOrEmpty(subjectId) && !string.IsNullOrEmpty(itemParagraphId_Old) && !string.IsNullOrEmpty(itemSubjectId_Old) && itemParagraphId_Old.Equals(paragraphId) && itemSubjectId_Old.Equals(subjectId))
            {
                // Overwrites the question's knowledge list with the knowledge of the courseware's
                // book and catalog.
                ThisQuestion.knowledgelist = GetBookAllPageHelp.GetKnowledgeList(ContextService.AddInDataCtx.CurrentCourseware.bookId,
                                                                                 ContextService.AddInDataCtx.CurrentCourseware.catalogId);
                if (ThisQuestion.knowledgelist != null && ThisQuestion.knowledgelist.Any())
                {
                    //初始化试题知识点列表属性信息
                    foreach (var model in ThisQuestion.knowledgelist)
                    {
                        PropertyInfoModel itemModel = new PropertyInfoModel
                        {
                            DictId = model.knowledgeId,
                            DictName = model.knowledgeName,
                            PropertyFactor = PropertyFactorEnum.KnowledgeFactor
                        };
                        _propertyInfoList.Add(itemModel);
                    }
                }
            }
            // Chapters are always refreshed from the courseware, whether or not section and
            // subject matched. Items are appended without clearing, so a second call adds the same
            // chapters again.
            ThisQuestion.teachingmateriallist = GetBookAllPageHelp.GetTeachingMaterialInfo(ContextService.AddInDataCtx.CurrentCourseware.bookId, ContextService.AddInDataCtx.CurrentCourseware.catalogId);
            if (ThisQuestion.teachingmateriallist != null && ThisQuestion.teachingmateriallist.Any())
            {
                foreach (var book in ThisQuestion.teachingmateriallist)
                {
                    // Each chapter becomes one item whose DictId is the chapter id and whose
                    // BookId groups it back into a teaching material in Save.
                    foreach (var chapter in book.chapterlist)
                    {
                        PropertyInfoModel itemModel = new PropertyInfoModel();
                        itemModel.BookId = book.teachingmaterialid;
                        itemModel.BookName = book.teachingmaterialName;
                        itemModel.ChapterName = chapter.chapterName;
                        itemModel.DictId = chapter.chapterid;
                        // The display name joins book and chapter, e.g. book "M" and chapter "C"
                        // give "M/C". ModifyQuestionInit uses the chapter name alone.
                        itemModel.DictName = book.teachingmaterialName + "/" + chapter.chapterName;
                        itemModel.PropertyFactor = PropertyFactorEnum.ChapterFactor;
                        _propertyInfoList.Add(itemModel);
                    }
                }
            }
        }

        /// <summary>
        /// 设置智能学的试题属性框。
        /// </summary>
        private void SetIntelligenceLearnTestPropertyInfo()
        {
            if (_propertyInfoList == null)
            {
                _propertyInfoList = new ObservableCollection<PropertyInfoModel>();
            }
            // The knowledge list is replaced by the single KnowledgeInfo entry only when it has an
            // id. No knowledge item is added to the property list on this path.
            if (KnowledgeInfo != null && !string.IsNullOrEmpty(KnowledgeInfo.knowledgeId))
            {
                ThisQuestion.knowledgelist = new ObservableCollection<Knowledgelist>();
                ThisQuestion.knowledgelist.Add(new Knowledgelist { knowledgeId = KnowledgeInfo.knowledgeId, knowledgeName = KnowledgeInfo.knowledgeName });
            }
            // Without BookInfo only the knowledge step applies.
            if (BookInfo == null)
            {
                return;
            }
            // Copies the book's subject, grade, term and section onto the matching existing items.
            // Subject goes into DictId, while grade, term and section go into DictValue.
            foreach (PropertyInfoModel itemModel in this.PropertyInfoList)
            {
                //1 学段 2 年级 3 学期 4 学科 5 知识点 6 教材目录
                if (itemModel.PropertyFactor == PropertyFactorEnum.SubjectFactor)
                    itemModel.DictId = BookInfo.subjectId;
                if (itemModel.PropertyFactor == PropertyFactorEnum.GradeFactor)
                    itemModel.DictValue = BookInfo.gradeId;//全部就是“”
                if (itemModel.PropertyFactor == PropertyFactorEnum.TermFactor)
                    itemModel.DictValue = BookInfo.termId;
                if (itemModel.PropertyFactor == PropertyFactorEnum.SectionFactor)
                    itemModel.DictValue = BookInfo.paragraphId;
            }
            string catalogId = string.Empty;
            // Only the first catalog of the book is used. An empty catalog list passes an empty
            // catalog id.
            if (CollectionUtils.IsNotEmpty(BookInfo.catalogList))
            {
                catalogId = BookInfo.catalogList[0].catalogId;
            }
            ThisQuestion.teachingmateriallist = GetBookAllPageHelp.GetTeachingMaterialInfo(BookInfo.bookId, catalogId);
            // With no teaching material found, no chapter item is added.
            if (CollectionUtils.IsEmpty(ThisQuestion.teachingmateriallist))
            {
                return;
            }
            if (ThisQuestion.teachingmateriallist != null && ThisQuestion.teachingmateriallist.Any())
            {
                foreach (var book in ThisQuestion.teachingmateriallist)
                {
                    foreach (var chapter in book.chapterlist)
                    {
                        PropertyInfoModel itemModel = new PropertyInfoModel();
                        itemModel.BookId = book.teachingmaterialid;
                        itemModel.BookName = book.teachingmaterialName;
                        itemModel.ChapterName = chapter.chapterName;
                        itemModel.DictId = chapter.chapterid;
                        itemModel.DictName = book.teachingmaterialName + "/" + chapter.chapterName;
                        itemModel.PropertyFactor = PropertyFactorEnum.ChapterFactor;
                        _propertyInfoList.Add(itemModel);
                    }
                }
            }
        }

        //创建添加试题模型
        public void CreateAddQuestionModel()
        {
            // Knowledge carries over only while continue-adding is on and the previous question
            // had knowledge, so consecutive questions keep the same knowledge points. Otherwise
            // the new model starts with a null list.
            ObservableCollection<Knowledgelist> knowledgelist = null;
            if (IsSubmitOrContinue && ThisQuestion != null && CollectionUtils.IsNotEmpty(ThisQuestion.knowledgelist))
            {
                knowledgelist = ThisQuestion.knowledgelist;
            }
            // A fresh model with fixed default codes. Title and note are seeded by converting the
            // input placeholder from HTML to XAML, so the editor opens with that placeholder.
            ThisQuestion = new Questionlist()
            {
                isautomark = "1",
                sharerange = "2",
                status = "0",
                title = HtmlToXamlConverter.ConvertHtmlToXaml( QuestionFlag.INPUT,true , false, false, false),
                note = HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT,true , false, false, false),
                knowledgelist = knowledgelist,
                degree = "5"
            };
        }

        //初始化修改试题
        public void ModifyQuestionInit(GetQuestionDetailResp.Question questionDetail = null)
        {
            // With a null detail, only the property list is rebuilt from the ThisQuestion already
            // present, which must then be set.
            if (questionDetail != null)
            {
                if (QsType == QuestionType.edit)
                {
                    // The detail id is recorded only in edit mode. SetResourceInfo runs in Normal
                    // mode and sets QuestionId from the resource afterwards.
                    QuestionId = questionDetail.questionid;
                }
                ThisQuestion = QuestionConvertToView.ConvertQuestionDetailToQuestionAdd(questionDetail);
                ModifyTypeInfo = new TypeInfo();
                ModifyTypeInfo.TypeLevelId = questionDetail.typelevel;
                ModifyTypeInfo.TypeLevelName = questionDetail.typelevelname;
                ModifyTypeInfo.TypeLevelLabelId = questionDetail.typelevellabelid;
                ModifyTypeInfo.TypeLevelLabelName = questionDetail.typelevellabelname;
                // Row-label flags are derived from the rowlable code once the detail has been
                // converted.
                SetQuestionRowlable();
                // From here on Save treats the question as an existing one and picks modify or add
                // by comparing creators.
                QsType = QuestionType.Normal;
            }

            if (_propertyInfoList == null)
            {
                _propertyInfoList = new ObservableCollection<PropertyInfoModel>();
            }
            // Generates the range, section, grade, term and subject items from the question's own
            // values into the current collection.
            ResourcePropertyControl.GenerateItemSourceByFactors(ThisQuestion.sharerange,
                                                 ThisQuestion.paragraphid,
                                                 ThisQuestion.grade,
                                                 ThisQuestion.term,
                                                 ThisQuestion.subjectid,
                                                 ref _propertyInfoList);
            // Knowledge and chapter items are appended after the generated factor items, one per
            // knowledge point and one per chapter.
            if (ThisQuestion.knowledgelist != null && ThisQuestion.knowledgelist.Any())
            {
                if (_propertyInfoList == null)
                {
                    _propertyInfoList = new ObservableCollection<PropertyInfoModel>();
                }
                //初始化试题知识点列表属性信息
                foreach (var model in ThisQuestion.knowledgelist)
                {
                    PropertyInfoModel itemModel = new PropertyInfoModel
                    {
                        DictId = model.knowledgeId,
                        DictName = model.knowledgeName,
                        PropertyFactor = PropertyFactorEnum.KnowledgeFactor
                    };
                    _propertyInfoList.Add(itemModel);
                }
            }
            if (ThisQuestion.teachingmateriallist != null && ThisQuestion.teachingmateriallist.Any())
            {
                if (_propertyInfoList == null)
                {
                    _propertyInfoList = new ObservableCollection<PropertyInfoModel>();
                }
                foreach (var book in ThisQuestion.teachingmateriallist)
                {
                    foreach (var chapter in book.chapterlist)
                    {
                        PropertyInfoModel itemModel = new PropertyInfoModel();
                        itemModel.BookId = book.teachingmaterialid;
                        itemModel.BookName = book.teachingmaterialName;
                        itemModel.ChapterName = chapter.chapterName;
                        itemModel.DictId = chapter.chapterid;
                        // Unlike SetPropertyInfo, the display name here is the chapter name alone,
                        // without the book name.
                        itemModel.DictName = chapter.chapterName;
                        itemModel.PropertyFactor = PropertyFactorEnum.ChapterFactor;
                        _propertyInfoList.Add(itemModel);
                    }
                }
            }
        }
        /// <summary>
        /// 初始化试题
        /// </summary>
        public void InitPropertyInfo()
        {
            // Same factor generation as ModifyQuestionInit, but no knowledge or chapter items are
            // added.
            if (_propertyInfoList == null)
            {
                _propertyInfoList = new ObservableCollection<PropertyInfoModel>();
            }
            ResourcePropertyControl.GenerateItemSourceByFactors(ThisQuestion.sharerange,
                                                 ThisQuestion.paragraphid,
                                                 ThisQuestion.grade,
                                                 ThisQuestion.term,
                                                 ThisQuestion.subjectid,
                                                 ref _propertyInfoList);
        }

        public GetQuestionDetailResp GetQuestionDetail(string questionId)
        {
            var questionDetailService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetQuestionDetailReq, GetQuestionDetailResp>();
            var questiondetail = new GetQuestionDetailReq
            {
                questionid = questionId
            };
            GetQuestionDetailResp questionDetailResp;
            // On failure a modal message and an error log entry are shown, both built from the
            // response's server result, and null is returned; on success the whole response is
            // returned.
            var issuccess = questionDetailService.GetJsonData(questiondetail, out questionDetailResp, true);
            if (!issuccess)
            {
                MsgBoxService.ShowMsg(LanguageKeys.msg_QuestionLoadFaild + QuestionId + "," + LanguageKeys.msg_DetailsAsFollows
                                                + "resultcode=" + questionDetailResp.serverResult.resultCode + "returnMsg=" +
                                                questionDetailResp.serverResult.resultMessage, RalmeNix.UIResources.Enums.MsgButton.OK, "", RalmeNix.UIResources.Enums.ShowModes.Modal);
                Log.Write(Log.LogType.Error,
                                         "试题详情查询失败",
                                         string.Format("平台返回信息：code={0} message={1}", questionDetailResp.serverResult.resultCode,
                                                       questionDetailResp.serverResult.resultMessage), "");
                return null;
            }

            return questionDetailResp;
        }

        public void SetQuestionRowlable()
        {
            // No question means nothing to label.
            if (ThisQuestion == null)
            {
                return;
            }
            // Only single- and multiple-choice questions carry row labels; other types keep their
            // flags untouched.
            if (ThisQuestion.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion)
                || ThisQuestion.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion))
            {
                // Exactly one of the three flags ends true. "1" gives ABCD, "2" gives numerals,
                // "3" gives Roman numerals, and any other value, including null, falls back to
                // ABCD.
                switch (ThisQuestion.rowlable)
                {
                    case "1":
                        ThisQuestion.rowlableAbcd = true;
                        ThisQuestion.rowlableNumeral = false;
                        ThisQuestion.rowlableRomanNumeral = false;
                        break;
                    case "2":
                        ThisQuestion.rowlableAbcd = false;
                        ThisQuestion.rowlableNumeral = true;
                        ThisQuestion.rowlableRomanNumeral = false;
                        break;
                    case "3":
                        ThisQuestion.rowlableAbcd = false;
                        ThisQuestion.rowlableNumeral = false;
                        ThisQuestion.rowlableRomanNumeral = true;
                        break;
                    default:
                        ThisQuestion.rowlableAbcd = true;
                        ThisQuestion.rowlableNumeral = false;
                        ThisQuestion.rowlableRomanNumeral = false;
                        break;
                }
            }
            else if (ThisQuestion.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.TotalMultilevelQuestions)
                || ThisQuestion.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultiStageQuestions))
            {
                if (ThisQuestion.childquestionlist == null)
                {
                    return;
                }
                foreach (Childquestionlist childquestion in ThisQuestion.childquestionlist)
                {
                    if (childquestion.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion)
                        || childquestion.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion))
                    {
                        switch (childquestion.rowlable)
                        {
                            case "1":
                                childquestion.rowlableAbcd = true;
                                childquestion.rowlableNumeral = false;
                                childquestion.rowlableRomanNumeral = false;
                                break;
                            case "2":
                                childquestion.rowlableAbcd = false;
                                childquestion.rowlableNumeral = true;
                                childquestion.rowlableRomanNumeral = false;
                                break;
                            case "3":
                                childquestion.rowlableAbcd = false;
                                childquestion.rowlableNumeral = false;
                                childquestion.rowlableRomanNumeral = true;
                                break;
                            default:
                                childquestion.rowlableAbcd = true;
                                childquestion.rowlableNumeral = false;
                                childquestion.rowlableRomanNumeral = false;
                                break;
                        }
                    }
                }
            }
        }

        //根据试题类型，获取该类型的小题、
        public void ModifyQuestionTypelevel(string questionTypeLevel)
        {
            // Narrows TypeInfoList to the entry that matches the given type level and marks it
            // checked. An unknown type level leaves the list empty.
            List<DictInfo> lstDictInfo = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "QUESTION_TYPE_LEVEL" && o.dictValue == questionTypeLevel).ToList();
            TypeInfoList = new List<TypeInfo>();
            foreach (var questionTypeLevel1 in lstDictInfo)
            {
                var typeInfo = new TypeInfo();
                typeInfo.TypeLevelId = questionTypeLevel1.dictValue;
                typeInfo.TypeLevelName = questionTypeLevel1.dictName;
                typeInfo.TypeLevelLabelName = questionTypeLevel1.dictName;
                typeInfo.IsChecked = true;
                TypeInfoList.Add(typeInfo);
            }
        }

        #endregion

        #region 提交按钮方法

        public void SubmitQuestion()
        {
            // Nothing is submitted until a question model exists.
            if (ThisQuestion == null)
            {
                return;
            }
            PrepareSave();
        }

        public void SubmitAndContinue()
        {

        }


        /// <summary>
        /// 提交试题之前的，准备方法
        /// 1、转化转化为标准格式
        /// </summary>
        public void PrepareSave()
        {
            // The later steps of the save, format conversion included, act on SaveQs.
            SaveQs = QuestionConvertToView.CopyQuestionDetail(ThisQuestion);
            //1、转化试题为标准格式
            QuestionConvertUtils.ConvertToStandardFormat(SaveQs, false);

            // Range, section, subject, grade and term are taken from the property list, so what
            // the user picked there overrides the question's own values.
            string itemShareRange = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.RangeFactor, ref itemShareRange);
            SaveQs.shareRange = itemShareRange;

            string itemParagraphId = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SectionFactor, ref itemParagraphId);
            SaveQs.paragraphid = itemParagraphId;
            string itemSubjectId = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SubjectFactor, ref itemSubjectId);
            SaveQs.subjectid = itemSubjectId;
            string itemGrade = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.GradeFactor, ref itemGrade);
            SaveQs.grade = itemGrade;
            string itemTerm = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.TermFactor, ref itemTerm);
            SaveQs.term = itemTerm;

            //试题基本信息校验
            if (!PublishQuestionValidation.Validate(SaveQs, IsExamModifyQuestion))
            {
                Core.CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(QuestionMessage.MSG_HIDELOADING);
                return;
            }

            // Empty items are cleared and row labels set only on a question that passed
            // validation.
            QuestionConvertUtils.SetQuestionItemEmpty(SaveQs);
            QuestionConvertUtils.SetQuestuionRowlable(SaveQs);
            // A question with children gets the sum of its children's scores. Scores that fail to
            // parse count as 0, so "2", "3.5" and "x" give 5.5, written with the invariant culture
            // as "5.5". Parsing itself uses the current culture.
            if (SaveQs.childquestionlist != null && SaveQs.childquestionlist.Length > 0)
            {
                double score = 0;
                foreach (var question in SaveQs.childquestionlist)
                {
                    double childScore;
                    double.TryParse(question.defaultscore, out childScore);
                    score += childScore;
                }
                SaveQs.defaultscore = score.ToString(CultureInfo.InvariantCulture);
            }
            // The callback is invoked without a null check, so it must be assigned before
            // submitting.
            QuestionUploadFileComplete(SaveQs);
        }

        /// <summary>
        /// 发布试题
        /// </summary>
        public void Save(ObservableCollection<PropertyInfoModel> knowledgeList, ObservableCollection<PropertyInfoModel> chapterList)
        {
            // Relies on SaveQs from PrepareSave; knowledge and chapters chosen by the user arrive
            // separately as property items.
            var iMsgr = CoreFactory.GetInstance().GetMessangerService();
            try
            {
                // The knowledge list is replaced only when items are given; an empty or null list
                // keeps whatever SaveQs already holds.
                if (knowledgeList != null && knowledgeList.Count > 0)
                {
                    SaveQs.knowledgelist = new ObservableCollection<Knowledgelist>();
                    foreach (PropertyInfoModel knowledge in knowledgeList)
                    {
                        var list = new Knowledgelist() { knowledgeId = knowledge.DictId, knowledgeName = knowledge.DictName };
                        SaveQs.knowledgelist.Add(list);
                    }
                }
                if (chapterList != null && chapterList.Count > 0)
                {
                    List<TeachingMaterialInfo> teachinginfo = new List<TeachingMaterialInfo>();
                    // One teaching material per distinct BookId, in order of first appearance,
                    // with its chapters in list order. For example, A/c1, B/c2, A/c3 gives A with
                    // c1 and c3, then B with c2. The book name comes from the last matching
                    // chapter.
                    foreach (var bookid in (chapterList.GroupBy(p => p.BookId)).Select(p => p.Key))
                    {
                        TeachingMaterialInfo item = new TeachingMaterialInfo();
                        item.teachingmaterialid = bookid;
                        List<ChapterInfo> list = new List<ChapterInfo>();
                        item.chapterlist = list;
                        foreach (var chapter in chapterList)
                        {
                            if (chapter.BookId != item.teachingmaterialid)
                            {
                                continue;
                            }
                            item.teachingmaterialName = chapter.BookName;
                            var chapterinfo = new ChapterInfo();
                            chapterinfo.chapterName = chapter.ChapterName;
                            chapterinfo.chapterid = chapter.DictId;
                            list.Add(chapterinfo);
                        }
                        teachinginfo.Add(item);
                    }
                    SaveQs.teachingmateriallist = teachinginfo;
                }
                // An existing question is modified only when the current user created it.
                // Otherwise it is saved as a new question under the current user, and non-Normal
                // modes always add.
                if (QsType == QuestionType.Normal)
                {
                    if (ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount != null && ContextService.AddInDataCtx.CurrentLoginUser.UserInfo != null && ContextService.AddInDataCtx != null && ContextService.AddInDataCtx.CurrentLoginUser != null &&
                        ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.Equals(SaveQs.creator))
                    {
                        // The creator is set to the current user on every path before the request
                        // is sent.
                        SaveQs.creator = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                        ModifyQuestionSave();
                    }
                    else
                    {
                        SaveQs.creator = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                        AddQuestionSave();
                    }
                }
                else
                {
                    SaveQs.creator = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                    AddQuestionSave();
                }
            }
            catch
            {
                // Any exception ends the save quietly, with only the loading indicator hidden.
                iMsgr.GetMessanger().NotifyColleagues(QuestionMessage.MSG_HIDELOADING);
            }
            finally
            {
                try
                {
                    iMsgr = CoreFactory.GetInstance().GetMessangerService();
                    // The refresh message is posted asynchronously on the dispatcher after success
                    // or failure. The loading indicator is hidden after that, so on an error it is
                    // hidden twice.
                    DispatcherUtils.BeginInvoke(() => iMsgr.GetMessanger().NotifyColleagues(ResourceSearchMsg.MSG_REFUSHQUESTION));
                }
                catch (Exception ex)
                {
                    Log.Write(Log.LogType.Error, ex.StackTrace, "无法刷新试题列表", "");
                }
                finally
                {
                    iMsgr.GetMessanger().NotifyColleagues(QuestionMessage.MSG_HIDELOADING);
                }
            }
        }

        //添加试题保存
        public void AddQuestionSave()
        {
            GetQuestionAddReq questionAddReq = new GetQuestionAddReq();
            questionAddReq.questionlist = new List<Questionlist>();
            SaveQs.source = "2";
            // Normalizes the decimal separator, e.g. "2,5" under a comma-decimal culture becomes
            // "2.5".
            SaveQs.defaultscore = SaveQs.defaultscore.Replace(StringUtils.GetLocalSdecimal(), ".");

            questionAddReq.modifyType = "2";
            questionAddReq.questionlist.Add(SaveQs);
            // A combination question whose trimmed title exceeds 50 characters shows the
            // Question_GeneratingAudioFile popup before the request. Unlike ModifyQuestionSave,
            // this popup is not routed through the dispatcher.
            if (questionAddReq.questionlist[0].typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.CombinationQuestions) && questionAddReq.questionlist[0].title.TrimEnd().TrimStart().Length > 50)
            {
                MsgBoxService.ShowPopupMsg(LanguageKeys.Question_GeneratingAudioFile, true);
            }
            GetQuestionAddResp addQuestionResp;
            IService<GetQuestionAddReq, GetQuestionAddResp> jsonDataService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetQuestionAddReq, GetQuestionAddResp>();
            bool issuccess = jsonDataService.GetJsonData(questionAddReq, out addQuestionResp, true);

            if (issuccess)
            {
                // A plain submit shows the success popup. Continue-adding instead shows a modal
                // prompt and starts a new blank model, and both report the new id to
                // SaveQuestionComplete.
                if (!IsSubmitOrContinue)
                {
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SaveSuccess, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SaveSuccess, RalmeNix.UIResources.Enums.MessageImage.Success));
                    if (SaveQuestionComplete != null)
                    {
                        // Reads the first entry of the returned list, so a successful response
                        // must contain at least one question.
                        SaveQuestionComplete(addQuestionResp.questionList[0].questionid);
                    }
                }
                else
                {
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(LanguageKeys.cmd_AndQuestionAndContinueMsg, RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, RalmeNix.UIResources.Enums.ShowModes.Modal));
                    // Runs while IsSubmitOrContinue is still true, so CreateAddQuestionModel keeps
                    // the previous knowledge list for the next question.
                    CreateAddQuestionModel();
                    if (SaveQuestionComplete != null)
                    {
                        SaveQuestionComplete(addQuestionResp.questionList[0].questionid);
                    }
                }
                // QuestionId holds the newly created id after any successful add.
                IsSaveSuccess = true;
                QuestionId = addQuestionResp.questionList[0].questionid;
                // Compares the current account with the original creator still held by
                // ThisQuestion. When they differ, the returned id is copied
                // onto ThisQuestion, its code is cleared and its creator is reassigned, so the
                // next save edits the new copy.
                if (!IsSubmitOrContinue && !ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount.Equals(ThisQuestion.creator))
                {
                    QuestionId = addQuestionResp.questionList[0].questionid;
                    ThisQuestion.questionId = addQuestionResp.questionList[0].questionid;
                    ThisQuestion.questioncode = "";
                    ThisQuestion.creator = ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount;
                }
                // Cleared after success, so the next submit is a plain one unless the caller sets
                // the flag again.
                IsSubmitOrContinue = false;
            }
            else
            {
                // On failure a warning appears only when the server sent a result; IsSaveSuccess
                // keeps its earlier value.
                if (addQuestionResp != null && addQuestionResp.serverResult != null)
                {
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(addQuestionResp.serverResult.resultMessage, RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Warning, RalmeNix.UIResources.Enums.ShowModes.Modal));
                }
            }
        }

        /// <summary>
        /// Set to true only after a successful modify request.
        /// </summary>
        public bool IsModify { get; set; }

        //修改试题保存
        private void ModifyQuestionSave()
        {
            var questionModifyReq = new ModifyQuestionReq();
            questionModifyReq.modifyType = "2";

            questionModifyReq.questionList = new List<ModifyQuestionReq.Question>();
            // The id sent is QuestionId, not the id on SaveQs.
            var question = QuestionConvertToView.ConvertQuestionAddToQuestionEdit(SaveQs);
            question.questionid = QuestionId;
            question.source = "2";
            question.defaultscore = (question.defaultscore.ToString(CultureInfo.InvariantCulture)).Replace(
                StringUtils.GetLocalSdecimal(),
                ".").ToDouble();
            //如果是多传小试题增加生成音频文件提示
            if (question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.CombinationQuestions) && question.title.TrimEnd().TrimStart().Length > 50)
            {
                // Same title-length rule as in AddQuestionSave, but the popup is marshalled
                // through the dispatcher.
                DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(LanguageKeys.Question_GeneratingAudioFile, true));
            }
            questionModifyReq.questionList.Add(question);
            ModifyQuestionResp questionModifyResp;
            IService<ModifyQuestionReq, ModifyQuestionResp> jsonDataService =
                BusinessLaunchCommonFactory.GetInstance().
                    GetJsonDataService<ModifyQuestionReq, ModifyQuestionResp>();
            bool issuccess = jsonDataService.GetJsonData(questionModifyReq, out questionModifyResp, true);
            // The server's message is shown if one came back; otherwise a generic modify-failed
            // warning is shown.
            if (!issuccess)
            {
                if (questionModifyResp != null && questionModifyResp.serverResult != null)
                {
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(questionModifyResp.serverResult.resultMessage, RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Warning, RalmeNix.UIResources.Enums.ShowModes.Modal));
                }
                else
                {
                    DispatcherUtils.Invoke(() => MsgBoxService.ShowMsg(LanguageKeys.Question_ModifyQuestionFailed, RalmeNix.UIResources.Enums.MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Warning, RalmeNix.UIResources.Enums.ShowModes.Modal));
                }
            }
            else
            {
                DispatcherUtils.Invoke(() => MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SaveSuccess, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SaveSuccess, RalmeNix.UIResources.Enums.MessageImage.Success));
                IsSaveSuccess = true;
                //更改试题Id
                if (questionModifyResp != null)
                {
                    QuestionId = questionModifyResp.questionIdList[0];
                    ThisQuestion.questionId = questionModifyResp.questionIdList[0];
                }
                IsSubmitOrContinue = false;
                IsModify = true;
            }
        }

        /// <summary>
        /// 判断是否要试题类型
        /// </summary>
        /// <returns></returns>
        public bool IsChangeQuestionTypeLevel()
        {
            // Also writes the chosen section and subject into ThisQuestion as a side effect.
            string itemParagraphId_Old = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SectionFactor, ref itemParagraphId_Old);
            ThisQuestion.paragraphid = itemParagraphId_Old;
            string itemSubjectId_Old = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SubjectFactor, ref itemSubjectId_Old);
            ThisQuestion.subjectid = itemSubjectId_Old;

            // Returns false only when section and subject equal the cached non-empty values and
            // the type level matches the one last loaded. For example, after loading for section X
            // and subject Y, picking subject Z returns true.
            if (!string.IsNullOrEmpty(_paragraphid) && _paragraphid.Equals(itemParagraphId_Old) && !string.IsNullOrEmpty(_subjectid) && _subjectid.Equals(itemSubjectId_Old) && _typeLevel == ThisQuestion.typelevel)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 根据学段和学科改变试题类型
        /// </summary>
        public void ChangeQuestionTypeLevel(bool isSelectQuestionTypeLevel, bool bInitAdd = false)
        {
            string itemParagraphId = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SectionFactor, ref itemParagraphId);
            string itemSubjectId = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SubjectFactor, ref itemSubjectId);
            string itemGrade = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.GradeFactor, ref itemGrade);
            string itemTerm = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.TermFactor, ref itemTerm);
            // In edit mode the question's own fields are not overwritten from the property list.
            if (QsType != QuestionType.edit)
            {
                ThisQuestion.paragraphid = itemParagraphId;
                ThisQuestion.subjectid = itemSubjectId;
                ThisQuestion.grade = itemGrade;
                ThisQuestion.term = itemTerm;
            }
            // If section or subject is missing, the cache is reset, the label list is emptied and
            // the tooltip asks for both, so no label can be chosen.
            if (string.IsNullOrEmpty(itemParagraphId) || string.IsNullOrEmpty(itemSubjectId))
            {
                _paragraphid = "";
                _subjectid = "";
                if (ThisQuestion.QuestionTypeLevelList == null)
                {
                    ThisQuestion.QuestionTypeLevelList = new ObservableCollection<ComboBoxItemcs>();
                }
                ThisQuestion.QuestionTypeLevelList.Clear();
                ThisQuestion.TypeLevelEmptyToolTipContent = LanguageKeys.Question_AddSubjectAndSection;
                return;
            }
            if (!string.IsNullOrEmpty(itemParagraphId) && !string.IsNullOrEmpty(itemSubjectId))
            {

                // The request also records section and subject in the cache, and _typeLevel
                // records the type, for IsChangeQuestionTypeLevel.
                GetTypeLevelLabelInfoResp qTypeLevelLabelResp = GetQuestionTypeLevelInfo(itemParagraphId, itemSubjectId);
                _typeLevel = ThisQuestion.typelevel;
                if (ThisQuestion.QuestionTypeLevelList == null)
                {
                    ThisQuestion.QuestionTypeLevelList = new ObservableCollection<ComboBoxItemcs>();
                }
                ThisQuestion.QuestionTypeLevelList.Clear();
                if (qTypeLevelLabelResp != null && qTypeLevelLabelResp.TypeInfoList != null && qTypeLevelLabelResp.TypeInfoList.Count > 0)
                {
                    foreach (TypeLevelInfo typeInfo in qTypeLevelLabelResp.TypeInfoList)
                    {
                        // Only the labels of the question's own type level are offered.
                        if (typeInfo.TypeLevelId == ThisQuestion.typelevel)
                        {
                            foreach (TypeLevelLabelInfo typeLabelInfo in typeInfo.TypeLevelLabelList)
                            {
                                ThisQuestion.QuestionTypeLevelList.Add(new ComboBoxItemcs(typeLabelInfo.TypeLevelLabelName, typeLabelInfo.TypeLevelLabelId));
                            }
                        }
                    }

                    // Picks a label only when asked and when labels exist. A normal call takes the
                    // first one; an initial add prefers the label whose value is "7" and otherwise
                    // takes the first.
                    if (isSelectQuestionTypeLevel && ThisQuestion.QuestionTypeLevelList.Count > 0)
                    {
                        if (!bInitAdd)
                        {
                            ThisQuestion.typelevellabelid = ThisQuestion.QuestionTypeLevelList[0].Value.ToString();
                        }
                        else
                        {
                            ThisQuestion.typelevellabelid = (ThisQuestion.QuestionTypeLevelList.FirstOrDefault(o => Equals(o.Value, "7")) != null)
                                ? (ThisQuestion.QuestionTypeLevelList.FirstOrDefault(o => Equals(o.Value, "7")).Value as string)
                                : ThisQuestion.QuestionTypeLevelList[0].Value.ToString();
                        }
                    }
                    // Children's label lists are refreshed from the same response, and only when
                    // that response had type information.
                    if (ThisQuestion.childquestionlist != null && ThisQuestion.childquestionlist.Length > 0)
                    {
                        foreach (Childquestionlist child in ThisQuestion.childquestionlist)
                        {
                            UpdateChildQuestionTypeLevel(qTypeLevelLabelResp.TypeInfoList, child);
                        }
                    }
                }
                // An empty label list gets a tooltip built from the section name and the
                // question's type name.
                if (ThisQuestion.QuestionTypeLevelList == null || ThisQuestion.QuestionTypeLevelList.Count <= 0)
                {
                    PropertyInfoModel paragraphCmb = ResourcePropertyControl.GetPropertyInfoModel(itemParagraphId, PropertyFactorEnum.SectionFactor, itemSubjectId);
                    ThisQuestion.TypeLevelEmptyToolTipContent = string.Format(LanguageKeys.Question_ManagerAddQuestionType, paragraphCmb.DictName, ThisQuestion.typelevelName);
                }
                else
                {
                    ThisQuestion.TypeLevelEmptyToolTipContent = "";
                }

            }
        }

        /// <summary>
        /// 更新试题的小题的试题类型
        /// </summary>
        /// <param name="typeinfolist"></param>
        /// <param name="child"></param>
        public void UpdateChildQuestionTypeLevel(List<TypeLevelInfo> typeinfolist, Childquestionlist child)
        {
            // A child's list is cleared and refilled only when its type has labels; otherwise its
            // previous list stays as it was, unlike ThisQuestion's, which is always cleared.
            foreach (TypeLevelInfo typeInfo in typeinfolist)
            {
                if (typeInfo.TypeLevelId == child.typelevel)
                {
                    if (typeInfo.TypeLevelLabelList != null && typeInfo.TypeLevelLabelList.Count > 0)
                    {
                        if (child.QuestionTypeLevelList == null)
                        {
                            child.QuestionTypeLevelList = new ObservableCollection<ComboBoxItemcs>();
                        }
                        child.QuestionTypeLevelList.Clear();
                        foreach (TypeLevelLabelInfo typeLabelInfo in typeInfo.TypeLevelLabelList)
                        {
                            child.QuestionTypeLevelList.Add(new ComboBoxItemcs(typeLabelInfo.TypeLevelLabelName, typeLabelInfo.TypeLevelLabelId));
                        }
                    }
                }
            }
        }


        public void UpdateChildQuestionTypeLevel(List<Questionlist> qsList, bool isSelectQuestionTypeLevel)
        {
            // Writes the chosen section and subject into ThisQuestion before working on the given
            // questions.
            string itemParagraphId = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SectionFactor, ref itemParagraphId);
            ThisQuestion.paragraphid = itemParagraphId;
            string itemSubjectId = "";
            ResourcePropertyControl.GetProperty(PropertyInfoList, PropertyFactorEnum.SubjectFactor, ref itemSubjectId);
            ThisQuestion.subjectid = itemSubjectId;
            // With section or subject missing, every given question loses its label id and name,
            // but its label list is kept; the tooltip is set on ThisQuestion only.
            if (string.IsNullOrEmpty(itemParagraphId) || string.IsNullOrEmpty(itemSubjectId))
            {
                foreach (Questionlist questionItem in qsList)
                {
                    questionItem.typelevellabelid = "";
                    questionItem.typelevellabelname = "";
                }
                ThisQuestion.TypeLevelEmptyToolTipContent = LanguageKeys.Question_AddSubjectAndSection;
                return;
            }
            GetTypeLevelLabelInfoResp qTypeLevelLabelResp = GetQuestionTypeLevelInfo(itemParagraphId, itemSubjectId);
            // A failed or empty response leaves every question unchanged.
            if (qTypeLevelLabelResp == null || qTypeLevelLabelResp.TypeInfoList == null ||
                qTypeLevelLabelResp.TypeInfoList.Count <= 0) return;
            foreach (TypeLevelInfo typeInfo in qTypeLevelLabelResp.TypeInfoList)
            {
                foreach (Questionlist qs in qsList)
                {
                    // Questions whose type has no labels are skipped and keep their previous list
                    // and tooltip.
                    if (typeInfo.TypeLevelId != qs.typelevel) continue;
                    if (typeInfo.TypeLevelLabelList == null || typeInfo.TypeLevelLabelList.Count <= 0) continue;
                    if (qs.QuestionTypeLevelList == null)
                    {
                        qs.QuestionTypeLevelList = new ObservableCollection<ComboBoxItemcs>();
                    }
                    qs.QuestionTypeLevelList.Clear();
                    foreach (TypeLevelLabelInfo typeLabelInfo in typeInfo.TypeLevelLabelList)
                    {
                        qs.QuestionTypeLevelList.Add(new ComboBoxItemcs(typeLabelInfo.TypeLevelLabelName, typeLabelInfo.TypeLevelLabelId));
                    }
                    if (isSelectQuestionTypeLevel && qs.QuestionTypeLevelList.Count > 0)
                    {
                        // When asked, the first label is selected, without the "7" preference used
                        // by ChangeQuestionTypeLevel.
                        qs.typelevellabelid = qs.QuestionTypeLevelList[0].Value.ToString();
                    }
                    //设置小题类型
                    if (qs.QuestionTypeLevelList == null || qs.QuestionTypeLevelList.Count <= 0)
                    {
                        PropertyInfoModel paragraphCmb = ResourcePropertyControl.GetPropertyInfoModel(itemParagraphId, PropertyFactorEnum.SectionFactor, itemSubjectId);
                        qs.TypeLevelEmptyToolTipContent = string.Format(LanguageKeys.Question_ManagerAddQuestionType, paragraphCmb.DictName, qs.typelevelName);
                    }
                    else
                    {
                        qs.TypeLevelEmptyToolTipContent = "";
                    }
                }
            }
        }

        /// <summary>
        /// 获取试题类型信息
        /// </summary>
        /// <returns></returns>
        public GetTypeLevelLabelInfoResp GetQuestionTypeLevelInfo(string paragraphId, string subjectId)
        {
            // The cache is updated before the request, so it holds these values even when the
            // request fails.
            _paragraphid = paragraphId;
            _subjectid = subjectId;
            IService<GetTypeLevelLabelInfoReq, GetTypeLevelLabelInfoResp> reqService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetTypeLevelLabelInfoReq, GetTypeLevelLabelInfoResp>();
            GetTypeLevelLabelInfoReq req = new GetTypeLevelLabelInfoReq
            {
                SubjectSectionInfo = new SubjectSectionInfo
                {
                    paragraphId = paragraphId,
                    subjectId = subjectId
                }
            };
            GetTypeLevelLabelInfoResp resp;
            // On failure the server message is shown when one exists and null is returned; callers
            // treat null as no labels.
            if (!reqService.GetJsonData(req, out resp, true))
            {
                if (resp != null && resp.serverResult != null)
                {
                    MsgBoxService.ShowMsg(resp.serverResult.resultMessage, RalmeNix.UIResources.Enums.MsgButton.OK, "", RalmeNix.UIResources.Enums.ShowModes.Modal);
                }
                return null;
            }
            return resp;
        }



        /// <summary>
        /// 设置试题资源信息
        /// </summary>
        /// <param name="resourceInfo"></param>
        public void SetResourceInfo(ResourceInfo resourceInfo)
        {
            // Only resources whose details are a question detail are loaded; anything else leaves
            // the view model unchanged.
            if (resourceInfo == null)
                return;
            if (!(resourceInfo.ResourceDetails is GetQuestionDetailResp))
                return;
            Resource = resourceInfo;
            // The resource title is blanked and game mode and rules are cleared, so the full type
            // list and ordinary editing apply.
            resourceInfo.Title = "";
            IsGamePaperAddQuestion = false;
            QuestionRuleList = null;
            // Normal is set before ModifyQuestionInit, so the detail's id is not recorded there
            // and QuestionId comes from the resource id afterwards.
            QsType = QuestionType.Normal;
            PropertyControlVisibility = Visibility.Visible;
            QuestionDetail = resourceInfo.ResourceDetails as GetQuestionDetailResp;
            GetQuestionDetailResp.Question questionDetail = (resourceInfo.ResourceDetails as GetQuestionDetailResp).question;
            ModifyQuestionInit(questionDetail);
            QuestionId = resourceInfo.Id;
            // Restricts TypeInfoList to the loaded question's own type level, marked checked.
            ModifyQuestionTypelevel(questionDetail.typelevel);
        }

        //如果需要进行下载判断  默认不需要，直接返回False。
        public bool IsNeedDownload()
        {
            return false;
        }
        #endregion

        #region 关闭页面处理
        public event AddinService.EventHandler.Resource.CloseEventHandler CloseEvent;//通知寄ui容器关闭事件
        public void Closing(object sender, CancelEventArgs e)
        {
            switch (RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowMsg(LanguageKeys.Question_CloseEditQuestion, RalmeNix.UIResources.Enums.MsgButton.YesNo, LanguageKeys.msg_QuestionsEdit, RalmeNix.UIResources.Enums.ShowModes.Modal))
            {
                // Yes lets the close proceed; No cancels it.
                case RalmeNix.UIResources.Enums.MsgResult.Yes: e.Cancel = false; break;
                case RalmeNix.UIResources.Enums.MsgResult.No: e.Cancel = true; break;
                // Any other result leaves e.Cancel as it was before the prompt.
                default: break;
            }
        }
        #endregion
    }
}
