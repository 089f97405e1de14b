using System;

namespace RalmeNix.CustomControls.Args
{
    /// <summary>
	/// 图片附件窗口关闭后图片所处的状态或其它
	/// </summary>
	public class PictureViewStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 图片索引
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// 图片显示比例
        /// </summary>
        public double Ratio { get; set; }
        /// <summary>
        /// 图片翻转角度
        /// </summary>
        public double Angle { get; set; }
        /// <summary>
        /// 是否全屏
        /// </summary>
        public bool IsFullscreen { get; set; }
        /// <summary>
        /// 图片路径
        /// </summary>
        public String Path { get; set; }
        /// <summary>
        /// 状态更改类型
        /// </summary>
        public StateChangeTypeEnum StateChangeType { get; set; }
    }
}
