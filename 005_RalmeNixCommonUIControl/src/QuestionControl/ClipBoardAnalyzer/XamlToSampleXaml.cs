/*
 * Rewrites WPF FlowDocument XAML into a reduced XAML for writing to Word. Convert parses the input
 * and calls SetElement, which walks the nodes recursively and appends new markup to one shared
 * StringBuilder. Along the way it emits Runs for Spans, Image elements that point at re-encoded
 * PNG copies, and Tables rebuilt through SetTableStructure, with the text around each table
 * wrapped into Paragraphs. ConvertImage edits the parsed document in place instead, rewriting only
 * its Image nodes through SetElementImage. Both paths get image files from GetImageSrc. The static
 * imageIndex counter pairs the n-th image met with the n-th entry of the caller's ImageList, so
 * Convert resets it before every walk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Xml;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.CommonUIControl.Converts.QuestionConvert;
using RalmeNix.CommonUIControl.QuestionControl.EditHelper;
using RalmeNix.Utils;
using MelroRex.LaunchUtils;
using BitmapEncoder = System.Windows.Media.Imaging.BitmapEncoder;
using RalmeNix.CommonUIControl.Language;


namespace RalmeNix.CommonUIControl.QuestionControl.ClipBoardAnalyzer
{
    public class XamlToSampleXaml
    {
        /// <summary>
        /// Public static and writable; it decides where GetImageSrc writes its PNG copies, while
        /// thumbnails go straight to SystemConstValue.TEMP_DATA_PATH.
        /// </summary>
        public static string TempPath = SystemConstValue.TEMP_DATA_PATH;
        private const string _xamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        /// <summary>将XamlDoc 转换为实际写Word时可以使用的Xaml
        /// </summary>
        /// <param name="doc"></param>
        public static string Convert(string doc, List<string> ImageList)
        {
            // The counter must start at 0 for every document so that the first image found maps to
            // ImageList[0].
            imageIndex = 0;
            XmlDocument _doc = new XmlDocument();
            // The XmlResolver is null, so the parser does not fetch external resources while
            // loading the input.
            XmlReader reader = new XmlTextReader(new StringReader(doc)) { XmlResolver = null };
            _doc.Load(reader);
            StringBuilder sb = new StringBuilder();

            // Only the first child of the document is walked, and an empty string is passed so
            // images outside tables use the normal width limit.
            SetElement(_doc.FirstChild, ref sb, ImageList, "");
            string content = sb.ToString();
            // Each table emitted by SetElement is followed by an open "<Paragraph><Span>", which
            // this closing tag completes.
            if (content.Contains("</Table>"))
            {
                content += "</Span></Paragraph>";
            }
            content = TextRangeEditTables.CorrectTableStructure(content);
            return content;
        }



        #region Convert到Word适用的Xaml

        #region New Table

        /// <summary>
        /// Rows are counted across all TableRowGroups together, and columns is the largest number
        /// of cells in any one row. Example: two groups of 3 rows each, with rows of 2 and 4 cells,
        /// give rows = 6 and columns = 4. The caller checks both counts against its limit.
        /// </summary>
        private static void SetTableStructure(XmlNode tbNode, List<string> ImageList, ref StringBuilder content,
            ref int rows, ref int columns)
        {
            rows = 0;
            columns = 0;
            foreach (XmlNode rowGroupNode in tbNode.ChildNodes)
            {
                if (rowGroupNode.Name == "TableRowGroup")
                {
                    content.Append("<TableRowGroup>");

                    foreach (XmlNode rowNode in rowGroupNode.ChildNodes)
                    {
                        int _columns = 0;
                        content.Append("<TableRow>");
                        rows = rows + 1;
                        foreach (XmlNode cellNode in rowNode.ChildNodes)
                        {
                            _columns++;
                            var t = cellNode as XmlElement;
                            var ColumnSpan = t.GetAttribute("ColumnSpan");
                            var RowSpan = t.GetAttribute("RowSpan");
                            // The four branches copy ColumnSpan and RowSpan only when they are
                            // present, because GetAttribute returns an empty string for a missing
                            // attribute. The cell content is always wrapped in a Paragraph and a
                            // Span.
                            if (string.IsNullOrEmpty(ColumnSpan.ToString()) &&
                                 string.IsNullOrEmpty(RowSpan.ToString()))
                            {
                            
                                content.Append("<TableCell><Paragraph><Span BaselineAlignment=\"Center\">");
                            }
                            else if (string.IsNullOrEmpty(ColumnSpan.ToString()) &&
                                 !string.IsNullOrEmpty(RowSpan.ToString()))
                            {
                                content.Append("<TableCell RowSpan='" + RowSpan + "'><Paragraph><Span BaselineAlignment=\"Center\">");
                            }
                            else if (!string.IsNullOrEmpty(ColumnSpan.ToString()) &&
                                 string.IsNullOrEmpty(RowSpan.ToString()))
                            {
                                content.Append("<TableCell ColumnSpan='" + ColumnSpan + "'><Paragraph><Span BaselineAlignment=\"Center\">");
                            }
                            else if (!string.IsNullOrEmpty(ColumnSpan.ToString()) &&
                                 !string.IsNullOrEmpty(RowSpan.ToString()))
                            {
                                content.Append("<TableCell ColumnSpan='" + ColumnSpan + "' RowSpan='" + RowSpan + "'><Paragraph><Span BaselineAlignment=\"Center\">");
                            }
                            // "Table" is passed down so that images inside cells are capped at 200
                            // pixels wide by GetImageSrc.
                            SetElement(cellNode, ref content, ImageList, "Table");
                            content.Append("</Span></Paragraph></TableCell>");
                        }
                        content.Append("</TableRow>");
                        columns = columns > _columns ? columns : _columns;
                    }
                    content.Append("</TableRowGroup>");
                }

            }
        }

        #endregion






        /// <summary>
        /// Appends the converted children of parentNode to content in document order. Image and
        /// Table nodes are handled here and are not recursed into; every other node with children
        /// is descended into, and parentNodeType is passed on unchanged.
        /// </summary>
        public static void SetElement(XmlNode parentNode, ref StringBuilder content, List<string> ImageList, string parentNodeType)
        {


            foreach (XmlNode node in parentNode)
            {
                if (node.Name == "Image")
                {

                    // An empty result means no usable image source was found, and a placeholder
                    // text is written instead of an Image element.
                    string src = GetImageSrc(node, ImageList, parentNodeType);
                    if (!string.IsNullOrEmpty(src))
                    {
                        var image = new System.Windows.Controls.Image();
                        var bitmap = new BitmapImage();
                        bitmap.BeginInit();

                        bitmap.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                        bitmap.UriSource = new Uri(src, UriKind.Relative);
                        bitmap.EndInit();
                        image.Source = bitmap;
                        // The bitmap is loaded from src only so that its Width and Height can be
                        // written into the Image element.
                        content.Append("<Image  VerticalAlignment=\"Center\" Source=\"" + src +
                                       "\" Stretch=\"Fill\" Tag=\"\" StretchDirection=\"DownOnly\" Uid=\"\"  Width=\"" +
                                       bitmap.Width + "\" Height=\"" + bitmap.Height + "\" />");
                    }
                    else
                    {
                        content.Append(LanguageFactory.LanguageKeys.CommonUIControl_AnalyticImageEmpty);
                    }
                }
                else if (node.Name == "Table")
                {
                    //不支持表格嵌套
                    if (parentNode.Name == "TableCell")
                    {
                        // A table directly inside a TableCell stops the whole loop. The nested
                        // table and every later child of that cell are left out.
                        return;
                    }

                    string currentContent = content.ToString();
                    // The first table finds the builder not yet starting with a Paragraph, so all
                    // earlier content is wrapped in one. Later tables only close the Paragraph and
                    // Span opened after the previous table.
                    if (currentContent.StartsWith("<Paragraph"))
                    {
                        content.Append("</Span></Paragraph>");
                    }
                    else
                    {
                        content.Insert(0, "<Paragraph><Span BaselineAlignment=\"Center\">");
                        content.Append("</Span></Paragraph>");

                    }
                    content.Append("<Table xmlns=\"" + _xamlNamespace + "\">");
                    int rows = 0, columns = 0;
                    SetTableStructure(node, ImageList, ref content, ref rows, ref columns);
                    // Above 10 rows or 10 columns the builder is emptied completely and the walk
                    // at this level stops. Example: a table with 11 rows leaves nothing of the
                    // content built so far.
                    if (rows > 10 || columns > 10)
                    {
                        content.Remove(0, content.Length);
                        return;
                    }
                    content.Append("</Table>");
                    // Opens a new Paragraph and Span for any text that follows. Convert closes it
                    // at the end.
                    content.Append("<Paragraph><Span BaselineAlignment=\"Center\">");
                }
                else
                {
                    #region 编辑-导出文档功能 转换文本格式

                    if (node.Name == "Span")
                    {
                        var element = (XmlElement)node;
                        string text = node.InnerText;
                        // The text passes through SignReplaceBack and then SignReplace before it
                        // goes into the Run.
                        text = SpecialSignConvert.SignReplaceBack(text);

                        text = SpecialSignConvert.SignReplace(text);
                        var style = element.GetAttribute("FontStyle");
                        string decorations = string.Empty;
                        // The underline location is read from the Span's first grandchild when
                        // that is an element (for example a TextDecoration under
                        // Span.TextDecorations). Otherwise it is read from the first child
                        // element. If neither exists, it stays empty.
                        if (node.FirstChild != null)
                        {
                            if (node.FirstChild.FirstChild != null)
                            {
                                var _element = node.FirstChild.FirstChild as XmlElement;
                                if (_element != null)
                                {
                                    decorations = _element.GetAttribute("Location");
                                }
                                else
                                {
                                    var _element2 = node.FirstChild as XmlElement;
                                    if (_element2 != null)
                                    {
                                        decorations = _element2.GetAttribute("Location");
                                    }

                                }
                            }
                        }

                        string fontFamily = element.GetAttribute("FontFamily");

                        if (!string.IsNullOrEmpty(fontFamily))
                        {
                            // Characters 160 and 255 become plain spaces before the comparison
                            // below. Only Century Gothic (either spelling of "gothic") or Times
                            // New Roman keeps its FontFamily, and the Run repeats the original
                            // attribute value.
                            fontFamily = fontFamily.Replace((char)160, ' ').Replace((char)255, ' ');
                        }
                        
                        //如果是特殊的字体，则保存它。
                        if (fontFamily.Replace("Century gothic", "Century Gothic") == "Century Gothic" || fontFamily == "Times New Roman")
                        {
                            // For both font cases, italic and underline are combined into four Run
                            // variants. Any FontStyle other than "Italic", and any location other
                            // than "Underline", counts as absent.
                            if (style == "Italic" && decorations != "Underline")
                            {
                                content.Append("<Run FontFamily='" + element.GetAttribute("FontFamily") +
                                               "' FontStyle='Italic' >" + text + "</Run>");
                            }
                            else if (style == "Italic" && decorations == "Underline")
                            {
                                content.Append("<Run FontFamily='" + element.GetAttribute("FontFamily") +
                                               "' FontStyle='Italic' ><Run.TextDecorations><TextDecoration Location='Underline' /></Run.TextDecorations>" +
                                               text + "</Run>");
                            }
                            else if (style != "Italic" && decorations == "Underline")
                            {
                                content.Append("<Run FontFamily='" + element.GetAttribute("FontFamily") +
                                               "' ><Run.TextDecorations><TextDecoration Location='Underline' /></Run.TextDecorations>" +
                                               text +
                                               "</Run>");
                            }
                            else
                            {
                                content.Append("<Run FontFamily='" + element.GetAttribute("FontFamily") + "'>" +
                                               text + "</Run>");
                            }



                        }
                        else
                        {
                            //无字体
                            if (style == "Italic" && decorations != "Underline")
                            {
                                // Without a kept font, the same four italic and underline
                                // combinations are written with no FontFamily.
                                content.Append("<Run  FontStyle='Italic'>" + text + "</Run>");
                            }
                            else if (style == "Italic" && decorations == "Underline")
                            {
                                content.Append("<Run  FontStyle='Italic' ><Run.TextDecorations><TextDecoration Location='Underline' /></Run.TextDecorations>" +
                                               text + "</Run>");
                            }
                            else if (style != "Italic" && decorations == "Underline")
                            {
                                content.Append("<Run><Run.TextDecorations><TextDecoration Location='Underline' /></Run.TextDecorations>" +
                                               text +
                                               "</Run>");
                            }
                            else
                            {
                                content.Append("<Run>" + text + "</Run>");
                            }

                        }


                    }
                    #endregion

                    // Recursion keeps the caller's parentNodeType, so an image anywhere below a
                    // table cell still gets the table width limit.
                    if (node.HasChildNodes)
                    {
                        SetElement(node, ref content, ImageList, parentNodeType);
                    }
                }
            }


        }

        /// <summary>图片转换
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static string ConvertImage(string doc)
        {
            // Rewrites the Image nodes of the input document in place and returns its XML. An
            // empty list is passed, so GetImageSrc always falls back to each BitmapImage's own
            // UriSource.
            XmlDocument _doc = new XmlDocument();
            XmlReader reader = new XmlTextReader(new StringReader(doc)) { XmlResolver = null };
            _doc.Load(reader);

            #region 工具：编辑-导出Word功能 修复bug

            SetElementImage(_doc.FirstChild, _doc, new List<string>(), "");

            #endregion

            // After the images are rewritten, all attributes are stripped from the root element.
            _doc.FirstChild.Attributes.RemoveAll();
            return _doc.InnerXml;
        }

        /// <summary>
        /// Unlike SetElement, the recursion here passes the name of the current node. An Image
        /// therefore counts as "Table" only when its direct parent is named Table.
        /// </summary>
        private static void SetElementImage(XmlNode parentNode, XmlDocument doc, List<string> ImageList, string parentNodeType)
        {
            foreach (XmlNode node in parentNode)
            {
                if (node.Name == "Image")
                {
                    string src = GetImageSrc(node, ImageList, parentNodeType);
                    if (!string.IsNullOrEmpty(src))
                    {
                        // RemoveAll clears both the child elements and the attributes, so the
                        // Image.Source subtree is replaced by a flat Source attribute plus fixed
                        // layout attributes.
                        node.RemoveAll();

                        var sourceAttribute = doc.CreateAttribute("Source");
                        sourceAttribute.Value = src;
                        node.Attributes.Append(sourceAttribute);

                        var verticalAlignmentAttribute = doc.CreateAttribute("VerticalAlignment");
                        verticalAlignmentAttribute.Value = "Center";
                        node.Attributes.Append(verticalAlignmentAttribute);

                        var stretchAttribute = doc.CreateAttribute("Stretch");
                        stretchAttribute.Value = "Fill";
                        node.Attributes.Append(stretchAttribute);

                        var stretchDirectionAttribute = doc.CreateAttribute("StretchDirection");
                        stretchDirectionAttribute.Value = "DownOnly";
                        node.Attributes.Append(stretchDirectionAttribute);
                    }
                    else
                    {
                        //图片引用找不到时 替换成提示文本
                        node.RemoveAll();
                        var sourceAttribute = doc.CreateAttribute("Source");
                        // When no image can be made, the localized empty-image text is put into
                        // Source and no other attribute is added.
                        sourceAttribute.Value = LanguageFactory.LanguageKeys.CommonUIControl_ImageEmpty;
                        node.Attributes.Append(sourceAttribute);
                    }
                }
                else
                {
                    if (node.HasChildNodes)
                    {
                        SetElementImage(node, doc, ImageList, node.Name);
                    }
                }
            }
        }

        /// <summary>
        /// Static and shared by all callers. Convert resets it, and every BitmapImage read by
        /// GetImageSrc advances it.
        /// </summary>
        private static int imageIndex;

        /// <summary>获取Image Source
        /// </summary>
        /// <returns></returns>
        private static string GetImageSrc(XmlNode ImgNode, List<string> ImageList, string type)
        {
            //图片最大宽度
            int MaxImageWidth = ClipBoardAnalyzer.MaxImageWidth;
            string pngPath = "";
            string imagePath = "";
            // Images inside tables are limited to 200 pixels wide. All other images use
            // ClipBoardAnalyzer.MaxImageWidth.
            if (type == "Table")
            {
                MaxImageWidth = 200;
            }

            if (ImgNode.HasChildNodes)
            {
                foreach (XmlNode node in ImgNode)
                {
                    if (node.Name == "Image.Source")
                    {
                        foreach (XmlNode n in node)
                        {
                            if (n.Name == "BitmapImage")
                            {
                                var bitmap = new BitmapImage();
                                bitmap.BeginInit();

                                bitmap.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                                // BaseUri is read from the node's attribute, so the relative
                                // sources below are resolved against it.
                                bitmap.BaseUri = new Uri(n.Attributes["BaseUri"].Value);
                                // The n-th BitmapImage met during one walk takes ImageList[n].
                                // Example: the third image uses ImageList[2] when the list has at
                                // least 3 entries; otherwise its own UriSource is used.
                                if (ImageList != null && ImageList.Count > 0 && imageIndex < ImageList.Count)
                                {
                                    bitmap.UriSource = new Uri(ImageList[imageIndex], UriKind.RelativeOrAbsolute);
                                }
                                else
                                {
                                    bitmap.UriSource = new Uri(n.Attributes["UriSource"].Value, UriKind.RelativeOrAbsolute);
                                }
                                bitmap.EndInit();

                                //索引往前移
                                imageIndex++;
                                //强制转无损的PNG 
                                var encoder = new PngBitmapEncoder();
                                // imageIndex has already advanced at this point, whether the list
                                // or the attribute supplied the source. The image is then
                                // re-encoded to PNG under a new GUID name in TempPath.
                                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                                pngPath = TempPath + "\\" + Guid.NewGuid().ToString() + ".png";
                                if (File.Exists(pngPath))
                                {
                                    File.Delete(pngPath);
                                }
                                using (var fs = File.Create(pngPath))
                                {
                                    encoder.Save(fs);
                                }



                                //未处理得情况下长图片会变得很大 
                                var img = System.Drawing.Image.FromFile(pngPath);
                                var imgWidth = img.Width;
                                // The GDI+ image is disposed right after its width is read, which
                                // releases the file before MakeThumbnail opens it.
                                img.Dispose();
                                if (imgWidth > MaxImageWidth)
                                {
                                  
                                    // The thumbnail takes its file extension from the original
                                    // UriSource attribute and goes to TEMP_DATA_PATH, not
                                    // TempPath.
                                    imagePath = SystemConstValue.TEMP_DATA_PATH + @"\" + Guid.NewGuid() + FileHelper.GetFileExt(n.Attributes["UriSource"].Value);
                                    
                                    ImageUtils.MakeThumbnail(pngPath, imagePath, MaxImageWidth, 0, "W",
                                        FileHelper.GetFileExt(pngPath));
                                }
                                else
                                {
                                    imagePath = pngPath;
                                }

                            }







                        }
                    }

                }
            }
            // This is empty when no Image.Source/BitmapImage child exists. When there are several,
            // the last one processed wins.
            return imagePath;
        }













        #endregion

    }
}
