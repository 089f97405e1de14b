/*
 * Lists question detail display styles. They are numbered explicitly from 1 to 8, then implicitly
 * from 9 to 24, JustStemsAndOptions through WrongQuestionAnwerSheet. No member has value 0, so
 * default(QuestionDetailStyleEnum) matches no name.
 */
namespace RalmeNix.JsonModel.Question.QuestionManager
{
    public enum QuestionDetailStyleEnum
    {
        PrepareCenterCreatePaper = 1,
        TeacherCenterPaperDetail =2,
        PrepareCenterPrepareLessonPaperStudentResult = 3,
        TeacherCenterPrepareLessonPaperStudentResult = 4,
        PrepareCenternPaperStudentResult = 5,
        TeacherCenternPaperStudentResult = 6,
        TeacherCenternComparisonStudentResult = 7,
        IntelligenceLearnTestEdit = 8,
        /// <summary>
        /// JustStemsAndOptions takes 9, one above IntelligenceLearnTestEdit. Inserting a member
        /// before the end shifts every later value.
        /// </summary>
        JustStemsAndOptions,
        ConnectionChecking,
        HomeworkStudentCompletedMobile,
        PaperMarkQuestion,
        PaperPrepareDetailStyle,
        PaperPreviewVideo,
        PaperStudentAnswer,
        PaperTeacherBackSide,
        PaperTeacherMarkQuestion,
        QuestionQueryTeacherBackside,
        StudntGrapConvertTDD,
        TestPaperAnwerSheetStudent,
        TestStudentCorrectMobile,
        TestStudentCorrectTDD,
        ThemeManage,
        WrongQuestionAnwerSheet
    }
}
