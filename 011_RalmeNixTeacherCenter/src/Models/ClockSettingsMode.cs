namespace RalmeNix.TeacherCenter.Models
{
    /// <summary>
    /// 倒计时设置类（响铃、闪烁在结束时开始）
    /// </summary>
    public class ClockSettingsMode
    {
        /// <summary>
        /// 用户ID
        /// </summary>
        public string UserId { get; set; }
        public bool IsSequence { get; set; }
        /// <summary>
        /// 响铃
        /// </summary>
        public bool IsVoiceOn { get; set; }
        /// <summary>
        /// 闪烁
        /// </summary>
        public bool IsFlashOn { get; set; }

    }
}
