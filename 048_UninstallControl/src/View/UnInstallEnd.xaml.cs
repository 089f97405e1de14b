/*
 * Code-behind for the final uninstall screen, whose button ends the application.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Core;
using Core.Model;
using Uninstall.Control.ViewModel;

namespace Uninstall.Control.View
{
    /// <summary>
    /// UnInstallEnd.xaml 的交互逻辑
    /// </summary>
    public partial class UnInstallEnd
    {
        public UnInstallEnd()
        {
            InitializeComponent();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Ends the whole process with the current exit code, not just this window.
            Environment.Exit(Environment.ExitCode);
        }
    }
}
