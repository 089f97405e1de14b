/*
 * Defines the request and response bodies for updateLessonPackageClicktimes. The request carries
 * just a lesson package id, and the response holds only a ServerResult, so no updated count comes
 * back.
 */
namespace RalmeNix.JsonModel.LessonPackage.UpdateLessonPackageClicktimes
{
    #region 请求
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;

    [Portal(ProtalName = "updateLessonPackageClicktimes")]
    public class UpdateLessonPackageClicktimesReq : IReqBase
    {
        /// <summary>
        ///     	教学包id
        /// </summary>
        public string lessonPackageId { get; set; }
    }
    #endregion

    #region 响应

    [Portal(ProtalName = "updateLessonPackageClicktimes")]
    public class UpdateLessonPackageClicktimesResp  : IRespBase
    {
        public ServerResult serverResult { get; set; }
    }
    #endregion





}
