/*
 * Thumb on an edge or corner of a DesignerItem that resizes every selected item together. Its own
 * VerticalAlignment and HorizontalAlignment pick which edges move. CalculateDragLimits first finds
 * the smallest left and top, and the smallest room to shrink, across the selection. Every item
 * then changes by the same clamped amount. Alignments other than Top, Bottom, Left and Right leave
 * that axis alone.
 */
namespace RalmeNix.CommonUIControl.QuestionControl.ConnectionLine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    public class ResizeThumb : Thumb
    {
        public ResizeThumb()
        {
            DragDelta += new DragDeltaEventHandler(ResizeThumb_DragDelta);
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            DesignerItem myDesignerItem = this.DataContext as DesignerItem;
            DesignerCanvas designer = VisualTreeHelper.GetParent(myDesignerItem) as DesignerCanvas;

            if (myDesignerItem != null && designer != null && myDesignerItem.IsSelected)
            {
                double minLeft, minTop, minDeltaHorizontal, minDeltaVertical;
                var selectedDesignerItems = from item in designer.SelectedItems
                                            where item is DesignerItem
                                            select item;
                CalculateDragLimits(selectedDesignerItems, out minLeft, out minTop,
                                 out minDeltaHorizontal, out minDeltaVertical);
                foreach (DesignerItem item in selectedDesignerItems)
                {
                    if (item != null)
                    {
                        double deltaVertical;
                        // Bottom: dragging down gives a negative delta, so height grows. Shrinking
                        // is capped at minDeltaVertical. Example: heights 100 (min 40) and 80 (min
                        // 60) give a cap of 20, so a 50-unit upward drag shrinks both items by 20.
                        switch (VerticalAlignment)
                        {
                            case VerticalAlignment.Bottom:
                                deltaVertical = Math.Min(-e.VerticalChange, minDeltaVertical);
                                item.Height = item.ActualHeight - deltaVertical;
                                break;
                            case VerticalAlignment.Top:
                                double top = Canvas.GetTop(item);
                                // Top: the delta is kept at or above -minTop so no item passes the
                                // top edge, and at or below the shrink cap. Moving the top and
                                // reducing the height by the same amount keeps the bottom edge
                                // fixed.
                                deltaVertical = Math.Min(Math.Max(-minTop, e.VerticalChange), minDeltaVertical);
                                Canvas.SetTop(item, top + deltaVertical);
                                item.Height = item.ActualHeight - deltaVertical;
                                break;
                        }

                        double deltaHorizontal;
                        switch (HorizontalAlignment)
                        {
                            case HorizontalAlignment.Left:
                                double left = Canvas.GetLeft(item);
                                // Left works like Top, keeping the right edge fixed and the
                                // selection's leftmost item inside the canvas.
                                deltaHorizontal = Math.Min(Math.Max(-minLeft, e.HorizontalChange), minDeltaHorizontal);
                                Canvas.SetLeft(item, left + deltaHorizontal);
                                item.Width = item.ActualWidth - deltaHorizontal;
                                break;
                            case HorizontalAlignment.Right:
                                // Right works like Bottom, growing to the right and shrinking no
                                // further than the smallest width room.
                                deltaHorizontal = Math.Min(-e.HorizontalChange, minDeltaHorizontal);
                                item.Width = item.ActualWidth - deltaHorizontal;
                                break;
                        }
                    }
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// return the max bounds of the designer items
        /// </summary>
        private static void CalculateDragLimits(IEnumerable<ISelectable> selectedDesignerItems,
                  out double minLeft, out double minTop,
                  out double minDeltaHorizontal, out double minDeltaVertical)
        {
            // Every item in the sequence must be a DesignerItem, because the loop casts to it.
            // With an empty selection all four limits stay at double.MaxValue.
            minLeft = double.MaxValue;
            minTop = double.MaxValue;
            minDeltaHorizontal = double.MaxValue;
            minDeltaVertical = double.MaxValue;
            foreach (DesignerItem item in selectedDesignerItems)
            {
                double left = Canvas.GetLeft(item);
                double top = Canvas.GetTop(item);
                minLeft = double.IsNaN(left) ? 0 : Math.Min(left, minLeft);
                minTop = double.IsNaN(top) ? 0 : Math.Min(top, minTop);

                // The shrink room is the actual size minus the minimum size, and the tightest item
                // limits the whole selection.
                minDeltaVertical = Math.Min(minDeltaVertical, item.ActualHeight - item.MinHeight);
                minDeltaHorizontal = Math.Min(minDeltaHorizontal, item.ActualWidth - item.MinWidth);
            }
        }
    }
}
