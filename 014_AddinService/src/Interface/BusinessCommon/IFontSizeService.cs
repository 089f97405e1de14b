namespace AddinService.Interface.BusinessCommon
{
    using AddinService.Enum.ResourcePlayer;

    /// <summary>
    /// 字号服务
    /// </summary>
    public interface IFontSizeService
    {
        /// <summary>
        /// 是否包含某些环境下的配置
        /// </summary>
        /// <param name="environment">环境</param>
        /// <returns>如果包含则返回真，反之返回假</returns>
        bool IsContainEnvironment(ResourceEnvironment environment);

        /// <summary>
        ///  获取字号
        /// </summary>
        /// <param name="environment">环境</param>
        /// <returns>字号</returns>
        double GetFontSizeByEnvironment(ResourceEnvironment environment);

        /// <summary>
        /// 设置字号
        /// </summary>
        /// <param name="environment">环境</param>
        /// <param name="fontSize">字号</param>
        void SetValue(ResourceEnvironment environment, double fontSize);
        
        /// <summary>
        /// 获取按钮对应的文字
        /// </summary>
        /// <returns>按钮对应的文字</returns>
        string GetBtnContent();

        /// <summary>
        /// 获取下一个在授课中心的字号
        /// </summary>
        /// <returns>字号</returns>
        double GetNextTeacherCenterFontSize();

        /// <summary>
        /// 获取当前在授课中心的字号
        /// </summary>
        /// <returns>字号</returns>
        double GetCurrentTeacherCenterFontSize();
    }
}
