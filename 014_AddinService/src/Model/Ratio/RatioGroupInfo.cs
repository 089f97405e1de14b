/*
 * Holds one group in a comparison view: plain id, name and code strings, plus a student list whose
 * setter raises a change notice so a bound view refreshes when the whole list is replaced.
 */
using RalmeNix.LaunchMVVM.Model;
using RalmeNix.LaunchMVVM.ViewModel;
using System.Collections.ObjectModel;

namespace AddinService.Model.Ratio
{
    public class RatioGroupInfo : ViewModelBase
    {
        /// <summary>
        /// ID
        /// </summary>
        public string groupId { get; set; }

        /// <summary>
        /// 分组名
        /// </summary>
        public string groupName { get; set; }

        /// <summary>
        /// 分组编码
        /// </summary>
        public string groupNo { get; set; }

        /// <summary>
        /// Only replacing the collection raises a notice here; item adds and removes are reported
        /// by the ObservableCollection itself.
        /// </summary>
        private ObservableCollection<TaskResultModel> _studentList;

        /// <summary>
        /// 学生列表
        /// </summary>
        public ObservableCollection<TaskResultModel> studentList
        {
            get
            {
                return _studentList;
            }
            set
            {
                _studentList = value;
                RaisePropertyChanged("studentList");
            }
        }

    }
}
