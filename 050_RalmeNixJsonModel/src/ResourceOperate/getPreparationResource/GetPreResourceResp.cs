/*
 * Response for getPreResource: resources grouped by format, a separate list of theme resources,
 * and the server result. Both lists hold the resource type from the getResourceList namespace.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.JsonModel.ResourceOperate.getResourceList;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.ResourceOperate.getPreparationResource
{
    /// <summary>
    /// 查询备课模块下的资源返回结果
    /// </summary>
    [Portal(ProtalName = "getPreResource")]
    public class GetPreResourceResp:IRespBase
    {
        /// <summary>
        /// 资源列表
        /// </summary>
        public ObservableCollection<PresourceFormatContent> presourceFormatContents { get; set; }

        /// <summary>
        /// 主题资源列表
        /// </summary>
        public ObservableCollection<resource> themeResourcesList { get; set; }

        /// <summary>
        /// 服务器返回结果
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// One format group: its code, display name, sort order and the resources in that group.
    /// </summary>
    public class PresourceFormatContent
    {
        public string presourceFormat { get; set; }

        public string presourceFormatName { get; set; }

        /// <summary>
        /// Sort order as an int, unlike the string sortNo of PresourceFormatInfo.
        /// </summary>
        public int sortNo { get; set; }

        /// <summary>
        /// 【资源列表】
        /// </summary>
        public ObservableCollection<resource> resourceList { get; set; }
    }
}
