/*
 * Holds one static message-name string whose text equals its field name.
 */
namespace AddinService.Message
{
    public class RandomMsg
    {
        public static string MSG_RANDOMNUMCHANGED = "MSG_RANDOMNUMCHANGED";
    }
}
