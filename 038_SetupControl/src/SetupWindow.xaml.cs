using System.Windows;
using Core;
using Setup.Control.View;
using Setup.Control.ViewModel;

namespace Setup
{
    /// <summary>
    /// The setup window: shows one panel at a time, from the path choice (Setup) to the install
    /// (Installation) to the end (InstallEnd), each when its predecessor's view model raises
    /// PanelChangeHandler. A panel's view model is made when it is shown, so the install's view
    /// model sees the path chosen.
    /// </summary>
    public partial class SetupWindow : Window
    {
        public SetupWindow()
        {
            InitializeComponent();
            ShowPanel(ControlPanel.Setup);
        }

        private void ShowPanel(ControlPanel panel)
        {
            PanelBaseViewModel viewModel;
            FrameworkElement view;
            switch (panel)
            {
                case ControlPanel.Installation:
                    viewModel = new InstallationProcessViewModel();
                    view = new InstallationProcessView();
                    break;
                case ControlPanel.InstallEnd:
                    viewModel = new InstallEndViewModel();
                    view = new InstallEndView();
                    break;
                default:
                    viewModel = new SetupViewModel();
                    view = new SetupView();
                    break;
            }
            viewModel.PanelChangeHandler += e => ShowPanel(e.Panel);
            view.DataContext = viewModel;
            Content = view;
            var installation = viewModel as InstallationProcessViewModel;
            if (installation != null)
            {
                installation.StartInstalla();
            }
        }
    }
}
