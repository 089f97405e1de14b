using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.WorksLibrary.getClassPictureCatalog
{
    /// <summary>
    /// Request for the class folder tree. All filter fields are strings, including paging and the
    /// "0" all-classes value of classId.
    /// </summary>
    [Portal(ProtalName = "getClassPictureCatalog")]
    public class GetClassPictureCatalogReq : IReqBase
    {
        /// <summary>
        /// 图片目录类型： “Photograph”: 实拍图片 “ImageFile”:图片媒材
        ///  “DynaPhoto”:视频帧目录  “PhotoDocfile” 通过扫描仪增加的目录
        /// </summary>
        public string catalogType { get; set; }

        /// <summary>
        ///  班级编号  取值为 “0” 查看所有班级图片目录
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 查询的结束时间 必须与startTime 一起传值   可选格式为 ’yyyy-MM-dd'’​
        /// </summary>
        public string endTime { get; set; }

        /// <summary>
        /// 开始时间 必须与endTime 一起传值 ’​yyyy-MM-dd’
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 是否包含根目录 “1” 包含
        /// </summary>
        public string isSelectRoot { get; set; }

        /// <summary>
        /// 每页数量
        /// </summary>
        public string numPerPage { get; set; }

        /// <summary>
        /// 第几页
        /// </summary>
        public string pageNum { get; set; }

        /// <summary>
        ///  资源类型 “1” IMAGE “2” DYNAPHOTO
        /// </summary>
        public string resourceType { get; set; }

        /// <summary>
        /// 排序方式 列值为： “1”:兼容排序 “2”:名称排序  “3”: 时间排序 “4”: 按资源类型排序
        /// </summary>
        public string sortOrder { get; set; }

        /// <summary>
        /// 用户id
        /// </summary>
        public string userId { get; set; }
    }
}
