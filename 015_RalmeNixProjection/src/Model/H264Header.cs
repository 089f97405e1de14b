/*
 * Holds the five integers a DataSession collects during setup before it decodes H264 frames.
 */
namespace RalmeNix.Projection.Model
{
    public class H264Header
    {
        public int ImageWidth { get; set; }

        public int ImageHeight { get; set; }

        public int DeviceWidth { get; set; }

        public int DeviceHeight { get; set; }

        public int ImageBitDeep { get; set; }
    }
}
