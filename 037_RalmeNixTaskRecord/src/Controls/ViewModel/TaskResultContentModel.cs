/*
 * Holds one student's entry in a result list: sequence and order number, checked states, text
 * content, move-up and move-down button visibility, and attached vote files. Most setters raise
 * PropertyChanged on every assignment, even when the value is unchanged. StuID and subjectId are
 * plain properties with no notification.
 */
namespace RalmeNix.TaskRecord.Controls.ViewModel
{
    using System.Collections.ObjectModel;
    using System.Windows;
    using RalmeNix.LaunchMVVM.Model;
    using RalmeNix.LaunchMVVM.ViewModel;

    public class TaskResultContentModel : ViewModelBase
    {
        /// <summary>
        /// This is a plain auto-property, so changing it after binding does not update the view.
        /// </summary>
        public string StuID
        {
            get;
            set;
        }

        private string _sequence;

        /// <summary>
        /// Sequence is text kept apart from the numeric OrderNo, and the class does not keep the
        /// two in step.
        /// </summary>
        public string Sequence
        {
            get
            {
                return this._sequence;
            }
            set
            {
                this._sequence = value;
                this.RaisePropertyChanged("Sequence");
            }
        }

        private int _orderNo;

        public int OrderNo
        {
            get
            {
                return this._orderNo;
            }
            set
            {
                this._orderNo = value;
                this.RaisePropertyChanged("orderNo");
            }
        }

        /// <summary>
        ///   选中状态 0.未选中 1.选中
        /// </summary>
        private bool _isChecked;

        /// <summary>
        /// IsChecked is a plain two-state flag, unlike the tri-state selection in the filter
        /// models.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return this._isChecked;
            }
            set
            {
                this._isChecked = value;
                this.RaisePropertyChanged("IsChecked");
            }
        }

        private bool _tempIsChecked;

        /// <summary>
        /// TempIsChecked is kept apart from IsChecked, and nothing in this class copies one into
        /// the other.
        /// </summary>
        public bool TempIsChecked
        {
            get
            {
                return this._tempIsChecked;
            }
            set
            {
                this._tempIsChecked = value;
                this.RaisePropertyChanged("TempIsChecked");
            }
        }

        private string _resultContent;


        public string ResultContent
        {
            get
            {
                return this._resultContent;
            }
            set
            {
                this._resultContent = value;
                this.RaisePropertyChanged("ResultContent");
            }
        }

        /// <summary>
        /// Both move buttons start collapsed until a caller sets them visible.
        /// </summary>
        private Visibility moveUpButtonVisibility = Visibility.Collapsed;

        public Visibility MoveUpButtonVisibility
        {
            get
            {
                return this.moveUpButtonVisibility;
            }
            set
            {
                this.moveUpButtonVisibility = value;
                this.RaisePropertyChanged("MoveUpButtonVisibility");
            }
        }

        private Visibility moveDownButtonVisibility = Visibility.Collapsed;
        public Visibility MoveDownButtonVisibility
        {
            get
            {
                return this.moveDownButtonVisibility;
            }
            set
            {
                this.moveDownButtonVisibility = value;
                this.RaisePropertyChanged("MoveDownButtonVisibility");
            }
        }

        public string subjectId { get; set; }

        private ObservableCollection<TaskResultVoteFileInfo> _fileList;

        public ObservableCollection<TaskResultVoteFileInfo> FileList
        {
            get
            {
                // Never returns null: the first read, or a read after null was assigned, creates
                // an empty list without notifying.
                return this._fileList ?? (this._fileList = new ObservableCollection<TaskResultVoteFileInfo>());
            }
            set
            {
                // Raises FileList even when the same instance is assigned again.
                this._fileList = value;
                this.RaisePropertyChanged("FileList");
            }
        }
    
    }
}
