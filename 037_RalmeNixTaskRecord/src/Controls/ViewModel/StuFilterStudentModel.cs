/*
 * Student row of the filter, where setting IsSelected recounts the checked students in
 * Group.StudentList and sets the group to true, false or null.
 */
namespace RalmeNix.TaskRecord.Controls.ViewModel
{
    using RalmeNix.LaunchMVVM.ViewModel;

    public class StuFilterStudentModel : ViewModelBase
    {
        public string StudentID
        {
            get;
            set;
        }

        public string StudentName
        {
            get;
            set;
        }

        public string GroupID
        {
            get;
            set;
        }

        /// <summary>
        /// Starts selected, matching the group default.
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
                this.RaisePropertyChanged("IsSelected");

                // A null value, or a student with no Group, stops after the notification. When
                // Group is set, its StudentList must not be null, or the loop below throws.
                if (this._isSelected == null || this.Group == null)
                {
                    return;
                }

                int checkCount = 0;
                foreach (StuFilterStudentModel studentModel in this.Group.StudentList)
                {
                    if (studentModel.IsSelected == true)
                    {
                        checkCount++;
                    }
                }

                // For example, with 3 students, 0 checked sets the group false, 1 or 2 checked
                // sets it null, and 3 checked sets it true.
                if (checkCount == 0)
                {
                    this.Group.SetSelect(false);
                }
                else
                {
                    if (checkCount > 0 && checkCount < this.Group.StudentList.Count)
                    {
                        this.Group.SetSelect(null);
                    }
                    else
                    {
                        if (checkCount > 0 && checkCount == this.Group.StudentList.Count)
                        {
                            this.Group.SetSelect(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The group uses this to push its own state, and it bypasses the recount so nothing loops
        /// back into the group.
        /// </summary>
        public void SetSelect(bool isSelect)
        {
            this._isSelected = isSelect;
            this.RaisePropertyChanged("IsSelected");  
        }

        public StuFilterGroupModel Group
        {
            get;
            set;
        }
    }
}
