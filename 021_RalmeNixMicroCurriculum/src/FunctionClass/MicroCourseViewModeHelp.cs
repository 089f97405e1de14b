/*
 * Fetches one micro-course's detail from the server by id and hands it to the resource framework,
 * which picks ResourceMicroCourseDetail through its contract attributes and calls GetResourceInfo,
 * which delegates to GetMicroCourseDetail.
 */
using AddinService.Attributes.Resource;
using AddinService.Enum.Resource;
using AddinService.Interface.ResourceFlow.Component;
using AddinService.Model.Resource;
using RalmeNix.BusinessCommon;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.MicroCurriculum.GetMicroCourse;

namespace RalmeNix.MicroCurriculum.FunctionClass
{
    //获取微课数据信息

    public class MicroCourseViewModeHelp
    {

        //微课详情
        public static GetMicroCourseResp GetMicroCourseDetail(string microCourseId, out string errMsg, bool isSynced = true)
        {
            // A null or empty id returns early with an error message, and no request is sent.
            if (string.IsNullOrEmpty(microCourseId))
            {
                errMsg = "microCourseId is null ";
                return null;
            }
            GetMicroCourseReq req = new GetMicroCourseReq
            {
                microCourse = new JsonModel.MicroCurriculum.MicroCurriculumBase()
                {
                    microCourseId = microCourseId
                }
            };
            GetMicroCourseResp resp;
            // errMsg is filled by the JSON service, and isSynced is passed through unchanged.
            var rslt = BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<GetMicroCourseReq, GetMicroCourseResp>().GetJsonData(req, out resp, out errMsg, isSynced);
            // A false result and a null response both become null, so callers only need to test
            // for null.
            if (!rslt || resp == null)
            {
                return null;
            }
            return resp;
        }
    }

    /// <summary>
    /// The two attributes register one handler for both the details display and the edit display of
    /// this hot type.
    /// </summary>
    [ResourceContract(TypeHot = HotType.Microtopic, ShowType = ResourceShowType.Details)]
    [ResourceContract(TypeHot = HotType.Microtopic, ShowType = ResourceShowType.Edit)]
    class ResourceMicroCourseDetail : IResourceDetails
    {
        public bool GetResourceInfo(ResourceInfo resourceInfo, out IRespBase resp, out string errorMessage)
        {
            // Success means only a non-null response; otherwise errorMessage carries the service's
            // text.
            resp = MicroCourseViewModeHelp.GetMicroCourseDetail(resourceInfo.Id, out errorMessage, resourceInfo.IsSynced);
            return resp!=null;
        }
    }
}
