/*
 * Flag set of the teaching conditions currently in effect. Members are powers of two, so they
 * combine with |; for example, FullScreen | Question is 12. Normal = 0 means no flag, and
 * HasFlag(Normal) is true for any value. The Description texts use System.ComponentModel's
 * attribute.
 */
using System.ComponentModel;

namespace AddinService.Enum
{
    /// <summary>
    /// 授课环境类型
    /// </summary>
    [System.Flags]
    public enum TeachCondition
    {
        /// <summary>
        /// 普通场景
        /// </summary>
        [Description("普通场景")]
        Normal = 0,

        /// <summary>
        /// 画笔橡皮擦场景
        /// </summary>
        [Description("画笔或橡皮擦下")]
        PaintOrEraser = 1,

        /// <summary>
        /// 幕布/聚光灯/放大镜
        /// </summary>
        [Description("幕布/聚光灯/放大镜下")]
        Effect = 2,

        /// <summary>
        /// 资源窗口全屏
        /// </summary>
        [Description("资源窗口全屏")]
        FullScreen = 4,

        /// <summary>
        /// 课堂提问中
        /// </summary>
        [Description("课堂提问中")]
        Question = 8,
        /// <summary>
        /// From here each Description repeats the member name, and the values keep doubling up to
        /// 512.
        /// </summary>
        [Description("CaptureScene")]
        CaptureScene = 16,
        [Description("HideBrush")]
        HideBrush = 32,
        [Description("HideSpotlight")]
        HideSpotlight = 64,
        [Description("TeachPage")]
        TeachPage = 128,
        [Description("TeachToolsbarRecordsHide")]
        TeachToolsbarRecordsHide = 256,
        [Description("TeachToolsbarToolsHide")]
        TeachToolsbarToolsHide = 512,
    }
}
