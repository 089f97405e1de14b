/*
 * Request for the getMarkList portal, naming the courseware id and the user id whose annotations
 * are fetched.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Teach.GetMarkList
{
    [Portal(ProtalName = "getMarkList")]
    public class GetMarkListReq : IReqBase
    {
        /// <summary>
        /// 资源包ID
        /// </summary>
        public string coursewareid { get; set; }
        public string userid { get; set; }
    }
}
