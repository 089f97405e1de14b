using RalmeNix.JsonModel.Interface;

namespace AddinService.Model.WorksLibrary
{
    /// <summary>
    /// 查看作品详情用的参数
    /// </summary>
    public class WorkDetailParam:IParameter
    {
        /// <summary>
        /// 排序方式
        /// </summary>
       public string DateRange { get; set; }

       /// <summary>
       /// 类型
       /// </summary>
       public string CatalogType { get; set; }

       /// <summary>
       /// 文件类型
       /// </summary>
       public string ResxTypes { get; set; }

       /// <summary>
       /// 每页显示作品数量
       /// </summary>
       public string WorksCount;

       /// <summary>
       ///时间倒序还是时间升序
       /// </summary>
       public string FileSortOrder;

       /// <summary>
       ///筛选作品时间范围开始时间
       /// </summary>
       public string StartTime;

       /// <summary>
       /// 筛选作品时间范围最后时间
       /// </summary>
       public string EndTime;

        /// <summary>
        /// 每页显示数量
        /// </summary>
        public int PageSize;

        /// <summary>
        /// 当前页码
        /// </summary>
        public int PageIndex;

        /// <summary>
        /// 总页数
        /// </summary>
        public int AllPage;

        /// <summary>
        /// 文件夹ID
        /// </summary>
        public string CatalogId;

        /// <summary>
        /// 作品点赞数图片ID
        /// </summary>
        public string PicId;

        /// <summary>
        /// Everything from WorksCount onward is a public field and not a property, so serializers
        /// that read only properties will skip them.
        /// </summary>
        public string ViewTypeDetail;

        public string ClassId;

        public string IsNotMySelf;
    }
}
