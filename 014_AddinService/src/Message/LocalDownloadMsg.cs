/*
 * Defines two static message-name strings, each holding text identical to its field name.
 */
namespace AddinService.Message
{
    public class LocalDownloadMsg
    {
        public static string MSG_ADDLOCALDOWNLOADTASK = "MSG_ADDLOCALDOWNLOADTASK";
        public static string MSG_REFRESHDOWNLOADVIEW = "MSG_REFRESHDOWNLOADVIEW";
    }
}
