namespace AddinService.Model.BusinessModel
{
    /// <summary>
    /// 保存在本地sqilite数据库的用户信息
    /// </summary>
    public class LocalUserInfo
    {
        #region 属性
        /// <summary>
        /// 用户名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        ///用户密码
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 退出类型
        /// </summary>
        public string ExitType { get; set; }
        /// <summary>
        /// 登录的方式
        /// {"HostMode","LanMode","AloneMode"}
        /// </summary>
        public string LoginMode { get; set; }
        /// <summary>
        /// 用户头像文件地址
        /// </summary>
        public string UserFacePath { get; set; }

        /// <summary>
        /// 皮肤键
        /// </summary>
        public string SkinKey { get; set; }

        /// <summary>
        /// 上次选择的学段
        /// </summary>
        public string LastSelectedSection { get; set; }
        /// <summary>
        /// 上次选择的学科
        /// </summary>
        public string LastSelectedSubject { get; set; }
        /// <summary>
        /// 上次选择的年级
        /// </summary>
        public string LastSelectedGrade { get; set; }
        /// <summary>
        /// 上次选择的学期
        /// </summary>
        public string LastSelectedTerm { get; set; }

        /// <summary>
        /// 昵称
        /// </summary>
        public string Nickname { get; set; }
        #endregion 属性

        #region 构造函数
        /// <summary>
        /// 初始化辅导系统用户实体类
        /// </summary>
        public LocalUserInfo()
        {
            // The last-chosen section, subject, grade and term start as empty strings rather than
            // null. Code reading them can then compare without null checks, and empty means
            // nothing was chosen yet.
            this.LastSelectedSection = string.Empty;
            this.LastSelectedSubject = string.Empty;
            this.LastSelectedGrade = string.Empty;
            this.LastSelectedTerm = string.Empty;
        }
        #endregion
    }
}
