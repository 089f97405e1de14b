using System;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace TWPaperImport.Controls
{
    /// <summary>
    /// A "working" window: ShowDialog shows it while BackgroundAction runs on a worker thread and
    /// closes it when the action ends; an exception of the action is thrown on to the caller.
    /// </summary>
    public class BackgroundCtrl : UserControl
    {
        public BackgroundCtrl()
        {
            var panel = new StackPanel { Margin = new Thickness(20), VerticalAlignment = VerticalAlignment.Center };
            panel.Children.Add(new TextBlock { Text = Resource.TwPaperImport_Processing, Margin = new Thickness(0, 0, 0, 10) });
            panel.Children.Add(new ProgressBar { IsIndeterminate = true, Height = 16 });
            Content = panel;
        }

        public Action BackgroundAction { get; set; }

        public void ShowDialog(double height, double width)
        {
            var window = DialogWindow.Create(this, height, width, Resource.TwPaperImport_AddinName);
            Exception error = null;
            window.Loaded += (sender, e) => Task.Run(() =>
            {
                try
                {
                    if (BackgroundAction != null)
                        BackgroundAction();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            }).ContinueWith(t => window.Dispatcher.Invoke(window.Close));
            window.ShowDialog();
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }
    }
}
