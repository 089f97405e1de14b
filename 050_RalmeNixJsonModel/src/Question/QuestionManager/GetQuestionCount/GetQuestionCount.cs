using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Question.QuestionManager.GetQuestionCount
{
    /// <summary>
    /// All filters are optional strings or lists; catalog and knowledge lists are sent as given,
    /// including when empty.
    /// </summary>
    [Portal (ProtalName = "getQuestionCount")]
    public  class GetQuestionCountReq:IReqBase
    {
        /// <summary>
        /// //目录 (先用目录的方式，到时候可以直接走目录)
        /// </summary>
        public List<string> catalogIdList { get; set; }
        /// <summary>
        /// //知识点
        /// </summary>
        public List<string> knowledgeIdList { get; set; }
        /// <summary>
        /// //难度
        /// </summary>
        public string degreeId { get; set; }
        /// <summary>
        /// //是否配图
        /// </summary>
        public string labelId { get; set; }
        /// <summary>
        /// //类型题型 
        /// </summary>
        public string typeLevelId { get; set; }

        
    }

    /// <summary>
    /// count and each questionCount arrive as strings, so callers must parse them before adding or
    /// comparing.
    /// </summary>
    [Portal(ProtalName = "getQuestionCount")]
    public  class GetQuestionCountResp:IRespBase
    {
        /// <summary>
        /// 总数
        /// </summary>
        public string count { get; set; }
        /// <summary>
        /// 类型题型个数
        /// </summary>
        public List<CountTypeLevelInfo> typeLevelList { get; set; }
        /// <summary>
        /// Outcome of the call; the counts are only meaningful when this reports success.
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
    /// <summary>
    /// 统计类型题型数量
    /// </summary>
    public class CountTypeLevelInfo
    {
        /// <summary>
        /// 数量
        /// </summary>
        public string questionCount { get; set; }
        /// <summary>
        /// 类型题型id
        /// </summary>
        public string typeLevelId { get; set; }
    }

}
