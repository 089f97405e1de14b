/*
 * Fetches reference lists from the business service: school sections with their subjects, course
 * types, and type-level label information. Each method sends a request with no fields set. When
 * GetJsonData fails or yields no response, the method writes an error with the service's message
 * to the log, and the first two methods then return null.
 */
using System.Collections.Generic;
using RalmeNix.JsonModel.Dimension.GetCourseTypeList;
using RalmeNix.JsonModel.Dimension.GetSubjectList;
using RalmeNix.JsonModel.Question.Public.GetAllTypeLevelLabelInfo;
using RalmeNix.BusinessFramework.Language;
using RalmeNix.BusinessFramework.Services;
using MelroRex.LaunchUtils;
using Log = MelroRex.LaunchUtils.Log;

namespace RalmeNix.BusinessFramework.BaseBusiness
{
    ///<summary>
    /// 学科栏目业务类
    ///</summary>
    internal class DimensionBiz
    {
        /// <summary>
        /// 返回所有学段科目
        /// </summary>
        public Section[] GetAllSectionSubject()
        {
            var getSubjectListReq = new GetSubjectListReq();
            var service = new BusinessService<GetSubjectListReq, GetSubjectListResp>();
            GetSubjectListResp subjectResp;
            string errMsg;
            // errMsg comes from the service and is appended to the localized message, so the log
            // entry shows why the call failed.
            if (!service.GetJsonData(getSubjectListReq,  out subjectResp, out errMsg, true) || subjectResp == null)
            {
                string msg = LanguageFactory.LanguageKeys.BusinessFramework_SubjectMappingListEmpty + errMsg;
                Log.Write(Log.LogType.Error, msg, " 详细信息请查看日志!", "");
                return null;
            }
            // The section list is turned into a new array, so callers get an array rather than the
            // response's list object.
            return subjectResp.sectionList.ToArray();
        }

        public List<CourseTypeInfo> GetCourseTypeList()
        {
            var getCourseTypeListReq = new GetCourseTypeListReq();
            var service = new BusinessService<GetCourseTypeListReq, GetCourseTypeListResp>();

            GetCourseTypeListResp courseTypeListResp;
            string errMsg;
            if (!service.GetJsonData(getCourseTypeListReq, out courseTypeListResp, out errMsg, true) || courseTypeListResp == null)
            {
                string msg = LanguageFactory.LanguageKeys.BusinessFramework_SubjectMappingListEmpty + errMsg;
                Log.Write(Log.LogType.Error, msg, " 详细信息请查看日志!", "");
                return null;
            }
            // Unlike the section method, this one returns the response's own list object.
            return courseTypeListResp.CourseTypeList;
        }

        /// <summary>
        /// 获取学段科目题型信息
        /// </summary>
        public void GetAllTypeLevelLabelInfo()
        {
            var getAllTypeLevelLabelInfoReq = new GetAllTypeLevelLabelInfoReq();
            var service = new BusinessService<GetAllTypeLevelLabelInfoReq, GetAllTypeLevelLabelInfoResp>();

            GetAllTypeLevelLabelInfoResp getAllTypeLevelLabelInfoResp;
            string errMsg;
            // The response is not handed back to the caller. This method only records a failure in
            // the log.
            if (!service.GetJsonData(getAllTypeLevelLabelInfoReq, out getAllTypeLevelLabelInfoResp, out errMsg, true) || getAllTypeLevelLabelInfoResp == null)
            {
                string msg = "获所有学段、科目、题型、副题型信息 失败" + errMsg;
                Log.Write(Log.LogType.Error, msg, " 详细信息请查看日志!", "");
            }
        }
    }
}
