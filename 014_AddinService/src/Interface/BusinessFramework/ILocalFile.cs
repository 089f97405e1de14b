namespace AddinService.Interface.BusinessFramework
{
    /// <summary>
    /// 判断文件是否保存在本地Ftp磁盘中
    /// </summary>
    public interface ILocalFile {
        /// <summary>
        /// 是否是本地文件，初始判定
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns>返回假傻时需要进一部进行MD5判定</returns>
        bool IsLocalFtp(string path);

        /// <summary>
        /// 是否是本地文件，综合判定
        /// 只有当此重载方法返回假时，才可获取文件MD5码
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <param name="md5">文件的MD5码</param>
        /// <returns>判定是否在存储文件夹中</returns>
        bool IsLocalFtp(string path, out string md5);
    }
}
