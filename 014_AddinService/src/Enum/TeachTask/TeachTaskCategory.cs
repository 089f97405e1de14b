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
        Cooperation = 2
    }
}
