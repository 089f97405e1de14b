/*
 * Turns the current clipboard content into a string the question editor can insert: a XAML
 * fragment, a temp image file path, or plain text, with the out parameter naming which. GetXaml
 * takes the first format present, in the order RTF, XAML, bitmap, HTML, text. RTF is converted
 * through a hidden RichTextBox and serialised to XAML, and Analyzer then wraps it. Clipboard XAML
 * is wrapped inside GetXaml. GetXamlToSection gives each fragment a single Span or Section root.
 * Bitmaps are written under TempPath and narrowed to MaxImageWidth when wider. The static fields
 * are shared by every caller.
 */
namespace RalmeNix.CommonUIControl.QuestionControl.ClipBoardAnalyzer
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Markup;
    using System.Windows.Media.Imaging;
    using RalmeNix.CommonUIControl.Language;
    using RalmeNix.CommonUIControl.QuestionControl.EditHelper;
    using RalmeNix.Utils;
    
    using Image=System.Drawing.Image;
    using ImageFormat=System.Drawing.Imaging.ImageFormat;

    /// <summary>
    ///     剪切板分析器
    /// </summary>
    public class ClipBoardAnalyzer
    {
        /// <summary>
        /// 临时路径（需要引用location才能正确获取程序所在路径）
        /// </summary>
        public static String TempPath = BusinessCommon.ConstValue.SystemConstValue.TEMP_DATA_PATH;

        //图像资源宽度大于500则进行压缩
        public static int MaxImageWidth = 500;

        /// <summary>
        /// 清楚文件产生的多余图片
        /// </summary>
        public static List<string> ImageList = new List<string>();

        /// <summary>
        /// 分析器
        /// </summary>
        /// <param name="formats">返回的格式类型</param>
        /// <returns>字符串</returns>
        public static string Analyzer(out string formats)
        {
            // GetXaml already wraps clipboard XAML, so only RTF output is wrapped here, and the
            // caller is then told the result is XAML.
            string xaml = GetXaml( out formats );

            // When the MathType branch returned an image path, formats is Bitmap, so the path is
            // returned unwrapped.
            if (formats == DataFormats.Rtf)
            {
                formats = DataFormats.Xaml;
                return GetXamlToSection(xaml);
            }
            else
            {
                return xaml;
            }
        }

        /// <summary>
        /// Empty input gives an empty string, and an existing Section passes as is. A bare Run or
        /// Image becomes an inline Span. Anything else goes into a Section, and content that is
        /// neither a Paragraph nor a Table is first put inside a Paragraph and Span. Example:
        /// "&lt;Run&gt;a&lt;/Run&gt;" becomes the Span start tag + "&lt;Run&gt;a&lt;/Run&gt; " +
        /// "&lt;/Span&gt;".
        /// </summary>
        private static string GetXamlToSection(string xaml)
        {
            if (string.IsNullOrEmpty(xaml))
            {
                return string.Empty;
            }

            if (xaml.StartsWith("<Section"))
            {
                return xaml;
            }

            if (xaml.StartsWith("<Run") || xaml.StartsWith("<Image"))
            {
                //字符串用Span包起来
                string spanBegin = "<Span xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xml:space=\"preserve\" BaselineAlignment=\"Center\">";

                xaml = spanBegin + xaml + " ";  //在后面一定加空格否则出现运行后界面有两个呈现的问题
                xaml = xaml + "</Span>";
                return xaml;
            }

            // The wrapping Section preserves whitespace, declares the WPF presentation namespace
            // as default and sets HasTrailingParagraphBreakOnPaste to False.
            string newXaml = "<Section HasTrailingParagraphBreakOnPaste=\"False\"  xml:space=\"preserve\"    xml:lang=\"en-us\"  xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" >";

            //因为parse时候不认<Run><Image>所以外层再包一层<Paragraph>
            if (!xaml.StartsWith("<Paragraph") && !xaml.StartsWith("<Table"))
            {
                xaml = "<Paragraph><Span BaselineAlignment=\"Center\">" + xaml + "</Span></Paragraph>";
            }

            newXaml += xaml;

            newXaml = newXaml + "</Section>";

            return newXaml;
        }

        /// <summary>
        ///     获取xaml,格式
        /// </summary>
        /// <param name="formats">支持的格式类型</param>
        /// <returns>xaml字符</returns>
        public static string GetXaml( out string formats )
        {
            // Text is the default, so HTML, plain text and the empty result on failure are all
            // reported as Text.
            formats = DataFormats.Text;
            try
            {
                IDataObject iData = Clipboard.GetDataObject();

                // RTF is tested first, so content offered as both RTF and bitmap goes through RTF
                // conversion unless it holds a MathType equation.
                if (iData.GetDataPresent(DataFormats.Rtf))
                {
                    formats = DataFormats.Rtf;

                    // A MathType equation uses the clipboard bitmap when one is present, and
                    // otherwise falls back to the same RTF conversion as any other RTF.
                    string rtf = Clipboard.GetData(DataFormats.Rtf).ToString();
                    //如果剪切板中含有MathType公式,则直接处理为图片
                    if (ImageAnalyzer.IsMathTypeEquation(rtf))
                    {
                        //如果RTF中有图片,则处理为图片
                        if (Clipboard.ContainsData(DataFormats.Bitmap))
                        {
                            formats = DataFormats.Bitmap;
                            return GetSingleImage();
                        }

                        return GetRtf(iData);
                    }
                    else
                    {
                        return GetRtf(iData);
                    }
                }

                if (iData.GetDataPresent(DataFormats.Xaml))
                {
                    formats = DataFormats.Xaml;

                    // The second argument allows the data object to convert other formats to XAML.
                    object xaml = iData.GetData(DataFormats.Xaml, true);
                    
                    if (xaml!=null)
                    {
                        string strXaml = xaml.ToString();

                        //下划线处理
                        if (strXaml.IndexOf("#BLANK#", StringComparison.Ordinal) >= 0)
                        {
                            string strSpace = System.AppDomain.CurrentDomain.BaseDirectory + @"Themes\Images\QuestionImage\RichTextBoxEdit\SpaceInput.png";

                            strXaml = strXaml.Replace("#BLANK#", "<Image  VerticalAlignment=\"Center\" Source=\"" + strSpace + "\" Stretch=\"None\" />");
                        }

                        // The FlowDocument wrapper is removed only when its opening tag matches
                        // this exact text. Any other form stays in place and ends up inside the
                        // Section.
                        strXaml = strXaml.Replace("<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">", "");
                        strXaml = strXaml.Replace("</FlowDocument>", "");
                        return GetXamlToSection(strXaml);
                    }

                    return string.Empty;
                }

                if (Clipboard.ContainsData(DataFormats.Bitmap))
                {
                    formats = DataFormats.Bitmap;
                    return GetSingleImage();
                }

                if (iData.GetDataPresent(DataFormats.Html))
                {
                    return Clipboard.GetText();
                }

                if (iData.GetDataPresent(DataFormats.Text))
                {
                    return Clipboard.GetText();
                }
            }
            catch (OutOfMemoryException)
            {
                // Clears the clipboard and falls through to return "". The formats value keeps
                // whatever was set before the exception, for example Rtf.
                Clipboard.Clear();
            }

            return "";
        }

        /// <summary>
        ///     获取Rtf,格式
        /// </summary>
        /// <returns>Xaml格式字符</returns>
        private static string GetRtf(IDataObject iData)
        {
            // This RichTextBox is never shown. It only serves as an RTF-to-FlowDocument converter.
            var richTextBox = new RichTextBox();

            ImageAnalyzer.GetAllImage(iData);
            object strRtf = iData.GetData(DataFormats.Rtf);
            var range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
          
            // The stream must be flushed and rewound before Load. Otherwise Load would start at
            // the end of the stream and read nothing.
            using (var stream = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.Write(strRtf);
                    writer.Flush();
                    stream.Seek(0, SeekOrigin.Begin);
                    range.Load(stream, DataFormats.Rtf);
                }
            }
            
            var document = richTextBox.Document;
            // Runs get their language set, the document is serialised with XamlWriter, and the
            // result of XamlToSampleXaml.Convert with ImageList is returned.
            document = FlowDocumentFlag.RunSetLanguage(document);

            string xaml = XamlWriter.Save(document);

            return XamlToSampleXaml.Convert( xaml, ImageList );
        }

        /// <summary>
        /// 获取单张图片
        /// </summary>
        /// <returns></returns>
        private static string GetSingleImage()
        {
            // The clipboard image is saved under a new GUID name in TempPath. It is then either
            // thumbnailed or copied unchanged to a second GUID-named file, and the path of that
            // second file is returned. The first file stays in TempPath.
            BitmapSource source = Clipboard.GetImage();

            Image bmp = ImageAnalyzer.BitmapToBitmap(source, ".bmp");

            string strSourceFile = TempPath + "\\" + Guid.NewGuid() + "_addnew.bmp";

            bmp.Save(strSourceFile, ImageFormat.Jpeg);
            bmp.Dispose();

            string strTartDir = TempPath + "\\" + Guid.NewGuid() + ".bmp";
            //图像资源宽度大于MaxImageWith则进行压缩
            if (source.Width > MaxImageWidth)
            {
                try
                {
                    ImageUtils.MakeThumbnail(strSourceFile, strTartDir, MaxImageWidth, 0, "W", ".bmp");
                }
                catch (Exception ex)
                {
                    // The rethrown message is the localized thumbnail text followed by the full
                    // text of the original exception.
                    throw new Exception(LanguageFactory.LanguageKeys.CommonUIControl_thumbnails + ex.ToString());
                }
            }
            else
            {
                var fi=new FileInfo(strSourceFile);
                // The read-only flag is detected by searching the attribute string for "ReadOnly",
                // and all attributes are then reset to Normal.
                if (fi.Attributes.ToString().IndexOf("ReadOnly") != -1)   //如果是制度属性主要去掉,否则不能拷贝文件
                    fi.Attributes = FileAttributes.Normal; 
                File.Copy(strSourceFile, strTartDir,true);
            }

            return strTartDir;
        }

        /// <summary>
        /// 将文档转换为xaml
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static string ConvertFlowDocumentToRTF(FlowDocument doc)
        {
            // Saves the whole document range with DataFormats.Xaml to memory and reads it back, so
            // the returned string is XAML text.
            string strXamlValue = string.Empty;
            var FlowDocumentTextRange = new TextRange(doc.ContentStart, doc.ContentEnd);
            MemoryStream fs;
            using ( fs = new MemoryStream() )
            {
                FlowDocumentTextRange.Save(fs, DataFormats.Xaml);
                fs.Seek(0, System.IO.SeekOrigin.Begin);
                System.IO.StreamReader strmReader = new System.IO.StreamReader(fs);
                strXamlValue = strmReader.ReadToEnd();
            }

            return strXamlValue;
        }
    }
}
