/*
 * Supplies resource details for net-reference resources across five show types.
 * ResourceHelp.GetResInfoById is the single content lookup, and PushOnlineRes uses it too. It
 * requests content info for an id with the subtype fixed to online resource and returns the
 * service's success flag together with the response and any error text.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum;
using AddinService.Enum.Resource;
using AddinService.Enum.ResourcePlayer;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public.Enum;
using RalmeNix.JsonModel.ResourceOperate.getContentInfo;
using MelroRex.LaunchUtils;

namespace RalmeNix.ResourceOnline.FunctionClass
{
    /// <summary>
    /// 资源在线详情
    /// </summary>
    [ResourceContract(TypeHot = HotType.NetResRef, ShowType = ResourceShowType.Thumb)]
    [ResourceContract(TypeHot = HotType.NetResRef, ShowType = ResourceShowType.Good)]
    [ResourceContract(TypeHot = HotType.NetResRef, ShowType = ResourceShowType.ThirdDetail)]
    [ResourceContract(TypeHot = HotType.NetResRef, ShowType = ResourceShowType.Default)]
    [ResourceContract(TypeHot = HotType.NetResRef, ShowType = ResourceShowType.Video)]
    public class ResourceOnlineDetail : IResourceDetails
    {
        #region 接口实现
        /// <summary>
        /// 获取资源信息
        /// </summary>
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            GetContentInfoResp resultResp;
            bool result = ResourceHelp.GetResInfoById(resourceInfo.Id, out resultResp, out errorMessage);
            resp = resultResp;
            // Success needs both a true result from the service and a non-null response; either
            // failure makes this return false, while errorMessage keeps whatever the service set.
            return result && resp != null ;
        }
        #endregion
    }

    public class ResourceHelp
    {
        public static bool GetResInfoById(string Id, out GetContentInfoResp resp, out string errMsg)
        {
            // The typed JSON service comes from the shared launch factory on every call and is not
            // cached here.
            var getContentInfoService = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetContentInfoReq, GetContentInfoResp>();
            var req = new GetContentInfoReq();
            req.contentId = Id;
            //资源在线类型的值是18
            req.subContentType = EnumUtils.EnumToString(SubContentTypeEnum.OnlineResource);
            // The return value is the service's own success flag; callers must still check resp
            // for null.
            return getContentInfoService.GetJsonData(req, out resp, out errMsg, true);
        }
    }
}
