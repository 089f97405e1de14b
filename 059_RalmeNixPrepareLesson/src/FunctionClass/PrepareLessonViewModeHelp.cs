/*
 * Fetches a prepare-lesson detail from the server by id through the shared JSON data service,
 * returning the response or null.
 */
using RalmeNix.JsonModel.PrepareLesson.QueryPrepareLessonDetail;
using RalmeNix.BusinessCommon;

namespace RalmeNix.PrepareLesson.FunctionClass
{
    public class PrepareLessonViewModeHelp
    {
        /// <summary>
        /// 获取备课详情
        /// </summary>
        /// <param name="prepareLessonId">备课Id</param>
        /// <param name="errMsg">服务端返回的错误信息</param>
        /// <returns>调用成功返回备课详情, 否则返回null</returns>
        public static queryPrepareLessonDetailResp GetPrepareLessonDetail(string prepareLessonId, out string errMsg, bool isSynced = true)
        {
            // A null or empty id fails at once with a fixed message, and no request is sent.
            if (string.IsNullOrEmpty(prepareLessonId))
            {
                errMsg = "prepareLessonId is null ";
                return null;
            }
            queryPrepareLessonDetailReq queryPrepareLessonDetailReq = new queryPrepareLessonDetailReq();
            queryPrepareLessonDetailReq.prepareLesson = new JsonModel.PrepareLesson.PrepareLessonBase();
            queryPrepareLessonDetailReq.prepareLesson.prepareLessonId = prepareLessonId;
            queryPrepareLessonDetailResp queryPrepareLessonDetailResp;
            // Null is returned both when the service reports failure and when it reports success
            // without a response, so callers should test the return value rather than errMsg.
            // isSynced is handed to the service unchanged.
            if (!BusinessLaunchCommonFactory.GetInstance().GetJsonDataService<queryPrepareLessonDetailReq, queryPrepareLessonDetailResp>().GetJsonData(queryPrepareLessonDetailReq,
               out queryPrepareLessonDetailResp, out errMsg, isSynced) || queryPrepareLessonDetailResp == null)
            {
                return null;
            }
            return queryPrepareLessonDetailResp;
        }
    }
}
