using System.Windows;
using System.Windows.Controls;

namespace TWPaperImport.Controls
{
    /// <summary>The About window: the add-in's name and version.</summary>
    public class AboutCtrl : UserControl
    {
        public AboutCtrl(string version)
        {
            var panel = new StackPanel { Margin = new Thickness(20) };
            panel.Children.Add(new TextBlock { Text = Resource.TwPaperImport_AddinName, FontSize = 18, Margin = new Thickness(0, 0, 0, 10) });
            panel.Children.Add(new TextBlock { Text = Resource.TwPaperImport_Version + version });
            panel.Children.Add(new TextBlock { Text = Resource.TwPaperImport_AboutTip, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 10, 0, 0) });
            Content = panel;
        }

        public void ShowDialog(double height, double width)
        {
            DialogWindow.Create(this, height, width, Resource.TwPaperImport_About).ShowDialog();
        }
    }
}
