/*
 * Declares the contracts for controlling a running class and for recording teaching.
 * ITeachControlMessageService carries the in-class commands, such as lock screen, hands up, random
 * naming, resource pushes, page turning, screen broadcast and student projection.
 * ITeachLoginService exposes the class properties and the in-class flag. ITeachService reads and
 * submits teaching progress and page marks. The two small interfaces at the end cache an uploaded
 * local resource and return an upload size limit per file extension.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using AddinService.Interface.Context;
using AddinService.Interface.Courseware;
using AddinService.Model.Resource;
using RalmeNix.JsonModel.Task.AddTask;

namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// Of these members only PushResource and PushNewResource report a result, as a bool plus a
    /// message; every other command returns void, so a caller cannot tell from the call whether it
    /// took effect.
    /// </summary>
    public interface ITeachControlMessageService
    {
        /// <summary>
        /// 上课状态 1正常 2禁用 3暂停 返回值：1已开始上课2已暂停3未开始上课
        /// </summary>
        string PPSInfo { get; set; }

        /// <summary>
        /// Takes only the message id, so the caller must already hold the id of the message being
        /// acknowledged.
        /// </summary>
        void ReceiptMessage(string msgId);

        void StartLockScreen();

        void EndLockScreen();

        void StopTimer();

        void EndHandsUp();

        void StartHandsUp();

        /// <summary>
        /// Overload for a single student given as an id and a display name.
        /// </summary>
        void RandomName(string userid, string userName);
        /// <summary>
        /// Overload taking a set of string-to-string pairs in one call instead of one id and name.
        /// </summary>
        void RandomName(Dictionary<string, string> studentInfo);

        /// <summary>
        /// 推送学习任务
        /// </summary>
        /// <param name="resourceInfo"></param>
        /// <param name="resultMsg">推送结果。 用于对用户提醒，当推送失败时。</param>
        /// <param name="groupIds">班分组专用，发送到哪个班组</param>
        /// <param name="students">选择推送到哪些学生功能专用，可为空</param>
        /// <param name="needReceipt">是否需要回执</param>
        /// <param name="allowRepeatSubmit">whether allowed repeat sumbit</param>
        bool PushResource(ResourceInfo resourceInfo, out string resultMsg, string groupIds = "", List<string> students = null, bool needReceipt = false, bool allowRepeatSubmit = false, string classid = null);

        /// <summary>
        /// Unlike PushResource, the caller builds the AddOrUpdateTaskReq itself and gets the reply
        /// back in resp. Because resp and resultMsg are out parameters, C# requires every
        /// implementation to assign both, even on failure.
        /// </summary>
        bool PushNewResource(ResourceInfo resourceInfo, out string resultMsg, AddOrUpdateTaskReq req, out AddOrUpdateTaskResp resp); 

        void StopPageTurning(string content);

        void SendPageTurning(string content);

        void StartScreenBroadcast(bool initExe, bool waitExe, bool sendxmpp);

        /// <summary>
        /// The callback defaults to null, so a caller that must run code after the broadcast ends
        /// has to pass one.
        /// </summary>
        void EndScreenBroadcast(bool exitExe, Action callBack = null);

        /// <summary>
        /// Identifies the position as a uint; the overload below takes the same position as a
        /// string.
        /// </summary>
        void CancelSingleStudentProjection(string studentId, uint studentPos);

        void CancelSingleStudentProjection(string studentId, string studentPos);

        void CancelAllStudentProjection();

        /// <summary>
        /// Only a uint position form exists for adding a projection, while cancelling also accepts
        /// a string position.
        /// </summary>
        void AddSingleStudentProjection(string studentId, uint studentPos);
    }

    /// <summary>
    /// GetTeachingProperties returns its four values only through out parameters, so it gives all
    /// four back together in one call.
    /// </summary>
    public interface ITeachLoginService {
         /// <summary>
         /// 获取上课相关属性
        /// </summary>
         /// <param name="schoolSection"></param>
         /// <param name="gradeId"></param>
         /// <param name="subjectId"></param>
         /// <param name="termid"></param>
        void GetTeachingProperties(out string schoolSection,out string gradeId,out string subjectId, out string termid);

        /// <summary>
        /// 管控调用接口判断是否安央模式，上课状态为是时才会执行
        /// </summary>
        bool IS_InClass { get; set; }

        /// <summary>
        /// 开始上课时间 非空非默认值才有效
        /// </summary>
        DateTime StartClassTime { get; set; }
    }

    /// <summary>
    /// Every member passing a PrepareLogInfo ties the progress it reads or writes to that prepare
    /// log.
    /// </summary>
    public interface ITeachService
    {
        /// <summary>
        /// 根据班级、书本编号查询学习日志、课时接口，获得之前历史记录中该客户端教学该书进行到的文件页码
        /// </summary>
        /// <param name="bookId"></param>
        /// <param name="prepareLog"></param>
        /// <returns></returns>
        int GetLastTeachProcess(string classId, string bookId, RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo prepareLog);

        void SysTeachLogRecord(RalmeNix.JsonModel.Enum.OperateEnum operate, IContext context);
        
        /// <summary>
        /// 热点图文件提交的单项出现记录获得
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        RalmeNix.JsonModel.Teach.SubmitTeachingRecord.ResourceRecord GainResourceRecord(Model.BusinessModel.HotPointFile.HotPointInfo info);

        void SubmitTeachingProcess(int pageNum, string bookId, string bookName, Enum.TeachModel teachModel, RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo prepareLog);

        string GetPushIdByReverse(object reverse);

        void SubmitPptTeachingProcess(string resourceId, string resourceName, int pageNum, RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo prepareLog);

        /// <summary>
        /// The four ref parameters carry values in from the caller and may be overwritten. Callers
        /// must initialise them, and should read them only when the call returns true.
        /// </summary>
        bool GetMarkList(string coursewareId, ref string fileUrl, ref int iCurPage, ref double iHeight, ref double iWidth);

        /// <summary>
        /// Takes the same file path, page and size values that GetMarkList hands back, keyed by the
        /// same courseware id.
        /// </summary>
        void SubmitMarks(string coursewareId, string strFilePath, int iPageNum, double dHeight, double dWidth);

        /// <summary>
        /// Reads a per-account flag that SetUserMarkWarning writes.
        /// </summary>
        bool GetUserMarkWarning(string userAccount);

        void SetUserMarkWarning(string userAccount, bool bWarning);
    }

    /// <summary>
    /// The result arrives through the callback as a bool and a string, not as a return value.
    /// </summary>
    public interface IUpLoadResourceService
    {
        void CacheLocalResource(string resourceId, string subContentType, string localPath, Action<bool, string> callBack);
    }

    /// <summary>
    /// isWorks defaults to false, so the same extension can have a different limit when it is true.
    /// </summary>
    public interface IUploadFileSizeConfigService {
        int GetLimitedSize(string fileExt, bool isWorks = false);
    }
}
