/*
 * Explicit values 1 and 2 mean default(PaperType), zero, matches no member.
 */
namespace RalmeNix.TaskRecord.ViewModel.Papper
{
    public enum PaperType
    {
        ExercisePaper=1,
        ExamPaper=2
    }
}
