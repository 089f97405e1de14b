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
        [EnumDescription("6")]
        Course = 5,
        [EnumDescription("7")]
        Evaluate = 6,
        [EnumDescription("8")]
        Expand = 7,
        [EnumDescription("9")]
        PaperTest = 8,
        [EnumDescription("10")]
        PlanEditing = 9,
        [EnumDescription("11")]
        Preview = 10,
    }
}
