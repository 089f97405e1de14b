/*
 * Keeps the machine awake for the length of a class. On start it disables the screen saver and
 * asks Win32Support to prevent sleep; on finish it turns both back on. Either side catches any
 * exception, logs it, puts a fixed message in the error output and returns false. Both run at
 * Normal priority in every teach model.
 */
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using AddinService.Interface.Context;
using AddinService.Interface.Runtime;
using AddinService.Model.SystemConfig;
using RalmeNix.BusinessCommon.PropcessControl.ClassBase;
using MelroRex.LaunchUtils;

namespace RalmeNix.BusinessCommon.RunTimeProcessPart
{
    class OSPart : PartBase, IStartTeachingPart, IFinishClassPart
    {
        #region "StartTeaching"
        public AddinService.Enum.JobsPriority StartTeachingPriority
        {
            get { return AddinService.Enum.JobsPriority.Normal; }
            set { }
        }

        public bool PartStartTeaching(StartTeachingEventArgs args, out AddinService.Model.Runtime.RuntimeErrorInfo error)
        {
            error = new AddinService.Model.Runtime.RuntimeErrorInfo();
            try
            {
                // Both calls share one try block, so if DisableScrSaver throws, PreventSleep is
                // never reached.
                Win32Support.DisableScrSaver();
                Win32Support.PreventSleep(true);
            }
            catch (System.Exception ex)
            {
                Log.Write(Log.LogType.Error, ex, "禁用屏幕保护和电源休眠失败", "FrameMain.Show");
                error.ErrorMessage = "禁用屏幕保护和电源休眠失败";
                return false;
            }

            return true;
        }      
        #endregion
        public AddinService.Enum.JobsPriority FinishClassPriority
        {
            get { return AddinService.Enum.JobsPriority.Normal; }
            set { }
        }

        public bool PartFinishClass(IContext context, out string errorMessage)
        {
            try
            {
                // RestoreSleep is the counterpart of PreventSleep(true) at start. If
                // EnableScrSaver throws, sleep settings are left as they were.
                Win32Support.EnableScrSaver();
                Win32Support.RestoreSleep();
            }
            catch (System.Exception e)
            {
                Log.Write(Log.LogType.Error, e, "恢复屏幕保护和休眠出错", "FinishClass");
                errorMessage = "恢复屏幕保护和休眠出错";
                return false;
            }
            errorMessage = string.Empty;
            return true;
        }
    }
}
