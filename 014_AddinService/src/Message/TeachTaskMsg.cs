/*
 * Defines four static message-name strings, each holding text identical to its field name and
 * equal to no other class's text.
 */
namespace AddinService.Message
{
    public class TeachTaskMsg
    {
        public static string MSG_APPLICABLEOBJECTSET = "MSG_APPLICABLEOBJECTSET";
        public static string MSG_TASKTYPECHANGED = "MSG_TASKTYPECHANGED";
        public static string MSG_TASKSAVED = "MSG_TASKSAVED";
        public static string MSG_TASKENDED = "MSG_TASKENDED";
    }
}
