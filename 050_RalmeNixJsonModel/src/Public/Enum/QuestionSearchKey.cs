namespace RalmeNix.JsonModel.Public.Enum
{
    /// <summary>
    /// 试题查询条件的键: a search condition's key is the member's name in lower case
    /// (knowledgeid, degree, grade, title).
    /// </summary>
    public enum QuestionSearchKey
    {
        /// <summary>
        /// 知识点
        /// </summary>
        KnowledgeId,

        /// <summary>
        /// 难度
        /// </summary>
        Degree,

        /// <summary>
        /// 年级
        /// </summary>
        Grade,

        /// <summary>
        /// 题干
        /// </summary>
        Title
    }
}
