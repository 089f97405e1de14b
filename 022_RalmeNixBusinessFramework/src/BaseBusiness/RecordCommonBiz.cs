/*
 * Builds and sends usage-record reports to the server. CreateReq wraps exactly one UseRecord in a
 * SubmitUseRecordCommonReq: it picks the item code from the type table or the enum's numeric
 * value, stamps local time and a fixed appType, and leaves the unused fields as empty strings. The
 * request is returned unsent, so callers can adjust it before passing it to SubmitRecordCommon,
 * which posts it through BusinessService. The reply is handled in a callback that only logs when
 * the server reports a non-zero result code.
 */
using System;
using System.Collections.Generic;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessFramework.Services;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    /// <summary>
    /// Keeps no state besides the read-only code table, so one instance can serve any number of
    /// CreateReq calls.
    /// </summary>
    internal class RecordCommonBiz
    {
        /// <summary>
        /// Maps record types to the item code the server expects; a type not listed here sends its
        /// own value, the code RecordCommonType gives it.
        /// </summary>
        readonly Dictionary<RecordCommonType, string> _recordCommonTypeDic = new Dictionary<RecordCommonType, string>
        {
            {RecordCommonType.备课与上课_高三上学期_数学_必修2_概率_138,"231010"},
            {RecordCommonType.备课与上课_高一下学期_数学_必修2_252,"231040"},
            {RecordCommonType.备课与上课_初三下学期_数学_勾股定理_138,"230040"},

            {RecordCommonType.课件使用记录_新建课件,"232010"},
            {RecordCommonType.课件使用记录_选择课件,"232020"},
            {RecordCommonType.课件使用记录_备课界面编辑课件,"232030"},
            {RecordCommonType.课件使用记录_添加课件到课程表,"232040"},
            {RecordCommonType.课件使用记录_演示课件,"232050"},
            {RecordCommonType.常用数据_切换课程表,"236010"},  
            {RecordCommonType.常用数据_创建课程表,"236020"},
            {RecordCommonType.常用数据_演示课程表,"237010"},
            {RecordCommonType.常用数据_从备课界面编辑课程表,"237020"},
            {RecordCommonType.常用数据_添加课件到课程表,"237030"},
            {RecordCommonType.常用数据_删除课程表中的课件,"237040"},
            {RecordCommonType.常用数据_演示课程表中的课件,"237050"},
            {RecordCommonType.常用数据_向下同步课程表,"237060"},
            {RecordCommonType.常用数据_上课时间,"238010"},
            {RecordCommonType.上课_下课,"240010"},
            {RecordCommonType.上课_自动下课,"240050"},
            {RecordCommonType.上课_退出当前班级,"240060"},
            {RecordCommonType.上课_点击课件,"240070"},
            {RecordCommonType.上课_显示批注,"240080"},
            {RecordCommonType.上课_隐藏批注,"240090"},
            {RecordCommonType.上课_展开结构图,"240100"},
            {RecordCommonType.上课_收起结构图,"240110"},
            {RecordCommonType.上课_播放右侧视频,"240160"},
            {RecordCommonType.上课_暂停右侧视频,"240170"},
            {RecordCommonType.上课_播放编演视频,"240180"},
            {RecordCommonType.上课_暂停编演视频,"240200"},
            {RecordCommonType.上课_显示古楠编演,"240210"},
            {RecordCommonType.上课_隐藏古楠编演,"240220"},
            {RecordCommonType.上课_播放课程包右侧视频,"240240"},
            {RecordCommonType.上课_暂停课程包右侧视频,"240250"},
            {RecordCommonType.上课_播放课程包编演视频,"240260"},
            {RecordCommonType.上课_暂停课程包编演视频,"240270"},
            {RecordCommonType.上课_显示课程包古楠编演,"240280"},
            {RecordCommonType.上课_隐藏课程包古楠编演,"240290"},
            {RecordCommonType.上课_播放音频课件,"240300"},
            {RecordCommonType.上课_暂停音频课件,"240310"},
            {RecordCommonType.上课_插入音频批注,"240320"},
            {RecordCommonType.上课_选择音频批注,"240340"},
            {RecordCommonType.上课_播放音频批注,"240350"},
            {RecordCommonType.上课_暂停音频批注,"240360"},
            {RecordCommonType.上课_展开导航菜单,"240370"},
            {RecordCommonType.上课_收起导航菜单,"240380"},
            {RecordCommonType.上课_备课模式下开始上课,"140080"},
            {RecordCommonType.上课_单班双用连班,"240390"},
            {RecordCommonType.上课_上课备课_切换板式,"240410"}

        };

        /// <summary>
        /// 创建上传记录基础报文
        /// </summary>
        /// <param name="recordType"></param>
        /// <param name="userId"></param>
        /// <param name="orgId"></param>
        /// <param name="ip"></param>
        /// <param name="bookId"></param>
        /// <param name="chapterId"></param>
        /// <param name="courseHourId"></param>
        /// <param name="coursewareId"></param>
        /// <param name="scheduleId"></param>
        /// <param name="classId"></param>
        /// <param name="grade"></param>
        /// <param name="subjectId"></param>
        /// <param name="term"></param>
        /// <returns></returns>
        public SubmitUseRecordCommonReq CreateReq(RecordCommonType recordType, string userId, string orgId, string ip, string bookId, string chapterId, string courseHourId, string coursewareId, String scheduleId, String classId,string grade,string subjectId,string term)
        {
            // The record list always holds exactly one record, which is why the type-specific step
            // below can index element 0 directly.
            var req = new SubmitUseRecordCommonReq
            {
                useRecordList = new List<UseRecord>{
                    new UseRecord(){
                        // A listed type such as 上课_下课 sends "240010". Any other type sends its
                        // enum value as a plain decimal string with no padding or prefix.
                        recordItemId = _recordCommonTypeDic.ContainsKey(recordType) ? _recordCommonTypeDic[recordType] : ((int)recordType).ToString(),
                        userId=userId,
                        orgId=orgId,
                        operateTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                        isSuccess="",
                        resourceId="",
                        ipAddress =ip,
                        appType="10001000",
                        bookId=bookId,
                        chapterId=chapterId,
                        courseHourId=courseHourId,
                        coursewareId=coursewareId,
                        scheduleId=scheduleId,
                        classId=classId,
                        actionType="",
                        type="",
                        queryData="",
                        grade=grade,
                        subjectId=subjectId,
                        term=term
                    }
                }
            };
            //特异性添加属性 （使用当前用到的数据都从这里获取就行）
            if (recordType == RecordCommonType.课件使用记录_演示课件)
            {
                // Only 课件使用记录_演示课件 gets actionType "3". Every other type keeps the empty string
                // set in the initializer above.
                req.useRecordList[0].actionType = "3";
            }
            // Nothing is sent here. The caller must hand this request to SubmitRecordCommon.
            return req;
        }

        /// <summary>
        /// Builds a BusinessService for each call and returns right after starting the request. The
        /// result arrives later in the callback.
        /// </summary>
        public void SubmitRecordCommon(RecordCommonType recordType, SubmitUseRecordCommonReq req)
        {
            // The callback receives a flag, the response and an exception, but only the response
            // is inspected.
            new BusinessService<SubmitUseRecordCommonReq, SubmitUseRecordCommonResp>().GetJsonData(req, (flag, resp, ex) =>
            {
                // A null response or a null serverResult produces no log entry. Only a present,
                // non-zero resultCode counts as an error, so 0 is treated as success.
                if (resp != null && resp.serverResult != null && resp.serverResult.resultCode != 0)
                {
                    // The log line carries no record type or request data, so it cannot tell which
                    // submission failed.
                    Log.Write(Log.LogType.加载, "数据上传接口 记录提交错误", "", "");
                }
            }, true);
        }
    }
}
