using System.ComponentModel;

namespace RalmeNix.BusinessCommon.Ribbon
{
    /// <summary>
    /// A ribbon gallery whose drop-down open state can be driven from data.
    /// </summary>
    public class RibbonGalleryData : ControlData
    {
        private bool _isDropDownOpen;

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonGalleryData"/> class.
        /// </summary>
        /// <param name="key">The key for referencing the control.</param>
        public RibbonGalleryData(string key)
            : base(key)
        {
            // This assigns the Key declared in this class, separate from the base Key.
            Key = key;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonGalleryData"/> class.
        /// </summary>
        /// <param name="key">The key for referencing the control.</param>
        /// <param name="textKey">The key for localization of the control's text.</param>
        public RibbonGalleryData(string key, string textKey)
            : base(key, textKey)
        {
            Key = key;
            TextKey = textKey;
        }

        /// <summary>
        /// 控件关键字
        /// </summary>
        public string Key { get; set; }

 

        /// <summary>
        /// 控件展开或关闭
        /// </summary>
        public bool IsDropDownOpen
        {
            get { return _isDropDownOpen; }
            set
            {
                // Raises on every assignment, so setting false while already closed still notifies
                // the binding.
                _isDropDownOpen = value;
                OnPropertyChanged(new PropertyChangedEventArgs("IsDropDownOpen"));
            }
        }
    }
}
