/*
 * Declares access to task navigation entries: all of them, a base one and the ones to show.
 */
using System.Collections.Generic;

namespace AddinService.Interface.BusinessFramework
{
    public interface ITaskNavigationService
    {
        List<TaskNavigation> GetAllTaskNavigation();

        TaskNavigation GetBaseTaskNavigation();

        List<TaskNavigation> GetShowTaskNavigation();
    }

    /// <summary>
    /// Each member has an explicit value from 0 to 13, so stored or transmitted numbers stay stable
    /// if members are reordered.
    /// </summary>
    public enum TaskNavigationEnum
    {
        Courseware = 0,
        InClass = 1,
        BeforeClass = 2,
        AfterClass = 3,
        Extended = 4,
        CloudDisk = 5,
        MoreTask = 6,
        IndividualTask = 7,
        QuestionnaireTask = 8,
        Resource = 9,
        singleTask = 10,
        StreamTask = 11,
        WholeTask = 12,
        WrongQuizTask = 13,
    }
}
