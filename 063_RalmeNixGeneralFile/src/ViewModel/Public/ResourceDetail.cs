/*
 * Fetches a resource's content details from the JSON data service. It is registered for Document
 * and Exercise resources shown full screen, in a popup or integrated. One request is built from
 * the resource's Id and sub-content type, sent once, and the typed response is passed back through
 * the out parameter together with the success flag.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel;
using RalmeNix.JsonModel.ResourceOperate;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;

namespace RalmeNix.GeneralFile.ViewModel.Public
{
    /// <summary>
    /// These contracts name only the hot type and show type, with no file format or environment.
    /// </summary>
    [ResourceContract(TypeHot = HotType.Document, ShowType = ResourceShowType.FullScreen)]
    [ResourceContract(TypeHot = HotType.Document, ShowType = ResourceShowType.Popup)]
    [ResourceContract(TypeHot = HotType.Exercise, ShowType = ResourceShowType.Popup)]
    [ResourceContract(TypeHot = HotType.Exercise, ShowType = ResourceShowType.FullScreen)]
    [ResourceContract(TypeHot = HotType.Exercise, ShowType = ResourceShowType.Integration)]
    [ResourceContract(TypeHot = HotType.Document, ShowType = ResourceShowType.Integration)]
    public class ResourceDetail : IResourceDetails
    {
        /// <summary>
        /// Returns whether the service call succeeded; resp and errorMessage are filled from the
        /// same call.
        /// </summary>
        public bool GetResourceInfo(ResourceInfo resourceInfo, out JsonModel.Interface.IRespBase resp,
            out string errorMessage)
        {
            // Gets a JSON service typed on the content-info request and response pair from the
            // shared factory instance.
            var resourceDetailService = BusinessLaunchCommonFactory.GetInstance().
                GetJsonDataService<GetContentInfoReq, GetContentInfoResp>();
            // Despite its name, this variable holds the outgoing request, keyed by the resource's
            // Id.
            var response = new GetContentInfoReq
            {
                contentId = resourceInfo.Id
                                             };
            response.subContentType = resourceInfo.SubContentType;
            GetContentInfoResp resourceDetailInfo;
            // IsSynced is passed through unchanged as the final argument of the data call.
            bool success = resourceDetailService.GetJsonData(response, out resourceDetailInfo, out errorMessage,
                resourceInfo.IsSynced);
            // resp is assigned whatever the service placed in its out value, even when success is
            // false.
            resp = resourceDetailInfo;
            return success;
        }
    }
}
