namespace AddinService.Model.Xmpp
{
    /// <summary>
    /// 推送资源消息
    /// </summary>
    public class PushResourceMessage
    {
        /// <summary>
        /// 课件正版现ID
        /// </summary>
        public string contentNo { get; set; }
        /// <summary>
        /// 课件类型
        /// </summary>
        public string contentType { get; set; }
        /// <summary>
        /// 课件名称
        /// </summary>
        public string contentName { get; set; }
        /// <summary>
        /// 资源路径
        /// </summary>
        public string contentUrl { get; set; }

        /// <summary>
        /// liveUrl has no description. It sits next to streamUrl, but nothing here ties the two
        /// together.
        /// </summary>
        public string liveUrl { get; set; }

        /// <summary>
        /// 流媒体服务器路径
        /// </summary>
        public string streamUrl { get; set; }

        /// <summary>
        /// 课件密钥
        /// </summary>
        public string contentKey { get; set; }

        /// <summary>
        /// 是否加密1是2不是
        /// </summary>
        public string encryptStates { get; set; }
        /// <summary>
        /// 资源来自多媒体还是画图
        /// </summary>
        public string bookFrom { get; set; }
        /// <summary>
        /// 资源适用科目
        /// </summary>
        public string subjectName { get; set; }

        /// <summary>
        /// 资源适用的学段
        /// </summary>
        public string periodName { get; set; }

        /// <summary>
        /// 推送时间
        /// </summary>
        public string putTime { get; set; }

        /// <summary>
        /// 推送人ID
        /// </summary>
        public string putId { get; set; }

        /// <summary>
        /// 是否是从推送列表打开的，如果是推送列表打开的，保存资源的时候课件排序从插入点开始
        /// </summary>
        public bool IsFromPushList { get; set; }
    }
}
