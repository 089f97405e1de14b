/*
 * Pushes a stored resource under an owner window. It shares its name with
 * ResourcePush.IResourcePushService, so code importing both namespaces must qualify it.
 */
using System.Windows;

namespace AddinService.Interface.ResourcePlayer.Service
{
    public interface IResourcePushService
    {
        void PushResource(object storage, Window owner, bool needGroup);
    }
}
