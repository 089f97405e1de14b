/*
 * Provides one static context object that mirrors the host application's current context. Every
 * read of AddInDataCtx fetches the current context from the launch-common factory, copies its
 * fields into the shared instance, and returns that same instance. Callers therefore always hold
 * one reference whose values change whenever anyone reads the property again.
 */
using System;
using RalmeNix.BusinessLaunchCommon;
using AddinService.Interface.Context;
using AddinService.Enum;
using RalmeNix.BusinessCommon;

namespace RalmeNix.CommonUIControl
{
    class ContextService
    {
        /// <summary>
        /// Created once and never replaced. Anyone holding the reference sees the values refreshed
        /// by any later read of AddInDataCtx.
        /// </summary>
        private static readonly IContext _addInDataCtx = new CommonUIControlContext();

        public static IContext AddInDataCtx
        {
            get
            {
                // The fetched context must be non-null, because SyncContextData dereferences it
                // without a check.
                IContext currentContext = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext;
                SyncContextData(currentContext);

                return _addInDataCtx;
            }
        }

        /// <summary>
        /// Copies field by field with plain assignment, so reference-typed values such as the
        /// UserTeachingInfos list are shared with the source, not cloned. ContextType is not
        /// copied.
        /// </summary>
        public static void SyncContextData(IContext context)
        {
            _addInDataCtx.RunType = context.RunType;
            _addInDataCtx.SystemModel = context.SystemModel;
            _addInDataCtx.TeachModel = context.TeachModel;
            _addInDataCtx.LoginID = context.LoginID;
            _addInDataCtx.CurrentLoginUser = context.CurrentLoginUser;
            _addInDataCtx.UserTeachingInfo = context.UserTeachingInfo;
            _addInDataCtx.UserTeachingInfos = context.UserTeachingInfos;
            _addInDataCtx.CurrentCourseware = context.CurrentCourseware;
            _addInDataCtx.CurrentLessonPackage = context.CurrentLessonPackage;
            _addInDataCtx.Proxy = context.Proxy;
            _addInDataCtx.SystemConfig = context.SystemConfig;
            _addInDataCtx.VncInfo = context.VncInfo;
            _addInDataCtx.Environment = context.Environment;
            _addInDataCtx.IsAnweModel = context.IsAnweModel;
            _addInDataCtx.IsLicenseExpired = context.IsLicenseExpired;
        }
    }
}
