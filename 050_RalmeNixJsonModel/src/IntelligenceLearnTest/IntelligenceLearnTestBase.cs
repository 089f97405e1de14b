using System.Collections.Generic;

namespace RalmeNix.JsonModel.IntelligenceLearnTest
{
    /// <summary>
    /// 智能测试学习专题目录知识点绑定信息
    /// </summary>
    public class IntelligenceLearnTestCatalog
    {
        /// <summary>
        /// 教材id
        /// </summary>
        public string bookId { get; set; }

        /// <summary>
        /// 目录id
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        ///知识点ID列表
        /// </summary>
        public List<IntelligenceLearnTestKnowledge> knowledgeList { get; set; }
    }

    /// <summary>
    /// 智能测试学习专题知识点信息
    /// </summary>
    public class IntelligenceLearnTestKnowledge
    {
        /// <summary>
        /// 知识点ID
        /// </summary>
        public string knowledgeId { get; set; }

        /// <summary>
        /// 题库ID列表
        /// </summary>
        public List<string> questionList { get; set; }

        /// <summary>
        /// 微课/课件ID列表
        /// </summary>
        public List<string> resourceList { get; set; }
    }
}
