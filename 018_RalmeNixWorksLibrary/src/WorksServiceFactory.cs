/*
 * Factory registered by the add-in. Each GetWorksService call returns a new WorksService instance.
 */
using AddinService.Interface.WorksLibrary;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.WorksLibrary.Service;

namespace RalmeNix.WorksLibrary
{
    /// <summary>
    /// 作品服务工厂
    /// </summary>
    internal class WorksServiceFactory : IWorksServiceFactory, IServiceFactoryBase
    {
        public IWorksService GetWorksService()
        {
            return new WorksService();
        }
    }
}
