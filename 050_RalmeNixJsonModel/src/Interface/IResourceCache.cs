using Newtonsoft.Json;


namespace RalmeNix.JsonModel.Interface
{
    /// <summary>
    /// 资源缓存类型
    /// </summary>
    public interface IResourceCache : IResourceKey
    {
        /// <summary>
        /// 资源版本
        /// </summary>
        string resourceVersion { get; set; }
        /// <summary>
        /// 缓存code,资源库code
        /// </summary>
        string resourceCode { get; set; }
        /// <summary>
        /// 资源类型
        /// </summary>
        string contentType { get; set; }
        /// <summary>
        /// 学段
        /// </summary>
        string sectionId { get; set; }
        /// <summary>
        /// 年级
        /// </summary>
        string gradeId { get; set; }
        /// <summary>
        /// 科目编码
        /// </summary>
        string subjectId { get; set; }
        /// <summary>
        /// 学期
        /// </summary>
        string termId { get; set; }
        /// <summary>
        /// 资源分享级别
        /// </summary>
        string shareRange { get; set; }
        /// <summary>
        /// 创建者编码
        /// </summary>
        string creatorId { get; set; }
        /// <summary>
        /// 习题类型
        /// </summary>
        string questionType { get; set; }
        /// <summary>
        /// 知识点
        /// </summary>
        string typeLevelLabelName { get; set; }
        /// <summary>
        /// 最后更新时间
        /// </summary>
        string lastUpdateTime { get; set; }
        /// <summary>
        /// 被引用次数
        /// </summary>
        string referTimes { get; set; }
        /// <summary>
        /// 上传状态:0未上传（新增）,1未上传（修改和删除）,9已上传,2无需上传
        /// </summary>
        int submitState { get; set; }

        /// <summary>
        ///  idlist.json 的路径
        /// </summary>
        [JsonIgnore]
        string jsonPath { get; set; }

        /// <summary>
        /// 是否待审核和已发布不能查询（本地）
        /// </summary>
        bool isCanQuery { get; set; }

        /// <summary>
        /// 未同步次数
        /// </summary>
        long UnSyncTimes { get; set; }

        /// <summary>
        /// 预留字段
        /// </summary>
        string Reserve { get; set; }

        /// <summary>
        /// 创建人名称
        /// </summary>
        string CreatorName { get; set; }

    }
}
