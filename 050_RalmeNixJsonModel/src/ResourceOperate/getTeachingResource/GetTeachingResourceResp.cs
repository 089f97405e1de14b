/*
 * Response for getTeachingResource with an ObservableCollection of resource entries from the
 * getResourceList namespace, plus totalCount and the ServerResult. A bound view therefore sees
 * items added or removed.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.ObjectModel;

namespace RalmeNix.JsonModel.ResourceOperate.getTeachingResource
{
    [Portal(ProtalName = "getTeachingResource")]
    public class GetTeachingResourceResp : IRespBase
    {
        /// <summary>
        /// 资源列表
        /// </summary>
        public ObservableCollection<RalmeNix.JsonModel.ResourceOperate.getResourceList.resource> resourceList { get; set; }

        /// <summary>
        /// 查询总条数
        /// </summary>
        public int totalCount { get; set; }

        public ServerResult serverResult
        {
            get;
            set;
        }
    }
}
