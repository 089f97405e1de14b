/*
 * Describes one file attached to a content item. Every field, including size, width, height,
 * duration and pageNo, is a string, so numeric use needs parsing. Content.format falls back to the
 * first entry's format.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    public class ContentFile
    {
        public string duration { get; set; }

        public string fileMd5 { get; set; }

        public string fileName { get; set; }

        public string format { get; set; }

        public string height { get; set; }

        public string isStreamFile { get; set; }

        public string localPath { get; set; }

        public string pageNo { get; set; }

        public string size { get; set; }

        public string streamUrl { get; set; }

        public string type { get; set; }

        public string width { get; set; }
    }
}
