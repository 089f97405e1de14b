/*
 * Holds a ranked list of entries for data binding. RankList creates an empty collection on first
 * read and raises a change notification only when a different collection instance is assigned.
 * RankInfo rows have plain auto-properties, so editing a row raises no notification.
 */
using System.Collections.ObjectModel;
using RalmeNix.LaunchMVVM.ViewModel;
using RalmeNix.Utils;

namespace RalmeNix.TaskRecord.Controls.ViewModel
{
    public class RankListControlViewModel : ViewModelBase
    {

        private ObservableCollection<RankInfo> _ranklist;

        public ObservableCollection<RankInfo> RankList
        {
            // Reading RankList never yields null: if the field is null, an empty collection is
            // created and stored.
            get { return _ranklist ?? (_ranklist = new ObservableCollection<RankInfo>()); }
            set
            {
                // Reference comparison: assigning the same instance again raises nothing.
                if (value != _ranklist)
                {
                    _ranklist = value; RaisePropertyChanged("RankList");
                }
            }
        }
    }

    public class RankInfo : ViewModelBase
    {
        public int Rank { get; set; }
        public string Name { get; set; }
        public StudentSex Sex { get; set; }
        public string Mark { get; set; }
    }
    public enum StudentSex
    {
        Male,
        Female
    }
}
