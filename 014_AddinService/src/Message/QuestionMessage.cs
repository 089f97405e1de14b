/*
 * Defines seven static message-name strings, each holding text identical to its field name.
 */
namespace AddinService.Message
{
    public class QuestionMessage
    {
        /// <summary>
        /// 题目上传文件
        /// </summary>
        public static string MSG_QUESTIONUPLOADFILE = "MSG_QUESTIONUPLOADFILE";

        /// <summary>
        /// 保存题目
        /// </summary>
        public static string MSG_SAVEQUESTION = "MSG_SAVEQUESTION";
        public static string MSG_IMPORTQUESTION = "MSG_IMPORTQUESTION";
        public static string MSG_REFRESHQUESTION = "MSG_REFRESHQUESTION";
        /// <summary>
        /// These two texts are shorter than PaperMsg's MSG_QUESTIONSHOWLOADING and
        /// MSG_QUESTIONHIDELOADING, so the two pairs are separate strings.
        /// </summary>
        public static string MSG_SHOWLOADING = "MSG_SHOWLOADING";
        public static string MSG_HIDELOADING = "MSG_HIDELOADING";
        public static string MSG_ADDANSWERRATION = "MSG_ADDANSWERRATION";
    }
}
