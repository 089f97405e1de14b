/*
 * Hands out one shared PrepareCenterService, which is created on the first request and then
 * returned to every later caller.
 */
using AddinService.Interface.PrepareCenter;
using RalmeNix.PrepareCenter.Service;
using RalmeNix.Core.Interface.Addin;
using AddinService.Interface.PrepareCenter.Service;

namespace RalmeNix.PrepareCenter
{
    /// <summary>
    /// 服务工厂
    /// </summary>
    public class PrepareCenterServiceFactory: IPrepareCenterServiceFcatory, IServiceFactoryBase
    {
        /// <summary>
        /// The field is static, so all factory instances share this one service object.
        /// </summary>
        private static PrepareCenterService iSrv;
        /// <summary>
        /// 备课中心服务
        /// </summary>
        /// <returns></returns>
        public IPrepareCenterService GetPrepareCenterService()
        {
            return iSrv ?? (iSrv = new PrepareCenterService());
        }
    }
}
