/*
 * Holds the state of a user-book settings view in public fields: the study factor arguments,
 * dictionary item view models and a saved flag.
 */
using System.Collections.ObjectModel;
using AddinService.EventArgs.CommonUIControl;
using RalmeNix.CommonUIControl.QueryControl;
using RalmeNix.LaunchMVVM.ViewModel;

namespace RalmeNix.Courseware.ViewModel
{
    public class SetUserBookViewModel : ViewModelBase
    {
        public StudyFactorChangedArgs data = new StudyFactorChangedArgs();

        public ObservableCollection<DictInfoViewModel> dicData;

        public bool isSave = false;
    }
}
