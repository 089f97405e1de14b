/*
 * Cancelable decryption step that, unlike the download and unzip steps, reports its result as
 * DecryptionDoWork's bool return instead of through events.
 */
using AddinService.Interface.ResourceFlow.Base;
using AddinService.EventHandler.Resource;
using AddinService.Model.Resource;

namespace AddinService.Interface.ResourceFlow.Component
{
    public interface ISyncResourceDecryption : ICancelable
    {
        bool DecryptionDoWork();
        string GetLocalPath();
        void SetResourceInfo(ResourceInfo resourceInfo);
    }

}
