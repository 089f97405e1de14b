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
        // Resending a paper exercise (037 paper answers) and a topic's activity (037 topic).
        [EnumDescription("5")]
        EXERCISEPAPER = Exercise,
        [EnumDescription("4")]
        活动 = Topic
    }
}
