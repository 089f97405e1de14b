using System.Collections.Generic;

namespace RalmeNix.ResourceFlow.Model
{
    /// <summary>
    /// 资源详细信息配置
    /// </summary>
    public class ResourceDetailsConfig
    {
        /// <summary>
        /// 资源转换列表
        /// </summary>
        public List<ResourceDetailModel> ResourceDetailList { get; set; }
    }

    /// <summary>
    /// 资源详细信息内容模型
    /// </summary>
    public class ResourceDetailModel
    {
        /// <summary>
        /// 数据库索引
        /// </summary>
        public int Key { get; set; } 
        /// <summary>
        /// 远程类型
        /// </summary>
        public string ResourceDetailType { get; set; }
        /// <summary>
        /// 详细资源外观服务
        /// </summary>
        public string ServiceFactoryIntefaceName { get; set; }
    }
}
