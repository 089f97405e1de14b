/*
 * Distinguishes two paper kinds, TestPaper and GameExercise, valued zero and one.
 */
namespace RalmeNix.Paper.ViewModel.HomeWorkViewModel
{
    public enum PaperType
    {
        TestPaper,
        GameExercise
    }
}
