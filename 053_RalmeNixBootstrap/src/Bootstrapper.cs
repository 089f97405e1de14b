using RalmeNix.Bootstrap.ViewModel.Systems;

namespace RalmeNix.Bootstrap
{
    /// <summary>
    /// The main program's shared state: the context the launch chain, the login and the prepare
    /// center are handed, and the version the program shows.
    /// </summary>
    public static class Bootstrapper
    {
        private static readonly DefaultContext _defaultContext = new DefaultContext();

        /// <summary>
        /// 默认上下文
        /// </summary>
        public static DefaultContext DefaultContext
        {
            get { return _defaultContext; }
        }

        /// <summary>
        /// 客户端版本
        /// </summary>
        public static string StrVersion
        {
            get { return App.VERSION; }
        }

        /// <summary>
        /// 设置自动登录信息(启动参数t10001000…), used by the login window when it loads.
        /// </summary>
        public static void SetPrepareAutoLoginInfo(bool autoLogin, string userId, string userCode, string userPass, string orgId, string logId)
        {
            LoginViewModel.SetPrepareAutoLoginInfo(autoLogin, userId, userCode, userPass, orgId, logId);
        }
    }
}
