/*
 * Holds one picture or picture result, used both in request bodies and in responses. It extends
 * WorksModel and maps the shared members onto its JSON fields: Id is built from picId, Name and
 * SnapshotUrl read and write picName and snapshotUrl, and ResourceType converts resourceType
 * through EnumUtils in both directions. Creator is computed from creatorName and creatorType.
 * Several fields raise PropertyChanged for binding, while ResultSnapShot and IsChoice are
 * JsonIgnore view state. Members redeclared here hide the WorksModel ones of the same names, so
 * code holding the object as WorksModel reads the base values.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MelroRex.LaunchUtils;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;


namespace RalmeNix.JsonModel.WorksLibrary
{
    public class PictureInfo : WorksModel, IWorksModelBase
    {

        /// <summary>
        /// 是否分享 0未分享 1分享
        /// </summary>

        private string _isShared;
        /// <summary>
        /// Has no default here, unlike ClassWorkItem's "0", so it stays null when the JSON omits
        /// it.
        /// </summary>
        public string isShared
        {
            get { return _isShared; }
            set { _isShared = value; RaisePropertyChanged("isShared"); }
        }
     
        /// <summary>
        /// 图片批注数量
        /// 默认值：0
        /// </summary>
        private string _commentCount;
        public string commentCount
        {
            get { return _commentCount; }
            set { _commentCount = value; RaisePropertyChanged("commentCount"); }
        }

        /// <summary>
        /// 图片创建时间
        /// </summary>
        public string createTime { get; set; }

        /// <summary>
        /// 创建者ID，可为老师或者学生
        /// </summary>
        public string creatorId { get; set; }

        /// <summary>
        /// 创建者名称，可为老师或者学生
        /// </summary>
        private string _creatorName;
        /// <summary>
        /// Creator is computed from this field, but this setter raises only creatorName, so a
        /// binding on Creator is not refreshed.
        /// </summary>
        public string creatorName
        {
            get { return _creatorName; }
            set { _creatorName = value; RaisePropertyChanged("creatorName"); }
        }

        /// <summary>
        /// 0老师1学生
        /// </summary>
        public string creatorType { get; set; }

        /// <summary>
        /// 最后修改时间
        /// </summary>
        public string lastModifyTime { get; set; }

        /// <summary>
        /// 图片ID
        /// </summary>
        public string picId { get; set; }

        /// <summary>
        /// 图片名称
        /// </summary>
        private string _picName;
        /// <summary>
        /// Name reads and writes this field; the setter raises picName only, never Name.
        /// </summary>
        public string picName
        {
            get { return _picName; }
            set { _picName = value; RaisePropertyChanged("picName"); }
        }

        /// <summary>
        /// 图片原图鉴权地址
        /// </summary>
        private string _picUrl;
        public string picUrl
        {
            get { return _picUrl; }
            set { _picUrl = value; RaisePropertyChanged("picUrl"); }
        }


        /// <summary>
        /// 资源类型 0 图片,1图片结果
        /// </summary>
        public string resourceType { get; set; }

        /// <summary>
        /// 图片快照地址，显示大小80宽，高度：scale
        /// 的公式为
        /// 160/宽 = 批注图片高/宽
        /// </summary>
        public string snapshotUrl { get; set; }

        /// <summary>
        /// 生效或失效
        /// </summary>
        private string _status;
        public string status
        {
            get { return _status; }
            set { _status = value; RaisePropertyChanged("status"); }
        }

        private string _isDel;
        public string isDel
        {
            get{return _isDel;}
            set{_isDel=value;RaisePropertyChanged("isDel");}
        }

        /// <summary>
        /// 视频格式为HLS（m3u8）和3GP格式的URL链接。
        /// 当isStreamFile为1
        /// 时有效。
        /// </summary>
        public string streamUrl { get; set; }

        /// <summary>
        /// 是否是流式文件
        /// 1是流式0不是流式
        /// </summary>
        public string isStreamFile { get; set; }

        /// <summary>
        /// 班级权属资源允许传入，如果传入值，则添加资源数据权限
        /// </summary>
        public string catalogId { get; set; }

        /// <summary>
        /// 课后结果为评论内容；作业结果为点评id；
        /// 课堂分享外评论端口传catalogId
        /// </summary>
        private string _commentId;
        public string commentId
        {
            get { return _commentId; }
            set { _commentId = value;RaisePropertyChanged("commentId"); }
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
        private string _likeCount;
        public string likeCount
        {
            get { return _likeCount; }
            set { _likeCount = value; RaisePropertyChanged("likeCount"); }
        }
        /// <summary>
        /// Typed as object and kept out of JSON, so it holds whatever the caller stores for
        /// display.
        /// </summary>
        private object resultSnapShot;
        [JsonIgnore]
        public object ResultSnapShot
        {
            get{ return resultSnapShot; }
            set{ resultSnapShot= value; RaisePropertyChanged("ResultSnapShot"); }
        }

        /// <summary>
        /// A JsonIgnore choice flag kept apart from the inherited IsSelected; setting one does not
        /// change the other.
        /// </summary>
        private bool _isChoice;
        [JsonIgnore]
        public bool IsChoice
        {
            get { return _isChoice; }
            set { _isChoice = value; RaisePropertyChanged("IsChoice"); }
        }
        public string everCompared { get; set; }
        #region IWorksModelBase 成员

        /// <summary>
        /// Prefixes F_ to picId, so "42" gives "F_42" and a null picId gives "F_"; the setter
        /// discards its value.
        /// </summary>
        public string Id { get { return "F_" + picId; } set { } }

        /// <summary>
        /// Setting the enum rewrites the resourceType string through EnumUtils.EnumToString, so the
        /// JSON field follows it, unlike ClassPictureCatalog whose setter ignores the value.
        /// </summary>
        public WorksFileTypes ResourceType
        {
            get { return EnumUtils.StringToEnum<WorksFileTypes>(resourceType); }
            set { resourceType = EnumUtils.EnumToString(value); }
        }

        public string Name
        {
            get { return picName; }
            set { picName = value; }
        }

        public string Creator
        {
            get
            {
               
                    // For creatorType "3" appends 家长 to creatorName, so "A" reads as "A家长"; for
                    // any other type, or null, it returns creatorName unchanged. The setter stores
                    // the raw name, so reading Creator back after a set can differ from what was
                    // written.
                    return creatorType != null && creatorType.Equals("3") ? creatorName + "家长" : creatorName;
               
            }
            set { creatorName = value; }
        }

        public string SnapshotUrl
        {
            get { return snapshotUrl; }
            set
            {
                snapshotUrl = value;
                RaisePropertyChanged("SnapshotUrl");
            }
        }

        /// <summary>
        /// Always returns "0" and ignores assignments, unlike ClassPictureCatalog, which stores a
        /// count.
        /// </summary>
        public string PictureCount
        {
            get
            {
                return "0";
            }
            set { }
        }

        /// <summary>
        /// Declares its own auto-property hiding WorksModel.IsClassWorks with separate storage: a
        /// value set through a WorksModel reference is not seen here, and the reverse also holds.
        /// </summary>
        public bool IsClassWorks
        {
            get;
            set;
        }
        #endregion

        #region 获取我的图片库满足（条件:有批注的图片信息）

        /// <summary>
        /// 图片md5,作用：ai与ak匹配
        /// </summary>
        public string fileMd5 { get; set; }

        /// <summary>
        /// Not initialized, so it stays null unless the JSON or a caller fills it.
        /// </summary>
        public List<PicCatalog> pictureCatalogList { get; set; }
        #endregion

        #region 上传图片结果
        public string isSuccess { get; set; }
        #endregion


    }
}
