namespace AddinService.Interface.BusinessCommon
{
    /// <summary>
    /// 授权服务
    /// </summary>
    public interface ILicencseService
    {
        /// <summary>
        /// 获取授权状态
        /// </summary>
        /// <returns>状态</returns>
        bool GetLicencseStatu();
    }
}
