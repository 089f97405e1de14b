namespace RalmeNix.TeacherCenter.Models
{
    /// <summary>
    /// 答题时间显示类
    /// </summary>
    public class AnswerInfoModel
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }
        /// <summary>
        /// 答题时间
        /// </summary>
        public float AnswerTime { get; set; }
    }
}
