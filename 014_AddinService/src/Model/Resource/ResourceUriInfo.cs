/*
 * Carries a resource's local and remote addresses plus download bookkeeping: a checksum string,
 * stream and re-download flags, and whether local download is allowed. IsDownloadUri classifies
 * Uri by the HTTP prefixes in ProtocolPrefix.
 */
using AddinService.Model.SystemConfig;
using System.Linq;

namespace AddinService.Model.Resource
{
    public class ResourceUriInfo
    {
        /// <summary>
        /// URI : 本地文件路径
        /// </summary>
        public string Uri { get; set; }
        /// <summary>
        /// 远程URI : 好像只有WEB类型才有此URL
        /// </summary>
        public string RemoteUri { get; set; }

        private bool _isStream;

        //XpMD5计算
        private string _md5Code;//字符串默认设置为null

        public bool NeedReDownLoad { get; set; } //是否重新下载

        public ResourceUriInfo()
        {
            this.NeedReDownLoad = false;
        }

        public string Md5Code
        {
            get { return _md5Code; }
            set { _md5Code = value; }
        }

        public bool IsStream
        {
            get { return _isStream; }
            set { _isStream = value; }
        }

        /// <summary>
        /// 本地下载路径[在XP中没有用到此属性]
        /// </summary>
        public string LocalDownloadPath { get; set; }

        /// <summary>
        /// 是否允许本地下载
        /// </summary>
        public bool IsAllowLocalDownload { get; set; }

        public bool IsDownloadUri()
        {
            return (!string.IsNullOrEmpty(Uri) && ProtocolPrefix.DownloadPrefix.Any(downloadPrefix => Uri.StartsWith(downloadPrefix)));
        }
    }
}
