/*
 * Gives the exam center one shared IContext whose fields are refreshed from the platform's current
 * context every time AddInDataCtx is read. The getter copies the fields across and then returns
 * the same ExamCenterContext instance, so references taken earlier see the update too.
 */
using RalmeNix.BusinessCommon;
using AddinService.Interface.Context;

namespace RalmeNix.ExamCenter.Service
{
	/// <summary>
	/// 上下文信息共享区
	/// </summary>
	internal class ContextService
	{
		#region 公共属性

		/// <summary>
		/// 当前环境变量接口
		/// </summary>
		private static readonly IContext _addInDataCtx = new ExamCenterContext();

		/// <summary>
		/// 当前环境变量属性
		/// </summary>
		public static IContext AddInDataCtx
		{
			get
			{
				SyncContextData(BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext);
				return _addInDataCtx;
			}
		}

		#endregion

		#region 公共方法

		/// <summary>
		/// 同步上下文信息
		/// </summary>
		/// <param name="context">IContext</param>
		private static void SyncContextData(IContext context)
		{
			// When the platform returns no current context, the copy is skipped and the last
			// synced values stay in place.
			if (null == _addInDataCtx || context == null) { return; }

			// Only the fields below are copied; ContextType is not among them and keeps whatever
			// it had.
			_addInDataCtx.RunType = context.RunType;
			_addInDataCtx.SystemModel = context.SystemModel;
			_addInDataCtx.TeachModel = context.TeachModel;
			_addInDataCtx.LoginID = context.LoginID;
			_addInDataCtx.CurrentLoginUser = context.CurrentLoginUser;

			_addInDataCtx.UserTeachingInfo = context.UserTeachingInfo; //解决教师关闭课件时报空异常
			_addInDataCtx.UserTeachingInfos = context.UserTeachingInfos; //用户正在讲授的课信息集合

			_addInDataCtx.CurrentCourseware = context.CurrentCourseware; //用户是否在讲授课件
			_addInDataCtx.CurrentLessonPackage = context.CurrentLessonPackage; // 当前课程包实体

			_addInDataCtx.Proxy = context.Proxy; //代理服务器信息集合

			_addInDataCtx.SystemConfig = context.SystemConfig;
			_addInDataCtx.VncInfo = context.VncInfo; //当前VNC信息
			_addInDataCtx.Environment = context.Environment; // 当前环境信息
			_addInDataCtx.IsAnweModel = context.IsAnweModel;
			_addInDataCtx.IsLicenseExpired = context.IsLicenseExpired; //JAVA端许可证过期标示
		}

		#endregion
	}
}
