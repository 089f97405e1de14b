/*
 * Sends a batch of UseRecord entries, each a flat set of string fields for user, organisation,
 * resource, book, chapter, schedule, class and action ids.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon
{
    [Portal(ProtalName = "submitUseRecordCommon")]
    public class SubmitUseRecordCommonReq : IReqBase
    {
        /// <summary>
        /// useRecordList and every UseRecord member are public fields, not properties; Newtonsoft
        /// serializes public fields too, but code that reflects over properties alone would miss
        /// them.
        /// </summary>
        public List<UseRecord> useRecordList;
    }

    public class UseRecord
    {
        public string recordItemId;

        public string userId;
        public string orgId;
        public string operateTime;
        public string isSuccess;

        public string resourceId;
        public string resourceType;

        public string ipAddress;
        public string appType;
        public string bookId;
        public string chapterId;
        public string courseHourId;
        public string coursewareId;
        public string scheduleId;
        public string classId;
        public string actionType;
        public string type;
        public string queryData;
        public string grade;
        public string subjectId;
        public string term;
    }
}
