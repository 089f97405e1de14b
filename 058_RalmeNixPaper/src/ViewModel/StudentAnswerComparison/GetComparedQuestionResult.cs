/*
 * Fetches the compared-question result for a student answer comparison resource. It reads a
 * QuestionRatioParam from the resource's reserve data and builds a request from it. It calls the
 * JSON data service, then attaches the reserve's sorted question list to the response before
 * returning it.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Interface;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Ratio;
using AddinService.Model.Resource;
using RalmeNix.JsonModel.Paper.GetComparedQuestionResult;
using RalmeNix.BusinessCommon;
using MelroRex.LaunchUtils;

namespace RalmeNix.Paper.ViewModel.StudentAnswerComparison
{
    /// <summary>
    /// Both attributes register this class for the same comparison type, once for full-width and
    /// once for half-width display.
    /// </summary>
    [ResourceContractAttribute(ShowType = ResourceShowType.FullWidth, TypeHot = HotType.StudentAnswerCompare)]
    [ResourceContractAttribute(ShowType = ResourceShowType.HalfWidth, TypeHot = HotType.StudentAnswerCompare)]
    public class GetComparedQuestionResult : IResourceDetails
    {
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            var service = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetComparedQuestionResultReq, GetComparedQuestionResultResp>();
            var reserve = resourceInfo.AddInfo.Reserve as QuestionRatioParam;
            // Without a QuestionRatioParam, it returns false with a null response and an empty
            // message, and never calls the service.
            if (null == reserve)
            {
                resp = null;
                errorMessage = "";
                return false;
            }
            var req = new GetComparedQuestionResultReq()
            {
                publishId = reserve.PublishId,
                classId = reserve.ClassId,
                questionId = reserve.QuestionId,
                parentQuestionId = reserve.ParentQuestionId,
                randomSelect = "0",
                userIdList = CollectionUtils.IsNotEmpty(reserve.CompareUserIdList) ? new List<string>(reserve.CompareUserIdList) : null
            };
            GetComparedQuestionResultResp questionResultResp;
            var result = service.GetJsonData(req, out questionResultResp, out errorMessage, true);
            // The sorted order comes from the reserve rather than the service, and is assigned
            // whatever the call returned.
            questionResultResp.sortedQuestionList = CollectionUtils.IsNotEmpty(reserve.SortedQuestions)
                ? new List<GetComparedQuestionResultResp.sortedQuestion>(reserve.SortedQuestions)
                : null;
            resp = questionResultResp;
            return result;
        }
    }
}
