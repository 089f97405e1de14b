/*
 * Lists task display types from 1: Edit through ResultForRecode take 2 to 5 implicitly, and the
 * rest are numbered explicitly up to 37.
 */
using System;

namespace AddinService.Enum.TeachTask
{
    /// <summary>
    /// 任务显示类型
    /// </summary>
    public enum TeachTaskShowType
    {
        All = 1,
        /// <summary>
        /// 编辑
        /// </summary>
        Edit,
        /// <summary>
        /// 浏览
        /// </summary>
        Browse,
        /// <summary>
        /// 结果
        /// </summary>
        Result,
        /// <summary>
        /// 结果_带有上传按钮
        /// </summary>
        ResultForRecode,
        Analyze = 6,
        AnswerAssignment = 7,
        AnswerStatisticsResult = 8,
        AnswerView = 9,
        CheckResource = 10,
        ChooseAndGuess = 11,
        CompleteView = 12,
        CONTENT_VIEW_PACKAGE = 13,
        Create = 14,
        CreateAndExecute = 15,
        /// <summary>
        /// This alias shares 15 with CreateAndExecute, which leaves 16 without a name.
        /// </summary>
        CreateAndExecute_NoMinerNoScreen = CreateAndExecute,
        ExamAnalyze = 17,
        FixedBrowse = 18,
        ForbiddenDisplay = 19,
        LearningStatics = 20,
        MyFavorite = 21,
        OnlyChildTask = 22,
        /// <summary>
        /// PrepareTask equals Edit (2), leaving 23 unnamed; ToString on 2 may return either name.
        /// </summary>
        PrepareTask = Edit,
        PREVIEW = 24,
        Review = 25,
        Scratch = 26,
        Screenshot = 27,
        SignelPreview = 28,
        Single = 29,
        Student = 30,
        StudentAnswer = 31,
        TASK_ATTAINMENT = 32,
        TaskListLook = 33,
        Teacher = 34,
        TeachPrepare = 35,
        VoteFeedback = 36,
        WorkBook = 37,
    }
}
