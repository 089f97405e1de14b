/*
 * Defines four static string fields whose values repeat their names; since they are not const,
 * every reference reads the current field value at runtime rather than a compiled-in copy.
 */
namespace AddinService.Message
{
    public class LessonPackageMessage
    {
        public static string MSG_LESSONPACKAGE_PUBLISHED = "MSG_LESSONPACKAGE_PUBLISHED";
        public static string MSG_LESSONPACKAGE_ADDPPTPREPARELOG = "MSG_LESSONPACKAGE_ADDPPTPREPARELOG";
        public static string MSG_LESSONPACKAGE_FLUSHPPTLISTDATA = "MSG_LESSONPACKAGE_FLUSHPPTLISTDATA";
        public static string MSG_LESSONPACKAGE_EDITED = "MSG_LESSONPACKAGE_EDITED"; 
    }
}
