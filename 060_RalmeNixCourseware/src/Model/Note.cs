namespace RalmeNix.Courseware.Model
{
    /// <summary>
    /// epub3 页面上的笔记（页面 pupToolbar 回调传入的 JSON）
    /// </summary>
    public class Note
    {
        /// <summary>
        /// 笔记Id
        /// </summary>
        public string noteid { get; set; }
    }
}
