/*
 * Keeps the magnifier state: a ratio index starting at 2, a last-applied index, a frozen flag and
 * a flag telling whether the latest index change has been taken up.
 */
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.TeacherCenter.ViewModel.SubView
{
    /// <summary>
    /// 放大镜配置类
    /// </summary>
    public class MagnifyConfigViewModel: ViewModelBase 
    {
        //最近一次操作的放大倍数
        public int LastWorkedIndex { get; set; }

        private int _currentRatioIndex= 2;
        /// <summary>
        /// 当前放大倍数
        /// </summary>
        public int CurrentRatioIndex
        {
            get { return _currentRatioIndex; }
            set
            {
                if (_currentRatioIndex != value)
                {
                    _currentRatioIndex = value;
                    // Every new index clears the flag, so a reader of NewValueWorked sees the
                    // change as pending.
                    NewValueWorked = false;
                    RaisePropertyChanged("CurrentRatioIndex");
                }
            }
        }

        public double CurrentRatio
        {
            // Maps the index to a ratio in steps of 0.5: index 1 gives 1.0, the starting index 2
            // gives 1.5 and index 9 gives 5.0. The setter discards values.
            get { return (0.5 * _currentRatioIndex) + 0.5; }
            set
            {
            }
        }

        /// <summary>
        /// 是否冻结状态
        /// </summary>
        public bool IsFrozen { get; set; }

        //放大镜内部影响判定变量
        public bool NewValueWorked { get; set; }
    }
}
