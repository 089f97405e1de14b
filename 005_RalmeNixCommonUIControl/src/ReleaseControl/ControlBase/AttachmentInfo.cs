/*
 * Holds one row of the attachment selection grid: a resource, its per-group cells in Groupfos, and
 * a tri-state IsSelected that AttachmentViewBase sets to true, false or null.
 */
using System.Collections.ObjectModel;
using RalmeNix.JsonModel.PublicBaseClass;
using RalmeNix.JsonModel.Topic;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.CommonUIControl.ReleaseControl.ControlBase
{
    class AttachmentInfo : ViewModelBase
    {
        private bool? _isSelected;
        /// <summary>
        /// 资源信息
        /// </summary>
        public TopicResource Resource { get; set; }
        /// <summary>
        /// 班级集合
        /// </summary>
        public ObservableCollection<GroupInfoBase> Groupfos { get; set; }
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool? IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // Raising the change lets a bound row check box show the state recomputed from the
                // cells.
                this.RaisePropertyChanged("IsSelected");
            }
        }
    }
}
