/*
 * Synchronously processes an untyped resource and returns CompletedEventArgs directly instead of
 * raising an event.
 */
using AddinService.EventArgs.Resource;

namespace AddinService.Interface.ResourceFlow.Service
{
    public interface IResourceDetailsService
    {
        CompletedEventArgs RunSync(object resource);
    }
}
