/*
 * Defines sixteen static message-name strings, each holding text identical to its field name, most
 * with a short description. The six MSG_REMOTECLOCKWINDOW_ texts are separate strings from
 * ClockMsg's MSG_CLOCK_ texts, so the two sets never compare equal. As elsewhere in this
 * namespace, the fields are static but not readonly.
 */
namespace AddinService.Message
{
    public class ResourcePlayerMsg
    {
        /// <summary>
        /// The text keeps the REFLUSH spelling of the field name, so it differs from any
        /// REFRESH-based message text in the other classes.
        /// </summary>
        public static string MSG_REFLUSHDSOCONTROL = "MSG_REFLUSHDSOCONTROL";
        /// <summary>
        /// Distinct from every other message text in the namespace, including the photo and video
        /// projection ones below.
        /// </summary>
        public static string MSG_RESOURCEFULLSCREEN = "MSG_RESOURCEFULLSCREEN";

        /// <summary>
        /// 关闭图片的同屏窗体
        /// </summary>
        public static string MSG_PHOTOPROJECTION_CLOSE = "MSG_PHOTOPROJECTION_CLOSE";

        /// <summary>
        /// 更新图片的同屏窗口
        /// </summary>
        public static string MSG_PHOTOPROJECTION_UPDATE = "MSG_PHOTOPROJECTION_UPDATE";

        /// <summary>
        /// 关闭视频拉屏窗体
        /// </summary>
        public static string MSG_VIDEOSCREEN_CLOSE = "MSG_VIDEOSCREEN_CLOSE";

        /// <summary>
        /// 远程打开计时器
        /// </summary>
        public static string MSG_REMOTECLOCKWINDOW_OPEN = "MSG_REMOTECLOCKWINDOW_OPEN";

        /// <summary>
        /// 远程开始计时
        /// </summary>
        public static string MSG_REMOTECLOCKWINDOW_START = "MSG_REMOTECLOCKWINDOW_START";

        /// <summary>
        /// 远程暂停计时
        /// </summary>
        public static string MSG_REMOTECLOCKWINDOW_PAUSE = "MSG_REMOTECLOCKWINDOW_PAUSE";

        /// <summary>
        /// 远程继续计时
        /// </summary>
        public static string MSG_REMOTECLOCKWINDOW_CONTINUE = "MSG_REMOTECLOCKWINDOW_CONTINUE";

        /// <summary>
        /// 远程停止计时
        /// </summary>
        public static string MSG_REMOTECLOCKWINDOW_STOP = "MSG_REMOTECLOCKWINDOW_STOP";

        /// <summary>
        /// 远程关闭计时器
        /// </summary>
        public static string MSG_REMOTECLOCKWINDOW_CLOSE = "MSG_REMOTECLOCKWINDOW_CLOSE";

        /// <summary>
        /// 打开答题器
        /// </summary>
        public static string MSG_HANDSUP_OPEN = "MSG_HANDSUP_OPEN";

        /// <summary>
        /// 关闭答题器
        /// </summary>
        public static string MSG_HANDSUP_CLOSE = "MSG_HANDSUP_CLOSE";

        /// <summary>
        /// 暂停媒体播放器
        /// </summary>
        public static string MSG_PAUSEMEDIAPLAYER = "MSG_PAUSEMEDIAPLAYER";

        /// <summary>
        /// 设置所有窗口是否可见
        /// </summary>
        public static string MSG_ALLWINDOWVISIABLE = "MSG_ALLWINDOWVISIABLE";

        /// <summary>
        /// Has no description, unlike most of the fields above; being static but not readonly, its
        /// value can be replaced at runtime like the others.
        /// </summary>
        public static string MSG_TOPWINCHANGING = "MSG_TOPWINCHANGING";
    }
}
