using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.ResourceAddIn
{
    /// <summary>
    /// 资源服务工厂
    /// </summary>
    public interface IResourceServiceFactory : IServiceFactoryBase
    {
    }
}
