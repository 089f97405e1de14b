/*
 * Defines three static message-name strings, each holding text identical to its field name.
 */
namespace AddinService.Message
{
    public class ResourceUpLoadMsg
    {
        public static string MSG_SCANFILE_ADDTASK = "MSG_SCANFILE_ADDTASK";
        public static string MSG_SCANFILE_COMPLETE = "MSG_SCANFILE_COMPLETE";
        public static string MSG_REFRESHUPLOADVIEW = "MSG_REFRESHUPLOADVIEW";
    }
}
