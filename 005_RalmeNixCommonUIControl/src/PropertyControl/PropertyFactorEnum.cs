namespace RalmeNix.CommonUIControl.PropertyControl
{
    /// <summary>
    /// 属性条件控件筛选条件枚举
    /// </summary>
    public enum PropertyFactorEnum
    {
        /// <summary>
        /// 范围
        /// </summary>
        RangeFactor,
        /// <summary>
        /// 学段
        /// </summary>
        SectionFactor,
        /// <summary>
        /// 年级
        /// </summary>
        GradeFactor,
        /// <summary>
        /// 学期
        /// </summary>
        TermFactor,
        /// <summary>
        /// 学科
        /// </summary>
        SubjectFactor,
        /// <summary>
        /// 知识点
        /// </summary>
        KnowledgeFactor,
        /// <summary>
        /// 章节
        /// </summary>
        ChapterFactor
    }
}
