/*
 * Provides a WPF rich text editor for question content, built on BindableRichTextBox, that shows a
 * placeholder document when empty and swaps it out on focus. Paste and cut go through custom
 * handlers: paste caps image width for the current context, refuses table markup where tables are
 * not allowed, and then hands the processed clipboard value to the built-in Paste. Images go in
 * through InsertImage, which writes a PNG copy to the temp folder, scales it into a 424-pixel box
 * and places it at the caret. Clicking an image adds a cropping adorner, and double-clicking a
 * LaTeX image reopens it for editing. Blank markers are images tagged "[space=n]"; ModifySpaceList
 * recounts them from the serialised document into SpaceList and raises AdjustSpace when the list
 * changes.
 */
using AddinService.Interface.Formula;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.HtmlService;
using RalmeNix.BusinessCommon.MsgBoxService;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using static RalmeNix.CommonUIControl.Language.LanguageFactory;
using RalmeNix.CommonUIControl.QuestionControl.ClipBoardAnalyzer;
using RalmeNix.CommonUIControl.QuestionControl.EditHelper;
using RalmeNix.CommonUIControl.QuestionControl.ImageResizing;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;
using static RalmeNix.GlobalLanguage.LanguageFactory;
using MelroRex.LaunchUtils;
using RalmeNix.UIResources.Enums;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ControlImage = System.Windows.Controls.Image;

namespace RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl
{
    /// <summary>
    /// Adds placeholder handling, font re-application, image sizing and cropping, and blank-marker
    /// tracking on top of BindableRichTextBox.
    /// </summary>
    public class EditRichTextBox : BindableRichTextBox
    {
        #region 字段

        /// <summary>
        /// WPF reads a comma-separated family list as fallbacks and uses the first entry that is
        /// installed.
        /// </summary>
        private static FontFamily _defaultFontFamily = new FontFamily("微软微黑,雅黑,Microsoft Yahei,Yahei,宋体,Segoe UI,Segoe UI Light");

        /// <summary>
        /// The CLR setter below calls SetFontFamily, but WPF bindings and direct SetValue calls
        /// write the property without going through that wrapper.
        /// </summary>
        public static readonly DependencyProperty CurrentFontFamilyProperty =
            DependencyProperty.Register("CurrentFontFamily", typeof(FontFamily), typeof(EditRichTextBox),
                new PropertyMetadata(_defaultFontFamily));

        /// <summary>
        /// This is the default cap in pixels for pasted images, used when the caret is neither in a
        /// table nor in a "Connection" editor. PaseHandlers passes it to ClipBoardAnalyzer, and
        /// SizeAdjust reads it.
        /// </summary>
        private int maxtImageWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.TitleImage_size);

        /// <summary>
        /// Frees the GDI bitmap handle that InsertImage gets from Bitmap.GetHbitmap, which the
        /// garbage collector does not release.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
        #endregion

        #region 属性

        public int MaxImageWidth
        {
            get { return maxtImageWidth; }
            set { maxtImageWidth = value; }
        }

        public FontFamily CurrentFontFamily
        {
            get { return GetValue(CurrentFontFamilyProperty) as FontFamily; }
            set
            {
                // The old value is read before SetValue so it can be compared with the new one.
                // Only a different Source string triggers SetFontFamily.
                var hasFontChanged = !Equals(value.Source, CurrentFontFamily.Source);
                SetValue(CurrentFontFamilyProperty, value);
                if (hasFontChanged)
                {
                    SetFontFamily();
                }
            }
        }

        //是否为空
        public bool IsContentNull { get; set; }

        //最大长度限制
        public int MaxLength { get; set; }

        /// <summary>
        /// When this is true at Loaded time, the TextChanged and KeyUp handlers are attached.
        /// </summary>
        public bool Validation { get; set; }

        /// <summary>
        /// IsMaxLength shows this message when the content is over MaxLength.
        /// </summary>
        public string PopupBoxContent { get; set; }

        private bool _isCanInsertTable = true;

        /// <summary>
        /// When false, PaseHandlers refuses clipboard content that contains table markup.
        /// </summary>
        public bool IsCanInsertTable
        {
            get { return _isCanInsertTable; }
            set { _isCanInsertTable = value; }
        }

        /// <summary>
        /// Caret range recorded by OnSelectionChanged after the text length changes. Both stay null
        /// until the first such change, which enables the whole-document font pass.
        /// </summary>
        public TextPointer LastStart { get; set; }
        public TextPointer LastEnd { get; set; }

        /// <summary>
        /// Caret position at the last collapsed selection. OnSelectionChanged applies the font from
        /// here to the new caret, which covers the text typed in between.
        /// </summary>
        public TextPointer LastCaret { get; set; }

        /// <summary>
        /// Text length seen at the previous SelectionChanged. Comparing it with the current length
        /// tells whether that event came from an edit.
        /// </summary>
        private int _textLength = 0;
        private bool _textChanged = false;
        #endregion
        #region 字段

        /// <summary>
        /// Makes OnTextChanged set the foreground only on the first text change after construction.
        /// </summary>
        private bool first = true;
        #endregion

        #region 构造方法

