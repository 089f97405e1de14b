/*
 * Holds one item of the class works view on top of WorksModel. It mixes work fields (sharing,
 * stream file, comment, recommendation, likes, resource type) with catalog fields and an IsCatalog
 * flag. CatalogType, isShared, CreatorId, commentId, isRecommend, likeCount and InCatalogView
 * raise PropertyChanged through WorksModel.RaisePropertyChanged; the rest are plain
 * auto-properties. Id and Name are not redeclared, so the WorksModel auto-properties serve them.
 */
using MelroRex.LaunchUtils;

namespace RalmeNix.JsonModel.WorksLibrary
{
    public class ClassWorkItem : WorksModel
    {
        /// <summary>
        /// Backed by _catalogType, declared further down with the default "1", so an item whose
        /// catalog type was never set reports "1".
        /// </summary>
        public string CatalogType
        {
            get { return _catalogType; }
            set { _catalogType = value;  RaisePropertyChanged("CatalogType"); }
        }
        /// <summary>
        /// 是否分享
        /// </summary>
        private string _isShared = "0";

        /// <summary>
        /// 是否分享 0未分享 1分享
        /// </summary>
        public string isShared
        {
            get { return _isShared; }
            set { _isShared = value; RaisePropertyChanged("isShared"); }
        }

        public string isDefault { get; set; }
        private string _catalogType = "1";
        /// <summary>
        /// Starts as an empty string rather than null, so comparisons against CreatorId work before
        /// it is assigned.
        /// </summary>
        private string creatorId = "";
        public string CreatorId
        {
            get { return creatorId; }
            set { creatorId = value; RaisePropertyChanged("CreatorId"); 
            }
        }
        /// <summary>
        /// Plain auto-property: changing IsCatalog after binding raises no notification.
        /// </summary>
        public bool IsCatalog { get; set; }
        /// <summary>
        /// 是否是流式文件
        /// 1是流式0不是流式
        /// </summary>
        public string isStreamFile { get; set; }
        /// <summary>
        /// 视频格式为HLS（m3u8）和3GP格式的URL链接。
        /// 当isStreamFile为1
        /// 时有效。
        /// </summary>
        public string StreamUrl { get; set; }


        #region 创作结果
        /// <summary>
        /// 原始文件的远程服务器地址
        /// 课后练习结果为空字符
        /// </summary>
        public string SourceFileRemotePath { get; set; }
        #endregion

        #region 作业老师结果、
        /// <summary>
        /// 老师结果ID，学生结果为0
        /// </summary>
        public string RemoteId { get; set; }
        /// <summary>
        /// 课前评论评论列表id;课中课后评论列表id;作业老师点评id
        /// </summary>
        private string _commentId;
        public string commentId
        {
            get { return _commentId; }
            set { _commentId = value; RaisePropertyChanged("commentId"); }
        }
        /// <summary>
        /// 是否推荐,0未推荐，1推荐
        /// 默认值："0"
        /// 作业结果接口返回为null
        /// </summary>
        private string _isRecommend;
        public string isRecommend
        {
            get { return _isRecommend; }
            set { _isRecommend = value; RaisePropertyChanged("isRecommend"); }
        }
        /// <summary>
        /// 点赞数。可赞图片分享：点赞
        /// 数、课后结果：点赞数、课堂
        /// 分享外：点赞数
        /// 默认值：0
        /// </summary>
        private string _likeCount = "0";
        /// <summary>
        /// Kept as a string, so adding or removing likes means parsing the value and formatting it
        /// back.
        /// </summary>
        public string likeCount
        {
            get { return _likeCount; }
            set { _likeCount = value; RaisePropertyChanged("likeCount"); }
        }

        #endregion 作业老师结果

        /// <summary>
        /// 作品分类：0 图片; 1 图片结果; 2 文本结果; 3 语音与图片; 4 语音; 5 视频; 6 视频与图片; 7 文本结果包含物理语音; 8 文本结果包含物理语音和图片
        /// </summary>
        public string resourceType { get; set; }
        /// <summary>
        /// These catalog fields raise no PropertyChanged, so a view bound to them keeps showing old
        /// values if they change later.
        /// </summary>
        public string CatalogId { get; set; }
        public string CatalogName { get; set; }
        public string ParentCatalogId { get; set; }
        public string CatalogCover { get; set; }

        /// <summary>
        /// 是否在目录中
        /// </summary>
        private bool _inCatalogView;
        public bool InCatalogView
        {
            get { return _inCatalogView; }
            set { _inCatalogView = value; RaisePropertyChanged("InCatalogView"); }
        }
    }
}
