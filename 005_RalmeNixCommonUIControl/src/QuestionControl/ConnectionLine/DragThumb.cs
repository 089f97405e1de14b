/*
 * Thumb in a DesignerItem template that moves every selected DesignerItem on the canvas by the
 * drag delta. The movement is clamped so no selected item passes the canvas's left or top edge. It
 * acts only when its DataContext is a selected DesignerItem whose visual parent is a
 * DesignerCanvas.
 */
namespace RalmeNix.CommonUIControl.QuestionControl.ConnectionLine
{
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;

    public class DragThumb : Thumb
    {
        /// <summary>
        /// 构造
        /// </summary>
        public DragThumb()
        {
            DragDelta += new DragDeltaEventHandler(DragThumb_DragDelta);
        }

        /// <summary>
        /// 拖动设置偏移量
        /// </summary>
        /// <param name="sender">对象</param>
        /// <param name="e">事件</param>
        private void DragThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            //DesignerItem 是自定义条
            DesignerItem myDesignerItem = this.DataContext as DesignerItem;
            DesignerCanvas designer = VisualTreeHelper.GetParent(myDesignerItem) as DesignerCanvas;
            if (myDesignerItem != null && designer != null && myDesignerItem.IsSelected)
            {
                // minLeft and minTop become the smallest coordinates in the selection, and an item
                // with an unset position forces them to 0. Example: lefts of 30 and 80 with a drag
                // of -50 give Max(-30,-50) = -30, so the items move to 0 and 50.
                double minLeft, minTop;//设置边界
                minLeft = double.MaxValue;
                minTop = double.MaxValue;
                var selectedDesignerItems = from item in designer.SelectedItems
                                            where item is DesignerItem
                                            select item;
                foreach (DesignerItem dsItem in selectedDesignerItems)
                {
                    double left = Canvas.GetLeft(dsItem);
                    double top = Canvas.GetTop(dsItem);

                    minLeft = double.IsNaN(left) ? 0 : System.Math.Min(left, minLeft);
                    minTop = double.IsNaN(top) ? 0 : System.Math.Min(top, minTop);
                }
                double deltaHorizontal, deltaVertical;
                deltaHorizontal = System.Math.Max(-minLeft,e.HorizontalChange);
                deltaVertical = System.Math.Max(-minTop, e.VerticalChange);
                foreach (DesignerItem dsItem in selectedDesignerItems)
                {
                    double left = Canvas.GetLeft(dsItem);
                    double top = Canvas.GetTop(dsItem);

                    if (double.IsNaN(left)) left = 0;
                    if (double.IsNaN(top)) top = 0;

                    Canvas.SetLeft(dsItem, left + deltaHorizontal);
                    Canvas.SetTop(dsItem, top + deltaVertical);
                }

                // Makes the canvas run MeasureOverride again so its extent follows the moved
                // items.
                designer.InvalidateMeasure();
                e.Handled = true;
            }
        }
    }
}
