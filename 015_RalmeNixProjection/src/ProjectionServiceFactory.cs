/*
 * Hands out the projection service, creating a single ProjectionService the first time one is
 * requested.
 */
using AddinService.Interface.Projection;
using AddinService.Interface.Projection.Service;
using RalmeNix.Core.Interface.Addin;
using RalmeNix.Projection.Service;

namespace RalmeNix.Projection
{
    internal class ProjectionServiceFactory : IProjectionServiceFactory, IServiceFactoryBase
    {
        /// <summary>
        /// Static, so the one service is shared by every factory instance that the registered
        /// delegate creates.
        /// </summary>
        private static IProjectionService _projectionService;

        #region Implementation of IProjectionServiceFactory

        public IProjectionService GetProjectionService()
        {
            if (_projectionService == null)
            {
                _projectionService = new ProjectionService();
            }
            return _projectionService;
        }

        #endregion
    }
}
