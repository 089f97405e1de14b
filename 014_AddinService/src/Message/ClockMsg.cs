/*
 * Defines three static message-name strings, each holding text identical to its field name.
 */
namespace AddinService.Message
{
    public class ClockMsg
    {
        public static string MSG_CLOCK_SHOW = "MSG_CLOCK_SHOW";
        public static string MSG_CLOCK_CLOSE = "MSG_CLOCK_CLOSE";

        public static string MSG_CLOCK_START_ANIMATION = "MSG_CLOCK_START_ANIMATION";
    }
}
