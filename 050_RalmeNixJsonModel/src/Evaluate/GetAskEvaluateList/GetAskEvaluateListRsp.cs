/*
 * Returns StudentEvaluate entries plus the server result; each entry reads empty counts back as
 * "0".
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using System.Collections.Generic;

namespace RalmeNix.JsonModel.Evaluate.GetAskEvaluateList
{
    [Portal(ProtalName="getAskEvaluateList", IsNeedCache = false)]
    public class GetAskEvaluateListRsp: IRespBase
    {
        public List<StudentEvaluate> studentList { get; set; }
        public ServerResult serverResult { get; set; }
    }
}
