namespace AddinService.Interface.BusinessCommon
{
    using AddinService.Enum;

    /// <summary>
    /// 语言服务
    /// </summary>
    public interface ILanguageService
    {
        /// <summary>
        /// Returns the language in use as an enum. ReadLanguage returns the stored setting as a
        /// string, and WriteLanguage reports through its bool whether the write succeeded.
        /// </summary>
        LanguageType GetCurrentLanguageType();

        /// <summary>
        /// 获取本地的语言
        /// </summary>
        /// <returns>本地的语言</returns>
        string ReadLanguage();

        /// <summary>
        /// 让语言配置写到文件
        /// </summary>
        /// <param name="language">对应的语言</param>
        /// <returns>是否成功成功返回真，失败返回假</returns>
        bool WriteLanguage(string language);
    }
}
