/*
 * Teacher variant that hands its XAML pickers, labels, panels and number box to TimerControlBase,
 * which does all event wiring and value syncing.
 */
using RalmeNix.CommonUIControl.ReleaseControl.ControlBase;

namespace RalmeNix.CommonUIControl.ReleaseControl.Controls
{
    /// <summary>
    /// TimeControlForTeacher.xaml 的交互逻辑
    /// </summary>
    public partial class TimeControlForTeacher
    {
        public TimeControlForTeacher()
        {
            InitializeComponent();
            InitCtr();
        }

        /// <summary>
        /// The base class's Loaded handler skips fields left null here, so each element must be
        /// assigned before the control loads.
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
        }
    }
}
