using System;

namespace RalmeNix.JsonModel.WebSearch
{
    /// <summary>
    /// Web search request; paging is sent as ints. type is expected to take one of the
    /// SearchApiTypeValue codes.
    /// </summary>
    [Serializable]
    public class SearchApiReq
    {
        /// <summary>
        /// 分页大小
        /// </summary>
        public int pageSize { get; set; }


        /// <summary>
        /// 当前页
        /// </summary>
        public int curPage { get; set; }

        /// <summary>
        /// 搜索关键字
        /// </summary>
        public string key { get; set; }

        /// <summary>
        /// 素材类型
        /// </summary>
        public string type { get; set; }
    }    
}
