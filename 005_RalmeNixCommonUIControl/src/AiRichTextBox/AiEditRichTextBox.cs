/*
 * Extends a bindable rich text box into an editor for question text, with pasted or inserted
 * pictures, GIF emoticon buttons and formula images kept inline in the FlowDocument. Clipboard
 * paste and cut are routed through its own command handlers: the paste handler asks
 * ClipBoardAnalyzer for a processed path and format, and either inserts a picture or hands the
 * data back to the clipboard for the normal paste. Clicking an image fixes its size and attaches a
 * CroppingAdorner, and clicks elsewhere or losing focus strip every such adorner. On focus loss
 * the document is also rebuilt from its own XAML.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Resources;
using RalmeNix.CommonUIControl.QuestionControl.ImageResizing;
using RalmeNix.CommonUIControl.QuestionControl.RichTextEditorControl;
using RalmeNix.CommonUIControl.QuestionControl.EditHelper;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.CommonUIControl.QuestionControl.ClipBoardAnalyzer;
using RalmeNix.BusinessCommon.MsgBoxService;
using System.Windows.Threading;
using System.Windows.Markup;
using RalmeNix.CommonUIControl.QuestionControl.XamlHtmlConvert;

namespace RalmeNix.CommonUIControl.AiRichTextBox
{
    public class AiEditRichTextBox : BindableRichTextBox
    {
        /// <summary>
        /// Widest image allowed in pixels, converted from the millimetre constant TitleImage_size;
        /// SizeAdjust scales against it.
        /// </summary>
        private int maxtImageWidth = (int)MelroRex.LaunchUtils.ImageSizeUtils.MillimetreConvertPixel(RalmeNix.BusinessCommon.ConstValue.SystemConstValue.TitleImage_size);

        private bool first = true;

        /// <summary>
        /// GDI DeleteObject, used to release the HBITMAP that Bitmap.GetHbitmap allocates once a
        /// WPF BitmapSource has been copied from it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);

        public int MaxImageWidth
        {
            get { return this.maxtImageWidth; }
            set { maxtImageWidth = value; }
        }

        #region
        /// <summary>
        /// 最大输入内容
        /// </summary>
        private int maxLength;

        public int MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; }
        }

        /// <summary>
        /// 是否有验证
        /// </summary>
        private bool validation;

        public bool Validation
        {
            get { return validation; }
            set { validation = value; }
        }

        /// <summary>
        /// 弹出框的文字提示信息
        /// </summary>
        private string popupBoxContent;

        public string PopupBoxContent
        {
            get { return popupBoxContent; }
            set { popupBoxContent = value; }
        }


        /// <summary>
        /// 是否可以插入表格
        /// </summary>
        private bool isCanInsertTable = true;

        public bool IsCanInsertTable
        {
            get { return isCanInsertTable; }
            set { isCanInsertTable = value; }
        }

        #endregion

        public AiEditRichTextBox()
        {
            KeyGesture BKeyGesture = new KeyGesture(Key.B, ModifierKeys.Control);
            InputBinding BInputBinding = new InputBinding(ApplicationCommands.NotACommand, BKeyGesture);

            KeyGesture IKeyGesture = new KeyGesture(Key.I, ModifierKeys.Control);
            InputBinding IInputBinding = new InputBinding(ApplicationCommands.NotACommand, IKeyGesture);

            this.InputBindings.Add(BInputBinding);
            this.InputBindings.Add(IInputBinding);
            // Paste and Cut are taken over with instance handlers so the clipboard can be
            // preprocessed and clipboard exceptions caught here instead of escaping from the base
            // control.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, PaseHandlers, CanExecuteHandler));
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, CutHandlers, CanExecuteCutHandler));

            this.AllowDrop = false;
            IsDocumentEnabled = true;
            this.AcceptsReturn = true;
            this.AcceptsTab = true;

            this.Language = System.Windows.Markup.XmlLanguage.GetLanguage("en");

            this.BorderThickness = new Thickness(1);
            this.BorderBrush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFC6C6C6"));
        }

        /// <summary>
        /// The editing handlers are attached only if the box is not read-only at the end of
        /// initialization; setting IsReadOnly later neither adds nor removes them.
        /// </summary>
        public override void EndInit()
        {
            base.EndInit();
            if (!IsReadOnly)
            {
                this.GotFocus += new System.Windows.RoutedEventHandler(EditRichTextBox_GotFocus);
                this.LostFocus += new System.Windows.RoutedEventHandler(EditRichTextBox_LostFocus);
                this.Loaded += new System.Windows.RoutedEventHandler(EditRichTextBox_Loaded);
                this.PreviewMouseDown += new MouseButtonEventHandler(EditRichTextBox_PreviewMouseDown);
            }
        }

        /// <summary>
        /// Hit-tests the point under the mouse; a single click on an Image gives that image a
        /// cropping adorner, while a click on anything other than an image or a CropThumb removes
        /// all cropping adorners in this box.
        /// </summary>
        private void EditRichTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Point point = Mouse.GetPosition(this);

            point = this.TranslatePoint(point, this);

            FrameworkElement source = this.InputHitTest(point) as FrameworkElement;

            if (source != null && source is System.Windows.Controls.Image)
            {
                System.Windows.Controls.Image imgObj = source as System.Windows.Controls.Image;

                if (e.ClickCount == 1)
                {
                    bool IsTable = FlowDocumentHelper.CheckTable(imgObj, typeof(System.Windows.Documents.Table));
                    double maxWidth = 0;
                    double maxHeight = 0;
                    var rte = MelroRex.LaunchUtils.VisualTreeUtils.GetParentObject<AiRichTextEditor>(this, string.Empty);
                    maxWidth = (int)MelroRex.LaunchUtils.ImageSizeUtils.MillimetreConvertPixel(RalmeNix.BusinessCommon.ConstValue.SystemConstValue.TitleImage_size);
                    maxHeight = (int)MelroRex.LaunchUtils.ImageSizeUtils.MillimetreConvertPixel(RalmeNix.BusinessCommon.ConstValue.SystemConstValue.TitleImage_size);

                    // Copying the rendered size into Width and Height gives the adorner a fixed
                    // starting size to resize from, and StretchDirection.Both lets the image grow
                    // as well as shrink.
                    imgObj.Width = imgObj.ActualWidth;
                    imgObj.Height = imgObj.ActualHeight;
                    imgObj.StretchDirection = System.Windows.Controls.StretchDirection.Both;

                    var editRichTextBox = sender as AiEditRichTextBox;
                    // Existing cropping adorners on all images are cleared first, so at most one
                    // image in the box carries one after this click.
                    ClearCroppingAdorner(editRichTextBox);
                    FrameworkElement element = imgObj as FrameworkElement;
                    element.Focus();
                    // The adorned rectangle starts 2 pixels up and to the left of the image and is
                    // 2 pixels larger, so the crop frame sits just outside the image edge.
                    Rect adornedElementRect = new Rect(-2, -2, element.ActualWidth + 2, element.ActualHeight + 2);
                    AdornerLayer aly = AdornerLayer.GetAdornerLayer(element);
                    //得到所有的Adorner
                    var adorners = aly.GetAdorners(element);
                    if (adorners != null && adorners.Length > 0)
                    {
                        foreach (Adorner item in adorners)
                        {
                            //如果找到了当前控件的Adorner,直接返回
                            if (item.GetType().Equals(typeof(CroppingAdorner))) return;
                        }
                    }

                    CroppingAdorner cpa = new CroppingAdorner(element, adornedElementRect, maxWidth, maxHeight);
                    cpa.IsEnabled = true;
                    cpa.Name = "CLP";
                    aly.Add(cpa);
                    aly.Name = "aly";
                    aly.Focusable = true;
                    element.IsEnabled = true;
                }
            }
            else if (source == null || !(source.GetType().Name == "CropThumb"))
            {
                var editRichTextBox = sender as AiEditRichTextBox;
                ClearCroppingAdorner(editRichTextBox);
            }
        }

        /// <summary>
        /// Walks every Image in the box's visual tree and removes the first CroppingAdorner on
        /// each; if an image has no adorner layer the loop ends there.
        /// </summary>
        public void ClearCroppingAdorner(AiEditRichTextBox richTextBox)
        {
            List<System.Windows.Controls.Image> imgObjs = MelroRex.LaunchUtils.VisualTreeUtils.GetChildObjects<System.Windows.Controls.Image>(richTextBox, string.Empty);

            if (imgObjs == null || !(imgObjs.Count > 0)) { return; }

            foreach (var imgObj in imgObjs)
            {
                FrameworkElement element = imgObj as FrameworkElement;

                AdornerLayer aly = AdornerLayer.GetAdornerLayer(element);

                if (aly == null) return;
                //获取所有的Adorner
                var adorners = aly.GetAdorners(element);

                if (adorners != null && adorners.Length > 0)
                {
                    foreach (var item in adorners)
                    {
                        //找到当前控件绑定的裁剪Adorner后移除
                        if (item.GetType().Equals(typeof(CroppingAdorner)))
                        {
                            aly.Remove(item);
                            break;
                        }
                    }
                }
            }
        }

        private void EditRichTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            // The handlers are attached on each Loaded event while Validation is true; both
            // handler bodies are empty.
            if (Validation)
            {
                this.TextChanged += new TextChangedEventHandler(EditRichTextBox_TextChanged);
                this.KeyUp += new KeyEventHandler(EditRichTextBox_KeyUp);
            }
            this.Style = null;//加载非编辑框样式
        }

        private void EditRichTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
        }

        private void EditRichTextBox_KeyUp(object sender, KeyEventArgs e)
        {
        }


        /// <summary>
        /// Serializes the document to XAML, converts that to HTML and compares the HTML string
        /// length to MaxLength; for example, with MaxLength left at 0, any non-empty HTML shows
        /// PopupBoxContent and returns false.
        /// </summary>
        public bool IsMaxLength()
        {
            bool aFlag = true;
            var tmpDoc = this.Document;
            // RunSetLanguage is applied before XamlWriter.Save, matching the same step in the
            // LostFocus round-trip.
            tmpDoc = FlowDocumentFlag.RunSetLanguage(tmpDoc);
            string contents = XamlWriter.Save(tmpDoc);
            string Html = XamlToHtmlConverter.ConvertXamlToHtml(contents);
            if (Html.Length > MaxLength)
            {
                MsgBoxService.ShowPopupMsg(PopupBoxContent, true);
                aFlag = false;
            }
            return aFlag;
        }

        /// <summary>
        /// On focus loss, cropping adorners are removed and the document is replaced by a copy
        /// parsed from its own XAML, unless the enclosing RichTextEditor's RichToolBar reports
        /// IsInsertSing.
        /// </summary>
        private void EditRichTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var editRichTextBox = sender as AiEditRichTextBox;
            ClearCroppingAdorner(editRichTextBox);
            var parent = MelroRex.LaunchUtils.VisualTreeUtils.GetParentObject<RichTextEditor>(this, string.Empty);
            if (parent != null)
            {
                var toolbar = MelroRex.LaunchUtils.VisualTreeUtils.GetChildObject<RichToolBar>(parent, string.Empty);
                if (toolbar != null)
                {
                    // While the toolbar's IsInsertSing flag is set, the XAML round-trip below is
                    // skipped and the document object is left as it is.
                    if (toolbar.IsInsertSing) return;
                }
            }

            Document = FlowDocumentFlag.RunSetLanguage(Document);
            var contents = System.Windows.Markup.XamlWriter.Save(Document);
            // After the replacement, the document holds only what XamlWriter.Save wrote out, as
            // fresh element instances.
            var tmpDoc = (FlowDocument)System.Windows.Markup.XamlReader.Parse(contents);
            Document = tmpDoc;
        }

        private void EditRichTextBox_GotFocus(object sender, RoutedEventArgs e)
        {

        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Lets ClipBoardAnalyzer turn clipboard contents into a path plus a data format; bitmap
        /// results are inserted as images and any other format goes through the standard paste.
        /// </summary>
        private void PaseHandlers(object sender, ExecutedRoutedEventArgs args)
        {
            if (this.IsReadOnly || !this.IsEnabled)
            {
                return;
            }

            try
            {
                string format;//clipboard data format
                // An empty or null path means the analyzer produced nothing usable, and the paste
                // ends without changing the document.
                string path = ClipBoardAnalyzer.Analyzer(out  format);
                if (string.IsNullOrEmpty(path))
                {
                    return;
                }

                if (format == System.Windows.DataFormats.Bitmap)
                {
                    // With three arguments this call binds to the overload without the optional
                    // formula parameter, since C# prefers a candidate that needs no default
                    // arguments.
                    InsertImage(path, string.Empty, this.Document);
                }
                else
                {
                    // The analyzer's result is written back to the clipboard under the same
                    // format, so the base Paste below reads the processed data and not the
                    // original clipboard contents.
                    System.Windows.Clipboard.SetData(format, path);
                    this.Paste(); //MSD:Paste event doesn't bubble so it won't be handled by this class directly.
                }
            }
            catch (OutOfMemoryException)
            {
                System.Windows.Clipboard.Clear();
            }
            catch (Exception ex)
            {
                System.Windows.Clipboard.Clear();
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Exception, "保存剪贴板中的图片到本地错误!\n" + ex.Message);
            }

        }

        /// <summary>
        /// Paste is disabled and marked handled when the box is read-only or disabled; otherwise it
        /// is enabled only when GetDataObject returns an object, and any exception leaves
        /// CanExecute at its default of false.
        /// </summary>
        private void CanExecuteHandler(object sender, CanExecuteRoutedEventArgs args)
        {
            if (this.IsReadOnly || !this.IsEnabled)
            {
                args.CanExecute = false;
                args.Handled = true;
            }
            else
            {
                try
                {
                    System.Windows.IDataObject data = System.Windows.Clipboard.GetDataObject();
                    if (data != null)
                    {
                        args.CanExecute = true;
                        args.Handled = false;
                    }
                }
                catch (OutOfMemoryException)
                {
                    System.Windows.Clipboard.Clear();
                }
                catch (Exception ex)
                {
                }
            }


        }

        /// <summary>
        /// Scales a size down in proportion to fit maxtImageWidth and leaves smaller sizes
        /// unchanged; for example, with a limit of 400, an 800 by 600 input gives 400 by (int)(600
        /// * 0.5) = 300.
        /// </summary>
        private System.Drawing.Size SizeAdjust(double paraWidth, double paraHeight)
        {
            System.Drawing.Size size;
            size = new System.Drawing.Size();
            if (paraWidth > maxtImageWidth)
            {
                size.Width = maxtImageWidth;
                size.Height = (int)(paraHeight * (maxtImageWidth / paraWidth));
            }
            else
            {
                size.Width = (int)paraWidth;
                size.Height = (int)paraHeight;
            }

            return size;
        }

        /// <summary>
        /// Performs the base Cut; an out-of-memory exception is ignored, and other exceptions are
        /// shown in a popup with the clipboard error and save-failed language keys.
        /// </summary>
        private void CutHandlers(object sender, ExecutedRoutedEventArgs args)
        {
            if (this.IsReadOnly || !this.IsEnabled)
            {
                return;
            }

            try
            {
                this.Cut(); //MSD:Cut event doesn't bubble so it won't be handled by this class directly.
            }
            catch (OutOfMemoryException)
            {
                return;
            }
            catch (Exception ex)
            {
                RalmeNix.BusinessCommon.MsgBoxService.MsgBoxService.ShowPopupMsg(RalmeNix.CommonUIControl.Language.LanguageFactory.LanguageKeys.CommonUIControl_ClipboardErrors + "\n" + ex.Message, RalmeNix.GlobalLanguage.LanguageFactory.LanguageKeys.GlobalLanguage_SaveFailed);
            }
        }

        /// <summary>
        /// Cut is allowed whenever the box is editable and enabled, without looking at the
        /// selection or clipboard.
        /// </summary>
        private void CanExecuteCutHandler(object sender, CanExecuteRoutedEventArgs args)
        {
            if (this.IsReadOnly || !this.IsEnabled)
            {
                args.CanExecute = false;
            }
            else
                args.CanExecute = true;
        }

        /// <summary>
        /// Replaces the current selection with the given text and then moves the caret to the end
        /// of the new text.
        /// </summary>
        public void InsertText(string text)
        {
            // This method inserts a set of characters. 

            // Insert the characters into the selected range.
            this.Selection.Text = text;

            // After the text is inserted, the cursor automatically
            // placed at the end of the selection. 
            // Place the cursor after the inserted text.
            this.CaretPosition = this.Selection.End;
        }

        /// <summary>
        /// Inserts the file at the caret: GIF files become a styled Button sized to the GIF's pixel
        /// dimensions, and other files are converted to a PNG in TEMP_DATA_PATH and shown as an
        /// Image. Failures are logged, not thrown.
        /// </summary>
        public void InsertImage(string strImagePath, string tag, FlowDocument textBox)
        {
            if (textBox == null)
            {
                textBox = this.Document;
            }
            if (string.IsNullOrEmpty(strImagePath))
            {
                return;
            }
            try
            {
                // The GIF branch is chosen by file extension alone, compared after trimming and
                // upper-casing, so "a.gif " also matches.
                if (strImagePath.Trim().ToUpper().EndsWith(".GIF"))
                {
                    BitmapImage gifImage;
                    // The file is opened with FileShare.ReadWrite and read fully into memory;
                    // OnLoad caching decodes the image during EndInit, so it no longer depends on
                    // the reader once the using block closes.
                    using (BinaryReader br = new BinaryReader(System.IO.File.Open(strImagePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                    {
                        System.IO.FileInfo fi = new FileInfo(strImagePath);
                        byte[] bytes = br.ReadBytes((Int32)fi.Length);

                        gifImage = new BitmapImage();
                        gifImage.BeginInit();

                        MemoryStream memStream = new MemoryStream(bytes);
                        gifImage.StreamSource = memStream;
                        gifImage.CacheOption = BitmapCacheOption.OnLoad;
                        gifImage.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                        gifImage.EndInit();
                    }
                    System.Windows.Controls.Button button = new Button();
                    button.Style = TryFindResource("BQBtn") as Style;
                    button.Width = gifImage.PixelWidth;
                    button.Height = gifImage.PixelHeight;
                    // The button keeps the source file path in Tag, and its look comes from the
                    // "BQBtn" resource if that resource is found.
                    button.Tag = strImagePath;

                    // Constructing an InlineUIContainer with a TextPointer inserts it into the
                    // document at that position, so no separate insert call is needed.
                    InlineUIContainer inlineCtr = new InlineUIContainer(button, CaretPosition);
                    inlineCtr.BaselineAlignment = BaselineAlignment.Center;
                }
                else
                {
                    Bitmap bmp = new Bitmap(strImagePath);
                    System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                    // The GDI+ bitmap is copied into a WPF BitmapSource through an HBITMAP, which
                    // is deleted right after the copy.
                    IntPtr hBitmap = bmp.GetHbitmap();
                    BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    DeleteObject(hBitmap);

                    PngBitmapEncoder pngEncoder = new PngBitmapEncoder();

                    pngEncoder.Frames.Add(BitmapFrame.Create(bitmapSource));

                    // Name built from concatenated time parts; at 9:05:07.042 it is "9" + "5" +
                    // "7" + "42" = "95742".
                    string fileName = DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();
                    string path = SystemConstValue.TEMP_DATA_PATH + "\\" + fileName + ".png";
                    using (Stream stream = File.Create(path))
                    {
                        pngEncoder.Save(stream);
                    }

                    BitmapImage bmpImage = new System.Windows.Media.Imaging.BitmapImage();
                    bmpImage.BeginInit();
                    bmpImage.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreColorProfile;
                    // The image reads back the PNG just written to disk, and its Width and Height,
                    // in device-independent units, become the Image's fixed size.
                    bmpImage.UriSource = new Uri(path, UriKind.Relative);
                    bmpImage.EndInit();

                    image.Source = bmpImage;
                    image.Stretch = Stretch.Fill;
                    image.StretchDirection = StretchDirection.DownOnly;
                    image.Width = bmpImage.Width;
                    image.Height = bmpImage.Height;
                    image.Tag = tag;

                    // Clearing the selection first makes the inserted image replace any selected
                    // content.
                    this.Selection.Text = "";
                    InlineUIContainer inlineCtr = new InlineUIContainer(image, CaretPosition);
                    inlineCtr.BaselineAlignment = BaselineAlignment.Center;
                    this.Focus();
                }
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Exception, ex.ToString(), "图片添加失败", "EditRichTextBox.InsertImage");
            }
        }

        // 插入公式
        public void InsertImage(string strImagePath, string tag, FlowDocument textBox, AddinService.Interface.Formula.FormulaType type = AddinService.Interface.Formula.FormulaType.LaText)
        {
            if (string.IsNullOrEmpty(strImagePath))
            {
                return;
            }

            try
            {
                Bitmap bmp = new Bitmap(strImagePath);
                System.Windows.Controls.Image image = new System.Windows.Controls.Image();
                IntPtr hBitmap = bmp.GetHbitmap();
                BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                DeleteObject(hBitmap);

                PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
                pngEncoder.Frames.Add(BitmapFrame.Create(bitmapSource));

                //根据时间生成文件名
                string fileName = (DateTime.Now.Hour + DateTime.Now.Minute + DateTime.Now.Second).ToString() + DateTime.Now.Millisecond.ToString(CultureInfo.InvariantCulture);
                //临时文件路径
                string path = SystemConstValue.TEMP_DATA_PATH + "\\" + fileName + ".png";

                using (Stream stream = File.Create(path))
                {
                    pngEncoder.Save(stream);
                }

                BitmapImage bmpImage = new System.Windows.Media.Imaging.BitmapImage();
                // OnLoad and IgnoreImageCache make the PNG load fresh from disk at EndInit rather
                // than from WPF's image cache, which matters when a temp file name is reused.
                bmpImage.CacheOption = BitmapCacheOption.OnLoad;
                bmpImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                bmpImage.BeginInit();
                bmpImage.UriSource = new Uri(path, UriKind.Relative);
                bmpImage.EndInit();

                image.Source = bmpImage;
                image.Stretch = Stretch.Fill;
                image.StretchDirection = StretchDirection.DownOnly;
                image.Width = bmpImage.Width;
                image.Height = bmpImage.Height;
                image.Tag = tag;

                this.Selection.Text = "";

                //给图片添加类型
                image.Uid = EditRichTextBox.GetFormulaExt(type);

                InlineUIContainer inlineCtr = new InlineUIContainer(image, CaretPosition);

                inlineCtr.BaselineAlignment = BaselineAlignment.Center;

                //让焦点重新返回到当前的编辑框上
                this.Focus();

                // The caret is moved to after the new container so typing continues past the
                // formula.
                CaretPosition = inlineCtr.ContentEnd;
            }
            catch (Exception ex)
            {
                MelroRex.LaunchUtils.Log.Write(MelroRex.LaunchUtils.Log.LogType.Exception, ex.ToString(), "图片添加失败", "EditRichTextBox.InsertImage");
            }
        }
    }
}
