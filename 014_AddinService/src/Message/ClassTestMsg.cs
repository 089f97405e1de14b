/*
 * Holds one static string constant whose text is identical to its own field name.
 */
namespace AddinService.Message
{
    public class ClassTestMsg
    {
        public static string MSG_ADDNEWQUESTIONTOPAPER = "MSG_ADDNEWQUESTIONTOPAPER";
    }
}
