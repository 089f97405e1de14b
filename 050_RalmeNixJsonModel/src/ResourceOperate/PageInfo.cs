/*
 * Describes one book page: its image, size and page number as strings, a hasNextPage flag as text,
 * an XML file URL and the page's knowledge entries.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    using global::System.Collections.Generic;

    public class PageInfo
    {
        public string bookImg { get; set; }

        public string hasNextPage { get; set; }

        public string height { get; set; }

        public List<KnowledgeInfo> knowledgeInfoList { get; set; }

        public string pageNum { get; set; }

        public string width { get; set; }

        public string xmlFileUrl { get; set; }
    }
}
