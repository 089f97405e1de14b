/*
 * Release action performed on the ResourceInfo it is given.
 */
using AddinService.Model.Resource;

namespace AddinService.Interface.ResourcePlayer.Component.Editor
{
    public interface IRelease
    {
        void Release(ResourceInfo resourceInfo);
    }
}
