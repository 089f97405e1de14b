/*
 * Factory exposing the paper service as a read-only property.
 */
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.Paper
{
    /// <summary>
    /// 试卷服务工厂
    /// </summary>
    public interface IPaperServiceFactory : IServiceFactoryBase
    {
        IPaperService GetPaperService { get; }
    }
}
