/*
 * Defines seven static message-name strings whose text equals their field names, keeping the field
 * names' mixed case exactly.
 */
namespace AddinService.Message
{
    public class PushMsg
    {
        /// <summary>
        /// Unlike most names in this namespace the text is mixed case, so it matches only under a
        /// comparison that keeps or ignores case consistently with this spelling.
        /// </summary>
        public static string MSG_StartDown = "MSG_StartDown";
        public static string MSG_DownComplate = "MSG_DownComplate";

        /// <summary>
        /// 课堂上看微课回调
        /// </summary>
        public static string MSG_PLChoiceStuCallBack = "MSG_PLChoiceStuCallBack";

        /// <summary>
        /// 课堂上看照片回调
        /// </summary>
        public static string MSG_PicChoiceStuCallBack = "MSG_PicChoiceStuCallBack";
        public static string MSG_MindMapChoiceStuCallBack = "MSG_MindMapChoiceStuCallBack";

        /// <summary>
        /// 切换资源
        /// </summary>
        public static string MSG_PUT_SwitchResource = "MSG_PUT_SwitchResource";

        /// <summary>
        /// 关闭切换资源界面 刷新
        /// </summary>
        public static string MSG_Close_RefreshWorkList = "MSG_Close_RefreshWorkList";
    }
}
