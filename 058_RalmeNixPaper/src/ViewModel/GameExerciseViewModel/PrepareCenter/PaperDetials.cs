using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Paper.GetPaperInfo;

namespace RalmeNix.Paper.ViewModel.GameExerciseViewModel.PrepareCenter
{
    /// <summary>
    /// One class serves paper details for all three display modes; each attribute registers it for
    /// one show type, so dropping one removes that view's details. A game exercise opened from the
    /// resource centre (Default, or Video for teaching) or browsed from the homework list (Edit) gets its
    /// game paper here.
    /// </summary>
    [ResourceContractAttribute(TypeHot = HotType.TestPaper, ShowType = ResourceShowType.列表)]
    [ResourceContractAttribute(TypeHot = HotType.TestPaper, ShowType = ResourceShowType.网格)]
    [ResourceContractAttribute(TypeHot = HotType.TestPaper, ShowType = ResourceShowType.放映)]
    [ResourceContractAttribute(TypeHot = HotType.GameExercise, ShowType = ResourceShowType.Default)]
    [ResourceContractAttribute(TypeHot = HotType.GameExercise, ShowType = ResourceShowType.Edit)]
    public class PaperDetials : IResourceDetails
    {
        /// <summary>
        /// 获取资源详情信息
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <param name="resp"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            var postPaper = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetPaperInfoReq, GetPaperInfoResp>();
            var reqPaperInfo = new GetPaperInfoReq() { GameId = resourceInfo.Id };

            GetPaperInfoResp getPaperInfo;
            // The resource id is sent as GameId. On failure resp still receives whatever the
            // service put in getPaperInfo, so callers should check the return value before using
            // resp.
            var getResp = postPaper.GetJsonData(reqPaperInfo, out getPaperInfo, out errorMessage, true);
            resp = getPaperInfo;
            return getResp;
        }

    }
}
