/*
 * Defines the request and reply for taking back a publish. The request names the publish and its
 * class, either through classId or through classIdList. It also holds the three send-back switches
 * for result, original paper and remarks, and ID lists of questions, child questions and answering
 * students. The reply carries only the server result.
 */
using System;
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Paper.RebackPublish
{
    [Portal(ProtalName = "rebackPublish")]
    public class RebackPublishReq : IReqBase
    {
        /// <summary>
        /// ID-发布ID
        /// </summary>
        public string publishId { get; set; }
        /// <summary>
        /// ID-班级ID
        /// </summary>
        public string classId { get; set; }


        /// <summary>
        /// Kept next to classId as a separate property; nothing here keeps the two consistent.
        /// </summary>
        public List<string> classIdList { get; set; }
        /// <summary>
        /// String-是否开放结果
        /// </summary>
        public string sendBackResult { get; set; }

        /// <summary>
        /// String-是否开放原卷
        /// </summary>
        public string sendBackAnswer { get; set; }

        /// <summary>
        /// string-是否开放评语
        /// </summary>
        public string sendBackNote { get; set; }


        /// <summary>
        /// list-题目列表
        /// </summary>
        public List<string> questionIdList { get; set; }


        /// <summary>
        /// list-小题列表
        /// </summary>
        public List<string> childQuestionIdList { get; set; }
        /// <summary>
        /// list-学生列表
        /// </summary>
        public List<string> answerUserIdList { get; set; } 

    }

    [Portal(ProtalName = "rebackPublish")]
    public class RebackPublishResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }

   
}
