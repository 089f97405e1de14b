/*
 * Base class for items in works views: plain auto-properties plus an IsSelected flag that
 * notifies. It implements INotifyPropertyChanged itself, and derived classes call its
 * RaisePropertyChanged from their own setters.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.WorksLibrary
{
    /// <summary>
    /// 作品展示基类
    /// </summary>
    public class WorksModel : global::System.ComponentModel.INotifyPropertyChanged
    {
        public string Id { get; set; }

        public WorksFileTypes ResourceType { get; set; }

        public string Name { get; set; }

        public string lastModifyTime { get; set; }

        public string Creator { get; set; }

        public string SnapshotUrl { get; set; }

        public string PictureCount { get; set; }

        public bool IsClassWorks { get; set; }

        private bool _isSelected;
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; RaisePropertyChanged("IsSelected"); }
        }

        #region INotifyPropertyChanged 成员

        public event global::System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached; otherwise it passes this object and the given
        /// name, which must match the property name exactly for a binding to refresh.
        /// </summary>
        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new global::System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
