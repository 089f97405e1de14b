/*
 * A data holder for one linked resource entry. Each of its six string properties is a plain
 * get/set over its own private field, with no validation, defaults or change notification, so null
 * or empty values pass through as given. Property names are lower camel case, so anything that
 * maps these objects by member name depends on that exact casing.
 */
namespace AddinService.Model.Xmpp
{
    /// <summary>
    /// 通过老师翻页推送的蓝色链接文件/资源列表（任务和资源库）
    /// </summary>
    public class LinkResource
    {
        private string _resourceCode;

        /// <summary>
        /// 存储资源的编号
        /// </summary>
        public string resourceCode
        {
            get { return _resourceCode; }
            set { _resourceCode = value; }
        }

        private string _storageResourceId;

        /// <summary>
        /// 存储资源ID
        /// </summary>
        public string storageResourceId
        {
            get { return _storageResourceId; }
            set { _storageResourceId = value; }
        }

        private string _storageResourceName;

        /// <summary>
        /// 存储的资源名称
        /// </summary>
        public string storageResourceName
        {
            get { return _storageResourceName; }
            set { _storageResourceName = value; }
        }

        private string _subContentType;

        /// <summary>
        /// 存储资源类型
        /// </summary>
        public string subContentType
        {
            get { return _subContentType; }
            set { _subContentType = value; }
        }


        private string _format;

        /// <summary>
        /// 资源格式
        /// </summary>
        public string format
        {
            get { return _format; }
            set { _format = value; }
        }

        private string _localPath;

        /// <summary>
        /// 文件或资源的本地路径 （老师端保存第一套课件的时候用到， 以前是通过writingBoardId得到路径， 现在没有里面， 之后所有的数据采用这种方式传递- 20160303修改）
        /// </summary>
        public string localPath
        {
            // Only the string is stored. Nothing here checks whether the path exists, is absolute
            // or points at a file.
            get { return _localPath; }
            set { _localPath = value; }
        }
    }
}
