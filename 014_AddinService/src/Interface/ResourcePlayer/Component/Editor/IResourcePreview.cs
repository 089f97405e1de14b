/*
 * Previews the resource described by the given ResourceInfo.
 */
using AddinService.Model.Resource;

namespace AddinService.Interface.ResourcePlayer.Component.Editor
{
    public interface IResourcePreview
    {
        void Preview(ResourceInfo resourceInfo);
    }
}
