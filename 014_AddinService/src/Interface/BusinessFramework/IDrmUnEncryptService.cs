namespace AddinService.Interface.BusinessFramework
{
    /// <summary>
    /// Decrypts DRM-protected books.
    /// </summary>
    public interface IDrmUnEncryptService
    {
        /// <summary>
        /// contentKey is the key needed to decrypt the file.
        /// </summary>
        void DrmBook(string bookId, string drmFilePath, string saveFilePath, string contentKey);
       /// <summary>
       /// drm guid 解压
       /// </summary>
       /// <param name="drmFilePath">原始guid</param>
       /// <param name="saveFilePath">解压后地址</param>
       /// <param name="contentKey">volume guid</param>
       /// <returns></returns>
        bool DrmUnpackaged(string drmFilePath, string saveFilePath, string contentKey);


    }
}
