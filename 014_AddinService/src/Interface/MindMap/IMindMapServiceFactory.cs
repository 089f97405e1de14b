/*
 * Factory returning the mind map service.
 */
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.MindMap
{
    ///<remarks>思维导图服务工厂接口,用于产生思维导图的调用接口。</remarks>
    public interface IMindMapServiceFactory : IServiceFactoryBase
    {
        Service.IMindMapService GetMindMapService();
    }
}
