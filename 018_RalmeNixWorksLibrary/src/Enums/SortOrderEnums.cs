using MelroRex.LaunchUtils;

namespace RalmeNix.WorksLibrary.Enums
{
    /// <summary>
    /// 作品排序方式枚举
    /// </summary>
    public enum SortOrderEnums
    {
        /// <summary>
        /// 按创建人字母升序
        /// </summary>
        [EnumDescription("1")]
        CreatorAsc = 1,
        /// <summary>
        /// 按创建人字母降序
        /// </summary>
        [EnumDescription("2")]
        CreatorDesc = 2,
        /// <summary>
        /// 按最后修改时间升序
        /// </summary>
        [EnumDescription("3")]
        LastModifyTimeAsc = 3,
        /// <summary>
        /// 按最后修改时间降序
        /// </summary>
        [EnumDescription("4")]
        LastModifyTimeDesc = 4,
    }
}
