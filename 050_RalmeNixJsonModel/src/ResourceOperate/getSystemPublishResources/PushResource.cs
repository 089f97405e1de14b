/*
 * Flat data classes for pushed resources, papers and questions. They carry no portal attribute and
 * no behaviour. Every property is a string, so sizes, dates and flags are held as text.
 */
namespace RalmeNix.JsonModel.ResourceOperate.getSystemPublishResources
{
    /// <summary>
    /// One pushed resource. Field names mix camel case and all lower case, and the serialized names
    /// follow them exactly.
    /// </summary>
    public class PushResource
    {
        /// <summary>
        /// 资源ID
        /// </summary>
        public string resourceId { get; set; }

        public string resourceNo { get; set; }

        public string resourceName { get; set; }
        public string resourceType { get; set; }
        public string gradeName { get; set; }
        public string subjectName { get; set; }
        public string termName { get; set; }
        public string subcontenttype { get; set; }
        public string submediaformat { get; set; }
        public string createtime { get; set; }
        public string lastupdatetime { get; set; }
        public string respackagepath { get; set; }
        public string type { get; set; }
        /// <summary>
        /// size is text rather than a number, and nothing in this class parses it.
        /// </summary>
        public string size { get; set; }
        public string localpath { get; set; }
        public string format { get; set; }
        public string drmtype { get; set; }
        /// <summary>
        /// fileMd5 and the encryption fields are stored as given; this class does no checking.
        /// </summary>
        public string fileMd5 { get; set; }
        public string isstreamfile { get; set; }
        public string encryptstatus { get; set; }
        public string contentkey { get; set; }
        public string sharerange { get; set; }
        public string isallowdownload { get; set; }
        public string isallowedit { get; set; }
        public string epubtype { get; set; }
    }

    /// <summary>
    /// One pushed paper. Unlike the other two classes it adds jsonPath, and it names its dates
    /// createDate and updateDate.
    /// </summary>
    public class PushPaper
    {
        public string paperId { get; set; }

        public string paperCode { get; set; }
        public string title { get; set; }
        public string type { get; set; }
        public string gradeName { get; set; }

        public string subjectName { get; set; }

        public string termName { get; set; }

        public string subcontenttype { get; set; }

        public string respackagepath { get; set; }

        public string jsonPath { get; set; }

        public string createDate { get; set; }

        public string updateDate { get; set; }
    }

    /// <summary>
    /// One pushed question, with a type level and its name alongside the type.
    /// </summary>
    public class PushQuestion
    {
        public string questionId { get; set; }

        public string questionCode { get; set; }

        public string title { get; set; }

        public string type { get; set; }

        public string typeLevel { get; set; }

        public string typeLevelName { get; set; }

        public string gradeName { get; set; }

        public string subjectName { get; set; }

        public string termName { get; set; }

        /// <summary>
        /// Uses createtime and updatetime, which differ from the date names in both PushResource
        /// and PushPaper.
        /// </summary>
        public string createtime { get; set; }

        public string updatetime { get; set; }
    }
}
