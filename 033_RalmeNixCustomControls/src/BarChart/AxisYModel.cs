using System.Collections.Generic;

namespace RalmeNix.CustomControls.BarChart
{
    /// <summary>
    /// The Y axis of the bar chart: its largest Value is the top of the axis, and each title
    /// with a Name is written at its height.
    /// </summary>
    public class AxisYModel
    {
        public List<AxisYDataModel> Titles { get; set; } = new List<AxisYDataModel>();
    }

    public class AxisYDataModel
    {
        public double Value { get; set; }

        public string Name { get; set; }
    }
}
