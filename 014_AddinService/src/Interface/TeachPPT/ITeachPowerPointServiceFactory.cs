/*
 * A factory contract that exposes the PowerPoint paging service through the shared addin factory
 * base.
 */
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.TeachPPT
{
    /// <summary>
    /// PPT 服务
    /// </summary>
    public interface ITeachPowerPointServiceFactory : IServiceFactoryBase
    {
        ITeachPowerPointService TeachPowerPointService { get; }
    }
}
