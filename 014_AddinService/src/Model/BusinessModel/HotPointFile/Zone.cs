/*
 * Plain data holder for one zone: four edge coordinates as doubles, plus color and transparency
 * kept as unparsed strings.
 */
namespace AddinService.Model.BusinessModel.HotPointFile
{
    /// <summary>
    /// 凸字
    /// </summary>
    public class Zone
    {
        public double Left { get; set; }

        public double Top { get; set; }

        public double Right { get; set; }

        public double Bottom { get; set; }

        public string Color { get; set; }

        public string Transparency { get; set; }
    }
}
