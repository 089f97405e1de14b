using MelroRex.LaunchUtils;
namespace RalmeNix.JsonModel.PushResource.SendMessageAgain
{
    /// <summary>
    /// Codes skip 2 and 3.
    /// </summary>
    public enum MessageTypeEnum
    {
        [EnumDescription("0")]
        Vote,
        [EnumDescription("1")]
        Push,
        [EnumDescription("4")]
        Topic,
        [EnumDescription("5")]
        Exercise,
        [EnumDescription("6")]
        PrepareLesson,
        [EnumDescription("7")]
        EXERCISEPAPER,
        [EnumDescription("8")]
        活动
    }
}
