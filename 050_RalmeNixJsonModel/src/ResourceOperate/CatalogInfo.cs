/*
 * Describes one catalog node: its id, parent id, name and keyword, several flags and a page
 * number, plus lists of knowledge entries and page details.
 */
namespace RalmeNix.JsonModel.ResourceOperate
{
    using global::System;
    using global::System.Collections.Generic;

    [Serializable]
    public class CatalogInfo
    {
        public List<KnowledgeInfo> knowledgeInfo { get; set; }

        public string catalogId { get; set; }

        public string parentCatalogId { get; set; }

        public string catalogName { get; set; }

        public string keyWord { get; set; }

        /// <summary>
        /// The is* flags are strings, not bools, so they keep whatever text the payload carries
        /// instead of being parsed to true or false.
        /// </summary>
        public string isLeaf { get; set; }

        public string isPrepare { get; set; }

        public string isTeachingPlan { get; set; }

        public string isPrepareLesson { get; set; }

        public string pageNum { get; set; }

        public List<PageInfo> pageInfo { get; set; }
    }
}
