namespace AddinService.Interface.BusinessFramework
{
    /// <summary>
    /// Http请求头部接口
    /// </summary> 
    public interface IWebHeader
    {
        /// <summary>
        /// 随堂测出题教材
        /// </summary>
        string BookId { get; set; }

        /// <summary>
        /// 随堂测出题目录
        /// </summary>
        string CatalogId { get; set; }

        /// <summary>
        /// 备课信息id
        /// </summary>
        string PreparelogId { get; set; }

        /// <summary>
        /// 课时表id
        /// </summary>
        string ScheduleId { get; set; }

        /// <summary>
        /// 课时id
        /// </summary>
        string CourseHourId { get; set; }
    }
}
