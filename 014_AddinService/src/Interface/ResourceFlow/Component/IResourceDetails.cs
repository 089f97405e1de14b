/*
 * Fetches resource details, returning success as a bool and the response and error text through
 * out parameters.
 */
using RalmeNix.JsonModel.Interface;
using AddinService.Model.Resource;

namespace AddinService.Interface.ResourceFlow.Component
{
    public interface IResourceDetails
    {
        bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp,out string errorMessage);
    }
}
