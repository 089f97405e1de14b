using System.Windows.Automation.Peers;

namespace RalmeNix.CustomControls.Progress
{
    /// <summary>
    /// Adds nothing of its own; all behaviour comes from CircularProgressAnimation.
    /// </summary>
    public class ProgressRing : CircularProgressAnimation
    {
        public ProgressRing()
        {
        }
    }
}
