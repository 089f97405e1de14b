/*
 * Wraps an EditRichTextBox (mainRTB) in a user control that shows a formatting toolbar while the
 * box has focus. On focus it checks for a Questionlist in ToolBarPan's DataContext or in the Grid
 * holding one of up to two enclosing UserControls to tell whether it is editing a game question.
 * It then sets each toolbar button's visibility from that result and from the question-type flags,
 * and places the toolbar in ToolBarPan. On losing focus the toolbar is hidden, detached and
 * dropped. SetBind links the box's text two-way to a source property through DocumentConverter,
 * and some property setters forward their values straight to the box.
 */
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using static RalmeNix.JsonModel.Question.QuestionManager.AddQuestion.GetQuestionAddReq;
using MelroRex.LaunchUtils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl
{
    /// <summary>
    /// RichTextEditor.xaml 的交互逻辑
    /// </summary>
    public partial class RichTextEditor : UserControl
    {
        /// <summary>
        /// 是否为填空题，填空题不能插入下划线
        /// </summary>
        public bool IsBlankFillingAnswer { get; set; }
        /// <summary>
        /// 是否为空格题，空格题可插入或
        /// </summary>
        public bool IsSpaceAnswer { get; set; }
        /// <summary>
        /// 是否隐藏字体选择
        /// </summary>
        public bool IsFontVisibility { get; set; }
        /// <summary>
        /// 是否为语音题
        /// </summary>
        public bool IsVoiceQuestion { get; set; }

        /// <summary>
        /// Backing field for IsAnswerAndItems; its setter also updates the box, not only this
        /// field.
        /// </summary>
        private bool isAnswerAndItems;
        /// <summary>
        /// 是否为选中题，选择题选项不能插入表格
        /// </summary>
        public bool IsAnswerAndItems
        {
            get
            {
                return isAnswerAndItems;
            }
            set
            {
                isAnswerAndItems = value;
                // Stored as the inverse, so true here gives IsCanInsertTable false. The box itself
                // is told tables are not allowed, besides the button being collapsed on focus.
                mainRTB.IsCanInsertTable = !isAnswerAndItems;
            }
        }
        private RichToolBar _toolBar;
        public RichToolBar ToolBar
        {
            get
            {
                // Never returns null: a null assigned through the setter is replaced on the next
                // read, so callers such as GotFocus need no null check.
                if (_toolBar == null)
                {
                    _toolBar = new RichToolBar();
                }
                return _toolBar;
            }
            set
            {
                _toolBar = value;
            }
        }
        /// <summary>
        /// Read only in the Loaded handler, so changing it after the control has loaded leaves the
        /// border as it was; defaults to true through _hasBorder.
        /// </summary>
        public bool HasBorder
        {
            get
            {
                return _hasBorder;
            }
            set
            {
                _hasBorder = value;
            }
        }

        private bool _hasBorder = true;
        /// <summary>
        /// Default limit is SystemConstValue.TitleImage_size taken as millimetres, converted to
        /// pixels and truncated to int; only the MaxImageWidth setter passes a value on to the box.
        /// </summary>
        private int maxtImageWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.TitleImage_size);

        public RichTextEditor()
        {
            InitializeComponent();
            // Gives bindings on the box a default source of this control.
            Box.DataContext = this;
        }
        public EditRichTextBox Box
        {
            get { return mainRTB; }
        }

        public string xText
        {
            get
            {
                return GetValue(TextProperty) as string;
            }

            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// Registered under the name xText with an empty-string default; SetBind targets
        /// BindableRichTextBox.TextProperty on the box, not this property.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("xText",
       typeof(string), typeof(RichTextEditor), new PropertyMetadata(string.Empty));
        public void SetBind(string key, object source)
        {
            // key is the binding path on the source.
            Binding binding = new Binding(key);
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // With a null source, Source stays unset, so the path resolves against the box's
            // DataContext, which the constructor set to this control unless it has been replaced
            // since.
            if (source != null)
            {
                binding.Source = source;
            }
            binding.Mode = BindingMode.TwoWay;
            // The source is updated on every text change, with DocumentConverter translating in
            // both directions between the source value and the box's text.
            binding.Converter = new DocumentConverter();
            Box.SetBinding(BindableRichTextBox.TextProperty, binding);

        }

        /// <summary>
        /// 主窗体加载完毕时触发的方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void uxRichTextEditor_Loaded(object sender, RoutedEventArgs e)
        {
            // Border removal happens once at load; with the default true the border thickness from
            // XAML stays.
            if (!HasBorder)
            {
                mainRTB.BorderThickness = new Thickness(0);
            }
        }

        /// <summary>
        /// 隐藏工具栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainRTB_LostFocus(object sender, RoutedEventArgs e)
        {
            ToolBar.Visibility = Visibility.Hidden;
            // Clearing the field makes the next read of ToolBar build a new RichToolBar, so each
            // focus starts from default button states. The old instance is first removed from the
            // panel that held it.
            Panel oldPanel = ToolBar.Parent as Panel;
            // Parent is null when the toolbar was never added to a panel, as on the voice-question
            // path of GotFocus, so the removal is skipped.
            if (oldPanel != null)
            {
                oldPanel.Children.Remove(ToolBar);
            }
            ToolBar = null;
        }

        /// <summary>
        /// 显示工具栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mainRTB_GotFocus(object sender, RoutedEventArgs e)
        {
            // Stays false if no Questionlist is found at any of the three places checked below,
            // which selects the normal toolbar.
            bool isGameAddQuestion = false;
            if(ToolBarPan.DataContext is Questionlist)
            {
                isGameAddQuestion = (ToolBarPan.DataContext as Questionlist).IsGameAddQusetion;
            }else
            {
                // Second place: the nearest enclosing UserControl, whose direct parent must be a
                // Grid whose DataContext is a Questionlist.
                var parentObject = VisualTreeUtils.GetParentObject<UserControl>(this, "");
                if(parentObject != null)
                {
                    var parentGrid = parentObject.Parent as Grid;
                    if(parentGrid != null)
                    {
                        if(parentGrid.DataContext is Questionlist)
                        {
                            isGameAddQuestion = (parentGrid.DataContext as Questionlist).IsGameAddQusetion;
                        }else
                        {
                            // Third and last place: one UserControl further up, checked the same
                            // way; nothing above that is searched.
                            var parent1Object = VisualTreeUtils.GetParentObject<UserControl>(parentObject, "");
                            if(parent1Object != null)
                            {
                                var parent1Grid = parent1Object.Parent as Grid;
                                if(parent1Grid != null)
                                {
                                    if(parent1Grid.DataContext is Questionlist)
                                    {
                                        isGameAddQuestion = (parent1Grid.DataContext as Questionlist).IsGameAddQusetion;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Voice questions get no visible toolbar. It and the listed buttons are hidden, and it
            // is not added to ToolBarPan because the attach steps below sit in the else branch.
            if (IsVoiceQuestion)
            {
                ToolBar.Visibility = Visibility.Hidden;
                ToolBar.InsertUnderline.Visibility = Visibility.Hidden;
                ToolBar.InsertItalic.Visibility = Visibility.Hidden;
                ToolBar.btnSuperscript.Visibility = Visibility.Hidden;
                ToolBar.btnSubscript.Visibility = Visibility.Hidden;
                ToolBar.InsertImage.Visibility = Visibility.Hidden;
                ToolBar.InsertFormula.Visibility = Visibility.Hidden;
                ToolBar.InsertSing.Visibility = Visibility.Hidden;
                ToolBar.InsertTable.Visibility = Visibility.Hidden;
                ToolBar.cboFontSelect.Visibility = Visibility.Hidden;
                ToolBar.InsertSpace.Visibility = Visibility.Hidden;
                ToolBar.InsertOr.Visibility = Visibility.Hidden;
            }
            else
            {
                // Game questions keep only InsertImage and InsertSing visible among the insert
                // buttons; copy, cut, paste, undo, redo and screenshot are hidden as well.
                if (isGameAddQuestion)
                {
                    ToolBar.Visibility = Visibility.Visible;
                    ToolBar.InsertImage.Visibility = Visibility.Visible;
                    ToolBar.InsertFormula.Visibility = Visibility.Hidden;
                    ToolBar.InsertSing.Visibility = Visibility.Visible;
                    ToolBar.BtnCopy.Visibility = Visibility.Hidden;
                    ToolBar.BtnCut.Visibility = Visibility.Hidden;
                    ToolBar.BtnPast.Visibility = Visibility.Hidden;
                    ToolBar.BtnRevoke.Visibility = Visibility.Hidden;
                    ToolBar.BtnRedo.Visibility = Visibility.Hidden;
                    ToolBar.ScreenshotImage.Visibility = Visibility.Hidden;
                    ToolBar.InsertUnderline.Visibility = Visibility.Hidden;
                    ToolBar.InsertItalic.Visibility = Visibility.Hidden;
                    ToolBar.btnSuperscript.Visibility = Visibility.Hidden;
                    ToolBar.btnSubscript.Visibility = Visibility.Hidden;
                    ToolBar.InsertTable.Visibility = Visibility.Hidden;
                    ToolBar.cboFontSelect.Visibility = Visibility.Hidden;
                    ToolBar.InsertSpace.Visibility = Visibility.Hidden;
                    ToolBar.InsertOr.Visibility = Visibility.Hidden;
                }
                else
                {
                    // The blanket Visible settings are narrowed by the flag-driven lines further
                    // down, which win because they run later. For example, with
                    // IsBlankFillingAnswer true, InsertUnderline ends Collapsed despite being set
                    // Visible a few lines earlier.
                    ToolBar.InsertItalic.Visibility = Visibility.Visible;
                    ToolBar.btnSuperscript.Visibility = Visibility.Visible;
                    ToolBar.btnSubscript.Visibility = Visibility.Visible;
                    ToolBar.BtnCopy.Visibility = Visibility.Visible;
                    ToolBar.BtnCut.Visibility = Visibility.Visible;
                    ToolBar.BtnPast.Visibility = Visibility.Visible;
                    ToolBar.BtnRevoke.Visibility = Visibility.Visible;
                    ToolBar.BtnRedo.Visibility = Visibility.Visible;
                    ToolBar.ScreenshotImage.Visibility = Visibility.Visible;
                    ToolBar.Visibility = Visibility.Visible;
                    ToolBar.InsertUnderline.Visibility = Visibility.Visible;
                    ToolBar.InsertItalic.Visibility = Visibility.Visible;
                    ToolBar.InsertImage.Visibility = Visibility.Visible;
                    // InsertFormula is hidden in every branch of this handler.
                    ToolBar.InsertFormula.Visibility = Visibility.Hidden;
                    ToolBar.InsertSing.Visibility = Visibility.Visible;
                    ToolBar.InsertTable.Visibility = Visibility.Visible;
                    ToolBar.cboFontSelect.Visibility = Visibility.Visible;
                    ToolBar.InsertSpace.Visibility = Visibility.Visible;
                    ToolBar.InsertOr.Visibility = Visibility.Visible;
                    ToolBar.InsertSpace.Visibility = !Box.isSpaceMode ? Visibility.Collapsed : Visibility.Visible;
                    ToolBar.InsertUnderline.Visibility = IsBlankFillingAnswer ? Visibility.Collapsed : Visibility.Visible;
                    ToolBar.cboFontSelect.Visibility = IsFontVisibility ? Visibility.Collapsed : Visibility.Visible;
                    ToolBar.InsertOr.Visibility = !IsSpaceAnswer ? Visibility.Collapsed : Visibility.Visible;
                    ToolBar.InsertTable.Visibility = IsAnswerAndItems ? Visibility.Collapsed : Visibility.Visible;
                    // Resets the font selection to its first item on each focus.
                    ToolBar.cboFontSelect.SelectedIndex = 0;

                }
                // Run after both branches, so in a game question too InsertSpace and InsertOr end
                // up following isSpaceMode and IsSpaceAnswer instead of staying hidden.
                ToolBar.InsertSpace.Visibility = !Box.isSpaceMode ? Visibility.Collapsed : Visibility.Visible;
                ToolBar.InsertOr.Visibility = !IsSpaceAnswer ? Visibility.Collapsed : Visibility.Visible;
                // Points the toolbar at this editor.
                ToolBar.Editor = this;
                ToolBar.Visibility = Visibility.Visible;
                // Width is copied from the panel's current ActualWidth once per focus. It is 0 if
                // ToolBarPan has not been laid out yet, and later resizing of the panel is not
                // followed.
                ToolBar.Width = ToolBarPan.ActualWidth;
                // A WPF element can have only one parent and Children.Add throws if it already has
                // one, so the toolbar is first detached from a StackPanel; a parent of any other
                // type is not removed here.
                if (ToolBar.Parent != null)
                {
                    StackPanel parent = ToolBar.Parent as StackPanel;
                    if (parent != null)
                    {
                        parent.Children.Remove(ToolBar);
                    }
                }
                ToolBarPan.Children.Add(ToolBar);
            }
        }

        /// <summary>
        /// 获取或设置图片的最大缩放宽度
        /// </summary>
        public int MaxImageWidth
        {
            // The getter returns only the stored value.
            get { return maxtImageWidth; }
            set
            {
                maxtImageWidth = value;
                // Keeps the box's own image width limit in step with this property.
                mainRTB.MaxImageWidth = value;
            }
        }
    }
}
