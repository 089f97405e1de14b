/*
 * Bindable group of task resources, with a name, a resource collection and a checked flag, where
 * each setter raises PropertyChanged.
 */
using System.Collections.ObjectModel;
using RalmeNix.LaunchMVVM.Model;
using AddinService.Model.TeachTask;

namespace RalmeNix.TeachTaskPlayer.Model
{
    public class TopicResouceGroupInfo : ModelBase
    {
        private string _groupName;
        /// <summary>
        /// 分组名称
        /// </summary>
        public string GroupName
        {
            get { return this._groupName; }
            set
            {
                this._groupName = value;
                this.RaisePropertyChanged("GroupName");
            }
        }

        private ObservableCollection<TaskFileInfo> _resources;
        /// <summary>
        /// 各分组资源列表
        /// </summary>
        public ObservableCollection<TaskFileInfo> Resources
        {
            // The getter never returns null. After null is assigned, the next read creates a new
            // empty collection without raising PropertyChanged.
            get { return this._resources ?? (this._resources = new ObservableCollection<TaskFileInfo>()); }
            set
            {
                this._resources = value;
                this.RaisePropertyChanged("Resources");
            }
        }

        private bool _isChecked;
        /// <summary>
        /// 是否选中此项
        /// </summary>
        public bool IsChecked
        {
            get { return this._isChecked; }
            set
            {
                this._isChecked = value;
                this.RaisePropertyChanged("IsChecked");
            }
        }

        public TopicResouceGroupInfo()
        {
            // Every new group starts checked. The value goes through the property setter, so
            // PropertyChanged is raised while the object is still being constructed.
            this.IsChecked = true;
        }
    }
}
