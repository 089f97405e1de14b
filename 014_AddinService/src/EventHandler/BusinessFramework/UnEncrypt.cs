namespace AddinService.EventHandler.BusinessFramework
{
    using System;

    /// <summary>
    /// 解密文件
    /// </summary>
    /// <param name="encryptFilePath">加密文件路径</param>
    /// <param name="unEncryptFilePath">解密文件路径</param>
    /// <param name="contentKey">密钥</param>
    /// <returns>成功或者失败</returns>
    public delegate bool UnEncrypt(string encryptFilePath, string unEncryptFilePath, string contentKey);
}
