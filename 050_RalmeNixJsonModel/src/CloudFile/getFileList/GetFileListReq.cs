using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.CloudFile.getFileList
{
    /// <summary>
    /// 获取文件列表请求
    /// </summary>
    [Portal(ProtalName = "getFileList", Module = ModuleEnum.AIDisk)]
    public class GetFileListReq : IReqBase
    {
        /// <summary>
        /// 0:我的空间  1：班级空间  2：教研组空间  3：校本资料  4：共享目录
        /// </summary>
        public string catalogType { get; set; }
        /// <summary>
        /// Identifies the folder to list within the chosen catalogType space.
        /// </summary>
        public string catalogId { get; set; }
        /// <summary>
        /// 文件格式(可不填)
        /// </summary>
        public List<string> formatList { get; set; }
        /// <summary>
        /// 文件名称(可不填)
        /// </summary>
        public string fileName { get; set; }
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
