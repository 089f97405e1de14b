using System.Windows.Automation.Peers;
using RalmeNix.UIResources.Controls;

namespace RalmeNix.CustomControls.Progress
{
    /// <summary>
    /// Adds nothing of its own; all behaviour comes from AiProgressRing.
    /// </summary>
    public class ProgressRing : AiProgressRing
    {
        public ProgressRing()
        {
        }
    }
}
