/*
 * Hands this control's XAML pickers, labels, panels and number box to the protected fields of
 * TimerControlBase, which wires their events on Loaded and drives their values and visibility.
 */
using RalmeNix.CommonUIControl.ReleaseControl.ControlBase;

namespace RalmeNix.CommonUIControl.ReleaseControl.Controls
{
    /// <summary>
    /// TimeControl.xaml 的交互逻辑
    /// </summary>
    public partial class TimeControl
    { 
        public TimeControl()
        {
            InitializeComponent();
            InitCtr();
        }

        /// <summary>
        /// Runs after InitializeComponent, so the named elements exist, and before Loaded, when the
        /// base class hooks events on whichever fields are set.
        /// </summary>
        private void InitCtr()
        {
            _pubdTimeTxt = PubdTimeTxt;
            _finishedTimeTxt = FinishedTimeTxt;
            _timePanel = TimePanel;
            _limitMinPanel = LimitMinPanel;
            _limitMinCtr = LimitMinCtr;
            _pubTimeCtr = PubTimeCtr;
            _finishedTimeCtr = FinishedTimeCtr;
            _limitMinCtr = LimitMinCtr;
        }
    }
}
