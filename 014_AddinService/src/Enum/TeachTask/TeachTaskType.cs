using System;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.TeachTask
{
    /// <summary>
    /// 任务类型
    /// </summary>
    public enum TeachTaskType
    {
        /// <summary>
        /// 无
        /// </summary>
        [EnglishEnumDescription("")]
        [EnumDescription("")]
        None=1,
        /// <summary>
        /// 所有
        /// </summary>
        [EnglishEnumDescription("")]
        [EnumDescription("")]
        All=2,
        /// <summary>
        /// 预习
        /// </summary>
        [EnumDescription("预习")]
        [EnglishEnumDescription("Preview")]
        PrepareLesson=3,
        /// <summary>
        /// 资源
        /// </summary>
        [EnumDescription("资源")]
        [EnglishEnumDescription("Resource")]
        Resource=4,
        /// <summary>
        /// 微课
        /// </summary>
        [EnumDescription("微课")]
        [EnglishEnumDescription("MicroCurriclum")]
        MicroCurriclum =5,
        /// <summary>
        /// 考试
        /// </summary>
        [EnumDescription("测试")]
        [EnglishEnumDescription("Examination")]
        Examination=6,
        /// <summary>
        /// 投票
        /// </summary>
        [EnumDescription("投票")]
        [EnglishEnumDescription("Vote")]
        Vote=7,
        /// <summary>
        /// 讨论
        /// </summary>
        [EnumDescription("讨论")]
        [EnglishEnumDescription("Topic")]
        Topic=8,
        /// <summary>
        /// 作品
        /// </summary>
        [EnumDescription("作品")]
        [EnglishEnumDescription("Production")]
        Production=9,
        /// <summary>
        /// 思维导图
        /// </summary>
        [EnumDescription("思维导图")]
        [EnglishEnumDescription("MindMap")]
        MindMap=10,
        /// <summary>
        /// 几何画板
        /// </summary>
        [EnumDescription("几何画板")]
        [EnglishEnumDescription("GeoPanel")]
        GeoPanel=11,
        /// <summary>
        /// 其他
        /// </summary>
        [EnumDescription("其他")]
        [EnglishEnumDescription("Other")]
        Other=12,
    }
}
