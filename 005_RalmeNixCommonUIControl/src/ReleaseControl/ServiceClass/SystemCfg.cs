/*
 * Holds the switches that decide which release options are available. Each property keeps a
 * private field and raises a change notification on every set, even when the value does not
 * change, so bindings can follow it. NormalGetClassInfo reads AllowGroup to choose between a
 * single whole-class group and one entry per group.
 */
using AddinService.Interface.Context;
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.CommonUIControl.ReleaseControl.ServiceClass
{
    /// <summary>
    /// 系统配置信息
    /// </summary>
    public class SystemCfg : ModelBase
    {
        /// <summary>
        /// Every field starts false, so each option is off until it is set.
        /// </summary>
        private bool _errQueCollectNowEnable;
        private bool _allowRankEnable;
        private bool _allowRepeatSumbitEnable;
        private bool _releaseTimeEnable;
        private bool _allowGroup;
        private bool _finishedTimeEnable;
        private bool _limitMinEnable;
        private bool _isLayeredSetEnable;
        /// <summary>
        /// 允许学生排名是否可用
        /// </summary>
        public bool AllowRankEnable
        {
            get { return _allowRankEnable; }
            set
            {
                _allowRankEnable = value;
                // The notification names are string literals and must match the property names
                // exactly, or bindings will not refresh.
                RaisePropertyChanged("AllowRankEnable");
            }
        }
        /// <summary>
        /// 允许学生重复提交是否可用
        /// </summary>
        public bool AllowRepeatSumbitEnable
        {
            get { return _allowRepeatSumbitEnable; }
            set
            {
                _allowRepeatSumbitEnable = value;
                RaisePropertyChanged("AllowRepeatSumbitEnable");
            }
        }
        /// <summary>
        /// 发布时间是否可用
        /// </summary>
        public bool ReleaseTimeEnable
        {
            get { return _releaseTimeEnable; }
            set
            {
                _releaseTimeEnable = value;
                RaisePropertyChanged("ReleaseTimeEnable");
            }
        }
        /// <summary>
        /// 是否分组
        /// </summary>
        public bool AllowGroup
        {
            // False makes NormalGetClassInfo put all students into a single whole-class group,
            // even when the server sends groups.
            get { return _allowGroup; }
            set
            {
                _allowGroup = value;
                RaisePropertyChanged("AllowGroup");
            }
        }
        /// <summary>
        /// 截止时间是否可用
        /// </summary>
        public bool FinishedTimeEnable
        {
            get { return _finishedTimeEnable; }
            set
            {
                _finishedTimeEnable = value;
                RaisePropertyChanged("FinishedTimeEnable");
            }
        }
        /// <summary>
        /// 限定时间是否可用
        /// </summary>
        public bool LimitMinEnable
        {
            get { return _limitMinEnable; }
            set
            {
                _limitMinEnable = value;
                RaisePropertyChanged("LimitMinEnable");
            }
        }
        /// <summary>
        /// 是否立即收集错题(收集错题按钮可用性)
        /// </summary>
        public bool ErrQueCollectNowEnable
        {
            get { return _errQueCollectNowEnable; }
            set
            {
                _errQueCollectNowEnable = value;
                RaisePropertyChanged("ErrQueCollectNowEnable");
            }
        }

        /// <summary>
        /// The only switch here with no same-named flag on ReleaseClass.
        /// </summary>
        public bool IsLayeredSetEnable
        {
            get { return _isLayeredSetEnable; }
            set
            {
                // Like the others, it notifies on every set.
                _isLayeredSetEnable = value;
                RaisePropertyChanged("IsLayeredSetEnable");
            }
        }
    }
}
