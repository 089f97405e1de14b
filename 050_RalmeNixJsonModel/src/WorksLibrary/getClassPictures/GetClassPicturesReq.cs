using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.WorksLibrary.getClassPictures
{
    /// <summary>
    /// The request and the response carry the same portal name and cache setting; change both
    /// together or the cached reply no longer matches its request.
    /// </summary>
    [Portal(ProtalName = "getClassPictures", IsNeedCache = true, CacheType = CacheType.SearchList)]
    public class GetClassPicturesReq : IReqBase
    {
        /// <summary>
        /// 开始时间, 可选‘yyyy-MM-dd'’​格式
        /// </summary>
        public string startTime { get; set; }

        /// <summary>
        /// 结束时间,可选格式​’yyyy-MM-dd​’
        /// </summary>
        public string endTime { get; set; }

        /// <summary>
        ///  班级目录编号
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        ///  客户端班级编号
        /// </summary>
        public string classId { get; set; }

        /// <summary>
        /// 每页数量
        /// </summary>
        public string numPerPage { get; set; }

        /// <summary>
        /// 第几页
        /// </summary>
        public string pageNum { get; set; }

        /// <summary>
        /// 排序方式：“1”:兼容  “2”:名称排序 “3”时间排序
        /// </summary>
        public string sortOrder { get; set; }

        /// <summary>
        /// 图片分类： 取值为： “Photograph”: 实拍图片 “ImageFile”:图片媒材  “DynaPhoto”:视频转换的图片
        /// </summary>
        public string resourceType { get; set; }

        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string name { get; set; }
    }
}
