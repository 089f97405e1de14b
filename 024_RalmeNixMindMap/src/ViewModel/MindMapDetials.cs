/*
 * Fetches mind-map detail for a resource from MindMapLocalService and returns success, the raw
 * response and an error text. Local caching is allowed only when the resource's extra info holds a
 * course record or a mind-map message. A course record also supplies the course id passed to the
 * service.
 */
using System;
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.MindMap.Service;
using RalmeNix.JsonModel.Interface;
using RalmeNix.GlobalLanguage;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.MindMap.getMindMapDetail;
using RalmeNix.JsonModel.TaskRecord.GetRecordOfTeachingActivity;

namespace RalmeNix.MindMap.ViewModel
{
    [ResourceContract(TypeHot = HotType.Mindmap, ShowType = ResourceShowType.Main)]
    [ResourceContract(TypeHot = HotType.Mindmap, ShowType = ResourceShowType.SensibleResource)]
    [ResourceContract(TypeHot = HotType.Mindmap, ShowType = ResourceShowType.Panel)]
    [ResourceContract(TypeHot = HotType.Mindmap, ShowType = ResourceShowType.Panel3)]
    [ResourceContract(TypeHot = HotType.Mindmap, ShowType = ResourceShowType.弹出窗口)]

    public class MindMapDetials:IResourceDetails
    {

        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            errorMessage = string.Empty;
            MindMapLocalService _service = new MindMapLocalService();
            GetMindMapDetailResp result;

            // For example, a null AddInfo gives caching off and an empty course id.
            bool isSupportLocalCache = resourceInfo.AddInfo != null && (resourceInfo.AddInfo.Reserve is OutdatedCourseRecord || resourceInfo.AddInfo.Reserve is AddinService.Model.Xmpp.MindMapMessage);
            string courseId = String.Empty;
            if (resourceInfo.AddInfo != null && resourceInfo.AddInfo.Reserve != null)
            {
                OutdatedCourseRecord course = resourceInfo.AddInfo.Reserve as OutdatedCourseRecord;
                if (course != null)
                    courseId = course.courseRecordId;
            }
            bool rs = _service.GetMindMapDetail(resourceInfo.Id, out result, isSupportLocalCache, resourceInfo.IsSynced, courseId);

            resp = result;
            // A failure with a response uses the server's message, or the task-record-deleted text
            // when that message is empty. A failure with a null result leaves errorMessage empty.
            if (!rs && result != null)
            {
                errorMessage = StringUtils.IsEmpty(result.serverResult.resultMessage) ? LanguageFactory.GetStringByKey("GlobalLanguage_TaskRecordDeleted") : result.serverResult.resultMessage;
            }
            return rs;
        }
    }
}