        public EditRichTextBox()
        {
            #region 注销其它不需要的快捷键

            var copy = new KeyGesture(Key.B, ModifierKeys.Control);
            var InputBinding = new InputBinding(ApplicationCommands.NotACommand, copy);
            var copy1 = new KeyGesture(Key.I, ModifierKeys.Control);
            var InputBinding1 = new InputBinding(ApplicationCommands.NotACommand, copy1);
            InputBindings.Add(InputBinding);
            InputBindings.Add(InputBinding1);

            #endregion 注销其它不需要的快捷键

            IsEditBindableRichTextBox = true;
            // Routes paste and cut through the handlers below so clipboard content is filtered
            // before the default behaviour runs.
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, PaseHandlers, CanExecuteHandler));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, CutHandlers, CanExecuteCutHandler));
            AllowDrop = false;
            // Lets UI elements inside the document, such as the inserted images, take mouse input,
            // which the image hit tests and cropping need.
            IsDocumentEnabled = true;
            AcceptsReturn = true;
            AcceptsTab = true;
            FontFamily = _defaultFontFamily;
            FontSize = 14;
            Language = XmlLanguage.GetLanguage("en");
            // Typed text is re-fonted through SelectionChanged, because every keystroke moves the
            // caret.
            SelectionChanged += new RoutedEventHandler(OnSelectionChanged);
        }

        /// <summary>
        /// Applies CurrentFontFamily to newly typed text. Example: the length goes from 5 to 6 and
        /// the caret moves off LastStart; the range from LastCaret to the new caret gets the font,
        /// and the new caret is recorded.
        /// </summary>
        void OnSelectionChanged(object sender, RoutedEventArgs arg)
        {
            try
            {
                TextRange textRange = new TextRange(this.Document.ContentStart, this.Document.ContentEnd);

                _textChanged = !(this._textLength == textRange.Text.Length);
                this._textLength = textRange.Text.Length;
                if (this.Selection.Start == this.Selection.End)
                {
                    if (_textChanged &&
                        (this.Selection.Start != this.LastStart || this.Selection.End != this.LastEnd))
                    {
                        // On the first edit (no recorded range) in a document of three characters
                        // or fewer, the whole document is re-fonted instead of just a range.
                        if ((null == this.LastStart || null == this.LastEnd) && this._textLength <= 3)
                        {
                            textRange.ApplyPropertyValue(TextElement.FontFamilyProperty, CurrentFontFamily);
                        }
                        else if (null != this.LastCaret)
                        {
                            TextRange range = new TextRange(this.LastCaret, this.Selection.End);
                            range.ApplyPropertyValue(TextElement.FontFamilyProperty, CurrentFontFamily);
                        }
                        this.LastStart = this.Selection.Start;
                        this.LastEnd = this.Selection.End;
                    }
                    this.LastCaret = this.CaretPosition;
                }

            }
            catch (Exception ex)
            {
                // Errors are logged with their stack trace and not rethrown, so one failed font
                // pass does not break selection handling.
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Error, ex.StackTrace, "EditRichTextBox.OnSelectionChanged", "");
            }
        }

        /// <summary>
        /// The handlers are attached only when the box is not read-only at the end of
        /// initialisation. Changing IsReadOnly later neither adds nor removes them.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            if (!IsReadOnly)
            {
                GotFocus += EditRichTextBox_GotFocus;
                LostFocus += EditRichTextBox_LostFocus;
                Loaded += EditRichTextBox_Loaded;
                this.PreviewMouseDown += EditRichTextBox_PreviewMouseDown;
                this.PreviewMouseMove += EditRichTextBox_PreviewMouseMove;
            }
        }

        /// <summary>
        /// Gives an over-wide image a full-size hover copy as its tooltip, and removes that tooltip
        /// otherwise. Example: a box 600 wide holding a 3-cell table gives a 200 threshold, so a
        /// 250-wide image in the table gets the tooltip.
        /// </summary>
        private void EditRichTextBox_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Point point = Mouse.GetPosition(this);
            point = this.TranslatePoint(point, this);
            IInputElement element = this.InputHitTest(point);
            ControlImage img = null;
            if (element is ControlImage)
            {
                double ScreenWidth = SystemParameters.PrimaryScreenWidth;
                double ScreenHeight = SystemParameters.WorkArea.Height;
                img = element as ControlImage;
                bool bReinitialize = false;
                // Inside a table, the threshold is the box width divided by the table's cell count
                // from FlowDocumentHelper.
                if (FlowDocumentHelper.CheckTable(img, typeof(Table)))
                {
                    int cellCount = FlowDocumentHelper.GetCellCount(img, typeof(Table));
                    if (cellCount > 0 && img.ActualWidth > this.ActualWidth / cellCount)
                    {
                        bReinitialize = true; ;
                    }
                }
                else
                {

                    if (img.ActualWidth > this.ActualWidth)
                    {
                        bReinitialize = true;
                    }
                }


                if (bReinitialize)
                {
                    // The copy uses a clone of the image source at the image's current rendered
                    // size, capped at the screen width minus 20 and the work-area height.
                    ControlImage hoverImg = new ControlImage
                    {
                        Source = img.Source.Clone(),
                        Width = img.ActualWidth,
                        Height = img.ActualHeight,
                        MaxWidth = ScreenWidth - 20,
                        MaxHeight = ScreenHeight
                    };
                    // Images with an empty Uid, which InsertImage gives to the GIF type, get a
                    // tighter cap of 60% of the screen.
                    if (string.IsNullOrEmpty(img.Uid))
                    {
                        hoverImg.MaxWidth = ScreenWidth * 0.6;
                        hoverImg.MaxHeight = ScreenHeight * 0.6;
                    }

                    img.ToolTip = hoverImg;
                }
                else
                {
                    // Clearing the copy's Source before dropping the tooltip lets go of its image
                    // reference.
                    if (img.ToolTip is ControlImage)
                    {
                        ControlImage hoverImg = img.ToolTip as ControlImage;
                        hoverImg.Source = null;
                        img.ToolTip = null;
                    }

                }
            }
        }

        /// <summary>
        /// A single click on an image puts one cropping adorner on it, with size limits chosen by
        /// context. A double click re-edits a LaTeX image. A click anywhere else, except on an
        /// element whose type is named CropThumb, removes the croppers.
        /// </summary>
        private void EditRichTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Point point = Mouse.GetPosition(this);
            point = this.TranslatePoint(point, this);

            FrameworkElement selectElement = this.InputHitTest(point) as FrameworkElement;
            if (selectElement is ControlImage)
            {
                ControlImage image = selectElement as ControlImage;

                if (e.ClickCount == 1)
                {

                    var bCheckTable = FlowDocumentHelper.CheckTable(image, typeof(Table));
                    double MaxWidth, MaxHeight;

                    RichTextEditor parent = VisualTreeUtils.GetParentObject<RichTextEditor>(this, "");
                    // Limits are chosen in order: table first, then a parent editor whose Uid is
                    // "Connection", then the title-image size.
                    if (bCheckTable)
                    {
                        MaxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.TableImage_size);
                        MaxHeight = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.TableImage_size);
                    }
                    else if (null != parent && !string.IsNullOrEmpty(parent.Uid) && parent.Uid == "Connection")
                    {
                        MaxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.ConnectionImage_size);
                        MaxHeight = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.ConnectionImage_size);
                    }
                    else
                    {
                        MaxWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.TitleImage_size);
                        MaxHeight = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.TitleImage_size);
                    }


                    // Fixes the current rendered size as an explicit size for the adorner to work
                    // from. StretchDirection.Both lets the image grow as well as shrink, whereas
                    // InsertImage set DownOnly.
                    image.Width = image.ActualWidth;
                    image.Height = image.ActualHeight;
                    image.StretchDirection = StretchDirection.Both;
                    EditRichTextBox currentRichTextBox = sender as EditRichTextBox;
                    // Clears croppers on every image in the box, so that at most one image shows a
                    // cropper at a time.
                    ClearCroppingAdorner(currentRichTextBox);

                    FrameworkElement element = image;
                    element.Focus();
                    // The adorner rectangle starts 2 pixels above and left of the image.
                    Rect rect = new Rect(-2, -2, element.ActualWidth + 2, element.ActualHeight + 2);
                    AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);

                    // Returns if the image already has a CroppingAdorner, so repeated clicks do
                    // not stack adorners.
                    Adorner[] adorners = layer.GetAdorners(element);
                    if (adorners != null && adorners.Length > 0)
                    {
                        foreach (var v in adorners)
                        {
                            if (v.GetType() == typeof(CroppingAdorner))
                            {
                                return;
                            }
                        }
                    }
                    CroppingAdorner adorner = new CroppingAdorner(element, rect, MaxWidth, MaxHeight);
                    adorner.IsEnabled = true;
                    adorner.Name = "CLP";
                    layer.Add(adorner);
                    layer.Name = "aly";
                    layer.Focusable = true;
                    element.IsEnabled = true;


                    return;
                }
                else if (e.ClickCount == 2)
                {

                    // Images with neither a Uid nor a tag carry no formula, so a double click
                    // ignores them.
                    if (string.IsNullOrEmpty(image.Uid) && (image.Tag == null || image.Tag.ToString() == ""))
                    {
                        return;
                    }

                    FormulaType type = FormulaType.GIF;
                    if (!string.IsNullOrEmpty(image.Uid))
                    {
                        // The Uid code maps to a formula type. Only "lt" (LaText) reopens the
                        // editor here; "mt" images fall through and nothing happens.
                        type = GetFormulaType(image.Uid);
                        if (type == FormulaType.LaText)
                        {
                            string strMath = image.Tag.ToString();
                            string strMathImgPath = "";
                            // GetAxMath receives the stored tag and returns new formula text and
                            // an image path through its ref arguments. InsertImage runs only when
                            // it returns true, the text is non-empty and the file exists.
                            bool bFlag = AxMathUtils.GetAxMath(ref strMath, ref strMathImgPath, AxMathUtils.ImgType.BMP, AxMathUtils.MathOption.Tip);
                            if (bFlag && !string.IsNullOrEmpty(strMath) && File.Exists(strMathImgPath))
                            {

                                InsertImage(strMathImgPath, strMath, null, FormulaType.LaText);
                            }
                        }
                    }
                    else if (string.IsNullOrEmpty(image.Uid) && image.Tag != null && image.Tag.ToString() != "")
                    {
                        // Tags containing "[space=" mark blanks placed by InsertSpace, not
                        // formulas, so double-clicking them does nothing.
                        if (image.Tag.ToString().Contains("[space="))
                        {
                            return;
                        }
                        type = FormulaType.LaText;
                        string strMath = image.Tag.ToString();
                        string strMathImgPath = "";
                        bool bFlag = AxMathUtils.GetAxMath(ref strMath, ref strMathImgPath, AxMathUtils.ImgType.BMP, AxMathUtils.MathOption.Tip);
                        if (bFlag && !string.IsNullOrEmpty(strMath) && File.Exists(strMathImgPath))
                        {
                            InsertImage(strMathImgPath, strMath, null, FormulaType.LaText);
                        }
                    }
                }
            }
            else if (selectElement == null || selectElement.GetType().Name != "CropThumb")
            {
                EditRichTextBox currentRichTextBox = sender as EditRichTextBox;
                ClearCroppingAdorner(currentRichTextBox);
            }
        }

        /// <summary>
        /// Walks every Image under the given box and removes at most one CroppingAdorner from each.
        /// An image with no adorner layer ends the whole walk, so images after it keep their
        /// adorners.
        /// </summary>
        public void ClearCroppingAdorner(EditRichTextBox richTextBox)
        {
            List<ControlImage> images = VisualTreeUtils.GetChildObjects<ControlImage>(richTextBox, "");
            if (images == null || images.Count <= 0)
            {
                return;
            }
            foreach (var image in images)
            {
                FrameworkElement element = image;
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(element);
                if (layer == null)
                {
                    return;
                }
                Adorner[] adorners = layer.GetAdorners(element);
                if (adorners != null && adorners.Length > 0)
                {
                    foreach (var v in adorners)
                    {
                        if (v.GetType() == typeof(CroppingAdorner))
                        {
                            layer.Remove(v);
                            break;
                        }
                    }
                }
            }
        }

        private void EditRichTextBox_Loaded(object sender, RoutedEventArgs e)
        {

            // The handlers are attached once per Loaded event, so a box that is loaded several
            // times gets them again each time.
            if (Validation)
            {
                this.TextChanged += EditRichTextBox_TextChanged;
                this.KeyUp += EditRichTextBox_KeyUp;
            }



            // An empty converted string means there is no content. The document is then replaced
            // by one built from QuestionFlag.INPUT, and IsContentNull marks it as the placeholder.
            if (QuestionConvertToEdit.ConvertToString(Document) == "")
            {
                Document = RalmeNix.CommonUIControl.Converts.QuestionConvert.QuestionConvertToEdit.ConvertFromString(QuestionFlag.INPUT, false, false, false, false);
                IsContentNull = true;
            }
        }

        private void EditRichTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        void EditRichTextBox_KeyUp(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Measures the HTML produced from the document's XAML, not the visible text. Returns true
        /// when within MaxLength; otherwise shows PopupBoxContent and returns false. With MaxLength
        /// left at 0, any non-empty HTML counts as too long.
        /// </summary>
        public bool IsMaxLength()
        {
            bool bRes = true;
            // Assigning a FlowDocument copies only the reference, so backDocument and Document
            // name the same object when RunSetLanguage receives it.
            var backDocument = Document;
            backDocument = FlowDocumentFlag.RunSetLanguage(backDocument);
            var backXaml = XamlWriter.Save(backDocument);
            var html = XamlToHtmlConverter.ConvertXamlToHtml(backXaml);
            if (html.Length > this.MaxLength)
            {
                MsgBoxService.ShowPopupMsg(PopupBoxContent, true);
                bRes = false;
            }

            return bRes;
        }

        /// <summary>
        /// On leaving the box: restores the placeholder when the box is empty, sets the placeholder
        /// or normal colour, and clears croppers. Unless the toolbar's IsInsertSing flag is set, it
        /// then rebuilds the document from its own XAML.
        /// </summary>
        private void EditRichTextBox_LostFocus(object sender, RoutedEventArgs e)
        {

            if (QuestionConvertToEdit.ConvertToString(Document) == "")
            {

                Document = RalmeNix.CommonUIControl.Converts.QuestionConvert.QuestionConvertToEdit.ConvertFromString(QuestionFlag.INPUT, false, false, false, false);
                IsContentNull = true;
            }
            else
            {
                IsContentNull = false;
            }

            // Placeholder content is drawn in grey and real content in black. The same check
            // recurs in GotFocus and OnTextChanged.
            if (QuestionConvertToEdit.ConvertToString(Document) == QuestionFlag.INPUT)
            {
                this.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bbbbbb"));
            }
            else
            {
                this.Foreground = new SolidColorBrush(Colors.Black);
            }
            EditRichTextBox currentRichTextBox = sender as EditRichTextBox;
            ClearCroppingAdorner(currentRichTextBox);

            // The toolbar is looked up as a child of the parent RichTextEditor. When it reports
            // IsInsertSing, the method returns before the XAML round trip.
            RichTextEditor parent = VisualTreeUtils.GetParentObject<RichTextEditor>(this, "");
            if (null != parent)
            {
                RichToolBar richToolBar = VisualTreeUtils.GetChildObject<RichToolBar>(parent, "");
                if (null != richToolBar && richToolBar.IsInsertSing)
                    return;
            }
            // Save-then-parse yields a fresh FlowDocument that holds only what XamlWriter
            // serialises. Anything it cannot save, such as event handlers on elements, is dropped.
            Document = FlowDocumentFlag.RunSetLanguage(Document);
            var backXaml = XamlWriter.Save(Document);
            var backDocument = (FlowDocument)XamlReader.Parse(backXaml);
            Document = backDocument;
        }

        /// <summary>
        /// Entering a box that shows the placeholder replaces it with an empty document and scrolls
        /// back to the left edge, so the user types into a blank box.
        /// </summary>
        private void EditRichTextBox_GotFocus(object sender, RoutedEventArgs e)
        {

            if (QuestionConvertToEdit.ConvertToString(Document) == QuestionFlag.INPUT)
            {
                Document = RalmeNix.CommonUIControl.Converts.QuestionConvert.QuestionConvertToEdit.ConvertFromString("", false, false, false, false);
                ScrollToHorizontalOffset(0);
            }


            // Runs after the swap above, so a box that held the placeholder now gets the black
            // foreground.
            if (QuestionConvertToEdit.ConvertToString(Document) == QuestionFlag.INPUT)
            {
                this.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bbbbbb"));
            }
            else
            {
                this.Foreground = new SolidColorBrush(Colors.Black);
            }
        }

        /// <summary>
        /// Sets the placeholder or normal colour on the first text change only; later changes rely
        /// on the focus handlers.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (first)
            {
                if (QuestionConvertToEdit.ConvertToString(Document) == QuestionFlag.INPUT)
                {
                    this.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#bbbbbb"));
                }
                else
                {
                    this.Foreground = new SolidColorBrush(Colors.Black);
                }
                first = false;
            }
        }

        /// <summary>
        /// Pastes through ClipBoardAnalyzer. A Bitmap result is inserted as an image file.
        /// Otherwise the analysed text is written back to the clipboard and handed to the built-in
        /// Paste, unless table markup is refused by context.
        /// </summary>
        private void PaseHandlers(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                RichTextEditor parent = VisualTreeUtils.GetParentObject<RichTextEditor>(this, "");
                // ClipBoardAnalyzer.MaxImageWidth is static and shared by every editor, so it is
                // reset before each paste. A table position overrides the "Connection" size, and
                // that overrides this box's own MaxImageWidth.
                ClipBoardAnalyzer.ClipBoardAnalyzer.MaxImageWidth = MaxImageWidth;
                string imageType = DataFormats.Text;
                bool bCheck = FlowDocumentHelper.CheckElement(Selection.Start, typeof(Table));
                if (bCheck)
                {
                    ClipBoardAnalyzer.ClipBoardAnalyzer.MaxImageWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.TableImage_size);
                }
                else if (null != parent && !string.IsNullOrEmpty(parent.Uid) && parent.Uid == "Connection")
                {
                    ClipBoardAnalyzer.ClipBoardAnalyzer.MaxImageWidth = (int)ImageSizeUtils.MillimetreConvertPixel(SystemConstValue.ConnectionImage_size);
                }

                // Analyzer overwrites imageType through its out argument, so its DataFormats.Text
                // starting value is only a default.
                string pasteValue = ClipBoardAnalyzer.ClipBoardAnalyzer.Analyzer(out imageType);
                if (string.IsNullOrEmpty(pasteValue))
                {
                    return;
                }

                // For bitmap content, the returned value is used as an image file path and goes
                // straight into InsertImage, skipping the table checks.
                if (imageType == DataFormats.Bitmap)
                {
                    InsertImage(pasteValue, "", Document);
                    return;
                }

                Table tb;
                // When the selection covers a table, that table is removed from the document's
                // top-level blocks, the selection is emptied, and pasted table markup is then
                // allowed.
                bool bTable = FlowDocumentHelper.IsSelectRange(new TextRange(Selection.Start, Selection.End), out tb, "table");
                if (bTable)
                {
                    Document.Blocks.Remove(tb);
                    Selection.Text = "";
                    bCheck = false;
                }
                // Table markup is refused when the caret is inside a table or when
                // IsCanInsertTable is false. Each case shows the same warning and leaves the
                // document unchanged.
                if (bCheck && pasteValue.IndexOf("<Table") > 0)
                {
                    MsgBoxService.ShowPopupMsg(RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_PasteNotTable, RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_PasteLimit, MessageImage.Warn);
                    return;
                }
                if (!this._isCanInsertTable && pasteValue.IndexOf("<Table") > 0)
                {
                    MsgBoxService.ShowPopupMsg(RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_PasteNotTable, RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_PasteLimit, MessageImage.Warn);
                    return;
                }

                // The processed value is written back to the clipboard so the built-in Paste below
                // reads it instead of the raw data: plain text through SetDataObject, other
                // formats under their own format name.
                if (DataFormats.Text.Equals(imageType))
                {
                    Clipboard.SetDataObject(pasteValue);
                }
                else
                {
                    Clipboard.SetData(imageType, pasteValue);
                }

                Paste();
            }
            catch (OutOfMemoryException)
            {
                Clipboard.Clear();
            }
            catch (Exception ex)
            {
                Clipboard.Clear();
                MsgBoxService.ShowPopupMsg(RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_PaseError, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SaveFailed, MessageImage.Warn);
                Log.Write(Log.LogType.Error, RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_SaveClipboardData + "\n" + ex.Message, "", "");
            }
        }

        /// <summary>
        /// Enables paste whenever the clipboard returns a data object. Otherwise CanExecute keeps
        /// its default of false. Handled stays false so that other handlers are still consulted.
        /// </summary>
        private void CanExecuteHandler(object sender, CanExecuteRoutedEventArgs args)
        {
            try
            {
                IDataObject data = Clipboard.GetDataObject();
                if (data != null)
                {
                    args.CanExecute = true;
                    args.Handled = false;
                }
            }
            catch (OutOfMemoryException)
            {
                Clipboard.Clear();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.ToString(), "", "");
            }

        }

        /// <summary>
        /// Scales a size down to maxtImageWidth while keeping the aspect ratio. Example: 1000×500
        /// with a cap of 400 gives 400×200; 300×150 is returned as is.
        /// </summary>
        private System.Drawing.Size SizeAdjust(double paraWidth, double paraHeight)
        {
            System.Drawing.Size adjustSize = new System.Drawing.Size();
            if (paraWidth > maxtImageWidth)
            {
                adjustSize.Width = (int)maxtImageWidth;
                adjustSize.Height = (int)(paraHeight * (maxtImageWidth / paraWidth));
            }
            else
            {
                adjustSize.Width = (int)paraWidth;
                adjustSize.Height = (int)paraHeight;
            }

            return adjustSize;
        }

        /// <summary>
        /// A selection that FlowDocumentHelper reports as table columns is cut with OnCutColumns;
        /// anything else uses the built-in Cut. Out-of-memory errors are swallowed, and other
        /// errors show a message.
        /// </summary>
        private void CutHandlers(object sender, ExecutedRoutedEventArgs args)
        {
            try
            {
                Table tb;
                bool bColumn = FlowDocumentHelper.IsSelectRange(new TextRange(Selection.Start, Selection.End), out tb, "column");

                if (bColumn)
                {
                    FlowDocumentHelper.OnCutColumns(this);
                    return;
                }

                Cut();
            }
            catch (OutOfMemoryException)
            {
            }
            catch (Exception ex)
            {
                MsgBoxService.ShowPopupMsg(RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_ClipboardErrors + "\n" + ex.Message, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SaveFailed, MessageImage.Error);

            }
        }

        /// <summary>
        /// Cut is always enabled, so CutHandlers decides at run time what to do.
        /// </summary>
        private void CanExecuteCutHandler(object sender, CanExecuteRoutedEventArgs args)
        {
            args.CanExecute = true;
        }

        /// <summary>
        /// Works only when the selection is collapsed: it focuses the box and applies
        /// CurrentFontFamily to an empty range at the caret. A non-empty selection is left
        /// unchanged.
        /// </summary>
        public void SetFontFamily()
        {
            try
            {
                if (Selection.Start == Selection.End)
                {
                    TextRange textRange = new TextRange(this.CaretPosition, this.CaretPosition);
                    this.Focus();
                    textRange.ApplyPropertyValue(Control.FontFamilyProperty, CurrentFontFamily);
                }
            }
            catch (System.Exception ex)
            {
                Log.Write(Log.LogType.Error, ex.StackTrace, "EditRichTextBox.SetFontFamily", "");
            }
        }

        /// <summary>
        /// Inserts an image at the caret, replacing any selection. With bReload, the file is first
        /// re-encoded as a PNG in the temp folder. The image is then loaded, scaled to fit 424×424,
        /// tagged with its formula type's Uid and given a hover tooltip when it is too wide.
        /// </summary>
        public void InsertImage(string strImagePath, string tag = "", FlowDocument textBox = null, FormulaType type = FormulaType.GIF, bool bReload = true)
        {
            if (string.IsNullOrEmpty(strImagePath))
                return;
            try
            {
                string strTempImagePath = strImagePath;
                if (bReload)
                {
                    // The file is read through System.Drawing and converted via a GDI handle. Both
                    // the handle and the Bitmap are released in finally, even when the conversion
                    // throws.
                    System.Drawing.Bitmap formulaImg = new System.Drawing.Bitmap(strImagePath);
                    IntPtr hBitmap = IntPtr.Zero;
                    BitmapSource source;
                    try
                    {
                        hBitmap = formulaImg.GetHbitmap();
                        source = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    }
                    finally
                    {
                        if (hBitmap != IntPtr.Zero)
                        {
                            DeleteObject(hBitmap);
                        }
                        formulaImg.Dispose();
                    }
                    PngBitmapEncoder encoder = new PngBitmapEncoder();
                    encoder.Frames.Add(BitmapFrame.Create(source));
                    // The name is the hour, minute and second added together, then the
                    // milliseconds appended. Example: 10:20:30.045 gives 60 and "45", so the file
                    // is "6045.png".
                    string file_name = (DateTime.Now.Hour + DateTime.Now.Minute + DateTime.Now.Second) + DateTime.Now.Millisecond.ToString(CultureInfo.InvariantCulture);
                    strTempImagePath = SystemConstValue.TEMP_DATA_PATH + @"\" + file_name + ".png";
                    using (Stream stream = File.Create(strTempImagePath))
                    {
                        encoder.Save(stream);
                    }
                }


                // OnLoad reads the whole file during EndInit, and IgnoreImageCache forces a fresh
                // read even if the same path was loaded before.
                BitmapImage bi = new BitmapImage()
                {
                    CacheOption = BitmapCacheOption.OnLoad,
                    CreateOptions = BitmapCreateOptions.IgnoreImageCache
                };
                bi.BeginInit();
                bi.UriSource = new Uri(strTempImagePath, UriKind.Relative);
                bi.EndInit();
                BitmapSource bs = bi;
                // The longer side is scaled to at most 424 with the aspect kept. Example: 848×424
                // takes the width branch, so the width becomes 424 and the height 424×424/848 =
                // 212; 300×200 stays as is.
                double height = 424;
                double width = 424;
                //调整图片大小
                if (bi.Height > bi.Width)
                {
                    if (bi.Height < height)
                    {
                        height = bi.Height;
                        width = bi.Width;
                    }
                    else
                    {
                        width = (bi.Width * height) / bi.Height;
                    }
                }
                else
                {
                    if (bi.Width < width)
                    {
                        height = bi.Height;
                        width = bi.Width;
                    }
                    else
                    {
                        height = (bi.Height * width) / bi.Width;
                    }
                }

                ControlImage imgMaxLenRun = new ControlImage
                {
                    Source = bs,
                    Stretch = System.Windows.Media.Stretch.Fill,
                    StretchDirection = StretchDirection.DownOnly,
                    Width = width,
                    Height = height,
                    Tag = tag,
                    MaxHeight = bi.Height,
                    MaxWidth = bi.Width
                };


                Selection.Text = "";
                // Stores the type's Uid code, "mt", "lt" or empty. The double-click handler reads
                // it back through GetFormulaType.
                imgMaxLenRun.Uid = EditRichTextBox.GetFormulaExt(type);
                // Passing the caret position to the InlineUIContainer constructor inserts the
                // image into the document at that point.
                InlineUIContainer run_cont = new InlineUIContainer(imgMaxLenRun, this.CaretPosition)
                {
                    BaselineAlignment = BaselineAlignment.Center
                };

                this.Focus();
                // Moving the caret past the container means the next typing or insertion follows
                // the image.
                this.CaretPosition = run_cont.ContentEnd;

                // Same tooltip rule as on mouse move, except that the test here uses the natural
                // pixel width (bi.Width) instead of the rendered width.
                bool bReinitialize = false;
                if (FlowDocumentHelper.CheckTable(imgMaxLenRun, typeof(Table)))
                {
                    int cellCount = FlowDocumentHelper.GetCellCount(imgMaxLenRun, typeof(Table));
                    if (cellCount > 0 && bi.Width > this.ActualWidth / cellCount)
                    {
                        bReinitialize = true; ;
                    }
                }
                else
                {

                    if (bi.Width > this.ActualWidth)
                    {
                        bReinitialize = true;
                    }
                }


                if (bReinitialize)
                {
                    double ScreenWidth = SystemParameters.PrimaryScreenWidth;
                    double ScreenHeight = SystemParameters.WorkArea.Height;
                    ControlImage hoverImg = new ControlImage
                    {
                        Source = imgMaxLenRun.Source.Clone(),
                        Width = imgMaxLenRun.ActualWidth,
                        Height = imgMaxLenRun.ActualHeight,
                        MaxWidth = ScreenWidth - 20,
                        MaxHeight = ScreenHeight
                    };
                    if (string.IsNullOrEmpty(imgMaxLenRun.Uid))
                    {
                        hoverImg.MaxWidth = ScreenWidth * 0.6;
                        hoverImg.MaxHeight = ScreenHeight * 0.6;
                    }

                    imgMaxLenRun.ToolTip = hoverImg;
                }
            }
            catch (Exception e)
            {
                // Any failure is logged with this method's name and swallowed, so callers get no
                // signal that the insert failed.
                Log.Write(Log.LogType.Error, e.ToString(), "图片添加失败", "EditRichTextBox.InsertImage");
            }

        }

        /// <summary>
        /// Maps a formula type to the code stored in an image's Uid. Any type other than MathType
        /// and LaText, GIF included, maps to an empty string.
        /// </summary>
        public static string GetFormulaExt(FormulaType type)
        {
            switch (type)
            {
                case FormulaType.MathType:
                    {
                        return "mt";
                    }
                case FormulaType.LaText:
                    {
                        return "lt";
                    }
            }

            return "";
        }

        /// <summary>
        /// Reverses GetFormulaExt: "mt" and "lt" map back to their types, and any other string,
        /// including empty, gives GIF.
        /// </summary>
        public static FormulaType GetFormulaType(string type)
        {
            switch (type)
            {
                case "mt":
                    {
                        return FormulaType.MathType;
                    }
                case "lt":
                    {
                        return FormulaType.LaText;
                    }
            }

            return FormulaType.GIF;
        }

        #endregion
        /// <summary>
        /// Number of blank markers found by the last ModifySpaceList. InsertSpace refuses to add
        /// one once this reaches MaxItemCount.
        /// </summary>
        public int SpaceNow = 0;
        /// <summary>
        /// ModifySpaceList does nothing unless this is true.
        /// </summary>
        public bool isSpaceMode = false;
        public int MaxItemCount = 30;

        /// <summary>
        /// Recounts the blanks after a change, reported with type 0. It is skipped while
        /// InsertSpace or InsertSpaceSplit is adding an image, because InsertSpace reports its own
        /// insertion with type 1.
        /// </summary>
        public override void ChangeHand()
        {
            if (!isInAdd)
            {
                ModifySpaceList(0);
            }
        }
        public bool isInAdd = false;
        /// <summary>
        /// Raised by ModifySpaceList with the old and new comma-joined blank lists whenever they
        /// differ.
        /// </summary>
        public event SpaceHandler AdjustSpace;
        /// <summary>
        /// Adds a blank image tagged with the next id and reports it through ModifySpaceList(1).
        /// Example: with maxSpace 100, the tag is "[space=100]", the event carries index 100, and
        /// maxSpace then becomes 101.
        /// </summary>
        public void InsertSpace()
        {
            if (SpaceNow >= MaxItemCount)
            {
                MsgBoxService.ShowPopupMsg(RalmeNix.CommonUIControl.Language.LanguageFactory.
                    LanguageKeys.CommonUIControl_BlankThan30 + MaxItemCount + RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Individual,
                       RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_Warning, RalmeNix.UIResources.Enums.MessageImage.Attention);
                return;
            }
            isInAdd = true;
            string path = System.AppDomain.CurrentDomain.BaseDirectory + "Themes\\Images\\QuestionImage\\RichTextBoxEdit\\SpaceInput.png";
            InsertImage(path, "[space=" + maxSpace + "]", null);
            ModifySpaceList(1);
            maxSpace++;
            isInAdd = false;
        }
        /// <summary>
        /// The split marker image is tagged "[split='true']", which the "[space=" pattern does not
        /// match, so it is never counted as a blank.
        /// </summary>
        public void InsertSpaceSplit()
        {
            // isInAdd is set only while the split marker is inserted, so ChangeHand does not
            // call ModifySpaceList for that change.
            isInAdd = true;
            string path = System.AppDomain.CurrentDomain.BaseDirectory + "Themes\\Images\\QuestionImage\\RichTextBoxEdit\\orone.png";
            InsertImage(path, "[split='true']", null);
            isInAdd = false;

        }
        /// <summary>
        /// Comma-joined blank ids in document order, as found by the last ModifySpaceList, for
        /// example "100,102".
        /// </summary>
        public string SpaceList = "";
        /// <summary>
        /// Next id handed out by InsertSpace. Ids start at 100 and only increase, so removing a
        /// blank never frees its id.
        /// </summary>
        public int maxSpace = 100;
        /// <summary>
        /// Rebuilds SpaceList from the serialised document and raises AdjustSpace when it changes.
        /// Example: markers 100 and 102 remain while SpaceList was "100,101,102", so SpaceNow
        /// becomes 2 and the event carries old "100,101,102" and new "100,102".
        /// </summary>
        public void ModifySpaceList(int otype)
        {
            if (!isSpaceMode)
            {
                return;
            }

            string strQuesInput = QuestionConvertToEdit.ConvertToString(Document);

            // With no markers and an empty SpaceList there is nothing to report. When markers were
            // removed but SpaceList is not empty, the method goes on and reports the now-empty
            // list.
            if (string.IsNullOrEmpty(strQuesInput) || strQuesInput == QuestionFlag.INPUT || !strQuesInput.Contains("[space="))
            {
                if (SpaceList.Length < 1)
                {
                    return;
                }
            }

            string strTempSpace = "";

            // Expects each marker in the serialised string as code="[space=ID]", case-insensitive.
            // The ID between "=" and "]" is captured.
            Regex regex = new Regex(@"code=""\[space=([^""]+)\]""", RegexOptions.IgnoreCase);
            MatchCollection mc = regex.Matches(strQuesInput);
            SpaceNow = mc.Count;
            if (mc.Count >= 1)
            {
                for (int i = 0; i < mc.Count; i++)
                {
                    strTempSpace += strTempSpace.Length > 0 ? "," + mc[i].Groups[1].Value : mc[i].Groups[1].Value;
                }
            }
            if (SpaceList != strTempSpace)
            {
                // The index sent is the current maxSpace, which InsertSpace increments only after
                // this call returns.
                AdjustSpace(this, new SpaceEventArgs { index = maxSpace, type = otype, oldSpaceList = SpaceList, newSpaceList = strTempSpace });
            }
            SpaceList = strTempSpace;

        }
        #region space event args

        /// <summary>
        /// Event data for AdjustSpace. type is 1 for an InsertSpace insertion and 0 for changes
        /// found through ChangeHand; index is maxSpace at the time of the event.
        /// </summary>
        public class SpaceEventArgs : EventArgs
        {
            public int index { get; set; }
            public int type { get; set; }
            public string oldSpaceList { get; set; }
            public string newSpaceList { get; set; }
        }
        public delegate void SpaceHandler(object sender, SpaceEventArgs arg);

        #endregion
    }
}
