/*
 * Response for modifyPictureRecommend that carries only the server result. Its portal name matches
 * ModifyPictureRecommendReq.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate
{
    [Portal(ProtalName = "modifyPictureRecommend" )]
    public class ModifyPictureRecommendResp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
}
