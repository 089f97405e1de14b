/*
 * Defines three static message-name strings, each set to text equal to its own field name.
 */
namespace AddinService.Message
{
    public class DragDropMsg
    {
        public static string MSG_DRAGSTART = "MSG_DRAGSTART";
        public static string MSG_DROPEND = "MSG_DROPEND";
        public static string MSG_DROPCANCEL = "MSG_DROPCANCEL";
    }
}
