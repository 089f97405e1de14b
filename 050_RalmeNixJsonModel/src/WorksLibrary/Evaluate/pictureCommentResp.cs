/*
 * Shared response shape for adding and deleting picture comments: a delete flag, the comment id
 * and the server result, inherited unchanged by both responses.
 */
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;

namespace RalmeNix.JsonModel.WorksLibrary.Evaluate {
    public class pictureCommentResp : IRespBase {
        /// <summary>
        /// 返回数据是否被删除
        /// </summary>
        public string isDelete { get; set; }

        public ServerResult serverResult { get; set; }

        /// <summary>
        /// 评论的ID
        /// </summary>
        public string commentId { get; set; }
    }
}
