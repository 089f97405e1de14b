/*
 * Code-behind for the progress screen. It starts the uninstall as soon as the view is loaded,
 * provided its DataContext is the progress view model.
 */
using System.Security.Policy;
using Uninstall.Control.Msg;
using Uninstall.Control.ViewModel;

namespace Uninstall.Control.View
{
    /// <summary>
    /// UnInstallationProcess.xaml 的交互逻辑
    /// </summary>
    public partial class UnInstallationProcess
    {
        public UnInstallationProcess()
        {
            InitializeComponent();
            Loaded += UnInstallationProcess_Loaded;
        }

        void UnInstallationProcess_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // If the DataContext is any other type, or none is set, no uninstall starts.
            if (this.DataContext is UnInstallProcessViewModel)
            {
                 (this.DataContext as UnInstallProcessViewModel).StartUnInstalla();
            }
        }
    }
}
