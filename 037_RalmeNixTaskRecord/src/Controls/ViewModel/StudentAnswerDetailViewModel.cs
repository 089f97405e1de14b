/*
 * Empty view model that adds no members to ViewModelBase.
 */
namespace RalmeNix.TaskRecord.Controls.ViewModel
{
    using RalmeNix.LaunchMVVM.ViewModel;

    public class StudentAnswerDetailViewModel : ViewModelBase
    {
    }
}
