using System;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.TeachTask
{
    /// <summary>
    /// 任务环节（课前、课中、课后）
    /// 注释：int类型的来自PaaS接口 20140619
    /// </summary>
    public enum TeachTaskPart
    {
        /// <summary>
        /// 课前
        /// </summary>
        [EnumDescription("2")]
        BeforeClass = 0,
        /// <summary>
        /// 课中
        /// </summary>
        [EnumDescription("1")]
        Class = 1,
        /// <summary>
        /// 课后
        /// </summary>
        [EnumDescription("3")]
        AfterClass = 2,
        /// <summary>
        /// 未定义
        /// </summary>
        [EnumDescription("4")]
        Other= 3,
        [EnumDescription("5")]
        ClassFixedPreview = 4,
        [EnumDescription("9")]
        PaperTest = 8,
        [EnumDescription("10")]
        PlanEditing = 9,
        // 046 TaskTypeUtils.GetTeachTaskPartBySectionType reads the section codes above under these
        // names ("1" Preview, "2" Evaluate, "3" Expand, "4" Course): each is the part with that code.
        Preview = Class,
        Evaluate = BeforeClass,
        Expand = AfterClass,
        Course = Other,
    }
}
