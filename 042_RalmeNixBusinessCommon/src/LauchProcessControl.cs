/*
 * Builds the runtime start-up chain around one static ProgramProcessControl, which is then driven
 * through initialisation, loading, login and logout. LauchProcessControlStart is meant to run
 * first: it calls InitService on the controller and then constructs sixteen part objects in the
 * numbered order given by its comments. Each part is kept in a static field, so it stays
 * referenced for the life of the process. IninSystem, LoadingSystem, LoginSystem and
 * LoginoutSystem each forward to the matching controller step and return its success flag together
 * with an error message. AddPart and RemovePart let other code change the controller's parts, and
 * LoadingTipChanged relays progress tips to subscribers.
 */
using AddinService.Interface.Context;
using RalmeNix.BusinessCommon.PropcessControl;
using RalmeNix.BusinessCommon.RunTimeProcessPart;
using AddinService.EventHandler.BusinessCommon.RunTimeProcessPart;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;

namespace RalmeNix.BusinessCommon
{
    /// <summary>自建构建程序进程链条（运行时）</summary>
    public class LauchProcessControl
    {
        /// <summary>
        /// Shared by every static method here and created when the type initialises. Any call made
        /// before LauchProcessControlStart therefore reaches a controller whose InitService has not
        /// yet run.
        /// </summary>
        public static readonly ProgramProcessControl ProgramProcess = new ProgramProcessControl();

        #region 任务插件
        /// <summary>
        /// Each field holds the part created for its step in LauchProcessControlStart. Calling that
        /// method again replaces every field with a new object.
        /// </summary>
        private static LanguagePart languagePart;//语言包任务
        static NotifyIconPart notifyIconPart;//任务栏托盘任务
        static LaunchServiceConfigPart serviceConfigPart;//服务器地址配置任务
        static AppRunEnvironmentPart appRunEnvironmentPart;//程序运行环境任务
        static ProxyConfigPart proxyConfigPart;//代理服务器配置任务
        static AddInPart addInPart;//插件任务
        static LaunchOSPart osPart;//系统检测任务
        static LogUpdatePart logUpdatePart;//日志系统更新任务
        static BusinessPart businessPart;//业务模型任务
        static ModuleConfigPart moduleConfigPart;//模块部件任务
        static LaunchUserPart userPart;//个人日志任务
        static LaunchMemoryDetectPart memoryDetectPart;//内存检测任务
        static RouteCommandPart routeCommandPart;//路由命令
        static SkinPart skinPart;//皮肤初始化任务
        static DBBusinessPart dbBusinessPart;//数据库初始化
        static LicencsePart licencsePart;//认证
        #endregion

        #region  事件
        /// <summary>
        /// LP控制进度加载发生改变
        /// </summary>
        public static event LoadingTipChangedHandler LoadingTipChanged;
        /// <summary>
        /// LP控制进度加载发生改变 -事件触发
        /// </summary>
        /// <param name="args">加载信信息参数</param>
        public static void OnLoadingTipChanged(LoadingTipChangedArgs args)
        {
            // The delegate is copied to a local before the null check. A subscriber removed on
            // another thread between the check and the call then cannot leave the invoked
            // reference null. With no subscribers, the tip is simply dropped.
            LoadingTipChangedHandler handler =LoadingTipChanged;
            if (handler != null)
            {
                handler(args);
            }
        }
        #endregion

        /// <summary>
        /// Call this before IninSystem. InitService runs before any part exists, and then the parts
        /// are built starting with the add-in part and ending with the licence part.
        /// </summary>
        public static void LauchProcessControlStart()
        {
            ProgramProcess.InitService();
            #region 程序进程配置
            //1.插件
            addInPart = new AddInPart();

            //2.语言包
            languagePart = new LanguagePart();
            //任务栏插件构建
            notifyIconPart = new NotifyIconPart();
            //服务器地址配置信息
            serviceConfigPart = new LaunchServiceConfigPart();
            //3程序运行环境检查
            appRunEnvironmentPart = new AppRunEnvironmentPart();
            //4.代理服务器配置信息
            proxyConfigPart = new ProxyConfigPart();
            //5系统检测信息
            osPart = new LaunchOSPart();
            //6日志系统更新
            logUpdatePart = new LogUpdatePart();
            //7.业务模型任务注册
            businessPart = new BusinessPart();
            //8模块部件任务
            moduleConfigPart = new ModuleConfigPart();
            //9用户数据日志配置
            userPart = new LaunchUserPart();
            //10内存检测
            memoryDetectPart = new LaunchMemoryDetectPart();
            //11路由命令
            routeCommandPart = new RouteCommandPart();
            //12皮肤初始化
            skinPart = new SkinPart();
            //13数据库初始化
            dbBusinessPart = new DBBusinessPart();
            //14认证
            licencsePart = new LicencsePart();
            #endregion

           
        }

        /// <summary>
        /// 执行任务
        /// </summary>
        /// <param name="errorMessage">错误信息</param>
        /// <returns>进度实现情况</returns>
        public static bool IninSystem(out string errorMessage)
        {
            // Returns the controller's Init result unchanged. errorMessage holds whatever the
            // controller sets, so callers should test the return value rather than the message.
            return ProgramProcess.Init(out errorMessage);
        }

        /// <summary>
        /// 用户登录系统
        /// </summary>
        /// <param name="context">用户上下文对象</param>
        /// <param name="errorMessage">登陆失败原因</param>
        /// <returns>登录结果</returns>
        public static bool LoadingSystem(IContext context, out string errorMessage)
        {
            // Its summary matches LoginSystem, but this forwards the context to the controller's
            // Loading step, not to Login.
            return ProgramProcess.Loading(context, out errorMessage);
        }

        /// <summary>
        /// 用户登录系统
        /// </summary>
        /// <param name="context">用户上下文对象</param>
        /// <param name="errorMessage">登陆失败原因</param>
        /// <returns>登录结果</returns>
        public static bool LoginSystem(IContext context, out string errorMessage)
        {
            return ProgramProcess.Login(context, out errorMessage);
        }

        /// <summary>
        /// 用户注销系统
        /// </summary>
        /// <param name="context">用户上下文对象</param>
        /// <param name="errorMessage">登陆失败原因</param>
        /// <returns>登录结果</returns>
        public static bool LoginoutSystem(IContext context, out string errorMessage)
        {
            // The documentation speaks of login results, but this forwards to the controller's
            // LoginOut step and returns that step's result.
            return ProgramProcess.LoginOut(context, out errorMessage);
        }

        #region  管理内部进程部件
        /// <summary>
        /// 添加部件
        /// </summary>
        /// <param name="part">预添加的部件</param>
        public static void AddPart(object part)
        {
               // The part is typed as object, so nothing is checked here; the controller's AddPart
               // decides what it accepts.
               ProgramProcess.AddPart(part);
        }

        /// <summary>
        /// 移除部件
        /// </summary>
        /// <param name="part">预移除的部件</param>
        public static void RemovePart(object part)
        {
            ProgramProcess.RemovePart(part);
        }
        #endregion
    }
}
