/*
 * Shapes the request that publishes a paper to one or more classes, and its reply.
 * GetAssignPaperReq holds paper-wide settings (teacher, book page, course, validity window, exit
 * and note permissions) plus publishClassInfoList. Each PublishClassInfo in that list carries its
 * own class id, groups, time limits and release settings. GetAssignPaperResp returns the server
 * result and a publishId.
 */
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Paper.AssignPaper
{
    /// <summary>
    /// 将指定试卷发布至一个或多个班级的请求。
    /// </summary>
    [RalmeNix.JsonModel.Attributes.Portal(ProtalName = "assignPaper")]
    public class GetAssignPaperReq : RalmeNix.JsonModel.Interface.IReqBase
    {
        public string paperId { get; set; }
        public string publishType { get; set; }
        public string teacherId { get; set; }
        public string userAccount { get; set; }
        public string bookId { get; set; }
        /// <summary>
        /// Because bookPage is an int, it reads 0 when not set, while the string fields stay null.
        /// </summary>
        public int bookPage { get; set; }
        public string courseId { get; set; }
        public string validFrom { get; set; }
        public string validTo { get; set; }

        public List<string> questionRetainList { get; set; }
        /// <summary>
        /// 是否允许学生中途退出
        /// </summary>
        public string canExit { get; set; }

        /// <summary>
        /// 是否允许学生查看教师批注
        /// </summary>
        public string showNote { get; set; }
        /// <summary>
        /// 在班中
        /// </summary>
        public string isInClass { get; set; }

        public bool IsCanPublish { get; set; }

        /// <summary>
        /// Settings are kept per entry, so one request can give two classes different finishTime or
        /// canReSubmit values.
        /// </summary>
        public List<PublishClassInfo> publishClassInfoList { get; set; }

        public string isAutoGroup { get; set; }
   
    }
    
    public class PublishClassInfo
    {
        public string errorCollectionFlag { get; set; }
        public string limitTime { get; set; }
        public string finishTime { get; set; }
        public string canReSubmit { get; set; }
        public string isTimeLimit { get; set; }
        public string classId { get; set; }
        /// <summary>
        /// groupIds is a single string, not a list, unlike studentIdList below.
        /// </summary>
        public string groupIds { get; set; }
        public string isAllowEval { get; set; }
        public string isTimeRelease { get; set; }
        public string timeReleaseTime { get; set; }
        /// <summary>
        /// 学生ID集合,只有单人练习的时候，需要使用
        /// </summary>
        public List<string> studentIdList { get; set; }
        /// <summary>
        /// 单人练习的时候，需要使用
        /// </summary>
        public int answerDuration { get; set; }

    }


    /// <summary>
    /// 将指定试卷发布至一个或多个班级的请求的消息体。
    /// </summary>   
     [RalmeNix.JsonModel.Attributes.Portal(ProtalName = "assignPaper")]
    public class GetAssignPaperResp : RalmeNix.JsonModel.Interface.IRespBase
    {
        public RalmeNix.JsonModel.Public.ServerResult serverResult { get; set; }

        /// <summary>
        /// HTML5需要此字段
        /// </summary>
        public string publishId { get; set; }
    }
}
