/*
 * A plain data holder implementing IContext. Every member is an auto-property with a public getter
 * and setter, so values are stored exactly as assigned, with no validation, change notification or
 * computed defaults.
 */
using AddinService.Interface.Context;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;
using System.Collections.Generic;
using AddinService.Enum.ResourcePlayer;

namespace RalmeNix.GeneralFile.Model
{
    class GeneralFileContext : IContext
    {
        public AddinService.Enum.ContextType ContextType { get; set; }
        public string LoginID { get; set; }
        public AddinService.Enum.RunType RunType { get; set; }
        public AddinService.Enum.TeachModel TeachModel { get; set; }
        public AddinService.Enum.SystemModels SystemModel { get; set; }
        public AddinService.Model.ProxyInfo Proxy { get; set; }
        public LoginResp CurrentLoginUser { get; set; }
        public PrepareLogInfo CurrentCourseware { get; set; }
        public LessonPackageInfo CurrentLessonPackage { get; set; }
        public GetUserInfoResp UserTeachingInfo { get; set; }
        /// <summary>
        /// The list is held by reference, so changes a caller later makes to the same list object
        /// show up through this property.
        /// </summary>
        public List<UserInitInfo> UserTeachingInfos { get; set; }
        public AddinService.Model.SystemConfig.SystemConfigModel SystemConfig { get; set; }
        public RalmeNix.JsonModel.System.getVncInfo.ObjVNC VncInfo { get; set; }
        public ResourceEnvironment Environment { get; set; }
        /// <summary>
        /// Both flags stay false until someone sets them.
        /// </summary>
        public bool IsAnweModel { get; set; }
        public bool IsLicenseExpired { get; set; }
    }
}
