/*
 * Builds and submits common usage records. GetReq reads the current user, courseware, lesson
 * package and teaching info from RemoteHelps.CurrentContext.Value, together with the client IP,
 * and passes them to RecordCommonBiz.CreateReq. Exceptions there are logged and yield null.
 * SubmitRecordCommon builds a request when none is given and stops without submitting when the
 * request has no records or its first record has no orgId. Otherwise it hands the request to
 * RecordCommonBiz, and any exception is logged rather than thrown.
 */
using System;
using System.Linq;
using AddinService.Interface.BusinessCommon;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.JsonModel.DataAcquisition.SubmitUseRecordCommon;
using MelroRex.LaunchUtils;
using RalmeNix.BusinessFramework.BaseBusiness;
using AddinService;
using RemoteHelps = RalmeNix.BusinessFramework.RemoteHelps;
namespace RalmeNix.BusinessCommon.RecordCommonServices
{
    internal class RecordCommonService : IRecordCommonService
    {
        /// <summary>
        /// One RecordCommonBiz instance serves both building and submitting for the life of this
        /// service.
        /// </summary>
        private readonly RecordCommonBiz _recordCommonBiz = new RecordCommonBiz();
        #region IRecordCommonService 成员

        /// <summary>
        /// Each field starts as an empty string and is overwritten only when its source object
        /// exists. Every field re-reads CurrentContext.Value instead of using a local copy.
        /// </summary>
        public SubmitUseRecordCommonReq GetReq(RecordCommonType recordType)
        {
            try
            {
                string curUserAccount = string.Empty;
                // The user fields are copied without an emptiness check, so a null userAccount,
                // schoolId, scheduleId or subjecteId on a present UserInfo passes through as null
                // rather than an empty string.
                if (RemoteHelps.CurrentContext.Value.CurrentLoginUser != null && RemoteHelps.CurrentContext.Value.CurrentLoginUser.UserInfo != null)
                {
                    curUserAccount = RemoteHelps.CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount;
                }

                string orgid = string.Empty;
                if (RemoteHelps.CurrentContext.Value.CurrentLoginUser != null && RemoteHelps.CurrentContext.Value.CurrentLoginUser.UserInfo != null)
                {
                    orgid = RemoteHelps.CurrentContext.Value.CurrentLoginUser.UserInfo.schoolId;
                }

                string bookid = string.Empty;
                // The courseware and lesson package fields are copied only when they are
                // non-empty, so they are never null.
                if (RemoteHelps.CurrentContext.Value.CurrentCourseware != null && !string.IsNullOrEmpty(RemoteHelps.CurrentContext.Value.CurrentCourseware.bookId))
                {
                    bookid = RemoteHelps.CurrentContext.Value.CurrentCourseware.bookId;
                }
                string catalogid = string.Empty;
                if (RemoteHelps.CurrentContext.Value.CurrentCourseware != null && !string.IsNullOrEmpty(RemoteHelps.CurrentContext.Value.CurrentCourseware.catalogId))
                {
                    catalogid = RemoteHelps.CurrentContext.Value.CurrentCourseware.catalogId;
                }
                string lessonpackageid = string.Empty;
                if (RemoteHelps.CurrentContext.Value.CurrentLessonPackage != null && !string.IsNullOrEmpty(RemoteHelps.CurrentContext.Value.CurrentLessonPackage.lessonPackageId))
                {
                    lessonpackageid = RemoteHelps.CurrentContext.Value.CurrentLessonPackage.lessonPackageId;
                }
                string scheduleid = string.Empty;
                if (RemoteHelps.CurrentContext.Value.CurrentLoginUser != null && RemoteHelps.CurrentContext.Value.CurrentLoginUser.UserInfo != null)
                {
                    scheduleid = RemoteHelps.CurrentContext.Value.CurrentLoginUser.UserInfo.scheduleId;
                }

                string preparelogid = string.Empty;
                if (RemoteHelps.CurrentContext.Value.CurrentCourseware != null && !string.IsNullOrEmpty(RemoteHelps.CurrentContext.Value.CurrentCourseware.preparelogId))
                {
                    preparelogid = RemoteHelps.CurrentContext.Value.CurrentCourseware.preparelogId;
                }
                string subjectid = string.Empty;
                if (RemoteHelps.CurrentContext.Value.CurrentLoginUser != null && RemoteHelps.CurrentContext.Value.CurrentLoginUser.UserInfo != null)
                {
                    subjectid = RemoteHelps.CurrentContext.Value.CurrentLoginUser.UserInfo.subjecteId;
                }
                string grade = string.Empty;
                // Grade and term are null-checked only, so an empty grade or term passes through
                // unchanged.
                if (RemoteHelps.CurrentContext.Value.UserTeachingInfo != null && RemoteHelps.CurrentContext.Value.UserTeachingInfo.grade != null)
                {
                    grade = RemoteHelps.CurrentContext.Value.UserTeachingInfo.grade;
                }
                string term = string.Empty;
                if (RemoteHelps.CurrentContext.Value.UserTeachingInfo != null && RemoteHelps.CurrentContext.Value.UserTeachingInfo.term != null)
                {
                    term = RemoteHelps.CurrentContext.Value.UserTeachingInfo.term;
                }
                string classID = string.Empty;
                if (RemoteHelps.CurrentContext.Value.CurrentLoginUser != null && RemoteHelps.CurrentContext.Value.CurrentLoginUser.UserInfo.classId != null)
                {
                    classID = RemoteHelps.CurrentContext.Value.CurrentLoginUser.UserInfo.classId;
                }
                string clientip = NetWorkUtils.CurrentIPAddressClearText;
                // The arguments follow CreateReq's parameter order, not the order in which they
                // were gathered; for example, preparelogid comes before scheduleid here.
                return _recordCommonBiz.CreateReq(recordType, curUserAccount, orgid, clientip, bookid, catalogid, lessonpackageid, preparelogid, scheduleid, classID, grade, subjectid, term);
            }
            catch (Exception e)
            {
                // Any exception while reading the context or building the request is logged and
                // turned into a null result.
                Log.Write(Log.LogType.Error, e.ToString(), "GetReq()方法出现异常");
                return null;
            }

        }

        public void SubmitRecordCommon(RecordCommonType recordType, SubmitUseRecordCommonReq req = null)
        {
            try
            {
                // The request is built from the current context only when the caller did not
                // supply one.
                if (req == null)
                {
                    req = GetReq(recordType);
                }

                // When GetReq returned null, reading useRecordList throws; the catch below logs
                // it, so nothing is submitted. A request with no records is skipped silently.
                if (req.useRecordList == null || req.useRecordList.Count < 1)
                {
                    return;
                }
               
                // Only the first record is checked. A missing orgId is logged at debug level with
                // the record type, and nothing is submitted.
                if (string.IsNullOrEmpty(req.useRecordList[0].orgId))
                {
                    Log.Write(Log.LogType.Debug, "数据上传接口 记录提交错误,无orgid," + recordType.ToString());
                    return;
                }
                _recordCommonBiz.SubmitRecordCommon(recordType, req);
            }
            catch (Exception e)
            {
                // Failures from building or submitting are logged and not rethrown, so callers
                // never see an exception from this method.
                Log.Write(Log.LogType.Error, "数据上传接口 记录提交错误" + e);
            }
        }
        #endregion
    }

}
