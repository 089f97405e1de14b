using System.Windows;
using Core;
using Uninstall.Control.View;
using Uninstall.Control.ViewModel;

namespace Uninstall
{
    /// <summary>
    /// The uninstall window: shows one panel at a time, from the confirmation (UnInstallIndex) to
    /// the removal (UnInstallProcess) to the end (UnInstallEnd), each when its predecessor's view
    /// model raises PanelChangeHandler.
    /// </summary>
    public partial class UninstallWindow : Window
    {
        public UninstallWindow()
        {
            InitializeComponent();
            ShowPanel(ControlPanel.UnInstallIndex);
        }

        private void ShowPanel(ControlPanel panel)
        {
            PanelBaseViewModel viewModel;
            FrameworkElement view;
            switch (panel)
            {
                case ControlPanel.UnInstallProcess:
                    viewModel = new UnInstallProcessViewModel();
                    view = new UnInstallationProcess();
                    break;
                case ControlPanel.UnInstallEnd:
                    viewModel = new UnInstallEndViewModel();
                    view = new UnInstallEnd();
                    break;
                default:
                    viewModel = new UnInstallIndexViewModel();
                    view = new UnInstallIndex();
                    break;
            }
            viewModel.PanelChangeHandler += e => ShowPanel(e.Panel);
            // Set before the view is loaded: UnInstallationProcess starts the removal on Loaded
            // from its DataContext.
            view.DataContext = viewModel;
            Content = view;
        }
    }
}
