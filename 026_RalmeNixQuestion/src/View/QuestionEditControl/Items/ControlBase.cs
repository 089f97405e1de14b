/*
 * Builds the editing form for one question as a two-column WPF grid, with labels on the left and
 * editors on the right, and moves the question's data between that form and its save format. Init
 * needs QuestionInfo to be set first. It then calls the virtual Create* builders in a fixed order;
 * they append row definitions and place controls at the shared RowIndex counter, and most of them
 * advance it, so an override must keep that counter in step. Saving runs through
 * FormatQuestionDataToSave or ChangeQuestionData, which call the SetAnswer, SetItems and
 * conversion hooks, and UpLoadQuestionFile sends embedded images and attached files to the server.
 * Child questions shown inside a ComplexBox can be moved up or down, which reorders both the
 * panel's children and the ComplexBox's list of controls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using AddinService.Enum;
using AddinService.Enum.Question;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.HtmlService;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.CommonUIControl.QuestionControl;
using RalmeNix.CommonUIControl.QuestionControl.ConnectionLine;
using RalmeNix.CommonUIControl.QuestionControl.Controls;
using RalmeNix.CommonUIControl.QuestionControl.Core;
using RalmeNix.CommonUIControl.QuestionControl.QuestionInfo;
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using RalmeNix.GlobalLanguage;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Game.getGameTemplate;
using RalmeNix.JsonModel.Other;
using RalmeNix.JsonModel.Question;
using RalmeNix.JsonModel.Question.QuestionManager;
using RalmeNix.JsonModel.Question.QuestionManager.AddQuestion;
using MelroRex.LaunchUtils;
using RalmeNix.Question.Converter;
using RalmeNix.Question.Language;
using RalmeNix.Question.ResourceConvert;
using RalmeNix.Question.View.QuestionEditControl.ItemControl;
using RalmeNix.UIResources.Controls;
using RalmeNix.UIResources.Enums;
using LanguageFactory = RalmeNix.GlobalLanguage.LanguageFactory;
using QuestionLanguageFactory = RalmeNix.Question.Language.LanguageFactory;
using Questionlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Questionlist;
using Itemlist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Itemlist;
using Filelist = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.Filelist;
using NoteFileList = RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq.NoteFileList;
using QuestionRule = RalmeNix.JsonModel.Game.getGameTemplate.GetGameTemplateRsp.QuestionRule;
using DictInfo = RalmeNix.JsonModel.Other.GetDictItemList.DictInfo;

namespace RalmeNix.Question.View.QuestionEditControl.Items
{
    /// <summary>
    /// 题型控制基类
    /// </summary>
    public class ControlBase : Grid
    {
        #region 事件
        /// <summary>
        /// 修改分数事件处理程序
        /// </summary>
        public event RoutedEventHandler OnScoreChanged;

        /// <summary>
        /// 修改题型事件处理程序
        /// </summary>
        public static readonly RoutedEvent TypeLevelIdChangedEvent =
            EventManager.RegisterRoutedEvent("TypeLevelIdChanged", RoutingStrategy.Bubble,
                typeof(SelectionChangedEventHandler), typeof(ControlBase));

        #endregion

        #region 属性

        /// <summary>
        /// 大题难度级别
        /// </summary>
        private static ObservableCollection<ComboBoxItemcs> _questionDegreeList;
        /// <summary>
        /// 大题难度级别
        /// </summary>
        public static ObservableCollection<ComboBoxItemcs> QuestionDegreeList
        {
            // The list is created on first read and shared by every instance, because the field is
            // static. The constructor fills it from the dictionary service only while it is still
            // empty.
            get { return _questionDegreeList ?? (_questionDegreeList = new ObservableCollection<ComboBoxItemcs>()); }
            // Replacing the list affects only controls built afterwards. CreateQuestionTypeLevel
            // assigns the list to each difficulty combo box's ItemsSource directly, so combo boxes
            // built earlier keep the old collection.
            set { _questionDegreeList = value; }
        }
        /// <summary>
        /// 控件行索引
        /// </summary>
        protected int RowIndex;

        /// <summary>
        /// 修改之前的操作
        /// </summary>
        public Action BeforeSave { get; set; }

        /// <summary>
        /// 游戏添加的问题，值为true。
        /// </summary>
        public bool IsGameAddQusetion = false;

        /// <summary>
        /// 用户修改数据标识
        /// </summary>
        public bool UserModify = false;

        /// <summary>
        /// 删除图标
        /// </summary>
        public Image imgdel;
        /// <summary>
        /// Holds the single-answer check box created by CreateAutoMark. It stays null until that
        /// builder runs, which only happens for the multi-blank type or in subclasses that call it.
        /// </summary>
        System.Windows.Controls.CheckBox cbx;

        /// <summary>
        /// 默认分数
        /// </summary>
        public virtual string DefaultScore
        {
            // AddNewEntity and UpdateQuestionInfo copy this value into QuestionInfo.defaultscore,
            // so a subclass that overrides it sets the starting score of every new question of its
            // type.
            get { return "0"; }
        }

        /// <summary>
        /// 是否可选赋分，阅读理解时显示
        /// </summary>
        public virtual bool ShowAutoMark
        {
            // The base value is false. Subclasses override it to report that automatic marking is
            // offered.
            get { return false; }
        }
        /// <summary>
        /// 每一个题目的最大选项，
        /// </summary>
        public virtual int MaxItems
        {
            // AddItems creates exactly this many empty options. With the base value of 4, a fresh
            // question gets options with sequence numbers "0" to "3".
            get { return 4; }
        }
        /// <summary>
        /// 选项的标题
        /// </summary>
        public virtual string ItemTitle
        {
            // Used as the text of the option label in CreateItems, and with a colon appended as
            // the label of the auto-mark row in CreateAutoMark.
            get { return LanguageFactory.LanguageKeys.GlobalLanguage_Item; }
        }

        /// <summary>
        /// 是否增加MaxItems个选线
        /// </summary>
        public virtual bool IsAddItems
        {
            get { return true; }
        }

        /// <summary>
        /// 分屏时，媒体文件信息
        /// </summary>
        public NoteFileInfo MediaNoteFileList { get; set; }

        /// <summary>
        /// 分屏时，标题文件信息
        /// </summary>
        public TitleFileInfo MediaTitleFileList { get; set; }

        /// <summary>
        /// 标题的音频文件
        /// </summary>
        private VoiceTitleFileInfo VoiceTitleFileInfo { get; set; }

        /// <summary>
        /// 是否有子问题
        /// </summary>
        public virtual bool HasChild
        {
            // When true, the default-score box is disabled, AddItems is skipped by AddNewEntity
            // and UpdateQuestionInfo, and both save paths call FormatChildQuestionDataToSave.
            get { return false; }
        }

        /// <summary>
        /// 题型级别ID
        /// </summary>
        public virtual string Text { get; set; }

        /// <summary>
        /// 是否是子问题
        /// </summary>
        public bool IsChild { get; set; }

        /// <summary>
        /// 添加问题，记录当前问题类型序号
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 问题实例
        /// </summary>
        public Questionlist QuestionInfo { get; set; }

        /// <summary>
        /// 规则
        /// </summary>
        public List<QuestionRule> QuestionRuleList = new List<QuestionRule>();

        /// <summary>
        /// 类型
        /// </summary>
        public QuestionType QsType = QuestionType.edit;

        /// <summary>
        /// 选项集合，每种小题型使用ItemList动态生成内容
        /// </summary>
        public ObservableCollection<ItemModel> ItemList { get; set; }

        /// <summary>
        /// 分数文本框控件
        /// </summary>
        public TextBox ScoreBox { get; set; }

        /// <summary>
        /// 是否显示分析控件
        /// </summary>
        public bool IsShowDescription = true;

        #endregion

        #region 构造函数

        /// <summary>
        /// 题型控制内部基类构造方法
        /// </summary>
        public ControlBase()
        {
            // Only the first instance, or any instance that finds the shared list still empty,
            // queries the dictionary. If the dictionary holds no matching entries, the list stays
            // empty and each later constructor repeats the query.
            if (CollectionUtils.IsEmpty(QuestionDegreeList))
            {

                // Takes every dictionary entry of the difficulty type and materialises it into an
                // array, so the emptiness check below runs on a fixed snapshot.
                var dictList = BusinessLaunchCommonFactory.GetInstance().GetDictionaryConstValueService().GetAllDictionary().Where(o => o.dictTypeId == "QUESTION_DEGREE").ToArray();
                if (CollectionUtils.IsNotEmpty(dictList))
                {
                    foreach (DictInfo dictInfo in dictList)
                    {
                        // Each entry pairs the dictionary name with its value. The difficulty
                        // combo box later shows the Text member and writes the Value member into
                        // the degree binding.
                        QuestionDegreeList.Add(new ComboBoxItemcs(dictInfo.dictName, dictInfo.dictValue));
                    }
                }
            }
            // A 28-pixel margin on the left and right frames the whole form, and every row added
            // by the builders inherits it.
            Margin = new Thickness(28, 0, 28, 0);
            //增加二列
            var col1 = new ColumnDefinition();
            //增加第一行的WIDTH
            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() ==
                LanguageType.en_US)
            {
                // Under en_US the label column is 90 pixels wide, and under any other language it
                // is 70 pixels. Many negative margins set in the builders below differ by language
                // to match this width.
                col1.Width = new GridLength(90, GridUnitType.Pixel);//第一行
            }
            else
            {
                col1.Width = new GridLength(70, GridUnitType.Pixel);//第一行
            }

            // The label column is column 0. Every builder places its labels there and its editors
            // in column 1.
            ColumnDefinitions.Add(col1);

            var col2 = new ColumnDefinition();
            // This is the only star-sized column of the outer grid, so it takes all the width left
            // after the label column. The factor 600 therefore has no effect on its own.
            col2.Width = new GridLength(600, GridUnitType.Star);//第一行
            ColumnDefinitions.Add(col2);


        }
        #endregion

        #region 初始化
        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            // QuestionInfo must be assigned before Init, for example through AddNewEntity. Every
            // builder below reads it and would otherwise fail partway through.
            if (QuestionInfo == null)
                throw new Exception(QuestionLanguageFactory.LanguageKeys.msg_Note1);
            //默认难度设为5
            if (string.IsNullOrEmpty(QuestionInfo.degree))
            {
                // Gives the difficulty combo box's two-way binding to degree a starting value, so
                // a new question does not begin with an empty difficulty.
                QuestionInfo.degree = "5";
            }
            // The builders run in this order because each appends its rows to RowDefinitions and
            // uses RowIndex as left by the previous one. Reordering these calls would place
            // controls in rows sized for other content.
            CreateQuestionTypeLevel();
            CreateTop();
            CreateTitleHead();
            CreateTitleContent();
            CreateFileList();
            // There are three cases here. Types other than the two listening types get the
            // ordinary title attachment list, ListeningRepeat gets the voice title file control,
            // and ListeningQuestion gets neither at this point.
            if (QuestionInfo.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.ListeningRepeat)
                && QuestionInfo.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.ListeningQuestion)
                )
            {
                CreateTitleFileList();
            }
            else if (
                QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.ListeningRepeat)
                )
            {
                CreateVoiceTitleFile();
            }
            // ListeningRepeat questions get no option area. Every other type gets one through
            // CreateItems.
            if (QuestionInfo != null && QuestionInfo.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.ListeningRepeat))
                CreateItems();
            // The analysis section comes last. Its final attachment row is placed without
            // advancing RowIndex, so nothing built after it would have a free row of its own.
            CreateDescription();
            //不加这个几行代码,UI显示总出现问题，
            //添加这个代码是因为在动态添加控件时,总是过去添加的内容没有被渲染
            UpdateLayout();
        }

        #endregion

        #region  生成小题型
        #region 创建题型级别
        /// <summary>
        /// 创建题型级别
        /// </summary>
        public virtual void CreateQuestionTypeLevel()
        {
            // One auto-height row of the outer grid holds the whole header, which is built as a
            // nested grid.
            RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            // The nested header grid has columns in a 1:70 star ratio. At a width of 710 pixels,
            // that gives about 10 pixels and 700 pixels. Its three auto rows hold the header strip
            // (row 0), the knowledge picker outside edit mode (row 1) and the type-level error tip
            // (row 2).
            var stkQuestionTypeLevel = new Grid();
            stkQuestionTypeLevel.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            stkQuestionTypeLevel.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(70, GridUnitType.Star) });

            stkQuestionTypeLevel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            stkQuestionTypeLevel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });
            stkQuestionTypeLevel.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0, GridUnitType.Auto) });

            var spQuestionType = new StackPanel { Margin = new Thickness(0, 0, 0, 0), Orientation = Orientation.Horizontal };
            var lblQuestionType = new TextBlock
            {
                Background = null,
                Text = LanguageFactory.GetStringByKey("GlobalLanguage_QuestionType"),
                FontWeight = FontWeights.Bold,
                FontFamily = new FontFamily("Microsoft YaHei,微软雅黑"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
            };
            // Top-level questions get a 3-pixel indent on the type label. The en_US check below
            // runs afterwards and replaces it with 1 pixel for both child and top-level questions.
            if (!IsChild)
            {
                lblQuestionType.Margin = new Thickness(3, 0, 0, 0);
            }

            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
            {
                lblQuestionType.Margin = new Thickness(1, 0, 0, 0);
            }

            spQuestionType.Children.Add(lblQuestionType);
            // The type-level combo box shows each entry's Text member and exchanges its Value
            // member through the bindings below. Bindings with no explicit source resolve against
            // the DataContext this grid inherits.
            var cbxQuestionType = new AiComboBox
            {
                Name = "CmbQuestionTypeLevel",
                Width = 120,
                Height = 24,
                SelectedValuePath = "Value",
                DisplayMemberPath = "Text",
                IsTabStop = false
            };
            // Writes the chosen value back to typelevellabelid and follows changes made to it from
            // the bound object.
            var bindingTypelevel = new Binding("typelevellabelid")
            {
                Mode = BindingMode.TwoWay
            };
            cbxQuestionType.SetBinding(Selector.SelectedValueProperty, bindingTypelevel);
            // The selected item is also bound two-way, so the bound object sees both the value and
            // the whole selected entry.
            var bindingSelectCmbBoxItem = new Binding("SelectCmbBoxItem")
            {
                Mode = BindingMode.TwoWay
            };
            cbxQuestionType.SetBinding(Selector.SelectedItemProperty, bindingSelectCmbBoxItem);
            var bindingQuestionTypeLevel = new Binding("QuestionTypeLevelList")
            {
                Mode = BindingMode.TwoWay
            };
            // The choices come from the bound object's QuestionTypeLevelList rather than from this
            // class.
            cbxQuestionType.SetBinding(ItemsControl.ItemsSourceProperty, bindingQuestionTypeLevel);





            // Sets a 9-pixel gap after the type label. The en_US branch below narrows it to 5
            // pixels.
            cbxQuestionType.Margin = new Thickness(9, 0, 0, 0);

            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() ==
                LanguageType.en_US)
            {
                cbxQuestionType.Margin = new Thickness(5, 0, 0, 0);
            }

            // A ShortAnswer without child questions gets a fresh MaxItems option set whenever the
            // type level changes. The change is then raised as the bubbling TypeLevelIdChanged
            // routed event so that parent containers can rebuild the question.
            cbxQuestionType.SelectionChanged += (sender, args) =>
            {
                if (!HasChild && this is ShortAnswer)
                {
                    AddItems();
                }
                // The new arguments carry the combo box's own removed and added items, but they
                // are tagged with TypeLevelIdChangedEvent so that handlers attached through
                // TypeLevelIdChanged receive them. RaiseEvent starts the event at this grid.
                var eArg = new SelectionChangedEventArgs(TypeLevelIdChangedEvent, args.RemovedItems, args.AddedItems);
                RaiseEvent(eArg);
            };
            spQuestionType.Children.Add(cbxQuestionType);

            #region 英文提示信息
            // A small callout next to the type combo box. Its visibility is driven entirely by the
            // multi-binding set further down.
            var spEnglishTip = new StackPanel { Orientation = Orientation.Horizontal, };
            // The three points form a left-pointing triangle 4 pixels wide, with its tip at (0,13)
            // and its base from y=9 to y=17. Its fill matches the border's background, so the
            // triangle and the border read as one speech-bubble shape.
            Polygon pol = new Polygon
            {
                StrokeThickness = 0,
                Points = new PointCollection
                {
                    new Point(0, 13),
                    new Point(4, 17),
                    new Point(4, 9)
                },
                Margin = new Thickness(4, 0, 0, 0),
                Fill = new SolidColorBrush(Color.FromRgb(255, 244, 205)),
            };
            spEnglishTip.Children.Add(pol);
            var brdEnglishCompositionTip = new Border
            {
                Background = new SolidColorBrush(Color.FromRgb(255, 244, 205)),
                Height = 24,
                CornerRadius = new CornerRadius(2),
            };
            // The tip text comes from the language keys. It is bold and centred with 10 pixels of
            // padding on each side inside the 24-pixel-high border.
            brdEnglishCompositionTip.Child = new TextBlock
            {
                FontSize = 12,
                Name = "tbAutoMarkTip",
                Foreground = new SolidColorBrush(Color.FromRgb(202, 99, 51)),
                Text = QuestionLanguageFactory.LanguageKeys.Question_EnglishCompositionTip,
                FontWeight = FontWeights.Bold,
                FontFamily = new FontFamily("Microsoft YaHei,微软雅黑"),
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center,
                Margin = new Thickness(10, 0, 10, 0)
            };
            // The converter receives typelevellabelid and IsEnglish, in the order the bindings are
            // added below, and returns the tip's visibility. Changing either source property
            // re-evaluates it.
            var multibinding = new MultiBinding()
            {
                Converter = new LevelLabelIdToVisibilityConverter(),
            };
            //添加绑定
            multibinding.Bindings.Add(new Binding("typelevellabelid")
            {
                Mode = BindingMode.OneWay,
                NotifyOnSourceUpdated = true
            });
            multibinding.Bindings.Add(new Binding("IsEnglish")
            {
                Mode = BindingMode.OneWay,
                NotifyOnSourceUpdated = true
            });
            // The visibility binding sits on the whole tip panel, so the triangle and the text
            // show and hide together.
            spEnglishTip.SetBinding(VisibilityProperty, multibinding);
            spEnglishTip.Children.Add(brdEnglishCompositionTip);
            spQuestionType.Children.Add(spEnglishTip);
            #endregion


            #region 默认分值
            // The score section groups the score label, the default-score box, the unit label and,
            // for child questions, the move and delete icons.
            var spScore = new StackPanel
            {
                Margin = new Thickness(0, 0, 0, 0),
                Orientation = Orientation.Horizontal
            };
            

            // This label is named TbScore, and the difficulty label created later has the same
            // name. Both are built in code and never looked up by that name here.
            var lblScore = new TextBlock
            {
                Background = null,
                Margin = new Thickness(20, 0, 0, 0),
                Name = "TbScore",
                Text = QuestionLanguageFactory.LanguageKeys.Question_Score,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                FontWeight = FontWeights.Bold,
                FontFamily = new FontFamily("Microsoft YaHei,微软雅黑"),
            };

            spScore.Children.Add(lblScore);
            //文本框外发光效果
            var scoreEffect = new TextEffect
            {
                PositionStart = 0,
                PositionCount = Int32.MaxValue,
            };
            // MinWidth 40 overrides Width 20, so the box is 40 pixels wide. The text "3" is
            // replaced as soon as the defaultscore binding below takes effect, and MaxLength keeps
            // the input to 5 characters.
            var txtDefaultScore = new AiTextBox()
            {
                Name = "myDefaultScore",
                Background = null,
                Width = 20,
                Text = "3",
                MinWidth = 40,
                MaxLength = 5,
                VerticalContentAlignment = VerticalAlignment.Center,
                TextAlignment = TextAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
            };
            // ColorConverter returns an object, so a null check guards the cast to Color before
            // the brush is built.
            object scoreBrush = ColorConverter.ConvertFromString("#CA6333");
            if (scoreBrush != null)
                txtDefaultScore.Foreground = new SolidColorBrush((Color)scoreBrush);

            // ScoreBox keeps this box so that txt_LostFocus and ScoreChanged can read its text and
            // pass it as the event sender.
            ScoreBox = txtDefaultScore;
            //默认情况下禁用输入法
            InputMethod.SetIsInputMethodEnabled(txtDefaultScore, false);
            // The binding is two-way on defaultscore. For TextBox.Text the default update trigger
            // is LostFocus, so the source changes when focus leaves the box, which is the same
            // moment txt_LostFocus validates it.
            var bind = new Binding("defaultscore")
            {
                Mode = BindingMode.TwoWay
            };
            txtDefaultScore.SetBinding(TextBox.TextProperty, bind);
            spScore.Children.Add(txtDefaultScore);

            // A question with children has its score fixed, so the box is disabled and no
            // validation or modification handlers are attached.
            if (HasChild)
                txtDefaultScore.IsEnabled = false;
            else
            {
                // LostFocus validates the entered score and notifies a parent, and KeyDown marks
                // the question as modified by the user.
                txtDefaultScore.LostFocus += txt_LostFocus;
                txtDefaultScore.KeyDown += txt_KeyDown;
            }


            // The unit label after the score box. It has a 30-pixel minimum width, so it holds its
            // space even when its text is empty.
            var lblOne = new TextBlock
            {
                Background = null,
                MinWidth = 30,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Left,
                FontWeight = FontWeights.Bold,
                FontFamily = new FontFamily("Microsoft YaHei,微软雅黑"),
                TextEffects = new TextEffectCollection() { scoreEffect }

            };
            // Under en_US no unit text is set, so the label stays blank.
            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() != LanguageType.en_US)
            {
                lblOne.Text = LanguageFactory.LanguageKeys.GlobalLanguage_Score;
            }

            spScore.Children.Add(lblOne);

            // Only child questions get the move-up and move-down arrows and the delete icon,
            // because moving works within the parent's list of child controls.
            if (IsChild)
            {
                // The same colour is used for both arrow icons. A null result leaves their default
                // fill.
                var color = ColorConverter.ConvertFromString("#1887bf"); //蓝色色字体

                var upPath = new Path
                {
                    Name = "PathUp",
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    SnapsToDevicePixels = true,
                    Width = 14,
                    Height = 14,
                    Data = Application.Current.TryFindResource("iconUP") as Geometry
                };
                if (color != null)
                    upPath.Fill = new SolidColorBrush((Color)color);
                // Removing the handler before adding it guarantees a single subscription. On a
                // newly created Path the removal does nothing.
                upPath.MouseUp -= pathUp_MouseUp;
                upPath.MouseUp += pathUp_MouseUp;
                // The up arrow is added to the score panel right after the unit label, so the
                // arrows sit on the same line as the score.
                spScore.Children.Add(upPath);
                // The down arrow uses the iconDown geometry and has an 8-pixel left gap that
                // separates it from the up arrow.
                var downPath = new Path
                {
                    Name = "PathUp",
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    SnapsToDevicePixels = true,
                    Data = Application.Current.TryFindResource("iconDown") as Geometry,
                    Width = 14,
                    Height = 14,
                    Margin = new Thickness(8, 0, 0, 0)

                };

                if (color != null)
                    downPath.Fill = new SolidColorBrush((Color)color);
                // The same remove-then-add pattern is used here, with the handler that moves the
                // question one place down.
                downPath.MouseUp -= pathDowmn_MouseUp;
                downPath.MouseUp += pathDowmn_MouseUp;
                spScore.Children.Add(downPath);



                // The delete icon is exposed through the public imgdel field. This class attaches
                // no handler to it.
                imgdel = new Image
                {
                    Margin = new Thickness(8, 0, 0, 0),
                    Width = 16,
                    ToolTip = QuestionLanguageFactory.LanguageKeys.msg_DelQuestion,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Height = 14,
                    Source = new BitmapImage(new Uri("/RalmeNix.Question;component/Themes/Image/Default/QuestionCenter/delete.png",
                        UriKind.RelativeOrAbsolute)),
                };
                spScore.Children.Add(imgdel);
            }
            spQuestionType.Children.Add(spScore);
            // Difficulty and knowledge are set only on top-level questions, so child questions get
            // neither section.
            if (!IsChild)
            {


                // The difficulty section is a horizontal panel with a 20-pixel gap before it,
                // holding a label and a combo box.
                var stpDificult = new StackPanel
                {
                    Margin = new Thickness(20, 0, 0, 0),
                    Orientation = Orientation.Horizontal
                };

                var lblDificult = new TextBlock
                {
                    Background = null,
                    Margin = new Thickness(0),
                    Name = "TbScore",
                    Text = LanguageFactory.GetStringByKey("GlobalLanguage_Difficult"),
                    FontWeight = FontWeights.Bold,
                    FontFamily = new FontFamily("Microsoft YaHei,微软雅黑"),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                stpDificult.Children.Add(lblDificult);

                // The combo box takes the shared static difficulty list directly as ItemsSource,
                // not through a binding. It shows Text and stores Value.
                var cbxDifficultType = new AiComboBox
                {
                    Name = "CmbQuestionDegree",
                    Width = 80,
                    Height = 24,
                    SelectedValuePath = "Value",
                    DisplayMemberPath = "Text",
                    ItemsSource = QuestionDegreeList,
                    IsTabStop = false
                };
                // The chosen difficulty value is written two-way to degree. Init's default of "5"
                // is the starting value when the question has none.
                var bindingDegree = new Binding("degree")
                {
                    Mode = BindingMode.TwoWay
                };
                cbxDifficultType.SetBinding(Selector.SelectedValueProperty, bindingDegree);
                cbxDifficultType.Margin = new Thickness(9, 0, 0, 0);

                // Under en_US the gap before the difficulty combo box shrinks from 9 to 5 pixels,
                // matching the type combo box.
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() ==
                    LanguageType.en_US)
                {
                    cbxDifficultType.Margin = new Thickness(5, 0, 0, 0);
                }

                stpDificult.Children.Add(cbxDifficultType);
                spQuestionType.Children.Add(stpDificult);
            }

            //知识点
            if (!IsChild)
            {
                var spKnowledge = new StackPanel
                {
                    Margin = new Thickness(20, 0, 0, 0),
                    Orientation = Orientation.Horizontal,
                    ToolTip = ""
                };

                // Reads the optional app-config setting. When it equals the string "1", a red
                // asterisk before the knowledge label marks knowledge as required. Any other
                // value, or a missing one, shows no asterisk.
                if (
                    Equals(
                        BusinessFactory.GetInstance()
                            .GetAppConfigService()
                            .GetAppConfigOptionalValue(ConfigKeyEnum.KnowledgeIsMustSettings, false), "1"))
                {
                    //增加红色
                    var linetb = new AiTextBlock
                    {
                        Background = null,
                        Margin = new Thickness(0),
                        Text = "* ",
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Left,
                        Foreground = new SolidColorBrush(Colors.Red)
                    };
                    spKnowledge.Children.Add(linetb);
                }

                // The knowledge caption. The selected names follow in a separate text block bound
                // to knowledgelist.
                var lblKnowledge = new AiTextBlock
                {
                    Background = null,
                    Margin = new Thickness(0),
                    Name = "TbKnowledge",
                    Text = LanguageFactory.GetStringByKey("CommonUIControl_Knowledge"),
                    FontWeight = FontWeights.Bold,
                    FontFamily = new FontFamily("Microsoft YaHei,微软雅黑"),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                spKnowledge.Children.Add(lblKnowledge);

                //知识点名称
                var lblSelectkf = new AiTextBlock
                {
                    Background = null,
                    Margin = new Thickness(0),
                    Name = "TbSelectKnowledge",
                    FontFamily = new FontFamily("Microsoft YaHei,微软雅黑"),
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                // The same converter turns knowledgelist into text for display with parameter "0",
                // and into the panel's tooltip with parameter "1" further down.
                var knowledgeTextBinding = new Binding("knowledgelist")
                {
                    Mode = BindingMode.OneWay,
                    NotifyOnSourceUpdated = true,
                    Converter = new KnowledgeListToStringConverter(),
                    ConverterParameter = "0"
                };
                lblSelectkf.SetBinding(TextBlock.TextProperty, knowledgeTextBinding);
                spKnowledge.Children.Add(lblSelectkf);

                //选择按钮
                var btnSelectKf = new AiButton
                {
                    Name = "BtnSelectKnowledge",
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(10, 0, 0, 0),
                    Width = 16,
                    MinWidth = 16,
                    Height = 16,
                    MinHeight = 16,
                    Style = TryFindResource("P_ButtonSmallPath") as Style,
                    PathData = Application.Current.TryFindResource("IconPaperEdit") as Geometry,
                    PathColor = new SolidColorBrush(Color.FromRgb(67, 171, 255)),
                    ToolTip = LanguageFactory.GetStringByKey("GlobalLanguage_SelectKnowledge"),
                    IsTabStop = false
                };
                // Opens the knowledge picker. Its result replaces QuestionInfo.knowledgelist, and
                // the two bindings on knowledgelist then refresh the text and the tooltip.
                btnSelectKf.Click += BtnSelectKnowledgeOnClick;
                spKnowledge.Children.Add(btnSelectKf);

                // The tooltip on the whole knowledge panel uses parameter "1", so it can show a
                // different form of the list than the inline text.
                var knowledgeToolTipBinding = new Binding("knowledgelist")
                {
                    Mode = BindingMode.OneWay,
                    NotifyOnSourceUpdated = true,
                    Converter = new KnowledgeListToStringConverter(),
                    ConverterParameter = "1"
                };
                // This binding replaces the empty tooltip given to the panel when it was created.
                spKnowledge.SetBinding(ToolTipProperty, knowledgeToolTipBinding);


                // In edit mode the knowledge picker sits inline in the header strip. In any other
                // mode it moves to row 1 of the header grid with an 18-pixel top gap.
                if (QsType == QuestionType.edit)
                {
                    spQuestionType.Children.Add(spKnowledge);
                }
                else
                {
                    Grid.SetRow(spKnowledge, 1);
                    spKnowledge.Margin = new Thickness(0, 18, 0, 8);
                    stkQuestionTypeLevel.Children.Add(spKnowledge);
                }
            }
            #endregion


            // The header strip goes into column 0 of the header grid, which is the narrow 1-star
            // column. It is not confined to that column's width; the content still lays out at its
            // own width.
            Grid.SetColumn(spQuestionType, 0);
            stkQuestionTypeLevel.Children.Add(spQuestionType);

            //错误题型提示
            var tbErrTips = new TextBlock()
            {
                FontSize = 12,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Margin = new Thickness(5, 8, 0, 8)
            };
            // The error tip uses its own text colour. A null conversion result leaves the default
            // foreground.
            var colorTips = ColorConverter.ConvertFromString("#CB6232");
            if (colorTips != null)
                tbErrTips.Foreground = new SolidColorBrush((Color)colorTips);
            // Text and visibility both come from TypeLevelEmptyToolTipContent. The converter hides
            // the tip according to that content, so the tip appears only when the bound object
            // supplies a message.
            var tipBinding = new Binding("TypeLevelEmptyToolTipContent");
            tbErrTips.SetBinding(TextBlock.TextProperty, tipBinding);

            var tipBindingVisibility = new Binding("TypeLevelEmptyToolTipContent");
            tipBindingVisibility.Converter = new TypeLevelEmptyToolTipVisibilityConvert();
            tbErrTips.SetBinding(VisibilityProperty, tipBindingVisibility);

            // The tip spans both header columns in row 2, below the strip and the row 1 knowledge
            // picker.
            Grid.SetColumn(tbErrTips, 0);
            Grid.SetColumnSpan(tbErrTips, 2);
            Grid.SetRow(tbErrTips, 2);
            stkQuestionTypeLevel.Children.Add(tbErrTips);

            //处理一下Grid
            Grid.SetColumnSpan(stkQuestionTypeLevel, 2);
            // The whole header grid occupies one row of the outer grid, spanning both columns.
            // RowIndex is advanced right after so that the next builder starts on a new row.
            Grid.SetRow(stkQuestionTypeLevel, RowIndex);
            Grid.SetColumn(stkQuestionTypeLevel, 0);
            Children.Add(stkQuestionTypeLevel);
            RowIndex++;//每T创建一个,RowIndex增加1


        }
        #endregion

        private void BtnSelectKnowledgeOnClick(object sender, RoutedEventArgs routedEventArgs)
        {
            try
            {
                // The picker is scoped to the question's subject and is pre-filled with the
                // current knowledge points, so the user edits the existing selection rather than
                // starting empty.
                var control = new SelectKnownledge(QuestionInfo.subjectid);
                var knowledgellist = new List<MyKnownledge>();
                // Each existing entry is copied into the picker's own item type as a name and id
                // pair.
                if (CollectionUtils.IsNotEmpty(QuestionInfo.knowledgelist))
                {
                    knowledgellist.AddRange(QuestionInfo.knowledgelist.Select(item => new MyKnownledge(item.knowledgeName, item.knowledgeId)));
                }
                control.Knownledgelist = knowledgellist;
                control.Width = 750;
                control.Height = 550;
                // BSave and the picker's lists are read as soon as Show returns, so the outcome
                // depends on the state the picker leaves when Show hands back control.
                AiPopupWin.Show(Window.GetWindow(this), control, LanguageFactory.LanguageKeys.GlobalLanguage_SelectKnowledge, ModelStatus.Null, true, false, false, false, false, true, false);
                // If the picker was not saved, the question keeps its knowledge list unchanged.
                if (!control.BSave) { return; }
                // When names and at least one id came back, the list is rebuilt from the picker's
                // Knownledgelist, not from StrIDs. For example, two chosen points produce a new
                // collection of two Knowledgelist entries with their names and ids.
                if (!string.IsNullOrEmpty(control.StrNames) && control.StrIDs != null && control.StrIDs.Count > 0)
                {
                    if (CollectionUtils.IsNotEmpty(QuestionInfo.knowledgelist))
                    {
                        // The old collection is emptied before it is replaced, so anything still
                        // holding that instance sees it as empty too.
                        QuestionInfo.knowledgelist.Clear();
                    }
                    ObservableCollection<Knowledgelist> tempcol = new ObservableCollection<Knowledgelist>();
                    foreach (var item in control.Knownledgelist)
                    {
                        tempcol.Add(new Knowledgelist()
                        {
                            knowledgeName = item.Name,
                            knowledgeId = item.ID
                        });
                    }

                    // Assigns a new collection instead of filling the old one. The knowledgelist
                    // bindings then pick up the replacement.
                    QuestionInfo.knowledgelist = tempcol;
                }
                else if (CollectionUtils.IsNotEmpty(QuestionInfo.knowledgelist))
                {
                    // Saving with nothing chosen clears the list and sets it to null. If it was
                    // already null or empty, nothing changes.
                    QuestionInfo.knowledgelist.Clear();
                    QuestionInfo.knowledgelist = null;
                }
            }
            catch (Exception ex)
            {
                // Any failure while building or reading the picker is logged with its stack trace,
                // and the user sees a message asking for a restart to reload knowledge data.
                Log.Write(Log.LogType.Info, "知识点文件丢失", "堆栈信息：" + ex, "");
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("CommonUIControl_RestartToGetKnowledge"), MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Error, ShowModes.DropShow);
            }
        }

        /// <summary>
        /// 创建顶部
        /// </summary>
        public virtual void CreateTop()
        {
        }

        void txt_KeyDown(object sender, KeyEventArgs e)
        {
            // Any key press in the score box counts as a user change, including keys that do not
            // alter the text.
            UserModify = true;
        }

        /// <summary>
        /// 创建是否是自动标准答案
        /// </summary>
        public virtual void CreateAutoMark()
        {
            // The auto-mark section takes a fixed 40-pixel row, so it does not grow with its
            // content.
            var rowAutoMark = new RowDefinition();
            rowAutoMark.Height = new GridLength(40, GridUnitType.Pixel);
            RowDefinitions.Add(rowAutoMark);

            //是否允许自动标准答案


            var lblIsAutoMark = new Label();
            // The caption is the option title with a colon appended, placed in the label column of
            // the current row.
            lblIsAutoMark.Name = "LblIsAutoMark";

            lblIsAutoMark.VerticalContentAlignment = VerticalAlignment.Top;
            lblIsAutoMark.Margin = new Thickness(-3, 0, 0, 0);
            lblIsAutoMark.FontWeight = FontWeights.Bold;
            lblIsAutoMark.FontFamily = new FontFamily("Microsoft YaHei,微软雅黑");
            lblIsAutoMark.Content = ItemTitle + "：";
            lblIsAutoMark.Background = null;
            lblIsAutoMark.VerticalAlignment = VerticalAlignment.Center;
            lblIsAutoMark.HorizontalAlignment = HorizontalAlignment.Left;
            // The label and the check boxes share the current RowIndex. RowIndex is advanced only
            // once, after both are placed.
            Grid.SetRow(lblIsAutoMark, RowIndex);
            Grid.SetColumn(lblIsAutoMark, 0);
            Children.Add(lblIsAutoMark);


            var stkAnswer = new StackPanel();
            stkAnswer.Orientation = Orientation.Horizontal;


            // The first check box is kept in the cbx field. Its negative left margin of 20 pixels
            // pulls it toward the label column.
            cbx = new AiCheckBox
            {
                Content = LanguageFactory.LanguageKeys.GlobalLanguage_SingleAnswer,
                Margin = new Thickness(-20, 0, 0, 0),
                Name = "CkbOnlyOneAnswer",
                IsTabStop = false,
            };
            // AutoMarkConverter translates between the stored isautomark value and the check
            // state, in both directions.
            var binding = new Binding("isautomark")
            {
                Converter = new AutoMarkConverter(),
                Mode = BindingMode.TwoWay
            };
            cbx.SetBinding(ToggleButton.IsCheckedProperty, binding);
            stkAnswer.Children.Add(cbx);



            // The second check box binds sequenceRelated through LimitAnswerOrderConvert. Its
            // tooltip explains how answers are matched.
            var cbx2 = new AiCheckBox
            {
                Content = LanguageFactory.GetStringByKey("Question_OrderNotRestrictAnswer"),
                ToolTip = LanguageFactory.GetStringByKey("GlobalLanguage_AnswerfCorrectMatch"),
                Margin = new Thickness(20, 0, 0, 0),
                Name = "CkbSeqRelate",
                IsTabStop = false,
            };
            var binding2 = new Binding("sequenceRelated")
            {
                Converter = new LimitAnswerOrderConvert(),
                Mode = BindingMode.TwoWay
            };
            cbx2.SetBinding(ToggleButton.IsCheckedProperty, binding2);
            stkAnswer.Children.Add(cbx2);

            // Both check boxes sit in one horizontal panel in the editor column of the same row as
            // the caption.
            Grid.SetRow(stkAnswer, RowIndex);
            Grid.SetColumn(stkAnswer, 1);
            Children.Add(stkAnswer);
            RowIndex++;
            // This runs after SetBinding, so this value, not the one first read from isautomark,
            // is what the box shows when the builder returns.
            cbx.IsChecked = false;
        }

        /// <summary>
        /// 创建题目附件
        /// </summary>
        public virtual void CreateFileList()
        {
        }

        /// <summary>
        /// 创建题目标题
        /// </summary>
        public virtual void CreateTitleHead()
        {
            // Only top-level questions get the 25-pixel separator row above the title. Child
            // questions start the title row directly after the header.
            if (!IsChild)
            {
                var rowLine = new RowDefinition();
                rowLine.Height = new GridLength(25, GridUnitType.Pixel);
                var borderLine = new Border();
                // The 1-pixel top edge, drawn with Height 1, forms the separator line. The
                // 10-pixel bottom margin keeps it clear of the title below.
                borderLine.BorderThickness = new Thickness(3, 1, 0, 0);
                borderLine.Margin = new Thickness(0, 0, 0, 10);
                borderLine.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DADEE1"));
                borderLine.SnapsToDevicePixels = true;
                borderLine.Height = 1;
                // The separator row is added and used at the current RowIndex, spanning both
                // columns, and RowIndex then moves on to the title row.
                RowDefinitions.Add(rowLine);
                Children.Add(borderLine);
                Grid.SetRow(borderLine, RowIndex);
                Grid.SetColumn(borderLine, 0);
                Grid.SetColumnSpan(borderLine, 2);
                RowIndex++;
            }
            // The title label is placed at RowIndex but RowIndex is not advanced here.
            // CreateTitleContent puts the editor in column 1 of this same row and then advances
            // it, so the two builders must run in this order.
            var rowTitle = new RowDefinition();
            rowTitle.Height = new GridLength(160, GridUnitType.Star);
            RowDefinitions.Add(rowTitle);
            var lblTitle = new Label();
            lblTitle.Content = QuestionLanguageFactory.LanguageKeys.msg_Title;
            lblTitle.FontWeight = FontWeights.Bold;
            lblTitle.FontFamily = new FontFamily("Microsoft YaHei,微软雅黑");
            // The label's fixed height of 40 pixels and top alignment keep the caption level with
            // the first line of the editor.
            lblTitle.Height = 40;
            lblTitle.Background = null;
            lblTitle.VerticalAlignment = VerticalAlignment.Top;
            lblTitle.HorizontalAlignment = HorizontalAlignment.Left;
            lblTitle.Margin = new Thickness(-5, 0, 1, 0);
            Children.Add(lblTitle);
            Grid.SetRow(lblTitle, RowIndex);
            Grid.SetColumn(lblTitle, 0);
        }

        /// <summary>
        /// 创建题目内容
        /// </summary>
        public virtual void CreateTitleContent()
        {
            // The title editor's negative left margin, which is larger under en_US, pulls it into
            // the space left by the label column.
            var rtbTitle = new RichTextEditor
            {
                Name = "editTitle",
                Margin = new Thickness(-20, 5, 0, 5)
            };

            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
            {
                rtbTitle.Margin = new Thickness(-43, 5, 0, 5);
            }

            // The title is limited to 5000 characters. The popup text and validation flag are
            // passed to the inner rich text box.
            rtbTitle.mainRTB.MaxLength = 5000;
            rtbTitle.mainRTB.PopupBoxContent = QuestionLanguageFactory.LanguageKeys.msg_Note2;
            rtbTitle.mainRTB.Validation = true;
            // The editor is bound to the title property of QuestionInfo, so edits land in
            // QuestionInfo.title as XAML content.
            rtbTitle.SetBind("title", QuestionInfo);
            rtbTitle.IsVoiceQuestion = false;
            // Voice-question mode is switched on only for the literal type level "9". Every other
            // type leaves it off.
            if (QuestionInfo != null && QuestionInfo.typelevel == "9")
            {
                rtbTitle.IsVoiceQuestion = true;
            }
            // The editor goes in column 1 of the row the title label started, and RowIndex then
            // moves past that shared row.
            Grid.SetRow(rtbTitle, RowIndex);
            Grid.SetColumn(rtbTitle, 1);
            Children.Add(rtbTitle);
            RowIndex++;
        }

        /// <summary>
        /// 创建题目选项
        /// </summary>
        public virtual void CreateItems()
        {
            // Top-level questions get a 21-pixel separator row before the options. Child questions
            // go straight to the option rows.
            if (!IsChild)
            {
                var rowLine = new RowDefinition();
                rowLine.Height = new GridLength(21, GridUnitType.Pixel);
                RowDefinitions.Add(rowLine);
                var borderLine = new Border();
                borderLine.BorderThickness = new Thickness(0, 1, 0, 0);
                borderLine.Margin = new Thickness(0, 10, 0, 10);
                borderLine.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DADEE1"));
                borderLine.SnapsToDevicePixels = true;
                borderLine.Height = 1;
                Children.Add(borderLine);
                Grid.SetRow(borderLine, RowIndex);
                Grid.SetColumn(borderLine, 0);
                Grid.SetColumnSpan(borderLine, 2);
                RowIndex++;
            }

            var lblItem = new Label();
            lblItem.Name = "LblItem";
            // The option label is created for every type but is styled and added to the grid only
            // for types other than judge, multi-blank, blank and essay. For those four types it
            // stays detached.
            if (QuestionInfo.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion) &&
                QuestionInfo.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.MultiBlank) &&
                QuestionInfo.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion) &&
                QuestionInfo.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.EssayQuestion))
            {
                lblItem.VerticalContentAlignment = VerticalAlignment.Top;
                lblItem.Margin = new Thickness(-2, 0, 0, 0);
                lblItem.FontWeight = FontWeights.Bold;
                lblItem.FontFamily = new FontFamily("Microsoft YaHei,微软雅黑");
                lblItem.Content = ItemTitle.Length > 0 ? ItemTitle : "";
                lblItem.Background = null;
                lblItem.VerticalAlignment = VerticalAlignment.Center;

                // The label is left-aligned for single and multiple choice and right-aligned for
                // the other styled types.
                if (QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) ||
                    QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion) ||
                    QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion)
                    )
                {
                    lblItem.HorizontalAlignment = HorizontalAlignment.Left;
                }
                else
                {
                    lblItem.HorizontalAlignment = HorizontalAlignment.Right;
                }
                Children.Add(lblItem);


                // The label takes the current RowIndex without advancing it. The language radios
                // or the option container added below share or follow that row.
                Grid.SetRow(lblItem, RowIndex);
                Grid.SetColumn(lblItem, 0);

            }
            // Multi-blank questions get the auto-mark row before the option rows. It uses and
            // advances RowIndex on its own.
            if (QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultiBlank))
            {
                CreateAutoMark();
            }
            // This only adds row definitions. Choice and judge types get a 26-star row plus a
            // 100-star row, and other types a single 100-star row.
            CreateItemRow();
            // For single and multiple choice, the label text becomes the option-type caption and
            // the numbering radios fill the current row. That pushes the container onto the next
            // row, the 100-star one.
            if (
                QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) ||
                QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion)
                )
            {
                lblItem.Content = LanguageFactory.GetStringByKey("GlobalLanguage_OptionTypes");
                if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
                {
                    lblItem.Margin = new Thickness(-5, 0, 0, 0);
                }
                CreateItemLanguage();
            }
            // Judge questions have no numbering radios, so RowIndex skips the 26-star row reserved
            // for them. With RowIndex at 5, row 5 stays empty and the container goes to row 6.
            if (QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion))
            {
                RowIndex = RowIndex + 1;
            }

            // The factory in CreateItemContainer is always given a collection, even for a question
            // that has no options yet.
            if (ItemList == null) ItemList = new ObservableCollection<ItemModel>();
            CreateItemContainer();
        }

        /// <summary>
        /// 创建题目选项容器
        /// </summary>
        public virtual void CreateItemContainer()
        {
            // The factory picks the option control from the type level and shares ItemList, the
            // rules and this control with it, so edits in the container change ItemList directly.
            var container = ItemFactory.CreateItem(QuestionInfo.typelevel, ItemList, QuestionRuleList, this);
            // BeforeSave is kept only for the short answer, whose box has just set it. It is cleared
            // for every other type, so FormatQuestionDataToSave does not run a hook left over from
            // a previous container.
            if (QuestionInfo.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.ShortAnswerQuestion))
            {
                BeforeSave = null;
            }

            // The container takes the row left by CreateItems, which is the 100-star row for
            // choice and judge types.
            Grid.SetRow(container, RowIndex);

            // Choice, judge, blank and the literal type level "4" get a full-width container
            // starting in column 0, with a 20-pixel top gap. Every other type stays in the editor
            // column.
            if (QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) ||
                QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion) ||
                QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion) ||
                QuestionInfo.typelevel == "4" ||
                QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion))
            {
                container.Margin = new Thickness(0, 20, 0, 0);
                Grid.SetColumnSpan(container, 2);
                Grid.SetColumn(container, 0);
            }
            else
            {
                Grid.SetColumn(container, 1);
            }

            // RowIndex is advanced after the container, so the analysis section starts on the next
            // row.
            Children.Add(container);
            RowIndex++; //每T创建一个,RowIndex增加1
        }

        /// <summary>
        /// 选项
        /// </summary>
        public void CreateItemLanguage()
        {
            // A new GUID as the group name makes these three radios a group of their own.
            // Selecting one does not clear the numbering radios of other question editors in the
            // same window.
            var groupName = Guid.NewGuid().ToString();
            var stkItemLanguage = new StackPanel();
            stkItemLanguage.HorizontalAlignment = HorizontalAlignment.Left;

            stkItemLanguage.VerticalAlignment = VerticalAlignment.Center;
            stkItemLanguage.Orientation = Orientation.Horizontal;
            stkItemLanguage.Margin = new Thickness(-10, 0, 0, 0);
            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
            {
                stkItemLanguage.Margin = new Thickness(0, 0, 0, 0);
            }
            stkItemLanguage.Name = "stkItemLanguage";

            // The Tag values "0", "1" and "2" are what rabBtnAbcd_Click switches on. They line up
            // with the item Type numbers used by GetItemIndex.
            var abcd = new AiRadioButton
            {
                Margin = new Thickness(5, 0, 5, 0),
                GroupName = groupName,
                Content = LanguageFactory.GetStringByKey("GlobalLanguage_Character"),
                Tag = "0",
                Name = "radAbcd",
                IsTabStop = false
            };
            // Each radio's check state is bound two-way to its own boolean flag on the bound
            // object. The click handler also sets these flags on QuestionInfo directly.
            SetRadioButtonBind("rowlableAbcd", abcd);
            abcd.Click += rabBtnAbcd_Click;
            stkItemLanguage.Children.Add(abcd);

            var int123 = new AiRadioButton
            {
                Margin = new Thickness(5, 0, 5, 0),
                GroupName = groupName,
                Content = LanguageFactory.GetStringByKey("GlobalLanguage_Numeral"),
                Tag = "1",
                Name = "radNumeral",
                IsTabStop = false
            };
            SetRadioButtonBind("rowlableNumeral", int123);
            int123.Click += rabBtnAbcd_Click;
            stkItemLanguage.Children.Add(int123);

            var iii = new AiRadioButton
            {
                Margin = new Thickness(5, 0, 0, 0),
                GroupName = groupName,
                Content = QuestionLanguageFactory.LanguageKeys.obj_RomanNumeral,
                Tag = "2",
                Name = "radRomanNumeral",
                IsTabStop = false
            };
            SetRadioButtonBind("rowlableRomanNumeral", iii);
            iii.Click += rabBtnAbcd_Click;
            stkItemLanguage.Children.Add(iii);

            // The radios fill the editor column of the current row, beside the option label, and
            // then RowIndex advances.
            Children.Add(stkItemLanguage);
            Grid.SetRow(stkItemLanguage, RowIndex);
            Grid.SetColumn(stkItemLanguage, 1);
            RowIndex++;
        }

        //单选多选选项类型
        void SetRadioButtonBind(string key, RadioButton radBtn)
        {
            // The binding is two-way with a LostFocus trigger, and NotifyOnSourceUpdated lets
            // listeners react when a flag is written back.
            var myBinding = new Binding(key);
            myBinding.UpdateSourceTrigger = UpdateSourceTrigger.LostFocus;
            myBinding.Mode = BindingMode.TwoWay;
            myBinding.NotifyOnSourceUpdated = true;
            radBtn.SetBinding(ToggleButton.IsCheckedProperty, myBinding);
        }

        void rabBtnAbcd_Click(object sender, RoutedEventArgs e)
        {
            // Clicks from anything other than a RadioButton, or before ItemList exists, are
            // ignored.
            var radio = sender as RadioButton;
            if (radio == null || ItemList == null)
                return;
            // Letters, numerals and Roman numerals map to rowlable "1", "2" and "3", which is one
            // more than the Type number. UpdateQuestionItem reads rowlable back with the same
            // mapping.
            switch (radio.Tag.ToString())
            {
                case "0":
                    // The options are renumbered before the flags change. The three booleans are
                    // set so that exactly one is true.
                    UpdateItemLanguageType(0);
                    QuestionInfo.rowlableAbcd = true;
                    QuestionInfo.rowlableNumeral = false;
                    QuestionInfo.rowlableRomanNumeral = false;
                    QuestionInfo.rowlable = "1";
                    break;
                case "1":
                    UpdateItemLanguageType(1);
                    QuestionInfo.rowlableAbcd = false;
                    QuestionInfo.rowlableNumeral = true;
                    QuestionInfo.rowlableRomanNumeral = false;
                    QuestionInfo.rowlable = "2";
                    break;
                case "2":
                    UpdateItemLanguageType(2);
                    QuestionInfo.rowlableAbcd = false;
                    QuestionInfo.rowlableNumeral = false;
                    QuestionInfo.rowlableRomanNumeral = true;
                    QuestionInfo.rowlable = "3";
                    break;
            }
        }

        /// <summary>
        /// 编辑状态下 点选题库，题目类型全部变成该类型的情况下 选项类型ABCD
        /// </summary>
        /// <param name="Languagetype"></param>
        void UpdateItemLanguageType(int Languagetype)
        {
            if (ItemList == null)
                return;

            // Each item's position is read using its current Type before the new Type is written.
            // Reversing these two lines would parse the old Index with the new numbering.
            foreach (var item in ItemList)
            {
                // For example, an item with Type 1 and Index "3" yields position 2, and then gets
                // Index "2" and the new Type.
                var index = GetItemIndex(item).ToString(CultureInfo.InvariantCulture);
                item.Type = Languagetype;
                item.Index = index;
            }
        }
        /// <summary>
        /// 获取ItemModel 中从属选项序列号
        /// item.innerAbcd 转成对应的类型           
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public int GetItemIndex(ItemModel item)
        {
            // Converts an item's Index text into a zero-based position according to its numbering
            // Type. Any Type other than 0, 1 or 2 gives 0.
            int result = 0;
            switch (item.Type)
            {
                case 0:
                    // Type 0 parses Index as an Abcd member. Enum.Parse also accepts a numeric
                    // string and throws on an unknown name or a null Index.
                    result = (int)Enum.Parse(typeof(Abcd), item.Index);
                    break;
                case 1:
                    // Type 1 treats Index as a one-based numeral, so "1" gives 0. Convert.ToInt32
                    // turns a null string into 0, so a null Index gives -1, and text that is not a
                    // number throws.
                    result = Convert.ToInt32(item.Index) - 1;
                    break;
                case 2:
                    // Type 2 parses Index as a RomanNumeral member, with the same Enum.Parse rules
                    // as Type 0.
                    result = (int)Enum.Parse(typeof(RomanNumeral), item.Index);
                    break;
            }
            return result;
        }

        /// <summary>
        /// 创建题目内容行
        /// </summary>
        public void CreateItemRow()
        {
            // Choice and judge types reserve two rows: a 26-star row for the numbering radios and
            // a 100-star row for the options. Other types reserve only the options row.
            if (QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) ||
                QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion) ||
                QuestionInfo.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion))
            {
                var rowItemLanguage = new RowDefinition();
                rowItemLanguage.Height = new GridLength(26, GridUnitType.Star);
                RowDefinitions.Add(rowItemLanguage);
                var rowItem = new RowDefinition();
                rowItem.Height = new GridLength(100, GridUnitType.Star);
                RowDefinitions.Add(rowItem);
            }
            else
            {
                var rowItem = new RowDefinition();
                rowItem.Height = new GridLength(100, GridUnitType.Star);
                RowDefinitions.Add(rowItem);
            }
        }

        /// <summary>
        /// 创建解析
        /// </summary>
        public virtual void CreateDescription()
        {
            // With IsShowDescription false the whole analysis section is skipped, and no rows are
            // added.
            if (!IsShowDescription) return;
            // A 24-pixel separator row spans both columns, and RowIndex then moves to the analysis
            // row.
            var rowLine = new RowDefinition();
            rowLine.Height = new GridLength(24, GridUnitType.Pixel);
            RowDefinitions.Add(rowLine);

            var borderLine = new Border();

            borderLine.BorderThickness = new Thickness(0, 1, 0, 0);
            borderLine.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DADEE1"));
            borderLine.SnapsToDevicePixels = true;
            borderLine.Height = 1;
            borderLine.Margin = new Thickness(0, 10, 0, 10);
            Children.Add(borderLine);
            Grid.SetRow(borderLine, RowIndex);
            Grid.SetColumn(borderLine, 0);
            Grid.SetColumnSpan(borderLine, 2);
            RowIndex++;

            // The analysis label and its editor share this 160-star row. RowIndex advances once,
            // after both are placed.
            var rowAnalyse = new RowDefinition();
            rowAnalyse.Height = new GridLength(160, GridUnitType.Star);
            RowDefinitions.Add(rowAnalyse);
            var lblNote = new Label();
            lblNote.Name = "LblNote";
            lblNote.Content = QuestionLanguageFactory.LanguageKeys.msg_Analyse;
            lblNote.FontWeight = FontWeights.Bold;
            lblNote.FontFamily = new FontFamily("Microsoft YaHei,微软雅黑");
            lblNote.Background = null;
            lblNote.Margin = new Thickness(-1, -2, 0, 0);

            lblNote.VerticalAlignment = VerticalAlignment.Top;
            lblNote.HorizontalAlignment = HorizontalAlignment.Left;
            Children.Add(lblNote);
            Grid.SetRow(lblNote, RowIndex);
            Grid.SetColumn(lblNote, 0);


            var rtbAnalysis = new RichTextEditor { Name = "RichEditNode", };
            // The analysis editor is bound to QuestionInfo.note, so edits land there as XAML.
            rtbAnalysis.SetBind("note", QuestionInfo);

            // Under en_US the label shifts 4 pixels left and the editor gets a 10-pixel right
            // margin. Otherwise both keep smaller offsets.
            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
            {
                lblNote.Margin = new Thickness(-4, -2, 0, 0);
                rtbAnalysis.Margin = new Thickness(-22, 0, 10, 0);
            }
            else
            {
                lblNote.Margin = new Thickness(-1, -2, 0, 0);
                rtbAnalysis.Margin = new Thickness(-20, 0, 0, 0);
            }

            Grid.SetRow(rtbAnalysis, RowIndex);
            Grid.SetColumn(rtbAnalysis, 1);
            Children.Add(rtbAnalysis);
            RowIndex++;

            // The attachment row has a default height of one star. It is the last row this builder
            // adds.
            var rowAnalysisFile = new RowDefinition();
            RowDefinitions.Add(rowAnalysisFile);

            // NoteFileInfo shows the analysis attachments. Its preview button is wired so that
            // playback elsewhere in the view stops first.
            var finfo = new NoteFileInfo();
            finfo.Name = "NoteFileInfoCtrl";
            finfo.OnBtnPreviewVideoOrAudio += finfo_OnBtnPreviewVideoOrAudio;
            finfo.VerticalAlignment = VerticalAlignment.Center;

            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
            {
                finfo.Margin = new Thickness(19, 0, 0, 0);
            }

            // MediaNoteFileList is the control that UpLoadNoteFile later asks to upload these
            // files.
            MediaNoteFileList = finfo;
            // The list is created when missing, so the control always receives a collection. That
            // collection itself, not the question, becomes the control's DataContext.
            if (QuestionInfo.noteFileList == null)
                QuestionInfo.noteFileList = new ObservableCollection<NoteFileList>();
            finfo.DataContext = QuestionInfo.noteFileList;

            // This row is placed at RowIndex without advancing it, so the analysis attachments are
            // always the last row filled.
            Grid.SetRow(finfo, RowIndex);
            Grid.SetColumnSpan(finfo, 2);
            Grid.SetColumn(finfo, 0);
            Children.Add(finfo);
        }

        /// <summary>
        /// 题目音频或视频预览的时候，题目解析和题目选项里面的媒体播放控制器增加关闭功能
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void finfo_OnBtnPreviewVideoOrAudio(object sender, MouseButtonEventArgs e)
        {
            // Only a click on an Image counts as a preview. Any other sender, or a missing parent
            // scroll view named myScroll, ends the handler.
            var imgButton = sender as Image;
            if (imgButton == null)
            {
                return;
            }
            var myScroll = VisualTreeUtils.GetParentObject<iScrollView>(imgButton, "myScroll");
            if (myScroll == null)
            {
                return;
            }
            // Stops every player under the scroll view, not just those of this question.
            ClosePlayVideoOrAudio(myScroll);
        }

        /// <summary>
        /// 题目解析和题目选项里面的音频提示文件媒体播放控制器
        /// </summary>
        /// <param name="myScroll">试卷滚动视图控件</param>
        public void ClosePlayVideoOrAudio(iScrollView myScroll)
        {
            // Each FilesInfo descendant named fileInfo is told to close its audio. A null list
            // from the lookup is skipped.
            List<FilesInfo> list = VisualTreeUtils.GetChildObjects<FilesInfo>(myScroll, "fileInfo");
            if (list != null)
            {
                foreach (var item in list)
                {
                    item.CloseAudio();
                }
            }
            // Each NoteFileInfo descendant found under the scroll view is told to stop playing.
            List<NoteFileInfo> list2 = VisualTreeUtils.GetChildObjects<NoteFileInfo>(myScroll, "");
            if (list2 != null)
            {
                foreach (var item in list2)
                {
                    item.CloseAudioPlay();
                }
            }
        }

        /// <summary>
        /// 文件列表
        /// </summary>
        public virtual void CreateTitleFileList()
        {
            // A 40-star row holds the title attachment control, which spans both columns.
            var rowFileInfo = new RowDefinition();
            rowFileInfo.Height = new GridLength(40, GridUnitType.Star);
            RowDefinitions.Add(rowFileInfo);
            var fcfinfo = new TitleFileInfo();
            // MediaTitleFileList keeps this control so that UpLoadTitleFile can upload its files
            // later.
            MediaTitleFileList = fcfinfo;
            // An empty list is created when missing. The collection itself is the control's
            // DataContext, so the control edits QuestionInfo.filelist directly.
            if (QuestionInfo.filelist == null)
                QuestionInfo.filelist = new ObservableCollection<Filelist>();
            fcfinfo.DataContext = QuestionInfo.filelist;

            if (BusinessLaunchCommonFactory.GetInstance().GetLanguageService().GetCurrentLanguageType() == LanguageType.en_US)
            {
                fcfinfo.Margin = new Thickness(-4, 0, 0, 0);
            }

            Grid.SetRow(fcfinfo, RowIndex);
            Grid.SetColumnSpan(fcfinfo, 2);
            Grid.SetColumn(fcfinfo, 0);
            Children.Add(fcfinfo);
            RowIndex++;
        }

        /// <summary>
        /// 听说朗读，标题在上面.最前面的一个文件列表
        /// </summary>
        public virtual void CreateVoiceTitleFile()
        {
            // The voice title control also uses QuestionInfo.filelist. Init builds at most one of
            // it and the ordinary title attachment list for a question.
            var rowFileInfo = new RowDefinition();
            rowFileInfo.Height = new GridLength(40, GridUnitType.Star);
            RowDefinitions.Add(rowFileInfo);

            var fcfinfo = new VoiceTitleFileInfo();
            fcfinfo.Name = "VoiceTitleFileInfoCtrl";
            // The control is stored in the private VoiceTitleFileInfo property, which
            // UpLoadVoiceFile reads.
            VoiceTitleFileInfo = fcfinfo;
            if (QuestionInfo.filelist == null)
                QuestionInfo.filelist = new ObservableCollection<Filelist>();
            fcfinfo.DataContext = QuestionInfo.filelist;
            // The whole question object travels in Tag, alongside the file list in DataContext.
            fcfinfo.Tag = QuestionInfo;
            fcfinfo.Margin = new Thickness(-20, 0, 0, 0);
            // The control sits in the editor column with a negative left margin. RowIndex then
            // advances past its row.
            Grid.SetRow(fcfinfo, RowIndex);
            Grid.SetColumn(fcfinfo, 1);
            Grid.SetColumnSpan(fcfinfo, 2);
            Children.Add(fcfinfo);
            RowIndex++;
            // Only in group-question mode does the control look up its parent grid.
            if (QsType == QuestionType.GroupQuestion)
            {
                fcfinfo.GetParentGrid();
            }
        }
        #endregion

        #region 添加或修改 题目对象
        /// <summary>
        /// 添加新对象
        /// </summary>
        /// <returns></returns>
        public virtual Questionlist AddNewEntity(string type, bool isFirstPublishQuestion = true,
            Questionlist questionDetail = null)
        {
            // Replaces QuestionInfo with a new object instead of editing the current one. Bindings
            // to the old object are not moved to it here.
            QuestionInfo = new Questionlist();
            QuestionInfo.typelevel = type;
            if (!isFirstPublishQuestion && questionDetail != null)
            {
                // When switching type while editing, the old title carries over. A missing title
                // falls back to the empty input placeholder converted to XAML.
                if (string.IsNullOrEmpty(questionDetail.title))
                {
                    QuestionInfo.title =
                        HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false, false);
                }
                else
                {
                    // The #BLANK# markers are removed from questionDetail itself, so the caller's
                    // object loses them too.
                    questionDetail.title = questionDetail.title.Replace("#BLANK#", "");
                    QuestionInfo.title =
                        HtmlToXamlConverter.ConvertHtmlToXaml(questionDetail.title, true, false, true, false);
                }

                // The note follows the same rule as the title: use the old note with its markers
                // removed, or the placeholder when it is empty.
                if (string.IsNullOrEmpty(questionDetail.note))
                {
                    QuestionInfo.note =
                        HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false, false);
                }
                else
                {
                    questionDetail.note = questionDetail.note.Replace("#BLANK#", "");
                    QuestionInfo.note = HtmlToXamlConverter.ConvertHtmlToXaml(questionDetail.note, true, false, true,
                        false);
                }
            }
            else
            {
                // A brand-new question, or one without a detail object, starts with the
                // placeholder in both title and note.
                QuestionInfo.title =
                    HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false, false);
                QuestionInfo.note =
                    HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false, false);
            }

            // The score comes from the type's DefaultScore override. Status, share range, keyword
            // and an empty knowledge list start from fixed values.
            QuestionInfo.defaultscore = DefaultScore;
            QuestionInfo.status = "0";
            QuestionInfo.sharerange = "2";
            QuestionInfo.keyword = "";
            QuestionInfo.knowledgelist = new ObservableCollection<Knowledgelist>();
            // Questions without children get MaxItems empty options first. In edit mode, a switch
            // between the two choice types then copies the old option content into those options.
            if (!HasChild)
                AddItems();

            //编辑状态下，选择题 判断题 需要将转换之前的选项内容 转化成相应选项类型的内容
            if (!isFirstPublishQuestion && questionDetail != null && questionDetail.itemlist != null)
            {
                // The switch is on the old type. Only a change between the two choice types copies
                // the old option content into the options AddItems just made.
                switch (questionDetail.typelevel)
                {
                    case "1":
                        if (type == "2")
                        {
                            UpdateQuestionItem(questionDetail);
                        }
                        break;
                    case "2":
                        if (type == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion))
                        {
                            UpdateQuestionItem(questionDetail);
                        }
                        break;
                }
            }

            // The returned object is the same instance now held in QuestionInfo.
            return QuestionInfo;

        }

        /// <summary>
        /// 根据选择类型转换后的题型信息更新当前题型 添加判断题、听力选择题、听力判断题 、改变题型级别触发 应为编辑状态下不添加新题目
        /// </summary>
        /// <param name="type"></param>
        /// <param name="questionDetail"></param>
        /// <param name="thisQuestion"></param>
        /// <param name="isFirstPublishQuestion">是否是NEW题目</param>
        public void UpdateQuestionInfo(string type, Questionlist thisQuestion, bool isFirstPublishQuestion = true,
            Questionlist questionDetail = null)
        {
            // The type is set on both QuestionInfo and thisQuestion, which can be two separate
            // objects describing the same question.
            QuestionInfo.typelevel = type;
            thisQuestion.typelevel = type;
            if (!isFirstPublishQuestion && questionDetail != null)
            {
                // When editing, the old title and note, with #BLANK# markers removed, are written
                // to both objects, or the placeholder when they are empty.
                if (string.IsNullOrEmpty(questionDetail.title))
                {
                    QuestionInfo.title =
                        HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false, false);
                    thisQuestion.title =
                        HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false, false);
                }
                else
                {
                    questionDetail.title = questionDetail.title.Replace("#BLANK#", "");
                    QuestionInfo.title =
                        HtmlToXamlConverter.ConvertHtmlToXaml(questionDetail.title, true, false, true, false);
                    thisQuestion.title =
                        HtmlToXamlConverter.ConvertHtmlToXaml(questionDetail.title, true, false, true, false);
                }

                if (string.IsNullOrEmpty(questionDetail.note))
                {
                    QuestionInfo.note =
                        HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false, false);
                    thisQuestion.note =
                        HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false, false);
                }
                else
                {
                    questionDetail.note = questionDetail.note.Replace("#BLANK#", "");
                    QuestionInfo.note = HtmlToXamlConverter.ConvertHtmlToXaml(questionDetail.note, true, false, true,
                        false);
                    thisQuestion.note = HtmlToXamlConverter.ConvertHtmlToXaml(questionDetail.note, true, false, true,
                        false);
                }
            }
            else
            {
                QuestionInfo.title =
                    HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false, false);
                QuestionInfo.note =
                    HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false, false);
            }

            // Both objects get the new type's default score.
            QuestionInfo.defaultscore = DefaultScore;
            thisQuestion.defaultscore = DefaultScore;

            // Questions without children get a fresh set of MaxItems empty options before any old
            // content is copied in.
            if (!HasChild)
                AddItems();

            //判断题、听力选择题、听力判断题 
            if (!isFirstPublishQuestion && questionDetail != null && questionDetail.itemlist != null)
            {
                // As in AddNewEntity, the switch is on the old type. Only a change between
                // multiple and single choice carries the option contents over.
                switch (questionDetail.typelevel)
                {
                    case "1":
                        if (type == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion))
                        {
                            UpdateQuestionItem(questionDetail);
                        }
                        break;
                    case "2":
                        if (type == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion))
                        {
                            UpdateQuestionItem(questionDetail);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// 编辑状态下，判断题 单选题 多选题 听力单选题 听力判断题 改变题型级别 更新选项值 以及 对应关系
        /// </summary>
        /// <param name="questionDetail"> 改变级别之后的问题</param>
        public void UpdateQuestionItem(Questionlist questionDetail)
        {
            // When the old question had more options than ItemList, new empty options are added to
            // make up the difference. Each copies the group name of the first option, so ItemList
            // must not be empty. For example, with 4 options and 6 old ones, items "4" and "5" are
            // added.
            if (ItemList.Count < questionDetail.itemlist.Count)
            {
                for (var i = ItemList.Count; i < questionDetail.itemlist.Count; i++)
                {

                    // Each added option gets its position as Index and sequence number. Only the
                    // option at position 0 starts selected.
                    var itemModel = new ItemModel()
                    {
                        Index = i.ToString(),
                        IsSelected = i == 0,
                        sequenceno = i.ToString(),
                        content = HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false, false),
                        ThisGroupName = ItemList[0].ThisGroupName
                    };

                    ItemList.Add(itemModel);
                }
            }

            // Old content overwrites the option at the same position only when it is not empty.
            // Empty old options, and any options beyond the old count, keep the placeholder.
            for (var i = 0; i < questionDetail.itemlist.Count; i++)
            {
                if (!string.IsNullOrEmpty(questionDetail.itemlist[i].content))
                {


                    ItemList[i].content = HtmlToXamlConverter.ConvertHtmlToXaml(
                        questionDetail.itemlist[i].content, true, false, true, false);
                }
            }

            int indexLanguageType = 0;
            // rowlable "1", "2" and "3" give numbering Types 0, 1 and 2. Any other value,
            // including null, falls back to letters.
            switch (questionDetail.rowlable)
            {
                case "1":
                    indexLanguageType = 0;
                    break;
                case "2":
                    indexLanguageType = 1;
                    break;
                case "3":
                    indexLanguageType = 2;
                    break;
                default:
                    indexLanguageType = 0;
                    break;
            }

            // As in UpdateItemLanguageType, each position is computed with the item's current Type
            // before the new Type is stored.
            foreach (var item in ItemList)
            {
                var index = GetItemIndex(item).ToString(CultureInfo.InvariantCulture);
                item.Type = indexLanguageType;
                item.Index = index;
            }
        }

        /// <summary>
        /// 添加题目选项
        /// </summary>
        public virtual void AddItems()
        {
            if (ItemList == null)
                ItemList = new ObservableCollection<ItemModel>();
            else
                ItemList.Clear();
            // Existing options are cleared first, so calling this again always leaves exactly
            // MaxItems options, numbered from "0".
            for (var i = 0; i < MaxItems; i++)
            {
                // New options carry only a sequence number and the placeholder content. Their
                // Index and Type keep their defaults.
                var item = new ItemModel()
                {
                    sequenceno = i.ToString(CultureInfo.InvariantCulture),
                    content = HtmlToXamlConverter.ConvertHtmlToXaml(QuestionFlag.INPUT, true, false, false, false)
                };
                ItemList.Add(item);
            }
        }

        /// <summary>
        /// 修改题目对象
        /// </summary>
        /// <param name="qs"></param>
        /// <returns></returns>
        public bool ChangeQuestionData(Questionlist qs)
        {
            // The answers are written first, then the options, then all XAML content is converted
            // to HTML, and then the type hook adjusts the title. The method always returns true.
            SetAnswer(qs);
            // SetItems replaces qs.itemlist, so the conversion on the next line works on the
            // options just taken from ItemList.
            SetItems(qs);
            ConvertToStandardFormat(qs);
            ConvertTitle(qs);
            if (HasChild)
            {
                FormatChildQuestionDataToSave(qs);
            }
            return true;
        }

        /// <summary>
        /// 格式化题目对象
        /// </summary>
        /// <param name="qs"></param>
        /// <returns></returns>
        public bool FormatQuestionDataToSave(Questionlist qs)
        {
            // This runs the type-specific hook first, because only the short answer keeps one.
            // Unlike ChangeQuestionData, it does not convert content to HTML.
            if (BeforeSave != null)
            {
                BeforeSave();
            }
            // Answers, then options, are copied from the form into qs. The content stays in the
            // form it has in the editors.
            SetAnswer(qs);

            SetItems(qs);

            if (HasChild)
            {
                FormatChildQuestionDataToSave(qs);
            }

            return true;
        }

        /// <summary>
        /// 设置题目选项对象值
        /// </summary>
        /// <param name="qs"></param>
        protected virtual void SetItems(Questionlist qs)
        {
            // A new option list always replaces the old one. It stays empty when ItemList is null.
            qs.itemlist = new ObservableCollection<Itemlist>();
            if (ItemList != null)
                foreach (var item in ItemList)
                {
                    var itemlist = new Itemlist();
                    itemlist.sequenceno = item.sequenceno;
                    // Content that is exactly "<br>" becomes empty. Otherwise every placeholder
                    // marker is removed, and null content becomes an empty string.
                    itemlist.content = item.content == "<br>" ? "" : item.content;
                    itemlist.content = string.IsNullOrEmpty(itemlist.content) ? "" : itemlist.content.Replace(QuestionFlag.INPUT, "");
                    // Width and height are copied unchanged with each option.
                    itemlist.height = item.height;
                    itemlist.width = item.width;
                    qs.itemlist.Add(itemlist);
                }
        }

        /// <summary>
        /// 设置问题的的答案对象
        /// </summary>
        /// <param name="qs"></param>
        protected virtual void SetAnswer(Questionlist qs)
        {
        }

        /// <summary>
        /// 转换标题中的题目
        /// </summary>
        /// <param name="qs"></param>
        protected virtual void ConvertTitle(Questionlist qs)
        {
        }

        /// <summary>
        /// 格式话子问题对象
        /// </summary>
        /// <param name="qs"></param>
        protected virtual void FormatChildQuestionDataToSave(Questionlist qs)
        {

        }

        /// <summary>
        /// 格式化子题  在显示的时候
        /// </summary>
        /// <param name="qs"></param>
        protected virtual void SetChildQuestionBeforeShow(Questionlist qs)
        {

        }
        /// <summary>
        /// 题目显示之前的操作
        /// </summary>
        public void BeforeShow()
        {
            // The order matters. Image tags are rewritten while the content is still HTML, then
            // title, note and options are converted to XAML, and then ItemList is rebuilt from the
            // converted options. Child questions are prepared last.
            DownImage(QuestionInfo);
            ConvertToFlowDocumentFormat(QuestionInfo);
            ConvertItems();
            //获得子题
            SetChildQuestionBeforeShow(QuestionInfo);
        }
        #endregion

        /// <summary>
        /// 添加后将题目内容转换为XAML格式
        /// </summary>
        public void ConvertQuestionToXamlAfterAdd()
        {
            // Title and note are converted from HTML to XAML in place on QuestionInfo.
            QuestionInfo.title = HtmlToXamlConverter.ConvertHtmlToXaml(QuestionInfo.title, true, false, false, false);
            QuestionInfo.note = HtmlToXamlConverter.ConvertHtmlToXaml(QuestionInfo.note, true, false, false, false);
            // Judge questions keep their options as they are. For other types, only items whose
            // ItemType is Item are converted.
            if (QuestionInfo.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion)
                && ItemList != null && ItemList.Count > 0)
                foreach (var item in ItemList)
                {
                    if (item.ItemType == ItemTypeEnum.Item)
                    {
                        item.content = HtmlToXamlConverter.ConvertHtmlToXaml(item.content, true, false, false, false);
                    }
                }
        }

        /// <summary>
        /// 转换题目里的表达式
        /// </summary>
        public virtual void ConvertItems()
        {
            // Builds ItemList from QuestionInfo.itemlist and marks as selected the options whose
            // sequence numbers appear in the first answer.
            var modelCategory = QuestionInfo;
            string[] answer = null;
            if (modelCategory.answerlist != null && modelCategory.answerlist.Count > 0)
            {
                // The first answer's content is split on commas, so "0,2" selects options "0" and
                // "2". No trimming is done, so " 2" in "0, 2" matches no option.
                answer = modelCategory.answerlist[0].content.Split(',');
            }
            // With no options, ItemList is left as it was instead of being replaced.
            if (modelCategory.itemlist == null || modelCategory.itemlist.Count < 1) return;
            // All rebuilt options share one new group name, so they form one group among
            // themselves.
            var groupName = Guid.NewGuid().ToString();
            ItemList = new ObservableCollection<ItemModel>();
            foreach (var itemlist in modelCategory.itemlist)
            {
                var item = new ItemModel();
                if (modelCategory.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.SingQuestion) ||
                    modelCategory.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultipleQuestion))
                {
                    // For choice types, rowlable becomes the numbering Type by subtracting 1, so
                    // "2" gives Type 1. A value that is not a number leaves the default Type.
                    int abc;
                    if (int.TryParse(modelCategory.rowlable, out abc))
                    {
                        item.Type = abc - 1;//因为基类为 firstNumber 第一个选项开始为0 ，就可以去掉减去1的操作
                    }
                }
                item.sequenceno = itemlist.sequenceno;
                // "<br>" content becomes empty. The sequence number also serves as the Index.
                item.content = itemlist.content == "<br>" ? "" : itemlist.content;
                item.Index = item.sequenceno;
                item.ThisGroupName = groupName;
                ItemList.Add(item);

                if (answer != null)
                {
                    // The comparison is an exact string match between the sequence number and each
                    // answer part.
                    for (int i = 0; i < answer.Length; i++)
                    {
                        if (item.sequenceno == answer[i])
                        {
                            item.IsSelected = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 下载图文混排的图片
        /// </summary>
        /// <param name="qs"></param>
        public static void DownImage(Questionlist qs)
        {
            // Any exception stops the conversion at that point and shows a single error popup.
            // Fields not yet reached keep their original content.
            try
            {
                // The conversion applies to title, note, every option and every answer. Null
                // collections are skipped.
                qs.title = SetImagList(qs.title);
                qs.note = SetImagList(qs.note);
                if (qs.itemlist != null && qs.itemlist.Count > 0)
                    foreach (var item in qs.itemlist)
                    {
                        item.content = SetImagList(item.content);
                    }
                if (qs.answerlist != null && qs.answerlist.Count > 0)
                    foreach (var item in qs.answerlist)
                    {
                        item.content = SetImagList(item.content);
                    }
            }
            catch
            {
                MsgBoxService.ShowPopupMsg(QuestionLanguageFactory.LanguageKeys.msg_FormatTransError, QuestionLanguageFactory.LanguageKeys.msg_PictureAddressTransFailed, MessageImage.Error, false);
            }
        }

        /// <summary>
        /// 将图片上传服务器，并将XAML中的本地图片保存成image标签字符串形式
        /// </summary>
        /// <param name="qs"></param>
        /// <returns></returns>
        public bool UpLoadQuestionFile(Questionlist qs, bool isChild = false)
        {
            // The &= operator evaluates every upload even after one fails, so all uploads are
            // attempted and the result is false if any failed.
            bool isSuccess = true;

            //试题图片上传
            isSuccess = UpLoadImage(qs);

            //试题文件上传
            if (!isChild)
            {
                //听力理解类型的题型保存其他的媒体文件
                if (qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.ListeningQuestion))
                {
                    // Only listening questions upload the extra media list.
                    isSuccess &= UpLoadFile(qs);
                }

                isSuccess &= UpLoadNoteFile(qs);
                isSuccess &= UpLoadTitleFile(qs);
                isSuccess &= UpLoadVoiceFile(qs);
            }
            //子问题
            if (qs.childquestionlist != null && qs.childquestionlist.Length > 0)
            {
                // The base UpLoadChildQuestionFile returns false, so a type with children must
                // override it or the whole upload reports failure.
                isSuccess &= UpLoadChildQuestionFile(qs);
            }
            return isSuccess;
        }

        /// <summary>
        /// 将子非出题文件上传
        /// </summary>
        /// <param name="qs"></param>
        public virtual bool UpLoadChildQuestionFile(Questionlist qs)
        {
            // The base version returns false. Types that have child questions supply their own
            // upload.
            return false;
        }

        /// <summary>
        /// 图文混排上传图片保存图片路径至服务器
        /// </summary>
        /// <param name="qs"></param>
        public static bool UpLoadImage(Questionlist qs)
        {
            try
            {
                // The image service both uploads files and rewrites the image references in HTML
                // content.
                var imageServer = BusinessFactory.GetInstance().GetImageService();
                // An empty background is skipped. Otherwise an absolute address that does not
                // already start with the server base URL, in either its plain form or its form
                // without port 80, is uploaded and replaced with the returned path.
                if (!string.IsNullOrEmpty(qs.background))
                {
                    // Building the Uri throws for malformed text. The catch below turns that into
                    // a popup and a false result.
                    Uri uri = new Uri(qs.background, UriKind.RelativeOrAbsolute);
                    if (uri.IsAbsoluteUri && !qs.background.StartsWith(ServerUriService.ApacheUrl) && !qs.background.StartsWith(ServerUriService.Remove80Port(ServerUriService.ApacheUrl)))
                    {
                        string backgroundPath = string.Empty;
                        // A failed background upload returns false at once, and title, note,
                        // option and answer content is left unconverted.
                        if (!imageServer.UploadFile(qs.background, out backgroundPath)) { return false; }
                        qs.background = backgroundPath;
                    }
                    // The server base prefix is stripped in both forms. For example, the base URL
                    // followed by /img/a.png is stored as /img/a.png.
                    qs.background = qs.background.Replace(ServerUriService.ApacheUrl, "");
                    qs.background = qs.background.Replace(ServerUriService.Remove80Port(ServerUriService.ApacheUrl), "");
                }
                // Each text field is passed through SaveImageList, and its result replaces the
                // field.
                qs.title = imageServer.SaveImageList(qs.title);
                qs.note = imageServer.SaveImageList(qs.note);
                if (qs.itemlist != null && qs.itemlist.Count > 0)
                    foreach (var item in qs.itemlist)
                    {
                        item.content = imageServer.SaveImageList(item.content);
                    }
                if (qs.answerlist != null && qs.answerlist.Count > 0)
                    foreach (var item in qs.answerlist)
                    {
                        item.content = imageServer.SaveImageList(item.content);
                    }
            }
            catch (Exception ex)
            {
                // The exception message is shown along with a retry prompt, and the method reports
                // failure.
                MsgBoxService.ShowPopupMsg(ex.Message, LanguageFactory.LanguageKeys.GlobalLanguage_PictureTryAgain, MessageImage.Error, false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 文件上传至服务器
        /// </summary>
        /// <param name="qs"></param>
        public bool UpLoadFile(Questionlist qs)
        {
            // The upload runs only when the question has files and this control is a
            // ListeningComprehension. In every other case the method returns true and leaves the
            // list as it is.
            if (qs.filelist != null && qs.filelist.Count > 0)
            {
                //听力相关题型保存题型题目音频文件
                if (this is ListeningComprehension)
                {
                    // The uploaded list replaces qs.filelist. A null or empty result counts as a
                    // failure.
                    qs.filelist = (this as ListeningComprehension).MediaFileList.UploadFiles();
                    if (qs.filelist == null || qs.filelist.Count < 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 保存标题文件附件
        /// </summary>
        /// <param name="qs"></param>
        public bool UpLoadTitleFile(Questionlist qs)
        {
            // The upload runs only when there are files and the title attachment control was
            // built. The control's upload result replaces qs.filelist.
            if (qs.filelist != null && qs.filelist.Count > 0)
            {
                if (MediaTitleFileList != null)
                {
                    qs.filelist = MediaTitleFileList.UploadFiles();
                    // An upload that returns nothing counts as a failure even though files were
                    // present.
                    if (qs.filelist == null || qs.filelist.Count < 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }


        /// <summary>
        /// 保存解析文件附件
        /// </summary>
        /// <param name="qs"></param>
        public bool UpLoadNoteFile(Questionlist qs)
        {
            // The analysis attachments follow the same rule, using the control CreateDescription
            // stored in MediaNoteFileList.
            if (qs.noteFileList != null && qs.noteFileList.Count > 0)
            {
                if (MediaNoteFileList != null)
                {
                    qs.noteFileList = MediaNoteFileList.UploadFiles();
                    if (qs.noteFileList == null || qs.noteFileList.Count < 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 保存标题文件附件
        /// </summary>
        /// <param name="qs"></param>
        public bool UpLoadVoiceFile(Questionlist qs)
        {
            // This uploads through the voice title control, which only CreateVoiceTitleFile sets.
            // Init builds it instead of the ordinary title list, so at most one of the two
            // replaces filelist for a question built by Init.
            if (qs.filelist != null && qs.filelist.Count > 0)
            {
                if (VoiceTitleFileInfo != null)
                {
                    qs.filelist = VoiceTitleFileInfo.UploadFiles();
                    if (qs.filelist == null || qs.filelist.Count < 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// 添加或显示时转换图文混排中的图片去掉HTTT前缀并加标签
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string SetImagList(string content)
        {
            // Null, empty or image-free content is returned unchanged. Contains is case-sensitive,
            // so a tag written "<IMG" is not processed.
            if (string.IsNullOrEmpty(content) || !content.Contains("<img"))
                return content;

            // The image tags are rewritten by QuestionConvertToEdit, and the result replaces the
            // content.
            content = QuestionConvertToEdit.GetImageHttpSrc(content);
            return content;
        }
        //英语题目排版
        public static void ConvertToStandardFormat(Questionlist qs)
        {
            //XAML添加后转换问HTML格式存入数据库
            qs.title = XamlToHtmlConverter.ConvertXamlToHtml(qs.title);
            // Title and note are converted from XAML to HTML for storage.
            qs.note = XamlToHtmlConverter.ConvertXamlToHtml(qs.note);
            // Judge options are not converted. For other types, each option is converted and a
            // lone "<br>" is cleared.
            if (qs.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion)
                && qs.itemlist != null && qs.itemlist.Count > 0)
                foreach (var item in qs.itemlist)
                {
                    item.content = XamlToHtmlConverter.ConvertXamlToHtml(item.content);
                    item.content = item.content == "<br>" ? "" : item.content;
                }
            //完型填空 答案中包含图片
            if (qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultiBlank) || qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion))
            {
                // Only multi-blank and blank questions convert their answers, because those
                // answers can contain images.
                if (qs.answerlist != null && qs.answerlist.Count > 0)
                    foreach (var item in qs.answerlist)
                    {
                        item.content = XamlToHtmlConverter.ConvertXamlToHtml(item.content);
                        //最外层是span会将字符dan【i】翻译成dan&lt;/i 
                        if (item.content != null && qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.MultiBlank))
                        {
                            // Multi-blank answers have surrounding whitespace trimmed after
                            // conversion, which the existing note links to how an outer span is
                            // rendered.
                            item.content = item.content.TrimStart().TrimEnd();
                        }
                        item.content = item.content == "<br>" ? "" : item.content;
                    }
                //个别模板题中，空格以单独图片形式存在，替换成#BLANK#
                string imgContent = qs.title;
                // This matches any img tag, in any letter case, whose code attribute starts with
                // "[space=" and ends with "]". For example, <img src="x" code="[space=1]"> becomes
                // #BLANK#.
                Regex reg = new Regex("<img[^>]*code=\"\\[space=[^>]*\\]\"[^>]*>",RegexOptions.IgnoreCase);
                qs.title = reg.Replace(imgContent,"#BLANK#");
            }
        }

        /// <summary>
        /// 服务端到客户端
        /// </summary>
        /// <param name="qs"></param>
        public static void ConvertToFlowDocumentFormat(Questionlist qs)
        {
            // This is the reverse of ConvertToStandardFormat: stored HTML becomes XAML for the
            // editors.
            qs.title = HtmlToXamlConverter.ConvertHtmlToXaml(qs.title, true, false, false, false);
            qs.note = HtmlToXamlConverter.ConvertHtmlToXaml(qs.note, true, false, false, false);
            if (qs.typelevel != EnumUtils.EnumToString(QuestionTypeLevelEnum.JudgeQuestion) &&
            qs.itemlist != null && qs.itemlist.Count > 0)
                foreach (var item in qs.itemlist)
                {
                    // Options are converted unless the label id is the literal "7" and the subject
                    // is English, in which case option content is kept as stored.
                    if (!(qs.typelevellabelid == "7" && QuestionControlHelp.IsEnglishSubject(qs.subjectId)))
                    {
                        item.content = HtmlToXamlConverter.ConvertHtmlToXaml(item.content, true, false, false, false);
                    }
                }
            // Only blank questions have their answers converted back. Multi-blank answers stay in
            // stored form.
            if (qs.typelevel == EnumUtils.EnumToString(QuestionTypeLevelEnum.BlankQuestion) && qs.answerlist != null && qs.answerlist.Count > 0)
                foreach (var item in qs.answerlist)
                {
                    item.content = HtmlToXamlConverter.ConvertHtmlToXaml(item.content, true, false, false, false);
                }
        }

        #region 事件上
        /// <summary>
        /// 修改了分数事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txt_LostFocus(object sender, RoutedEventArgs e)
        {
            // The local decimal separator is replaced with a dot before the numeric check, so
            // "2,5" in a comma-decimal locale is checked as "2.5". Invalid text shows a popup and
            // raises no event, and the text is left as typed.
            if (!ScoreBox.Text.Replace(StringUtils.GetLocalSdecimal(), ".").IsNumeric())
            {
                MsgBoxService.ShowPopupMsg(QuestionLanguageFactory.LanguageKeys.msg_InputCorrectScore, QuestionLanguageFactory.LanguageKeys.msg_TestFailed, MessageImage.Error, false);
                return;
            }

            // Only child questions notify their parent of a score change.
            if (OnScoreChanged != null && IsChild)
            {
                OnScoreChanged(sender, e);
            }
        }

        /// <summary>
        /// 课程编辑中用到
        /// </summary>
        public void ScoreChanged()
        {
            // This gives callers outside the score box a way to send the same notification, with
            // ScoreBox as the sender.
            if (OnScoreChanged != null && IsChild)
            {
                OnScoreChanged(ScoreBox, new RoutedEventArgs());
            }
        }

        #region TypeLevelIdChanged 事件

        /// <summary>
        /// 题型改变事件
        /// </summary>
        public event SelectionChangedEventHandler TypeLevelIdChanged
        {
            // Handlers attached through this event are registered for the bubbling routed event,
            // so ancestors can also handle it with AddHandler.
            add { AddHandler(TypeLevelIdChangedEvent, value); }
            remove { RemoveHandler(TypeLevelIdChangedEvent, value); }
        }

        #endregion
        #endregion

        /// <summary>
        /// 上切换 题目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pathUp_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The clicked arrow leads to the question control that owns it, and from there to the
            // panel named grdQuestionContiner that stacks the child questions.
            var path = sender as Path;
            if (path == null) return;

            var question = VisualTreeUtils.GetParentObject<ControlBase>(path, "");
            if (question == null) return;

            var stkPanel = VisualTreeUtils.GetParentObject<StackPanel>(question, "grdQuestionContiner");
            if (stkPanel == null) return;

            // The index comes from the ComplexBox's list but is applied to the panel's Children,
            // so the two must hold the questions in the same order.
            int indexQuestion = GetControlBaseIndex(stkPanel, question);
            if (indexQuestion == -1)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("Question_MoveErrorOperationAgain"),
                        MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.DropShow);
                return;
            }

            // The first question cannot move up, so a prompt is shown instead.
            if (indexQuestion == 0)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("Question_QuesIsFirst"),
                        MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.DropShow);
                return;
            }

            // The question's element is removed and reinserted one slot earlier.
            // UpdateChildQuestionCtrlList then makes the same move in the list, and the view
            // scrolls by the question's height.
            UIElement swapControl = stkPanel.Children[indexQuestion];
            stkPanel.Children.RemoveAt(indexQuestion);
            stkPanel.Children.Insert(indexQuestion - 1, swapControl);

            //更改对应的实例对象值 
            UpdateChildQuestionCtrlList(stkPanel, question, "Up");
            ChangeScrollViewToHorizontalOffset(question.ActualHeight, "Up");
        }

        /// <summary>
        /// 下切换 题目
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pathDowmn_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var path = sender as Path;
            if (path == null) return;

            var question = VisualTreeUtils.GetParentObject<ControlBase>(path, "");
            if (question == null) return;

            var stkPanel = VisualTreeUtils.GetParentObject<StackPanel>(question, "grdQuestionContiner");
            if (stkPanel == null) return;

            int indexQuestion = GetControlBaseIndex(stkPanel, question);
            if (indexQuestion == -1)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("Question_MoveErrorOperationAgain"),
                        MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.DropShow);
                return;
            }

            // The last position is measured against the panel's child count. Moving down from
            // there is refused with a prompt.
            if (indexQuestion >= stkPanel.Children.Count - 1)
            {
                MsgBoxService.ShowMsg(GlobalLanguage.LanguageFactory.GetStringByKey("Question_QuesIsLast"),
                        MsgButton.OK, GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Prompt, ShowModes.DropShow);
                return;
            }

            UIElement swapControl = stkPanel.Children[indexQuestion];
            stkPanel.Children.RemoveAt(indexQuestion);
            // The element is reinserted one slot later, mirroring the up move.
            stkPanel.Children.Insert(indexQuestion + 1, swapControl);

            //更改对应的实例对象值 
            UpdateChildQuestionCtrlList(stkPanel, question, "Down");
            ChangeScrollViewToHorizontalOffset(question.ActualHeight, "Down");
        }

        /// <summary>
        /// 题目实例对象列表的排版
        /// </summary>
        /// <param name="stkPanel"></param>
        /// <param name="control"></param>
        /// <returns></returns>
        public int GetControlBaseIndex(StackPanel stkPanel, ControlBase control)
        {
            // Returns -1 when there is no ComplexBox named ComplexBoxCtrl above the panel, when
            // its DataContext is not a List of ControlBase, or when the control is not in that
            // list.
            var complexBox = VisualTreeUtils.GetParentObject<ComplexBox>(stkPanel, "ComplexBoxCtrl");
            if (complexBox == null) return -1;

            var questions = complexBox.DataContext as List<ControlBase>;
            if (questions == null) return -1;

            return questions.IndexOf(control);
        }

        /// <summary>
        /// 更改对应的实例对象值 
        /// </summary>
        /// <param name="stkPanel"></param>
        /// <param name="control"></param>
        /// <param name="operationType">操作类型</param>
        public void UpdateChildQuestionCtrlList(StackPanel stkPanel, ControlBase control, string operationType)
        {
            var complexBox = VisualTreeUtils.GetParentObject<ComplexBox>(stkPanel, "ComplexBoxCtrl");
            if (complexBox == null) return;

            var questions = complexBox.DataContext as List<ControlBase>;
            if (questions == null) return;

            // The control is moved in the list exactly as it was moved in the panel. For example,
            // moving C up in [A, B, C] removes index 2 and inserts at 1, giving [A, C, B].
            int questionIndex = questions.IndexOf(control);
            if (operationType == "Up")
            {
                questions.RemoveAt(questionIndex);
                questions.Insert(questionIndex - 1, control);
            }
            else if (operationType == "Down")
            {
                questions.RemoveAt(questionIndex);
                questions.Insert(questionIndex + 1, control);
            }
            //重新调整题目序号
            for (int i = 0; i < questions.Count; i++)
            {
                // Every question is renumbered from 1 in list order, even when the operation type
                // matches neither case and nothing moved.
                questions[i].Index = i + 1;
            }
        }

        /// <summary>
        /// 变更iScrollView的水平偏移量
        /// </summary>
        /// <param name="scrollHeight">偏移高度值</param>
        /// <param name="operationType">操作类型</param>
        public void ChangeScrollViewToHorizontalOffset(double scrollHeight, string operationType)
        {
            // Despite its name, the method changes the vertical offset of the nearest ancestor
            // scroll view named myScroll. Nothing happens when none is found.
            var iscrollView = VisualTreeUtils.GetParentObject<iScrollView>(this, "myScroll");
            if (iscrollView == null)
                return;

            double current_scroll = iscrollView.VerticalOffset;
            // Moving up scrolls up by the moved question's height, and moving down scrolls down by
            // it. With an offset of 500 and a height of 120, an up move scrolls to 380, so the
            // moved question stays at about the same place on screen.
            if (operationType == "Up")
            {
                iscrollView.ScrollToVerticalOffset(current_scroll - scrollHeight);
            }
            else if (operationType == "Down")
            {
                iscrollView.ScrollToVerticalOffset(current_scroll + scrollHeight);
            }
        }

    }
}
