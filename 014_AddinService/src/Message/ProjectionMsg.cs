/*
 * Defines fourteen static message-name strings, each holding text identical to its field name and
 * all sharing the MSG_PROJECTION_ prefix.
 */
namespace AddinService.Message
{
    public class ProjectionMsg
    {
        /// <summary>
        /// Like every field here it is static but not readonly, so a runtime assignment changes the
        /// text seen by all later readers.
        /// </summary>
        public static string MSG_PROJECTION_STATUS_CHANGED = "MSG_PROJECTION_STATUS_CHANGED";
        public static string MSG_PROJECTION_ALL_CLOSED = "MSG_PROJECTION_ALL_CLOSED";
        public static string MSG_PROJECTION_RELOAD = "MSG_PROJECTION_RELOAD";
        public static string MSG_PROJECTION_DISCONNECT = "MSG_PROJECTION_DISCONNECT";

        public static string MSG_PROJECTION_SET_NAME = "MSG_PROJECTION_SET_NAME";
        /// <summary>
        /// Its text differs from MSG_PROJECTION_SET_NAME only by the SINGLE_ part, so the two are
        /// distinct strings under exact comparison.
        /// </summary>
        public static string MSG_PROJECTION_SET_SINGLE_NAME = "MSG_PROJECTION_SET_SINGLE_NAME";
        public static string MSG_PROJECTION_DATA_INIT = "MSG_PROJECTION_DATA_INIT";
        public static string MSG_PROJECTION_ZOOM_OUT = "MSG_PROJECTION_ZOOM_OUT";
        public static string MSG_PROJECTION_ZOOM_IN = "MSG_PROJECTION_ZOOM_IN";
        public static string MSG_PROJECTION_CLEAR_ONE = "MSG_PROJECTION_CLEAR_ONE";
        public static string MSG_PROJECTION_SHUTDOWN_ONE = "MSG_PROJECTION_SHUTDOWN_ONE";
        public static string MSG_PROJECTION_RESET_ZOOM_STATE = "MSG_PROJECTION_RESET_ZOOM_STATE";
        public static string MSG_PROJECTION_REMOVE_ALL_SESSION = "MSG_PROJECTION_REMOVE_ALL_SESSION";

        public static string MSG_PROJECTION_VIEW_LOADED_CHANGED = "MSG_PROJECTION_VIEW_LOADED_CHANGED";

    }
}
