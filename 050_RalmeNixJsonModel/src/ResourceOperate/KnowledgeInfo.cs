/*
 * Carries a single knowledge id, which catalogs, pages and content hold in lists.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    public class KnowledgeInfo
    {
        public string knowledgeId { get; set; }
    }
}
