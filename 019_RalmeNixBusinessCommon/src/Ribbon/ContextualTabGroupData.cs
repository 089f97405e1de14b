using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using RalmeNix.BusinessCommon.Language;
namespace RalmeNix.BusinessCommon.Ribbon
{
    /// <summary>
    /// Data model that models the contextual tab's properties: Header, IsVisible
    /// and a collection of tabs
    /// </summary>
    public class ContextualTabGroupData : INotifyPropertyChanged
    {
        #region Private fields

        /// <summary>
        /// The fields back properties that raise PropertyChanged only when the value actually
        /// changes.
        /// </summary>
        String _header;
        Boolean _isVisible;
        ObservableCollection<TabData> _tabDataCollection;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a contextual tab data model with a header
        /// </summary>
        /// <param name="header">label displayed as tab-header</param>
        public ContextualTabGroupData(String header)
        {
            Header = header;
        }

        /// <summary>
        /// Constructs a contextual tab data model
        /// </summary>
        public ContextualTabGroupData() : this(null)
        {
        }
        #endregion

        #region Public members
        /// <summary>
        /// Text string that's displayed as the contextual tab header
        /// </summary>
        public String Header
        {
            get { return _header; }
            set
            {
                // The check skips notifying when the value is the same, which also avoids loops in
                // two-way bindings.
                if (_header != value)
                {
                    _header = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("Header"));
                }
            }
        }

        /// <summary>
        /// IsVisible member
        /// </summary>
        public Boolean IsVisible
        {
            get { return _isVisible; }
            set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("IsVisible"));
                }
            }
        }

        /// <summary>
        /// Collection of TabData objects
        /// </summary>
        public ObservableCollection<TabData> TabDataCollection
        {
            get
            {
                // The collection is created on first read and never replaced, so bindings keep the
                // same instance and no setter is needed.
                if (_tabDataCollection == null)
                    _tabDataCollection = new ObservableCollection<TabData>();

                return _tabDataCollection;
            }
        }
        #endregion

        #region Implementation of INotifyPropertyChanged

        /// <summary>
        /// This event is fired when any property of this dataobject changes
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Method to fire the PropertyChanged event
        /// </summary>
        /// <param name="e">PropertyChangedEventArgs</param>
        void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // The handler is read twice. If the last subscriber leaves between the check and the
            // call, this can throw on another thread.
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
        #endregion
    }

}
