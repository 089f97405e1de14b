namespace RalmeNix.JsonModel.PublicInterface
{
    /// <summary>
    /// Data a book tile needs: id, name, cover, creator, subject and selection flags.
    /// </summary>
    public interface IBookShowInfo
    {
        /// <summary>
        /// 课本编号
        /// </summary>
        string BookId { get; set; }
        /// <summary>
        /// 课本名称
        /// </summary>
        string BookName { get; set; }
        /// <summary>
        /// 课本封面
        /// </summary>
        string BookCoverUri { get; set; }
        /// <summary>
        /// 课本创建id
        /// </summary>
        string CreatorId { get; set; }
        /// <summary>
        /// 课本创建者
        /// </summary>
        string CreatorName { get; set; }
        /// <summary>
        /// 课本科目
        /// </summary>
        string SubjectId { get; set; }
        /// <summary>
        /// 是否可被选择，电子教材中为学段
        /// </summary>
        bool CanBeSelected { get; set; }
        /// <summary>
        /// 是否被选择
        /// </summary>
        bool IsSelected { get; set; }
        /// <summary>
        /// 是否已经日常同步
        /// </summary>
        bool IsRegionalSynced { get; set; }

    }
}
