using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using AddinService.Enum;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.JsonModel.Other.PrepareLogin;
using RalmeNix.Bootstrap;
using MelroRex.LaunchUtils;
using Microsoft.Win32;
using WinformWebControl.Utils;
using Xilium.CefGlue;
using Xilium.CefGlue.WPF.Handlers;

namespace RalmeNix.Bootstrap.Manager
{
    public class ProgramManager
    {

        /// <summary>
        /// 启动守护进程
        /// </summary>
        private static void StartDaemon()
        {
            try
            {

                Thread thread = new Thread(() =>
                {
                    try
                    {
                        System.Diagnostics.Process p = new Process();
                        
                        p.StartInfo.FileName = SystemConstValue.CURRENT_PATH + "RalmeNix.Daemon.exe";
                        p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        p.StartInfo.CreateNoWindow = true;
                        p.Start();
                    }
                    catch (Exception ex)
                    {
                        Log.Write(Log.LogType.Error, ex.Message);
                    }
                })
                {
                    Priority = ThreadPriority.Normal
                };

                thread.Start();
            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, "启动守护进程失败", ex.StackTrace);

            }
        }



        /// <summary>
        /// 程序启动
        /// </summary>
        /// <param name="args">启动参数</param>
        public static int Startup(string[] args)
        {
            Log.WritePerformance("ProgramManager.Startup");
            StartDaemon();
            Log.WritePerformance("StartDaemon End");

            Bootstrapper.DefaultContext.SystemModel = SystemModels.Client;
            Bootstrapper.DefaultContext.TeachModel = TeachModel.Normal;

            try
            {
                Log.WritePerformance("CheckSingleInstance Start");
                if (CheckSingleInstance(args) == false)
                {
                    return 0;
                }
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, e, "判断程序是否単例运行失败,将忽略此异常继续启动教学中心!");

                return 0;
            }

            Log.WritePerformance("StartCefRuntime Start");
            if (args != null && args.Length > 0)
            {
                try
                {
                    Log.WritePerformance("AutoRunMode Start");
                    AutoRunMode(args[0]);
                }
                catch (Exception e)
                {

                    Log.Write(Log.LogType.Error, e,
                        "进入自动启动模式失败,将忽略此异常继续启动教学中心! 启动参数: " + args[0]);
                }
            }

            CefStart();
            // GeckoFX, the engine of 004's web windows (the prepare centre's help robot), starts once
            // before any of them opens.
            RuntimeUtils.Initialize();
            Log.WritePerformance("DisableEnableHWAcceleration Start");
            if (Environment.OSVersion.Version.Major < 6)
                DisableEnableHWAcceleration();
            Log.WritePerformance("WriteSystemModel Start");
            Log.WritePerformance("WriteSystemModel End");

            Bootstrapper.DefaultContext.RunType = RunType.ClientProgram;
            var contextManager = RalmeNix.BusinessCommon.BusinessLaunchCommonFactory.GetInstance().GetContextManager();
            contextManager.UpdateContext(Bootstrapper.DefaultContext);

