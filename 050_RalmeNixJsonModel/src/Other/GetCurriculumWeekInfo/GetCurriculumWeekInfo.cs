/*
 * Request and response models for the "getCurriculumWeekInfo" portal call. The request sends a
 * class id, and the response returns the isExistsLesson flag as a real bool plus the server
 * result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Other.GetCurriculumWeekInfo
{
    [Portal(ProtalName = "getCurriculumWeekInfo")]
    public class GetCurriculumWeekInfoReq : IReqBase
    {
        public string classId
        {
            get;
            set;
        }
    }

    [Portal(ProtalName = "getCurriculumWeekInfo")]
    public class GetCurriculumWeekInfoResp : IRespBase
    {
        /// <summary>
        /// This flag defaults to false, so a response without it reads as having no lesson.
        /// </summary>
        public bool isExistsLesson
        {
            get;
            set;
        }

        public ServerResult serverResult
        {
            get;
            set;
        }
    }
}
