/*
 * Holds the message name used for refresh messages.
 */
namespace RalmeNix.WorksLibrary
{
    public class MessageDef
    {
        //刷新
        public const string RefleshMsg = "RefleshMsg";
       
    }
}
