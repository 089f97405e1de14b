using System;
using System.Collections.Generic;
using RalmeNix.JsonModel.Attributes;
using RalmeNix.JsonModel.Interface;
using RalmeNix.JsonModel.Public;
using RalmeNix.LaunchMVVM.ViewModel;
using Newtonsoft.Json;

namespace RalmeNix.JsonModel.ResourceOperate.getResourceForTheme
{
    /// <summary>
    /// totalNum is the full match count, used to work out paging beyond the page returned in
    /// resourceList.
    /// </summary>
    [Portal(ProtalName = "getResourceForTheme")]
    public class GetResourceForThemeResp:IRespBase
    {
        /// <summary>
        /// 资源列表
        /// </summary>
        public List<resourceObjectInfo> resourceList { get; set; }
        /// <summary>
        /// 服务端返回信息
        /// </summary>
        public ServerResult serverResult { get; set; }
        /// <summary>
        /// 查询出来的总记录数
        /// </summary>
        public int totalNum { get; set; }
    }

    /// <summary>
    /// List item for theme resources. It is also a view model, so the UI can bind to IsAllowUse and
    /// isFavorite.
    /// </summary>
    public class resourceObjectInfo : ViewModelBase, IResourceType
    {
        /// <summary>
        /// 资源ID
        /// </summary>
        public string resourceObjectId { get; set; }
        /// <summary>
        /// 资源名称
        /// </summary>
        public string resourceObjectName { get; set; }
        /// <summary>
        /// 资源编号
        /// </summary>
        public string fileCode { get; set; }
        /// <summary>
        /// 资源学科
        /// </summary>
        public string subjectName { get; set; }
        /// <summary>
        /// 资源段落
        /// </summary>
        public string paragraphName { get; set; }
        /// <summary>
        /// 资源学期
        /// </summary>
        public string termName { get; set; }
        /// <summary>
        /// 资源年级
        /// </summary>
        public string gradeName { get; set; }
        /// <summary>
        /// 资源难度
        /// </summary>
        public string degreeName { get; set; }
        /// <summary>
        /// 资源格式
        /// </summary>
        public string mediaFormat { get; set; }
        /// <summary>
        /// 题目类型
        /// </summary>
        public string questionType { get; set; }
        /// <summary>
        /// 题目类型名称
        /// </summary>
        public string typeName { get; set; }
        /// <summary>
        /// 是否允许编辑
        /// </summary>
        public string isallowedit { get; set; }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public string creatorId { get; set; }
        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string realname { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createtime { get; set; }
        /// <summary>
        /// 更新时间
        /// </summary>
        public string lastupdatetime { get; set; }

        /// <summary>
        /// Display form of lastupdatetime, e.g. "2019-03-05 14:07:00" shows as "03-05 14:07".
        /// Convert.ToDateTime throws on text it cannot parse, and null gives DateTime.MinValue,
        /// shown as "01-01 00:00".
        /// </summary>
        public string LastUpdateTime { get { return Convert.ToDateTime(lastupdatetime).ToString("MM-dd HH:mm"); } }
        /// <summary>
        /// 所属主题ID
        /// </summary>
        public string themeid { get; set; }
        /// <summary>
        /// 资源类型
        /// </summary>
        public string resourcetype { get; set; }
        /// <summary>
        /// 资源文件格式
        /// </summary>
        public string format { get; set; }
        /// <summary>
        /// 资源细分类型
        /// </summary>
        public string subContentType { get; set; }
        /// <summary>
        /// 是否加密
        /// </summary>
        public string encryptStatus { get; set; }
        /// <summary>
        /// 内容密钥
        /// </summary>
        public string contentKey { get; set; }

        /// <summary>
        /// Address sent by the server, separate from localPath.
        /// </summary>
        public string fileUrl { get; set; }

        /// <summary>
        /// Set on the client after loading. It is not part of the JSON reply.
        /// </summary>
        private bool _isAllowUse;
        [JsonIgnore]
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
        /// Alias of encryptStatus so the IResourceType member reads the same field. It is left out
        /// of JSON so the value is not written twice.
        /// </summary>
        [JsonIgnore]
        public string isEncrypt
        {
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
        public string isFavorite
        {
            // Only this flag raises a change notice, so a favourite toggle updates the bound view.
            get { return _isFavorite; }
            set
            {
                _isFavorite = value;
                this.RaisePropertyChanged("isFavorite");
            }
        }

        private string _isFavorite;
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
        /// Local file location, filled on the client side.
        /// </summary>
        public string localPath { get; set; }

        public string wordpath { get; set; }
    }
}
