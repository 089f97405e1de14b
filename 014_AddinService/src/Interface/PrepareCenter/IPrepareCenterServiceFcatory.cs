/*
 * Factory returning the prepare center service.
 */
using AddinService.Interface.PrepareCenter.Service;
using RalmeNix.Core.Interface.Addin;

namespace AddinService.Interface.PrepareCenter
{
    ///<remarks>备课中心服务工厂类,用于产生服务的调用接口。</remarks>
    public interface IPrepareCenterServiceFcatory : IServiceFactoryBase
    {
        IPrepareCenterService GetPrepareCenterService();
    }
}
