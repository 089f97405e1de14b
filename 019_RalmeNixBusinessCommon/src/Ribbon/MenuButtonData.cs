using System.Collections.ObjectModel;
using System.ComponentModel;

namespace RalmeNix.BusinessCommon.Ribbon
{
    /// <summary>
    /// Contains information about a Ribbon control.
    /// </summary>
    public class MenuButtonData : ControlData
    {
        /// <summary>
        /// This is fixed at construction and cannot be changed later.
        /// </summary>
        private readonly bool _isApplicationMenu;
        private bool _isVerticallyResizable;
        private bool _isHorizontallyResizable;
        private ObservableCollection<ControlData> _controlDataCollection;
        /// <summary>
        /// This is a bool, separate from the Visibility-typed IsVisible in ControlData, which it
        /// hides.
        /// </summary>
        private bool _isVisible;

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuButtonData"/> class.
        /// </summary>
        /// <param name="key">The key for referencing the control.</param>
        /// <param name="isApplicationMenu">If set to <c>true</c> [is application menu].</param>
        public MenuButtonData(string key, bool isApplicationMenu) : base(key)
        {
            _isApplicationMenu = isApplicationMenu;
            Key = key;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuButtonData"/> class.
        /// </summary>
        /// <param name="key">The key for referencing the control.</param>
        /// <param name="textKey">The key for localization of the control's text.</param>
        /// <param name="isApplicationMenu">If set to <c>true</c> [is application menu].</param>
        public MenuButtonData(string key, string textKey, bool isApplicationMenu)
            : base(key, textKey)
        {
            _isApplicationMenu = isApplicationMenu;
            Key = key;
            TextKey = textKey;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the parent control (like the drop down gallery) is vertically
        /// resizable (default = 'false')
        /// (Optional)
        /// </summary>
        /// <value><c>true</c> if this instance is vertically resizable; otherwise, <c>false</c>.</value>
        public bool IsVerticallyResizable
        {
            get { return _isVerticallyResizable; }
            set
            {
                if (_isVerticallyResizable != value)
                {
                    _isVerticallyResizable = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsVerticallyResizable"));
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the parent control (like the drop down gallery) is
        /// horizontally resizable (default = 'false')
        /// (Optional)
        /// </summary>
        /// <value><c>true</c> if this instance is horizontally resizable; otherwise, <c>false</c>.</value>
        public bool IsHorizontallyResizable
        {
            get { return _isHorizontallyResizable; }
            set
            {
                if (_isHorizontallyResizable != value)
                {
                    _isHorizontallyResizable = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsHorizontallyResizable"));
                }
            }
        }

        /// <summary>
        /// 控件集合
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ObservableCollection<ControlData> ControlDataCollection
        {
            // The collection is created on first read and has no setter, so callers add and remove
            // children but cannot replace the list.
            get { return _controlDataCollection ?? (_controlDataCollection = new ObservableCollection<ControlData>()); }
        }

        /// <summary>
        /// This hides ControlData.IsVisible, so through a ControlData reference the Visibility
        /// value and VisiableChanged are used instead.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                return this._isVisible;
            }
            set
            {
                if (this._isVisible != value)
                {
                    this._isVisible = value;
                    this.OnPropertyChanged(new PropertyChangedEventArgs("IsVisible"));
                }
            }
        }

        #region Implementation of INotifyPropertyChanged

        /// <summary>
        /// This hides the base PropertyChanged event. Notifications from this class's setters go to
        /// this event and the base event, while the inherited setters raise the base event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This hides the base OnPropertyChanged; setters declared in this class raise the event
        /// declared here and the base event.
        /// </summary>
        private void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion
    }
}
