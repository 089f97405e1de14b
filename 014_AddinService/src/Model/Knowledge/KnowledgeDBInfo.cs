/*
 * Plain string-only data holder for one knowledge entry that links to a parent through
 * ParentKnowledgeId; even IsLeaf is stored as text.
 */
namespace AddinService.Model.Knowledge
{
    public class KnowledgeDBInfo
    {
        public string Portal { get; set; }
        public string KnowledgeId { get; set; }
        public string ParentKnowledgeId { get; set; }
        public string KnowledgeName { get; set; }
        public string SubjectId { get; set; }
        public string IsLeaf { get; set; }
    }
}
