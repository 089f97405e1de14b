using System.Collections.Generic;

namespace AddinService.Model.Xmpp
{
    /// <summary>
    /// A trimmed form of ClassCommentMessage that holds only the like state and the list of users.
    /// </summary>
    public class CommentMessage
    {
        /// <summary>
        ///  求赞点赞状态 2：求赞 1：点赞
        /// </summary>
        public string zanState { get; set; }

        /// <summary>
        /// 点赞人数
        /// </summary>
        public List<string> agreeZanList { get; set; }
    }
}
