/*
 * Group row of a student filter whose tri-state IsSelected pushes true or false down to every
 * student in StudentList.
 */
namespace RalmeNix.TaskRecord.Controls.ViewModel
{
    using System.Collections.ObjectModel;
    using RalmeNix.LaunchMVVM.Model;
    using RalmeNix.LaunchMVVM.ViewModel;

    public class StuFilterGroupModel : ViewModelBase
    {
        public string GroupID
        {
            get;
            set;
        }

        public string GroupName
        {
            get;
            set;
        }

        /// <summary>
        /// Starts selected, and null stands for a partly selected group.
        /// </summary>
        private bool? _isSelected = true;
        public bool? IsSelected
        {
            get
            {
                return this._isSelected;
            }
            set
            {
                this._isSelected = value;
                if (this._isSelected != null && this.StudentList != null && this.StudentList.Count > 0)
                {
                    foreach (StuFilterStudentModel studentModel in this.StudentList)
                    {
                        // Students are set through SetSelect rather than their setter, so they do
                        // not recount and call back into this group.
                        studentModel.SetSelect(this._isSelected == true ? true : false);
                    }
                }
                this.RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Updates the shown state without touching the students, and StuFilterStudentModel uses it
        /// to reflect how many of its siblings are checked.
        /// </summary>
        public void SetSelect(bool? isSelect)
        {
            this._isSelected = isSelect;
            this.RaisePropertyChanged("IsSelected");            
        }

        public ObservableCollection<StuFilterStudentModel> StudentList
        {
            get;
            set;
        }
        
    }
}
