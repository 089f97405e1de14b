/*
 * Hosts the editor for adding or changing one question. It builds a type-specific editor through
 * ControlFactory, places it in myQuestionContent and binds it to PublishQuestionVm.ThisQuestion.
 * The constructors create the view model and point its SaveQuestionComplete and
 * QuestionUploadFileComplete callbacks back at RefreshQuestion and QuestionUploadFile. Page_Loaded
 * then runs Init once, which either picks a default type for a new question or rebuilds the editor
 * from existing data. Saving sets _status to "2", lets PrepareSave have the editor write its data
 * into ThisQuestion, and calls SubmitQuestion on the view model; file upload and the final
 * view-model Save come back through QuestionUploadFile. The methods share state through
 * _questionBase, AddTypeInfo, IsPublishQuestionFirst and _status.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Question;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.EventArgs.Resource;
using AddinService.Interface.Resource.Panel;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.HtmlService;
using RalmeNix.Core;
using RalmeNix.Core.Interface.Message;
using RalmeNix.CommonUIControl;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.CommonUIControl.PropertyControl;
using RalmeNix.CommonUIControl.QuestionControl;
using RalmeNix.CommonUIControl.QuestionControl.ConnectionLine;
using RalmeNix.CommonUIControl.QuestionControl.QuestionInfo;
using RalmeNix.Question.Language;
using RalmeNix.Question.Model;
using RalmeNix.Question.View.QuestionEditControl.Items;
using RalmeNix.Question.ViewModel;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon.MsgBoxService;

namespace RalmeNix.Question.View.QuestionEditControl
{
    /// <summary>
    /// 新增/修改试题上传
    /// </summary>
    [ResourceContract(TypeHot = HotType.AddPublishQuestion,
        UsageEnvironment = ResourceEnvironment.Teacher,
        ShowType = ResourceShowType.None)]
    public partial class PublishQuestionControl : UserControl, IResourceView
    {
        /// <summary>
        /// 试题控件
        /// </summary>
        private ControlBase _questionBase;

        /// <summary>
        /// 试题编辑VM
        /// </summary>
        public PublishQuestionViewModel _PublishQuestionVm;

        /// <summary>
        /// 试题id。若是编辑老试题，那么它的值为编辑试题的值。若是新增试题，那么它的值为空
        /// </summary>
        public string QuestionId { get; set; }

        /// <summary>
        /// 父窗体名称
        /// </summary>
        public string ParentPageName { get; set; }

        /// <summary>
        /// 试题状态
        /// </summary>
        private string _status = "0";

        /// <summary>
        /// 上次PrepareSave是否通过
        /// </summary>
        private bool _isPrepareSaveValid;

        /// <summary>
        /// 发布试题viewmodel
        /// </summary>
        public PublishQuestionViewModel PublishQuestionVm
        {
            // The property and the public field _PublishQuestionVm hold one value, so setting
            // either changes what every method here reads as PublishQuestionVm. The setter does
            // not touch DataContext, so code that swaps the view model, as SetViewModel does, must
            // set DataContext itself.
            get { return _PublishQuestionVm; }
            set
            {
                _PublishQuestionVm = value;
            }
        }

        /// <summary>
        /// 试题类型Model
        /// </summary>
        public TypeInfo AddTypeInfo { get; set; }

        /// <summary>
        /// 是否是试卷修改试题
        /// </summary>
        public bool IsPaperQuestionModify { get; set; }

        /// <summary>
        /// 是否从文件导入后修改
        /// </summary>
        public bool IsModifyImportQuestion { get; set; }

        /// <summary>
        /// 试题发布完成回调
        /// </summary>
        public Action<string> OnPublishQuestionComplete { get; set; }


        /// <summary>
        /// 是否为第一次发布试题
        /// </summary>
        public bool IsPublishQuestionFirst = true;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PublishQuestionControl()
        {
            // Only loads the XAML and leaves PublishQuestionVm null. Init reads
            // PublishQuestionVm.QsType, so SetViewModel must supply a view model before the Loaded
            // event fires.
            InitializeComponent();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="isGamePaperAddQuestion"></param>
        /// <param name="questionRuleList"></param>
        /// <param name="isPaperQuestionModify"></param>
        /// <param name="bookInfo"></param>
        /// <param name="knowledgeInfo"></param>
        public PublishQuestionControl(QuestionType type, bool isGamePaperAddQuestion,
            List<RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule> questionRuleList, bool isPaperQuestionModify = false,
            bool isExamModifyQuestion = false,
            bool isCreateEnglishCommposition = false, bool isIntelligenceLearnTest = false,
            RalmeNix.JsonModel.Book.GetAllBookList.BookInfo bookInfo = null, RalmeNix.JsonModel.Book.GetAllBookList.KnowledgeInfo knowledgeInfo = null)
        {
            InitializeComponent();
            // The view model for a new question. SaveQuestionComplete and
            // QuestionUploadFileComplete are pointed at this control's RefreshQuestion and
            // QuestionUploadFile, so the view model can hand control back after saving and when
            // files must be uploaded. The remaining flags and the book and knowledge info only
            // pass the constructor arguments through.
            PublishQuestionVm = new PublishQuestionViewModel(type, isGamePaperAddQuestion, questionRuleList)
            {
                SaveQuestionComplete = RefreshQuestion,
                QuestionUploadFileComplete = QuestionUploadFile,
                IsExamModifyQuestion = isExamModifyQuestion,
                IsEnglishComposite = isCreateEnglishCommposition,
                IsIntelligenceLearnTest = isIntelligenceLearnTest,
                BookInfo = bookInfo,
                KnowledgeInfo = knowledgeInfo
            };
            IsPaperQuestionModify = isPaperQuestionModify;
            DataContext = PublishQuestionVm;
            // First drops any registrations this instance holds for the three messages, then
            // registers again only MSG_QUESTIONUPLOADFILE. Its Questionlist payload goes to
            // QuestionUploadFile, the same method the view model callback uses.
            var messanger = CoreFactory.GetInstance().GetMessangerService();
            messanger.GetMessanger().UnRegister(QuestionMessage.MSG_QUESTIONUPLOADFILE, this);
            messanger.GetMessanger().UnRegister(PaperMsg.MSG_PROPERTYCHANGE, this);
            messanger.GetMessanger().UnRegister(QuestionMessage.MSG_REFRESHQUESTION, this);
            messanger.GetMessanger().Register<GetQuestionAddReq.Questionlist>(QuestionMessage.MSG_QUESTIONUPLOADFILE, QuestionUploadFile, this);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="type"></param>
        /// <param name="questionDetail"></param>
        /// <param name="isGamePaperAddQuestion"></param>
        /// <param name="questionRuleList"></param>
        /// <param name="isPaperQuestionModify"></param>
        /// <param name="isModifyImportQuestion"></param>
        public PublishQuestionControl(QuestionType type,
            GetQuestionDetailResp.Question questionDetail,
            bool isGamePaperAddQuestion, List<RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule> questionRuleList, bool isPaperQuestionModify = false, bool isModifyImportQuestion = false, bool isExamModifyQuestion = false)
        {
            InitializeComponent();
            // The edit constructor listens for MSG_PROPERTYCHANGE with a List<string> payload.
            // ChangeQuestionTypeLevel uses that list as paragraph id and subject id only while
            // IsModifyImportQuestion is set and the list has at least two entries.
            var messanger = CoreFactory.GetInstance().GetMessangerService();
            messanger.GetMessanger().UnRegister(PaperMsg.MSG_PROPERTYCHANGE, this);
            messanger.GetMessanger().Register<List<string>>(PaperMsg.MSG_PROPERTYCHANGE, ChangeQuestionTypeLevel, this);
            // The view model is built from the existing question detail. The callbacks are
            // assigned after construction, so anything the view model's constructor does cannot
            // call back into this control yet.
            PublishQuestionVm = new PublishQuestionViewModel(type, questionDetail, isGamePaperAddQuestion, questionRuleList, isModifyImportQuestion);
            PublishQuestionVm.IsExamModifyQuestion = isExamModifyQuestion;
            PublishQuestionVm.SaveQuestionComplete = RefreshQuestion;
            PublishQuestionVm.QuestionUploadFileComplete = QuestionUploadFile;
            IsPaperQuestionModify = isPaperQuestionModify;
            IsModifyImportQuestion = isModifyImportQuestion;
            // An imported question being modified seeds AddTypeInfo from the detail's type level.
            // Because of this, a later click on another type in RadQuestion_OnClick compares
            // against the current type and rebuilds the editor. Setting IsPublishQuestionFirst to
            // false makes such a rebuild snapshot the current content and carry its classification
            // fields over.
            if (isModifyImportQuestion)
            {
                if (AddTypeInfo == null)
                {
                    AddTypeInfo = new TypeInfo();
                }
                AddTypeInfo.TypeLevelId = questionDetail.typelevel;
                AddTypeInfo.TypeLevelName = questionDetail.typelevelname;
                AddTypeInfo.TypeLevelLabelName = questionDetail.typelevellabelname;
                AddTypeInfo.IsChecked = true;
                IsPublishQuestionFirst = false;

                // Marks the type list entry whose id matches the imported question's type level,
                // so the selector shows it as chosen. The loop stops at the first match. When no
                // entry matches, nothing is marked.
                if ((PublishQuestionVm.TypeInfoList != null) && (PublishQuestionVm.TypeInfoList.Count > 0))
                {
                    foreach (TypeInfo questionRule in PublishQuestionVm.TypeInfoList)
                    {
                        if (questionRule.TypeLevelId == questionDetail.typelevel)
                        {
                            questionRule.IsChecked = true;
                            break;
                        }
                    }
                }
            }
            // DataContext is assigned only after the view model is fully configured, so bindings
            // see the final values.
            DataContext = PublishQuestionVm;
        }

        /// <summary>
        /// 页面加载完成，初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // _isFirstLoad becomes true after the first load. Loaded can fire again when the
            // control is re-added to the visual tree, and this guard makes Init and the type-level
            // setup run once per instance.
            if (!_isFirstLoad)
            {
                _isFirstLoad = true;
                Init();
                if (PublishQuestionVm != null)
                {
                    // In add mode the view model refreshes type levels with both flags true and
                    // then fills its property info. In any other mode it refreshes with false
                    // only.
                    if (PublishQuestionVm.QsType == QuestionType.add)
                    {
                        PublishQuestionVm.ChangeQuestionTypeLevel(true, true);
                        PublishQuestionVm.SetPropertyInfo();
                    }
                    else
                    {
                        PublishQuestionVm.ChangeQuestionTypeLevel(false);
                    }
                }
            }
        }
        /// <summary>
        /// Set by Page_Loaded once Init has run. Despite its name, true means the first load has
        /// already happened.
        /// </summary>
        bool _isFirstLoad;

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            //显示\隐藏控制
            SetControlShow();
            // SetControlShow runs first, so the per-mode settings below override its baseline. A
            // QsType other than add or edit gets only the SetControlShow settings and no editor
            // here.
            switch (PublishQuestionVm.QsType)
            {
                case QuestionType.add:
                    stkPanQuestionState.HorizontalAlignment = HorizontalAlignment.Right;
                    btnSubmitOrContinue.Visibility = Visibility.Visible;
                    txtQuestionType.Visibility = Visibility.Visible; //新增试题，需要显示题型的状态
                    // In add mode the first editor is created through SetDefaultQuestion, which
                    // picks the starting type from the bound type list.
                    SetDefaultQuestion();
                    break;

                case QuestionType.edit:
                    btnSubmitOrContinue.Visibility = Visibility.Collapsed; // 编辑试题，不显示“存并继续”的按钮

                    // When modifying a question inside a paper, the type label keeps its XAML
                    // visibility.
                    if (!IsPaperQuestionModify)
                    {
                        txtQuestionType.Visibility = Visibility.Visible;
                    }

                    // Edit mode builds the editor from ThisQuestion.typelevel through InitEdit,
                    // not from AddTypeInfo.
                    InitEdit();
                    break;
            }
        }

        /// <summary>
        /// 设置默认题型
        /// </summary>
        public void SetDefaultQuestion()
        {
            // The type list is whatever is bound to itemQuestion. If that is not a List<TypeInfo>
            // or is empty, the method returns, no AddTypeInfo is created and no editor is shown.
            var question = itemQuestion.DataContext as List<TypeInfo>;
            if (question == null || question.Count <= 0)
                return;
            if (AddTypeInfo == null)
            {
                AddTypeInfo = new TypeInfo();
            }
            // Clears every check first, so at most one type ends up checked.
            foreach (var item in question)
            {
                item.IsChecked = false;
            }
            int index = 0;

            // A normal question starts with the first type. An English composition looks up the
            // EnglishComposition type: for a list [single, multiple, composition] index 2 is
            // checked and used. If that type is missing, index 0 is used for the editor but left
            // unchecked.
            if (!PublishQuestionVm.IsEnglishComposite)
            {
                question[0].IsChecked = true;
            }
            else
            {
                //英语作文需要对应的题型
                index = question.FindIndex(o => o.TypeLevelId == QuestionTypeLevelEnum.EnglishComposition.EnumToString());
                if (index != -1)
                {
                    question[index].IsChecked = true;
                }
                else
                {
                    index = 0;
                }
            }

            // If AddTypeInfo already holds the chosen id, the editor on screen is kept and
            // IsPublishQuestionFirst keeps its current value.
            if (AddTypeInfo.TypeLevelId == question[index].TypeLevelId)
            {
                return;
            }
            AddTypeInfo.TypeLevelId = question[index].TypeLevelId;
            AddTypeInfo.TypeLevelName = question[index].TypeLevelName;
            AddTypeInfo.TypeLevelLabelName = question[index].TypeLevelLabelName;
            AddTypeInfo.IsChecked = true;
            // InitAddEditor runs while IsPublishQuestionFirst still holds its earlier value. It is
            // set to false only afterwards, so every later type switch snapshots the content
            // currently being edited.
            InitAddEditor();
            IsPublishQuestionFirst = false; //第二次发布试题

        }

        /// <summary>
        /// 获取是否是英语题
        /// </summary>
        /// <returns></returns>
        private bool IsEnglishQuestion()
        {
            // Reads the subject id from the view model's property list through the ref argument,
            // and lets the helper decide from that id whether the subject is English.
            string subjectId = string.Empty;
            ResourcePropertyControl.GetProperty(PublishQuestionVm.PropertyInfoList, PropertyFactorEnum.SubjectFactor, ref subjectId);
            return QuestionControlHelp.IsEnglishSubject(subjectId);
        }

        /// <summary>
        /// 初始化编辑器
        /// </summary>
        private void InitAddEditor()
        {
            //获取试题信息
            GetQuestionAddReq.Questionlist oldQuestion = new GetQuestionAddReq.Questionlist();
            // On any build after the first, the current content is captured before Clear removes
            // the editor, because GetQuestionDetail needs _questionBase. The snapshot is the view
            // model's SaveQs object, so clearing its child list here clears SaveQs' children too.
            if (!IsPublishQuestionFirst)
            {
                oldQuestion = GetQuestionDetail();
                oldQuestion.childquestionlist = null;
            }
            //清空
            Clear();
            //试题类型
            TypeInfo typeInfo = null;
            // Every mode handled here takes its type from AddTypeInfo. Add mode also blanks the id
            // and version labels, because a new question has neither.
            switch (PublishQuestionVm.QsType)
            {
                case QuestionType.add:
                    typeInfo = this.AddTypeInfo;
                    lblQuestionId.Content = "";
                    lblQuestionVersion.Content = "";
                    break;

                case QuestionType.edit:
                    typeInfo = this.AddTypeInfo;
                    break;

                case QuestionType.import:
                    typeInfo = AddTypeInfo;
                    break;
            }

            // The editor class comes from the type level id. The rule list and game flag are set
            // before UpdateQuestionInfo runs, so the new editor sees them during its setup.
            _questionBase = ControlFactory.CreateQuestion(typeInfo.TypeLevelId);

            _questionBase.QuestionRuleList = this.PublishQuestionVm.QuestionRuleList;
            _questionBase.IsGameAddQusetion = PublishQuestionVm.IsGamePaperAddQuestion;

            // The game flag and the English flag are mirrored onto ThisQuestion, which the editor
            // receives as its QuestionInfo on the next line.
            PublishQuestionVm.ThisQuestion.IsGameAddQusetion = this._questionBase.IsGameAddQusetion;
            PublishQuestionVm.ThisQuestion.IsEnglish = IsEnglishQuestion();
            //试题基类赋值

            _questionBase.QuestionInfo = PublishQuestionVm.ThisQuestion;
            //生成的新的Control初始化
            _questionBase.UpdateQuestionInfo(typeInfo.TypeLevelId, PublishQuestionVm.ThisQuestion, IsPublishQuestionFirst, oldQuestion);
            // The order matters: QuestionInfo is assigned, then UpdateQuestionInfo receives the
            // old snapshot, then the content is converted to XAML and Init runs. Only after that
            // are the child type labels filled.
            _questionBase.ConvertQuestionToXamlAfterAdd();
            _questionBase.Init();

            // Fills the child-type combo box. This has an effect only for reading and listening
            // comprehension editors.
            InitControlBaseTypeLable();

            PublishQuestionVm.ThisQuestion.typelevelName = typeInfo.TypeLevelName;
            // The editor goes into cell 0,0 of myQuestionContent. Clear later removes this same
            // instance from that panel.
            Grid.SetRow(_questionBase, 0);
            Grid.SetColumn(_questionBase, 0);
            myQuestionContent.Children.Add(_questionBase);
            _questionBase.DataContext = PublishQuestionVm.ThisQuestion;
            // The classification fields are copied from the snapshot only on builds after the
            // first. A first build keeps whatever ThisQuestion already holds.
            if (!IsPublishQuestionFirst)
            {
                //学科等信息赋值
                SetQuestionConstantInfo(oldQuestion);
            }
            // Sets the option label style. A first build, or a switch away from a type that is
            // neither single nor multiple choice, resets the style to ABC with code "1". Switching
            // from a multiple-choice question with rowlable "3" to single choice keeps Roman
            // numerals, because the old question's type is multiple choice.
            if (IsPublishQuestionFirst
                || (oldQuestion.typelevel != QuestionTypeLevelEnum.SingQuestion.EnumToString()
                    && oldQuestion.typelevel != QuestionTypeLevelEnum.MultipleQuestion.EnumToString()))
            {
                PublishQuestionVm.ThisQuestion.rowlableAbcd = true;
                PublishQuestionVm.ThisQuestion.rowlableNumeral = false;
                PublishQuestionVm.ThisQuestion.rowlableRomanNumeral = false;
                PublishQuestionVm.ThisQuestion.rowlable = "1";
            }
            else
            {
                PublishQuestionVm.ThisQuestion.rowlableAbcd = oldQuestion.rowlableAbcd;
                PublishQuestionVm.ThisQuestion.rowlableNumeral = oldQuestion.rowlableNumeral;
                PublishQuestionVm.ThisQuestion.rowlableRomanNumeral = oldQuestion.rowlableRomanNumeral;
                PublishQuestionVm.ThisQuestion.rowlable = oldQuestion.rowlable;
            }



            // The child list is cleared on ThisQuestion only after the editor has been built from
            // it.
            PublishQuestionVm.ThisQuestion.childquestionlist = null; //新建的话，子试题就需要清空

        }

        /// <summary>
        /// 设置发布试题按钮是否可用以及显示loading
        /// </summary>
        /// <param name="enabled"></param>
        private void SetLoading(bool enabled)
        {
            // The argument false shows the loading indicator and true hides it, each through a
            // messenger notification. This method changes no button state; SetButtonEnabled does
            // that.
            var messanger = CoreFactory.GetInstance().GetMessangerService();
            if (!enabled)
            {
                //显示loading
                messanger.GetMessanger().NotifyColleagues(QuestionMessage.MSG_SHOWLOADING);
            }
            else
            {
                //隐藏loading;
                messanger.GetMessanger().NotifyColleagues(QuestionMessage.MSG_HIDELOADING);
            }

        }

        /// <summary>
        /// 是否显示控件
        /// </summary>
        private void SetControlShow()
        {
            lblQuestionId.Visibility = Visibility.Collapsed;
            lblQuestionVersion.Visibility = Visibility.Collapsed;
            myQuestionButton.Visibility = Visibility.Collapsed;
            gridMain.Visibility = Visibility.Visible;
            myQuestionButton.Visibility = Visibility.Visible;
            BdBtnCtrl.Visibility = Visibility.Visible;
            // Add mode shows the "new question" text through SetStatus's default branch, because
            // "-1" matches no status code. Edit mode reveals the id and version labels that
            // InitEdit fills.
            switch (PublishQuestionVm.QsType)
            {
                case QuestionType.add:
                    SetButtonEnabled(true);
                    SetStatus("-1", LanguageFactory.LanguageKeys.msg_AddQuestion);
                    break;

                case QuestionType.edit:
                    lblQuestionId.Visibility = Visibility.Visible;
                    lblQuestionVersion.Visibility = Visibility.Visible;
                    SetButtonEnabled(true);
                    break;
            }
            // Inside a paper the separator, the action buttons, the state panel and grid1 are
            // hidden. grid1 stays visible when an imported question is being modified.
            if (IsPaperQuestionModify)
            {
                BdLine.Visibility = Visibility.Collapsed;
                grid1.Visibility = Visibility.Collapsed;
                if (IsModifyImportQuestion)
                {
                    grid1.Visibility = Visibility.Visible;
                }
                myQuestionButton.Visibility = Visibility.Collapsed;
                BdBtnCtrl.Visibility = Visibility.Collapsed;
                stkPanQuestionState.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 设置状态信息
        /// </summary>
        /// <param name="status"></param>
        /// <param name="name"></param>
        private void SetStatus(string status, string name)
        {
            // Status "0" shows draft and "2" shows pending. Any other code shows name if it is
            // non-empty and otherwise leaves the label unchanged; for example "-1" with
            // msg_AddQuestion shows that text.
            switch (status)
            {
                case "0":
                    lblStatus.Content = LanguageFactory.LanguageKeys.msg_Draft;
                    break;

                case "2":
                    lblStatus.Content = LanguageFactory.LanguageKeys.msg_PrimaryPending;
                    break;

                default:
                    if (!string.IsNullOrEmpty(name))
                    {
                        lblStatus.Content = name;
                    }
                    break;
            }
        }

        /// <summary>
        /// 设置按钮可用
        /// </summary>
        /// <param name="enabled"></param>
        private void SetButtonEnabled(bool enabled)
        {
            // The same flag drives the reset, save-and-continue and confirm buttons.
            btnClear.IsEnabled = enabled;
            btnSubmitOrContinue.IsEnabled = enabled;
            btnReadyConfirm.IsEnabled = enabled;
        }

        /// <summary>
        /// 清空UI
        /// </summary>
        private void Clear()
        {
            // The editor is removed from the panel before the reference is dropped. Calling Clear
            // with no editor does nothing beyond setting the field to null.
            if (_questionBase != null)
            {
                myQuestionContent.Children.Remove(this._questionBase);
            }
            _questionBase = null;
        }

        /// <summary>
        /// 题型选择
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RadQuestion_OnClick(object sender, RoutedEventArgs e)
        {
            // A click from anything other than a RadioButton, or one whose DataContext is not a
            // TypeInfo, is ignored.
            RadioButton button = sender as RadioButton;
            if (button == null)
            {
                return;
            }
            var typeInfo = button.DataContext as TypeInfo;
            if (typeInfo != null)
            {
                typeInfo.IsChecked = true;
                // AddTypeInfo is created by SetDefaultQuestion or by the import branch of the edit
                // constructor. While it is still null, a click only marks the item as checked and
                // rebuilds nothing.
                if (AddTypeInfo == null)
                {
                    return;
                }
                //修改同样的题型，不用重新加载
                if (AddTypeInfo.TypeLevelId == typeInfo.TypeLevelId)
                {
                    return;
                }
                // The selection is copied into the shared AddTypeInfo before InitAddEditor reads
                // it. The flag becomes false only after the rebuild, and then the view model
                // refreshes its type levels for the new type.
                AddTypeInfo.TypeLevelId = typeInfo.TypeLevelId;
                AddTypeInfo.TypeLevelName = typeInfo.TypeLevelName;
                AddTypeInfo.TypeLevelLabelName = typeInfo.TypeLevelLabelName;
                AddTypeInfo.IsChecked = true;
                InitAddEditor();
                IsPublishQuestionFirst = false; //第二次发布试题
                if (PublishQuestionVm != null)
                {
                    PublishQuestionVm.ChangeQuestionTypeLevel(true, false);
                }
            }
        }

        /// <summary>
        /// 获取试题详情
        /// </summary>
        /// <returns></returns>
        public GetQuestionAddReq.Questionlist GetQuestionDetail()
        {
            //将当前的Question对象，深度复制到试题对象中，便于下载等处理。
            PublishQuestionVm.SaveQs = QuestionConvertToView.CopyQuestionDetail(this.PublishQuestionVm.ThisQuestion);

            //保存时，需要进行保存题型试题对应的数据
            _questionBase.ChangeQuestionData(PublishQuestionVm.SaveQs);
            // The saved note has QuestionFlag.INPUT markers removed, and a null note becomes "". A
            // note that is only "<br>" also becomes "", so an empty editor line is not stored as
            // content.
            PublishQuestionVm.SaveQs.note = string.IsNullOrEmpty(PublishQuestionVm.SaveQs.note)? "": PublishQuestionVm.SaveQs.note.Replace(QuestionFlag.INPUT, "");
            PublishQuestionVm.SaveQs.note = PublishQuestionVm.SaveQs.note == "<br>" ? "" : PublishQuestionVm.SaveQs.note;
            //设置状态
            PublishQuestionVm.SaveQs.status = _status;
            //保存的时候，保存试题的分值为前端分值
            if (PublishQuestionVm.SaveQs.childquestionlist != null && PublishQuestionVm.SaveQs.childquestionlist.Length > 0)
            {
                // A composite question's score is the sum of its children's scores. TryParse
                // leaves 0 for text it cannot read: children with "2", "3.5" and "abc" give 5.5,
                // which is written as "5.5" with invariant formatting.
                double score = 0;
                foreach (var item in PublishQuestionVm.SaveQs.childquestionlist)
                {
                    //所有子试题分值总和
                    double childScore;
                    double.TryParse(item.defaultscore, out childScore);
                    score += childScore;
                }
                PublishQuestionVm.SaveQs.defaultscore = score.ToString(CultureInfo.InvariantCulture);
            }
            // Returns the SaveQs object that lives on the view model itself, so any later change a
            // caller makes to it also changes PublishQuestionVm.SaveQs.
            return PublishQuestionVm.SaveQs;
        }

        /// <summary>
        /// 新增试题，需要保持上次题型一致的属性在新增试题的时候，也保持一致
        /// </summary>
        /// <param name="questionAdd"></param>
        public void SetQuestionConstantInfo(GetQuestionAddReq.Questionlist questionAdd)
        {
            //将学段等信息赋值给发布试题的Model
            PublishQuestionVm.ThisQuestion.paragraphid = String.Empty;
            // Only the classification fields listed here are carried over. Content, type level,
            // score and files come from the freshly built editor.
            PublishQuestionVm.ThisQuestion.paragraphid = questionAdd.paragraphid;

            //科目
            PublishQuestionVm.ThisQuestion.subjectid = String.Empty;
            PublishQuestionVm.ThisQuestion.subjectid = questionAdd.subjectid;

            PublishQuestionVm.ThisQuestion.grade = questionAdd.grade;
            PublishQuestionVm.ThisQuestion.term = questionAdd.term;
            PublishQuestionVm.ThisQuestion.sourceid = questionAdd.sourceid;
            PublishQuestionVm.ThisQuestion.sharerange = questionAdd.sharerange;
            PublishQuestionVm.ThisQuestion.degree = questionAdd.degree;
            PublishQuestionVm.ThisQuestion.discrimination = questionAdd.discrimination;
            PublishQuestionVm.ThisQuestion.isautomark = questionAdd.isautomark;
            PublishQuestionVm.ThisQuestion.studylevelid = questionAdd.studylevelid;
            PublishQuestionVm.ThisQuestion.keyword = questionAdd.keyword;
        }

        private void InitControlBaseTypeLable()
        {
            // Takes every question type level from the shared dictionary. Reading and listening
            // editors get their child-type combo refilled without the three composite types, so a
            // child is never offered a composite type, and the first entry is selected. Any other
            // editor is left as it is.
            var typelevelDicts = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(
                     o => o.dictTypeId == "QUESTION_TYPE_LEVEL").ToList();
            if (_questionBase is RalmeNix.Question.View.QuestionEditControl.Items.ReadingComprehension)
            {
                var tempControl = _questionBase as RalmeNix.Question.View.QuestionEditControl.Items.ReadingComprehension;

                tempControl.QuestionType.Items.Clear(); //清空所有项目
                foreach (var item in typelevelDicts.Where(
                       t => t.dictValue != QuestionTypeLevelEnum.ReadingComprehensionComposite.EnumToString()
                       && t.dictValue != QuestionTypeLevelEnum.ListeningComprehensionComposite.EnumToString()
                       && t.dictValue != QuestionTypeLevelEnum.ClozeComposite.EnumToString()).ToList())
                {
                    tempControl.QuestionType.Items.Add(new ComboBoxItemcs(item.dictName, item.dictValue, item));
                }
                // The first remaining entry is selected only when the filtered list produced at
                // least one item.
                if (((tempControl.QuestionType.Items != null) && (tempControl.QuestionType.Items.Count > 0)))
                {
                    tempControl.QuestionType.SelectedIndex = 0;
                }
            }
            else if (_questionBase is RalmeNix.Question.View.QuestionEditControl.Items.ListeningComprehension)
            {
                var tempControl = _questionBase as RalmeNix.Question.View.QuestionEditControl.Items.ListeningComprehension;
                tempControl.QuestionType.Items.Clear(); //清空所有项目
                foreach (var item in typelevelDicts.Where(
                        t => t.dictValue != QuestionTypeLevelEnum.ReadingComprehensionComposite.EnumToString()
                        && t.dictValue != QuestionTypeLevelEnum.ListeningComprehensionComposite.EnumToString()
                        && t.dictValue != QuestionTypeLevelEnum.ClozeComposite.EnumToString()).ToList())
                {
                    tempControl.QuestionType.Items.Add(new ComboBoxItemcs(item.dictName, item.dictValue, item));
                }
                if (((tempControl.QuestionType.Items != null) && (tempControl.QuestionType.Items.Count > 0)))
                {
                    tempControl.QuestionType.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// 初始化编辑
        /// </summary>
        private void InitEdit()
        {
            // Edit mode keeps the question's own status, so a later PrepareSave writes back the
            // same status unless a save path overwrites _status. The version is shown with one
            // decimal, so version 2 appears as "V2.0".
            Clear();
            //获取详细信息
            _status = PublishQuestionVm.ThisQuestion.status;
            SetStatus(_status, PublishQuestionVm.ThisQuestion.statusname);
            this.lblQuestionId.Content = LanguageFactory.LanguageKeys.msg_QuestionNumber + PublishQuestionVm.ThisQuestion.questioncode;
            this.lblQuestionVersion.Content = LanguageFactory.LanguageKeys.msg_TheCurrentVersion + "V" + PublishQuestionVm.ThisQuestion.version.ToString("f1");
            // The editor type comes from the stored typelevel and gets the mode through QsType. It
            // is prepared with BeforeShow instead of the UpdateQuestionInfo and XAML conversion
            // steps used for new questions.
            _questionBase = ControlFactory.CreateQuestion(PublishQuestionVm.ThisQuestion.typelevel);
            _questionBase.QsType = PublishQuestionVm.QsType;
            _questionBase.QuestionRuleList = this.PublishQuestionVm.QuestionRuleList;
            _questionBase.IsGameAddQusetion = PublishQuestionVm.IsGamePaperAddQuestion;
            _questionBase.QuestionInfo = PublishQuestionVm.ThisQuestion;
            _questionBase.QuestionInfo.IsEnglish = IsEnglishQuestion();
            _questionBase.BeforeShow();
            _questionBase.Init();
            InitControlBaseTypeLable();
            _questionBase.DataContext = PublishQuestionVm.ThisQuestion;
            Grid.SetRow(_questionBase, 0);
            Grid.SetColumn(_questionBase, 0);
            myQuestionContent.Children.Add(_questionBase);

        }

        /// <summary>
        /// 设置试题选项是什么排序类型
        /// </summary>
        public void SetQuestionRowlable()
        {
            // Turns the stored rowlable code into three flags for single and multiple choice. "1"
            // means ABC, "2" means numerals, "3" means Roman numerals, and any other code falls
            // back to ABC. Questions of other types are left unchanged.
            if (PublishQuestionVm.ThisQuestion.typelevel == QuestionTypeLevelEnum.SingQuestion.EnumToString()
                || PublishQuestionVm.ThisQuestion.typelevel == QuestionTypeLevelEnum.MultipleQuestion.EnumToString())
            {
                switch (PublishQuestionVm.ThisQuestion.rowlable)
                {
                    case "1":
                        PublishQuestionVm.ThisQuestion.rowlableAbcd = true;
                        PublishQuestionVm.ThisQuestion.rowlableNumeral = false;
                        PublishQuestionVm.ThisQuestion.rowlableRomanNumeral = false;
                        break;
                    case "2":
                        PublishQuestionVm.ThisQuestion.rowlableAbcd = false;
                        PublishQuestionVm.ThisQuestion.rowlableNumeral = true;
                        PublishQuestionVm.ThisQuestion.rowlableRomanNumeral = false;
                        break;
                    case "3":
                        PublishQuestionVm.ThisQuestion.rowlableAbcd = false;
                        PublishQuestionVm.ThisQuestion.rowlableNumeral = false;
                        PublishQuestionVm.ThisQuestion.rowlableRomanNumeral = true;
                        break;
                    default:
                        PublishQuestionVm.ThisQuestion.rowlableAbcd = true;
                        PublishQuestionVm.ThisQuestion.rowlableNumeral = false;
                        PublishQuestionVm.ThisQuestion.rowlableRomanNumeral = false;
                        break;
                }
            }
            else if (
                    PublishQuestionVm.ThisQuestion.typelevel ==
                    QuestionTypeLevelEnum.ReadingComprehensionComposite.EnumToString() ||
                    PublishQuestionVm.ThisQuestion.typelevel ==
                    QuestionTypeLevelEnum.ListeningComprehensionComposite.EnumToString())
            {
                // For reading and listening composites, the same mapping is applied to each single
                // or multiple choice child. A child with rowlable "2" ends up with only
                // rowlableNumeral set.
                foreach (var item in this.PublishQuestionVm.ThisQuestion.childquestionlist)
                {
                    if (item.typelevel ==
                        QuestionTypeLevelEnum.SingQuestion.EnumToString() ||
                        item.typelevel ==
                        QuestionTypeLevelEnum.MultipleQuestion.EnumToString())
                    {
                        switch (item.rowlable)
                        {
                            case "1":
                                item.rowlableAbcd = true;
                                item.rowlableNumeral = false;
                                item.rowlableRomanNumeral = false;
                                break;
                            case "2":
                                item.rowlableAbcd = false;
                                item.rowlableNumeral = true;
                                item.rowlableRomanNumeral = false;
                                break;
                            case "3":
                                item.rowlableAbcd = false;
                                item.rowlableNumeral = false;
                                item.rowlableRomanNumeral = true;
                                break;
                            default:
                                item.rowlableAbcd = true;
                                item.rowlableNumeral = false;
                                item.rowlableRomanNumeral = false;
                                break;

                        }
                    }
                }
            }
        }
        /// <summary>
        /// 保存按钮事件：发布试题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReadyConfirm_Click(object sender, RoutedEventArgs e)
        {
            // PrepareSave runs through Save before the view model submits, so ThisQuestion holds
            // the editor's formatted data and the pending status.
            this.Save();
            PublishQuestionVm.SubmitQuestion();
        }
        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {
            // Shows loading and marks the question pending ("2") before preparing. On an exception
            // the loading is hidden and the exception is rethrown. On a normal return the loading
            // stays visible, and hiding it is left to PrepareSave's failure paths or to later
            // steps.
            try
            {
                SetLoading(false);
                _status = "2";
                PrepareSave();
            }
            catch
            {
                SetLoading(true);
                throw;
            }
        }

        /// <summary>
        /// 存并继续
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnSubmitOrContinue_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // IsSubmitOrContinue makes RefreshQuestion reset the editor for another new
                // question instead of finishing. It is cleared again if preparing or submitting
                // throws, so a later plain save does not behave as save-and-continue.
                SetLoading(false);
                _status = "2";
                PublishQuestionVm.IsSubmitOrContinue = true;
                PrepareSave();
                PublishQuestionVm.SubmitQuestion();
            }
            catch
            {
                PublishQuestionVm.IsSubmitOrContinue = false;
                SetLoading(true);
                throw;
            }

        }

        /// <summary>
        /// 重置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            //清空
            if (PublishQuestionVm.ThisQuestion == null)
                return;
            // Nothing is reset unless the user confirms the prompt with OK.
            if  (MsgBoxService.ShowMsg(LanguageFactory.LanguageKeys.msg_QuestionClear, 
                UIResources.Enums.MsgButton.OkCancel, 
                GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt) != UIResources.Enums.MsgResult.OK)
            {
                return;
            }
            // The file lists are replaced with new empty collections. Then the editor is rebuilt
            // with IsPublishQuestionFirst true, so no snapshot, classification fields or label
            // style are carried over. The flag is set to false afterwards, so later type switches
            // carry content again.
            this.PublishQuestionVm.ThisQuestion.filelist = new System.Collections.ObjectModel.ObservableCollection<GetQuestionAddReq.Filelist>();
            this.PublishQuestionVm.ThisQuestion.noteFileList = new System.Collections.ObjectModel.ObservableCollection<GetQuestionAddReq.NoteFileList>();
            IsPublishQuestionFirst = true;
            this.InitAddEditor();
            IsPublishQuestionFirst = false;
        }
        /// <summary>
        /// 为保存做准备,
        /// </summary>
        public void PrepareSave()
        {
            // The flag is reset first so an earlier success never survives a failed attempt. It
            // becomes true only when an editor exists and FormatQuestionDataToSave accepts
            // ThisQuestion; both failure paths hide the loading indicator. PaperQuestionEditSave
            // reads this flag right after calling.
            _isPrepareSaveValid = false;
            if (_questionBase == null)
            {
                SetLoading(true);
                return;
            }

            if (_questionBase.FormatQuestionDataToSave(PublishQuestionVm.ThisQuestion) == false)
            {
                SetLoading(true);
                return;
            }
            PublishQuestionVm.ThisQuestion.status = _status;
            _isPrepareSaveValid = true;

        }

        /// <summary>
        /// 试题上传文件
        /// </summary>
        public void QuestionUploadFile(GetQuestionAddReq.Questionlist saveQuestion)
        {
            // The editor uploads the files of saveQuestion. If that fails, the loading is hidden
            // and save-and-continue is cancelled. On success the view model saves with the
            // knowledge and chapter selections currently in QuestionPropertyControl.
            if (!_questionBase.UpLoadQuestionFile(saveQuestion, false))
            {
                SetLoading(true);
                PublishQuestionVm.IsSubmitOrContinue = false;
                return;
            }
            PublishQuestionVm.Save(this.QuestionPropertyControl.SelectKnowledgeList, this.QuestionPropertyControl.SelectChapterList);
        }

        /// <summary>
        /// 刷新Question
        /// </summary>
        /// <param name="questionId"></param>
        public void RefreshQuestion(string questionId)
        {
            // The work runs through DispatcherUtils.Invoke, so the UI is touched on the dispatcher
            // whatever thread reports completion. Both branches need a QuestionEdit ancestor;
            // without one they do nothing.
            DispatcherUtils.Invoke(() =>
            {
                if (PublishQuestionVm.IsSubmitOrContinue)
                {
                    //将新生成的试题ID赋值过来为了下次保存的时候 为修改试题做准备
                    var editQuestion = VisualTreeUtils.GetParentObject<QuestionEdit>(this);
                    if (editQuestion != null)
                    {
                        editQuestion.QuestionEditId = questionId;
                        // Save-and-continue stores the new id on the parent and rebuilds an empty
                        // editor of the same type. The completion callback then runs, and the view
                        // model refreshes its type levels; typelevellabelid is set to the first
                        // entry of the refreshed list when that list is not empty.
                        IsPublishQuestionFirst = true;
                        this.InitAddEditor();
                        IsPublishQuestionFirst = false;
                        if (this.OnPublishQuestionComplete != null)
                        {
                            this.OnPublishQuestionComplete(questionId);
                        }
                        if (PublishQuestionVm != null)
                        {
                            PublishQuestionVm.ChangeQuestionTypeLevel(true, false);
                            if (PublishQuestionVm.ThisQuestion.QuestionTypeLevelList != null &&
                                PublishQuestionVm.ThisQuestion.QuestionTypeLevelList.Count > 0)
                            {
                                PublishQuestionVm.ThisQuestion.typelevellabelid =
                                    PublishQuestionVm.ThisQuestion.QuestionTypeLevelList[0].Value.ToString();
                            }
                        }
                    }
                }
                else
                {
                    // A plain save of a new question tells the parent that editing succeeded and
                    // then runs the completion callback. A plain save in edit mode does nothing
                    // here.
                    if (PublishQuestionVm.QsType == QuestionType.add)
                    {
                        var editQuestion = VisualTreeUtils.GetParentObject<QuestionEdit>(this);
                        if (editQuestion != null)
                        {
                            editQuestion.QuestionEditSuccess();
                            if (this.OnPublishQuestionComplete != null)
                            {
                                this.OnPublishQuestionComplete(questionId);
                            }
                        }
                    }
                }
            });

        }

        /// <summary>
        /// 试卷修改试题
        /// </summary>
        /// <returns></returns>
        public object PaperQuestionEditSave()
        {
            // Returns a QuestionParam when the view model has a QuestionId. It returns null when
            // PrepareSave fails or anything throws. Otherwise it returns a list of two formatted
            // copies of the question. The finally block sends the hide-loading message on every
            // exit, including the early null return.
            object outObj = null; //返回值

            try
            {
                if (!string.IsNullOrEmpty(PublishQuestionVm.QuestionId)) //编辑试题
                {
                    try
                    {
                        SetLoading(false);
                        _status = "2";
                        PrepareSave();
                        if (!_isPrepareSaveValid)
                        {
                            return null;
                        }

                        PublishQuestionVm.SubmitQuestion();

                    }
                    catch
                    {
                        SetLoading(true);
                        throw;
                    }

                    outObj = new QuestionParam()
                    {
                        QuestionId = PublishQuestionVm.QuestionId,
                        IsModify = PublishQuestionVm.IsModify
                    };
                }
                else
                {
                    // With no QuestionId nothing is submitted. IsSaveSuccess is set and two copies
                    // are built: the first is converted with ConvertToStandardFormat(..., true)
                    // and the second with false. Each copy gets empty items cleared, its option
                    // labels set and its child scores summed as in GetQuestionDetail, and the
                    // caller receives them in that order.
                    PublishQuestionVm.IsSaveSuccess = true;
                    List<GetQuestionAddReq.Questionlist> result = new List<GetQuestionAddReq.Questionlist>();
                    // Formatting and conversion run on a result of CopyQuestionDetail, and
                    // FormatQuestionDataToSave writes into that copy, not into ThisQuestion.
                    var returnModel = QuestionConvertToView.CopyQuestionDetail(PublishQuestionVm.ThisQuestion);
                    _questionBase.FormatQuestionDataToSave(returnModel);
                    //将当前试题转换为标准格式，以便于后续的下载处理
                    QuestionConvertUtils.ConvertToStandardFormat(returnModel, true);
                    //试题中空项目//主观题有空的Item 必须要置为null
                    QuestionConvertUtils.SetQuestionItemEmpty(returnModel);
                    QuestionConvertUtils.SetQuestuionRowlable(returnModel);
                    //保存的时候，保存试题的分值为前端分值
                    if (returnModel.childquestionlist != null && returnModel.childquestionlist.Length > 0)
                    {
                        double score = 0;
                        foreach (var item in returnModel.childquestionlist)
                        {
                            //所有子试题分值总和
                            double childScore;
                            double.TryParse(item.defaultscore, out childScore);
                            score += childScore;
                        }
                        returnModel.defaultscore = score.ToString(CultureInfo.InvariantCulture);
                    }
                    result.Add(returnModel);

                    var oldQuestion = QuestionConvertToView.CopyQuestionDetail(PublishQuestionVm.ThisQuestion);
                    _questionBase.FormatQuestionDataToSave(oldQuestion);
                    //将当前试题转换为标准格式，以便于后续的下载处理
                    QuestionConvertUtils.ConvertToStandardFormat(oldQuestion, false);
                    //试题中空项目 //主观题有空的Item 必须要置为null
                    QuestionConvertUtils.SetQuestionItemEmpty(oldQuestion);
                    QuestionConvertUtils.SetQuestuionRowlable(oldQuestion);
                    //保存的时候，保存试题的分值为前端分值
                    if (oldQuestion.childquestionlist != null && oldQuestion.childquestionlist.Length > 0)
                    {
                        double score = 0;
                        foreach (var item in oldQuestion.childquestionlist)
                        {
                            //所有子试题分值总和
                            double childScore;
                            double.TryParse(item.defaultscore, out childScore);
                            score += childScore;
                        }
                        oldQuestion.defaultscore = score.ToString(CultureInfo.InvariantCulture);
                    }
                    result.Add(oldQuestion);
                    outObj = result;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one rethrown from the inner catch, is logged as fatal
                // with its full text and turned into a null result.
                Log.Write(Log.LogType.Fatal, ex.ToString(), "试卷修改试题异常", "");
                return null;
            }
            finally
            {
                CoreFactory.GetInstance().GetMessangerService().GetMessanger()
                                 .NotifyColleagues(QuestionMessage.MSG_HIDELOADING);
            }
            return outObj;
        }

        #region 资源属性发生变化

        /// <summary>
        /// 资源属性发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResourcePropertyControl_OnResourcePropertyChanged(object sender, RoutedPropertyChangedEventArgs<ResourcePropertyChangedEventArgs> e)
        {
            //学段发生改变更改类型
            ChangeQuestionTypeLevel(null);
        }

        /// <summary>
        /// 属性改变，修改试题类型
        /// </summary>
        public void ChangeQuestionTypeLevel(List<string> propertyinfo = null)
        {
            // Refreshes the English flag from the current subject first. For a modified import, a
            // payload of at least two entries sets paragraph id from entry 0 and subject id from
            // entry 1 and reinitialises the property info. A type-level refresh happens only when
            // the view model reports that one is needed, and then composite editors also update
            // their children's types.
            if (PublishQuestionVm == null)
                return;
            this.PublishQuestionVm.ThisQuestion.IsEnglish = IsEnglishQuestion();
            if (IsModifyImportQuestion && propertyinfo != null && propertyinfo.Count > 1)
            {
                PublishQuestionVm.ThisQuestion.paragraphid = propertyinfo[0];
                PublishQuestionVm.ThisQuestion.subjectid = propertyinfo[1];
                PublishQuestionVm.InitPropertyInfo();
            }
            if (PublishQuestionVm.IsChangeQuestionTypeLevel())
            {
                PublishQuestionVm.ChangeQuestionTypeLevel(true, false);
                if (_questionBase.HasChild)
                {
                    UpdateChildQuestionType(isSelectQuestionTypeLevel: true);
                }
            }
        }

        /// <summary>
        /// 更新子试题的类型，当改变类型的时候
        /// </summary>
        /// <param name="isSelectQuestionTypeLevel"></param>
        public void UpdateChildQuestionType(bool isSelectQuestionTypeLevel)
        {
            // Collects the bound Questionlist of each child control of a listening or reading
            // comprehension editor. Children without such a DataContext are skipped. The view
            // model is called only when at least one child was collected, so other editor types
            // cause no call.
            var questionFields = new List<GetQuestionAddReq.Questionlist>();
            if (_questionBase is RalmeNix.Question.View.QuestionEditControl.Items.ListeningComprehension)
            {
                if ((_questionBase as RalmeNix.Question.View.QuestionEditControl.Items.ListeningComprehension).childList.Count > 0)
                {
                    foreach (var childControl in (_questionBase as RalmeNix.Question.View.QuestionEditControl.Items.ListeningComprehension).childList)
                    {
                        var questionField = childControl.DataContext as GetQuestionAddReq.Questionlist;
                        if (questionField != null)
                        {
                            questionFields.Add(questionField);
                        }
                    }
                }
            }

            if (_questionBase is RalmeNix.Question.View.QuestionEditControl.Items.ReadingComprehension)
            {
                if ((_questionBase as RalmeNix.Question.View.QuestionEditControl.Items.ReadingComprehension).childList.Count > 0)
                {
                    foreach (var childControl in (_questionBase as RalmeNix.Question.View.QuestionEditControl.Items.ReadingComprehension).childList)
                    {
                        var questionField = childControl.DataContext as GetQuestionAddReq.Questionlist;
                        if (questionField != null)
                        {
                            questionFields.Add(questionField);
                        }
                    }
                }
            }
            if (questionFields.Count > 0)
            {
                PublishQuestionVm.UpdateChildQuestionTypeLevel(questionFields, isSelectQuestionTypeLevel);
            }
        }
        #endregion

        /// <summary>
        /// 设置viewmodel
        /// </summary>
        /// <param name="viewModel"></param>
        public void SetViewModel(object viewModel)
        {
            // Any object that is not a PublishQuestionViewModel is ignored. Only
            // QuestionUploadFileComplete is wired here; SaveQuestionComplete keeps whatever the
            // supplied view model already holds. IsPaperQuestionModify is reset so SetControlShow
            // shows the normal buttons.
            if (viewModel is PublishQuestionViewModel)
            {
                this.PublishQuestionVm = viewModel as PublishQuestionViewModel;
                PublishQuestionVm.QuestionUploadFileComplete = QuestionUploadFile;
                IsPaperQuestionModify = false;
                DataContext = PublishQuestionVm;
            }
        }

        /// <summary>
        /// 取得面板的UI呈现对象
        /// </summary>
        /// <returns></returns>
        public UserControl GetUIObject()
        {
            // The control itself is the panel's UI object.
            return this;
        }

        /// <summary>
        /// 是否能够托管在别的容器（如winform画布里面）
        /// </summary>
        /// <returns></returns>
        public bool IsWinFormHostable()
        {
            // Reports that this view cannot be hosted inside a WinForms container.
            return false;
        }

        /// <summary>
        /// 释放自己
        /// </summary>
        public void Dispose()
        {

        }

        /// <summary>
        /// 返回上次
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnCancel_OnClick(object sender, RoutedEventArgs e)
        {
            // Cancelling hands the decision about saving before closing to the enclosing
            // QuestionEdit. Outside such a parent the click does nothing.
            var editQuestion = VisualTreeUtils.GetParentObject<QuestionEdit>(this);
            if (editQuestion != null)
            {
                editQuestion.AskSaveOnClosing();
            }
        }

    }
}
