/*
 * Manages the remote desktop tool around a class. At start in the Normal model it shows a tip;
 * then, outside the OperatingSystem model, it applies the VncInfo display settings, kills any
 * running RemoteDesk process and launches a new one for the logged-in account. In the Study model
 * only the display settings change. At finish it restores the display and, on a background worker,
 * messages and then kills the RemoteDesk process. Launch failures are only logged, so both methods
 * always return true.
 */
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Context;
using RalmeNix.BusinessFramework.RemoteHelps;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using static AddinService.Interface.CoreService;
using AddinService.Interface.Runtime;
using System.Diagnostics;
using MelroRex.LaunchUtils;
using System;
using RalmeNix.BusinessCommon.CommonService;
using System.ComponentModel;
using System.Threading;
using System.IO;
using System.Reflection;
using RalmeNix.BusinessCommon.Language;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class RemoteDeskPart : PartBase, IStartTeachingPart, IFinishClassPart
    {
        #region 属性
        #region "StartTeaching"
        public AddinService.Enum.JobsPriority StartTeachingPriority
        {
            // Fixed at Lower; the setter discards any value.
            get { return AddinService.Enum.JobsPriority.Lower; }
            set { }
        }

        public bool PartStartTeaching(StartTeachingEventArgs args, out AddinService.Model.Runtime.RuntimeErrorInfo error)
        {
            if (_bgKillRemoteDesk != null && _bgKillRemoteDesk.IsBusy)
            {
                _bgKillRemoteDesk.CancelAsync();
                _bgKillRemoteDesk.Dispose();
                _bgKillRemoteDesk = null;
            }
            error = new AddinService.Model.Runtime.RuntimeErrorInfo();
            if (args.Context.TeachModel == AddinService.Enum.TeachModel.Normal)
            {
                // 打开远程桌面
                var arg = new AddinService.EventArgs.BusinessCommon.RunTimeProcessPart.StartTeachingTipChangedArgs();
                // The tip text is set through DispatcherUtils.Invoke before the tip event is
                // raised with it.
                DispatcherUtils.Invoke(new Action(() =>
                {
                    arg.Tip = LanguageFactory.LanguageKeys.BusinessCommon_OpenTeachingServiceForYou;
                }));
                SystemProcessControl.TeachingProcess.OnStartTeachingTipChanged(arg);
                Thread.Sleep(100);
                if (args.Context.SystemModel != AddinService.Enum.SystemModels.OperatingSystem)
                {
                    DisplaySettingService.GetInstance().ChangeScreenDisplay(args.Context.VncInfo);

                    // Killing any running RemoteDesk before launching means only the newly started
                    // instance remains.
                    ProcessUtils.KillProcessByName("RemoteDesk");
                    // The tool's path is built from the directory of the entry assembly, plus the
                    // fixed relative folder shown.
                    var strTmpPath = Assembly.GetEntryAssembly().Location;
                    var tmpInfo = new FileInfo(strTmpPath);
                    if (tmpInfo.Directory != null)
                    {
                        var strExePath = tmpInfo.Directory.FullName + "\\Commom\\RemoteDesk\\RemoteDesk.exe";
                        Log.Write(Log.LogType.Info, strExePath, "", "");
                        try
                        {
                            // A missing executable throws inside the try block. The exception is
                            // caught and logged at Info level, so the caller still sees success.
                            if (!File.Exists(strExePath))
                            {
                                throw new Exception("远程工具安装路径不正确");
                            }

                            // 执行远端操作代码
                            var prcRemoteDesk = new Process();
                            // The path is wrapped in quotes. The logged-in user's account is
                            // passed as the only argument.
                            prcRemoteDesk.StartInfo.FileName = "\"" + strExePath + "\"";
                            prcRemoteDesk.StartInfo.Arguments = CurrentContext.Value.CurrentLoginUser.UserInfo.userAccount;
                            prcRemoteDesk.Start();
                        }
                        catch (System.Exception ex)
                        {
                            Log.Write(Log.LogType.Info, ex, "", "");
                        }
                    }
                }
            }
            // Study mode applies the display settings but launches no tool.
            if (args.Context.TeachModel == AddinService.Enum.TeachModel.Study)
            {
                DisplaySettingService.GetInstance().ChangeScreenDisplay(args.Context.VncInfo);
            }
            return true;
        }      
        #endregion

        #region "FinishClass"
        public AddinService.Enum.JobsPriority FinishClassPriority
        {
            get { return AddinService.Enum.JobsPriority.Normal; }
            set { }
        }

        /// <summary>
        /// Display recovery happens only for Normal or Study, the models in which start changed the
        /// display. The kill runs for every model.
        /// </summary>
        public bool PartFinishClass(IContext context, out string errorMessage)
        {
            //下课要发射消息结束掉远程桌面
            if (context.TeachModel == AddinService.Enum.TeachModel.Normal || context.TeachModel == AddinService.Enum.TeachModel.Study)
            {
                DisplaySettingService.GetInstance().RecoverScreenDisplay();
            }
            errorMessage = string.Empty;
            //停止远程桌面
            var bg = new BackgroundWorker();
            bg.DoWork += _bg_DoWork;
            bg.WorkerSupportsCancellation = true;
            // The worker runs asynchronously, so this method returns true before the RemoteDesk
            // process has been messaged or killed.
            bg.RunWorkerAsync();
            return true;
        }
        private BackgroundWorker _bgKillRemoteDesk;
        /// <summary>
        /// Sends the message to the remote-desktop window first, waits 500 ms, then kills any
        /// RemoteDesk process still left.
        /// </summary>
        private void _bg_DoWork(object sender, DoWorkEventArgs e)
        {
            ProcessUtils.SendMsg("远程桌面", 16);
            Thread.Sleep(500);
            ProcessUtils.KillProcessByName("RemoteDesk");
        }
        #endregion
        #endregion
    }
}
