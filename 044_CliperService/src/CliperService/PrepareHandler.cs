/*
 * Prepares a Word document for later parsing. It normalizes paragraph layout, detaches or drops
 * linked pictures, turns floating shapes and non-picture inline objects into inline metafile
 * pictures, and replaces EQ field formulas with Word math zones. PrepareHandle is the entry point
 * and runs these steps in a fixed order; with bFormatCleard set it skips the layout cleanup and
 * link breaking and only converts images and formulas. The image steps move the application's
 * Selection and use the clipboard through Cut and PasteSpecial. Each per-shape and per-field step
 * swallows its own exceptions, so a failing object is skipped rather than stopping the pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CliperService.Utils;
using NetOffice.WordApi;
using NetOffice.WordApi.Enums;

namespace CliperService.CliperService
{
    /// <summary>
    /// Holds only static members; the one shared value is FalseValue.
    /// </summary>
    public class PrepareHandler
    {
        /// <summary>
        /// Boxed false passed as the Link and DisplayAsIcon arguments of every PasteSpecial call,
        /// so pictures are pasted as embedded objects rather than as links or icons.
        /// </summary>
        public static object FalseValue = false;

        /// <summary>
        /// 预处理
        /// </summary>
        /// <param name="document"></param>
        public static void PrepareHandle(Document document, bool bFormatCleard = false)
        {
            // When the caller has already cleared formatting, the layout reset and link breaking
            // are skipped; image and formula conversion always run.
            if (!bFormatCleard)
            {
                BaseHandel(document.Content);
                // Runs before PrepareHandleImage, so linked pictures are already dealt with by the
                // time shapes are cut and re-pasted.
                BreakInternetPictureLinks(document);
            }

            // 将浮动图片 Shape 转为内嵌图片, 以便于处理. 
            // 勿变动此处顺序
            PrepareHandleImage(document);

            // Formulas are converted last, after the shape conversion has finished.
            PrepareHandleMathField(document);
        }


        /// <summary>
        /// 基本处理
        /// </summary>
        /// <param name="range"></param>
        public static void BaseHandel(Range range)
        {
            // Type.Missing fills every optional Find.Execute argument that is not set, which
            // leaves Word's defaults in place.
            object oEmpty = Type.Missing;
            object paramValue = "1";
            // 1. 将数字列表转换为实际文字
            range.ListFormat.ConvertNumbersToText(paramValue);
            // 2. 替换手工换行符为段落
            object paramValueA = "\v"; // 手工换行(垂直向下跳格)
            // Replacing each manual line break with a paragraph mark turns every visual line into
            // its own paragraph, e.g. 'A\vB' becomes the two paragraphs 'A' and 'B'.
            object paramValueB = "\r"; // 断行符
            WdReplace replace = WdReplace.wdReplaceAll;
            // wdFindStop ends the search at the end of the range instead of wrapping back to the
            // document start.
            WdFindWrap wrap = WdFindWrap.wdFindStop;
            //
            range.Paragraphs.Format.CharacterUnitFirstLineIndent = 0.0f;
            range.Paragraphs.Format.CharacterUnitLeftIndent = 0.0f;
            range.Paragraphs.Format.SpaceBefore = 0.0f;
            range.Paragraphs.Format.FirstLineIndent = 0.0f;
            range.Paragraphs.Format.LeftIndent = 0.0f;
            range.Paragraphs.Format.LineUnitBefore = 0.0f;
            //
            range.Find.ClearFormatting();      //清除格式
            range.Find.Replacement.ClearFormatting();//清除格式
            // Positional arguments set the find text to \v, the Wrap mode, the ReplaceWith text to
            // \r and Replace to all; wdReplaceAll replaces every match in the range in one call.
            range.Find.Execute(paramValueA, oEmpty, oEmpty, oEmpty, oEmpty, oEmpty, oEmpty,wrap,
                oEmpty, paramValueB, replace, oEmpty, oEmpty, oEmpty, oEmpty); //替换
        }


        /// <summary>
        /// 处理断开链接外网的图片
        /// </summary>
        /// <param name="document"></param>
        private static void BreakInternetPictureLinks(Document document)
        {
            // Connectivity is read once for the whole pass; if it changes midway, the remaining
            // shapes still follow the first reading.
            bool iCreate = NetWorkUtils.InternetConnectionAvailable;
            int ishapecount = document.Shapes.Count;
            int iinlineShapeCount = document.InlineShapes.Count;
            if (ishapecount > 0)
            {
                for (int j = 0; j < ishapecount; j++)
                {
                    try
                    {
                        // Shapes are visited from the last to the first, so a picture removed
                        // here does not shift the shapes that are still to be visited.
                        Shape shape = document.Shapes[ishapecount - j];               ///注意Index为1开始计数
                        // Only linked pictures are touched; embedded pictures and other shape
                        // types pass through unchanged.
                        if (shape.Type == NetOffice.OfficeApi.Enums.MsoShapeType.msoLinkedPicture)
                        {
                            // Without a connection the linked shape is passed to
                            // RemoveChildObject. The throw only jumps to the catch below, which
                            // moves on to the next shape, so the message is never shown.
                            if (!iCreate)
                            {
                                document.Shapes.RemoveChildObject(shape);
                                throw new Exception("网络未连接(Internet Not Connected)!");
                            }
                            else
                            {    
                                //断开链接
                            shape.LinkFormat.AutoUpdate = false;
                            // With a connection the link stops updating, its source name is
                            // cleared and the picture is set to be saved with the document.
                            shape.LinkFormat.SourceFullName = "";
                            shape.LinkFormat.SavePictureWithDocument = true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // 操作shape出错
                        continue;
                    }
                }
            }

            if (iinlineShapeCount > 0)
            {
                for (int j = 0; j < iinlineShapeCount; j++)
                {
                    try
                    {

                        // Same last-to-first order as the Shapes loop: the count is taken once and
                        // each pass reads the next item from the end.
                        InlineShape ishape = document.InlineShapes[iinlineShapeCount - j];

                        // Three linked inline kinds are handled: linked OLE objects, linked
                        // pictures and linked horizontal-line pictures.
                        if (ishape.Type == WdInlineShapeType.wdInlineShapeLinkedOLEObject ||      ///断开图片外网链接
                            ishape.Type == WdInlineShapeType.wdInlineShapeLinkedPicture ||
                            ishape.Type == WdInlineShapeType.wdInlineShapeLinkedPictureHorizontalLine)
                        {
                            // Same offline handling as for floating shapes: pass to
                            // RemoveChildObject, then throw to reach the catch and continue.
                            if (!iCreate)
                            {
                                document.InlineShapes.RemoveChildObject(ishape);
                                throw new Exception("网络未连接(Internet Not Connected)!");
                            }
                            else
                            {    //断开链接
                            ishape.LinkFormat.AutoUpdate = false;
                            ishape.LinkFormat.SourceFullName = "";
                            ishape.LinkFormat.SavePictureWithDocument = true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // 操作inlineshape出错
                        continue;
                    }
                }
            }
        }

        #region 图片处理
        //================================================================
        //以下方法用于解决Word粘贴图片(Shape)格式与Word内嵌 格式的兼容性问题    
        //问题描述: 某些情况下，复制的Word.Shape文件,粘贴到新文件会自动转换成了RasterPictureLink格式 
        //        如何把 已经转换的这种格式 在新Word中再变为 内嵌格式 是个头疼的问题
        //根本解决方案: 内部没有办法改变其格式。 //比如图片类的 (Shape2007/WPS粘贴至Word03之间的兼容性)
        private static void SortShapes(Document document, out List<Shape> listShapes)   ///对图片集合Shape[i]  进行排序
        {
            //仅适用于 Shape Ppg
            listShapes = document.Shapes.ToList();

            // ShapeComparer gets the Application; the order it produces is the order in which
            // PrepareHandleImage cuts and re-pastes shapes.
            ShapeComparer comparer = new ShapeComparer() { Application = document.Application };
            listShapes.Sort(comparer);
        }
        private static void PrepareHandleImage(Document document)    ///转化Shape为InlineShape
        {
            object paraValue = Type.Missing;
            if (document.Shapes.Count > 0)
            {
                // The count is read before the loop and the sorted list is a snapshot, so cutting
                // shapes during the loop does not change which shapes are visited.
                int shapeis = document.Shapes.Count;
                List<Shape> shapeslist;
                SortShapes(document, out shapeslist);
                for (int i = 0; i < shapeis; i++)
                {
                    try
                    {
                        Shape shape = shapeslist[i];           ///注意Shape索引从Shapes[0]开始
                        // The insertion point is the start of the first paragraph of the shape's
                        // anchor, built as a collapsed range in Application.ActiveDocument.
                        Range oRange = shape.Anchor.Paragraphs[1].Range;
                        Range range = document.Application.ActiveDocument.Range(oRange.Start, oRange.Start);
                        shape.Select();
                        // Left and Top are read before Cut, while the shape still exists; they are
                        // the offsets used below to walk the cursor toward the spot the shape
                        // occupied.
                        float oleft = shape.Left;             ///记录该shape相对位置
                        float otop = shape.Top;
                        document.Application.Selection.Cut();      ///剪切shape，图片内部格式发生变化

                        range.Select();
                        // Page-relative positions of the collapsed insertion point, in points.
                        // Despite the names, height is its vertical position and width is its
                        // horizontal position.
                        float height = (float)document.Application.Selection.get_Information(WdInformation.wdVerticalPositionRelativeToPage);    ///获取选中位置的距离/page 的坐标(垂直坐标Vpage)
                        float width = (float)document.Application.Selection.get_Information(WdInformation.wdHorizontalPositionRelativeToPage);  ///获取水平坐标(Hpage)

                        // Offsets below -200 are treated as 0, so no walk is done in that
                        // direction.
                        if (otop < -200)
                            otop = 0;
                        if (oleft < -200)
                            oleft = 0;
                        // At most 60 line moves are tried vertically; if the target is not
                        // reached, the cursor stays where the last move left it.
                        int countflg = 60;        ///设置调整上下阈值
                        bool ontface = false;         ///判断是否完成了正常位置的调整或者出现是否需要作调整的错误
                        if (otop > 0)
                        {
                            //处理 >0 的情况
                            while (countflg-- > 0)
                            {
                                document.Application.Selection.MoveDown(WdUnits.wdLine, 1);
                                float vpage = (float)document.Application.Selection.get_Information(WdInformation.wdVerticalPositionRelativeToPage);   ///移动垂直位置Vpge 
                                // Moving down stops at the first line at or below the target
                                // height + otop. Example: height 100, otop 40, target 140; a line
                                // at 148 is kept, but a line at 160 is at least 15 past the
                                // target, so ontface is set and the cursor goes back up one line.
                                if (height + otop <= vpage)                    ///调整至图片插入的区域在Vpage位置情况
                                {
                                    if (height + otop <= vpage - 15)
                                    {
                                        ontface = true;
                                    }
                                    break;
                                }
                            }
                            if (ontface)
                                document.Application.Selection.MoveUp(WdUnits.wdLine, 1);
                        }
                        else if (otop < 0)
                        {
                            //处理<0的情况
                            float vpage2 = height;
                            while (countflg-- > 0)
                            {
                                document.Application.Selection.MoveUp(WdUnits.wdLine, 1);
                                float vpage = (float)document.Application.Selection.get_Information(WdInformation.wdVerticalPositionRelativeToPage);
                                if (height + otop < vpage)
                                {
                                    vpage2 = vpage;
                                }
                                else
                                {
                                    if (height + otop >= vpage2 - 15)
                                    {
                                        ontface = true;
                                    }
                                    break;
                                }
                            }
                            if (ontface)
                                document.Application.Selection.MoveDown(WdUnits.wdLine, 1);
                        }

                        // The horizontal walk allows at most 200 character moves and compares each
                        // new position with the previous one to detect that the cursor stopped
                        // advancing.
                        int count = 200;          ///水平左右移动上限200个字符，以判断图片左右调整阈值
                        float previousvalue = 0;  ///用于对比每次操作水平位置Hpage
                        if (oleft > 0)
                        {
                            ///判断>0情况
                            bool ishorizontal = false; ///判断是否调整成功
                            while (count-- > 0)
                            {
                                float hpage = (float)document.Application.Selection.get_Information(WdInformation.wdHorizontalPositionRelativeToPage);
                                // Stops once the cursor is at least oleft - 4 points right of the
                                // starting position width. Example: width 90, oleft 50: it stops
                                // when hpage reaches 136 or more.
                                if (hpage - width >= oleft - 4)  ///调整距离阈值，4为测试经验值
                                {
                                    break;
                                }
                                else if (hpage - previousvalue < 0.000001)   ///检测与上一次移动后的Hpage是否一样,一样则跳出
                                {
                                    ishorizontal = true;
                                    break;
                                }
                                else
                                    previousvalue = hpage;
                                document.Application.Selection.MoveRight(WdUnits.wdCharacter, 1);
                            }
                            if (ishorizontal)
                                document.Application.Selection.MoveLeft(WdUnits.wdCharacter, 1);
                        }
                        else if (oleft < 0)
                        {
                            ///判断<0情况
                            bool ishorizontal = false;
                            // Starting from float.MaxValue means the first reading can never count
                            // as a position increase.
                            previousvalue = float.MaxValue;
                            while (count-- > 0)
                            {
                                float hpage = (float)document.Application.Selection.get_Information(WdInformation.wdHorizontalPositionRelativeToPage);
                                // Moving left, the walk stops once hpage + oleft reaches width -
                                // 4. If a left move made the position larger than before, the walk
                                // ends and the cursor steps back right one character.
                                if (hpage + oleft >= width - 4)
                                {
                                    break;
                                }
                                else if (hpage - previousvalue > 0.000001)
                                {
                                    ishorizontal = true;
                                    break;
                                }
                                else
                                    previousvalue = hpage;
                                document.Application.Selection.MoveLeft(WdUnits.wdCharacter, 1);
                            }
                            if (ishorizontal)
                                document.Application.Selection.MoveRight(WdUnits.wdCharacter, 1);
                        }
                        // The clipboard content from Cut is pasted at the cursor as an inline,
                        // unlinked metafile picture, which is how a floating shape becomes an
                        // InlineShape.
                        document.Application.Selection.PasteSpecial(paraValue, FalseValue,
                        WdOLEPlacement.wdInLine, FalseValue, WdPasteDataType.wdPasteMetafilePicture,
                        paraValue, paraValue);
                    }

                    catch (Exception)
                    {
                        // 操作shape出错
                        continue;
                    }
                }
            }

            if (document.InlineShapes.Count > 0)
            {
                // This loop reads each InlineShapes item in turn; a converted item keeps its
                // position, so the index still points at the next item.
                for (int i = 0; i < document.InlineShapes.Count; i++)
                {
                    InlineShape shape = document.InlineShapes[i + 1];
                    // Plain inline pictures are left alone; every other inline kind is cut and
                    // pasted back at the same selection as a metafile picture.
                    if (shape.Type != WdInlineShapeType.wdInlineShapePicture)
                    {
                        try
                        {
                            shape.Select();
                            document.Application.Selection.Cut();
                            document.Application.Selection.PasteSpecial(paraValue, FalseValue, WdOLEPlacement.wdInLine, FalseValue, WdPasteDataType.wdPasteMetafilePicture, paraValue, paraValue);
                        }
                        catch (Exception)
                        {
                            // 操作shape出错
                            continue;
                        }
                    }
                }
            }
        }

        #endregion

        #region 公式处理
        /// <summary>
        /// 处理MathType公式
        /// </summary>
        /// <param name="document"></param>
        public static void PrepareHandleMathField(Document document)
        {
            // Returns without work when there is no document, no content or no field.
            if (document == null || document.Content == null || document.Content.Fields == null
                || document.Content.Fields.Count < 1) return;
            try
            {
                // Any exception that escapes stops the whole loop silently. The fields are copied
                // to a list first, since ProcessField deletes fields.
                foreach (Field field in document.Content.Fields.ToList())
                {
                    if (field != null) ProcessField(field, document);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps full-width operators and the private-use codes U+F028 and U+F029 to ASCII
        /// characters one for one, so the length never changes. Full-width comma and full stop hit
        /// cases that leave them unchanged, and any other character is copied as is.
        /// </summary>
        private static string ReplaceUnknowChars(string text)
        {
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                switch (chars[i])
                {
                    case '，':
                        break;
                    case '．':
                        break;
                    case '＊':
                        chars[i] = '*';
                        break;
                    case '＋':
                        chars[i] = '+';
                        break;
                    case '－':
                        chars[i] = '-';
                        break;
                    case '／':
                        chars[i] = '/';
                        break;
                    case '\uF028':
                        chars[i] = '(';
                        break;
                    case '\uF029':
                        chars[i] = ')';
                        break;
                }
            }
            return new string(chars);
        }
        /// <summary>
        /// 处理EQ域码公式
        /// </summary>
        /// <param name="field"></param>
        private static void ProcessField(Field field, Document document)
        {
            try
            {
                // The field code is normalized and trimmed of spaces only. A code without the
                // lowercase text 'eq' anywhere (ordinal, case-sensitive) stays a field.
                string code = ReplaceUnknowChars(field.Code.Text).Trim(' ');
                if (code.IndexOf("eq", StringComparison.Ordinal) < 0)
                    return;

                // Every '\eq' and '\o' is removed wherever it appears, then everything before the
                // first remaining backslash is dropped. A code with no backslash left is not
                // converted. Example: 'eq \f(x2,3)' becomes '\f(x2,3)'.
                code = code.Replace(@"\eq", "");
                code = code.Replace(@"\o", "");

                int iftype = code.IndexOf('\\');
                if (iftype < 0) return;
                code = code.Substring(iftype);

                Regex factorial = new Regex("[a-zA-Z][2-9]");

                // A letter followed by a digit 2 to 9 gets a caret, so 'x2' becomes 'x^2'. This
                // also hits function names, turning 'sin2x' into 'sin^2x', which the replacements
                // below undo back to 'sin2x'.
                code = factorial.Replace(code, MatchEvaluatorFactorial);
                code = code.Replace("sin^", "sin");
                code = code.Replace("cos^", "cos");
                code = code.Replace("tan^", "tan");
                code = code.Replace("cot^", "cot");
                code = code.Replace("sec^", "sec");
                code = code.Replace("csc^", "csc");
                // Only the digits 2 and 3 after a closing parenthesis become exponents; ')4' stays
                // as is.
                code = code.Replace(")2", ")^2");
                code = code.Replace(")3", ")^3");

                Range range = field.Result;
                // Range.Move collapses the result range and shifts it back one character; the
                // converted text is inserted at that point.
                range.Move(WdUnits.wdCharacter, -1);
                // dst_range refers to the same Range object, so setting Text and calling SetRange
                // act on range itself.
                Range dst_range = range;
                // The output of EquationFieldUtils.RecursionConvert becomes the range's text.
                dst_range.Text = EquationFieldUtils.RecursionConvert(code);
                dst_range.SetRange(range.Start, range.End);
                // The inserted text is made a math zone, and BuildUp converts every math zone in
                // the document from linear to built-up form; only after that is the original field
                // deleted.
                document.OMaths.Add(dst_range);
                document.OMaths.BuildUp();
                field.Delete();
            }
            catch (Exception)
            {
                // 直接抛弃
            }
        }

        private static string MatchEvaluatorFactorial(Match match)
        {
            char[] chars = match.Value.ToCharArray();
            // The pattern always matches exactly two characters, so the caret goes between the
            // letter and the digit; the other return keeps any other match unchanged.
            if (chars.Length == 2) return chars[0].ToString() + "^" + chars[1];
            return match.Value;
        }
        #endregion

    }
}
