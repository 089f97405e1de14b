using System.ComponentModel;

namespace RalmeNix.BusinessCommon.Ribbon
{
    /// <summary>
    /// A ribbon radio button with a checked state, a group name and an order number.
    /// </summary>
    public class RadioButtonData : ControlData
    {
        private bool _isChecked;
        private string _groupName;
        private int _orderNumber;

        /// <summary>
        /// Initializes a new instance of the <see cref="RadioButtonData"/> class.
        /// </summary>
        /// <param name="key">The key for referencing the control.</param>
        public RadioButtonData(string key)
            : base(key)
        {
            // This sets the inherited ControlData.Key again, which the base constructor has
            // already assigned.
            Key = key;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RadioButtonData"/> class.
        /// </summary>
        /// <param name="key">The key for referencing the control.</param>
        /// <param name="textKey">The key for localization of the control's text.</param>
        public RadioButtonData(string key, string textKey)
            : base(key, textKey)
        {
            Key = key;
            // Goes through the setter, so a null textKey is ignored.
            TextKey = textKey;
        }

        /// <summary>
        /// 控件是否选中
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Nothing here unchecks other buttons with the same GroupName; any mutual
                // exclusion has to be handled by whatever binds to IsChecked.
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsChecked"));
                }
            }
        }

        /// <summary>
        /// 控件分组名
        /// </summary>
        public string GroupName
        {
            get { return _groupName; }
            set
            {
                if (_groupName != value)
                {
                    _groupName = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("GroupName"));
                }
            }
        }

        /// <summary>
        /// 控件顺序
        /// </summary>
        public int OrderNumber
        {
            get { return _orderNumber; }
            set
            {
                // Only a real change raises the notification.
                if (_orderNumber != value)
                {
                    _orderNumber = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("OrderNumber"));
                }
            }
        }
    }
}
