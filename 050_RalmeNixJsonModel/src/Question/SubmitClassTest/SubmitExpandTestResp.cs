/*
 * Response for submitExpandTest that carries only the server result and uses the same portal-only
 * attribute as the request.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Question.SubmitClassTest
{
    [Portal(ProtalName = "submitExpandTest")]
    public class SubmitExpandTestResp:IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
