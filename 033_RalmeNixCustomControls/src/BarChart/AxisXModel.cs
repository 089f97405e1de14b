using System.Collections.Generic;
using System.Windows.Media;

namespace RalmeNix.CustomControls.BarChart
{
    /// <summary>
    /// The X axis of the bar chart: one bar per entry of Datas, and the look of the labels under
    /// the bars.
    /// </summary>
    public class AxisXModel
    {
        public List<AxisXDataModel> Datas { get; set; } = new List<AxisXDataModel>();

        /// <summary>
        /// 标签文字颜色
        /// </summary>
        public Brush ForeGround { get; set; } = Brushes.Gray;

        public double FontSize { get; set; } = 14;

        /// <summary>
        /// 标签区高度
        /// </summary>
        public double Height { get; set; } = 40;
    }

    /// <summary>
    /// One bar: its value, its label (Name, or NameContent when set) and the content shown above it.
    /// </summary>
    public class AxisXDataModel
    {
        public string Name { get; set; }

        /// <summary>
        /// 替代Name显示的标签内容
        /// </summary>
        public object NameContent { get; set; }

        /// <summary>
        /// 标签宽度，0为柱宽
        /// </summary>
        public double LabelWidth { get; set; }

        public double Value { get; set; }

        /// <summary>
        /// 柱上方的说明内容
        /// </summary>
        public object DescriptionContent { get; set; }

        /// <summary>
        /// 选项原始序号
        /// </summary>
        public int CurIndex { get; set; }

        public double BarWidth { get; set; } = 40;

        /// <summary>
        /// 柱顶颜色
        /// </summary>
        public Color FillBrush { get; set; } = Color.FromRgb(0x85, 0xA8, 0xC8);

        /// <summary>
        /// 柱底颜色
        /// </summary>
        public Color FillEndBrush { get; set; } = Color.FromRgb(0x85, 0xA8, 0xC8);

        public object Tag { get; set; }
    }
}
