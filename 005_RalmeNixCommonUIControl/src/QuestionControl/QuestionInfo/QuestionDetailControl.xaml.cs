/*
 * Builds the full visual layout of one question in code, from a Question object held in
 * DataContext. The parts are title with number, score and type, attachments, option or answer
 * items, blank-question flags, a collapsible answer-and-analysis box, class statistics and an
 * evaluation view. On Loaded, InitControl clears the grids and queues two steps: InitData turns
 * the question's HTML fields into XAML text, then InitQuestionControl calls the Create* methods in
 * a fixed order while RowIndex tracks the next row of GdQuestionCtl. Scene and display flags are
 * read only during that build. Questions with child questions nest one QuestionDetailControl per
 * child and re-raise their correction and recommend events. On Unloaded, handlers and styles found
 * in the visual tree are detached and a collection is forced.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using AddinService.Enum;
using AddinService.Enum.Question;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.Context;
using AddinService.Interface.TeachCenter;
using AddinService.Model.Paper;
using AddinService.Model.ResourcePlayer;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.Converters;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.CommonUIControl.MarkControl;
using RalmeNix.CommonUIControl.QuestionControl.Controls;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;
using RalmeNix.CommonUIControl.QuestionControl.Utils;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.CommonUIControl.Task;
using RalmeNix.Core;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.ResourceOperate.addFavoriteItem;
using RalmeNix.JsonModel.ResourceOperate.resouceComment;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using MelroRex.LaunchUtils;
using Path = System.Windows.Shapes.Path;

namespace RalmeNix.CommonUIControl.QuestionControl.QuestionInfo
{
	using Filelist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist;
	using NoteFileList = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList;
	using Question = RalmeNix.JsonModel.Question.QuestionManager.QuestionDetail.GetQuestionDetailResp.Question;

	/// <summary>
	/// QuestionDetailControl.xaml 的交互逻辑
	/// </summary>
	public partial class QuestionDetailControl : UserControl
	{
		/// <summary>
		/// Index of the next GdQuestionCtl row to fill. InitQuestionControl resets it to 0, and
		/// each Create* method that places a part in its own row increments it after adding that
		/// part, so the call order in InitQuestionControl fixes the vertical order of the parts.
		/// </summary>
		protected int RowIndex;

		/// <summary>
		/// Base font size for the title, answer, analysis, labels and attachment names. It is read
		/// only while the parts are built and is copied into question.fontSize and the item models,
		/// so changing it later has no effect until the control is rebuilt. Child controls receive
		/// the parent's value.
		/// </summary>
		public double QsFontSize { get; set; } = 12.0;					// 字体大小
		
      /// <summary>
      /// Registered under the name "QuestionScene", which is the name bindings must use. No
      /// metadata is given, so it defaults to the enum's zero value and no callback runs on change.
      /// The scene selects the blank-title conversion, the item-model flags, the mark icons and
      /// some of the buttons.
      /// </summary>
      public static readonly DependencyProperty QuestionSceneStyle =
           DependencyProperty.Register("QuestionScene", typeof(QuestionDetailStyleEnum), typeof(QuestionDetailControl));

	   public QuestionDetailStyleEnum QuestionScene
	   {
		   get { return (QuestionDetailStyleEnum)GetValue(QuestionSceneStyle); }
		   set { SetValue(QuestionSceneStyle, value); }
	   }

       /// <summary>
       /// 批改按钮是否可见
       /// </summary>
       public static readonly DependencyProperty CorrectButtonVisibilityProperty =
           DependencyProperty.Register("CorrectButtonVisibility", typeof(Visibility), typeof(QuestionDetailControl));

       /// <summary>
       /// Registered without metadata, so it defaults to Visibility.Visible, the enum's zero value.
       /// Unless a host sets another value, CreateTitleControl always builds the correction button
       /// area. SetCorrectButtonVisibility also copies this value onto some questions, and child
       /// controls receive it.
       /// </summary>
       public Visibility CorrectButtonVisibility
       {
           get { return (Visibility)GetValue(CorrectButtonVisibilityProperty); }
           set { SetValue(CorrectButtonVisibilityProperty, value); }
	   }
	   
       public static readonly DependencyProperty IquestionContext =
           DependencyProperty.Register("QuestionContext", typeof(IContext), typeof(QuestionDetailControl));

       /// <summary>
       /// Handed to the attachment viewers in CreateTitleFileControl and CreateAnalysisFileControl.
       /// CreateAnswerButton reads the current user's account from it for the delete button. It may
       /// be null; the account is then treated as an empty string.
       /// </summary>
       public IContext QuestionContext
       {
           get { return (IContext)GetValue(IquestionContext); }
           set { SetValue(IquestionContext, value); }
       }

       /// <summary>
       /// 是否显示难易程度
       /// </summary>
       public static readonly DependencyProperty IsShowDegreeTextCtrlProperty =
           DependencyProperty.Register("IsShowDegreeTextCtrl", typeof(bool), typeof(QuestionDetailControl));

       /// <summary>
       /// Read only in CreateAnswerButton: when true and the question's degree is not empty, a text
       /// block bound to degreename is placed in the right column of the answer-toggle row. It is
       /// not passed to child controls.
       /// </summary>
       public bool IsShowDegreeTextCtrl
       {
           get { return (bool)GetValue(IsShowDegreeTextCtrlProperty); }
           set { SetValue(IsShowDegreeTextCtrlProperty, value); }
       }

       /// <summary>
       /// 是否显示题型以及分数
       /// </summary>
       public static readonly DependencyProperty IsShowTypeLevelAndScoreProperty =
           DependencyProperty.Register("IsShowTypeLevelAndScore", typeof(bool), typeof(QuestionDetailControl), new PropertyMetadata(true));

       /// <summary>
       /// Defaults to true through its metadata. When true, CreateTitleControl adds a score text
       /// bound to defaultscore and a type label bound to typelevellabelname beside the title.
       /// Child controls receive the same value.
       /// </summary>
       public bool IsShowTypeLevelAndScore
       {
           get { return (bool)GetValue(IsShowTypeLevelAndScoreProperty); }
           set { SetValue(IsShowTypeLevelAndScoreProperty, value); }
       }

       /// <summary>
       /// Read in the query-question branch of CreateAnswerButton. When true, the select button is
       /// added only if QuestionUtils.CheckIsSupportIntelligenceLearnTest accepts the question, and
       /// it uses the LearnButtonHighlight style. When false, the button is always added with
       /// PaperButtonHighlight.
       /// </summary>
       public static readonly DependencyProperty IsIntelligenceLearnTestProperty =
           DependencyProperty.Register("IsIntelligenceLearnTest", typeof(bool), typeof(QuestionDetailControl), new PropertyMetadata(false));

       /// <summary>
       /// 是否智能精准学模式
       /// </summary>
       public bool IsIntelligenceLearnTest
       {
           get { return (bool)GetValue(IsIntelligenceLearnTestProperty); }
           set { SetValue(IsIntelligenceLearnTestProperty, value); }
       }

       /// <summary>
       /// When true, the blank-title conversion in the teacher scenes receives it, and
       /// CreateMarkResultControl leaves out the score text so that only the result icon shows.
       /// Child controls receive the same value.
       /// </summary>
       public static readonly DependencyProperty IsHideMasktScoreCtrlProperty =
           DependencyProperty.Register("IsHideMasktScoreCtrl", typeof(bool), typeof(QuestionDetailControl));

       /// <summary>
       /// 隐藏得分掩膜
       /// </summary>
       public bool IsHideMasktScoreCtrl
       {
           get { return (bool)GetValue(IsHideMasktScoreCtrlProperty); }
           set { SetValue(IsHideMasktScoreCtrlProperty, value); }
       }
       
		
       /// <summary>
       /// Statistics are shown only when this is set and the question has no child questions. That
       /// same rule decides whether CreateAnswerAndAnalysisControl adjusts the margins of
       /// GrdStaticCtrl. Passed to child controls, so a parent's statistics appear on its children.
       /// </summary>
       public static readonly DependencyProperty ShowClassStaticsProperty =
           DependencyProperty.Register("ShowClassStatics", typeof(bool), typeof(QuestionDetailControl));

       public bool ShowClassStatics
       {
           get { return (bool)GetValue(ShowClassStaticsProperty); }
           set { SetValue(ShowClassStaticsProperty, value); }
       }

       /// <summary>
       /// Parameter object for statistics, correction and topic creation. StudentAnswerDetail
       /// receives it as Tag. The correction handler and the create-topic handler cast it to
       /// StudentResultParam and do nothing when the cast fails. The same reference is given to
       /// every child control.
       /// </summary>
       public static readonly DependencyProperty StaticsTagProperty =
           DependencyProperty.Register("StaticsTag", typeof(object), typeof(QuestionDetailControl));

       public object StaticsTag
       {
           get { return GetValue(StaticsTagProperty); }
           set { SetValue(StaticsTagProperty, value); }
       }

       /// <summary>
       /// 是否展示评价领学指令
       /// </summary>
       public static readonly DependencyProperty ShowEvaluateProperty =
           DependencyProperty.Register("ShowEvaluate", typeof(bool), typeof(QuestionDetailControl));

       /// <summary>
       /// Checked in CreateEvaluateControl after the question type passes HasEvaluateDetail. When
       /// false, no evaluation view is built even if EvaluateTag holds a parameter.
       /// </summary>
       public bool ShowEvaluate
       {
           get { return (bool)GetValue(ShowEvaluateProperty); }
           set { SetValue(ShowEvaluateProperty, value); }
       }

       /// <summary>
       /// 领学评价需要参数
       /// </summary>
       public static readonly DependencyProperty EvaluateTagProperty =
           DependencyProperty.Register("EvaluateTag", typeof(object), typeof(QuestionDetailControl));

       /// <summary>
       /// Expected to hold a QuestionEvaluateParam. CreateEvaluateControl writes the current
       /// question id and parent id into this same instance before creating the view model.
       /// Children receive the same reference, so each control overwrites those two fields in turn.
       /// </summary>
       public object EvaluateTag
       {
           get { return GetValue(EvaluateTagProperty); }
           set { SetValue(EvaluateTagProperty, value); }
       }

       public static readonly DependencyProperty CanCreateTopicProperty =
           DependencyProperty.Register("CanCreateTopic", typeof(bool), typeof(QuestionDetailControl));

       /// <summary>
       /// One of four conditions that GrdCreateTopic_OnLoaded checks before showing the
       /// create-topic button. The others are the environment, the teach model and the question
       /// having no children. Copied to child controls.
       /// </summary>
       public bool CanCreateTopic
       {
           get { return (bool)GetValue(CanCreateTopicProperty); }
           set { SetValue(CanCreateTopicProperty, value); }
       }
      

       public static readonly DependencyProperty IsStaticsExpandProperty =
           DependencyProperty.Register("IsStaticsExpand", typeof(bool), typeof(QuestionDetailControl));

       /// <summary>
       /// Passed to StudentAnswerDetail.IsExpand once, when the statistics control is created;
       /// later changes are not applied. It is not passed to child controls.
       /// </summary>
       public bool IsStaticsExpand
       {
           get { return (bool)GetValue(IsStaticsExpandProperty); }
           set { SetValue(IsStaticsExpandProperty, value); }
       }

       /// <summary>
       /// 是否是子题
       /// </summary>
       public bool IsChild { get; set; }
       /// <summary>
       /// 子题序号
       /// </summary>
       public int ChildNumb { get; set; }
       /// <summary>
       /// 是否是最后一道子题
       /// </summary>
       public bool IsChildLast { get; set; }
        /// <summary>
        /// Backs IsQueryQuestion. When true and the control is not a child, CreateAnswerButton adds
        /// the usage counts and the rating, favorite, edit, delete and select buttons. It takes
        /// precedence over IsPaperEdit, whose buttons are built only when this is false.
        /// </summary>
        private bool _isQueryQuestion;
        /// <summary>
        /// 是否是查询题界面，查询题界面默认有答案解析和序号选择
        /// </summary>
        public bool IsQueryQuestion
        {
            get { return _isQueryQuestion; }
            set { _isQueryQuestion = value; }
        }
        /// <summary>
        /// Backs IsPaperEdit. CreateAnswerButton builds the edit, replace, move, reorder and select
        /// buttons only when this is true and IsQueryQuestion is false. CreateTitleControl gives a
        /// top-level title extra right margin. It is not copied to child controls.
        /// </summary>
        private bool _isPaperEdit;
        /// <summary>
        /// 是否试卷编辑页面，试卷编辑选题类似于查询题，默认就显示答案解析和序号选择
        /// </summary>
        public bool IsPaperEdit
        {
            get { return _isPaperEdit; }
            set { _isPaperEdit = value; }
        }
        /// <summary>
        /// 是否显示替换题按钮，只在备课时删除题目重新选题的情况下替换题目
        /// </summary>
        public static readonly DependencyProperty BtnReplaceQuestionProperty =
            DependencyProperty.Register("BtnReplaceQuestionVisibility", typeof(Visibility), typeof(QuestionDetailControl),
                new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// Defaults to Collapsed through its metadata. Only the paper-edit branch of
        /// CreateAnswerButton reads it, to add the replace button that raises
        /// OnAiBtnReplaceQuestion.
        /// </summary>
        public Visibility BtnReplaceQuestionVisibility
        {
            get { return (Visibility)GetValue(BtnReplaceQuestionProperty); }
            set { SetValue(BtnReplaceQuestionProperty, value); }
        }


        /// <summary>
        /// 是否子题序号显示全路径id.num
        /// </summary>
        private bool _isChildSequenceDisplay;

        /// <summary>
        /// When true, a child's number uses its own questionsequence instead of its position
        /// ChildNumb. For the second child of parent "3" with questionsequence "5", the default
        /// text is "3.2" and this mode gives "3.5". Copied to child controls.
        /// </summary>
        public bool IsChildSequenceDisplay
        {
            get { return _isChildSequenceDisplay; }
            set { _isChildSequenceDisplay = value; }
        }

        /// <summary>
        /// Nothing is built here. The parts are built on Loaded and released on Unloaded, so a
        /// control that is detached and attached again is rebuilt from its current DataContext.
        /// </summary>
        public QuestionDetailControl()
		{
			InitializeComponent();
		    this.Loaded += QuestionDetailControl_Loaded;
            this.Unloaded += QuestionDetailControl_Unloaded;
		}
        
        private void QuestionDetailControl_Loaded(object sender, RoutedEventArgs e)
        {
            
            // Every Loaded rebuilds from scratch, because InitControl clears all generated
            // children first.
            InitControl();
        }

       public void InitControl()
       {
           // Clearing first, including ColumnDefinitions, keeps repeated calls from stacking
           // duplicate rows and columns. Two columns are then added: an Auto column for the number
           // and label stack, and a star column for the title and other content.
           ClearQuestionControl();
           GdQuestionCtl.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
           GdQuestionCtl.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });

           // When DataContext is null or not a GetQuestionDetailResp.Question, nothing more is
           // built and only the empty two-column grid remains.
           if (DataContext == null)
           {
               
           }
           else
           {
               var qs=DataContext as Question;
               if (qs != null)
               {
                   // The work is queued on the dispatcher, so conversion and creation run after
                   // the current Loaded processing has finished. InitData must come first, because
                   // the title, answer and analysis boxes bind to TitleContent, AnswerContent and
                   // NoteContent, which InitData sets.
                   Dispatcher.BeginInvoke(new Action(() =>
                   {
                       // The model carries the font size as text, so it is written before InitData
                       // and the builders run.
                       qs.fontSize = QsFontSize.ToString();
                       InitData(qs);
                       InitQuestionControl(qs);
                   }));
               }
           }
       }
       /// <summary>
       /// 清空当前控件
       /// </summary>
       public void ClearQuestionControl()
       {
           // Removes every generated part from the four named grids and drops the row and column
           // definitions of GdQuestionCtl. GrdCreateTopicBtn is left untouched. Handlers on the
           // removed children are not detached here; the Dispose* methods called on Unloaded do
           // that.
           GdQuestionCtl.Children.Clear();
           GdQuestionCtl.RowDefinitions.Clear();
           GdQuestionCtl.ColumnDefinitions.Clear();
           GrdStaticCtrl.Children.Clear();
           GrdAnswerAnalyse.Children.Clear();
           GrdEvaluate.Children.Clear();
       }

       /// <summary>
       /// Runs when the create-topic grid loads. It only changes the visibility of the grid's first
       /// child, and only when that child is an AiButton; otherwise it returns.
       /// </summary>
       private void GrdCreateTopic_OnLoaded(object sender, RoutedEventArgs e)
       {
           var grd = sender as Grid;
           if (grd == null) return;
           var btn = grd.Children.Count > 0 && grd.Children[0] is AiButton ? (AiButton) grd.Children[0] : null;
           if (btn == null) return;
           var hasChildQuestion = false;
           var qsDetail = DataContext as Question;
           if (qsDetail != null)
           {
               // The flag comes from CollectionUtils.IsEmpty, so it is true when the question has
               // no child questions. It stays false when DataContext is not a Question. The button
               // can therefore show only for questions without children.
               hasChildQuestion = CollectionUtils.IsEmpty(qsDetail.childquestionlist);
           }

           // All four conditions must hold: the BationalAccount environment, the Preview teach
           // model, CanCreateTopic, and the child-list check above. Any other combination
           // collapses the button.
           btn.Visibility = ContextService.AddInDataCtx.Environment ==
            ResourceEnvironment.BationalAccount &&
            ContextService.AddInDataCtx.TeachModel == TeachModel.Preview &&
            CanCreateTopic&&
            hasChildQuestion
            ? Visibility.Visible : Visibility.Collapsed;
       }

       /// <summary>
        /// 释放控件
        /// </summary>
        private void QuestionDetailControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Each Dispose* method searches the visual tree below this control on its own,
            // detaching handlers this class attached and clearing styles. GC.Collect then forces a
            // collection once those references are gone.
            DisposeCorrectButtonControl();
            DisposeAiCheckBoxStyle();
            DisposeAiButton();
            DisposeAiBtnAnswer();
            GC.Collect();
        }
        /// <summary>
        ///     释放批改按钮
        /// </summary>
        public void DisposeCorrectButtonControl()
        {
            // Finds every CorrectButtonControl below this control. It closes each correction popup
            // by setting IsOpen to false and removes the three handlers that CreateTitleControl
            // attached, so a detached control no longer calls back into this instance. The
            // control's own two events are unhooked even when CorrectButton is null.
            var correctButtonCtrls = VisualTreeUtils.GetChildObjects<CorrectButtonControl>(this);
            if (correctButtonCtrls.Any())
            {
                foreach (var correctButtonCtrl in correctButtonCtrls)
                {
                    if (correctButtonCtrl.CorrectButton != null)
                    {
                        correctButtonCtrl.CorrectButton.IsOpen = false;
                        correctButtonCtrl.CorrectButton.PreviewMouseDown -= CorrectButtonOnPreviewMouseDown;
                    }
                    

                    correctButtonCtrl.OnCorrectButtonEvent -= BtnRankSubmit_OnClick;
                    correctButtonCtrl.OnClickCorrectButtonEvent -= CorrectButtonCtrl_OnClickCorrectButtonEvent;
                }
            }
        }

        /// <summary>
        ///     释放AiCheckBox控件
        /// </summary>
        public void DisposeAiCheckBoxStyle()
        {
            // Clears Style on every AiCheckBox below this control, including the
            // answer-and-analysis toggle.
            var aiCheckBoxs = VisualTreeUtils.GetChildObjects<AiCheckBox>(this);
            if (aiCheckBoxs.Any())
            {
                foreach (var aiCheckBox in aiCheckBoxs)
                {
                    aiCheckBox.Style = null;
                }
            }
        }
        /// <summary>
        ///     释放AiBtnAnswer
        /// </summary>
        public void DisposeAiBtnAnswer()
        {
            // Selects AiButton descendants by the name "AiBtnAnswer", clears their style and
            // removes aiBtnAnswer_Click from them.
            var btnAnswers = VisualTreeUtils.GetChildObjects<AiButton>(this, "AiBtnAnswer");
            if (btnAnswers.Any())
            {
                foreach (var btnAnswer in btnAnswers)
                {                  
                    btnAnswer.Style = null;
                    btnAnswer.Click -= aiBtnAnswer_Click;
                }
            }
        }
        /// <summary>
        ///     释放AiButton
        /// </summary>
        public void DisposeAiButton()
        {
            // Clears Style on every AiButton below this control, such as the edit, favorite, move
            // and select buttons. Their Click handlers stay attached.
            var aiBtns = VisualTreeUtils.GetChildObjects<AiButton>(this);
            if (aiBtns.Any())
            {
                foreach (var aiBtn in aiBtns)
                {                    
                    aiBtn.Style = null;
                }
            }
        }

        /// <summary>
        /// 初始化抽题试卷题目形态的题目容器
        /// </summary>
        /// <param name="question"></param>
        public void InitQuestionControl(Question question)
        {            
            // Resetting to 0 puts the title in row 0. The calls below append their rows only when
            // they have content, in this order: title, attachments, items or nested children,
            // blank-question flags, answer and analysis. Statistics and evaluation go into their
            // own named grids, not GdQuestionCtl rows.
            RowIndex = 0;
            CreateTitleControl(question);
            CreateTitleFileControl(question);
            CreateItemControl(question);
            CreateSingleAnswerControl(question);//创建单答案控件
             CreateAnswerAndAnalysisControl(question);
            CreateClassStaticControl(question);
            CreateEvaluateControl(question);
        }


       /// <summary>
        /// 初始化数据
        /// </summary>
        /// <param name="question"></param>
       public void InitData(Question question)
       {
           // GetImageHttpSrc first rewrites the image sources in the HTML title, then the result
           // is converted to XAML for the rich text box. Both steps write TitleContent, and
           // question.title itself is not changed.
           question.TitleContent = QuestionConvertToEdit.GetImageHttpSrc(question.title);//题目内容
           question.TitleContent = HtmlToXamlConverter.ConvertHtmlToXaml(question.TitleContent,true,false,false,true);//题目转换为富文本

           // Only blank questions get extra title processing. The teacher and management scenes
           // use the edit form, which also receives IsHideMasktScoreCtrl. The answering scenes use
           // the default form. Any other scene keeps the converted title as it is.
           if (question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion))
           {             
               switch (QuestionScene)
               {
                   case QuestionDetailStyleEnum.PaperTeacherBackSide:
                   case QuestionDetailStyleEnum.PaperTeacherMarkQuestion:
                   case QuestionDetailStyleEnum.QuestionQueryTeacherBackside:
                   case QuestionDetailStyleEnum.ThemeManage:
                   QuestionControlHelp.BlankQuestionTitleConvert(question, true, IsHideMasktScoreCtrl); //编辑模式填空题
                   break;
                   case QuestionDetailStyleEnum.TestPaperAnwerSheetStudent:
                   case QuestionDetailStyleEnum.PaperStudentAnswer:
                   case QuestionDetailStyleEnum.PaperPreviewVideo:
                   case QuestionDetailStyleEnum.WrongQuestionAnwerSheet:
                   case QuestionDetailStyleEnum.PaperMarkQuestion:
                   QuestionControlHelp.BlankQuestionTitleConvert(question);//做题模式填空题
                   break;
               }
           }

           // Answer and analysis texts are prefixed with localized labels and a full-width colon.
           // For a note "see figure", NoteContent becomes the analysis label, "：  " and "see
           // figure". A null note leaves just the label and colon, because concatenating null adds
           // nothing.
           question.AnswerContent = CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_Answer + "：  " + QuestionControlHelp.QuestionAnswerConvert(question);
           question.NoteContent = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Analysis + "：  " + question.note;
        }

        #region 标题
        public void CreateTitleControl(Question question)
       {
           // The title takes a new Auto row. Its inner grid sits in column 1 of GdQuestionCtl,
           // with a star column for the rich text and an Auto column for the correction buttons.
           var row = new RowDefinition { Height = GridLength.Auto };
           GdQuestionCtl.RowDefinitions.Add(row);

           var grd = new Grid();
           var titleColumn = new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) };
           var scoreColumn = new ColumnDefinition { Width = GridLength.Auto };
           grd.ColumnDefinitions.Add(titleColumn);
           grd.ColumnDefinitions.Add(scoreColumn);
           Grid.SetColumn(grd, 1);
           Grid.SetRow(grd, RowIndex);
           GdQuestionCtl.Children.Add(grd);

          

           // Read-only rich text bound to TitleContent through DocumentConvert. The number, score
           // and type labels below bind their FontSize to this box's FontSize, so they always
           // match the title text size.
           var richTextBoxTitle = new BindableRichTextBox
           {
               Name = "RichTextBoxTitle",
               IsJudgeDeadlock = false,
               Background = null,
               IsReadOnly = true,
               EnableFontSizeManage = true,
               IsQuestionDetail = true,
               FontSize = QsFontSize,
               FontFamily = new FontFamily("Microsoft YaHei,微软雅黑"),
           };
		    // A top-level question on the paper-edit page gets 12 extra pixels of right margin.
		    // The negative left and top offsets apply in every case.
		    if (IsPaperEdit && !IsChild)
		    {
			   richTextBoxTitle.Margin = new Thickness(-8, -2, 12, 0);
		    }
		    else
		    {
			      richTextBoxTitle.Margin = new Thickness(-8, -2, 0, 0);
		    }
	   
           var stkTitleBind = new Binding("TitleContent")
           {
               Mode = BindingMode.OneWay,
               Converter = new DocumentConvert()
           };
           richTextBoxTitle.SetBinding(BindableRichTextBox.TextProperty, stkTitleBind);
           Grid.SetColumn(richTextBoxTitle, 0);
           Grid.SetRow(richTextBoxTitle, 0);
           grd.Children.Add(richTextBoxTitle);

           var stackPanel = new StackPanel
           {
               Orientation = Orientation.Horizontal,
               VerticalAlignment = VerticalAlignment.Top,
           };

           // The label stack goes into column 0 of GdQuestionCtl, left of the title. Child
           // controls use a slightly smaller negative left offset.
           if (!IsChild)
           {
               stackPanel.Margin = new Thickness(-8, 2, 0, 0);
           }
           else
           {
               stackPanel.Margin = new Thickness(-6, 2, 0, 0);
           }
	   
           // A number label is created only for child questions or in the student answer-sheet
           // scene. Elsewhere a top-level question shows only score and type.
           if (IsChild||QuestionScene==QuestionDetailStyleEnum.TestPaperAnwerSheetStudent)
           {
               var tbChildNumber = new AiTextBlock
               {
                   Name = "TbChildNumber",
                   FontWeight = FontWeights.Bold,
               };
               // Traced: a child with ParentQuestionSequence "2" and ChildNumb 3 shows "2.3". In
               // PaperStudentAnswer or with IsChildSequenceDisplay, its own questionsequence
               // replaces ChildNumb. On the answer sheet a child always uses parent and own
               // sequence. A top-level question there shows only its sequence and a dot, such as
               // "4.", and its stack loses the left offset.
               if (QuestionScene == QuestionDetailStyleEnum.PaperStudentAnswer||IsChildSequenceDisplay)
               {
                   tbChildNumber.Text =question.ParentQuestionSequence+"."+ question.questionsequence;
               }
               else
               {
                   tbChildNumber.Text = question.ParentQuestionSequence +"."+ ChildNumb;
               }
               if (QuestionScene == QuestionDetailStyleEnum.TestPaperAnwerSheetStudent)
               {
                   tbChildNumber.Text = question.ParentQuestionSequence + "." + question.questionsequence;
                   if (!IsChild)
                   {
                       tbChildNumber.Text = question.questionsequence + ".";
                       stackPanel.Margin = new Thickness(0, 2, 0, 0);
                   }
               }

               // A OneWay binding to the title box's FontSize keeps the number the same size as
               // the title.
               var fontSizeBind = new Binding("FontSize")
               {
                   Mode = BindingMode.OneWay,
                   Source = richTextBoxTitle
               };

               tbChildNumber.SetBinding(TextBlock.FontSizeProperty, fontSizeBind);
               stackPanel.Children.Add(tbChildNumber);
           }

           //展示题型和题分数
            if (IsShowTypeLevelAndScore)
            {
                // Score label bound to defaultscore through QuestionScoreConvert; the binding
                // resolves against the inherited DataContext. Score is added before the type
                // label, so the stack reads number, score, type.
                var tbScore = new AiTextBlock
                {
                    Name = "TbScore",
                    FontWeight = FontWeights.Bold,
                    FontFamily = new FontFamily("Microsoft YaHei,微软雅黑"),
                };

                var fontSizeBind = new Binding("FontSize")
                {
                    Mode = BindingMode.TwoWay,
                    Source = richTextBoxTitle
                };

                tbScore.SetBinding(TextBlock.FontSizeProperty, fontSizeBind);

                tbScore.Margin = new Thickness(8, 0, 0, 0);
                tbScore.VerticalAlignment = VerticalAlignment.Center;
                var bind = new Binding("defaultscore")
                {
                    Mode = BindingMode.TwoWay,
                    Converter = new QuestionScoreConvert()
                };

                tbScore.SetBinding(TextBlock.TextProperty, bind);
                stackPanel.Children.Add(tbScore);
            }
            // The type label is bound to typelevellabelname through QuestionTypeLevelNameConvert
            // and sized like the title through the FontSize binding below.
            if (IsShowTypeLevelAndScore)
            {
                var tbTypeLevel = new AiTextBlock
                {
                    Name = "TbTypeLevel",
                    FontWeight = FontWeights.Bold,
                    FontFamily = new FontFamily("Microsoft YaHei,微软雅黑"),
                };

                var typeLevelBind = new Binding("typelevellabelname")
                {
                    Mode = BindingMode.TwoWay,
                    Converter = new QuestionTypeLevelNameConvert()
                };
                tbTypeLevel.SetBinding(TextBlock.TextProperty, typeLevelBind);
                stackPanel.Children.Add(tbTypeLevel);

                var fontSizeBind = new Binding("FontSize")
                {
                    Mode = BindingMode.OneWay,
                    Source = richTextBoxTitle
                };
                tbTypeLevel.SetBinding(TextBlock.FontSizeProperty, fontSizeBind);
            }

           

            // Placed in column 0 at RowIndex, the title's own row, so the labels line up beside
            // the first line of the title.
            Grid.SetColumn(stackPanel, 0);
           Grid.SetRow(stackPanel, RowIndex);
           GdQuestionCtl.Children.Add(stackPanel);

           // The correction area is built only when CorrectButtonVisibility is Visible, its
           // default. SetCorrectButtonVisibility runs first, so question.CorrectButtonVisibility
           // is up to date before the recommend button reads it.
           if (CorrectButtonVisibility == Visibility.Visible)
           {
               SetCorrectButtonVisibility(question);
               var stackPanelContainer = new StackPanel
               {
                   Orientation = Orientation.Horizontal,                 
               };

                // The recommend button is added only for non-blank questions in the teacher
                // marking and teacher back-side scenes. It takes the question's
                // CorrectButtonVisibility as a one-time value, and its click is forwarded through
                // OnBtnRecommendEvent.
                if (question.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion) && (QuestionScene == QuestionDetailStyleEnum.PaperTeacherMarkQuestion || QuestionScene == QuestionDetailStyleEnum.PaperTeacherBackSide))
               {
                   var btnRecommend = new AiButton
                   {
                       Name = "BtnRecommend",
                       HorizontalAlignment = HorizontalAlignment.Left,
                       VerticalAlignment = VerticalAlignment.Top,
                       Margin = new Thickness(0, 0, 20, 0),
                       Width = 24,
                       MinWidth = 24,
                       Height = 24,
                       MinHeight = 24,
                       Style = (Style)Resources["P_RecommendButtonPathText"],
                       PathData = Application.Current.TryFindResource("IconRecommend") as Geometry,
                       PathColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#ffffff")),
                       Visibility = question.CorrectButtonVisibility,
                       ToolTip = "推荐"
                   };
                   btnRecommend.Click += aiBtnRecommend_Click;

                   // When isRecommend is "1", the icon and tooltip switch to the undo-recommend
                   // form; any other value keeps the recommend form.
                   if (question.isRecommend == "1")
                   {
                       btnRecommend.PathData = Application.Current.TryFindResource("IconUnRecommend") as Geometry;
                       btnRecommend.ToolTip = "取消推荐";
                   }

                   stackPanelContainer.Children.Add(btnRecommend);
               }

               // Each handler is removed before it is added, so the new control holds exactly one
               // subscription to each. The question is set as DataContext before InitControl
               // builds the control's content.
               var correctButtonCtrl = new CorrectButtonControl
               {
                   Name = "CorrectButtonCtrl",
               };
               correctButtonCtrl.OnCorrectButtonEvent -= BtnRankSubmit_OnClick;
               correctButtonCtrl.OnCorrectButtonEvent += BtnRankSubmit_OnClick;
               correctButtonCtrl.CorrectButton.PreviewMouseDown -= CorrectButtonOnPreviewMouseDown;
               correctButtonCtrl.CorrectButton.PreviewMouseDown += CorrectButtonOnPreviewMouseDown;
               correctButtonCtrl.OnClickCorrectButtonEvent -= CorrectButtonCtrl_OnClickCorrectButtonEvent;
               correctButtonCtrl.OnClickCorrectButtonEvent += CorrectButtonCtrl_OnClickCorrectButtonEvent;
               correctButtonCtrl.DataContext = question;
               correctButtonCtrl.InitControl();

               stackPanelContainer.Children.Add(correctButtonCtrl);

               // Placed in the Auto column 1 of the title's inner grid, to the right of the title
               // text.
               Grid.SetColumn(stackPanelContainer, 1);
               Grid.SetRow(stackPanelContainer, 0);
               grd.Children.Add(stackPanelContainer);
           }

           // Advanced once, after the title row and everything beside it is complete.
           RowIndex++;
       }

       /// <summary>
       /// 批改结果
       /// </summary>
       /// <param name="sender"></param>
       /// <param name="e"></param>
       private void CorrectButtonOnPreviewMouseDown(object sender, MouseButtonEventArgs e)
       {
           // Acts only when StaticsTag holds a StudentResultParam. Otherwise the mouse-down passes
           // on to the correction button unchanged.
           var parameter = StaticsTag as StudentResultParam;
           if (parameter == null)
           {
               return;
           }

           Question question = null;

           // The question is read from the sender's DataContext when the sender is a
           // CorrectButtonControl or an AiMenuButton. Any other sender leaves it null, and the
           // check below returns.
           if (sender is CorrectButtonControl)
           {
               question = (sender as CorrectButtonControl).DataContext as Question;
           }
           else if (sender is AiMenuButton)
           {
               question = (sender as AiMenuButton).DataContext as Question;
           }
           // Continues only when typelevellabelid is "7" and IsEnglishSubject accepts the subject.
           // In every other case the event stays unhandled and the button's own behaviour runs.
           if(!(question != null && question.typelevellabelid == "7" && QuestionControlHelp.IsEnglishSubject(question.subjectid)))return;
           // Marking the event handled stops the press from reaching the correction button, so the
           // correction page opens instead.
           e.Handled = true;
           // The query string is percent-encoded: %3f, %3d and %26 are "?", "=" and "&". For
           // studentId "s1", PublishId "p1" and questionid "q1", the suffix is
           // "/compositionCorrection/jumpIndex%3fuserId%3ds1%26publishId%3dp1%26questionId%3dq1".
           var suffix = "/compositionCorrection" + "/jumpIndex%3fuserId%3d" + parameter.CurrentStudent.studentId + "%26publishId%3d" + parameter.PublishId + "%26questionId%3d" + question.questionid;
           // In the BationalAccount environment the page opens through the teach-center service,
           // titled with the student's name and the result label. Elsewhere it appears in a
           // maximized popup sized to the hosting window.
           if (ContextService.AddInDataCtx.Environment == ResourceEnvironment.BationalAccount)
           {
               var webControl = new QuestionControl.Composition.CompositionWebControl { Suffix = suffix };
               CoreFactory.GetInstance()
                   .GetServiceFactory<ITeachCenterService>()
                   .LoadMedia(webControl, null, ResourceJoint.TeachingResource,
                       parameter.CurrentStudent.studentName+ GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_CorrectionResult, ResourceLevel.TecoClass);
           }
           else
           {
               var win = Window.GetWindow(this);
               var winCtrl = new QuestionControl.Composition.CompositionWebControl
               {
                   Suffix = suffix,
                   Height = win.ActualHeight,
                   Width = win.ActualWidth
               };

               AiPopupWin.Show(win, winCtrl, parameter.CurrentStudent.studentName + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_CorrectionResult, ModelStatus.Maximum,
                   true, true, false, false, false, true, true);
           }
       }

		public void CreateTitleFileControl(Question question)
		{
			// Returns without adding a row when filelist is null or empty, so RowIndex advances
			// only when attachments exist.
			if (question.filelist == null || !(question.filelist.Count > 0)) return;
			var row = new RowDefinition();
			row.Height = GridLength.Auto;
			GdQuestionCtl.RowDefinitions.Add(row);

			var border = new Border();
	        if (!IsChild)
	        {
		        border.Margin=new Thickness(0,10,0,0);
	        }
			else
			        {
				        border.Margin=new Thickness(-8,10,0,0);
			        }
	   
		  
		        // The gray bordered box spans both columns. A child control moves it 8 pixels
		        // left, matching the negative offsets of its other parts.
		        border.Padding = new Thickness(20, 10, 0, 0);
		        border.BorderThickness = new Thickness(1);
		        var convertFromString = ColorConverter.ConvertFromString("#DADEE1");
		        if (convertFromString != null) border.BorderBrush = new SolidColorBrush((Color)convertFromString);
		        var fromString = ColorConverter.ConvertFromString("#F3F4F8");
		        if (fromString != null) border.Background = new SolidColorBrush((Color)fromString);
		        Grid.SetColumnSpan(border, 2);
			Grid.SetRow(border, RowIndex);
			GdQuestionCtl.Children.Add(border);

			var stackPanel = new StackPanel();
			stackPanel.Orientation = Orientation.Horizontal;
			stackPanel.HorizontalAlignment = HorizontalAlignment.Left;
			stackPanel.VerticalAlignment = VerticalAlignment.Center;
			border.Child = stackPanel;

			var tbFileName = new AiTextBlock()
			{
				Name = "TbFileName",
				FontSize = QsFontSize,
				FontWeight = FontWeights.Bold,
			};
			// With one attachment the label is centered and has a smaller bottom margin. With
			// several it is aligned to the top, beside the first entry.
			if (question.filelist.Count == 1)
			{
				tbFileName.Margin = new Thickness(0, 0, 0, 8);
				tbFileName.VerticalAlignment = VerticalAlignment.Center;
			}
			else
			{
				tbFileName.Margin = new Thickness(0, 0, 0, 10);
				tbFileName.VerticalAlignment = VerticalAlignment.Top;
			}
			tbFileName.Text =GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Attachment")+ "：";
			stackPanel.Children.Add(tbFileName);

			// Each file is copied into a new Filelist marked as not local and not deletable, so
			// the viewer works on its own list rather than question.filelist.
			var fileInfoList = new ObservableCollection<Filelist>();
			foreach (var file in question.filelist)
			{
   var filelistTmp = new Filelist();
                 filelistTmp.isVisibilityCycleNum = Visibility.Collapsed;
                 // A play limit is shown only for typelevel "6" with a positive cycleNum. For
                 // example, cycleNum 3 gives the text "(可播放3次)" and makes it visible; every other
                 // file keeps it collapsed.
                 if (question.typelevel == "6")
                 {
                     if (question.cycleNum > 0)
                     {
                         filelistTmp.isVisibilityCycleNum = Visibility.Visible;
                         filelistTmp.cycleNum = string.Format("(可播放{0}次)", question.cycleNum);
                     }
                 }
                filelistTmp.filename = file.filename;
                filelistTmp.size = file.size;
                filelistTmp.type = file.type;
                filelistTmp.localpath = file.localpath;
                filelistTmp.islocalfile = false;
                filelistTmp.isCanDelete = false;
                fileInfoList.Add(filelistTmp);
			}
			var fileInfo = new QuestionTitleFileInfo()
			{
				Name = "QuestionfileCtrl",
			};
			if (question.filelist.Count == 1)
			{
				fileInfo.VerticalAlignment = VerticalAlignment.Center;
				fileInfo.Margin = new Thickness(20, 0, 0, 3);
			}
			else
			{
				fileInfo.VerticalAlignment = VerticalAlignment.Top;
				fileInfo.Margin = new Thickness(20, 0, 0, 5);
			}
			// The viewer gets QuestionContext and the copied list as DataContext. Its alignment
			// follows the same one-or-many rule as the label.
			fileInfo.context = this.QuestionContext;
			fileInfo.DataContext = fileInfoList;
			stackPanel.Children.Add(fileInfo);

			RowIndex++;
		}

		/// <summary>
		/// Builds the item row: a grid spanning both columns, with a star column for the
		/// type-specific item control and an Auto column for the mark result.
		/// </summary>
		public void CreateItemControl(Question question)
		{
			var row = new RowDefinition();
			row.Height = GridLength.Auto;
			GdQuestionCtl.RowDefinitions.Add(row);

			var grd = new Grid()
			{
				Name = "gdItemCtrl",
			};

			var gdItemCol = new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) };
			var gdResultCol = new ColumnDefinition { Width = GridLength.Auto }; //得分比率
			grd.ColumnDefinitions.Add(gdItemCol);
			grd.ColumnDefinitions.Add(gdResultCol);

			Grid.SetRow(grd, RowIndex);
			Grid.SetColumnSpan(grd, 2);
			GdQuestionCtl.Children.Add(grd);

			UserControl item = null;
			// typelevel picks the control. "1" and "2" use QuestionItemChoice unless itemEmpty is
			// set to a value other than "0"; "3" uses JudgeChoice; "5" uses QuestionItemAnswer;
			// "8" uses QuestionItemConnection; "9" uses QuestionItemAnswer only in the four
			// teacher and management scenes. "4" and unlisted values create nothing, while "6" and
			// "7" build nested child controls.
			switch (question.typelevel)
			{
				case "1":
					if (string.IsNullOrEmpty(question.itemEmpty) || question.itemEmpty == "0")
					{
						item = new QuestionItemChoice();
						item.Name = "QuestionItemCtrl";
					}
					else
					{
						item = new QuestionItemEmptyChoice();
						item.Name = "QuestionItemEmptyCtrl";
					}

					break;
				case "2":
					if (string.IsNullOrEmpty(question.itemEmpty) || question.itemEmpty == "0")
					{
						item = new QuestionItemChoice();
						item.Name = "QuestionItemChoiceCtrl";
					}
					else
					{
						item = new QuestionItemEmptyChoice();
						item.Name = "QuestionItemEmptyChoiceCtrl";
					}
					break;
				case "3":
					item = new JudgeChoice();
					item.Name = "JudgeChoiceCtl";
					break;
				case "4":
				 
					/*学员的单答系不在视觉树里显示的内容*/
					break;
				case "5":
					item = new QuestionItemAnswer();
					item.Name = "QuestionItemAnswerCtrl";
					break;
				case "6":
					// CreateChildQuestionControl uses the current RowIndex, so the child container
					// shares this row with the item grid and RowIndex advances once for both.
					CreateChildQuestionControl(question);
					break;
				case "7":
					CreateChildQuestionControl(question);
					break;
                    case "8":
                    item = new QuestionItemConnection();
                    item.Name = "QuestionItemConnectionCtrl";
                    break;
                    case "9":
                    switch (QuestionScene)
                    {
                        case QuestionDetailStyleEnum.PaperTeacherBackSide:
                        case QuestionDetailStyleEnum.PaperTeacherMarkQuestion:
                        case QuestionDetailStyleEnum.QuestionQueryTeacherBackside:
                        case QuestionDetailStyleEnum.ThemeManage:
                        item = new QuestionItemAnswer();
                        item.Name = "QuestionItemAnswerCtrl";
                        break;
                    }
                    break;
			}

            if (item != null)
            {
                // Subjective questions bind only the first converted model; ConvertItemModel must
                // return at least one entry, or indexing [0] throws ArgumentOutOfRangeException.
                // Connection questions bind the question itself, with student-answer and line
                // display turned on. Every other type binds the whole model list.
                if (question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.Subjective))
                {
                    item.DataContext = ConvertItemModel(question)[0];
                }
                else if (question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.ConnectionQuestion))
                {
                    (item as QuestionItemConnection).IsStudentAnswer = true;
                    (item as QuestionItemConnection).IsLineShow = true;
                    item.DataContext = question;
                }
                else
                {
                    item.DataContext = ConvertItemModel(question);
                }

                // Child items are shifted 9 pixels left, like the other parts of a child control.
                // The item always sits in row 0, column 0 of its grid.
                if(!IsChild){
                    item.Margin = new Thickness(0, 5, 0, 0);
                }
                else
                {
                    item.Margin = new Thickness(-9, 5, 0, 0);
				 }
	          
                item.HorizontalAlignment = HorizontalAlignment.Left;
                Grid.SetRow(item,0);
                Grid.SetColumn(item, 0);
                grd.Children.Add(item);
            }
            // Mark results are added only in the teacher and management scenes, and never for
            // listening_under or reading_under types. CreateMarkResultControl can still return
            // early for blank questions or an empty markResult.
            switch (QuestionScene)
            {
                case QuestionDetailStyleEnum.PaperTeacherBackSide:
                case QuestionDetailStyleEnum.PaperTeacherMarkQuestion:
                case QuestionDetailStyleEnum.QuestionQueryTeacherBackside:
                case QuestionDetailStyleEnum.ThemeManage:
			    if (question.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.listening_under) && question.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.reading_under))
                {
                    CreateMarkResultControl(question, grd);
                }
                break;
            }

			RowIndex++;
		}

       /// <summary>
       /// Converts the question into the item models that the item controls bind to; each scene
       /// passes a fixed set of flags to QuestionConvertToView. Types other than "1", "2", "3", "5"
       /// and "9", and type "9" outside its four scenes, return an empty list.
       /// </summary>
       public List<ItemModel> ConvertItemModel(Question question)
       {
	   	  var result=new List<ItemModel>();
	       // Formatted with the invariant culture, so a size such as 12.5 is written with a dot on
	       // any system locale.
	       var fontSize = QsFontSize.ToString(CultureInfo.InvariantCulture);

	       switch (question.typelevel)
	       {
	           case "1":
	           case "2":
	           case "3":
	               switch (QuestionScene)
	               {
	                   case QuestionDetailStyleEnum.WrongQuestionAnwerSheet:
	                       // This scene passes the control's inherited FontSize rather than
	                       // QsFontSize, so the options follow the element's font size.
	                       result = QuestionConvertToView.ConvertSelectAnswer(question, false,
	                           FontSize.ToString(CultureInfo.InvariantCulture), true, false, false, true, false);
	                       break;
	                   case QuestionDetailStyleEnum.QuestionQueryTeacherBackside:
	                   case QuestionDetailStyleEnum.PaperTeacherMarkQuestion:
	                       result = QuestionConvertToView.ConvertSelectAnswer(question, false, fontSize, false, false, false, true, true);
	                       break;
	                   case QuestionDetailStyleEnum.ThemeManage:
	                   case QuestionDetailStyleEnum.PaperTeacherBackSide:
	                       result = QuestionConvertToView.ConvertSelectAnswer(question, false, fontSize, true, false, false, true, true);
	                       break;
	                   default:
	                       result = QuestionConvertToView.ConvertSelectAnswer(question, false, fontSize, false, false, false, true, false);
	                       break;
                    }
	               break;
	           // For type "5", every branch adds exactly one model. The wrong-answer, management
	           // and back-side scenes differ from the rest only in the first flag.
	           case "5":
	               switch (QuestionScene)
	               {
	                   case QuestionDetailStyleEnum.WrongQuestionAnwerSheet:
	                   case QuestionDetailStyleEnum.ThemeManage:
	                   case QuestionDetailStyleEnum.PaperTeacherBackSide:
	                       result.Add(QuestionConvertToView.ConvertAnswer(question, fontSize, true, false, false, true, true));
	                       break;
	                   default:
	                       var item = QuestionConvertToView.ConvertAnswer(question, fontSize, false, false, false, true, true);
		                result.Add(item);
		                break;
                    }
	               break;

                    // For type "9", a model is added only in the same four scenes in which
                    // CreateItemControl creates a control for that type.
                    case "9":
                    switch (QuestionScene)
                    {
                        case QuestionDetailStyleEnum.QuestionQueryTeacherBackside:
                        case QuestionDetailStyleEnum.PaperTeacherMarkQuestion:
                            result.Add(QuestionConvertToView.ConvertAnswer(question, fontSize, false, false, false, true, true));
                            break;
                        case QuestionDetailStyleEnum.ThemeManage:
                        case QuestionDetailStyleEnum.PaperTeacherBackSide:
                            result.Add(QuestionConvertToView.ConvertAnswer(question, fontSize, true, false, false, true, true));
                            break;
                    }
                    break;
            }
            return result;
       }
        #endregion

        /// <summary>
        /// Builds the answer-and-analysis box in GrdAnswerAnalyse and is skipped entirely on the
        /// student answer sheet. The row added to GdQuestionCtl stays empty; the border is placed
        /// in GrdAnswerAnalyse using the same RowIndex value.
        /// </summary>
        public void CreateAnswerAndAnalysisControl(Question question)
        {
            if (QuestionScene == QuestionDetailStyleEnum.TestPaperAnwerSheetStudent)
            {
                return;
            }
            var row = new RowDefinition();
            row.Height = GridLength.Auto;
            GdQuestionCtl.RowDefinitions.Add(row);

            var border = new Border()
            {
                Name = "BdAnswerAndAnalysis",
                Margin = new Thickness(0, 15, 0, 0),
                Padding = new Thickness(15, 5, 12, 8),
                SnapsToDevicePixels = true,
            };

            #region 背景色

            // The student answer view uses a darker gray than the other scenes.
            // CreateAnswerAndAnalsisCtrl repeats the same two colors for the inner box.
            if (QuestionScene == QuestionDetailStyleEnum.PaperStudentAnswer)
            {
                var fromString = ColorConverter.ConvertFromString("#FFE1E6EC");
                if (fromString != null) border.Background = new SolidColorBrush((Color)fromString);
            }
            else
            {
                 var fromString = ColorConverter.ConvertFromString("#FFF3F4F8");
                if (fromString != null) border.Background = new SolidColorBrush((Color)fromString);
            }

            #endregion

            // aiBtnAnswer_Click finds this grid again through the visual tree by the name
            // GdAnswerAndAnalysisCtrl. Row 0 holds the toggle row and row 1 the content, which may
            // be created later.
            var titleGrd = new Grid { Name = "GdAnswerAndAnalysisCtrl" };
            var rowAnswer = new RowDefinition();
            titleGrd.RowDefinitions.Add(rowAnswer);
            var rowConcent = new RowDefinition();
            titleGrd.RowDefinitions.Add(rowConcent);

            // Statistics margins are adjusted only when statistics will actually be shown: the
            // same rule as CreateClassStaticControl, flag set and no child questions.
            var showStatics = ShowClassStatics && CollectionUtils.IsEmpty(question.childquestionlist);
            if (!IsChild)
            {
                border.Margin = new Thickness(0, 15, 0, 10);
                if (showStatics) GrdStaticCtrl.Margin = new Thickness(0, 10, 0, 0);
            }
            else
            {
                border.Margin = new Thickness(-7, 15, 0, 0);
                if (showStatics)
                {
                    GrdStaticCtrl.Margin = new Thickness(-7, 10, 0, 0);
                    GrdCreateTopicBtn.Margin = new Thickness(10, 5, 30, 0);
                }
            }
            titleGrd.HorizontalAlignment = HorizontalAlignment.Stretch;

            Grid.SetRow(border, RowIndex);
            Grid.SetColumnSpan(border, 2);
            GrdAnswerAnalyse.Children.Add(border);
            border.Child = titleGrd;
            
            // The toggle row is always built. The answer and analysis content is created now only
            // when the question marks it visible; otherwise aiBtnAnswer_Click creates it on the
            // first expand.
            CreateAnswerButton(titleGrd, question);
            if (question.AnswerAndAnalysisCtrlVisibility == Visibility.Visible)
            {
	            CreateAnswerAndAnalsisCtrl(titleGrd,question);
             
            }
            RowIndex++;
        }

		public void CreateClassStaticControl(Question question)
		{
			// Three guards must pass: not the answer-sheet scene, ShowClassStatics set, and no
			// child questions.
			if (QuestionScene == QuestionDetailStyleEnum.TestPaperAnwerSheetStudent)
			{
				return;
			}
			if (!ShowClassStatics)
			{
				return;
			}

			if (CollectionUtils.IsNotEmpty(question.childquestionlist))
			{
				return;
			}
			// Added to the named grid GrdStaticCtrl rather than to a GdQuestionCtl row, so
			// RowIndex is not touched.
			var control = new StudentAnswerDetail()
			{
				Name = "StudentAnswerDetailCtrl",
				MinHeight = 40,
				Tag = StaticsTag,
				QuestionDetail = question,
				IsExpand = IsStaticsExpand
			};
			GrdStaticCtrl.Children.Add(control);
		}
		/// <summary>
		/// 判断这个题有没有领学评价指令
		/// </summary>
		/// <param name="question">题目</param>
		/// <returns></returns>
	    private bool HasEvaluateDetail(Question question)
	    {
		    //主观题
		    if (Equals(question.typelevel, EnumUtils.EnumToString(QuestionTypeLevelEnum.Subjective)))
		    {
			    return true;
		    }
		    //组合题
		    if (Equals(question.typelevel, EnumUtils.EnumToString(QuestionTypeLevelEnum.group)))
		    {
			    return true;
		    }

		    //非自动批改的填空题
		    if (Equals(question.typelevel, EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion)) &&
		        Equals(question.isautomark, "0"))
		    {
			    return true;
		    }

		    return false;
	    }
		public void CreateEvaluateControl(Question question)
		{
			// The checks run in this order: evaluable type, ShowEvaluate, a QuestionEvaluateParam
			// in EvaluateTag, and EvaluateClosed false. Any failure leaves GrdEvaluate empty.
			if (!HasEvaluateDetail(question))
			{
				return;
			}
			if (!ShowEvaluate)
			{
				return;
			}

			var parameter = EvaluateTag as QuestionEvaluateParam;
			if (parameter == null)
			{
				return;
			}

			if (parameter.EvaluateClosed)
			{
				return;
			}
			// The shared parameter object is changed in place to this question's ids just before
			// the view model is created from it.
			parameter.QuestionId = question.questionid;
			parameter.ParentQuestionId = question.ParentQuestionId;
			var viewModel = new TaskRankingViewModel(parameter);
			var view = new TaskRankingView
			{
				DataContext = viewModel,
				Margin =IsChild?new Thickness(-6,5,0,10):new Thickness(0, 5, 0, 10),
				Background = new SolidColorBrush(Color.FromRgb(243, 244, 248))
			};
			// Added to GrdEvaluate. Children get a small negative left offset, and RowIndex is not
			// used.
			GrdEvaluate.Children.Add(view);
		}

		/// <summary>
		/// 创建答案与解析按钮
		/// </summary>
		/// <param name="gd"></param>
		/// <param name="question"></param>
		public void CreateAnswerButton(Grid gd, Question question)
		{
			// The toggle row is a two-column grid. The answer checkbox sits in the Auto left
			// column; the degree label or the action buttons sit in the star right column, aligned
			// right.
			var grid = new Grid();
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) });
			Grid.SetRow(grid, 0);
			gd.Children.Add(grid);

			AiCheckBox btnAnswer = new AiCheckBox();
			btnAnswer.Name = "AiBtnAnswer";
			btnAnswer.ToolTip = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AnswerOrAnalysis;
			btnAnswer.Style = TryFindResource("AnswerAnalyseCheckBoxStyle") as Style;
			btnAnswer.MinHeight = 24;
			btnAnswer.Margin = new Thickness(0, 0, 0, 0);
			btnAnswer.VerticalAlignment = VerticalAlignment.Center;
			btnAnswer.HorizontalAlignment = HorizontalAlignment.Left;
			btnAnswer.FontSize = QsFontSize;
			// A question with child questions shows the analysis label; any other shows the
			// combined answer-or-analysis label. The checkbox starts checked when the content is
			// already visible.
			btnAnswer.Text =CollectionUtils.IsEmpty(question.childquestionlist) ? GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AnswerOrAnalysis : GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Analysis;
			if (question.AnswerAndAnalysisCtrlVisibility == Visibility.Visible)
			{
				btnAnswer.IsChecked = true;
			}
			// The click toggles AnswerAndAnalysisCtrlVisibility on the question from the inherited
			// DataContext. DisposeAiBtnAnswer later looks up controls by this name.
			btnAnswer.Click += aiBtnAnswer_Click;
			Grid.SetColumn(btnAnswer, 0);
			grid.Children.Add(btnAnswer);


			//难易程度控件
			if (IsShowDegreeTextCtrl && !string.IsNullOrEmpty(question.degree))
			{
				var tbDegreeName = new AiTextBlock()
				{
					HorizontalAlignment = HorizontalAlignment.Right,
					Name = "TbDegreeName",
					FontFamily = new FontFamily("Microsoft YaHei,微软雅黑"),
				};

				var bind = new Binding("degreename")
				{
					Mode = BindingMode.TwoWay,
				};
				
				tbDegreeName.SetBinding(TextBlock.TextProperty, bind);
				Grid.SetColumn(tbDegreeName, 1);
                grid.Children.Add(tbDegreeName);
            }
            // The query-question buttons apply only to top-level controls and take precedence over
            // the paper-edit branch below.
            if (IsQueryQuestion && !IsChild)
		    {
		        var studentAnswerDetail = new StackPanel { HorizontalAlignment = HorizontalAlignment.Right, Orientation = Orientation.Horizontal };
                // For editable questions outside theme papers, usage counts are shown when either
                // referTimes or wrongNum is non-zero; empty text counts as "0".
                if (question.isAllowEdit != "0" && question.IsThemePaperQuestion == false)
                {
                    var isBeQuoteQuestion = string.IsNullOrEmpty(question.referTimes) || Equals(question.referTimes, "0");
                    var isBeWrongQuestion = string.IsNullOrEmpty(question.wrongNum) || Equals(question.wrongNum, "0");
                    if (!isBeQuoteQuestion || !isBeWrongQuestion)
                    {
                        // Traced: referTimes "0" with wrongNum "4" gives the error label, "4" and
                        // the times label. referTimes "3" with wrongNum "0" gives the reference
                        // label, "3" and times. When both are non-zero, such as "3" and "4", the
                        // reference part, a comma and the error part are joined.
                        var quote = isBeQuoteQuestion ? GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Error + question.wrongNum + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Times : GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Ref + question.referTimes + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Times;
                        if (!isBeQuoteQuestion && !isBeWrongQuestion)
                        {
                            quote = quote + "," + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Error + question.wrongNum + GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Times;
                        }
                        var tbQute = new AiTextBlock
                        {
                            Name = "tbQuote",
                            Margin = new Thickness(0),
                            FontSize = 12,
                            VerticalAlignment = VerticalAlignment.Center,
                            SnapsToDevicePixels = true,
                            Text = quote
                        };
                        studentAnswerDetail.Children.Add(tbQute);
                    }
                }


                // The rating control appears for editable non-theme questions except in the
                // PaperMarkQuestion scene. Its Score is bound two-way to the question's comment,
                // and a new selection is submitted through RatingCtrlOnStartSelectChange.
                if (question.isAllowEdit != "0" && question.IsThemePaperQuestion == false && QuestionScene != QuestionDetailStyleEnum.PaperMarkQuestion)
                {
                    var ratingCtrl = new StarRatingControl
                    {
                        Name = "ratingCtrl",
                        Width = 80,
                        Height = 20,
                        Margin = new Thickness(20, 0, 0, 0),
                        VerticalAlignment = VerticalAlignment.Center,
                        SnapsToDevicePixels = true,
                        IsMarkModel = true,
                        Background = new SolidColorBrush(Color.FromRgb(243, 244, 248)),
                        DataContext=question,
                        Cursor = Cursors.Hand
                    };
                    var bindRating = new Binding("comment")
                    {
                        Mode = BindingMode.TwoWay,
                    };
                    ratingCtrl.SetBinding(StarRatingControl.ScoreProperty, bindRating);

                    ratingCtrl.StartSelectChange += RatingCtrlOnStartSelectChange;

                    studentAnswerDetail.Children.Add(ratingCtrl);
                }

                // The favorite button has the same editable, non-theme and scene conditions as the
                // rating. It also appears only when the creator differs from the user account held
                // by ContextService.
                if (question.isAllowEdit != "0" && question.IsThemePaperQuestion == false &&
                    QuestionScene != QuestionDetailStyleEnum.PaperMarkQuestion && !Equals(question.creator, ContextService.AddInDataCtx.CurrentLoginUser.UserInfo.userAccount))
		        {
		            
                // favoriteFlag "1" picks the filled icon, lighter blue and undo tooltip.
                // AiBtnLikeOnClick switches these after a successful request.
                var isFavorite = Equals("1", question.favoriteFlag);
                var btnLike = new AiButton
                {
                    Name = "btnLike",
                    SnapsToDevicePixels = true,
                    IconWidth = 18,
                    IconHeight = 18,
                    Margin = new Thickness(18, 0, 0, 0),
                    VerticalContentAlignment = VerticalAlignment.Center,
                    Style = (Style)Application.Current.TryFindResource("P_ButtonPathText"),
                    PathColor = isFavorite ? new SolidColorBrush(Color.FromRgb(97, 190, 255)) : new SolidColorBrush(Color.FromRgb(61, 129, 183)),
                    PathData = isFavorite ? Application.Current.TryFindResource("IconFavorited") as Geometry : Application.Current.TryFindResource("IconFavorite") as Geometry,
                    ToolTip = isFavorite ? GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_UndoFavorites") : GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Favorites"),
                };

                btnLike.Click += AiBtnLikeOnClick;

                studentAnswerDetail.Children.Add(btnLike);
                }
                if (question.isAllowEdit != "0" && question.IsThemePaperQuestion == false)
		        {
				    var edit = new AiButton()
                    {
                        Name = "BtnEdit",
                        SnapsToDevicePixels = true,
                        IconWidth = 17,
                        IconHeight = 17,
                        Margin = new Thickness(10, 0, 10, 0),
                        Style = (Style)Application.Current.TryFindResource("P_ButtonPathText"),
                        PathColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3D81B7")),
                        PathData = Application.Current.TryFindResource("IconQuestionEdit") as Geometry,
                        ToolTip = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Edit
                    };
                    edit.Click += aiBtnEdit_Click;
                    studentAnswerDetail.Children.Add(edit);
                }

                // The delete check takes the account from QuestionContext and falls back to an
                // empty string when any link in the chain is missing. An empty account then
                // matches only an empty creator.
                var user = "";
                if (QuestionContext != null && QuestionContext.CurrentLoginUser != null && QuestionContext.CurrentLoginUser.UserInfo != null && !string.IsNullOrEmpty(QuestionContext.CurrentLoginUser.UserInfo.userAccount))
                {
                    user = QuestionContext.CurrentLoginUser.UserInfo.userAccount;
                }

		        // Delete is offered only to the question's creator, on editable non-theme
		        // questions, outside PaperMarkQuestion.
		        if (question.isAllowEdit != "0"&&user.Equals(question.creator) && question.IsThemePaperQuestion == false&&QuestionScene!=QuestionDetailStyleEnum.PaperMarkQuestion)
			        {
				        var delete = new AiButton()
                        {
                            Name = "BtnDelete",
                            IconWidth = 17,
                            IconHeight = 17,
                            SnapsToDevicePixels = true,
                            Style = (Style)Application.Current.TryFindResource("P_ButtonPathText"),
                            PathColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3D81B7")),
                            PathData = Application.Current.TryFindResource("IconDeleteQuestion") as Geometry,
                            Margin = new Thickness(0, 0, 10, 0),
                            ToolTip = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Delete
                        };
				        delete.Click += aiBtnDelete_Click;
				        studentAnswerDetail.Children.Add(delete);
			        }
                // The select button's IsChecked is bound two-way to IsSelect on the question, so
                // the selection is stored on the model. In intelligent learning mode the button is
                // added only for supported questions.
                if (IsIntelligenceLearnTest)
                {
                    if (QuestionUtils.CheckIsSupportIntelligenceLearnTest(question))
                    {
                        var btnSelect = new AiButton
                        {
                            Name = "BtnSelect",
                            Height = 26,
                            MinWidth = 110,
                            Padding = new Thickness(10, 0, 10, 0),
                            Style = (Style)TryFindResource("LearnButtonHighlight"),
                            SnapsToDevicePixels = true
                        };
                        btnSelect.Click += aiBtnSelect_Click;

                        var bind = new Binding("IsSelect")
                        {
                            Mode = BindingMode.TwoWay,
                        };
                        btnSelect.SetBinding(AiButton.IsCheckedProperty, bind);

                        studentAnswerDetail.Children.Add(btnSelect);
                    }
                }
                else
                {
                    var btnSelect = new AiButton()
                    {
                        Name = "BtnSelect",
                        Height = 26,
                        MinWidth = 110,
                        Padding = new Thickness(10, 0, 10, 0),
                        Style = (Style)TryFindResource("PaperButtonHighlight"),
                        SnapsToDevicePixels = true
                    };
                    btnSelect.Click += aiBtnSelect_Click;
                    var bind = new Binding("IsSelect")
					{
						Mode = BindingMode.TwoWay,
                    };
                    btnSelect.SetBinding(AiButton.IsCheckedProperty, bind);
                    studentAnswerDetail.Children.Add(btnSelect);
		        }

                Grid.SetColumn(studentAnswerDetail, 1);
                grid.Children.Add(studentAnswerDetail);
            }

            else if (IsPaperEdit)
			{
			    var studentAnswerDetail = new StackPanel { HorizontalAlignment = HorizontalAlignment.Right, Orientation = Orientation.Horizontal };

                // Paper-edit buttons, left to right: edit when isAllowEdit is not "0", replace
                // when BtnReplaceQuestionVisibility is Visible, then move up, move down, the
                // reorder popup and the select button.
                if (question.isAllowEdit != "0")
                {
                    var edit = new AiButton()
                    {
                        Name = "BtnEdit",
                        SnapsToDevicePixels = true,
                        IconWidth = 16,
                        IconHeight = 16,
                        Margin = new Thickness(10, 0, 10, 0),
                        Style = (Style)Application.Current.TryFindResource("P_ButtonSmallPath"),
                        PathColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF61beff")),
                        PathData = Application.Current.TryFindResource("IconPaperEdit") as Geometry,
                        ToolTip = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Edit
                    };
                    edit.Click += aiBtnEdit_Click;
                    studentAnswerDetail.Children.Add(edit);
                }

                if (BtnReplaceQuestionVisibility == Visibility.Visible)
                {
                    var replaceQuestion = new AiButton()
                    {
                        Name = "btnReplaceQuestion",
                        VerticalAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(10, 2, 10, 3),
                        Width = 16,
                        Height = 16,
                        IconWidth = 16,
                        SnapsToDevicePixels = true,
                        Style = (Style)Application.Current.TryFindResource("P_ButtonSmallPath"),
                        PathData = Application.Current.TryFindResource("IconSwitchBook") as Geometry,
                        PathColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF61beff")),
                        ToolTip = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_ReplaceQuestion
                    };
                    replaceQuestion.Click += aiBtnReplaceQuestion_Click;
                    studentAnswerDetail.Children.Add(replaceQuestion);
                }

				var btnMoveUp = new AiButton()
				{
					Name = "BtnMoveUp",
					SnapsToDevicePixels = true,
					IconWidth = 10,
					IconHeight = 16,
					Margin = new Thickness(10, 2, 10, 3),
					Style = (Style)Application.Current.TryFindResource("P_ButtonSmallPath"),
					PathColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF61beff")),
					PathData = Application.Current.TryFindResource("IconPaperUp") as Geometry,
					ToolTip = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_MoveUp
				};

				var btnMoveDown = new AiButton()
				{
					Name = "BtnMoveDown",
					SnapsToDevicePixels = true,
					IconWidth = 10,
					IconHeight = 16,
					Margin = new Thickness(10, 2, 10, 3),
					Style = (Style)Application.Current.TryFindResource("P_ButtonSmallPath"),
					PathColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF61beff")),
					PathData = Application.Current.TryFindResource("IconPaperDown") as Geometry,
					ToolTip = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_MoveDown
				};

				btnMoveUp.Click += aiBtnMoveUp_Click;
				studentAnswerDetail.Children.Add(btnMoveUp);
				btnMoveDown.Click += aiBtnMoveDown_Click;
				studentAnswerDetail.Children.Add(btnMoveDown);

				// The reorder control is an AiMenuButton whose ShowContent is a 170 by 130 box.
				// The box holds a title strip, a sequence text box and an OK button, and AutoClose
				// is set to false.
				var correctButtonCtrl = new AiMenuButton()
				{
					Name = "CorrectButton",
					PopupPlacement = System.Windows.Controls.Primitives.PlacementMode.Left,
					ShowContentMargin= new Thickness(20, 20, 0, 0),
					Margin = new Thickness(10, 2, 10, 3),
					Style = (Style)Application.Current.TryFindResource("P_ButtonSmallPath"),
					PathColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF61beff")),
					PathData = Application.Current.TryFindResource("IconQuestionUpOrDown") as Geometry,
					AutoClose = false,
					Width = 10,
					VerticalAlignment = VerticalAlignment.Center,
					ToolTip = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AdjustTheOrder
				};
				var menuControl = new Border
				{
					BorderThickness = new Thickness(1, 0, 1, 1),
					BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFbccedc")),
					Width = 170,
					Height = 130,
					Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF")),
				};
				correctButtonCtrl.ShowContent = menuControl;

				var parentGrid = new Grid();
				menuControl.Child = parentGrid;

				parentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(40) });
				parentGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
				parentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

				var topGrid = new Grid
				{
					Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF2D9AFA")),
				};
				parentGrid.Children.Add(topGrid);

				var title = new AiTextBlock()
				{
					FontSize = 14,
					Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF")),
					HorizontalAlignment = HorizontalAlignment.Left,
					Margin = new Thickness(10, 0, 0, 0),
					VerticalAlignment = VerticalAlignment.Center,
					Text = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_AdjustTheOrder,
				};
				topGrid.Children.Add(title);

				var centerGrid = new Grid()
				{ Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFFFF")), };
				Grid.SetRow(centerGrid, 1);
				parentGrid.Children.Add(centerGrid);
				var stackPanel = new StackPanel()
				{
					HorizontalAlignment = HorizontalAlignment.Center,
					VerticalAlignment = VerticalAlignment.Center,
					Orientation = Orientation.Horizontal,
				};
				centerGrid.Children.Add(stackPanel);

				var tbStart = new AiTextBlock()
				{
					HorizontalAlignment = HorizontalAlignment.Left,
					VerticalAlignment = VerticalAlignment.Center,
					FontSize = 14,
					Margin = new Thickness(0, 0, 5, 0),
					Text =GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_The,
				};
				stackPanel.Children.Add(tbStart);

				var aiTxtSequence = new AiTextBox()
				{
					Name = "AiTxtSequence",
					HorizontalAlignment = HorizontalAlignment.Left,
					VerticalAlignment = VerticalAlignment.Center,
					FontSize = 14,
					Margin = new Thickness(5, 0, 5, 0),
					Width = 60,
				};
				// The input method is disabled so typing goes in directly, without IME
				// composition. The box is bound OneWay to questionsequence, so the typed value is
				// never written back to the question.
				InputMethod.SetIsInputMethodEnabled(aiTxtSequence, false);
				var bind = new Binding("questionsequence")
				{
					Mode = BindingMode.OneWay
				};
				aiTxtSequence.SetBinding(TextBox.TextProperty, bind);
				stackPanel.Children.Add(aiTxtSequence);

				var tbEnd = new AiTextBlock()
				{
					HorizontalAlignment = HorizontalAlignment.Left,
					VerticalAlignment = VerticalAlignment.Center,
					FontSize = 14,
					Margin = new Thickness(5, 0, 0, 0),
					Text =GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Question1,
				};
				stackPanel.Children.Add(tbEnd);

				var bottomGrid = new Border()
				{
					BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFbccedc")),
					Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFe1e6ed")),
					BorderThickness = new Thickness(0,1,0,0),
					Margin = new Thickness(0,1,0,0),
					Width = 170
				};
				Grid.SetRow(bottomGrid, 2);
				parentGrid.Children.Add(bottomGrid);
				var btnRankSubmit = new AiButton()
				{
					Name = "btnRankSubmit",
					HorizontalAlignment = HorizontalAlignment.Center,
					VerticalAlignment = VerticalAlignment.Center,
					Content =GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_OK,
					MinWidth = 70,
					Margin = new Thickness(5),
					Style = (Style)Application.Current.TryFindResource("P_ButtonHighlight"),
				};
				// The OK button only raises OnAiBtnRankSubmit with itself as sender. Moving the
				// question is left to the subscribers.
				btnRankSubmit.Click += aiBtnRankSubmit_Click;
				bottomGrid.Child = btnRankSubmit;
	

				studentAnswerDetail.Children.Add(correctButtonCtrl);

				// Each time the popup opens, the current sequence is selected and focused, so a
				// new number replaces it as soon as the user types.
				correctButtonCtrl.IsOpenValueChanged += open =>
				{
					if (open)
					{
						aiTxtSequence.SelectAll();
						aiTxtSequence.Focus();
					}
				};

				var btnSelect = new AiButton()
				{
					Name = "BtnSelect",
					Height = 26,
					MinWidth = 110,
					Padding = new Thickness(10, 0, 10, 0),
					Style = (Style)TryFindResource("PaperButtonHighlight"),
					SnapsToDevicePixels = true
				};
				btnSelect.Click += aiBtnSelect_Click;
              // In paper-edit mode the select button starts checked and has no IsSelect binding,
              // unlike the query-page button.
              btnSelect.IsChecked = true;
				studentAnswerDetail.Children.Add(btnSelect);

				Grid.SetColumn(studentAnswerDetail, 1);
				grid.Children.Add(studentAnswerDetail);
			}
		}

        /// <summary>
        /// Toggles the bound question's favorite state on the server. The request asks for the
        /// opposite of favoriteFlag: "1" to add and "0" to remove.
        /// </summary>
        void AiBtnLikeOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            var question = DataContext as Question;
            if (question == null)
            {
                return;
            }

            var btn = sender as AiButton;
            if (btn == null)
            {
                return;
            }

            var isFavorite = Equals("1", question.favoriteFlag);
            // The collection initializer adds one Favoriteitem to the list the request object
            // already holds; no new list is assigned. Traced: favoriteFlag "1" sends isFavorite
            // "0", and on success the flag becomes "0" and the plain icon, darker blue and add
            // tooltip return.
            var data = new AddFavoriteItemReq
            {
                isFavorite = isFavorite ? "0" : "1",
                chapterId = question.ChapterId,
                favoriteitemlist = { new Favoriteitem { objectcode = question.resourceCode, objecttype = "1", directoryId = "-1", subContentType = question.subContentType } }
            };

            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<AddFavoriteItemReq, AddFavoriteItemResp>();
            service.GetJsonData(data, (isSuccess, itemResp, arg3) =>
            {
                if (isSuccess)
                {
                    // The message, model flag and button are updated through
                    // DispatcherUtils.Invoke, so they are touched on the UI thread whatever thread
                    // runs the callback. The flag changes only after the server accepts.
                    DispatcherUtils.Invoke(() =>
                    {
                        MsgBoxService.ShowPopupMsg(isFavorite ? GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_UndoFavoritesSuccess") : GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_FavoriteSuccess")
                            , "");
                        question.favoriteFlag = isFavorite ? "0" : "1";
                        btn.PathColor = isFavorite ? new SolidColorBrush(Color.FromRgb(61, 129, 183)) : new SolidColorBrush(Color.FromRgb(97, 190, 255));
                        btn.PathData = isFavorite ? Application.Current.TryFindResource("IconFavorite") as Geometry : Application.Current.TryFindResource("IconFavorited") as Geometry;
                        btn.ToolTip = isFavorite ? GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Favorites") : GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_UndoFavorites");
                    });
                }
                else
                {
                    // On failure the server's result message is shown as both text and title.
                    MsgBoxService.ShowPopupMsg(itemResp.serverResult.resultMessage, itemResp.serverResult.resultMessage);
                }
            }, true);
        }

        /// <summary>
        /// 评分
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="routedEventArgs"></param>
        private void RatingCtrlOnStartSelectChange(object sender, RoutedEventArgs routedEventArgs)
        {
            // Submits the chosen star rating as a comment on the question's resourcesId. The value
            // is read from the event's OriginalSource and becomes null if that is not a string.
            // Either outcome shows a popup message.
            var question = DataContext as Question;
            if (question == null)
            {
                return;
            }

            var service = BusinessLaunchCommonFactory.GetInstance()
                .GetJsonDataService<ResourceCommentReq, ResourceCommentResp>();
            var data = new ResourceCommentReq
            {
                comment = routedEventArgs.OriginalSource as string,
                isComment = "1",
                resourceId = question.resourcesId,
                resourceType = "1",
            };
            service.GetJsonData(data, (b, resp, arg) =>
            {
                if (!b)
                {
                    MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_EvaluateFail"), true);
                    return;
                }
                MsgBoxService.ShowPopupMsg(GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_EvaluationSuccess"), true);
            }, true);
        }

        /// <summary>
        /// 创建答案解析控件
        /// </summary>
        public void CreateAnswerAndAnalsisCtrl(Grid gd, Question question)
        {
            // Creates the collapsible answer-and-analysis box. Its Visibility is bound to
            // AnswerAndAnalysisCtrlVisibility, so later toggles hide and show it without
            // rebuilding.
            var border = new Border()
            {
                Name = "BdAnswerAndAnalysis",
                Margin = new Thickness(13,0,3,0),
            };
            var fontsizeBind = new Binding("AnswerAndAnalysisCtrlVisibility")
            {
                Mode = BindingMode.OneWay
            };
            border.SetBinding(VisibilityProperty, fontsizeBind);
        
            border.BorderThickness=new Thickness(1);
           
            #region 背景色
            // color keeps the chosen background so the rich text boxes below can use the same
            // color.
            object color;
	        if (QuestionScene == QuestionDetailStyleEnum.PaperStudentAnswer)
		        {
			        color = ColorConverter.ConvertFromString("#E1E6EC");
			        if (color != null) border.Background = new SolidColorBrush((Color)color);
		        }
	        else
		        {
			        color = ColorConverter.ConvertFromString("#F3F4F8");
			        if (color != null) border.Background = new SolidColorBrush((Color)color);
		        }

            #endregion

            var titleGrd = new Grid();
            border.Child = null;
            border.Child = titleGrd;
            // Column 0 holds the send-back icons and column 1 the texts. The three rows, all sized
            // to content, are answer, analysis and attachments.
            var answerOrAnalysisColumn = new ColumnDefinition { Width = GridLength.Auto }; //答案与解析按钮
            var resultColumn = new ColumnDefinition { Width = new GridLength(100, GridUnitType.Star) };//正确答案与解析答案
            titleGrd.ColumnDefinitions.Add(answerOrAnalysisColumn);
            titleGrd.ColumnDefinitions.Add(resultColumn);

            var rowAnswer = new RowDefinition() { Height = GridLength.Auto };
            var rowConcent = new RowDefinition() { Height = GridLength.Auto };
            var rowFile = new RowDefinition() { Height = GridLength.Auto };
            titleGrd.RowDefinitions.Add(rowAnswer);
            titleGrd.RowDefinitions.Add(rowConcent);
            titleGrd.RowDefinitions.Add(rowFile);


            // The answer row is built only for questions without child questions; parents show the
            // analysis alone.
            if (CollectionUtils.IsEmpty(question.childquestionlist))
            {
	            var imgRight = new Path
                {
                    Name = "PathSend",                 
                };

                // The icon's visibility follows IsSendBackAnswer through
                // SendBackAnswerOrNoteVisibilityConvert. The analysis icon below does the same
                // with IsSendBackNote.
                var pathSendVis = new Binding("IsSendBackAnswer")
                {
                    Mode = BindingMode.OneWay,
                    Converter = new SendBackAnswerOrNoteVisibilityConvert()
                };
                imgRight.SetBinding(VisibilityProperty, pathSendVis);

                imgRight.VerticalAlignment = VerticalAlignment.Center;
                imgRight.HorizontalAlignment = HorizontalAlignment.Center;
                imgRight.SnapsToDevicePixels = true;

                var geometry = Application.Current.TryFindResource("TBtnSend") as Geometry;
                imgRight.Data = geometry;
                imgRight.Width = 18;
                imgRight.Height = 18;
                var convertFromString = ColorConverter.ConvertFromString("#1887bf");
                imgRight.Fill = new SolidColorBrush((Color)convertFromString);

                Grid.SetColumn(imgRight, 0);
                Grid.SetRow(imgRight, 0);
                titleGrd.Children.Add(imgRight);

                // Type "8" shows its answer in a QuestionItemConnection with lines shown, loaded
                // at once with LoadData. Every other type shows AnswerContent as bold read-only
                // rich text.
                if (question.typelevel != "8")
                {
                    var richTextBoxAnswer = new BindableRichTextBox { Name = "RichTextAnswer" };
                    if (color != null) richTextBoxAnswer.Background = new SolidColorBrush((Color)color);
                    richTextBoxAnswer.FontWeight = FontWeights.Bold;
                    richTextBoxAnswer.IsReadOnly = true;
                    richTextBoxAnswer.IsQuestionDetail = true;
                    richTextBoxAnswer.EnableFontSizeManage = true;
                    richTextBoxAnswer.FontSize = QsFontSize;
                    richTextBoxAnswer.FontFamily = new FontFamily("Microsoft YaHei,微软雅黑");
                    var richAnswerBind = new Binding("AnswerContent")
                    {
                        Mode = BindingMode.OneWay,
                        Converter = new DocumentConvert()
                    };
                    richTextBoxAnswer.SetBinding(BindableRichTextBox.TextProperty, richAnswerBind);
                    Grid.SetColumn(richTextBoxAnswer, 1);
                    Grid.SetRow(richTextBoxAnswer, 0);
                    titleGrd.Children.Add(richTextBoxAnswer);
                }
                else
                {
                    var qzItemConnection = new QuestionItemConnection
                    {
                        IsQuestionDetail = true,
                        Name = "QicAnswer",
                      IsLineShow=true,
                        DataContext = question,
                    };

                    qzItemConnection.LoadData();
                    Grid.SetColumn(qzItemConnection, 1);
                    Grid.SetRow(qzItemConnection, 0);
                    titleGrd.Children.Add(qzItemConnection);
                }
            }

            //解析image

            var imgWrong = new Path()
            {
                Name = "PathAnalysis",
             };

            // The analysis row is built for every question, with or without children, so row 1
            // always holds the icon and NoteContent.
            var pathWrongVis = new Binding("IsSendBackNote")
            {
                Mode = BindingMode.OneWay,
                Converter = new SendBackAnswerOrNoteVisibilityConvert()
            };
            imgWrong.SetBinding(VisibilityProperty, pathWrongVis);

            imgWrong.VerticalAlignment = VerticalAlignment.Center;
            imgWrong.HorizontalAlignment = HorizontalAlignment.Center;
            imgWrong.SnapsToDevicePixels = true;
            var wrongGeometry = Application.Current.TryFindResource("TBtnSend") as Geometry;
            imgWrong.Data = wrongGeometry;
            imgWrong.Width = 18;
            imgWrong.Height = 18;

            var convertFromWrongString = ColorConverter.ConvertFromString("#1887bf");
            imgWrong.Fill = new SolidColorBrush((Color)convertFromWrongString);

            Grid.SetColumn(imgWrong, 0);
            Grid.SetRow(imgWrong, 1);
            titleGrd.Children.Add(imgWrong);

            //解析内容

            var richTextBoxAnalysis = new BindableRichTextBox { Name = "RichTextAnalysis" };
          

            if (color != null) richTextBoxAnalysis.Background = new SolidColorBrush((Color)color);
            richTextBoxAnalysis.FontSize = QsFontSize;
            richTextBoxAnalysis.IsReadOnly = true;
            richTextBoxAnalysis.IsQuestionDetail = true;
            richTextBoxAnalysis.EnableFontSizeManage = true;
            richTextBoxAnalysis.FontFamily = new FontFamily("Microsoft YaHei,微软雅黑");
            var richAnalysisBind = new Binding("NoteContent")
            {
                Mode = BindingMode.OneWay,
                Converter = new DocumentConvert()
            };
            richTextBoxAnalysis.SetBinding(BindableRichTextBox.TextProperty, richAnalysisBind);

            Grid.SetColumn(richTextBoxAnalysis, 1);
            Grid.SetRow(richTextBoxAnalysis, 1);
            titleGrd.Children.Add(richTextBoxAnalysis);

            // Note attachments go in row 2 across both columns. CreateAnalysisFileControl returns
            // null when there are none, leaving that row empty.
            var stkPanel = CreateAnalysisFileControl(question);
            if (stkPanel != null)
            {
                stkPanel.Margin = new Thickness(8, 5, 0, 0);
                Grid.SetColumn(stkPanel, 0);
                Grid.SetColumnSpan(stkPanel, 2);
                Grid.SetRow(stkPanel, 2);
                titleGrd.Children.Add(stkPanel);
            }
            

            // The box goes into row 1 of the toggle grid, under the answer checkbox.
            Grid.SetRow(border, 1);
            gd.Children.Add(border);
        }
        /// <summary>
        /// Returns a panel with the attachment label and a note-file viewer, or null when
        /// noteFileList is null or empty.
        /// </summary>
        public StackPanel CreateAnalysisFileControl(Question question)
        {
            if (question.noteFileList == null || !(question.noteFileList.Count > 0))
            {
                return null;
            }
            var stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Horizontal;
            stackPanel.HorizontalAlignment = HorizontalAlignment.Left;
            if (!IsChild)
            {
                stackPanel.Margin = new Thickness(0,0,0,0);
            }
            else
			    {
				        stackPanel.Margin = new Thickness(-7, 0, 0, 0);
			    }
	        
            var tbFileName = new AiTextBlock()
            {
                Name = "TbFileName",
                FontSize = QsFontSize,
                Text = GlobalLanguage.LanguageFactory.GetStringByKey("GlobalLanguage_Attachment")+"：",
                FontWeight = FontWeights.Bold,
            };
            if (question.noteFileList.Count == 1)
            {
                tbFileName.Margin = new Thickness(0, 0, 0, 8);
                tbFileName.VerticalAlignment = VerticalAlignment.Center;
            }
            else
            {
                tbFileName.Margin = new Thickness(0, 0, 0, 10);
                tbFileName.VerticalAlignment = VerticalAlignment.Top;
            }

            stackPanel.Children.Add(tbFileName);

            if (question.noteFileList != null && question.noteFileList.Count > 0)
            {
                var fileInfoList = new ObservableCollection<NoteFileList>();
                foreach (var file in question.noteFileList)
                {
                    var noteFile = new NoteFileList();
                    noteFile.filename = file.filename;
                    noteFile.size = file.size;
                    noteFile.type = file.type;
                    noteFile.streamPath = file.streamPath;
                    noteFile.fontSize = QsFontSize.ToString(CultureInfo.InvariantCulture);
                    // A relative localpath is prefixed with ServerUriService.ApacheUrl. The
                    // prefixed value is written back into the question's own entry as well as into
                    // the copy. Empty paths are copied unchanged.
                    if (!string.IsNullOrEmpty(file.localpath))
                    {
                        if (!UriHelper.IsAbsoluteUri(file.localpath))
                        {
                            file.localpath = ServerUriService.ApacheUrl + file.localpath;
                        }
                    }
                    noteFile.localpath = file.localpath;
                    noteFile.islocalfile = false;
                    noteFile.isCanDelete = false;
                    fileInfoList.Add(noteFile);
                }
                var fileInfo = new QuestionNoteFileInfoShow()
                {
                    Name = "QuestionNoteFileInfoShowCtrl",
                };
                fileInfo.context = this.QuestionContext;
                fileInfo.VerticalAlignment = VerticalAlignment.Top;
                // Alignment is set to Top, then to Center for one file or Top for several. The
                // margin is the same in both cases.
                if (question.noteFileList.Count == 1)
                {
                    fileInfo.VerticalAlignment = VerticalAlignment.Center;
                    fileInfo.Margin = new Thickness(-2, 0, 0, 0);
                }
                else
                {
                    fileInfo.VerticalAlignment = VerticalAlignment.Top;
                    fileInfo.Margin = new Thickness(-2, 0, 0, 0);
                }
                fileInfo.DataContext = fileInfoList;
                stackPanel.Children.Add(fileInfo);
            }
            return stackPanel;
        }

        /// <summary>
        /// Builds one nested QuestionDetailControl per child question inside a grid spanning both
        /// columns at the current RowIndex. The raw child list is first converted with the parent's
        /// id and sequence. Nothing happens for a null question or an empty child list.
        /// </summary>
        public void CreateChildQuestionControl(Question question)
        {
            if (question == null)
            {
                return;
            }
			//子题
            var childQuestionlist = question.childquestionlist;
            if (CollectionUtils.IsEmpty(childQuestionlist))
            {
                return;
            }
            var parentQuestionId = question.questionid;
            var parentQuestionSequence = question.questionsequence;

            var childQuestionFullList = QuestionConvertToView.ConvertChildQuestion(childQuestionlist, parentQuestionId, parentQuestionSequence);

            var num = 0;
            var stackPanel = new Grid
            {
                Name = "childQuestionControl",
                Margin = new Thickness(15, 10, 0, 0)

            };
            Grid.SetColumnSpan(stackPanel, 2);
            Grid.SetRow(stackPanel, RowIndex);
            GdQuestionCtl.Children.Add(stackPanel);
            foreach (var childQuestion in childQuestionFullList)
            {
                // Traced for three children: the controls go to rows 0, 2 and 4, and dashed
                // separators to rows 1 and 3. The last control gets no separator, so its Auto row
                // stays empty.
                var questionRow = new RowDefinition();
                questionRow.Height = new GridLength(80, GridUnitType.Star);
                stackPanel.RowDefinitions.Add(questionRow);

                var questionSplitRow = new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) };
                stackPanel.RowDefinitions.Add(questionSplitRow);

                // Each child subscribes this control's forwarding handlers, so correction and
                // recommend events from any depth surface through the top-level control's public
                // events. Only the settings assigned below are passed on; others, such as
                // IsPaperEdit and IsStaticsExpand, keep their defaults in the child.
                var questionFrame = new QuestionDetailControl();
                questionFrame.Name = "ChildQuestionDetailCtrl";
                questionFrame.OnCorrectButtonEvent -= BtnRankSubmit_OnClick;
                questionFrame.OnCorrectButtonEvent += BtnRankSubmit_OnClick;
                questionFrame.OnClickCorrectButtonEvent -= CorrectButtonCtrl_OnClickCorrectButtonEvent;
                questionFrame.OnClickCorrectButtonEvent += CorrectButtonCtrl_OnClickCorrectButtonEvent;
                questionFrame.OnBtnRecommendEvent += aiBtnRecommend_Click;
                questionFrame.QuestionScene = QuestionScene;
                questionFrame.QuestionContext = QuestionContext;
                questionFrame.IsQueryQuestion = IsQueryQuestion;
                questionFrame.IsShowTypeLevelAndScore = IsShowTypeLevelAndScore;
                questionFrame.CorrectButtonVisibility = CorrectButtonVisibility;
                questionFrame.QsFontSize = QsFontSize;
                questionFrame.IsChildSequenceDisplay=IsChildSequenceDisplay;
                questionFrame.IsHideMasktScoreCtrl = IsHideMasktScoreCtrl;
               
                questionFrame.Margin = new Thickness(43, 0, 0, 0);
                questionFrame.IsChild = true;
                questionFrame.ChildNumb = num + 1;
                // Tag holds the parent question, which BtnCreateTopic_OnClick uses as
                // ParentQuestion. ChildNumb is the 1-based position. Each child builds itself on
                // its own Loaded.
                questionFrame.DataContext = childQuestion;
                questionFrame.Tag = question;
                questionFrame.CanCreateTopic = CanCreateTopic;
                questionFrame.ShowClassStatics = ShowClassStatics;
                questionFrame.StaticsTag = StaticsTag;
                questionFrame.EvaluateTag = EvaluateTag;
                questionFrame.ShowEvaluate = ShowEvaluate;
                Grid.SetRow(questionFrame, num * 2);
                stackPanel.Children.Add(questionFrame);

                if (num + 1 < childQuestionFullList.Count) //如果是最后一个子题就不创建了
                {
                    //创建子题分隔符
                    var childQuestionSplitCtrl = new Rectangle();
                    childQuestionSplitCtrl.Margin = new Thickness(10, 20, 0, 10);
					var stroke =new DoubleCollection();
					stroke.Add(3);
					stroke.Add(4);
					childQuestionSplitCtrl.StrokeDashArray = stroke;
			        childQuestionSplitCtrl.Stroke = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DADEE1"));
			        childQuestionSplitCtrl.SnapsToDevicePixels = true;
                    childQuestionSplitCtrl.Height = 1;
                    Grid.SetRow(childQuestionSplitCtrl, num * 2 + 1);
                    stackPanel.Children.Add(childQuestionSplitCtrl);
				}
                
                num++;
                // Set after the child has been added, once num reaches the child count, so only
                // the final child is marked.
                if (num == childQuestionFullList.Count)
                {
                    questionFrame.IsChildLast = true;
                }
            }
        }
        /// <summary>
        /// Shows a blank question's marking settings as two disabled radio buttons and is skipped
        /// on the answer sheet. The Auto row is added before the type check, so a non-blank
        /// question leaves an empty, zero-height row and RowIndex does not advance.
        /// </summary>
        public void CreateSingleAnswerControl(Question question)
        {
            if (QuestionScene == QuestionDetailStyleEnum.TestPaperAnwerSheetStudent)
			{	
				return;
			}
            var row = new RowDefinition();
            row.Height = GridLength.Auto;
            GdQuestionCtl.RowDefinitions.Add(row);
            if (question.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion))
            {
                return;
            }
            //正确答案
            var correctAnswer = new AiRadioButton();
            correctAnswer.FontSize = QsFontSize;
            correctAnswer.HorizontalAlignment = HorizontalAlignment.Left;
            correctAnswer.Content = GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SingleAnswer;
            correctAnswer.Margin = new Thickness(-4, 10, 0, 10);
            // The first button is checked when isautomark is anything but "0"; the second below is
            // checked when sequenceRelated is "0". Both are disabled, so they only display the
            // stored values.
            correctAnswer.IsChecked = (question.isautomark != "0");
            correctAnswer.IsEnabled = false;

            //不限制答案顺序
            var restrictionAnswer = new AiRadioButton();
            restrictionAnswer.FontSize = QsFontSize;
            restrictionAnswer.HorizontalAlignment = HorizontalAlignment.Left;
            restrictionAnswer.Content = "不限制答案顺序";
            restrictionAnswer.Margin = new Thickness(10, 10, 0, 10);
            restrictionAnswer.IsChecked = (question.sequenceRelated == "0");
            restrictionAnswer.IsEnabled = false;

            //用stack承载两个radiobutton
            var stackPanel = new StackPanel();
            stackPanel.Orientation = Orientation.Horizontal;
            stackPanel.HorizontalAlignment = HorizontalAlignment.Left;

            stackPanel.Children.Add(correctAnswer);
            stackPanel.Children.Add(restrictionAnswer);

            Grid.SetRow(stackPanel, RowIndex);
            Grid.SetColumnSpan(stackPanel, 2);
            GdQuestionCtl.Children.Add(stackPanel);
            RowIndex++;
        }

        /// <summary>
        /// Adds the score text and a result icon to the Auto column of the item grid. Returns
        /// without change when markResult is empty or the question is a blank question.
        /// </summary>
        public void CreateMarkResultControl(Question question, Grid gdItem)
        {
            if (string.IsNullOrEmpty(question.markResult) || question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion))
            {
                return;
            }

            // The icon defaults to IconQuestionWrong. For types "1", "2", "3", "5", "8" and "9",
            // markResult "2" selects IconQuestionRight and "3" selects IconRightAndWrong; other
            // types keep the default.
            var markResultType = "IconQuestionWrong";
            switch (QuestionScene)
            {
                case QuestionDetailStyleEnum.PaperTeacherBackSide:
                case QuestionDetailStyleEnum.PaperTeacherMarkQuestion:
                case QuestionDetailStyleEnum.QuestionQueryTeacherBackside:
                case QuestionDetailStyleEnum.ThemeManage:
                    switch (question.typelevel)
                    {
                        case "1":
                        case "2":
                        case "3":
                        case "5":
                        case "8":
                        case "9":
                            if (question.markResult == "2")
                            {
                                markResultType = "IconQuestionRight";
                            }
                            if (question.markResult == "3")
                            {
                                markResultType = "IconRightAndWrong";
                            }
                            break;
                    }
                    break;
            }
            // An existing panel named stkResultCtrl is removed first, so a second call on the same
            // grid replaces the result instead of adding another. If several exist, only the last
            // one found is removed.
            StackPanel staplePanel = null;
            foreach (var item in gdItem.Children)
            {
                if (item is StackPanel)
                {
                    if ((item as StackPanel).Name == "stkResultCtrl")
                    {
                        staplePanel = (item as StackPanel);
                    }
                }
            }
            if (staplePanel != null)
            {
                gdItem.Children.Remove(staplePanel);
            }
                      

            var stackPanel = new StackPanel();
            stackPanel.Name = "stkResultCtrl";
            stackPanel.Orientation = Orientation.Horizontal;
            stackPanel.HorizontalAlignment = HorizontalAlignment.Right;

            if (!IsHideMasktScoreCtrl)
            {
                // Traced: with Score empty and defaultscore "5", the text reads "得分：0分/5分" and the
                // model's Score is then set to "0". When IsHideMasktScoreCtrl is true, the text is
                // skipped and Score stays unchanged.
                var result = new AiTextBlock()
                {
                    FontSize = QsFontSize,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Text = string.Format("得分：{0}分/{1}分", string.IsNullOrEmpty(question.Score) ? "0" : question.Score, question.defaultscore),
                    Margin = new Thickness(0, 0, 20, 0),
                };

                var fromString = ColorConverter.ConvertFromString("#ca6333");
                if (fromString != null) result.Foreground = new SolidColorBrush((Color)fromString);
                if (string.IsNullOrEmpty(question.Score))
                {
                    question.Score = "0";
                }
                stackPanel.Children.Add(result);
            }


            // The icon is green only for IconQuestionRight; the wrong and partly-right icons are
            // orange-red.
            var imgResult = new Path
            {
                Data = Application.Current.TryFindResource(markResultType) as Geometry,
                Height = 50,
                Width = 50,
                Name = "ImgWrongOrRight",
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(0, 0, 10, 0),
                SnapsToDevicePixels = true,
                Stretch = Stretch.None,
                Fill = new SolidColorBrush(Equals(markResultType, "IconQuestionRight") ? Color.FromRgb(116, 204, 102) : Color.FromRgb(250, 87, 29))
            };

            stackPanel.Children.Add(imgResult);
            Grid.SetRow(stackPanel, 0);
            Grid.SetColumn(stackPanel, 1);
            gdItem.Children.Add(stackPanel);
        }

       /// <summary>
        /// 对是否答题选择题批改做Visibility处理
        /// </summary>
        /// <param name="question"></param>
       private void SetCorrectButtonVisibility(Question question)
        {
            // Copies this control's CorrectButtonVisibility onto the question only for blank
            // questions with isautomark "0", subjective questions and group questions. Other
            // questions keep the value they already carry, which the recommend button then reads.
            if ((question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion) && question.isautomark == "0")||question.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.Subjective)|| question.typelevel==EnumUtils.EnumToString(QuestionTypeLevelEnum.group))
            {
                    question.CorrectButtonVisibility = CorrectButtonVisibility;

            }
        }

       /// <summary>
        /// aiBtnAnwer-显示与收起 解析、答案
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void aiBtnAnswer_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the question's answer-and-analysis visibility, and the bound border follows
            // it. Collapsed becomes Visible, and any other value becomes Collapsed.
            var btn = sender as AiCheckBox;
            if (btn == null) return;
            var question = btn.DataContext as Question;
            if (question == null) return;

            question.AnswerAndAnalysisCtrlVisibility = question.AnswerAndAnalysisCtrlVisibility == Visibility.Collapsed ? Visibility.Visible : Visibility.Collapsed;

            if (question.AnswerAndAnalysisCtrlVisibility == Visibility.Visible)
            {
                // Finds the toggle's grid by the name GdAnswerAndAnalysisCtrl, then looks inside
                // it for a border named BdAnswerAndAnalysis. The border is created only when none
                // is found, so later expands reuse the first one.
                var gd = VisualTreeUtils.GetParentObject<Grid>(btn, "GdAnswerAndAnalysisCtrl");
                if (gd == null)
                {
                    return;
                }
                var bd = VisualTreeUtils.GetChildObject<Border>(gd, "BdAnswerAndAnalysis");
                if (bd == null)
                {
                    CreateAnswerAndAnalsisCtrl(gd, question);
                }
            }

            // A usage record with resource type "6" and the question id is submitted on every
            // click, whether the box opens or closes.
            var recordService = BusinessLaunchCommonFactory.GetInstance().GetRecordCommonService();
            var data = recordService.GetReq(RecordCommonType.RESOURCE_OPERATE_REC);
            data.useRecordList[0].resourceId = question.questionid;
            data.useRecordList[0].resourceType = "6";
            recordService.SubmitRecordCommon(RecordCommonType.RESOURCE_OPERATE_REC, data);

            //当子题显示命令发生改变时，调用父容器进行相关处理操作
            var childQsCtrl = VisualTreeUtils.GetParentObject<QuestionDetailControl>(btn);
            // The parent's data is touched only when the enclosing control is a child; a top-level
            // toggle stops here.
            if (childQsCtrl == null) return;
		    if (childQsCtrl.IsChild)
            {
	            SetChildQuestionAnswerAndAnalysisCtrlVisibility(childQsCtrl, question.AnswerAndAnalysisCtrlVisibility);
            }
        }
        /// <summary>
        /// 当子题显示命令发生改变时，给父类的qsDetail赋值
        /// </summary>
        public void SetChildQuestionAnswerAndAnalysisCtrlVisibility(QuestionDetailControl childQsCtrl, Visibility visibility)
        {
            // Finds the parent control through the visual tree with the name filter
            // "GdQuestionCtrl". It then sets the visibility on the first child entry whose childid
            // equals the child's questionid. Missing data at any step ends the call silently.
            var childQsDetail = childQsCtrl.DataContext as Question;
            if (childQsDetail == null) return;

            var fhost = VisualTreeUtils.GetParentObject<QuestionDetailControl>(childQsCtrl, "GdQuestionCtrl");
            if (fhost == null) return;
            var fQsDetail = fhost.DataContext as Question;
            if (fQsDetail == null) return;
            if (fQsDetail.childquestionlist !=null && fQsDetail.childquestionlist.Count>0)
            {
                var childsOfParent = fQsDetail.childquestionlist.Where(o => o.childid == childQsDetail.questionid).ToList();
                if (childsOfParent.Any())
                {
                    childsOfParent[0].AnswerAndAnalysisCtrlVisibility = visibility;
                }
            }
        }

        /// <summary>
        /// 编辑按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
	    public event RoutedEventHandler OnAiBtnEdit;

        /// <summary>
        /// This and the handlers below forward a click to a public event with the original sender
        /// and arguments, and do nothing when there are no subscribers. The subscriber decides what
        /// the action does.
        /// </summary>
        private void aiBtnEdit_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnAiBtnEdit != null)
                this.OnAiBtnEdit(sender, e);
        }

        /// <summary>
        /// 替换题按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public event RoutedEventHandler OnAiBtnReplaceQuestion;

        /// <summary>
        /// Raised only by the replace button in the paper-edit branch.
        /// </summary>
        private void aiBtnReplaceQuestion_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnAiBtnReplaceQuestion != null)
                this.OnAiBtnReplaceQuestion(sender, e);
        }

        /// <summary>
        /// 上移按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public event RoutedEventHandler OnAiBtnMoveUp;
        /// <summary>
        /// Raised by the move-up button in the paper-edit branch.
        /// </summary>
        void aiBtnMoveUp_Click(object sender, RoutedEventArgs e)
        {
	        if (this.OnAiBtnMoveUp!= null)
                this.OnAiBtnMoveUp(sender, e);
        }
        /// <summary>
        /// 下移按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public event RoutedEventHandler OnAiBtnMoveDown;
        /// <summary>
        /// Raised by the move-down button in the paper-edit branch.
        /// </summary>
        void aiBtnMoveDown_Click(object sender, RoutedEventArgs e)
        {
	        if (this.OnAiBtnMoveDown!= null)
                this.OnAiBtnMoveDown(sender, e);
        }
        /// <summary>
        /// 删除按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public event RoutedEventHandler OnAiBtnDelete;
        /// <summary>
        /// Raised by the delete button, which is built only for the question's creator on the query
        /// page.
        /// </summary>
        void aiBtnDelete_Click(object sender, RoutedEventArgs e)
        {
	        if (this.OnAiBtnDelete!= null)
                this.OnAiBtnDelete(sender, e);
	        }
        /// <summary>
        /// 选择Button的单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public event RoutedEventHandler OnAiBtnSelect;

        /// <summary>
        /// Raised by the select buttons of both the query branch and the paper-edit branch; the
        /// sender is the AiButton itself.
        /// </summary>
        void aiBtnSelect_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnAiBtnSelect != null)
                this.OnAiBtnSelect(sender, e);
        }

        /// <summary>
        /// 提交Button的单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public event RoutedEventHandler OnAiBtnRankSubmit;
        /// <summary>
        /// Raised by the OK button inside the reorder popup; the sender is that button, not the
        /// popup.
        /// </summary>
        void aiBtnRankSubmit_Click(object sender, RoutedEventArgs e)
		{
		if (this.OnAiBtnRankSubmit!= null)
			this.OnAiBtnRankSubmit(sender, e);
		}
        /// <summary>
        /// 批改按钮单击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public event RoutedEventHandler OnCorrectButtonEvent;
        /// <summary>
        /// Receives OnCorrectButtonEvent from CorrectButtonControl instances and from nested child
        /// controls, so subscribers of the top-level control see corrections from every level.
        /// </summary>
        void BtnRankSubmit_OnClick( object sender, RoutedEventArgs e)
        {
        if (this.OnCorrectButtonEvent!= null)
            this.OnCorrectButtonEvent(sender, e); 
        }

        public event RoutedEventHandler OnClickCorrectButtonEvent;
        /// <summary>
        /// Forwards the correction-click event in the same way, also chained through nested
        /// children.
        /// </summary>
        void CorrectButtonCtrl_OnClickCorrectButtonEvent(object sender, RoutedEventArgs e)
        {
            if (this.OnClickCorrectButtonEvent != null)
                this.OnClickCorrectButtonEvent(sender, e);
        }
        public event RoutedEventHandler OnBtnRecommendEvent;
        /// <summary>
        /// Raised by recommend buttons in this control and, through CreateChildQuestionControl, by
        /// those in its children.
        /// </summary>
        private void aiBtnRecommend_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnBtnRecommendEvent != null)
                this.OnBtnRecommendEvent(sender, e);
        }

        /// <summary>
        /// Opens the create-topic view for the question held in the clicked button's Tag. It needs
        /// the BationalAccount environment, the Preview teach model and a StudentResultParam in
        /// StaticsTag, and returns silently otherwise.
        /// </summary>
        private void BtnCreateTopic_OnClick(object sender, RoutedEventArgs e)
        {
            var btn = sender as AiButton;
            if (btn == null) return;
            var parentQuestion = btn.Tag as Question;
            if (parentQuestion == null ||
                ContextService.AddInDataCtx.Environment != ResourceEnvironment.BationalAccount
                || ContextService.AddInDataCtx.TeachModel != TeachModel.Preview)
            {
                return;
            }

            var parameter = StaticsTag as StudentResultParam;
            if (parameter == null)
            {
                return;
            }
            
            // In a child control the parent question comes from this control's Tag, set by
            // CreateChildQuestionControl; in a top-level control ParentQuestion is null. The class
            // and publish ids come from the statistics parameter.
            var createTopicParam = new CreateTopicParam
            {
                ParentQuestion = IsChild ? Tag as Question : null,
                QuestionDetail = parentQuestion,
                ClassId = parameter.ClassId, 
                PublishId = parameter.PublishId
            };

            var resourceMetaType = new ResourceMetaType
            {
                TypeHot = HotType.PaperCreateTopic,
                ShowType = ResourceShowType.PaperCreateTopic,
                UageEnvironment = ResourceEnvironment.BationalAccount,
            };
            // The view is loaded through the teach-center service with the PaperCreateTopic hot
            // type and show type.
            CoreFactory.GetInstance().GetServiceFactory<ITeachCenterService>().LoadMedia(resourceMetaType,
                createTopicParam, ResourceJoint.TeachingResource, ResourceLevel.TecoClass);

        }
    }
}
