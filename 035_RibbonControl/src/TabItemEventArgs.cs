/*
 * Event argument types for tab events: one carries a RibbonTabItem, one adds cancellation to it,
 * and one carries arbitrary Content.
 */
using System;

namespace RibbonControl
{
    /// <summary>
    /// 标签事件参数
    /// </summary>
    public class TabItemEventArgs : EventArgs
    {
        /// <summary>
        /// 标签
        /// </summary>
        public RibbonTabItem TabItem { get; private set; }

        /// <summary>
        /// 初始化标签事件参数
        /// </summary>
        /// <param name="item">标签项</param>
        public TabItemEventArgs(RibbonTabItem item)
        {
            TabItem = item;
        }
    }

    /// <summary>
    /// Unlike the other two types, its payload is publicly settable and carries no tab item.
    /// </summary>
    public class NewTabItemEventArgs : EventArgs
    {
        public object Content { get; set; }
    }


    /// <summary>
    /// Adds the inherited Cancel flag; TabItem can only be set through the constructor.
    /// </summary>
    public class TabItemCancelEventArgs : System.ComponentModel.CancelEventArgs
    {

        public RibbonTabItem TabItem { get; private set; }
        public TabItemCancelEventArgs(RibbonTabItem item)
        {
            TabItem = item;
        }
    }
}
