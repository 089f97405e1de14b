/*
 * Defines the request and response bodies for the setDefaultLessonPackage call, both tagged with
 * that portal name. The request names a knowledge-tree catalog and a lesson package, and the
 * response carries only a ServerResult.
 */
namespace RalmeNix.JsonModel.LessonPackage.SetDefaultLessonPackage
{
    #region 请求
    using RalmeNix.JsonModel.Attributes;
    using RalmeNix.JsonModel.Interface;
    using RalmeNix.JsonModel.Public;

    [Portal(ProtalName = "setDefaultLessonPackage")]
    public class SetDefaultLessonPackageReq : IReqBase
    {
        /// <summary>
        ///     	知识树ID
        /// </summary>
        public string catalogId { get; set; }
        /// <summary>
        ///     	教学包ID
        /// </summary>
        public string lessonPackageId { get; set; }
    }
    #endregion

    #region 响应

    [Portal(ProtalName = "setDefaultLessonPackage")]
    public class SetDefaultLessonPackageResp  : IRespBase
    {
        /// <summary>
        /// This is the response's only member, so the call returns no lesson-package data.
        /// </summary>
        public ServerResult serverResult { get; set; }
    }
    #endregion




}
