using System.Collections.Generic;

namespace RalmeNix.ResourceFlow.Model
{
    /// <summary>
    /// 资源转换配置
    /// </summary>
    public class ResourceConvertConfig
    {
        /// <summary>
        /// 资源转换列表
        /// </summary>
        public List<ResourceConvertModel> ResourceConverterList { get; set; }
    }

    /// <summary>
    /// 资源转换模型
    /// </summary>
    public class ResourceConvertModel
    {
        /// <summary>
        /// 导入数据类型
        /// </summary>
        public string BeforeConvertType { get; set; }
        /// <summary>
        /// 转化后的类型
        /// </summary>
        public string ConverterType { get; set; }
        /// <summary>
        /// 服务接口名称（类名称）
        /// </summary>
        public string ServiceFactoryIntefaceName { get; set; }
    }
}
