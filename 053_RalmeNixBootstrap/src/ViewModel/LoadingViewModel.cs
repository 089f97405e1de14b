using System.Windows;
using AddinService.EventArgs.BusinessCommon.RunTimeProcessPart;
using RalmeNix.BusinessCommon;
using RalmeNix.LaunchMVVM.ViewModel;
using MelroRex.LaunchUtils;

namespace RalmeNix.Bootstrap.ViewModel
{
    /// <summary>
    /// The loading window's view model: runs the launch chain's loading stage (add-ins, server and
    /// proxy settings, environment, business and database parts) off the UI thread, shows each
    /// part's tip and progress, then opens the login window in its place.
    /// </summary>
    public class LoadingViewModel : ViewModelBase
    {
        private string _tip;
        /// <summary>
        /// 加载提示
        /// </summary>
        public string Tip
        {
            get { return _tip; }
            set { UpdateProper(ref _tip, value, "Tip"); }
        }

        private int _progress;
        /// <summary>
        /// 加载进度(0-100)
        /// </summary>
        public int Progress
        {
            get { return _progress; }
            set { UpdateProper(ref _progress, value, "Progress"); }
        }

        /// <summary>
        /// 开始加载
        /// </summary>
        public void LoadingProcessStart()
        {
            LauchProcessControl.LoadingTipChanged += LoadingTipChanged;
            bool isSuccess = false;
            string errorMessage = null;
            AsyncInvokeUtils.Invoke(() =>
            {
                isSuccess = LauchProcessControl.LoadingSystem(Bootstrapper.DefaultContext, out errorMessage);
            }, ex => DispatcherInvoke(() =>
            {
                LauchProcessControl.LoadingTipChanged -= LoadingTipChanged;
                if (ex != null || !isSuccess)
                {
                    Log.Write(Log.LogType.Error, ex != null ? ex.ToString() : errorMessage, "LoadingViewModel.LoadingProcessStart");
                    MessageBox.Show(Language.LanguageFactory.LanguageKeys.Bootstrap_SystemError);
                    Application.Current.Shutdown();
                    return;
                }
                // The login window takes the loading window's place as the main window, the one the
                // login hands to the prepare center.
                var loadingWindow = Application.Current.MainWindow;
                var login = new Login();
                Application.Current.MainWindow = login;
                login.Show();
                if (loadingWindow != null)
                {
                    loadingWindow.Close();
                }
            }));
        }

        private void LoadingTipChanged(LoadingTipChangedArgs args)
        {
            Tip = args.Tip;
            Progress = args.Progress;
        }
    }
}
