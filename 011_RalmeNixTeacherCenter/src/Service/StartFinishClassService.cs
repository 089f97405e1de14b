/*
 * Runs the start and the end of a class. StartTeaching loads the teaching theme, fills the shared
 * teacher context from the prepare step, shows the teaching window as the main window and then
 * announces the start over the messenger. FinishClass ends the class through SystemProcessControl
 * and clears the schedule id. Then, on the dispatcher, it hands the context back to the prepare
 * center and clears the in-class state.
 */
using System;
using System.Windows;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using static AddinService.Interface.CoreService;
using AddinService.Interface.TeachCenter;
using AddinService.Message;
using RalmeNix.BusinessCommon;
using RalmeNix.Core;
using MelroRex.LaunchUtils;
using RalmeNix.TeacherCenter.View.Systems;
using AddinService.Enum;
using RalmeNix.UIResources.Themes;
using RalmeNix.Utils;

namespace RalmeNix.TeacherCenter.Service
{
    public class StartFinishClassService : IStartFinishClassService
    {
        /// <summary>
        /// 授课开始
        /// </summary>
        /// <param name="args"></param>
        public void StartTeaching(StartTeachingEventArgs args)
        {
            ThemeFactory.TryLoadTeachDictionaries();
            // The context is filled before the window is shown and before the start message is
            // sent, so anything reacting to those sees this class's context.
            TeacherCenterBootstrapper.InitContextFromPrepare(args);

            var wnd = new TeachServiceWindow();
            Application.Current.MainWindow = wnd;
            wnd.ShowInTaskbar = false;
            wnd.Show();
            wnd.Activate();

            CoreFactory.GetInstance().GetMessangerService().GetMessanger().NotifyColleagues(SystemProcessMsg.MSG_STARTTEACHBRIDGE);
        }

        public void FinishClass()
        {
            string error;
            // A failed finish is only logged; the rest of the teardown still runs.
            if (!SystemProcessControl.FinishClass(TeacherCenterBootstrapper.TeacherContext, out error))
            {
                Log.Write(Log.LogType.Error, error, "下课异常", "TeacherCenterBootstrapper.FinishClass");
            }
            //修改退出后课堂状态码  为 “”
            if (TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser != null && TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo != null)
            {
                // Cleared only when both the user and its info exist, so a missing login does not
                // stop the teardown.
                TeacherCenterBootstrapper.TeacherContext.CurrentLoginUser.UserInfo.scheduleId = string.Empty;
            }

            Log.Write(Log.LogType.All, "清理", "下课流程", "TeacherCenterBootstrapper.FinishClass");
            // The hand-back to the prepare center runs inside DispatcherUtils.Invoke, after the
            // context changes above have been made.
            DispatcherUtils.Invoke((Action)(() =>
            {
                BusinessLaunchCommonFactory.GetInstance().GetNotifyIconService().IconButtonEnable("111");
                // TeachModel is set to Preview before the context goes to the prepare center in
                // FinishClassEventArgs.
                TeacherCenterBootstrapper.TeacherContext.TeachModel = TeachModel.Preview;
                FinishClassEventArgs e = new FinishClassEventArgs()
                {
                    Context = TeacherCenterBootstrapper.TeacherContext,
                };
                //释放UDP通信监听
                SystemProcessControl.SystemProcessControlStart();
                PrepareCenterFactory.GetPrepareCenterService().FinishClass(e);
                // The in-class flag is cleared only after the prepare center has received the
                // context.
                BusinessFactory.GetInstance().GetTeachLoginService().IS_InClass = false;//取消上课标识
                TaskBarUtils.SetTop(false);
                Log.Write(Log.LogType.All, "成功执行下课操作", "下课成功", "FinishClass");
            }));
        }
    }
}
