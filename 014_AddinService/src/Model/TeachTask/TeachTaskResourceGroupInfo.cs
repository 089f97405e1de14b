/*
 * Holds one group inside a teaching task: its id and name, whether it is a resource group, whether
 * it is chosen when the whole class is targeted, and its files. Every setter raises change
 * notification for binding.
 */
using System.Collections.ObjectModel;
using RalmeNix.LaunchMVVM.Model;

namespace AddinService.Model.TeachTask
{
    /// <summary>
    /// 教学活动列表中，每个教学任务中的组信息，包括资源列表
    /// </summary>
    public class TeachTaskResourceGroupInfo : ModelBase
    {
        private string _groupId;

        public string GroupId
        {
            get { return _groupId; }
            set
            {
                _groupId = value;
                this.RaisePropertyChanged("GroupId");
            }
        }

        private string _groupName;

        public string GroupName
        {
            get { return _groupName; }
            set
            {
                _groupName = value;
                this.RaisePropertyChanged("GroupName");
            }
        }

        /// <summary>
        /// This flag is independent of IsSelectedAllGroup, and neither setter changes the other.
        /// </summary>
        private bool _isResourceGroup;

        public bool IsResourceGroup
        {
            get { return _isResourceGroup; }
            set
            {
                _isResourceGroup = value;
                this.RaisePropertyChanged("IsResourceGroup");
            }
        }

        private bool _isSelectedAllGroup;
        /// <summary>
        /// 全班时是否选中
        /// </summary>
        public bool IsSelectedAllGroup
        {
            get { return _isSelectedAllGroup; }
            set
            {
                _isSelectedAllGroup = value;
                this.RaisePropertyChanged("IsSelectedAllGroup");
            }
        }

        private ObservableCollection<TaskFileInfo> _resources;
        public ObservableCollection<TaskFileInfo> Resources
        {
            // Created empty on first read, so callers can add to Resources without a null check.
            // That first creation raises no notification; only assigning a new collection does.
            get { return _resources ?? (_resources = new ObservableCollection<TaskFileInfo>()); }
            set
            {
                _resources = value;
                RaisePropertyChanged("Resources");
            }
        }
    }
}
