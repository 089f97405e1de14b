/*
 * Defines five static message-name strings, each holding text identical to its field name. The
 * fields are static but neither const nor readonly, so any code may reassign them at runtime.
 */
namespace AddinService.Message
{
    public class IntelligenceLearnTestMsg
    {
        public static string MSG_LEARNTEST_REFRESHLIST = "MSG_LEARNTEST_REFRESHLIST";
        public static string MSG_LEARNTEST_SELECTEDBOOK = "MSG_LEARNTEST_SELECTEDBOOK";
        public static string MSG_LEARNTEST_SELECTEDCUSTOMBOOK = "MSG_LEARNTEST_SELECTEDCUSTOMBOOK";
        public static string MSG_LEARNTEST_SELECTED_RESOURCES = "MSG_LEARNTEST_SELECTED_RESOURCES";
        public static string MSG_LEARNTEST_QUESTIONPAGEINFO_CHANGED = "MSG_LEARNTEST_QUESTIONPAGEINFO_CHANGED";
    }
}
