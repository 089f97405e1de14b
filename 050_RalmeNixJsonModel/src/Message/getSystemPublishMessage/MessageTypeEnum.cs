/*
 * Lists message kinds with codes "12" to "15" for integer values 0 to 3.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.Message.getSystemPublishMessage
{
    public enum MessageTypeEnum
    {
        [EnumDescription("12")]
        PushMessage,
        [EnumDescription("13")]
        DeliverMessage,
        [EnumDescription("14")]
        announcement,
        [EnumDescription("15")]
        pushResource
    }
}
