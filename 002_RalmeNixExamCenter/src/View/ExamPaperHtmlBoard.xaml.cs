/*
 * Declares a parameterless callback and a callback that takes a Theme and returns bool.
 */
using RalmeNix.JsonModel.ExamCenter.GetThemePaperHierarchy;


namespace RalmeNix.ExamCenter.View
{
    public delegate void GiveUpSavePaperInfoHander();

    public delegate bool SelectedPaperHander(Theme theme);


}
