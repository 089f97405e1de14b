/*
 * Installs global handlers for unhandled exceptions raised on WinForms threads, the WPF dispatcher
 * and the AppDomain. Each handler logs the error, optionally mails an HTML report, and in fatal
 * cases shows a message and restarts the application. PartInit must run after a WPF Application
 * exists, because it reads Application.Current. Dispatcher errors that match known stack-trace
 * text or COM error codes are absorbed with at most a log entry and a message box. Other
 * dispatcher errors are logged, reported and marked handled, so the app keeps running. SendEmail
 * chooses between mailing and logging based on a configuration string.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using RalmeNix.BusinessCommon;
using RalmeNix.BusinessCommon.ConstValue;
using RalmeNix.BusinessCommon.ServerConfig;
using RalmeNix.Bootstrap.Language;
using MelroRex.LaunchUtils;

namespace RalmeNix.Bootstrap.Manager
{
    /// <summary>
    /// The handlers are instance methods attached to static events, so PartInit's instance stays
    /// reachable through those events.
    /// </summary>
    public class ExceptionManager
    {
        #region 方法

        /// <summary>
        /// 启动异常管理
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public bool PartInit(out string errorMessage)
        {
            Log.Write(Log.LogType.Info, "开始启动异常管理类");
            errorMessage = string.Empty;
            try
            {
                // CatchException routes WinForms UI-thread exceptions to ThreadException. If a
                // WinForms window already exists, this call throws, and the catch below turns that
                // into a false result.
                System.Windows.Forms.Application.SetUnhandledExceptionMode(System.Windows.Forms.UnhandledExceptionMode.CatchException);
                System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                // If no WPF Application has been created yet, Current is null and this line
                // throws. PartInit then returns false with the message filled in, and the
                // AppDomain handler below is never attached.
                System.Windows.Application.Current.DispatcherUnhandledException += new DispatcherUnhandledExceptionEventHandler(Current_DispatcherUnhandledException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            }
            catch (Exception ex)
            {
                // Concatenating the exception includes its full ToString text: type, message and
                // stack trace.
                errorMessage += "无法启动异常管理, 异常消息: " + ex;
                return false;
            }
            return true;
        }


        /// <summary>
        /// Application_ThreadException
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            // On success the exception is only logged and the application continues. Reporting and
            // restarting happen only if logging itself throws.
            try
            {
                Log.Write(Log.LogType.Error, e, "Application_ThreadException", "ApplicationHelper.Application_ThreadException");
            }
            catch (Exception ex)
            {
                SendEmail(GetMailExceptionTitle(), GetMailContent(ex));
                MessageBox.Show(LanguageFactory.LanguageKeys.Bootstrap_SystemError);
                ProcessUtils.ReStart(System.Windows.Application.Current);
            }
        }

        /// <summary>
        /// CurrentDomain_UnhandledException
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Log.Write(Log.LogType.Error, e, "未处理的异常信息", "ApplicationHelper.CurrentDomain_UnhandledException");
                // A mini dump is written before the report, so it captures the process state
                // closest to the failure.
                DumpUtils.CreateMiniDump(System.Windows.Application.Current);
                // ExceptionObject is typed as object and need not be an Exception. In that case no
                // report is sent, but the message box and restart still happen.
                if (e.ExceptionObject is Exception)
                {
                    SendEmail(GetMailExceptionTitle(), GetMailContent(e.ExceptionObject as Exception));
                }
                MessageBox.Show(LanguageFactory.LanguageKeys.Bootstrap_SystemError);
                ProcessUtils.ReStart(System.Windows.Application.Current);
            }
            catch (Exception ex)
            {
                SendEmail(GetMailExceptionTitle(), GetMailContent(ex));
                MessageBox.Show(LanguageFactory.LanguageKeys.Bootstrap_SystemError);
                ProcessUtils.ReStart(System.Windows.Application.Current);
            }
        }

        /// <summary>
        /// Current_DispatcherUnhandledException
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Current_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // Branches are tested in order, and the first match sets Handled and returns, so these
            // errors skip the generic report below. IndexOf must be greater than 0, so a trace
            // that begins with the searched text does not count as a match.
            if (e.Exception.StackTrace.IndexOf("AddLogicalChild") > 0)
            {
                SendEmail(GetMailExceptionTitle(), GetMailContent(e.Exception));
                e.Handled = true;
                return;
            }
            else if (e.Exception.Message == "The image has corrupted metadata header." || e.Exception.StackTrace.IndexOf("BitmapFrameDecode.get_ColorContexts") > 0)
            {
                Log.Write(Log.LogType.Error, e.ToString(), e.Exception.Message + "该图片文件已损坏，请替换 ！", "ApplicationHelper.Current_DispatcherUnhandledException");
                e.Handled = true;
                return;
            }
            else if (e.Exception.StackTrace.IndexOf("TextEditor.IsBadSplitPosition") > 0 || e.Exception.StackTrace.IndexOf("TextPointer.InitializeOffset") > 0)
            {
                e.Handled = true;
                return;
            }
            else if (e.Exception.StackTrace.IndexOf("StylusLogic.PromoteMainToTouch") > 0)
            {
                Log.Write(Log.LogType.Error, e.ToString(), e.Exception.Message + "不兼容的触摸设备，请将.netFrameWork升级为4.0及以上版本", "ApplicationHelper.Current_DispatcherUnhandledException");
                MessageBox.Show("您的主机有不兼容的触摸设备，解决方法：请将.netFrameWork升级为4.0及以上版本 ！", "System Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                e.Handled = true;
                return;
            }
            else if (e.Exception is System.Runtime.InteropServices.COMException && ((System.Runtime.InteropServices.COMException)e.Exception).ErrorCode == -2147221040)
            {
                Log.Write(Log.LogType.Error, e.ToString(), e.Exception.Message + "您的剪切板被锁定，无法使用。", "ApplicationHelper.Current_DispatcherUnhandledException");
                MessageBox.Show("您的剪切板被锁定，无法使用。", "剪切失败", MessageBoxButton.OK, MessageBoxImage.Warning);
                e.Handled = true;
                return;
            }
            else if (e.Exception is System.Runtime.InteropServices.COMException && ((System.Runtime.InteropServices.COMException)e.Exception).ErrorCode == -2147221404)
            {
                Log.Write(Log.LogType.Error, e.ToString(), e.Exception.Message + "您复制数据异常，无法使用。", "ApplicationHelper.Current_DispatcherUnhandledException");
                MessageBox.Show("复制数据异常，无法使用。", "粘贴失败", MessageBoxButton.OK, MessageBoxImage.Warning);
                e.Handled = true;
                return;
            }

            try
            {
                if (e.Exception.InnerException != null)
                {
                    // The inner exception's trace is preferred. When that trace is null or empty,
                    // the outer one is used instead. The mail body here is the event args
                    // concatenated with that trace, not GetMailContent's report.
                    var currentMsg = string.IsNullOrEmpty(e.Exception.InnerException.StackTrace) ? e.Exception.StackTrace : e.Exception.InnerException.StackTrace;
                    Log.Write(Log.LogType.Error, e.ToString(), currentMsg, "ApplicationHelper.Current_DispatcherUnhandledException");
                    SendEmail(GetMailExceptionTitle(), e + currentMsg);
                }
                else
                {
                    Log.Write(Log.LogType.Error, e.ToString(), e.Exception.StackTrace, "ApplicationHelper.Current_DispatcherUnhandledException");
                    SendEmail(GetMailExceptionTitle(), GetMailContent(e.Exception));
                }
                // Handled is set after the message box, so the dispatcher keeps running instead of
                // terminating the application.
                MessageBox.Show(e.Exception.Message, "System Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                e.Handled = true;
            }
            catch
            {
                // If logging or reporting throws, the fallback shows the generic localized message
                // and restarts.
                MessageBox.Show(LanguageFactory.LanguageKeys.Bootstrap_SystemError);
                ProcessUtils.ReStart(System.Windows.Application.Current);
                e.Handled = true;
            }
        }

        /// <summary>
        /// 发送邮件
        /// </summary>
        /// <param name="subject"></param>
        /// <param name="msg"></param>
        public static void SendEmail(String subject, String msg)
        {
            // Exceptions from MailHelper.Send are not caught here and propagate to the calling
            // handler. In the non-mail branch, any logging failure is swallowed.
            if (GetIsSendExceptionEmail())
            {
                MailHelper.Send(subject, msg);
            }
            else
            {
                try
                {
                    Log.Write(Log.LogType.Error, msg, subject, "");
                }
                catch { }
            }
        }

        /// <summary>
        /// 获取邮件异常标题
        /// </summary>
        /// <returns></returns>
        public string GetMailExceptionTitle()
        {
            try
            {
                var orgName = string.Empty;
                // Any failure along this chain, such as a context manager that is not yet set up,
                // falls through to the catch and its fixed title. With no logged-in user, the
                // brackets are empty.
                var userAccount = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.CurrentLoginUser;
                if (userAccount != null && userAccount.UserInfo != null)
                {
                    orgName = userAccount.UserInfo.userName;
                }
                return "PC客户端异常来了 (╰_╯)# " + "[" + orgName + "] ";
            }
            catch (Exception)
            {
                return "PC客户端异常来了~~~";
            }
        }

        /// <summary>
        /// 获取邮件内容
        /// </summary>
        /// <param name="ex"></param>
        /// <returns></returns>
        public string GetMailContent(Exception ex)
        {
            // Builds an HTML body separated by <br/>. The three try blocks let one group of
            // details fail, appending only its error message, while the rest still gets written.
            // The ex argument must not be null, because GetExceptionMessage reads its
            // InnerException.
            String msg = "";
            try
            {
                msg += "[机器名  " + Environment.MachineName + "]  <br/>";
                msg += "[用户名  " + Environment.UserName + "]  <br/>";
                msg += "[处理器数量   " + Environment.ProcessorCount + "]  <br/>";
                msg += "[公共语言运行时版本(CLR)  " + Environment.Version + "]  <br/>";
            }
            catch (Exception ex1)
            {
                msg += ex1.Message;
            }
            try
            {
                var userAccount = string.Empty;
                var _userAccount = BusinessLaunchCommonFactory.GetInstance().GetContextManager().GetCurrentContext.CurrentLoginUser;
                if (_userAccount != null && _userAccount.UserInfo != null)
                {
                    userAccount = _userAccount.UserInfo.userAccount;
                }
                msg += "<br/>[客户端ip    " + ServerUriService.IP + "]  <br/>";
                msg += "[客户端版本   " + App.VERSION + "]  <br/>";
                msg += "[客户端mac   " + ServerUriService.MAC + "]  <br/>";
                msg += "[登录账号    " + userAccount + "] <br/>";
                msg += "[服务器地址  " + ServerUriService.ConfigPortalUrl + "] <br/>";

            }
            catch (Exception ex2)
            {
                msg += ex2.Message;
            }
            try
            {
                msg += "[Http上传地址" + ServerUriService.HttpUploadPath + "] <br/>";
                msg += "[软件安装路径" + SystemConstValue.CURRENT_PATH + "] <br/><br/>";
                msg += "[操作系统版本" + WindowsVersion.GetWindowsVersionStr() + " ] <br/><br/>";
            }
            catch (Exception ex3)
            {
                msg += ex3.Message;
            }
            msg += "<br/>[=========当前异常正文开始===========================================================================   <br/><br/>";
            // The nested exception chain goes between the two marker lines.
            msg += GetExceptionMessage(ex);
            msg += "<br/>[=========客户端异常日志正文开始========================================================================   <br/><br/>";
            msg += "<br/><br/>";

            msg += "<br/><br/>";
            msg += "         __@  <br/>";
            msg += "o。   _`\\<,_  <br/>";
            msg += "  ...(*)/ (*) <br/>";



            return msg;
        }

        /// <summary>
        /// 获取 日志异常记录
        /// </summary>
        /// <returns></returns>
        public static string GetErrLog()
        {
            // Reads the error log for the current day, named by the date in yyyyMMdd form under
            // CURRENT_PATH plus \log\Err. It returns "无" when that file does not exist.
            var errLogContent = string.Empty;
            string fileFolder = SystemConstValue.CURRENT_PATH + @"\log\Err";
            string fileName = @"\" + DateTime.Now.ToString("yyyyMMdd") + ".log";
            if (!System.IO.File.Exists(fileFolder + fileName))
            {
                return "无";
            }
            try
            {
                using (System.IO.TextReader reader = new System.IO.StreamReader(fileFolder + fileName))
                {
                    errLogContent = reader.ReadToEnd();
                    reader.Close();
                }
            }
            catch
            {
                // errLogContent is assigned only after ReadToEnd succeeds, so a read failure
                // returns an empty string.
                return errLogContent;
            }
            return errLogContent;
        }

        /// <summary>
        /// 是否发送异常邮件
        /// </summary>
        /// <returns></returns>
        private static bool GetIsSendExceptionEmail()
        {
            try
            {
                // Any value other than "false", compared case-insensitively, enables mailing. For
                // example, "False" disables it, while "no" or "" enables it. A null value throws
                // in ToLower and is treated as false.
                if (SystemConstValue.IsSendExceptionEmail.ToLower() != "false")
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Recurses into the inner exception first, so the innermost cause appears at the top. If A
        /// wraps B, which wraps C, the output lists C, then B, then A, each section ending with
        /// &lt;hr/&gt;.
        /// </summary>
        private static string GetExceptionMessage(Exception ex)
        {
            string msg = string.Empty;
            if (ex.InnerException != null)
            {
                msg += GetExceptionMessage(ex.InnerException);
            }
            msg += "<br/>异常消息：" + ex.Message;
            msg += "<br/>异常类型：" + ex.GetType();
            msg += "<br/>异常来源：" + ex.Source;
            msg += "<br/>异常堆栈信息：" + ex.StackTrace;
            msg += "<hr/>";
            return msg;
        }

        #endregion


        /// <summary>
        /// Does nothing; the event handlers attached in PartInit remain registered.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
