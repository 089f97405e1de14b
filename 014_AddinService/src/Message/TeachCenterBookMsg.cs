/*
 * Defines thirty-one static message-name strings, separated into groups by blank lines, with most
 * holding text identical to their field names. The fields are static but neither const nor
 * readonly.
 */
namespace AddinService.Message
{
    public class TeachCenterBookMsg
    {
        public static string MSG_CLOSEBOOK = "MSG_CLOSEBOOK";
        public static string MSG_OPENEPUB2BOOK = "MSG_OPENEPUB2BOOK";
        public static string MSG_OPENEPUB3BOOK = "MSG_OPENEPUB3BOOK";
        public static string MSG_TURNBOOKPAGE = "MSG_TURNBOOKPAGE";
        /// <summary>
        /// This text is a prefix of MSG_SYNCPADTURNPAGE's text, so only whole-string equality keeps
        /// the two apart; a StartsWith check on this text would also match the other.
        /// </summary>
        public static string MSG_SYNCPADTURN = "MSG_SYNCPADTURN";

        public static string MSG_LOCKSCREEN = "MSG_LOCKSCREEN";
        /// <summary>
        /// Separate text from MSG_LOCKSCREEN, so the two lock-screen messages never compare equal.
        /// </summary>
        public static string MSG_XMPPLOCKSCREEN = "MSG_XMPPLOCKSCREEN";
        public static string MSG_SCREENBROADCAST = "MSG_SCREENBROADCAST";
        public static string MSG_CLOSEALLTOOL = "MSG_CLOSEALLTOOL";
        public static string MSG_CLOSESPECIALTOOL = "MSG_CLOSESPECIALTOOL";
        public static string MSG_CHANGESPOTLIGHTTYPE = "MSG_CHANGESPOTLIGHTTYPE";

        public static string MSG_TRYRETURNDESK = "MSG_TRYRETURNDESK";
        public static string MSG_TRYSHOWCOURSEWARE = "MSG_TRYSHOWCOURSEWARE";
        public static string MSG_TRYSHOWBOOK = "MSG_TRYSHOWBOOK";

        public static string MSG_XMPPSYNCBOOK = "MSG_XMPPSYNCBOOK";
        public static string MSG_SYNCPADTURNPAGE = "MSG_SYNCPADTURNPAGE";
        public static string MSG_LAYERTURNPAGE = "MSG_LAYERTURNPAGE";
        public static string MSG_TOOLCLICKED = "MSG_TOOLCLICKED";
        public static string MSG_TEACHSTATECHANGED = "MST_TEACHSTATECHANGED";

        public static string MSG_TEACHTOOLSETCHANGED = "MSG_TEACHTOOLSETCHANGED";
        public static string MSG_CHILDTOOLOPENED = "MSG_CHILDTOOLOPENED";
        public static string MSG_AUTOSHOWSWITCHBOOK = "MSG_AUTOSHOWSWITCHBOOK";

        public static string MSG_WARNING_VALUECHANGED = "MSG_WARNING_VALUECHANGED";
        public static string MSG_WARNING_SETVALUE = "MSG_WARNING_SETVALUE";

        /// <summary>
        /// MSG_SCREENBROADCASTSETTING's text is a prefix of the _END variant's text, so again only
        /// an exact comparison separates them.
        /// </summary>
        public static string MSG_SCREENBROADCASTSETTING = "MSG_SCREENBROADCASTSETTING";
        public static string MSG_SCREENBROADCASTSETTING_END = "MSG_SCREENBROADCASTSETTING_END";
        public static string MSG_RESTARTSCREENBOARDCAST = "MSG_RESTARTSCREENBOARDCAST";

        public static string MSG_GROUPDETAILCOMMENT = "MSG_GROUPDETAILCOMMENT";
        public static string MSG_STUDENTCOMMENTDETAIL = "MSG_STUDENTCOMMENTDETAIL";
        public static string MSG_STUDENTCOMMENT = "MSG_STUDENTCOMMENT";

        /// <summary>
        /// Last constant in the class; like the rest it can be reassigned at runtime, changing the
        /// text for every later reader.
        /// </summary>
        public static string MSG_RANDOMNAMEOPERATOR = "MSG_RANDOMNAMEOPERATOR";
    }
}
