/*
 * Loads topic details for a resource whose AddInfo.Reserve holds an OutdatedCourseRecord. It
 * requests the details synchronously by the record's id and returns the response with the
 * service's success flag. The attribute tags the class with the TopicDetail hot type and the
 * MoreCenterControl show type.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;
using RalmeNix.JsonModel.Topic.GetTopicDetail;
using RalmeNix.UIResources;

namespace RalmeNix.TaskRecord.ViewModel
{
    [ResourceContractAttribute(TypeHot = HotType.TopicDetail, ShowType = ResourceShowType.MoreCenterControl)]
    public class TopicResultDetails : IResourceDetails
    {
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {

            // The as-cast yields null both for a missing value and for another type, and both
            // cases fail with this message.
            OutdatedCourseRecord record = resourceInfo.AddInfo.Reserve as OutdatedCourseRecord;
            if (record == null)
            {
                resp = null;
                errorMessage = "OutdatedCourseRecord is null";
                return false;
            }

            getTopicDetailReq topicReq = new getTopicDetailReq()
            {
                publishId = record.courseRecordId
            };

            getTopicDetailResp topicResp;
            // The synchronous overload fills topicResp and errorMessage through out parameters.
            bool bResult = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<getTopicDetailReq, getTopicDetailResp>().GetJsonData(topicReq, out topicResp, out errorMessage, true);

            resp = topicResp;
            // A server result message replaces the service's error text even when bResult is true;
            // the return value still comes from bResult alone.
            if (resp != null && resp.serverResult.resultMessage != null)
            {
                errorMessage = resp.serverResult.resultMessage;
            }

            return bResult;

        }
    }
}
