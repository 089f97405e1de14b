/*
 * Exposes local resource id operations through the ILocalResourceId interface by passing each call
 * straight to LocalResourceUtils, adding no state or logic of its own.
 */
using AddinService.Interface.BusinessFramework;
using RalmeNix.DBCommon.Resource;

namespace RalmeNix.BusinessFramework.Services
{
    class LocalResourceIdService : ILocalResourceId
    {
        public string GetNewLocalResourceId()
        {
            return  LocalResourceUtils.GetNewLocalResourceId();
        }

        public string GetNewLocalResourceCode(string id)
        {
            return LocalResourceUtils.GetNewLocalResourceCode(id);
        }

        public bool IsLocalResource(string id)
        {
            return LocalResourceUtils.IsLocalResource(id);
        }
    }
}
