namespace AddinService.Interface.BusinessFramework
{
    /// <summary>
    /// Data carried by an answer device message; the constants are the broadcast names.
    /// </summary>
    public class AnswerDeviceMessager
    {
        /// <summary>
        /// 答题器消息
        /// </summary>
        public const string AnswerDeviceMsg = "AnswerDeviceMsg";

        /// <summary>
        /// 答题器连接消息
        /// </summary>
        public const string AnswerDeviceConnMsg = "AnswerDeviceConnMsg";

        /// <summary>
        /// 答题器日志
        /// </summary>
        public const string AnswerDeviceLogMsg = "AnswerDeviceLogMsg";
        
        /// <summary>
        /// 设备ID
        /// </summary>
        public string DeviceId { get; set; }
        
        /// <summary>
        /// 命令
        /// </summary>
        public CommandType At { get; set; }

        /// <summary>
        /// 答题信息
        /// </summary>
        public string AnswerInfo { get; set; }

        /// <summary>
        /// 答题时间
        /// </summary>
        public float AnswerTime { get; set; }


        /// <summary>
        /// callback 通知类型
        /// </summary>
        public string cbType { get; set; }


        /// <summary>
        /// 回调数据
        /// </summary>
        public string cbMsg { get; set; }
    }
}
