/*
 * Represents the selection rectangle placed on a Canvas. Resize and Move both change its
 * Canvas.Left/Top (and for Resize, its size), then pass the resulting rectangle to the owning
 * MaskCanvas through UpdateSelectionRegion so the owner's record of the selection matches what is
 * shown. The static constructor runs once per type: it removes the focus rectangle, keys the
 * default style to this class, and sets a minimum size of 5 in each direction.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalmeNix.CommonUIControl.Screenshot
{
    /// <summary>
    /// 选择框
    /// </summary>
    class IndicatorObject : ContentControl
    {
        //指向MaskCanvas的引用
        private MaskCanvas canvasOwner;

        public IndicatorObject(MaskCanvas canvasOwner)
        {
            // Kept so that Resize and Move can report each new region back to this owner.
            this.canvasOwner = canvasOwner;
        }


        #region 依赖属性

        static IndicatorObject()
        {
            Type owner = typeof(IndicatorObject);

            //不显示焦点虚线框
            FocusVisualStyleProperty.OverrideMetadata(owner, new FrameworkPropertyMetadata(null));

            //DefaultStyleKeyProperty
            DefaultStyleKeyProperty.OverrideMetadata(owner, new FrameworkPropertyMetadata(owner));

            //宽和高设置最小值为5
            MinWidthProperty.OverrideMetadata(owner, new FrameworkPropertyMetadata(5.0));
            // These are layout minimums: Width or Height can still be set below 5 by Resize, and
            // the control is then drawn at 5 while the owner receives the smaller region as given.
            MinHeightProperty.OverrideMetadata(owner, new FrameworkPropertyMetadata(5.0));
        }
        #endregion

        #region 改变选择框的尺寸
        /// <summary>
        /// 改变选择框的尺寸
        /// </summary>
        /// <param name="region">表示新的选择框的区域，不特定为canvas的坐标系</param>
        public void Resize(Rect region)
        {

            //设置控件的位置
            Canvas.SetLeft(this, region.X);
            Canvas.SetTop(this, region.Y);

            //设置控件的尺寸
            this.Width = region.Width;
            // The region's size is applied directly, with no clamping against the canvas bounds.
            this.Height = region.Height;

            //告诉canvas拥有者，当前选择框的尺寸相对默认坐标的改变为多少
            this.canvasOwner.UpdateSelectionRegion(region);
        }
        #endregion

        #region 移动选择框
        /// <summary>
        /// 移动选择框
        /// </summary>
        /// <param name="offset">移动grip的偏移量</param>
        public void Move(Point offset)
        {
            //计算新的Left值
            double newLeft = Canvas.GetLeft(this) + offset.X;

            //计算新的Top值
            double newTop = Canvas.GetTop(this) + offset.Y;

            //设置位置
            Canvas.SetLeft(this, newLeft);
            // Move builds on the current Left/Top, so Resize must have set them first; an unset
            // Left reads as NaN. Example: Left 10, Top 20 and offset (5, -3) give Left 15, Top 17.
            Canvas.SetTop(this, newTop);

            //告诉canvas拥有者，当前选择框的尺寸相对默认坐标的改变为多少
            this.canvasOwner.UpdateSelectionRegion(new Rect(newLeft, newTop, this.Width, this.Height));

        }
        #endregion
    }
}
