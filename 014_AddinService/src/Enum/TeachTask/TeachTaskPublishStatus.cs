/*
 * Lists task publish states numbered 0 to 19 with no gaps or aliases. Each state carries a Chinese
 * label in EnumDescription and an English one in EnglishEnumDescription.
 */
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
        Finished = 4,
        /// <summary>
        /// From CannotPublish on, both attributes carry the member's own identifier rather than a
        /// translated label, so these states show the same text in either language.
        /// </summary>
        [EnumDescription("CannotPublish")]
        [EnglishEnumDescription("CannotPublish")]
        CannotPublish = 5,
        [EnumDescription("CLASS")]
        [EnglishEnumDescription("CLASS")]
        CLASS = 6,
        [EnumDescription("DoTask")]
        [EnglishEnumDescription("DoTask")]
        DoTask = 7,
        [EnumDescription("EVALUATE")]
        [EnglishEnumDescription("EVALUATE")]
        EVALUATE = 8,
        [EnumDescription("FaSong")]
        [EnglishEnumDescription("FaSong")]
        FaSong = 9,
        [EnumDescription("IsExpired")]
        [EnglishEnumDescription("IsExpired")]
        IsExpired = 10,
        /// <summary>
        /// IsPublishing (11) and Publishing (16) are separate values, as are Publish (15) and
        /// Published (3), so a check for one does not match the other.
        /// </summary>
        [EnumDescription("IsPublishing")]
        [EnglishEnumDescription("IsPublishing")]
        IsPublishing = 11,
        [EnumDescription("NotSubmited")]
        [EnglishEnumDescription("NotSubmited")]
        NotSubmited = 12,
        [EnumDescription("PREPARE")]
        [EnglishEnumDescription("PREPARE")]
        PREPARE = 13,
        /// <summary>
        /// Preview here is 14, unrelated to TeachTaskPart.Preview (1) or TeachTaskType.Preview (3).
        /// </summary>
        [EnumDescription("Preview")]
        [EnglishEnumDescription("Preview")]
        Preview = 14,
        [EnumDescription("Publish")]
        [EnglishEnumDescription("Publish")]
        Publish = 15,
        [EnumDescription("Publishing")]
        [EnglishEnumDescription("Publishing")]
        Publishing = 16,
        [EnumDescription("PublishRevoke")]
        [EnglishEnumDescription("PublishRevoke")]
        PublishRevoke = 17,
        [EnumDescription("Saved")]
        [EnglishEnumDescription("Saved")]
        Saved = 18,
        [EnumDescription("Stop")]
        [EnglishEnumDescription("Stop")]
        Stop = 19,
    }
}
