namespace RalmeNix.Bootstrap.Enums
{
    /// <summary>
    /// 用户修改类型
    /// </summary>
    public enum UserEditType
    {
        /// <summary>
        /// 修改密码
        /// </summary>
        PassWord,
        ModityPassword = PassWord,
        /// <summary>
        /// 修改基本信息
        /// </summary>
        Informattion,
        Complete = Informattion
    }
}
