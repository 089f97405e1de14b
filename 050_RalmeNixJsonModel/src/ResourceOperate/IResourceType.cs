namespace RalmeNix.JsonModel.ResourceOperate
{
    /// <summary>
    /// Flags such as isRecommend, isBoutique, isFavorite, isHot and isallowdownload are strings
    /// where "1" means yes, not bools.
    /// </summary>
    public interface IResourceType
    {
        string format { get; set; }

        string subContentType { get; set; }

        /// <summary>
        /// 资源的编号
        /// </summary>
        string contentKey { get; set; }

        /// <summary>
        /// 试题是否允许使用
        /// </summary>
        bool IsAllowUse { get; set; }

        /// <summary>
        /// 是否加密
        /// </summary>
        string isEncrypt { get; set; }
        /// <summary>
        /// 是否推荐 1推荐
        /// </summary>
        string isRecommend { get; set; }
        /// <summary>
        /// 是否精品 1精品
        /// </summary>
        string isBoutique { get; set; }
        /// <summary>
        /// 是否收藏 1已收藏
        /// </summary>
        string isFavorite { get; set; }

        /// <summary>
        /// 是否热门 1热门
        /// </summary>
        string isHot { get; set; }

        /// <summary>
        /// 是否允许下载 1允许
        /// </summary>
        string isallowdownload { get; set; }

        /// <summary>
        /// 习题练习所需次数
        /// </summary>
        string referTimes { get; set; }

        /// <summary>
        /// 资源星级评分
        /// </summary>
        string score { get; set; }
    }
}
