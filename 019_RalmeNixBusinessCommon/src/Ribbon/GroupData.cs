using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalmeNix.BusinessCommon.Ribbon
{
    /// <summary>
    /// A ribbon group whose children are held in ControlDataCollection.
    /// </summary>
    public class GroupData : ControlData
    {
        private ObservableCollection<ControlData> _controlDataCollection;

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupData"/> class.
        /// </summary>
        /// <param name="key">The key for referencing the control.</param>
        public GroupData(string key)
            : base(key)
        {
            // This assigns the Key declared in this class, which is separate from the base Key
            // that the base constructor already set.
            Key = key;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupData"/> class.
        /// </summary>
        /// <param name="key">The key for referencing the control.</param>
        /// <param name="textKey">The key for localization of the control's text.</param>
        public GroupData(string key, string textKey) : base(key, textKey)
        {
            Key = key;
            TextKey = textKey;
        }

        /// <summary>
        /// 控件唯一键
        /// </summary>
        public string Key { get; set; }

        
        /// <summary>
        /// Gets the collection of children, which are represented by <see cref="ControlData"/> objects.
        /// </summary>
        /// <value>The child collection.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ObservableCollection<ControlData> ControlDataCollection
        {
            // The collection is created on first read, so this getter never returns null unless
            // null was assigned through the setter.
            get { return _controlDataCollection ?? (_controlDataCollection = new ObservableCollection<ControlData>()); }
            set
            {
                // Replacing the collection raises a property notification; changes inside the
                // collection are reported by ObservableCollection itself.
                _controlDataCollection = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ControlDataCollection"));
            }
        }
    }
}
