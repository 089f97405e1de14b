/*
 * Defines two static message-name strings; the second holds the same text as
 * PaperMsg.MSG_REFRESHCATALOGLIST.
 */
namespace AddinService.Message
{
    public class ExamCenterMsg
    {
        public static string MSG_REFRESH_EXAMCENTER_PUBLSH = "MSG_REFRESH_EXAMCENTER_PUBLSH";
        public static string MSG_REFRESHCATALOGLIST = "MSG_REFRESHCATALOGLIST";
    }
}
