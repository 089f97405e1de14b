/*
 * Declares the shared application context: login, run and teach modes, proxy, current user,
 * courseware and lesson package, teaching info, system configuration, VNC info, environment, and
 * license state.
 */
using System.Collections.Generic;
using AddinService.Enum;
using AddinService.Enum.ResourcePlayer;
using AddinService.Model;
using AddinService.Model.SystemConfig;
using RalmeNix.JsonModel.LessonPackage.GetLessonPackageList;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList;
using RalmeNix.JsonModel.Question.Public.GetUserInitInfo;
using RalmeNix.JsonModel.System.getVncInfo;

namespace AddinService.Interface.Context
{
    /// <summary>
    /// Every member is a read-write property, so anything holding an IContext can change shared
    /// state in place.
    /// </summary>
    public interface IContext
    {
        ContextType ContextType { get; set; }

        string LoginID { get; set; }

        RunType RunType { get; set; }

        TeachModel TeachModel { get; set; }

        SystemModels SystemModel { get; set; }

        ProxyInfo Proxy { get; set; }

        LoginResp CurrentLoginUser { get; set; }

        PrepareLogInfo CurrentCourseware { get; set; }

        LessonPackageInfo CurrentLessonPackage { get; set; }

        GetUserInfoResp UserTeachingInfo { get; set; }

        List<UserInitInfo> UserTeachingInfos { get; set; }

        SystemConfigModel SystemConfig { get; set; }

        ObjVNC VncInfo { get; set; }

        ResourceEnvironment Environment { get; set; }

        bool IsAnweModel { get; set; }

        bool IsLicenseExpired { get; set; }
    }
}
