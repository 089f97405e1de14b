using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace RalmeNix.CommonUIControl.QuestionControl.ConnectionLine
{
    /// <summary>
    /// 箭头符号
    /// </summary>
    public enum ArrowSymbol
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0, 
        /// <summary>
        /// 箭头
        /// </summary>
        Arrow=1, 
        /// <summary>
        /// 钻石型
        /// </summary>
        Diamond=2
    }

    /// <summary>
    /// 连接线方向
    /// </summary>
    public enum ConnectorOrientation
    {
        /// <summary>
        /// 空
        /// </summary>
        None, 
        /// <summary>
        /// 左
        /// </summary>
        Left, 
        /// <summary>
        /// 上
        /// </summary>
        Top, 
        /// <summary>
        /// 右
        /// </summary>
        Right, 
        /// <summary>
        /// 下
        /// </summary>
        Bottom
    }
}
