/*
 * Orders floating shapes by where their anchor paragraphs start on the page. Compare places a
 * caret at the start of each anchor paragraph, reads its page position from Word's selection, and
 * compares horizontal position first, then vertical, then the shape's own Left. TheMsWord must be
 * set before sorting, and every call moves the Word selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RalmeNix.QuestionImport.ViewModel.WordAnalyse
{
    public class ShapeComparer:IComparer<NetOffice.WordApi.Shape>
    {
        public MSWord TheMsWord { get; set; }

        /// <summary>
        /// Horizontal position decides first, so a shape anchored further left sorts earlier even
        /// when its paragraph is lower on the page.
        /// </summary>
        public int Compare(NetOffice.WordApi.Shape x, NetOffice.WordApi.Shape y)
        {
            //x和y坐标不可达的问题暂时使用最简单的处理方式来处理
            //Shape属性坐标
            var rangeshapex = x.Anchor.Paragraphs[1].Range;
            // The range is collapsed to the start of the anchor paragraph and taken from the
            // active document.
            var oldshapexrange = TheMsWord.Application.ActiveDocument.Range(rangeshapex.Start, rangeshapex.Start);
            var shapexoldLeft = x.Left;
            oldshapexrange.Select();
            var shapexbaseTop = (float)TheMsWord.Application.Selection.get_Information(NetOffice.WordApi.Enums.WdInformation.wdVerticalPositionRelativeToPage);
            var shapexbaseLeft = (float)TheMsWord.Application.Selection.get_Information(NetOffice.WordApi.Enums.WdInformation.wdHorizontalPositionRelativeToPage);

            var rangeshapey = y.Anchor.Paragraphs[1].Range;
            var oldshapeyrange = TheMsWord.Application.ActiveDocument.Range(rangeshapey.Start, rangeshapey.Start);
            var shapeyoldLeft = y.Left;
            oldshapeyrange.Select();
            var shapeybaseTop = (float)TheMsWord.Application.Selection.get_Information(NetOffice.WordApi.Enums.WdInformation.wdVerticalPositionRelativeToPage);
            var shapeybaseLeft = (float)TheMsWord.Application.Selection.get_Information(NetOffice.WordApi.Enums.WdInformation.wdHorizontalPositionRelativeToPage);

            //比较
            if (shapexbaseLeft < shapeybaseLeft)
            {
                return -1;
            }
            else if (shapexbaseLeft > shapeybaseLeft)
            {
                return 1;
            }
            else
            {
                // Shapes anchored in the same paragraph tie on both page positions and fall back
                // to their Left, so Left 10 sorts before Left 50.
                if (shapexbaseTop < shapeybaseTop)
                {
                    return -1;
                }
                else if (shapexbaseTop > shapeybaseTop)
                {
                    return 1;
                }
                else
                {
                    //比较属性
                    if (shapexoldLeft < shapeyoldLeft)
                    {
                        return -1;
                    }
                    else if (shapexoldLeft > shapeyoldLeft)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }
                }
            }
        }
    }
}
