namespace RalmeNix.DBCommon.Resource
{
    /// <summary>
    /// 查找资源文件
    /// </summary>
    /// <param name="md5">文件MD5值</param>
    /// <param name="ftp">资源文件FTP地址</param>
    /// <returns>资源文件是否找到</returns>
    public delegate bool FindFileHandle(string md5, out string ftp);
}
