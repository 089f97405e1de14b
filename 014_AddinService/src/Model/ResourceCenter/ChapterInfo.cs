namespace AddinService.Model.ResourceCenter
{
    /// <summary>
    /// 筛选条件
    /// </summary>
    public class ChapterInfo
    {
        /// <summary>
        /// 书目ID
        /// </summary>
        public string BookId { get; set; }

        /// <summary>
        /// 书目名称
        /// </summary>
        public string BookName { get; set; }

        /// <summary>
        /// 章节ID
        /// </summary>
        public string ChapterId { get; set; }

        /// <summary>
        /// 章节名称
        /// </summary>
        public string ChapterName { get; set; }

        /// <summary>
        /// 段落ID
        /// </summary>
        public string ParaGraphId { get; set; }

        /// <summary>
        /// 年级ID
        /// </summary>
        public string GradeId { get; set; }

        /// <summary>
        /// 学期ID
        /// </summary>
        public string TermId { get; set; }

        /// <summary>
        /// 学科ID
        /// </summary>
        public string SubjectId { get; set; }

    }
}
