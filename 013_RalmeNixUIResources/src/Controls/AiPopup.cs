/*
 * A Popup subclass in which every override only calls the matching Popup base member, so it
 * behaves exactly like a plain Popup under its own type name.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace RalmeNix.UIResources.Controls
{
    public class AiPopup : Popup
    {
        /// <summary>
        /// Passes initialization straight to Popup, as EndInit does below.
        /// </summary>
        public override void BeginInit()
        {
            base.BeginInit();
        }
        /// <summary>
        /// Arranges exactly as Popup does and returns the base result unchanged.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize)
        {
            return base.ArrangeOverride(finalSize);
        }
        // 摘要:
        //     通知系统，一个对象已完成初始化。
        public override void EndInit()
        {
            base.EndInit();
        }
        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            return base.GetLayoutClip(layoutSlotSize);
        }
        //
        // 摘要:
        //     获取图形元素的近似父级，这种父级用于系统属性继承。
        //
        // 返回结果:
        //     图形元素的近似父级，这种父级用于属性继承。
        protected override DependencyObject GetUIParentCore()
        {
            return base.GetUIParentCore();
        }
        /// <summary>
        /// Returns the base visual child; index checks are left to Popup.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return base.GetVisualChild(index);
        }
        // 摘要:
        //     支持WPF中的命中测试基础体系结构。
        //
        // 参数:
        //   hitTestParameters:
        //     定义UIElement.HitTestCore(System.Windows.Media.GeometryHitTestParameters)的命中测试能力的行为。
        //
        // 返回结果:
        //     用来描述有关布局、命中测试结果的详细信息和其他处理过程的描述结果。
        protected override GeometryHitTestResult HitTestCore(GeometryHitTestParameters hitTestParameters)
        {
            return base.HitTestCore(hitTestParameters);
        }
        protected override void ParentLayoutInvalidated(UIElement child)
        {
            base.ParentLayoutInvalidated(child);
        }
        /// <summary>
        /// The base call raises the Opened event, so it has to stay in this override.
        /// </summary>
        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
        }
    }
}
