/*
 * Reply for getMarkList carrying a single annotation record: its id, image location, page number
 * and the screen size at capture. All of these are strings and match the fields that
 * SubmitMarksReq sends.
 */
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.Teach.GetMarkList
{
    [Portal(ProtalName = "getMarkList")]
    public class GetMarkListResp : IRespBase
    {
        /// <summary>
        /// 图片路径
        /// </summary>
        public string contenturl { get; set; }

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
        /// The same ServerResult status block that the other replies here carry.
        /// </summary>
        public ServerResult serverResult { get; set; }

    }
}
