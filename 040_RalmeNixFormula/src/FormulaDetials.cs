using System.Collections.Generic;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Formula;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.Formula
{
    /// <summary>
    /// A saved formula's details: its drawing board (title, creator, properties, image and source
    /// file), looked up by the board id the resource carries.
    /// </summary>
    [ResourceContract(TypeHot = HotType.FormulaEditor)]
    [ResourceContract(TypeHot = HotType.FormulaEditor, ShowType = ResourceShowType.Default)]
    public class FormulaDetials : IResourceDetails
    {
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            var req = new getGeometricDrawingBoardListReq
            {
                searchConditionList = new List<SearchCondition>
                {
                    new SearchCondition { key = "boardId", @operator = EnumUtils.EnumToString(SearchCondition.OperatorEnum.Equal), value = resourceInfo.Id }
                }
            };
            getGeometricDrawingBoardListRes res;
            var ok = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getGeometricDrawingBoardListReq, getGeometricDrawingBoardListRes>().GetJsonData(req, out res);
            resp = res;
            errorMessage = !ok && res != null && res.serverResult != null ? res.serverResult.resultMessage : string.Empty;
            return ok;
        }
    }
}
