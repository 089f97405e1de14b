using System.Windows.Controls;

namespace RalmeNix.CustomControls.Progress
{
    /// <summary>
    /// A thin running line over a view while it loads: a stock progress bar that keeps moving
    /// without a value.
    /// </summary>
    public class ProgressLine : ProgressBar
    {
        public ProgressLine()
        {
            IsIndeterminate = true;
            Height = 3;
            BorderThickness = new System.Windows.Thickness(0);
        }
    }
}
