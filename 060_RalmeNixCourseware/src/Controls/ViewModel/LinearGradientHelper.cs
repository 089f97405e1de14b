/*
 * Computes the start and end points of a linear gradient used in page-turn shading, from a drag
 * vector (x, y) measured at a page corner. Both methods take the foot of the perpendicular from
 * the corner to the line through (x, 0) and (0, y), and move from it by r1 + r2. They then mirror
 * the points for the chosen corner and divide by the control size, so the points come out as 0–1
 * fractions of width and height.
 */
using System;
using System.Windows;
using RalmeNix.Courseware.Enums;

namespace RalmeNix.Courseware.Controls.ViewModel
{
    /// <summary>
    /// 先行渐变辅助类
    /// </summary>
    internal static class LinearGradientHelper
    {
        public static void ComputePoints(double controlWidth,double controlHeight, double x,double y, double r1, double r2, CornerOrigin fromCorner, out Point startPoint, out Point endPoint)
        {
            double vx = x;
            double vy = y;

            // For x = 3 and y = 4: mx = -0.75, my = 0.75, x1 = 3/1.5625 = 1.92, y1 = 1.44, and the
            // distance is 2.4 = x·y/√(x²+y²). Both x and y must be nonzero, or the divisions yield
            // NaN.
            double mx = -vx / vy;
            double my = -mx;
            double x1 = vx / (1 - mx * my);
            double y1 = my * x1;
            double distM1M0 = Math.Sqrt(x1 * x1 + y1 * y1);
            // The end point lies r1 + r2 further from the corner along the same unit direction; in
            // the example, (1.92 + 0.8(r1+r2), 1.44 + 0.6(r1+r2)).
            double x2 = x1 * (r1 + r2) / distM1M0 + x1;
            double y2 = y1 * (r1 + r2) / distM1M0 + y1;

            // TopLeft needs no change; the other corners reflect across the width, the height or
            // both.
            switch (fromCorner)
            {
                case CornerOrigin.TopRight:
                    x1 = controlWidth - x1;
                    x2 = controlWidth - x2;
                    break;
                case CornerOrigin.BottomLeft:
                    y1 = controlHeight - y1;
                    y2 = controlHeight - y2;
                    break;
                case CornerOrigin.BottomRight:
                    x1 = controlWidth - x1;
                    x2 = controlWidth - x2;
                    y1 = controlHeight - y1;
                    y2 = controlHeight - y2;
                    break;
            }

            startPoint = new Point(x1 / controlWidth, y1 / controlHeight);
            endPoint = new Point(x2 / controlWidth, y2 / controlHeight);
        }
     
        /// <summary>
        /// 左侧向右侧翻书需要的渐变颜色，正好和右侧翻开时返回过来的颜色交替
        /// </summary>
        /// <param name="controlWidth"></param>
        /// <param name="controlHeight"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="r1"></param>
        /// <param name="r2"></param>
        /// <param name="fromCorner"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        public static void ComputePointsFromTop(double controlWidth, double controlHeight, double x, double y, double r1, double r2, CornerOrigin fromCorner, out Point startPoint, out Point endPoint)
        {
            double vx = x;
            double vy = y;

            double mx = -vx / vy;
            double my = -mx;
            double x1 = vx / (1 - mx * my);
            double y1 = my * x1;
            double distM1M0 = Math.Sqrt(x1 * x1 + y1 * y1);
            //这儿成了减法
            double x2 = x1 - x1 * (r1 + r2) / distM1M0 ;
            double y2 = y1 - y1 * (r1 + r2) / distM1M0 ;

            switch (fromCorner)
            {
                case CornerOrigin.TopRight:
                    x1 = controlWidth - x1;
                    x2 = controlWidth - x2;
                    break;
                case CornerOrigin.BottomLeft:
                    y1 = controlHeight - y1;
                    y2 = controlHeight - y2;
                    break;
                case CornerOrigin.BottomRight:
                    x1 = controlWidth - x1;
                    x2 = controlWidth - x2;
                    y1 = controlHeight - y1;
                    y2 = controlHeight - y2;
                    break;
            }

            startPoint = new Point(x1 / controlWidth, y1 / controlHeight);
            endPoint = new Point(x2 / controlWidth, y2 / controlHeight);
        }
     
    }
}
