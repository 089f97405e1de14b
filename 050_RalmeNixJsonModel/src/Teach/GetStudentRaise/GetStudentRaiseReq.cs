/*
 * Request for getStudentRaise, keyed only by a session id that matches the student-side session
 * id.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Teach.GetStudentRaise
{
    [Portal(ProtalName = "getStudentRaise")]
    public class GetStudentRaiseReq: IReqBase
    {

        ///<summary>
        ///跟学生端sessionid一致
        /// </summary>
        public string sessionId { get; set; }
    }
}
