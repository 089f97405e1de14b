/*
 * View model for one result entry, meant for binding. Sequence, OrderNo, IsChecked, TempIsChecked
 * and the three Visibility properties raise a change notification on every set. StuID,
 * ResultContent, FileList and subjectId are plain auto-properties and never notify. The file list
 * and the move up/down buttons start Collapsed and stay hidden until a caller makes them visible.
 */
using System.Collections.ObjectModel;
using System.Windows;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.TaskRecord.Controls.ViewModel
{
    public class TopicResultContentModel :ViewModelBase
    {
        public string StuID { get; set; }

        private string sequence;

        public string Sequence
        {
            get { return sequence; }
            set
            {
                // There is no equality check, unlike RankList, so assigning the current value
                // still raises a notification.
                sequence = value;
                RaisePropertyChanged("Sequence");
            }
        }

        /// <summary>
        /// Plain auto-property: changing it after binding does not update the view.
        /// </summary>
        public string ResultContent { get; set; }

        private int orderNo;
        public int OrderNo
        {
            get { return orderNo; }
            set
            {
                orderNo = value;
                RaisePropertyChanged("OrderNo");
            }
        }

        private bool isChecked;
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        /// <summary>
        /// Separate from IsChecked; nothing here copies one value to the other.
        /// </summary>
        private bool tempIsChecked;
        public bool TempIsChecked
        {
            get { return tempIsChecked; }
            set
            {
                tempIsChecked = value;
                RaisePropertyChanged("TempIsChecked");
            }
        }
        /// <summary>
        /// Default Collapsed keeps the file list hidden until a caller sets it to Visible.
        /// </summary>
        private Visibility fileListVisibility = Visibility.Collapsed;
        public Visibility FileListVisibility
        {
            get { return fileListVisibility; }
            set
            {
                fileListVisibility = value;
                RaisePropertyChanged("FileListVisibility");
            }
        }
        private Visibility moveUpButtonVisibility = Visibility.Collapsed;
        public Visibility MoveUpButtonVisibility
        {
            get { return moveUpButtonVisibility; }
            set
            {
                moveUpButtonVisibility = value;
                RaisePropertyChanged("MoveUpButtonVisibility");
            }
        }
        private Visibility moveDownButtonVisibility = Visibility.Collapsed;
        public Visibility MoveDownButtonVisibility
        {
            get { return moveDownButtonVisibility; }
            set { moveDownButtonVisibility = value;
            RaisePropertyChanged("MoveDownButtonVisibility");
            }
        }
        /// <summary>
        /// Not initialized here, so it stays null until assigned, and replacing it raises no
        /// notification.
        /// </summary>
        public ObservableCollection<TaskResultVoteFileInfo> FileList { get; set; }

        public string subjectId { get; set; }
    }
}
