using System;
using MelroRex.LaunchUtils;

namespace AddinService.Enum.TeachTask
{
    /// <summary>
    /// 任务发布的状态
    /// 注释：int类型的来自PaaS接口 20140619
    /// </summary>
    public enum TeachTaskPublishStatus
    {
        /// <summary>
        /// 无
        /// </summary>
        [EnglishEnumDescription("")]
        [EnumDescription("")]
        None=0,
        /// <summary>
        /// 未发布
        /// </summary>
        [EnumDescription("未发布")]
        [EnglishEnumDescription("Unpublished")]
        NoPublish = 1,
        /// <summary>
        /// 未开始      
        /// </summary>  
        [EnumDescription("未开始")]
        [EnglishEnumDescription("NotBeginning")]
        PublishedNoStart = 2,
        /// <summary>
        /// 进行中
        /// </summary>
        [EnumDescription("进行中")]
        [EnglishEnumDescription("Ongoing")]
        Published = 3,
        /// <summary>
        /// 已结束
        /// </summary>
        [EnumDescription("已结束")]
        [EnglishEnumDescription("Finished")]
        Finished = 4
    }
}
