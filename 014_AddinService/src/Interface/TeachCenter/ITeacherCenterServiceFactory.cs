/*
 * A factory contract that exposes the class start/finish, floating-window and polling services as
 * read-only properties of one object.
 */
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.TeachCenter
{
    /// <summary>
    /// 授课中心接口   其他所有服务都可以通过这里拿到
    /// </summary>
    public interface ITeacherCenterServiceFactory : IServiceFactoryBase
    {
        IStartFinishClassService StartFinishClassService { get; }

        IFloatWindowService FloatWindowService { get; }

        IPollingService PollingService { get; }
    }
}
