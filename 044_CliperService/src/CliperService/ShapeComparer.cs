/*
 * Orders Word shapes by where their anchor paragraphs fall in the laid-out document. For each
 * shape it collapses a range to the start of the first anchor paragraph, selects it, and asks the
 * selection for the page number and the position on the page. Shapes are then ranked by page, then
 * top, then left of that point, and last by the shape's own Left. Application must be set, both
 * shapes must belong to its active document, and every comparison moves the current selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetOffice.OfficeApi.Enums;
using NetOffice.WordApi.Enums;
using NetOffice.WordApi;
using NetOffice.OfficeApi;

namespace CliperService.CliperService
{
    public class ShapeComparer : IComparer<NetOffice.WordApi.Shape>
    {
        public NetOffice.WordApi.Application Application { get; set; }
        public int Compare(NetOffice.WordApi.Shape x, NetOffice.WordApi.Shape y)
        {
            Range paraRange = x.Anchor.Paragraphs[1].Range;
            Range Rng = Application.ActiveDocument.Range(paraRange.Start, paraRange.Start);
            float x_Left = x.Left;
            Rng.Select();
            float xPageLeft = (float)Application.Selection.get_Information(WdInformation.wdHorizontalPositionRelativeToPage);
            float xPageTop = (float)Application.Selection.get_Information(WdInformation.wdVerticalPositionRelativeToPage);
            int xPage = Convert.ToInt32(Application.Selection.get_Information(WdInformation.wdActiveEndPageNumber));

            Range yParaRange = y.Anchor.Paragraphs[1].Range;
            Range rng_y = Application.ActiveDocument.Range(yParaRange.Start, yParaRange.Start);
            float y_Left = y.Left;
            rng_y.Select();
            float yPageLeft = (float)Application.Selection.get_Information(WdInformation.wdHorizontalPositionRelativeToPage);
            float yPageTop = (float)Application.Selection.get_Information(WdInformation.wdVerticalPositionRelativeToPage);
            int yPage = Convert.ToInt32(Application.Selection.get_Information(WdInformation.wdActiveEndPageNumber));

            // Example: two shapes anchored at the same point tie on page, top and left, so the one
            // with the smaller Left comes first. A result of 0 means all four keys are equal.
            if (xPage < yPage)
            {
                return -1;
            }
            else if (xPage > yPage)
            {
                return 1;
            }
            else if (xPageTop < yPageTop)
            {
                return -1;
            }
            else if (xPageTop > yPageTop)
            {
                return 1;
            }
            else if (xPageLeft < yPageLeft)
            {
                return -1;
            }
            else if (xPageLeft > yPageLeft)
            {
                return 1;
            }
            else if (x_Left < y_Left)
            {
                return -1;
            }
            else if (x_Left > y_Left)
            {
                return 1;
            }
            return 0;
        }
    }
}
