/*
 * Pairs a numeric key with the full name of a derived resource type and the name of a service
 * factory interface.
 */
namespace RalmeNix.ResourcePlayer.Model
{
    /// <summary>
    /// 资源派生类配置信息
    /// </summary>
    public class ResourceDeriveClassModel
    {
        public long Key { get; set; }

        public string ResourceDeriveTypeFullName { get; set; }

        public string ServiceFactoryIntefaceName { get; set; }
    }
}
