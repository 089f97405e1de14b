/*
 * Response to addTopicByPaperResult, returning a publishId with the server result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Paper.AddTopicByPaperResult
{
    [Portal(ProtalName = "addTopicByPaperResult")]
    public class AddTopicByPaperResultResp:IRespBase
    {
        /// <summary>
        /// Same string field name as the request's publishId.
        /// </summary>
        public string publishId { get; set; }

        public ServerResult serverResult { get; set; }
    }
}
