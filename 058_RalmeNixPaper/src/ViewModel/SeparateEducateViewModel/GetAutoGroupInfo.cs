/*
 * Fetches the grouping record for a test-paper resource so it can be shown in default or edit
 * mode. The resource code comes from the host's AddInfo.Reserve, the resource type is always "2",
 * and the request runs synchronously.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Paper.GetAutoGroup;

namespace RalmeNix.Paper.ViewModel.SeparateEducateViewModel
{
    [ResourceContract(TypeHot = HotType.TestPaper, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.TestPaper, ShowType = ResourceShowType.Edit)]
    public class GetAutoGroupInfo : IResourceDetails
    {
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetAutoGroupReq, GetAutoGroupResp>();
            string resourceCode = "";
            string resourceType = "2";
            // Reserve is tested against both known types. If it is neither, or AddInfo is null, an
            // empty resource code is sent.
            if (resourceInfo.AddInfo != null && resourceInfo.AddInfo.Reserve is RalmeNix.JsonModel.Teach.GetBookHotList.BookHot)
            {
                resourceCode = (resourceInfo.AddInfo.Reserve as RalmeNix.JsonModel.Teach.GetBookHotList.BookHot).resourceCode;
            }
            if (resourceInfo.AddInfo != null && resourceInfo.AddInfo.Reserve is RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList.StorageResource)
            {
                resourceCode = (resourceInfo.AddInfo.Reserve as RalmeNix.JsonModel.PrepareLog.GetStorageResourcesList.StorageResource).resourceCode;
            }
            GetAutoGroupReq req = new GetAutoGroupReq { resourceCode = resourceCode, resourceType = resourceType };
            GetAutoGroupResp autoGroup;
            // The service's success flag is returned as is; on failure errorMessage carries the
            // service's text, and resp may be null.
            bool result = service.GetJsonData(req, out autoGroup, out errorMessage);
            resp = autoGroup;
            return result;
        }
    }
}
