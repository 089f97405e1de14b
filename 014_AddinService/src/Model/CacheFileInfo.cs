namespace AddinService.Model
{
    using System;

    /// <summary>
    /// 教学课本缓存文件信息
    /// </summary>
    public class CacheFileInfo
    {
        /// <summary>
        /// md5码
        /// </summary>
        public string Md5Code { set; get; }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string Name { set; get; }

        /// <summary>
        /// 远程路径
        /// </summary>
        public string RemotePath { set; get; }

        /// <summary>
        /// 本地路径
        /// </summary>
        public string LocalPath { set; get; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public string Size { set; get; }

        /// <summary>
        /// 引用次数
        /// </summary>
        public long RefrenceCount { set; get; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public System.DateTime LastModifyTime { set; get; }

        /// <summary>
        /// 预留参数
        /// </summary>
        public string Reserve { set; get; }

        /// <summary>
        /// 下载教学课本文件所需要的ftp路径
        /// </summary>
        public string FtpPath { set; get; }
    }
}
