using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.WorksLibrary.getClassPictureCatalog
{
    /// <summary>
    /// Lighter folder-tree request with only the type and class filters; an empty catalogType asks
    /// for every folder type.
    /// </summary>
    [Portal(ProtalName = "getPictureCatalog")]
    public class GetPictureCatalogReq : IReqBase
    {
        /// <summary>
        /// 目录树类型：”Photograph”: 实拍图片 “ImageFile”:图片媒材
        ///  “DynaPhoto”:视频帧目录 “PhotoDocfile” 通过扫描仪增加的目录 ""通过空字符串代表所有目录
        /// </summary>
        public string catalogType { get; set; }

        /// <summary>
        ///  班级编号  取值为 “0” 查看所有班级图片目录
        /// </summary>
        public string classId { get; set; }
    }
}
