using System.Windows;

namespace TWPaperImport.Controls
{
    /// <summary>The small fixed-size window the add-in's controls are shown in, centred on the screen.</summary>
    internal static class DialogWindow
    {
        internal static Window Create(object content, double height, double width, string title)
        {
            return new Window
            {
                Content = content,
                Height = height,
                Width = width,
                WindowStyle = WindowStyle.SingleBorderWindow,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Title = title,
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
        }
    }
}
