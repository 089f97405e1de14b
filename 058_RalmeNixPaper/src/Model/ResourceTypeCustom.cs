/*
 * Holds one selectable type entry for WPF binding. It carries a display name, a type name and id,
 * a total count, a selected count, and checked, enabled and visibility flags. Setters store the
 * value and announce it through the inherited RaisePropertyChanged so that bound controls refresh.
 */
using RalmeNix.LaunchMVVM.Model;
using System.Windows;

namespace RalmeNix.Paper.Model
{
    /// <summary>
    /// 源数据类型
    /// </summary>
    public class ResourceTypeCustom : ModelBase
    {
        private string _displayTypeName;
        private string _typeName;
        private string _typeId;
        private int _typeNumber = 0;
        private bool _isChecked;
        /// <summary>
        /// New entries start enabled, and stay usable in a view binding IsEnabled until it is set
        /// false.
        /// </summary>
        private bool _isEnabled = true;
        private int _num;
        /// <summary>
        /// When unset, this holds Visibility.Visible, the enum's zero value, so new entries are
        /// shown until set to Hidden or Collapsed.
        /// </summary>
        private Visibility _isVisibility;
        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisplayTypeName
        {
            get { return _displayTypeName; }
            set
            {
                // The guard stops reassigning the same text from raising PropertyChanged. String
                // != compares contents, so an equal but separate instance counts as unchanged, and
                // so does null to null.
                if (_displayTypeName != value)
                {
                    _displayTypeName = value;
                    // The name passed must match the property name exactly, or bindings on this
                    // property will not refresh.
                    this.RaisePropertyChanged("DisplayTypeName");
                }
            }
        }
        /// <summary>
        /// 名称
        /// </summary>
        public string TypeName
        {
            get { return _typeName; }
            set
            {
                if (_typeName != value)
                {
                    _typeName = value;
                    this.RaisePropertyChanged("TypeName");
                }
            }
        }
        /// <summary>
        /// id
        /// </summary>
        public string TypeId
        {
            get { return _typeId; }
            set
            {
                if (_typeId != value)
                {
                    _typeId = value;
                    this.RaisePropertyChanged("TypeId");
                }
            }
        }
        /// <summary>
        /// 总数
        /// </summary>
        public int TypeNumber
        {
            get { return _typeNumber; }
            set
            {
                if (_typeNumber != value)
                {
                    // Nothing in this class keeps Num at or below TypeNumber, or ties either count
                    // to IsChecked; callers maintain any such relation.
                    _typeNumber = value;
                    this.RaisePropertyChanged("TypeNumber");
                }
            }
        }
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    this.RaisePropertyChanged("IsChecked");
                }
            }
        }
        /// <summary>
        /// 选中数量
        /// </summary>
        public int Num
        {
            get { return _num; }
            set
            {
                // Unlike the other setters, this one raises PropertyChanged on every assignment.
                // Setting 3 when the value is already 3 still notifies bindings.
                _num = value;
                this.RaisePropertyChanged("Num");
            }
        }
        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                if (_isEnabled != value)
                {
                    _isEnabled = value;
                    this.RaisePropertyChanged("IsEnabled");
                }
            }
        }
        /// <summary>
        /// 是否显示
        /// </summary>
        public Visibility IsVisibility
        {
            get { return _isVisibility; }
            set
            {
                if (_isVisibility != value)
                {
                    _isVisibility = value;
                    this.RaisePropertyChanged("IsVisibility");
                }
            }
        }
        /// <summary>
        /// OrderType
        /// </summary>
        public bool OrderType { get; set; }
    }
}
