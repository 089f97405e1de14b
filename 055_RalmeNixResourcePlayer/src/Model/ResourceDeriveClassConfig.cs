/*
 * Holds the list of derived resource class entries; the list is null until it is assigned.
 */
using System.Collections.Generic;


namespace RalmeNix.ResourcePlayer.Model
{
    /// <summary>
    /// 资源派生类配置
    /// </summary>
    public class ResourceDeriveClassConfig
    {

        public List<ResourceDeriveClassModel> ResourceDeriveClassList { get; set; }
    }
}
