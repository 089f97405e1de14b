namespace AddinService.Interface.BusinessCommon
{
    using AddinService.Interface.Context;
    using RalmeNix.JsonModel.Other.GetDictItemList;
    using RalmeNix.JsonModel.Other.PrepareLogin;
    using System;

    /// <summary>
    /// PaaS登录服务
    /// </summary>
    public interface ICCELoginService
    {
        /// <summary>
        /// 获取当前登陆授课用户
        /// </summary>
        /// <returns>授课用户</returns>
        UserInfo GetCurrentLoginUser();

        /// <summary>
        /// 备课登出
        /// </summary>
        /// <param name="context">上下文</param>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>登出是否成功</returns>
        bool PrepareLogOut(IContext context, out string errorMessage);

        /// <summary>
        /// 切换模式（备课）
        /// </summary>
        void ChangeRunType();

        /// <summary>
        /// 切换到离线授课模式
        /// </summary>
        void Offline();

        /// <summary>
        /// 获取备课登录ID
        /// </summary>
        /// <returns></returns>
        string GetPrepareLogId();

        /// <summary>
        /// 自动登录
        /// </summary>
        /// <param name="useName">用户名</param>
        /// <param name="passWord">密码</param>
        /// <param name="loginId">登录Id</param>
        /// <param name="orgId">机构Id</param>
        /// <param name="callBack">方法结束后需要处理的回调过程</param>
        void AutoLogin(string useName, string passWord, string loginId, string orgId, Action<LoginResp, Exception> callBack);

        /// <summary>
        /// 备课登录
        /// </summary>
        /// <param name="useName">用户名</param>
        /// <param name="passWord">密码</param>
        /// <param name="orgId">机构Id</param>
        /// <param name="callBack">方法结束后需要处理的回调过程</param>
        /// <param name="tick">启动成功后台休眠的时间</param>
        void PrepareLogin(string useName, string passWord, string orgId, Action<LoginResp, Exception> callBack, int tick = 0);

        /// <summary>
        /// 第三方登录
        /// </summary>
        /// <param name="useName"></param>
        /// <param name="passWord"></param>
        /// <param name="orgId"></param>
        /// <param name="callBack"></param>
        /// <param name="tick"></param>
        void ThirdPrepareLogin(string useName, string passWord, string orgId, Action<LoginResp, Exception> callBack, int tick = 0);

        /// <summary>
        /// 离线登录
        /// </summary>
        /// <param name="user">备课用户</param>
        /// <param name="callBack">方法结束后需要处理的回调过程</param>
        void OffLineLogin(UserInfo user, Action<LoginResp, Exception> callBack);

        /// <summary>
        /// Compares the client version against the platform. localV and strV are always set on
        /// return, because out parameters must be assigned before the method returns. The bool
        /// carries the result of the comparison.
        /// </summary>
        bool ComporeVisionToPlat(string clientVision, out string localV, out string strV);
    }
}
