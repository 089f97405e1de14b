using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.CloudFile.getCatalogList
{
    /// <summary>
    /// 获取个人文档目录请求
    /// </summary>
    [Portal(ProtalName = "getCatalogList", Module = ModuleEnum.AIDisk)]
    public class GetCatalogListReq : IReqBase
    {
        /// <summary>
        /// 0:我的空间  1：班级空间  2：教研组空间  3：校本资料  4：共享目录
        /// </summary>
        public string catalogType { get; set; }
        /// <summary>
        /// 目录Id
        /// </summary>
        public string catalogId { get; set; }
        /// <summary>
        /// 用户名(可不填)
        /// </summary>
        public string creator { get; set; }
        /// <summary>
        /// 目录名(可不填)
        /// </summary>
        public string catalogName { get; set; }
        /// <summary>
        /// 是否查询子目录(可不填)
        /// </summary>
        public string queryChild { get; set; }
        /// <summary>
        /// 时间排序(可不填)
        /// </summary>
        public string isOrderByLastmodifytime { get; set; }

    }
}
