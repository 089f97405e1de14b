/*
 * Rewrites an open Word document in place so its text can be read as tagged plain text. Start runs
 * the steps in a fixed order. Superscript and subscript runs become <sup>/<sub> tags, list numbers
 * become text and indents are cleared. Linked pictures are embedded or removed. Floating shapes
 * and non-picture inline objects are pasted back as inline metafile pictures near where they
 * appeared. Paragraph marks become manual line breaks, and stray angle brackets get a trailing
 * space. An exception at any step stops the remaining steps and is logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelroRex.LaunchUtils;
using RalmeNix.QuestionImport.ViewModel.WordAnalyse;

namespace RalmeNix.QuestionImport.ViewModel.WordAnalyse
{
    public class WordPrepareHandler
    {
        /// <summary>
        /// The dump tags are the joints left between two adjacent tagged runs. Deleting them merges
        /// &lt;sup&gt;2&lt;/sup&gt;&lt;sup&gt;3&lt;/sup&gt; into &lt;sup&gt;23&lt;/sup&gt;.
        /// </summary>
        private const string SupTag = "<sup>{0}</sup>";
        private const string SubTag = "<sub>{0}</sub>";
        private const string SupDumpTag = "</sup><sup>";
        private const string SubDumpTag = "</sub><sub>";

        public void Start(MSWord word)
        {
            try
            {
                var range = word.Document.Content;
                // The merge runs only when at least one run was tagged.
                if(PrepareHandleSupSub(word, true))//处理上标
                    ReplaceAll(range,SupDumpTag);
                if (PrepareHandleSupSub(word, false))//处理下标
                    ReplaceAll(range, SubDumpTag);

                // This must come before the image step; it also turns manual line breaks into
                // paragraph marks.
                BaseHandel(range);//基础的单词处理
                BreakInternetPictureLinks(word);
                PrepareHandleImage(word);//将图片化为特殊文本块

                // ^p and ^l are Word's find codes for a paragraph mark and a manual line break, so
                // after this every paragraph break is a line break.
                ReplaceAll(range,"^p","^l");
                // Every < and > gets a space after it, then the four tag forms are restored. So
                // <sup>2</sup> passes through as < sup> 2< /sup> and back, while a<b in the text
                // ends as a< b.
                ReplaceAll(range,"<", "< ");
                ReplaceAll(range,">", "> ");
                ReplaceAll(range,"< sup> ", "<sup>");
                ReplaceAll(range,"< sub> ", "<sub>");
                ReplaceAll(range,"< /sup> ", "</sup>");
                ReplaceAll(range,"< /sub> ", "</sub>");
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "wor预处理分析失败 异常信息为："+ex);
            }
        }

        private void BaseHandel(NetOffice.WordApi.Range range)
        {
            // 自动项目符号编号处理
            object objType = "1";
            // List numbering becomes literal text, so the numbers stay in the text after the
            // indents below are reset.
            range.ListFormat.ConvertNumbersToText(objType);

            // 占位符处理
            range.Paragraphs.Format.CharacterUnitFirstLineIndent = 0;
            range.Paragraphs.Format.CharacterUnitLeftIndent = 0;
            range.Paragraphs.Format.SpaceBefore = 0;
            range.Paragraphs.Format.FirstLineIndent = 0;
            range.Paragraphs.Format.LeftIndent = 0;
            range.Paragraphs.Format.LineUnitBefore = 0;

            object objNull = Type.Missing;
            object objReplace = "\u000B";
            object newReplace = "\r";
            object objMatchCase =  NetOffice.WordApi.Enums.WdReplace.wdReplaceAll;
            object objWarp = NetOffice.WordApi.Enums.WdFindWrap.wdFindStop;
            range.Find.ClearFormatting();
            range.Find.Replacement.ClearFormatting();
            // Positional arguments follow Find.Execute's order: the eighth is Wrap, the tenth
            // ReplaceWith and the eleventh Replace. So objMatchCase, despite its name, requests
            // wdReplaceAll, and the search stops at the end of the range.
            range.Find.Execute(
                    objReplace, objNull, objNull, objNull, objNull,
                    objNull, objNull, objWarp, objNull, newReplace,
                    objMatchCase, objNull, objNull, objNull, objNull);
        }

        /// <summary>
        /// 对Shape对象进行排序
        /// </summary>
        /// <param name="word"></param>
        /// <param name="listShapes"></param>
        private void SortShapes(MSWord word, out List<NetOffice.WordApi.Shape> listShapes)
        {
            // The shapes are copied into a list and sorted with ShapeComparer, which moves the
            // selection for every comparison.
            listShapes=word.Document.Shapes.ToList();
            var comparer=new ShapeComparer
            {
                TheMsWord = word
            };
            listShapes.Sort(comparer);
        }
        
        /// <summary>
        /// 使用断开链接操作被首选 因为它保持着图片的质量,使用try catch忽略无法转为图片的shape对象
        /// </summary>
        /// <param name="word"></param>
        private void BreakInternetPictureLinks(MSWord word)
        {
            // When online, every linked item is set to keep its picture in the document. When
            // offline, each linked item met is removed, and a thrown exception logs the removal.
            bool internetIsOn = NetWorkUtils.InternetConnectionAvailable;
            int count = word.Document.Shapes.Count;
            int countInline = word.Document.InlineShapes.Count;
            if (count > 0)
            {
                // Reads item 1 while offline, since linked pictures are then removed each pass;
                // otherwise reads each item in turn.
                for (var i = 0; i < count; i++)
                {
                    try
                    {
                        var shape = word.Document.Shapes[internetIsOn ? i + 1 : 1];

                        if (shape.Type == NetOffice.OfficeApi.Enums.MsoShapeType.msoLinkedPicture)
                        {
                            if (!internetIsOn)
                            {
                                word.Document.Shapes.RemoveChildObject(shape);
                                throw new Exception("网络未连接(Internet Not Connected)!");
                            }
                            // AutoUpdate is turned off before the source is cleared, and
                            // SavePictureWithDocument keeps the picture data in the file.
                            shape.LinkFormat.AutoUpdate = false;
                            shape.LinkFormat.SourceFullName = "";
                            shape.LinkFormat.SavePictureWithDocument = true;
                        }
                    }
                    catch (Exception exc)
                    {
                        Log.Write(Log.LogType.Error, string.Format("word预处理中，网络图片处理失败 异常信息为：{0}", exc));
                    }
                }
            }
            if (countInline > 0)
            {
                for (var i = 0; i < countInline; i++)
                {
                    try
                    {
                        var shape = word.Document.InlineShapes[internetIsOn ? i + 1 : 1];

                        // Linked OLE objects, linked pictures and linked horizontal-line pictures
                        // are the inline types handled as links.
                        if (shape.Type == NetOffice.WordApi.Enums.WdInlineShapeType.wdInlineShapeLinkedOLEObject ||
                            shape.Type == NetOffice.WordApi.Enums.WdInlineShapeType.wdInlineShapeLinkedPicture ||
                            shape.Type == NetOffice.WordApi.Enums.WdInlineShapeType.wdInlineShapeLinkedPictureHorizontalLine)
                        {
                            if (!internetIsOn)
                            {
                                word.Document.InlineShapes.RemoveChildObject(shape);
                                throw new Exception("网络未连接(Internet Not Connected)!");
                            }
                            shape.LinkFormat.AutoUpdate = false;
                            shape.LinkFormat.SourceFullName = "";
                            shape.LinkFormat.SavePictureWithDocument = true;
                        }
                    }
                    catch (Exception exc)
                    {
                        Log.Write(Log.LogType.Error, string.Format("word预处理中，网络图片处理失败 异常信息为：{0}", exc));
                    }
                }
            }
        }

        /// <summary>
        /// 处理图片：1.在分析图片的时候打到对应图片的文本位置;2 将word中所有的图片转为特殊的格式图片占位符
        /// </summary>
        /// <param name="word"></param>
        private void PrepareHandleImage(MSWord word)
        {
            object name = Type.Missing;
            if (word.Document.Shapes.Count > 0)
            {
                // The count and the sorted list are taken before the loop, since cutting a shape
                // shrinks the Shapes collection.
                var icount = word.Document.Shapes.Count;
                List<NetOffice.WordApi.Shape> listShape;
                SortShapes(word,out listShape);
                for (int i = 0; i < icount; ++i)
                {
                    try
                    {
                        var shape = listShape[i];
                        // oldRange is the collapsed start of the anchor paragraph, and its page
                        // position becomes the reference point after the cut.
                        var range = shape.Anchor.Paragraphs[1].Range;
                        var oldRange = word.Document.Application.ActiveDocument.Range(range.Start, range.Start);
                        shape.Select();
                        var oldTop = shape.Top;
                        var oldLeft = shape.Left;
                        // Cutting puts the shape on the clipboard for the PasteSpecial at the end
                        // of this pass.
                        word.Application.Selection.Cut();
                        oldRange.Select();
                        var baseTop = (float)word.Application.Selection.get_Information(NetOffice.WordApi.Enums.WdInformation.wdVerticalPositionRelativeToPage);
                        var baseLeft = (float)word.Application.Selection.get_Information(NetOffice.WordApi.Enums.WdInformation.wdHorizontalPositionRelativeToPage);
                        // Offsets below -200 are treated as 0, so the caret stays on the anchor's
                        // line or column for that axis.
                        if (oldLeft < -200)
                        {
                            oldLeft = 0;
                        }
                        if (oldTop < -200)
                        {
                            oldTop = 0;
                        }
                        // maxRange caps line moves at 60 and maxPosition caps character moves at
                        // 200, so each search ends even if the target is never reached.
                        var maxRange = 60;//防止卡死
                        bool end = false;
                        // Moves down a line at a time until the caret is at or below baseTop +
                        // oldTop. Example: baseTop 100 and oldTop 40 give a target of 140. A line
                        // at 150 is within 15 and is kept, while a line at 160 sets end and the
                        // caret steps back up one line.
                        if (oldTop > 0)//相对于光标下方
                        {
                            while (maxRange-- > 0)
                            {
                                word.Application.Selection.MoveDown(NetOffice.WordApi.Enums.WdUnits.wdLine, 1);//相对移动
                                var top = (float)word.Application.Selection.get_Information(NetOffice.WordApi.Enums.WdInformation.wdVerticalPositionRelativeToPage);
                                if (baseTop + oldTop <= top)
                                {
                                    if (baseTop + oldTop > top - 15)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        end = true;
                                        break;
                                    }
                                }
                            }
                            if (end)
                            {
                                word.Application.Selection.MoveUp(NetOffice.WordApi.Enums.WdUnits.wdLine, 1);//回到最近的光标
                            }
                        }
                        else if (oldTop < 0)
                        {
                            // Moves up while lines are still below the target, remembering the
                            // last such line in lastTop. Example: baseTop 300 and oldTop -50 give
                            // 250. Lines at 280 and 260 continue. At 240 the target isn't below
                            // lastTop - 15 = 245, so end is set and the caret returns down to the
                            // 260 line.
                            var lastTop = baseTop;
                            while (maxRange-- > 0)
                            {
                                word.Application.Selection.MoveUp(NetOffice.WordApi.Enums.WdUnits.wdLine, 1);//相对移动
                                var top = (float)word.Application.Selection.get_Information(NetOffice.WordApi.Enums.WdInformation.wdVerticalPositionRelativeToPage);
                                if (baseTop + oldTop < top)
                                {
                                    lastTop = top;
                                    continue;
                                }
                                else
                                {
                                    if (baseTop + oldTop < lastTop - 15)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        end = true;
                                        break;
                                    }
                                }
                            }
                            if (end)
                            {
                                word.Application.Selection.MoveDown(NetOffice.WordApi.Enums.WdUnits.wdLine, 1);//回到最近的光标
                            }
                        }

                        var maxPosition = 200;
                        var lastLeft = 0f;
                        // Moves right one character at a time until the offset from baseLeft
                        // reaches oldLeft - 4. Example: baseLeft 50 and oldLeft 100 stop at the
                        // first position of 146 or more. If the position stops growing, the caret
                        // steps back left one character.
                        if (oldLeft > 0)
                        {
                            var end2 = false;
                            while (maxPosition-- > 0)
                            {
                                var left = (float)word.Application.Selection.get_Information(NetOffice.WordApi.Enums.WdInformation.wdHorizontalPositionRelativeToPage);
                                if (left - baseLeft >= oldLeft - 4)
                                {
                                    break;
                                }
                                if (left - lastLeft < 0.000001)//最后位置
                                {
                                    end2 = true;
                                    break;
                                }
                                else
                                {
                                    lastLeft = left;
                                }
                                word.Application.Selection.MoveRight(NetOffice.WordApi.Enums.WdUnits.wdCharacter, 1);//相对移动
                            }
                            if (end2)
                            {
                                word.Application.Selection.MoveLeft(NetOffice.WordApi.Enums.WdUnits.wdCharacter, 1);//回到最近的光标
                            }
                        }
                        else if (oldLeft < 0)
                        {
                            // Moves left until left + oldLeft reaches baseLeft - 4. It also stops
                            // when the reading rises above lastLeft, and then steps back right one
                            // character.
                            var end2 = false;
                            while (maxPosition-- > 0)
                            {
                                var left = (float)word.Application.Selection.get_Information(NetOffice.WordApi.Enums.WdInformation.wdHorizontalPositionRelativeToPage);
                                if (left + oldLeft >= baseLeft - 4)
                                {
                                    break;
                                }
                                if (left - lastLeft > 0.000001)
                                {
                                    end2 = true;
                                    break;
                                }
                                else
                                {
                                    lastLeft = left;
                                }
                                word.Application.Selection.MoveLeft(NetOffice.WordApi.Enums.WdUnits.wdCharacter, 1);
                            }
                            if (end2)
                            {
                                word.Application.Selection.MoveRight(NetOffice.WordApi.Enums.WdUnits.wdCharacter, 1);//回到最近的光标
                            }
                        }

                        // The cut shape is pasted at the caret as an inline metafile picture,
                        // which fixes its place in the text flow.
                        word.Application.Selection.PasteSpecial(name,
                                                               MSWord.falseValue,
                                                               NetOffice.WordApi.Enums.WdOLEPlacement.wdInLine,
                                                               MSWord.falseValue,
                                                               NetOffice.WordApi.Enums.WdPasteDataType.wdPasteMetafilePicture,
                                                               name,
                                                               name);
                    }
                    catch (Exception exc)
                    {
                        Log.Write(Log.LogType.Error, string.Format("word预处理中，第{0}个图片分析失败 异常信息为：", i)+exc);
                        continue;
                    }
                }
            }

            if (word.Document.InlineShapes.Count > 0)
            {
                for (int i = 0; i < word.Document.InlineShapes.Count; ++i)
                {
                    // Reads each item in turn, while the loop bound re-reads the count after each
                    // paste.
                    NetOffice.WordApi.InlineShape shape = word.Document.InlineShapes[i + 1];
                    // Inline pictures are left as they are. Every other inline type, such as an
                    // embedded object, is cut and pasted back in place as a metafile picture.
                    if (shape.Type != NetOffice.WordApi.Enums.WdInlineShapeType.wdInlineShapePicture)
                    {
                        try
                        {
                            shape.Select();
                            word.Application.Selection.Cut();
                            word.Application.Selection.PasteSpecial(name,
                                                               MSWord.falseValue,
                                                               NetOffice.WordApi.Enums.WdOLEPlacement.wdInLine,
                                                               MSWord.falseValue,
                                                               NetOffice.WordApi.Enums.WdPasteDataType.wdPasteMetafilePicture,
                                                               name,
                                                               name);
                        }
                        catch (Exception exc)
                        {
                            Log.Write(Log.LogType.Error, string.Format("word预处理中，第{0}个图片分析失败 异常信息为：", i) + exc);
                            continue;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// An empty replacement, the default, deletes every match. Wildcards are off, so ^p and ^l
        /// act as Word's special find codes and &lt; and &gt; match literally.
        /// </summary>
        private void ReplaceAll(NetOffice.WordApi.Range range, string strOld, string strNew = "")
        {
            object objSelectAll = NetOffice.WordApi.Enums.WdReplace.wdReplaceAll;

            range.Find.ClearFormatting();
            range.Find.Format = false;//当此参数为True是，只代表Find.Text内本符为0的格式
            range.Find.Forward = true;
            range.Find.MatchWholeWord = false;///全字部分查找
            range.Find.MatchWildcards = false; //不使用通配符
            range.Find.MatchByte = false;//双字节查找
            range.Find.MatchAllWordForms = false;//查找单词的变异单体
            range.Find.MatchSoundsLike = false;//忽略异形字词

            range.Find.Wrap = NetOffice.WordApi.Enums.WdFindWrap.wdFindStop;//是否在结尾处停止查找
            range.Find.Text = strOld;
            range.Find.Replacement.ClearFormatting();
            range.Find.Replacement.Text = strNew;

            // Only the eleventh positional argument, Replace, is passed; the search text and
            // options come from the Find properties set above.
            range.Find.Execute(MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue, objSelectAll, MSWord.missValue, MSWord.missValue, MSWord.missValue, MSWord.missValue);
        }

        /// <summary>
        /// 预处理上标和下标：将标签放在内容前面
        /// </summary>
        /// <param name="word"></param>
        /// <param name="bSup"></param>
        /// <returns></returns>
        private bool PrepareHandleSupSub(MSWord word, bool bSup)
        {
            int positionLast = -1;
            bool bUpdate = false;
            // The search starts from a selection of the whole content and uses the application's
            // shared Selection, which each found run replaces.
            word.Document.Content.Select();
            NetOffice.WordApi.Selection curSel = word.Application.Selection;
            curSel.Find.ClearFormatting();
            curSel.Find.Format = true;
            curSel.Find.Forward = true;
            curSel.Find.MatchCase = false;
            curSel.Find.MatchWildcards = true;
            // Word encodes true as -1, so the superscript pass looks for Superscript -1 with
            // Subscript 0, and the subscript pass the reverse. Execute's ninth argument, Format,
            // is true, so runs are matched by font alone.
            curSel.Find.Font.Subscript = bSup ? 0 : -1;
            curSel.Find.Font.Superscript = bSup ? -1 : 0;
            while (curSel.Find.Execute(MSWord.missValue,
                               MSWord.missValue,
                               MSWord.missValue,
                               MSWord.missValue,
                               MSWord.missValue,
                               MSWord.missValue,
                               MSWord.missValue,
                               MSWord.missValue,
                               MSWord.trueValue,
                               MSWord.missValue,
                               MSWord.missValue,
                               MSWord.missValue,
                               MSWord.missValue,
                               MSWord.missValue,
                               MSWord.missValue))
            {
                var range = curSel.Range;
                if (bSup)
                {
                    // A match whose flag already reads 0 is passed over without being tagged.
                    if (range.Font.Superscript == 0)//选中的是正上标
                    {
                        continue;
                    }
                    // Clearing the flag stops the run from being found again and leaves the tag in
                    // normal text.
                    range.Font.Superscript = 0;
                }
                else
                {
                    if (range.Font.Subscript == 0)
                    {
                        continue;
                    }
                    range.Font.Subscript = 0;
                }

                if (!string.IsNullOrEmpty(range.Text))
                {
                    bUpdate = true;
                    // Paragraph marks inside the run are removed before wrapping, so an x followed
                    // by a superscript 2 becomes x<sup>2</sup>.
                    range.Text = range.Text.Replace("\r", "");
                    range.Text = string.Format(bSup ? SupTag : SubTag, range.Text);
                }
                else
                {
                    // An empty match ending where the previous empty match ended would repeat
                    // forever, so the loop stops there.
                    if (range.End == positionLast)
                    {
                        break;
                    }
                    positionLast = range.End;
                }
                object endOfRange = NetOffice.WordApi.Enums.WdCollapseDirection.wdCollapseEnd;
                // Collapsing to the end of the run and selecting it makes the next Execute
                // continue after this run.
                range.Collapse(endOfRange);
                range.Select();
            }
            // True tells Start that the joints between adjacent tags must be removed.
            return bUpdate;
        }
    }
}
