/*
 * Teaching modes numbered from 1 with no zero member, so an unset value matches no name. After the
 * three documented modes the numbers follow list position; Main aliases Normal, which is why
 * Master is 12.
 */
namespace AddinService.Enum
{
    /// <summary>
    /// 授课模式。
    /// </summary>
    public enum TeachModel
    {
        /// <summary>
        /// 正常授课。
        /// </summary>
        Normal = 1,
        /// <summary>
        /// 备课预览。
        /// </summary>
        Preview = 2,
        /// <summary>
        /// 离线同屏。
        /// </summary>
        OfflineTeach = 3,
        Blackboard = 4,
        ClassReport = 5,
        CLIENT_TEACH_MODEL = 6,
        DEMO = 7,
        Exam = 8,
        Interactive = 9,
        LatticeMode = 10,
        /// <summary>
        /// Main is Normal, 1, and cannot be told apart from it at run time.
        /// </summary>
        Main = Normal,
        Master = 12,
        MicroClassTeach = 13,
        OnlineTeach = 14,
        Personal = 15,
        Present = 16,
        PreviewTask = 17,
        PropTeach = 18,
        Record = 19,
        ResultTeachModel = 20,
        Schoolbag = 21,
        Self = 22,
        Singal = 23,
        STUDENT = 24,
        StudentAddOn = 25,
        StudentControl = 26,
        Study = 27,
        TEACHMODEL_NET = 28,
        TeachModelWithTerminal = 29,
        Touch = 30,
        ViewModel = 31,
    }
}
