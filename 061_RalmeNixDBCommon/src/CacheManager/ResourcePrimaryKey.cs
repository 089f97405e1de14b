namespace RalmeNix.DBCommon.CacheManager
{
    /// <summary>
    /// 资源复合主键封装实体
    /// </summary>
    class ResourcePrimaryKey
    {
        /// <summary>
        /// 资源Id
        /// </summary>
        public string ResourceId { set; get; }

        /// <summary>
        /// 子资源标识 
        /// </summary>
        public string SubContentType { set; get; }
    }
}
