/*
 * Holds the vote add-in's own IContext and refreshes it from the host. Each read of AddInDataCtx
 * fetches the host's current context and copies fifteen fields onto the single static VoteContext
 * before returning it, so callers see the host's values as of that read. ContextType is not among
 * the copied fields.
 */
using System;
using System.Collections.Generic;
using RalmeNix.BusinessCommon;
using AddinService.Interface.Context;
using AddinService.Enum;

namespace RalmeNix.Vote.Service
{
    class ContextService
    {
        /// <summary>
        /// Created once with the class and shared by every caller; each read returns this same
        /// object.
        /// </summary>
        private static readonly IContext _addInDataCtx = new VoteContext();

        public static IContext AddInDataCtx
        {
            get
            {
                // The sync runs on every get, so repeated reads within one method each copy again.
                SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
                return _addInDataCtx;
            }
        }
        private static void SyncContextData(IContext context)
        {
            // With no current host context, the previous values are kept; on the very first read
            // they stay at their defaults.
            if (context == null)
                return;
            _addInDataCtx.RunType = context.RunType;
            _addInDataCtx.SystemModel = context.SystemModel;
            _addInDataCtx.TeachModel = context.TeachModel;
            _addInDataCtx.LoginID = context.LoginID;
            _addInDataCtx.CurrentLoginUser = context.CurrentLoginUser;
            _addInDataCtx.UserTeachingInfo = context.UserTeachingInfo;
            // The list is assigned by reference, so changes made through either context show up in
            // the other.
            _addInDataCtx.UserTeachingInfos = context.UserTeachingInfos;
            _addInDataCtx.CurrentCourseware = context.CurrentCourseware;
            _addInDataCtx.CurrentLessonPackage = context.CurrentLessonPackage;
            _addInDataCtx.Proxy = context.Proxy;
            _addInDataCtx.SystemConfig = context.SystemConfig;
            _addInDataCtx.VncInfo = context.VncInfo;
            _addInDataCtx.Environment = context.Environment;
            _addInDataCtx.IsAnweModel = context.IsAnweModel;
            // The copy goes field by field, so a member added to IContext needs its own line here
            // or the add-in copy keeps its default.
            _addInDataCtx.IsLicenseExpired = context.IsLicenseExpired;
        }
    }

    /// <summary>
    /// 每个插件要自己维护一个插件内的页面环境类
    /// </summary>
    class VoteContext : IContext
    {

        public bool IsLicenseExpired
        {
            get;
            set;
        }

        /// <summary>
        /// Not set by SyncContextData, so it keeps its default unless assigned directly.
        /// </summary>
        public ContextType ContextType
        {
            get;
            set;
        }

        public string LoginID
        {
            get;
            set;
        }

        public RunType RunType
        {
            get;
            set;
        }

        public TeachModel TeachModel
        {
            get;
            set;
        }

        public SystemModels SystemModel
        {
            get;
            set;
        }

        public AddinService.Model.ProxyInfo Proxy
        {
            get;
            set;
        }


        public RalmeNix.JsonModel.Other.PrepareLogin.LoginResp CurrentLoginUser
        {
            get;
            set;
        }

        public RalmeNix.JsonModel.PrepareLog.QueryPrepareLogList.PrepareLogInfo CurrentCourseware
        {
            get;
            set;
        }

        public RalmeNix.JsonModel.LessonPackage.GetLessonPackageList.LessonPackageInfo CurrentLessonPackage
        {
            get;
            set;
        }

        public RalmeNix.JsonModel.Question.Public.GetUserInitInfo.GetUserInfoResp UserTeachingInfo
        {
            get;
            set;
        }

        public List<RalmeNix.JsonModel.Question.Public.GetUserInitInfo.UserInitInfo> UserTeachingInfos
        {
            get;
            set;
        }

        public AddinService.Model.SystemConfig.SystemConfigModel SystemConfig
        {
            get;
            set;
        }

        public RalmeNix.JsonModel.System.getVncInfo.ObjVNC VncInfo
        {
            get;
            set;
        }

        public AddinService.Enum.ResourcePlayer.ResourceEnvironment Environment
        {
            get;
            set;

        }

        public bool IsAnweModel
        {
            get;
            set;
        }
    }
}
