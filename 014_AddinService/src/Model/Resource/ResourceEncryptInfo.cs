namespace AddinService.Model.Resource
{
    /// <summary>
    /// 资源是否加密
    /// </summary>
    public class ResourceEncryptInfo
    {
        /// <summary>
        /// 加密后的密匙
        /// </summary>
        public string ContentKey { get; set; }

        /// <summary>
        /// 资源解密状态，为空为不加密
        /// </summary>
        public ResourceEncryptStatus EncryptState { get; set; }
    }
}
