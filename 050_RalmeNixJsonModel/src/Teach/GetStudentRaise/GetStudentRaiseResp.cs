/*
 * Reply for getStudentRaise holding a single record: a creation time, an evaluateNum field
 * documented as the message content, an integer sequence number, a status and the echoed session
 * id.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
namespace RalmeNix.JsonModel.Teach.GetStudentRaise
{
    [Portal(ProtalName = "getStudentRaise")]
    public class GetStudentRaiseResp : IRespBase
    {
        
        /// <summary>
        /// 时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string evaluateNum { get; set; }

        /// <summary>
        /// 消息ID
        /// </summary>
        public int seqNum { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }

        ///<summary>
        ///跟学生端sessionid一致
        /// </summary>
        public string sessionId { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
