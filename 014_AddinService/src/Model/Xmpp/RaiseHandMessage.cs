namespace AddinService.Model.Xmpp
{
    /// <summary>
    /// Raised-hand notice naming the current material and the connection session.
    /// </summary>
    public class RaiseHandMessage
    {
        /// <summary>
        /// 当前素材Id
        /// </summary>
        public string currentCourseId { get; set; }
        /// <summary>
        /// 连接session id
        /// </summary>
        public string sessionId { get; set; }
    }
}
