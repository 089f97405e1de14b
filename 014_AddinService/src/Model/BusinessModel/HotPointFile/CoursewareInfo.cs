namespace AddinService.Model.BusinessModel.HotPointFile
{
    /// <summary>
    /// 课件Info
    /// </summary>
    public class CoursewareInfo
    {
        /// <summary>
        /// 未加密
        /// </summary>
        public const string NotDecryption = "1"; 

        /// <summary>
        /// 准备加密
        /// </summary>
        public const string ReadyDecryption = "2";

        /// <summary>
        /// 正在加密中
        /// </summary>
        public const string IsDecrypting = "3";

        /// <summary>
        /// 加密完成
        /// </summary>
        public const string SuccessDecryption = "4";

        /// <summary>
        /// 加密失败
        /// </summary>
        public const string FailDecryption = "5";

        /// <summary>
        /// 课件编号
        /// </summary>
        public string CoursewareID { get; set; }

        /// <summary>
        /// 课件标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 课件排序编码
        /// </summary>
        public string ContentNo { get; set; }

        /// <summary>
        /// 课件描述
        /// </summary>
        public string CoursewareDes { get; set; }

        /// <summary>
        /// 课件类型
        /// </summary>
        public string CoursewareType { get; set; }

        /// <summary>
        /// 加密状态
        /// </summary>
        public string EncryptState { get; set; }

        /// <summary>
        /// 加密秘钥
        /// </summary>
        public string ContentKey { get; set; }
    }
}
