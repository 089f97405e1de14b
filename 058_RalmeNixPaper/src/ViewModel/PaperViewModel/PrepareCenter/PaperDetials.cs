/*
 * Fetches paper details for a resource by sending its Id as paperId to a JSON data service,
 * returning the service's success flag, response and error message unchanged.
 */
using AddinService.Attributes.Resource;
using AddinService.Model.Resource;
using RalmeNix.JsonModel.Interface;
using AddinService.Enum.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Paper.GetPaperInfo;
using AddinService.Interface.ResourceFlow.Component;

namespace RalmeNix.Paper.ViewModel.PaperViewModel.PrepareCenter
{  
    /// <summary>
    /// Four contracts register this class: three display styles for one hot type and one for
    /// TestPaper.
    /// </summary>
    [ResourceContract(TypeHot = HotType.资源包, ShowType = ResourceShowType.缩略图2)]
    [ResourceContract(TypeHot = HotType.资源包, ShowType = ResourceShowType.缩略图1)] 
    [ResourceContract(TypeHot = HotType.资源包, ShowType = ResourceShowType.列表缩略图)] 

    [ResourceContract(TypeHot = HotType.TestPaper, ShowType = ResourceShowType.缩略图2)]
    public class PaperDetials : IResourceDetails
    {
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            GetPaperInfoResp res;

            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPaperInfoReq, GetPaperInfoResp>();
            GetPaperInfoReq req = new GetPaperInfoReq() { paperId = resourceInfo.Id };

            var result = service.GetJsonData(req, out res, out errorMessage, true);

            // resp is set from res even when the call fails.
            resp = res;
            return result;
        }
    }
}
