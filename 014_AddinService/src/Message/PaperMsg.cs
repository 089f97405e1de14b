/*
 * Gathers thirty static message-name strings, each holding text identical to its field name, so a
 * sender and a receiver that both reference a field use the same text. The fields are static but
 * neither const nor readonly, so assigning a new value at runtime changes it for every later
 * reader.
 */
namespace AddinService.Message
{
    public class PaperMsg
    {
        public static string MSG_RELEASEHOMEWORKOREXERCISE = "MSG_RELEASEHOMEWORKOREXERCISE";
        public static string MSG_REFRESHQUESTIONDETAIL = "MSG_REFRESHQUESTIONDETAIL";
        public static string MSG_CHANGESTUDENT = "MSG_CHANGESTUDENT";
        public static string MSG_CHECKEDQUESTION = "MSG_CHECKEDQUESTION";
        /// <summary>
        /// The text of this field contains the text of MSG_CHECKEDQUESTION but is a different whole
        /// string, so only an exact comparison keeps the two apart.
        /// </summary>
        public static string MSG_FREECHECKEDQUESTION = "MSG_FREECHECKEDQUESTION";
        public static string MSG_REFRESHQUESTIONCONNECTION = "MSG_REFRESHQUESTIONCONNECTION";
        public static string MSG_UNSELECTEDQUESTION = "MSG_UNSELECTEDQUESTION";
        public static string MSG_QUERYQUESTION = "MSG_QUERYQUESTION";
        public static string MSG_CHANAGEGAMETEMPLATE = "MSG_CHANAGEGAMETEMPLATE";
        public static string MSG_QUESTIONIMPORTCOMPLETE = "MSG_QUESTIONIMPORTCOMPLETE";
        public static string MSG_QUESTIONIMPORTCANCELLED = "MSG_QUESTIONIMPORTCANCELLED";
        public static string MSG_REFRESHCATALOGID = "MSG_REFRESHCATALOGID";
        /// <summary>
        /// Holds exactly the same text as ExamCenterMsg.MSG_REFRESHCATALOGLIST, so the two fields
        /// are equal strings and anything comparing by text cannot tell which class supplied it.
        /// </summary>
        public static string MSG_REFRESHCATALOGLIST = "MSG_REFRESHCATALOGLIST";
        /// <summary>
        /// These two texts carry a QUESTION part and so differ from QuestionMessage.MSG_SHOWLOADING
        /// and QuestionMessage.MSG_HIDELOADING.
        /// </summary>
        public static string MSG_QUESTIONHIDELOADING = "MSG_QUESTIONHIDELOADING";
        public static string MSG_QUESTIONSHOWLOADING = "MSG_QUESTIONSHOWLOADING";
        public static string MSG_PAPERQUERYPAGECOMPLETE = "MSG_PAPERQUERYPAGECOMPLETE"; 
        public static string MSG_REFRESHTHEMEPAPERLIST = "MSG_REFRESHTHEMEPAPERLIST";
        public static string MSG_REFRESHSELECTSTUDENT = "MSG_REFRESHSELECTSTUDENT";
        public static string MSG_REFRESHQUESTIONANSWERDETAIL = "MSG_REFRESHQUESTIONANSWERDETAIL";
        public static string MSG_REFRESHSTUDENTANSWERSTATS = "MSG_REFRESHSTUDENTANSWERSTATS";
        public static string MSG_HIDEOKANDCANCELCTRL = "MSG_HIDEOKANDCANCELCTRL";
        public static string MSG_REFLUSHTEXTDATA = "MSG_REFLUSHTEXTDATA";
        public static string MSG_PROPERTYCHANGE = "MSG_PROPERTYCHANGE";
        public static string MSG_REFRESHHOMEWORKLIST = "MSG_REFRESHHOMEWORKLIST";
        public static string MSG_REFRESHRECORDLIST = "MSG_REFRESHRECORDLIST";
        public static string MSG_REFRESHEXAMLIST = "MSG_REFRESHEXAMLIST";
        public static string MSG_CHANGESTUDENTPAPERRESULT = "MSG_CHANGESTUDENTPAPERRESULT";
        public static string MSG_CHANGEXAMCENTERPAPER = "MSG_CHANGEXAMCENTERPAPER";
        public static string MSG_CREATEPAPER = "MSG_CREATEPAPER";
        public static string MSG_PAPERRATIOVIEWCLOSED = "MSG_PAPERRATIOVIEWCLOSED";
    }
}
