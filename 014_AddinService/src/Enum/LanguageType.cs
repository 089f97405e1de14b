namespace AddinService.Enum
{
    /// <summary>
    /// 语言类别  降低与程序本身的耦合性
    /// </summary>
    public enum LanguageType
    {
        /// <summary>
        /// Explicit values keep the stored language codes stable if members are reordered.
        /// </summary>
        zh_CN = 0,

        en_US = 1
    }
}
