using System.Collections.Generic;

namespace AddinService.Model.Xmpp
{
    /// <summary>
    /// The property names match the message's JSON keys, so renaming them breaks parsing.
    /// </summary>
    public class ClassCommentMessage
    {
        /// <summary>
        ///  求赞点赞状态 2：求赞 1：点赞
        /// </summary>
        public string zanState { get; set; }

        /// <summary>
        /// 点赞人数
        /// </summary>
        public List<string> agreeZanList { get; set; }

        /// <summary>
        /// 评价对象名称
        /// </summary>
        public string evaluateObjectName { get; set; }

        /// <summary>
        /// 评价对象id
        /// </summary>
        public string evaluateObjectId { get; set; }

        /// <summary>
        /// 评价对象类型
        /// </summary>
        public string evaluateObjectType { get; set; }
    }
}
