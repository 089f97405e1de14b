/*
 * Request and response models for the modifyLastTeachmaterial portal; the request sends the
 * catalog, teacher and teaching-material ids as strings, and the response returns only the server
 * result.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Enum;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.JsonModel.Book.ModifyLastTeachmaterial
{
    #region request info

    /// <summary>
    /// 修改最近所选课本请求
    /// </summary>
    [Portal(ProtalName = "modifyLastTeachmaterial")]
    public class ModifyLastTeachmaterialReq : IReqBase
    {
        public string catalogId { get; set; }
        public string teacherId { get; set; }
        public string teachmaterialId { get; set; }
    }

    #endregion
    #region response info


    /// <summary>
    /// 修改最近所选课本反馈
    /// </summary>
    [Portal(ProtalName = "modifyLastTeachmaterial")]
    public class ModifyLastTeachmaterialRsp : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
    #endregion

}
