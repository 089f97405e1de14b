/*
 * Carries the fields that describe a resource to insert. FileUrl, Name, Keyword and Description
 * raise change notifications when set, so edits to them reach bindings. All other properties are
 * plain auto-properties.
 */
using RalmeNix.LaunchMVVM.Model;

namespace RalmeNix.GeoPanel.Model
{
    /// <summary>
    /// 插入资源参数
    /// </summary>
    public class InsertResourceData : ModelBase
    {
        /// <summary>
        /// Backing fields for the four notifying properties; each starts as null until its setter
        /// runs.
        /// </summary>
        private string _fileUrl;
        /// <summary>
        /// 文件相对地址
        /// </summary>
        public string FileUrl
        {
            get
            {
                return _fileUrl;
            }
            set
            {
                // The field is assigned before RaisePropertyChanged, so handlers read the new
                // value. There is no equality check, so assigning the same value still raises the
                // notification.
                _fileUrl = value;
                RaisePropertyChanged("FileUrl");
            }
        }

        private string _name;
        /// <summary>
        /// 资源名称
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        private string _keyword;
        /// <summary>
        /// 关键字
        /// </summary>
        public string Keyword
        {
            get
            {
                return _keyword;
            }
            set
            {
                _keyword = value;
                RaisePropertyChanged("Keyword");
            }
        }

        private string _description;
        /// <summary>
        /// 资源描述
        /// </summary>
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        /// <summary>
        /// 格式
        /// </summary>
        public string Format { get; set; }
        /// <summary>
        /// MD5
        /// </summary>
        public string MD5 { get; set; }
        /// <summary>
        /// These auto-properties raise no notification. A value set later in code does not update a
        /// view that is already bound to it.
        /// </summary>
        public string bookId { get; set; }
        public string catalogId { get; set; }
        public string courseHourId { get; set; }
        public string coursewareId { get; set; }
        public string grade { get; set; }
        public string subjectId { get; set; }
        public string term { get; set; }
        public string schoolSection { get; set; }
        public string userAccount { get; set; }
        public string userName { get; set;}
        public string schoolName { get; set; }
        public string ftpUrl { get; set; }
        public string contentType { get; set; }
        public string mediaFormat { get; set; }
        public string subMediaFormat { get; set; }
        public string subContentType { get; set; }
        public string shareRange { get; set; }
    }
}
