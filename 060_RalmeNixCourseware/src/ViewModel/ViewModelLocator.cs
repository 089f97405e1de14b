/*
 * Holds one Epub2ForTeachcenterViewModel in a static field and creates it on the first get when
 * none is set; setting null makes the next get create a new one.
 */
using RalmeNix.Courseware.Service;
using RalmeNix.Courseware.ViewModel;

namespace RalmeNix.Courseware.ViewModel
{
    public class ViewModelLocator
    {
        private static Epub2ForTeachcenterViewModel _epub2ForTeachcenterViewModel;

        public static Epub2ForTeachcenterViewModel Epub2ForTeacherCenterViewModel
        {
            get
            {
                return _epub2ForTeachcenterViewModel ?? (_epub2ForTeachcenterViewModel = new Epub2ForTeachcenterViewModel());
            }
            set { _epub2ForTeachcenterViewModel = value; }
        }
    }
}