            var app = new App();
            app.Run();
            return 0;
        }



        /// <summary>
        /// 解决DWM渲染问题
        /// </summary>
        public static void DisableEnableHWAcceleration()
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Microsoft\Avalon.Graphics\", true);
            if (rk != null && rk.GetValue("DisableHWAcceleration", string.Empty).ToString() == "0")
            {
                rk.SetValue("DisableHWAcceleration", 1);
            }
        }


        #region private

        /// <summary>
        /// 自动启动模式
        /// </summary>
        /// <param name="arg"></param>
        private static void AutoRunMode(string arg)
        {
            Log.Write(Log.LogType.Info, "开始启动, 启动模式：" + arg);

            //客户端模式和教学服务模式切换
            if (arg.ToUpper() == "TEACHSERVICE")
            {
                Bootstrapper.DefaultContext.SystemModel = SystemModels.Server;
            }
            else if (arg.StartsWith("t10001000"))
            {
                var queryString = arg;

                string flag, portalUrl, userCode, userPass, userId, orgId, logId, language;
                try
                {
                    //自动启动失败不调用异常处理UnhandledException
                    GetAutoLoginParams(queryString, out flag, out userCode, out userPass, out userId, out orgId, out logId, out portalUrl, out language);
                }
                catch (Exception e)
                {
                    Log.Write(Log.LogType.Error, e, "获取自动登录参数失败!");
                    MessageBox.Show("获取自动登录参数失败!" + e.Message);
                    return;
                }
                Bootstrapper.SetPrepareAutoLoginInfo(true, userId, userCode, userPass, orgId, logId);
                BusinessLaunchCommonFactory.GetInstance().GetLanguageService().WriteLanguage(language);
                BusinessLaunchCommonFactory.GetInstance().GetServerConfigService().SaveAutoLoginSetting(portalUrl);
            }
        }

        /// <summary>
        /// 自动登录获取登录数据
        /// </summary>
        /// <param name="queryString"></param>
        /// <param name="flag"></param>
        /// <param name="userCode"></param>
        /// <param name="userPass"></param>
        /// <param name="userId"></param>
        /// <param name="orgId"></param>
        /// <param name="logId"></param>
        /// <param name="portalUrl"></param>
        /// <param name="language"></param>
        private static void GetAutoLoginParams(string queryString, out string flag, out string userCode, out string userPass, out string userId, out string orgId, out string logId, out string portalUrl, out string language)
        {
            flag = UriHelper.GetQueryString(queryString)["flag"];
            userCode = UriHelper.GetQueryString(queryString)["usercode"];
            userPass = UriHelper.GetQueryString(queryString)["userpass"];
            userId = UriHelper.GetQueryString(queryString)["userId"];
            orgId = UriHelper.GetQueryString(queryString)["orgId"];
            if (userPass.EndsWith("/"))
            {
                userPass = userPass.Substring(0, userPass.Length - 1);
            }

            logId = UriHelper.GetQueryString(queryString)["logId"];
            if (logId.EndsWith("/"))
            {
                logId = logId.Substring(0, logId.Length - 1);
            }
            portalUrl = UriHelper.GetQueryString(queryString)["portalUrl"];
            language = UriHelper.GetQueryString(queryString)["lang"];

            if (!string.IsNullOrEmpty(portalUrl) && !string.IsNullOrEmpty(language))
            {
                if (portalUrl.EndsWith("/"))
                {
                    portalUrl = portalUrl.Substring(0, portalUrl.Length - 1);
                }
                if (language.EndsWith("/"))
                {
                    language = language.Substring(0, language.Length - 1);
                }
            }

            Log.Write(Log.LogType.Info, flag);
            Log.Write(Log.LogType.Info, userCode);
            Log.Write(Log.LogType.Info, logId);
            Log.Write(Log.LogType.Info, portalUrl);
            Log.Write(Log.LogType.Info, language);
        }

        #endregion

        #region 杀死字体清除相关进程或关闭字体缓存服务

        /// <summary>
        /// 禁用字体服务
        /// </summary>
        private static void Stopfontcache()
        {
            try
            {

                AsyncInvokeUtils.Invoke(() =>
                {

                    if (File.Exists(SystemConstValue.CURRENT_PATH + "stopfontcache.bat"))
                    {
                        System.Diagnostics.Process p = new Process();
                        
                        p.StartInfo.FileName = SystemConstValue.CURRENT_PATH + "stopfontcache.bat";
                        p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                        p.Start();
                    }
                });



            }
            catch (Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "启动清除字体缓存批处理文件失败,将忽略此异常!");

            }
        }



       

        #endregion

        #region 是否打开第二客户端或程序单例运行

        /// <summary>
        /// 判断是否打开第二客户端或启动单例
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private static bool CheckSingleInstance(string[] args)
        {
            var current = Process.GetCurrentProcess();
            //获取所有正在运行的进程
            var runningProcess = Process.GetProcessesByName(current.ProcessName);
            if (runningProcess != null)
            {
                for (int i = runningProcess.Count() - 1; i >= 0; i--)
                {
                    try
                    {

                        var item = runningProcess[i];
                        var currentParentProcessId = current.Id;
                        if (ProcessUtils.ParentProcessId(item.Id) == currentParentProcessId)
                        {
                            runningProcess[i] = null;

                        }
                    }
                    catch (Exception e)
                    {
                        Log.Write(Log.LogType.Error, e.StackTrace);
                    }
                }
            }

            foreach (var process in runningProcess)
            {
                if (process != null)
                {
                    //如果远端id与当前进程id相同, 则属于同一程序
                    if (process.Id != current.Id)
                    {
                        //如果远端名称与进程名称相同
                        if (process.ProcessName == current.ProcessName)
                        {
                            bool isOpen = true;



                            if (args != null&& args.Any())
                            {
                                if (args[0].StartsWith("t10001000"))
                                {
                                    Log.Write(Log.LogType.Info, @"启动传入的参数是：args[0]=" + args[0]);

                                    Log.Write(Log.LogType.Info, @"进程标题:" + process.MainWindowTitle);
                                    if (process.MainWindowTitle == @"BrateRio Teaching Center" || process.MainWindowTitle == @"BrateRio 教学中心")
                                    {
                                        process.Kill();
                                        isOpen = false;
                                    }
                                    else
                                    {
                                        var localUserService = BusinessLaunchCommonFactory.GetInstance().GetLocalUserService();
                                        Log.Write(Log.LogType.Info, @"本地列表中第一个用户：" + localUserService.GetLocalFirstName());

                                        Log.Write(Log.LogType.Info, @"当前登录用户：" + UriHelper.GetQueryString(args[0])["userId"]);
                                        if (localUserService.GetLocalFirstName() != UriHelper.GetQueryString(args[0])["userId"]
                                            && localUserService.GetLocalFirstName() != UriHelper.GetQueryString(args[0])["usercode"])
                                        {
                                            process.Kill();
                                            isOpen = false;
                                        }
                                    }
                                   

                                }
                            }
                         
                            if (isOpen)
                            {
                                if (process.MainWindowHandle != IntPtr.Zero)
                                {
                                    MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils.OpenIcon(process.MainWindowHandle);
                                    MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils.SetForegroundWindow(process.MainWindowHandle);
                                    MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils.ShowWindow(process.MainWindowHandle, 8);
                                }
                                else
                                {
                                    IntPtr hwnd = MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils.FindWindow(null, "MainWin");
                                    if (hwnd != IntPtr.Zero)
                                    {
                                        //存在	
                                        try
                                        {
                                            MelroRex.LaunchUtils.DllImportUtils.User32ImportUtils.PostMessage(hwnd, 10000, 0, 0);
                                        }
                                        catch (Exception e)
                                        {
                                            Log.Write(Log.LogType.Error, e, "启动显示窗体异常", "Win32Support.PostMessage");
                                        }
                                    }
                                }
                                return false;
                            }

                            
                        }
                    }

                }
            }
            return true;
        }
        #endregion

        #region Chromium初始化
        private static void CefStart()
        {
            var res = StartCefRuntime(new string[2]);
            if (res > 0)
            {
                Log.Write(Log.LogType.Error, "cef start failed");
            }
        }

        public static int StartCefRuntime(string[] args)
        {
            try
            {
                CefRuntime.Load();
            }
            catch (DllNotFoundException ex)
            {
                MessageBox.Show(ex.Message, "CEF Error!", MessageBoxButton.OK, MessageBoxImage.Hand);
                return 1;
            }
            catch (CefRuntimeException ex)
            {
                MessageBox.Show(ex.Message, "CEF Error!", MessageBoxButton.OK, MessageBoxImage.Hand);
                return 2;
            }
            catch (Exception e)
            {
                Log.Write(Log.LogType.Error, e, "启动CefRuntime.Load失败!");

                MessageBox.Show(e.Message, "CEF Error!", MessageBoxButton.OK, MessageBoxImage.Hand);
                return 3;
            }
            var cefMainArgs = new CefMainArgs(args);
            var cefApp = new DefaultCefApp();


            int exitCode = CefRuntime.ExecuteProcess(cefMainArgs, cefApp);
            if (exitCode != -1) return exitCode;

            var cefSettings = new CefSettings
            {
                BrowserSubprocessPath = "RalmeNix.CefGlue.Subprogress.exe",
                SingleProcess = false,
                WindowlessRenderingEnabled = true,
                MultiThreadedMessageLoop = true,
                LogSeverity = CefLogSeverity.Error,
                LogFile = "log/cef.log",
                CachePath = "webkit/cache"
            };
#if DEBUG
            cefSettings.RemoteDebuggingPort = 20480;
#endif

            try
            {
                CefRuntime.Initialize(cefMainArgs, cefSettings, cefApp);
            }
            catch (CefRuntimeException ex)
            {
                Log.Write(Log.LogType.Error, ex, "启动CefRuntime.Initialize失败!");
                MessageBox.Show(ex.Message, "CEF Error!", MessageBoxButton.OK, MessageBoxImage.Hand);
                return 4;
            }
            return 0;
        }
        #endregion
    }
}
