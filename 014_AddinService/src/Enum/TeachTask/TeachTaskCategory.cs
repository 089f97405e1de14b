/*
 * Lists task categories 1 to 6; each EnumDescription holds the member's own value as text, such as
 * "2" for Cooperation.
 */
using System;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.TeachTask
{
    /// <summary>
    /// 任务类别（个人任务，协作任务）
    /// 注释：int类型的来自PaaS接口 20140619
    /// </summary>
    public enum TeachTaskCategory
    {
        /// <summary>
        /// 个人任务
        /// </summary>
        [EnumDescription("1")]
        Personal = 1,
        /// <summary>
        /// 协作任务
        /// </summary>
        [EnumDescription("2")]
        Cooperation = 2,
        /// <summary>
        /// Appended categories keep that pattern: Activity is 3 and is described "3".
        /// </summary>
        [EnumDescription("3")]
        Activity = 3,
        [EnumDescription("4")]
        LearnRsource = 4,
        [EnumDescription("5")]
        LessonPackage = 5,
        [EnumDescription("6")]
        Nomarl = 6,
    }
}
