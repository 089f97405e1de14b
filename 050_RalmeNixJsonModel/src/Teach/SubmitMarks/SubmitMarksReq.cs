using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;

namespace RalmeNix.JsonModel.Teach.SubmitMarks
{
    /// <summary>
    /// Uploads one annotation screenshot. The screen size is sent so the marks can later be placed
    /// again at a different resolution; all values are strings.
    /// </summary>
    [Portal(ProtalName = "submitMarks")]
    public class SubmitMarksReq : IReqBase
    {
        /// <summary>
        /// 图片路径
        /// </summary>
        public string contenturl { get; set; }

        /// <summary>
        /// 资源包ID
        /// </summary>
        public string coursewareid { get; set; }

        /// <summary>
        /// 批注ID
        /// </summary>
        public string markid { get; set; }

        /// <summary>
        /// 页码
        /// </summary>
        public string pagenum { get; set; }

        /// <summary>
        /// 截图时的屏幕高度
        /// </summary>
        public string screenresolutionheight { get; set; }

        /// <summary>
        /// 截图时的屏幕宽度
        /// </summary>
        public string screenresolutionwidth { get; set; }

        /// <summary>
        /// 批注类型（1教案批注 2课件批注）
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string userid { get; set; }
    }
}
