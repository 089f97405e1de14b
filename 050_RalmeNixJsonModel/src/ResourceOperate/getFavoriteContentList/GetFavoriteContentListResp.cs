using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.Model;
using System.Collections.Generic;
namespace RalmeNix.JsonModel.ResourceOperate.getFavoriteContentList
{
    /// <summary>
    /// totalNum counts every match. favoriteItemList holds only the current page.
    /// </summary>
    [Portal(ProtalName="getFavoriteContentList")]
    public class GetFavoriteContentListResp:IRespBase
    {
        /// <summary>
        /// 资源总数
        /// </summary>
        public int totalNum { get; set; }
        /// <summary>
        /// 资源列表
        /// </summary>
        public List<UserFavoriteFile> favoriteItemList { get; set; }
        /// <summary>
        /// Result status from the server. Check it before trusting the list.
        /// </summary>
        public ServerResult serverResult { get; set; }
    }

    /// <summary>
    /// 资源
    /// </summary>
    public class UserFavoriteFile : ModelBase,IResourceType
    {
        /// <summary>
        /// Client-only permission flag behind IsAllowUse.
        /// </summary>
        private bool _isAllowUse;
        /// <summary>
        /// 资源ID
        /// </summary>
        public string objectid { get; set; }
        /// <summary>
        /// 收藏时间
        /// </summary>
        public string favoritesdate { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string userid { get; set; }
        /// <summary>
        /// 资源类型
        /// </summary>
        public string objecttype { get; set; }
        /// <summary>
        /// 资源条目编码
        /// </summary>
        public string objectcode { get; set; }
        /// <summary>
        /// 资源条目编号
        /// </summary>
        public string contentNo { get; set; }
        /// <summary>
        /// 父目录Id
        /// </summary>
        public string parentDirectoryId { get; set; }
        /// <summary>
        /// 父目录名称
        /// </summary>
        public string parentDirectoryName { get; set; }
        /// <summary>
        /// 父菜单ID
        /// </summary>
        public string parentid { get; set; }
        /// <summary>
        /// 父菜单名称
        /// </summary>
        public string parentname { get; set; }
        /// <summary>
        /// 排序标号
        /// </summary>
        public string serialno { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createtime { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string lastupdatetime { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 资源名称
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 资源类型
        /// </summary>
        public string contenttype { get; set; }
        /// <summary>
        /// 媒体格式
        /// </summary>
        public string mediaformat { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string creator { get; set; }
        /// <summary>
        /// 创建人名称
        /// </summary>
        public string creatorName { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string description { get; set; }
        /// <summary>
        /// Flag text sent by the server, passed through as is.
        /// </summary>
        public string flag { get; set; }
        /// <summary>
        /// 资源细分类型
        /// </summary>
        public string subContentType { get; set; }
        /// <summary>
        /// 资源细分类型名称
        /// </summary>
        public string subContentTypeName { get; set; }
        /// <summary>
        /// 是否允许编辑
        /// </summary>
        public bool hasEdit { get; set; }
        /// <summary>
        /// 是否教材资源 0、否 1、是
        /// </summary>
        public string isThemeResource { get; set; }
        /// <summary>
        /// 资源格式
        /// </summary>
        public string format { get; set; }

        /// <summary>
        /// Kept out of JSON. The client sets it after checking permission, and the change notice
        /// refreshes the bound view.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsAllowUse
        {
            get { return _isAllowUse; }
            set
            {
                _isAllowUse = value;
                this.RaisePropertyChanged("IsAllowUse");
            }
        }
        /// <summary>
        /// 是否加密
        /// </summary>
        public string isEncrypt
        {
            // Alias over encryptStatus. Both names read and write one value, and both are
            // serialized.
            get { return encryptStatus; }
            set { encryptStatus = value; }
        }

        /// <summary>
        /// 是否推荐
        /// </summary>
        public string isRecommend { get; set; }
        /// <summary>
        /// 是否精品
        /// </summary>
        public string isBoutique { get; set; }
        /// <summary>
        /// 是否收藏
        /// </summary>
        public string isFavorite { get; set; }
        /// <summary>
        /// 是否热点
        /// </summary>
        public string isHot { get; set; }
        /// <summary>
        /// 是否允许下载
        /// </summary>
        public string isallowdownload { get; set; }
        /// <summary>
        /// 引用次数
        /// </summary>
        public string referTimes { get; set; }
        /// <summary>
        /// 资源评分
        /// </summary>
        public string score { get; set; }

        /// <summary>
        /// Address sent by the server, also used through IResourceType.
        /// </summary>
        public string fileUrl { get; set; }

        /// <summary>
        /// 是否加密
        /// </summary>
        public string encryptStatus { get; set; }

        /// <summary>
        /// 内容密钥
        /// </summary>
        public string contentKey { get; set; }
    }
}
